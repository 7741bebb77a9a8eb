/*
 * Routes header, keyboard and touch callbacks to navigation, selection and appointment editing,
 * and answers the views' queries for visible dates and appointments. When the paging layout
 * exists, navigation steps through its three children by an index taken modulo 3; with only the
 * agenda scroll view, navigation moves the display date by a month instead. Visible appointments
 * are taken from the cached appointments list, which is generated when empty, by passing the first
 * and last visible dates to AppointmentHelper. Gestures go through
 * TriggerSchedulerInteractionEvent, which builds the matching event args and calls one callback.
 * The first measure builds the view content, and measure and arrange then pass through to
 * SchedulerLayout.
 */
using System.Collections.ObjectModel;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ScheduleAppointment;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Members of the scheduler's interfaces that none of the other parts implements: navigation,
    /// visible dates and appointments, interaction callbacks.
    /// </summary>
    public partial class SfScheduler
    {
        #region Properties

        /// <summary>
        /// Gets the root layout that holds the header and the view content.
        /// </summary>
        internal SchedulerContentLayout SchedulerLayout { get; private set; }

        /// <summary>
        /// Gets or sets the appointments (occurrences expanded) of the visible dates; setting it
        /// hands them to the current view.
        /// </summary>
        internal List<SchedulerAppointment> VisibleAppointments
        {
            get
            {
                return this.visibleAppointments;
            }

            set
            {
                // A null value is stored as an empty list, so readers never need a null check. The
                // same list instance is then handed to the paging layout; with no paging layout
                // (agenda) it is only stored.
                this.visibleAppointments = value ?? new List<SchedulerAppointment>();
                this.customScrollLayout?.UpdateVisibleAppointment(this.visibleAppointments);
            }
        }

        /// <summary>
        /// Gets the cache of mapped data properties.
        /// </summary>
        internal Dictionary<string, AppointmentPropertyInfo> PropertyInfoCache { get; private set; } = new Dictionary<string, AppointmentPropertyInfo>();

        /// <summary>
        /// Gets or sets a value indicating whether the views virtualize their content.
        /// </summary>
        internal bool IsVirtualizationNeeded { get; set; }

        Color ISchedulerViewInfo.MoreAppointmentIndicatorColor => this.MoreAppointmentIndicatorColor;

        Color ISchedulerCommon.SchedulerHoverColor => this.SchedulerHoverColor;

        Color ISchedulerCommon.AgendaViewAppointmentTextColor => this.AgendaViewAppointmentTextColor;

        bool ISchedulerViewInfo.IsVirtualizationNeeded
        {
            get { return this.IsVirtualizationNeeded; }
            set { this.IsVirtualizationNeeded = value; }
        }

        bool ISchedulerCommon.IsRTLLayout => this.isRTLLayout;

        double IResourceViewInfo.TimelineAppointmentHeight => this.TimelineView.AppointmentHeight;

        /// <summary>
        /// With no resource manager or no resources, a new empty list is returned on each call and
        /// is not stored, so anything added to it is lost.
        /// </summary>
        List<SchedulerResource> IResourceViewInfo.SchedulerResources => this.resourceManager?.Resources ?? new List<SchedulerResource>();

        /// <summary>
        /// Created lazily and stored on first read, so every caller afterwards shares the same
        /// dictionary.
        /// </summary>
        Dictionary<object, double> IResourceViewInfo.ResourceHeightInfo => this.resourceHeightInfo ??= new Dictionary<object, double>();

        Dictionary<object, int> IResourceViewInfo.ResourceAppointmentsCountInfo => this.resourceAppointmentCountInfo ??= new Dictionary<object, int>();

        TimeZoneInfo IReminderInfo.SchedulerTimeZoneInfo => this.TimeZone;

        Dictionary<string, AppointmentPropertyInfo> IReminderInfo.PropertyInfoCache => this.PropertyInfoCache;

        List<SchedulerAppointment> IReminderInfo.Appointments => this.appointments;

        List<DateTime> IHeader.VisibleDates => this.visibleDates;

        int IHeader.TimelineViewNumberOfVisibleDays => this.TimelineView.NumberOfVisibleDays;

        int IHeader.DaysViewNumberOfVisibleDays => this.DaysView.NumberOfVisibleDays;

        int IHeader.NumberOfVisibleWeeks => this.MonthView.NumberOfVisibleWeeks;

        SchedulerMonthNavigationDirection IHeader.NavigationDirection => this.MonthView.NavigationDirection;

        /// <summary>
        /// The null-forgiving operator only silences the compiler; before a handler is attached
        /// this returns null.
        /// </summary>
        object IDragAndDropInfo.PlatformView => this.Handler?.PlatformView!;

        object IAgendaViewInfo.PlatformView => this.Handler?.PlatformView!;

        DragAndDropController IDragAndDropInfo.DragAndDropController => this.dragAndDropController!;

        AppointmentResizingController IDragAndDropInfo.AppointmentResizingController => this.appointmentResizingController!;

        #endregion

        #region Public methods

        /// <summary>
        /// Moves to the next view (next day, week or month).
        /// </summary>
        public void Forward()
        {
            if (this.customScrollLayout != null)
            {
                // The paging layout holds three children, so the next page is one index on,
                // wrapping around: index 2 gives (2 + 1) % 3 = 0.
                this.customScrollLayout.Navigate((this.customScrollLayout.CurrentChildIndex + 1) % 3);
            }
            else if (this.agendaScrollView != null)
            {
                // The agenda view has no pages, so a forward step moves the display date one month
                // ahead.
                this.DisplayDate = this.DisplayDate.AddMonths(1);
            }
        }

        /// <summary>
        /// Moves to the previous view (previous day, week or month).
        /// </summary>
        public void Backward()
        {
            if (this.customScrollLayout != null)
            {
                // Adding 2 modulo 3 steps back one index without a negative result: index 0 gives
                // (0 + 2) % 3 = 2.
                this.customScrollLayout.Navigate((this.customScrollLayout.CurrentChildIndex + 2) % 3);
            }
            else if (this.agendaScrollView != null)
            {
                this.DisplayDate = this.DisplayDate.AddMonths(-1);
            }
        }

        #endregion

        #region Interface implementation

        void IHeader.Forward() => this.Forward();

        void IHeader.Backward() => this.Backward();

        void IHeader.MoveToToday()
        {
            // DateTime.Now also carries the current time of day, not just today's date.
            this.DisplayDate = DateTime.Now;
        }

        void IHeader.AllowedViewsSelectionChanged(SchedulerViews selectedView)
        {
            // The flag is true only while View is assigned here, so that the view change handling
            // can tell a header selection from other changes. It must be set before the assignment
            // and cleared after it.
            this.isAllowViewNavigation = true;
            this.View = SchedulerViewHelper.GetSchedulerViewFromAllowedView(selectedView);
            this.isAllowViewNavigation = false;
            // The drop-down closes only after the view has been switched.
            this.allowedViewDropDown?.Close();
        }

        void IHeader.OpenAllowedViews()
        {
            // The drop-down is created lazily on its first open.
            if (this.allowedViewDropDown == null)
            {
                ((IHeader)this).AddAllowedViewsDropDown();
            }

            this.allowedViewDropDown?.Open();
        }

        void IHeader.AddAllowedViewsDropDown()
        {
            // This guard keeps a single drop-down in the layout however often it is called.
            if (this.allowedViewDropDown != null)
            {
                return;
            }

            this.allowedViewDropDown = new SchedulerAllowedViewsDropDown(this);
            // It is added to the root layout, so it is measured and arranged together with the
            // header and the view content.
            this.SchedulerLayout.Add(this.allowedViewDropDown);
        }

        void IHeader.UpdateAllowedViewDropDown()
        {
            this.allowedViewDropDown?.UpdateDropDown();
        }

        void IHeader.AddCalendarViewDropDown()
        {
            if (this.calendarViewDropDown != null)
            {
                return;
            }

            this.calendarViewDropDown = new SchedulerCalendarDropDown(this);
            this.SchedulerLayout.Add(this.calendarViewDropDown);
        }

        void IHeader.OpenCalendarView()
        {
            if (this.calendarViewDropDown == null)
            {
                ((IHeader)this).AddCalendarViewDropDown();
            }

            // The calendar opens at the current display date.
            this.calendarViewDropDown?.Open(this.DisplayDate);
        }

        void IHeader.CloseCalendarView()
        {
            this.calendarViewDropDown?.Close();
        }

        void ISchedulerViewInfo.UpdateWeekNumberView()
        {
            this.headerLayout?.UpdateWeekNumberView();
        }

        List<SchedulerAppointment> ISchedulerViewInfo.GetVisibleAppointments(List<DateTime> visibleDates)
        {
            // An empty or null list returns an empty result before visibleDates[0] is read.
            if (visibleDates == null || visibleDates.Count == 0)
            {
                return new List<SchedulerAppointment>();
            }

            // Appointments are generated only when the cache is empty. With a source that yields
            // no appointments, generation therefore runs again on every call.
            if (this.appointments == null || this.appointments.Count == 0)
            {
                this.GenerateSchedulerAppointments();
            }

            // Only the first and last entries bound the range, so the list is taken to be in
            // ascending order. For example, a seven-day week passes its first and seventh dates.
            return AppointmentHelper.GetVisibleAppointments(visibleDates[0], visibleDates[visibleDates.Count - 1], this.appointments, this.TimeZone, this.FirstDayOfWeek);
        }

        List<SchedulerAppointment> IAgendaViewInfo.GetVisibleAppointments(DateTime startDate, DateTime endDate)
        {
            if (this.appointments == null || this.appointments.Count == 0)
            {
                this.GenerateSchedulerAppointments();
            }

            return AppointmentHelper.GetVisibleAppointments(startDate, endDate, this.appointments, this.TimeZone, this.FirstDayOfWeek);
        }

        (bool showInlineView, int rowIndex, int resourceRenderType) ISchedulerViewInfo.CanShowAppointmentsInlineView()
        {
            // Without the paging layout (agenda view) the answer is (false, -1, -1).
            return this.customScrollLayout?.CanShowAppointmentsInlineView() ?? (false, -1, -1);
        }

        void IAgendaViewInfo.UpdateAgendaHeader(DateTime dateTime)
        {
            // internalDisplayDate is set before DisplayDate, so that the display date change
            // callback can recognise a date set by the scheduler itself. Reversing the two lines
            // would break that.
            this.internalDisplayDate = dateTime;
            this.DisplayDate = dateTime;
            // The agenda header is driven by this single date.
            this.visibleDates = new List<DateTime> { dateTime };
            this.headerLayout?.UpdateHeaderText();
        }

        void IScheduler.UpdateVisibleDates(List<DateTime> visibleDates, List<DateTime> previousVisibleDate, SchedulerView previousScheduleView, List<DateTime> nextViewVisibleDates, List<DateTime> previousViewVisibleDates)
        {
            // The new dates are stored first, because the header text, the appointment query and
            // the view-changed arguments all read them. TriggerViewChanged reports
            // this.visibleDates as the new dates and previousVisibleDate as the old ones.
            this.visibleDates = visibleDates;
            this.headerLayout?.UpdateHeaderText();
            this.RaiseQueryAppointments(visibleDates);
            this.TriggerViewChanged(this.DisplayDate, previousVisibleDate, previousScheduleView, this.View);
        }

        void IScheduler.UpdateVisibleAppointment()
        {
            // Returns before visibleDates[0] is read on an empty list.
            if (this.visibleDates == null || this.visibleDates.Count == 0)
            {
                return;
            }

            // Unlike the view queries, this path always regenerates the appointments, even when
            // the cache is already filled.
            this.GenerateSchedulerAppointments();
            // Assigning through the property hands the result to the paging layout.
            this.VisibleAppointments = AppointmentHelper.GetVisibleAppointments(this.visibleDates[0], this.visibleDates[this.visibleDates.Count - 1], this.appointments, this.TimeZone, this.FirstDayOfWeek);
        }

        bool IScheduler.IsSelectableDayPredicate(DateTime date)
        {
            // With no predicate set, every date is selectable.
            return this.SelectableDayPredicate == null || this.SelectableDayPredicate(date);
        }

        void ISchedulerTouchGesture.OnTappedCallBack(SchedulerTappedEventArgs tappedEventArgs, bool isAgendaDayHeader)
        {
            // The selection is updated before the tap command fires, so handlers of the tap
            // already see the new SelectedDate.
            this.UpdateSelectedDateOnInteraction(tappedEventArgs, isAgendaDayHeader);
            ((IAppointmentViewInfo)this).TriggerTapCommand(tappedEventArgs);
        }

        void ISchedulerTouchGesture.OnDoubleTappedCallBack(SchedulerDoubleTappedEventArgs doubleTappedEventArgs)
        {
            ((IAppointmentViewInfo)this).TriggerDoubleTapCommand(doubleTappedEventArgs);
            // The command fires before the editor opens. A double tap on an appointment edits the
            // first appointment in the arguments; a double tap on a cell that has a date starts a
            // new appointment at that date.
            if (doubleTappedEventArgs.Element == SchedulerElement.Appointment && doubleTappedEventArgs.Appointments?.Count > 0)
            {
                this.AppointmentEditorController.EditAppointment(doubleTappedEventArgs.Appointments[0], doubleTappedEventArgs.Resource);
            }
            else if (doubleTappedEventArgs.Element == SchedulerElement.SchedulerCell && doubleTappedEventArgs.Date != null)
            {
                this.AppointmentEditorController.AddAppointment(doubleTappedEventArgs.Date.Value, false, doubleTappedEventArgs.Resource);
            }
        }

        void ISchedulerTouchGesture.OnLongPressedCallBack(SchedulerLongPressedEventArgs longPressEventArgs)
        {
            ((IAppointmentViewInfo)this).TriggerLongPressCommand(longPressEventArgs);
        }

        void ISchedulerTouchGesture.OnRightTappedCallBack(SchedulerRightTappedEventArgs rightTappedEventArgs, bool isAgendaDayHeader)
        {
            ((IAppointmentViewInfo)this).TriggerRightTapCommand(rightTappedEventArgs);
        }

        void ISchedulerTouchGesture.OnDaysViewScrolled(double scrollOffset, DateTime visibleDate)
        {
            // As in UpdateAgendaHeader, internalDisplayDate is set before DisplayDate so the
            // change callback can tell that the scheduler scrolled.
            this.internalDisplayDate = visibleDate;
            this.DisplayDate = visibleDate;
        }

        void ISchedulerKeyListener.SwipeOnKeyNavigation(KeyEventArgs args, DateTime selectedDateTime, SchedulerResource schedulerResouece)
        {
            // Only the paging views can page on key navigation; in the agenda view the key swipe
            // is ignored.
            if (this.customScrollLayout == null)
            {
                return;
            }

            // Any date after the last visible date pages forward; every other date pages back.
            // With visible dates 1 to 7, selecting 8 moves forward and selecting 0 moves back.
            var isNext = selectedDateTime > this.visibleDates[this.visibleDates.Count - 1];
            this.customScrollLayout.Navigate((this.customScrollLayout.CurrentChildIndex + (isNext ? 1 : 2)) % 3);
            // The selection is applied after the page change, so it lands on the newly shown
            // dates.
            this.customScrollLayout.UpdateSelectionOnKeyNavigation(args, selectedDateTime, schedulerResouece);
        }

        void ISchedulerKeyListener.ProcessKeyDown(KeyEventArgs args)
        {
            this.customScrollLayout?.ProcessOnKeyDown(args);
        }

        void ISchedulerKeyListener.RemoveHeaderButtonFocus()
        {
            this.focusedHeaderButton = null;
        }

        void IInteractionInfo.TriggerSchedulerInteractionEvent(bool isTapped, int tapCount, DateTime? selectedDate, SchedulerElement element, List<object> appointments, bool isAgendaDayHeader, SchedulerResource selectedResource, bool isKeyNavigation, int weekNumber, bool isRightTapped)
        {
            // ReadOnlyCollection wraps the list rather than copying it, so later changes to the
            // list show through. A null list stays null.
            var readOnlyAppointments = appointments == null ? null : new ReadOnlyCollection<object>(appointments);
            // The order of the checks decides the event. A right tap wins even when isTapped is
            // set, a non-tap is a long press, and only a tap count of exactly 2 is a double tap;
            // any other count, such as 3, is a plain tap.
            if (isRightTapped)
            {
                var args = new SchedulerRightTappedEventArgs { Date = selectedDate, Element = element, Appointments = readOnlyAppointments, Resource = selectedResource, WeekNumber = weekNumber };
                ((ISchedulerTouchGesture)this).OnRightTappedCallBack(args, isAgendaDayHeader);
            }
            else if (!isTapped)
            {
                var args = new SchedulerLongPressedEventArgs { Date = selectedDate, Element = element, Appointments = readOnlyAppointments, Resource = selectedResource, WeekNumber = weekNumber };
                ((ISchedulerTouchGesture)this).OnLongPressedCallBack(args);
            }
            else if (tapCount == 2)
            {
                var args = new SchedulerDoubleTappedEventArgs { Date = selectedDate, Element = element, Appointments = readOnlyAppointments, Resource = selectedResource, WeekNumber = weekNumber };
                ((ISchedulerTouchGesture)this).OnDoubleTappedCallBack(args);
            }
            else
            {
                var args = new SchedulerTappedEventArgs { Date = selectedDate, Element = element, Appointments = readOnlyAppointments, Resource = selectedResource, WeekNumber = weekNumber };
                ((ISchedulerTouchGesture)this).OnTappedCallBack(args, isAgendaDayHeader);
            }
        }

        void IInteractionInfo.ShowContextMenu(SchedulerContextMenuType menuType, SchedulerResource resource, SchedulerAppointment appointment, DateTime? dateTime, Point position, bool isAllDayApp)
        {
            // The event is raised with newly created arguments.
            var args = new SchedulerContextMenuOpeningEventArgs();
            this.ContextMenuOpening?.Invoke(this, args);
        }

        void IInteractionInfo.HideContextMenu()
        {
        }

        List<SchedulerAppointment> IAppointmentViewInfo.GetAppointments()
        {
            // Returns the live cached list, not a copy, so changes made by callers affect the
            // scheduler's appointments.
            return this.appointments;
        }

        void IAppointmentViewInfo.RemoveAppointment(SchedulerAppointment appointment)
        {
            // Only sources that implement IList can be edited; other sources are left unchanged. A
            // bound appointment is removed through its data item, and an unbound one is removed as
            // itself.
            if (this.AppointmentsSource is System.Collections.IList list)
            {
                list.Remove(appointment.DataItem ?? appointment);
            }
        }

        SchedulerAppointment IAppointmentViewInfo.GetParentAppointment(SchedulerAppointment appointment)
        {
            // The helper may return either a SchedulerAppointment or a bound data object. In the
            // second case, the appointment that wraps that data object is looked up instead.
            var parent = AppointmentHelper.GetParentAppointment(appointment.Id, this.appointments);
            return parent as SchedulerAppointment ?? this.appointments.FirstOrDefault(app => app.DataItem != null && app.DataItem == parent)!;
        }

        void IAppointmentViewInfo.AddChangedOcurrenceAppointment(SchedulerAppointment appointment, DateTime droppingTime, bool isAllDay)
        {
            // The original duration is kept: a 9:00 to 10:30 appointment dropped at 14:00 becomes
            // 14:00 to 15:30.
            var duration = appointment.ActualEndTime - appointment.ActualStartTime;
            ((IAppointmentViewInfo)this).AddResizingChangedOcurrenceAppointment(appointment, droppingTime, droppingTime.Add(duration), isAllDay);
        }

        void IAppointmentViewInfo.AddResizingChangedOcurrenceAppointment(SchedulerAppointment editedAppointment, DateTime startTime, DateTime endTime, bool isAllDay)
        {
            var changedOccurrence = AppointmentHelper.CreateNewChangedOccurrence(editedAppointment);
            // Start and end are each converted from the edited appointment's own start and end
            // time zones into the scheduler's time zone.
            changedOccurrence.StartTime = AppointmentHelper.ConvertTimeToSchedulerTimeZone(startTime, editedAppointment.StartTimeZone!, this.TimeZone);
            changedOccurrence.EndTime = AppointmentHelper.ConvertTimeToSchedulerTimeZone(endTime, editedAppointment.EndTimeZone!, this.TimeZone);
            changedOccurrence.IsAllDay = isAllDay;
            var parent = ((IAppointmentViewInfo)this).GetParentAppointment(editedAppointment);
            // The new occurrence is linked to its series through the parent's Id; with no parent
            // found, the link is null.
            changedOccurrence.RecurrenceId = parent?.Id;
            if (parent != null)
            {
                // The original occurrence's date is added to the series' exception dates, so the
                // series no longer produces it next to the changed copy.
                this.GetRecurrenceExceptionDates(parent).Add(AppointmentHelper.GetRecurrenceExceptionDate(editedAppointment, this.TimeZone));
            }

            // Only IList sources receive the new occurrence.
            if (this.AppointmentsSource is System.Collections.IList list)
            {
                object item = changedOccurrence;
                // The first item of the list decides the item type. An empty list, a list of
                // SchedulerAppointment, or a parent without a data item all receive the
                // SchedulerAppointment itself.
                if (list.Count > 0 && list[0] is not SchedulerAppointment && parent?.DataItem != null)
                {
                    // A bound source gets an item of its own type: the series' mapped values with the changed
                    // occurrence's times and recurrence fields.
                    item = SchedulerViewHelper.CreateObject(list);
                    // Id, exception dates and reminders are skipped, so the new object keeps its
                    // own defaults for those fields.
                    foreach (var field in this.PropertyInfoCache.Where(f => f.Key is not (nameof(SchedulerAppointment.Id) or nameof(SchedulerAppointment.RecurrenceExceptionDates) or nameof(SchedulerAppointment.Reminders))))
                    {
                        // These five fields come from the changed occurrence and the rest from the
                        // series' data object. For example, the subject is copied from the series,
                        // while the start time is the dropped time.
                        bool changed = field.Key is nameof(SchedulerAppointment.StartTime) or nameof(SchedulerAppointment.EndTime) or nameof(SchedulerAppointment.IsAllDay) or nameof(SchedulerAppointment.RecurrenceRule) or nameof(SchedulerAppointment.RecurrenceId);
                        field.Value.ObjectInfo!.SetValue(item, changed ? field.Value.AppointmentInfo!.GetValue(changedOccurrence) : field.Value.ObjectInfo.GetValue(parent.DataItem));
                    }
                }

                list.Add(item);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Selects the tapped date on a cell tap.
        /// </summary>
        private void UpdateSelectedDateOnInteraction(SchedulerTappedEventArgs tappedEventArgs, bool isAgendaDayHeader)
        {
            // Taps with no date, taps on an agenda day header, and taps on the header or view
            // header leave the selection unchanged.
            if (tappedEventArgs.Date == null || isAgendaDayHeader || tappedEventArgs.Element == SchedulerElement.Header || tappedEventArgs.Element == SchedulerElement.ViewHeader)
            {
                return;
            }

            // The flag brackets the assignment, so the selection change handling can tell an
            // internal selection from one made by the caller.
            this.isInternalSelectionChange = true;
            this.SelectedDate = tappedEventArgs.Date;
            this.isInternalSelectionChange = false;
        }

        /// <summary>
        /// Raises the view changed event for a change of the visible dates or of the view.
        /// </summary>
        private void TriggerViewChanged(DateTime displayDate, List<DateTime>? oldVisibleDates, SchedulerView oldView, SchedulerView newView)
        {
            // Null date lists are reported as empty read-only collections rather than null.
            var args = new SchedulerViewChangedEventArgs
            {
                NewVisibleDates = new ReadOnlyCollection<DateTime>(this.visibleDates ?? new List<DateTime>()),
                OldVisibleDates = new ReadOnlyCollection<DateTime>(oldVisibleDates ?? new List<DateTime>()),
                NewView = newView,
                OldView = oldView,
            };

            ((IAppointmentViewInfo)this).TriggerViewChangedCommand(args);
        }

        /// <summary>
        /// The dates reported to the query appointments event: the visible dates of the view.
        /// </summary>
        private List<DateTime> GetSchedulerVisibleDates(List<DateTime> currentVisibleDates, SchedulerView view)
        {
            // A copy is returned, so later changes to the visible dates do not change the list
            // already handed out.
            return new List<DateTime>(currentVisibleDates);
        }

        /// <summary>
        /// Keeps the view inside the allowed views when only some are allowed.
        /// </summary>
        private void UpdateSchedulerView()
        {
            var allowed = SchedulerViewHelper.GetAllowedViewCollection(this.AllowedViews);
            // No allowed views, or the Default flag, means no restriction, and the current view is
            // kept.
            if (allowed.Count == 0 || this.AllowedViews.HasFlag(SchedulerViews.Default))
            {
                return;
            }

            // When the current view is not among the allowed ones, the first allowed view replaces
            // it.
            if (!allowed.Contains(SchedulerViewHelper.GetAllowedViewFromSchedulerView(this.View)))
            {
                this.View = SchedulerViewHelper.GetSchedulerViewFromAllowedView(allowed[0]);
            }
        }

        /// <summary>
        /// Fades the content in when switching to or from the agenda view.
        /// </summary>
        private void AnimateAgendaViewNavigation(SchedulerView oldValue, SchedulerView newValue)
        {
            // The fade runs only when the view actually changes and one of the two views is the
            // agenda.
            if (oldValue == newValue || (oldValue != SchedulerView.Agenda && newValue != SchedulerView.Agenda))
            {
                return;
            }

            // The content that is becoming visible is the one that fades: the agenda scroll view
            // when entering the agenda, and the paging layout when leaving it.
            View? content = newValue == SchedulerView.Agenda ? this.agendaScrollView : this.customScrollLayout;
            // The fade runs only once a handler is attached.
            if (content != null && this.Handler != null)
            {
                // The content starts fully transparent and fades to opaque over 250 milliseconds.
                content.Opacity = 0;
                content.FadeTo(1, 250);
            }
        }

        /// <summary>
        /// Adds the view header of the vertical month navigation.
        /// </summary>
        private void AddViewHeader()
        {
            // At most one vertical month view header is added.
            if (this.verticalMonthViewHeader != null)
            {
                return;
            }

            this.verticalMonthViewHeader = new VerticalMonthViewHeader(this);
            // The header is placed directly below the header layout (index 1) when one exists, and
            // otherwise at the top.
            this.SchedulerLayout.Insert(this.headerLayout != null ? 1 : 0, this.verticalMonthViewHeader);
        }

        /// <summary>
        /// Removes the view header of the vertical month navigation.
        /// </summary>
        private void RemoveViewHeader()
        {
            // Removing when nothing was added does nothing.
            if (this.verticalMonthViewHeader == null)
            {
                return;
            }

            this.SchedulerLayout.Remove(this.verticalMonthViewHeader);
            // Clearing the field lets AddViewHeader add the header again later.
            this.verticalMonthViewHeader = null;
        }

        /// <summary>
        /// Measures the root layout, which holds the header and the view content.
        /// </summary>
        protected override Size MeasureOverride(double widthConstraint, double heightConstraint)
        {
            // The view content is built lazily on the first measure, when neither the paging
            // layout nor the agenda view exists. Building it calls the view change handling with
            // the same view as old and new value.
            if (this.customScrollLayout == null && this.agendaScrollView == null)
            {
                // The busy indicator is added before the content that may start it, with a template the caller set by then.
                this.AddBusyIndicatorLayout();
                this.OnSchedulerViewChanged(this.View, this.View);
            }

            // The scheduler's size is the size of its root layout.
            var size = ((IView)this.SchedulerLayout).Measure(widthConstraint, heightConstraint);
            this.DesiredSize = size;
            return size;
        }

        /// <summary>
        /// Arranges the root layout over the whole scheduler.
        /// </summary>
        protected override Size ArrangeOverride(Rect bounds)
        {
            // The root layout is arranged at the scheduler's own origin and fills its full width
            // and height.
            this.Frame = bounds;
            ((IView)this.SchedulerLayout).Arrange(new Rect(0, 0, bounds.Width, bounds.Height));
            return bounds.Size;
        }

        #endregion
    }
}
