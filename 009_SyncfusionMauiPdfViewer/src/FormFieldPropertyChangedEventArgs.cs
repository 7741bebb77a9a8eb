using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the form field property changed and value changed events in PDF viewer.
    /// </summary>
    internal sealed class FormFieldPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Gets the old value of the formfield.
        /// </summary>
        internal object OldValue { get; }

        /// <summary>
        /// Gets the new value of the formfield.
        /// </summary>
        internal object NewValue { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormFieldPropertyChangedEventArgs"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        /// <param name="oldValue">Old value of the formfield.</param>
        /// <param name="newValue">New value of the formfield.</param>
        internal FormFieldPropertyChangedEventArgs(string propertyName, object oldValue, object newValue) : base(propertyName)
        {
            // Both values are stored as object so one event type serves any property kind; callers
            // must cast to the property's own type.
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
