using System.Collections.ObjectModel;
using Syncfusion.Maui.Scheduler;

// Part 013 (scheduler): a week of appointments, one recurring daily, with the recurring series
// expanded for the visible week by the scheduler's recurrence manager.
static class SchedulerExample
{
    public static void Run()
    {
        var weekStart = new DateTime(2025, 3, 2);
        var weekEnd = weekStart.AddDays(7).AddTicks(-1);
        var appointments = new ObservableCollection<SchedulerAppointment>
        {
            new SchedulerAppointment { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 15, 0), RecurrenceRule = "FREQ=DAILY;INTERVAL=1" },
            new SchedulerAppointment { Subject = "Ticket review", StartTime = new DateTime(2025, 3, 4, 14, 0, 0), EndTime = new DateTime(2025, 3, 4, 15, 30, 0) },
            new SchedulerAppointment { Subject = "Concert night", StartTime = new DateTime(2025, 3, 7, 19, 0, 0), EndTime = new DateTime(2025, 3, 7, 22, 0, 0) },
            new SchedulerAppointment { Subject = "Last month", StartTime = new DateTime(2025, 2, 3, 10, 0, 0), EndTime = new DateTime(2025, 2, 3, 11, 0, 0) },
        };

        Console.WriteLine($"Week view {weekStart:ddd dd MMM} - {weekEnd:ddd dd MMM yyyy}");
        var visible = new List<(DateTime Start, DateTime End, string Subject)>();
        foreach (var appointment in appointments)
        {
            var duration = appointment.EndTime - appointment.StartTime;
            if (string.IsNullOrEmpty(appointment.RecurrenceRule))
            {
                if (appointment.StartTime <= weekEnd && appointment.EndTime >= weekStart)
                {
                    visible.Add((appointment.StartTime, appointment.EndTime, appointment.Subject));
                }

                continue;
            }

            foreach (var start in SchedulerRecurrenceManager.GetDateTimeOccurrences(appointment.RecurrenceRule, appointment.StartTime, weekStart, weekEnd, appointment.EndTime))
            {
                visible.Add((start, start + duration, appointment.Subject + " (occurrence)"));
            }
        }

        foreach (var (start, end, subject) in visible.OrderBy(v => v.Start))
        {
            Console.WriteLine($"  day {(start.Date - weekStart).Days}  {start:ddd HH:mm}-{end:HH:mm}  {subject}");
        }

        Console.WriteLine("Layout positions: not printed yet, the day view layout of part 013 is still out of the build.");
    }
}
