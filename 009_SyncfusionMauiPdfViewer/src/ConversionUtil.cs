namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Class to handle the conversions needed for pdfviewer.
    /// </summary>
    internal sealed class ConversionUtil
    {
        #region Point Conversion

        /// <summary>
        /// Converts the point in the client coordinates to the point in the page coordinates.
        /// </summary>
        /// <param name="point">Point to be converted.</param>
        /// <param name="pageNumber">The page number in which the point exists from which we calculate the destination.</param>
        /// <param name="sizeOfClient">Size of the control containing the point.</param>
        /// <param name="currentPageHeight">Height of the page of the point.</param>
        /// <param name="viewportManager">The viewport Manager.</param>
        /// <param name="zoomScrollFactor">Draw scale of the viewer.</param>
        /// <param name="pageLayoutMode">The page layout mode of the viewer.</param>
        /// <returns>Converted point of pdf document page coordinates.</returns>
        internal static PointF ConvertClientPointToPagePoint(PointF point, int pageNumber, Size sizeOfClient, double currentPageHeight, ViewportManager viewportManager, double zoomScrollFactor, PageLayoutMode pageLayoutMode)
        {
            // Page numbers are one-based; (-1, -1) signals an invalid page or layout not yet
            // measured.
            if ((pageNumber <= 0) || (viewportManager.PagesBoundsInfo is null))
                return new PointF(-1, -1);

            double leftLocation = viewportManager.HorizontalOffset;
            double topLocation = viewportManager.VerticalOffset;

            Rect pageBounds = viewportManager.PagesBoundsInfo[pageNumber - 1];
            if (pageLayoutMode == PageLayoutMode.Single)
            {
                // In single page layout each page is shown alone at the top, so its stacked Y
                // position is ignored.
                pageBounds.Y = 0;
            }

            double pageTop = pageBounds.Top / zoomScrollFactor;

            // When the zoomed page is narrower than the client it is centered, e.g. client 800,
            // page 600 at zoom 1 gives an offset of 100; wider pages clamp to 0.
            double hOffset = (sizeOfClient.Width - (pageBounds.Width * viewportManager.ZoomFactor)) / 2;
            hOffset = Math.Max(hOffset, 0);

            double vOffset = (sizeOfClient.Height - (currentPageHeight * viewportManager.ZoomFactor)) / 2;
            vOffset = Math.Max(vOffset, 0);

            // Reverses the client mapping: remove centering, add scroll offset, divide by total
            // scale, then subtract the page top to get page-local Y.
            double xPos = ((point.X - hOffset + leftLocation) / (zoomScrollFactor * viewportManager.ZoomFactor));
            double yPos = (((point.Y - vOffset + topLocation) / (zoomScrollFactor * viewportManager.ZoomFactor)) - pageTop);

            return new PointF((float)xPos, (float)yPos);
        }

        /// <summary>
        /// Convert point in the page coordinates to point in the client coordinates.
        /// </summary>
        /// <param name="point">Point to be converted.</param>
        /// <param name="pageNumber">Page number of the point.</param>
        /// <param name="viewSize">Size of the control containing the point.</param>
        /// <param name="currentPageHeight">Height of the page of the point.</param>
        /// <param name="viewportManager">The viewport Manager.</param>
        /// <param name="zoomScrollFactor">Draw scale of the viewer.</param>
        /// <returns>Converted point in client coordinates.</returns>
        internal static PointF ConvertPagePointToClientPoint(PointF point, int pageNumber, SfInteractiveScrollViewExt viewSize, double currentPageHeight, ViewportManager viewportManager, double zoomScrollFactor)
        {
            if ((pageNumber <= 0) || (viewportManager.PagesBoundsInfo is null))
            {
                return new PointF(-1, -1);
            }

            // The extent size, when present, replaces the content size as the viewport height used
            // for vertical centering.
            Size viewPortSize = viewSize.ContentSize;

            if (viewSize.ExtentSize.HasValue)
            {
                viewPortSize = viewSize.ExtentSize.Value;
            }

            Size scrollContentSize = viewSize.ContentSize;
            double leftLocation = viewportManager.HorizontalOffset;
            double topLocation = viewportManager.VerticalOffset;

            Rect pageBounds = viewportManager.PagesBoundsInfo[pageNumber - 1];
            // Single page view shows one page from the top, so no page top is added.
            double pageTop = viewportManager.IsSinglePageView ? 0 : pageBounds.Top / zoomScrollFactor;

            double hOffset = (scrollContentSize.Width - (pageBounds.Width * viewportManager.ZoomFactor)) / 2;
            hOffset = Math.Max(hOffset, 0);

            double vOffset = (scrollContentSize.Height - viewPortSize.Height) / 2;
            vOffset = Math.Max(vOffset, 0);

            // Inverse of ConvertClientPointToPagePoint: scale up, subtract scroll offset, add
            // centering.
            double xPos = ((point.X * zoomScrollFactor * viewportManager.ZoomFactor) - leftLocation) + hOffset;
            double yPos = (((point.Y + pageTop) * zoomScrollFactor * viewportManager.ZoomFactor) - topLocation) + vOffset;

            return new PointF((float)xPos, (float)yPos);
        }

        /// <summary>
        /// Converts the specified point as page number it lies.
        /// </summary>
        /// <param name="point">Point to be converted..</param>
        /// <param name="viewportManager">The ViewportManager.</param>
        /// <param name="pageLayoutMode">Page layout mode of the pdfviewer.</param>
        /// <returns>Returns the page number.</returns>
        internal static int GetPageNumberFromClientPoint(PointF point, ViewportManager viewportManager, PageLayoutMode pageLayoutMode)
        {
            Dictionary<int, Rect>? pagesBounds = viewportManager.PagesBoundsInfo;
            int pageIndex = viewportManager.CurrentPageNumber - 1;
            double verticalOffset = viewportManager.VerticalOffset;
            // In single layout the current page's stacked Y replaces the scroll offset, since only
            // that page is shown.
            if (pagesBounds != null && pagesBounds.ContainsKey(pageIndex))
            {
                if (pageLayoutMode == PageLayoutMode.Single)
                    verticalOffset = pagesBounds[pageIndex].Y;
            }
            // Offsets and point are divided by the zoom factor so they compare with unzoomed page
            // bounds.
            double oldFactorTopOffset = verticalOffset / viewportManager.ZoomFactor;

            double yPos = (point.Y / viewportManager.ZoomFactor) + oldFactorTopOffset;
            Dictionary<int, Rect>? viewPortIndex = viewportManager.GetViewPortInfo();
            if (viewPortIndex != null && pagesBounds != null)
            {
                // Only pages in the viewport are tested; the returned number is one-based, and -1
                // means no page holds the point.
                foreach (KeyValuePair<int, Rect> dictionary in viewPortIndex)
                {
                    if (pagesBounds[dictionary.Key].Top < yPos)
                    {
                        if (pagesBounds[dictionary.Key].Bottom > yPos)
                        {
                            return dictionary.Key + 1;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Adjust the point coordinates based on the page rotation
        /// </summary>
        /// <param name="width">Page Width.</param>
        /// <param name="height">Page height.</param>
        /// <param name="angle">Page rotation.</param>
        /// <param name="scaledImageBounds">Current point.</param>
        /// <returns>Returns the adjusted point.</returns>
        internal static Rect AdjustForRotation(double width, double height, PdfPageRotateAngle angle, Rect scaledImageBounds)
        {
            // Maps bounds into the rotated page; for 90 and 270 degrees width and height swap.
            // E.g. 90 degrees, height 100, rect (10,20,30,40) becomes (40,10,40,30).
            if (angle == PdfPageRotateAngle.RotateAngle90)
            {
                var x = height - scaledImageBounds.Y - scaledImageBounds.Height;
                var y = scaledImageBounds.X;
                var Height = scaledImageBounds.Height;
                var Width = scaledImageBounds.Width;
                return new Rect(x, y, Height, Width);
            }
            else if (angle == PdfPageRotateAngle.RotateAngle180)
            {
                var x = width - scaledImageBounds.X - scaledImageBounds.Width;
                var y = height - scaledImageBounds.Y - scaledImageBounds.Height;
                var Width = scaledImageBounds.Width;
                var Height = scaledImageBounds.Height;
                return new Rect(x, y, Width, Height);
            }
            else if (angle == PdfPageRotateAngle.RotateAngle270)
            {
                var x = scaledImageBounds.Y;
                var y = width - scaledImageBounds.X - scaledImageBounds.Width;
                var Height = scaledImageBounds.Height;
                var Width = scaledImageBounds.Width;
                return new Rect(x, y, Height, Width);
            }

            return scaledImageBounds;
        }

        /// <summary>
        /// Converts to sf color.
        /// </summary>
        /// <param name="argbColor">Color to be converted.</param>
        /// <param name="alpha">The alpha.</param>
        /// <returns>Returns Sf color.</returns>
        internal static Syncfusion.Drawing.Color ToSfColor(Microsoft.Maui.Graphics.Color argbColor, double alpha = 1)
        {
            // Convert float color components to byte (0-255)
            byte a = (byte)(Math.Clamp(alpha, 0.0, 1.0) * argbColor.Alpha * 255);
            byte r = (byte)(argbColor.Red * 255);
            byte g = (byte)(argbColor.Green * 255);
            byte b = (byte)(argbColor.Blue * 255);

            // Return the corresponding Syncfusion color using byte values
            return Syncfusion.Drawing.Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Adjust the point coordinates based on the page rotation
        /// </summary>
        /// <param name="width">Page Width.</param>
        /// <param name="height">Page height.</param>
        /// <param name="angle">Page rotation.</param>
        /// <param name="x">Point X.</param>
        /// <param name="y">Point y.</param>
        /// <returns>Returns the adjusted point.</returns>
        internal static Point AdjustForRotation(double width, double height, PdfPageRotateAngle angle, double x, double y)

        {
            // Same rotation as the rect overload for one point, e.g. 90 degrees, height 100,
            // (10,20) becomes (80,10).
            if (angle == PdfPageRotateAngle.RotateAngle90)
            {
                var _x = height - y;
                var _y = x;
                return new Point(_x, _y);
            }
            else if (angle == PdfPageRotateAngle.RotateAngle180)

            {
                var _x = width - x;
                var _y = height - y;
                return new Point(_x, _y);
            }
            else if (angle == PdfPageRotateAngle.RotateAngle270)

            {
                var _x = y;
                var _y = width - x;
                return new Point(_x, _y);
            }

            return new Point(x, y);
        }

        /// <summary>
        /// Reverses the rotation.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="pageRotation">The page rotation.</param>
        /// <param name="imageRect">The image rectangle.</param>
        /// <returns>Returns unrotated bounds.</returns>
        internal static Rect ReverseRotation(double width, double height, PdfPageRotateAngle pageRotation, Rect imageRect)
        {
            PdfPageRotateAngle reverseAngle = pageRotation;
            // For 90 and 270 degrees the page dimensions are swapped before applying the opposite
            // rotation, because the given sizes describe the rotated page.
            if (pageRotation == PdfPageRotateAngle.RotateAngle90)
            {
                reverseAngle = PdfPageRotateAngle.RotateAngle270;
                return AdjustForRotation(height, width, reverseAngle, imageRect);
            }
            else if (pageRotation == PdfPageRotateAngle.RotateAngle270)
            {
                reverseAngle = PdfPageRotateAngle.RotateAngle90;
                return AdjustForRotation(height, width, reverseAngle, imageRect);
            }
            else
            {
                return AdjustForRotation(width, height, reverseAngle, imageRect);
            }
        }

        /// <summary>
        /// Reverses the rotation.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="pageRotation">The page rotation.</param>
        /// <param name="x">Point X.</param>
        /// <param name="y">Point y.</param>
        /// <returns>Retuns adjusted point.</returns>
        internal static Point ReverseRotation(double width, double height, PdfPageRotateAngle pageRotation, double x, double y)
        {
            PdfPageRotateAngle reverseAngle = pageRotation;
            if (pageRotation == PdfPageRotateAngle.RotateAngle90)
            {
                reverseAngle = PdfPageRotateAngle.RotateAngle270;
                return AdjustForRotation(height, width, reverseAngle, x, y);
            }
            else if (pageRotation == PdfPageRotateAngle.RotateAngle270)
            {
                reverseAngle = PdfPageRotateAngle.RotateAngle90;
                return AdjustForRotation(height, width, reverseAngle, x, y);
            }
            else
            {
                return AdjustForRotation(width, height, reverseAngle, x, y);
            }
        }

        /// <summary>
        /// Converts the PDF rotate angle to double.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <returns>The angle value.</returns>
        internal static double ConvertPdfRotateAngleToDouble(PdfPageRotateAngle angle)
        {
            double ret = 0;
            if (angle == PdfPageRotateAngle.RotateAngle90)
            {
                ret = 90;
            }
            else if (angle == PdfPageRotateAngle.RotateAngle180)
            {
                ret = 180;
            }
            else if (angle == PdfPageRotateAngle.RotateAngle270)
            {
                ret = 270;
            }

            return ret;
        }

        /// <summary>
        /// Converts the <see cref="Syncfusion.Drawing.RectangleF"/> to <see cref="Microsoft.Maui.Graphics.RectF"/> 
        /// </summary>
        /// <param name="rect">Rectangle to convert.</param>
        /// <returns>Returns RectF.</returns>
        internal static RectF ConvertRectangleFToRectF(Syncfusion.Drawing.RectangleF rect)
        {
            return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Gets the bounding box of the list of bounds.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <returns>Returns a rect covering the bounds.</returns>
        internal static RectF GetBoundingBox(List<RectF> bounds)
        {
            // Returns Rect.Zero for an empty list, so a zero rect may mean either no bounds or a
            // genuine empty rect at origin.
            if (bounds.Count > 0)
            {
                double left = bounds[0].X;
                double top = bounds[0].Y;
                double right = bounds[0].Right;
                double bottom = bounds[0].Bottom;
                for (int i = 1; i < bounds.Count; i++)
                {
                    left = Math.Min(bounds[i].X, left);
                    top = Math.Min(bounds[i].Y, top);
                    right = Math.Max(bounds[i].Right, right);
                    bottom = Math.Max(bounds[i].Bottom, bottom);
                }

                return new Rect(left, top, right - left, bottom - top);
            }

            return Rect.Zero;
        }

        #endregion
    }
}
