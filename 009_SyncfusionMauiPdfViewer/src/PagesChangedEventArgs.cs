using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides the data for the <see cref="CalvaRo.ViewChanged"/>
    /// </summary>
    internal sealed class PagesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets value to the property to the Current pages.
        /// </summary>
        internal List<int>? CurrentPages { get; private set; }

        /// <summary>
        /// Gets or sets value indicating whether the hangled flag or not.
        /// </summary>
        internal bool Handled { get; set; }

        /// <summary>
        /// Sets the data for the Current pages.
        /// </summary>
        /// <param name="currentPages">Current view Pages.</param>
        internal void SetData(List<int>? currentPages = null)
        {
            // The list is kept by reference, not copied; clearing it later also empties the
            // caller's list.
            CurrentPages = currentPages;
        }

        /// <summary>
        /// Clears the data of the current pages of the viewer.
        /// </summary>
        internal void ClearData()
        {
            // Data is only dropped once a handler has marked it handled, and the flag is reset so
            // the next notification starts unhandled.
            if (Handled)
            {
                CurrentPages?.Clear();
                Handled = false;
            }
        }
    }
}
