namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui.Controls;

    /// <summary>
    /// View helpers the viewer's controls call: releasing a view when its owner is disposed, and running work on the view's
    /// dispatcher.
    /// </summary>
    internal static class ViewExtensions
    {
        internal static void Clear(this View view)
        {
            view.Handler?.DisconnectHandler();
            view.GestureRecognizers.Clear();
            view.Behaviors.Clear();
        }

        /// <summary>
        /// Runs the action on the view's dispatcher thread (inline when already there).
        /// </summary>
        internal static void Dispatch(this View view, System.Action action)
        {
            DispatcherUtils.Dispatch(view, action);
        }

        /// <summary>
        /// Gives the view its visual states (normal, pointer over, pressed, disabled ...).
        /// </summary>
        internal static void SetVisualStateGroups(this VisualElement view, VisualStateGroupList groups)
        {
            VisualStateManager.SetVisualStateGroups(view, groups);
        }
    }
}
