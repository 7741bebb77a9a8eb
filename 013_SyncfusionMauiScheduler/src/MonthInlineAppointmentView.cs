/*
 * Shows the appointments of one selected date as a vertical list of rows inside the month view's
 * inline panel. UpdateAppointments stores the date and the list, rebuilds any item-template child
 * views and requests a new measure and redraw, while Close hides the view and clears that state.
 * With an item template, each appointment gets a child view that MeasureContent sizes and
 * ArrangeContent stacks; without one, DrawInlineAppointment paints every row on the canvas. Both
 * paths record each row's rectangle in appointmentInlineViewInfo, which OnTap hit-tests to raise
 * the tapped event through the scheduler view info. The accessibility nodes use the same row
 * geometry so each node matches a drawn row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Scheduler
{
    internal class MonthInlineAppointmentView : SfView, ITapGestureListener
    {
        #region Constructor
        internal MonthInlineAppointmentView(ISchedulerViewInfo schedulerViewInfo)
        {
            this.schedulerViewInfo = schedulerViewInfo;
            // The view listens to its own taps, so every tap reaches OnTap below.
            this.AddGestureListener(this);
            this.DrawingOrder = DrawingOrder.AboveContent;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Hit-tests the tap against the row rectangles recorded by the last draw or arrange and
        /// raises the event for each row that contains the point. Nothing is raised before any row
        /// has been laid out, or for a tap on the no-events message, which records no rectangle.
        /// </summary>
        public void OnTap(TapEventArgs e)
        {
            if (this.appointmentInlineViewInfo != null)
            {
                foreach (var info in this.appointmentInlineViewInfo)
                {
                    if (info.Value.Contains(e.TapPoint))
                    {
                        TriggerMonthInlineAppointmentTappedEvent(info.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the view and makes it the owner of this date and list until the next update or
        /// Close.
        /// </summary>
        internal void UpdateAppointments(DateTime selectedDate, List<SchedulerAppointment>? appointments) 
        {
            IsVisible = true;
            this.inlineViewDate = selectedDate;
            // A null list becomes an empty one, so the no-events message is drawn instead of
            // nothing.
            this.schedulerAppointments = appointments ?? [];
            InvalidateLayout();
        }

        /// <summary>
        /// Template views are rebuilt first so the measure pass sees the current children, then
        /// layout is requested and the canvas rows are redrawn.
        /// </summary>
        internal void InvalidateLayout()
        {
            UpdateAppointmentTemplateViews();
            RefreshLayout();
            InvalidateDrawable();
        }

        internal void RefreshLayout()
        {
            InvalidateMeasure();
        }

        /// <summary>
        /// With the list set to null, later draws and semantics requests return early, and taps
        /// find no rows.
        /// </summary>
        internal void Close()
        {
            IsVisible = false;
            RemoveAppointmentTemplateViews();
            this.inlineViewDate = null;
            this.schedulerAppointments = null;
            this.appointmentInlineViewInfo = null;
        }

        #region Accessibility
        /// <inheritdoc />
        protected override List<SemanticsNode>? GetSemanticsNodesCore(double width, double height)
        {
            // Returns no nodes when nothing is loaded or the size is not positive.
            if (this.schedulerViewInfo == null || this.schedulerAppointments == null || 
                width <= 0 || height <= 0)
            {
                return null;
            }

            var nodes = new List<SemanticsNode>();
            var point = Point.Zero;
            var id = 0;
            double currentX = 0;
            // Rows start below the shared top padding and step by item height plus
            // AppointmentSpacing, the same as DrawInlineAppointment, so each node covers its drawn
            // row; with an item height of 50, rows start at padding, padding + 58 and padding +
            // 116.
            double currentY = SchedulerViewHelper.GetMonthInlineAppointmentPadding();
            double inlineAppointmentHeight = schedulerViewInfo.MonthView.MonthInlineViewStyle.ItemHeight;

            // Create semantics node for each appointment
            for (int i = 0; i < schedulerAppointments.Count; i++)
            {
                var schedulerAppointment = schedulerAppointments[i];
                var bounds = new Rect(currentX, currentY, width, inlineAppointmentHeight);
                // The node Id equals the row index, which OnSemanticsNodeClick uses to find the
                // appointment again.
                var semanticsNode = new SemanticsNode
                {
                    Id = id,
                    Bounds = bounds,
                    Text = AppointmentsViewHelper.GetAppointmentText(
                        schedulerAppointment,
                        schedulerViewInfo.CalendarType),
                    IsTouchEnabled = true,
                    OnClick = OnSemanticsNodeClick
                };
                nodes.Add(semanticsNode);
                id++;
                currentY += inlineAppointmentHeight + AppointmentSpacing;
            }

            // No events text
            if (schedulerAppointments.Count == 0)
            {
                // The no-events node sits at the same fixed y of 24 as the drawn message and has
                // no click handler, so activating it raises no event.
                point.Y = 24;
                // Subtracting 8 removes AppointmentPadding from both sides.
                var noEventsRect = new Rect(currentX + AppointmentPadding, point.Y, width - 8, height);
                var noEventsNode = new SemanticsNode
                {
                    Id = id,
                    Bounds = noEventsRect,
                    Text = SfSchedulerResources.GetLocalizedString("NoEvents"),
                    IsTouchEnabled = true
                };
                nodes.Add(noEventsNode);
            }

            return nodes;
        }
        #endregion

        #region Drawing 
        /// <inheritdoc/>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            DrawInlineAppointment(canvas, dirtyRect);
            base.OnDraw(canvas, dirtyRect);
        }

        /// <inheritdoc/>
        protected override Size ArrangeContent(Rect bounds)
        {
            // Rows use the style's item height; the bounds height is used only when there is no
            // view info.
            double childHeight = schedulerViewInfo?.MonthView.MonthInlineViewStyle.ItemHeight ?? bounds.Height;

            #region Item template
            if (schedulerViewInfo != null && schedulerAppointments != null && schedulerViewInfo.MonthView.MonthInlineViewItemTemplate != null)
            {
                double currentX = 0;
                double viewPortWidth = Width;
                double currentY = SchedulerViewHelper.GetMonthInlineAppointmentPadding();
                // The hit-test map is rebuilt on every arrange, so it lists only the rows placed
                // in this pass.
                appointmentInlineViewInfo = [];

                foreach (var schedulerAppointment in schedulerAppointments)
                {
                    View? templateView = null;
                    // An appointment without a template view is skipped and leaves no gap in the
                    // stack.
                    appointmentTemplateViews?.TryGetValue(schedulerAppointment, out templateView);
                    if (templateView != null)
                    {
                        // The view must still be a child of this layout to be arranged.
                        var childView = Children.FirstOrDefault(c => c == templateView);
                        if (childView != null)
                        {
                            var rect = new Rect(currentX, currentY, viewPortWidth, childHeight);
                            childView.Arrange(rect);
                            appointmentInlineViewInfo.Add(schedulerAppointment, rect);
                            currentY += childHeight + AppointmentSpacing;
                        }
                    }
                }
            }
            #endregion

            // The height reported here comes from the size set by the measure pass, not from the
            // rows just placed.
            return new Size(Width, Height);
        }

        /// <inheritdoc/>
        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Template views are measured at the full width and at exactly one item height each.
            double childHeight = schedulerViewInfo?.MonthView.MonthInlineViewStyle.ItemHeight ?? heightConstraint;
            if (schedulerAppointments != null)
            {
                #region Item template
                if (schedulerViewInfo?.MonthView.MonthInlineViewItemTemplate != null)
                {
                    foreach (var schedulerAppointment in schedulerAppointments)
                    {
                        View? templateView = null;
                        appointmentTemplateViews?.TryGetValue(schedulerAppointment, out templateView);
                        if (templateView != null)
                        {
                            var childView = Children.FirstOrDefault(c => c == templateView);
                            childView?.Measure(widthConstraint, childHeight);
                        }
                    }
                }
                #endregion
            }

            // The total height uses the same item height and spacing as the arrange and draw
            // passes, so the scroll view can scroll through all rows.
            var totalHeight = SchedulerViewHelper.GetInlineAppointmentViewHeight(schedulerAppointments, (float)childHeight, AppointmentSpacing);
            DesiredSize = new Size(widthConstraint, totalHeight);
            return DesiredSize;
        }

       
        /// <summary>
        /// Paints rows only when no item template is set; the no-events message at the end is
        /// painted in either case.
        /// </summary>
        private void DrawInlineAppointment(ICanvas canvas, RectF dirtyRect)
        {
            if (schedulerViewInfo == null || schedulerAppointments == null)
            {
                return;
            }
            var monthInlineViewStyle = schedulerViewInfo.MonthView.MonthInlineViewStyle;
            // A copy of the style's text settings, so the per-row text color changes below never
            // alter the shared style.
            var monthInlineTextStyle = new SchedulerTextStyle
            {
                TextColor = monthInlineViewStyle.TextStyle.TextColor,
                FontAttributes = monthInlineViewStyle.TextStyle.FontAttributes,
                FontFamily = monthInlineViewStyle.TextStyle.FontFamily,
                FontAutoScalingEnabled = monthInlineViewStyle.TextStyle.FontAutoScalingEnabled,
                FontSize = monthInlineViewStyle.TextStyle.FontSize
            };

            float singleAppPadding = AppointmentPadding;
            float currentX = 0;
            float currentY = SchedulerViewHelper.GetMonthInlineAppointmentPadding();
            float inlineAppointmentHeight = (float)monthInlineViewStyle.ItemHeight;

            if (this.schedulerViewInfo != null && this.schedulerViewInfo.MonthView.MonthInlineViewItemTemplate == null)
            {
                var horizontalAlignment = schedulerViewInfo.IsRTLLayout ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                // The hit-test map is rebuilt on each draw to match the rows painted now.
                this.appointmentInlineViewInfo = [];

                for (int index = 0; index < this.schedulerAppointments.Count; index++)
                {
                    var schedulerAppointment = this.schedulerAppointments[index];
                    var appointmentBgColor = SchedulerViewHelper.BrushToColorConverter(schedulerAppointment.Background);                    
                    // The text color is chosen against each appointment's background, starting
                    // from the style's text color for every row.
                    monthInlineTextStyle.TextColor = AppointmentHelper.GetAppointmentForeground(schedulerAppointment.Background, monthInlineViewStyle.TextStyle.TextColor);
                    // Each row spans the width of the dirty rectangle and has rounded corners of
                    // radius 4.
                    var rectF = new RectF(currentX, currentY, dirtyRect.Width, inlineAppointmentHeight);
                    canvas.FillColor = appointmentBgColor;
                    this.appointmentInlineViewInfo.Add(schedulerAppointment, rectF);
                    canvas.FillRoundedRectangle(rectF, 4);
                    // Icons are drawn over the full row rectangle; the returned width is kept free
                    // of text.
                    var iconWidth = (float)DrawAppointmentIcon(canvas, monthInlineTextStyle, schedulerAppointment, rectF);
                    var spanIconWidth = 0F;

                    // An appointment that began before this date gets a leading span icon, whose
                    // width is added here because DrawAppointmentIcon counts only the trailing
                    // one.
                    if (this.inlineViewDate != null && schedulerAppointment.ActualStartTime.Date < this.inlineViewDate.Value.Date)
                    {
                        spanIconWidth = (float)SchedulerViewHelper.GetSpanIconWidth(monthInlineTextStyle.FontSize);
                    }

                    // Worked example: for a row 300 wide the text area is x 4, width 292; with an
                    // icon width of 12 and a span width of 10, a left-to-right layout moves x to
                    // 14 and shrinks the width to 270, while a right-to-left layout moves x by the
                    // icon width.
                    rectF = new RectF(currentX + singleAppPadding, currentY, rectF.Width - (singleAppPadding * 2), inlineAppointmentHeight);
                    rectF.X += this.schedulerViewInfo.IsRTLLayout ? iconWidth : spanIconWidth;
                    rectF.Width = rectF.Width - (iconWidth + spanIconWidth);
                    string subject = schedulerAppointment.Subject;

                    // All-day rows show only the trimmed subject, centered vertically.
                    if (schedulerAppointment.IsAllDay)
                    {
                        var text = SchedulerViewHelper.TrimText(subject, rectF.Width, (float)monthInlineTextStyle.FontSize, monthInlineTextStyle);
                        var appointmentSubjectRect = new Rect(rectF.X, rectF.Y, rectF.Width, rectF.Height);
                        SchedulerViewHelper.DrawText(canvas, text, monthInlineTextStyle, appointmentSubjectRect, horizontalAlignment, Microsoft.Maui.Graphics.VerticalAlignment.Center);
                    }
                    else
                    {
                        // Timed rows split the height into two halves separated by 6: the subject
                        // ends at the bottom of the upper half and the time range starts in the
                        // lower half. With an item height of 50 each half is 22, so the time text
                        // starts 28 below the row top.
                        var cultureInfo = SchedulerViewHelper.GetCurrentUICultureInfo(this.schedulerViewInfo.CalendarType);
                        // Start and end are formatted with the style's time format and the culture
                        // for the scheduler's calendar type.
                        string appoTime = schedulerAppointment.ActualStartTime.ToString(schedulerViewInfo.MonthView.MonthInlineViewStyle.TimeTextFormat, cultureInfo) + " - " +
                                        schedulerAppointment.ActualEndTime.ToString(schedulerViewInfo.MonthView.MonthInlineViewStyle.TimeTextFormat, cultureInfo);
                        float subjectBottomPadding = (float)subject.Measure(monthInlineTextStyle).Height;
                        float currentSubjectPadding = 6;
                        float height = (rectF.Height - currentSubjectPadding) / 2;
                        rectF = new RectF(rectF.X, currentY + (height - subjectBottomPadding), rectF.Width, height);
                        var text = SchedulerViewHelper.TrimText(subject, rectF.Width, (float)monthInlineTextStyle.FontSize, monthInlineTextStyle);
                        SchedulerViewHelper.DrawText(canvas, text, monthInlineTextStyle, rectF, horizontalAlignment, Microsoft.Maui.Graphics.VerticalAlignment.Top);
                        rectF = new RectF(rectF.X, currentY + height + currentSubjectPadding, rectF.Width, height);
                        var timeText = SchedulerViewHelper.TrimText(appoTime, rectF.Width, (float)monthInlineTextStyle.FontSize, monthInlineTextStyle);
                        SchedulerViewHelper.DrawText(canvas, timeText, monthInlineTextStyle, rectF, horizontalAlignment, Microsoft.Maui.Graphics.VerticalAlignment.Top);
                    }

                    currentY += inlineAppointmentHeight + AppointmentSpacing;
                }
            }

            // The empty-list message is drawn at a fixed y of 24 with the NoEventsTextStyle and
            // follows the layout direction.
            if (schedulerAppointments.Count == 0)
            {
                currentY = 24;
                var topLayoutRect = new RectF(currentX + singleAppPadding, currentY, dirtyRect.Width - (singleAppPadding * 2), inlineAppointmentHeight);
                SchedulerViewHelper.DrawText(canvas, SfSchedulerResources.GetLocalizedString("NoEvents"),
                            monthInlineViewStyle.NoEventsTextStyle, topLayoutRect, schedulerViewInfo != null && schedulerViewInfo.IsRTLLayout ? HorizontalAlignment.Right : HorizontalAlignment.Left, Microsoft.Maui.Graphics.VerticalAlignment.Top);
            }
        }

        /// <summary>
        /// Draws the span and recurrence icons for one row and returns the width the text must
        /// leave free for them.
        /// </summary>
        private double DrawAppointmentIcon(ICanvas canvas, SchedulerTextStyle monthInlineTextStyle, SchedulerAppointment appointment, RectF rect)
        {
            var isIconVisible = false;
            double currentWidth = 0;
            if (this.inlineViewDate != null)
            {
                // An appointment that ends after this date gets a span icon on the trailing side,
                // which flips in right-to-left layouts; only its width is counted here.
                if (appointment.ActualEndTime.Date > this.inlineViewDate.Value.Date)
                {
                    isIconVisible = true;
                    currentWidth = SchedulerViewHelper.GetSpanIconWidth(monthInlineTextStyle.FontSize);
                    if (schedulerViewInfo != null && schedulerViewInfo.IsRTLLayout)
                    {
                        AppointmentsViewHelper.DrawSpanAppointmentIcon(canvas, rect, monthInlineTextStyle, false, true, false, false);
                    }
                    else
                    {
                        AppointmentsViewHelper.DrawSpanAppointmentIcon(canvas, rect, monthInlineTextStyle, true, false, false, false);
                    }
                }
            }

            if (this.inlineViewDate != null)
            {
                // The leading span icon is drawn here, but its width is reserved by the caller.
                if (appointment.ActualStartTime.Date < this.inlineViewDate.Value.Date)
                {
                    if (schedulerViewInfo != null && schedulerViewInfo.IsRTLLayout)
                    {
                        AppointmentsViewHelper.DrawSpanAppointmentIcon(canvas, rect, monthInlineTextStyle, true, false, false, false);
                    }
                    else
                    {
                        AppointmentsViewHelper.DrawSpanAppointmentIcon(canvas, rect, monthInlineTextStyle, false, true, false, false);
                    }
                }
            }

            // A rule or a recurrence id marks a recurring series or one of its occurrences;
            // isIconVisible tells the helper whether a span icon is already present.
            if (!string.IsNullOrEmpty(appointment.RecurrenceRule) || appointment.RecurrenceId != null)
            {
                currentWidth += SchedulerViewHelper.DrawCenterRecurrenceIcon(canvas, rect, appointment, monthInlineTextStyle, schedulerViewInfo != null && schedulerViewInfo.IsRTLLayout, isIconVisible);
            }

            return currentWidth;
        }
        private void OnSemanticsNodeClick(SemanticsNode node)
        {
            // A screen reader activation raises the event with the appointment of the node's row
            // and the selected date.
            var appointment = schedulerAppointments != null && node.Id >= 0 && node.Id < schedulerAppointments.Count ? schedulerAppointments[node.Id] : null;
            // An Id outside the list gives a null appointment instead of an index error.
            TriggerMonthInlineAppointmentTappedEvent(appointment);
        }

        /// <summary>
        /// Any previous template views are always removed first; when no template is set or the
        /// list is empty, none are created and the map stays null.
        /// </summary>
        private void UpdateAppointmentTemplateViews()
        {
            RemoveAppointmentTemplateViews();
            var itemTemplate = schedulerViewInfo?.MonthView.MonthInlineViewItemTemplate;
            if (itemTemplate == null || this.schedulerViewInfo == null ||
                this.schedulerAppointments == null || this.schedulerAppointments.Count == 0)
            {
                return;
            }

            appointmentTemplateViews = [];
            // A DataTemplateSelector chooses a template for each appointment; any other template
            // is used for all of them.
            var selector = itemTemplate as DataTemplateSelector;

            foreach (var appointment in this.schedulerAppointments)
            {
                View view;
                if (selector != null)
                {
                    view = SchedulerViewHelper.CreateTemplateView(selector.SelectTemplate(appointment, this), appointment, schedulerViewInfo.IsRTLLayout);
                }
                else
                {
                    view = SchedulerViewHelper.CreateTemplateView(itemTemplate, appointment, schedulerViewInfo.IsRTLLayout);
                }
                // Dictionary.Add throws on a repeated key, so each appointment object must occur
                // only once in the list.
                appointmentTemplateViews.Add(appointment, view);
                // Adding the view as a child is what lets MeasureContent and ArrangeContent find
                // it in Children.
                Add(view);
            }
        }

        private void RemoveAppointmentTemplateViews()
        {
            if (appointmentTemplateViews == null)
            {
                return;
            }
            foreach (var v in appointmentTemplateViews)
            {
                var view = v.Value;
                Remove(view);
                // Each view is removed from the children and its platform handlers are
                // disconnected.
                view.DisconnectHandlers();
            }
            appointmentTemplateViews.Clear();
            appointmentTemplateViews = null;
        }

        /// <summary>
        /// The appointment is null when no row is involved; SelectedDate is null after Close.
        /// </summary>
        private void TriggerMonthInlineAppointmentTappedEvent(SchedulerAppointment? appointment = null)
        {
            var eventArgs = new MonthInlineAppointmentTappedEventArgs()
            {
                Appointment = appointment,
                SelectedDate = this.inlineViewDate,
            };
            this.schedulerViewInfo?.TriggerMonthInlineAppointmentTappedEvent(eventArgs);
        }
        #endregion
        #endregion

        #region Fields

        #region Private Fields
        /// <summary>
        /// Inset of the row text from each side of its row.
        /// </summary>
        private const float AppointmentPadding = 4;
        /// <summary>
        /// Vertical gap between rows, shared by the measure, arrange, draw and semantics code.
        /// </summary>
        private const float AppointmentSpacing = 8;
        private ISchedulerViewInfo schedulerViewInfo;
        private List<SchedulerAppointment>? schedulerAppointments;
        /// <summary>
        /// The date the list belongs to; span icons compare appointment start and end dates with
        /// it.
        /// </summary>
        private DateTime? inlineViewDate;
        /// <summary>
        /// Maps each appointment to its template view; null when no template views exist.
        /// </summary>
        private Dictionary<SchedulerAppointment, View>? appointmentTemplateViews;
        /// <summary>
        /// Row rectangles from the last arrange or draw, used to hit-test taps.
        /// </summary>
        private Dictionary<SchedulerAppointment, Rect>? appointmentInlineViewInfo;
        #endregion
        
        

        #endregion
    }
}
