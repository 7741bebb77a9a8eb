using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// ViewModel for quick toolbar that provides color properties with change notification.
    /// </summary>
    internal sealed class SecondaryAnnotationToolbarViewModel : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Both colours start transparent. fillColor has no setter, so FillColor stays transparent
        /// within this class.
        /// </summary>
        private Color fillColor = Colors.Transparent;
        private Color color = Colors.Transparent;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SecondaryAnnotationToolbarViewModel"/> class.
        /// </summary>
        public SecondaryAnnotationToolbarViewModel()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the fill color.
        /// </summary>
        public Color FillColor => fillColor;

        /// <summary>
        /// Gets or sets the stroke color.
        /// </summary>
        public Color Color
        {
            get => color;
            set
            {
                // PropertyChanged is raised only when the value actually differs. Assigning the
                // same colour again triggers no notification.
                if (color != value)
                {
                    color = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Color)));
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        #endregion
    }
}
