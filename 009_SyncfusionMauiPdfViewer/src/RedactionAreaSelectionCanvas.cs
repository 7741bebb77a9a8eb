/*
 * Lets the user drag a rectangle over one page and turns it into a redaction mark. Drawing styles
 * come from the shared redaction settings, with the stroke scaled by the page size multiplier.
 * When the shape completes, the rectangle is scaled back to page coordinates and every marker and
 * overlay setting is copied onto a new mark for the page number given at construction.
 * RedactionDrawingCompleted is then raised, and only after that does the canvas redraw and end the
 * drag.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Maui.Core.Internals;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;


namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class RedactionAreaSelectionCanvas : ShapeCanvas
    {
        #region Constructor
        internal RedactionAreaSelectionCanvas(RedactionSettings redactionSettings, int pageNumber)
        {
            this.redactionSettings = redactionSettings;
            m_pageNumber = pageNumber;
            // Fixes the drawn shape to a rectangle, so the rect passed to OnShapeCompleted is the
            // marked area itself.
            ShapeType = ShapeType.Rectangle;
        }
        #endregion

        #region Fields
        private RedactionSettings redactionSettings;
        private int m_pageNumber;
        #endregion

        #region OverridingProperites
        protected sealed override Color StrokeColor => redactionSettings.MarkerBorderColor;
        /// <summary>
        /// The settings thickness is in page units, so it is multiplied up to the scaled canvas,
        /// just as OnShapeCompleted divides the rectangle back down.
        /// </summary>
        protected sealed override float StrokeThickness => redactionSettings.StrokeThickness * (float)AnnotationConstants.PageSizeMultiplier;
        /// <summary>
        /// The preview is always drawn opaque; MarkerOpacity only goes onto the created mark.
        /// </summary>
        protected sealed override float Opacity => 1;
        protected sealed override Color FillColor => redactionSettings.MarkerFillColor;
        protected sealed override Syncfusion.Maui.Core.Annotations.BorderStyle BorderStyle => Syncfusion.Maui.Core.Annotations.BorderStyle.Solid;
        #endregion

        #region Event
        internal event EventHandler<RedactionEventArgs>? RedactionDrawingCompleted;
        #endregion

        #region Overrideds
        internal sealed override void OnShapeCompleted(PointerEventArgs arg, ShapeDrawableView? shapeView, RectF rect, float[]? lines, List<PointF> points)
        {
            var multiplier = (float)AnnotationConstants.PageSizeMultiplier;
            // Example: with a multiplier of 2, a dragged rect of (100, 40, 60, 20) becomes page
            // bounds of (50, 20, 30, 10).
            RedactionEventArgs args = new RedactionEventArgs(new RedactionMark(new RectF(rect.Left / multiplier, rect.Top / multiplier, rect.Width / multiplier, rect.Height / multiplier), m_pageNumber)
            {
                MarkerBorderColor = redactionSettings.MarkerBorderColor,
                MarkerFillColor = redactionSettings.MarkerFillColor,
                MarkerOpacity = redactionSettings.MarkerOpacity,
                FillColor = redactionSettings.FillColor,
                FontColor = redactionSettings.FontColor,
                OverlayText = redactionSettings.OverlayText,
                IsRepeat = redactionSettings.IsRepeat,
                FontFamily = redactionSettings.FontFamily,
                IsOverlay = redactionSettings.IsOverlay,
                FontSize = redactionSettings.FontSize,
                StrokeThickness = redactionSettings.StrokeThickness
            });
            RedactionDrawingCompleted?.Invoke(this, args);
            InvalidateDrawable();
            OnDragEnded(arg);
        }
        #endregion
    }
}
