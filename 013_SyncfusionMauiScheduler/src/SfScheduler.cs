/*
 * Builds the scheduler's internal SchedulerAppointment list from AppointmentsSource and keeps that
 * list in step with later edits to the source items. GenerateSchedulerAppointments accepts either
 * SchedulerAppointment items directly or custom data objects read through AppointmentMapping. For
 * each item it wires exception-date, resource-id and reminder events, plus property-change events.
 * Property-change handlers copy a custom object's changed value onto its linked appointment
 * through PropertyInfoCache, and both kinds of appointment then reach SetAppointmentPropertyValue.
 * Exception-date edits go through UpdateExceptionDatesAppointments, which converts dates into the
 * scheduler TimeZone, updates ActualRecurrenceExceptionDates, removes or moves changed occurrences
 * in the source, and may refresh the visible appointments. The appointments list,
 * PropertyInfoCache, recurrenceAppointmentExceptionDates and appResourceCollection are shared by
 * all of these methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.Scheduler
{
    public partial class SfScheduler : View, IHeader, ISchedulerCommon, IWeekHeader, IScheduler,
                                       IViewHeader, IDragAndDropInfo, IReminderInfo, IAppointmentViewInfo,
                                       IInteractionInfo, IResourceViewInfo, ISchedulerKeyListener,
                                       IResourceViewMobileInteraction, IAgendaViewInfo
    {
        #region Event handler

        /// <summary>
        /// Handles PropertyChanged from a custom data object: it finds the appointment built from
        /// that object, maps the changed property to its mapping key, copies the new value across
        /// and reports the change with the value it replaced.
        /// </summary>
        private void OnCustomAppointmentPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Stays empty unless a value is actually copied, and an empty name means
            // SetAppointmentPropertyValue is not called at the end.
            string modifiedPropertyName = string.Empty;

            // Custom objects are matched to their appointment by reference through DataItem, so a
            // sender not in the appointments list leaves changedAppointment null and nothing
            // happens.
            var changedAppointment = appointments?.FirstOrDefault(app => app.DataItem == sender);
            object? oldValue = null;
            if (changedAppointment is not null
                && e.PropertyName is not null
                && sender is not null)
            {
                // Resolves the reflected property first; a property with no PropertyInfo, or no
                // cache built yet, ends the handler with no change.
                var propertyInfo = SchedulerViewHelper.GetPropertyInfo(sender.GetType(), e.PropertyName);
                if (propertyInfo == null || PropertyInfoCache == null)
                {
                    return;
                }

                var propertyAccessor = FastReflectionCaches.PropertyAccessorCache.Get(propertyInfo);
                // The cache is keyed by mapping name, so the entry is found by comparing its
                // cached accessor with the accessor for the changed property; a property that is
                // not mapped yields a default pair with a null key.
                KeyValuePair<string, AppointmentPropertyInfo> targetValue = PropertyInfoCache
                    .FirstOrDefault(x => x.Value.ObjectInfo == propertyAccessor);

                if (targetValue.Key is null || targetValue.Value == null || targetValue.Value.ObjectInfo == null)
                {
                    return;
                }

                var newValue = targetValue.Value.ObjectInfo.GetValue(sender);
                // The old value is read from the appointment before it is overwritten, so it can
                // be passed on with the change notification.
                oldValue = targetValue.Value.AppointmentInfo?.GetValue(changedAppointment);

                // Reminders are not copied as a value; the reminder manager rebuilds them from the
                // new list instead. modifiedPropertyName stays empty, so no property notification
                // follows for this case.
                if (targetValue.Key == "Reminders" && newValue is IList reminders)
                {
                    ReminderManager?.GenerateReminders(reminders, changedAppointment);
                }
                else
                {
                    targetValue.Value.AppointmentInfo?.SetValue(changedAppointment, newValue);
                    modifiedPropertyName = targetValue.Key;
                }
            }

            if (changedAppointment is not null && !string.IsNullOrEmpty(modifiedPropertyName))
            {
                SetAppointmentPropertyValue(changedAppointment, modifiedPropertyName, oldValue);
            }
        }

        /// <summary>
        /// Forwards a change raised by a SchedulerAppointment itself, with its old value, to the
        /// shared update path; changes with an empty property name are ignored.
        /// </summary>
        private void OnSchedulerAppointmentPropertyChanged(object? sender, SchedulerPropertyChangedEventArgs e)
        {
            if (sender is SchedulerAppointment appointment && !string.IsNullOrEmpty(e.PropertyName))
            {
                SetAppointmentPropertyValue(appointment, e.PropertyName, e.OldValue);
            }
        }

        #endregion

        #region Helper method

        /// <summary>
        /// Wires the exception dates collection change event for a recurrence appointment.
        /// </summary>
        /// <param name="recurrenceAppointment">The recurring appointment whose exception date collection should be tracked for changes.</param>
        private void WireExceptionDatesCollectionEvent(SchedulerAppointment recurrenceAppointment)
        {
            // Only a SchedulerAppointment with no DataItem takes the first branch; an appointment
            // built from a custom object keeps this null and is handled through AppointmentMapping
            // below.
            SchedulerAppointment? recurrenceSchedulerAppointment = null;
            if (recurrenceAppointment.DataItem == null)
            {
                recurrenceSchedulerAppointment = recurrenceAppointment;
            }

            // The first branch applies only to a series master: it has exception dates and a rule
            // but no RecurrenceId, and the tracking dictionary must already exist. If the
            // dictionary is null, the appointment falls through to the mapping branch.
            if (recurrenceSchedulerAppointment != null && recurrenceSchedulerAppointment.RecurrenceExceptionDates != null && recurrenceSchedulerAppointment.RecurrenceId == null && !string.IsNullOrEmpty(recurrenceSchedulerAppointment.RecurrenceRule) && recurrenceAppointmentExceptionDates != null)
            {
                // Handled for normal recurring appointment's exception dates addition and removal.
                if (recurrenceAppointmentExceptionDates.ContainsKey(recurrenceSchedulerAppointment))
                {
                    // Removing before adding replaces any collection tracked earlier for the same
                    // appointment, so Add never meets an existing key when appointments are
                    // regenerated.
                    recurrenceAppointmentExceptionDates.Remove(recurrenceSchedulerAppointment);
                }

                recurrenceAppointmentExceptionDates.Add(recurrenceSchedulerAppointment, recurrenceSchedulerAppointment.RecurrenceExceptionDates);
                // ActualRecurrenceExceptionDates is rebuilt from scratch, so stale converted dates
                // from an earlier pass cannot remain.
                if (recurrenceSchedulerAppointment.ActualRecurrenceExceptionDates.Count > 0)
                {
                    recurrenceSchedulerAppointment.ActualRecurrenceExceptionDates.Clear();
                }

                foreach (var exceptionDate in recurrenceSchedulerAppointment.RecurrenceExceptionDates)
                {
                    // Each exception date is truncated to its day and converted from local time
                    // into the scheduler TimeZone, so it matches occurrence dates that are
                    // displayed in that zone.
                    recurrenceSchedulerAppointment.ActualRecurrenceExceptionDates.Add(AppointmentHelper.ConvertTimeToAppointmentTimeZone(exceptionDate.Date, TimeZoneInfo.Local, TimeZone));
                }

                // Unsubscribing before subscribing keeps exactly one handler attached when the
                // same appointment is wired again.
                recurrenceSchedulerAppointment.RecurrenceExceptionDates.CollectionChanged -= OnRecurrenceExceptionDatesCollectionChanged;
                recurrenceSchedulerAppointment.RecurrenceExceptionDates.CollectionChanged += OnRecurrenceExceptionDatesCollectionChanged;
            }
            else
            {
                if (AppointmentMapping != null)
                {
                    object? recurrenceId = null;
                    // The mapping branch reads the recurrence id, exception dates and rule
                    // reflectively from the custom object, using the property names given in
                    // AppointmentMapping.
                    var data = recurrenceAppointment.DataItem;

                    if (data == null)
                    {
                        return;
                    }

                    if (!string.IsNullOrEmpty(AppointmentMapping.RecurrenceId))
                    {
                        recurrenceId = SchedulerViewHelper.GetPropertyInfo(data.GetType(), AppointmentMapping.RecurrenceId)?.GetValue(data);
                    }

                    ObservableCollection<DateTime>? recurrenceExceptionDates = null;
                    string recurrenceRule = string.Empty;
                    if (!string.IsNullOrEmpty(AppointmentMapping.RecurrenceExceptionDates))
                    {
                        // Only an ObservableCollection<DateTime> is tracked; any other collection
                        // type gives null here, and no exception dates are wired.
                        recurrenceExceptionDates = SchedulerViewHelper.GetPropertyInfo(data.GetType(), AppointmentMapping.RecurrenceExceptionDates)?.GetValue(data) as ObservableCollection<DateTime>;
                    }

                    if (!string.IsNullOrEmpty(AppointmentMapping.RecurrenceRule))
                    {
                        recurrenceRule = SchedulerViewHelper.GetPropertyInfo(data.GetType(), AppointmentMapping.RecurrenceRule)?.GetValue(data) as string ?? string.Empty;
                    }

                    // check required to differentiate recurring appointment and recurrence appointment
                    if (recurrenceId == null && recurrenceExceptionDates != null && !string.IsNullOrEmpty(recurrenceRule))
                    {
                        // Handled for normal recurring appointment's exception dates addition and removal.
                        if (recurrenceAppointmentExceptionDates == null)
                        {
                            // The dictionary is created lazily here, unlike in the
                            // SchedulerAppointment branch above.
                            recurrenceAppointmentExceptionDates = [];
                        }

                        if (recurrenceAppointmentExceptionDates.ContainsKey(data))
                        {
                            recurrenceAppointmentExceptionDates.Remove(data);
                        }

                        // The custom data object, not the generated appointment, is the key, so a
                        // later collection change can be traced back to its source item.
                        recurrenceAppointmentExceptionDates.Add(data, recurrenceExceptionDates);
                        if (recurrenceAppointment.ActualRecurrenceExceptionDates.Count > 0)
                        {
                            recurrenceAppointment.ActualRecurrenceExceptionDates.Clear();
                        }

                        foreach (var exceptionDate in recurrenceExceptionDates)
                        {
                            // Same local-to-scheduler conversion as the SchedulerAppointment
                            // branch, but the result is written to the generated appointment and
                            // not to the data object.
                            recurrenceAppointment.ActualRecurrenceExceptionDates.Add(AppointmentHelper.ConvertTimeToAppointmentTimeZone(exceptionDate.Date, TimeZoneInfo.Local, TimeZone));
                        }

                        recurrenceExceptionDates.CollectionChanged -= OnRecurrenceExceptionDatesCollectionChanged;
                        recurrenceExceptionDates.CollectionChanged += OnRecurrenceExceptionDatesCollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Unwires the appointments source collection change event.
        /// </summary>
        /// <param name="appointmentsSource">The appointments source.</param>
        private void UnwireAppointmentsSourceCollectionChanged(object? appointmentsSource)
        {
            // Null or non-enumerable sources have nothing to unwire and are ignored.
            if (appointmentsSource is null)
            {
                return;
            }

            IEnumerable? eSource = appointmentsSource as IEnumerable;
            if (eSource != null)
            {
                if (eSource is INotifyCollectionChanged notifyCollection)
                {
                    // The source's collection notification is detached first, then each item's own
                    // subscriptions are detached.
                    notifyCollection.CollectionChanged -= AppointmentsSourceCollectionChanged;
                }

                UnwireAppointmentsEvents(eSource);
            }
        }

        /// <summary>
        /// Unwires the appointments events.
        /// </summary>
        /// <param name="collection">The collection.</param>
        private void UnwireAppointmentsEvents(IEnumerable collection)
        {
            // Every item has its reminder, exception-date and resource-id subscriptions removed;
            // property-change handlers are removed only from items that implement
            // INotifyPropertyChanged.
            foreach (var child in collection)
            {
                ReminderManager?.UnWireReminderEvents(child);
                UnWireExceptionDateCollectionChangedEvent(child);
                UnWireApponitmentResourceIdsChangedEvent(child);
                if (child is not INotifyPropertyChanged objchild)
                    continue;

                UnwireEvents(objchild);
            }
        }

        /// <summary>
        /// Generate appointments.
        /// </summary>
        private List<SchedulerAppointment> GenerateSchedulerAppointments()
        {
            // The list is replaced even when there is no source, so a null or non-enumerable
            // AppointmentsSource leaves the scheduler with an empty list.
            appointments = [];
            if (AppointmentsSource == null)
            {
                return appointments;
            }

            IEnumerable? eSource = AppointmentsSource as IEnumerable;
            if (eSource == null)
            {
                return appointments;
            }

            // The property cache is reset before a mapped source refills it through
            // UpdatePropertyAccessorInfo.
            PropertyInfoCache = [];
            // Collection-change notifications are attached before items are read, so later adds
            // and removes in the source reach the scheduler.
            WireAppointmentsSourceCollectionChanged(eSource);

            // If any item is a SchedulerAppointment, the loop below casts every item to that type,
            // so the source must hold only SchedulerAppointment objects.
            if (eSource.OfType<SchedulerAppointment>().Any())
            {
                foreach (SchedulerAppointment app in eSource)
                {
                    UpdateInvalidStartAndEndTime(app);
                    // A RecurrenceId marks an edited occurrence of a series, so its type is set to
                    // ChangedOccurrence.
                    if (app.RecurrenceId != null)
                    {
                        app.Type = SchedulerAppointmentType.ChangedOccurrence;
                    }

                    // All-day appointments keep their raw times. Other appointments are converted
                    // from their own start and end zones into the scheduler TimeZone, and views
                    // use these Actual times.
                    app.ActualStartTime = !app.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(app.StartTime, app.StartTimeZone, TimeZone) : app.StartTime;
                    app.ActualEndTime = !app.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(app.EndTime, app.EndTimeZone, TimeZone) : app.EndTime;

                    // Runs after the Actual times exist, since those are what an invalid end time
                    // is checked against.
                    UpdateTimeForInvalidEndTime(app);
                    ResetRRuleForRecurrenceExceptionAppointment(app);
                    WireExceptionDatesCollectionEvent(app);
                    WireAppointmentResourceIdsChangedEvent(app);
                    ReminderManager?.WireReminderEvents(app);

                    UpdateSchedulerAppointmentBackground(app);

                    appointments.Add(app);
                    // Spanning is computed only after all time adjustments, because it depends on
                    // the final start and end.
                    app.IsSpanned = AppointmentHelper.IsSpanned(app);
                    WireSchedulerAppointmentEvents(app);
                }
            }
            else
            {
                if (AppointmentMapping != null)
                {
                    bool? isINotifyPropertyRequired = null;
                    // Property accessors are built from the first item only, so every item in a
                    // mapped source is read as if it had that item's type.
                    UpdatePropertyAccessorInfo(SchedulerViewHelper.GetFirstItem(eSource), AppointmentMapping);
                    if (AppointmentMapping.ReminderMapping != null)
                    {
                        // Reminder accessors are prepared only when the mapping declares
                        // reminders.
                        ReminderManager?.SetReminderPropertyAcessorInfo(eSource);
                    }

                    foreach (var data in eSource)
                    {
                        var app = CreateAppointment(data);
                        ResetRRuleForRecurrenceExceptionAppointment(app);
                        WireExceptionDatesCollectionEvent(app);
                        WireAppointmentResourceIdsChangedEvent(app);
                        ReminderManager?.WireReminderEvents(app);

                        // A mapped RecurrenceId is read through the cached accessor, and any
                        // non-null value marks the item as an edited occurrence.
                        if (PropertyInfoCache.ContainsKey("RecurrenceId"))
                        {
                            if (PropertyInfoCache["RecurrenceId"].ObjectInfo?.GetValue(data) != null)
                            {
                                app.Type = SchedulerAppointmentType.ChangedOccurrence;
                            }
                        }

                        // An edited occurrence must not expand into a series of its own, so any
                        // rule it carries is cleared on the generated appointment.
                        if (app.Type is SchedulerAppointmentType.ChangedOccurrence && !string.IsNullOrEmpty(app.RecurrenceRule))
                        {
                            app.RecurrenceRule = string.Empty;
                        }

                        app.IsSpanned = AppointmentHelper.IsSpanned(app);
                        UpdateSchedulerAppointmentBackground(app);
                        appointments.Add(app);
                        // Checked once on the first item and reused for every item. If the first
                        // item does not implement INotifyPropertyChanged, no item gets
                        // property-change wiring.
                        isINotifyPropertyRequired ??= data is INotifyPropertyChanged;
                        if (isINotifyPropertyRequired.GetValueOrDefault())
                        {
                            WireCustomAppointmentEvents(data as INotifyPropertyChanged);
                        }
                    }
                }
            }

            // Runs after the whole list exists, because each occurrence must find its parent in
            // that same list.
            UpdateIsOccurrenceReminderDismissed();

            // Reminders are triggered only once every appointment and its reminder wiring are in
            // place.
            ReminderManager?.TriggerReminder();

            return appointments;
        }

        /// <summary>
        /// Updates whether the individual occurrences of a recurring appointment have been dismissed from reminders.
        /// </summary>
        private void UpdateIsOccurrenceReminderDismissed()
        {
            if (appointments != null)
            {
                foreach (var appointment in appointments)
                {
                    if (appointment.RecurrenceId != null)
                    {
                        // The parent is the appointment whose Id equals the occurrence's
                        // RecurrenceId; an occurrence with no matching parent keeps its current
                        // dismissed flag.
                        SchedulerAppointment? parentRecurrenceAppointment = appointments.Find(x => x.Id.Equals(appointment.RecurrenceId));
                        if (parentRecurrenceAppointment != null && AppointmentHelper.IsReminderDismissed(appointment, parentRecurrenceAppointment, FirstDayOfWeek))
                        {
                            appointment.IsOccurrenceReminderDismissed = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the actual recurrence exception dates collection when items are removed or replaced.
        /// </summary>
        /// <param name="action">The collection change action.</param>
        /// <param name="exceptionAppointment">The scheduler appointment whose actual exception dates should be updated.</param>
        /// <param name="addedexceptionDateTime">The exception date that was added, if any.</param>
        /// <param name="oldExceptionDateTime">The previous exception date associated with the change, if any.</param>
        private void UpdateActualExceptionDates(NotifyCollectionChangedAction action, SchedulerAppointment exceptionAppointment, DateTime? addedexceptionDateTime, DateTime? oldExceptionDateTime)
        {
            // Adds are handled by the caller; this method only rewrites or removes an existing
            // converted date.
            if (exceptionAppointment is null || exceptionAppointment.ActualRecurrenceExceptionDates is null)
            {
                return;
            }

            if (action == NotifyCollectionChangedAction.Replace)
            {
                for (int i = 0; i < exceptionAppointment.ActualRecurrenceExceptionDates.Count; i++)
                {
                    DateTime actualRecurrenceExceptionDate = exceptionAppointment.ActualRecurrenceExceptionDates[i];
                    // Comparison is by day. If oldExceptionDateTime is null, no entry matches and
                    // the list is unchanged.
                    if (actualRecurrenceExceptionDate.Date == oldExceptionDateTime)
                    {
                        if (addedexceptionDateTime == null)
                        {
                            break;
                        }

                        // Replace swaps the matched day in place. For example, with days [D1, D2],
                        // old D2 and added D4, the list becomes [D1, D4].
                        exceptionAppointment.ActualRecurrenceExceptionDates[i] = addedexceptionDateTime.Value.Date;
                        break;
                    }
                }
            }
            else if (action == NotifyCollectionChangedAction.Remove)
            {
                // Only the first matching day is removed. The loop breaks straight after Remove,
                // so the enumeration never continues over a changed list.
                foreach (DateTime date in exceptionAppointment.ActualRecurrenceExceptionDates)
                {
                    if (date.Date == oldExceptionDateTime)
                    {
                        exceptionAppointment.ActualRecurrenceExceptionDates.Remove(date);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the visible appointments time zone.
        /// </summary>
        private void UpdateVisibleAppointmentsTimeZone(List<SchedulerAppointment>? visibleAppCollection)
        {
            // Recomputes converted start, end and exception dates for the given appointments,
            // working on the matching entries in the main appointments list and not on the passed
            // items.
            if (visibleAppCollection is not null && visibleAppCollection.Count > 0)
            {
                for (int i = 0; i < visibleAppCollection.Count; i++)
                {
                    SchedulerAppointment app = visibleAppCollection[i];

                    // If no time zone is set anywhere, this item is skipped and the pass moves on
                    // to the items that follow.
                    if (app.StartTimeZone == null &&
                        app.EndTimeZone == null &&
                        TimeZone == null)
                    {
                        continue;
                    }

                    // Matching is by Id, so the passed item and the updated one may be different
                    // objects.
                    var visibleApp = appointments?.FirstOrDefault(x => x.Id == app.Id);

                    if (visibleApp is null)
                    {
                        // A visible appointment with no match in the main list ends the whole pass
                        // here, so items after it are not converted.
                        return;
                    }

                    visibleApp.ActualStartTime = !visibleApp.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(visibleApp.StartTime, visibleApp.StartTimeZone, TimeZone) : visibleApp.StartTime;
                    visibleApp.ActualEndTime = !visibleApp.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(visibleApp.EndTime, visibleApp.EndTimeZone, TimeZone) : visibleApp.EndTime;

                    // A new list is assigned rather than clearing the old one, and it is rebuilt
                    // from RecurrenceExceptionDates in the current scheduler TimeZone.
                    visibleApp.ActualRecurrenceExceptionDates = [];
                    foreach (var exceptionDate in visibleApp.RecurrenceExceptionDates)
                    {
                        // Here the full date-time is converted before truncating to a day, unlike
                        // WireExceptionDatesCollectionEvent, which truncates first.
                        var convertedExceptionDate = AppointmentHelper.ConvertTimeToAppointmentTimeZone(exceptionDate, TimeZoneInfo.Local, this.TimeZone).Date;
                        visibleApp.ActualRecurrenceExceptionDates.Add(convertedExceptionDate);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the exception dates appointments.
        /// </summary>
        /// <param name="exceptionApp">The exception app.</param>
        /// <param name="addedExceptionDate">The added exception date.</param>
        /// <param name="oldExceptionDate">The old exception date.</param>
        /// <param name="action">The action.</param>
        private void UpdateExceptionDatesAppointments(object? exceptionApp, DateTime? addedExceptionDate, DateTime? oldExceptionDate, NotifyCollectionChangedAction action)
        {
            // Reacts to one change in a series' exception-date collection. It keeps the converted
            // exception dates and any changed occurrences in the source consistent, then decides
            // whether the visible appointments need a refresh.
            DateTime oldDate = default;

            if (addedExceptionDate is not null)
            {
                // Dates are converted from local time into the scheduler TimeZone while they still
                // carry their time part, and they are truncated to a day further down.
                addedExceptionDate = AppointmentHelper.ConvertTimeToAppointmentTimeZone(addedExceptionDate.Value, TimeZoneInfo.Local, TimeZone);
            }

            if (oldExceptionDate is not null)
            {
                // oldDate keeps the unconverted local day. Changed occurrences in the source are
                // matched against it, while ActualRecurrenceExceptionDates are matched against the
                // converted oldExceptionDate.
                oldDate = oldExceptionDate.Value.Date;
                oldExceptionDate = AppointmentHelper.ConvertTimeToAppointmentTimeZone(oldExceptionDate.Value, TimeZoneInfo.Local, TimeZone);
            }

            SchedulerAppointment? exceptionAppointment = null;
            if (exceptionApp is SchedulerAppointment schedulerAppointment)
            {
                exceptionAppointment = schedulerAppointment;
            }
            else
            {
                // A custom data object is traced back to its generated appointment through
                // DataItem; if none is found, nothing is updated.
                exceptionAppointment = appointments?.Where(exceptAppointment => exceptAppointment.DataItem == exceptionApp).FirstOrDefault();
            }

            if (exceptionAppointment == null)
            {
                return;
            }

            //This flag condition has been introduced for updating the appointments collection to scroll to current appointment collection.
            var canUpdateAppointments = false;
            // Set to 1 when the series start day differs from the removed exception day, and
            // passed on when a skipped occurrence is restored.
            var indexDifference = 0;

            if (addedExceptionDate is not null)
            {
                addedExceptionDate = addedExceptionDate.Value.Date;
            }

            if (oldExceptionDate is not null)
            {
                oldExceptionDate = oldExceptionDate.Value.Date;
                if (exceptionAppointment.ActualStartTime.Date != oldExceptionDate)
                {
                    indexDifference = 1;
                }
            }

            var appSource = AppointmentsSource as IEnumerable;
            if (action == NotifyCollectionChangedAction.Add && addedExceptionDate is not null)
            {
                exceptionAppointment.ActualRecurrenceExceptionDates.Add(addedExceptionDate.Value);
                // The added day is recorded first, then its occurrence is removed. The refresh at
                // the end runs only when that removal returns true.
                canUpdateAppointments = !RemoveExceptionDateOccurrence(exceptionApp, addedExceptionDate.Value);
            }
            else if (action == NotifyCollectionChangedAction.Remove && appSource != null)
            {
                // The converted day is dropped from the actual exception dates before any source
                // item is touched.
                UpdateActualExceptionDates(action, exceptionAppointment, null, oldExceptionDate);

                if (appSource.OfType<SchedulerAppointment>().Any())
                {
                    foreach (SchedulerAppointment app in appSource)
                    {
                        // A changed occurrence belongs to this series when its parent resolves to
                        // the changed item and it starts on the removed day. Only the first such
                        // occurrence is removed, and the loop breaks because removal alters the
                        // collection being enumerated.
                        if (app.RecurrenceId != null && AppointmentHelper.GetParentAppointment(app.RecurrenceId, appointments) == exceptionApp && app.ActualStartTime == oldDate)
                        {
                            RemoveAppointment(app, appSource);
                            canUpdateAppointments = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (AppointmentMapping != null && !string.IsNullOrEmpty(AppointmentMapping.RecurrenceId))
                    {
                        // Mapped sources are searched by index, so only sources that implement
                        // IList can have a changed occurrence removed here.
                        if (appSource is IList dataSource)
                        {
                            for (var i = 0; i < dataSource.Count; i++)
                            {
                                var data = dataSource[i];
                                if (data != null)
                                {
                                    var recurrenceId = SchedulerViewHelper.GetPropertyInfo(data.GetType(), AppointmentMapping.RecurrenceId ?? string.Empty)?.GetValue(data);
                                    var parentAppointment = recurrenceId != null ? AppointmentHelper.GetParentAppointment(recurrenceId, appointments) : null;
                                    if (recurrenceId != null && exceptionApp == parentAppointment)
                                    {
                                        object? endTime = null;
                                        if (!string.IsNullOrEmpty(AppointmentMapping.StartTime))
                                        {
                                            // The value read through the StartTime mapping is cut
                                            // to its day so it can be compared with oldDate.
                                            endTime = SchedulerViewHelper.GetPropertyInfo(data.GetType(), AppointmentMapping.StartTime ?? string.Empty)?.GetValue(data);
                                        }

                                        if (endTime is not null)
                                        {
                                            DateTime date = (DateTime)endTime;
                                            endTime = date.Date;
                                        }

                                        if (endTime != null && oldDate == (DateTime)endTime)
                                        {
                                            dataSource.Remove(data);
                                            canUpdateAppointments = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (!canUpdateAppointments)
                {
                    // If no changed occurrence was removed, the plain occurrence for the old day
                    // is restored instead, and a successful restore leads to a refresh.
                    canUpdateAppointments = !RestoreExceptionOccurence(oldExceptionDate, exceptionAppointment, indexDifference);
                }
            }
            else if (action == NotifyCollectionChangedAction.Reset && appSource != null)
            {
                if (appSource.OfType<SchedulerAppointment>().Any())
                {
                    // Matches are gathered first and removed afterwards, so the source is not
                    // changed while it is being enumerated. Only occurrences without their own
                    // rule are removed.
                    List<SchedulerAppointment> removedOccurrences = [];
                    foreach (SchedulerAppointment app in appSource)
                    {
                        if (app.RecurrenceId != null && AppointmentHelper.GetParentAppointment(app.RecurrenceId, appointments) == exceptionApp && string.IsNullOrEmpty(app.RecurrenceRule))
                        {
                            removedOccurrences.Add(app);
                        }
                    }

                    foreach (var occurrence in removedOccurrences)
                    {
                        RemoveAppointment(occurrence, appSource);
                        canUpdateAppointments = true;
                    }
                }
                else
                {
                    if (AppointmentMapping != null && !string.IsNullOrEmpty(AppointmentMapping.RecurrenceId))
                    {
                        if (appSource is IList dataSource)
                        {
                            for (int i = 0, count = dataSource.Count; i < count; i++)
                            {
                                var data = dataSource[i];
                                if (data != null)
                                {
                                    var recurrenceId = SchedulerViewHelper.GetPropertyInfo(data.GetType(), AppointmentMapping.RecurrenceId ?? string.Empty)?.GetValue(data);
                                    var parentAppointment = recurrenceId != null ? AppointmentHelper.GetParentAppointment(recurrenceId, appointments) : null;
                                    string? rRule = SchedulerViewHelper.GetPropertyInfo(data.GetType(), AppointmentMapping.RecurrenceRule ?? string.Empty)?.GetValue(data) as string;

                                    if (recurrenceId != null && exceptionApp == parentAppointment && data != null && string.IsNullOrEmpty(rRule))
                                    {
                                        RemoveAppointment(data, appSource);
                                        canUpdateAppointments = true;
                                        // Stepping back both i and the cached count re-examines
                                        // the same slot against a list that is one item shorter.
                                        i--;
                                        count--;
                                    }
                                }
                            }
                        }
                    }
                }

                if (!canUpdateAppointments)
                {
                    // Runs before the dates are cleared below, because it checks whether any
                    // visible day held an exception; if one did, the final refresh runs.
                    canUpdateAppointments = !visibleDates!.Any(d => exceptionAppointment.ActualRecurrenceExceptionDates.Any(e => e.Date == d.Date));
                }

                exceptionAppointment.ActualRecurrenceExceptionDates.Clear();
            }
            else if (action == NotifyCollectionChangedAction.Replace && appSource != null)
            {
                // A replace counts only when both the new and old days are known, and its effect
                // is to move the exception from the old day to the new day.
                if (addedExceptionDate is not null && oldExceptionDate is not null)
                {
                    // Order matters here: the converted list is rewritten, then the new day's
                    // occurrence is removed, then the old day's occurrence is restored.
                    UpdateActualExceptionDates(action, exceptionAppointment, addedExceptionDate.Value, oldExceptionDate.Value);
                    RemoveExceptionDateOccurrence(exceptionApp, addedExceptionDate.Value);
                    RestoreExceptionOccurence(oldExceptionDate, exceptionAppointment, indexDifference);

                    if (appSource.OfType<SchedulerAppointment>().Any())
                    {
                        foreach (SchedulerAppointment app in appSource)
                        {
                            DateTime exceptionDate = app.ActualStartTime;
                            DateTime actualExceptionDate = exceptionDate.Date;
                            var appParentApp = AppointmentHelper.GetParentAppointment(app.RecurrenceId, appointments);
                            if (app.RecurrenceId != null && appParentApp == exceptionApp && actualExceptionDate == oldExceptionDate)
                            {
                                var start = addedExceptionDate.Value;
                                // The changed occurrence moves to the new day but keeps its own
                                // hour and minute, with seconds set to zero. For example,
                                // 09:30–10:15 on the old day becomes 09:30–10:15 on the new day.
                                app.StartTime = new DateTime(start.Year, start.Month, start.Day, app.StartTime.Hour, app.StartTime.Minute, 0);
                                app.EndTime = new DateTime(start.Year, start.Month, start.Day, app.EndTime.Hour, app.EndTime.Minute, 0);
                                app.ActualStartTime = !app.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(app.StartTime, app.StartTimeZone, TimeZone) : app.StartTime;
                                app.ActualEndTime = !app.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(app.EndTime, app.EndTimeZone, TimeZone) : app.EndTime;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (AppointmentMapping != null && !string.IsNullOrEmpty(AppointmentMapping.RecurrenceId))
                        {
                            if (appSource is IList dataSource)
                            {
                                for (var i = 0; i < dataSource.Count; i++)
                                {
                                    var oldexceptionAppointment = dataSource[i];
                                    if (oldexceptionAppointment != null)
                                    {
                                        var recurrenceId = SchedulerViewHelper.GetPropertyInfo(oldexceptionAppointment.GetType(), AppointmentMapping.RecurrenceId ?? string.Empty)?.GetValue(oldexceptionAppointment);
                                        var parentAppointment = recurrenceId != null ? AppointmentHelper.GetParentAppointment(recurrenceId, appointments) : null;

                                        if (recurrenceId != null && parentAppointment == exceptionApp)
                                        {
                                            object? endTime = null;
                                            if (!string.IsNullOrEmpty(AppointmentMapping.StartTime))
                                            {
                                                endTime = SchedulerViewHelper.GetPropertyInfo(oldexceptionAppointment.GetType(), AppointmentMapping.StartTime ?? string.Empty)?.GetValue(oldexceptionAppointment);
                                            }

                                            if (endTime is not null)
                                            {
                                                DateTime date = (DateTime)endTime;
                                                endTime = date.Date;
                                            }

                                            if (endTime != null && (DateTime)endTime == oldExceptionDate.Value)
                                            {
                                                // For mapped sources the moved times are first set
                                                // on the visible appointment built from the data
                                                // item, then written back to the data object through
                                                // the cached accessors.
                                                var visibleApp = VisibleAppointments.Where(exceptAppointment => exceptAppointment.DataItem == oldexceptionAppointment).FirstOrDefault();

                                                if (visibleApp != null)
                                                {
                                                    var start = addedExceptionDate.Value;
                                                    visibleApp.StartTime = new DateTime(start.Year, start.Month, start.Day, visibleApp.StartTime.Hour, visibleApp.StartTime.Minute, 0);
                                                    visibleApp.EndTime = new DateTime(start.Year, start.Month, start.Day, visibleApp.EndTime.Hour, visibleApp.EndTime.Minute, 0);
                                                    visibleApp.ActualStartTime = !visibleApp.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(visibleApp.StartTime, visibleApp.StartTimeZone, TimeZone) : visibleApp.StartTime;
                                                    visibleApp.ActualEndTime = !visibleApp.IsAllDay ? AppointmentHelper.ConvertTimeToAppointmentTimeZone(visibleApp.EndTime, visibleApp.EndTimeZone, TimeZone) : visibleApp.EndTime;

                                                    // Without a property cache, the visible appointment
                                                    // moves but the data object keeps its old times.
                                                    if (PropertyInfoCache == null || oldexceptionAppointment == null)
                                                    {
                                                        break;
                                                    }

                                                    if (PropertyInfoCache.ContainsKey("StartTime"))
                                                    {
                                                        PropertyInfoCache["StartTime"].ObjectInfo?.SetValue(oldexceptionAppointment, visibleApp.StartTime);
                                                    }

                                                    if (!PropertyInfoCache.ContainsKey("EndTime"))
                                                    {
                                                        break;
                                                    }
                                                    PropertyInfoCache["EndTime"].ObjectInfo?.SetValue(oldexceptionAppointment, visibleApp.EndTime);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // When neither the new day nor the old day is visible, the final refresh is
                    // skipped.
                    canUpdateAppointments = !visibleDates!.Contains(addedExceptionDate!.Value) && !visibleDates.Contains(oldExceptionDate!.Value);
                }
            }

            if (!canUpdateAppointments)
            {
                // A false flag means the visible days are affected and no other step refreshed
                // them, so the scroll layout rebuilds its visible appointments.
                customScrollLayout?.UpdateVisibleAppointment(visibleAppointments!);
            }
        }

        /// <summary>
        /// Wires the appointment resource ids changed event.
        /// </summary>
        /// <param name="appointment">The appointment.</param>
        private void WireAppointmentResourceIdsChangedEvent(SchedulerAppointment appointment)
        {
            // SchedulerAppointment items without a mapping are keyed by the appointment itself,
            // while mapped items are keyed by their data object. The dictionary
            // appResourceCollection must already exist before this call.
            if (appointment.DataItem == null && AppointmentMapping == null && appointment.ResourceIds != null)
            {
                // Resource ids property change for SchedulerAppointment
                if (appResourceCollection!.ContainsKey(appointment))
                {
                    // Removing and re-adding replaces the collection tracked for a key, so its
                    // latest ResourceIds collection is the one recorded.
                    appResourceCollection.Remove(appointment);
                    appResourceCollection.Add(appointment, appointment.ResourceIds);
                }
                else
                {
                    appResourceCollection.Add(appointment, appointment.ResourceIds);
                }

                appointment.ResourceIds.CollectionChanged += OnAppointmentResourceIDCollectionChanged;
            }
            else
            {
                // Resource ids property change for custom appointment
                if (AppointmentMapping != null)
                {
                    ObservableCollection<object>? resourceIds = null;
                    var data = appointment.DataItem;
                    if (!string.IsNullOrEmpty(AppointmentMapping.ResourceIds) && data != null)
                    {
                        // Only an ObservableCollection<object> is tracked; any other type yields
                        // null, and that item's resource ids get no change wiring.
                        resourceIds = SchedulerViewHelper.GetPropertyInfo(data.GetType(), AppointmentMapping.ResourceIds!)?.GetValue(data) as ObservableCollection<object>;
                    }

                    if (resourceIds != null && data != null)
                    {
                        if (appResourceCollection!.ContainsKey(data))
                        {
                            appResourceCollection.Remove(data);
                            appResourceCollection.Add(data, resourceIds);
                        }
                        else
                        {
                            appResourceCollection.Add(data, resourceIds);
                        }

                        resourceIds.CollectionChanged += OnAppointmentResourceIDCollectionChanged;
                    }
                }
            }
        }
        #endregion
    }
}
