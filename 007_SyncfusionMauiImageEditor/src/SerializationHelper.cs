/*
 * Converts annotations between their live cache form and a flat details record, and back again.
 * GetAnnotationData writes the common settings, the relative rectangle and the poly points. It
 * then adds color, stroke and fill for shape settings, or the text style fields for text settings,
 * with colors written as ARGB hex strings. GetAnnotationCache uses the IsText flag to rebuild text
 * or shape settings, pairs the flat point list back into points and marks the result as an Add
 * action.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Turns annotation caches into their serialized details and back.
    /// </summary>
    internal static class SerializationHelper
    {
        /// <summary>
        /// Gets the serialized details of an annotation.
        /// </summary>
        internal static AnnotationDetails GetAnnotationData(AnnotationCache annotation)
        {
            // Missing settings fall back to plain base settings, so neither the shape branch nor
            // the text branch below runs and only the common fields are filled.
            var settings = annotation.AnnotationSettings ?? new ImageEditorAnnotationSettings();
            // A missing relative rectangle is stored as zero position and zero size.
            var rect = annotation.RelativeRect ?? Rect.Zero;
            // Poly points are flattened into X, Y pairs, so (1,2),(3,4) becomes [1,2,3,4], which
            // GetAnnotationCache pairs back up. IsText records which settings class has to be
            // rebuilt.
            var details = new AnnotationDetails
            {
                AnnotationType = annotation.ShapeType,
                IsText = settings is ImageEditorTextSettings,
                Id = annotation.AnnotationId?.ToString(),
                Points = annotation.PolyShapePoints?.SelectMany(p => new[] { p.X, p.Y }).ToList(),
                X = rect.X,
                Y = rect.Y,
                Width = rect.Width,
                Height = rect.Height,
                AllowDrag = settings.AllowDrag,
                AllowResize = settings.AllowResize,
                Opacity = settings.Opacity,
                RotationAngle = settings.RotationAngle,
                IsRotatable = settings.IsRotatable,
                ZIndex = annotation.CurrentZIndex,
                OldViewWidth = annotation.OldViewSize.Width,
                OldViewHeight = annotation.OldViewSize.Height,
                Text = annotation.Text,
            };

            if (settings is ImageEditorShapeSettings shape)
            {
                // ToArgbHex(true) keeps the alpha channel, which Color.FromArgb reads back on
                // load.
                details.Color = shape.Color?.ToArgbHex(true);
                details.StrokeThickness = shape.StrokeThickness;
                details.IsFilled = shape.IsFilled;
            }
            else if (settings is ImageEditorTextSettings text)
            {
                details.TextColor = text.TextStyle.TextColor?.ToArgbHex(true);
                details.FontSize = text.TextStyle.FontSize;
                details.FontFamily = text.TextStyle.FontFamily;
                // Font attributes and text alignment are stored as their integer enum values and
                // cast back to the enums on load.
                details.FontAttributes = (int)text.TextStyle.FontAttributes;
                details.TextAlignment = (int)text.TextAlignment;
                // The background brush is reduced to a single color before it is stored as hex.
                details.Background = ImageHelper.BrushToColorConverter(text.Background).ToArgbHex(true);
                details.IsEditable = text.IsEditable;
            }

            return details;
        }

        /// <summary>
        /// Gets the annotation cache of serialized details; details without an id get a new one.
        /// </summary>
        internal static AnnotationCache GetAnnotationCache(AnnotationDetails details)
        {
            ImageEditorAnnotationSettings settings;
            // IsText alone chooses the settings class; every other record becomes shape settings.
            if (details.IsText)
            {
                // Absent colors fall back: the background to fully transparent and the text color
                // to black.
                settings = new ImageEditorTextSettings
                {
                    TextAlignment = (TextAlignment)details.TextAlignment,
                    IsEditable = details.IsEditable,
                    Background = new SolidColorBrush(Color.FromArgb(details.Background ?? "#00000000")),
                    TextStyle = new ImageEditorTextStyle
                    {
                        TextColor = details.TextColor == null ? Colors.Black : Color.FromArgb(details.TextColor),
                        FontSize = details.FontSize,
                        FontFamily = details.FontFamily,
                        FontAttributes = (FontAttributes)details.FontAttributes,
                    },
                };
            }
            else
            {
                // A missing color uses the default annotation color, the same fallback ShapeView
                // draws with.
                settings = new ImageEditorShapeSettings
                {
                    Color = details.Color == null ? ImageHelper.GetAnnotationDefaultColor() : Color.FromArgb(details.Color),
                    StrokeThickness = details.StrokeThickness,
                    IsFilled = details.IsFilled,
                };
            }

            // These fields belong to both settings types, so they are set after either branch.
            settings.AllowDrag = details.AllowDrag;
            settings.AllowResize = details.AllowResize;
            settings.Opacity = details.Opacity;
            settings.RotationAngle = details.RotationAngle;
            settings.IsRotatable = details.IsRotatable;
            settings.Id = details.Id;

            PointCollection? points = null;
            // A single value cannot form a point, so lists with fewer than two values give null
            // points.
            if (details.Points != null && details.Points.Count > 1)
            {
                points = new PointCollection();
                // Values are read two at a time and an odd trailing value is dropped: [1,2,3,4,5]
                // gives (1,2) and (3,4).
                for (int i = 0; i + 1 < details.Points.Count; i += 2)
                {
                    points.Add(new Point(details.Points[i], details.Points[i + 1]));
                }
            }

            // A stored id is kept; otherwise a new GUID string is created. The settings Id stays
            // null in that case. Both z-index fields take the stored value and the action is Add,
            // so the cache describes a newly added annotation.
            return new AnnotationCache
            {
                AnnotationId = details.Id ?? Guid.NewGuid().ToString(),
                ShapeType = details.AnnotationType,
                AnnotationSettings = settings,
                RelativeRect = new Rect(details.X, details.Y, details.Width, details.Height),
                PolyShapePoints = points,
                Text = details.Text,
                Rotation = details.RotationAngle,
                OldViewSize = new Size(details.OldViewWidth, details.OldViewHeight),
                NewViewSize = details.NewViewSize,
                CurrentZIndex = details.ZIndex,
                OldZIndex = details.ZIndex,
                CacheAction = AnnotationCacheAction.Add,
            };
        }
    }
}
