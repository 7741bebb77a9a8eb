using Microsoft.Maui.Graphics;
using ZXing.QrCode.Internal;

namespace Syncfusion.Maui.Barcode
{
    /// <summary>
    /// QR code: the value is encoded in byte mode (UTF-8) at error correction level M and drawn as a
    /// square matrix of dark modules, centred in the available rectangle.
    /// </summary>
    public class QRCode : SymbologyBase
    {
        /// <summary>The size of one module in device-independent units; 0 fits the matrix to the available rectangle.</summary>
        public static readonly BindableProperty ModuleProperty =
            BindableProperty.Create(nameof(Module), typeof(int), typeof(QRCode), 0, propertyChanged: (bindable, oldValue, newValue) => ((QRCode)bindable).BarcodeGenerator?.BarcodeView?.InvalidateDrawable());

        /// <summary>Gets or sets the size of one module; 0 fits the matrix to the available rectangle.</summary>
        public int Module
        {
            get => (int)GetValue(ModuleProperty);
            set => SetValue(ModuleProperty, value);
        }

        internal override void ValidateInput(string value)
        {
            try
            {
                Encode(value);
            }
            catch (ZXing.WriterException e)
            {
                throw new ArgumentException("The value is too long for a QR code.", e);
            }
        }

        /// <summary>The module matrix of the value (true = dark module).</summary>
        internal static bool[,] Encode(string value)
        {
            var hints = new Dictionary<ZXing.EncodeHintType, object> { { ZXing.EncodeHintType.CHARACTER_SET, "UTF-8" } };
            var matrix = Encoder.encode(value, ErrorCorrectionLevel.M, hints).Matrix;
            var modules = new bool[matrix.Height, matrix.Width];
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    modules[y, x] = matrix[x, y] == 1;
                }
            }

            return modules;
        }

        internal override void DrawSymbol(ICanvas canvas, RectF rect, string value)
        {
            var modules = Encode(value);
            int count = modules.GetLength(0);
            var size = this.Module > 0 ? this.Module : Math.Min(rect.Width, rect.Height) / count;
            var left = rect.X + (rect.Width - size * count) / 2;
            var top = rect.Y + (rect.Height - size * count) / 2;
            for (int y = 0; y < count; y++)
            {
                for (int x = 0; x < count; x++)
                {
                    if (modules[y, x])
                    {
                        canvas.FillRectangle(left + x * size, top + y * size, size, size);
                    }
                }
            }
        }
    }
}
