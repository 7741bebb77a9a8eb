// Stand-in for the vendor's page-to-image converter: renders PDF pages to PNG streams with PdfPig.Rendering.Skia.
using SkiaSharp;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Rendering.Skia;
using MauiRect = Microsoft.Maui.Graphics.Rect;
using MauiSize = Microsoft.Maui.Graphics.Size;

namespace Syncfusion.Maui.PdfToImageConverter
{
    /// <summary>Turns the pages of a PDF into PNG images.</summary>
    public partial class PdfToImageConverter : IDisposable
    {
        private PdfDocument document;
        private readonly object gate = new();

        public PdfToImageConverter() { }
        public PdfToImageConverter(Stream stream) : this(stream, null) { }
        public PdfToImageConverter(Stream stream, string password) { Load(stream, password); }

        public int PageCount => document?.NumberOfPages ?? 0;

        public void Load(Stream stream) => Load(stream, null);

        public void Load(Stream stream, string password)
        {
            if (stream.CanSeek) stream.Position = 0;
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            var options = new ParsingOptions { UseLenientParsing = true, SkipMissingFonts = true };
            if (!string.IsNullOrEmpty(password)) options.Password = password;
            var opened = PdfDocument.Open(ms.ToArray(), options);
            opened.AddSkiaPageFactory();
            lock (gate) { document?.Dispose(); document = opened; }
        }

        /// <summary>Every page as a PNG at the given scale (1 = one pixel per point).</summary>
        public Stream[] Convert(float scale)
        {
            var result = new Stream[PageCount];
            for (int i = 0; i < PageCount; i++)
            {
                result[i] = Render(i, scale, null);
            }
            return result;
        }

        /// <summary>One page as a PNG; a non-empty size sets the image's pixel size, else the scale does.</summary>
        public Stream Convert(int pageIndex, MauiSize size, float scale)
        {
            if (size.Width > 0)
            {
                lock (gate) if (pageIndex >= 0 && pageIndex < PageCount) scale = (float)(size.Width / document.GetPage(pageIndex + 1).Width);
            }
            return Render(pageIndex, scale, null);
        }

        /// <summary>A region of a page (in points from the top-left corner) as a PNG at the given scale.</summary>
        public Stream Convert(int pageIndex, MauiRect region, float scale)
        {
            return Render(pageIndex, scale, region);
        }

        public Task<Stream> ConvertAsync(int pageIndex, MauiSize size, float scale, CancellationToken cancellationToken = default)
            => Task.Run(() => cancellationToken.IsCancellationRequested ? null : Convert(pageIndex, size, scale));

        public Task<Stream> ConvertAsync(int pageIndex, MauiRect region, float scale, CancellationToken cancellationToken = default)
            => Task.Run(() => cancellationToken.IsCancellationRequested ? null : Convert(pageIndex, region, scale));

        private Stream Render(int pageIndex, float scale, MauiRect? region)
        {
            if (scale <= 0) scale = 1;
            lock (gate)
            {
                if (pageIndex < 0 || pageIndex >= PageCount) return null;
                using SKBitmap bitmap = document.GetPageAsSKBitmap(pageIndex + 1, scale, SKColors.White);
                SKBitmap output = bitmap;
                if (region is MauiRect r)
                {
                    var crop = SKRectI.Round(new SKRect((float)(r.X * scale), (float)(r.Y * scale), (float)(r.Right * scale), (float)(r.Bottom * scale)));
                    crop.Intersect(new SKRectI(0, 0, bitmap.Width, bitmap.Height));
                    if (crop.Width <= 0 || crop.Height <= 0) return null;
                    output = new SKBitmap(crop.Width, crop.Height);
                    bitmap.ExtractSubset(output, crop);
                }
                var ms = new MemoryStream();
                using (var image = SKImage.FromBitmap(output))
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    data.SaveTo(ms);
                }
                if (!ReferenceEquals(output, bitmap)) output.Dispose();
                ms.Position = 0;
                return ms;
            }
        }

        public void Dispose()
        {
            lock (gate) { document?.Dispose(); document = null; }
        }
    }
}

namespace Syncfusion.PdfToImageConverter
{
    /// <summary>The converter under the namespace the desktop callers import.</summary>
    public partial class PdfToImageConverter : Syncfusion.Maui.PdfToImageConverter.PdfToImageConverter
    {
        public PdfToImageConverter(Stream stream) : base(stream) { }
        public PdfToImageConverter(Stream stream, string password) : base(stream, password) { }
    }
}
