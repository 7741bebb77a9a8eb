using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the settings for the ink eraser tool in the PDF viewer.
    /// </summary>
    public sealed class InkEraserSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the thickness value for the ink eraser.
        /// </summary>
        float thickness;
        /// <summary>
        /// Gets or sets the thickness value of the ink eraser.
        /// </summary>
        public float Thickness
        {
            get
            {
                return thickness;
            }

            set
            {
                // Raises PropertyChanged only on a real change. There is no range check, so zero
                // or negative values are stored as given.
                if (thickness != value)
                {
                    thickness = value;
                    OnPropertyChanged("Thickness");
                }
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="InkEraserSettings"/> class. 
        /// </summary>
        public InkEraserSettings()
        {
        }

        /// <summary>
        /// Occurs when the property value changes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Called when the property changes.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        internal void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
