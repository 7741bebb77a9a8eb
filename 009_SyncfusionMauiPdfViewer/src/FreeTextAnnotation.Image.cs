using System.IO;
using SkiaSharp;

namespace Syncfusion.Maui.PdfViewer
{
    public sealed partial class FreeTextAnnotation
    {
        /// <summary>
        /// Makes the white pixels of a PNG appearance transparent, so a free text without fill shows
        /// the page under it. Returns null when the stream is not a readable image.
        /// </summary>
        internal Stream? RemoveWhiteBackgroundFromPng(Stream pngStream)
        {
            using SKBitmap? bitmap = SKBitmap.Decode(pngStream);
            if (bitmap == null)
            {
                return null;
            }

            using var output = new SKBitmap(bitmap.Width, bitmap.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    SKColor pixel = bitmap.GetPixel(x, y);
                    bool white = pixel.Red > 245 && pixel.Green > 245 && pixel.Blue > 245;
                    output.SetPixel(x, y, white ? SKColors.Transparent : pixel);
                }
            }

            var result = new MemoryStream();
            using (SKImage image = SKImage.FromBitmap(output))
            using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                data.SaveTo(result);
            }

            result.Position = 0;
            return result;
        }
    }
}
