/*
 * Event data pairing an update command string with an AXIUIMMContentEditViewModel; both properties
 * start null until set.
 */
using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

public class ContentUpdateEventArgs : EventArgs
{
    public string UpdateCommand { get; set; }
    public AXIUIMMContentEditViewModel CVM { get; set; }
}
