using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines the appearance settings for an annotation in the PDF viewer.
    /// </summary>
    public class AnnotationAppearanceSettings : BaseAnnotationSettings, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Starts from the AnnotationConstants defaults. AnnotationSettings overrides Color for
        /// some types at construction, for example Highlight and StrikeOut.
        /// </summary>
        private Color color = AnnotationConstants.DefaultStrokeColor;
        private float opacity = AnnotationConstants.DefaultOpacity;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the color of the annotation.
        /// </summary>
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                // Assigning an equal value raises no PropertyChanged.
                if (color != value)
                {
                    color = value;
                    OnPropertyChanged(nameof(Color));
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity level of the annotation.
        /// </summary>
        public float Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                if (opacity != value)
                {
                    opacity = value;
                    OnPropertyChanged(nameof(Opacity));
                }
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        #endregion

        #region Method

        /// <summary>
        /// Raise <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="name">Name of the property whose value is changed.</param>
        internal void OnPropertyChanged(string name)
        {
            // Uses plain PropertyChangedEventArgs, so listeners get no old or new value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
