/*
 * Holds the state every annotation shares (bounds, drag, resize and rotate permissions, opacity,
 * rotation angle and an identifier) as bindable properties, so each value can be data-bound and
 * raises change notifications when set. Each CLR property is a thin wrapper that reads and writes
 * its static BindableProperty through GetValue and SetValue, so a field and its property must keep
 * the same name and type.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.ImageEditor
{
    public class ImageEditorAnnotationSettings : BindableObject
    {
        /// <summary>
        /// No default value is given, so Bounds starts as an empty Rect with zero position and zero
        /// size.
        /// </summary>
        public static readonly BindableProperty BoundsProperty =
            BindableProperty.Create(nameof(Bounds),
                typeof(Rect),
                typeof(ImageEditorAnnotationSettings));

        /// <summary>
        /// Drag, resize and rotation all default to true, so a new annotation allows all three
        /// until one is switched off.
        /// </summary>
        public static readonly BindableProperty AllowDragProperty =
            BindableProperty.Create(nameof(AllowDrag),
                typeof(bool),
                typeof(ImageEditorAnnotationSettings),
                true);
        
        public static readonly BindableProperty AllowResizeProperty =
            BindableProperty.Create(nameof(AllowResize),
                typeof(bool),
                typeof(ImageEditorAnnotationSettings),
                true);
        
        /// <summary>
        /// The default is written as 1.0 rather than 1 because Create rejects a default whose type
        /// differs from the declared double.
        /// </summary>
        public static readonly BindableProperty OpacityProperty =
            BindableProperty.Create(nameof(Opacity),
                typeof(double),
                typeof(ImageEditorAnnotationSettings),
                1.0);
        
        public static readonly BindableProperty RotationAngleProperty =
            BindableProperty.Create(nameof(RotationAngle),
                typeof(double),
                typeof(ImageEditorAnnotationSettings),
                0.0);
        
        public static readonly BindableProperty IsRotatableProperty =
            BindableProperty.Create(nameof(IsRotatable),
                typeof(bool),
                typeof(ImageEditorAnnotationSettings),
                true);
        
        /// <summary>
        /// Registered as object with no default, so Id is null until set and may hold a value of
        /// any type.
        /// </summary>
        public static readonly BindableProperty IdProperty =
            BindableProperty.Create(nameof(Id),
                typeof(object),
                typeof(ImageEditorAnnotationSettings));

        public Rect Bounds
        {
            get => (Rect)GetValue(BoundsProperty);
            set => SetValue(BoundsProperty, value);
        }

        public bool AllowDrag
        {
            get => (bool)GetValue(AllowDragProperty);
            set => SetValue(AllowDragProperty, value);
        }

        public bool AllowResize
        {
            get => (bool)GetValue(AllowResizeProperty);
            set => SetValue(AllowResizeProperty, value);
        }

        public double Opacity
        {
            get => (double)GetValue(OpacityProperty);
            set => SetValue(OpacityProperty, value);
        }

        public double RotationAngle
        {
            get => (double)GetValue(RotationAngleProperty);
            set => SetValue(RotationAngleProperty, value);
        }

        public bool IsRotatable
        {
            get => (bool)GetValue(IsRotatableProperty);
            set => SetValue(IsRotatableProperty, value);
        }

        public object? Id
        {
            get => GetValue(IdProperty);
            set => SetValue(IdProperty, value);
        }
    }
}
