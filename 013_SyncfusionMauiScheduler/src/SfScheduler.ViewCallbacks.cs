using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;
using Colors = Microsoft.Maui.Graphics.Colors;


#if ANDROID
using Microsoft.Maui.Platform;
using PlatformView = Android.Views.View;
#elif IOS || MACCATALYST
using Microsoft.Maui.Platform;
using PlatformView = UIKit.UIView;
#endif


namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Scheduler is a control which represents date, time, activities (appointments) and provides various scheduling options like year, month, week, day, timeline and agenda views.
    /// </summary>
    public partial class SfScheduler : View, IHeader, ISchedulerTouchGesture, IScheduler, ISchedulerViewInfo, IViewHeader, IWeekHeader, IDragAndDropInfo, IReminderInfo, IAppointmentViewInfo, IInteractionInfo, IResourceViewInfo, ISchedulerKeyListener, IResourceViewMobileInteraction, ISchedulerCommon, IAgendaViewInfo, IParentThemeElement, IThemeElement
    {
        #region Internal Methods

        void IHeader.CalendarViewDateChanged()
        {
            if (calendarViewDropDown == null)
            {
                return;
            }

            DisplayDate = calendarViewDropDown.GetDisplayDate();
        }

        void IHeader.UpdateHeaderDisplayDate(DateTime date)
        {
            if (calendarViewDropDown == null)
            {
                return;
            }

            calendarViewDropDown.UpdateHeaderDisplayDate(date);
        }

        #endregion

        #region Interface Implementation

        bool IAppointmentViewInfo.CanRaiseQueryAppointments()
        {
            return QueryAppointments != null || QueryAppointmentsCommand != null;
        }

        bool IAppointmentViewInfo.CanRaiseTapCommand()
        {
            return Tapped != null || TappedCommand != null;
        }

        bool IAppointmentViewInfo.CanRaiseDoubleTapCommand()
        {
            return DoubleTapped != null || DoubleTappedCommand != null;
        }

        bool IAppointmentViewInfo.CanRaiseLongPressCommand()
        {
            return LongPressed != null || LongPressedCommand != null;
        }

        bool IAppointmentViewInfo.CanRaiseRightTapCommand()
        {
            return RightTapped != null || RightTappedCommand != null;
        }

        bool IAppointmentViewInfo.CanRaiseSelectionChangedCommand()
        {
            return SelectionChanged != null || SelectionChangedCommand != null;
        }

        bool IAppointmentViewInfo.CanRaiseViewChangedCommand()
        {
            return ViewChanged != null || ViewChangedCommand != null;
        }

        bool IInteractionInfo.CanHighlightView()
        {
            return Tapped != null || DoubleTapped != null || LongPressed != null;
        }

        void IAppointmentViewInfo.StartBusyIndicator(LayoutOptions? verticalOption = null, bool showAgendaLoadMoreIndicator = false)
        {
            if ((!this.ShowBusyIndicator && !showAgendaLoadMoreIndicator) || this.schedulerBusyIndicator == null || this.schedulerBusyIndicator.IsVisible == true)
            {
                return;
            }

            if (verticalOption == null)
            {
                verticalOption = LayoutOptions.Center;
            }

            this.schedulerBusyIndicator.VerticalOptions = (LayoutOptions)verticalOption;
            this.schedulerBusyIndicator.BackgroundColor = Colors.Transparent;
            this.schedulerBusyIndicator.FlowDirection = this.isRTLLayout ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            this.schedulerBusyIndicator.IsVisible = true;
            this.customScrollLayout?.SetBusyIndicatorState(true);
            this.customScrollLayout?.UpdateScrollViewLayoutInteraction();
            this.headerLayout?.UpdateHeaderLayoutInteraction(this.ShowBusyIndicator);

            if (this.BusyIndicatorTemplate == null)
            {
                var busyIndicatorLayout = this.schedulerBusyIndicator as SchedulerBusyIndicatorLayout;
                busyIndicatorLayout!.LayoutArrangeChildren(this.Bounds);

                var stackLayout = busyIndicatorLayout.Children[0] as BusyIndicatorStackLayout;
                stackLayout!.BackgroundColor = View != SchedulerView.Agenda ? Colors.Transparent : SchedulerViewHelper.BrushToColorConverter(this.HeaderView.Background);
                
                var busyIndicator = stackLayout.Children[0] as ActivityIndicator;
                busyIndicator!.IsEnabled = true;
                busyIndicator.IsRunning = true;
            }
        }

        void IAppointmentViewInfo.StopBusyIndicator()
        {
            if (this.schedulerBusyIndicator != null && this.schedulerBusyIndicator.IsVisible)
            {
                this.schedulerBusyIndicator.IsVisible = false;
                this.customScrollLayout?.SetBusyIndicatorState(false);
                this.customScrollLayout?.UpdateScrollViewLayoutInteraction();
                this.headerLayout?.UpdateHeaderLayoutInteraction(false);

                if (this.BusyIndicatorTemplate != null)
                {
                    return;
                }

                var busyIndicatorLayout = this.schedulerBusyIndicator as SchedulerBusyIndicatorLayout;
                var stackLayout = busyIndicatorLayout!.Children[0] as BusyIndicatorStackLayout;
                var busyIndicator = stackLayout!.Children[0] as ActivityIndicator;
                busyIndicator!.IsEnabled = false;
                busyIndicator.IsRunning = false;
            }
        }

        async Task IAppointmentViewInfo.TriggerQueryAppointments(DateTime date)
        {
            if (!((IAppointmentViewInfo)this).CanRaiseQueryAppointments())
            {
                return;
            }

            var args = new SchedulerQueryAppointmentsEventArgs
            {
                VisibleDates = new ReadOnlyCollection<DateTime>(new List<DateTime> { date })
            };

            if (QueryAppointments != null)
            {
                this.QueryAppointments(this, args);
                await this.IsBusy();
            }
            else if (QueryAppointmentsCommand!.CanExecute(args))
            {
                QueryAppointmentsCommand.Execute(args);
                await this.IsBusy();
            }
        }

        void IAppointmentViewInfo.TriggerTapCommand(SchedulerTappedEventArgs tappedEventArgs)
        {
            if (!((IAppointmentViewInfo)this).CanRaiseTapCommand())
            {
                return;
            }

            if (Tapped != null)
            {
                this.Tapped(this, tappedEventArgs);
            }
            else if (TappedCommand!.CanExecute(tappedEventArgs))
            {
                TappedCommand.Execute(tappedEventArgs);
            }
        }

        void IAppointmentViewInfo.TriggerDoubleTapCommand(SchedulerDoubleTappedEventArgs doubleTappedEventArgs)
        {
            if (!((IAppointmentViewInfo)this).CanRaiseDoubleTapCommand())
            {
                return;
            }

            if (DoubleTapped != null)
            {
                this.DoubleTapped(this, doubleTappedEventArgs);
            }
            else if (DoubleTappedCommand!.CanExecute(doubleTappedEventArgs))
            {
                DoubleTappedCommand.Execute(doubleTappedEventArgs);
            }
        }

        void IAppointmentViewInfo.TriggerLongPressCommand(SchedulerLongPressedEventArgs longPressedEventArgs)
        {
            if (!((IAppointmentViewInfo)this).CanRaiseLongPressCommand())
            {
                return;
            }

            if (LongPressed != null)
            {
                this.LongPressed(this, longPressedEventArgs);
            }
            else if (LongPressedCommand!.CanExecute(longPressedEventArgs))
            {
                LongPressedCommand.Execute(longPressedEventArgs);
            }
        }

        void IAppointmentViewInfo.TriggerRightTapCommand(SchedulerRightTappedEventArgs rightTappedEventArgs)
        {
            if (!((IAppointmentViewInfo)this).CanRaiseRightTapCommand())
            {
                return;
            }

            if (RightTapped != null)
            {
                this.RightTapped(this, rightTappedEventArgs);
            }
            else if (RightTappedCommand!.CanExecute(rightTappedEventArgs))
            {
                RightTappedCommand.Execute(rightTappedEventArgs);
            }
        }

        void IAppointmentViewInfo.TriggerSelectionChangedCommand(SchedulerSelectionChangedEventArgs selectionchangedEventArgs)
        {
            if (!((IAppointmentViewInfo)this).CanRaiseSelectionChangedCommand())
            {
                return;
            }

            if (SelectionChanged != null)
            {
                this.SelectionChanged(this, selectionchangedEventArgs);
            }
            else if (SelectionChangedCommand!.CanExecute(selectionchangedEventArgs))
            {
                SelectionChangedCommand.Execute(selectionchangedEventArgs);
            }
        }

        void IAppointmentViewInfo.TriggerViewChangedCommand(SchedulerViewChangedEventArgs viewChangedEventArgs)
        {
            if (!((IAppointmentViewInfo)this).CanRaiseViewChangedCommand())
            {
                return;
            }

            if (ViewChanged != null)
            {
                this.ViewChanged(this, viewChangedEventArgs);
            }
            else if (ViewChangedCommand!.CanExecute(viewChangedEventArgs))
            {
                ViewChangedCommand.Execute(viewChangedEventArgs);
            }
        }

        void IAppointmentViewInfo.TriggerMonthInlineAppointmentTappedEvent(MonthInlineAppointmentTappedEventArgs tappedEventArgs)
        {
            if (MonthInlineAppointmentTapped != null)
            {
                this.MonthInlineAppointmentTapped(this, tappedEventArgs);
            }
        }

        void IDragAndDropInfo.RaiseAppointmentDragStartingEvent(AppointmentDragStartingEventArgs dragStartingEventArgs)
        {
            this.AppointmentDragStarting?.Invoke(this, dragStartingEventArgs);
        }

        void IDragAndDropInfo.RaiseAppointmentDragOverEvent(AppointmentDragOverEventArgs dragOverEventArgs)
        {
            this.AppointmentDragOver?.Invoke(this, dragOverEventArgs);
        }

        void IDragAndDropInfo.RaiseAppointmentDropEvent(AppointmentDropEventArgs dropEventArgs)
        {
            this.AppointmentDrop?.Invoke(this, dropEventArgs);
        }

        void IDragAndDropInfo.RaiseAppointmentResizeStartEvent(AppointmentResizeStartEventArgs resizeStartEvent)
        {
            this.AppointmentResizeStart?.Invoke(this, resizeStartEvent);
        }

        void IDragAndDropInfo.RaiseAppointmentResizingEvent(AppointmentResizingEventArgs resizingEventArgs)
        {
            this.AppointmentResizing?.Invoke(this, resizingEventArgs);
        }

        void IDragAndDropInfo.RaiseAppointmentResizeEndEvent(AppointmentResizeEndEventArgs resizeEndEventArgs)
        {
            this.AppointmentResizeEnd?.Invoke(this, resizeEndEventArgs);
        }

        void ISchedulerViewInfo.UpdateTimeSlotSelection(Point tapPoint, bool isTapped, int tapCount, bool isAllday, bool showContextMenu)
        {
            customScrollLayout?.UpdateCellSelection(tapPoint, isTapped, tapCount, isAllday, showContextMenu);
        }

        void ISchedulerViewInfo.UpdateTimelineView(bool canUpdate)
        {
            if (canUpdate)
            {
                this.customScrollLayout?.UpdateTimelineViewLayout();
            }
        }

        void IDragAndDropInfo.UpdateScrollOnDrag(AutoScrollPosition autoScrollPosition)
        {
            this.customScrollLayout?.UpdateScrollOnDrag(autoScrollPosition);
        }

        void IDragAndDropInfo.UpdateScrollOnResizing(AutoScrollPosition autoScrollPosition)
        {
            this.customScrollLayout?.UpdateScrollOnresizing(autoScrollPosition);
        }

        double IDragAndDropInfo.GetAllDayHeight(bool isAllDayAppDragged)
        {
            double dayHeight = 0;
            if (this.customScrollLayout == null || !AppointmentsViewHelper.IsAppointmentDragging(this.dragAndDropController))
            {
                return dayHeight;
            }

            foreach (var child in this.customScrollLayout.Children)
            {
                if (child is DayViewControl dayViewControl && dayViewControl.Bounds.X == 0)
                {
                    dayHeight = dayViewControl.GetAllDayLayoutHeight();
                    break;
                }
            }

            var headerHeight = SchedulerViewHelper.GetViewHeaderHeight(View, DaysView.ViewHeaderSettings.Height);
            if (!isAllDayAppDragged && SchedulerViewHelper.IsSingleNumberOfDay(this.View, DaysView.NumberOfVisibleDays))
            {
                dayHeight = Math.Abs(dayHeight - headerHeight);
            }

            return dayHeight;
        }

        List<DateTime> IDragAndDropInfo.GetDisabledDates()
        {
            if (this.customScrollLayout == null)
            {
                return new List<DateTime>();
            }

            return customScrollLayout.GetDisabledDates();
        }

        AutoScrollPosition IDragAndDropInfo.GetAutoScrollPosition(AppointmentViewInfo appViewInfo, Point dragStartPoint, Point draggingPoint)
        {
            if (this.customScrollLayout == null)
            {
                return AutoScrollPosition.None;
            }

            return this.customScrollLayout.GetAutoScrollPosition(appViewInfo, dragStartPoint, draggingPoint);
        }

        AutoScrollPosition IDragAndDropInfo.GetAutoScrollPositionResizing(AppointmentViewInfo appViewInfo, Point resizingPoint)
        {
            if (this.customScrollLayout == null)
            {
                return AutoScrollPosition.None;
            }

            return this.customScrollLayout.GetAutoScrollPositionResize(appViewInfo, resizingPoint);
        }

        (DateTime, SchedulerResource?) IDragAndDropInfo.GetPositionToDateTime(Rect appViewRect, Point dragStartPoint, Point draggingPoint)
        {
            if (this.customScrollLayout == null)
            {
                return default;
            }

            return this.customScrollLayout.GetPositionToDateTime(appViewRect, dragStartPoint, draggingPoint);
        }

        DateTime? IDragAndDropInfo.GetResizePositionToDateTime(Point resizingPoint)
        {
            if (this.customScrollLayout == null)
            {
                return default;
            }

            return this.customScrollLayout.GetResizePositionToDateTime(resizingPoint);
        }

        void IDragAndDropInfo.AddDraggableAppointmentView(DragAppointmentView popupView)
        {
            if (!SchedulerLayout!.Contains(popupView))
            {
                SchedulerLayout!.Add(popupView);
            }
        }

        void IDragAndDropInfo.AddAppointmentResizeView(AppointmentResizeView appointmentResizeView, bool isAllDay,
            AppointmentResizeRectangle appointmentResizeRectangle, AppointmentResizeIndicatorView appointmentResizeIndicatatorView)
        {

            this.customScrollLayout?.AddAppointmentResizingView(appointmentResizeView, isAllDay, appointmentResizeRectangle, appointmentResizeIndicatatorView);
        }

        void IDragAndDropInfo.RemoveDraggableAppointmentView(DragAppointmentView popupView)
        {
            if (SchedulerLayout!.Contains(popupView))
            {
                SchedulerLayout!.Remove(popupView);
                popupView.Handler?.DisconnectHandler();
            }
        }

        void IDragAndDropInfo.RemoveResizeAppointmentView()
        {
            this.customScrollLayout?.RemoveAppointmentResizingView();
        }

        void IDragAndDropInfo.RemoveAppointmentResizeIndicatorView()
        {
            this.customScrollLayout?.RemoveAppointmentResizeIndicatorView();
        }

        void IResourceViewInfo.UpdateResourceScrollChange(double verticalOffset, bool isHeaderScrolled)
        {
            if (!isHeaderScrolled)
            {
                resourceHeaderControl?.UpdateScrollOffset(verticalOffset);
            }

            customScrollLayout?.UpdateResourceVerticalScrollPosition(verticalOffset, isHeaderScrolled, SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(this));
        }

        void IResourceViewInfo.UpdateResourceLayout(SchedulerView oldSchedulerView)
        {
            if (ResourceViewHelper.CanShowResourceView(this))
            {
                if (resourceHeaderControl == null)
                {
                    this.AddTimelineResourceHeaderLayout();
                }
                else
                {
                    if (oldSchedulerView == SchedulerView.Month)
                    {
                        if (this.resourceHeaderControl != null)
                        {
                            this.SchedulerLayout!.Remove(this.resourceHeaderControl);
                            this.resourceHeaderControl.DisconnectHandlers();
                            this.resourceHeaderControl = null;
                            this.AddTimelineResourceHeaderLayout();
                        }
                        return;
                    }

                    resourceHeaderControl.UpdateScrollOffset(0);
                    if (oldSchedulerView == SchedulerView.TimelineMonth || View == SchedulerView.TimelineMonth)
                    {
                        resourceHeaderControl.InvalidateLayoutMeasure();
                    }
                }
            }
            else
            {
                if (SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(this))
                {
                    if (this.resourceHeaderControl != null)
                    {
                        this.SchedulerLayout!.Remove(this.resourceHeaderControl);
                        this.resourceHeaderControl.DisconnectHandlers();
                        this.resourceHeaderControl = null;
                    }
                    this.AddTimelineResourceHeaderLayout();
                    return;
                }

                if (resourceHeaderControl != null && !SchedulerViewHelper.IsHorizontalResourceViewMobile(this))
                {
                    this.RemoveTimelineResourceHeaderLayout();
                }
            }
        }

        void IResourceViewInfo.UpdateResourceViewSettingsChanged(bool layoutChangeRequired, bool timeSlotsChangeRequired, bool isCollectionChanged)
        {
            if (isCollectionChanged && this.customScrollLayout != null)
            {
                // The resources changed: the timeline's resource header is added or removed, and its rows share the view anew.
                ((IResourceViewInfo)this).UpdateResourceLayout(this.View);
                if (ResourceViewHelper.CanShowResourceView(this))
                {
                    ResourceViewHelper.UpdateResourceHeightsInfo(this, ((IResourceViewInfo)this).ResourceAppointmentsCountInfo, Math.Max(0, this.customScrollLayout.Height - SchedulerViewHelper.GetTimelineHeaderLayoutHeight(this)), false);
                }
            }

            if ((!ResourceViewHelper.CanShowResourceView(this) || this.resourceHeaderControl == null) && this.resourceHeaderControl != null && !SchedulerViewHelper.IsHorizontalResourceViewMobile(this) && !SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(this))
            {
                    this.RemoveTimelineResourceHeaderLayout();
                    this.customScrollLayout?.UpdateResourceSettingsChange();
                    return;
            }

            if (!SchedulerViewHelper.IsHorizontalResourceViewDesktop(this))
            {
                this.customScrollLayout?.RemoveHorizontalResourceViewLayout();
                this.headerLayout?.UpdateWeekNumberView();
            }
            else if (isCollectionChanged)
            {
                this.customScrollLayout?.AddHorizontalResourceViewHeaderLayout();
            }

            if (layoutChangeRequired)
            {
                this.resourceHeaderControl?.InvalidateLayoutMeasure(isCollectionChanged);
                this.customScrollLayout?.InvalidateLayoutMeasure(isCollectionChanged);
                if (timeSlotsChangeRequired)
                {
                    this.customScrollLayout?.UpdateResourceSettingsChange();
                }
            }
            else
            {
                this.resourceHeaderControl?.InvalidateDrawView();
                this.customScrollLayout?.ResourceViewInvalidateDrawView();
            }
        }

        void IResourceViewInfo.UpdateResourceHeightInfo(Dictionary<object, double> resourceHeightInfo, Dictionary<object, int> resourceAppointmentsCountInfo, bool isLayoutRequired)
        {
            this.resourceHeightInfo = resourceHeightInfo;
            this.resourceAppointmentCountInfo = resourceAppointmentsCountInfo;
            if (isLayoutRequired)
            {
                this.resourceHeaderControl?.InvalidateLayoutMeasure();
            }
        }

        void IResourceViewInfo.UpdateParent(SchedulerResource schedulerResource)
        {
            schedulerResource.Parent = this;
        }

        void IReminderInfo.RaiseReminderAlertOpening(ReminderAlertOpeningEventArgs args)
        {
            this.ReminderAlertOpening?.Invoke(this, args);
        }

        void IResourceViewMobileInteraction.OnNavigationHeaderTappedCallBack()
        {
            HideAppointmentToolTip();
            SchedulerViewHelper.IsHorizontalResourceViewMobile(this);
        }

        void IResourceViewMobileInteraction.OnResourceSelectionChangedCallBack(int selectedResourceIndex)
        {
            SchedulerViewHelper.IsHorizontalResourceViewMobile(this);
        }

        void IInteractionInfo.ShowAppointmentTooltip(Point point, SchedulerAppointment schedulerAppointment)
        {
            double width = 1, height = 1;
            var rect = new Rect(point.X, point.Y, width, height);
            this.toolTipView?.SetToolTipContent(schedulerAppointment);
            this.toolTipView?.Show(this.Bounds, rect);
            var content = this.toolTipView?.Content;
            content?.Measure(width, height);
            content?.Arrange(rect);
            this.toolTipLayout?.Measure(width, height);
            this.toolTipLayout?.Arrange(rect);
        }

        void ISchedulerCommon.HideAppointmentTooltip()
        {
            HideAppointmentToolTip();
        }


        #endregion

        #region Theme Methods

        /// <summary>
        /// Called when control theme is applied.
        /// </summary>
        /// <param name="oldTheme">The old application theme.</param>
        /// <param name="newTheme">The new application theme.</param>
        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
            //This method left empty to override default behavior
        }


        /// <summary>
        /// Called when common theme is applied.
        /// </summary>
        /// <param name="oldTheme">The old application theme.</param>
        /// <param name="newTheme">The new app theme.</param>
        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
            //This method left empty to override default behavior
        }


        ResourceDictionary IParentThemeElement.GetThemeDictionary()
        {
            return new SfSchedulerStyles();
        }

        #endregion

        #region Internal Methods

        internal void UpdateAppointmentToolTipView()
        {
            bool isToolTipEnabled = this.IsAppointmentToolTipEnabled;
            if (isToolTipEnabled && this.toolTipLayout == null)
            {
                this.InitializeAppointmentToolTipView();
            }
            else if (!isToolTipEnabled && this.toolTipLayout != null)
            {
                this.RemoveAppointmentToolTipView();
            }
        }

        internal void Dispose()
        {
            this.visibleAppointments.Clear();
            this.visibleDates.Clear();

            this.UnwireEvents();
            this.RemoveMenuFlyoutView();

            if (this.focusedHeaderButton != null)
            {
                this.focusedHeaderButton = null;
            }

            if (this.headerLayout != null)
            {
                this.headerLayout.Dispose();
                this.headerLayout = null;
            }

            if (this.allowedViewDropDown != null)
            {
                this.allowedViewDropDown.Dispose();
                this.allowedViewDropDown = null;
            }

            if (this.calendarViewDropDown != null)
            {
                this.calendarViewDropDown.Dispose();
                this.calendarViewDropDown = null;
            }

            if (this.customScrollLayout != null)
            {
                this.customScrollLayout.Dispose();
                this.customScrollLayout = null;
            }
            
            if (AppointmentsSource != null)
            {
                UnwireAppointmentsSourceCollectionChanged(AppointmentsSource);
            }

            if (this.resourceManager != null)
            {
                if (this.ResourceView?.Resources != null)
                {
                    this.resourceManager.UnwireResourceEvents(this.ResourceView.Resources);
                }
                this.resourceManager.Dispose();
                this.resourceManager = null;
            }

            if (this.resourceHeaderControl != null)
            {
                this.RemoveTimelineResourceHeaderLayout();
            }

            if (this.ReminderManager != null)
            {
                this.ReminderManager.Dispose();
                this.ReminderManager = null;
            }

            this.SchedulerLayout?.DisconnectHandlers();
            this.dragAndDropController?.Dispose();
            this.dragAndDropController = null;

            if (this.AppointmentEditorController != null)
            {
                this.AppointmentEditorController.Dispose();
                this.AppointmentEditorController = null;
            }

            this.RemoveBusyIndicatorLayout();
            this.AppointmentEngineDispose();
            GC.SuppressFinalize(this);
        }

        internal void AddLogicalChildren()
        {
            this.AddLogicalChild(SchedulerLayout);
        }

        internal void RaiseAppointmentEditorOpeningEvent(AppointmentEditorOpeningEventArgs e)
        {
            if (AppointmentEditorOpening != null)
            {
                this.AppointmentEditorOpening(this, e);
            }
        }

        internal void RaiseAppointmentEditorClosingEvent(AppointmentEditorClosingEventArgs e)
        {
            if (AppointmentEditorClosing != null)
            {
                this.AppointmentEditorClosing(this, e);
            }
        }

        internal void RaiseRecurringAppointmentBeginningEditEvent(RecurringAppointmentBeginningEditEventArgs e)
        {
            if (RecurringAppointmentBeginningEdit != null)
            {
                this.RecurringAppointmentBeginningEdit(this, e);
            }
        }

        internal bool CanRaiseAppointmentEditorClosingEvent()
        {
            return AppointmentEditorClosing != null;
        }

        internal bool CanRaiseAppointmentEditorOpeningEvent()
        {
            return AppointmentEditorOpening != null;
        }

        #endregion

        #region Private Methods

        private void HideAppointmentToolTip()
        {
            this.toolTipView?.Hide(true);
        }

        #endregion
    }
}
