namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Provides dispatching utilities for MAUI.
    /// </summary>
    internal sealed class DispatcherUtils
    {
        /// <summary>
        /// Dispatches an action safely on the main thread.
        /// </summary>
        /// <param name="view">The view whose dispatcher is used.</param>
        /// <param name="action">The action to execute.</param>
        internal static void Dispatch(Microsoft.Maui.Controls.View view, Action action)
        {
            // Runs inline when already on the dispatcher's thread, so the action may finish before
            // or after this call returns.
            if (view.Dispatcher.IsDispatchRequired)
            {
                view.Dispatcher.Dispatch(action);
            }
            else
            {
                action();
            }
        }
    }
}
