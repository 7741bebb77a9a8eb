using System.Windows.Input;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// What the image tile and image details templates bind: the tile's span and size (500 by 500 unless set, as
/// another build's item in SelviMexResourceDictionary.ConstructorWithImageDetailsItem.cs has it), the "more" overlay, the image's title, date and
/// place, and its tap.
/// </summary>
public partial class SImageDetailsViewItem
{
    public int RowSpanIndex { get; set; } = 1;
    public int ColumnSpanIndex { get; set; } = 1;
    public double ViewWidth { get; set; } = 500;
    public double ViewHeight { get; set; } = 500;
    public bool ShowMoreContent { get; set; }
    public string MoreContentText { get; set; }
    public string MediaTitle { get; set; }
    public string MediaDate { get; set; }
    public string MediaPlace { get; set; }
    public ICommand Command { get; set; }
    public object CommandParam { get; set; }
}
