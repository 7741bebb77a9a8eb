/*
 * Keeps each time region's Actual start, end and exception dates in the scheduler time zone, and
 * turns a time slot view's regions into the list that touches the visible dates, copying a
 * recurring region once per occurrence. UpdateTimeRegions and the collection-changed handler fill
 * the Actual fields from StartTime, EndTime and RecurrenceExceptionDates. GetVisbleTimeRegions
 * reads those fields and, for a region whose Actual times were never set, first fills them against
 * the local zone. The two hit tests read only the Actual times and EnablePointerInteraction, so
 * they expect regions whose Actual fields are set, such as the list GetVisbleTimeRegions returns.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Time regions of the time slot views: their times in the scheduler zone, the regions of the
    /// visible dates (recurring ones expanded) and whether an interaction or a drop falls in one.
    /// </summary>
    internal static class TimeRegionHelper
    {
        /// <summary>
        /// Converts the times of every region to the scheduler time zone.
        /// </summary>
        internal static void UpdateTimeRegions(TimeZoneInfo schedulerTimeZone, ObservableCollection<SchedulerTimeRegion>? timeRegions)
        {
            // A null collection is allowed and leaves nothing to convert.
            if (timeRegions == null)
            {
                return;
            }

            foreach (var region in timeRegions)
            {
                UpdateTimeRegion(schedulerTimeZone, region);
            }
        }

        /// <summary>
        /// Converts the times of the regions added to a collection.
        /// </summary>
        internal static void UpdateTimeRegionCollectionChanged(NotifyCollectionChangedEventArgs e, TimeZoneInfo schedulerTimeZone)
        {
            // Only added items are converted; removed ones need no work, and a Reset carries no
            // NewItems, so it converts nothing here.
            if (e.NewItems == null)
            {
                return;
            }

            foreach (var item in e.NewItems)
            {
                // Items that are not SchedulerTimeRegion are skipped rather than failing the whole
                // batch.
                if (item is SchedulerTimeRegion region)
                {
                    UpdateTimeRegion(schedulerTimeZone, region);
                }
            }
        }

        /// <summary>
        /// The regions (recurring ones expanded to one copy per occurrence) that touch the visible dates.
        /// </summary>
        internal static List<SchedulerTimeRegion> GetVisbleTimeRegions(SchedulerTimeSlotView timeSlotView, List<DateTime> visibleDates, DayOfWeek firstDayOfWeek, bool isTimelineView)
        {
            var visibleRegions = new List<SchedulerTimeRegion>();
            // Without a view, regions or at least one visible date there is no range to test, so
            // an empty list is returned rather than null.
            if (timeSlotView?.TimeRegions == null || visibleDates == null || visibleDates.Count == 0)
            {
                return visibleRegions;
            }

            // The range runs from the start of the first visible date to the last tick of the last
            // one, so a region starting at 23:30 on the final date still overlaps.
            DateTime visibleStart = visibleDates[0].Date;
            DateTime visibleEnd = visibleDates[visibleDates.Count - 1].Date.AddDays(1).AddTicks(-1);
            foreach (var region in timeSlotView.TimeRegions)
            {
                // Both Actual times at their default means the region was never converted, so it
                // is converted here against TimeZoneInfo.Local, not the scheduler zone.
                if (region.ActualStartTime == default && region.ActualEndTime == default)
                {
                    UpdateTimeRegion(TimeZoneInfo.Local, region);
                }

                if (string.IsNullOrEmpty(region.RecurrenceRule))
                {
                    // Both ends are inclusive: a region that ends exactly at the visible start is
                    // kept.
                    if (region.ActualStartTime <= visibleEnd && region.ActualEndTime >= visibleStart)
                    {
                        visibleRegions.Add(region);
                    }

                    continue;
                }

                // Every occurrence keeps the first one's length; a 9:00 to 10:30 region gives each
                // occurrence start plus 1 hour 30 minutes.
                var duration = region.ActualEndTime - region.ActualStartTime;
                foreach (var start in SchedulerRecurrenceManager.GetDateTimeOccurrences(region.RecurrenceRule, region.ActualStartTime, visibleStart, visibleEnd, region.ActualEndTime, firstDayOfWeek))
                {
                    // Exception dates are matched by date only, so an exception drops any
                    // occurrence that starts on that day.
                    if (region.ActualRecurrenceExceptionDates != null && region.ActualRecurrenceExceptionDates.Contains(start.Date))
                    {
                        continue;
                    }

                    // Each occurrence is a new region, so the source region's times stay those of
                    // its first occurrence.
                    visibleRegions.Add(CloneRegion(region, start, start + duration));
                }
            }

            return visibleRegions;
        }

        /// <summary>
        /// Whether a dropped appointment's span overlaps a region that does not allow interaction.
        /// </summary>
        internal static bool IsDroppingInsideTimeRegion(List<SchedulerTimeRegion>? timeRegions, DateTime startTime, DateTime endTime, bool isMonth)
        {
            // Month views never block a drop, whatever regions are passed.
            if (timeRegions == null || isMonth)
            {
                return false;
            }

            // Only regions that disallow pointer interaction count, and the overlap test is
            // strict: a region 12:00 to 13:00 does not block a drop from 13:00 to 14:00, since
            // 13:00 > 13:00 is false.
            return timeRegions.Any(region => !region.EnablePointerInteraction && region.ActualStartTime < endTime && region.ActualEndTime > startTime);
        }

        /// <summary>
        /// Whether a slot (of the resource, when the region names resources) lies in a region that
        /// does not allow interaction.
        /// </summary>
        internal static bool IsInteractionWithinTimeRegion(List<SchedulerTimeRegion>? timeRegions, DateTime startTime, DateTime endTime, SchedulerResource? resource, bool isMonth)
        {
            // As for drops, month views and a null list never report a blocked slot.
            if (timeRegions == null || isMonth)
            {
                return false;
            }

            foreach (var region in timeRegions)
            {
                // Interactive regions and regions that only touch the slot's edges are passed
                // over, using the same strict overlap as the drop test.
                if (region.EnablePointerInteraction || region.ActualStartTime >= endTime || region.ActualEndTime <= startTime)
                {
                    continue;
                }

                // A region naming no resources blocks every resource, and with no resource given
                // any overlapping non-interactive region blocks; otherwise one of its ids must
                // equal the resource's Id.
                if (resource == null || region.ResourceIds == null || region.ResourceIds.Count == 0 || region.ResourceIds.Any(id => Equals(id, resource.Id)))
                {
                    return true;
                }
            }

            return false;
        }

        private static void UpdateTimeRegion(TimeZoneInfo schedulerTimeZone, SchedulerTimeRegion region)
        {
            // StartTime and EndTime are read in the region's own TimeZone and the results stored
            // apart, so the user-set values stay untouched.
            region.ActualStartTime = SchedulerDateTimeHelper.ConvertDateTimeToSchedulerTimeZone(region.StartTime, region.TimeZone, schedulerTimeZone);
            region.ActualEndTime = SchedulerDateTimeHelper.ConvertDateTimeToSchedulerTimeZone(region.EndTime, region.TimeZone, schedulerTimeZone);
            // Exception dates are converted like the times and then cut to their date, matching
            // the date-only test in GetVisbleTimeRegions; a null list stays null.
            region.ActualRecurrenceExceptionDates = region.RecurrenceExceptionDates?.Select(d => SchedulerDateTimeHelper.ConvertDateTimeToSchedulerTimeZone(d, region.TimeZone, schedulerTimeZone).Date).ToList();
        }

        private static SchedulerTimeRegion CloneRegion(SchedulerTimeRegion region, DateTime start, DateTime end)
        {
            // Display and interaction settings are copied so the occurrence draws and hit-tests
            // like its source; RecurrenceRule is not copied, so the clone is a single region.
            var clone = new SchedulerTimeRegion
            {
                StartTime = start,
                EndTime = end,
                Text = region.Text,
                TimeZone = region.TimeZone,
                EnablePointerInteraction = region.EnablePointerInteraction,
                Background = region.Background,
                TextStyle = region.TextStyle,
                ResourceIds = region.ResourceIds,
            };

            // The occurrence times already lie in the scheduler zone, so they go straight into the
            // Actual fields without another conversion.
            clone.ActualStartTime = start;
            clone.ActualEndTime = end;
            return clone;
        }
    }
}
