using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Syncfusion.Maui.Calendar;
using Microsoft.Maui.Dispatching;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Defines the scheduler header view.
    /// </summary>
    internal class HeaderLayout : SfView, ITapGestureListener, IGestureListener, IDoubleTapGestureListener, ILongPressGestureListener,
      ITouchListener, IRightTapGestureListener
    {
        #region Fields

        /// <summary>
        /// Holds the `HeaderText` label value.
        /// </summary>
        private SchedulerLabel? headerTextLabel;

        /// <summary>
        /// Holds the `HeaderText` layout value.
        /// </summary>
        private SchedulerHeaderStackLayout? headerTextLayout;

        /// <summary>
        /// Holds the scheduler `HeaderArrow` value.
        /// </summary>
        private SchedulerHeaderArrow? navigationArrows;

        /// <summary>
        /// Holds the scheduler header details value.
        /// </summary>
        private IHeader headerInfo;

        /// <summary>
        /// Holds the `weekNumberBorder` view value.
        /// </summary>
        private Border? weekNumberBorder;

        /// <summary>
        /// Holds the `weekView` view value.
        /// </summary>
        private SfIconView? weekNumberView;

        /// <summary>
        /// Holds the `maximumHeaderTextWidth` value.
        /// </summary>
        private double maximumHeaderTextWidth;

        /// <summary>
        /// Holds the scheduler `SchedulerHeaderAllowedViews` value.
        /// </summary>
        private HeaderAllowedViews? headerAllowedResponsiveView;

        /// <summary>
        /// Holds the scheduler `AllowedViews` value.
        /// </summary>
        private List<SchedulerViews> allowedViews = new List<SchedulerViews>();

        /// <summary>
        /// Holds the scheduler `HeaderPopUpView` value.
        /// </summary>
        private HeaderPopUpView? headerPopUpView;

        /// <summary>
        /// Holds the long press  timer to ensure that suitable delay.
        /// </summary>
        private IDispatcherTimer? longPressTimer;

        /// <summary>
        /// Defines whether the long press hold is triggered or not.
        /// </summary>
        private bool isHoldingTriggered;
        /// <summary>
        /// Touch point saved on a mouse press; the long-press timer tick tests it against the week
        /// number badge, because the tick carries no position.
        /// </summary>
        private Point longPressedPoint;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderLayout"/> class.
        /// </summary>
        /// <param name="headerInfo">The header view details instance.</param>
        internal HeaderLayout(IHeader headerInfo)
        {
            // The header itself is always LTR. RTL is applied by hand in ArrangeContent and in the
            // text layout's FlowDirection.
            this.FlowDirection = FlowDirection.LeftToRight;
            this.headerInfo = headerInfo;
            DrawingOrder = DrawingOrder.BelowContent;
            // A header template replaces all built-in children. The update methods below return
            // early or do nothing in that mode.
            if (this.headerInfo.HeaderView.HeaderTemplate != null)
            {
                this.CreateHeaderTemplateView();
            }
            else
            {
                Margin = new Thickness(0);
                Padding = new Thickness(0);
                allowedViews = SchedulerViewHelper.GetAllowedViewCollection(this.headerInfo.AllowedViews);
                Background = this.headerInfo.HeaderView.Background;
                headerTextLayout = new()
                {
                    Orientation = StackOrientation.Horizontal,
                    FlowDirection = this.headerInfo.IsRTLLayout ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                    HorizontalOptions = LayoutOptions.Fill,
                };

                if (ShowNavigationArrows)
                {
                    navigationArrows = new SchedulerHeaderArrow(this.headerInfo);
                    Add(navigationArrows);
                }
                headerTextLabel = new SchedulerLabel
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0),
                    TextColor = headerInfo.HeaderView.TextStyle.TextColor,
                    FontSize = headerInfo.HeaderView.TextStyle.FontSize,
                    FontAttributes = headerInfo.HeaderView.TextStyle.FontAttributes,
                    FontFamily = headerInfo.HeaderView.TextStyle.FontFamily,
                    FontAutoScalingEnabled = headerInfo.HeaderView.TextStyle.FontAutoScalingEnabled,
                    VerticalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(5, 5, 5, 5),
                    Text = this.GetHeaderText(),
                    MaxLines = 1,
                };

                if (CanShowDatePickerButton())
                {
                    headerPopUpView = new HeaderPopUpView(this.headerInfo);
                    headerTextLayout.Add(headerPopUpView);
                }
                else
                {
                    headerTextLayout.Add(headerTextLabel);
                }

                if(this.CanShowWeekNumber())
                {
                    AddWeekNumberViews();
                }
                // The text layout is added after the arrows. ArrangeContent matches children by
                // reference, so the order of adding matters only for drawing.
                Add(headerTextLayout);
                AddResponsiveUI();
                // Needs VisibleDates to be set, because it reads index 0.
                UpdateMaximumHeaderTextWidth();
            }
            
            this.AddTouchListener(this);
            this.AddGestureListener(this);
            // The timer serves mouse input only (see OnTouch). Its 300 ms interval is the hold
            // time before a mouse press counts as a long press. The Tick handler is attached when
            // the timer starts and detached when it stops.
            longPressTimer = Dispatcher.CreateTimer();
            longPressTimer.Interval = TimeSpan.FromMilliseconds(300);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether required to override the tap gesture
        /// recognizer's behavior.
        /// </summary>
        bool IGestureListener.IsRequiredSingleTapGestureRecognizerToFail => false;

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets a value indicating whether the navigation arrows are shown.
        /// </summary>
        private bool ShowNavigationArrows => this.headerInfo.ShowNavigationArrows && this.headerInfo.View != SchedulerView.Agenda;

        #endregion

        #region Gesture Methods

        /// <summary>
        /// Handles the tap on the header.
        /// </summary>
        /// <param name="e">The tap event arguments.</param>
        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            // Skips the tap that ends a mouse hold once the long-press timer has fired, so one
            // gesture does not raise both results.
            if (this.isHoldingTriggered)
            {
                return;
            }

            var weekWidth = this.weekNumberBorder == null ? 0 : this.weekNumberBorder.Bounds.Width;
            var weekHeight = this.weekNumberBorder == null ? 0 : this.weekNumberBorder.Bounds.Height;
            var totalWidth = this.CalculateTotalWidth();
            this.HandleTapEvent(e, totalWidth, weekWidth, weekHeight);
        }

        /// <summary>
        /// Handles the double tap on the header.
        /// </summary>
        /// <param name="e">The tap event arguments.</param>
        void IDoubleTapGestureListener.OnDoubleTap(TapEventArgs e)
        {
            // A double tap cancels any pending mouse long press, so the hold cannot also fire
            // after the second click.
            this.StopLongPressTimer();
            // Uses Width and Height here, while OnTap uses Bounds. Both give 0 when the week
            // number badge is absent, and then the hit test cannot match.
            var weekWidth = this.weekNumberBorder?.Width ?? 0;
            var weekHeight = this.weekNumberBorder?.Height ?? 0;
            var totalWidth = this.CalculateTotalWidth();
            this.HandleTapEvent(e, totalWidth, weekWidth, weekHeight);
        }

        /// <summary>
        /// Handles the long press on the header.
        /// </summary>
        /// <param name="e">The long press event arguments.</param>
        void ILongPressGestureListener.OnLongPress(LongPressEventArgs e)
        {
            var weekWidth = this.weekNumberBorder?.Width ?? 0;
            var weekHeight = this.weekNumberBorder?.Height ?? 0;
            var totalWidth = this.CalculateTotalWidth();
            // The long-press gesture does not check CanShowWeekNumber or the header height, unlike
            // HandleTapEvent. It relies on a zero-size badge when none is shown.
            if (this.IsTapWithinWeekNumber(e.TouchPoint.X, e.TouchPoint.Y, totalWidth, weekWidth, weekHeight))
            {
                var weekStartDate = SchedulerDateTimeHelper.GetWeekStartDate(this.headerInfo.VisibleDates);
                int weekNumber = SchedulerViewHelper.GetWeekNumber(this.headerInfo.CalendarType, weekStartDate, this.headerInfo.FirstDayOfWeek);
                this.OnInteractionEvent(false, true, 0, weekNumber);
                return;
            }

            this.OnInteractionEvent(false, false, 0);
        }

        /// <summary>
        /// Handles the right tap on the header.
        /// </summary>
        /// <param name="e">The right tap event arguments.</param>
        void IRightTapGestureListener.OnRightTap(RightTapEventArgs e)
        {
            if (this.isHoldingTriggered)
            {
                return;
            }

            var weekWidth = this.weekNumberBorder == null ? 0 : this.weekNumberBorder.Bounds.Width;
            var weekHeight = this.weekNumberBorder == null ? 0 : this.weekNumberBorder.Bounds.Height;
            var totalWidth = this.CalculateTotalWidth();
            this.HandleRightTapEvent(e, totalWidth, weekWidth, weekHeight, true);
        }

        /// <summary>
        /// Handles the mouse touch actions to start or stop the long press timer.
        /// </summary>
        /// <param name="e">The pointer event arguments.</param>
        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            // Only mouse input drives the timer. Touch long presses come through the OnLongPress
            // gesture instead.
            if (e.PointerDeviceType != PointerDeviceType.Mouse)
            {
                return;
            }

            if (e.Action == PointerActions.Pressed)
            {
                this.longPressedPoint = e.TouchPoint;
                this.StartLongPressTimer();
                // Clears the suppress flag for the new press. It is reset after the timer starts,
                // so a tick from an earlier press cannot leave it set.
                this.isHoldingTriggered = false;
                return;
            }

            // A release, a cancel or a leave stops the timer, so a hold that ends early does not
            // fire.
            if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled || e.Action == PointerActions.Exited)
            {
                this.StopLongPressTimer();
            }
        }

        #endregion

        #region Property Changed

        /// <summary>
        /// Update the `VisibleDates` for `HeaderLayout` when the `HeaderLayout` `VisibleDates` changed.
        /// </summary>
        internal void UpdateVisibleDates()
        {
            if (this.headerInfo.HeaderView.HeaderTemplate != null)
            {
                UpdateHeaderTemplateView();
            }
            else
            {
                if (this.headerTextLabel != null)
                {
                    this.headerTextLabel.Text = this.GetHeaderText();
                }

                if (this.headerPopUpView != null)
                {
                    this.headerPopUpView.UpdateHeaderText(this.GetHeaderText());
                    this.headerInfo.UpdateHeaderDisplayDate(this.GetHeaderDisplayDateTime());
                }

                this.navigationArrows?.UpdateNavigationButtonState();
                // When no badge exists, UpdateWeekNumberView may create one, because the new dates
                // or view can now allow it.
                if (weekNumberView != null)
                {
                    this.weekNumberView.InvalidateDrawable();
                }
                else
                {
                    UpdateWeekNumberView();
                }
            }

            // Skips the manual relayout before the first size allocation, when Width and Height
            // are still -1 or 0.
            if (Width <= 0 || Height <= 0)
                return;

            this.InvalidateMeasureContent();
        }

        /// <summary>
        /// Update the `HeaderText` for `HeaderLayout` when the `HeaderText` changed.
        /// </summary>
        internal void UpdateHeaderText()
        {
            if (this.headerTextLabel != null)
            {
                this.headerTextLabel.Text = GetHeaderText();
            }

            if (this.headerPopUpView != null)
            {
                this.headerPopUpView.UpdateHeaderText(GetHeaderText());
                this.headerInfo.UpdateHeaderDisplayDate(this.GetHeaderDisplayDateTime());
            }
            if (Width <= 0 || Height <= 0)
                return;

            this.InvalidateMeasureContent();
        }

        /// <summary>
        /// Updates the header layout flow direction when changed.
        /// </summary>
        internal void UpdateHeaderLayoutFlowDirection()
        {
            if (headerTextLayout == null)
            {
                return;
            }

            headerTextLayout.FlowDirection = headerInfo.IsRTLLayout ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            this.UpdateHeaderText();
        }

        /// <summary>
        /// Updates the header arrow when `ShowNavigationArrows` changed.
        /// </summary>
        internal void UpdateNavigationArrow()
        {
            if (headerInfo.HeaderView.HeaderTemplate != null)
            {
                return;
            }

            if (ShowNavigationArrows)
            {
                if (this.navigationArrows == null)
                {
                    this.navigationArrows = new SchedulerHeaderArrow(this.headerInfo);
                    Add(this.navigationArrows);
                }

                this.navigationArrows?.UpdateHeaderArrow();
            }
            else if (this.navigationArrows != null)
            {
                Remove(this.navigationArrows);
                // Handlers are disconnected only when a platform view exists. The arrows are then
                // dropped so that a later change creates them again.
                if (this.navigationArrows.Handler != null && this.navigationArrows.Handler.PlatformView != null)
                {
                    this.navigationArrows.DisconnectHandlers();
                }

                this.navigationArrows = null;
            }

            InvalidateMeasureContent();
        }

        /// <summary>
        /// Updates the today button when the `ShowTodayButton` property changed.
        /// </summary>
        internal void UpdateTodayButton()
        {
            if (headerInfo.HeaderView.HeaderTemplate != null)
            {
                return;
            }

            if (headerInfo.ShowTodayButton)
            {
                this.headerAllowedResponsiveView?.UpdateTodayButton();
            }
            else
            {
                this.headerAllowedResponsiveView?.RemoveTodayIconButton();
            }

            InvalidateMeasureContent();
        }

        /// <summary>
        /// Updates the header pop up view visibility when the `ShowDatePickerButton` property changed.
        /// </summary>
        internal void UpdateHeaderPopUpView()
        {
            if (headerInfo.HeaderView.HeaderTemplate != null)
            {
                return;
            }

            if (CanShowDatePickerButton())
            {
                // Swaps the plain label for the drop-down in the same first slot, so the badge
                // stays after it. The widest-text width is recalculated to include the arrow
                // padding.
                if(headerPopUpView == null && headerTextLayout != null)
                {
                    headerPopUpView = new HeaderPopUpView(headerInfo);
                    headerTextLayout.Remove(headerTextLabel);
                    headerTextLayout.Insert(0, headerPopUpView);
                    this.UpdateMaximumHeaderTextWidth();
                }
            }
            else
            {
                if (headerPopUpView != null && headerTextLayout !=  null)
                {
                    headerTextLayout.Remove(headerPopUpView);
                    headerPopUpView.ClearHeaderPopUpView();
                    if (headerPopUpView.Handler != null && headerPopUpView.Handler.PlatformView != null)
                    {
                        headerPopUpView.Handler.DisconnectHandler();
                    }
                    headerPopUpView = null;
                    // The label goes back into slot 0 once the drop-down is removed, which keeps
                    // the badge last.
                    headerTextLayout.Insert(0, headerTextLabel);
                    this.UpdateMaximumHeaderTextWidth();
                }
            }

            InvalidateMeasureContent();
        }

        /// <summary>
        /// Updates the week number view when the `ShowWeekNumber` property changed.
        /// </summary>
        internal void UpdateWeekNumberView()
        {
            if (this.weekNumberBorder == null && CanShowWeekNumber())
            {
                AddWeekNumberViews();
            }
            else if (this.weekNumberBorder != null && !this.CanShowWeekNumber())
            {
                if (headerTextLayout != null)
                {
                    headerTextLayout.Remove(this.weekNumberBorder);
                }

                if (this.weekNumberBorder.Handler != null && this.weekNumberBorder.Handler.PlatformView != null)
                {
                    this.weekNumberBorder.Handler.DisconnectHandler();
                }

                // Detaches the icon view before the references are dropped, so the border holds no
                // child afterwards.
                this.weekNumberBorder.Content = null;
                this.weekNumberView = null;
                this.weekNumberBorder = null;
            }
            else
            {
                this.UpdateWeekNumberStyle();
            }

            InvalidateMeasureContent();
        }

        /// <summary>
        /// Updates the `HeaderLayout` width when the requested width increase or decrease.
        /// </summary>
        /// <returns>The new width for HeaderLayout.</returns>
        internal double GetHeaderLayoutWidth()
        {
            // Returns 0 unless the allowed-views control, the plain label and the drop-down all
            // exist. The label is always created in non-template mode, so the drop-down being null
            // is the deciding case.
            if (this.headerAllowedResponsiveView == null || this.headerTextLabel == null || this.headerPopUpView == null)
            {
                return 0;
            }

            var weekViewWidth = this.weekNumberView == null ? 0 : this.weekNumberView.DesiredSize.Width;
            // 70 is the width of the two arrow buttons (2 × 35), the same as ArrangeContent uses
            // without the liquid-glass extra.
            var leftMargin = ShowNavigationArrows ? 70 + SchedulerViewHelper.GetHeaderArrowBeforePadding() : 0;
            var centerWidth = CanShowDatePickerButton() ? this.headerPopUpView.HeaderLabelViewWidth() : this.headerTextLabel.DesiredSize.Width;
            return leftMargin + centerWidth + weekViewWidth;
        }

        /// <summary>
        /// Updates the maximum header text label width.
        /// </summary>
        internal void UpdateMaximumHeaderTextWidth()
        {
            // Month view uses the middle visible date, so the year is the shown month's year even
            // when the grid starts in December.
            var startDate = this.headerInfo.VisibleDates[0];

            if (this.headerInfo.View == SchedulerView.Month)
            {
                startDate = this.headerInfo.VisibleDates[this.headerInfo.VisibleDates.Count / 2];
            }

            // Measures the header text for day 15 of every month in the year and keeps the widest,
            // so the reserved width does not change as the user navigates. Day 15 stays clear of
            // month edges.
            DateTime calendardate = new DateTime(startDate.Year, 1, 15);
            ObservableCollection<double> columnCollection = new ObservableCollection<double>();
            for (int colRange = 1; colRange <= 12; colRange++)
            {
                var firstDate = this.GetTextFormat(calendardate, calendardate);
                calendardate = calendardate.AddMonths(1);
                var size = StringExtensions.Measure(firstDate, (float)this.headerInfo.HeaderView.TextStyle.FontSize, this.headerInfo.HeaderView.TextStyle.FontAttributes, this.headerInfo.HeaderView.TextStyle.FontFamily);
                columnCollection.Add(size.Width);
            }

            if (CanShowDatePickerButton())
            {
                // The drop-down arrow adds fixed padding beside the text.
                maximumHeaderTextWidth = columnCollection.Max() + SchedulerViewHelper.GetHeaderTextAndDropArrowPadding();
            }
            else
            {
                maximumHeaderTextWidth = columnCollection.Max();
            }
        }

        /// <summary>
        /// Updates the `AllowedViews` layout when the `AllowedViews` property changed.
        /// </summary>
        internal void UpdateAllowedViews()
        {
            this.headerAllowedResponsiveView?.UpdateAllowedViews();
        }

        /// <summary>
        /// Updates the `HeaderLayout` based on width when the `EnableResponsiveHeader` property changed.
        /// </summary>
        internal void UpdateResponsiveView()
        {
            this.headerAllowedResponsiveView?.UpdateResponsiveView();
        }

        /// <summary>
        /// Allows you to invalidate the header allowed views.
        /// </summary>
        internal void InvalidateHeaderAllowedViews()
        {
            this.headerAllowedResponsiveView?.InvalidateHeaderAllowedViews();
        }

        /// <summary>
        /// Updates the dropdown button background when the `DropDownViewBackground` and `Background` property changed.
        /// </summary>
        /// <param name="backgroundColor">The background of drop down button.</param>
        internal void UpdateDropDownButtonBackground(Color backgroundColor)
        {
            this.headerAllowedResponsiveView?.UpdateDropDownButtonBackground(backgroundColor);
        }

        /// <summary>
        /// Updates the popup arrow button background when the `DropDownViewBackground` and `Background` property changed.
        /// </summary>
        /// <param name="backgroundColor">The background of pop-up arrow.</param>
        internal void UpdatePopUpArrowBackground(Color backgroundColor)
        {
            this.headerPopUpView?.UpdatePopUpViewBackground(backgroundColor);
        }

        /// <summary>
        /// Update the combo box button visibility when the `AllowedViews` and `ShowTodayButton` are changed.
        /// </summary>
        internal void UpdateComboBox()
        {
            this.headerAllowedResponsiveView?.UpdateComboBox();
        }

        /// <summary>
        /// Updates the header pop-up view visibility when the `ShowDatePickerButton`, `AllowedViews` and `ShowTodayButton` are changed.
        /// </summary>

        internal void UpdatePopUpView()
        {
            this.headerPopUpView?.UpdatePopUpView();
        }

        /// <summary>
        /// Updates the `HeaderLayout` header date UI when the `HeaderFormat` is changed.
        /// </summary>
        internal void UpdateHeaderTextStyle()
        {
            if (this.headerTextLabel != null)
            {
                this.headerTextLabel.TextColor = this.headerInfo.HeaderView.TextStyle.TextColor;
                this.headerTextLabel.FontSize = this.headerInfo.HeaderView.TextStyle.FontSize;
                this.headerTextLabel.FontAttributes = this.headerInfo.HeaderView.TextStyle.FontAttributes;
                this.headerTextLabel.FontFamily = this.headerInfo.HeaderView.TextStyle.FontFamily;
                this.headerTextLabel.FontAutoScalingEnabled = this.headerInfo.HeaderView.TextStyle.FontAutoScalingEnabled;
            }

            if (this.headerPopUpView != null)
            {
                this.headerPopUpView.UpdateStyle();
            }

            if (this.navigationArrows != null)
            {
                this.navigationArrows.UpdateStyle();
                this.navigationArrows?.UpdateNavigationButtonState();
            }

            if (this.headerAllowedResponsiveView != null)
            {
                this.headerAllowedResponsiveView.UpdateStyle();
            }
        }

        /// <summary>
        /// Updates the header layout
        /// </summary>
        internal void UpdateHeaderLayoutInteraction(bool showBusyIndicator)
        {
            // Disables the whole header while the busy indicator is shown, and passes the same
            // state to each child control.
            this.IsEnabled = !showBusyIndicator;
            this.navigationArrows?.UpdateHeaderArrowInteraction(showBusyIndicator);
            this.headerPopUpView?.UpdateHeaderPopUpViewInteraction(showBusyIndicator);
            this.headerAllowedResponsiveView?.UpdateAllowedViewLayoutInteraction(showBusyIndicator);
        }

        internal View? GetNextFocusableButton(View currentButton, bool isPrevious)
        {
            View? nextButton = null;

            // Forward focus goes arrows, then date picker, then view switcher. Backward focus goes
            // the other way. Each part returns null when the current button is not one of its own.
            if (!isPrevious)
            {
                nextButton = this.navigationArrows?.GetNextFocusableButton(currentButton, isPrevious);
                if (nextButton == null)
                {
                    nextButton = this.headerPopUpView?.GetNextFocusableButton(currentButton, isPrevious);
                    if (nextButton == null) { nextButton = this.headerAllowedResponsiveView?.GetNextFocusableButton(currentButton, isPrevious); }
                }
            }
            else
            {
                nextButton = this.headerAllowedResponsiveView?.GetNextFocusableButton(currentButton, isPrevious);
                if (nextButton == null)
                {
                    nextButton = this.headerPopUpView?.GetNextFocusableButton(currentButton, isPrevious);
                    if (nextButton == null) { nextButton = this.navigationArrows?.GetNextFocusableButton(currentButton, isPrevious); }
                }
            }

            return nextButton;
        }

        /// <summary>
        /// Invalidate the header layout width and height values .
        /// </summary>
        internal void InvalidateLayout()
        {
            this.InvalidateMeasure();
            this.InvalidateArrange();
        }

        #endregion

        #region Dispose

