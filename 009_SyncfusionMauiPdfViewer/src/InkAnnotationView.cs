/*
 * Draws an ink annotation's strokes. The annotation's point lists, in page units, are scaled by
 * PageSizeMultiplier into view units for the drawable. When the view is arranged after its bounds
 * change, ArrangeContent converts the bounds back to page units, lets the annotation transform its
 * points to fit, and reloads the scaled points. Selector color, opacity and z-order are read from
 * the annotation and the settings.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Annotations;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the Ink Annotation in PDF document.
    /// </summary>
    internal sealed class InkAnnotationView : InkDrawableView, IAnnotationView
    {
        #region Fields
        /// <summary>
        /// Source of PageSizeMultiplier and the selector colors; when it is null,
        /// AnnotationConstants values and a transparent selector are used.
        /// </summary>
        private AnnotationSettings? annotationSettings;
        private ViewportManager? m_viewportManager;

        #endregion

        #region Properties

        /// <summary>
        /// Falls back to AnnotationConstants.ZoomFactor when no viewport manager was given.
        /// </summary>
        private double viewPortZoomFactor
        {
            get
            {
                if (m_viewportManager == null)
                {
                    return AnnotationConstants.ZoomFactor;
                }
                else
                {
                    return m_viewportManager.ZoomFactor;
                }
            }
        }
                
        internal override int OriginalZIndex
        {
            get
            {
                return Annotation.ZOrder;
            }
        }

        internal override Color SelectorColor
        {
            get
            {
                if (annotationSettings != null)
                {
                    // Annotations that the settings do not allow to be edited show the locked
                    // selector color.
                    return annotationSettings.CanEdit(Annotation) ? annotationSettings.Selector.Color : annotationSettings.Selector.LockedColor;
                }
                else
                {
                    return Colors.Transparent;
                }
            }
        }

        internal override Color StrokeColor => Annotation.Color;
        internal override float Opacity => Annotation.Opacity;
        internal override float OriginalScale { get { return (float)viewPortZoomFactor; } }
        /// <summary>
        /// Defines the border width of the Annotation.
        /// </summary>
        internal override float StrokeThickness => Annotation is InkAnnotation ink ? (float)ink.BorderWidth * (float)(annotationSettings?.PageSizeMultiplier ?? AnnotationConstants.PageSizeMultiplier) : 0;

        public Annotation Annotation { get; set; }

        /// <summary>
        /// The view bounds the ink was first laid out at, before later bound changes.
        /// </summary>
        internal Rect InitialBounds { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The base receives the unscaled BorderWidth, while StrokeThickness applies
        /// PageSizeMultiplier. AnchorX and AnchorY of 0 anchor the view at its top-left.
        /// </summary>
        internal InkAnnotationView(InkAnnotation annotation, AnnotationSettings settings, ViewportManager manager):base(annotation.BorderWidth, annotation.Opacity, annotation.Color)
        {
            m_viewportManager = manager;
            IsSignature = annotation.IsSignature;
            Annotation = annotation;
            AnchorX = 0;
            AnchorY = 0;
            SetAutomationId();
            annotationSettings = settings;
            List<List<float>> newPointCollection = new ();
            // Every coordinate is multiplied by the multiplier; with multiplier 2, a point list
            // 10, 20 becomes 20, 40.
            foreach (var item in annotation.PointsCollection)
            {
                List<float> newList = new();
                for (int j = 0; j < item.Count; j++)
                {
                    newList.Add((float)(item[j] * (settings?.PageSizeMultiplier ?? AnnotationConstants.PageSizeMultiplier)));
                }
                newPointCollection.Add(newList);
            }
            this.SetPointsCollection(newPointCollection);
        }

        public void SetAutomationId()
        {
            if (string.IsNullOrEmpty(AutomationId))
            {
                AutomationId = Annotation.GetType().ToString().Replace($"{nameof(Syncfusion)}.{nameof(Maui)}.{nameof(PdfViewer)}.", string.Empty);
            }
        }

        internal void OnInvalidateMeasure()
        {
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Before delegating to the base, it refits the ink points to the current bounds. This
        /// happens only when the view has a size, the annotation is an ink annotation in the Dry
        /// state, and CanTransformPoints is set. CanTransformPoints is then set to true, so when it
        /// was false, this arrange skips the refit and later arranges perform it.
        /// </summary>
        protected override Size ArrangeContent(Rect bounds)
        {
            if (this.Width > 0 && this.Height > 0)
            {
                if (!(Annotation is not InkAnnotation ink))
                {
                    if (ink.State == InkState.Dry)
                    {
                        if (ink.CanTransformPoints)
                        {
                            int margin = AnnotationConstants.SelectionBorderMargin;
                            double pageSizeMultiplier = annotationSettings?.PageSizeMultiplier ?? AnnotationConstants.PageSizeMultiplier;
                            double thickness = 0;
                            float zoomFactor = (float)viewPortZoomFactor;
                            // Zoom below 1 is treated as 1 so the padding is never shrunk.
                            if (zoomFactor < 1)
                            {
                                zoomFactor = 1;
                            }

                            if (Annotation is InkAnnotation ink1)
                            {
                                thickness = ink1.BorderWidth;
                            }
                            // value is half the stroke width in view units minus the selection
                            // margin. With BorderWidth 4, multiplier 2 and a margin of 10, value
                            // is -6, so Bounds.X 100 maps to 53 and a width of 200 at zoom 1 maps
                            // to 94.
                            double value = (thickness / 2) * pageSizeMultiplier;
                            value -= margin;
                            float realX = (float)((Bounds.X - value) / pageSizeMultiplier);
                            float realY = (float)((Bounds.Y - value) / pageSizeMultiplier);
                            float realWidth = (float)((Bounds.Width + value * 2 * zoomFactor) / pageSizeMultiplier);
                            float realHeight = (float)((Bounds.Height + value * 2 * zoomFactor) / pageSizeMultiplier);
                            RectF rect = new (realX, realY, realWidth, realHeight);
                            // The annotation updates its own page-unit points to fit rect; they
                            // are then rescaled into view units and redrawn.
                            ink.TransformInkPointsOnBoundsChange(rect, zoomFactor);
                            List<List<float>> newPointCollection = new ();
                            foreach (var pointCollection in ink!.PointsCollection)
                            {
                                List<float> newList = new ();
                                for (int j = 0; j < pointCollection.Count; j++)
                                {
                                    newList.Add((float)(pointCollection[j] * (annotationSettings?.PageSizeMultiplier ?? AnnotationConstants.PageSizeMultiplier)));
                                }
                                newPointCollection.Add(newList);
                            }
                            this.SetPointsCollection(newPointCollection);
                            this.InvalidateDrawable();
                        }
                        ink.CanTransformPoints = true;
                    }
                }
            }
            return base.ArrangeContent(bounds);
        }

        #endregion

    }
}
