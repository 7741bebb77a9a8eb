namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Creates an icon-based material button.
    /// </summary>
    internal sealed class MaterialIconButton : MaterialButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialIconButton"/> class.
        /// </summary>
        internal MaterialIconButton(): base()
        {
            this.NormalTextColor = Color.FromRgb(73, 69, 79);
            this.Padding = 0;
            this.HeightRequest = 40;
            this.WidthRequest = 40;
            // Text is drawn with the MauiMaterialAssets font, so it should hold an icon glyph.
            // Zero padding leaves the whole 40 by 40 area for that glyph.
            this.FontFamily = "MauiMaterialAssets";
        }
    }
}
