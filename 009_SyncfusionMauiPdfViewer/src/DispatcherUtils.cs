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
        /// <returns>Whether the action was queued on the dispatcher rather than run inline.</returns>
        internal static bool Dispatch(Microsoft.Maui.Controls.View view, Action action)
        {
            // Runs inline when already on the dispatcher's thread, so the action may finish before
            // or after this call returns.
            if (view.Dispatcher.IsDispatchRequired)
            {
                return view.Dispatcher.Dispatch(action);
            }
            else
            {
                action();
                return false;
            }
        }
    }
}
