using System.Reflection;
using Syncfusion.Maui.Barcode;
using Xunit;

namespace RensaTix.Tests;

public class BarcodeTests
{
    [Fact]
    public void Code128AndQRCode_DrawnBarcodes_DecodeBackToTheValue()
    {
        var generator = new SfBarcodeGenerator { Value = "RensaTix-0042" };
        Assert.Equal("CODE_128:RensaTix-0042", DrawAndDecode(generator, 600, 100));

        generator.Symbology = new QRCode();
        generator.Value = "http://www.qrsample.example";
        Assert.Equal("QR_CODE:http://www.qrsample.example", DrawAndDecode(generator, 300, 300));
    }

    // A refused value or symbology leaves the generator as it was; it takes and draws the next good one.
    [Fact]
    public void Value_RejectsEmptyTextAndCharactersCode128CanNotEncode_ThenTakesAGoodValue_AsSymbologyDoes()
    {
        var generator = new SfBarcodeGenerator { Value = "RensaTix-0042" };
        Assert.Throws<ArgumentException>(() => generator.Value = "");
        Assert.Throws<ArgumentException>(() => generator.Value = "Zürich");
        Assert.Equal("RensaTix-0042", generator.Value);
        generator.Value = "RensaTix-0043";
        Assert.Equal("CODE_128:RensaTix-0043", DrawAndDecode(generator, 600, 100));

        // A symbology that can't encode the value is refused the same way.
        var qr = new SfBarcodeGenerator { Symbology = new QRCode(), Value = "Zürich" };
        Assert.Throws<ArgumentException>(() => qr.Symbology = new Code128());
        Assert.IsType<QRCode>(qr.Symbology);
        qr.Value = "RensaTix-0044";
        qr.Symbology = new Code128();
        Assert.Equal("CODE_128:RensaTix-0044", DrawAndDecode(qr, 600, 100));
    }

    // A Style's Setter gives every generator it styles the same QRCode object; each draws its own value.
    [Fact]
    public void GeneratorsSharingOneStylesSymbology_EachDrawsItsOwnValue()
    {
        var style = new Style(typeof(SfBarcodeGenerator)) { Setters = { new Setter { Property = SfBarcodeGenerator.SymbologyProperty, Value = new QRCode() } } };
        var a = new SfBarcodeGenerator { Style = style, Value = "TICKET-A" };
        var b = new SfBarcodeGenerator { Style = style, Value = "TICKET-B" };
        Assert.Same(a.Symbology, b.Symbology);
        Assert.Equal("QR_CODE:TICKET-A", DrawAndDecode(a, 300, 300));
        Assert.Equal("QR_CODE:TICKET-B", DrawAndDecode(b, 300, 300));
    }

    // The QR code's module size changed once the generator is laid out has its view drawn again, as the generator's settings do.
    [Fact]
    public void QRCodeModuleChangedAfterLayout_RedrawsTheBarcode()
    {
        var qr = new QRCode();
        var generator = new SfBarcodeGenerator { Symbology = qr, Value = "TICKET-A" };
        ((IContentView)generator).CrossPlatformMeasure(300, 300);
        var handler = DispatchProxy.Create<IViewHandler, HandlerRecorder>();
        ((View)((Grid)((IContentView)generator).PresentedContent).Children[0]).Handler = handler;

        qr.Module = 4;
        Assert.Contains(nameof(IGraphicsView.Invalidate), ((HandlerRecorder)(object)handler).Commands);
    }

    static string DrawAndDecode(SfBarcodeGenerator generator, int width, int height)
    {
        var canvas = DispatchProxy.Create<ICanvas, RectangleRecorder>();
        var view = ((Grid)((IContentView)generator).PresentedContent).Children[0];
        ((IDrawable)view).Draw(canvas, new RectF(0, 0, width, height));

        // Paint the recorded rectangles black on white, with a quiet zone, and decode the picture.
        const int margin = 40;
        int w = width + 2 * margin, h = height + 2 * margin;
        var pixels = Enumerable.Repeat((byte)255, w * h).ToArray();
        foreach (var r in ((RectangleRecorder)(object)canvas).Rectangles)
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    if (r.Contains(x + 0.5f, y + 0.5f))
                        pixels[(y + margin) * w + x + margin] = 0;
        var result = new ZXing.BarcodeReaderGeneric().Decode(new ZXing.RGBLuminanceSource(pixels, w, h, ZXing.RGBLuminanceSource.BitmapFormat.Gray8));
        return result?.BarcodeFormat + ":" + result?.Text;
    }

    /// <summary>A view handler that records the commands its view sends it (Invalidate asks for a redraw).</summary>
    public class HandlerRecorder : DispatchProxy
    {
        public List<string> Commands { get; } = new();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == nameof(IViewHandler.Invoke))
                Commands.Add((string)args[0]);
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    /// <summary>An ICanvas that records the filled rectangles and ignores every other call.</summary>
    public class RectangleRecorder : DispatchProxy
    {
        public List<RectF> Rectangles { get; } = new();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == nameof(ICanvas.FillRectangle) && args.Length == 4)
                Rectangles.Add(new RectF((float)args[0], (float)args[1], (float)args[2], (float)args[3]));
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
