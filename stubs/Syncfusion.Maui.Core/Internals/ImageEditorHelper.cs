// Stand-in for the control vendor's image editor pixel helper (ImageEditorHelper): merging, cropping, encoding and effects handed on to SkiaSharp.
using SkiaSharp;

namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>
    /// Pixel work of the image editor: decodes and encodes images, burns drawn views into them,
    /// crops, rotates, flips and applies effects.
    /// </summary>
    internal static class ImageEditorHelper
    {
        /// <summary>
        /// Decodes an image source (file or stream) into a bitmap; null where it can't be read.
        /// </summary>
        internal static SKBitmap DecodeImageSource(ImageSource source)
        {
            try
            {
                if (source is FileImageSource fileSource && File.Exists(fileSource.File))
                {
                    return SKBitmap.Decode(fileSource.File);
                }

                if (source is StreamImageSource streamSource && streamSource.Stream != null)
                {
                    using var stream = streamSource.Stream(CancellationToken.None).GetAwaiter().GetResult();
                    return stream == null ? null : SKBitmap.Decode(stream);
                }
            }
            catch (IOException)
            {
            }

            return null;
        }

        /// <summary>
        /// Encodes the bitmap in the given file type (Png, Jpeg, Jpg, Bmp).
        /// </summary>
        internal static Stream GetUIImageStream(SKBitmap image, string fileType, float compressionQuality = -1)
        {
            if (image == null)
            {
                return Stream.Null;
            }

            var stream = new MemoryStream();
            string type = (fileType ?? string.Empty).ToLowerInvariant();
            if (type == "bmp")
            {
                WriteBmp(image, stream);
            }
            else
            {
                bool jpeg = type == "jpeg" || type == "jpg";
                int quality = compressionQuality >= 0 && compressionQuality <= 1 ? (int)(compressionQuality * 100) : jpeg ? 90 : 100;
                using var data = image.Encode(jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, quality);
                data.SaveTo(stream);
            }

            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Reads the whole stream into bytes; null for no stream.
        /// </summary>
        internal static byte[] GetImageStreamAsBytes(Stream stream)
        {
            if (stream == null || stream == Stream.Null)
            {
                return null;
            }

            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        /// <summary>
        /// Draws the image and, over it, the drawn children of the layout view, scaled to the
        /// image (or to the required size). Without an image only the layout view is drawn.
        /// </summary>
        internal static SKBitmap GetMergedImage(SKBitmap image, View layoutView, string fileType, Size? requiredSize = null)
        {
            Size viewSize = GetViewSize(layoutView);
            double width = image?.Width ?? viewSize.Width;
            double height = image?.Height ?? viewSize.Height;
            if (requiredSize.HasValue && requiredSize.Value.Width > 0 && requiredSize.Value.Height > 0)
            {
                width = requiredSize.Value.Width;
                height = requiredSize.Value.Height;
            }

            if (width < 1 || height < 1)
            {
                return null;
            }

            var result = new SKBitmap((int)Math.Round(width), (int)Math.Round(height), SKColorType.Rgba8888, SKAlphaType.Premul);
            using var canvas = new SKCanvas(result);
            canvas.Clear(SKColors.Transparent);
            if (image != null)
            {
                canvas.DrawBitmap(image, new SKRect(0, 0, result.Width, result.Height));
            }

            if (layoutView != null && viewSize.Width > 0 && viewSize.Height > 0)
            {
                canvas.Save();
                canvas.Scale((float)(result.Width / viewSize.Width), (float)(result.Height / viewSize.Height));
                DrawView(new SkiaDrawingCanvas(canvas), layoutView, true);
                canvas.Restore();
            }

            return result;
        }

        /// <summary>
        /// Crops the rectangle, given in render coordinates (renderSize), out of the image; a
        /// Circle or Ellipse template keeps only the pixels inside the ellipse.
        /// </summary>
        internal static SKBitmap GetCroppedImage(Rect cropRect, Size renderSize, string templateName, SKBitmap image)
        {
            if (image == null || renderSize.Width <= 0 || renderSize.Height <= 0)
            {
                return null;
            }

            double scaleX = image.Width / renderSize.Width;
            double scaleY = image.Height / renderSize.Height;
            var source = SKRectI.Round(new SKRect((float)(cropRect.X * scaleX), (float)(cropRect.Y * scaleY), (float)(cropRect.Right * scaleX), (float)(cropRect.Bottom * scaleY)));
            source.Intersect(new SKRectI(0, 0, image.Width, image.Height));
            if (source.Width <= 0 || source.Height <= 0)
            {
                return null;
            }

            var result = new SKBitmap(source.Width, source.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
            using var canvas = new SKCanvas(result);
            canvas.Clear(SKColors.Transparent);
            if (templateName == "Circle" || templateName == "Ellipse")
            {
                using var clip = new SKPath();
                clip.AddOval(new SKRect(0, 0, source.Width, source.Height));
                canvas.ClipPath(clip, SKClipOperation.Intersect, true);
            }

            canvas.DrawBitmap(image, source, new SKRect(0, 0, source.Width, source.Height));
            return result;
        }

        /// <summary>
        /// Rotates the image by a multiple of 90 degrees (clockwise for positive angles).
        /// </summary>
        internal static SKBitmap RotateImage(SKBitmap image, double angle)
        {
            int quarter = (((int)Math.Round(angle / 90)) % 4 + 4) % 4;
            if (image == null || quarter == 0)
            {
                return image?.Copy();
            }

            bool swap = quarter % 2 == 1;
            var result = new SKBitmap(swap ? image.Height : image.Width, swap ? image.Width : image.Height, image.ColorType, image.AlphaType);
            using var canvas = new SKCanvas(result);
            canvas.Translate(result.Width / 2f, result.Height / 2f);
            canvas.RotateDegrees(quarter * 90);
            canvas.Translate(-image.Width / 2f, -image.Height / 2f);
            canvas.DrawBitmap(image, 0, 0);
            return result;
        }

        /// <summary>
        /// Mirrors the image left to right (horizontal) or top to bottom.
        /// </summary>
        internal static SKBitmap FlipImage(SKBitmap image, bool horizontal)
        {
            if (image == null)
            {
                return null;
            }

            var result = new SKBitmap(image.Width, image.Height, image.ColorType, image.AlphaType);
            using var canvas = new SKCanvas(result);
            canvas.Scale(horizontal ? -1 : 1, horizontal ? 1 : -1, image.Width / 2f, image.Height / 2f);
            canvas.DrawBitmap(image, 0, 0);
            return result;
        }

        /// <summary>
        /// Applies an effect (Brightness, Blur, Saturation, Hue, Opacity, Sharpen, Exposure,
        /// Contrast) of the given strength: -1..1 with 0 neutral, or 0..1 for Blur, Opacity and
        /// Sharpen.
        /// </summary>
        internal static SKBitmap ApplyEffect(SKBitmap image, string effect, double value)
        {
            if (image == null)
            {
                return null;
            }

            float v = (float)value;
            using var paint = new SKPaint();
            switch (effect)
            {
                case "Brightness":
                    paint.ColorFilter = SKColorFilter.CreateColorMatrix(new float[] { 1, 0, 0, 0, v * 0.5f, 0, 1, 0, 0, v * 0.5f, 0, 0, 1, 0, v * 0.5f, 0, 0, 0, 1, 0 });
                    break;
                case "Exposure":
                    float gain = (float)Math.Pow(2, v);
                    paint.ColorFilter = SKColorFilter.CreateColorMatrix(new float[] { gain, 0, 0, 0, 0, 0, gain, 0, 0, 0, 0, 0, gain, 0, 0, 0, 0, 0, 1, 0 });
                    break;
                case "Contrast":
                    float c = 1 + v;
                    float t = 0.5f * (1 - c);
                    paint.ColorFilter = SKColorFilter.CreateColorMatrix(new float[] { c, 0, 0, 0, t, 0, c, 0, 0, t, 0, 0, c, 0, t, 0, 0, 0, 1, 0 });
                    break;
                case "Saturation":
                    paint.ColorFilter = SKColorFilter.CreateColorMatrix(SaturationMatrix(1 + v));
                    break;
                case "Hue":
                    paint.ColorFilter = SKColorFilter.CreateColorMatrix(HueMatrix(v * 180));
                    break;
                case "Opacity":
                    paint.ColorFilter = SKColorFilter.CreateColorMatrix(new float[] { 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1 - v, 0 });
                    break;
                case "Blur":
                    paint.ImageFilter = SKImageFilter.CreateBlur(v * 10, v * 10);
                    break;
                case "Sharpen":
                    float k = v * 2;
                    paint.ImageFilter = SKImageFilter.CreateMatrixConvolution(new SKSizeI(3, 3), new float[] { 0, -k, 0, -k, 1 + (4 * k), -k, 0, -k, 0 }, 1, 0, new SKPointI(1, 1), SKShaderTileMode.Clamp, false);
                    break;
                default:
                    return image.Copy();
            }

            var result = new SKBitmap(image.Width, image.Height, image.ColorType, image.AlphaType);
            using var canvas = new SKCanvas(result);
            canvas.Clear(SKColors.Transparent);
            canvas.DrawBitmap(image, 0, 0, paint);
            return result;
        }

        static float[] SaturationMatrix(float s)
        {
            float r = 0.213f * (1 - s), g = 0.715f * (1 - s), b = 0.072f * (1 - s);
            return new float[] { r + s, g, b, 0, 0, r, g + s, b, 0, 0, r, g, b + s, 0, 0, 0, 0, 0, 1, 0 };
        }

        static float[] HueMatrix(float degrees)
        {
            double radians = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            return new float[]
            {
                0.213f + (cos * 0.787f) - (sin * 0.213f), 0.715f - (cos * 0.715f) - (sin * 0.715f), 0.072f - (cos * 0.072f) + (sin * 0.928f), 0, 0,
                0.213f - (cos * 0.213f) + (sin * 0.143f), 0.715f + (cos * 0.285f) + (sin * 0.140f), 0.072f - (cos * 0.072f) - (sin * 0.283f), 0, 0,
                0.213f - (cos * 0.213f) - (sin * 0.787f), 0.715f - (cos * 0.715f) + (sin * 0.715f), 0.072f + (cos * 0.928f) + (sin * 0.072f), 0, 0,
                0, 0, 0, 1, 0,
            };
        }

        static Size GetViewSize(View view)
        {
            if (view == null)
            {
                return Size.Zero;
            }

            return view.Width > 0 && view.Height > 0 ? new Size(view.Width, view.Height) : view.DesiredSize;
        }

        /// <summary>
        /// Draws a view and its children: drawables through their Draw, placed at their frames,
        /// with their rotation, scale and opacity.
        /// </summary>
        static void DrawView(ICanvas canvas, IView view, bool isRoot)
        {
            if (view.Visibility != Visibility.Visible)
            {
                return;
            }

            var frame = view.Frame;
            canvas.SaveState();
            if (!isRoot)
            {
                canvas.Translate((float)frame.X, (float)frame.Y);
                if (view.Rotation != 0 || view.ScaleX != 1 || view.ScaleY != 1 || view.Scale != 1)
                {
                    float centerX = (float)(frame.Width * view.AnchorX), centerY = (float)(frame.Height * view.AnchorY);
                    canvas.Translate(centerX, centerY);
                    canvas.Rotate((float)view.Rotation);
                    canvas.Scale((float)(view.ScaleX * view.Scale), (float)(view.ScaleY * view.Scale));
                    canvas.Translate(-centerX, -centerY);
                }
            }

            canvas.Alpha = (float)view.Opacity;
            if (view is IDrawable drawable)
            {
                drawable.Draw(canvas, new RectF(0, 0, (float)frame.Width, (float)frame.Height));
            }

            if (view is Microsoft.Maui.ILayout layout)
            {
                foreach (var child in layout.OrderBy(c => c.ZIndex))
                {
                    DrawView(canvas, child, false);
                }
            }
            else if (view is IContentView contentView && contentView.PresentedContent is IView content)
            {
                DrawView(canvas, content, false);
            }

            canvas.RestoreState();
        }

        static void WriteBmp(SKBitmap image, Stream stream)
        {
            using var converted = image.Copy(SKColorType.Bgra8888);
            int rowSize = converted.Width * 4;
            int dataSize = rowSize * converted.Height;
            using var writer = new BinaryWriter(stream, System.Text.Encoding.ASCII, true);
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(54 + dataSize);
            writer.Write(0);
            writer.Write(54);
            writer.Write(40);
            writer.Write(converted.Width);
            writer.Write(converted.Height);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(dataSize);
            writer.Write(2835);
            writer.Write(2835);
            writer.Write(0);
            writer.Write(0);
            for (int y = converted.Height - 1; y >= 0; y--)
            {
                for (int x = 0; x < converted.Width; x++)
                {
                    var color = converted.GetPixel(x, y);
                    writer.Write(color.Blue);
                    writer.Write(color.Green);
                    writer.Write(color.Red);
                    writer.Write(color.Alpha);
                }
            }
        }
    }
}
