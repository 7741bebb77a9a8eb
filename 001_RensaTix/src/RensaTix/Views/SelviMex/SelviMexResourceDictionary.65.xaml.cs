#nullable enable
using RensaTix.Views.SelviMex;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
    {
    }
}
