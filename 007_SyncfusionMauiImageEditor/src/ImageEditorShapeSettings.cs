namespace Syncfusion.Maui.ImageEditor
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Represents the settings for configuring the appearance and behavior of shape annotations within the <see cref="SfImageEditor"/>.
    /// </summary>
    public sealed class ImageEditorShapeSettings : ImageEditorAnnotationSettings
    {
        #region Bindable properties
        /// <summary>
        /// Gets or sets the color of the shape annotation.
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(
            nameof(Color),
            typeof(Color),
            typeof(ImageEditorShapeSettings),
            ImageHelper.GetAnnotationDefaultColor());

        /// <summary>
        /// Gets or sets the thickness of the shape's outline. 
        /// </summary>
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(
            nameof(StrokeThickness),
            typeof(double),
            typeof(ImageEditorShapeSettings),
            3.0);

        /// <summary>
        /// Gets or sets a value indicating whether the shape is filled with its color.
        /// </summary>
        public static readonly BindableProperty IsFilledProperty = BindableProperty.Create(
            nameof(IsFilled),
            typeof(bool),
            typeof(ImageEditorShapeSettings),
            default(bool));
        
        /// <summary>
        /// Gets or sets the collection of points that define the shape.
        /// </summary>
        public static readonly BindableProperty PointsProperty = BindableProperty.Create(
            nameof(Points),
            typeof(PointCollection),
            typeof(ImageEditorShapeSettings));

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the color of the shape.
        /// </summary>
        /// <value>A <see cref="Color"/> value representing the color.</value>
        public Color Color
        {
            // The default comes from ImageHelper at registration, so every shape shares that one
            // default color instance.
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the thickness of the shape's outline. 
        /// </summary>
        /// <value>A double value representing the stroke thickness. Default value is 3.</value>
        public double StrokeThickness
        {
            // Defaults to 3.0; no validation rejects zero or negative thickness.
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        /// <summary>
        /// Gets or sets the value indicating whether the can fill the shape with the brush color.
        /// </summary>
        /// <value><c>true</c> if can be fill the annotation with the brush color. otherwise, <c>false</c>. Default value is <c>false</c>.</value>
        public bool IsFilled
        {
            // Defaults to false, so shapes draw as outlines unless filled is requested.
            get => (bool)GetValue(IsFilledProperty);
            set => SetValue(IsFilledProperty, value);
        }

        /// <summary>
        /// Gets or sets a collection of points to be used to draw the annotation.
        /// </summary>
        public PointCollection? Points
        {
            // No default is set, so Points stays null until assigned; readers must handle null.
            get => (PointCollection?)GetValue(PointsProperty);
            set => SetValue(PointsProperty, value);
        }

        #endregion
    }
}
