using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// Preview band shown while in preview mode.
/// Displays the preview mode message with a narrow marker beside it.
/// </summary>
public partial class SelviMexPreviewBandView : ContentView
{
    /// <summary>
    /// The band keeps no state of its own. Its visibility and message come from the inherited
    /// BindingContext, through IsPreviewMode and PreviewModeMessage.
    /// </summary>
    public SelviMexPreviewBandView()
    {
        InitializeComponent();
    }
}
