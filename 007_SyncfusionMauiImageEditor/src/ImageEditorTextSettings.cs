namespace Syncfusion.Maui.ImageEditor
{
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Represents the settings for configuring the appearance and behavior of text annotations within the <see cref="SfImageEditor"/>.
    /// </summary>
    public sealed class ImageEditorTextSettings : ImageEditorAnnotationSettings
    {
        #region Boundable properties

        /// <summary>
        /// Gets or sets the style of the text annotation.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(
            nameof(TextStyle),
            typeof(ImageEditorTextStyle),
            typeof(ImageEditorTextSettings),
            null,
            defaultValueCreator: (bindable) => new ImageEditorTextStyle() { TextColor = ImageHelper.GetAnnotationDefaultColor() });
        
        /// <summary>
        /// Gets or sets a value to allow user to adjust the text alignment.
        /// </summary>
        public static readonly BindableProperty TextAlignmentProperty = BindableProperty.Create(
            nameof(TextAlignment),
            typeof(TextAlignment),
            typeof(ImageEditorTextSettings),
            TextAlignment.Center);

        /// <summary>
        /// Gets or sets a value to determines whether the text can be edited by end user.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(
            nameof(IsEditable),
            typeof(bool),
            typeof(ImageEditorTextSettings),
            true);

        /// <summary>
        /// Gets or sets a value to determines the background of text annotation.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(
            nameof(Background),
            typeof(Brush),
            typeof(ImageEditorTextSettings),
            Brush.Transparent);
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEditorTextSettings"/> class.
        /// </summary>
        public ImageEditorTextSettings()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the style of the text annotation.
        /// </summary>
        public ImageEditorTextStyle TextStyle
        {
            // The default is built by defaultValueCreator, so each settings instance gets its own
            // style object and edits to one annotation's style never leak into another's default,
            // and its text color starts as the annotation default color rather than the style's
            // own black.
            get => (ImageEditorTextStyle)GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }
        
        /// <summary>
        /// Gets or sets a value to allow user to adjust the text alignment.
        /// </summary>
        public TextAlignment TextAlignment
        {
            // Defaults to centered text.
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        /// <summary>
        /// Gets or sets a value to determines whether the text can be edited by end user.
        /// </summary>
        public bool IsEditable
        {
            // Defaults to true.
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        /// <summary>
        /// Gets or sets a value to determines the background of text annotation.
        /// </summary>
        public Brush Background
        {
            // Defaults to a transparent brush, so text shows no backing fill unless set.
            get => (Brush)GetValue(BackgroundProperty);
            set => SetValue(BackgroundProperty, value);
        }
        #endregion
    }
}
