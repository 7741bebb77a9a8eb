namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a semi-transparent background view that extends the ContentView class.
    /// </summary>
    internal class SemiTransparentBackgroundView : ContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SemiTransparentBackgroundView"/> class.
        /// </summary>
        internal SemiTransparentBackgroundView()
        {
            // A grey with alpha 80 out of 255 lets the content underneath show through.
            this.BackgroundColor = Color.FromRgba(72, 70, 73, 80);
        }
    }
}
