/*
 * Keeps the scheduler's drawing in step with its style and settings objects. Handlers for
 * settings-level change events move PropertyChanged subscriptions from an old nested text style,
 * header settings object or time region collection to the new one, then ask a layout to redraw or
 * re-measure the affected part. Most handlers check the active View first and return early when
 * the changed settings belong to a view that is not on screen. Drawing goes through
 * customScrollLayout for date-based views and agendaScrollView for the agenda.
 * OnSchedulerViewChanged creates one of these and removes the other, so calls reach them, and
 * headerLayout, through null-conditional access.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Themes;
using System.ComponentModel;
using Syncfusion.Maui.Calendar;
using System.Collections.ObjectModel;
using Syncfusion.Maui.Popup;
namespace Syncfusion.Maui.Scheduler
{
    public partial class SfScheduler : View, ISchedulerTouchGesture, ISchedulerCommon, IWeekHeader, IScheduler, ISchedulerViewInfo, IViewHeader, IDragAndDropInfo, IReminderInfo, IAppointmentViewInfo, IInteractionInfo, IResourceViewInfo, ISchedulerKeyListener, IResourceViewMobileInteraction, IAgendaViewInfo
    {
        /// <summary>
        /// Keeps handlers attached only to the timeline style objects currently in use, by
        /// detaching from e.OldValue and attaching to the new value. Without the detach, a replaced
        /// style object that is still referenced elsewhere would keep refreshing this scheduler.
        /// After this bookkeeping, every property change, including those with no subscription
        /// step, falls through to the time-slot refresh when a timeline view is shown.
        /// </summary>
        void OnTimelineViewSettingsPropertyChanged(object sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TimelineView.TimeRulerTextStyle))
            {
                // The type pattern skips the detach when OldValue is null or not a text style, so
                // the first assignment needs no special case.
                if (e.OldValue is SchedulerTextStyle oldTimeRulerTextStyle)
                    oldTimeRulerTextStyle.PropertyChanged -= OnTimelineTimeRulerTextStyleChanged;

                if (TimelineView.TimeRulerTextStyle != null)
                    TimelineView.TimeRulerTextStyle.PropertyChanged += OnTimelineTimeRulerTextStyleChanged;
            }
            else if (e.PropertyName == nameof(TimelineView.ViewHeaderSettings))
            {
                // Replaced header settings lose three handlers: the settings-level one and the
                // shared one on both its day and date text styles.
                if (e.OldValue is SchedulerViewHeaderSettings oldViewHeaderSettings)
                {
                    oldViewHeaderSettings.SchedulerPropertyChanged -= OnTimelineViewHeaderPropertyChanged;

                    if (oldViewHeaderSettings.DayTextStyle != null)
                        oldViewHeaderSettings.DayTextStyle.PropertyChanged -= OnTimelineViewHeaderTextStyleChanged;

                    if (oldViewHeaderSettings.DateTextStyle != null)
                        oldViewHeaderSettings.DateTextStyle.PropertyChanged -= OnTimelineViewHeaderTextStyleChanged;
                }

                // Mirrors the detach step above so the new settings object and both of its text
                // styles report changes. A null text style is simply left without a handler.
                if (TimelineView.ViewHeaderSettings != null)
                {
                    TimelineView.ViewHeaderSettings.SchedulerPropertyChanged += OnTimelineViewHeaderPropertyChanged;

                    if (TimelineView.ViewHeaderSettings.DayTextStyle != null)
                        TimelineView.ViewHeaderSettings.DayTextStyle.PropertyChanged += OnTimelineViewHeaderTextStyleChanged;

                    if (TimelineView.ViewHeaderSettings.DateTextStyle != null)
                        TimelineView.ViewHeaderSettings.DateTextStyle.PropertyChanged += OnTimelineViewHeaderTextStyleChanged;
                }
            }
            else if (e.PropertyName == nameof(TimelineView.TimeRegions))
            {
                // The as-cast gives null for a missing or differently typed old collection, and
                // the detach is then skipped.
                ObservableCollection<SchedulerTimeRegion>? oldTimeRegions = e.OldValue as ObservableCollection<SchedulerTimeRegion>;
                if (oldTimeRegions != null)
                {
                    oldTimeRegions.CollectionChanged -= OnTimelineTimeRegionsCollectionChanged;
                }

                if (TimelineView.TimeRegions != null)
                {
                    // The new regions are passed through TimeRegionHelper with the scheduler's
                    // TimeZone before the collection handler is attached. Items added later are
                    // handled by OnTimelineTimeRegionsCollectionChanged.
                    TimeRegionHelper.UpdateTimeRegions(TimeZone, TimelineView.TimeRegions);
                    TimelineView.TimeRegions.CollectionChanged += OnTimelineTimeRegionsCollectionChanged;
                }
            }
            else if(e.PropertyName== nameof(TimelineView.TimeRulerHeight))
            {
                // The ruler height is pushed to the layout whatever the current view is. When a
                // timeline view is shown, the same change also reaches the time-slot refresh
                // below.
                customScrollLayout?.UpdateTimeRulerHeightChange();
            }

            // Timeline settings do not affect day, week or month drawing, so no refresh is needed
            // outside timeline views.
            if (!SchedulerViewHelper.IsTimelineView(View))
                return;

            // The timeline handlers pass true here, while OnDayTimeRulerTextStyleChanged passes
            // false for the vertical time-slot views.
            customScrollLayout?.UpdateTimeSlotSettingsChange(e.PropertyName!, true);
        }

        /// <summary>
        /// nameof yields only the last member name, so these branches compare against plain names
        /// such as "TextStyle". The normal and non-working-day text styles each get their own
        /// handler, while the leading and trailing month styles share one.
        /// </summary>
        void OnMonthCellStylePropertyChanged(object sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MonthView.CellStyle.TextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldtextStyle)
                    oldtextStyle.PropertyChanged -= OnMonthTextStylePropertyChanged;

                if (MonthView.CellStyle.TextStyle != null)
                    MonthView.CellStyle.TextStyle.PropertyChanged += OnMonthTextStylePropertyChanged;
            }
            else if (e.PropertyName == nameof(MonthView.CellStyle.LeadingMonthTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnLeadingOrTrailingTextStyleChanged;

                if (MonthView.CellStyle.LeadingMonthTextStyle != null)
                    MonthView.CellStyle.LeadingMonthTextStyle.PropertyChanged += OnLeadingOrTrailingTextStyleChanged;
            }
            else if (e.PropertyName == nameof(MonthView.CellStyle.TrailingMonthTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnLeadingOrTrailingTextStyleChanged;

                if (MonthView.CellStyle.TrailingMonthTextStyle != null)
                    MonthView.CellStyle.TrailingMonthTextStyle.PropertyChanged += OnLeadingOrTrailingTextStyleChanged;
            }
            else if (e.PropertyName == nameof(MonthView.CellStyle.NonWorkingDaysTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldtextStyle)
                    oldtextStyle.PropertyChanged -= OnMonthNonWorkingDaysTextStylePropertyChanged;

                if (MonthView.CellStyle.NonWorkingDaysTextStyle != null)
                    MonthView.CellStyle.NonWorkingDaysTextStyle.PropertyChanged += OnMonthNonWorkingDaysTextStylePropertyChanged;
            }

            // Only the month view draws cell styles, and only its visible child is invalidated.
            if (View != SchedulerView.Month)
                return;

            UpdateCurrentMonthViewDrawable();
        }

        /// <summary>
        /// A non-working-day text change only needs the visible month page redrawn, not a settings
        /// update.
        /// </summary>
        void OnMonthNonWorkingDaysTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            UpdateCurrentMonthViewDrawable();
        }

        void OnMonthTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            customScrollLayout?.UpdateMonthViewSettingsChange(false, false);
        }

        void OnLeadingOrTrailingTextStyleChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Leading and trailing dates are drawn only when ShowLeadingAndTrailingDates is on, so
            // their style changes are ignored otherwise.
            if (MonthView.ShowLeadingAndTrailingDates)
                customScrollLayout?.UpdateMonthViewSettingsChange(false, false);
        }

        void OnMonthAppointmentInlineViewStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // The changed property's name is passed on, so the inline view can react to that one
            // property.
            customScrollLayout?.UpdateMonthAppointmentInlineViewSettingsChange(e.PropertyName!);
        }

        /// <summary>
        /// Handles the month view header settings. The day text style subscription is moved to the
        /// new object, then a header update runs only while the month view is current.
        /// </summary>
        void OnMonthViewHeaderPropertyChanged(object sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MonthView.ViewHeaderSettings.DayTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnMonthViewHeaderTextStyleChanged;

                if (MonthView.ViewHeaderSettings.DayTextStyle != null)
                    MonthView.ViewHeaderSettings.DayTextStyle.PropertyChanged += OnMonthViewHeaderTextStyleChanged;
            }

            if (View != SchedulerView.Month)
                return;

            // The flag is true only for a Height change, letting the header tell size changes from
            // style-only changes.
            customScrollLayout?.UpdateViewHeader(e.PropertyName == nameof(SchedulerViewHeaderSettings.Height));

            // In the vertical resource month view, a header height change also affects the rest of
            // the layout, so the whole scheduler layout is measured again.
            if (SchedulerViewHelper.IsSchedulerResourceVerticalMonthView(this) && e.PropertyName == nameof(SchedulerViewHeaderSettings.Height))
                this.SchedulerLayout.InvalidateMeasure();
        }

        /// <summary>
        /// Both inline text styles share OnMonthAppointmentInlineViewStylePropertyChanged. The
        /// inline update below runs for every property and does not check the current view.
        /// </summary>
        void MonthInlineViewStyleSchedulerPropertyChanged(object sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MonthView.MonthInlineViewStyle.TextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnMonthAppointmentInlineViewStylePropertyChanged;

                if (MonthView.MonthInlineViewStyle.TextStyle != null)
                    MonthView.MonthInlineViewStyle.TextStyle.PropertyChanged += OnMonthAppointmentInlineViewStylePropertyChanged;
            }
            else if (e.PropertyName == nameof(MonthView.MonthInlineViewStyle.NoEventsTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnMonthAppointmentInlineViewStylePropertyChanged;

                if (MonthView.MonthInlineViewStyle.NoEventsTextStyle != null)
                    MonthView.MonthInlineViewStyle.NoEventsTextStyle.PropertyChanged += OnMonthAppointmentInlineViewStylePropertyChanged;
            }

            customScrollLayout?.UpdateMonthAppointmentInlineViewSettingsChange(e.PropertyName!);
        }

        /// <summary>
        /// Handles the days view header settings the same way as the timeline header does, but
        /// refreshes only while a vertical time-slot view such as day or week is current.
        /// </summary>
        void OnDayViewHeaderPropertyChanged(object sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DaysView.ViewHeaderSettings.DayTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnDayViewHeaderTextStyleChanged;

                if (DaysView.ViewHeaderSettings.DayTextStyle != null)
                    DaysView.ViewHeaderSettings.DayTextStyle.PropertyChanged += OnDayViewHeaderTextStyleChanged;
            }
            else if (e.PropertyName == nameof(DaysView.ViewHeaderSettings.DateTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnDayViewHeaderTextStyleChanged;

                if (DaysView.ViewHeaderSettings.DateTextStyle != null)
                    DaysView.ViewHeaderSettings.DateTextStyle.PropertyChanged += OnDayViewHeaderTextStyleChanged;
            }

            if (!SchedulerViewHelper.IsVerticalTimeSlotView(View))
                return;

            customScrollLayout?.UpdateViewHeader(e.PropertyName == nameof(SchedulerViewHeaderSettings.Height));
        }

        /// <summary>
        /// Timeline counterpart of OnDayViewHeaderPropertyChanged. A height change also updates the
        /// resource view settings when resources are shown.
        /// </summary>
        void OnTimelineViewHeaderPropertyChanged(object sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TimelineView.ViewHeaderSettings.DayTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnTimelineViewHeaderTextStyleChanged;

                if (TimelineView.ViewHeaderSettings.DayTextStyle != null)
                    TimelineView.ViewHeaderSettings.DayTextStyle.PropertyChanged += OnTimelineViewHeaderTextStyleChanged;
            }
            else if (e.PropertyName == nameof(TimelineView.ViewHeaderSettings.DateTextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnTimelineViewHeaderTextStyleChanged;

                if (TimelineView.ViewHeaderSettings.DateTextStyle != null)
                    TimelineView.ViewHeaderSettings.DateTextStyle.PropertyChanged += OnTimelineViewHeaderTextStyleChanged;
            }

            if (!SchedulerViewHelper.IsTimelineView(View))
                return;

            customScrollLayout?.UpdateViewHeader(e.PropertyName == nameof(SchedulerViewHeaderSettings.Height));

            // With resources shown, the resource area lines up with the view header, so a Height
            // change also triggers the resource settings update.
            if (ResourceViewHelper.CanShowResourceView(this) && e.PropertyName == nameof(SchedulerViewHeaderSettings.Height))
                ((IResourceViewInfo)this).UpdateResourceViewSettingsChanged(true, false, false);
        }

        void OnMonthViewHeaderTextStyleChanged(object? sender, PropertyChangedEventArgs e)
        {
            UpdateCurrentMonthViewDrawable();
        }

        /// <summary>
        /// Invalidates only the child at CurrentChildIndex and leaves the other children of
        /// customScrollLayout as they are. It does nothing before that layout exists or while the
        /// agenda view is shown.
        /// </summary>
        void UpdateCurrentMonthViewDrawable()
        {
            if (customScrollLayout == null)
                return;

            // The pattern test skips the call when the current child does not implement
            // INotifySchedulerLayout.
            if (customScrollLayout.Children[customScrollLayout.CurrentChildIndex] is INotifySchedulerLayout layout)
                layout.InvalidateDrawView(null);
        }

        /// <summary>
        /// Tells only the visible child that the indicator count changed, and only when that child
        /// implements INotifyMonthLayout.
        /// </summary>
        void UpdateAppointmentIndicatorCountChanged()
        {
            if (customScrollLayout == null)
                return;

            if (customScrollLayout.Children[customScrollLayout.CurrentChildIndex] is INotifyMonthLayout layout)
                layout.OnAppointmentIndicatorCountChanged();
        }

        /// <summary>
        /// Walks every child, not just the visible one, so no month page keeps an inline view after
        /// ShowAppointmentsInline is turned off. It returns early while inline display is still
        /// enabled.
        /// </summary>
        void RemoveMonthInlineAppointmentView()
        {
            if (customScrollLayout == null || MonthView.ShowAppointmentsInline)
                return;

            foreach (var child in customScrollLayout.Children)
            {
                if (child is MonthViewLayout layout)
                    layout.RemoveInlineAppointmentView();
            }
        }

        /// <summary>
        /// Switches the scheduler between the agenda view and the date-based views. Agenda replaces
        /// customScrollLayout with an AgendaScrollView. Any other view removes the agenda and
        /// either creates a scroll layout or reuses the existing one. The header arrows and today
        /// button are refreshed because what they show depends on the view.
        /// </summary>
        void OnSchedulerViewChanged(SchedulerView oldValue, SchedulerView newValue)
        {
            headerLayout?.UpdateMaximumHeaderTextWidth();
            // Switching to Month clears IsVirtualizationNeeded, and nothing here sets it back when
            // leaving Month.
            if (newValue == SchedulerView.Month && IsVirtualizationNeeded)
                IsVirtualizationNeeded = false;

            if (ShowWeekNumber)
                headerLayout?.UpdateWeekNumberView();

            // Vertical month navigation uses its own view header. Leaving that mode removes it,
            // but only if one was added, as verticalMonthViewHeader shows.
            if (View == SchedulerView.Month && this.MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical)
            {
                AddViewHeader();
                headerLayout?.UpdateNavigationArrow();
                headerLayout?.UpdateTodayButton();
            }
            else if (verticalMonthViewHeader != null)
            {
                RemoveViewHeader();
                headerLayout?.UpdateNavigationArrow();
                headerLayout?.UpdateTodayButton();
            }

            if (newValue == SchedulerView.Agenda)
            {
                // The scroll layout is removed and its handler disconnected when a platform view
                // exists. The field is then nulled, so later style handlers' customScrollLayout?.
                // calls do nothing while the agenda is shown.
                if (customScrollLayout != null)
                {
                    this.SchedulerLayout.Remove(customScrollLayout);
                    if (customScrollLayout.Handler != null && customScrollLayout.Handler.PlatformView != null)
                        customScrollLayout.Handler.DisconnectHandler();
                    customScrollLayout = null;
                }

                if (resourceHeaderControl != null)
                {
                    RemoveTimelineResourceHeaderLayout();
                }

                // visibleDates is read before the agenda view is created and is passed as the old
                // dates to TriggerViewChanged.
                var oldViewDates = visibleDates;
                if (agendaScrollView == null)
                {
                    agendaScrollView = new AgendaScrollView(this);
                    // Index 1 places the new view right after the header layout when a header
                    // exists, and index 0 places it first otherwise.
                    this.SchedulerLayout.Insert(headerLayout != null ? 1 : 0, agendaScrollView);
                }

                headerLayout?.UpdateNavigationArrow();
                headerLayout?.UpdateTodayButton();
                TriggerViewChanged(DisplayDate, oldViewDates, oldValue, newValue);
                this.SchedulerLayout.InvalidateContent();
            }
            else
            {
                // Leaving the agenda tears down its scroll view the same way the scroll layout is
                // torn down above, so only one of the two stays in SchedulerLayout.
                if (agendaScrollView != null)
                {
                    this.SchedulerLayout.Remove(agendaScrollView);
                    if (agendaScrollView.Handler != null && agendaScrollView.Handler.PlatformView != null)
                        agendaScrollView.Handler.DisconnectHandler();
                    agendaScrollView = null;
                }

                if (customScrollLayout == null)
                {
                    // A new layout is built from the previous view, and the resource layout is
                    // also updated with oldValue.
                    customScrollLayout = new(this, oldValue);
                    this.SchedulerLayout.Insert(headerLayout != null ? 1 : 0, customScrollLayout);

                    headerLayout?.UpdateNavigationArrow();

                    headerLayout?.UpdateTodayButton();

                    ((IResourceViewInfo)this).UpdateResourceLayout(oldValue);

                    this.SchedulerLayout.InvalidateContent();
                }
                else
                {
                    // An existing layout is reused and told about the view change.
                    // isAllowViewNavigation is passed along.
                    customScrollLayout.UpdateViewChange(isAllowViewNavigation);
                }
            }
            AnimateAgendaViewNavigation(oldValue, newValue);
        }

        /// <summary>
        /// Day and date header text styles share this handler, and only the header drawing is
        /// refreshed, with no size change.
        /// </summary>
        void OnDayViewHeaderTextStyleChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (!SchedulerViewHelper.IsVerticalTimeSlotView(View))
                return;

            customScrollLayout?.UpdateViewHeader(false);
        }

        void OnTimelineViewHeaderTextStyleChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (!SchedulerViewHelper.IsTimelineView(View))
                return;

            customScrollLayout?.UpdateViewHeader(false);
        }

        /// <summary>
        /// Time ruler text changes go through the same time-slot refresh as settings changes, with
        /// true for timeline views.
        /// </summary>
        void OnTimelineTimeRulerTextStyleChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (!SchedulerViewHelper.IsTimelineView(View))
                return;

            customScrollLayout?.UpdateTimeSlotSettingsChange(e.PropertyName!, true);
        }

        void OnDayTimeRulerTextStyleChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (!SchedulerViewHelper.IsVerticalTimeSlotView(View))
                return;

            customScrollLayout?.UpdateTimeSlotSettingsChange(e.PropertyName!, false);
        }

        /// <summary>
        /// Moves the text style subscription, then refreshes wherever the week number is drawn.
        /// That is the header bar for single-day, timeline and horizontal-resource desktop views,
        /// and the view header for the others.
        /// </summary>
        void OnWeekNumberStylePropertyChanged(object sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WeekNumberStyle.TextStyle))
            {
                if (e.OldValue is SchedulerTextStyle oldTextStyle)
                    oldTextStyle.PropertyChanged -= OnWeekNumberTextStylePropertyChanged;

                if (WeekNumberStyle.TextStyle != null)
                    WeekNumberStyle.TextStyle.PropertyChanged += OnWeekNumberTextStylePropertyChanged;
            }

            // Timeline month is excluded, and nothing is refreshed while ShowWeekNumber is off.
            if (View == SchedulerView.TimelineMonth || !ShowWeekNumber)
                return;

            if (SchedulerViewHelper.IsSingleNumberOfDay(View, DaysView.NumberOfVisibleDays) || SchedulerViewHelper.IsTimelineView(View) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(this))
            {
                headerLayout?.UpdateWeekNumberView();
            }
            else
            {
                customScrollLayout?.UpdateViewHeader(false);
            }
        }

        /// <summary>
        /// Uses the same routing as OnWeekNumberStylePropertyChanged, so the two checks must be
        /// kept in step.
        /// </summary>
        void OnWeekNumberTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (View == SchedulerView.TimelineMonth || !ShowWeekNumber)
                return;

            if (SchedulerViewHelper.IsSingleNumberOfDay(View, DaysView.NumberOfVisibleDays) || SchedulerViewHelper.IsTimelineView(View) || SchedulerViewHelper.IsHorizontalResourceViewDesktop(this))
            {
                headerLayout?.UpdateWeekNumberView();
            }
            else
            {
                customScrollLayout?.UpdateViewHeader(false);
            }
        }

        /// <summary>
        /// A Height of 0 removes the header layout and a non-zero Height adds it back only when it
        /// is missing, so repeated values do not add duplicates. The height is always passed to
        /// SchedulerLayout and to the busy indicator's top padding.
        /// </summary>
        void OnHeaderSettingsPropertyChanged(object sender, SchedulerPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HeaderView.Height))
            {
                if (HeaderView.Height == 0 && headerLayout != null)
                {
                    RemoveHeaderLayout();
                }
                else if (HeaderView.Height != 0 && headerLayout == null)
                {
                    AddHeaderLayout();
                }

                this.SchedulerLayout.UpdateHeaderHeight(HeaderView.Height);

                // The type test is also false for null, which covers the null check as well.
                if (schedulerBusyIndicator != null && schedulerBusyIndicator is SchedulerBusyIndicatorLayout)
                {
                    ((SchedulerBusyIndicatorLayout)schedulerBusyIndicator).UpdateTopPadding(HeaderView.Height);
                }
            }
            else if (e.PropertyName == nameof(HeaderView.TextFormat))
            {
                headerLayout?.UpdateMaximumHeaderTextWidth();
                headerLayout?.UpdateHeaderText();
            }
            else if (e.PropertyName == nameof(HeaderView.Background))
            {
                // The background is copied only while a header layout exists. The view dropdown
                // restyles so it matches.
                if (headerLayout != null)
                {
                    headerLayout.Background = HeaderView.Background;
                    allowedViewDropDown?.UpdateStyle();
                }
            }
            else if (e.PropertyName != nameof(HeaderView.EnableLiquidGlassEffect))
            {
                headerLayout?.UpdateHeaderTextStyle();
                allowedViewDropDown?.UpdateStyle();
            }
        }

        void OnHeaderTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            headerLayout?.UpdateHeaderTextStyle();
            allowedViewDropDown?.UpdateStyle();
        }

        void OnTodayTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // The today style lives in whichever layout the current view uses, so the agenda and
            // date-based views are updated separately.
            if (View == SchedulerView.Agenda)
            {
                agendaScrollView?.UpdateTodayStyle();
            }
            else
            {
                customScrollLayout?.UpdateTodayStyles();

            }
        }

        /// <summary>
        /// The disabled-date style is drawn by the date-based layout only, so nothing is updated
        /// while the agenda is shown.
        /// </summary>
        void OnDisabledDateTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            customScrollLayout?.UpdateDisableDatesStyle();
        }

        /// <summary>
        /// The agenda view takes the change through OnAgendaTextStyleChanged. Other views skip the
        /// refresh when there are no appointments to redraw.
        /// </summary>
        void OnAppointmentTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (View == SchedulerView.Agenda)
            {
                OnAgendaTextStyleChanged(sender, e);
            }
            else if (appointments != null && appointments.Count != 0)
            {
                customScrollLayout?.UpdateAppointmentTextStyleChange();
            }
        }

        /// <summary>
        /// Border changes rebuild the agenda view. Other views reuse the appointment text style
        /// refresh, again only when appointments exist.
        /// </summary>
        void OnAppointmentBorderStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (View == SchedulerView.Agenda)
            {
                UpdateAgendaView();
            }
            else if (appointments != null && appointments.Count != 0)
            {
                customScrollLayout?.UpdateAppointmentTextStyleChange();
            }
        }

        /// <summary>
        /// Resource header text can be drawn in two places. The separate resource header control is
        /// used when resources are shown, and the scroll layout is used in the horizontal desktop
        /// resource view, so each is invalidated under its own condition.
        /// </summary>
        void OnResourceTextStylePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (ResourceViewHelper.CanShowResourceView(this))
            {
                resourceHeaderControl?.InvalidateDrawView();
            }

            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this))
            {
                customScrollLayout?.ResourceViewInvalidateDrawView();
            }
        }
    }
}
