namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Outlines the element custom bookmark converter.
    /// </summary>
    internal sealed class OutlineElementCustomBookmarkIconConverter : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Defines the custom control is enabled or not.
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// Defines the custom control is enabled or not.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                // PropertyChanged is raised only when the value actually changes. IsEnabled starts
                // as true, so a first assignment of true raises nothing.
                if (isEnabled != value)
                {
                    isEnabled = value;
                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }

        #endregion

        #region Event handler

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion


        #region Methods

        /// <summary>
        /// Handles OnPropertyChanged for the controls.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Listeners receive this instance as sender along with the name passed in, so callers
            // must pass the exact property name.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
