/*
 * An Image that centres itself horizontally and exposes a write-only ImageStream. Setting
 * ImageStream only keeps the stream reference in a private field. The picture shown still comes
 * from the inherited Source property, so setting a stream alone doesn't change what is displayed.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Maui.SignaturePad;
using Microsoft.Maui.Graphics.Text;
using Syncfusion.Maui.Themes;
using System.IO;
using Colors = Microsoft.Maui.Graphics.Colors;
using Rect = Microsoft.Maui.Graphics.Rect;
using RectangleF = Microsoft.Maui.Graphics.RectF;
using Size = Microsoft.Maui.Graphics.Size;
using Image = Microsoft.Maui.Controls.Image;
using ImageSource = Microsoft.Maui.Controls.ImageSource;
using Syncfusion.Maui.PdfViewer.Internals;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class StampImage : Image
    {
        #region Internal Variables

        Stream stream;
        #endregion

        #region Internal Properties

        /// <summary>
        /// Write-only: the stream can be assigned but not read back through this property.
        /// </summary>
        public Stream ImageStream
        {
            set
            {
                stream = value;
            }
        }
        #endregion

        internal StampImage()
        {
            HorizontalOptions = LayoutOptions.Center;
        }
    }
}
