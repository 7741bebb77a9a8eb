/*
 * Extends property-change event data so internal handlers can also receive the property's previous
 * value.
 */
using System.ComponentModel;

namespace Syncfusion.Maui.Toolbar
{
    internal sealed class ToolbarPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        internal ToolbarPropertyChangedEventArgs(string? propertyName) : base(propertyName)
        {

        }

        /// <summary>
        /// Stays null unless whoever raises the event assigns it.
        /// </summary>
        internal object? OldValue { get; set; }
    }
}
