namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using System.IO;
    using System.Linq;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using PointF = Microsoft.Maui.Graphics.PointF;
    using RectF = Microsoft.Maui.Graphics.RectF;
    using Rect = Microsoft.Maui.Graphics.Rect;
    using RectangleF = System.Drawing.RectangleF;

    /// <summary>
    /// Helper class for image editor
    /// </summary>
    internal static class ImageHelper
    {
        /// <summary>
        /// To get the default color of the annotation.
        /// </summary>
        /// <returns>
        /// The default color of the annotation.
        /// </returns>
        internal static Microsoft.Maui.Graphics.Color GetAnnotationDefaultColor()
        {
            return Microsoft.Maui.Graphics.Color.FromRgb(191, 59, 73);
        }

        /// <summary>
        /// Get the type of image.
        /// </summary>
        /// <param name="imageFileType">The file type of the image.</param>
        /// <returns>returns the extension of the respective image.</returns>
        internal static string GetImageExtension(ImageFileType imageFileType)
        {
            switch (imageFileType)
            {
                case ImageFileType.Png:
                    return "png";
                case ImageFileType.Jpeg:
                    return "jpeg";
                case ImageFileType.Jpg:
                    return "jpg";
                case ImageFileType.Bmp:
                    return "bmp";
                default: return "png";
            }
        }

        /// <summary>
        /// To get the cropped area overlay color.
        /// </summary>
        /// <returns>The cropped area overlay color.</returns>
        internal static Microsoft.Maui.Graphics.Color GetCropOverlayColor()
        {
            return Microsoft.Maui.Graphics.Colors.Black;
        }

        /// <summary>
        /// To get the color from brush.
        /// </summary>
        /// <param name="brush">The brush to get the color from.</param>
        /// <returns>The color of Teh brush.</returns>
        internal static Microsoft.Maui.Graphics.Color BrushToColorConverter(Microsoft.Maui.Controls.Brush brush)
        {
            // Default and Transparent brushes map straight to a transparent color, and so does a
            // paint whose ToColor gives null, so callers always get a non-null color.
            if (brush == Brush.Default || brush == Brush.Transparent)
            {
                return Microsoft.Maui.Graphics.Colors.Transparent;
            }
            else
            {
                var color = ((Paint)brush).ToColor();
                return color ?? Microsoft.Maui.Graphics.Colors.Transparent;
            }
        }

        /// <summary>
        /// Get the corner radius of the selected rect.
        /// </summary>
        /// <returns> the cron radius of the selected rect.</returns>
        internal static float GetHightlightCornerRadius()
        {
            return 5f;
        }

        /// <summary>
        /// Get the image type from the image source.
        /// </summary>
        /// <param name="source">The source to retrieve the image type.</param>
        /// <returns>The type of the image.</returns>
        internal static ImageFileType GetImageType(Microsoft.Maui.IImageSource source)
        {
            string imagePath = string.Empty;

            if (source is FileImageSource fileImageSource)
            {
                imagePath = Path.GetExtension(fileImageSource.File);
            }
            else if (source is StreamImageSource streamImageSource)
            {
                // The stream factory is awaited synchronously with a default token, so this call
                // blocks until the stream is ready. GetExtensionFromStream then reads its leading
                // bytes and does not seek back.
                using (var imageStream = streamImageSource.Stream.Invoke(default(System.Threading.CancellationToken)).GetAwaiter().GetResult())
                {
                    imagePath = GetExtensionFromStream(imageStream);
                }
            }
            else if (source is UriImageSource uriImageSource)
            {
                // Only an absolute URI gives an extension. Otherwise imagePath stays empty and
                // GetFileType falls back to Png.
                if (Uri.TryCreate(uriImageSource.Uri.ToString(), UriKind.Absolute, out var url))
                {
                    imagePath = Path.GetExtension(url.LocalPath);
                }
            }

            return GetFileType(imagePath);
        }

        /// <summary>
        /// Get the type of exported image.
        /// </summary>
        /// <param name="imagePath">The path of the image.</param>
        /// <returns>Return the type of image.</returns>
        internal static ImageFileType GetFileType(string imagePath)
        {
            if (imagePath != null)
            {
                // This is a substring match, not an exact extension match, so ".jpg" and ".jpeg"
                // both give Jpeg and Jpg is never returned. Checks run in order, so a path
                // containing both "jpeg" and "png" gives Jpeg.
                if (imagePath.Contains("jpeg") || imagePath.Contains("jpg"))
                {
                    return ImageFileType.Jpeg;
                }
                else if (imagePath.Contains("png"))
                {
                    return ImageFileType.Png;
                }
                else if (imagePath.Contains("bmp"))
                {
                    return ImageFileType.Bmp;
                }
            }

            // Null, empty or unrecognized input ends up as Png.
            return ImageFileType.Png;
        }

        /// <summary>
        /// To get the image extension from the stream returns.
        /// </summary>
        /// <param name="streamResult">The stream the get the extension of the image.</param>
        /// <returns>The extension of the stream data if it's an image.</returns>
        internal static string GetExtensionFromStream(Stream streamResult)
        {
            string extension = "png";
            if (streamResult != null)
            {
                // Up to four bytes are read, but only the first two are compared. A read of fewer
                // than two bytes, an empty stream or a null stream keeps the default "png".
                byte[] fileBytes = new byte[4];
                int bytesRead = streamResult.Read(fileBytes, 0, fileBytes.Length);

                // Each branch compares the leading signature bytes of the format it returns.
                // Anything unmatched stays "png".
                if (bytesRead >= 2 && fileBytes[0] == 0x89 && fileBytes[1] == 0x50)
                {
                    extension = "png";
                }
                else if (bytesRead >= 2 && fileBytes[0] == 0xFF && fileBytes[1] == 0xD8)
                {
                    extension = "jpeg";
                }
                else if (bytesRead >= 2 && fileBytes[0] == 0x42 && fileBytes[1] == 0x4D)
                {
                    extension = "bmp";
                }
            }

            return extension;
        }

        /// <summary>
        /// Invoke and raise Image saved event.
        /// </summary>
        /// <param name="location">The location of the file saved.</param>
        /// <param name="view">The control to raise the event.</param>
        internal static void RaiseImageSavedEvent(string location, IImageEditor view)
        {
            var e = new ImageSavedEventArgs
            {
                Location = location
            };

            view.RaiseImageSaved(e);
        }

        /// <summary>
        /// To get the flipped points index.
        /// </summary>
        /// <param name="index">The index to get the flipped points.</param>
        /// <param name="direction">The flipped direction.</param>
        internal static void FlipLineIndex(ref int index, ImageFlipDirection? direction = null)
        {
            // A horizontal flip reverses the corner order, 0↔3 and 1↔2. Any other direction,
            // including null, swaps within pairs, 0↔1 and 2↔3. Indices outside 0..3 are left as
            // they are.
            if (direction == ImageFlipDirection.Horizontal)
            {
                switch (index)
                {
                    case 0:
                        index = 3;
                        break;
                    case 1:
                        index = 2;
                        break;
                    case 2:
                        index = 1;
                        break;
                    case 3:
                        index = 0;
                        break;
                }
            }
            else
            {
                switch (index)
                {
                    case 0:
                        index = 1;
                        break;
                    case 1:
                        index = 0;
                        break;
                    case 2:
                        index = 3;
                        break;
                    case 3:
                        index = 2;
                        break;
                }
            }
        }

        /// <summary>
        /// To update the selected index based on the updated bounds.
        /// </summary>
        /// <param name="selectedDragIndex">The index of the drag to be modified.</param>
        /// <param name="selectedResizeIndex">The index of the resize to be modified.</param>
        /// <param name="inflatedRect">The bounds of the selection.</param>
        /// <param name="isRtL">To hold whether the control os RTL or not.</param>
        internal static void UpdateSelectedIndex(ref int selectedDragIndex, ref int selectedResizeIndex, ref Rect inflatedRect, bool isRtL)
        {
            // A resize that drags an edge past its opposite edge leaves the rect with Left > Right
            // and/or Top > Bottom. The rect is normalized by swapping those edges, and the handle
            // indices are remapped so they follow the dragged corner. When both axes are inverted,
            // each index moves to the diagonal corner, 0↔2 and 1↔3.
            if (inflatedRect.Left > inflatedRect.Right && inflatedRect.Top > inflatedRect.Bottom)
            {
                // The drag index is remapped only when the control is RTL; the resize index is
                // always remapped.
                if (isRtL)
                {
                    switch (selectedDragIndex)
                    {
                        case 0:
                            selectedDragIndex = 2;
                            break;
                        case 1:
                            selectedDragIndex = 3;
                            break;
                        case 2:
                            selectedDragIndex = 0;
                            break;
                        case 3:
                            selectedDragIndex = 1;
                            break;
                    }
                }
                switch (selectedResizeIndex)
                {
                    case 0:
                        selectedResizeIndex = 2;
                        break;
                    case 1:
                        selectedResizeIndex = 3;
                        break;
                    case 2:
                        selectedResizeIndex = 0;
                        break;
                    case 3:
                        selectedResizeIndex = 1;
                        break;
                }
                var temp = inflatedRect.Left;
                inflatedRect.Left = inflatedRect.Right;
                inflatedRect.Right = temp;

                var temp1 = inflatedRect.Top;
                inflatedRect.Top = inflatedRect.Bottom;
                inflatedRect.Bottom = temp1;
            }
            else if (inflatedRect.Left > inflatedRect.Right)
            {
                if (isRtL)
                {
                    switch (selectedDragIndex)
                    {
                        case 0:
                            selectedDragIndex = 3;
                            break;
                        case 1:
                            selectedDragIndex = 2;
                            break;
                        case 2:
                            selectedDragIndex = 1;
                            break;
                        case 3:
                            selectedDragIndex = 0;
                            break;
                    }
                }
                switch (selectedResizeIndex)
                {
                    case 0:
                        selectedResizeIndex = 1;
                        break;
                    case 1:
                        selectedResizeIndex = 0;
                        break;
                    case 3:
                        selectedResizeIndex = 2;
                        break;
                    case 2:
                        selectedResizeIndex = 3;
                        break;
                }
                var temp = inflatedRect.Left;
                inflatedRect.Left = inflatedRect.Right;
                inflatedRect.Right = temp;
            }
            // This is not an else-if. After the first branch has swapped Top and Bottom this test
            // is false, so only a rect inverted just vertically gets here, where 0↔3 and 1↔2.
            if (inflatedRect.Top > inflatedRect.Bottom)
            {
                if (isRtL)
                {
                    switch (selectedDragIndex)
                    {
                        case 0:
                            selectedDragIndex = 1;
                            break;
                        case 1:
                            selectedDragIndex = 0;
                            break;
                        case 2:
                            selectedDragIndex = 3;
                            break;
                        case 3:
                            selectedDragIndex = 2;
                            break;
                    }
                }
                switch (selectedResizeIndex)
                {
                    case 0:
                        selectedResizeIndex = 3;
                        break;
                    case 1:
                        selectedResizeIndex = 2;
                        break;
                    case 3:
                        selectedResizeIndex = 0;
                        break;
                    case 2:
                        selectedResizeIndex = 1;
                        break;
                }
                var temp = inflatedRect.Top;
                inflatedRect.Top = inflatedRect.Bottom;
                inflatedRect.Bottom = temp;
            }
        }

        /// <summary>
        /// To clone the shape settings.
        /// </summary>
        /// <param name="shapeSettings">The settings to clone.</param>
        /// <returns>The cloned settings.</returns>
        internal static ImageEditorShapeSettings CloneShapeSettings(ImageEditorShapeSettings shapeSettings)
        {
            var clonedShape = new ImageEditorShapeSettings()
            {
                AllowDrag = shapeSettings.AllowDrag,
                AllowResize = shapeSettings.AllowResize,
                Bounds = shapeSettings.Bounds,
                Color = shapeSettings.Color,
                IsFilled = shapeSettings.IsFilled,
                Opacity = shapeSettings.Opacity,
                StrokeThickness = shapeSettings.StrokeThickness,
                Points = shapeSettings.Points,
                Id = shapeSettings.Id,
            };

            return clonedShape;
        }

        /// <summary>
        /// To clone the text settings.
        /// </summary>
        /// <param name="textSettings">The settings to clone.</param>
        /// <returns>The cloned settings.</returns>
        internal static ImageEditorTextSettings CloneTextSettings(ImageEditorTextSettings textSettings)
        {
            var clonedTextSetting = new ImageEditorTextSettings()
            {
                TextAlignment = textSettings.TextAlignment,
                RotationAngle = textSettings.RotationAngle,
                IsRotatable = textSettings.IsRotatable,
                IsEditable = textSettings.IsEditable,
                Bounds = textSettings.Bounds,
                AllowDrag = textSettings.AllowDrag,
                AllowResize = textSettings.AllowResize,
                Background = textSettings.Background,
                Opacity = textSettings.Opacity,
                Id = textSettings.Id,
                TextStyle = new ImageEditorTextStyle()
                {
                    TextColor = textSettings.TextStyle.TextColor,
                    FontAttributes = textSettings.TextStyle.FontAttributes,
                    FontSize = textSettings.TextStyle.FontSize,
                    FontFamily = textSettings.TextStyle.FontFamily,
                }
            };

            return clonedTextSetting;
        }

        /// <summary>
        /// To clone the annotation settings.
        /// </summary>
        /// <param name="annotationSettings">The settings to clone.</param>
        /// <returns>The cloned settings.</returns>
        internal static ImageEditorAnnotationSettings CloneAnnotationSettings(ImageEditorAnnotationSettings annotationSettings)
        {
            var clonedAnnotationSettings = new ImageEditorAnnotationSettings()
            {
                Bounds = annotationSettings.Bounds,
                AllowDrag = annotationSettings.AllowDrag,
                AllowResize = annotationSettings.AllowResize,
                IsRotatable = annotationSettings.IsRotatable,
                RotationAngle = annotationSettings.RotationAngle,
                Id = annotationSettings.Id,
            };

            return clonedAnnotationSettings;
        }

        /// <summary>
        /// To check if the shape is polyline/polygon.
        /// </summary>
        /// <param name="shapeType">The shape to be compared.</param>
        /// <returns>To return whether the shape is polyline/polygon.</returns>
        internal static bool IsPolyShape(AnnotationShape shapeType)
        {
            return shapeType == AnnotationShape.Polygon || shapeType == AnnotationShape.Polyline;
        }

        /// <summary>
        /// To check touch/click intersects with polygon shape.
        /// </summary>
        /// <param name="point">The point to check polygon intersect.</param>
        /// <param name="polyPoints">The points of the polygon.</param>
        /// <returns>True if intersect else false.</returns>
        internal static bool IsTouchInsidePolygon(Point point, Microsoft.Maui.Controls.PointCollection polyPoints)
        {
            int pointsLength = polyPoints.Count;
            bool isTouchInside = false;
            // Even-odd ray casting: j trails i, so every edge (j, i) is visited once, including
            // the closing edge from the last point to the first. The inner test runs only when the
            // edge straddles point.Y, which keeps its divisor nonzero. Example: for the square
            // (0,0),(10,0),(10,10),(0,10) and point (5,5), only the edge at x=10 lies to the
            // right, so there is one toggle and the result is inside. With no points the loop does
            // not run and the result is false.
            for (int i = 0, j = pointsLength - 1; i < pointsLength; j = i++)
            {
                if (polyPoints[i].Y > point.Y != polyPoints[j].Y > point.Y)
                {
                    if (point.X < (polyPoints[j].X - polyPoints[i].X) * ((point.Y - polyPoints[i].Y) / (polyPoints[j].Y - polyPoints[i].Y)) + polyPoints[i].X)
                    {
                        isTouchInside = !isTouchInside;
                    }
                }
            }

            return isTouchInside;
        }

        /// <summary>
        /// To check touch/click intersects with polyline shape.
        /// </summary>
        /// <param name="point">The point to check intersect.</param>
        /// <param name="shapeType">The shape to be checked.</param>
        /// <param name="polyLinePoints">The points of the polyline.</param>
        /// <param name="strokeThickness">The thickness of the shape.</param>
        /// <returns>True if intersect else false.</returns>
        internal static bool IsTouchInsidePolyLine(PointF point, AnnotationShape shapeType, Microsoft.Maui.Controls.PointCollection polyLinePoints, double strokeThickness)
        {
            if (polyLinePoints == null || polyLinePoints.Count < 2)
            {
                return false;
            }

            // The loop runs one step past the last point so that a polygon also tests its closing
            // edge. A polyline returns false at that step because all of its segments have already
            // been checked.
            for (int i = 1; i <= polyLinePoints.Count; i++)
            {
                PointF p1, p2;

                if (i == polyLinePoints.Count)
                {
                    if (shapeType == AnnotationShape.Polygon)
                    {
                        p1 = (PointF)polyLinePoints[i - 1];
                        p2 = (PointF)polyLinePoints[0];
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    p1 = (PointF)polyLinePoints[i - 1];
                    p2 = (PointF)polyLinePoints[i];
                }
                float dx = p2.X - p1.X;
                float dy = p2.Y - p1.Y;
                float segmentLength = (float)Math.Sqrt(dx * dx + dy * dy);
                float ux = dx / segmentLength;
                float uy = dy / segmentLength;
                float vx = point.X - p1.X;
                float vy = point.Y - p1.Y;
                // projection is the distance along the segment from p1, and distance is the
                // perpendicular offset, taken from the cross product with the unit direction.
                float projection = ux * vx + uy * vy;
                float distance = Math.Abs(uy * vx - ux * vy);

                // The hit tolerance grows with the stroke. For a thickness of 3, a touch within 16
                // units of the segment, and between its ends, counts as a hit.
                if (projection >= 0 && projection <= segmentLength && distance <= strokeThickness * 2 + 10)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// To handle poly shape point dragging. 
        /// </summary>
        /// <param name="point">The point to check drag.</param>
        /// <param name="polyPoints">The polygon points to check.</param>
        /// <param name="index">The index of hte selected points from the collection.</param>
        /// <returns>True is intersects else false.</returns>
        internal static bool HandlePolyShapeHandlersDrag(PointF point, Microsoft.Maui.Controls.PointCollection polyPoints, ref int index)
        {
            if (polyPoints == null)
            {
                return false;
            }

            // The nearest vertex wins, but only if it lies closer than twice the handle radius, 12
            // units. Because the comparison is strict, a tie keeps the earlier index. On a miss,
            // index is left unchanged.
            float handleRadius = 6f;
            int closestIndex = -1;
            double minDistance = double.MaxValue;

            for (int i = 0; i < polyPoints.Count; i++)
            {
                PointF pathPoint = (PointF)polyPoints[i];
                double distance = Math.Sqrt(Math.Pow(point.X - pathPoint.X, 2) + Math.Pow(point.Y - pathPoint.Y, 2));

                if (distance < minDistance)
                {
                    closestIndex = i;
                    minDistance = distance;
                }
            }

            if (closestIndex != -1 && minDistance < (handleRadius * 2))
            {
                index = closestIndex;
                return true;
            }

            return false;
        }

        /// <summary>
        /// To transform the poly shape points whenever the orientation changes.
        /// </summary>
        /// <param name="isFlipped">To check whether the rotation/flip.</param>
        /// <param name="polyPoints">The polygon points to check.</param>
        /// <param name="width">The width of the image.</param>
        /// <param name="height">The height of the image.</param>
        /// <param name="viewSize">The size of teh graphics view.</param>
        /// <param name="rotateAngle">The angle of Teh rotation.</param>
        /// <param name="flipDirection">The flip direction of the image.</param>
        internal static void TransformPolyShapePoints(bool isFlipped, ref Microsoft.Maui.Controls.PointCollection polyPoints, double width, double height, Size? viewSize, double rotateAngle = 0, ImageFlipDirection? flipDirection = null)
        {
            if (polyPoints == null || polyPoints.Count == 0)
            {
                return;
            }

            if (viewSize != null && polyPoints != null)
            {
                var viewSizeRatioX = width / viewSize.Value.Width;
                var viewSizeRatioY = height / viewSize.Value.Height;
                var collection = new Microsoft.Maui.Controls.PointCollection();
                foreach (var item in polyPoints)
                {
                    var oldPoint = (PointF)item;
                    Point point;

                    // When isFlipped is true the points are only rescaled from view space to image
                    // space, by width / view width and height / view height. For example, a width
                    // of 800 and a view width of 400 doubles every X. When viewSize is null,
                    // nothing is changed.
                    if (isFlipped)
                    {
                        point = new Point(oldPoint.X * viewSizeRatioX, oldPoint.Y * viewSizeRatioY);
                    }
                    else
                    {
                        if (flipDirection == null)
                        {
                            // A positive angle maps (x, y) to (height − y, x); zero or a negative
                            // angle maps it to (y, width − x). Example: with height 100, the point
                            // (10, 20) becomes (80, 10).
                            if (rotateAngle > 0)
                            {
                                point = new Point(height - oldPoint.Y, oldPoint.X);
                            }
                            else
                            {
                                point = new Point(oldPoint.Y, width - oldPoint.X);
                            }
                        }
                        else
                        {
                            // Horizontal mirrors X across width, and any other non-null direction
                            // mirrors Y across height.
                            if (flipDirection == ImageFlipDirection.Horizontal)
                            {
                                point = new Point(width - oldPoint.X, oldPoint.Y);
                            }
                            else
                            {
                                point = new Point(oldPoint.X, height - oldPoint.Y);
                            }
                        }
                    }

                    collection.Add(point);
                }

                // The caller's old collection is cleared before the ref is pointed at the new one,
                // so any other holder of the old collection sees it empty.
                polyPoints.Clear();
                polyPoints = collection;
            }
        }

        /// <summary>
        /// To Check the whether the properties of the shape changed.
        /// </summary>
        /// <param name="oldShapeSettings">The old shape settings.</param>
        /// <param name="newShapeSettings">The new shape settings.</param>
        /// <returns>True if changes are available.</returns>
        internal static bool IsShapeSettingsChanged(ImageEditorShapeSettings oldShapeSettings, ImageEditorShapeSettings newShapeSettings)
        {
            // Points and Id are not compared, so a change only to the poly points reports no
            // change.
            return (oldShapeSettings.AllowDrag != newShapeSettings.AllowDrag ||
                    oldShapeSettings.AllowResize != newShapeSettings.AllowResize ||
                    oldShapeSettings.Bounds != newShapeSettings.Bounds ||
                    oldShapeSettings.Color != newShapeSettings.Color ||
                    oldShapeSettings.IsFilled != newShapeSettings.IsFilled ||
                    oldShapeSettings.Opacity != newShapeSettings.Opacity ||
                    oldShapeSettings.StrokeThickness != newShapeSettings.StrokeThickness);
        }

        /// <summary>
        /// To get the color with opacity.
        /// </summary>
        /// <param name="color">The color to assign alpha.</param>
        /// <param name="opacity">The alpha value.</param>
        /// <returns>The color with updated alpha value.</returns>
        internal static Microsoft.Maui.Graphics.Color GetColorWithAlpha(Microsoft.Maui.Graphics.Color color, double opacity = 1)
        {
            // A transparent color is returned as is, so applying opacity never gives it a visible
            // alpha.
            if (color == Colors.Transparent)
            {
                return color;
            }

            // Opacity is used directly as the alpha, so it is expected in the 0 to 1 range.
            return color.WithAlpha((float)opacity);
        }

        /// <summary>
        /// Update Touch Point based on Image Orientation
        /// </summary>
        /// <param name="originalTouchVal">touchvalue need to update</param>
        /// <param name="isRotated">Whether Image Rotated</param>
        /// <param name="rotationAngle">Image Rotate Angle</param>
        /// <returns>The touch point.</returns>
        internal static Microsoft.Maui.Graphics.Point GetActualTouchPoint(Microsoft.Maui.Graphics.Point originalTouchVal, bool isRotated, double rotationAngle)
        {
            return originalTouchVal;
        }

        /// <summary>
        /// Gets the effective FlowDirection from the control, checking parent if needed
        /// </summary>
        /// <param name="control">The control to check</param>
        /// <returns>The effective FlowDirection (LeftToRight or RightToLeft)</returns>
        internal static FlowDirection GetEffectiveFlowDirection(Microsoft.Maui.IView control)
        {
            // If the control has explicit FlowDirection set, use it
            if (control.FlowDirection != FlowDirection.MatchParent)
            {
                // MatchParent is resolved by walking up the parents until one has an explicit
                // direction. If none is found, the result is LeftToRight.
                return control.FlowDirection;
            }

            // If control is part of a visual tree, check parent's FlowDirection
            if (control.Parent != null)
            {
                if (control.Parent is IView parent)
                {
                    return GetEffectiveFlowDirection(parent);
                }
            }

            // Default to LTR to maintain current behavior
            return FlowDirection.LeftToRight;
        }

        /// <summary>
        /// To get the text font size.
        /// </summary>
        /// <param name="fontSize">The actual font size.</param>
        /// <param name="isMobile">To hold whether the platform is mobile.</param>
        /// <returns>The font size of the text.</returns>
        internal static double GetTextFontSize(double fontSize, bool isMobile)
        {
            // Any value above −1, including 0, is used as given. −1 and below mean unset, which
            // gives 30 on desktop and 12 on mobile.
            if (fontSize > -1)
            {
                return fontSize;
            }
            else
            {
                if (!isMobile)
                {
                    return 30;
                }
                else
                {
                    return 12;
                }
            }
        }

        /// <summary>
        /// To get the cloned text style.
        /// </summary>
        /// <param name="textStyle">The style to clone.</param>
        /// <param name="fontSize">The font size.</param>
        /// <returns>The cloned font style.</returns>
        internal static ImageEditorTextStyle GetTextStyle(ImageEditorTextStyle textStyle, double fontSize)
        {
            // FontSize comes from the argument, not from the source style. The other fields are
            // copied into a new style object.
            var style = new ImageEditorTextStyle()
            {
                TextColor = textStyle.TextColor,
                FontSize = fontSize,
                FontAttributes = textStyle.FontAttributes,
                FontFamily = textStyle.FontFamily
            };

            return style;
        }
    }
}
