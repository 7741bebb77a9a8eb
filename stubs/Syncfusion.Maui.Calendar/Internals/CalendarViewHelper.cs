// Stands in for the vendor calendar's internal helpers: the dates a month view shows.
namespace Syncfusion.Maui.Calendar.Internals
{
    internal static partial class CalendarViewHelper
    {
        /// <summary>
        /// The 42 dates (six weeks) of the month grid that holds the given date; cells before the first or after the
        /// last representable day hold that day.
        /// </summary>
        internal static List<DateTime> GetMonthDates(DateTime date, DayOfWeek firstDayOfWeek)
        {
            var first = new DateTime(date.Year, date.Month, 1);
            var offset = ((int)first.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
            var start = (first - DateTime.MinValue).Days - offset;
            var lastDay = (DateTime.MaxValue - DateTime.MinValue).Days;
            return Enumerable.Range(start, 42).Select(day => DateTime.MinValue.AddDays(Math.Clamp(day, 0, lastDay))).ToList();
        }
    }
}
