using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Barcode
{
    /// <summary>
    /// Represents Barcode View
    /// </summary>
    internal sealed class BarcodeView : SfDrawableView
    {
        #region Fields

        /// <summary>
        /// Null means nothing is drawn. The generator assigns this when it is built and again
        /// whenever its Symbology changes.
        /// </summary>
        internal SymbologyBase? Symbology;        

        /// <summary>The generator this view draws for; a symbology may be shared by several generators.</summary>
        internal SfBarcodeGenerator? Generator;

        #endregion

        #region Overrides

        /// <inheritdoc/>
        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // Drawing is left entirely to the current symbology, using the rectangle handed in by
            // the drawable view.
            Symbology?.DrawBarcode(canvas, dirtyRect, Generator);
        }

        #endregion
    }
}
