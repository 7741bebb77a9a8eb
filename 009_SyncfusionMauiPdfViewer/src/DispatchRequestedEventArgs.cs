namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides data for the <c>DispatchRequested</c> event, including the action to execute on the UI thread.
    /// </summary>
    internal class DispatchRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the action to execute on the UI thread.
        /// </summary>
        internal Action Action { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DispatchRequestedEventArgs"/> class.
        /// </summary>
        /// <param name="action">The action to execute on the UI thread.</param>
        internal DispatchRequestedEventArgs(Action action)
        {
            // The action is stored as given, with no null check. The private setter keeps it fixed
            // after construction.
            Action = action;
        }
    }
}
