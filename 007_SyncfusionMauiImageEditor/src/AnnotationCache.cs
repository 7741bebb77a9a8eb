namespace Syncfusion.Maui.ImageEditor
{
    using System.Collections.Generic;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// To cache the annotation settings.
    /// </summary>
    internal sealed class AnnotationCache
    {
        /// <summary>
        /// To get/set the bounds relative to zoom.
        /// </summary>
        internal Rect? RelativeRect { get; set; }

        /// <summary>
        /// To get/set the annotation settings.
        /// </summary>
        internal ImageEditorAnnotationSettings? AnnotationSettings { get; set; }

        /// <summary>
        /// To get/set the annotation margin.
        /// </summary>
        internal Microsoft.Maui.Thickness AnnotationMargin { get; set; }

        /// <summary>
        /// To hold the shape type.
        /// </summary>
        internal AnnotationShape ShapeType { get; set; }

        /// <summary>
        /// To hold the id of the annotation.
        /// </summary>
        internal object? AnnotationId { get; set; }

        /// <summary>
        /// To hold the custom annotation view.
        /// </summary>
        internal View? CustomView { get; set; }

        /// <summary>
        /// To hold the margin of the custom view.
        /// </summary>
        internal Microsoft.Maui.Thickness CustomViewMargin { get; set; }

        /// <summary>
        /// To hold the size of the custom view.
        /// </summary>
        internal Size CustomViewSize { get; set; }

        /// <summary>
        /// To hold the action of the annotation.
        /// </summary>
        internal AnnotationCacheAction CacheAction { get; set; }
        
        /// <summary>
        /// To hold the path list of path annotation.
        /// </summary>
        internal List<PathF>? PathList { get; set; }

        /// <summary>
        /// To get the points of the polygone/polyline.
        /// </summary>
        internal PointCollection? PolyShapePoints { get; set; }

        /// <summary>
        /// To hold the starting index of the line.
        /// </summary>
        internal int LineStaringIndex { get; set; }

        /// <summary>
        /// To hold the string of text annotation.
        /// </summary>
        internal string? Text { get; set; }

        /// <summary>
        /// To hold the scale of text.
        /// </summary>
        internal double TextScale { get; set; }

        /// <summary>
        /// To hold the old rotation of the text annotation.
        /// </summary>
        internal double Rotation { get; set; }

        /// <summary>
        /// To hold the view size before move/resize.
        /// </summary>
        internal Size OldViewSize { get; set; }

        /// <summary>
        /// To hold the view size after move/resize.
        /// </summary>
        internal Size NewViewSize { get; set; }

        /// <summary>
        /// To hold the old z-index of the annotation.
        /// </summary>
        internal int OldZIndex { get; set; }

        /// <summary>
        /// To hold the z-index of the annotation.
        /// </summary>
        internal int CurrentZIndex { get; set; }
    }
}
