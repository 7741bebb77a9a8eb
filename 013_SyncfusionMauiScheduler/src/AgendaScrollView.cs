/*
 * Lays out an agenda as a vertical stack of week layouts inside a scroll view. It first loads the
 * display date's month and then adds earlier or later months whenever the user scrolls to the top
 * or bottom edge. The stack's children stay in date order and are mirrored by two lists of week
 * start dates: previousDates for weeks placed above, and nextDates for weeks appended below. A
 * child's index is therefore its position in previousDates, or previousDates.Count plus its
 * position in nextDates. startDate and endDate bound the loaded range, clamped to minDate and
 * maxDate, and each load method widens them before LoadNextMonthDates or LoadPreviousMonthDates
 * queries appointments and builds or refreshes weeks. The isLoading flag blocks scroll-driven
 * loads while an asynchronous load runs, and the header month is recomputed from the scroll
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Scroll view used to displaying the agenda view
    /// </summary>
    internal class AgendaScrollView : ScrollViewExt, IAgendaScrollYPosition, IScrollYPosition
    {
        #region Fields

        /// <summary>
        /// Variable that holds the next dates which is loaded
        /// </summary>
        private List<DateTime> nextDates = new List<DateTime>();

        /// <summary>
        /// Variable that holds the previous dates which is loaded
        /// </summary>
        private List<DateTime> previousDates = new List<DateTime>();

        /// <summary>
        /// Variable that holds the start date for the view.
        /// </summary>
        private DateTime startDate;

        /// <summary>
        /// Variable that holds the end date for the view.
        /// </summary>
        private DateTime endDate;

        /// <summary>
        /// Variable that holds the min date for the view.
        /// </summary>
        private DateTime minDate;

        /// <summary>
        /// Variable that holds the max date for the view.
        /// </summary>
        private DateTime maxDate;

        /// <summary>
        /// Variable that holds the displayDate.
        /// </summary>
        private DateTime displayDate;

        /// <summary>
        /// Variable that holds the IAgendaViewInfo
        /// </summary>
        private IAgendaViewInfo agendaInfo;

        /// <summary>
        /// Variable that holds the first day of week
        /// </summary>
        private DayOfWeek firstDayOfWeek;

        /// <summary>
        /// Variable that holds the TimeZoneInfo
        /// </summary>
        private TimeZoneInfo timeZone;

        /// <summary>
        /// Specifies whether the View is displayed in a desktop UI.
        /// </summary>
        private bool isDesktopUI;

        /// <summary>
        /// Variable that holds the container of content view
        /// </summary>
        private CustomAgendaStackLayout content;

        /// <summary>
        /// Check the agenda view content is loading or not.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Check the agenda view content is first loading or not.
        /// </summary>
        private bool isInitialLoading;

        /// <summary>
        /// Represent the displayDate current month
        /// </summary>
        private DateTime currentMonth;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AgendaScrollView"/> class.
        /// </summary>
        /// <param name="agendaInfo">Represent the IAgendaViewInfo who holds all values about the agenda view.</param>
        internal AgendaScrollView(IAgendaViewInfo agendaInfo)
        {
            // Sets up the same first range that InitializeAgendaView builds later: the display
            // date's month, trimmed to minDate and maxDate.
            displayDate = agendaInfo.DisplayDate;
            minDate = agendaInfo.MinimumDateTime;
            maxDate = agendaInfo.MaximumDateTime;
            // Example: display date 15 March with minDate 10 March gives startDate 10 March and
            // endDate 31 March; with maxDate 20 March, endDate becomes 20 March.
            startDate = new DateTime(this.displayDate.Year, this.displayDate.Month, 1);
            startDate = startDate < this.minDate.Date ? this.minDate.Date : startDate;
            endDate = SchedulerDateTimeHelper.GetLastDateOfMonth(startDate);
            endDate = endDate > this.maxDate.Date ? this.maxDate.Date : endDate;
            currentMonth = startDate;
            this.agendaInfo = agendaInfo;
            firstDayOfWeek = agendaInfo.FirstDayOfWeek;
            timeZone = agendaInfo.TimeZone;
            // Starts in mobile mode; MeasureOverride switches modes once a width is known and
            // resets the list if the mode differs.
            isDesktopUI = false;
            // Scrolling drives header updates and edge loading. The stack layout is created here
            // but is only assigned to Content when the first load finishes.
            this.Scrolled += AgendaScrollView_Scrolled;
            this.content = new CustomAgendaStackLayout();
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets a value indicating whether the days without appointments should be hidden in the AgendaView.
        /// </summary>
        private bool ShouldHideEmptyDays => !isDesktopUI && this.agendaInfo.AgendaView.HideEmptyDays;

        #endregion

        #region Implementation

        /// <summary>
        /// Scroll the agenda view to given height.
        /// </summary>
        /// <param name="yPosition">Represent the y position.</param>
        /// <param name="nodeHeight">Represent the height of the appointment layout.</param>
        void IScrollYPosition.ScrollTo(double yPosition, double nodeHeight)
        {
            // Returns without scrolling when either the top or the bottom edge of the node lies
            // strictly inside the viewport. Example: ScrollY 100, Height 500, node at 550 with
            // height 80; the top edge 550 is inside 100..600, so nothing moves.
            if (yPosition > ScrollY && yPosition < ScrollY + Height || yPosition + nodeHeight > ScrollY && yPosition + nodeHeight < ScrollY + Height)
            {
                return;
            }

            // The largest offset the content allows is content height minus viewport height.
            // Example: content 2000 in a 500 high view gives 1500, so a request for 1800 scrolls
            // to 1500 and a request for 300 scrolls to 300.
            double scrollableArea = ContentSize.Height - Height;
            if (scrollableArea > yPosition)
            {
                ScrollToAsync(0, yPosition, false);
            }
            else
            {
                ScrollToAsync(0, scrollableArea, false);
            }
        }

        /// <summary>
        /// Get the scroll start position
        /// </summary>
        /// <param name="weekLayout">Represent the week layout</param>
        /// <returns>Returns the scroll start position</returns>
        Point IAgendaScrollYPosition.GetStartPosition(AgendaWeekViewLayout weekLayout)
        {
            // Sums the desired sizes of the children above the given week layout. Adding a SizeF
            // to a Point adds width to X and height to Y, so both coordinates grow. If the layout
            // is not a child, the sum covers every child. The cast throws if a child is not a week
            // layout.
            Point position = Point.Zero;
            for (int i = 0; i < this.content.Children.Count; i++)
            {
                AgendaWeekViewLayout layout = (AgendaWeekViewLayout)this.content.Children[i];
                if (layout == weekLayout)
                {
                    break;
                }

                position += (SizeF)layout.DesiredSize;
            }

            return position;
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// A change that keeps the same calendar day is ignored. Otherwise the new value is stored
        /// and weeks at the top are trimmed, or earlier weeks are loaded.
        /// </summary>
        internal void UpdateMinDate(DateTime date)
        {
            if (minDate.Date == date.Date)
            {
                return;
            }

            minDate = date;
            UpdateMinDate();
        }

        /// <summary>
        /// A change that keeps the same calendar day is ignored. Otherwise the new value is stored
        /// and weeks at the bottom are trimmed, or later weeks are loaded.
        /// </summary>
        internal void UpdateMaxDate(DateTime date)
        {
            if (maxDate.Date == date.Date)
            {
                return;
            }

            maxDate = date;
            UpdateMaxDate();
        }

        /// <summary>
        /// Week boundaries depend on the first day of week, so every week layout is rebuilt from
        /// the display date's month.
        /// </summary>
        internal void UpdateFirstDayOfWeek()
        {
            firstDayOfWeek = agendaInfo.FirstDayOfWeek;
            UpdateAgendaView();
        }

        /// <summary>
        /// Appointment placement uses the time zone, so the whole list is rebuilt.
        /// </summary>
        internal void UpdateTimeZone()
        {
            timeZone = agendaInfo.TimeZone;
            UpdateAgendaView();
        }

        /// <summary>
        /// Clears all weeks and resets the range, then reloads. The reload returns without loading
        /// when Height is 0 or a load is still running, leaving the view empty until
        /// MeasureOverride sees no children and starts a load.
        /// </summary>
        internal void UpdateAgendaView()
        {
            InitializeAgendaView();
            LoadInitialScrollViewContent(Height);
        }

        internal void UpdateTodayStyle()
        {
            // Only the first week whose start and end dates enclose today's date is restyled, and
            // the loop stops there.
            foreach (View item in this.content.Children)
            {
                AgendaWeekViewLayout layout = (AgendaWeekViewLayout)item;
                if (layout.StartDate.Date <= DateTime.Now.Date && layout.EndDate.Date >= DateTime.Now.Date)
                {
                    layout.UpdateTodayStyle();
                    return;
                }
            }
        }

        /// <summary>
        /// Updates the appointment cell border color for Agenda view
        /// </summary>
        internal void UpdateCellBorderColor()
        {
            // Only desktop layouts redraw their borders; in mobile mode the method does nothing.
            if (!isDesktopUI)
            {
                return;
            }

            foreach (var child in this.content.Children)
            {
                ((AgendaWeekViewLayout)child).InvalidateDrawable();
            }
        }

        internal void OnAppointmentPropertyChanged(SchedulerAppointment appointment, string propertyName, object oldValue)
        {
            // With no week layouts loaded there is nothing to patch, so the change is ignored.
            if (this.content.Children.Count == 0)
            {
                return;
            }

            // Visual properties repaint the appointment in the weeks that show it, passing true as
            // the redraw flag.
            if (propertyName.Equals(nameof(appointment.Subject))
                || propertyName.Equals(nameof(appointment.Background))
                || propertyName.Equals(nameof(appointment.TextColor))
                || propertyName.Equals(nameof(appointment.Stroke)))
            {
                UpdateAppointmentPropertyChange(appointment, true);
            }
            else if (propertyName.Equals(nameof(appointment.Notes))
                || propertyName.Equals(nameof(appointment.Location)))
            {
                // Notes and location pass false as the redraw flag to the same per-week update.
                UpdateAppointmentPropertyChange(appointment, false);
            }
            else if (propertyName.Equals(nameof(appointment.IsAllDay))
                || propertyName.Equals(nameof(appointment.StartTime))
                || propertyName.Equals(nameof(appointment.EndTime))
                || propertyName.Equals(nameof(appointment.StartTimeZone))
                || propertyName.Equals(nameof(appointment.EndTimeZone))
                || propertyName.Equals(nameof(appointment.RecurrenceRule))
                || propertyName.Equals(nameof(appointment.RecurrenceExceptionDates)))
            {
                // Date, time-zone and recurrence changes can move the appointment into other
                // weeks. It is therefore removed and added again as the same object, since removal
                // matches by reference or Id.
                ReplaceAppointment(appointment, appointment);
            }
            else if (propertyName.Equals(nameof(appointment.Id))
                || propertyName.Equals(nameof(appointment.RecurrenceId)))
            {
                // Id changes are forwarded to every week layout together with the old value and
                // the property name.
                UpdateAppointmentIDPropertyChange(appointment, propertyName, oldValue);
            }
        }

        /// <summary>
        /// Move to today in the AgendaView.
        /// </summary>
        internal void MoveToToday()
        {
            // When today lies in the loaded range, the view scrolls to today's offset instead of
            // reloading. GetScrollPosition raises offsets of 0 or less to 1, so a result of 1
            // while ScrollY is at or below 1 counts as already in place.
            if (startDate.Date <= DateTime.Now.Date && endDate.Date >= DateTime.Now.Date)
            {
                double scrollPosition = GetScrollPosition(DateTime.Now);
                if (scrollPosition == ScrollY || (scrollPosition == 1 && ScrollY <= 1))
                {
                    return;
                }

                ScrollToAsync(0, scrollPosition, false);
                // Fades the view from transparent to opaque after the jump.
                AnimateAgendaView();
            }
            else
            {
                // Otherwise today becomes the display date and the list is rebuilt around today's
                // month. That path does not animate.
                this.displayDate = DateTime.Now;
                InitializeAgendaView();
                LoadInitialScrollViewContent(Height);
            }
        }

        /// <summary>
        /// Update the display date for AgendaView
        /// </summary>
        /// <param name="date">Represent the display date.</param>
        internal void UpdateDisplayDate(DateTime date)
        {
            // The comparison is taken before the field is overwritten, so it reflects the previous
            // display date.
            bool isSameDate = displayDate.Date == date.Date;
            this.displayDate = date;
            // With no loaded weeks only the field changes, and the first load later starts from
            // this date.
            if (this.content.Children.Count == 0)
            {
                return;
            }

            bool isNeedToInvlaidate = false;
            if (!isSameDate)
            {
                // Every week layout receives the new date. Any true result sets the flag that
                // keeps the current content and scrolls instead of rebuilding.
                for (int i = 0; i < this.content.Children.Count; i++)
                {
                    if (((AgendaWeekViewLayout)this.content.Children[i]).UpdateDisplayDate(date))
                    {
                        isNeedToInvlaidate = true;
                    }
                }

                if (isNeedToInvlaidate)
                {
                    InvalidateAgendaView();
                }
            }

            // Scrolls within the loaded weeks when the date is unchanged or a layout returned
            // true. Otherwise the whole list is rebuilt around the new date's month.
            if (isNeedToInvlaidate || isSameDate)
            {
                double scrollPosition = this.GetScrollPosition(this.displayDate);
                if (scrollPosition == ScrollY)
                {
                    return;
                }

                ScrollToAsync(0, scrollPosition, false);
            }
            else
            {
                InitializeAgendaView();
                LoadInitialScrollViewContent(Height);
            }

            // Both branches end with the fade-in, including when the scroll offset did not change.
            AnimateAgendaView();
        }

        /// <summary>
        /// Add appointment to the view.
        /// </summary>
        /// <param name="appointment">Represent the appointment.</param>
        /// <param name="isNeedToUpdate">Set true if need to update.</param>
        internal void AddAppointment(SchedulerAppointment appointment, bool isNeedToUpdate)
        {
            // Nothing is inserted until some weeks are loaded.
            if (this.content.Children.Count == 0)
            {
                return;
            }

            var visibleStartDate = this.startDate;
            var visibleEndDate = this.endDate;
            // Expands the single appointment into the occurrences visible in the loaded
            // startDate..endDate range, using the current time zone.
            var appointmentViews = AppointmentHelper.GetVisibleAppointments(visibleStartDate, visibleEndDate, new List<SchedulerAppointment>() { appointment }, this.timeZone, this.agendaInfo.FirstDayOfWeek);

            Dictionary<DateTime, List<SchedulerAppointment>> datesWithAppointments = new Dictionary<DateTime, List<SchedulerAppointment>>();
            List<DateTime> dates = new List<DateTime>();
            foreach (var currentAppointment in appointmentViews)
            {
                // Each occurrence is listed under every week it spans, keyed by the date
                // GetFirstDayOfWeek returns, stepping seven days. Example: if that date is the
                // Monday on or before a day, an occurrence from Friday 5th to Tuesday 9th lands in
                // the weeks keyed Monday 1st and Monday 8th.
                var firstWeekDate = SchedulerDateTimeHelper.GetFirstDayOfWeek(7, currentAppointment.ActualStartTime.Date, firstDayOfWeek);
                var lastWeekDate = SchedulerDateTimeHelper.GetFirstDayOfWeek(7, currentAppointment.ActualEndTime.Date, firstDayOfWeek);
                while (firstWeekDate.Date <= lastWeekDate.Date)
                {
                    // dates keeps the week keys in first-seen order and the dictionary gathers
                    // occurrences per key, so the same week never gets two lists.
                    if (dates.IndexOf(firstWeekDate.Date) == -1)
                    {
                        dates.Add(firstWeekDate.Date);
                        datesWithAppointments.Add(firstWeekDate.Date, new List<SchedulerAppointment>() { currentAppointment });
                    }
                    else
                    {
                        var appointments = datesWithAppointments[firstWeekDate.Date];
                        appointments.Add(currentAppointment);
                        datesWithAppointments[firstWeekDate.Date] = appointments;
                    }

                    firstWeekDate = firstWeekDate.AddDays(7);
                }
            }

            // Each affected week is placed so the child list stays in date order: weeks on or
            // after nextDates[0] belong to the lower part, and earlier weeks belong to the upper
            // part.
            foreach (var currentDate in dates)
            {
                if (nextDates.Count > 0 && nextDates[0].Date <= currentDate)
                {
                    // A week later than every loaded lower week gets a new layout appended at the
                    // very end of the content.
                    if (nextDates[nextDates.Count - 1].Date < currentDate)
                    {
                        nextDates.Add(currentDate);
                        var endOfWeek = currentDate.AddDays(6);
                        var viewStartDate = currentDate.Date < this.startDate ? this.startDate : currentDate;
                        var viewEndDate = endOfWeek.Date > this.endDate ? this.endDate : endOfWeek;
                        // The layout's visible range is clipped to startDate..endDate. The two
                        // flags are whether the week starts on the 1st and whether it ends in a
                        // different month.
                        AgendaWeekViewLayout weekLayout = new AgendaWeekViewLayout(currentDate, endOfWeek, viewStartDate, viewEndDate, this.displayDate, this.agendaInfo, datesWithAppointments[currentDate], currentDate.Day == 1, currentDate.Month != endOfWeek.Month, this.isDesktopUI, this);
                        this.content.Add(weekLayout);
                    }
                    else
                    {
                        // Otherwise nextDates is scanned in order. A matching week has the new
                        // occurrences appended to its list, and the first later week marks the
                        // slot where a new layout is inserted.
                        for (int i = 0; i < nextDates.Count; i++)
                        {
                            var date = nextDates[i];
                            if (date == currentDate)
                            {
                                // Lower-part weeks sit after all upper-part children, so the child
                                // index is offset by previousDates.Count.
                                AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)this.content.Children[previousDates.Count + i];
                                var appointments = weekLayout.GetAppointments();
                                appointments.AddRange(datesWithAppointments[currentDate]);
                                weekLayout.UpdateAppointments(appointments);
                                break;
                            }
                            else if (date > currentDate)
                            {
                                nextDates.Insert(i, currentDate);
                                var endOfWeek = currentDate.AddDays(6);
                                var viewStartDate = currentDate.Date < this.startDate ? this.startDate : currentDate;
                                var viewEndDate = endOfWeek.Date > this.endDate ? this.endDate : endOfWeek;
                                AgendaWeekViewLayout weekLayout = new AgendaWeekViewLayout(currentDate, endOfWeek, viewStartDate, viewEndDate, this.displayDate, this.agendaInfo, datesWithAppointments[currentDate], currentDate.Day == 1, currentDate.Month != endOfWeek.Month, this.isDesktopUI, this);
                                this.content.Insert(previousDates.Count + i, weekLayout);

                                break;
                            }
                        }
                    }
                }
                else if (previousDates.Count == 0 || previousDates[previousDates.Count - 1] < currentDate)
                {
                    previousDates.Add(currentDate);
                    var endOfWeek = currentDate.AddDays(6);
                    var viewStartDate = currentDate.Date < this.startDate ? this.startDate : currentDate;
                    var viewEndDate = endOfWeek.Date > this.endDate ? this.endDate : endOfWeek;
                    AgendaWeekViewLayout weekLayout = new AgendaWeekViewLayout(currentDate, endOfWeek, viewStartDate, viewEndDate, this.displayDate, this.agendaInfo, datesWithAppointments[currentDate], currentDate.Day == 1, currentDate.Month != endOfWeek.Month, this.isDesktopUI, this);
                    this.content.Insert(previousDates.Count - 1, weekLayout);
                }
                else if (previousDates.Count != 0 && previousDates[0] > currentDate)
                {
                    previousDates.Insert(0, currentDate);
                    var endOfWeek = currentDate.AddDays(6);
                    var viewStartDate = currentDate.Date < this.startDate ? this.startDate : currentDate;
                    var viewEndDate = endOfWeek.Date > this.endDate ? this.endDate : endOfWeek;
                    AgendaWeekViewLayout weekLayout = new AgendaWeekViewLayout(currentDate, endOfWeek, viewStartDate, viewEndDate, this.displayDate, this.agendaInfo, datesWithAppointments[currentDate], currentDate.Day == 1, currentDate.Month != endOfWeek.Month, this.isDesktopUI, this);
                    this.content.Insert(0, weekLayout);
                }
                else
                {
                    // Otherwise previousDates is scanned in order. In the upper part the child
                    // index equals the list index, so matches and inserts use i directly.
                    for (int i = 0; i < previousDates.Count; i++)
                    {
                        var date = previousDates[i];
                        if (date == currentDate)
                        {
                            AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)this.content.Children[i];
                            var appointments = weekLayout.GetAppointments();
                            appointments.AddRange(datesWithAppointments[currentDate]);
                            weekLayout.UpdateAppointments(appointments);
                            break;
                        }
                        else if (date > currentDate)
                        {
                            previousDates.Insert(i, currentDate);
                            var endOfWeek = currentDate.AddDays(6);
                            var viewStartDate = currentDate.Date < this.startDate ? this.startDate : currentDate;
                            var viewEndDate = endOfWeek.Date > this.endDate ? this.endDate : endOfWeek;
                            AgendaWeekViewLayout weekLayout = new AgendaWeekViewLayout(currentDate, endOfWeek, viewStartDate, viewEndDate, this.displayDate, this.agendaInfo, datesWithAppointments[currentDate], currentDate.Day == 1, currentDate.Month != endOfWeek.Month, this.isDesktopUI, this);
                            this.content.Insert(i, weekLayout);

                            break;
                        }
                    }
                }
            }

            // Callers that batch changes pass false and refresh once themselves. Here the view is
            // remeasured at once, and the header refresh runs on a later dispatcher turn.
            if (isNeedToUpdate)
            {
                this.InvalidateAgendaView();
                Dispatcher.Dispatch(() =>
                {
                    UpdateHeader();
                });
            }
        }

        /// <summary>
        /// Remove the appointment from AgendaView.
        /// </summary>
        /// <param name="appointment">Represent the appointment.</param>
        /// <param name="isNeedToUpdate">Set true if need to update.</param>
        internal void RemoveAppointment(SchedulerAppointment appointment, bool isNeedToUpdate)
        {
            // Scans every loaded week and drops entries that are the same object or share its Id,
            // so copies carrying that Id are removed as well.
            for (int i = 0; i < this.content.Children.Count; i++)
            {
                AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)content.Children[i];
                List<SchedulerAppointment> appointments = weekLayout.GetAppointments();
                bool isChangedLayout = false;
                for (int j = 0; j < appointments.Count; j++)
                {
                    var currentAppointment = appointments[j];
                    if (currentAppointment == appointment || currentAppointment.Id == appointment.Id)
                    {
                        isChangedLayout = true;
                        appointments.Remove(currentAppointment);
                        // Stepping j back keeps the scan on the element that shifted into the
                        // removed slot.
                        j--;
                    }
                }

                if (isChangedLayout)
                {
                    weekLayout.UpdateAppointments(appointments);

                    // On desktop a week left with zero height is removed. Its date leaves
                    // nextDates when i is past the upper part, otherwise previousDates, and i
                    // steps back because the next child shifts into this slot.
                    if (this.isDesktopUI && weekLayout.GetHeight() == 0)
                    {
                        if (i >= previousDates.Count)
                        {
                            nextDates.RemoveAt(i - previousDates.Count);
                        }
                        else
                        {
                            previousDates.RemoveAt(i);
                        }

                        this.content.Remove(weekLayout);
                        i--;
                    }
                }
            }

            // Same immediate remeasure and deferred header refresh as in AddAppointment.
            if (isNeedToUpdate)
            {
                this.InvalidateAgendaView();
                Dispatcher.Dispatch(() =>
                {
                    UpdateHeader();
                });
            }
        }

        /// <summary>
        /// Removal matches by reference or Id, so passing one object for both arguments re-places
        /// an appointment whose dates changed. Both steps skip their own refresh and the view is
        /// remeasured once here.
        /// </summary>
        internal void ReplaceAppointment(SchedulerAppointment newAppointment, SchedulerAppointment oldAppointment)
        {
            this.RemoveAppointment(oldAppointment, false);
            this.AddAppointment(newAppointment, false);
            this.InvalidateAgendaView();
        }

        internal void UpdateEndDate()
        {
            // Pulls endDate back to the last day of startDate's month when it reaches past it.
            // Example: startDate 10 March and endDate 30 April give endDate 31 March. Every week
            // layout is then told to refresh.
            DateTime lastDateOfStartDate = new DateTime(this.startDate.Year, this.startDate.Month, DateTime.DaysInMonth(this.startDate.Year, this.startDate.Month));
            if (endDate > lastDateOfStartDate)
            {
                this.endDate = lastDateOfStartDate;
            }

            foreach (AgendaWeekViewLayout weekLayout in this.content.Children)
            {
                weekLayout.UpdateAgendaWeekViewLayout();
            }
        }

        internal void ResetAppointments()
        {
            // Discards every week and reloads around the display date, so visible appointments are
            // read again for each month.
            InitializeAgendaView();
            LoadInitialScrollViewContent(Height);
        }

        /// <summary>
        /// Update the AgendaView settings
        /// </summary>
        internal void UpdateAgendaViewSettings()
        {
            // Every week redraws, and then the whole view is measured and arranged again.
            foreach (AgendaWeekViewLayout weekLayout in this.content.Children)
            {
                weekLayout.InvalidateDrawable();

            }

            this.InvalidateAgendaView();
        }

        #endregion

        #region Overrides

        protected override Size MeasureOverride(double widthConstraint, double heightConstraint)
        {
            // Infinite constraints count as 0 for both the desktop-mode check and the initial
            // load. A height of 0 makes the load return without doing anything.
            double heightValue = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            double widthValue = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            // Desktop or mobile mode follows the available width. On a change, the list is reset
            // to the agenda's current display date and the header shows the new startDate month.
            // The reset leaves no children, so the load below starts.
            bool isDesktopMode = AgendaViewHelper.IsDesktopUI(widthValue);
            if (isDesktopMode != isDesktopUI)
            {
                isDesktopUI = isDesktopMode;
                this.displayDate = agendaInfo.DisplayDate;
                InitializeAgendaView();
                agendaInfo.UpdateAgendaHeader(startDate);
            }

            // Also starts the first load whenever the content has no children, for example after a
            // reset that ran while Height was still 0.
            if (content.Children.Count == 0)
            {
                LoadInitialScrollViewContent(heightValue);
            }

            return base.MeasureOverride(widthConstraint, heightConstraint);
        }

        protected override Size ArrangeOverride(Rect bounds)
        {
            Size size = base.ArrangeOverride(bounds);
            if (this.content != null)
            {
                // Once the first load yields content with height, the view jumps once to the
                // display date's week. The dispatched load sets isInitialLoading and this step
                // clears it, so later arranges keep the user's offset.
                if (this.content.DesiredSize.Height > 0 && this.isInitialLoading)
                {
                    ScrollToAsync(0, GetScrollPosition(displayDate), false);
                    this.isInitialLoading = false;
                }
            }

            return size;
        }

        /// <summary>
        /// Invalidates the measurement of this view, and triggers a remeasure.
        /// </summary>
        protected override void InvalidateMeasure()
        {
            base.InvalidateMeasure();
        }

        #endregion

        #region Agenda view load

        /// <summary>
        /// Initializes the agenda view to assign with default values.
        /// </summary>
        private void InitializeAgendaView()
        {
            // Both date lists and the children are emptied together, which keeps the index mapping
            // between them valid.
            nextDates.Clear();
            previousDates.Clear();
            for (int i = 0; i < this.content.Children.Count; i++)
            {
                var view = this.content.Children[i];
                this.content.Remove(view);
            }

            this.content.Children.Clear();
            // The range restarts at the display date's month: a display date of 20 May gives 1 May
            // to 31 May, trimmed to minDate and maxDate.
            startDate = new DateTime(this.displayDate.Year, this.displayDate.Month, 1);
            startDate = startDate < minDate.Date ? this.minDate.Date : startDate;
            endDate = SchedulerDateTimeHelper.GetLastDateOfMonth(this.startDate);
            endDate = endDate > this.maxDate.Date ? this.maxDate.Date : endDate;
        }

        private void LoadInitialScrollViewContent(double height)
        {
            // A height of 0 means the view has not been measured yet. A running load is not
            // restarted.
            if (height == 0 || this.isLoading)
            {
                return;
            }

            // Read once and reused by the loading loop to decide whether to add a delay before
            // each month.
            bool showIndicator = this.agendaInfo.CanRaiseQueryAppointments();

            if (this.agendaInfo.ShowBusyIndicator)
            {
                agendaInfo.StartBusyIndicator(Microsoft.Maui.Controls.LayoutOptions.End, showIndicator);
            }

            // isLoading stays set until the dispatched load completes, so scroll events do not
            // start edge loads in the meantime.
            this.isLoading = true;
            // The header shows the first loaded month until a scroll reports the month in view.
            agendaInfo.UpdateAgendaHeader(startDate);

            // The load runs on a later dispatcher turn. isInitialLoading tells ArrangeOverride to
            // jump to the display date once the content has height.
            Dispatcher.Dispatch(() =>
            {
                this.isInitialLoading = true;
                LoadScrollViewContent();
            });

            // Fills months forward until the content is taller than the viewport plus the display
            // date's offset. If the content is still short, it adds earlier months, then attaches
            // the content and scrolls.
            async void LoadScrollViewContent()
            {
                bool canRaiseQueryAppointments = this.agendaInfo.CanRaiseQueryAppointments();

                DateTime? appMaxDate = default(DateTime?);

                // On desktop without the query path, the last month worth loading is derived from
                // the appointments, so the forward loop can stop before maxDate.
                if (this.isDesktopUI && !canRaiseQueryAppointments)
                {
                    appMaxDate = AgendaViewHelper.GetMaxAgendaViewDate(this.displayDate, this.agendaInfo.GetAppointments(), this.agendaInfo.FirstDayOfWeek, this.timeZone);
                }

                double contentHeight = 0;
                double scrollPosition = -1;

                do
                {
                    // Without the query path but with the busy indicator on, each month waits 300
                    // ms before loading.
                    if (!showIndicator && this.agendaInfo.ShowBusyIndicator)
                    {
                        await Task.Delay(300);
                    }

                    // With empty days hidden and no appointments at all, nothing is loaded.
                    if (this.ShouldHideEmptyDays && this.agendaInfo.GetAppointments().Count == 0)
                    {
                        break;
                    }

                    contentHeight += await LoadNextMonthDates();

                    // The display date's offset is measured once, after the first month exists.
                    // Months appended below it later do not change that offset.
                    if (scrollPosition == -1)
                    {
                        scrollPosition = GetScrollPosition(this.displayDate);
                    }

                    // Stops at maxDate, on desktop when there are no appointments, or once loaded
                    // height exceeds viewport height plus offset. Example: height 600 and offset
                    // 900 keep loading until more than 1500 is loaded.
                    if (this.endDate.Date == this.maxDate.Date || (this.isDesktopUI && this.agendaInfo.GetAppointments().Count == 0) || contentHeight > height + scrollPosition)
                    {
                        break;
                    }

                    // Otherwise endDate moves to the end of the following month, clipped to
                    // maxDate. Example: 31 March becomes 30 April.
                    var date = new DateTime(this.endDate.Year, this.endDate.Month, 1);
                    if (appMaxDate != null && date.Date >= ((DateTime)appMaxDate).Date)
                    {
                        break;
                    }

                    var nextMonth = date.AddMonths(1);
                    this.endDate = SchedulerDateTimeHelper.GetLastDateOfMonth(nextMonth);
                    this.endDate = this.endDate > this.maxDate.Date ? this.maxDate.Date : this.endDate;
                }
                while (true);

                // If the content is taller than the viewport but too short to put the display date
                // at the top, the offset drops to the last scrollable position. Example: content
                // 1000, height 600, offset 700 becomes 400.
                if (contentHeight < height + scrollPosition && contentHeight > height)
                {
                    scrollPosition = contentHeight - height;
                }

                // Content shorter than the viewport is flagged, so the offset is recomputed after
                // earlier months are added.
                bool isWidthChanged = contentHeight < height;

                // Earlier months are added only when appointments exist. The call itself does
                // nothing if the content already exceeds the height or startDate is at minDate.
                if (this.agendaInfo.GetAppointments().Count != 0)
                {
                    await LoadPreviousDatesUntilHeight(contentHeight, height);
                }


                // The stack layout is attached only now. It is measured and arranged synchronously
                // so DesiredSize is current for the offset below.
                this.Content = this.content;
                this.InvalidateAgendaView();

                // The offset becomes content height minus viewport height, raised to 1 when it is
                // not positive, so the view rests at the bottom of the range.
                if (isWidthChanged)
                {
                    Size desiredSize = content.DesiredSize;
                    scrollPosition = desiredSize.Height - height;
                    scrollPosition = GetValidScrollPosition(scrollPosition);
                }

                // If the target equals the current whole-number offset, the header is refreshed
                // directly here.
                if (scrollPosition == (int)this.ScrollY)
                {
                    this.UpdateHeader();
                }

                this.agendaInfo.StopBusyIndicator();
                // isLoading is cleared before the final scroll, so the Scrolled event that follows
                // can load more at the edges.
                this.isLoading = false;
                // Skips scrolling when already at the offset or when the content is not taller
                // than the viewport.
                if (this.ScrollY == scrollPosition || !(content.DesiredSize.Height > this.Height))
                {
                    return;
                }

                await this.ScrollToAsync(0, scrollPosition, false);
            }
        }

        private void InvalidateAgendaView()
        {
            // Measures and arranges right away with the current size and frame. This keeps the
            // content's and children's DesiredSize current for the offset arithmetic after each
            // call.
            this.InvalidateMeasure();
            this.MeasureOverride(this.Width, this.Height);
            this.ArrangeOverride(Frame);
        }

        #endregion

        #region MinDate and MaxDate related

        /// <summary>
        /// Updates the minimum date.
        /// </summary>
        private async void UpdateMinDate()
        {
            if (content.Children.Count == 0)
            {
                return;
            }

            // The first child's visible start is the earliest loaded date.
            var childStartDate = ((AgendaWeekViewLayout)content.Children[0]).ViewStartDate;

            // A minDate before the loaded content leaves the weeks alone. If the view is at the
            // top and startDate equals that first visible start, earlier months load immediately.
            if (minDate.Date < childStartDate)
            {
                if (ScrollY <= 0 && this.startDate.Date == childStartDate.Date)
                {
                    this.AddPreviousDates();
                }

                return;
            }

            // Otherwise weeks wholly before minDate are removed from the top. Their heights come
            // off both the scroll offset and the content height so the rows on screen stay put.
            double scrollPosition = ScrollY;
            double contentHeight = content.DesiredSize.Height;

            // The update clause leaves i at 0, so each pass looks at the current first child after
            // the previous one was removed.
            for (int i = 0; i < this.content.Children.Count; i--, i++)
            {
                AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)content.Children[i];
                DateTime currentWeekStartDate = weekLayout.ViewStartDate;
                DateTime currentWeekEndDate = weekLayout.ViewEndDate;
                // The week containing minDate is kept but reloaded with appointments from minDate
                // to its end. Only its height change is applied to both totals.
                if (minDate.Date >= currentWeekStartDate && minDate.Date <= currentWeekEndDate)
                {
                    scrollPosition -= ((IView)weekLayout).DesiredSize.Height;
                    contentHeight -= ((IView)weekLayout).DesiredSize.Height;
                    weekLayout.UpdateAppointments(agendaInfo.GetVisibleAppointments(minDate.Date, weekLayout.ViewEndDate), minDate.Date, weekLayout.ViewEndDate);
                    double value = weekLayout.GetHeight();
                    scrollPosition += value;
                    contentHeight += value;
                    break;
                }

                scrollPosition -= ((IView)weekLayout).DesiredSize.Height;
                contentHeight -= ((IView)weekLayout).DesiredSize.Height;
                content.Children.Remove(weekLayout);

                // With i at 0, the removed child matches the first entry of previousDates, or of
                // nextDates once previousDates is empty.
                if (i < previousDates.Count)
                {
                    previousDates.RemoveAt(0);
                }
                else
                {
                    nextDates.RemoveAt(0);
                }
            }

            // startDate is raised to minDate when the loaded range began earlier.
            if (startDate.Date < this.minDate.Date)
            {
                startDate = this.minDate.Date;
            }

            // Both totals are floored at 0 in case removed heights exceed them.
            if (scrollPosition < 0)
            {
                scrollPosition = 0;
            }

            if (contentHeight < 0)
            {
                contentHeight = 0;
            }

            bool showIndicator = this.agendaInfo.CanRaiseQueryAppointments();

            if (this.agendaInfo.ShowBusyIndicator)
            {
                agendaInfo.StartBusyIndicator(Microsoft.Maui.Controls.LayoutOptions.End, showIndicator);
            }

            // Without the query path but with the indicator on, waits 300 ms before loading.
            if (!showIndicator && agendaInfo.ShowBusyIndicator)
            {
                await Task.Delay(300);
            }

            // Trimming may leave the content shorter than the viewport, so later months are
            // appended until it is filled again.
            await this.LoadNextDatesUntilHeight(Height, contentHeight, scrollPosition);
            InvalidateAgendaView();
            agendaInfo.StopBusyIndicator();
            // The corrected offset is applied on a later dispatcher turn, after the remeasure
            // above.
            Dispatcher.Dispatch(() =>
            {
                ScrollToAsync(0, scrollPosition, false);
            });
        }

        /// <summary>
        /// Load the next dates until height. when min date decreased.
        /// </summary>
        /// <param name="height">Represent the scrollview height.</param>
        /// <param name="contentHeight">Represent the content height.</param>
        /// <param name="scrollPosition">Represent the scroll position</param>
        private async Task LoadNextDatesUntilHeight(double height, double contentHeight, double scrollPosition)
        {
            // Nothing is added when the range already ends at maxDate, or when the content already
            // covers the viewport below the offset.
            if (endDate.Date == maxDate.Date)
            {
                return;
            }

            if (height + scrollPosition < contentHeight)
            {
                return;
            }

            // A month-end endDate continues with the next month, while a mid-month endDate reloads
            // its own month to the end. Example: 15 June gives 30 June, and 30 June gives 31 July,
            // both clipped to maxDate.
            DateTime date = new DateTime(endDate.Year, endDate.Month, 1).AddMonths(1);
            if (endDate.Date != SchedulerDateTimeHelper.GetLastDateOfMonth(endDate).Date)
            {
                date = new DateTime(endDate.Year, endDate.Month, 1);
            }

            endDate = SchedulerDateTimeHelper.GetLastDateOfMonth(date);
            endDate = endDate > maxDate.Date ? maxDate.Date : endDate;

            DateTime? appMaxDate = default(DateTime?);
            var showIndicator = this.agendaInfo.CanRaiseQueryAppointments();

            // On desktop without the query path, loading stops after the month given by
            // GetMaxAgendaViewDate.
            if (this.isDesktopUI && !showIndicator)
            {
                appMaxDate = AgendaViewHelper.GetMaxAgendaViewDate(this.displayDate, this.agendaInfo.GetAppointments(), this.agendaInfo.FirstDayOfWeek, this.timeZone);
            }

            do
            {
                // Each month's added height accumulates into contentHeight. The loop stops at
                // maxDate, once the viewport below the offset is covered, or at the
                // appointment-based limit.
                var contentHeightValue = contentHeight += await LoadNextMonthDates();
                if (endDate.Date == maxDate.Date || contentHeightValue > height + scrollPosition)
                {
                    break;
                }

                var currentMonthStartDate = new DateTime(endDate.Year, endDate.Month, 1);
                if (appMaxDate != null && currentMonthStartDate.Date >= ((DateTime)appMaxDate).Date)
                {
                    break;
                }

                date = currentMonthStartDate.AddMonths(1);
                this.endDate = SchedulerDateTimeHelper.GetLastDateOfMonth(date);
                this.endDate = endDate > maxDate.Date ? maxDate.Date : endDate;
            }
            while (true);
        }

        /// <summary>
        /// Updates the maximum date.
        /// </summary>
        private async void UpdateMaxDate()
        {
            if (content.Children.Count == 0)
            {
                return;
            }

            // The last child's visible end is the latest loaded date.
            var childEndDate = ((AgendaWeekViewLayout)content.Children[content.Children.Count - 1]).ViewEndDate;
            // A larger maxDate keeps the content. If the range was cut at the last child and the
            // view is at the bottom, later months load immediately.
            if (maxDate.Date > childEndDate)
            {
                if (endDate.Date == childEndDate.Date)
                {
                    if (Math.Round(ScrollY) >= Math.Round(content.DesiredSize.Height - Height))
                    {
                        this.AddNextDates();
                    }
                }

                return;
            }

            // Otherwise weeks wholly after maxDate are removed from the bottom, and each removed
            // height comes off the content height.
            double contentHeight = content.DesiredSize.Height;

            for (int i = this.content.Children.Count - 1; i >= 0; i--)
            {
                AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)content.Children[i];
                DateTime currentWeekStartDate = weekLayout.ViewStartDate;
                DateTime currentWeekEndDate = weekLayout.ViewEndDate;
                if (maxDate.Date >= currentWeekStartDate && maxDate.Date <= currentWeekEndDate)
                {
                    contentHeight -= ((IView)weekLayout).DesiredSize.Height;
                    // The week containing maxDate is kept but reloaded with appointments from its
                    // start to maxDate, and its height change is applied.
                    weekLayout.UpdateAppointments(agendaInfo.GetVisibleAppointments(weekLayout.ViewStartDate, maxDate.Date), weekLayout.ViewStartDate, maxDate.Date);
                    var value = weekLayout.GetHeight();
                    contentHeight += value;
                    break;
                }

                contentHeight -= ((IView)weekLayout).DesiredSize.Height;
                content.Children.Remove(weekLayout);

                // Children at or beyond previousDates.Count belong to nextDates, so removal from
                // the end takes the last entry of whichever list index i falls in.
                if (i < previousDates.Count)
                {
                    previousDates.RemoveAt(previousDates.Count - 1);
                }
                else
                {
                    nextDates.RemoveAt(nextDates.Count - 1);
                }
            }

            // endDate is lowered to maxDate when the loaded range reached further.
            if (endDate.Date > maxDate.Date)
            {
                endDate = maxDate.Date;
            }

            if (contentHeight < 0)
            {
                contentHeight = 0;
            }

            var showIndicator = this.agendaInfo.CanRaiseQueryAppointments();

            if (this.agendaInfo.ShowBusyIndicator)
            {
                agendaInfo.StartBusyIndicator(Microsoft.Maui.Controls.LayoutOptions.Start, showIndicator);
            }

            if (!showIndicator && agendaInfo.ShowBusyIndicator)
            {
                await Task.Delay(300);
            }

            // If trimming left the content shorter than the viewport, earlier months are loaded at
            // the top.
            await this.LoadPreviousDatesUntilHeight(contentHeight, Height);
            InvalidateAgendaView();
            agendaInfo.StopBusyIndicator();

            // Content that was taller than the viewport before loading earlier months keeps its
            // offset. Otherwise the view scrolls to content height minus viewport height on a
            // later dispatcher turn.
            if (contentHeight > Height)
            {
                return;
            }

            Dispatcher.Dispatch(() =>
            {
                ScrollToAsync(0, content.DesiredSize.Height - Height, false);
            });
        }

        /// <summary>
        /// Load the previous dates until height. when max date decreased.
        /// </summary>
        /// <param name="contentHeight">Represent the content height.</param>
        /// <param name="height">Represent the scrollview height.</param>
        /// <returns>Returns the height of the loaded previous dates.</returns>
        private async Task<double> LoadPreviousDatesUntilHeight(double contentHeight, double height)
        {
            // Nothing is added at minDate, or when the content already exceeds the height.
            if (startDate.Date == minDate.Date)
            {
                return 0;
            }

            if (height < contentHeight)
            {
                return 0;
            }

            // A startDate on the 1st steps back a month; a mid-month startDate first loads the
            // earlier part of its own month. Example: 1 April gives 1 March and 10 April gives 1
            // April, both clipped to minDate.
            if (startDate.Day == 1)
            {
                startDate = startDate.AddMonths(-1);
            }

            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            startDate = startDate < minDate.Date ? minDate.Date : startDate;
            var showIndicator = this.agendaInfo.CanRaiseQueryAppointments();

            DateTime? appMinDate = default(DateTime?);

            // On desktop without the query path, loading stops at the month of the date returned
            // by GetMinAgendaViewDate.
            if (this.isDesktopUI && !showIndicator)
            {
                appMinDate = AgendaViewHelper.GetMinAgendaViewDate(this.displayDate, this.agendaInfo.GetAppointments(), this.timeZone);
            }


            // Accumulates the height added above the existing content.
            double scrollPosition = 0;

            do
            {
                double value = await LoadPreviousMonthDates();
                contentHeight += value;
                scrollPosition += value;
                // Stops at minDate or once the content exceeds the height. Otherwise startDate
                // moves to the 1st of the previous month, clipped to minDate.
                if (startDate.Date == minDate.Date || contentHeight > height)
                {
                    break;
                }

                if (appMinDate != null && startDate.Date <= ((DateTime)appMinDate).Date)
                {
                    break;
                }

                startDate = startDate.AddMonths(-1);
                startDate = new DateTime(startDate.Year, startDate.Month, 1);
                startDate = startDate < minDate.Date ? minDate.Date : startDate;
            }
            while (true);

            return scrollPosition;
        }

        #endregion

        #region Scroll related

        private void UpdateHeader()
        {
            double scrollPosition = 0;
            for (int i = 0; i < this.content.Children.Count; i++)
            {
                AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)content.Children[i];
                // The scan finds the week that contains the top edge of the viewport. The header
                // shows the month of that week's first listed day until the scroll passes the
                // week's month header, and its end month after that.
                if (scrollPosition <= ScrollY)
                {
                    if (scrollPosition + weekLayout.DesiredSize.Height > this.ScrollY)
                    {
                        // Example: a week at offset 400 with MonthHeaderPosition 120 and ScrollY
                        // 450 gives 520 > 450, so the header shows the month of its ViewStartDate.
                        if (scrollPosition + weekLayout.MonthHeaderPosition > this.ScrollY)
                        {
                            this.currentMonth = new DateTime(weekLayout.ViewStartDate.Year, weekLayout.ViewStartDate.Month, 1);
                        }
                        else if (scrollPosition + weekLayout.MonthHeaderPosition <= this.ScrollY)
                        {
                            this.currentMonth = new DateTime(weekLayout.EndDate.Year, weekLayout.EndDate.Month, 1);
                        }

                        // When ScrollY lies beyond all content, no week matches and the header
                        // keeps its previous month.
                        this.agendaInfo.UpdateAgendaHeader(this.currentMonth);
                        return;
                    }
                }

                scrollPosition += weekLayout.DesiredSize.Height;
            }
        }

        /// <summary>
        /// Scroll view change event handler
        /// </summary>
        /// <param name="sender">Represent the sender.</param>
        /// <param name="e">Represent the ScrollChangedEventArgs.</param>
        private void AgendaScrollView_Scrolled(object? sender, ScrolledEventArgs e)
        {
            // Any scroll closes the context menu and tooltip and refreshes the header, even while
            // a load runs.
            this.agendaInfo.HideContextMenu();
            this.agendaInfo.HideAppointmentTooltip();
            this.UpdateHeader();

            // Edge loading is suppressed while a load is running.
            if (this.isLoading)
            {
                return;
            }

            if (ScrollY <= 0)
            {
                this.AddPreviousDates();
                return;
            }

            // Rounding tolerates fractional offsets at the bottom edge. Example: ScrollY 1499.6
            // with content 2000 and height 500 rounds to 1500 and counts as the end.
            if (Math.Round(ScrollY) >= Math.Round(content.DesiredSize.Height - Height))
            {
                this.AddNextDates();
            }
        }

        private async void AddPreviousDates()
        {
            // Returns at once when the range already starts at minDate.
            if (this.startDate.Date == this.minDate.Date)
            {
                return;
            }

            // isLoading is set before the first await, so further scroll events cannot start a
            // second load.
            isLoading = true;
            bool showIndicator = this.agendaInfo.CanRaiseQueryAppointments();
            if (this.agendaInfo.ShowBusyIndicator)
            {
                agendaInfo.StartBusyIndicator(Microsoft.Maui.Controls.LayoutOptions.Start, showIndicator);
            }

            // Without the query path, waits 300 ms when the indicator is on, or 5 ms when it is
            // off.
            if (!showIndicator && agendaInfo.ShowBusyIndicator)
            {
                await Task.Delay(300);
            }
            else if (!showIndicator && !agendaInfo.ShowBusyIndicator)
            {
                await Task.Delay(5);
            }

            double scrollPosition = 0;
            // Same step-back rule as LoadPreviousDatesUntilHeight: from the 1st go back one month,
            // otherwise load the start of the current month.
            if (startDate.Day == 1)
            {
                startDate = startDate.AddMonths(-1);
            }

            startDate = new DateTime(startDate.Year, startDate.Month, 1);
            startDate = startDate < this.minDate.Date ? this.minDate.Date : startDate;

            // Weeks inserted above push the existing rows down, so the new offset is the old
            // ScrollY plus the added height. An added height of 0 becomes 1, moving the view just
            // off the top edge.
            scrollPosition = await LoadPreviousMonthDates();

            scrollPosition = GetValidScrollPosition(scrollPosition);
            scrollPosition += ScrollY;

            this.InvalidateAgendaView();
            agendaInfo.StopBusyIndicator();
            isLoading = false;
            // Scrolls only when the offset changes and the content is taller than the viewport.
            if (ScrollY != scrollPosition)
            {
                if (content.DesiredSize.Height > Height)
                {
                    await ScrollToAsync(0, scrollPosition, false);
                }
            }
        }

        private async void AddNextDates()
        {
            // Returns at once when the range already ends at maxDate.
            if (this.endDate.Date == this.maxDate.Date)
            {
                return;
            }

            isLoading = true;
            var showIndicator = this.agendaInfo.CanRaiseQueryAppointments();
            if (this.agendaInfo.ShowBusyIndicator)
            {
                agendaInfo.StartBusyIndicator(Microsoft.Maui.Controls.LayoutOptions.End, showIndicator);
            }

            if (!showIndicator && agendaInfo.ShowBusyIndicator)
            {
                await Task.Delay(300);
            }
            else if (!showIndicator && !agendaInfo.ShowBusyIndicator)
            {
                await Task.Delay(5);
            }

            // A month-end endDate moves on to the next month, while a mid-month endDate completes
            // its own month, clipped to maxDate.
            DateTime date = new DateTime(endDate.Year, endDate.Month, 1).AddMonths(1);
            if (endDate.Date != SchedulerDateTimeHelper.GetLastDateOfMonth(endDate).Date)
            {
                date = new DateTime(endDate.Year, endDate.Month, 1);
            }

            endDate = SchedulerDateTimeHelper.GetLastDateOfMonth(date);
            endDate = endDate > maxDate.Date ? maxDate.Date : endDate;

            var value = await LoadNextMonthDates();
            this.InvalidateAgendaView();
            agendaInfo.StopBusyIndicator();

            isLoading = false;
            // When the added month contributed no height, the view scrolls up one unit off the
            // bottom edge, if the content is taller than the viewport.
            if (value == 0)
            {
                if (content.DesiredSize.Height > Height)
                {
                    await ScrollToAsync(0, ScrollY - 1, false);
                }
            }
        }

        /// <summary>
        /// Load the next month dates based on end dates.
        /// </summary>
        /// <returns>Returns the height of the loaded content.</returns>
        private async Task<double> LoadNextMonthDates()
        {
            double contentSize = 0;
            // Loads endDate's month, starting at its 1st or at startDate if later. Example:
            // startDate 10 March and endDate 31 March load 10 to 31 March.
            DateTime monthStartDate = new DateTime(endDate.Year, endDate.Month, 1);
            monthStartDate = monthStartDate < startDate ? startDate : monthStartDate;
            // The query step is awaited before the visible appointments for the month are read.
            await agendaInfo.TriggerQueryAppointments(monthStartDate);
            var currentMonthAppointments = agendaInfo.GetVisibleAppointments(monthStartDate, endDate);
            // A month with no appointments adds 0 when empty days are hidden. On desktop it also
            // adds 0 unless it contains the display date or today.
            if (ShouldHideEmptyDays && currentMonthAppointments.Count == 0)
            {
                return contentSize;
            }

            if (isDesktopUI && currentMonthAppointments.Count == 0)
            {
                bool isDisplayDate = this.displayDate.Date >= monthStartDate.Date && this.displayDate.Date <= endDate.Date;
                bool isCurrentDate = (DateTime.Now.Date >= monthStartDate.Date && DateTime.Now.Date <= endDate.Date);
                if (!isDisplayDate && !isCurrentDate)
                {
                    return contentSize;
                }
            }

            // Walks the week starts from the week containing the month's start up to endDate. Each
            // week's visible range is clipped to startDate..endDate.
            DateTime endDateValue = SchedulerDateTimeHelper.GetFirstDayOfWeek(7, monthStartDate, this.firstDayOfWeek);
            while (endDateValue.Date <= endDate)
            {
                var index = nextDates.IndexOf(endDateValue);
                var endOfWeek = endDateValue.AddDays(6);
                DateTime viewStartDate = endDateValue.Date < this.startDate ? this.startDate : endDateValue;
                DateTime viewEndDate = endOfWeek.Date > this.endDate ? this.endDate : endOfWeek;
                double height = 0;
                // A week already in nextDates, for example one spanning the month boundary, is
                // reloaded for its new visible range, and only its change in height counts.
                if (index != -1)
                {
                    AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)content.Children[previousDates.Count + index];
                    // A layout not yet measured has DesiredSize 0, so its computed height is used
                    // as the baseline instead.
                    double prevHeight = weekLayout.DesiredSize.Height == 0 ? weekLayout.GetHeight() : weekLayout.DesiredSize.Height;
                    weekLayout.UpdateAppointments(agendaInfo.GetVisibleAppointments(viewStartDate, viewEndDate), viewStartDate, viewEndDate);
                    height = weekLayout.GetHeight() - prevHeight;
                }
                else
                {
                    nextDates.Add(endDateValue.Date);
                    AgendaWeekViewLayout weekLayout = new AgendaWeekViewLayout(endDateValue, endOfWeek, viewStartDate, viewEndDate, displayDate, agendaInfo, AgendaViewHelper.GetAppointmentsWithInDateRange(endDateValue, endOfWeek, currentMonthAppointments), endDateValue.Day == 1, endDateValue.Month != endOfWeek.Month, isDesktopUI, this);
                    height = weekLayout.GetHeight();
                    // On desktop a new week with no height is not added, and its date is taken out
                    // of nextDates again.
                    if (height == 0 && isDesktopUI)
                    {
                        nextDates.Remove(endDateValue.Date);
                    }
                    else
                    {
                        this.content.Add(weekLayout);
                    }
                }

                contentSize += height;
                endDateValue = endDateValue.AddDays(7);
            }

            return contentSize;
        }

        /// <summary>
        /// Load previous month dates based on start date.
        /// </summary>
        /// <returns>Returns the height of the loaded content.</returns>
        private async Task<double> LoadPreviousMonthDates()
        {
            double contentSize = 0;
            // Loads from startDate to the end of its month, clipped to endDate.
            DateTime monthEndDate = SchedulerDateTimeHelper.GetLastDateOfMonth(startDate);
            monthEndDate = monthEndDate > endDate ? endDate : monthEndDate;
            await agendaInfo.TriggerQueryAppointments(startDate);
            var currentMonthAppointments = agendaInfo.GetVisibleAppointments(startDate, monthEndDate);

            // An empty month adds 0 on desktop unless it contains the display date or today, and
            // also adds 0 when empty days are hidden.
            if (isDesktopUI && currentMonthAppointments.Count == 0)
            {
                bool isDisplayDate = this.displayDate.Date >= startDate.Date && this.displayDate.Date <= monthEndDate.Date;
                bool isCurrentDate = (DateTime.Now.Date >= startDate.Date && DateTime.Now.Date <= monthEndDate.Date);
                if (!isDisplayDate && !isCurrentDate)
                {
                    return contentSize;
                }
            }

            if (ShouldHideEmptyDays && currentMonthAppointments.Count == 0)
            {
                return contentSize;
            }

            DateTime endDateValue = SchedulerDateTimeHelper.GetFirstDayOfWeek(7, startDate, this.firstDayOfWeek);
            // New weeks are inserted at the top in ascending order. insertIndex advances after
            // each insert so the next week lands below the previous one.
            int insertIndex = 0;
            while (endDateValue.Date <= monthEndDate)
            {
                int indexInPrev = previousDates.IndexOf(endDateValue);
                int indexInNext = nextDates.IndexOf(endDateValue);
                var endOfWeek = endDateValue.AddDays(6);
                DateTime viewStartDate = endDateValue.Date < startDate ? startDate : endDateValue;
                DateTime viewEndDate = endOfWeek.Date > this.endDate ? this.endDate : endOfWeek;

                double height = 0;
                // A week already in either list, such as one spanning the month boundary, is
                // reloaded in place. Its child index comes from its list position.
                if (indexInPrev != -1)
                {
                    AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)content.Children[indexInPrev];
                    double prevHeight = weekLayout.GetHeight();
                    weekLayout.UpdateAppointments(agendaInfo.GetVisibleAppointments(viewStartDate, viewEndDate), viewStartDate, viewEndDate);
                    height = weekLayout.GetHeight() - prevHeight;
                }
                else if (indexInNext != -1)
                {
                    AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)content.Children[previousDates.Count + indexInNext];
                    double prevHeight = weekLayout.GetHeight();
                    weekLayout.UpdateAppointments(agendaInfo.GetVisibleAppointments(viewStartDate, viewEndDate), viewStartDate, viewEndDate);
                    height = weekLayout.GetHeight() - prevHeight;
                }
                else
                {
                    previousDates.Insert(insertIndex, endDateValue.Date);
                    AgendaWeekViewLayout weekLayout = new AgendaWeekViewLayout(endDateValue, endOfWeek, viewStartDate, viewEndDate, displayDate, agendaInfo, AgendaViewHelper.GetAppointmentsWithInDateRange(endDateValue, endOfWeek, currentMonthAppointments), endDateValue.Day == 1, endDateValue.Month != endOfWeek.Month, isDesktopUI, this);
                    height = weekLayout.GetHeight();
                    // On desktop a new week with no height is dropped, and its date is taken out
                    // of previousDates again.
                    if (height == 0 && isDesktopUI)
                    {
                        previousDates.Remove(endDateValue.Date);
                    }
                    else
                    {
                        this.content.Insert(insertIndex, weekLayout);
                        insertIndex++;
                    }
                }

                contentSize += height;
                endDateValue = endDateValue.AddDays(7);
            }

            return contentSize;
        }

        /// <summary>
        /// Get the current month scroll position.
        /// </summary>
        /// <param name="date">Represent the date.</param>
        /// <returns>Returns the current month scroll position</returns>
        private double GetScrollPosition(DateTime date)
        {
            // Sums the heights of weeks above the one holding date. A week starting on date ends
            // the sum; a week containing it adds its height up to the day before. Example: weeks
            // 300 and 250 plus 120 inside give 670.
            double scrollPosition = 0;
            for (int i = 0; i < this.content.Children.Count; i++)
            {
                AgendaWeekViewLayout weekLayout = (AgendaWeekViewLayout)content.Children[i];
                if (weekLayout.ViewStartDate.Date == date.Date)
                {
                    break;
                }
                else if (weekLayout.ViewStartDate.Date < date.Date && weekLayout.ViewEndDate.Date >= date.Date)
                {
                    scrollPosition += weekLayout.GetHeight(weekLayout.ViewStartDate, date.AddDays(-1).Date);
                    break;
                }

                double height = ((IView)weekLayout).DesiredSize.Height;
                // DesiredSize is replaced by the computed height when it is 0 or while a load is
                // in progress.
                if (height == 0 || this.isLoading)
                {
                    height = weekLayout.GetHeight();
                }

                scrollPosition += height;
            }

            // If no loaded week holds the date, the sum covers every week.
            return GetValidScrollPosition(scrollPosition);
        }

        private double GetValidScrollPosition(double scrolledPosition)
        {
            // Offsets of 0 or less become 1. Programmatic scrolls therefore never land on ScrollY
            // 0, which the Scrolled handler treats as the top edge that loads earlier months.
            if (scrolledPosition <= 0)
            {
                scrolledPosition = 1;
            }

            return scrolledPosition;
        }

        /// <summary>
        /// Animate the agenda view
        /// </summary>
        private void AnimateAgendaView()
        {
            // Animates Opacity from 0 to 1 in 16 ms steps over 800 ms under the name Navigation.
            this.Animate("Navigation", (value) => this.Opacity = value, 0, 1, 16, 800);
        }

        /// <summary>
        /// Updates the appointment property change
        /// </summary>
        /// <param name="appointment">Represent the Appointment changed</param>
        /// <param name="isNeedToDraw">Represents whether to need to draw the appointment again or not</param>
        private void UpdateAppointmentPropertyChange(SchedulerAppointment appointment, bool isNeedToDraw)
        {
            // Forwarded to every week layout, whether or not it lists the appointment.
            for (int i = 0; i < this.content.Children.Count; i++)
            {
                ((AgendaWeekViewLayout)this.content.Children[i]).InvalidateAppointmentDrawable(appointment, isNeedToDraw);
            }
        }

        /// <summary>
        /// Updates the ID property change for an appointment
        /// </summary>
        /// <param name="appointment">Represents the appoiintment changed</param>
        /// <param name="propertyName">Represents the changed property name</param>
        /// <param name="oldValue">Represents the old value of the property changed</param>
        private void UpdateAppointmentIDPropertyChange(SchedulerAppointment appointment, string propertyName, object oldValue)
        {
            // Forwarded to every week layout together with the old value and the property name.
            for (int i = 0; i < this.content.Children.Count; i++)
            {
                ((AgendaWeekViewLayout)this.content.Children[i]).UpdateAppointmentID(appointment, oldValue, propertyName);
            }
        }

        #endregion
    }
}
