using System.Collections.Specialized;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Picker;
using Syncfusion.Maui.Scheduler.Internals;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;
using System;
using System.Linq;
using Color = Microsoft.Maui.Graphics.Color;
#if __ANDROID__
using Microsoft.Maui.Handlers;
#endif
using System.Runtime.CompilerServices;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
#if __IOS__
using Syncfusion.Maui.Scheduler.Platform;
#endif

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represents a SfScheduler control that displays the appointments.
    /// </summary>
    public partial class SfScheduler : View, IScheduler, IHeader, IWeekHeader, ISchedulerTouchGesture
    {
        #region Overrides

        /// <summary>
        /// Occurs when binding context changes.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            WeekNumberStyle.BindingContext = BindingContext;
            AppointmentBorderStyle.BindingContext = BindingContext;
            AppointmentTextStyle.BindingContext = BindingContext;
            DisabledDateTextStyle.BindingContext = BindingContext;
            TodayTextStyle.BindingContext = BindingContext;
            ContextMenuTextStyle.BindingContext = BindingContext;
            CellSelectionView.BindingContext = BindingContext;
            HeaderView.BindingContext = BindingContext;
            HeaderView.TextStyle.BindingContext = BindingContext;
            DaysView.BindingContext = BindingContext;
            DaysView.TimeRulerTextStyle.BindingContext = BindingContext;
            DaysView.ViewHeaderSettings.BindingContext = BindingContext;
            DaysView.ViewHeaderSettings.DateTextStyle.BindingContext = BindingContext;
            DaysView.ViewHeaderSettings.DayTextStyle.BindingContext = BindingContext;
            TimelineView.BindingContext = BindingContext;
            TimelineView.TimeRulerTextStyle.BindingContext = BindingContext;
            TimelineView.ViewHeaderSettings.BindingContext = BindingContext;
            TimelineView.ViewHeaderSettings.DateTextStyle.BindingContext = BindingContext;
            TimelineView.ViewHeaderSettings.DayTextStyle.BindingContext = BindingContext;
            MonthView.BindingContext = BindingContext;
            MonthView.CellStyle.BindingContext = BindingContext;
            MonthView.CellStyle.TextStyle.BindingContext = BindingContext;
            MonthView.CellStyle.LeadingMonthTextStyle.BindingContext = BindingContext;
            MonthView.CellStyle.TrailingMonthTextStyle.BindingContext = BindingContext;
            MonthView.ViewHeaderSettings.BindingContext = BindingContext;
            MonthView.ViewHeaderSettings.DayTextStyle.BindingContext = BindingContext;
            WeekNumberStyle.TextStyle.BindingContext = BindingContext;
            ResourceView.BindingContext = BindingContext;
            ResourceView.TextStyle.BindingContext = BindingContext;
        }

        /// <summary>
        /// Occurs when a property changes; a flow direction change switches the right-to-left layout.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(FlowDirection))
            {
                this.UpdateLayoutFlowDirection();
            }
        }

        #endregion

        #region Methods

        static void OnEnableSwipeNavigationChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || scheduler.customScrollLayout == null)
            {
                return;
            }
            scheduler.customScrollLayout.UpdateSwipeNavigationEnableState();
        }

        private static void OnAppointmentsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }

            scheduler.UnwireAppointmentsSourceCollectionChanged(oldValue);

            scheduler.appointments?.Clear();

            if (scheduler.customScrollLayout != null)
            {
                ((IScheduler)scheduler).UpdateVisibleAppointment();
                if (scheduler.View == SchedulerView.Month && scheduler.MonthView.CellTemplate != null)
                {
                    scheduler.customScrollLayout?.UpdateMonthAppointmentChange(null, null,
                        "Reset", true);
                }
            }
            else if (scheduler.agendaScrollView != null)
            {
                scheduler.AgendaAppointmentCollectionChanged(null,
                    NotifyCollectionChangedAction.Reset, null);
            }
        }

        static void OnCellSelectionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler != null)
            {
                if (oldValue is SchedulerCellSelectionView oldCellSelection)
                {
                    oldCellSelection.Parent = null;
                }

                if (newValue is SchedulerCellSelectionView newCellSelection)
                {
                    newCellSelection.Parent = scheduler;
                }
            }
        }

        private static void OnViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler != null)
            {
                scheduler.UpdateSchedulerView();
            }

            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }
            ((ISchedulerKeyListener)scheduler).RemoveHeaderButtonFocus();
            scheduler.OnSchedulerViewChanged((SchedulerView)oldValue, (SchedulerView)newValue);
            scheduler.headerLayout?.UpdateResponsiveView();
            scheduler.headerLayout?.UpdateComboBox();
            scheduler.headerLayout?.UpdatePopUpView();
        }

        private static void OnShowAllowedViewsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || scheduler.headerLayout == null)
            {
                return;
            }
            scheduler.headerLayout?.UpdateAllowedViews();
            scheduler.allowedViewDropDown?.UpdateDropDown();
        }

        private static void OnAllowedViewsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler != null)
            {
                scheduler.UpdateSchedulerView();
            }

            if (scheduler == null || scheduler.headerLayout == null)
            {
                return;
            }

            if (scheduler.ShowAllowedViews)
            {
                if (scheduler.allowedViewDropDown == null)
                {
                    ((IHeader)scheduler).AddAllowedViewsDropDown();
                }
                scheduler.headerLayout?.UpdateAllowedViews();
                scheduler.allowedViewDropDown?.UpdateDropDown();
            }
        }

        private static void OnCalendarTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null)
            {
                return;
            }

            scheduler.UpdateFlowDirection();

            if (scheduler.customScrollLayout != null)
            {
                if (ResourceViewHelper.CanShowResourceView(scheduler))
                {
                    scheduler.SchedulerLayout.InvalidateContent();
                }
                scheduler.customScrollLayout.UpdateCalendarTypeChanged();
            }
            else if (scheduler.agendaScrollView != null)
            {
                scheduler.agendaScrollView.UpdateAgendaView();
            }


            if (scheduler.calendarViewDropDown != null)
            {
                scheduler.calendarViewDropDown.UpdateCalendarIdentifier((CalendarType)newValue);
            }

            if (scheduler.AppointmentEditorController != null)
            {
                scheduler.AppointmentEditorController.UpdateCalendarIdentifier(
                    (CalendarType?)newValue);
            }

            scheduler.headerLayout?.UpdateHeaderPopUpView();
            scheduler.headerLayout?.UpdatePopUpView();
            scheduler.headerLayout?.InvalidateHeaderAllowedViews();
            scheduler.allowedViewDropDown?.UpdateDropDownItemSource();
        }

        private static void OnFirstDayOfWeekChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }

            if (scheduler.customScrollLayout != null)
            {
                scheduler.customScrollLayout.UpdateFirstDayOfWeekChange();
            }
            else if (scheduler.agendaScrollView != null)
            {
                scheduler.agendaScrollView.UpdateFirstDayOfWeek();
            }

            scheduler.calendarViewDropDown?.UpdateFirstDayOfWeek(scheduler.FirstDayOfWeek);
        }

        private static void OnAppointmentTextStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            SchedulerViewHelper.SetParent(oldValue as Element, newValue as Element, scheduler);
            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }
            if (oldValue is SchedulerTextStyle data)
            {
                data.PropertyChanged -= scheduler.OnAppointmentTextStylePropertyChanged;
            }

            if (newValue is SchedulerTextStyle data1)
            {
                data1.PropertyChanged += scheduler.OnAppointmentTextStylePropertyChanged;
            }

            if (scheduler.customScrollLayout != null)
            {
                scheduler.customScrollLayout.UpdateAppointmentTextStyleChange();
            }
            else
            {
                scheduler.UpdateAgendaView();
            }
        }
        private static void OnSchedulerAppointmentBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null)
            {
                return;
            }

            if (scheduler.appointments?.Count > 0)
            {
                scheduler.UpdateSchedulerAppointmentBackgroundCollection(scheduler.appointments, (Color)oldValue);
            }
        }

        private static void OnAppointmentBorderStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            SchedulerViewHelper.SetParent(oldValue as Element, newValue as Element, scheduler);
            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }

            if (oldValue is SchedulerAppointmentBorderStyle oldAppointmentBorderStyle)
            {
                oldAppointmentBorderStyle.PropertyChanged -= scheduler.OnAppointmentBorderStylePropertyChanged;
            }
            if (newValue is SchedulerAppointmentBorderStyle newAppointmentBorderStyle)
            {
                newAppointmentBorderStyle.PropertyChanged += scheduler.OnAppointmentBorderStylePropertyChanged;
            }
            if (scheduler.customScrollLayout != null)
            {
                scheduler.customScrollLayout.UpdateAppointmentTextStyleChange();
            }
            else
            {
                scheduler.UpdateAgendaView();
            }
        }


        private static void OnSelectedDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null)
            {
                return;
            }
            if (!scheduler.isInternalSelectionChange)
            {
                var selectedResource = scheduler.ResourceView.SelectedResourceId != null ? 
                    scheduler.resourceManager?.Resources.FirstOrDefault(r => r.Id.Equals(scheduler.ResourceView.SelectedResourceId)) : null;

                var args = new SchedulerSelectionChangedEventArgs { NewValue = scheduler.SelectedDate, OldValue = (DateTime?)oldValue, NewResource = selectedResource, OldResource = selectedResource };

                ((IAppointmentViewInfo)scheduler).TriggerSelectionChangedCommand(args);
            }
            scheduler.customScrollLayout?.UpdateSelection();
        }

        private static void OnDisplayDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || ((scheduler.customScrollLayout == null && scheduler.agendaScrollView == null) || (oldValue.Equals(newValue))))
            {
                return;
            }
            
            var displayDate = (DateTime)newValue;

            if (scheduler.internalDisplayDate.HasValue && displayDate == scheduler.internalDisplayDate.Value)
            {
                return;
            }

            scheduler.internalDisplayDate = scheduler.DisplayDate;

            if (scheduler.customScrollLayout != null)
            {
                if (displayDate.Date == ((DateTime)oldValue).Date)
                {
                    scheduler.customScrollLayout.UpdateScrollPosition(displayDate);
                }
                else
                {
                    scheduler.customScrollLayout.UpdateDisplayDate(displayDate, true);
                    scheduler.customScrollLayout.UpdateOpacityAnimation("DisplayDateSwitchingAnimation");
                }
            }
            else if (scheduler.agendaScrollView != null)
            {
                scheduler.agendaScrollView.UpdateDisplayDate(displayDate);
            }
        }

        private static void OnMinMaxDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null)
            {
                return;
            }
            if (scheduler.calendarViewDropDown != null)
            {
                scheduler.calendarViewDropDown.UpdateMinDate(scheduler.MinimumDateTime);
                scheduler.calendarViewDropDown.UpdateMaxDate(scheduler.MaximumDateTime);
            }
            if (scheduler.customScrollLayout != null)
            {
                scheduler.customScrollLayout.UpdateMinMaxDateChange((DateTime)newValue, (DateTime)oldValue);
            }
            else if (scheduler.agendaScrollView != null)
            {
                scheduler.agendaScrollView.UpdateMinDate(scheduler.MinimumDateTime);
                scheduler.agendaScrollView.UpdateMaxDate(scheduler.MaximumDateTime);
            }
        }

        private static void OnTimeZoneChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }
            if (scheduler.customScrollLayout != null)
            {
                if (scheduler.appointments != null && scheduler.appointments.Count > 0)
                {
                    scheduler.UpdateVisibleAppointmentsTimeZone(scheduler.appointments);
                }
                scheduler.customScrollLayout.UpdateTimeZoneChange();
            }
            else if (scheduler.agendaScrollView != null)
            {
                if (scheduler.appointments != null && scheduler.appointments.Count > 0)
                {
                    scheduler.agendaScrollView.UpdateTimeZone();
                }
            }

        }

        private static void OnShowNaviagationArrowsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || scheduler.headerLayout == null)
            {
                return;
            }
            scheduler.headerLayout.UpdateNavigationArrow();
            if (scheduler != null)
            {
                scheduler.headerLayout?.UpdateResponsiveView();
            }
        }

        private static void OnShowDatePickerButtonChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || scheduler.headerLayout == null)
            {
                return;
            }
            scheduler.headerLayout.UpdateHeaderPopUpView();
        }

        private static void OnShowTodayButtonChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || scheduler.headerLayout == null)
            {
                return;
            }
            scheduler.headerLayout.UpdateTodayButton();
            if (scheduler != null)
            {
                scheduler.headerLayout?.UpdateResponsiveView();
            }
        }

        private static void OnEnableReminderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler != null && scheduler.ReminderManager != null && scheduler.IsLoaded)
            {
                if ((bool)newValue)
                {
                    scheduler.ReminderManager.TriggerReminder();
                }
                else
                {
                    scheduler.ReminderManager.StopReminderTimer();
                }
            }
        }

        private static void OnAllowAppointmentDragPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler != null && scheduler.IsLoaded)
            {
                if ((bool)newValue)
                {
                    if (scheduler.dragAndDropController == null)
                    {
                        scheduler.dragAndDropController = new DragAndDropController(scheduler);
                    }
                }
                else if (scheduler.dragAndDropController != null)
                {
                    scheduler.dragAndDropController = null;
                }
            }
        }

        static void OnIsAppointmentToolTipEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }
            scheduler.UpdateAppointmentToolTipView();
        }

        static void OnAppointmentToolTipSettingsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            SchedulerViewHelper.SetParent(oldValue as Element, newValue as Element, scheduler);
        }

        static void OnAppointmentResizeSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            SchedulerViewHelper.SetParent(oldValue as Element, newValue as Element, scheduler);
        }

        private static void OnAppointmentEditorColorPickerBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorColorPickerBackground();
        }

        private static void OnAppointmentEditorContentTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorContentTextColor();
        }

        private static void OnAppointmentEditorLabelTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorLabelTextColor();
        }

        private static void OnAppointmentEditorMobileBorderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorMobileBorderColor();
        }

        private static void OnAppointmentEditorReminderBorderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorReminderBorderColor();
        }

        private static void OnAppointmentEditorReminderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorReminderColor();
        }

        private static void OnAppointmentEditorDesktopHeaderBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorDesktopHeaderBackground();
        }

        private static void OnAppointmentEditorMobileHeaderBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorMobileHeaderBackground();
        }

        private static void OnAppointmentEditorMobileContentBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || scheduler.AppointmentEditorController == null)
            {
                return;
            }

            scheduler.AppointmentEditorController.UpdateAppointmentEditorMobileContentBackground();
        }

        private static void OnSuspendAppointmentsUpdatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }

            if (!scheduler.SuspendAppointmentUpdate)
            {
                if (scheduler.customScrollLayout != null)
                {
                    ((IScheduler)scheduler).UpdateVisibleAppointment();
                    if (scheduler.View == SchedulerView.Month && scheduler.MonthView.CellTemplate != null)
                    {
                        scheduler.customScrollLayout?.UpdateMonthAppointmentChange(null, null,
                            "Reset", true);
                    }
                }
                else if (scheduler.agendaScrollView != null)
                {
                    scheduler.AgendaAppointmentCollectionChanged(null,
                        NotifyCollectionChangedAction.Reset, null);
                }
            }
        }

        private static void OnShowBusyIndicatoryChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }
            var aptInfo = (IScheduler)scheduler;
            var position = scheduler.agendaScrollView?.ScrollY ?? 0;
            if ((bool)newValue)
            {
                if (scheduler.View == SchedulerView.Agenda)
                {
                    if (position <= 0)
                    {
                        ((IAppointmentViewInfo)aptInfo).StartBusyIndicator(LayoutOptions.Start, false);
                    }
                    else
                    {
                        ((IAppointmentViewInfo)aptInfo).StartBusyIndicator(LayoutOptions.End, false);
                    }

                    return;
                }
                ((IAppointmentViewInfo)aptInfo).StartBusyIndicator(null, false);
            }
            else
            {
                aptInfo.StopBusyIndicator();
            }

        }

        private static void OnBusyIndicatorTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }

            scheduler.RemoveBusyIndicatorLayout();
            scheduler.AddBusyIndicatorLayout();
        }

        private static void OnCellBorderBrushChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || (scheduler.customScrollLayout == null && scheduler.agendaScrollView == null))
            {
                return;
            }

            if (scheduler.customScrollLayout != null)
            {
                scheduler.customScrollLayout.UpdateCellBorderColorChange();
                if(scheduler.resourceHeaderControl != null)
                {
                    scheduler.resourceHeaderControl?.UpdatePropertyChanges("CellBorderBrush");
                }
            }
            else if (scheduler.agendaScrollView != null)
            {
                scheduler.agendaScrollView.UpdateCellBorderColor();
            }
            if (scheduler != null)
            {
                scheduler.headerLayout?.UpdateResponsiveView();
            }
        }

        private static void OnTodayHighlightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || ((scheduler.customScrollLayout == null && scheduler.agendaScrollView == null) || (scheduler.headerLayout == null)))
            {
                return;
            }

            if (scheduler.customScrollLayout != null)
            {
                scheduler.customScrollLayout.UpdateTodayStyles();
            }
            else if (scheduler.agendaScrollView != null)
            {
                scheduler.agendaScrollView.UpdateTodayStyle();
            }

            scheduler.allowedViewDropDown?.UpdateStyle();
            if (scheduler != null)
            {
                scheduler.headerLayout?.UpdateResponsiveView();
            }
        }

        private static void OnTodayTextStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            SchedulerViewHelper.SetParent(oldValue as Element, newValue as Element, scheduler);

            if (scheduler == null || (scheduler.customScrollLayout==null && scheduler.agendaScrollView == null))
            {
                return;
            }
            if (oldValue is SchedulerTextStyle data)
            {
                data.PropertyChanged -= scheduler.OnTodayTextStylePropertyChanged;
            }

            if (newValue is SchedulerTextStyle data1)
            {
                data1.PropertyChanged += scheduler.OnTodayTextStylePropertyChanged;
            }


            if (scheduler.customScrollLayout != null)
            {
                scheduler.customScrollLayout.UpdateTodayStyles();
            }
            else if (scheduler.agendaScrollView != null)
            {
                scheduler.agendaScrollView.UpdateTodayStyle();
            }

        }

        private static void OnDisableDateStyleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;

            SchedulerViewHelper.SetParent(oldValue as Element, newValue as Element, scheduler);

            if (scheduler == null || scheduler.customScrollLayout == null)
            {
                return;
            }
            if (oldValue is SchedulerTextStyle data)
            {
                data.PropertyChanged -= scheduler.OnDisabledDateTextStylePropertyChanged;
            }

            if (newValue is SchedulerTextStyle data1)
            {
                data1.PropertyChanged += scheduler.OnDisabledDateTextStylePropertyChanged;
            }



            scheduler.customScrollLayout.UpdateDisableDatesStyle();
        }

        private static void OnDisableDateBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || scheduler.customScrollLayout == null)
            {
                return;
            }
            scheduler.customScrollLayout.UpdateDisableDatesStyle();
        }

        private static void OnSelectionColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler == null || scheduler.customScrollLayout == null)
            {
                return;
            }
            scheduler.customScrollLayout.UpdateSelectionBorderBrushChange();
        }

        private static void OnAllowAppointmentResizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var scheduler = bindable as SfScheduler;
            if (scheduler != null && scheduler.IsLoaded)
            {
                if ((bool)newValue)
                {
                    if (scheduler.appointmentResizingController == null)
                    {
                        scheduler.appointmentResizingController = new AppointmentResizingController(scheduler);
                    }
                }
                else if (scheduler.appointmentResizingController != null)
                {
                    scheduler.appointmentResizingController = null;
                }
            }
        }

        #endregion
    }
}
