using System.Globalization;
using System.Text;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The parts of a recurrence rule, as the appointment editor fills them to build an RRULE.
    /// </summary>
    public class SchedulerRecurrenceInfo
    {
        /// <summary>Gets or sets the frequency (daily, weekly, monthly, yearly).</summary>
        public SchedulerRecurrenceType RecurrenceType { get; set; } = SchedulerRecurrenceType.Daily;

        /// <summary>Gets or sets how the recurrence ends (never, on a date, after a count).</summary>
        public SchedulerRecurrenceRange RecurrenceRange { get; set; } = SchedulerRecurrenceRange.NoEndDate;

        /// <summary>Gets or sets the interval between occurrences (every n days, weeks, months, years).</summary>
        public int Interval { get; set; } = 1;

        /// <summary>Gets or sets the number of occurrences when the range is a count.</summary>
        public int RecurrenceCount { get; set; } = 10;

        /// <summary>Gets or sets the start date of the recurrence.</summary>
        public DateTime StartDate { get; set; } = DateTime.Now.Date;

        /// <summary>Gets or sets the end date when the range is an end date.</summary>
        public DateTime EndDate { get; set; } = DateTime.Now.Date.AddMonths(1);

        /// <summary>Gets or sets the week days of weekly recurrences.</summary>
        public SchedulerWeekDays WeekDays { get; set; }

        /// <summary>Gets or sets the day of month of monthly and yearly recurrences (0: use week and day of week).</summary>
        public int DayOfMonth { get; set; } = 1;

        /// <summary>Gets or sets the week of the month (1 to 4, -1 for the last) with <see cref="DayOfWeek"/>.</summary>
        public int Week { get; set; }

        /// <summary>Gets or sets the day of the week used with <see cref="Week"/>.</summary>
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>Gets or sets the month of yearly recurrences.</summary>
        public int Month { get; set; } = 1;
    }

    /// <summary>
    /// Parses recurrence rules (RRULE: FREQ, INTERVAL, COUNT, UNTIL, BYDAY, BYMONTHDAY, BYMONTH,
    /// BYSETPOS, WKST) and expands the occurrences of a series for a date range.
    /// </summary>
    public static class SchedulerRecurrenceManager
    {
        private static readonly string[] DayCodes = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };

        /// <summary>
        /// Returns the start times of the occurrences of a series that fall in the range (an
        /// occurrence counts when it starts in the range, or started before it and still lasts
        /// into it). The occurrences keep the time of day of <paramref name="recurrenceStartDate"/>.
        /// </summary>
        /// <param name="rRule">The recurrence rule, such as "FREQ=WEEKLY;INTERVAL=1;BYDAY=MO,WE;COUNT=10".</param>
        /// <param name="recurrenceStartDate">The start of the first occurrence.</param>
        /// <param name="startDate">The range start; null for no lower bound.</param>
        /// <param name="endDate">The range end; null to use the rule's own end (COUNT or UNTIL).</param>
        /// <param name="recurrenceEndDate">The end of the first occurrence, which gives the occurrence length.</param>
        /// <param name="firstDayOfWeek">The week start, used for weekly intervals when the rule has no WKST.</param>
        /// <returns>The occurrence start times in order.</returns>
        public static List<DateTime> GetDateTimeOccurrences(string rRule, DateTime recurrenceStartDate, DateTime? startDate = null, DateTime? endDate = null, DateTime? recurrenceEndDate = null, DayOfWeek firstDayOfWeek = DayOfWeek.Sunday)
        {
            var occurrences = new List<DateTime>();
            RecurrenceRule? rule = RecurrenceRule.Parse(rRule, firstDayOfWeek);
            if (rule == null)
            {
                return occurrences;
            }

            TimeSpan duration = recurrenceEndDate.HasValue && recurrenceEndDate.Value > recurrenceStartDate ? recurrenceEndDate.Value - recurrenceStartDate : TimeSpan.Zero;
            DateTime? rangeStart = startDate;
            DateTime? rangeEnd = endDate;
            if (rangeEnd == null && rule.Count == null && rule.Until == null)
            {
                // A rule that never ends and a range with no end: there is no last occurrence.
                return occurrences;
            }

            int count = 0;
            foreach (DateTime occurrence in rule.Expand(recurrenceStartDate))
            {
                if (rule.Until.HasValue && occurrence > rule.Until.Value)
                {
                    break;
                }

                if (rangeEnd.HasValue && occurrence > rangeEnd.Value)
                {
                    break;
                }

                count++;
                if (rule.Count.HasValue && count > rule.Count.Value)
                {
                    break;
                }

                if (rangeStart.HasValue && occurrence.Add(duration) < rangeStart.Value && occurrence < rangeStart.Value)
                {
                    continue;
                }

                occurrences.Add(occurrence);
            }

            return occurrences;
        }

        /// <summary>
        /// Builds a recurrence rule from the editor's recurrence details.
        /// </summary>
        /// <param name="recurrenceInfo">The recurrence details.</param>
        /// <param name="startTime">The start of the appointment.</param>
        /// <param name="endTime">The end of the appointment.</param>
        /// <returns>The rule, or an empty string when the details make no valid rule.</returns>
        public static string GenerateRRule(SchedulerRecurrenceInfo recurrenceInfo, DateTime startTime, DateTime endTime)
        {
            if (recurrenceInfo == null || endTime < startTime || recurrenceInfo.Interval < 1)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            builder.Append("FREQ=").Append(recurrenceInfo.RecurrenceType.ToString().ToUpperInvariant());
            builder.Append(";INTERVAL=").Append(recurrenceInfo.Interval.ToString(CultureInfo.InvariantCulture));
            switch (recurrenceInfo.RecurrenceType)
            {
                case SchedulerRecurrenceType.Weekly:
                    var days = new List<string>();
                    for (int i = 0; i < 7; i++)
                    {
                        if (recurrenceInfo.WeekDays.HasFlag((SchedulerWeekDays)(1 << i)))
                        {
                            days.Add(DayCodes[i]);
                        }
                    }

                    if (days.Count == 0)
                    {
                        days.Add(DayCodes[(int)startTime.DayOfWeek]);
                    }

                    builder.Append(";BYDAY=").Append(string.Join(",", days));
                    break;
                case SchedulerRecurrenceType.Monthly:
                case SchedulerRecurrenceType.Yearly:
                    if (recurrenceInfo.DayOfMonth > 0 && recurrenceInfo.Week == 0)
                    {
                        builder.Append(";BYMONTHDAY=").Append(recurrenceInfo.DayOfMonth.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        builder.Append(";BYDAY=").Append(DayCodes[(int)recurrenceInfo.DayOfWeek]);
                        builder.Append(";BYSETPOS=").Append(recurrenceInfo.Week.ToString(CultureInfo.InvariantCulture));
                    }

                    if (recurrenceInfo.RecurrenceType == SchedulerRecurrenceType.Yearly)
                    {
                        builder.Append(";BYMONTH=").Append(recurrenceInfo.Month.ToString(CultureInfo.InvariantCulture));
                    }

                    break;
            }

            if (recurrenceInfo.RecurrenceRange == SchedulerRecurrenceRange.Count)
            {
                builder.Append(";COUNT=").Append(recurrenceInfo.RecurrenceCount.ToString(CultureInfo.InvariantCulture));
            }
            else if (recurrenceInfo.RecurrenceRange == SchedulerRecurrenceRange.EndDate)
            {
                builder.Append(";UNTIL=").Append(recurrenceInfo.EndDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads a recurrence rule back into editor details; null when the rule cannot be parsed.
        /// </summary>
        public static SchedulerRecurrenceInfo? ParseRRule(string rRule, DateTime recurrenceStartDate)
        {
            RecurrenceRule? rule = RecurrenceRule.Parse(rRule, DayOfWeek.Sunday);
            if (rule == null)
            {
                return null;
            }

            var info = new SchedulerRecurrenceInfo
            {
                RecurrenceType = rule.Frequency,
                Interval = rule.Interval,
                StartDate = recurrenceStartDate,
                RecurrenceRange = rule.Count.HasValue ? SchedulerRecurrenceRange.Count : rule.Until.HasValue ? SchedulerRecurrenceRange.EndDate : SchedulerRecurrenceRange.NoEndDate,
                RecurrenceCount = rule.Count ?? 10,
                EndDate = rule.Until?.Date ?? recurrenceStartDate.Date,
                DayOfMonth = rule.MonthDays.Count > 0 ? rule.MonthDays[0] : (rule.Days.Count > 0 ? 0 : recurrenceStartDate.Day),
                Month = rule.Months.Count > 0 ? rule.Months[0] : recurrenceStartDate.Month,
            };

            foreach (var day in rule.Days)
            {
                info.WeekDays |= (SchedulerWeekDays)(1 << (int)day.Day);
                info.DayOfWeek = day.Day;
                info.Week = day.Position != 0 ? day.Position : rule.SetPosition ?? 0;
            }

            return info;
        }

        /// <summary>
        /// A parsed recurrence rule.
        /// </summary>
        internal sealed class RecurrenceRule
        {
            internal SchedulerRecurrenceType Frequency { get; private set; }

            internal int Interval { get; private set; } = 1;

            internal int? Count { get; private set; }

            internal DateTime? Until { get; private set; }

            internal List<(int Position, DayOfWeek Day)> Days { get; } = new List<(int, DayOfWeek)>();

            internal List<int> MonthDays { get; } = new List<int>();

            internal List<int> Months { get; } = new List<int>();

            internal int? SetPosition { get; private set; }

            internal DayOfWeek WeekStart { get; private set; }

            /// <summary>
            /// Parses "KEY=VALUE;..." (an "RRULE:" prefix is allowed); null without a valid FREQ.
            /// </summary>
            internal static RecurrenceRule? Parse(string rRule, DayOfWeek weekStart)
            {
                if (string.IsNullOrWhiteSpace(rRule))
                {
                    return null;
                }

                var text = rRule.Trim();
                if (text.StartsWith("RRULE:", StringComparison.OrdinalIgnoreCase))
                {
                    text = text.Substring(6);
                }

                var rule = new RecurrenceRule { WeekStart = weekStart };
                bool hasFrequency = false;
                foreach (var part in text.Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    var pair = part.Split('=', 2);
                    if (pair.Length != 2)
                    {
                        continue;
                    }

                    var key = pair[0].Trim().ToUpperInvariant();
                    var value = pair[1].Trim().ToUpperInvariant();
                    switch (key)
                    {
                        case "FREQ":
                            switch (value)
                            {
                                case "DAILY": rule.Frequency = SchedulerRecurrenceType.Daily; break;
                                case "WEEKLY": rule.Frequency = SchedulerRecurrenceType.Weekly; break;
                                case "MONTHLY": rule.Frequency = SchedulerRecurrenceType.Monthly; break;
                                case "YEARLY": rule.Frequency = SchedulerRecurrenceType.Yearly; break;
                                default: return null;
                            }

                            hasFrequency = true;
                            break;
                        case "INTERVAL":
                            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int interval) && interval > 0)
                            {
                                rule.Interval = interval;
                            }

                            break;
                        case "COUNT":
                            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int count) && count > 0)
                            {
                                rule.Count = count;
                            }

                            break;
                        case "UNTIL":
                            rule.Until = RecurrenceHelperEngine.GetUntilDate(value);
                            break;
                        case "BYDAY":
                            foreach (var day in value.Split(',', StringSplitOptions.RemoveEmptyEntries))
                            {
                                var code = day.Length >= 2 ? day.Substring(day.Length - 2) : day;
                                int index = Array.IndexOf(DayCodes, code);
                                if (index < 0)
                                {
                                    continue;
                                }

                                int.TryParse(day.Substring(0, day.Length - 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out int position);
                                rule.Days.Add((position, (DayOfWeek)index));
                            }

                            break;
                        case "BYMONTHDAY":
                            foreach (var day in value.Split(','))
                            {
                                if (int.TryParse(day, NumberStyles.Integer, CultureInfo.InvariantCulture, out int monthDay) && monthDay != 0 && Math.Abs(monthDay) <= 31)
                                {
                                    rule.MonthDays.Add(monthDay);
                                }
                            }

                            break;
                        case "BYMONTH":
                            foreach (var month in value.Split(','))
                            {
                                if (int.TryParse(month, NumberStyles.Integer, CultureInfo.InvariantCulture, out int monthValue) && monthValue >= 1 && monthValue <= 12)
                                {
                                    rule.Months.Add(monthValue);
                                }
                            }

                            break;
                        case "BYSETPOS":
                            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int setPosition) && setPosition != 0)
                            {
                                rule.SetPosition = setPosition;
                            }

                            break;
                        case "WKST":
                            int weekStartIndex = Array.IndexOf(DayCodes, value);
                            if (weekStartIndex >= 0)
                            {
                                rule.WeekStart = (DayOfWeek)weekStartIndex;
                            }

                            break;
                    }
                }

                return hasFrequency ? rule : null;
            }

            /// <summary>
            /// Yields the occurrences in order from the series start, without end (the caller stops).
            /// The series start itself is the first occurrence.
            /// </summary>
            internal IEnumerable<DateTime> Expand(DateTime start)
            {
                TimeSpan time = start.TimeOfDay;
                yield return start;
                const int MaxPeriods = 100000;
                switch (this.Frequency)
                {
                    case SchedulerRecurrenceType.Daily:
                        for (int i = 1; i < MaxPeriods * 10; i++)
                        {
                            var date = start.Date.AddDays((double)i * this.Interval);
                            if (date.Year > 9998)
                            {
                                yield break;
                            }

                            if (this.Days.Count == 0 || this.Days.Exists(d => d.Day == date.DayOfWeek))
                            {
                                yield return date + time;
                            }
                        }

                        break;
                    case SchedulerRecurrenceType.Weekly:
                        var days = this.Days.Count > 0 ? this.Days.ConvertAll(d => d.Day) : new List<DayOfWeek> { start.DayOfWeek };
                        int offset = ((int)start.DayOfWeek - (int)this.WeekStart + 7) % 7;
                        DateTime weekStart = start.Date.AddDays(-offset);
                        for (int week = 0; week < MaxPeriods; week++)
                        {
                            var currentWeek = weekStart.AddDays(7d * week * this.Interval);
                            if (currentWeek.Year > 9998)
                            {
                                yield break;
                            }

                            for (int d = 0; d < 7; d++)
                            {
                                var date = currentWeek.AddDays(d);
                                if (date <= start.Date || !days.Contains(date.DayOfWeek))
                                {
                                    continue;
                                }

                                yield return date + time;
                            }
                        }

                        break;
                    case SchedulerRecurrenceType.Monthly:
                        var firstMonth = new DateTime(start.Year, start.Month, 1);
                        for (int month = 0; month < MaxPeriods; month++)
                        {
                            var currentMonth = firstMonth.AddMonths(month * this.Interval);
                            if (currentMonth.Year > 9998)
                            {
                                yield break;
                            }

                            foreach (var date in this.GetMonthDates(currentMonth, start))
                            {
                                if (date > start.Date)
                                {
                                    yield return date + time;
                                }
                            }
                        }

                        break;
                    case SchedulerRecurrenceType.Yearly:
                        for (int year = 0; year < MaxPeriods; year++)
                        {
                            int currentYear = start.Year + (year * this.Interval);
                            if (currentYear > 9998)
                            {
                                yield break;
                            }

                            var months = this.Months.Count > 0 ? this.Months : new List<int> { start.Month };
                            foreach (var month in months.OrderBy(m => m))
                            {
                                foreach (var date in this.GetMonthDates(new DateTime(currentYear, month, 1), start))
                                {
                                    if (date > start.Date)
                                    {
                                        yield return date + time;
                                    }
                                }
                            }
                        }

                        break;
                }
            }

            /// <summary>
            /// The dates of one month that match BYMONTHDAY or BYDAY (with its position or BYSETPOS);
            /// without either, the series start's day of month (skipped when the month is too short).
            /// </summary>
            private IEnumerable<DateTime> GetMonthDates(DateTime month, DateTime start)
            {
                int daysInMonth = DateTime.DaysInMonth(month.Year, month.Month);
                var dates = new List<DateTime>();
                if (this.MonthDays.Count > 0)
                {
                    foreach (var monthDay in this.MonthDays)
                    {
                        int day = monthDay > 0 ? monthDay : daysInMonth + monthDay + 1;
                        if (day >= 1 && day <= daysInMonth)
                        {
                            dates.Add(new DateTime(month.Year, month.Month, day));
                        }
                    }
                }
                else if (this.Days.Count > 0)
                {
                    foreach (var (position, dayOfWeek) in this.Days)
                    {
                        var matches = new List<DateTime>();
                        for (int day = 1; day <= daysInMonth; day++)
                        {
                            var date = new DateTime(month.Year, month.Month, day);
                            if (date.DayOfWeek == dayOfWeek)
                            {
                                matches.Add(date);
                            }
                        }

                        int pos = position != 0 ? position : this.SetPosition ?? 0;
                        if (pos == 0)
                        {
                            dates.AddRange(matches);
                        }
                        else
                        {
                            int index = pos > 0 ? pos - 1 : matches.Count + pos;
                            if (index >= 0 && index < matches.Count)
                            {
                                dates.Add(matches[index]);
                            }
                        }
                    }
                }
                else if (start.Day <= daysInMonth)
                {
                    dates.Add(new DateTime(month.Year, month.Month, start.Day));
                }

                dates.Sort();
                return dates.Distinct();
            }
        }
    }

    /// <summary>
    /// Recurrence helpers the appointment code uses: the UNTIL date of a rule and the occurrences
    /// of a recurring appointment.
    /// </summary>
    internal static class RecurrenceHelperEngine
    {
        /// <summary>
        /// Reads an UNTIL value ("yyyyMMdd", "yyyyMMddTHHmmss" or with a trailing "Z"); a date
        /// without a time means the whole day. Null when the value cannot be read.
        /// </summary>
        internal static DateTime? GetUntilDate(string until)
        {
            if (string.IsNullOrWhiteSpace(until))
            {
                return null;
            }

            var value = until.Trim().TrimEnd('Z', 'z');
            if (DateTime.TryParseExact(value, "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTime))
            {
                return dateTime;
            }

            if (DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                return date.Date.AddDays(1).AddTicks(-1);
            }

            if (DateTime.TryParse(until, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsed))
            {
                return parsed.TimeOfDay == TimeSpan.Zero ? parsed.Date.AddDays(1).AddTicks(-1) : parsed;
            }

            return null;
        }

        /// <summary>
        /// The occurrences of a recurring appointment from its start; an open-ended series stops
        /// a year after its last exception date (or its start).
        /// </summary>
        internal static List<DateTime> GetRecurrenceDateTimeOccurrences(SchedulerAppointment appointment, DayOfWeek firstDayOfWeek)
        {
            DateTime? end = null;
            if (!appointment.RecurrenceRule.Contains("COUNT") && !appointment.RecurrenceRule.Contains("UNTIL"))
            {
                var last = appointment.ActualRecurrenceExceptionDates.Count > 0 ? appointment.ActualRecurrenceExceptionDates.Max() : appointment.ActualStartTime;
                end = last.Date.AddYears(1);
            }

            return SchedulerRecurrenceManager.GetDateTimeOccurrences(appointment.RecurrenceRule, appointment.ActualStartTime, null, end, appointment.ActualEndTime, firstDayOfWeek);
        }
    }
}
