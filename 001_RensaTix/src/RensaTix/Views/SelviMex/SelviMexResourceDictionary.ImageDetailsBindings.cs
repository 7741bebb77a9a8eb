using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
    /// <summary>
    /// Binds an image to the photo and the view size of an image details item.
    /// </summary>
    private static void ApplyImageDetailsBindings(Image image)
    {
        // Binding paths are lambdas rather than strings, so they resolve against
        // SImageDetailsViewItem at compile time. A renamed property fails the build instead of
        // failing silently at run time.
        image.SetBinding(Image.SourceProperty, static (SImageDetailsViewItem item) => item.PhotoImage, mode: BindingMode.TwoWay);
        image.SetBinding(VisualElement.WidthRequestProperty, static (SImageDetailsViewItem item) => item.ViewWidth, mode: BindingMode.TwoWay);
        // Width and height bind separately, so each picture keeps its own ViewWidth and ViewHeight
        // rather than taking the size of its container.
        image.SetBinding(VisualElement.HeightRequestProperty, static (SImageDetailsViewItem item) => item.ViewHeight, mode: BindingMode.TwoWay);
    }
}
