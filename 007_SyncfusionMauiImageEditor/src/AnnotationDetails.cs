/*
 * Holds one annotation's state as a flat data contract. Every property marked DataMember is
 * written and read by data contract serialization. NewViewSize is marked IgnoreDataMember, so it
 * is left out and has to be set again after reading. Apart from AnnotationType, the serialized
 * members are only strings, numbers, booleans and a list of doubles: colours, background and font
 * family are kept as strings, and font attributes and text alignment as plain integers.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// The serialized form of one shape or text annotation. Positions are fractions of the image.
    /// </summary>
    [DataContract]
    internal sealed class AnnotationDetails
    {
        [DataMember]
        internal AnnotationShape AnnotationType { get; set; }

        [DataMember]
        internal bool IsText { get; set; }

        [DataMember]
        internal string? Id { get; set; }

        /// <summary>
        /// Coordinates are kept as a flat list of numbers, not as point values. The property is
        /// nullable, so a serialized annotation may carry no list at all.
        /// </summary>
        [DataMember]
        internal List<double>? Points { get; set; }

        [DataMember]
        internal double X { get; set; }

        [DataMember]
        internal double Y { get; set; }

        [DataMember]
        internal double Width { get; set; }

        [DataMember]
        internal double Height { get; set; }

        [DataMember]
        internal bool AllowDrag { get; set; }

        [DataMember]
        internal bool AllowResize { get; set; }

        [DataMember]
        internal double Opacity { get; set; }

        [DataMember]
        internal double RotationAngle { get; set; }

        [DataMember]
        internal bool IsRotatable { get; set; }

        [DataMember]
        internal string? Color { get; set; }

        [DataMember]
        internal double StrokeThickness { get; set; }

        [DataMember]
        internal bool IsFilled { get; set; }

        [DataMember]
        internal string? Text { get; set; }

        [DataMember]
        internal string? TextColor { get; set; }

        [DataMember]
        internal double FontSize { get; set; }

        [DataMember]
        internal string? FontFamily { get; set; }

        [DataMember]
        internal int FontAttributes { get; set; }

        [DataMember]
        internal int TextAlignment { get; set; }

        [DataMember]
        internal string? Background { get; set; }

        [DataMember]
        internal bool IsEditable { get; set; }

        [DataMember]
        internal int ZIndex { get; set; }

        /// <summary>
        /// This width and the height below record the view size saved with the geometry. The size
        /// used when the annotation is restored is held apart in NewViewSize, which is never
        /// serialized.
        /// </summary>
        [DataMember]
        internal double OldViewWidth { get; set; }

        [DataMember]
        internal double OldViewHeight { get; set; }

        /// <summary>
        /// Gets or sets the size of the image shown when the annotation is restored.
        /// </summary>
        [IgnoreDataMember]
        internal Size NewViewSize { get; set; }
    }
}
