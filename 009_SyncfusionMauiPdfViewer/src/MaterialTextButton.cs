namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Provides a text-based material button.
    /// </summary>
    internal sealed class MaterialTextButton : MaterialButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialTextButton"/> class.
        /// </summary>
        internal MaterialTextButton(): base()
        {
            // These lines run after the base constructor, so they replace any color and padding
            // MaterialButton sets. The padding is 20 on each side, 7 on top and 10 below.
            this.NormalTextColor = Color.FromRgb(103, 80, 164);
            this.Padding = new Thickness(20, 7, 20, 10);
        }
    }
}
