namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represent the widget with specified styling and value.
    /// </summary>
    public class Widget : INotifyPropertyChanged
    {
        /// <summary>
        /// Represent the border thickness.
        /// </summary>
        private float borderWidth;

        /// <summary>
        /// Represent the border color.
        /// </summary>
        private Color borderColor = Colors.Transparent;

        /// <summary>
        /// Represent the background color.
        /// </summary>
        private Color backgroundColor = Colors.Transparent;

        /// <summary>
        /// Represent the foreground color.
        /// </summary>
        private Color foregroundColor = Colors.Black;

        /// <summary>
        /// Initializes a new instance of the <see cref="Widget"/> class.
        /// </summary>
        /// <param name="formField">Represent the form field.</param>
        /// <param name="bounds">Represent the bounds of the widget.</param>
        /// <param name="pageIndex">Represent the page index.</param>
        internal Widget(FormField formField, RectF bounds, int pageIndex)
        {
            this.Field = formField;
            this.Bounds = bounds;
            this.PageIndex = pageIndex;
        }

        #region Internal Property

        /// <summary>
        /// Gets the form field.
        /// </summary>
        public FormField Field { get; }

        /// <summary>
        /// Gets or sets the bounds of the widget.
        /// </summary>
        /// <value>It return the bounds<see cref="RectF"/> value.</value>
        internal RectF Bounds { get; set; }

        /// <summary>
        /// Gets or sets the page inde.
        /// </summary>
        internal int PageIndex { get; set; }

        /// <summary>
        /// Gets or sets the border width.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return this.borderWidth;
            }

            set
            {
                // Raising PropertyChanged only on a real change keeps bound views from redrawing
                // when the same width is assigned again.
                if (this.borderWidth != value)
                {
                    this.borderWidth = value;
                    this.OnPropertyChanged(nameof(this.BorderWidth));
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }

            set
            {
                // Color equality here decides whether listeners hear about the change; assigning
                // an equal colour raises no event.
                if (this.borderColor != value)
                {
                    this.borderColor = value;
                    this.OnPropertyChanged(nameof(this.BorderColor));
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }

            set
            {
                // Views copy this colour into their own background on every widget change, so a
                // change event here repaints them.
                if (this.backgroundColor != value)
                {
                    this.backgroundColor = value;
                    this.OnPropertyChanged(nameof(this.BackgroundColor));
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color.
        /// </summary>
        public Color ForegroundColor
        {
            get
            {
                return this.foregroundColor;
            }

            set
            {
                if (this.foregroundColor != value)
                {
                    this.foregroundColor = value;
                    this.OnPropertyChanged(nameof(this.ForegroundColor));
                }
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        #endregion

        #region Internal Methods

        /// <summary>
        /// Sets the background color.
        /// </summary>
        /// <param name="color">Represents the background color.</param>
        internal void SetBackgroundColor(Color color)
        {
            // Writes the field directly and raises no PropertyChanged, so views already showing
            // the widget keep the old colour until another change repaints them.
            this.backgroundColor = color;
        }

        /// <summary>
        /// Sets the border color.
        /// </summary>
        /// <param name="color">Represents the border color.</param>
        internal void SetBorderColor(Color color)
        {
            // Like the other Set methods, this skips change notification; use the BorderColor
            // property when views must update.
            this.borderColor = color;
        }

        /// <summary>
        /// Sets the border width.
        /// </summary>
        /// <param name="width">Represents the border width.</param>
        internal void SetBorderWidth(float width)
        {
            // A width of 0 is what the check box view reads as "no border width set", making it
            // fall back to a 1-unit black frame.
            this.borderWidth = width;
        }

        /// <summary>
        /// Sets the foreground color.
        /// </summary>
        /// <param name="color">Represents the foreground color.</param>
        internal void SetForegroundColor(Color color)
        {
            this.foregroundColor = color;
        }

        /// <summary>
        /// Notify on property change.
        /// </summary>
        /// <param name="propertyName">Represent the name of the property.</param>
        internal void OnPropertyChanged(string propertyName)
        {
            // Subscribers include every FormWidgetView showing this widget; each one invalidates
            // its drawing and may reset its background.
            var eventArgs = new PropertyChangedEventArgs(propertyName);
            this.PropertyChanged?.Invoke(this, eventArgs);
        }
        #endregion
    }
}
