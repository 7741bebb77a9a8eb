/*
 * Turns the items of AppointmentsSource into SchedulerAppointment objects and keeps them in step
 * with the source. It watches the source collection, the items' property changes, and each series'
 * exception-date and resource-id collections, and each kind of change refreshes the visible
 * appointments. UpdatePropertyAccessorInfo must fill PropertyInfoCache before CreateAppointment
 * runs, because CreateAppointment copies only the fields cached there. The editor's add and delete
 * of recurring appointments write into the source list or a series' exception dates, so their
 * effect comes back through the same change handlers. The same partial class also holds the
 * command properties and adds or removes the busy, tooltip, header and resource header pieces of
 * SchedulerLayout.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.ScheduleAppointment;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The scheduler's appointment source handling (appointments made from the source items, kept in step with the
    /// source's changes), its commands, and the parts of the control (busy indicator, tooltip, drop downs) its
    /// other pieces create and update.
    /// </summary>
    public partial class SfScheduler
    {
        #region Bindable properties

        /// <summary>
        /// None of these command properties has a change callback and each defaults to null, so
        /// setting one only stores the value.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(SfScheduler), null);

        public static readonly BindableProperty DoubleTappedCommandProperty = BindableProperty.Create(nameof(DoubleTappedCommand), typeof(ICommand), typeof(SfScheduler), null);

        public static readonly BindableProperty LongPressedCommandProperty = BindableProperty.Create(nameof(LongPressedCommand), typeof(ICommand), typeof(SfScheduler), null);

        public static readonly BindableProperty RightTappedCommandProperty = BindableProperty.Create(nameof(RightTappedCommand), typeof(ICommand), typeof(SfScheduler), null);

        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SfScheduler), null);

        public static readonly BindableProperty ViewChangedCommandProperty = BindableProperty.Create(nameof(ViewChangedCommand), typeof(ICommand), typeof(SfScheduler), null);

        public static readonly BindableProperty QueryAppointmentsCommandProperty = BindableProperty.Create(nameof(QueryAppointmentsCommand), typeof(ICommand), typeof(SfScheduler), null);

        /// <summary>
        /// The default combines both flags, so adding and editing are both allowed until the value
        /// is changed.
        /// </summary>
        public static readonly BindableProperty AppointmentEditorModeProperty = BindableProperty.Create(nameof(AppointmentEditorMode), typeof(AppointmentEditorMode), typeof(SfScheduler), AppointmentEditorMode.Add | AppointmentEditorMode.Edit);

        /// <summary>
        /// Null by default, which leaves every day without a predicate to check.
        /// </summary>
        public static readonly BindableProperty SelectableDayPredicateProperty = BindableProperty.Create(nameof(SelectableDayPredicate), typeof(Func<DateTime, bool>), typeof(SfScheduler), null);

        public ICommand? TappedCommand
        {
            get { return (ICommand?)this.GetValue(TappedCommandProperty); }
            set { this.SetValue(TappedCommandProperty, value); }
        }

        public ICommand? DoubleTappedCommand
        {
            get { return (ICommand?)this.GetValue(DoubleTappedCommandProperty); }
            set { this.SetValue(DoubleTappedCommandProperty, value); }
        }

        public ICommand? LongPressedCommand
        {
            get { return (ICommand?)this.GetValue(LongPressedCommandProperty); }
            set { this.SetValue(LongPressedCommandProperty, value); }
        }

        public ICommand? RightTappedCommand
        {
            get { return (ICommand?)this.GetValue(RightTappedCommandProperty); }
            set { this.SetValue(RightTappedCommandProperty, value); }
        }

        public ICommand? SelectionChangedCommand
        {
            get { return (ICommand?)this.GetValue(SelectionChangedCommandProperty); }
            set { this.SetValue(SelectionChangedCommandProperty, value); }
        }

        public ICommand? ViewChangedCommand
        {
            get { return (ICommand?)this.GetValue(ViewChangedCommandProperty); }
            set { this.SetValue(ViewChangedCommandProperty, value); }
        }

        public ICommand? QueryAppointmentsCommand
        {
            get { return (ICommand?)this.GetValue(QueryAppointmentsCommandProperty); }
            set { this.SetValue(QueryAppointmentsCommandProperty, value); }
        }

        public AppointmentEditorMode AppointmentEditorMode
        {
            get { return (AppointmentEditorMode)this.GetValue(AppointmentEditorModeProperty); }
            set { this.SetValue(AppointmentEditorModeProperty, value); }
        }

        public Func<DateTime, bool>? SelectableDayPredicate
        {
            get { return (Func<DateTime, bool>?)this.GetValue(SelectableDayPredicateProperty); }
            set { this.SetValue(SelectableDayPredicateProperty, value); }
        }

        #endregion

        #region Fields

        /// <summary>The resource id collections of the appointments (or data items), to watch their changes.</summary>
        private Dictionary<object, ObservableCollection<object>>? appResourceCollection = new Dictionary<object, ObservableCollection<object>>();

        /// <summary>The source collection whose changes are watched.</summary>
        private INotifyCollectionChanged? wiredAppointmentsSource;

        /// <summary>
        /// Backing field of AppointmentEditorController; it stays null until that property is first
        /// read.
        /// </summary>
        private AppointmentEditorController? appointmentEditorController;

        /// <summary>
        /// Read with a null check in OnResourceViewSettingsPropertyChanged, so resource changes do
        /// nothing here while it is null.
        /// </summary>
        private SchedulerResourceManager? resourceManager;

        /// <summary>
        /// IsBusy polls this view's IsVisible; while it is null, IsBusy finishes at once.
        /// </summary>
        private View? schedulerBusyIndicator;

        /// <summary>
        /// True only while IsBusy is polling the busy indicator.
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// Created and cleared together with toolTipLayout, which is its only parent here.
        /// </summary>
        private SchedulerToolTipView? toolTipView;

        private SchedulerLayout? toolTipLayout;

        private View? focusedHeaderButton;

        private Dictionary<object, double>? resourceHeightInfo;

        private Dictionary<object, int>? resourceAppointmentCountInfo;

        /// <summary>
        /// Set by AddTimelineResourceHeaderLayout, which also adds it to SchedulerLayout.
        /// </summary>
        private TimelineResourceHeaderControl? resourceHeaderControl;

        private VerticalMonthViewHeader? verticalMonthViewHeader;

        private SchedulerAllowedViewsDropDown? allowedViewDropDown;

        private SchedulerCalendarDropDown? calendarViewDropDown;

        #endregion

        #region Properties

        /// <summary>Editor of the appointments, made on first use.</summary>
        internal AppointmentEditorController AppointmentEditorController
        {
            // The null-coalescing assignment creates the controller on the first read; after the
            // setter stores null, the next read creates a new one.
            get { return this.appointmentEditorController ??= new AppointmentEditorController(this); }
            set { this.appointmentEditorController = value; }
        }

        /// <summary>Reminders of the appointments; only while reminders are enabled.</summary>
        internal SchedulerReminderManager? ReminderManager { get; private set; }

        #endregion

        #region Appointment source

        /// <summary>
        /// The appointments made from the source (occurrences not expanded).
        /// </summary>
        internal List<SchedulerAppointment> GetAppointments()
        {
            // Returns the scheduler's own list instance, not a copy, so changes a caller makes to
            // it change the scheduler's appointments too.
            return this.appointments;
        }

        /// <summary>
        /// Only a source that raises collection notifications is watched; any other source is never
        /// refreshed by its own changes.
        /// </summary>
        private void WireAppointmentsSourceCollectionChanged(IEnumerable appointmentsSource)
        {
            if (appointmentsSource is INotifyCollectionChanged notifyCollection)
            {
                // Detaches the previous source first so that a replaced collection no longer
                // triggers rebuilds.
                if (this.wiredAppointmentsSource != null)
                {
                    this.wiredAppointmentsSource.CollectionChanged -= this.AppointmentsSourceCollectionChanged;
                }

                // Removing before adding keeps exactly one subscription when the same collection
                // is wired twice, because removing an absent handler does nothing.
                notifyCollection.CollectionChanged -= this.AppointmentsSourceCollectionChanged;
                notifyCollection.CollectionChanged += this.AppointmentsSourceCollectionChanged;
                // Kept so a later call or AppointmentEngineDispose can detach it.
                this.wiredAppointmentsSource = notifyCollection;
            }
        }

        /// <summary>
        /// Added, removed or replaced source items make the appointments again and give the views the new visible ones.
        /// </summary>
        private void AppointmentsSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove, Replace and Move carry OldItems; their handlers are detached before the
            // rebuild, while Add and Reset skip this step.
            if (e.OldItems != null)
            {
                this.UnwireAppointmentsEvents(e.OldItems);
            }

            // Every action, including Move and Reset, leads to a full rebuild rather than an
            // update of single items.
            this.RefreshAppointments();
            // The agenda is always told Reset, whatever the source's action was.
            this.AgendaAppointmentCollectionChanged(null, NotifyCollectionChangedAction.Reset);
        }

        /// <summary>
        /// Makes the appointments from the source again and hands the visible ones to the views.
        /// </summary>
        private void RefreshAppointments()
        {
            // Generation must come first so the visible set is worked out from the new list and
            // not from the old one.
            this.GenerateSchedulerAppointments();
            ((IScheduler)this).UpdateVisibleAppointment();
        }

        /// <summary>
        /// Clamps a reversed range to zero length: a start of 10:00 and an end of 9:00 become 10:00
        /// to 10:00.
        /// </summary>
        private void UpdateInvalidStartAndEndTime(SchedulerAppointment appointment)
        {
            if (appointment.EndTime < appointment.StartTime)
            {
                appointment.EndTime = appointment.StartTime;
            }
        }

        /// <summary>
        /// Applied after the zone conversion, because different start and end zones can reverse
        /// times that were stored in order: 9:00 in a UTC+0 zone and 10:00 in a UTC+2 zone become
        /// 9:00 and 8:00 in UTC, so the end is clamped to 9:00.
        /// </summary>
        private void UpdateTimeForInvalidEndTime(SchedulerAppointment appointment)
        {
            if (appointment.ActualEndTime < appointment.ActualStartTime)
            {
                appointment.ActualEndTime = appointment.ActualStartTime;
            }
        }

        /// <summary>
        /// A changed occurrence (one with a recurrence id) never repeats by itself.
        /// </summary>
        private void ResetRRuleForRecurrenceExceptionAppointment(SchedulerAppointment appointment)
        {
            // Needs both a recurrence id and a non-empty rule; the empty check stops it from
            // writing an already empty rule again.
            if (appointment.RecurrenceId != null && !string.IsNullOrEmpty(appointment.RecurrenceRule))
            {
                appointment.RecurrenceRule = string.Empty;
            }
        }

        /// <summary>
        /// Removing before adding keeps one subscription when the same appointment is wired again
        /// during a rebuild.
        /// </summary>
        private void WireSchedulerAppointmentEvents(SchedulerAppointment appointment)
        {
            appointment.SchedulerPropertyChanged -= this.OnSchedulerAppointmentPropertyChanged;
            appointment.SchedulerPropertyChanged += this.OnSchedulerAppointmentPropertyChanged;
        }

        /// <summary>
        /// Items that do not raise PropertyChanged arrive here as null and are not watched.
        /// </summary>
        private void WireCustomAppointmentEvents(INotifyPropertyChanged? data)
        {
            if (data == null)
            {
                return;
            }

            data.PropertyChanged -= this.OnCustomAppointmentPropertyChanged;
            data.PropertyChanged += this.OnCustomAppointmentPropertyChanged;
        }

        /// <summary>
        /// Plain data items only lose the PropertyChanged handler; SchedulerAppointment items also
        /// lose their SchedulerPropertyChanged handler.
        /// </summary>
        private void UnwireEvents(INotifyPropertyChanged item)
        {
            item.PropertyChanged -= this.OnCustomAppointmentPropertyChanged;
            if (item is SchedulerAppointment appointment)
            {
                appointment.SchedulerPropertyChanged -= this.OnSchedulerAppointmentPropertyChanged;
            }
        }

        /// <summary>
        /// Detaching and then removing the entry means the dictionary no longer holds the item or
        /// its collection.
        /// </summary>
        private void UnWireExceptionDateCollectionChangedEvent(object item)
        {
            if (this.recurrenceAppointmentExceptionDates != null && this.recurrenceAppointmentExceptionDates.TryGetValue(item, out var exceptionDates))
            {
                exceptionDates.CollectionChanged -= this.OnRecurrenceExceptionDatesCollectionChanged;
                this.recurrenceAppointmentExceptionDates.Remove(item);
            }
        }

        /// <summary>
        /// Same pattern as for the exception dates: the handler is detached first, then the entry
        /// is removed.
        /// </summary>
        private void UnWireApponitmentResourceIdsChangedEvent(object item)
        {
            if (this.appResourceCollection != null && this.appResourceCollection.TryGetValue(item, out var resourceIds))
            {
                resourceIds.CollectionChanged -= this.OnAppointmentResourceIDCollectionChanged;
                this.appResourceCollection.Remove(item);
            }
        }

        /// <summary>
        /// Finds the data item's property for each mapped field and caches both accessors by field name.
        /// </summary>
        private void UpdatePropertyAccessorInfo(object? item, SchedulerAppointmentMapping mapping)
        {
            // An empty list gives its item type, so a row saved into it gets the mapped fields.
            var itemType = item?.GetType() ?? this.AppointmentsSource?.GetType().GetGenericArguments().FirstOrDefault();
            // Null when there is no item and the source is null or not generic; an array source,
            // for example, has no generic arguments.
            if (itemType == null)
            {
                return;
            }

            // Keys are SchedulerAppointment property names and values are the data item's property
            // names taken from the mapping.
            var mappedFields = new Dictionary<string, string>
            {
                { nameof(SchedulerAppointment.Id), mapping.Id },
                { nameof(SchedulerAppointment.Subject), mapping.Subject },
                { nameof(SchedulerAppointment.StartTime), mapping.StartTime },
                { nameof(SchedulerAppointment.EndTime), mapping.EndTime },
                { nameof(SchedulerAppointment.IsAllDay), mapping.IsAllDay },
                { nameof(SchedulerAppointment.Notes), mapping.Notes },
                { nameof(SchedulerAppointment.Location), mapping.Location },
                { nameof(SchedulerAppointment.StartTimeZone), mapping.StartTimeZone },
                { nameof(SchedulerAppointment.EndTimeZone), mapping.EndTimeZone },
                { nameof(SchedulerAppointment.RecurrenceRule), mapping.RecurrenceRule },
                { nameof(SchedulerAppointment.RecurrenceId), mapping.RecurrenceId },
                { nameof(SchedulerAppointment.RecurrenceExceptionDates), mapping.RecurrenceExceptionDates },
                { nameof(SchedulerAppointment.Background), mapping.Background },
                { nameof(SchedulerAppointment.TextColor), mapping.TextColor },
                { nameof(SchedulerAppointment.IsReadOnly), mapping.IsReadOnly },
                { nameof(SchedulerAppointment.ResourceIds), mapping.ResourceIds },
                { nameof(SchedulerAppointment.Reminders), mapping.Reminders },
            };

            foreach (var field in mappedFields)
            {
                // Unmapped fields are skipped. Entries are only added or overwritten here, never
                // removed, so a field that was mapped before keeps its earlier accessor.
                if (string.IsNullOrEmpty(field.Value))
                {
                    continue;
                }

                // A mapped name that the item type lacks gives null, and that field is skipped
                // instead of failing.
                var objectProperty = SchedulerViewHelper.GetPropertyInfo(itemType, field.Value);
                var appointmentProperty = typeof(SchedulerAppointment).GetProperty(field.Key);
                if (objectProperty == null || appointmentProperty == null)
                {
                    continue;
                }

                // Pairs the appointment's accessor with the data item's accessor under the
                // appointment property name, which is the key CreateAppointment and
                // GetRecurrenceExceptionDates look up.
                this.PropertyInfoCache[field.Key] = new AppointmentPropertyInfo(
                    FastReflectionCaches.PropertyAccessorCache.Get(appointmentProperty),
                    FastReflectionCaches.PropertyAccessorCache.Get(objectProperty));
            }
        }

        /// <summary>
        /// Makes the appointment of a bound data item from its mapped fields, with its times in the scheduler's zone.
        /// </summary>
        private SchedulerAppointment CreateAppointment(object data)
        {
            // DataItem links the appointment back to its source object; several lookups find a
            // bound appointment through this reference.
            var appointment = new SchedulerAppointment { DataItem = data };
            foreach (var field in this.PropertyInfoCache)
            {
                // Reminders are skipped here because they are built by the reminder manager below,
                // not copied as a value.
                if (field.Key == nameof(SchedulerAppointment.Reminders) || field.Value.ObjectInfo == null || field.Value.AppointmentInfo == null)
                {
                    continue;
                }

                var value = field.Value.ObjectInfo.GetValue(data);
                // A Color mapped to Background is wrapped in a SolidColorBrush, so a data model
                // can expose a plain colour for it.
                if (value is Color color && (field.Key == nameof(SchedulerAppointment.Background)))
                {
                    value = new SolidColorBrush(color);
                }

                // A null value leaves the appointment's default in place instead of overwriting
                // it.
                if (value != null)
                {
                    field.Value.AppointmentInfo.SetValue(appointment, value);
                }
            }

            // Only an IList reminder value is used; with reminders disabled, ReminderManager is
            // null and no reminders are made.
            if (this.PropertyInfoCache.TryGetValue(nameof(SchedulerAppointment.Reminders), out var remindersInfo) && remindersInfo.ObjectInfo?.GetValue(data) is IList reminders)
            {
                this.ReminderManager?.GenerateReminders(reminders, appointment);
            }

            // Stored times are clamped first, then converted into the scheduler's TimeZone;
            // all-day appointments keep their stored times unconverted, and the converted pair is
            // clamped again.
            this.UpdateInvalidStartAndEndTime(appointment);
            appointment.ActualStartTime = !appointment.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(appointment.StartTime, appointment.StartTimeZone, this.TimeZone) : appointment.StartTime;
            appointment.ActualEndTime = !appointment.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(appointment.EndTime, appointment.EndTimeZone, this.TimeZone) : appointment.EndTime;
            this.UpdateTimeForInvalidEndTime(appointment);
            return appointment;
        }

        /// <summary>
        /// A changed appointment property: times are converted again and the views get the visible appointments anew.
        /// </summary>
        private void SetAppointmentPropertyValue(SchedulerAppointment appointment, string propertyName, object? oldValue)
        {
            // Only the five time-related properties recompute the actual times and IsSpanned;
            // every other property goes straight to the refresh.
            if (propertyName == nameof(SchedulerAppointment.StartTime) || propertyName == nameof(SchedulerAppointment.EndTime) || propertyName == nameof(SchedulerAppointment.IsAllDay)
                || propertyName == nameof(SchedulerAppointment.StartTimeZone) || propertyName == nameof(SchedulerAppointment.EndTimeZone))
            {
                // A start moved past the end moves the end with it here, before the appointments are made again:
                // set while they are made, it would make them again inside, and each would be listed twice.
                this.UpdateInvalidStartAndEndTime(appointment);
                appointment.ActualStartTime = !appointment.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(appointment.StartTime, appointment.StartTimeZone, this.TimeZone) : appointment.StartTime;
                appointment.ActualEndTime = !appointment.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(appointment.EndTime, appointment.EndTimeZone, this.TimeZone) : appointment.EndTime;
                this.UpdateTimeForInvalidEndTime(appointment);
                // Recomputed last, after both actual times are final, because it depends on them.
                appointment.IsSpanned = AppointmentHelper.IsSpanned(appointment);
            }
            else if (propertyName == nameof(SchedulerAppointment.RecurrenceRule) || propertyName == nameof(SchedulerAppointment.RecurrenceId))
            {
                // A newly set recurrence id on an appointment that has a rule clears that rule, so
                // the changed occurrence does not repeat.
                this.ResetRRuleForRecurrenceExceptionAppointment(appointment);
            }

            ((IScheduler)this).UpdateVisibleAppointment();
            // Called after the views are refreshed and passes the old value so the agenda can
            // compare it with the new one.
            this.OnAgendaAppointmentPropertyChanged(appointment, propertyName, oldValue);
        }

        /// <summary>
        /// Exception dates added, removed or replaced in a series' collection take or give back its occurrences.
        /// </summary>
        private void OnRecurrenceExceptionDatesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Also guards the reverse lookup below against a missing dictionary.
            if (this.recurrenceAppointmentExceptionDates == null || sender == null)
            {
                return;
            }

            // Finds the owner by comparing each watched collection's reference with the sender; if
            // none matches, the default pair has a null Key and the handler returns.
            object? owner = this.recurrenceAppointmentExceptionDates.FirstOrDefault(x => ReferenceEquals(x.Value, sender)).Key;
            if (owner == null)
            {
                return;
            }

            // The owner is either an unbound SchedulerAppointment or a data item, whose
            // appointment is then found through DataItem.
            var exceptionAppointment = owner as SchedulerAppointment ?? this.appointments.FirstOrDefault(a => a.DataItem == owner);
            if (exceptionAppointment == null)
            {
                return;
            }

            // An all-day series keeps its exception dates as stored, as it does its times.
            var zone = exceptionAppointment.IsAllDay ? TimeZoneInfo.Local : this.TimeZone;
            // Only the first entry of NewItems and OldItems is used; each is converted from local
            // time into the zone chosen above, and null means that side has no date.
            DateTime? added = e.NewItems != null && e.NewItems.Count > 0 ? AppointmentHelper.ConvertTimeToAppointmentTimeZone((DateTime)e.NewItems[0]!, TimeZoneInfo.Local, zone) : null;
            DateTime? old = e.OldItems != null && e.OldItems.Count > 0 ? AppointmentHelper.ConvertTimeToAppointmentTimeZone((DateTime)e.OldItems[0]!, TimeZoneInfo.Local, zone) : null;
            // Both converted dates are passed along with the action, and the next method decides
            // by the action.
            this.UpdateRecurrenceExceptionDates(e.Action, owner, exceptionAppointment, added, old);
        }

        /// <summary>
        /// Add and Remove handle the one changed date, Replace updates both dates and then
        /// refreshes, and any other action, such as Reset or Move, only refreshes.
        /// </summary>
        private void UpdateRecurrenceExceptionDates(NotifyCollectionChangedAction action, object exceptionApp, SchedulerAppointment exceptionAppointment, DateTime? addedExceptionDate, DateTime? oldExceptionDate)
        {
            // Only the date part is stored. If the matching occurrence was on screen it is removed
            // directly; otherwise a full refresh runs.
            if (action == NotifyCollectionChangedAction.Add && addedExceptionDate != null)
            {
                exceptionAppointment.ActualRecurrenceExceptionDates.Add(addedExceptionDate.Value.Date);
                if (!this.RemoveExceptionDateOccurrence(exceptionApp, addedExceptionDate.Value.Date))
                {
                    ((IScheduler)this).UpdateVisibleAppointment();
                }
            }
            else if (action == NotifyCollectionChangedAction.Remove && oldExceptionDate != null)
            {
                // Updates the actual exception dates, then refreshes only if the freed date lies
                // inside the visible dates.
                this.UpdateActualExceptionDates(action, exceptionAppointment, null, oldExceptionDate.Value.Date);
                this.RestoreExceptionOccurence(oldExceptionDate.Value.Date, exceptionAppointment, 0);
            }
            else if (action == NotifyCollectionChangedAction.Replace)
            {
                // Passes the new date and the old date's date part so the stored date can be
                // swapped.
                this.UpdateActualExceptionDates(action, exceptionAppointment, addedExceptionDate, oldExceptionDate?.Date);
                ((IScheduler)this).UpdateVisibleAppointment();
            }
            else
            {
                ((IScheduler)this).UpdateVisibleAppointment();
            }
        }

        /// <summary>
        /// Takes the occurrence on the exception date out of the visible appointments; false when none was shown.
        /// </summary>
        private bool RemoveExceptionDateOccurrence(object exceptionApp, DateTime exceptionDate)
        {
            // Matches an occurrence on the same date that belongs to the owner, either by the same
            // DataItem reference or by the same Id when the owner is a SchedulerAppointment.
            var occurrence = this.visibleAppointments.FirstOrDefault(a => a.Type == SchedulerAppointmentType.Occurrence && a.ActualStartTime.Date == exceptionDate.Date
                && (ReferenceEquals(a.DataItem, exceptionApp) || Equals(a.Id, (exceptionApp as SchedulerAppointment)?.Id)));
            if (occurrence == null)
            {
                return false;
            }

            // The list is changed in place and then assigned back, so VisibleAppointments is set
            // with the shortened list.
            this.visibleAppointments.Remove(occurrence);
            this.VisibleAppointments = this.visibleAppointments;
            return true;
        }

        /// <summary>
        /// Brings back the occurrence of a date that is no longer an exception; false when it is not in the visible dates.
        /// </summary>
        private bool RestoreExceptionOccurence(DateTime? exceptionDate, SchedulerAppointment exceptionAppointment, int indexDifference)
        {
            // Assumes the visible dates are in order, with the first and last entries as the
            // bounds. If a week is shown, a date eight days after the first returns false with no
            // refresh, since its occurrence would not be visible.
            if (exceptionDate == null || this.visibleDates.Count == 0 || exceptionDate.Value.Date < this.visibleDates[0].Date || exceptionDate.Value.Date > this.visibleDates[^1].Date)
            {
                return false;
            }

            ((IScheduler)this).UpdateVisibleAppointment();
            return true;
        }

        /// <summary>
        /// Removes an appointment (or data item) from the source.
        /// </summary>
        private void RemoveAppointment(object appointment, IEnumerable appointmentsSource)
        {
            // Only list sources that contain the item are changed; anything else is left as it is.
            if (appointmentsSource is IList list && list.Contains(appointment))
            {
                list.Remove(appointment);
            }
        }

        /// <summary>
        /// Any add, remove or reset of an appointment's resource ids refreshes all visible
        /// appointments.
        /// </summary>
        private void OnAppointmentResourceIDCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            ((IScheduler)this).UpdateVisibleAppointment();
        }

        private void OnResourceViewSettingsPropertyChanged(object? sender, SchedulerPropertyChangedEventArgs e)
        {
            // Resources or Mapping changes rebuild the resource manager's data before the settings
            // update; other properties update the settings with both flags false.
            bool isResourcesChanged = e.PropertyName == nameof(SchedulerResourceView.Resources) || e.PropertyName == nameof(SchedulerResourceView.Mapping);
            if (isResourcesChanged)
            {
                this.resourceManager?.UpdateResources();
            }

            ((IResourceViewInfo)this).UpdateResourceViewSettingsChanged(isResourcesChanged, false, isResourcesChanged);
        }

        /// <summary>
        /// Adds an edited occurrence of a series to the source as a changed occurrence (a bound source's is returned, for the
        /// editor to add as an item of its type), and makes the shown occurrence's date an exception of the series.
        /// </summary>
        internal SchedulerAppointment? AddChangedOccurrence(object? originalData, SchedulerAppointment shownOccurrence, SchedulerAppointment changedOccurrence)
        {
            // Without a list source nothing is changed and null is returned.
            if (this.AppointmentsSource is not IList source)
            {
                return null;
            }

            // An unbound series is the data itself; a bound series is found through its DataItem.
            // If neither matches, nothing is changed.
            var parent = originalData as SchedulerAppointment ?? this.appointments.FirstOrDefault(a => a.DataItem == originalData);
            if (parent == null)
            {
                return null;
            }

            // The copy gets the series' Id as its RecurrenceId, which marks it as a changed
            // occurrence of that series.
            var occurrence = AppointmentHelper.CreateNewChangedOccurrence(changedOccurrence);
            occurrence.RecurrenceId = parent.Id;
            // Adding to the exception dates makes the shown date an exception; through the watched
            // collection, its occurrence is removed or the views are refreshed.
            this.GetRecurrenceExceptionDates(parent).Add(AppointmentHelper.GetRecurrenceExceptionDate(shownOccurrence, this.TimeZone));
            // An empty source or a source of SchedulerAppointment takes the occurrence directly
            // and null is returned; a source of other items gets it back for conversion.
            if (source.Count == 0 || source[0] is SchedulerAppointment)
            {
                source.Add(occurrence);
                return null;
            }

            return occurrence;
        }

        /// <summary>
        /// Deletes an occurrence (its date becomes an exception) or the whole series.
        /// </summary>
        internal void DeleteRecurrenceAppointment(SchedulerAppointment appointment, RecurringAppointmentEditMode editMode)
        {
            if (this.AppointmentsSource is not IList source)
            {
                return;
            }

            // For an occurrence, the series is the appointment with the same Id and a non-empty
            // rule; any other appointment counts as its own series.
            var parent = appointment.Type == SchedulerAppointmentType.Occurrence
                ? this.appointments.FirstOrDefault(a => Equals(a.Id, appointment.Id) && !string.IsNullOrEmpty(a.RecurrenceRule))
                : appointment;
            // A bound series is removed through its data item and an unbound one through the
            // appointment itself.
            object? parentItem = parent?.DataItem ?? parent;
            if (parent == null || parentItem == null)
            {
                return;
            }

            // Series mode removes the whole series from the source; a watched source then rebuilds
            // through its change handler.
            if (editMode == RecurringAppointmentEditMode.Series)
            {
                source.Remove(parentItem);
                return;
            }

            // Every other mode keeps the series and adds the occurrence's date as an exception,
            // which hides just that occurrence.
            this.GetRecurrenceExceptionDates(parent).Add(AppointmentHelper.GetRecurrenceExceptionDate(appointment, this.TimeZone));
        }

        /// <summary>
        /// The series' exception dates, a new list when it has none. A bound series' item with none (its appointment
        /// then has a list of its own) is given its appointment's list, watched as a list given at load is.
        /// </summary>
        private ObservableCollection<DateTime> GetRecurrenceExceptionDates(SchedulerAppointment parent)
        {
            // An appointment without exception dates gets a new, empty collection here.
            parent.RecurrenceExceptionDates ??= new ObservableCollection<DateTime>();
            // Only when the bound item's mapped value is null is the appointment's collection
            // written into the item and watched; an item that already has a collection keeps it.
            if (parent.DataItem != null && this.PropertyInfoCache.TryGetValue(nameof(SchedulerAppointment.RecurrenceExceptionDates), out var exceptionDatesInfo) && exceptionDatesInfo.ObjectInfo?.GetValue(parent.DataItem) == null)
            {
                exceptionDatesInfo.ObjectInfo?.SetValue(parent.DataItem, parent.RecurrenceExceptionDates);
                this.WireExceptionDatesCollectionEvent(parent);
            }

            return parent.RecurrenceExceptionDates;
        }

        private void AppointmentEngineDispose()
        {
            // Detaches and forgets the watched source so it no longer triggers rebuilds.
            if (this.wiredAppointmentsSource != null)
            {
                this.wiredAppointmentsSource.CollectionChanged -= this.AppointmentsSourceCollectionChanged;
                this.wiredAppointmentsSource = null;
            }

            // The items' property handlers are detached through the current source.
            if (this.AppointmentsSource is IEnumerable source)
            {
                this.UnwireAppointmentsEvents(source);
            }

            // Clearing the dictionaries drops the references to the watched collections; the
            // appointment list is emptied last.
            this.appResourceCollection?.Clear();
            this.recurrenceAppointmentExceptionDates?.Clear();
            this.appointments.Clear();
        }

        #endregion

        #region Busy indicator, tooltip, header pieces

        /// <summary>
        /// Completes when the busy indicator is no longer shown (the appointments of a query have come in).
        /// </summary>
        private async Task IsBusy()
        {
            // Polls every 100 ms. It finishes at once when there is no indicator or the indicator
            // is hidden, and it never finishes while the indicator stays visible.
            this.isBusy = true;
            while (this.schedulerBusyIndicator != null && this.schedulerBusyIndicator.IsVisible)
            {
                await Task.Delay(100);
            }

            this.isBusy = false;
        }

        private void InitializeAppointmentToolTipView()
        {
            // The tooltip view sits in its own layout, which is appended to SchedulerLayout so it
            // comes after the children already there.
            this.toolTipView = new SchedulerToolTipView(this);
            this.toolTipLayout = new SchedulerLayout();
            this.toolTipLayout.Add(this.toolTipView);
            this.SchedulerLayout.Add(this.toolTipLayout);
        }

        private void RemoveAppointmentToolTipView()
        {
            // Both fields are cleared even when no layout was added, so a repeated call only
            // clears them.
            if (this.toolTipLayout != null)
            {
                this.SchedulerLayout.Remove(this.toolTipLayout);
            }

            this.toolTipView = null;
            this.toolTipLayout = null;
        }

        /// <summary>
        /// The context menu is a platform flyout; without a platform there is none to remove.
        /// </summary>
        private void RemoveMenuFlyoutView()
        {
        }

        private void AddHeaderLayout()
        {
            // Inserted at index 0 so the header comes before every other child of SchedulerLayout.
            this.headerLayout = new HeaderLayout(this);
            this.SchedulerLayout.Insert(0, this.headerLayout);
        }

        private void RemoveHeaderLayout()
        {
            // Returns when no header is present, so calling it twice does nothing the second time.
            if (this.headerLayout == null)
            {
                return;
            }

            // The header is removed, then disposed, then cleared, so no reference to it is kept
            // after it is disposed.
            this.SchedulerLayout.Remove(this.headerLayout);
            this.headerLayout.Dispose();
            this.headerLayout = null;
        }

        private void AddTimelineResourceHeaderLayout()
        {
            // The control is appended to SchedulerLayout, and then the layout's resource header
            // width is set from ResourceView.ResourceHeaderWidth through the helper.
            this.resourceHeaderControl = new TimelineResourceHeaderControl(this);
            this.SchedulerLayout.Add(this.resourceHeaderControl);
            this.SchedulerLayout.UpdateResourceHeaderWidth(ResourceViewHelper.GetTimelineResourceHeaderWidth(this.ResourceView.ResourceHeaderWidth));
        }

        #endregion
    }
}
