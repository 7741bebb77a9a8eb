/*
 * Converts a viewer annotation into a Syncfusion PDF annotation on a loaded page, either creating
 * a new PDF object or updating one already read from the document. SaveToPage first converts the
 * source bounding box with ConversionUtil.ReverseRotation. It then branches on the source's
 * concrete type and on the type of the passed-in PDF annotation, copying geometry, border widths,
 * author, text, date and comments through SaveComments and ClearAllComments. A shared tail sets
 * name, subject, custom data, stroke and fill colours, free-text font and border, opacity and
 * flags through SetAnnotationFlag. It then appends newly created annotations to the page and
 * decides whether to regenerate the appearance. Flattening is requested wherever FlattenOnSave or
 * a redaction save is set and the source is not hidden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Pdf.Primitives;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents class that provides extension methods.
    /// </summary>
    internal static class AnnotationExtension
    {
        #region Methods

        /// <summary>
        /// Save the comments to the PDF.
        /// </summary>
        /// <param name="e">The saving comment.</param>
        /// <returns>PdfPopupAnnotation.</returns>
        private static PdfPopupAnnotation SaveComments(Comment e)
        {
            // Each viewer comment becomes a separate popup annotation carrying only author, text
            // and modified date. No bounds or colour are set here, and the caller adds the result
            // to the parent annotation's Comments collection, so a source with three comments
            // yields three popups.
            PdfPopupAnnotation popupAnnotation = new PdfPopupAnnotation();
            popupAnnotation.Author = e.Author;
            popupAnnotation.Text = e.Text;
            popupAnnotation.ModifiedDate = e.ModifiedDate;

            return popupAnnotation;
        }

        /// <summary>
        /// Saves the annotations to the page.
        /// </summary>
        /// <param name="sourceAnnottation">The annotation being saved.</param>
        /// <param name="page">The pdf page.</param>
        /// <param name="loadedAnnotation">The loaded annotation.</param>
        /// <returns>PdfAnnotation.</returns>
        internal static Syncfusion.Pdf.Interactive.PdfAnnotation? SaveToPage(this Annotation sourceAnnottation, PdfLoadedPage page, Syncfusion.Pdf.Interactive.PdfAnnotation? loadedAnnotation, AnnotationSettings? settings, bool isRedactSave = false)
        {
            // The loaded page is viewed through its PdfPageBase so that its Size and Rotation can
            // be read; these two values feed every coordinate conversion below.
            var pdfPageBase = (PdfPageBase)page;
            // The source bounding box is passed to ReverseRotation with the page width, height and
            // rotation. The resulting rectangle becomes the PDF bounds for shapes, sticky notes,
            // free text and new ink, while text markup and point-based shapes convert their own
            // coordinates separately.
            Microsoft.Maui.Graphics.Rect sourceBoundingBox = ConversionUtil.ReverseRotation(pdfPageBase.Size.Width, pdfPageBase.Size.Height, pdfPageBase.Rotation, sourceAnnottation.BoundingBox);
            // The double-valued MAUI rectangle is narrowed to a float RectangleF because the
            // Syncfusion constructors and the Bounds property take that type; fractions survive
            // and only precision beyond float is lost.
            RectangleF bounds = new RectangleF((float)sourceBoundingBox.X, (float)sourceBoundingBox.Y, (float)sourceBoundingBox.Width, (float)sourceBoundingBox.Height);
            // Set only when an existing custom stamp is swapped for a freshly drawn one. The add
            // step near the end reads it, so the replacement, already inserted at the old index,
            // is not added a second time.
            bool isCustomStampViewChanged = false;
            // Squares branch three ways: with no PDF annotation yet a new one is created,
            // otherwise the existing object is updated according to whether the document read it
            // as a square or as a rectangle annotation.
            if (sourceAnnottation is SquareAnnotation squareAnnotation)
            {
                if (loadedAnnotation is null)
                {
                    // A new square takes the converted bounds directly; the border width is
                    // truncated to an integer, so a width of 2.7 is saved as 2.
                    PdfSquareAnnotation annotation = new PdfSquareAnnotation(bounds);
                    annotation.Border.BorderWidth = (int)squareAnnotation.BorderWidth;

                    // Flatten rule used in every branch: flatten when the user asked to flatten on
                    // save or the save is a redaction save, but never when the annotation is
                    // hidden. For example FlattenOnSave false, isRedactSave true and Hidden false
                    // give Flatten true, while Hidden true leaves it unflattened.
                    if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                    {
                        annotation.Flatten = true;
                    }

                    // The border effect is read, its style and intensity changed, and then written
                    // back through the property, so the annotation is handed the updated effect.
                    // Intensity 2 is the same fixed value used by every branch here that sets a
                    // border effect.
                    PdfBorderEffect borderEffect = annotation.BorderEffect;
                    borderEffect.Style = squareAnnotation.BorderStyle;
                    borderEffect.Intensity = 2f;
                    annotation.BorderEffect = borderEffect;

                    // Author and Text are copied only when non-empty, so a blank source value
                    // leaves whatever the annotation already holds instead of erasing it.
                    if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                    {
                        annotation.Author = sourceAnnottation.Author;
                    }

                    if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                    {
                        annotation.Text = sourceAnnottation.Text;
                    }

                    annotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                    // The null-conditional count makes a null Comments list behave like an empty
                    // one: the comparison with zero is false and nothing is added.
                    if (sourceAnnottation.Comments?.Count > 0)
                    {
                        foreach (var item in sourceAnnottation.Comments)
                        {
                            annotation.Comments.Add(SaveComments(item));
                        }
                    }

                    // Storing the new object in loadedAnnotation lets the shared tail after the
                    // type branches set its colours, name and flags and add it to the page.
                    loadedAnnotation = annotation;
                }
                else if (loadedAnnotation is PdfLoadedSquareAnnotation)
                {
                    // Existing square annotations take a float line width, so the border width is
                    // assigned here without truncation, unlike the integer width used when a new
                    // square is created.
                    var annotation = loadedAnnotation as PdfLoadedSquareAnnotation;

                    // Apply Flatten if enabled.
                    if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                    {
                        annotation.Flatten = true;
                    }

                    annotation.Border.BorderLineWidth = (float)squareAnnotation.BorderWidth;

                    PdfBorderEffect borderEffect = annotation.BorderEffect;
                    borderEffect.Style = squareAnnotation.BorderStyle;
                    borderEffect.Intensity = 2f;
                    annotation.BorderEffect = borderEffect;

                    // Existing replies are removed before the source comments are re-added. After
                    // any number of saves the PDF therefore holds exactly the source's current
                    // comment list instead of accumulating duplicates.
                    ClearAllComments(annotation.Comments);

                    if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                    {
                        annotation.Author = sourceAnnottation.Author;
                    }

                    if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                    {
                        annotation.Text = sourceAnnottation.Text;
                    }

                    annotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                    if (sourceAnnottation.Comments?.Count > 0)
                    {
                        foreach (var item in sourceAnnottation.Comments)
                        {
                            annotation.Comments.Add(SaveComments(item));
                        }
                    }
                }
                else if (loadedAnnotation is PdfLoadedRectangleAnnotation)
                {
                    // A square read back as a rectangle annotation exposes its width in three
                    // places. All three receive the same value, truncated to an integer first, so
                    // 3.9 becomes 3 in each.
                    var annotation = loadedAnnotation as PdfLoadedRectangleAnnotation;

                    // Apply Flatten if enabled.
                    if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                    {
                        annotation.Flatten = true;
                    }

                    // The double cast first truncates to an integer and then widens to float, so
                    // the float properties also receive the whole-number width.
                    annotation.LineBorder.BorderWidth = (int)squareAnnotation.BorderWidth;
                    annotation.Border.Width = (float)(int)squareAnnotation.BorderWidth;
                    annotation.LineBorder.BorderLineWidth = (float)(int)squareAnnotation.BorderWidth;

                    PdfBorderEffect borderEffect = annotation.BorderEffect;
                    borderEffect.Style = squareAnnotation.BorderStyle;
                    borderEffect.Intensity = 2f;
                    annotation.BorderEffect = borderEffect;

                    ClearAllComments(annotation.Comments);

                    if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                    {
                        annotation.Author = sourceAnnottation.Author;
                    }

                    if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                    {
                        annotation.Text = sourceAnnottation.Text;
                    }

                    annotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                    if (sourceAnnottation.Comments?.Count > 0)
                    {
                        foreach (var item in sourceAnnottation.Comments)
                        {
                            annotation.Comments.Add(SaveComments(item));
                        }
                    }
                }
            }
            else
            {
                // Circles follow the same create-or-update pattern as squares, with an existing
                // annotation read either as a circle or as an ellipse. No border effect is written
                // for circles.
                if (sourceAnnottation is CircleAnnotation circleAnnotation)
                {
                    if (loadedAnnotation is null)
                    {
                        // The new circle is sized by the converted bounds, and its width is
                        // truncated to an integer like the new square's.
                        PdfCircleAnnotation annotation = new PdfCircleAnnotation(bounds);
                        annotation.Border.BorderWidth = (int)circleAnnotation.BorderWidth;

                        if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                        {
                            annotation.Flatten = true;
                        }

                        if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                        {
                            annotation.Author = sourceAnnottation.Author;
                        }

                        if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                        {
                            annotation.Text = sourceAnnottation.Text;
                        }

                        annotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                        if (sourceAnnottation.Comments?.Count > 0)
                        {
                            foreach (var item in sourceAnnottation.Comments)
                            {
                                annotation.Comments.Add(SaveComments(item));
                            }
                        }

                        loadedAnnotation = annotation;
                    }
                    else if (loadedAnnotation is PdfLoadedCircleAnnotation)
                    {
                        var annotation = loadedAnnotation as PdfLoadedCircleAnnotation;

                        // Apply Flatten if enabled.
                        if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                        {
                            annotation.Flatten = true;
                        }

                        // The circle's width is truncated to an integer before it is written, so
                        // 2.5 becomes 2.
                        annotation.Border.BorderWidth = (int)circleAnnotation.BorderWidth;
                        ClearAllComments(annotation.Comments);

                        if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                        {
                            annotation.Author = sourceAnnottation.Author;
                        }

                        if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                        {
                            annotation.Text = sourceAnnottation.Text;
                        }

                        annotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                        if (sourceAnnottation.Comments?.Count > 0)
                        {
                            foreach (var item in sourceAnnottation.Comments)
                            {
                                annotation.Comments.Add(SaveComments(item));
                            }
                        }
                    }
                    else if (loadedAnnotation is PdfLoadedEllipseAnnotation)
                    {
                        // For an ellipse the integer width is written to both border properties
                        // and, when the object is also a styled annotation, to that border's Width
                        // as well, so every width the document may read agrees.
                        var annotation = loadedAnnotation as PdfLoadedEllipseAnnotation;

                        // Apply Flatten if enabled.
                        if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                        {
                            annotation.Flatten = true;
                        }

                        annotation.Border.BorderLineWidth = (int)circleAnnotation.BorderWidth;
                        annotation.Border.BorderWidth = (int)circleAnnotation.BorderWidth;
                        PdfLoadedStyledAnnotation? styledAnnotation = annotation as PdfLoadedStyledAnnotation;
                        if (styledAnnotation != null)
                        {
                            styledAnnotation.Border.Width = (float)(int)circleAnnotation.BorderWidth;
                        }
                        ClearAllComments(annotation.Comments);

                        if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                        {
                            annotation.Author = sourceAnnottation.Author;
                        }

                        if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                        {
                            annotation.Text = sourceAnnottation.Text;
                        }

                        annotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                        if (sourceAnnottation.Comments?.Count > 0)
                        {
                            foreach (var item in sourceAnnottation.Comments)
                            {
                                annotation.Comments.Add(SaveComments(item));
                            }
                        }
                    }
                }
                else if (sourceAnnottation is LineAnnotation lineAnnotation)
                {
                    // Lines keep their own endpoints instead of the bounding box. The first four
                    // values of Points are read as x1, y1, x2, y2, so the source must hold at
                    // least four entries.
                    var i32Points = new int[4];
                    var points = new float[] { lineAnnotation.Points[0], lineAnnotation.Points[1], lineAnnotation.Points[2], lineAnnotation.Points[3] };
                    Microsoft.Maui.Graphics.Point point1 = new Microsoft.Maui.Graphics.Point(points[0], points[1]);
                    Microsoft.Maui.Graphics.Point point2 = new Microsoft.Maui.Graphics.Point(points[2], points[3]);
                    // Each endpoint goes through ReverseRotation with the page size and rotation
                    // before the vertical flip below.
                    point1 = ConversionUtil.ReverseRotation(page.Size.Width, page.Size.Height, pdfPageBase.Rotation, point1.X, point1.Y);
                    point2 = ConversionUtil.ReverseRotation(page.Size.Width, page.Size.Height, pdfPageBase.Rotation, point2.X, point2.Y);
                    // Rotated coordinates are truncated toward zero, so 120.8 becomes 120 before
                    // the flip is applied.
                    points[0] = (int)point1.X;
                    points[1] = (int)point1.Y;
                    points[2] = (int)point2.X;
                    points[3] = (int)point2.Y;
                    i32Points[0] = (int)points[0];
                    // The line points are flipped vertically against the page height, since PDF
                    // line coordinates count y upward from the bottom edge. With a page height of
                    // 792 and a converted y of 100, the stored value is 692.
                    i32Points[1] = (int)(page.Size.Height - points[1]);
                    i32Points[2] = (int)points[2];
                    i32Points[3] = (int)(page.Size.Height - points[3]);
                    // An existing line read from the document gets new points and widths but keeps
                    // its line-ending style; only lines created here or held as PdfLineAnnotation
                    // have their end style set below.
                    if (loadedAnnotation is PdfLoadedLineAnnotation)
                    {
                        var annotation = loadedAnnotation as PdfLoadedLineAnnotation;
                        if (annotation != null)
                        {
                            annotation.LinePoints = i32Points;
                            annotation.LineBorder.BorderLineWidth = (int)lineAnnotation.BorderWidth;
                            annotation.Border.Width = (int)lineAnnotation.BorderWidth;

                            // Apply Flatten if enabled.
                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                            {
                                annotation.Flatten = true;
                            }

                            ClearAllComments(annotation.Comments);

                            if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                            {
                                annotation.Author = sourceAnnottation.Author;
                            }

                            if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                            {
                                annotation.Text = sourceAnnottation.Text;
                            }

                            annotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    annotation.Comments.Add(SaveComments(item));
                                }
                            }
                        }
                    }
                    else if (loadedAnnotation == null || loadedAnnotation is PdfLineAnnotation)
                    {
                        // Reached for a brand-new line or a passed-in PdfLineAnnotation. A new
                        // line is created and given author, text, date and comments, and both
                        // paths then share the geometry and flatten settings below.
                        PdfLineAnnotation? lineAnnot = null;
                        if (loadedAnnotation is null)
                        {
                            lineAnnot = new PdfLineAnnotation(bounds);
                            if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                            {
                                lineAnnot.Author = sourceAnnottation.Author;
                            }

                            if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                            {
                                lineAnnot.Text = sourceAnnottation.Text;
                            }

                            lineAnnot.ModifiedDate = sourceAnnottation.ModifiedDate;

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    lineAnnot.Comments.Add(SaveComments(item));
                                }
                            }

                            loadedAnnotation = lineAnnot;
                        }
                        else
                        {
                            lineAnnot = loadedAnnotation as PdfLineAnnotation;
                        }

                        if (lineAnnot != null)
                        {
                            // Open maps to an open arrow at the end point; every other ending
                            // style is written as none.
                            lineAnnot.lineBorder.BorderWidth = (int)lineAnnotation.BorderWidth;
                            lineAnnot.LinePoints = i32Points;
                            lineAnnot.EndLineStyle = lineAnnotation.LineEndingStyle == LineEndingStyle.Open ? PdfLineEndingStyle.OpenArrow : PdfLineEndingStyle.None;

                            // Apply Flatten if enabled.
                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                            {
                                lineAnnot.Flatten = true;
                            }
                        }
                    }
                }
                else if (sourceAnnottation is PolylineAnnotation polylineAnnotation)
                {
                    // Polyline vertices are converted one by one and packed into an interleaved
                    // integer array, x then y, so three vertices fill six slots.
                    var points = polylineAnnotation.Points;
                    var i32pixelPoints = new int[points.Count * 2];
                    var pointList = new List<Microsoft.Maui.Graphics.PointF>();
                    for (int n = 0; n < points.Count; n++)
                    {
                        Microsoft.Maui.Graphics.PointF polylineAnnotationPoints = (Microsoft.Maui.Graphics.PointF)new Microsoft.Maui.Graphics.Point(points[n].X, points[n].Y);
                        polylineAnnotationPoints = (Microsoft.Maui.Graphics.PointF)ConversionUtil.ReverseRotation(page.Size.Width, page.Size.Height, pdfPageBase.Rotation, polylineAnnotationPoints.X, polylineAnnotationPoints.Y);
                        pointList.Add(new Microsoft.Maui.Graphics.PointF(polylineAnnotationPoints.X, page.Size.Height - polylineAnnotationPoints.Y));
                        var xIndex = n * 2;
                        i32pixelPoints[xIndex] = (int)polylineAnnotationPoints.X;
                        // Height and y are truncated separately before subtracting: a page height
                        // of 792.5 and a y of 100.4 give 792 minus 100, which is 692.
                        i32pixelPoints[xIndex + 1] = (int)page.Size.Height - (int)polylineAnnotationPoints.Y;
                    }

                    // Existing polylines receive the interleaved points and the float border width
                    // as is, without the integer truncation applied to new squares and circles.
                    if (loadedAnnotation is PdfLoadedPolyLineAnnotation)
                    {
                        var loadedPolylineAnnot = loadedAnnotation as PdfLoadedPolyLineAnnotation;
                        if (loadedPolylineAnnot != null)
                        {
                            // Apply Flatten if enabled.
                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                            {
                                loadedPolylineAnnot.Flatten = true;
                            }

                            loadedPolylineAnnot.PolylinePoints = i32pixelPoints;
                            loadedPolylineAnnot.Border.Width = polylineAnnotation.BorderWidth;
                            loadedPolylineAnnot.LineBorder.BorderLineWidth = polylineAnnotation.BorderWidth;
                            ClearAllComments(loadedPolylineAnnot.Comments);

                            if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                            {
                                loadedPolylineAnnot.Author = sourceAnnottation.Author;
                            }

                            if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                            {
                                loadedPolylineAnnot.Text = sourceAnnottation.Text;
                            }

                            loadedPolylineAnnot.ModifiedDate = sourceAnnottation.ModifiedDate;

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    loadedPolylineAnnot.Comments.Add(SaveComments(item));
                                }
                            }
                        }
                    }
                    else if (loadedAnnotation == null || loadedAnnotation is PdfPolyLineAnnotation)
                    {
                        // A new polyline is built from the interleaved points. Both new and
                        // passed-in PdfPolyLineAnnotation objects then get flattening, widths and
                        // the points again in the block below.
                        PdfPolyLineAnnotation? polyLineAnnot = null;
                        if (loadedAnnotation == null)
                        {
                            polyLineAnnot = new PdfPolyLineAnnotation(i32pixelPoints, "");
                            if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                            {
                                polyLineAnnot.Author = sourceAnnottation.Author;
                            }

                            if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                            {
                                polyLineAnnot.Text = sourceAnnottation.Text;
                            }

                            polyLineAnnot.ModifiedDate = sourceAnnottation.ModifiedDate;

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    polyLineAnnot.Comments.Add(SaveComments(item));
                                }
                            }

                            loadedAnnotation = polyLineAnnot;
                        }
                        else
                        {
                            polyLineAnnot = loadedAnnotation as PdfPolyLineAnnotation;
                        }

                        if (polyLineAnnot != null)
                        {
                            // Apply Flatten if enabled.
                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                            {
                                polyLineAnnot.Flatten = true;
                            }

                            // The float width goes to BorderLineWidth and its truncated integer
                            // goes to BorderWidth, so a width of 1.5 is stored as 1.5 and 1.
                            polyLineAnnot.Border.BorderLineWidth = polylineAnnotation.BorderWidth;
                            polyLineAnnot.Border.BorderWidth = (int)polylineAnnotation.BorderWidth;
                            polyLineAnnot.PolylinePoints = i32pixelPoints;
                        }
                    }
                }
                else if (sourceAnnottation is PolygonAnnotation polygonAnnotation)
                {
                    // Polygons use the same per-vertex conversion and y flip as polylines,
                    // producing an interleaved x,y integer array.
                    var points = polygonAnnotation.Points;
                    var i32pixelPoints = new int[points.Count * 2];
                    var pointList = new List<Microsoft.Maui.Graphics.PointF>();
                    for (int n = 0; n < points.Count; n++)
                    {
                        Microsoft.Maui.Graphics.PointF polygonAnnotationPoints = (Microsoft.Maui.Graphics.PointF)new Microsoft.Maui.Graphics.Point(points[n].X, points[n].Y);
                        polygonAnnotationPoints = (Microsoft.Maui.Graphics.PointF)ConversionUtil.ReverseRotation(page.Size.Width, page.Size.Height, pdfPageBase.Rotation, polygonAnnotationPoints.X, polygonAnnotationPoints.Y);
                        pointList.Add(new Microsoft.Maui.Graphics.PointF(polygonAnnotationPoints.X, page.Size.Height - polygonAnnotationPoints.Y));
                        var xIndex = n * 2;
                        i32pixelPoints[xIndex] = (int)polygonAnnotationPoints.X;
                        i32pixelPoints[xIndex + 1] = (int)page.Size.Height - (int)polygonAnnotationPoints.Y;
                    }

                    if (loadedAnnotation is PdfLoadedPolygonAnnotation)
                    {
                        var loadedPolygonAnnotation = loadedAnnotation as PdfLoadedPolygonAnnotation;
                        if (loadedPolygonAnnotation != null)
                        {
                            // Apply Flatten if enabled.
                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                            {
                                loadedPolygonAnnotation.Flatten = true;
                            }

                            loadedPolygonAnnotation.PolygonPoints = i32pixelPoints;
                            // The border is read into a local, both widths are written, and it is
                            // assigned back, so the updated border reaches the annotation through
                            // its property.
                            var border = loadedPolygonAnnotation.Border;
                            border.BorderWidth = (int)polygonAnnotation.BorderWidth;
                            border.BorderLineWidth = (float)(int)polygonAnnotation.BorderWidth;
                            loadedPolygonAnnotation.Border = border;
                            ClearAllComments(loadedPolygonAnnotation.Comments);

                            if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                            {
                                loadedPolygonAnnotation.Author = sourceAnnottation.Author;
                            }

                            if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                            {
                                loadedPolygonAnnotation.Text = sourceAnnottation.Text;
                            }

                            loadedPolygonAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    loadedPolygonAnnotation.Comments.Add(SaveComments(item));
                                }
                            }
                        }
                    }
                    else if (loadedAnnotation == null || loadedAnnotation is PdfPolygonAnnotation)
                    {
                        // For a new polygon, flattening is decided while it is created. The shared
                        // block below then sets widths, points and the border effect for both new
                        // and passed-in polygons.
                        PdfPolygonAnnotation? pdfPolygonAnnot = null;
                        if (loadedAnnotation == null)
                        {
                            pdfPolygonAnnot = new PdfPolygonAnnotation(i32pixelPoints, "");
                            if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                            {
                                pdfPolygonAnnot.Author = sourceAnnottation.Author;
                            }

                            if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                            {
                                pdfPolygonAnnot.Text = sourceAnnottation.Text;
                            }

                            pdfPolygonAnnot.ModifiedDate = sourceAnnottation.ModifiedDate;

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    pdfPolygonAnnot.Comments.Add(SaveComments(item));
                                }
                            }

                            // Apply Flatten if enabled.
                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                            {
                                pdfPolygonAnnot.Flatten = true;
                            }

                            loadedAnnotation = pdfPolygonAnnot;
                        }
                        else
                        {
                            pdfPolygonAnnot = loadedAnnotation as PdfPolygonAnnotation;
                        }

                        if (pdfPolygonAnnot != null)
                        {
                            pdfPolygonAnnot.Border.BorderLineWidth = polygonAnnotation.BorderWidth;
                            pdfPolygonAnnot.Border.BorderWidth = (int)polygonAnnotation.BorderWidth;
                            pdfPolygonAnnot.PolygonPoints = i32pixelPoints;
                            // As in the square branches, the border effect is read, given the
                            // source style and intensity 2, and written back; existing polygons
                            // read from the document keep their current effect.
                            var borderEffect = pdfPolygonAnnot.BorderEffect;
                            borderEffect.Style = polygonAnnotation.BorderStyle;
                            borderEffect.Intensity = 2f;
                            pdfPolygonAnnot.BorderEffect = borderEffect;
                        }
                    }
                }
                else if (sourceAnnottation is InkAnnotation inkAnnotation)
                {
                    // Ink is converted in two passes: the first runs each x,y pair through
                    // ReverseRotation, and the second flips every y against the page height. Each
                    // stroke is a flat list of alternating x and y values, and the inner loop
                    // reads index n plus one, so every stroke needs an even count.
                    List<List<float>> currentPointsCollection = new List<List<float>>();
                    List<List<float>> fromPointsCollection = new List<List<float>>();

                    foreach (var inkPoints in inkAnnotation.PointsCollection)
                    {
                        List<float> inkPointList = new List<float>();
                        for (int n = 0; n < inkPoints.Count; n += 2)
                        {
                            Microsoft.Maui.Graphics.Point inkAnnotationPoints = new Microsoft.Maui.Graphics.Point(inkPoints[n], inkPoints[n + 1]);
                            inkAnnotationPoints = ConversionUtil.ReverseRotation(page.Size.Width, page.Size.Height, pdfPageBase.Rotation, inkAnnotationPoints.X, inkAnnotationPoints.Y);
                            inkPointList.Add((float)inkAnnotationPoints.X);
                            inkPointList.Add((float)inkAnnotationPoints.Y);
                        }

                        fromPointsCollection.Add(inkPointList);
                    }

                    foreach (var inkPointsCollection in fromPointsCollection)
                    {
                        var pointList = new List<float>();
                        for (int n = 0; n < inkPointsCollection.Count; n += 2)
                        {
                            pointList.Add(inkPointsCollection[n]);
                            // With a page height of 792, a converted y of 50 is stored as 742, and
                            // x values pass through unchanged. Unlike lines and polygons, ink
                            // coordinates stay floats and are not truncated.
                            pointList.Add(page.Size.Height - inkPointsCollection[n + 1]);
                        }

                        currentPointsCollection.Add(pointList);
                    }

                    if (loadedAnnotation is PdfLoadedInkAnnotation)
                    {
                        var loadedInkAnnotation = loadedAnnotation as PdfLoadedInkAnnotation;
                        if (loadedInkAnnotation != null)
                        {
                            // An existing ink annotation has its strokes replaced wholesale by the
                            // converted collection, and the integer width is written to the border
                            // and to both width properties.
                            loadedInkAnnotation.InkPointsCollection = currentPointsCollection;
                            loadedInkAnnotation.Border.Width = (int)inkAnnotation.BorderWidth;
                            loadedInkAnnotation.BorderLineWidth = (int)inkAnnotation.BorderWidth;
                            loadedInkAnnotation.BorderWidth = (int)inkAnnotation.BorderWidth;

                            // Apply Flatten if enabled.
                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden && loadedInkAnnotation != null)
                            {
                                loadedInkAnnotation.Flatten = true;
                            }

                            if (loadedInkAnnotation != null)
                            {
                                ClearAllComments(loadedInkAnnotation.Comments);
                            }

                            if (loadedInkAnnotation != null)
                            {
                                if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                                {
                                    loadedInkAnnotation.Author = sourceAnnottation.Author;
                                }

                                if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                                {
                                    loadedInkAnnotation.Text = sourceAnnottation.Text;
                                }

                                loadedInkAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;
                            }

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    loadedInkAnnotation?.Comments.Add(SaveComments(item));
                                }
                            }
                        }
                    }
                    else if (loadedAnnotation == null || loadedAnnotation is PdfInkAnnotation)
                    {
                        PdfInkAnnotation? pdfInkAnnotation = null;
                        // A new ink annotation is created empty and given author, text, date,
                        // comments and flatten state. Its bounds are then set explicitly from the
                        // converted box because the constructor receives none.
                        if (loadedAnnotation == null)
                        {
                            pdfInkAnnotation = new PdfInkAnnotation();
                            if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                            {
                                pdfInkAnnotation.Author = sourceAnnottation.Author;
                            }

                            if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                            {
                                pdfInkAnnotation.Text = sourceAnnottation.Text;
                            }

                            pdfInkAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    pdfInkAnnotation.Comments.Add(SaveComments(item));
                                }
                            }

                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                            {
                                pdfInkAnnotation.Flatten = true;
                            }

                            pdfInkAnnotation.Bounds = bounds;
                            loadedAnnotation = pdfInkAnnotation;
                        }
                        else
                        {
                            pdfInkAnnotation = loadedAnnotation as PdfInkAnnotation;
                        }

                        if (pdfInkAnnotation != null)
                        {
                            pdfInkAnnotation.InkPointsCollection = currentPointsCollection;
                            pdfInkAnnotation.Border.Width = (int)inkAnnotation.BorderWidth;
                            pdfInkAnnotation.BorderLineWidth = (int)inkAnnotation.BorderWidth;
                            pdfInkAnnotation.BorderWidth = (int)inkAnnotation.BorderWidth;
                            // Ink signatures are marked with an IsSignature entry in the
                            // annotation dictionary. A signature not bound to a form field is
                            // flattened regardless of FlattenOnSave, and a hidden signature is
                            // then set back to unflattened, so Hidden wins over both.
                            if (inkAnnotation.IsSignature)
                            {
                                pdfInkAnnotation.Dictionary.SetBoolean("IsSignature", true);
                                if (!inkAnnotation.IsFormFieldSignature)
                                {
                                    loadedAnnotation.Flatten = true;
                                }

                                if (inkAnnotation.Hidden)
                                {
                                    loadedAnnotation.Flatten = false;
                                }
                            }
                        }
                    }
                }
                else if (sourceAnnottation is StampAnnotation stampAnnotation)
                {
                    // New stamps take the converted top-left corner but the source's own width and
                    // height, not the converted size, so a 90-degree page does not swap the
                    // stamp's dimensions here. The page rotation is stored as the stamp's Rotate
                    // angle instead.
                    if (loadedAnnotation is null)
                    {
                        RectangleF customRect = new RectangleF(bounds.X, bounds.Y, sourceAnnottation.BoundingBox.Width, sourceAnnottation.BoundingBox.Height);
                        // Page rotation is mapped to the matching annotation angle case by case;
                        // any value not matched, including no rotation, leaves the angle at zero.
                        PdfAnnotationRotateAngle stampRotationAngle = PdfAnnotationRotateAngle.RotateAngle0;
                        if (page.Rotation == PdfPageRotateAngle.RotateAngle90)
                        {
                            stampRotationAngle = PdfAnnotationRotateAngle.RotateAngle90;
                        }
                        else if (page.Rotation == PdfPageRotateAngle.RotateAngle180)
                        {
                            stampRotationAngle = PdfAnnotationRotateAngle.RotateAngle180;
                        }
                        else if (page.Rotation == PdfPageRotateAngle.RotateAngle270)
                        {
                            stampRotationAngle = PdfAnnotationRotateAngle.RotateAngle270;
                        }

                        // Custom stamps draw the supplied image into the stamp's normal
                        // appearance, while standard stamps pick a built-in icon from StampType.
                        if (stampAnnotation.IsCustomStamp)
                        {
                            PdfRubberStampAnnotation customAnnot = new PdfRubberStampAnnotation(customRect);
                            if (stampAnnotation.Stream is not null)
                            {
                                Stream stream1 = stampAnnotation.Stream;
                                // The image stream may already have been read, so a seekable
                                // stream is rewound before the bitmap is decoded; a non-seekable
                                // stream is used from its current position.
                                if (stream1.CanSeek)
                                {
                                    stream1.Position = 0;
                                }

                                PdfBitmap customImage = new PdfBitmap(stream1);
                                customAnnot.Rotate = stampRotationAngle;
                                // The image is drawn from the appearance origin at the source
                                // width and height, filling the whole stamp.
                                customAnnot.Appearance.Normal.Graphics.DrawImage(customImage, new RectangleF(0, 0, sourceAnnottation.BoundingBox.Width, sourceAnnottation.BoundingBox.Height));
                            }

                            loadedAnnotation = customAnnot;
                            // Custom stamps flatten when either flag is set, except that a hidden
                            // stamp is explicitly set unflattened; when neither flag is set,
                            // Flatten is left untouched.
                            if (((sourceAnnottation.FlattenOnSave || isRedactSave) && customAnnot != null))
                            {
                                if (sourceAnnottation.Hidden)
                                {
                                    customAnnot.Flatten = false;
                                }
                                else
                                {
                                    customAnnot.Flatten = true;
                                }
                            }

                            if (customAnnot != null)
                            {
                                if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                                {
                                    customAnnot.Author = sourceAnnottation.Author;
                                }

                                if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                                {
                                    customAnnot.Text = sourceAnnottation.Text;
                                }
                                customAnnot.ModifiedDate = sourceAnnottation.ModifiedDate;
                            }

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    customAnnot?.Comments.Add(SaveComments(item));
                                }
                            }

                            loadedAnnotation = customAnnot;
                            // As with ink, a stamp signature gets the IsSignature entry, is
                            // flattened unless it belongs to a form field, and is left unflattened
                            // when hidden.
                            if (stampAnnotation.IsSignature)
                            {
                                customAnnot?.Dictionary?.SetBoolean("IsSignature", true);
                                if (loadedAnnotation != null)
                                {
                                    if (!stampAnnotation.IsFormFieldSignature)
                                    {
                                        loadedAnnotation.Flatten = true;
                                    }

                                    if (stampAnnotation.Hidden)
                                    {
                                        loadedAnnotation.Flatten = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            PdfRubberStampAnnotation rubberStampAnnotation = new PdfRubberStampAnnotation(customRect);
                            // StampType is cast straight to the library icon enum, so the two
                            // enums must share underlying values for the intended icon to appear.
                            rubberStampAnnotation.Icon = (PdfRubberStampAnnotationIcon)stampAnnotation.StampType;
                            rubberStampAnnotation.Rotate = stampRotationAngle;
                            if (((sourceAnnottation.FlattenOnSave || isRedactSave) && rubberStampAnnotation != null))
                            {
                                if (sourceAnnottation.Hidden)
                                {
                                    rubberStampAnnotation.Flatten = false;
                                }
                                else
                                {
                                    rubberStampAnnotation.Flatten = true;
                                }
                            }
                            loadedAnnotation = rubberStampAnnotation;
                        }
                    }
                    else
                    {
                        // When the passed annotation is a PdfRubberStampAnnotation rather than one
                        // read from the document, a custom stamp's image is redrawn from the
                        // stream. Flattening, comments, author, text and date are then refreshed.
                        var existingAnnotation = loadedAnnotation as PdfRubberStampAnnotation;
                        if (existingAnnotation != null)
                        {
                            if (stampAnnotation.IsCustomStamp && stampAnnotation.Stream is not null)
                            {
                                Stream stream1 = stampAnnotation.Stream;
                                if (stream1.CanSeek)
                                {
                                    stream1.Position = 0;
                                }

                                PdfBitmap customImage = new PdfBitmap(stream1);
                                // Here the page rotation is cast directly to the annotation angle
                                // by underlying value, rather than mapped case by case as for new
                                // stamps.
                                existingAnnotation.Rotate = (PdfAnnotationRotateAngle)pdfPageBase.Rotation;
                                existingAnnotation.Appearance.Normal.Graphics.DrawImage(customImage, new RectangleF(0, 0, sourceAnnottation.BoundingBox.Width, sourceAnnottation.BoundingBox.Height));
                            }

                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                            {
                                if (existingAnnotation != null)
                                {
                                    existingAnnotation.Flatten = true;
                                }
                            }
                            if (existingAnnotation != null)
                            {
                                ClearAllComments(existingAnnotation.Comments);
                            }

                            if (existingAnnotation != null)
                            {
                                if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                                {
                                    existingAnnotation.Author = sourceAnnottation.Author;
                                }

                                if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                                {
                                    existingAnnotation.Text = sourceAnnottation.Text;
                                }

                                existingAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;
                            }

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    existingAnnotation?.Comments.Add(SaveComments(item));
                                }
                            }
                        }
                        else
                        {
                            // A stamp read from the document is rebuilt only when its custom view
                            // changed, it is a custom stamp and an image stream is available.
                            // Otherwise it passes to the shared tail, which updates name, colours
                            // and flags without redrawing its image.
                            PdfLoadedRubberStampAnnotation? customStampAnnot = loadedAnnotation as PdfLoadedRubberStampAnnotation;
                            if (customStampAnnot != null && stampAnnotation.IsCustomStampViewChanged && stampAnnotation.IsCustomStamp && stampAnnotation.Stream is not null)
                            {
                                Stream stream1 = stampAnnotation.Stream;
                                if (stream1.CanSeek)
                                {
                                    stream1.Position = 0;
                                }

                                PdfBitmap customImage = new PdfBitmap(stream1);
                                // Relative rotation is normalised into 0 to 359 even when the
                                // difference is negative. Page rotation 0 and annotation rotation
                                // 90 give -90; -90 mod 360 is -90, plus 360 is 270, and mod 360
                                // stays 270. Page 270 and annotation 90 give 180.
                                int relativeRotation = ((stampAnnotation.LoadedPageRotation - stampAnnotation.AnnotationRotation) % 360 + 360) % 360;
                                RectangleF boundRect = new RectangleF(bounds.X, bounds.Y, (float)sourceAnnottation.BoundingBox.Width, (float)sourceAnnottation.BoundingBox.Height);
                                // At 90 or 270 degrees the width and height of the new stamp
                                // rectangle are exchanged; at 0 or 180 the source size is used as
                                // is.
                                if (relativeRotation == 90 || relativeRotation == 270)
                                {
                                    // Before rotating the original stamp, the width and height of the annotation are swapped.
                                    boundRect = new RectangleF(bounds.X, bounds.Y, (float)sourceAnnottation.BoundingBox.Height, (float)sourceAnnottation.BoundingBox.Width);
                                }
                                // A fresh stamp is built instead of editing the loaded one, and
                                // the image is drawn to fill the possibly swapped rectangle.
                                PdfRubberStampAnnotation customAnnot = new PdfRubberStampAnnotation(boundRect);

                                customAnnot.Appearance.Normal.Graphics.DrawImage(customImage, new RectangleF(0, 0, (float)boundRect.Width, (float)boundRect.Height));

                                if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                                {
                                    customAnnot.Author = sourceAnnottation.Author;
                                }

                                if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                                {
                                    customAnnot.Text = sourceAnnottation.Text;
                                }

                                customAnnot.ModifiedDate = sourceAnnottation.ModifiedDate;
                                if (sourceAnnottation.Comments?.Count > 0)
                                {
                                    foreach (var item in sourceAnnottation.Comments)
                                    {
                                        customAnnot.Comments.Add(SaveComments(item));
                                    }
                                }

                                if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                                {
                                    customAnnot.Flatten = true;
                                }

                                // Hidden overrides any flatten request, so the replacement stays
                                // unflattened whenever the source is hidden.
                                if (sourceAnnottation.Hidden)
                                {
                                    customAnnot.Flatten = false;
                                }

                                // The replacement takes the old stamp's position in the page
                                // collection, so annotation order is kept. The flag set next stops
                                // the shared tail from appending it again at the end.
                                int customStampAnnotationIndex = page.Annotations.IndexOf(customStampAnnot);
                                page.Annotations.Remove(customStampAnnot);
                                page.Annotations.Insert(customStampAnnotationIndex, customAnnot);
                                isCustomStampViewChanged = true;
                                loadedAnnotation = customAnnot;
                            }
                        }
                    }
                }
                else if (sourceAnnottation is HighlightAnnotation || sourceAnnottation is StrikeOutAnnotation || sourceAnnottation is UnderlineAnnotation || sourceAnnottation is SquigglyAnnotation)
                {
                    // The four text markup types share one path. The source class decides both the
                    // rectangle list and the markup type, with highlight as the starting value.
                    List<Microsoft.Maui.Graphics.RectF> textBounds = new List<Microsoft.Maui.Graphics.RectF>();
                    PdfTextMarkupAnnotationType pdfTextMarkupType = PdfTextMarkupAnnotationType.Highlight;
                    if (sourceAnnottation is HighlightAnnotation highlightedTextAnnotation)
                    {
                        textBounds = highlightedTextAnnotation.TextBoundsCollection;
                        pdfTextMarkupType = PdfTextMarkupAnnotationType.Highlight;
                    }
                    else if (sourceAnnottation is StrikeOutAnnotation strikeoutTextAnnotation)
                    {
                        textBounds = strikeoutTextAnnotation.TextBoundsCollection;
                        pdfTextMarkupType = PdfTextMarkupAnnotationType.StrikeOut;
                    }
                    else if (sourceAnnottation is UnderlineAnnotation underlineTextAnnotation)
                    {
                        textBounds = underlineTextAnnotation.TextBoundsCollection;
                        pdfTextMarkupType = PdfTextMarkupAnnotationType.Underline;
                    }
                    else if (sourceAnnottation is SquigglyAnnotation squigglyTextAnnotation)
                    {
                        textBounds = squigglyTextAnnotation.TextBoundsCollection;
                        pdfTextMarkupType = PdfTextMarkupAnnotationType.Squiggly;
                    }

                    if (loadedAnnotation is null)
                    {
                        // A new markup annotation is created without bounds; its geometry comes
                        // entirely from BoundsCollection, one rectangle per marked text run.
                        PdfTextMarkupAnnotation textMarkupAnnotation = new PdfTextMarkupAnnotation();
                        if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                        {
                            textMarkupAnnotation.Author = sourceAnnottation.Author;
                            
                        }

                        if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                        {
                            textMarkupAnnotation.Text = sourceAnnottation.Text;
                            
                        }

                        textMarkupAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                        if (sourceAnnottation.Comments?.Count > 0)
                        {
                            foreach (var item in sourceAnnottation.Comments)
                            {
                                textMarkupAnnotation.Comments.Add(SaveComments(item));
                            }
                        }

                        List<RectangleF> annotationBounds = new List<RectangleF>();

                        foreach (var textBound in textBounds)
                        {
                            var point = new Microsoft.Maui.Graphics.Point(textBound.X, textBound.Y);
                            var rect = new Microsoft.Maui.Graphics.RectF((float)point.X, (float)point.Y, textBound.Width, textBound.Height);
                            // Each text rectangle is converted through ReverseRotation with the
                            // page size and rotation, with no separate y flip, in the same way as
                            // the shape bounds.
                            var rectangle = ConversionUtil.ReverseRotation(page.Size.Width, page.Size.Height, pdfPageBase.Rotation, rect);
                            annotationBounds.Add(new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height));
                        }

                        // The markup type is assigned after the rectangles; both come from the
                        // source class chosen above.
                        textMarkupAnnotation.BoundsCollection = annotationBounds;
                        textMarkupAnnotation.TextMarkupAnnotationType = pdfTextMarkupType;

                        if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden && textMarkupAnnotation != null)
                        {
                            textMarkupAnnotation.Flatten = true;
                        }

                        loadedAnnotation = textMarkupAnnotation;
                    }
                    else if (loadedAnnotation is PdfLoadedTextMarkupAnnotation)
                    {
                        // Existing markup gets only new rectangles, flatten state, comments,
                        // author, text and date. Its markup type is not reassigned, so a loaded
                        // highlight stays a highlight.
                        var loadedTextMarkupAnnotation = loadedAnnotation as PdfLoadedTextMarkupAnnotation;
                        if (loadedTextMarkupAnnotation != null)
                        {
                            List<RectangleF> text1Bound = new List<RectangleF>();
                            foreach (var textBound in textBounds)
                            {
                                var point = new Microsoft.Maui.Graphics.Point(textBound.X, textBound.Y);
                                var rect = new Microsoft.Maui.Graphics.RectF((float)point.X, (float)point.Y, textBound.Width, textBound.Height);
                                var rectangle = ConversionUtil.ReverseRotation(page.Size.Width, page.Size.Height, pdfPageBase.Rotation, rect);
                                text1Bound.Add(new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height));
                            }

                            loadedTextMarkupAnnotation.BoundsCollection = text1Bound;
                            if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden && loadedTextMarkupAnnotation != null)
                            {
                                loadedTextMarkupAnnotation.Flatten = true;
                            }

                            if (loadedTextMarkupAnnotation != null)
                            {
                                ClearAllComments(loadedTextMarkupAnnotation.Comments);
                            }

                            if (loadedTextMarkupAnnotation != null)
                            {
                                if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                                {
                                    loadedTextMarkupAnnotation.Author = sourceAnnottation.Author;
                                }

                                if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                                {
                                    loadedTextMarkupAnnotation.Text = sourceAnnottation.Text;
                                }

                                loadedTextMarkupAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;
                            }

                            if (sourceAnnottation.Comments?.Count > 0)
                            {
                                foreach (var item in sourceAnnottation.Comments)
                                {
                                    loadedTextMarkupAnnotation?.Comments.Add(SaveComments(item));
                                }
                            }
                        }
                    }
                }
                else if (sourceAnnottation is StickyNoteAnnotation stickyTextAnnotation)
                {
                    // Only new sticky notes are built here; an existing note arrives as a loaded
                    // popup and is updated in the shared tail instead.
                    if (loadedAnnotation is null)
                    {
                        PdfPopupAnnotation popupAnnotation = new PdfPopupAnnotation(bounds);
                        // The viewer's icon value is cast to the library popup icon enum by
                        // underlying value.
                        popupAnnotation.Icon = (PdfPopupIcon)stickyTextAnnotation.Icon;

                        if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                        {
                            popupAnnotation.Author = sourceAnnottation.Author;
                        }

                        if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                        {
                            popupAnnotation.Text = sourceAnnottation.Text;
                        }

                        popupAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                        if (sourceAnnottation.Comments?.Count > 0)
                        {
                            foreach (var item in sourceAnnottation.Comments)
                            {
                                popupAnnotation.Comments.Add(SaveComments(item));
                            }
                        }

                        // The note's DateTime string is parsed with the current culture's short
                        // date and short time patterns joined by a space, for example M/d/yyyy
                        // h:mm tt under en-US, and it replaces the ModifiedDate set above. A
                        // string in another pattern makes ParseExact throw a FormatException.
                        CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                        string dateFormat = cultureInfo.DateTimeFormat.ShortDatePattern + " " + cultureInfo.DateTimeFormat.ShortTimePattern;
                        popupAnnotation.ModifiedDate = DateTime.ParseExact(stickyTextAnnotation.DateTime, dateFormat, cultureInfo);

                        // A flattened sticky note is drawn with the Comment icon, whatever icon
                        // the user chose.
                        if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                        {
                            popupAnnotation.Icon = PdfPopupIcon.Comment;
                            popupAnnotation.Flatten = true;
                        }

                        loadedAnnotation = popupAnnotation;
                    }
                }
                else if (sourceAnnottation is FreeTextAnnotation freeTextAnnotation)
                {
                    // Only new free text is created here; existing free text is handled after the
                    // colour step, depending on whether it was edited from its appearance.
                    if (loadedAnnotation is null)
                    {
                        PdfFreeTextAnnotation freeTextAnnot = new PdfFreeTextAnnotation(bounds);
                        if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                        {
                            freeTextAnnot.Author = sourceAnnottation.Author;
                        }

                        if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                        {
                            freeTextAnnot.Text = sourceAnnottation.Text;
                        }

                        freeTextAnnot.ModifiedDate = sourceAnnottation.ModifiedDate;

                        if (sourceAnnottation.Comments?.Count > 0)
                        {
                            foreach (var item in sourceAnnottation.Comments)
                            {
                                freeTextAnnot.Comments.Add(SaveComments(item));
                            }
                        }

                        if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                        {
                            freeTextAnnot.Flatten = true;
                        }

                        freeTextAnnot.Border.Width = freeTextAnnotation.BorderWidth;
                        // MarkupText receives the source Text even when it is empty, while the
                        // Text property above is set only for non-empty values.
                        freeTextAnnot.MarkupText = freeTextAnnotation.Text;
                        loadedAnnotation = freeTextAnnot;
                    }
                }
            }

            // The shared tail runs for every annotation that was created, kept or replaced above.
            // If no branch produced one and none was passed in, null is returned and the page is
            // not changed.
            if (loadedAnnotation is not null)
            {
                // Stamps keep the rectangle chosen in their own branch, and an annotation whose
                // Bounds is still empty is left alone; every other annotation is moved to the
                // converted bounds.
                if (loadedAnnotation is not PdfRubberStampAnnotation && loadedAnnotation.Bounds != RectangleF.Empty)
                {
                    loadedAnnotation.Bounds = bounds;
                }

                // Name, Author and Subject are copied only when non-empty, so blank source values
                // do not clear existing ones.
                if (!string.IsNullOrEmpty(sourceAnnottation.Name))
                {
                    loadedAnnotation.Name = sourceAnnottation.Name;
                }

                if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                {
                    loadedAnnotation.Author = sourceAnnottation.Author;
                }

                if (!string.IsNullOrEmpty(sourceAnnottation.Subject))
                {
                    loadedAnnotation.Subject = sourceAnnottation.Subject;
                }

                // The source's CustomData is written under the CustomData key of the annotation on
                // every save, whatever its value.
                loadedAnnotation.SetValues("CustomData", sourceAnnottation.CustomData);

                // Colour channels are doubles from 0 to 1, scaled to bytes and truncated: an alpha
                // of 0.5 gives 127, and an alpha of 1 gives 255. These four locals are reused
                // below for the fill colour, so the order in which they are read matters.
                var alpha = (byte)(sourceAnnottation.Color.Alpha * 255);
                var red = (byte)(sourceAnnottation.Color.Red * 255);
                var green = (byte)(sourceAnnottation.Color.Green * 255);
                var blue = (byte)(sourceAnnottation.Color.Blue * 255);
                // Border colour channels default to zero and are filled only for free text; other
                // annotation types never use them.
                var alpha1 = (byte)0;
                var red1 = (byte)0;
                var green1 = (byte)0;
                var blue1 = (byte)0;

                // Checking the freetext annotation
                {
                    if (sourceAnnottation is FreeTextAnnotation freeAnnotation)
                    {
                        // For free text edited from its appearance, the annotation text is
                        // overwritten with the source text even when that text is empty.
                        if (freeAnnotation.IsEditedFromAppearance == true)
                        {
                            loadedAnnotation.Text = freeAnnotation.Text;
                        }

                        // Border colour uses the same scaling as the stroke colour, so a
                        // BorderColor red of 0.25 becomes 63.
                        alpha1 = (byte)(freeAnnotation.BorderColor.Alpha * 255);
                        red1 = (byte)(freeAnnotation.BorderColor.Red * 255);
                        green1 = (byte)(freeAnnotation.BorderColor.Green * 255);
                        blue1 = (byte)(freeAnnotation.BorderColor.Blue * 255);
                    }
                }

                // The stroke colour is written for everything except a loaded free text that was
                // not edited from its appearance. A non-free-text source paired with a loaded free
                // text yields null from the conditional, and null compares unequal to false, so
                // the colour is still written.
                if (!(loadedAnnotation is PdfLoadedFreeTextAnnotation) || (loadedAnnotation is PdfLoadedFreeTextAnnotation && (sourceAnnottation as FreeTextAnnotation)?.IsEditedFromAppearance != false))
                {
                    loadedAnnotation.Color = new PdfColor(alpha, red, green, blue);
                }

                // New markup annotations draw with TextMarkupColor, so it is kept equal to the
                // colour just set.
                if (loadedAnnotation is PdfTextMarkupAnnotation)
                {
                    (loadedAnnotation as PdfTextMarkupAnnotation)!.TextMarkupColor = loadedAnnotation.Color;
                }

                // An existing sticky note arrives as a loaded popup, and the direct cast requires
                // the source to be a StickyNoteAnnotation; any other source type reaching here
                // throws InvalidCastException.
                if (loadedAnnotation is PdfLoadedPopupAnnotation)
                {
                    var popupAnnotation = loadedAnnotation as PdfLoadedPopupAnnotation;
                    var note = (StickyNoteAnnotation)sourceAnnottation;

                    // Apply flatten before setting the text.
                    if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                    {
                        popupAnnotation.Flatten = true;
                    }

                    // Text is assigned twice: first unconditionally from the note, then again only
                    // when non-empty, so an empty note text still replaces the popup's text.
                    popupAnnotation.Text = note.Text;
                    popupAnnotation.Icon = (PdfPopupIcon)note.Icon;
                    // Replies are cleared and rebuilt from the source, as in the other update
                    // branches.
                    ClearAllComments(popupAnnotation.Comments);

                    if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                    {
                        popupAnnotation.Author = sourceAnnottation.Author;
                    }

                    if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                    {
                        popupAnnotation.Text = sourceAnnottation.Text;
                    }

                    popupAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                    if (sourceAnnottation.Comments?.Count > 0)
                    {
                        foreach (var item in sourceAnnottation.Comments)
                        {
                            popupAnnotation.Comments.Add(SaveComments(item));
                        }
                    }

                    loadedAnnotation = popupAnnotation;
                }

                // The same locals now hold the fill colour; the stroke values they held have
                // already been used.
                alpha = (byte)(sourceAnnottation.FillColor.Alpha * 255);
                red = (byte)(sourceAnnottation.FillColor.Red * 255);
                green = (byte)(sourceAnnottation.FillColor.Green * 255);
                blue = (byte)(sourceAnnottation.FillColor.Blue * 255);

                // Fill colour follows the same rule as the stroke colour and is skipped only for a
                // loaded free text not edited from its appearance.
                if (!(loadedAnnotation is PdfLoadedFreeTextAnnotation) || (loadedAnnotation is PdfLoadedFreeTextAnnotation && (sourceAnnottation as FreeTextAnnotation)?.IsEditedFromAppearance != false))
                {
                    loadedAnnotation.InnerColor = new PdfColor(alpha, red, green, blue);
                }

                {
                    // New free text takes its border colour from the source BorderColor, a
                    // Helvetica font at the source font size, and the page rotation cast by
                    // underlying value as its Rotate value. Text is drawn in the stroke colour,
                    // while the box background uses the fill colour.
                    var freeTextAnnotation = loadedAnnotation as PdfFreeTextAnnotation;
                    if (freeTextAnnotation != null)
                    {
                        freeTextAnnotation.BorderColor = new PdfColor(alpha1, red1, green1, blue1);
                        FreeTextAnnotation annotation = (FreeTextAnnotation)sourceAnnottation;
                        freeTextAnnotation.Font = new PdfStandardFont(PdfFontFamily.Helvetica, (float)annotation.FontSize);
                        freeTextAnnotation.Rotate = (PdfAnnotationRotateAngle)pdfPageBase.Rotation;
                        freeTextAnnotation.TextMarkupColor = loadedAnnotation.Color;
                        // At this point alpha holds the fill alpha, so a nearly transparent fill,
                        // for example 0.002 times 255 truncating to 0, gives a transparent
                        // background instead of the inner colour.
                        if (alpha == 0)
                        {
                            freeTextAnnotation.Color = new PdfColor(Syncfusion.Drawing.Color.Transparent);
                        }
                        else
                        {
                            freeTextAnnotation.Color = loadedAnnotation.InnerColor;
                        }
                    }
                    else
                    {
                        // An existing free text is restyled here only when it was edited from its
                        // appearance; otherwise its stored appearance is put back further below.
                        var pdfLoadedFreeTextAnnotation = loadedAnnotation as PdfLoadedFreeTextAnnotation;
                        if (pdfLoadedFreeTextAnnotation != null)
                        {
                            FreeTextAnnotation? annotation = sourceAnnottation as FreeTextAnnotation;
                            if (annotation != null && annotation.IsEditedFromAppearance == true)
                            {
                                var freeAnnotation = (FreeTextAnnotation)sourceAnnottation;

                                if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                                {
                                    pdfLoadedFreeTextAnnotation.Flatten = true;
                                }
                                // The font is replaced by Helvetica at the source size, so a font
                                // read from the document is not kept after an edit.
                                pdfLoadedFreeTextAnnotation.Font = new PdfStandardFont(PdfFontFamily.Helvetica, (float)freeAnnotation.FontSize);
                                pdfLoadedFreeTextAnnotation.Border.Width = freeAnnotation.BorderWidth;
                                pdfLoadedFreeTextAnnotation.TextMarkupColor = loadedAnnotation.Color;
                                pdfLoadedFreeTextAnnotation.Color = loadedAnnotation.InnerColor;
                                pdfLoadedFreeTextAnnotation.BorderColor = new PdfColor(alpha1, red1, green1, blue1);
                                ClearAllComments(pdfLoadedFreeTextAnnotation.Comments);

                                if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                                {
                                    pdfLoadedFreeTextAnnotation.Author = sourceAnnottation.Author;
                                }

                                if (!string.IsNullOrEmpty(sourceAnnottation.Text))
                                {
                                    pdfLoadedFreeTextAnnotation.Text = sourceAnnottation.Text;
                                }

                                pdfLoadedFreeTextAnnotation.ModifiedDate = sourceAnnottation.ModifiedDate;

                                if (sourceAnnottation.Comments?.Count > 0)
                                {
                                    foreach (var item in sourceAnnottation.Comments)
                                    {
                                        pdfLoadedFreeTextAnnotation.Comments.Add(SaveComments(item));
                                    }
                                }
                            }
                        }
                    }
                }
                // Opacity is applied only inside 0 to 1 inclusive; a value such as 1.5 or -0.1
                // leaves the annotation's current opacity unchanged.
                if (sourceAnnottation.Opacity >= 0 && sourceAnnottation.Opacity <= 1)
                {
                    loadedAnnotation.Opacity = sourceAnnottation.Opacity;
                }
                

                // Flags are set after the other properties so that they reflect the final hidden
                // and edit state.
                SetAnnotationFlag(loadedAnnotation, sourceAnnottation, settings);
                // Loaded annotations already belong to the page, and a replaced custom stamp was
                // inserted at its old index, so only newly created annotations are appended here.
                if (!(loadedAnnotation is PdfLoadedAnnotation) && !((loadedAnnotation is PdfRubberStampAnnotation) && isCustomStampViewChanged))
                {
                    page.Annotations.Add(loadedAnnotation);
                }

                {
                    // A loaded stamp that was not replaced reaches this point without its branch
                    // having set Flatten, so the usual flatten rule is applied to it now; a
                    // replaced stamp is a new object and does not match.
                    var loadedRubberAnnotation = loadedAnnotation as PdfLoadedRubberStampAnnotation;
                    if (loadedRubberAnnotation is not null && ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden))
                    {
                        loadedRubberAnnotation.Flatten = true;
                    }
                }
                
                // Set appearance for annotations that were not added to the page collection or did not have appearance applied from flatten. 
                var isAppearanceSet = !(loadedAnnotation is PdfLoadedRubberStampAnnotation || loadedAnnotation is PdfPopupAnnotation || loadedAnnotation is PdfTextMarkupAnnotation || loadedAnnotation is PdfLoadedTextMarkupAnnotation);
                {
                    // Regeneration starts disabled for loaded stamps, popups and all markup. A new
                    // popup being flattened is switched to the Comment icon and regenerated, and a
                    // loaded markup is regenerated only when it is being flattened; new markup is
                    // not regenerated.
                    if ((loadedAnnotation as PdfPopupAnnotation) is not null && (sourceAnnottation.FlattenOnSave || isRedactSave))
                    {
                        (loadedAnnotation as PdfPopupAnnotation)!.Icon = PdfPopupIcon.Comment;
                        isAppearanceSet = true;
                    }
                    
                    if (loadedAnnotation is PdfLoadedTextMarkupAnnotation && (sourceAnnottation.FlattenOnSave || isRedactSave))
                    {
                        isAppearanceSet = true;
                    }

                    // An unedited loaded free text keeps its own look. Its comments, author and
                    // date are refreshed, the stored dictionary is put back under AP, the PDF
                    // appearance key, and flags are set again. SetAppearance is not called in this
                    // branch, so the restored appearance is kept as stored.
                    if (sourceAnnottation is FreeTextAnnotation freeText
                        && loadedAnnotation is PdfLoadedFreeTextAnnotation loadedFreeText
                        && !freeText.IsEditedFromAppearance
                        && freeText.loadedAnnotation is not null)
                    {
                        ClearAllComments(loadedFreeText.Comments);

                        if (!string.IsNullOrEmpty(sourceAnnottation.Author))
                        {
                            loadedFreeText.Author = sourceAnnottation.Author;

                        }
                        loadedFreeText.ModifiedDate = sourceAnnottation.ModifiedDate;

                        if (sourceAnnottation.Comments?.Count > 0)
                        {
                            foreach (var item in sourceAnnottation.Comments)
                            {
                                loadedFreeText.Comments.Add(SaveComments(item));
                            }
                        }

                        if (freeText.pdfDictionary != null)
                        {
                            loadedFreeText.Dictionary["AP"] = freeText.pdfDictionary;
                        }

                        // SetAnnotationFlag runs again after AP is replaced, with the same
                        // arguments as the earlier call.
                        SetAnnotationFlag(loadedAnnotation, sourceAnnottation, settings);

                        if ((sourceAnnottation.FlattenOnSave || isRedactSave) && !sourceAnnottation.Hidden)
                        {
                            loadedFreeText.Flatten = true;
                        }
                        else
                        {
                            // Flatten is assigned in both cases here, so the result depends only
                            // on the current flags and Hidden.
                            loadedFreeText.Flatten = false;
                        }
                    }
                    else if (isAppearanceSet)
                    {
                        // Each remaining annotation whose appearance was marked as needed has it
                        // regenerated from the properties set above.
                        loadedAnnotation.SetAppearance(true);
                    }
                }
            }

            // Returns the new, updated or replacement annotation, or null when nothing was
            // produced.
            return loadedAnnotation;
        }

        /// <summary>
        /// clears all the comments in the PdfLoadedPopupAnnotationCollection.
        /// </summary>
        /// <param name="comments">The pdf loaded popup annottation.</param>
        private static void ClearAllComments(PdfLoadedPopupAnnotationCollection comments)
        {
            // Always removes the first entry until the collection is empty, which avoids indexing
            // into a list that shrinks on every pass; an empty collection skips the loop.
            while (comments.Count > 0)
            {
                comments.Remove(comments[0]);
            }
        }

        /// <summary>
        /// Set the flag.
        /// </summary>
        /// <param name="annotbase">The annotation base.</param>
        /// <param name="annotation">The annotation.</param>
        /// <param name="settings">The annotation settings.</param>
        private static void SetAnnotationFlag(Syncfusion.Pdf.Interactive.PdfAnnotation annotbase, Annotation annotation, AnnotationSettings? settings)
        {
            // Sticky notes always get NoZoom and NoRotate on top of their state flags, and the
            // method returns before reaching the general rules.
            if (annotation is StickyNoteAnnotation)
            {
                // Precedence: an annotation the settings forbid editing is printed and locked even
                // if hidden; otherwise a hidden one gets Hidden without Print; otherwise it is
                // printable. When settings is null, the edit check is skipped.
                if (settings != null && !settings.CanEdit(annotation))
                {
                    annotbase.AnnotationFlags =
                        (PdfAnnotationFlags.NoZoom | PdfAnnotationFlags.NoRotate
                         | PdfAnnotationFlags.Print | PdfAnnotationFlags.Locked);
                }
                else if (annotation.Hidden)
                {
                    annotbase.AnnotationFlags =
                        (PdfAnnotationFlags.NoZoom | PdfAnnotationFlags.NoRotate
                         | PdfAnnotationFlags.Hidden);
                }
                else
                {
                    annotbase.AnnotationFlags =
                        (PdfAnnotationFlags.NoZoom
                            | PdfAnnotationFlags.NoRotate | PdfAnnotationFlags.Print);
                }

                return;
            }

            // General annotations follow the same order without NoZoom and NoRotate. Each
            // assignment replaces all flags, so any flag not listed is cleared.
            if (settings != null && !settings.CanEdit(annotation))
            {
                annotbase.AnnotationFlags =
                    (PdfAnnotationFlags.Print | PdfAnnotationFlags.Locked);
            }
            else if (annotation.Hidden)
            {
                annotbase.AnnotationFlags = PdfAnnotationFlags.Hidden;
            }
            else
            {
                annotbase.AnnotationFlags = PdfAnnotationFlags.Print;
            }
        }


        /// <summary>
        /// clears all the comments in the PdfPopupAnnotationCollection.
        /// </summary>
        /// <param name="comments">The pdf popup annottation.</param>
        private static void ClearAllComments(PdfPopupAnnotationCollection comments)
        {
            // Same removal loop as the loaded-collection overload, applied to the comment
            // collection of newly created annotations.
            while (comments.Count > 0)
            {
                comments.Remove(comments[0]);
            }
        }

        
        #endregion
    }
}