#nullable disable
        /// <summary>
        /// Dispose the instances of `HeaderLayout`.
        /// </summary>
        internal void Dispose()
        {
            // Arrows and the drop-down are removed from Children before their handlers are
            // disconnected and they are disposed. The allowed-views control is disposed but stays
            // a child.
            if (this.allowedViews != null)
            {
                this.allowedViews.Clear();
            }

            if (this.navigationArrows != null)
            {
                Remove(this.navigationArrows);
                if (this.navigationArrows.Handler != null && this.navigationArrows.Handler.PlatformView != null)
                {
                    this.navigationArrows.Handler.DisconnectHandler();
                }

                this.navigationArrows.Dispose();
            }

            if (this.headerPopUpView != null)
            {
                Remove(this.headerPopUpView);
                if (this.headerPopUpView.Handler != null && this.headerPopUpView.Handler.PlatformView != null)
                {
                    this.headerPopUpView.Handler.DisconnectHandler();
                }

                this.headerPopUpView.Dispose();
            }

            if (this.headerAllowedResponsiveView != null)
            {
                this.headerAllowedResponsiveView.Dispose();
            }

            GC.SuppressFinalize(this);
        }
#nullable enable

        #endregion

        #region Override Methods

        /// <summary>
        /// Initializes the child view's size and positions.
        /// </summary>
        /// <param name="bounds">The control bounds view.</param>
        protected override Size ArrangeContent(Rect bounds)
        {
            var responsiveViewWidth = bounds.Width;
            double btnHeight = 35;
            double navigationArrowsWidth = 0;
            double beforePadding = 0;
            if(ShowNavigationArrows)
            {
                // Each of the two arrow buttons is 35 wide, giving 70, plus 8 when the
                // liquid-glass effect is on, giving 78. This must match MeasureContent.
                navigationArrowsWidth = SchedulerViewHelper.EnableLiquidGlassEffect(headerInfo) ? 8 : 0;
                navigationArrowsWidth += 2 * (int)btnHeight;
                responsiveViewWidth -= navigationArrowsWidth;
                beforePadding = SchedulerViewHelper.GetHeaderArrowBeforePadding();
                responsiveViewWidth -= beforePadding;
            }
            

            if (this.allowedViews != null && this.allowedViews.Count > 0)
            {
                // Reserves 35 for the view-switcher button when any allowed views are set.
                // MeasureContent subtracts the same btnHeight.
                responsiveViewWidth -= 35;
            }

            var isRtlLayout = this.headerInfo.IsRTLLayout;
            double xPosition;

            // Vertical padding is the header height above what the text needs (font size + 16).
            // Half goes above, so the arrows and switcher are centred.
            var headerPadding = GetVerticalPadding();
            var headerHeight = bounds.Height - headerPadding;
            headerPadding = headerPadding/ 2;
            foreach (IView child in Children)
            {
                if (headerInfo.HeaderView.HeaderTemplate != null)
                {
                    child.Arrange(new Rect(bounds.Left, bounds.Top, bounds.Width, bounds.Height));
                }
                else if (child == this.navigationArrows && ShowNavigationArrows)
                {
                    xPosition = isRtlLayout ? bounds.Width - navigationArrowsWidth - beforePadding : beforePadding;
                    child.Arrange(new Rect(xPosition, headerPadding, navigationArrowsWidth, headerHeight));
                }
                else if (child == headerTextLayout)
                {
                    // In RTL the text layout sits left of the arrows, mirroring the LTR order.
                    xPosition = isRtlLayout ? bounds.Width - navigationArrowsWidth - responsiveViewWidth - beforePadding : navigationArrowsWidth + beforePadding;
                    child.Arrange(new Rect(xPosition, 0, responsiveViewWidth, bounds.Height));
                }
                else if (child == this.headerAllowedResponsiveView)
                {
                    var maximumWeekNumberViewWidth = this.weekNumberView == null ? 0 : this.GetMaximumWeekNumberWidth(responsiveViewWidth);
                    // The view switcher starts after the arrows, the widest possible header text
                    // and the week badge, so it does not move as the text changes. In RTL it
                    // starts at 0.
                    xPosition = isRtlLayout ? 0 : navigationArrowsWidth + this.maximumHeaderTextWidth + maximumWeekNumberViewWidth + beforePadding;
                    // Centres the 28-high switcher within the padded content height.
                    var padding =  headerPadding + (headerHeight - this.GetAllowedViewsButtonHeight()) / 2;
                    child.Arrange(new Rect(xPosition, padding, bounds.Width - (navigationArrowsWidth + this.maximumHeaderTextWidth + maximumWeekNumberViewWidth + beforePadding), this.GetAllowedViewsButtonHeight()));
                }
            }

            return bounds.Size;
        }
       

        /// <summary>
        /// To draw the header view in screen.
        /// </summary>
        /// <param name="canvas">The canvas to draw.</param>
        /// <param name="dirtyRect">The dirty rect.</param>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            base.OnDraw(canvas, dirtyRect);

            canvas.SaveState();
            canvas.StrokeSize = 1;
            canvas.StrokeColor = SchedulerViewHelper.BrushToColorConverter(this.headerInfo.CellBorderBrush);
            // Draws a 1-pixel bottom border in the cell border colour. The canvas state is saved
            // and restored afterwards.
            canvas.DrawLine(dirtyRect.X, dirtyRect.Height - 1, dirtyRect.Width, dirtyRect.Height - 1);
            canvas.RestoreState();
        }

        /// <summary>
        /// Determined the desired size of the `HeaderLayout`.
        /// </summary>
        /// <param name="widthConstraint">The available width value.</param>
        /// <param name="heightConstraint">The available height value.</param>
        /// <returns>Returns the calculated desired size view.</returns>
        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Non-finite constraints (unbounded layouts) become 0, and a size of 0 skips the
            // header text measurement below.
            var width = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            var height = double.IsFinite(heightConstraint) ? heightConstraint : 0;

            var responsiveViewWidth = width;
            var responsiveViewHeight = height;
            var headerPadding = GetVerticalPadding();
            var headerHeight = responsiveViewHeight - headerPadding;
            double btnHeight = 35;
            double navigationArrowsWidth = 0;
            if (headerInfo.HeaderView.HeaderTemplate != null)
            {
                if (this.Children.Count > 0)
                {
                    ((VisualElement)this.Children[0]).Measure(width, height);
                }
            }
            else
            {
                double padding = 0;
                if (ShowNavigationArrows)
                {
                    if(this.navigationArrows != null)
                    {
                        navigationArrowsWidth = SchedulerViewHelper.EnableLiquidGlassEffect(headerInfo) ? 8 : 0;
                        navigationArrowsWidth += 2 * (int)btnHeight;
                        responsiveViewWidth -= navigationArrowsWidth;
                        this.navigationArrows.Measure(navigationArrowsWidth, headerHeight);
                    }
                    padding = SchedulerViewHelper.GetHeaderArrowBeforePadding();
                    responsiveViewWidth -= padding;
                }

                // Measurement also takes the drop-arrow padding from the available width, but
                // arrangement does not, so the text layout is measured narrower than it is
                // arranged.
                if (CanShowDatePickerButton())
                {
                    responsiveViewWidth -= SchedulerViewHelper.GetHeaderTextAndDropArrowPadding();
                }

                if (this.allowedViews != null && this.allowedViews.Count > 0)
                {
                    responsiveViewWidth -= btnHeight;
                }

                this.MeasureHeaderTextLayout(responsiveViewWidth, responsiveViewHeight);

                if (this.headerAllowedResponsiveView != null)
                {
                    // The switcher width here must agree with the width arranged for it in
                    // ArrangeContent.
                    var maximumWeekNumberViewWidth = this.weekNumberView == null ? 0 : this.GetMaximumWeekNumberWidth(responsiveViewWidth);
                    ((VisualElement)this.headerAllowedResponsiveView).Measure(width - (navigationArrowsWidth + this.maximumHeaderTextWidth + maximumWeekNumberViewWidth + padding), this.GetAllowedViewsButtonHeight());
                }
            }
            return new Size(width, height);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
        }

        #endregion

        #region Internal Methods
                
        /// <summary>
        /// Determines whether the week number view can be visible.
        /// </summary>
        /// <returns>True to allow the layout to show week number view; Otherwise, False.</returns>
        private bool CanShowWeekNumber()
        {
            // The week number shows when enabled and the view is a single day, a timeline other
            // than TimelineMonth, or a non-month desktop view with horizontal resources.
            return
            this.headerInfo.ShowWeekNumber &&
            (SchedulerViewHelper.IsSingleNumberOfDay(headerInfo.View, this.headerInfo.DaysViewNumberOfVisibleDays)
            || (SchedulerViewHelper.IsTimelineView(this.headerInfo.View) && this.headerInfo.View != SchedulerView.TimelineMonth)
            || (this.headerInfo.View != SchedulerView.Month
            && SchedulerViewHelper.IsHorizontalResourceViewDesktop((ISchedulerViewInfo)this.headerInfo)));
        }

        /// <summary>
        /// Determines whether the DatePicker button can be visible.
        /// </summary>
        /// <returns>Returns True to allow the layout to show pop up view with DatePicker button; Otherwise, False.</returns>
        private bool CanShowDatePickerButton()
        {
            // The date-picker button is shown only when the scheduler's calendar type has a
            // matching name in CalendarIdentifier.
            return this.headerInfo.ShowDatePickerButton && Enum.TryParse(this.headerInfo.CalendarType.ToString(), out CalendarIdentifier _);
        }

        /// <summary>
        /// Returns the header text while creating the Visible dates when the `VisibleDates` property changed.
        /// </summary>
        /// <returns>Returns the header text.</returns>
        private string GetHeaderText()
        {
            // VisibleDates must not be empty here, because index 0 is read without a check.
            var startDate = this.headerInfo.VisibleDates[0];

            // In a 6-week month the first visible date can belong to the previous month, so the
            // middle date is used to name the shown month.
            if (this.headerInfo.View == SchedulerView.Month && this.headerInfo.NumberOfVisibleWeeks == 6)
            {
                startDate = this.headerInfo.VisibleDates[this.headerInfo.VisibleDates.Count / 2];
            }

            return this.GetTextFormat(startDate, this.headerInfo.VisibleDates[this.headerInfo.VisibleDates.Count - 1]);
        }

        /// <summary>
        /// Returns the header display date while creating the Visible dates when the `VisibleDates` property changed.
        /// </summary>
        /// <returns>Returns the header display date.</returns>
        private DateTime GetHeaderDisplayDateTime()
        {
            var startDate = this.headerInfo.VisibleDates[0];

            if (this.headerInfo.View == SchedulerView.Month && this.headerInfo.NumberOfVisibleWeeks == 6)
            {
                startDate = this.headerInfo.VisibleDates[this.headerInfo.VisibleDates.Count / 2];
            }

            return startDate;
        }

        /// <summary>
        /// Used to retrieve the header text from start and end date value.
        /// </summary>
        /// <param name="startdate">The visible start date.</param>
        /// <param name="endDate">The visible end date.</param>
        /// <returns>The calculated header text.</returns>
        private string GetTextFormat(DateTime startdate, DateTime endDate)
        {
            var type = this.headerInfo.View;
            var headerTextFormat = this.headerInfo.HeaderView.TextFormat;
            var isTextFormatNullOrEmpty = string.IsNullOrEmpty(headerTextFormat);
            var cultureInfo = SchedulerViewHelper.GetCurrentUICultureInfo(this.headerInfo.CalendarType);
            int numberOfVisibleWeeks = this.headerInfo.NumberOfVisibleWeeks;
            if (type == SchedulerView.Month)
            {
                // For the month view, a custom TextFormat replaces all three default patterns, so
                // a range header uses the same format on both sides.
                var monthHeaderTextFormat = isTextFormatNullOrEmpty ? "MMMM yyyy" : headerTextFormat;

                if (numberOfVisibleWeeks == 6)
                {
                    return startdate.ToString(monthHeaderTextFormat, cultureInfo);
                }
                else if (numberOfVisibleWeeks != 6 && startdate.Month == endDate.Month)
                {
                    return startdate.ToString(monthHeaderTextFormat, cultureInfo);
                }

                monthHeaderTextFormat = isTextFormatNullOrEmpty ? "MMM" : headerTextFormat;

                var monthformat = isTextFormatNullOrEmpty ? "MMM yyyy" : headerTextFormat;
                return startdate.ToString(monthHeaderTextFormat, cultureInfo) + " - " + endDate.ToString(monthformat, cultureInfo);
            }

            if (!SchedulerViewHelper.IsTimelineView(type))
            {
                var headerFormat = isTextFormatNullOrEmpty ? "MMMM yyyy" : headerTextFormat;
                return startdate.ToString(headerFormat, cultureInfo);
            }

            string format = string.Empty;
            // Timeline views that show a single day, and TimelineMonth, show one month and year
            // and not a range.
            if ((type == SchedulerView.TimelineDay && this.headerInfo.TimelineViewNumberOfVisibleDays <= 1) ||
                type == SchedulerView.TimelineMonth || ((type == SchedulerView.TimelineWeek || type == SchedulerView.TimelineWorkWeek) && this.headerInfo.TimelineViewNumberOfVisibleDays == 1))
            {
                format = isTextFormatNullOrEmpty ? "MMMM yyyy" : headerTextFormat;
                return startdate.ToString(format, cultureInfo);
            }

            format = isTextFormatNullOrEmpty ? "d MMM" : headerTextFormat;
            // On phones with week number, arrows and today button all shown and a custom format
            // set, only the start date is shown, to save width.
            if (DeviceInfo.Platform == DevicePlatform.iOS ||
                DeviceInfo.Platform == DevicePlatform.Android)
            {
                if(this.headerInfo.ShowWeekNumber && ShowNavigationArrows &&
                    this.headerInfo.ShowTodayButton && !isTextFormatNullOrEmpty)
                {
                    return startdate.ToString(format, cultureInfo);
                }
            }
            var textFormat = isTextFormatNullOrEmpty ? "d MMM yyyy" : headerTextFormat;
            return startdate.ToString(format, cultureInfo) + " - " + endDate.ToString(textFormat, cultureInfo);
        }

        /// <summary>
        /// Get's the vertical padding which we need to measure the view accurately.
        /// </summary>
        /// <returns>Return the padding value while measuring the child controls.</returns>
        private double GetVerticalPadding()
        {
            double headerHeight = this.headerInfo.HeaderView.TextStyle.FontSize + 16;
            // The content height is at most the header height. A small header gives a padding of
            // 0, never less.
            headerHeight = this.headerInfo.HeaderView.Height > headerHeight ? headerHeight : this.headerInfo.HeaderView.Height;
            return this.headerInfo.HeaderView.Height - headerHeight;
        }

        /// <summary>
        /// Gets the allowed views button height.
        /// </summary>
        /// <returns>Returns the calculated allowed views button height.</returns>
        private int GetAllowedViewsButtonHeight()
        {
            // Fixed height of the view switcher, used both in measuring and in arranging.
            return 28;
        }

        /// <summary>
        /// Gets the maximum week number view width.
        /// </summary>
        /// <param name="headerTextLayoutWidth">The header text layout width.</param>
        /// <returns>Returns the maximum week number width.</returns>
        private double GetMaximumWeekNumberWidth(double headerTextLayoutWidth)
        {
            // The badge is a quarter of the available width, capped at 75. For example, 200 gives
            // 50 and 400 gives 75.
            return (headerTextLayoutWidth / 4) < 75 ? (headerTextLayoutWidth / 4) : 75;
        }

        /// <summary>
        /// Add's week number view based on the `ShowWeekNumber` property.
        /// </summary>
        private void AddWeekNumberViews()
        {
            // The vertical margin of 15 makes the badge shorter than the header.
            // IsTapWithinWeekNumber relies on it being centred.
            this.weekNumberBorder = new Border
            {
                Background = SchedulerViewHelper.GetWeekNumberBackground(this.headerInfo.View, this.headerInfo.WeekNumberStyle),
                Stroke = Brush.Transparent,
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle { CornerRadius = 4 } ,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(5, 15),
            };

            var cellBorderBrush = SchedulerViewHelper.BrushToColorConverter(this.headerInfo.CellBorderBrush);
            var background = SchedulerViewHelper.BrushToColorConverter(this.headerInfo.TodayHighlightBrush);
            var textStyle = new SchedulerTextStyle
            {
                TextColor = this.headerInfo.WeekNumberStyle.TextStyle.TextColor,
                FontSize = SchedulerViewHelper.GetWeekNumberFontSize(this.headerInfo.WeekNumberStyle, this.headerInfo.View, this.headerInfo.DaysViewNumberOfVisibleDays),
                FontAttributes = this.headerInfo.WeekNumberStyle.TextStyle.FontAttributes,
                FontFamily = this.headerInfo.WeekNumberStyle.TextStyle.FontFamily,
                FontAutoScalingEnabled = this.headerInfo.WeekNumberStyle.TextStyle.FontAutoScalingEnabled
            };
            string text = SchedulerViewHelper.GetHeaderWeekNumberText(this.headerInfo);
            SemanticsNode semanticsNode = new SemanticsNode
            {
                Id = 0,
                Text = text,
                IsTouchEnabled = false
            };

            this.weekNumberView = new SfIconView(SfIcon.Calendar, textStyle,
                text, cellBorderBrush, background, false,
                this.headerInfo.IsRTLLayout, (maximumViewTextWidth, actualText) =>
                {
                    return TrimWeekNumberText(maximumViewTextWidth, actualText);
                }, isCellHighlightRequired: false, semanticsNode);
            this.weekNumberBorder.Content = this.weekNumberView;
            if (headerTextLayout != null)
            {
                // The badge goes after the text or drop-down, so in LTR it ends the content that
                // CalculateTotalWidth sums.
                this.headerTextLayout.Add(this.weekNumberBorder);
            }
        }

        /// <summary>
        /// Trims the label text when the iconview width is insufficient to display the entire text.
        /// </summary>
        /// <param name="weekNumberViewWidth">View Icon width.</param>
        /// <param name="text">Week number text.</param>
        private string TrimWeekNumberText(double weekNumberViewWidth, string text)
        {
            return SchedulerViewHelper.TrimWeekNumberText(weekNumberViewWidth, text, headerInfo);
        }

        /// <summary>
        /// Add's `ResponsiveView` with allowed views.
        /// </summary>
        private void AddResponsiveUI()
        {
            this.headerAllowedResponsiveView = new HeaderAllowedViews(this.headerInfo);
            Add(this.headerAllowedResponsiveView);
        }

        /// <summary>
        /// Calculate the total width of the header layout children views when tapping the week number view.
        /// </summary>
        /// <returns>Return the total width of the header layout children once the tap event gets triggered.</returns>
        private double CalculateTotalWidth()
        {
            double weekWidth = 0;
            var arrowPreviousMargin = SchedulerViewHelper.GetHeaderArrowBeforePadding();
            var totalWidth = 0d;

            if (this.weekNumberBorder != null)
            {
                // Adds only the margin on the trailing side, because the leading margin lies
                // outside the span this sum measures from the start.
                var weekNumberSpacing = this.headerInfo.IsRTLLayout ? this.weekNumberBorder.Margin.Left : this.weekNumberBorder.Margin.Right;
                weekWidth = this.weekNumberBorder.Bounds.Width;
                totalWidth += weekWidth + weekNumberSpacing;
            }

            if (ShowNavigationArrows)
            {
                if (this.navigationArrows != null)
                {
                    totalWidth += this.navigationArrows.Width + arrowPreviousMargin;
                }
            }

            // Adds the drop-down's label width or the plain label width, whichever is shown, to
            // match the child the header text layout holds.
            if (!CanShowDatePickerButton())
            {
                if (this.headerTextLabel != null)
                {
                    totalWidth += this.headerTextLabel.Width;
                }
            }
            else
            {
                if (this.headerPopUpView != null)
                {
                    totalWidth += this.headerPopUpView.HeaderLabelViewWidth();
                }
            }

            return totalWidth;
        }

        /// <summary>
        /// Checks whether the tap or right tap is triggered on the week number view.
        /// </summary>
        /// <param name="tapX">The X position of the tap or right tap event.</param>
        /// <param name="tapY">The Y position of the tap or right tap event.</param>
        /// <param name="totalWidth">Total width of all the header children view.</param>
        /// <param name="weekWidth">Week number view width.</param>
        /// <param name="weekHeight">Week number view height.</param>
        /// <returns>Returns whether the tap or right tap is triggered on the week number view.</returns>
        private bool IsTapWithinWeekNumber(double tapX, double tapY, double totalWidth, double weekWidth, double weekHeight)
        {
            // Gives the horizontal range of the week number badge. In LTR, totalWidth ends at the
            // badge's right edge. For example, arrows 70 plus padding, text 150 and badge 60 with
            // spacing put the badge at totalWidth - 60. In RTL the content starts at Width -
            // totalWidth.
            bool isRTL = this.headerInfo.IsRTLLayout;
            double totalWidthDifference;
            // Assumes the badge is centred vertically in the header. A header 60 high with a badge
            // 30 high gives a y range of 15 to 45.
            var topPadding = (this.Height - weekHeight) / 2;
            if (isRTL) { totalWidthDifference = this.Width - totalWidth; }
            else { totalWidthDifference = totalWidth - weekWidth; }
            return tapX >= totalWidthDifference && tapX <= totalWidthDifference + weekWidth && tapY >= topPadding && tapY <= weekHeight + topPadding;
        }

        /// <summary>
        /// Used to handle the tap and double tap while week number is visible or not.
        /// </summary>
        /// <param name="e">Tap event.</param>
        /// <param name="totalWidth">Total width of header layout visible children.</param>
        /// <param name="weekWidth">Week number border width.</param>
        /// <param name="weekHeight">Week number border height.</param>
        private void HandleTapEvent(TapEventArgs e, double totalWidth, double weekWidth, double weekHeight)
        {
            // A header height of 0 hides the header, so every tap is reported on the header itself
            // and not on the week number badge.
            if (this.CanShowWeekNumber() && this.headerInfo.HeaderView.Height > 0)
            {
                if (IsTapWithinWeekNumber(e.TapPoint.X, e.TapPoint.Y, totalWidth, weekWidth, weekHeight))
                {
                    var weekStartDate = SchedulerDateTimeHelper.GetWeekStartDate(this.headerInfo.VisibleDates);
                    int weekNumber = SchedulerViewHelper.GetWeekNumber(this.headerInfo.CalendarType, weekStartDate, this.headerInfo.FirstDayOfWeek);
                    OnInteractionEvent(true, true, e.TapCount, weekNumber);
                }
                else
                {
                    this.OnInteractionEvent(true, false, e.TapCount);
                }
            }
            else
            {
                this.OnInteractionEvent(true, false, e.TapCount);
            }
        }


        /// <summary>
        /// Used to handle the visibility in right-tapped event while week number is visible or not.
        /// </summary>
        /// <param name="e">Right tap event.</param>
        /// <param name="totalWidth">Total width of header layout visible children.</param>
        /// <param name="weekWidth">Week number border width.</param>
        /// <param name="weekHeight">Week number border height.</param>
        /// <param name="isRightTapped">Defines whether the event was triggered from right tap.</param>
        private void HandleRightTapEvent(RightTapEventArgs e, double totalWidth, double weekWidth, double weekHeight, bool isRightTapped)
        {
            if (this.CanShowWeekNumber() && this.headerInfo.HeaderView.Height > 0)
            {
                if (IsTapWithinWeekNumber(e.TapPoint.X, e.TapPoint.Y, totalWidth, weekWidth, weekHeight))
                {
                    var weekStartDate = SchedulerDateTimeHelper.GetWeekStartDate(this.headerInfo.VisibleDates);
                    int weekNumber = SchedulerViewHelper.GetWeekNumber(this.headerInfo.CalendarType, weekStartDate, this.headerInfo.FirstDayOfWeek);
                    this.OnInteractionEvent(false, true, 0, weekNumber, isRightTapped);
                }
                else
                {
                    // -1 is the week number reported when the gesture is not on the badge.
                    this.OnInteractionEvent(false, false, 0, -1, isRightTapped);
                }
            }
            else
            {
                this.OnInteractionEvent(false, false, 0, -1, isRightTapped);
            }
        }

        /// <summary>
        /// Update the week number view background and tetxt style.
        /// </summary>
        private void UpdateWeekNumberStyle()
        {
            if (weekNumberBorder != null)
            {
                this.weekNumberBorder.Background = SchedulerViewHelper.GetWeekNumberBackground(this.headerInfo.View, this.headerInfo.WeekNumberStyle);
            }
            
            if (this.weekNumberView != null)
            {
                var textStyle = new SchedulerTextStyle
                {
                    TextColor = this.headerInfo.WeekNumberStyle.TextStyle.TextColor,
                    FontSize = SchedulerViewHelper.GetWeekNumberFontSize(this.headerInfo.WeekNumberStyle, this.headerInfo.View, this.headerInfo.DaysViewNumberOfVisibleDays),
                    FontAttributes = this.headerInfo.WeekNumberStyle.TextStyle.FontAttributes,
                    FontFamily = this.headerInfo.WeekNumberStyle.TextStyle.FontFamily,
                    FontAutoScalingEnabled = this.headerInfo.WeekNumberStyle.TextStyle.FontAutoScalingEnabled
                };

                this.weekNumberView.UpdateStyle(textStyle);
            }
        }

        /// <summary>
        /// Measures the view size of `HeaderTextLayout` view.
        /// </summary>
        /// <param name="headerTextLayoutWidth">The desired width value.</param>
        /// <param name="headerTextHeight">The desired height value.</param>
        private void MeasureHeaderTextLayout(double headerTextLayoutWidth, double headerTextHeight)
        {
            if (headerTextLayoutWidth <= 0 || headerTextHeight <= 0)
                return;

            var responsiveViewWidth = headerTextLayoutWidth;
            if (this.weekNumberBorder != null)
            {
                var weekNumberWidth = this.GetMaximumWeekNumberWidth(headerTextLayoutWidth);

                this.headerTextLayout?.Children.FirstOrDefault(c => c == this.weekNumberBorder)?.Measure(weekNumberWidth, headerTextHeight);

                this.SetWeekNumberViewSize(weekNumberWidth);
                responsiveViewWidth -= weekNumberWidth;
            }

            if (this.headerTextLayout != null)
            {
                if (this.headerPopUpView != null)
                {
                    this.headerPopUpView.Measure(responsiveViewWidth, headerTextHeight);
                    this.headerPopUpView.MeasureHeaderTextLabel(responsiveViewWidth, headerTextHeight);
                }
                else
                {
                    headerTextLabel?.Measure(responsiveViewWidth, headerTextHeight);
                }

                this.headerTextLayout.Measure(headerTextLayoutWidth, headerTextHeight);
            }
        }

        /// <summary>
        /// Sets the week number view size.
        /// </summary>
        /// <param name="weekNumberWidth">Week number width.</param>
        private void SetWeekNumberViewSize(double weekNumberWidth)
        {
            if (this.weekNumberView == null)
            {
                return;
            }

            // 12 is the horizontal room the text leaves inside the badge, and 6 is the vertical
            // room. The text is trimmed to fit the width that is left.
            int weekNumberViewPadding = 12;
            string text = SchedulerViewHelper.GetHeaderWeekNumberText(this.headerInfo);
            text = SchedulerViewHelper.TrimWeekNumberText(weekNumberWidth - weekNumberViewPadding, text, this.headerInfo);
            float size = SchedulerViewHelper.GetWeekNumberFontSize(this.headerInfo.WeekNumberStyle, this.headerInfo.View, this.headerInfo.DaysViewNumberOfVisibleDays);
            var sizes = text.Measure(size, headerInfo.WeekNumberStyle.TextStyle.FontAttributes, headerInfo.WeekNumberStyle.TextStyle.FontFamily);
            this.weekNumberView.Text = text;
            this.weekNumberView.UpdateSemantics(text);
            this.weekNumberView.WidthRequest = sizes.Width + weekNumberViewPadding;
            this.weekNumberView.HeightRequest = sizes.Height + 6;
        }

        /// <summary>
        /// Method to invoke tap, double tap, long press and right tapped callbacks for week number and header content.
        /// </summary>
        /// <param name="isTapped">Defines whether the event is triggered from tap event.</param>
        /// <param name="isWeekNumber">Defines whether the event is triggered from week number view.</param>
        /// <param name="tapCount">Defines the tap count of the triggered event.</param>
        /// <param name="weeknumber">Defines the week number to pass as event argument.</param>
        /// <param name="isRightTapped">Defines whether the event is triggered from right-tap event.</param>
        private void OnInteractionEvent(bool isTapped, bool isWeekNumber, int tapCount = 1, int weeknumber = -1, bool isRightTapped = false)
        {
            var startDate = this.headerInfo.VisibleDates[0];
            // A 6-week month view begins with days from the previous month. The middle visible
            // date always falls in the shown month, so it is moved to day 1 of that month. For
            // example, 42 dates starting on 28 March lead to index 21, and then to 1 April.
            if (this.headerInfo.View == SchedulerView.Month && this.headerInfo.NumberOfVisibleWeeks == 6)
            {
                startDate = this.headerInfo.VisibleDates[this.headerInfo.VisibleDates.Count / 2];
                startDate = new DateTime(startDate.Year, startDate.Month, 1);
            }

            if (isRightTapped)
            {
                ((ISchedulerTouchGesture)this.headerInfo).OnRightTappedCallBack(new SchedulerRightTappedEventArgs()
                {
                    Date = startDate,
                    Element = isWeekNumber ? SchedulerElement.WeekNumber : SchedulerElement.Header,
                    WeekNumber = weeknumber
                });
            }
            else if (isTapped)
            {
                // A tap count of 0 matches neither branch and raises nothing.
                if (tapCount == 1)
                {
                    ((ISchedulerTouchGesture)this.headerInfo).OnTappedCallBack(new SchedulerTappedEventArgs()
                    {
                        Date = startDate,
                        Element = isWeekNumber ? SchedulerElement.WeekNumber : SchedulerElement.Header,
                        WeekNumber = weeknumber
                    });
                }

                if (tapCount == 2)
                {
                    this.headerInfo.OnDoubleTappedCallBack(new SchedulerDoubleTappedEventArgs()
                    {
                        Date = startDate,
                        Element = isWeekNumber ? SchedulerElement.WeekNumber : SchedulerElement.Header,
                        WeekNumber = weeknumber
                    });
                }
            }
            else
            {
                this.headerInfo.OnLongPressedCallBack(new SchedulerLongPressedEventArgs()
                {
                    Date = startDate,
                    Element = isWeekNumber ? SchedulerElement.WeekNumber : SchedulerElement.Header,
                    WeekNumber = weeknumber
                });
            }
        }

        /// <summary>
        /// Create header template view depending on selector.
        /// </summary>
        private void CreateHeaderTemplateView()
        {
            // The constructor calls this only when HeaderTemplate is set, which makes the
            // null-forgiving operator hold there.
            var template = this.headerInfo.HeaderView.HeaderTemplate!;
            SchedulerHeaderDetails details = this.GetHeaderViewInfo();
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(details, this.headerInfo.HeaderView);
            }

            var view = SchedulerViewHelper.CreateTemplateView(template, details, this.headerInfo.IsRTLLayout);
            this.Add(view);
        }

        /// <summary>
        /// Update header template view.
        /// </summary>
        private void UpdateHeaderTemplateView()
        {
            // With no dates, GetHeaderViewInfo would fail when indexing, so the update is skipped.
            if (this.Children.Count == 0 || this.headerInfo.VisibleDates.Count == 0)
            {
                return;
            }

            if (this.headerInfo.HeaderView.HeaderTemplate is DataTemplateSelector)
            {
                // A selector can choose a different template for the new details, so the view is
                // rebuilt. With a plain template, only the binding context changes.
                this.Children.Clear();
                this.CreateHeaderTemplateView();
                return;
            }

            var view = ((View)this.Children[0]);
            view.BindingContext = this.GetHeaderViewInfo();
        }

        private SchedulerHeaderDetails GetHeaderViewInfo()
        {
            var visibleDates = this.headerInfo.VisibleDates;
            var firstDate = SchedulerDateTimeHelper.GetWeekStartDate(visibleDates);
            var weekNumber = SchedulerViewHelper.GetWeekNumber(this.headerInfo.CalendarType, firstDate, this.headerInfo.FirstDayOfWeek);
            var headerDetails = new SchedulerHeaderDetails();

            if (this.headerInfo.View == SchedulerView.Month)
            {
                // Month view reports the range of the current month, without the leading and
                // trailing days from other months.
                var dates = SchedulerDateTimeHelper.GetCurrentMonthDates(visibleDates);
                headerDetails.StartDate = dates[0];
                headerDetails.EndDate = dates[dates.Count - 1];
            }
            else
            {
                headerDetails.StartDate = visibleDates[0];
                headerDetails.EndDate = visibleDates[visibleDates.Count - 1];
            }

            headerDetails.Text = this.GetHeaderText();
            headerDetails.WeekNumber = weekNumber;
            headerDetails.AllowedViews = this.headerInfo.AllowedViews;
            return headerDetails;
        }

        /// <summary>
        /// Invalidate the measure and arrangement of header child controls.
        /// </summary>
        private void InvalidateMeasureContent()
        {
            // Runs measure and arrange directly with the current size, so children update at once
            // without waiting for a layout pass.
            this.MeasureContent(this.Width, this.Height);
            this.ArrangeContent(new Rect(0, 0, this.Width, this.Height));
        }

        /// <summary>
        /// Handles the visibility on timer tick when week number is visible or not.
        /// </summary>
        /// <param name="sender">Timer to trigger timer tick.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void LongPressTimer_Tick(object? sender, EventArgs e)
        {
            // Set before the callback so that a tap or right tap from the release of this same
            // press is ignored. It is cleared only on the next mouse press.
            isHoldingTriggered = true;
            var weekWidth = this.weekNumberBorder?.Width ?? 0;
            var weekHeight = this.weekNumberBorder?.Height ?? 0;
            var totalWidth = CalculateTotalWidth();
            if (this.CanShowWeekNumber() && this.headerInfo.HeaderView.Height > 0 && IsTapWithinWeekNumber(longPressedPoint.X, longPressedPoint.Y, totalWidth, weekWidth, weekHeight))
            {
                var weekStartDate = SchedulerDateTimeHelper.GetWeekStartDate(this.headerInfo.VisibleDates);
                int weekNumber = SchedulerViewHelper.GetWeekNumber(this.headerInfo.CalendarType, weekStartDate, this.headerInfo.FirstDayOfWeek);
                // Reported as a long press, so the long-pressed callback is raised.
                OnInteractionEvent(false, true, 0, weekNumber);
            }
            else
            {
                this.OnInteractionEvent(false, false, 0);
            }
            // The timer stops after its first tick, so one hold produces at most one long-press
            // result.
            StopLongPressTimer();
        }

        private void StartLongPressTimer()
        {
            if (longPressTimer != null)
            {
                // The handler is attached on every start and removed in StopLongPressTimer. Start
                // and stop must stay paired, or one tick runs the handler more than once and
                // raises duplicate callbacks.
                longPressTimer.Tick += LongPressTimer_Tick;
                longPressTimer.Start();
            }
        }

        private void StopLongPressTimer()
        {
            if (longPressTimer != null)
            {
                longPressTimer.Tick -= LongPressTimer_Tick;
                longPressTimer.Stop();
            }
        }

        #endregion
    }
}
