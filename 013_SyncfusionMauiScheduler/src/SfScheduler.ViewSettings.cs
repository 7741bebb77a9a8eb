/*
 * Keeps the scheduler's layouts in step with its view settings objects: property-change
 * notifications from the month, agenda and days view settings are matched by property name and
 * routed to the scroll layout, agenda scroll view, header or view header. When a nested settings
 * or text-style object is replaced, its handler is removed from the old instance and added to the
 * new one, so the layouts keep hearing about the current objects. Agenda appointment collection
 * and property changes are forwarded to the agenda scroll view when it exists. The rest binds
 * theme resources, assigns settings parents, recomputes flow direction and swaps appointment
 * backgrounds that still carry a theme color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System.Collections.Specialized;
using Syncfusion.Maui.Picker;
using Color = Microsoft.Maui.Graphics.Color;
using Rect = Microsoft.Maui.Graphics.Rect;
using System.Collections.ObjectModel;
using PopupLayout = Syncfusion.Maui.Popup.PopupLayout;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.Calendar;
using FlowDirection = Microsoft.Maui.FlowDirection;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Scheduler.Internals;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represents a control that displays a scheduler.
    /// </summary>
    public partial class SfScheduler : View, IHeader, ISchedulerTouchGesture, ISchedulerCommon, IWeekHeader, IScheduler,
                                 ISchedulerViewInfo, IViewHeader, IDragAndDropInfo, IReminderInfo, IAppointmentViewInfo,
                                 IInteractionInfo, IResourceViewInfo, ISchedulerKeyListener, IResourceViewMobileInteraction,
                                 IAgendaViewInfo, IParentThemeElement
    {
        /// <summary>
        /// Dispatches on e.PropertyName. Branches that end in return (visible weeks, indicator
        /// settings, inline view, non-working days) skip the general UpdateMonthViewSettingsChange
        /// call at the end. Every other name, including ones not matched here, falls through to
        /// that call.
        /// </summary>
        private void OnMonthViewSettingsPropertyChanged(object? sender, SchedulerPropertyChangedEventArgs e)
        {
            // A change in week count only needs the week rows relaid out, so the general month
            // refresh is skipped.
            if (e.PropertyName == nameof(SchedulerMonthView.NumberOfVisibleWeeks))
            {
                this.customScrollLayout?.UpdateNumberOfVisibleWeeksChange();
                return;
            }
            else if (e.PropertyName == nameof(SchedulerMonthView.NavigationDirection))
            {
                // Vertical navigation in month view uses the scheduler-level view header in place
                // of the header template inside the scroll layout. Any other case takes the else
                // branch, including a vertical direction while View is not Month.
                if (this.View == SchedulerView.Month && this.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical)
                {
                    this.customScrollLayout?.RemoveMonthViewHeaderTemplate();
                    this.AddViewHeader();
                }
                else
                {
                    this.customScrollLayout?.AddMonthViewHeaderTemplate();
                    this.RemoveViewHeader();
                }

                // Both branches refresh the navigation arrows and today button, because their
                // state depends on the navigation direction.
                this.headerLayout?.UpdateNavigationArrow();
                this.headerLayout?.UpdateTodayButton();

                // In the horizontal resource view on desktop, the resource layout is rebuilt for
                // the current view and the resource header is redrawn to match the new direction.
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this))
                {
                    ((IResourceViewInfo)this).UpdateResourceLayout(this.View);
                    this.customScrollLayout?.UpdateResourceHeaderView();
                }
            }
            else if (e.PropertyName == nameof(this.MonthView.CellStyle))
            {
                // The old cell style and its nested text styles are unhooked first, so a replaced
                // style no longer triggers redraws. Handlers are only added to nested styles that
                // are non-null at this moment.
                if (e.OldValue is SchedulerMonthCellStyle oldValue)
                {
                    oldValue.SchedulerPropertyChanged -= this.OnMonthCellStylePropertyChanged;
                    if (oldValue.TextStyle != null)
                    {
                        oldValue.TextStyle.PropertyChanged -= this.OnMonthTextStylePropertyChanged;
                    }

                    // Leading and trailing month text styles share one handler, so both
                    // unsubscriptions target OnLeadingOrTrailingTextStyleChanged.
                    if (oldValue.LeadingMonthTextStyle != null)
                    {
                        oldValue.LeadingMonthTextStyle.PropertyChanged -= this.OnLeadingOrTrailingTextStyleChanged;
                    }

                    if (oldValue.TrailingMonthTextStyle != null)
                    {
                        oldValue.TrailingMonthTextStyle.PropertyChanged -= this.OnLeadingOrTrailingTextStyleChanged;
                    }
                    if (oldValue.NonWorkingDaysTextStyle != null)
                    {
                        oldValue.NonWorkingDaysTextStyle.PropertyChanged -= this.OnMonthNonWorkingDaysTextStylePropertyChanged;
                    }
                }

                // A null new cell style leaves nothing subscribed. The month view then falls
                // through to the general refresh below.
                if (this.MonthView.CellStyle != null)
                {
                    this.MonthView.CellStyle.SchedulerPropertyChanged += this.OnMonthCellStylePropertyChanged;

                    if (this.MonthView.CellStyle.TextStyle != null)
                    {
                        this.MonthView.CellStyle.TextStyle.PropertyChanged += this.OnMonthTextStylePropertyChanged;
                    }

                    if (this.MonthView.CellStyle.LeadingMonthTextStyle != null)
                    {
                        this.MonthView.CellStyle.LeadingMonthTextStyle.PropertyChanged += this.OnLeadingOrTrailingTextStyleChanged;
                    }

                    if (this.MonthView.CellStyle.TrailingMonthTextStyle != null)
                    {
                        this.MonthView.CellStyle.TrailingMonthTextStyle.PropertyChanged += this.OnLeadingOrTrailingTextStyleChanged;
                    }

                    if (this.MonthView.CellStyle.NonWorkingDaysTextStyle != null)
                    {
                        this.MonthView.CellStyle.NonWorkingDaysTextStyle.PropertyChanged += this.OnMonthNonWorkingDaysTextStylePropertyChanged;
                    }
                }
            }
            else if (e.PropertyName == nameof(this.MonthView.ViewHeaderSettings))
            {
                // Only DayTextStyle is tracked for the month view header. The days view header
                // below also tracks DateTextStyle.
                if (e.OldValue is SchedulerViewHeaderSettings oldValue)
                {
                    oldValue.SchedulerPropertyChanged -= this.OnMonthViewHeaderPropertyChanged;
                    if (oldValue.DayTextStyle != null)
                    {
                        oldValue.DayTextStyle.PropertyChanged -= this.OnMonthViewHeaderTextStyleChanged;
                    }
                }

                if (this.MonthView.ViewHeaderSettings != null)
                {
                    this.MonthView.ViewHeaderSettings.SchedulerPropertyChanged += this.OnMonthViewHeaderPropertyChanged;
                    if (this.MonthView.ViewHeaderSettings.DayTextStyle != null)
                    {
                        this.MonthView.ViewHeaderSettings.DayTextStyle.PropertyChanged += this.OnMonthViewHeaderTextStyleChanged;
                    }
                }
            }
            else if (e.PropertyName == nameof(this.MonthView.AppointmentIndicatorCount) || e.PropertyName == nameof(this.MonthView.AppointmentIndicatorSize)
                    || e.PropertyName == nameof(this.MonthView.AppointmentIndicatorRenderMode) || e.PropertyName == nameof(this.MonthView.AppointmentIndicatorStrokeThickness))
            {
                // Any of the four indicator properties (count, size, render mode, stroke
                // thickness) goes to the same recalculation, and the general refresh is skipped.
                this.UpdateAppointmentIndicatorCountChanged();
                return;
            }
            else if (e.PropertyName == nameof(this.MonthView.ShowAppointmentsInline))
            {
                // Toggling inline display removes any inline appointment view that is currently
                // shown, and nothing else is refreshed.
                this.RemoveMonthInlineAppointmentView();
                return;
            }
            else if (e.PropertyName == nameof(this.MonthView.MonthInlineViewItemTemplate) ||
                     e.PropertyName == nameof(this.MonthView.MonthInlineViewStyle))
            {
                // The type test only matches when the replaced value was an inline view style. For
                // a MonthInlineViewItemTemplate change, OldValue is the template, so this block is
                // skipped.
                if (e.OldValue is MonthInlineViewStyle inlineViewStyle)
                {
                    inlineViewStyle.SchedulerPropertyChanged -= this.MonthInlineViewStyleSchedulerPropertyChanged;
                    if (inlineViewStyle.TextStyle != null)
                    {
                        // TextStyle and NoEventsTextStyle both route to
                        // OnMonthAppointmentInlineViewStylePropertyChanged.
                        inlineViewStyle.TextStyle.PropertyChanged -= this.OnMonthAppointmentInlineViewStylePropertyChanged;
                    }

                    if (inlineViewStyle.NoEventsTextStyle != null)
                    {
                        inlineViewStyle.NoEventsTextStyle.PropertyChanged -= this.OnMonthAppointmentInlineViewStylePropertyChanged;
                    }
                }

                if (this.MonthView.MonthInlineViewStyle != null)
                {
                    this.MonthView.MonthInlineViewStyle.SchedulerPropertyChanged += this.MonthInlineViewStyleSchedulerPropertyChanged;
                    if (this.MonthView.MonthInlineViewStyle.TextStyle != null)
                    {
                        this.MonthView.MonthInlineViewStyle.TextStyle.PropertyChanged += this.OnMonthAppointmentInlineViewStylePropertyChanged;
                    }

                    if (this.MonthView.MonthInlineViewStyle.NoEventsTextStyle != null)
                    {
                        this.MonthView.MonthInlineViewStyle.NoEventsTextStyle.PropertyChanged += this.OnMonthAppointmentInlineViewStylePropertyChanged;
                    }
                }

                // The property name is passed on so the layout can tell a template change from a
                // style change.
                this.customScrollLayout?.UpdateMonthAppointmentInlineViewSettingsChange(e.PropertyName);
                return;
            }
            else if (e.PropertyName == nameof(this.MonthView.NonWorkingDays) || e.PropertyName == nameof(this.MonthView.HideNonWorkingDays))
            {
                // Non-working days change which day columns are shown. Both the horizontal and
                // vertical header templates are refreshed, then the weeks are relaid out as for a
                // NumberOfVisibleWeeks change.
                this.customScrollLayout?.RefreshHorizontalViewHeaderTemplate();
                this.verticalMonthViewHeader?.RefreshVerticalViewHeaderTemplate();
                this.customScrollLayout?.UpdateNumberOfVisibleWeeksChange();
                return;
            }
            else if (e.PropertyName == nameof(this.MonthView.DateHorizontalAlignment))
            {
                // The current month drawable is redrawn for the new alignment, and then the code
                // continues to the general refresh without returning.
                UpdateCurrentMonthViewDrawable();
            }

            // These two flags tell the layout which of these properties changed. For any other
            // property that reaches this point, both are false.
            var appointmentDisplayModeValueChanged = e.PropertyName == nameof(this.MonthView.AppointmentDisplayMode);
            var showLeadingAndTrailingDates = e.PropertyName == nameof(this.MonthView.ShowLeadingAndTrailingDates);
            this.customScrollLayout?.UpdateMonthViewSettingsChange(appointmentDisplayModeValueChanged, showLeadingAndTrailingDates);
        }

        /// <summary>
        /// Rehooks nested header settings and text styles when they are replaced. Every path then
        /// ends in UpdateAgendaView, so any agenda property change refreshes the agenda, even one
        /// not matched here.
        /// </summary>
        private void OnAgendaViewSettingsChanged(object? sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SchedulerAgendaView.MonthHeaderSettings))
            {
                if (e.OldValue is SchedulerMonthHeaderSettings oldValue)
                {
                    // All agenda text styles, whichever header they belong to, use the single
                    // OnAgendaTextStyleChanged handler.
                    oldValue.SchedulerPropertyChanged -= this.OnAgendaMonthSettingsChanged;
                    if (oldValue.TextStyle != null)
                    {
                        oldValue.TextStyle.PropertyChanged -= this.OnAgendaTextStyleChanged;
                    }
                }
                // The new value is read from AgendaView rather than from the event args. A null
                // MonthHeaderSettings leaves no handler attached.
                var monthHeaderSettings = this.AgendaView.MonthHeaderSettings;
                if (monthHeaderSettings != null)
                {
                    monthHeaderSettings.SchedulerPropertyChanged += this.OnAgendaMonthSettingsChanged;
                    if (monthHeaderSettings.TextStyle != null)
                    {
                        monthHeaderSettings.TextStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                    }
                }
            }
            else if (e.PropertyName == nameof(SchedulerAgendaView.WeekHeaderSettings))
            {
                if (e.OldValue is SchedulerWeekHeaderSettings oldValue)
                {
                    oldValue.SchedulerPropertyChanged -= this.OnAgendaWeekSettingsChanged;
                    if (oldValue.TextStyle != null)
                    {
                        oldValue.TextStyle.PropertyChanged -= this.OnAgendaTextStyleChanged;
                    }
                }
                var weekHeaderSettings = this.AgendaView.WeekHeaderSettings;
                if (weekHeaderSettings != null)
                {
                    weekHeaderSettings.SchedulerPropertyChanged += this.OnAgendaWeekSettingsChanged;
                    if (weekHeaderSettings.TextStyle != null)
                    {
                        weekHeaderSettings.TextStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                    }
                }
            }
            else if (e.PropertyName == nameof(SchedulerAgendaView.DayHeaderSettings))
            {
                // Day header settings carry two text styles, DateTextStyle and DayTextStyle. Both
                // are moved from the old instance to the new one.
                if (e.OldValue is SchedulerDayHeaderSettings oldValue)
                {
                    oldValue.SchedulerPropertyChanged -= this.OnAgendaDaySettingsChanged;
                    if (oldValue.DateTextStyle != null)
                    {
                        oldValue.DateTextStyle.PropertyChanged -= this.OnAgendaTextStyleChanged;
                    }
                    if (oldValue.DayTextStyle != null)
                    {
                        oldValue.DayTextStyle.PropertyChanged -= this.OnAgendaTextStyleChanged;
                    }
                }
                var dayHeaderSettings = this.AgendaView.DayHeaderSettings;
                if (dayHeaderSettings != null)
                {
                    dayHeaderSettings.SchedulerPropertyChanged += this.OnAgendaDaySettingsChanged;
                    if (dayHeaderSettings.DateTextStyle != null)
                    {
                        dayHeaderSettings.DateTextStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                    }
                    if (dayHeaderSettings.DayTextStyle != null)
                    {
                        dayHeaderSettings.DayTextStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                    }
                }
            }
            else if (e.PropertyName == nameof(SchedulerAgendaView.NoEventsTextStyle))
            {
                // NoEventsTextStyle is a bare text style with no settings wrapper, so only its
                // PropertyChanged handler is moved.
                if (e.OldValue is SchedulerTextStyle oldValue)
                {
                    oldValue.PropertyChanged -= this.OnAgendaTextStyleChanged;
                }
                var noEventsTextStyle = this.AgendaView.NoEventsTextStyle;
                if (noEventsTextStyle != null)
                {
                    noEventsTextStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                }
            }
            else if (e.PropertyName == nameof(SchedulerAgendaView.HideEmptyDays))
            {
                // The scroll view's end date is updated first, because hiding empty days affects
                // it. The general refresh below then runs.
                this.agendaScrollView?.UpdateEndDate();
            }
            this.UpdateAgendaView();
        }

        /// <summary>
        /// Handles changes inside the current month header settings. A swapped TextStyle moves the
        /// text-style handler, and every change then refreshes the agenda.
        /// </summary>
        private void OnAgendaMonthSettingsChanged(object? sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SchedulerMonthHeaderSettings.TextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldValue)
                {
                    oldValue.PropertyChanged -= this.OnAgendaTextStyleChanged;
                }
                // The new style is read through AgendaView.MonthHeaderSettings, not from the
                // sender. A null TextStyle is left unsubscribed.
                var textStyle = this.AgendaView.MonthHeaderSettings.TextStyle;
                if (textStyle != null)
                {
                    textStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                }
            }
            this.UpdateAgendaView();
        }

        /// <summary>
        /// Handles changes inside the week header settings. It mirrors the month header handler,
        /// with WeekHeaderSettings.TextStyle as the rehooked style.
        /// </summary>
        private void OnAgendaWeekSettingsChanged(object? sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SchedulerWeekHeaderSettings.TextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldValue)
                {
                    oldValue.PropertyChanged -= this.OnAgendaTextStyleChanged;
                }
                var textStyle = this.AgendaView.WeekHeaderSettings.TextStyle;
                if (textStyle != null)
                {
                    textStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                }
            }
            this.UpdateAgendaView();
        }

        /// <summary>
        /// DateTextStyle and DayTextStyle are handled in separate branches, so only the style that
        /// changed is rehooked before the refresh.
        /// </summary>
        private void OnAgendaDaySettingsChanged(object? sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SchedulerDayHeaderSettings.DateTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldValue)
                {
                    oldValue.PropertyChanged -= this.OnAgendaTextStyleChanged;
                }
                var dateTextStyle = this.AgendaView.DayHeaderSettings.DateTextStyle;
                if (dateTextStyle != null)
                {
                    dateTextStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                }
            }
            else if (e.PropertyName == nameof(SchedulerDayHeaderSettings.DayTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldValue)
                {
                    oldValue.PropertyChanged -= this.OnAgendaTextStyleChanged;
                }
                var dateTextStyle = this.AgendaView.DayHeaderSettings.DayTextStyle;
                if (dateTextStyle != null)
                {
                    dateTextStyle.PropertyChanged += this.OnAgendaTextStyleChanged;
                }
            }
            this.UpdateAgendaView();
        }

        /// <summary>
        /// Only these five text properties trigger an agenda refresh. Any other property name
        /// raised by the text style is ignored.
        /// </summary>
        private void OnAgendaTextStyleChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SchedulerTextStyle.FontSize) ||
                e.PropertyName == nameof(SchedulerTextStyle.FontFamily) ||
                e.PropertyName == nameof(SchedulerTextStyle.FontAttributes) ||
                e.PropertyName == nameof(SchedulerTextStyle.TextColor) ||
                e.PropertyName == nameof(SchedulerTextStyle.FontAutoScalingEnabled))
            {
                this.UpdateAgendaView();
            }
        }

        /// <summary>
        /// Forwards a single appointment change to the agenda scroll view. Nothing happens when the
        /// agenda scroll view has not been created or while isBusy is set.
        /// </summary>
        private void AgendaAppointmentCollectionChanged(SchedulerAppointment appointment, NotifyCollectionChangedAction action, SchedulerAppointment? oldAppointment = null)
        {
            if (this.agendaScrollView == null || this.isBusy) return;

            if (action == NotifyCollectionChangedAction.Add && appointment != null)
            {
                // Add and Remove pass true as the second argument to the scroll view. A null
                // appointment makes each action fall through without effect.
                this.agendaScrollView.AddAppointment(appointment, true);
            }
            else if (action == NotifyCollectionChangedAction.Remove && appointment != null)
            {
                this.agendaScrollView.RemoveAppointment(appointment, true);
            }
            else if (action == NotifyCollectionChangedAction.Replace && appointment != null && oldAppointment != null)
            {
                // Replace needs both the new and the old appointment. If either is null, the
                // change is ignored.
                this.agendaScrollView.ReplaceAppointment(appointment, oldAppointment);
            }
            else if (action == NotifyCollectionChangedAction.Reset)
            {
                // Reset does not check the appointment and has the scroll view reload its
                // appointments. Move and other unlisted actions are ignored.
                this.agendaScrollView.ResetAppointments();
            }
        }

        private void OnAgendaAppointmentPropertyChanged(SchedulerAppointment appointment, string? propertyName, object? oldValue)
        {
            // The change is dropped when there is no agenda scroll view or the property name is
            // null. Otherwise the name and old value are passed through unchanged.
            if (this.agendaScrollView == null || propertyName == null) return;

            this.agendaScrollView.OnAppointmentPropertyChanged(appointment, propertyName, oldValue);
        }

        private void UpdateAgendaView()
        {
            // Null-guarded wrapper used by every agenda settings handler above, so those handlers
            // need no guard of their own.
            if (this.agendaScrollView == null) return;

            this.agendaScrollView.UpdateAgendaViewSettings();
        }

        private void UpdateSchedulerAppointmentBackground(SchedulerAppointment schedulerAppointment)
        {
            // Only runs when the themed appointment background differs from this fixed color
            // literal. An appointment whose solid brush still uses that literal is then given a
            // new brush in the themed color. Gradient or other brushes, and solid brushes of any
            // other color, are left unchanged.
            if (!this.SchedulerAppointmentBackground.Equals(Color.FromArgb("#6750A4")))
            {
                if (schedulerAppointment.Background is SolidColorBrush solidColorBrush &&
                    solidColorBrush.Color.Equals(Color.FromArgb("#6750A4")))
                {
                    schedulerAppointment.Background = new SolidColorBrush(this.SchedulerAppointmentBackground);
                }
            }
        }

        /// <summary>
        /// Compares each appointment against the theme color passed in, not the literal above. When
        /// the theme color changes, appointments still painted in the previous theme color move to
        /// the new one, and colors set by the user stay.
        /// </summary>
        private void UpdateSchedulerAppointmentBackgroundCollection(List<SchedulerAppointment> appointments, Color oldThemeColor)
        {
            foreach (var item in appointments)
            {
                if (item.Background is SolidColorBrush solidColorBrush &&
                                solidColorBrush.Color.Equals(oldThemeColor))
                {
                    item.Background = new SolidColorBrush(this.SchedulerAppointmentBackground);
                }
            }
        }

        /// <summary>
        /// Assigns this scheduler as the Parent of each view settings and style object listed here.
        /// </summary>
        private void SetSettingsParent()
        {
            this.HeaderView.Parent = this;
            this.DaysView.Parent = this;
            this.TimelineView.Parent = this;
            this.AgendaView.Parent = this;
            this.MonthView.Parent = this;
            this.ResourceView.Parent = this;
            this.WeekNumberStyle.Parent = this;
            this.AppointmentBorderStyle.Parent = this;
            this.AppointmentTextStyle.Parent = this;
            this.DisabledDateTextStyle.Parent = this;
            this.TodayTextStyle.Parent = this;
            this.AppointmentToolTipSettings.Parent = this;
            this.AppointmentResizeSettings.Parent = this;
            this.ContextMenuTextStyle.Parent = this;
        }

        private void InitializeThemeResources()
        {
            // The scheduler's theme is registered under its theme key first. The lines below then
            // bind each color property to a dynamic resource key.
            ThemeElement.InitializeThemeResources(this, "SfSchedulerTheme");

            // SetDynamicResource keeps each property linked to its resource key, so the property
            // updates whenever the resource with that key changes at run time.
            this.SetDynamicResource(SchedulerHoverColorProperty ,"SfSchedulerHoverColor");
            this.SetDynamicResource(MoreAppointmentIndicatorColorProperty, "SfSchedulerNormalMoreAppointmentIndicatorColor");
            this.SetDynamicResource(AgendaViewAppointmentTextColorProperty, "SfSchedulerNormalAgendaViewAppointmentTextColor");
            this.SetDynamicResource(SchedulerAppointmentBackgroundProperty, "SfSchedulerNormalAppointmentBackground");
            this.SetDynamicResource(AppointmentEditorColorPickerBackgroundProperty, "SfSchedulerNormalAppointmentEditorColorPickerBackground");
            this.SetDynamicResource(AppointmentEditorContentTextColorProperty, "SfSchedulerNormalAppointmentEditorContentTextColor");
            this.SetDynamicResource(AppointmentEditorLabelTextColorProperty, "SfSchedulerNormalAppointmentEditorLabelTextColor");
            this.SetDynamicResource(AppointmentEditorMobileBorderColorProperty, "SfSchedulerNormalAppointmentEditorMobileBorderColor");
            this.SetDynamicResource(AppointmentEditorReminderBorderColorProperty, "SfSchedulerNormalAppointmentEditorReminderBorderColor");
            this.SetDynamicResource(AppointmentEditorReminderTextColorProperty, "SfSchedulerNormalAppointmentEditorReminderTextColor");
            this.SetDynamicResource(AppointmentEditorReminderIconColorProperty, "SfSchedulerNormalAppointmentEditorReminderIconColor");
            this.SetDynamicResource(AppointmentEditorReminderDisabledColorProperty, "SfSchedulerNormalAppointmentEditorReminderDisabledColor");
            this.SetDynamicResource(AppointmentEditorDesktopHeaderBackgroundProperty, "SfSchedulerNormalAppointmentEditorDesktopHeaderBackground");
            this.SetDynamicResource(AppointmentEditorMobileHeaderBackgroundProperty, "SfSchedulerNormalAppointmentEditorMobileHeaderBackground");
            this.SetDynamicResource(AppointmentEditorMobileContentBackgroundProperty, "SfSchedulerNormalAppointmentEditorMobileContentBackground");
            this.SetDynamicResource(ContextMenuBackgroundProperty, "SfSchedulerContextMenuBackground");
        }

        /// <summary>
        /// Decides right-to-left from the scheduler and its CalendarType and stores the result in
        /// isRTLLayout. It pushes the value to SchedulerLayout, then to the header, view drop-down,
        /// calendar drop-down and appointment editor. Those later parts are skipped by the
        /// null-conditional calls when they do not exist yet.
        /// </summary>
        private void UpdateFlowDirection()
        {
            this.isRTLLayout = SchedulerViewHelper.IsRTL(this, this.CalendarType);
            this.SchedulerLayout.UpdateFlowDirection(isRTLLayout);
            this.headerLayout?.UpdateHeaderLayoutFlowDirection();
            this.allowedViewDropDown?.UpdateDropDownLayoutFlowDirection();
            this.calendarViewDropDown?.UpdateCalendarFlowDirection(this.isRTLLayout);
            this.AppointmentEditorController?.UpdatePopupEditorFlowDirection(isRTLLayout);
        }

        /// <summary>
        /// Rehooks the nested days view styles and the time region collection. The vertical
        /// time-slot refresh at the end runs only when the current view is a vertical time-slot
        /// view.
        /// </summary>
        private void OnDayViewSettingsPropertyChanged(object? sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SchedulerDaysView.TimeRulerTextStyle))
            {
                // The time ruler text style has no settings wrapper, so only its PropertyChanged
                // handler is moved to the new instance.
                if (e.OldValue is SchedulerTextStyle oldValue)
                {
                    oldValue.PropertyChanged -= this.OnDayTimeRulerTextStyleChanged;
                }

                if (this.DaysView.TimeRulerTextStyle != null)
                {
                    this.DaysView.TimeRulerTextStyle.PropertyChanged += this.OnDayTimeRulerTextStyleChanged;
                }
            }
            else if (e.PropertyName == nameof(SchedulerDaysView.ViewHeaderSettings))
            {
                // Unlike the month view header, the days view header tracks both DayTextStyle and
                // DateTextStyle, and both use OnDayViewHeaderTextStyleChanged.
                if (e.OldValue is SchedulerViewHeaderSettings oldValue)
                {
                    oldValue.SchedulerPropertyChanged -= this.OnDayViewHeaderPropertyChanged;
                    if (oldValue.DayTextStyle != null)
                    {
                        oldValue.DayTextStyle.PropertyChanged -= this.OnDayViewHeaderTextStyleChanged;
                    }

                    if (oldValue.DateTextStyle != null)
                    {
                        oldValue.DateTextStyle.PropertyChanged -= this.OnDayViewHeaderTextStyleChanged;
                    }
                }

                if (this.DaysView.ViewHeaderSettings != null)
                {
                    this.DaysView.ViewHeaderSettings.SchedulerPropertyChanged += this.OnDayViewHeaderPropertyChanged;
                    if (this.DaysView.ViewHeaderSettings.DayTextStyle != null)
                    {
                        this.DaysView.ViewHeaderSettings.DayTextStyle.PropertyChanged += this.OnDayViewHeaderTextStyleChanged;
                    }

                    if (this.DaysView.ViewHeaderSettings.DateTextStyle != null)
                    {
                        this.DaysView.ViewHeaderSettings.DateTextStyle.PropertyChanged += this.OnDayViewHeaderTextStyleChanged;
                    }
                }
            }
            else if (e.PropertyName == nameof(SchedulerDaysView.TimeRegions))
            {
                // The old collection's CollectionChanged handler is removed so its edits no longer
                // reach the days view.
                if (e.OldValue is ObservableCollection<SchedulerTimeRegion> oldValue)
                {
                    oldValue.CollectionChanged -= this.OnDaysTimeRegionsCollectionChanged;
                }
                if (this.DaysView.TimeRegions != null)
                {
                    // The new regions are processed with the scheduler's TimeZone before the
                    // collection handler is attached. A null TimeRegions value leaves nothing
                    // subscribed.
                    TimeRegionHelper.UpdateTimeRegions(this.TimeZone, this.DaysView.TimeRegions);
                    this.DaysView.TimeRegions.CollectionChanged += this.OnDaysTimeRegionsCollectionChanged;
                }
            }
            else if (e.PropertyName == nameof(SchedulerDaysView.TimeRulerWidth))
            {
                // The time ruler width change is sent to the layout whatever the current view is,
                // before the view check below.
                this.customScrollLayout?.UpdateTimeRulerWidthChange();
            }

            // For any other view, the handlers are still rehooked above, but the time-slot layout
            // refresh is skipped.
            if(!SchedulerViewHelper.IsVerticalTimeSlotView(this.View))
            {
                return;
            }

            // The changed property name is passed on, so the layout can limit its update to that
            // setting.
            this.customScrollLayout?.UpdateTimeSlotSettingsChange(e.PropertyName, false);
        }
    }
}
