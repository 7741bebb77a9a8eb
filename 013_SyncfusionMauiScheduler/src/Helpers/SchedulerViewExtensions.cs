namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Layout requests the scheduler's views make of themselves.
    /// </summary>
    internal static class SchedulerViewExtensions
    {
        /// <summary>
        /// Arranges the view's children again without measuring them again.
        /// </summary>
        internal static void InvalidateArrange(this View view)
        {
            ((IView)view).InvalidateArrange();
        }
    }
}
