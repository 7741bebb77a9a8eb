/*
 * Carries a changed redaction property's name with its previous and new values, sent through
 * standard PropertyChanged notifications.
 */
using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class RedactionPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        private readonly object? preValue;
        private readonly object? newValue;
        /// <summary>
        /// Passing the name to the base keeps PropertyName readable by ordinary handlers that
        /// switch on it.
        /// </summary>
        public RedactionPropertyChangedEventArgs(string propertyName, object? preValue, object? newValue) : base(propertyName)
        {
            this.preValue = preValue;
            this.newValue = newValue;
        }
    }
}
