/*
 * Draws a highlight, underline, strikeout or squiggly annotation as child shapes placed through
 * AbsoluteLayout bounds, one shape per rectangle in the annotation's text bounds collection. The
 * constructor stores the zoom source and settings, then calls DrawMarkupAnnotations. That method
 * scales each rectangle by the page multiplier and by the zoom when it is above 1, and makes it
 * relative to the annotation's bounding box grown by a selection margin. It then adjusts the
 * rectangle for page rotation and adds a Path or Line. The unzoomed rectangles are kept in
 * ChildPlacedPageBounds. When the view gets a parent at zoom 2 or more, squiggly paths are
 * refreshed for quality.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Pdf;
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A visual wrapper for a text markup annotation (Squigly, Highlight, Underline, and StrikeOut) in the PDF.
    /// </summary>    
    internal sealed class TextMarkupAnnotationView : TextMarkupView, IAnnotationView
    {
        #region Properties
        /// <summary>
        /// Gets or sets the annotation that this annotation view wraps.
        /// </summary>
        public Annotation Annotation { get; set; }

        /// <summary>
        /// Uses the viewport manager's zoom when one is available, otherwise the base value.
        /// Drawing, stroke thickness and the squiggly refresh all read this value.
        /// </summary>
        internal sealed override double ZoomFactor
        {
            get
            {
                return viewportManager == null ?
                    base.ZoomFactor : viewportManager.ZoomFactor;
            }
        }

        /// <summary>
        /// One rectangle per child added, in drawing order. Each is scaled by the page multiplier
        /// but not by the zoom.
        /// </summary>
        internal List<Rect> ChildPlacedPageBounds
        {
            get { return childPlacedPageBounds; }
        }

        internal sealed override Color SelectorColor
        {
            get
            {
                // Without settings the selector is transparent. With settings, it uses the normal
                // selector color if the annotation can be edited, otherwise the locked color.
                return annotationSettings != null ?
                    (annotationSettings.CanEdit(Annotation) ?
                        annotationSettings.Selector.Color :
                        annotationSettings.Selector.LockedColor) :
                    Colors.Transparent;
            }
        }


        internal sealed override int OriginalZIndex
        {
            get
            {
                // Z-order and opacity come straight from the wrapped annotation.
                return Annotation.ZOrder;
            }
        }

        internal sealed override float Opacity
        {
            get
            {
                return Annotation.Opacity;
            }
        }

        #endregion

        #region Fields

        private List<Rect> childPlacedPageBounds = new List<Rect>();
        private AnnotationSettings annotationSettings;
        private ViewportManager viewportManager;

        #endregion

        #region Constructors

        internal TextMarkupAnnotationView(Annotation annotation, AnnotationSettings settings, ViewportManager viewportManager)
        {
            this.viewportManager = viewportManager;
            // Zero anchors make any scale or rotation of this view pivot on its top-left corner.
            this.AnchorX = 0;
            this.AnchorY = 0;
            Annotation = annotation;
            // Must come after Annotation is assigned, because the id is built from the
            // annotation's type.
            SetAutomationId();
            this.annotationSettings = settings;
            // Drawing reads ZoomFactor and annotationSettings, so viewportManager and settings
            // have to be set before this call.
            DrawMarkupAnnotations(annotation);
            this.ParentChanged += TextMarkupView_ParentChanged;
        }

        #endregion

        #region Methods

        private void TextMarkupView_ParentChanged(object? sender, EventArgs e)
        {
            // Detaching (Parent becomes null) needs no redraw.
            if (this.Parent == null)
            {
                return;
            }

            PreserveSquigglyQualityOnZoom();
        }
        public void SetAutomationId()
        {
            if (string.IsNullOrEmpty(AutomationId))
            {
                // Example: a Syncfusion.Maui.PdfViewer.HighlightAnnotation gets the id
                // "HighlightAnnotation". An id that is already set is kept.
                this.AutomationId = Annotation.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", string.Empty);
            }
        }

        internal void PreserveSquigglyQualityOnZoom()
        {
            // Below zoom 2 the squiggly paths are left as drawn.
            if (ZoomFactor < 2)
            {
                // No need to update squiggly rendering when zoom is less than 2.
                return;
            }

            // Only squiggly annotations are refreshed, and only their Path children are passed to
            // ViewUtils with the current zoom.
            if (Annotation is SquigglyAnnotation)
            {
                foreach (var child in this.Children)
                {
                    if (child is Microsoft.Maui.Controls.Shapes.Path path)
                    {
                        ViewUtils.PreserveQualityOnZoom(path, ZoomFactor);
                    }
                }
            }
        }

        internal void DrawMarkupAnnotations(Annotation annotation)
        {
            // The factor never goes below 1, so zooming out draws at the unzoomed size.
            double factor = 1;
            if (ZoomFactor > 1)
            {
                factor = ZoomFactor;
            }

            Rect bounds = (Rect)annotation.BoundingBox;
            double pageMultiplier = annotationSettings != null ? annotationSettings.PageSizeMultiplier : AnnotationConstants.PageSizeMultiplier;
            // The margin ends up unscaled in the position but scaled in the size. Example with
            // multiplier p, margin M and zoom 2: X = 100 gives (100p − M/2)·2 = 200p − M, and
            // width 50 gives (50p + 2M)·2 = 100p + 4M.
            Rect annotationBounds = new Rect((bounds.X * pageMultiplier - AnnotationConstants.SelectionBorderMargin / factor) * factor, (bounds.Y * pageMultiplier - AnnotationConstants.SelectionBorderMargin / factor) * factor, (bounds.Width * pageMultiplier + 2 * AnnotationConstants.SelectionBorderMargin) * factor, (bounds.Height * pageMultiplier + 2 * AnnotationConstants.SelectionBorderMargin) * factor);
            Color color = annotation.Color;
            double opacity = annotation.Opacity;
            // Defaults for an annotation of none of the four types: the bounds list stays empty,
            // so no children are drawn.
            TextMarkupAnnotationType type = TextMarkupAnnotationType.Highlight;
            List<RectF> textBounds = new List<RectF>();
            PdfPageRotateAngle rotation = PdfPageRotateAngle.RotateAngle0;
            if (annotation is HighlightAnnotation)
            {
                textBounds = (annotation as HighlightAnnotation)!.TextBoundsCollection;
                rotation = (annotation as HighlightAnnotation)!.Rotation;
                type = TextMarkupAnnotationType.Highlight;
            }
            else if (annotation is UnderlineAnnotation)
            {
                textBounds = (annotation as UnderlineAnnotation)!.TextBoundsCollection;
                rotation = (annotation as UnderlineAnnotation)!.Rotation;
                type = TextMarkupAnnotationType.Underline;
            }
            else if (annotation is StrikeOutAnnotation)
            {
                textBounds = (annotation as StrikeOutAnnotation)!.TextBoundsCollection;
                rotation = (annotation as StrikeOutAnnotation)!.Rotation;
                type = TextMarkupAnnotationType.StrikeOut;
            }
            else if (annotation is SquigglyAnnotation)
            {
                textBounds = (annotation as SquigglyAnnotation)!.TextBoundsCollection;
                rotation = (annotation as SquigglyAnnotation)!.Rotation;
                type = TextMarkupAnnotationType.Squiggly;
            }
            for (int i = 0; i < textBounds.Count; i++)
            {
                double thickness = 0;
                RectF textBound = textBounds[i];
                // Converts the page rectangle to view units by applying the page multiplier and
                // the zoom factor.
                textBound = new Rect(textBound.X * pageMultiplier * factor, textBound.Y * pageMultiplier * factor, textBound.Width * pageMultiplier * factor, textBound.Height * pageMultiplier * factor);
                // The line thickness is 5% of the rectangle's extent across the text: its height
                // for upright pages, its width for pages turned 90 or 270 degrees. Example with
                // multiplier 1 and zoom 2: a height of 10 scales to 20, giving a thickness of 1.
                if (rotation == PdfPageRotateAngle.RotateAngle0 || rotation == PdfPageRotateAngle.RotateAngle180)
                {
                    thickness = textBound.Height * pageMultiplier * 0.05;
                }
                else
                {
                    thickness = textBound.Width * pageMultiplier * 0.05;
                }
                // Returns the shape's placement relative to the annotation bounds, already
                // adjusted for the markup type and rotation.
                Rect bound = GetTransformedBounds(textBound, annotationBounds, type, rotation, thickness);
                if (type == TextMarkupAnnotationType.Highlight)
                {
                    // Create and add highlight annotation.
                    Microsoft.Maui.Controls.Shapes.Path path = CreateHighlightPath(color, opacity);
                    SetLayoutBounds(path, bound);
                    this.Children.Add(path);
                }
                else if (type == TextMarkupAnnotationType.Underline)
                {
                    // Create and add underline annotation.
                    // To cover the complete text bound, we need to increase the height or width based
                    // on the page rotation.
                    if (rotation == PdfPageRotateAngle.RotateAngle90 || rotation == PdfPageRotateAngle.RotateAngle270)
                    {
                        // Extends the line along the text by half its thickness so it covers the
                        // whole run. The length is the height on turned pages and the width
                        // otherwise.
                        bound.Height += thickness / 2;
                    }
                    else
                    {
                        bound.Width += thickness / 2;
                    }
                    Microsoft.Maui.Controls.Shapes.Line underline = CreateUnderline(color, opacity, thickness, bound, rotation);
                    SetLayoutBounds(underline, bound);
                    this.Children.Add(underline);
                }
                else if (type == TextMarkupAnnotationType.StrikeOut)
                {
                    // Create and add strikeout annotation.
                    // To cover the complete text bound, we need to increase the height or width based
                    // on the page rotation.
                    if (rotation == PdfPageRotateAngle.RotateAngle90 || rotation == PdfPageRotateAngle.RotateAngle270)
                    {
                        bound.Height += thickness / 2;
                    }
                    else
                    {
                        bound.Width += thickness / 2;
                    }
                    Microsoft.Maui.Controls.Shapes.Line strikeout = CreateStrikeoutLine(color, opacity, thickness, bound, rotation);
                    SetLayoutBounds(strikeout, bound);
                    this.Children.Add(strikeout);
                }
                else if (type == TextMarkupAnnotationType.Squiggly)
                {
                    // Create and add squiggly annotation.
                    Microsoft.Maui.Controls.Shapes.Path squigglyLine = CreateSquigglyPath(color, opacity, bound, rotation);
                    SetLayoutBounds(squigglyLine, bound);
                    this.Children.Add(squigglyLine);
                }
                // Removes the zoom again before storing, so ChildPlacedPageBounds holds only
                // page-multiplied rectangles.
                textBound = new Rect(textBound.X / factor, textBound.Y / factor, textBound.Width / factor, textBound.Height / factor);
                ChildPlacedPageBounds.Add(textBound);
            }
        }

        private Rect GetTransformedBounds(Rect bounds, Rect annotationBounds, TextMarkupAnnotationType type, PdfPageRotateAngle rotation, double thickness)
        {
            // Shifts the rectangle so it is measured from the top-left of annotationBounds rather
            // than from the page.
            Rect updatedBounds = new Rect(bounds.X - annotationBounds.X, bounds.Y - annotationBounds.Y, bounds.Width, bounds.Height);
            if (type == TextMarkupAnnotationType.Squiggly)
            {
                // Squiggly bounds on turned pages first swap their axes to the unrotated layout.
                // The wave is built horizontally and the path is rotated afterwards.
                updatedBounds = GetZeroDegreeSquigglyPosition(updatedBounds, rotation);
            }
            return GetRotatedTextMarkUpPosition(updatedBounds, type, rotation, thickness);
        }

        private Microsoft.Maui.Controls.Shapes.Path CreateHighlightPath(Color color, double opacity)
        {
            Microsoft.Maui.Controls.Shapes.Path highlightPath = new Microsoft.Maui.Controls.Shapes.Path();
            // Highlights are drawn at 30% of the annotation opacity; an opacity of 1 multiplies
            // the color's alpha by 0.3.
            Color fillColor = color.MultiplyAlpha((float)opacity * 0.3f);
            highlightPath.Fill = fillColor;
            highlightPath.BackgroundColor = fillColor;
            return highlightPath;
        }

        private Microsoft.Maui.Controls.Shapes.Line CreateUnderline(Color color, double opacity, double thickness, Rect bound, PdfPageRotateAngle rotation)
        {
            Microsoft.Maui.Controls.Shapes.Line underline = new Microsoft.Maui.Controls.Shapes.Line();
            // Aligns the underline to the edge under the text for each rotation: bottom at 0, top
            // at 180, left at 90 and right otherwise.
            if (rotation == PdfPageRotateAngle.RotateAngle0)
            {
                underline.VerticalOptions = LayoutOptions.End;
            }
            else if (rotation == PdfPageRotateAngle.RotateAngle180)
            {
                underline.VerticalOptions = LayoutOptions.Start;
            }
            else if (rotation == PdfPageRotateAngle.RotateAngle90)
            {
                underline.HorizontalOptions = LayoutOptions.Start;
            }
            else
            {
                underline.HorizontalOptions = LayoutOptions.End;
            }
            underline.BackgroundColor = color.MultiplyAlpha((float)opacity);
            underline.Fill = color.MultiplyAlpha((float)opacity);
            underline.Stroke = color.MultiplyAlpha((float)opacity);
            // The stroke is at least 0.5 thick so thin text still shows a line.
            underline.StrokeThickness = Math.Max(0.5, thickness);
            return underline;
        }

        private Microsoft.Maui.Controls.Shapes.Line CreateStrikeoutLine(Color color, double opacity, double thickness, Rect bound, PdfPageRotateAngle rotation)
        {
            Microsoft.Maui.Controls.Shapes.Line strikeoutLine = new Microsoft.Maui.Controls.Shapes.Line();
            // A strikeout is centred across the text: vertically on upright pages, horizontally on
            // turned pages.
            if (rotation == PdfPageRotateAngle.RotateAngle0 || rotation == PdfPageRotateAngle.RotateAngle180)
            {
                strikeoutLine.VerticalOptions = LayoutOptions.Center;
            }
            else
            {
                strikeoutLine.HorizontalOptions = LayoutOptions.Center;
            }
            strikeoutLine.BackgroundColor = color.MultiplyAlpha((float)opacity);
            strikeoutLine.Fill = color.MultiplyAlpha((float)opacity);
            strikeoutLine.Stroke = color.MultiplyAlpha((float)opacity);
            strikeoutLine.StrokeThickness = Math.Max(0.5, thickness);
            return strikeoutLine;
        }

        internal Microsoft.Maui.Controls.Shapes.Path CreateSquigglyPath(Color color, double opacity, Rect bound, PdfPageRotateAngle rotation)
        {
            double zoomFactor = 1;
            // Like the drawing factor, a zoom below 1 counts as 1 for stroke width.
            if (ZoomFactor >= 1)
            {
                zoomFactor = ZoomFactor;
            }
            else
            {
                zoomFactor = 1;
            }
            // Starts the wave 13% of the height in from the top-left and runs it for the
            // rectangle's width. On turned pages the height and width here are the swapped values.
            var squigglyLine = GetSquigglyGeometry(new Point(bound.Height * 0.13, bound.Height * 0.13), new Point(bound.Height * 0.13 + bound.Width, bound.Height * 0.13), bound.Height);
            squigglyLine.Stroke = color.MultiplyAlpha((float)opacity);
            // Scales the default stroke with zoom so the wave keeps its apparent weight.
            squigglyLine.StrokeThickness *= zoomFactor;
            if (rotation == PdfPageRotateAngle.RotateAngle90 || rotation == PdfPageRotateAngle.RotateAngle270)
            {
                // Rotating about the top-left corner by the angle converted from the page rotation
                // matches the anchor offsets set in GetRotatedTextMarkUpPosition.
                squigglyLine.AnchorX = 0;
                squigglyLine.AnchorY = 0;
                // The default anchor for Squiggly annotation is rotated using anchorX and anchorY.
                squigglyLine.Rotation = ConversionUtil.ConvertPdfRotateAngleToDouble(rotation);
            }
            return squigglyLine;
        }

        private void SetLayoutBounds(Microsoft.Maui.Controls.View view, Rect bounds)
        {
            AbsoluteLayout.SetLayoutBounds(view, bounds);
        }

        private Rect GetZeroDegreeSquigglyPosition(Rect squigglyBounds, PdfPageRotateAngle rotation)
        {
            Rect updatedBounds = squigglyBounds;
            // On 90 and 270 degree pages it swaps X with Y and width with height; all other
            // rotations pass through unchanged.
            if (rotation == PdfPageRotateAngle.RotateAngle90 || rotation == PdfPageRotateAngle.RotateAngle270)
            {
                updatedBounds.X = squigglyBounds.Y;
                updatedBounds.Y = squigglyBounds.X;
                updatedBounds.Width = squigglyBounds.Height;
                updatedBounds.Height = squigglyBounds.Width;
            }
            return updatedBounds;
        }

        private Rect GetRotatedTextMarkUpPosition(Rect bounds, TextMarkupAnnotationType type, PdfPageRotateAngle rotation, double thickness)
        {
            if (type == TextMarkupAnnotationType.Squiggly)
            {
                // The path's start point sits 13% of the height inside its origin. At 0 degrees
                // this shift puts the wave's start at the text's left edge on its bottom line. For
                // example, with height 10 the origin moves 1.3 left and sits 1.3 above the bottom.
                if (rotation == PdfPageRotateAngle.RotateAngle0)
                {
                    bounds.X = bounds.X - bounds.Height * 0.13;
                    bounds.Y = bounds.Bottom - bounds.Height * 0.13;
                }
                else if (rotation == PdfPageRotateAngle.RotateAngle180)
                {
                    bounds.X = bounds.X - bounds.Height * 0.13;
                }
                else if (rotation == PdfPageRotateAngle.RotateAngle90)
                {
                    // Swaps the axes back, then offsets by 13% of the swapped height, which is the
                    // text's original width, to fit the rotation about the top-left.
                    var temp = bounds.X;
                    bounds.X = bounds.Y + bounds.Height * 0.13;
                    bounds.Y = temp - bounds.Height * 0.13;
                }
                else if (rotation == PdfPageRotateAngle.RotateAngle270)
                {
                    // At 270 degrees the origin also moves by the full height and width, because
                    // rotating about the top-left turns the path the other way.
                    var temp = bounds.X;
                    bounds.X = bounds.Y + bounds.Height - bounds.Height * 0.13;
                    bounds.Y = temp + bounds.Width + bounds.Height * 0.13;
                }
                return bounds;
            }
            else
            {
                // Underline and Strikeout positions are already available in the rotated page.
                return bounds;
            }
        }

        private Microsoft.Maui.Controls.Shapes.Path GetSquigglyGeometry(Point startPoint, Point endPoint, double height)
        {
            // Calculate the distance between start and end points
            double diffX = startPoint.X - endPoint.X;
            double diffY = startPoint.Y - endPoint.Y;
            // The end point differs only in X, so the distance equals the width passed in by
            // CreateSquigglyPath.
            double distance = Math.Sqrt(diffX * diffX + diffY * diffY);

            // Start point
            double startPointX = startPoint.X;
            double startPointY = startPoint.Y;

            // Start the PathFigure at the starting point
            var squiggleGeometry = new PathGeometry();

            var pathFigure = new PathFigure
            {
                StartPoint = startPoint,
                IsClosed = false
            };
            LineSegment lineSegment;
            bool alternate = false; // Alternate for the low or high
            // The wave steps forward by its own height, so each segment rises or falls at 45
            // degrees.
            double squiggleHeight = height * 0.13; // Height of the squiggle 13% of the height

            Microsoft.Maui.Controls.Shapes.Path path = new Microsoft.Maui.Controls.Shapes.Path();
            List<Point> points = new List<Point>();

            // Loop to create the squiggly line
            for (double i = 0; i + squiggleHeight < distance; i += squiggleHeight)
            {

                // Segments alternate between the baseline and one step above it, starting with a
                // peak. Example: height 10 and width 5 give a step of 1.3 and points at X 2.6, 3.9
                // and 5.2. The next step would reach 6.5, so the loop stops once i + 1.3 is no
                // longer below 5.
                if (alternate)
                {
                    lineSegment = new LineSegment();
                    lineSegment.Point = new Point(startPointX + i + squiggleHeight, startPointY);
                }
                else
                {
                    lineSegment = new LineSegment();
                    lineSegment.Point = new Point(startPointX + i + squiggleHeight, startPointY - squiggleHeight);
                }
                points.Add(new Point(lineSegment.Point.X, lineSegment.Point.Y));


                // Alternate the vertical position for a bumpy effect
                alternate = !alternate;

                // Each point is added as a straight segment from the previous one, which gives a
                // zigzag line.
                pathFigure.Segments.Add(lineSegment);
            }

            // The single open figure becomes the path data; stroke and rotation are set by
            // CreateSquigglyPath.
            squiggleGeometry.Figures.Add(pathFigure);
            path.Data = squiggleGeometry;
            return path;
        }

        #endregion
    }
}
