/*
 * Keeps the scheduler in step with its settings objects and handles a few layout and data chores.
 * WireEvents subscribes handlers to the month, agenda, days and timeline view settings, their
 * nested header and cell styles, the week-number, header, appointment, disabled-date, today and
 * resource styles, and the days and timeline time-region collections. UnwireEvents detaches
 * exactly the same set, so the two must be edited together. The other methods tear down the
 * timeline resource header, react to time-region edits, raise the query-appointments request
 * through an event or a command, build the busy-indicator overlay, and recompute visible
 * appointments on the dispatcher. Shared state includes resourceHeaderControl and its per-resource
 * caches, schedulerBusyIndicator, appointments and visibleDates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Picker;
using Syncfusion.Maui.Themes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The Scheduler is an application that provides the functionality to efficiently organize, schedule, and manage appointments in a calendar view. 
    /// It stores schedule information about each appointment, including its start and end time, subject, description, and more.
    /// </summary>	
    /// <remarks>
    /// The <see cref="SfScheduler"/>, which represents the application user interface for managing and organizing customizable appointments on a calendar.
    /// </remarks>
    /// <example>
    /// # Creating of Scheduler View
    /// You can create a MAUI Scheduler view instance as below.
    /// <code>
    /// SfScheduler scheduler=new SfScheduler();
    /// </code>
    /// </example>
    public partial class SfScheduler : Microsoft.Maui.Controls.View, IHeader, ISchedulerTouchGesture, ISchedulerCommon, IWeekHeader, IScheduler, ISchedulerViewInfo, IViewHeader, IDragAndDropInfo, IReminderInfo, IAppointmentViewInfo, IInteractionInfo, IResourceViewInfo, ISchedulerKeyListener,IResourceViewMobileInteraction,IAgendaViewInfo
    {
        #region Methods

        #region Private

        /// <summary>
        /// Detaches the resource header column from the scheduler layout and resets everything
        /// built around it; when no header control exists the method returns at once and changes
        /// nothing.
        /// </summary>
        private void RemoveTimelineResourceHeaderLayout()
        {
            if (resourceHeaderControl == null)
            {
                return;
            }

            // The control leaves the layout before its handlers are disconnected, and the reserved
            // header width is set to 0 so the layout no longer keeps room for the column.
            SchedulerLayout.Remove(resourceHeaderControl);
            resourceHeaderControl.DisconnectHandlers();
            SchedulerLayout.UpdateResourceHeaderWidth(0);
            // Both per-resource caches are cleared and then set to null, so no per-resource height
            // or appointment-count entries survive the removal.
            if (resourceHeightInfo != null)
            {
                resourceHeightInfo.Clear();
                resourceHeightInfo = null;
            }

            if (resourceAppointmentCountInfo != null)
            {
                resourceAppointmentCountInfo.Clear();
                resourceAppointmentCountInfo = null;
            }

            // The scroll layout recomputes its time-slot scroll orientation now that the resource
            // header is gone; the null-conditional skips this when no scroll layout exists yet.
            customScrollLayout?.UpdateTimeSlotScrollOrientation();
            // In a vertically navigated month view outside the horizontal-resource desktop layout,
            // the vertical month view header can sit inside the resource header control. All four
            // conditions must hold before it is moved back, and this check still needs
            // resourceHeaderControl to be set.
            if (!SchedulerViewHelper.IsHorizontalResourceViewDesktop(this) &&
                View == SchedulerView.Month && MonthView.NavigationDirection == SchedulerMonthNavigationDirection.Vertical &&
                verticalMonthViewHeader != null &&
                resourceHeaderControl.ContainsMonthViewHeader(verticalMonthViewHeader))
            {
                // The header is taken out of the resource control and reinserted at index 1 of the
                // scheduler layout. Its template is then refreshed and the layout content
                // invalidated, so the moved header is measured and drawn again.
                resourceHeaderControl.RemoveMonthViewHeader(verticalMonthViewHeader);
                SchedulerLayout.Insert(1, verticalMonthViewHeader);
                verticalMonthViewHeader?.RefreshVerticalViewHeaderTemplate();
                SchedulerLayout.InvalidateContent();
            }

            // The field is cleared only at the end because the month-header check above still
            // reads it.
            resourceHeaderControl = null;
        }

        /// <summary>
        /// Subscribes every nested settings and style object that is present. Each level is
        /// null-checked: a missing settings object skips its whole subtree, and a missing style
        /// skips only that style. Every subscription here has a matching removal in UnwireEvents.
        /// Calling this twice without unwiring in between attaches each handler twice, because C#
        /// events keep duplicate handlers.
        /// </summary>
        private void WireEvents()
        {
            // In the month view, the settings object, its cell style, inline view style and
            // view-header settings each raise SchedulerPropertyChanged. The text styles beneath
            // them raise the ordinary PropertyChanged.
            if (MonthView != null)
            {
                MonthView.SchedulerPropertyChanged += OnMonthViewSettingsPropertyChanged;
                if (MonthView.CellStyle != null)
                {
                    MonthView.CellStyle.SchedulerPropertyChanged += OnMonthCellStylePropertyChanged;
                    if (MonthView.CellStyle.TextStyle != null)
                    {
                        MonthView.CellStyle.TextStyle.PropertyChanged += OnMonthTextStylePropertyChanged;
                    }

                    if (MonthView.CellStyle.LeadingMonthTextStyle != null)
                    {
                        // The leading and trailing month text styles share one handler, so a
                        // change to either is handled the same way.
                        MonthView.CellStyle.LeadingMonthTextStyle.PropertyChanged += OnLeadingOrTrailingTextStyleChanged;
                    }

                    if (MonthView.CellStyle.TrailingMonthTextStyle != null)
                    {
                        MonthView.CellStyle.TrailingMonthTextStyle.PropertyChanged += OnLeadingOrTrailingTextStyleChanged;
                    }

                    if (MonthView.CellStyle.NonWorkingDaysTextStyle != null)
                    {
                        MonthView.CellStyle.NonWorkingDaysTextStyle.PropertyChanged += OnMonthNonWorkingDaysTextStylePropertyChanged;
                    }
                }

                if (MonthView.MonthInlineViewStyle != null)
                {
                    MonthView.MonthInlineViewStyle.SchedulerPropertyChanged += MonthInlineViewStyleSchedulerPropertyChanged;
                    if (MonthView.MonthInlineViewStyle.TextStyle != null)
                    {
                        // The inline view's text style and its no-events text style also share one
                        // handler.
                        MonthView.MonthInlineViewStyle.TextStyle.PropertyChanged += OnMonthAppointmentInlineViewStylePropertyChanged;
                    }

                    if (MonthView.MonthInlineViewStyle.NoEventsTextStyle != null)
                    {
                        MonthView.MonthInlineViewStyle.NoEventsTextStyle.PropertyChanged += OnMonthAppointmentInlineViewStylePropertyChanged;
                    }
                }

                if (MonthView.ViewHeaderSettings != null)
                {
                    MonthView.ViewHeaderSettings.SchedulerPropertyChanged += OnMonthViewHeaderPropertyChanged;
                    if (MonthView.ViewHeaderSettings.DayTextStyle != null)
                    {
                        MonthView.ViewHeaderSettings.DayTextStyle.PropertyChanged += OnMonthViewHeaderTextStyleChanged;
                    }
                }
            }

            // Each agenda header settings object (month, week and day) has its own handler. All
            // five agenda text styles report to OnAgendaTextStyleChanged: the month header, the
            // week header, the day header date and day, and the no-events style.
            if (AgendaView != null)
            {
                AgendaView.SchedulerPropertyChanged += this.OnAgendaViewSettingsChanged;
                if (AgendaView.MonthHeaderSettings != null)
                {
                    AgendaView.MonthHeaderSettings.SchedulerPropertyChanged += OnAgendaMonthSettingsChanged;
                    if (AgendaView.MonthHeaderSettings.TextStyle != null)
                    {
                        AgendaView.MonthHeaderSettings.TextStyle.PropertyChanged += OnAgendaTextStyleChanged;
                    }
                }

                if (AgendaView.WeekHeaderSettings != null)
                {
                    AgendaView.WeekHeaderSettings.SchedulerPropertyChanged += OnAgendaWeekSettingsChanged;
                    if (AgendaView.WeekHeaderSettings.TextStyle != null)
                    {
                        AgendaView.WeekHeaderSettings.TextStyle.PropertyChanged += OnAgendaTextStyleChanged;
                    }
                }

                if (AgendaView.DayHeaderSettings != null)
                {
                    AgendaView.DayHeaderSettings.SchedulerPropertyChanged += OnAgendaDaySettingsChanged;
                    if (AgendaView.DayHeaderSettings.DateTextStyle != null)
                    {
                        AgendaView.DayHeaderSettings.DateTextStyle.PropertyChanged += OnAgendaTextStyleChanged;
                    }

                    if (AgendaView.DayHeaderSettings.DayTextStyle != null)
                    {
                        AgendaView.DayHeaderSettings.DayTextStyle.PropertyChanged += OnAgendaTextStyleChanged;
                    }
                }

                if (AgendaView.NoEventsTextStyle != null)
                {
                    AgendaView.NoEventsTextStyle.PropertyChanged += OnAgendaTextStyleChanged;
                }
            }

            if (DaysView != null)
            {
                DaysView.SchedulerPropertyChanged += OnDayViewSettingsPropertyChanged;
                if (DaysView.TimeRegions != null)
                {
                    // The time-region list is watched as a collection, so additions, removals,
                    // replacements, moves and resets reach OnDaysTimeRegionsCollectionChanged.
                    // Property changes inside a single region do not raise this event.
                    DaysView.TimeRegions.CollectionChanged += OnDaysTimeRegionsCollectionChanged;
                }

                if (DaysView.TimeRulerTextStyle != null)
                {
                    DaysView.TimeRulerTextStyle.PropertyChanged += OnDayTimeRulerTextStyleChanged;
                }

                if (DaysView.ViewHeaderSettings != null)
                {
                    // The day view header settings report to their own handler, separate from the
                    // days view settings above. Their day and date text styles share a second
                    // handler.
                    DaysView.ViewHeaderSettings.SchedulerPropertyChanged += OnDayViewHeaderPropertyChanged;
                    if (DaysView.ViewHeaderSettings.DayTextStyle != null)
                    {
                        DaysView.ViewHeaderSettings.DayTextStyle.PropertyChanged += OnDayViewHeaderTextStyleChanged;
                    }

                    if (DaysView.ViewHeaderSettings.DateTextStyle != null)
                    {
                        DaysView.ViewHeaderSettings.DateTextStyle.PropertyChanged += OnDayViewHeaderTextStyleChanged;
                    }
                }
            }

            // The timeline view follows the same pattern as the days view, with timeline-specific
            // handlers. It covers the settings, the time-ruler text style, its own time-region
            // collection and the view-header settings.
            if (TimelineView != null)
            {
                TimelineView.SchedulerPropertyChanged += OnTimelineViewSettingsPropertyChanged;
                if (TimelineView.TimeRulerTextStyle != null)
                {
                    TimelineView.TimeRulerTextStyle.PropertyChanged += OnTimelineTimeRulerTextStyleChanged;
                }

                if (TimelineView.TimeRegions != null)
                {
                    TimelineView.TimeRegions.CollectionChanged += OnTimelineTimeRegionsCollectionChanged;
                }

                if (TimelineView.ViewHeaderSettings != null)
                {
                    TimelineView.ViewHeaderSettings.SchedulerPropertyChanged += OnTimelineViewHeaderPropertyChanged;
                    if (TimelineView.ViewHeaderSettings.DayTextStyle != null)
                    {
                        TimelineView.ViewHeaderSettings.DayTextStyle.PropertyChanged += OnTimelineViewHeaderTextStyleChanged;
                    }
                    if (TimelineView.ViewHeaderSettings.DateTextStyle != null)
                    {
                        TimelineView.ViewHeaderSettings.DateTextStyle.PropertyChanged += OnTimelineViewHeaderTextStyleChanged;
                    }
                }
            }

            // The remaining objects are top-level scheduler styles. The week-number, header and
            // resource settings also carry a nested text style, while the appointment text,
            // appointment border, disabled-date and today styles only raise PropertyChanged.
            if (WeekNumberStyle != null)
            {
                WeekNumberStyle.SchedulerPropertyChanged += OnWeekNumberStylePropertyChanged;
                if (WeekNumberStyle.TextStyle != null)
                {
                    WeekNumberStyle.TextStyle.PropertyChanged += OnWeekNumberTextStylePropertyChanged;
                }
            }

            if (HeaderView != null)
            {
                HeaderView.SchedulerPropertyChanged += OnHeaderSettingsPropertyChanged;
                if (HeaderView.TextStyle != null)
                {
                    HeaderView.TextStyle.PropertyChanged += OnHeaderTextStylePropertyChanged;
                }
            }

            if (AppointmentTextStyle != null)
            {
                AppointmentTextStyle.PropertyChanged += OnAppointmentTextStylePropertyChanged;
            }

            if (AppointmentBorderStyle != null)
            {
                AppointmentBorderStyle.PropertyChanged += OnAppointmentBorderStylePropertyChanged;
            }

            if (DisabledDateTextStyle != null)
            {
                DisabledDateTextStyle.PropertyChanged += OnDisabledDateTextStylePropertyChanged;
            }

            if (TodayTextStyle != null)
            {
                TodayTextStyle.PropertyChanged += OnTodayTextStylePropertyChanged;
            }

            if (ResourceView != null)
            {
                ResourceView.SchedulerPropertyChanged += OnResourceViewSettingsPropertyChanged;
                if (ResourceView.TextStyle != null)
                {
                    ResourceView.TextStyle.PropertyChanged += OnResourceTextStylePropertyChanged;
                }
            }
        }

        /// <summary>
        /// Detaches the handlers attached by WireEvents from the objects these properties hold at
        /// the moment of the call. A settings object that has already been replaced therefore keeps
        /// its subscriptions unless this runs before the swap. Removing a handler that was never
        /// added does nothing for C# events, so calling this without a prior WireEvents does not
        /// throw.
        /// </summary>
        private void UnwireEvents()
        {
            if (MonthView != null)
            {
                MonthView.SchedulerPropertyChanged -= OnMonthViewSettingsPropertyChanged;
                if (MonthView.CellStyle != null)
                {
                    MonthView.CellStyle.SchedulerPropertyChanged -= OnMonthCellStylePropertyChanged;
                    if (MonthView.CellStyle.TextStyle != null)
                    {
                        MonthView.CellStyle.TextStyle.PropertyChanged -= OnMonthTextStylePropertyChanged;
                    }

                    if (MonthView.CellStyle.LeadingMonthTextStyle != null)
                    {
                        MonthView.CellStyle.LeadingMonthTextStyle.PropertyChanged -= OnLeadingOrTrailingTextStyleChanged;
                    }

                    if (MonthView.CellStyle.TrailingMonthTextStyle != null)
                    {
                        MonthView.CellStyle.TrailingMonthTextStyle.PropertyChanged -= OnLeadingOrTrailingTextStyleChanged;
                    }
                
                    if (MonthView.CellStyle.NonWorkingDaysTextStyle != null)
                    {
                        MonthView.CellStyle.NonWorkingDaysTextStyle.PropertyChanged -= OnMonthNonWorkingDaysTextStylePropertyChanged;
                    }
                }

                if (MonthView.MonthInlineViewStyle != null)
                {
                    MonthView.MonthInlineViewStyle.SchedulerPropertyChanged -= MonthInlineViewStyleSchedulerPropertyChanged;
                    if (MonthView.MonthInlineViewStyle.TextStyle != null)
                    {
                        MonthView.MonthInlineViewStyle.TextStyle.PropertyChanged -= OnMonthAppointmentInlineViewStylePropertyChanged;
                    }

                    if (MonthView.MonthInlineViewStyle.NoEventsTextStyle != null)
                    {
                        MonthView.MonthInlineViewStyle.NoEventsTextStyle.PropertyChanged -= OnMonthAppointmentInlineViewStylePropertyChanged;
                    }
                }

                if (MonthView.ViewHeaderSettings != null)
                {
                    MonthView.ViewHeaderSettings.SchedulerPropertyChanged -= OnMonthViewHeaderPropertyChanged;
                    if (MonthView.ViewHeaderSettings.DayTextStyle != null)
                    {
                        MonthView.ViewHeaderSettings.DayTextStyle.PropertyChanged -= OnMonthViewHeaderTextStyleChanged;
                    }
                }
            }

            if (AgendaView != null)
            {
                AgendaView.SchedulerPropertyChanged -= this.OnAgendaViewSettingsChanged;
                if (AgendaView.MonthHeaderSettings != null)
                {
                    AgendaView.MonthHeaderSettings.SchedulerPropertyChanged -= OnAgendaMonthSettingsChanged;
                    if (AgendaView.MonthHeaderSettings.TextStyle != null)
                    {
                        AgendaView.MonthHeaderSettings.TextStyle.PropertyChanged -= OnAgendaTextStyleChanged;
                    }
                }

                if (AgendaView.WeekHeaderSettings != null)
                {
                    AgendaView.WeekHeaderSettings.SchedulerPropertyChanged -= OnAgendaWeekSettingsChanged;
                    if (AgendaView.WeekHeaderSettings.TextStyle != null)
                    {
                        AgendaView.WeekHeaderSettings.TextStyle.PropertyChanged -= OnAgendaTextStyleChanged;
                    }
                }

                if (AgendaView.DayHeaderSettings != null)
                {
                    AgendaView.DayHeaderSettings.SchedulerPropertyChanged -= OnAgendaDaySettingsChanged;
                    if (AgendaView.DayHeaderSettings.DateTextStyle != null)
                    {
                        AgendaView.DayHeaderSettings.DateTextStyle.PropertyChanged -= OnAgendaTextStyleChanged;
                    }

                    if (AgendaView.DayHeaderSettings.DayTextStyle != null)
                    {
                        AgendaView.DayHeaderSettings.DayTextStyle.PropertyChanged -= OnAgendaTextStyleChanged;
                    }
                }

                if (AgendaView.NoEventsTextStyle != null)
                {
                    AgendaView.NoEventsTextStyle.PropertyChanged -= OnAgendaTextStyleChanged;
                }
            }

            if (DaysView != null)
            {
                DaysView.SchedulerPropertyChanged -= OnDayViewSettingsPropertyChanged;
                // The days view is detached in a different order from WireEvents (time ruler
                // before time regions). This has no effect, because each removal is independent.
                if (DaysView.TimeRulerTextStyle != null)
                {
                    DaysView.TimeRulerTextStyle.PropertyChanged -= OnDayTimeRulerTextStyleChanged;
                }

                if (DaysView.TimeRegions != null)
                {
                    DaysView.TimeRegions.CollectionChanged -= OnDaysTimeRegionsCollectionChanged;
                }

                if (DaysView.ViewHeaderSettings != null)
                {
                    DaysView.ViewHeaderSettings.SchedulerPropertyChanged -= OnDayViewHeaderPropertyChanged;
                    if (DaysView.ViewHeaderSettings.DayTextStyle != null)
                    {
                        DaysView.ViewHeaderSettings.DayTextStyle.PropertyChanged -= OnDayViewHeaderTextStyleChanged;
                    }
                    if (DaysView.ViewHeaderSettings.DateTextStyle != null)
                    {
                        DaysView.ViewHeaderSettings.DateTextStyle.PropertyChanged -= OnDayViewHeaderTextStyleChanged;
                    }
                }
            }

            if (TimelineView != null)
            {
                TimelineView.SchedulerPropertyChanged -= OnTimelineViewSettingsPropertyChanged;
                if (TimelineView.TimeRulerTextStyle != null)
                {
                    TimelineView.TimeRulerTextStyle.PropertyChanged -= OnTimelineTimeRulerTextStyleChanged;
                }

                if (TimelineView.TimeRegions != null)
                {
                    TimelineView.TimeRegions.CollectionChanged -= OnTimelineTimeRegionsCollectionChanged;
                }

                if (TimelineView.ViewHeaderSettings != null)
                {
                    TimelineView.ViewHeaderSettings.SchedulerPropertyChanged -= OnTimelineViewHeaderPropertyChanged;
                    if (TimelineView.ViewHeaderSettings.DayTextStyle != null)
                    {
                        TimelineView.ViewHeaderSettings.DayTextStyle.PropertyChanged -= OnTimelineViewHeaderTextStyleChanged;
                    }
                    if (TimelineView.ViewHeaderSettings.DateTextStyle != null)
                    {
                        TimelineView.ViewHeaderSettings.DateTextStyle.PropertyChanged -= OnTimelineViewHeaderTextStyleChanged;
                    }
                }
            }

            if (WeekNumberStyle != null)
            {
                WeekNumberStyle.SchedulerPropertyChanged -= OnWeekNumberStylePropertyChanged;
                if (WeekNumberStyle.TextStyle != null)
                {
                    WeekNumberStyle.TextStyle.PropertyChanged -= OnWeekNumberTextStylePropertyChanged;
                }
            }

            if (HeaderView != null)
            {
                HeaderView.SchedulerPropertyChanged -= OnHeaderSettingsPropertyChanged;
                if (HeaderView.TextStyle != null)
                {
                    HeaderView.TextStyle.PropertyChanged -= OnHeaderTextStylePropertyChanged;
                }
            }

            if (AppointmentTextStyle != null)
            {
                AppointmentTextStyle.PropertyChanged -= OnAppointmentTextStylePropertyChanged;
            }
            
            if (AppointmentBorderStyle != null)
            {
                AppointmentBorderStyle.PropertyChanged -= OnAppointmentBorderStylePropertyChanged;
            }

            if (DisabledDateTextStyle != null)
            {
                DisabledDateTextStyle.PropertyChanged -= OnDisabledDateTextStylePropertyChanged;
            }

            if (TodayTextStyle != null)
            {
                TodayTextStyle.PropertyChanged -= OnTodayTextStylePropertyChanged;
            }

            if (ResourceView != null)
            {
                ResourceView.SchedulerPropertyChanged -= OnResourceViewSettingsPropertyChanged;
                if (ResourceView.TextStyle != null)
                {
                    ResourceView.TextStyle.PropertyChanged -= OnResourceTextStylePropertyChanged;
                }
            }
        }

        /// <summary>
        /// Runs on edits to the timeline time-region collection. The helper gets the change
        /// arguments and the scheduler time zone on every edit, whatever view is showing. The
        /// scroll layout is refreshed only when a timeline view or TimelineMonth is current.
        /// </summary>
        private void OnTimelineTimeRegionsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            TimeRegionHelper.UpdateTimeRegionCollectionChanged(e, TimeZone);
            if (SchedulerViewHelper.IsTimelineView(View) || View == SchedulerView.TimelineMonth)
            {
                // Both handlers pass the setting name "TimeRegions"; the second argument is true
                // here and false in the days-view handler.
                customScrollLayout?.UpdateTimeSlotSettingsChange("TimeRegions", true);
            }
        }

        /// <summary>
        /// Days-view counterpart of the handler above. The helper runs on every edit, and the
        /// scroll layout is refreshed only when the current view is a vertical time-slot view.
        /// </summary>
        private void OnDaysTimeRegionsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            TimeRegionHelper.UpdateTimeRegionCollectionChanged(e, TimeZone);
            if (SchedulerViewHelper.IsVerticalTimeSlotView(View))
            {
                customScrollLayout?.UpdateTimeSlotSettingsChange("TimeRegions", false);
            }
        }

        /// <summary>
        /// Offers the application the dates about to be shown so it can supply appointments.
        /// Nothing happens unless CanRaiseQueryAppointments allows it. The dates passed in are
        /// turned into visible dates for the current view by GetSchedulerVisibleDates, then wrapped
        /// in a read-only collection so receivers cannot change the list.
        /// </summary>
        private void RaiseQueryAppointments(List<DateTime> currentVisibleDates)
        {
            if (((IAppointmentViewInfo)this).CanRaiseQueryAppointments())
            {
                SchedulerQueryAppointmentsEventArgs queryAppointmentsEventArgs =
                    new()
                    {
                        VisibleDates = new ReadOnlyCollection<DateTime>(GetSchedulerVisibleDates(currentVisibleDates, View))
                    };

                // A subscribed QueryAppointments event takes precedence, and the command is not
                // consulted at all when the event has handlers. The command runs only when there
                // are no handlers and CanExecute returns true for the same arguments object.
                if (QueryAppointments != null)
                {
                    QueryAppointments(this, queryAppointmentsEventArgs);
                }
                else
                {
                    if (QueryAppointmentsCommand!.CanExecute(queryAppointmentsEventArgs))
                    {
                        QueryAppointmentsCommand.Execute(queryAppointmentsEventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the busy indicator from BusyIndicatorTemplate. If the template content is not a
        /// View, the as-cast yields null and the field stays null, which AddBusyIndicatorLayout
        /// checks before adding it.
        /// </summary>
        private void CreateBusyIndicatorTemplateView()
        {
            schedulerBusyIndicator = (BusyIndicatorTemplate!.CreateContent() as View)!;
            if (schedulerBusyIndicator != null)
            {
                // The indicator follows the scheduler's right-to-left setting and starts hidden.
                schedulerBusyIndicator.FlowDirection = isRTLLayout ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                schedulerBusyIndicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Makes sure a busy indicator is in the scheduler layout. The guard skips all work when an
        /// indicator exists and is already a child, so repeated calls do not add it twice.
        /// Otherwise a new indicator is built, either the default one or one from the template.
        /// </summary>
        private void AddBusyIndicatorLayout()
        {
            if (schedulerBusyIndicator == null || !SchedulerLayout.Contains(schedulerBusyIndicator))
            {
                if (BusyIndicatorTemplate == null)
                {
                    // The default indicator is a busy-indicator layout created with the header
                    // height. It holds a stack container with a 50 by 50 ActivityIndicator,
                    // centred both ways and coloured from TodayHighlightBrush converted to a
                    // Color.
                    schedulerBusyIndicator = new SchedulerBusyIndicatorLayout(HeaderView.Height);
                    var busyIndicatorContainer = new BusyIndicatorStackLayout();
                    var busyIndicator = new ActivityIndicator
                    {
                        Color = SchedulerViewHelper.BrushToColorConverter(TodayHighlightBrush),
                        HeightRequest = 50,
                        WidthRequest = 50,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                    };

                    // Like the template version, the default layout is centred and hidden when
                    // created.
                    schedulerBusyIndicator.VerticalOptions = LayoutOptions.Center;
                    schedulerBusyIndicator.HorizontalOptions = LayoutOptions.Center;
                    schedulerBusyIndicator.IsVisible = false;
                    // The spinner goes into the container and the container into the layout. The
                    // cast below holds because the field was just assigned that type.
                    busyIndicatorContainer.Add(busyIndicator);
                    ((SchedulerBusyIndicatorLayout)schedulerBusyIndicator).Add(busyIndicatorContainer);
                }
                else
                {
                    CreateBusyIndicatorTemplateView();
                }

                // Needed for the template path, where the cast in CreateBusyIndicatorTemplateView
                // can leave the field null.
                if (schedulerBusyIndicator != null)
                {
                   SchedulerLayout.Add(schedulerBusyIndicator);
                }

                // The indicator is started at once if the scroll layout already has children. With
                // no scroll layout the lifted comparison is false, so nothing is started.
                if (customScrollLayout?.Children.Count > 0)
                {
                    ((IAppointmentViewInfo)this).StartBusyIndicator();
                }
            }
        }
        
        /// <summary>
        /// Recomputes VisibleAppointments for the current visible date range. The work is queued on
        /// the dispatcher, so it runs after this method returns and reads appointments and
        /// visibleDates as they are at that time, not at the call.
        /// </summary>
        private void UpdateVisibleAppointments()
        {
            Dispatcher.Dispatch(() =>
            {
                // When the appointment list is null or empty, it is generated first, so the range
                // query below works on the freshly built list.
                if (appointments == null || appointments.Count == 0)
                {
                    GenerateSchedulerAppointments();
                }
                
                // The code treats the first entry of visibleDates as the earliest date and the
                // last as the latest, so the list must hold at least one date. For a week shown
                // Monday 3 to Sunday 9, minDate is Monday 3 and maxDate is Sunday 9.
                DateTime minDate = visibleDates[0];
                DateTime maxDate = visibleDates[visibleDates.Count - 1];

                // The helper picks the appointments for that range using the scheduler time zone
                // and first day of week, and its result replaces VisibleAppointments.
                VisibleAppointments = AppointmentHelper.GetVisibleAppointments(minDate, maxDate, appointments, TimeZone, FirstDayOfWeek);
            });
        }
        #endregion

        #endregion
    }
}
