/*
 * Renders the annotation content of a free text box and, while it is selected, overlays a dashed
 * selection rectangle with eight round resize handles at its corners and edge midpoints. The view
 * takes no input itself, so gestures reach whatever lies beneath it. Stroke widths, margins and
 * handle sizes are derived from OriginalScale so the selection chrome keeps a steady look as zoom
 * changes.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Annotations;

namespace Syncfusion.Maui.PdfViewer
{
    internal class FreeTextView: InteractiveGraphicsView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextView"/> class.
        /// </summary>
        internal FreeTextView()
        {
            // With input transparency on, taps and drags pass through this view to the elements
            // below it.
            this.InputTransparent = true;
        }

        #endregion

        #region Overrides
        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // The base content is drawn first so the selection border and handles paint on top of
            // it.
            base.OnDraw(canvas, dirtyRect);
            if (IsSelected)
            {
                DrawSelectionBorder(canvas);
            }
        }

        protected sealed override void DrawSelectionBorder(ICanvas canvas)
        {
            float scale = 1f;
            // scale is OriginalScale when it exceeds 1 and stays 1 otherwise, so the divisions
            // below only act when zoomed in.
            scale = (this.OriginalScale > 1) ? this.OriginalScale : scale;
            canvas.Alpha = 1f;
            canvas.StrokeColor = this.SelectorColor;
            // With thickness T at OriginalScale 2, dashThickness is T/2 and the stroke is T/2 × 2
            // = T; at OriginalScale 0.5, scale stays 1, dashThickness is T and the stroke is T ×
            // 0.5.
            float dashThickness = AnnotationConstants.SelectionBorderThickness / scale;
            canvas.StrokeSize = dashThickness * OriginalScale;

            float marginDifference = AnnotationConstants.SelectionBorderMargin;
            float marginX, marginY;
            // At or above scale 1, the inset of margin minus dash thickness is multiplied by
            // OriginalScale; below 1 it is used unscaled. With margin M and OriginalScale 2, the
            // inset is (M − T/2) × 2.
            if (OriginalScale >= 1)
            {
                    marginX = (marginDifference - dashThickness) * OriginalScale;
                    marginY = (marginDifference - dashThickness) * OriginalScale;
            }
            else
            {
                marginX = marginDifference - dashThickness;
                marginY = marginDifference - dashThickness;
            }

            // The rectangle shrinks by the inset on each side, so width and height lose twice the
            // margin.
            var width = (float)(this.Width - 2 * marginX);

            var height = (float)(this.Height - 2 * marginY);

            RectF dashBorder = new RectF(marginX, marginY, width, height);

            // Two units drawn then two skipped give the dashed outline.
            canvas.StrokeDashPattern = new float[] { 2, 2 };
            canvas.DrawRectangle(dashBorder.X, dashBorder.Y, dashBorder.Width, dashBorder.Height);
            canvas.FillColor = this.SelectorColor;
            canvas.StrokeSize = 2f / scale;
            canvas.StrokeColor = Colors.White;
            // Clearing the dash pattern keeps the handle outlines solid; the handles are filled
            // with the selector color and stroked in white.
            canvas.StrokeDashPattern = null;

            // Each handle is offset by half its size so its center sits exactly on a corner or
            // edge midpoint of the dashed rectangle.
            float bubbleSize;

            if (OriginalScale >= 1)
            {
                bubbleSize = InteractiveGraphicsView.BubbleSize;
            }
            else
            {
                bubbleSize = InteractiveGraphicsView.BubbleSize / scale;
            }

            // Left top bubble
            canvas.FillEllipse((float)(dashBorder.X - bubbleSize / 2), (float)(dashBorder.Y - bubbleSize / 2), bubbleSize, bubbleSize);
            canvas.DrawEllipse((float)(dashBorder.X - bubbleSize / 2), (float)(dashBorder.Y - bubbleSize / 2), bubbleSize, bubbleSize);


            // Right top bubble
            canvas.FillEllipse((float)(dashBorder.Right - bubbleSize / 2), (float)(dashBorder.Y - bubbleSize / 2), bubbleSize, bubbleSize);
            canvas.DrawEllipse((float)(dashBorder.Right - bubbleSize / 2), (float)(dashBorder.Y - bubbleSize / 2), bubbleSize, bubbleSize);

            // Left bottom bubble
            canvas.FillEllipse((float)(dashBorder.X - bubbleSize / 2), (float)(dashBorder.Bottom - bubbleSize / 2), bubbleSize, bubbleSize);
            canvas.DrawEllipse((float)(dashBorder.X - bubbleSize / 2), (float)(dashBorder.Bottom - bubbleSize / 2), bubbleSize, bubbleSize);

            // Right bottom bubble
            canvas.FillEllipse((float)(dashBorder.Right - bubbleSize / 2), (float)(dashBorder.Bottom - bubbleSize / 2), bubbleSize, bubbleSize);
            canvas.DrawEllipse((float)(dashBorder.Right - bubbleSize / 2), (float)(dashBorder.Bottom - bubbleSize / 2), bubbleSize, bubbleSize);

            // Left Middle
            canvas.FillEllipse((float)(dashBorder.X - bubbleSize / 2), (float)(dashBorder.Center.Y - bubbleSize / 2), bubbleSize, bubbleSize);
            canvas.DrawEllipse((float)(dashBorder.X - bubbleSize / 2), (float)(dashBorder.Center.Y - bubbleSize / 2), bubbleSize, bubbleSize);

            // Middle top
            canvas.FillEllipse((float)(dashBorder.Center.X - bubbleSize / 2), (float)(dashBorder.Y - bubbleSize / 2), bubbleSize, bubbleSize);
            canvas.DrawEllipse((float)(dashBorder.Center.X - bubbleSize / 2), (float)(dashBorder.Y - bubbleSize / 2), bubbleSize, bubbleSize);

            // Middle bottom
            canvas.FillEllipse((float)(dashBorder.Center.X - bubbleSize / 2), (float)(dashBorder.Bottom - bubbleSize / 2), bubbleSize, bubbleSize);
            canvas.DrawEllipse((float)(dashBorder.Center.X - bubbleSize / 2), (float)(dashBorder.Bottom - bubbleSize / 2), bubbleSize, bubbleSize);

            // Right Middle
            canvas.FillEllipse((float)(dashBorder.Right - bubbleSize / 2), (float)(dashBorder.Center.Y - bubbleSize / 2), bubbleSize, bubbleSize);
            canvas.DrawEllipse((float)(dashBorder.Right - bubbleSize / 2), (float)(dashBorder.Center.Y - bubbleSize / 2), bubbleSize, bubbleSize);
        }

        #endregion
    }
}
