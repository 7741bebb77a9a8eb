namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Syncfusion.Maui.Themes;

    /// <summary>
    /// Represents a busy indicator UI element for the PDF viewer.
    /// </summary>
    internal sealed class BusyIndicator : ActivityIndicator, IThemeElement
    {
        /// <summary>
        /// Gets the color of the busy loading indicator.
        /// </summary>
        internal Color LoadingIndicatorColor
        {
            // The backing property is private, so its value is set only from inside this class,
            // either by its default or through the theme resource.
            get { return (Color)GetValue(LoadingIndicatorColorProperty); }
        }

        /// <summary>
        /// Identifies the <see cref="LoadingIndicatorColor"/> bindable property.
        /// </summary>
        private static readonly BindableProperty LoadingIndicatorColorProperty =
             BindableProperty.Create(
                 nameof(LoadingIndicatorColor),
                typeof(Color),
                typeof(BusyIndicator),
                Color.FromRgba(103, 80, 164, 255));

        /// <summary>
        /// Initializes a new instance of the <see cref="BusyIndicator"/> class.
        /// </summary>
        internal BusyIndicator()
        {
            ApplyDynamicStyles();
        }

        /// <summary>
        /// Method to set busy status of thumbnail view.
        /// </summary>
        /// <param name="value">value of thumbnail view is busy.</param>
        internal void CanShowBusy(bool value)
        {
            DispatcherUtils.Dispatch(
                this,
                () =>
                {
                    // Color is filled from LoadingIndicatorColor only while it is null, so a color
                    // set directly on the indicator is kept.
                    if (Color is null)
                    {
                        Color = this.LoadingIndicatorColor;
                    }
                    // IsVisible and IsRunning always take the same value. The indicator is never
                    // shown while stopped or left running while hidden.
                    this.IsVisible = this.IsRunning = value;
                });
        }

        /// <summary>
        /// Applies dynamic theme styles to the busy indicator.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Called when the control's theme changes.
        /// </summary>
        /// <param name="oldTheme">The previous theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // This binds LoadingIndicatorColor to the theme resource key, so the default color
            // stays in effect until that key is provided.
            SetDynamicResource(LoadingIndicatorColorProperty, "CalvaRoLoadingIndicatorColor");
        }

        /// <summary>
        /// Called when the common theme changes.
        /// </summary>
        /// <param name="oldTheme">The previous theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
    }
}
