using System.Collections.ObjectModel;
using Microsoft.Maui.Dispatching;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Scheduler;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

// Part 013 (scheduler): a scheduler in week view with a few appointments, one recurring daily. The scheduler
// expands the series for the visible week, and its day view lays the week's appointments out; the example
// measures and arranges the scheduler headless and prints each appointment with its place in the day view; a double
// tap opens the editor on an appointment and a drag moves it.
static class SchedulerExample
{
    public static void Run()
    {
        // The views start timers through the dispatcher; headless, one that runs work inline is enough.
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());

        var appointments = new ObservableCollection<SchedulerAppointment>
        {
            new SchedulerAppointment { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), RecurrenceRule = "FREQ=DAILY;INTERVAL=1" },
            new SchedulerAppointment { Subject = "Ticket review", StartTime = new DateTime(2025, 3, 4, 9, 15, 0), EndTime = new DateTime(2025, 3, 4, 10, 30, 0) },
            new SchedulerAppointment { Subject = "Concert night", StartTime = new DateTime(2025, 3, 7, 19, 0, 0), EndTime = new DateTime(2025, 3, 7, 22, 0, 0) },
            new SchedulerAppointment { Subject = "Last month", StartTime = new DateTime(2025, 2, 3, 10, 0, 0), EndTime = new DateTime(2025, 2, 3, 11, 0, 0) },
        };

        var scheduler = new SfScheduler
        {
            View = SchedulerView.Week,
            DisplayDate = new DateTime(2025, 3, 5, 8, 0, 0),
            AppointmentsSource = appointments,
        };

        // Measure and arrange the scheduler, then the day view page of the visible week.
        ((IView)scheduler).Measure(700, 1400);
        ((IView)scheduler).Arrange(new Rect(0, 0, 700, 1400));
        var pages = Find<CustomSnapLayout>(scheduler.SchedulerLayout)!;
        var dayView = Find<DayViewLayout>(pages.Children[pages.CurrentChildIndex])
            ?? throw new InvalidOperationException("the week view has no day view page");
        ((IView)dayView).Measure(700, 1200);
        ((IView)dayView).Arrange(new Rect(0, 0, 700, 1200));
        var appointmentsView = Find<DayAppointmentsView>(dayView)!;

        var week = appointmentsView.VisibleDates;
        Console.WriteLine($"Week view {week[0]:ddd dd MMM} - {week[^1]:ddd dd MMM yyyy}, day column {appointmentsView.GetColumnWidth(appointmentsView.Width):0.#} wide, 1 hour = {appointmentsView.GetTimeIntervalHeight(appointmentsView.Height) * 60 / SchedulerViewHelper.GetTimeInterval(scheduler.DaysView):0.#}");
        foreach (var info in appointmentsView.AppointmentViewsInfo.OrderBy(i => i.Appointment!.ActualStartTime))
        {
            var appointment = info.Appointment!;
            var rect = info.AppointmentViewRect;
            string kind = appointment.Type == SchedulerAppointmentType.Occurrence ? " (occurrence)" : string.Empty;
            Console.WriteLine($"  {appointment.ActualStartTime:ddd HH:mm}-{appointment.ActualEndTime:HH:mm}  {appointment.Subject + kind,-24} x {rect.X,5:0.#}  y {rect.Y,6:0.#}  w {rect.Width,5:0.#}  h {rect.Height,5:0.#}");
        }

        // A double tap on the ticket review opens the editor on it; pressed, held and moved two days on and an
        // hour later, it moves there. The day view reads points in its own coordinates: the review's centre in the
        // appointments view, the appointments view's place beside the time ruler added.
        var review = appointments[1];
        var center = appointmentsView.AppointmentViewsInfo.Single(i => i.Appointment == review).AppointmentViewRect.Center.Offset(appointmentsView.Frame.X, appointmentsView.Frame.Y);
        double hour = appointmentsView.GetTimeIntervalHeight(appointmentsView.Height) * 60 / SchedulerViewHelper.GetTimeInterval(scheduler.DaysView);
        var target = center.Offset(2 * appointmentsView.GetColumnWidth(appointmentsView.Width), hour);
        scheduler.AppointmentEditorOpening += (s, e) => Console.WriteLine($"Double tap: the editor opens on {e.Appointment?.Subject}");
        ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(center, 2));
        ((ITouchListener)dayView).OnTouch(new PointerEventArgs(1, PointerActions.Pressed, PointerDeviceType.Mouse, center));
        ((ILongPressGestureListener)dayView).OnLongPress(new LongPressEventArgs(center, GestureStatus.Started));
        ((ITouchListener)dayView).OnTouch(new PointerEventArgs(1, PointerActions.Moved, PointerDeviceType.Mouse, target));
        ((ITouchListener)dayView).OnTouch(new PointerEventArgs(1, PointerActions.Released, PointerDeviceType.Mouse, target));
        Console.WriteLine($"Dragged: {review.Subject} {review.StartTime:ddd HH:mm}-{review.EndTime:HH:mm}");
    }

    static T? Find<T>(IView view) where T : class, IView
    {
        if (view is T found)
        {
            return found;
        }

        if (view is Microsoft.Maui.ILayout layout)
        {
            foreach (var child in layout)
            {
                if (Find<T>(child) is T match)
                {
                    return match;
                }
            }
        }

        if (view is IContentView { PresentedContent: IView content })
        {
            return Find<T>(content);
        }

        return null;
    }

    sealed class InlineDispatcherProvider : IDispatcherProvider
    {
        readonly InlineDispatcher dispatcher = new InlineDispatcher();

        public IDispatcher GetForCurrentThread() => this.dispatcher;
    }

    sealed class InlineDispatcher : IDispatcher
    {
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action) => false;

        public IDispatcherTimer CreateTimer() => new IdleTimer();
    }

    // A timer that never ticks: the example ends before any interval would pass.
    sealed class IdleTimer : IDispatcherTimer
    {
        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; }

        public bool IsRunning { get; private set; }

        public event EventHandler? Tick;

        public void Start() => this.IsRunning = true;

        public void Stop() => this.IsRunning = false;
    }
}
