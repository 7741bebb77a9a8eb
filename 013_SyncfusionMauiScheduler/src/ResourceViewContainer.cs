using Syncfusion.Maui.Core;
namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represent the class contaier for horizonatl resource view and month view.
    /// </summary>
    internal class ResourceViewContainer : SfView
    {
        #region Fields

        /// <summary>
        /// Represents the schedulerView info
        /// </summary>
        private ISchedulerViewInfo schedulerViewInfo;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceViewContainer"/> class.
        /// </summary>
        /// <param name="schedulerViewInfo">Represents the schedulerView info.</param>
        internal ResourceViewContainer(ISchedulerViewInfo schedulerViewInfo)
        {
            this.schedulerViewInfo = schedulerViewInfo;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Measures the layout size using width and height constraints.
        /// </summary>
        /// <param name="widthConstraint">Specifies the width constraint.</param>
        /// <param name="heightConstraint">Specifies the height constraint.</param>
        /// <returns>Returns the size of the measure.</returns>
        protected override Microsoft.Maui.Graphics.Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Uses the month view header height even though this strip is laid out with the given
            // constraints.
            double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(this.schedulerViewInfo.View, this.schedulerViewInfo.MonthView.ViewHeaderSettings.Height);

            foreach (Microsoft.Maui.IView child in this.Children)
            {
                // The snap layout fills the area below the header strip, and every other child
                // gets the header strip height.
                if (child is CustomSnapLayout)
                {
                    child.Measure(widthConstraint, heightConstraint - viewHeaderHeight);
                    continue;
                }

                child.Measure(widthConstraint, viewHeaderHeight);
            }

            // Takes the whole constraint regardless of what the children measured.
            return new Microsoft.Maui.Graphics.Size(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Arranges the children using specified bounds.
        /// </summary>
        /// <param name="bounds">Provides the bounds of the content.</param>
        /// <returns>Returns the arranged size of the content.</returns>
        protected override Microsoft.Maui.Graphics.Size ArrangeContent(Microsoft.Maui.Graphics.Rect bounds)
        {
            double viewHeaderHeight = SchedulerViewHelper.GetViewHeaderHeight(this.schedulerViewInfo.View, this.schedulerViewInfo.MonthView.ViewHeaderSettings.Height);

            foreach (Microsoft.Maui.IView child in this.Children)
            {
                if (child is CustomSnapLayout)
                {
                    // Must mirror the MeasureContent split so the scrolling area starts exactly
                    // under the header strip. A header taller than the bounds would give a
                    // negative height.
                    child.Arrange(new Microsoft.Maui.Graphics.Rect(bounds.X, bounds.Y + viewHeaderHeight, bounds.Width, bounds.Height - viewHeaderHeight));
                    continue;
                }

                // Non-snap children are all stacked at the top over the same strip, so their order
                // in Children decides which one draws on top.
                child.Arrange(new Microsoft.Maui.Graphics.Rect(bounds.X, bounds.Y, bounds.Width, viewHeaderHeight));
            }

            return bounds.Size;
        }

        #endregion
    }
}
