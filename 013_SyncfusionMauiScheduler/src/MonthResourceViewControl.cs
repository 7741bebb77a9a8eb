/*
 * Lays out a month view that has resources: the month view, the resource header layout, the inline
 * appointment scroll view, the hover view and any other children. In horizontal navigation a
 * resource header strip takes the top, sized by the total timeline resource height, with the view
 * header height below it; in vertical navigation both heights are zero. The inline panel is placed
 * at a row position computed from the month view layout and, in a horizontal desktop resource
 * view, inside the column of its resource. UpdateViewPortWidth feeds the width used by the measure
 * pass, and UpdateResourceLayout names the header child that gets the top strip.
 */
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.Scheduler
{
    internal class MonthResourceViewControl : SchedulerLayout
    {
        #region Constructor

        internal MonthResourceViewControl(ISchedulerViewInfo schedulerViewInfo, MonthViewLayout monthViewLayout, MonthView monthView)
        {
            this.SchedulerViewInfo = schedulerViewInfo;
            this.monthViewLayout = monthViewLayout;
            this.monthView = monthView;
        }

        #endregion

        #region Public properties
        public ISchedulerViewInfo SchedulerViewInfo { get; set; }
        #endregion

        #region Internal methods
        internal void UpdateViewPortWidth(double viewPortWidth)
        {
            this.viewPortWidth = viewPortWidth;
        }

        internal void UpdateResourceLayout(ResourceHeaderLayout resourceHeaderLayout)
        {
            this.resourceHeaderLayout = resourceHeaderLayout;
        }
        internal void InvalidateLayout()
        {
            InvalidateMeasure();
        }
        #endregion

        #region Layouting
        /// <inheritdoc/>
        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            var monthWeekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(SchedulerViewInfo.ShowWeekNumber);

            double currentX = 0;
            // Both the view header height and the top offset are zero in vertical navigation.
            double resourceHeaderHeight = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, SchedulerViewInfo.MonthView.ViewHeaderSettings.Height);
            double currentY = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : ResourceViewHelper.GetTimelineResourceTotalHeight(SchedulerViewInfo);
            double monthResourceHeight = bounds.Height - currentY;
            double viewPortWidth = bounds.Width;
            double monthCalendarHeight = monthResourceHeight - resourceHeaderHeight;
            var currentCalendarY = currentY + resourceHeaderHeight;
            // This reduces to resourceHeaderHeight + currentY; with a height of 600, a currentY of
            // 40 and a header of 30 it gives 600 - 530 = 70.
            double monthHeight = bounds.Height - (bounds.Height - resourceHeaderHeight - currentY);

            int visibleWeeks = SchedulerViewHelper.GetNumberOfVisibleWeeks(SchedulerViewInfo.MonthView);

            int rowIndex = SchedulerViewHelper.CalculateRowPosition(this.monthViewLayout);

            double resourceWidth = this.GetInlineViewWidth(viewPortWidth);
            var index = ResourceViewHelper.GetResourceIndex(SchedulerViewInfo.SchedulerResources, this.monthViewLayout.CurrentInlineViewResource?.Id);
            // Right-to-left layouts mirror the resource column: with three resources, index 0
            // becomes 2; with no resource list the index is 0.
            index = SchedulerViewInfo.IsRTLLayout ? (SchedulerViewInfo.SchedulerResources?.Count - 1 - index ?? 0) : index;
            // With a width of 900 split among three resources, each column is 300 wide and index 2
            // starts at x 600.
            double resourceX = resourceWidth * index;
            // The height is computed from the number of visible weeks and the height of one week
            // row.
            double resourceHeight = SchedulerViewHelper.CalculateInlineViewHeight(visibleWeeks, monthCalendarHeight / visibleWeeks);
            double resourceY = SchedulerViewHelper.CalculateInlineViewYPosition(currentCalendarY, visibleWeeks, monthCalendarHeight, resourceHeight, rowIndex);

            foreach (var child in this.Children)
            {
                if (child == this.monthView)
                {
                    child.Arrange(new Rect(currentX, currentY, viewPortWidth, monthResourceHeight));
                }
                else if (child == this.resourceHeaderLayout)
                {
                    this.resourceHeaderLayout.UpdateMonthResourceGridHeight(resourceHeaderHeight, currentY, monthHeight);
                    child.Arrange(new Rect(currentX, 0, viewPortWidth, currentY));
                }
                else if (child == this.monthViewLayout.MonthInlineScrollView)
                {
                    // The inline panel is arranged only when inline appointments are enabled and
                    // the panel is visible; otherwise it is not arranged in this pass.
                    if (SchedulerViewInfo.MonthView.ShowAppointmentsInline && this.monthViewLayout.MonthInlineScrollView.IsVisible)
                    {
                        child.Arrange(new Rect(resourceX, resourceY, resourceWidth, resourceHeight));
                    }
                }
                else if(child == this.monthViewLayout.HoverView)
                {
                    child.Arrange(new Rect(currentX, currentY, viewPortWidth, monthResourceHeight));
                }
                else
                {
                    // All other children fill the calendar area below the resource and view
                    // headers.
                    child.Arrange(new Rect(currentX, currentCalendarY, viewPortWidth, monthCalendarHeight));
                }
            }

            return bounds.Size;
        }
        /// <inheritdoc />
        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // Constraints that are not finite count as 0.
            double viewPortWidth = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            double viewPortHeight = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            bool isHorizontalResourceViewDesktop = SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo);
            double desiredWidth = 0;

            if (isHorizontalResourceViewDesktop)
            {
                // Only the horizontal desktop resource view gets a width, taken from the stored
                // viewport width.
                desiredWidth = SchedulerViewHelper.HorizontalResourceViewDesktopViewPortWidth(SchedulerViewInfo, this.viewPortWidth);
            }


            // Outside that view desiredWidth stays 0, so children are measured against a width of
            // 0 and the returned width is 0.
            viewPortWidth = desiredWidth;

            int visibleWeeks = SchedulerViewHelper.GetNumberOfVisibleWeeks(SchedulerViewInfo.MonthView);
            
            double currentHeaderY = SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : ResourceViewHelper.GetTimelineResourceTotalHeight(SchedulerViewInfo);
            double resourceHeaderHeight = this.SchedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.SchedulerViewInfo.View, SchedulerViewInfo.MonthView.ViewHeaderSettings.Height);
            double monthHeight = viewPortHeight - currentHeaderY;
            double monthCalendarHeight = monthHeight - resourceHeaderHeight;
            double resourceWidth = this.GetInlineViewWidth(viewPortWidth);
            // The float cast makes the per-week height a float division before it is passed to the
            // helper.
            double resourceHeight = SchedulerViewHelper.CalculateInlineViewHeight(visibleWeeks, (float)monthCalendarHeight / visibleWeeks);

            foreach (var child in this.Children)
            {
                if(child == this.resourceHeaderLayout)
                {
                    child.Measure(desiredWidth, currentHeaderY);
                }
                else if(child == this.monthView)
                {
                    child.Measure(desiredWidth, monthHeight);
                }
                else if (child == this.monthViewLayout.MonthInlineScrollView)
                {
                    if (SchedulerViewInfo.MonthView.ShowAppointmentsInline && this.monthViewLayout.MonthInlineScrollView.IsVisible)
                    {
                        child.Measure(resourceWidth, resourceHeight);
                    }
                }
                else if(child == this.monthViewLayout.HoverView)
                {
                    child.Measure(desiredWidth, monthHeight);
                }
                else
                {
                    child.Measure(desiredWidth, monthCalendarHeight);
                }
            }

            // The full height constraint is reported, or 0 when it is not finite.
            return new Size(viewPortWidth, viewPortHeight);
        }

        /// <inheritdoc AbstractLayout/>
        protected override ILayoutManager CreateLayoutManager()
        {
            return new SchedulerLayoutManager(this);
        }

        /// <summary>
        /// In a horizontal desktop resource view each resource column gets an equal share of the
        /// width, and a missing resource list counts as one; otherwise the panel uses the full
        /// width.
        /// </summary>
        private double GetInlineViewWidth(double width)
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(SchedulerViewInfo))
            {
                int resourceCount = SchedulerViewInfo.SchedulerResources?.Count ?? 1;
                return width / resourceCount;
            }
            else
            {
                return width;
            }
        }

        #endregion

        #region Field

        #region Private fields
        /// <summary>
        /// Set by UpdateViewPortWidth and read only by the measure pass; the layout methods declare
        /// a local variable with the same name.
        /// </summary>
        private double viewPortWidth;
        private MonthViewLayout monthViewLayout;
        private MonthView monthView;
        /// <summary>
        /// Null until UpdateResourceLayout is called; until then no child gets the header strip.
        /// </summary>
        private ResourceHeaderLayout? resourceHeaderLayout;
        #endregion

        #endregion
    }
}
