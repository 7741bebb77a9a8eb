/*
 * Draws a week-number column beside the month grid, with its separator lines, and exposes each
 * week number as an accessibility node. OnDraw and GetSemanticsNodesCore both call GetSizeDetails,
 * so the painted cells and the semantics bounds come from the same geometry. Each row's number is
 * computed from the start of the first visible week plus seven days per row. UpdateVisibleDates
 * swaps the date list that both paths read and requests a redraw.
 */
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internals;
using ICanvas = Microsoft.Maui.Graphics.ICanvas;
using Rect = Microsoft.Maui.Graphics.Rect;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Internal class to draw the week numbers.
    /// </summary>
    internal class MonthWeekNumberLayout : SfView
    {
        #region Fields

        /// <summary>
        /// Represents the schedulerView info
        /// </summary>
        private ISchedulerViewInfo schedulerViewInfo;

        /// <summary>
        /// Represents the visible dates collection.
        /// </summary>
        private List<DateTime> visibleDates;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MonthWeekNumberLayout"/> class.
        /// </summary>
        /// <param name="schedulerViewInfo">Represents the schedulerView info.</param>
        /// <param name="visibleDates">Represents the visible dates collection.</param>
        internal MonthWeekNumberLayout(ISchedulerViewInfo schedulerViewInfo, List<DateTime> visibleDates)
        {
            this.schedulerViewInfo = schedulerViewInfo;
            this.visibleDates = visibleDates;
            // Asks SfView to paint the OnDraw output below the view's content.
            DrawingOrder = DrawingOrder.BelowContent;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the visible dates and invalidates the drawable.
        /// </summary>
        /// <param name="visibleDates">Provides the visible dates.</param>
        internal void UpdateVisibleDates(List<DateTime> visibleDates)
        {
            this.visibleDates = visibleDates;
            // Forces OnDraw to run again with the new dates; without it the old week numbers stay
            // on screen until some other redraw.
            InvalidateDrawable();
        }

        /// <summary>
        /// Drives the draw graphics.
        /// </summary>
        /// <param name="canvas">Provides the current canvas value.</param>
        /// <param name="dirtyRect">Provies the current rectangle.</param>
        protected override void OnDraw(ICanvas canvas, Microsoft.Maui.Graphics.RectF dirtyRect)
        {
            // Paired with RestoreState at the end, so the stroke and fill settings made here do
            // not leak into later drawing on the same canvas.
            canvas.SaveState();
            canvas.StrokeSize = 1;
            canvas.StrokeColor = SchedulerViewHelper.BrushToColorConverter(this.schedulerViewInfo.CellBorderBrush);

            // The geometry is derived from the dirty rectangle's size, so the layout assumes the
            // whole view is being redrawn.
            this.GetSizeDetails((float)dirtyRect.Width, (float)dirtyRect.Height, out int numberOfVisibleWeeks, out float viewHeaderHeight, out bool isRTL, out float weekNumberWidth, out float monthViewWidth, out float monthViewHeight, out float monthCellHeight);
            // Gap between the top of each week cell and its number, since the text is top-aligned.
            float textTopPadding = 8;

            this.DrawWeekNumbers(canvas, isRTL, weekNumberWidth, monthViewWidth, viewHeaderHeight, monthViewHeight, textTopPadding, monthCellHeight, numberOfVisibleWeeks);

            bool isHorizontalNavigationView = schedulerViewInfo.NavigationDirection == SchedulerMonthNavigationDirection.Horizontal;
            // Horizontal line across the full width at the top of the month grid: below the header
            // for horizontal navigation, at the very top otherwise.
            canvas.DrawLine(0, isHorizontalNavigationView ? viewHeaderHeight : 0, dirtyRect.Width, isHorizontalNavigationView ? viewHeaderHeight : 0);
            canvas.RestoreState();
        }

        protected override List<SemanticsNode>? GetSemanticsNodesCore(double width, double height)
        {
            // No nodes are produced when week numbers are hidden, when there are no dates, or
            // outside the horizontal resource desktop layout.
            if (!this.schedulerViewInfo.ShowWeekNumber || this.visibleDates is null || this.visibleDates.Count == 0 || !SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.schedulerViewInfo))
            {
                return null;
            }

            this.GetSizeDetails((float)width, (float)height, out int numberOfVisibleWeeks, out float viewHeaderHeight, out bool isRTL, out float weekNumberWidth, out float monthViewWidth, out float monthViewHeight, out float monthCellHeight);

            // A zero width means the column is collapsed, so there is nothing to announce.
            if (weekNumberWidth <= 0)
            {
                return null;
            }

            List<SemanticsNode> nodes = new List<SemanticsNode>();
            // Matches DrawWeekNumbers: in RTL the column sits after the month grid, e.g. width 700
            // and column 40 give x = 660.
            double x = isRTL ? monthViewWidth : 0;
            double y = viewHeaderHeight;
            DateTime fromDate = SchedulerDateTimeHelper.GetWeekStartDate(this.visibleDates);
            // Ids run from 0 in row order, one per visible week.
            int id = 0;
            for (int i = 0; i < numberOfVisibleWeeks; i++)
            {
                // Row i reports the week containing fromDate plus i*7 days, e.g. row 2 uses
                // fromDate + 14 days.
                var node = new SemanticsNode()
                {
                    Id = id,
                    Bounds = new Rect(x, y, weekNumberWidth, monthCellHeight),
                    Text = SfSchedulerResources.GetLocalizedString("WeekNumber") + SchedulerViewHelper.GetWeekNumber(this.schedulerViewInfo.CalendarType, fromDate.AddDays(i * 7), this.schedulerViewInfo.FirstDayOfWeek).ToString(),
                    IsTouchEnabled = true,
                };
                nodes.Add(node);
                id++;
                y += monthCellHeight;
            }

            return nodes;
        }

        /// <summary>
        /// Gets the rendering sizes using the view and RTL (Right-to-Left) layout properties.
        /// </summary>
        /// <param name="width">Specifies the dirtyRect width.</param>
        /// <param name="height">Specifies the dirtyRect height.</param>
        /// <param name="numberOfVisibleWeeks">Provides the visible weeks in the month view.</param>
        /// <param name="viewHeaderHeight">Provides the view header height.</param>
        /// <param name="isRTL">Provides a value indicating whether the layout is in RTL (Right-To-Left) mode.</param>
        /// <param name="weekNumberWidth">Provides the week number width.</param>
        /// <param name="monthViewWidth">Provides the month view width.</param>
        /// <param name="monthViewHeight">Provides the month view height.</param>
        /// <param name="monthCellHeight">Provides the month cell height.</param>
        private void GetSizeDetails(float width, float height, out int numberOfVisibleWeeks, out float viewHeaderHeight, out bool isRTL, out float weekNumberWidth, out float monthViewWidth, out float monthViewHeight, out float monthCellHeight)
        {
            SchedulerMonthView monthView = this.schedulerViewInfo.MonthView;
            numberOfVisibleWeeks = SchedulerViewHelper.GetNumberOfVisibleWeeks(monthView);
            double resourceViewHeight = ResourceViewHelper.GetTimelineResourceTotalHeight(schedulerViewInfo);
            // Vertical navigation has no header band. Otherwise the band is the view header height
            // plus the total height of the timeline resource rows.
            viewHeaderHeight = (float)(this.schedulerViewInfo.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical ? 0 : SchedulerViewHelper.GetViewHeaderHeight(this.schedulerViewInfo.View, this.schedulerViewInfo.MonthView.ViewHeaderSettings.Height) + resourceViewHeight);
            isRTL = this.schedulerViewInfo.IsRTLLayout;
            weekNumberWidth = SchedulerViewHelper.GetMonthWeekNumberWidth(this.schedulerViewInfo.ShowWeekNumber);
            // The month grid gets whatever width remains after the week-number column.
            monthViewWidth = width - weekNumberWidth;
            monthViewHeight = height - viewHeaderHeight;
            // Rows share the remaining height evenly, e.g. height 600, header 50 and 6 weeks give
            // 550 / 6 ≈ 91.67 per row.
            monthCellHeight = monthViewHeight / numberOfVisibleWeeks;
        }

        private void DrawWeekNumbers(ICanvas canvas, bool isRTL, float weekNumberWidth, float monthViewWidth, float viewHeaderHeight, float monthViewHeight, float textTopPadding, float monthCellHeight, int numberOfVisibleWeeks)
        {
            float x = isRTL ? monthViewWidth : 0;
            float y = viewHeaderHeight;

            canvas.FillColor = SchedulerViewHelper.GetWeekNumberBackground(this.schedulerViewInfo.View, this.schedulerViewInfo.WeekNumberStyle);
            // One background rectangle covers the full column below the header band, rather than
            // one per cell.
            canvas.FillRectangle(x, y, weekNumberWidth, monthViewHeight);

            SchedulerTextStyle textStyle = new SchedulerTextStyle
            {
                FontSize = SchedulerViewHelper.GetWeekNumberFontSize(this.schedulerViewInfo.WeekNumberStyle, this.schedulerViewInfo.View, this.schedulerViewInfo.DaysView.NumberOfVisibleDays),
                FontFamily = this.schedulerViewInfo.WeekNumberStyle.TextStyle.FontFamily,
                FontAttributes = this.schedulerViewInfo.WeekNumberStyle.TextStyle.FontAttributes,
                TextColor = schedulerViewInfo.WeekNumberStyle.TextStyle.TextColor,
                FontAutoScalingEnabled = schedulerViewInfo.WeekNumberStyle.TextStyle.FontAutoScalingEnabled
            };

            DateTime fromDate = SchedulerDateTimeHelper.GetWeekStartDate(this.visibleDates);
            for (int i = 0; i < numberOfVisibleWeeks; i++)
            {
                // Each number is centred horizontally in its cell and pushed down by the top
                // padding. The text rectangle keeps the full cell height.
                SchedulerViewHelper.DrawText(canvas, SchedulerViewHelper.GetWeekNumber(this.schedulerViewInfo.CalendarType, fromDate.AddDays(i * 7), this.schedulerViewInfo.FirstDayOfWeek).ToString(), textStyle, new Microsoft.Maui.Graphics.RectF(x, y + textTopPadding, weekNumberWidth, monthCellHeight), Microsoft.Maui.Graphics.HorizontalAlignment.Center, Microsoft.Maui.Graphics.VerticalAlignment.Top);
                y += monthCellHeight;
            }

            // The vertical separator goes on the column's inner edge: the right edge
            // (weekNumberWidth) in LTR, and the left edge (monthViewWidth) in RTL.
            x = isRTL ? monthViewWidth : weekNumberWidth;
            // When resources and a resource view are present, the separator starts at 0 so it also
            // runs through the header band. Otherwise it starts below the header.
            float lineY = this.schedulerViewInfo.SchedulerResources != null && this.schedulerViewInfo.SchedulerResources.Count > 0 && this.schedulerViewInfo.ResourceView != null ? 0 : viewHeaderHeight;

            // The end point monthViewHeight + viewHeaderHeight equals the full height, so the line
            // reaches the bottom edge.
            canvas.DrawLine(new Microsoft.Maui.Graphics.PointF(x, lineY), new Microsoft.Maui.Graphics.PointF(x, monthViewHeight + viewHeaderHeight));
        }

        #endregion
    }
}
