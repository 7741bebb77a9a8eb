using Syncfusion.Maui.Scheduler;
using Xunit;

namespace RensaTix.Tests;

public class SchedulerTests
{
    // A daily series from Monday 09:00 (one hour) and a week from Sunday 2 Mar 2025: the week
    // shows the five occurrences from Monday, each keeping the series' time of day.
    [Fact]
    public void DailyRecurrence_ExpandsOccurrencesOfTheVisibleWeek()
    {
        var weekStart = new DateTime(2025, 3, 2);
        var weekEnd = weekStart.AddDays(7).AddTicks(-1);
        var seriesStart = new DateTime(2025, 3, 3, 9, 0, 0);

        var occurrences = SchedulerRecurrenceManager.GetDateTimeOccurrences("FREQ=DAILY;INTERVAL=1;COUNT=5", seriesStart, weekStart, weekEnd, seriesStart.AddHours(1));

        Assert.Equal(Enumerable.Range(0, 5).Select(i => seriesStart.AddDays(i)), occurrences);
    }

    // COUNT counts from the series start, not from the range: a series of 10 started 8 days
    // before the week leaves only 2 occurrences in it.
    [Fact]
    public void Count_IsCountedFromTheSeriesStart()
    {
        var weekStart = new DateTime(2025, 3, 9);
        var occurrences = SchedulerRecurrenceManager.GetDateTimeOccurrences("FREQ=DAILY;COUNT=10", new DateTime(2025, 3, 1, 8, 0, 0), weekStart, weekStart.AddDays(7).AddTicks(-1));

        Assert.Equal(new[] { new DateTime(2025, 3, 9, 8, 0, 0), new DateTime(2025, 3, 10, 8, 0, 0) }, occurrences);
    }

    // Weekly rules with BYDAY and an interval of two skip every other week; UNTIL is inclusive.
    [Fact]
    public void WeeklyByDayWithInterval_SkipsOtherWeeksAndStopsAtUntil()
    {
        var start = new DateTime(2025, 3, 3, 10, 0, 0);
        var occurrences = SchedulerRecurrenceManager.GetDateTimeOccurrences("FREQ=WEEKLY;INTERVAL=2;BYDAY=MO,WE;UNTIL=20250319", start, null, null, null, DayOfWeek.Sunday);

        Assert.Equal(new[] { 3, 5, 17, 19 }, occurrences.Select(d => d.Day));
    }

    // A monthly rule on the second Tuesday, and one that is not a rule at all.
    [Fact]
    public void MonthlyBySetPosition_AndInvalidRule()
    {
        var occurrences = SchedulerRecurrenceManager.GetDateTimeOccurrences("FREQ=MONTHLY;BYDAY=TU;BYSETPOS=2;COUNT=3", new DateTime(2025, 1, 14, 9, 0, 0));
        Assert.Equal(new[] { new DateTime(2025, 1, 14, 9, 0, 0), new DateTime(2025, 2, 11, 9, 0, 0), new DateTime(2025, 3, 11, 9, 0, 0) }, occurrences);
        Assert.Empty(SchedulerRecurrenceManager.GetDateTimeOccurrences("INTERVAL=2", new DateTime(2025, 1, 1)));
    }
}
