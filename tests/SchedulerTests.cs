using System.Collections.ObjectModel;
using System.Reflection;
using Microsoft.Maui.Dispatching;
using RensaTix.Host.Platform;
using Syncfusion.Maui.Core.Internals;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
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
    // A week view with a daily stand-up from Monday 09:00 (30 minutes) and a review on Tuesday 09:15: the
    // scheduler expands the series for the week and its day view lays the pieces out, one column per day,
    // 50 per hour from midnight, and the two overlapping Tuesday pieces side by side.
    [Fact]
    public void WeekView_LaysOutTheWeeksAppointmentsWithTheSeriesExpanded()
    {
        var standUp = new SchedulerAppointment { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), RecurrenceRule = "FREQ=DAILY;INTERVAL=1" };
        var review = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 4, 9, 15, 0), EndTime = new DateTime(2025, 3, 4, 10, 30, 0) };
        var lastMonth = new SchedulerAppointment { Subject = "Last month", StartTime = new DateTime(2025, 2, 3, 10, 0, 0), EndTime = new DateTime(2025, 2, 3, 11, 0, 0) };

        var view = LayOutWeek(new ObservableCollection<SchedulerAppointment> { standUp, review, lastMonth });

        Assert.Equal(new DateTime(2025, 3, 2), view.VisibleDates[0]);
        var pieces = view.AppointmentViewsInfo.OrderBy(i => i.Appointment!.ActualStartTime).ToList();
        Assert.Equal(new[] { 3, 4, 4, 5, 6, 7, 8 }, pieces.Select(i => i.Appointment!.ActualStartTime.Day));
        Assert.DoesNotContain(pieces, i => i.Appointment!.Subject == "Last month");
        Assert.All(pieces.Where(i => i.Appointment!.Subject == "Stand-up"), i => Assert.Equal(new Rect(i.StartIndex * 100, 450, i.Appointment!.ActualStartTime.Day == 4 ? 49.5 : 99, 25), i.AppointmentViewRect));
        var tuesdayReview = pieces.Single(i => i.Appointment == review).AppointmentViewRect;
        Assert.Equal(new Rect(249.5, 462.5, 49.5, 62.5), tuesdayReview);
    }

    // A date added to the series' exception dates takes that day's occurrence out of the week.
    [Fact]
    public void WeekView_ExceptionDateRemovesThatOccurrence()
    {
        var standUp = new SchedulerAppointment { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), RecurrenceRule = "FREQ=DAILY", RecurrenceExceptionDates = new ObservableCollection<DateTime> { new DateTime(2025, 3, 5) } };

        var view = LayOutWeek(new ObservableCollection<SchedulerAppointment> { standUp });

        Assert.Equal(new[] { 3, 4, 6, 7, 8 }, view.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime.Day).OrderBy(d => d));
    }

    // In a Honolulu scheduler (10 hours behind this UTC machine) the 09:00 stand-up shows at 23:00 the day before, and
    // the exception date 5 March hides the one shown on the 4th alike when given at load, removed and added again later;
    // 3 March, added later, hides the week's first one, shown on the 2nd.
    [Fact]
    public void ExceptionDate_AddedLaterHidesTheSameOccurrenceAsAtLoadInTheSchedulersTimeZone()
    {
        var standUp = new SchedulerAppointment { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), RecurrenceRule = "FREQ=DAILY", RecurrenceExceptionDates = new ObservableCollection<DateTime> { new DateTime(2025, 3, 5) } };
        var view = LayOutWeek(new ObservableCollection<SchedulerAppointment> { standUp });
        SchedulerOf(view).TimeZone = TimeZoneInfo.FindSystemTimeZoneById("Pacific/Honolulu");
        int[] Days() => view.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime.Day).OrderBy(d => d).ToArray();

        Assert.Equal(new[] { 2, 3, 5, 6, 7, 8 }, Days());
        standUp.RecurrenceExceptionDates.Remove(new DateTime(2025, 3, 5));
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8 }, Days());
        standUp.RecurrenceExceptionDates.Add(new DateTime(2025, 3, 5));
        Assert.Equal(new[] { 2, 3, 5, 6, 7, 8 }, Days());
        standUp.RecurrenceExceptionDates.Add(new DateTime(2025, 3, 3));
        Assert.Equal(new[] { 3, 5, 6, 7, 8 }, Days());
    }

    // In the Honolulu scheduler, deleting the one occurrence shown on the 5th (the stand-up of the 6th), as the
    // editor's delete does, takes only that one out.
    // Called directly: that delete sits on the details popup, which nothing opens, so no tap can reach it.
    [Fact]
    public void DeleteOccurrence_InTheSchedulersTimeZoneHidesThatOccurrence()
    {
        var standUp = new SchedulerAppointment { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), RecurrenceRule = "FREQ=DAILY" };
        var view = LayOutWeek(new ObservableCollection<SchedulerAppointment> { standUp });
        var scheduler = SchedulerOf(view);
        scheduler.TimeZone = TimeZoneInfo.FindSystemTimeZoneById("Pacific/Honolulu");

        scheduler.DeleteRecurrenceAppointment(view.AppointmentViewsInfo.Single(i => i.Appointment!.ActualStartTime.Day == 5).Appointment!, RecurringAppointmentEditMode.Occurrence);

        Assert.Equal(new[] { new DateTime(2025, 3, 6) }, standUp.RecurrenceExceptionDates);
        Assert.Equal(new[] { 2, 3, 4, 6, 7, 8 }, view.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime.Day).OrderBy(d => d));

        // The late shows with no zone, in Seoul and in Honolulu: deleting Thursday's takes only that one out.
        foreach (var zone in new[] { null, "Asia/Seoul", "Pacific/Honolulu" })
        {
            var shows = LayOutLateShows(zone);
            var before = Starts(shows);
            SchedulerOf(shows).DeleteRecurrenceAppointment(ThursdaysShow(shows).Appointment!, RecurringAppointmentEditMode.Occurrence);
            Assert.Equal(before.Where(s => s.Day != 6), Starts(shows));
        }

        // A bound stand-up with no exception list (null): deleting Thursday's puts its date in the caller's meeting.
        var meeting = new Meeting { Title = "Stand-up", From = new DateTime(2025, 3, 3, 9, 0, 0), To = new DateTime(2025, 3, 3, 9, 30, 0), Rule = "FREQ=DAILY" };
        var week = LayOutWeek(new ObservableCollection<SchedulerAppointment>());
        SchedulerOf(week).AppointmentMapping = new SchedulerAppointmentMapping { Subject = nameof(Meeting.Title), StartTime = nameof(Meeting.From), EndTime = nameof(Meeting.To), RecurrenceRule = nameof(Meeting.Rule), RecurrenceExceptionDates = nameof(Meeting.Skipped) };
        SchedulerOf(week).AppointmentsSource = new ObservableCollection<Meeting> { meeting };
        SchedulerOf(week).DeleteRecurrenceAppointment(ThursdaysShow(week).Appointment!, RecurringAppointmentEditMode.Occurrence);
        Assert.Equal(new[] { new DateTime(2025, 3, 6) }, meeting.Skipped);
        Assert.Equal(new[] { 3, 4, 5, 7, 8 }, week.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime.Day).Order());

        // In a Halifax scheduler an all-day series of five days from Monday 3 March, 5 March an exception, shows in the
        // all-day row on the 3rd, 4th, 6th and 7th; deleting the 7th's stores 7 March and takes out that day's only (its
        // exception dates, given and added, were moved from UTC into Halifax's, the day before, as its days no longer are).
        var festival = new SchedulerAppointment { Subject = "Festival", StartTime = new DateTime(2025, 3, 3), EndTime = new DateTime(2025, 3, 3), IsAllDay = true, RecurrenceRule = "FREQ=DAILY;COUNT=5", RecurrenceExceptionDates = new ObservableCollection<DateTime> { new DateTime(2025, 3, 5) } };
        var festivalWeek = LayOutWeek(new ObservableCollection<SchedulerAppointment> { festival });
        SchedulerOf(festivalWeek).TimeZone = TimeZoneInfo.FindSystemTimeZoneById("America/Halifax");
        Assert.Equal(new[] { "03 Festival", "04 Festival", "06 Festival", "07 Festival" }, ShownAllDay(festivalWeek));
        var allDay = AllDayRowOf(festivalWeek);
        SchedulerOf(festivalWeek).DeleteRecurrenceAppointment(allDay.GetAppointmentViewsInfo().Item1.Single(i => allDay.VisibleDates[i.StartIndex].Day == 7).Appointment!, RecurringAppointmentEditMode.Occurrence);
        Assert.Equal(new[] { new DateTime(2025, 3, 5), new DateTime(2025, 3, 7) }, festival.RecurrenceExceptionDates);
        Assert.Equal(new[] { "03 Festival", "04 Festival", "06 Festival" }, ShownAllDay(festivalWeek));
    }

    // The work week of Wednesday 5 March 2025 runs from its Monday to its Friday; with Friday and Saturday made the
    // non-working days after layout, from its Sunday to its Thursday.
    [Fact]
    public void WorkWeek_StartsOnTheWeeksMonday()
    {
        var view = LayOutWeek(new ObservableCollection<SchedulerAppointment>(), SchedulerView.WorkWeek);

        Assert.Equal(Enumerable.Range(3, 5).Select(d => new DateTime(2025, 3, d)), view.VisibleDates);
        var scheduler = SchedulerOf(view);
        scheduler.DaysView.NonWorkingDays = SchedulerWeekDays.Friday | SchedulerWeekDays.Saturday;
        var pages = (CustomSnapLayout)scheduler.SchedulerLayout.Children.Single(c => c is CustomSnapLayout);
        Assert.Equal(Enumerable.Range(2, 5).Select(d => new DateTime(2025, 3, d)), Find<DayAppointmentsView>(pages.Children[pages.CurrentChildIndex])!.VisibleDates);
    }

    // The week of 5 March with default settings (the time ruler kept), drawn as a platform draws it: a stand-up on
    // Wednesday 10:00-11:30, an all-day audit on Thursday (00:00 to 00:00), a trip from Monday 09:00 to Wednesday 17:00,
    // all-day bookings from Saturday 1 to Monday 3 and from Friday 7 to Tuesday 11, and a daily run at 07:00 from 1 March.
    // In Week, WorkWeek and Day every piece is filled #6750A4 with its subject in the appointment's text colour (white
    // by default, the stand-up's own gold), and the ruler (0-50) shows the hours, each centred on its
    // slot's line. The all-day row shows each all-day or spanning booking 25 high over the days of the header columns
    // it covers (a one-day one over its day, those crossing the visible days' edges clipped); the Day view of Wednesday
    // shows the trip there, beside its date drawn in the date's own column.
    [Fact]
    public void DaysViews_DrawFilledPiecesTheAllDayRowAndTheHours()
    {
        ObservableCollection<SchedulerAppointment> Booked() => new()
        {
            new() { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 5, 10, 0, 0), EndTime = new DateTime(2025, 3, 5, 11, 30, 0), TextColor = Colors.Gold },
            new() { Subject = "Audit", StartTime = new DateTime(2025, 3, 6), EndTime = new DateTime(2025, 3, 6), IsAllDay = true },
            new() { Subject = "Trip", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 5, 17, 0, 0) },
            new() { Subject = "Get-in", StartTime = new DateTime(2025, 3, 1), EndTime = new DateTime(2025, 3, 3), IsAllDay = true },
            new() { Subject = "Festival", StartTime = new DateTime(2025, 3, 7), EndTime = new DateTime(2025, 3, 11), IsAllDay = true },
            new() { Subject = "Run", StartTime = new DateTime(2025, 3, 1, 7, 0, 0), EndTime = new DateTime(2025, 3, 1, 7, 30, 0), RecurrenceRule = "FREQ=DAILY;COUNT=10" },
        };
        var hours = Enumerable.Range(1, 23).Select(h => DateTime.Today.AddHours(h).ToString(new SchedulerDaysView().TimeFormat)).ToList();
        var drawn = new[] { SchedulerView.Week, SchedulerView.WorkWeek, SchedulerView.Day }.Select(view => Draw(DaysPageOf(LayOutWeek(Booked(), view, defaultRuler: true)))).ToList();
        foreach (var page in drawn)
        {
            Assert.All(page.Fills, f => Assert.Equal(Color.FromArgb("#6750A4"), f.Color));
            Assert.Contains(page.Texts, t => t.Text == "Stand-up");
            Assert.All(page.Texts.Where(t => Booked().Any(a => a.Subject == t.Text)), t => Assert.Equal(t.Text == "Stand-up" ? Colors.Gold : Colors.White, t.Color));
            var ruler = page.Texts.Where(t => hours.Contains(t.Text)).ToList();
            Assert.Equal(hours, ruler.Select(t => t.Text));
            Assert.All(ruler, t => Assert.Equal((0f, 50f), (t.Rect.X, t.Rect.Width)));
            Assert.All(ruler, t => Assert.Contains(page.Lines, l => l.From == new PointF(0, t.Rect.Center.Y)));
        }

        // An all-day piece draws its subject over its fill; the days are those of the header's date row (30 down).
        IEnumerable<string> AllDay(DrawingRecorder page) => page.Texts.Where(t => page.Fills.Any(f => f.Rect == t.Rect))
            .Select(t => $"{t.Text} {string.Join(" ", page.Texts.Where(d => d.Rect.Y == 30 && t.Rect.Left < d.Rect.Center.X && d.Rect.Center.X < t.Rect.Right).Select(d => d.Text))} at {t.Rect.Y}, {t.Rect.Height} high").Order();
        Assert.Equal(new[] { "Audit 6 at 60, 25 high", "Festival 7 8 at 60, 25 high", "Get-in 2 3 at 60, 25 high", "Trip 3 4 5 at 86, 25 high" }, AllDay(drawn[0]));
        Assert.Equal(new[] { "Audit 6 at 60, 25 high", "Festival 7 at 60, 25 high", "Get-in 3 at 60, 25 high", "Trip 3 4 5 at 86, 25 high" }, AllDay(drawn[1]));
        Assert.Equal(new[] { ("Wed", 0f, 50f), ("5", 0f, 50f), ("Trip", 52f, 647f) }, drawn[2].Texts.Where(t => t.Text is "Wed" or "5" or "Trip").Select(t => (t.Text, t.Rect.X, t.Rect.Width)).OrderBy(t => t.X));
    }

    // A double tap on Tuesday's review (x 200-299, y 462.5-525 in the week's day view) opens the editor on it; one on
    // an empty cell opens a new one at the cell's time, but not where AppointmentEditorMode allows editing only. One on
    // Thursday's all-day audit (x 400-499 in the all-day row, 25 high below the 60 high view header) opens it, and one
    // on Thursday's all-day tour in the row below it opens the tour. With no resources of the caller's own, the editor
    // shows English texts; the caller's own resources come first.
    [Fact]
    public void DoubleTap_OpensTheEditorOnTheAppointmentOrTheCell()
    {
        var review = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 4, 9, 15, 0), EndTime = new DateTime(2025, 3, 4, 10, 30, 0) };
        var audit = new SchedulerAppointment { Subject = "Audit", StartTime = new DateTime(2025, 3, 6), EndTime = new DateTime(2025, 3, 6), IsAllDay = true };
        var tour = new SchedulerAppointment { Subject = "Tour", StartTime = new DateTime(2025, 3, 6), EndTime = new DateTime(2025, 3, 6), IsAllDay = true };
        var dayView = (DayViewLayout)LayOutWeek(new ObservableCollection<SchedulerAppointment> { review, audit, tour }).Parent;
        var scheduler = SchedulerOf(dayView);
        var opened = new List<AppointmentEditorOpeningEventArgs>();
        scheduler.AppointmentEditorOpening += (s, e) => opened.Add(e);
        var popup = (Syncfusion.Maui.Popup.SfPopup)typeof(AppointmentEditorController).GetField("popup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(scheduler.AppointmentEditorController)!;
        var form = (Element)popup.ContentTemplate.CreateContent();

        ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(250, 480), 2));
        var editHeader = popup.HeaderTitle;
        popup.DeclineCommand.Execute(null);
        ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(450, 610), 2));
        Assert.Equal(("Edit Event", "New Event", "Add Title", "All Day"), (editHeader, popup.HeaderTitle, form.FindByName<Entry>("subjectEntry").Placeholder, form.FindByName<Syncfusion.Maui.Buttons.SfCheckBox>("allDayCheckBox").Text));
        scheduler.AppointmentEditorMode = AppointmentEditorMode.Edit;
        ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(450, 610), 2));
        ((IDoubleTapGestureListener)DaysPageOf(dayView)).OnDoubleTap(new TapEventArgs(new Point(450, 72), 2));
        ((IDoubleTapGestureListener)DaysPageOf(dayView)).OnDoubleTap(new TapEventArgs(new Point(450, 98), 2));

        Assert.Equal(4, opened.Count);
        Assert.Same(review, opened[0].Appointment);
        Assert.Null(opened[1].Appointment);
        Assert.Equal(new DateTime(2025, 3, 6, 12, 0, 0), opened[1].DateTime);
        Assert.Same(audit, opened[2].Appointment);
        Assert.Same(tour, opened[3].Appointment);

        // The caller's own resources (a .resources file of its own) name the editor opened on the review.
        var folder = Directory.CreateTempSubdirectory().FullName;
        using (var writer = new System.Resources.ResourceWriter(Path.Combine(folder, "Texts.resources")))
        {
            writer.AddResource("EditEvent", "Change the show");
        }

        SfSchedulerResources.ResourceManager = System.Resources.ResourceManager.CreateFileBasedResourceManager("Texts", folder, null);
        try
        {
            ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(250, 480), 2));
            Assert.Equal("Change the show", popup.HeaderTitle);
        }
        finally
        {
            SfSchedulerResources.ResourceManager = null;
            Directory.Delete(folder, true);
        }
    }

    // Two new appointments saved in a row from the editor a double tap on an empty cell opens: each is stored, and the
    // popup closes each time (the form's reset on close included), so a double tap then opens the editor again. Before
    // them, a Monday and Wednesday stand-up at 09:00 Honolulu time (19:00 on this UTC machine), red with white text, is
    // opened from Wednesday's, as the entire series, and only its subject changed: its zones, colours and rule stay.
    [Fact]
    public void EditorSavesInARow_StoreEachAppointmentAndTheEditorOpensAgain()
    {
        var honolulu = TimeZoneInfo.FindSystemTimeZoneById("Pacific/Honolulu");
        var standUp = new SchedulerAppointment { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), StartTimeZone = honolulu, EndTimeZone = honolulu, Background = Brush.Red, TextColor = Colors.White, RecurrenceRule = "FREQ=WEEKLY;INTERVAL=1;BYDAY=MO,WE;COUNT=6" };
        var appointments = new ObservableCollection<SchedulerAppointment> { standUp };
        var dayView = (DayViewLayout)LayOutWeek(appointments).Parent;
        Element scheduler = dayView;
        while (scheduler is not SfScheduler)
        {
            scheduler = scheduler.Parent;
        }

        // The editor's popup and the form it shows (headless, the popup only keeps its open state), and the popup that
        // asks whether to edit the occurrence or the series.
        var popup = (Syncfusion.Maui.Popup.SfPopup)typeof(AppointmentEditorController).GetField("popup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(((SfScheduler)scheduler).AppointmentEditorController)!;
        var seriesPopup = (Syncfusion.Maui.Popup.SfPopup)typeof(AppointmentEditorController).GetField("recurrenceEditPopup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(((SfScheduler)scheduler).AppointmentEditorController)!;
        var form = (Element)popup.ContentTemplate.CreateContent();

        ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(350, 960), 2));
        seriesPopup.DeclineCommand.Execute(null);
        form.FindByName<Entry>("subjectEntry").Text = "Stand-up at the box office";
        popup.AcceptCommand.Execute(null);
        Assert.Equal(("Stand-up at the box office", honolulu, honolulu, Colors.Red, Colors.White, "FREQ=WEEKLY;INTERVAL=1;BYDAY=MO,WE;COUNT=6"), (standUp.Subject, standUp.StartTimeZone, standUp.EndTimeZone, ((SolidColorBrush)standUp.Background).Color, standUp.TextColor, standUp.RecurrenceRule));

        // Monday's occurrence alone (the popup's accept; the week's first shown, marked Pattern), renamed: a changed
        // occurrence with no rule of its own, its date an exception of the series, which keeps its subject.
        ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(150, 960), 2));
        seriesPopup.AcceptCommand.Execute(null);
        form.FindByName<Entry>("subjectEntry").Text = "Monday's stand-up";
        popup.AcceptCommand.Execute(null);
        Assert.Equal(("FREQ=WEEKLY;INTERVAL=1;BYDAY=MO,WE;COUNT=6", "", standUp.Id, new DateTime(2025, 3, 3, 9, 0, 0), (DateTime?)new DateTime(2025, 3, 3)), (standUp.RecurrenceRule, appointments[1].RecurrenceRule, appointments[1].RecurrenceId, appointments[1].StartTime, standUp.RecurrenceExceptionDates?.Single()));

        // Wednesday's alone alike (a later one): each changed occurrence keeps the series' zones, so shows at 19:00.
        ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(350, 960), 2));
        seriesPopup.AcceptCommand.Execute(null);
        form.FindByName<Entry>("subjectEntry").Text = "Wednesday's stand-up";
        popup.AcceptCommand.Execute(null);
        Assert.Equal(new[] { "03 19:00 Monday's stand-up", "05 19:00 Wednesday's stand-up" }, Find<DayAppointmentsView>(dayView)!.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime.ToString("dd HH:mm ") + i.Appointment.Subject).Order());

        foreach (var (subject, x) in new[] { ("Ticket sale", 450), ("Box office", 550) })
        {
            ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(x, 610), 2));
            Assert.True(popup.IsOpen);
            form.FindByName<Entry>("subjectEntry").Text = subject;
            popup.AcceptCommand.Execute(null);
            Assert.False(popup.IsOpen);
        }

        ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(450, 610), 2));

        Assert.Equal(new[] { ("Stand-up at the box office", 3), ("Monday's stand-up", 3), ("Wednesday's stand-up", 5), ("Ticket sale", 6), ("Box office", 7) }, appointments.Select(a => (a.Subject, a.StartTime.Day)));
        Assert.True(popup.IsOpen);

        // Thursday's late show alone, moved a day on in the editor, with no zone, in Seoul, in Honolulu and in Sydney: it
        // shows on Friday, and only Thursday's is taken out. A new one saved from Thursday's empty 12:00 cell shows there
        // (in Sydney, on summer time, it showed at 13:00, saved in Brisbane's zone, of Sydney's standard name). Then a
        // bound daily stand-up's Thursday alike, renamed: a meeting of the series (keyed by an int: a Guid written into
        // it threw), shown once, and its date in the series' list, given only with no zone (with a list the occurrence
        // went, without one the save did nothing). Before it, its Sunday's saved unchanged as "this occurrence" adds
        // nothing and leaves its list empty (its default brush, compared by reference, made it a changed occurrence).
        foreach (var zone in new[] { null, "Asia/Seoul", "Pacific/Honolulu", "Australia/Sydney" })
        {
            var shows = LayOutLateShows(zone);
            var before = Starts(shows);
            var editor = SchedulerOf(shows).AppointmentEditorController;
            Syncfusion.Maui.Popup.SfPopup Popup(string name) => (Syncfusion.Maui.Popup.SfPopup)typeof(AppointmentEditorController).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(editor)!;
            var showForm = (Element)Popup("popup").ContentTemplate.CreateContent();
            void MoveThursdaysOn(string subject)
            {
                ((IDoubleTapGestureListener)shows.Parent).OnDoubleTap(new TapEventArgs(ThursdaysShow(shows).AppointmentViewRect.Center, 2));
                Popup("recurrenceEditPopup").AcceptCommand.Execute(null);
                foreach (var calendar in new[] { "startDatePickerCalendar", "endDatePickerCalendar" })
                {
                    showForm.FindByName<Syncfusion.Maui.Calendar.SfCalendar>(calendar).SelectedDate += TimeSpan.FromDays(1);
                }

                showForm.FindByName<Entry>("subjectEntry").Text = subject;
                Popup("popup").AcceptCommand.Execute(null);
            }

            MoveThursdaysOn("Late show");
            ((IDoubleTapGestureListener)shows.Parent).OnDoubleTap(new TapEventArgs(new Point(450, 610), 2));
            showForm.FindByName<Entry>("subjectEntry").Text = "Matinee";
            Popup("popup").AcceptCommand.Execute(null);
            Assert.Equal(before.Select(s => s.Day == 6 ? s.AddDays(1) : s).Append(new DateTime(2025, 3, 6, 12, 0, 0)).Order(), Starts(shows));

            var meeting = new Meeting { Id = 1, Title = "Stand-up", From = new DateTime(2025, 3, 2, 9, 0, 0), To = new DateTime(2025, 3, 2, 9, 30, 0), Rule = "FREQ=DAILY", Skipped = zone == null ? new() : null };
            var meetings = new ObservableCollection<Meeting> { meeting };
            SchedulerOf(shows).AppointmentMapping = new SchedulerAppointmentMapping { Id = nameof(Meeting.Id), Subject = nameof(Meeting.Title), StartTime = nameof(Meeting.From), EndTime = nameof(Meeting.To), RecurrenceRule = nameof(Meeting.Rule), RecurrenceId = nameof(Meeting.SeriesId), RecurrenceExceptionDates = nameof(Meeting.Skipped) };
            SchedulerOf(shows).AppointmentsSource = meetings;
            before = Starts(shows);
            ((IDoubleTapGestureListener)shows.Parent).OnDoubleTap(new TapEventArgs(shows.AppointmentViewsInfo.Single(i => i.Appointment!.ActualStartTime.Day == 2).AppointmentViewRect.Center, 2));
            Popup("recurrenceEditPopup").AcceptCommand.Execute(null);
            Popup("popup").AcceptCommand.Execute(null);
            Assert.Equal((1, 0), (meetings.Count, meeting.Skipped?.Count ?? 0));
            MoveThursdaysOn("Thursday's stand-up");
            Assert.Equal(before.Select(s => s.Day == 6 ? s.AddDays(1) : s), Starts(shows));
            Assert.Equal((2, "Thursday's stand-up", (int?)meeting.Id, 1), (meetings.Count, meetings[^1].Title, meetings[^1].SeriesId, meeting.Skipped?.Count));
            Assert.Single(shows.AppointmentViewsInfo, i => i.Appointment!.Subject == "Thursday's stand-up");
        }
    }

    // A source of the caller's own meetings, their colour a Color: the review's subject changed in the editor is saved
    // (its colour kept), and a meeting typed into an empty cell is added to the source as a meeting, keyed 0 (a Guid
    // written into its int key threw and added nothing), and shown.
    [Fact]
    public void EditorOnMappedMeetings_SavesTheEditAndAddsAMeeting()
    {
        var meetings = new ObservableCollection<Meeting> { new() { Id = 1, Title = "Review", From = new DateTime(2025, 3, 4, 9, 15, 0), To = new DateTime(2025, 3, 4, 10, 30, 0), Colour = Colors.Red } };
        var dayView = (DayViewLayout)LayOutWeek(new ObservableCollection<SchedulerAppointment>()).Parent;
        var scheduler = SchedulerOf(dayView);
        scheduler.AppointmentMapping = new SchedulerAppointmentMapping { Id = nameof(Meeting.Id), Subject = nameof(Meeting.Title), StartTime = nameof(Meeting.From), EndTime = nameof(Meeting.To), Background = nameof(Meeting.Colour) };
        scheduler.AppointmentsSource = meetings;
        var popup = (Syncfusion.Maui.Popup.SfPopup)typeof(AppointmentEditorController).GetField("popup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(scheduler.AppointmentEditorController)!;
        var form = (Element)popup.ContentTemplate.CreateContent();

        foreach (var (subject, x, y) in new[] { ("Review at the box office", 250, 480), ("Ticket sale", 450, 610) })
        {
            ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(x, y), 2));
            form.FindByName<Entry>("subjectEntry").Text = subject;
            popup.AcceptCommand.Execute(null);
        }

        Assert.Equal(new[] { (1, "Review at the box office", 4), (0, "Ticket sale", 6) }, meetings.Select(m => (m.Id, m.Title, m.From.Day)));
        Assert.Equal(new[] { "Review at the box office", "Ticket sale" }, Find<DayAppointmentsView>(dayView)!.AppointmentViewsInfo.Select(i => i.Appointment!.Subject).Order());
        Assert.Equal(Colors.Red, meetings[0].Colour);

        // The same into a list still empty (it threw and added nothing); then in a Kolkata scheduler one typed into
        // Friday's 12:00 cell is stored in UTC, as a row with no zone field is read, and shown there (it showed at 17:30).
        scheduler.AppointmentsSource = meetings = new ObservableCollection<Meeting>();
        foreach (var (subject, x) in new[] { ("Matinee", 450), ("Gala", 550) })
        {
            ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(x, 610), 2));
            form.FindByName<Entry>("subjectEntry").Text = subject;
            popup.AcceptCommand.Execute(null);
            scheduler.TimeZone = TimeZoneInfo.FindSystemTimeZoneById("Asia/Kolkata");
        }

        Assert.Equal(new[] { ("Matinee", new DateTime(2025, 3, 6, 12, 0, 0)), ("Gala", new DateTime(2025, 3, 7, 6, 30, 0)) }, meetings.Select(m => (m.Title, m.From)));
        Assert.Equal(new[] { "06 17:30 Matinee", "07 12:00 Gala" }, Shown());

        // One typed into Friday's 11:00 cell with its zone boxes set to Tokyo shows at 07:30 (it showed at 11:00); then
        // in a Halifax scheduler one of Friday 09:00 ticked All day, which these rows cannot mark, is stored in UTC
        // (13:00, before summer time) and shows at 09:00 (stored unconverted, it showed at 05:00).
        var tokyo = TimeZoneInfo.FindSystemTimeZoneById("Asia/Tokyo").DisplayName;
        foreach (var (subject, y, allDay) in new[] { ("Tokyo call", 560, false), ("Open day", 460, true) })
        {
            ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(550, y), 2));
            if (!allDay)
            {
                form.FindByName<Syncfusion.Maui.Buttons.SfCheckBox>("timeZoneCheckBox").IsChecked = true;
                form.FindByName<Syncfusion.Maui.Inputs.SfComboBox>("startTimeZoneComboBox").SelectedItem = form.FindByName<Syncfusion.Maui.Inputs.SfComboBox>("endTimeZoneComboBox").SelectedItem = tokyo;
            }

            form.FindByName<Syncfusion.Maui.Buttons.SfCheckBox>("allDayCheckBox").IsChecked = allDay;
            form.FindByName<Entry>("subjectEntry").Text = subject;
            popup.AcceptCommand.Execute(null);
            Assert.Contains(allDay ? "07 09:00 Open day" : "07 07:30 Tokyo call", Shown());
            scheduler.TimeZone = TimeZoneInfo.FindSystemTimeZoneById("America/Halifax");
        }

        Assert.Equal(new[] { ("Tokyo call", new DateTime(2025, 3, 7, 2, 0, 0)), ("Open day", new DateTime(2025, 3, 7, 13, 0, 0)) }, meetings.Skip(2).Select(m => (m.Title, m.From)));

        // Still in Halifax: a caller's appointment marked all day on Thursday 00:00, and rows with an all-day field
        // ticked All day in the editor on Tuesday's 00:00 cell and Saturday's 02:00 cell (stored as entered), each show
        // in the all-day row on its own day (each showed the day before, its time moved from UTC into Halifax's).
        scheduler.AppointmentsSource = new ObservableCollection<SchedulerAppointment> { new() { Subject = "Press day", StartTime = new DateTime(2025, 3, 6), EndTime = new DateTime(2025, 3, 6), IsAllDay = true } };
        Assert.Equal(new[] { "06 Press day" }, ShownAllDay(dayView));
        scheduler.AppointmentMapping = new SchedulerAppointmentMapping { Id = nameof(Meeting.Id), Subject = nameof(Meeting.Title), StartTime = nameof(Meeting.From), EndTime = nameof(Meeting.To), IsAllDay = nameof(Meeting.AllDay) };
        scheduler.AppointmentsSource = meetings = new ObservableCollection<Meeting>();
        foreach (var (subject, x, y) in new[] { ("Load-in", 250, 10), ("Strike", 650, 110) })
        {
            ((IDoubleTapGestureListener)dayView).OnDoubleTap(new TapEventArgs(new Point(x, y), 2));
            form.FindByName<Syncfusion.Maui.Buttons.SfCheckBox>("allDayCheckBox").IsChecked = true;
            form.FindByName<Entry>("subjectEntry").Text = subject;
            popup.AcceptCommand.Execute(null);
        }

        Assert.Equal(new[] { ("Load-in", new DateTime(2025, 3, 4, 0, 0, 0), true), ("Strike", new DateTime(2025, 3, 8, 2, 0, 0), true) }, meetings.Select(m => (m.Title, m.From, m.AllDay)));
        Assert.Equal(new[] { "04 Load-in", "08 Strike" }, ShownAllDay(dayView));
        IEnumerable<string> Shown() => Find<DayAppointmentsView>(dayView)!.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime.ToString("dd HH:mm ") + i.Appointment.Subject).Order();
    }

    // Pressed on the review, held, moved two columns right and 100 down, released: it moves to Thursday 11:15,
    // keeping its length; a review kept in Honolulu time (shown at the same time here) moves there alike, stored in
    // its zone. In a Honolulu scheduler of bound meetings, the stand-up shown on Wednesday 23:00 (Thursday's) moved
    // 100 up becomes a meeting of its own at 21:00, and only Thursday's date becomes an exception of the series, in
    // the list its meeting had none of (null) before. All on the host's UI thread, where a shown page's scroll ticks
    // come (none between a move and its release).
    [Fact]
    public void DragInTheWeekView_MovesTheAppointmentsTime() => Assert.Null(OnTheHostsUIThread(DragsInTheWeekView));

    static Task DragsInTheWeekView()
    {
        var honolulu = TimeZoneInfo.FindSystemTimeZoneById("Pacific/Honolulu");
        var review = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 4, 9, 15, 0), EndTime = new DateTime(2025, 3, 4, 10, 30, 0) };
        var zonedReview = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 3, 23, 15, 0), EndTime = new DateTime(2025, 3, 4, 0, 30, 0), StartTimeZone = honolulu, EndTimeZone = honolulu };
        foreach (var appointment in new[] { review, zonedReview })
        {
            Drag((DayViewLayout)LayOutWeek(new ObservableCollection<SchedulerAppointment> { appointment }).Parent, new Point(250, 480), new Point(450, 580));
        }

        Assert.Equal((new DateTime(2025, 3, 6, 11, 15, 0), new DateTime(2025, 3, 6, 12, 30, 0)), (review.StartTime, review.EndTime));
        Assert.Equal((new DateTime(2025, 3, 6, 11, 15, 0), new DateTime(2025, 3, 6, 12, 30, 0)), (zonedReview.ActualStartTime, zonedReview.ActualEndTime));
        Assert.Equal((new DateTime(2025, 3, 6, 1, 15, 0), new DateTime(2025, 3, 6, 2, 30, 0)), (zonedReview.StartTime, zonedReview.EndTime));

        var standUp = new Meeting { Id = 1, Title = "Stand-up", From = new DateTime(2025, 3, 3, 9, 0, 0), To = new DateTime(2025, 3, 3, 9, 30, 0), Rule = "FREQ=DAILY" };
        var meetings = new ObservableCollection<Meeting> { standUp };
        var view = LayOutWeek(new ObservableCollection<SchedulerAppointment>());
        var scheduler = SchedulerOf(view);
        scheduler.AppointmentMapping = new SchedulerAppointmentMapping { Id = nameof(Meeting.Id), Subject = nameof(Meeting.Title), StartTime = nameof(Meeting.From), EndTime = nameof(Meeting.To), RecurrenceRule = nameof(Meeting.Rule), RecurrenceId = nameof(Meeting.SeriesId), RecurrenceExceptionDates = nameof(Meeting.Skipped) };
        scheduler.AppointmentsSource = meetings;
        scheduler.TimeZone = honolulu;
        Drag((DayViewLayout)view.Parent, new Point(350, 1160), new Point(350, 1060));

        Assert.Equal(new[] { new DateTime(2025, 3, 6) }, standUp.Skipped);
        Assert.Equal(("Stand-up", new DateTime(2025, 3, 6, 7, 0, 0), new DateTime(2025, 3, 6, 7, 30, 0), (int?)standUp.Id), (meetings[^1].Title, meetings[^1].From, meetings[^1].To, meetings[^1].SeriesId));
        Assert.Equal(new[] { "02 23:00", "03 23:00", "04 23:00", "05 21:00", "06 23:00", "07 23:00", "08 23:00" }, view.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime.ToString("dd HH:mm")).Order());

        // A bound review that does not repeat, shown on Tuesday 09:15, dragged as the review above: it shows Thursday
        // 11:15, stored in UTC (21:15).
        var reviewMeeting = new Meeting { Id = 2, Title = "Review", From = new DateTime(2025, 3, 4, 19, 15, 0), To = new DateTime(2025, 3, 4, 20, 30, 0) };
        meetings.Add(reviewMeeting);
        Drag((DayViewLayout)view.Parent, new Point(250, 480), new Point(450, 580));
        Assert.Equal((new DateTime(2025, 3, 6, 21, 15, 0), new DateTime(2025, 3, 6, 22, 30, 0)), (reviewMeeting.From, reviewMeeting.To));

        // The late shows (no exception list) with no zone, in Seoul and in Honolulu: Thursday's dragged 100 up
        // moves two hours earlier, and no other day's goes.
        foreach (var zone in new[] { null, "Asia/Seoul", "Pacific/Honolulu" })
        {
            var shows = LayOutLateShows(zone);
            var before = Starts(shows);
            var thursday = ThursdaysShow(shows).AppointmentViewRect.Center;
            Drag((DayViewLayout)shows.Parent, thursday, thursday.Offset(0, -100));
            Assert.Equal(before.Select(s => s.Day == 6 ? s.AddHours(-2) : s), Starts(shows));
        }

        // With the default time ruler and a caller's 80 wide: a ticket on Thursday 09:30 (Wednesday's in the day
        // view), pressed and released in place, stays; grabbed at its centre or 10 from its left edge (in the day
        // view's coordinates: the appointments view's place beside the ruler added) and moved a day right (none in
        // the day view) and an hour down, it lands on Friday 10:30, the day and time under the finger; nudged 20
        // down, it keeps its day.
        foreach (var schedulerView in new[] { SchedulerView.Day, SchedulerView.Week, SchedulerView.WorkWeek })
        {
            foreach (var (ruler, grab) in new[] { (50d, -1d), (50, 10), (80, -1), (80, 10) })
            {
                int day = schedulerView == SchedulerView.Day ? 5 : 6, days = schedulerView == SchedulerView.Day ? 0 : 1;
                var ticket = new SchedulerAppointment { Subject = "Ticket", StartTime = new DateTime(2025, 3, day, 9, 30, 0), EndTime = new DateTime(2025, 3, day, 10, 30, 0) };
                var tickets = LayOutWeek(new ObservableCollection<SchedulerAppointment> { ticket }, schedulerView, defaultRuler: true);
                var ticketScheduler = SchedulerOf(tickets);
                if (ruler != ticketScheduler.DaysView.TimeRulerWidth)
                {
                    ticketScheduler.DaysView.TimeRulerWidth = ruler;
                    var ruled = Find<DayViewLayout>(LayOut(ticketScheduler))!;
                    ((IView)ruled).Measure(700, 1200);
                    ((IView)ruled).Arrange(new Rect(0, 0, 700, 1200));
                    tickets = Find<DayAppointmentsView>(ruled)!;
                }

                Point Grabbed()
                {
                    var rect = tickets.AppointmentViewsInfo.Single().AppointmentViewRect;
                    return new Point(grab < 0 ? rect.Center.X : rect.Left + grab, rect.Center.Y).Offset(tickets.Frame.X, tickets.Frame.Y);
                }

                var dayView = (DayViewLayout)tickets.Parent;
                double hour = tickets.GetTimeIntervalHeight(tickets.Height) * 60 / SchedulerViewHelper.GetTimeInterval(ticketScheduler.DaysView);
                Drag(dayView, Grabbed(), Grabbed());
                Assert.Equal(new DateTime(2025, 3, day, 9, 30, 0), ticket.StartTime);
                Drag(dayView, Grabbed(), Grabbed().Offset(days * tickets.GetColumnWidth(tickets.Width), hour));
                Assert.Equal((new DateTime(2025, 3, day + days, 10, 30, 0), new DateTime(2025, 3, day + days, 11, 30, 0)), (ticket.StartTime, ticket.EndTime));
                Drag(dayView, Grabbed(), Grabbed().Offset(0, 20));
                Assert.Equal(new DateTime(2025, 3, day + days), ticket.StartTime.Date);
            }
        }

        // A booking on Wednesday 12:10, grabbed 10 below its top and moved exactly an hour down in the week and two
        // hours up in the day, keeps its minutes: 13:10 and 10:10.
        foreach (var (schedulerView, moved) in new[] { (SchedulerView.Week, 50), (SchedulerView.Day, -100) })
        {
            var tenPast = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 12, 10, 0), EndTime = new DateTime(2025, 3, 5, 13, 0, 0) };
            var tenPastView = LayOutWeek(new ObservableCollection<SchedulerAppointment> { tenPast }, schedulerView);
            var tenPastRect = tenPastView.AppointmentViewsInfo.Single().AppointmentViewRect;
            var tenPastAt = new Point(tenPastRect.Center.X, tenPastRect.Top + 10).Offset(tenPastView.Frame.X, tenPastView.Frame.Y);
            Drag((DayViewLayout)tenPastView.Parent, tenPastAt, tenPastAt.Offset(0, moved));
            Assert.Equal(new DateTime(2025, 3, 5, 12, 10, 0).AddMinutes(moved * 1.2), tenPast.StartTime);
        }

        // The month (drawn, as a platform does, which places its pieces), with and without week numbers: the ticket
        // grabbed 6 from its left edge and moved a cell right lands on Friday, at its time.
        foreach (var weekNumbers in new[] { false, true })
        {
            var ticket = new SchedulerAppointment { Subject = "Ticket", StartTime = new DateTime(2025, 3, 6, 9, 30, 0), EndTime = new DateTime(2025, 3, 6, 10, 30, 0) };
            var page = LayOutPage(new ObservableCollection<SchedulerAppointment> { ticket }, SchedulerView.Month);
            var monthScheduler = SchedulerOf((Element)page);
            monthScheduler.ShowWeekNumber = weekNumbers;
            var monthPage = LayOut(monthScheduler);
            Draw(monthPage);
            var tickets = Find<MonthAppointmentsView>(monthPage)!;
            Assert.True(tickets.CanSelectAppointment(ticket, out var rects));
            var grabbed = new Point(rects![0].Left + 6, rects[0].Center.Y).Offset(tickets.Frame.X, tickets.Frame.Y);
            Drag((MonthViewLayout)tickets.Parent, grabbed, grabbed.Offset(rects[0].Width, 0));
            Assert.Equal(new DateTime(2025, 3, 7, 9, 30, 0), ticket.StartTime);
        }

        // A week page with the default ruler, its hours scrolled 300 down: Tuesday's all-day load-in, among a review
        // and a daily stand-up, dragged in the all-day row two days right, lands on Thursday, still all-day, and each
        // appointment is shown once.
        var loadIn = new SchedulerAppointment { Subject = "Load-in", StartTime = new DateTime(2025, 3, 4), EndTime = new DateTime(2025, 3, 4), IsAllDay = true };
        var daily = new SchedulerAppointment { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), RecurrenceRule = "FREQ=DAILY" };
        var week = LayOutWeek(new ObservableCollection<SchedulerAppointment> { loadIn, daily, new() { Subject = "Review", StartTime = new DateTime(2025, 3, 5, 14, 0, 0), EndTime = new DateTime(2025, 3, 5, 15, 0, 0) } }, defaultRuler: true);
        ((IScrollViewController)(ScrollView)((DayViewLayout)week.Parent).Parent).SetScrolledPosition(0, 300);
        var allDay = AllDayRowOf(week);
        var allDayRow = (AllDayAppointmentsLayout)allDay.Parent;
        var loadInAt = allDay.GetAppointmentViewsInfo().Item1.Single().AppointmentViewRect.Center.Offset(allDay.Frame.X, allDay.Frame.Y);
        var thursdayAt = loadInAt.Offset(2 * week.GetColumnWidth(week.Width), 0);
        DragAllDay(allDayRow, loadInAt, thursdayAt);
        Assert.Equal((new DateTime(2025, 3, 6), true), (loadIn.StartTime, loadIn.IsAllDay));
        Assert.Equal(new[] { "06 Load-in" }, ShownAllDay(week));
        Assert.Equal(new[] { "03 09:00 Stand-up", "04 09:00 Stand-up", "05 09:00 Stand-up", "05 14:00 Review", "06 09:00 Stand-up", "07 09:00 Stand-up", "08 09:00 Stand-up" }, week.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime.ToString("dd HH:mm ") + i.Appointment.Subject).Order());

        // With the default ruler, in the day, week and work week: a booking and Wednesday's occurrence of a daily
        // "Beacon test" series, each pressed, held and released where it was, raise no drop and change nothing: the
        // booking keeps its time, the series gains no exception and the list keeps its four items. So do, in the all-day
        // row, an all-day load-in and Wednesday's occurrence of a daily all-day drill.
        foreach (var schedulerView in new[] { SchedulerView.Day, SchedulerView.Week, SchedulerView.WorkWeek })
        {
            var booking = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 11, 0, 0), EndTime = new DateTime(2025, 3, 5, 12, 0, 0) };
            var beacon = new SchedulerAppointment { Subject = "Beacon test", StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), RecurrenceRule = "FREQ=DAILY" };
            var drill = new SchedulerAppointment { Subject = "Drill", StartTime = new DateTime(2025, 3, 3), EndTime = new DateTime(2025, 3, 3), IsAllDay = true, RecurrenceRule = "FREQ=DAILY" };
            var bookings = new ObservableCollection<SchedulerAppointment> { booking, beacon, drill, new() { Subject = "Load-in", StartTime = new DateTime(2025, 3, 5), EndTime = new DateTime(2025, 3, 5), IsAllDay = true } };
            var held = LayOutWeek(bookings, schedulerView, defaultRuler: true);
            int drops = 0;
            SchedulerOf(held).AppointmentDrop += (s, e) => drops++;
            foreach (var subject in new[] { "Booking", "Beacon test" })
            {
                var at = held.AppointmentViewsInfo.First(i => i.Appointment!.Subject == subject && i.Appointment.ActualStartTime.Day == 5).AppointmentViewRect.Center.Offset(held.Frame.X, held.Frame.Y);
                Drag((DayViewLayout)held.Parent, at, at);
            }

            var heldRow = AllDayRowOf(held);
            foreach (var info in heldRow.GetAppointmentViewsInfo().Item1.Where(i => heldRow.VisibleDates[i.StartIndex].Day == 5).ToList())
            {
                var at = info.AppointmentViewRect.Center.Offset(heldRow.Frame.X, heldRow.Frame.Y);
                DragAllDay((AllDayAppointmentsLayout)heldRow.Parent, at, at);
            }

            Assert.Equal((0, 4, new DateTime(2025, 3, 5, 11, 0, 0)), (drops, bookings.Count, booking.StartTime));
            Assert.Empty((beacon.RecurrenceExceptionDates ?? []).Concat(drill.RecurrenceExceptionDates ?? []));
        }

        // Amara, Bram and Cleo side by side (the default ruler a view of its own) in the week and the day: Amara's
        // booking on Wednesday 11:00 and her all-day gig that day, each grabbed 10 from its left edge and taken a block
        // right (Bram's) and, in the week, two days on, the booking an hour down too, land on the day and resource
        // under the finger: Bram's Friday 12:00 (the day: Wednesday) and Bram's Friday, all-day.
        foreach (var schedulerView in new[] { SchedulerView.Week, SchedulerView.Day })
        {
            var resources = AmaraBramAndCleo();
            var booking = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 11, 0, 0), EndTime = new DateTime(2025, 3, 5, 12, 0, 0), ResourceIds = new ObservableCollection<object> { "A" } };
            var gig = new SchedulerAppointment { Subject = "Gig", StartTime = new DateTime(2025, 3, 5), EndTime = new DateTime(2025, 3, 5), IsAllDay = true, ResourceIds = new ObservableCollection<object> { "A" } };
            var page = ShowScrolled(LayOutPage(new ObservableCollection<SchedulerAppointment> { booking, gig }, schedulerView, defaultRuler: true, resources));
            var slots = Find<DayAppointmentsView>(page)!;
            int days = schedulerView == SchedulerView.Day ? 0 : 2;
            double block = ((DayViewLayout)slots.Parent).Width / 3, onward = block + (days * block / slots.VisibleDates.Count);
            double hour = slots.GetTimeIntervalHeight(slots.Height) * 60 / SchedulerViewHelper.GetTimeInterval(SchedulerOf(slots).DaysView);
            var rect = slots.AppointmentViewsInfo.Single().AppointmentViewRect;
            var grabbed = new Point(rect.Left + 10, rect.Center.Y).Offset(slots.Frame.X, slots.Frame.Y);
            Drag((DayViewLayout)slots.Parent, grabbed, grabbed.Offset(onward, hour));
            Assert.Equal((new DateTime(2025, 3, 5 + days, 12, 0, 0), "B"), (booking.StartTime, booking.ResourceIds!.Single()));

            var row = Find<AllDayAppointmentsView>(page)!;
            var gigRect = row.GetAppointmentViewsInfo().Item1.Single().AppointmentViewRect;
            var gigAt = new Point(gigRect.Left + 10, gigRect.Center.Y).Offset(row.Frame.X, row.Frame.Y);
            DragAllDay((AllDayAppointmentsLayout)row.Parent, gigAt, gigAt.Offset(onward, 0));
            Assert.Equal((new DateTime(2025, 3, 5 + days), true, "B"), (gig.StartTime, gig.IsAllDay, gig.ResourceIds!.Single()));
        }

        // The three side by side in the week, two to a view, the blocks scrolled 100 along (as a platform's scroll view,
        // its content as wide as it measures): Bram's booking on Wednesday 11:00 grabbed 10 from its left edge and moved
        // a day left lands under the finger, on Bram's Tuesday.
        var bramsBooking = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 11, 0, 0), EndTime = new DateTime(2025, 3, 5, 12, 0, 0), ResourceIds = new ObservableCollection<object> { "B" } };
        var twoScheduler = SchedulerOf((Element)LayOutPage(new ObservableCollection<SchedulerAppointment> { bramsBooking }, SchedulerView.Week, defaultRuler: true, AmaraBramAndCleo()));
        twoScheduler.ResourceView.VisibleResourceCount = 2;
        var blocks = Find<DayViewLayout>(LayOut(twoScheduler))!;
        ((IView)blocks).Measure(double.PositiveInfinity, 1200);
        ((IView)blocks).Arrange(new Rect(0, 0, ((IView)blocks).DesiredSize.Width, 1200));
        ((IScrollViewController)(ScrollView)blocks.Parent).SetScrolledPosition(100, 0);
        var twoSlots = Find<DayAppointmentsView>(blocks)!;
        var bramsRect = twoSlots.AppointmentViewsInfo.Single().AppointmentViewRect;
        var bramsAt = new Point(bramsRect.Left + 10, bramsRect.Center.Y).Offset(twoSlots.Frame.X, twoSlots.Frame.Y);
        Drag(blocks, bramsAt, bramsAt.Offset(-blocks.Width / 3 / twoSlots.VisibleDates.Count, 0));
        Assert.Equal((new DateTime(2025, 3, 4, 11, 0, 0), "B"), (bramsBooking.StartTime, bramsBooking.ResourceIds!.Single()));

        // A timeline week (50 an hour), without resources and with Amara, Bram and Cleo: Bram's booking from Wednesday
        // 08:30 moved 150 right, its left edge at 11:30, drops on the 11:00 slot, in Bram's row.
        foreach (var resources in new[] { null, AmaraBramAndCleo() })
        {
            var booking = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 8, 30, 0), EndTime = new DateTime(2025, 3, 5, 9, 30, 0), ResourceIds = resources == null ? null : new ObservableCollection<object> { "B" } };
            var page = ShowScrolled(LayOutPage(new ObservableCollection<SchedulerAppointment> { booking }, SchedulerView.TimelineWeek, resources: resources));
            Assert.True(Find<TimelineAppointmentView>(page)!.CanSelectAppointment(booking, out var rects));
            Drag(Find<TimelineViewLayout>(page)!, rects![0].Center, rects[0].Center.Offset(150, 0));
            Assert.Equal((new DateTime(2025, 3, 5, 11, 0, 0), resources == null ? null : "B"), (booking.StartTime, booking.ResourceIds?.Single()));
        }

        // The booking released 100 past the timeline's end lands on the last slot of the last day shown: Saturday
        // 23:00 in the timeline week, Wednesday 23:00 in the timeline day.
        foreach (var (schedulerView, lastDay) in new[] { (SchedulerView.TimelineWeek, 8), (SchedulerView.TimelineDay, 5) })
        {
            var booking = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 8, 30, 0), EndTime = new DateTime(2025, 3, 5, 9, 30, 0) };
            var timeline = Find<TimelineViewLayout>(LayOutPage(new ObservableCollection<SchedulerAppointment> { booking }, schedulerView))!;
            Assert.True(Find<TimelineAppointmentView>(timeline)!.CanSelectAppointment(booking, out var rects));
            Drag(timeline, rects![0].Center, new Point(timeline.Width + 100, rects[0].Center.Y));
            Assert.Equal(new DateTime(2025, 3, lastDay, 23, 0, 0), booking.StartTime);
        }

        // With the days' hours 8 to 18: Tuesday's all-day load-in moved two days right in the all-day row, and a
        // review on Wednesday 09:00 released 20 above the hours, over the all-day row, are all-day at midnight, on
        // Thursday and Wednesday.
        var eightLoadIn = new SchedulerAppointment { Subject = "Load-in", StartTime = new DateTime(2025, 3, 4), EndTime = new DateTime(2025, 3, 4), IsAllDay = true };
        var eightReview = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 5, 9, 0, 0), EndTime = new DateTime(2025, 3, 5, 10, 0, 0) };
        var eightScheduler = SchedulerOf((Element)LayOutPage(new ObservableCollection<SchedulerAppointment> { eightLoadIn, eightReview }, SchedulerView.Week, defaultRuler: true));
        (eightScheduler.DaysView.StartHour, eightScheduler.DaysView.EndHour) = (8, 18);
        var eightPage = ShowScrolled(LayOut(eightScheduler));
        var eightRow = Find<AllDayAppointmentsView>(eightPage)!;
        var eightSlots = Find<DayAppointmentsView>(eightPage)!;
        var eightAt = eightRow.GetAppointmentViewsInfo().Item1.Single().AppointmentViewRect.Center.Offset(eightRow.Frame.X, eightRow.Frame.Y);
        DragAllDay((AllDayAppointmentsLayout)eightRow.Parent, eightAt, eightAt.Offset(2 * eightSlots.GetColumnWidth(eightSlots.Width), 0));
        var eightReviewAt = eightSlots.AppointmentViewsInfo.Single().AppointmentViewRect.Center.Offset(eightSlots.Frame.X, eightSlots.Frame.Y);
        Drag((DayViewLayout)eightSlots.Parent, eightReviewAt, new Point(eightReviewAt.X, -20));
        Assert.Equal((new DateTime(2025, 3, 6), true, new DateTime(2025, 3, 5), true), (eightLoadIn.StartTime, eightLoadIn.IsAllDay, eightReview.StartTime, eightReview.IsAllDay));

        // A booking on Tuesday 21:00-22:15 dragged 300 down, released below the day's last hour, is kept on Tuesday,
        // at the day's end.
        var late = new SchedulerAppointment { Subject = "Late", StartTime = new DateTime(2025, 3, 4, 21, 0, 0), EndTime = new DateTime(2025, 3, 4, 22, 15, 0) };
        var lateView = LayOutWeek(new ObservableCollection<SchedulerAppointment> { late }, defaultRuler: true);
        var lateAt = lateView.AppointmentViewsInfo.Single().AppointmentViewRect.Center.Offset(lateView.Frame.X, lateView.Frame.Y);
        Drag((DayViewLayout)lateView.Parent, lateAt, lateAt.Offset(0, 300));
        Assert.Equal((new DateTime(2025, 3, 4, 22, 45, 0), new DateTime(2025, 3, 5)), (late.StartTime, late.EndTime));

        // A week page 1400 high, tall enough for all its hours (1200, in a scroll view laid out 1264 high where the page
        // places it, as a platform does; headless none is): Tuesday's all-day load-in dragged in the all-day row a day
        // right lands on Wednesday, still all-day.
        var tallLoadIn = new SchedulerAppointment { Subject = "Load-in", StartTime = new DateTime(2025, 3, 4), EndTime = new DateTime(2025, 3, 4), IsAllDay = true };
        var tallPage = ShowScrolled(LayOutPage(new ObservableCollection<SchedulerAppointment> { tallLoadIn }, SchedulerView.Week, defaultRuler: true));
        var hours = (ScrollView)Find<DayViewLayout>(tallPage)!.Parent;
        ((IView)hours).Arrange(new Rect(Point.Zero, ((IView)hours.Parent).Frame.Size));
        var tallRow = Find<AllDayAppointmentsView>(tallPage)!;
        var tallAt = tallRow.GetAppointmentViewsInfo().Item1.Single().AppointmentViewRect.Center.Offset(tallRow.Frame.X, tallRow.Frame.Y);
        var tallSlots = Find<DayAppointmentsView>(tallPage)!;
        DragAllDay((AllDayAppointmentsLayout)tallRow.Parent, tallAt, tallAt.Offset(tallSlots.GetColumnWidth(tallSlots.Width), 0));
        Assert.Equal((new DateTime(2025, 3, 5), true), (tallLoadIn.StartTime, tallLoadIn.IsAllDay));

        // With the days' hours 9 to 20 and 7.5 to 17: a review on Wednesday 11:00 grabbed at its centre and released 2
        // below the all-day row, in the first slot, starts at the first shown hour.
        foreach (var (startHour, endHour) in new[] { (9d, 20d), (7.5, 17) })
        {
            var firstSlot = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 5, 11, 0, 0), EndTime = new DateTime(2025, 3, 5, 12, 0, 0) };
            var hoursScheduler = SchedulerOf((Element)LayOutPage(new ObservableCollection<SchedulerAppointment> { firstSlot }, SchedulerView.Week));
            (hoursScheduler.DaysView.StartHour, hoursScheduler.DaysView.EndHour) = (startHour, endHour);
            var reviewSlots = Find<DayAppointmentsView>(ShowScrolled(LayOut(hoursScheduler)))!;
            var reviewAt = reviewSlots.AppointmentViewsInfo.Single().AppointmentViewRect.Center.Offset(reviewSlots.Frame.X, reviewSlots.Frame.Y);
            Drag((DayViewLayout)reviewSlots.Parent, reviewAt, new Point(reviewAt.X, 2));
            Assert.Equal(new DateTime(2025, 3, 5).AddHours(startHour), firstSlot.StartTime);
        }

        // Bram's booking, in the blocks above scrolled to their end, released 50 past the last block: it lands on the
        // last day of the last resource, Cleo's Saturday.
        ((IScrollViewController)(ScrollView)blocks.Parent).SetScrolledPosition(blocks.Width - 700, 0);
        bramsAt = twoSlots.AppointmentViewsInfo.Single().AppointmentViewRect.Center.Offset(twoSlots.Frame.X, twoSlots.Frame.Y);
        Drag(blocks, bramsAt, new Point(blocks.Width + 50, bramsAt.Y));
        Assert.Equal((new DateTime(2025, 3, 8, 11, 0, 0), "C"), (bramsBooking.StartTime, bramsBooking.ResourceIds!.Single()));

        // Right to left, Amara's booking released 60 past the blocks' left end lands on the last day of the last
        // resource, Cleo's Saturday.
        var amarasBooking = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 11, 0, 0), EndTime = new DateTime(2025, 3, 5, 12, 0, 0), ResourceIds = new ObservableCollection<object> { "A" } };
        var rightToLeft = SchedulerOf((Element)LayOutPage(new ObservableCollection<SchedulerAppointment> { amarasBooking }, SchedulerView.Week, defaultRuler: true, AmaraBramAndCleo()));
        rightToLeft.FlowDirection = FlowDirection.RightToLeft;
        var amarasSlots = Find<DayAppointmentsView>(ShowScrolled(LayOut(rightToLeft)))!;
        var amarasAt = amarasSlots.AppointmentViewsInfo.Single().AppointmentViewRect.Center.Offset(amarasSlots.Frame.X, amarasSlots.Frame.Y);
        Drag((DayViewLayout)amarasSlots.Parent, amarasAt, new Point(-60, amarasAt.Y));
        Assert.Equal((new DateTime(2025, 3, 8, 11, 0, 0), "C"), (amarasBooking.StartTime, amarasBooking.ResourceIds!.Single()));

        // Left to right and right to left, in the day and the week (their hours scrolled 300 down), the week with Amara,
        // Bram and Cleo side by side, the timeline week (shown from Wednesday), the month and the week's all-day row (the
        // booking all-day, held by the row's timer), each with and without an appointment template: Bram's booking on
        // Wednesday 11:00, pressed at its centre, held and moved 2 right and 2 down, then 30 right and 40 down (the page
        // laid out after each move, as a platform does), has its copy where the finger holds it (where the booking is
        // drawn, moved as much) and the time label 20 above it.
        foreach (var (mirrored, templated) in new[] { (false, false), (true, false), (false, true), (true, true) })
        {
            foreach (var (schedulerView, resources, wholeDay) in new[] { (SchedulerView.Day, null, false), (SchedulerView.Week, null, false), (SchedulerView.Week, AmaraBramAndCleo(), false), (SchedulerView.TimelineWeek, null, false), (SchedulerView.Month, null, false), (SchedulerView.Week, null, true) })
            {
                var booking = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 11, 0, 0), EndTime = new DateTime(2025, 3, 5, 12, 0, 0), IsAllDay = wholeDay, ResourceIds = resources == null ? null : new ObservableCollection<object> { "B" } };
                var copyScheduler = SchedulerOf((Element)LayOutPage(new ObservableCollection<SchedulerAppointment> { booking }, schedulerView, defaultRuler: true, resources));
                copyScheduler.FlowDirection = mirrored ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                var page = ShowScrolled(LayOut(copyScheduler));
                var slots = Find<DayAppointmentsView>(page);
                ((IScrollViewController?)(slots?.Parent as DayViewLayout)?.Parent)?.SetScrolledPosition(0, 300);
                var drawn = Draw((IView)copyScheduler.SchedulerLayout);
                var shown = drawn.Fills.Single(f => f.Rect.Contains(drawn.Texts.Single(t => t.Text == "Booking").Rect.Center)).Rect;
                List<Rect>? rects = null;
                var month = Find<MonthAppointmentsView>(page);
                var row = wholeDay ? Find<AllDayAppointmentsView>(page) : null;
                var at = row != null ? row.GetAppointmentViewsInfo().Item1.Single().AppointmentViewRect.Center.Offset(row.Frame.X, row.Frame.Y) : slots?.AppointmentViewsInfo.Single().AppointmentViewRect.Center.Offset(slots.Frame.X, slots.Frame.Y) ?? (Find<TimelineAppointmentView>(page)?.CanSelectAppointment(booking, out rects) ?? month!.CanSelectAppointment(booking, out rects) ? rects![0].Center.Offset(month?.Frame.X ?? 0, month?.Frame.Y ?? 0) : default);
                var template = templated ? new DataTemplate(() => new Label()) : null;
                (copyScheduler.DaysView.AppointmentTemplate, copyScheduler.DaysView.AllDayAppointmentTemplate, copyScheduler.TimelineView.AppointmentTemplate, copyScheduler.MonthView.AppointmentTemplate) = (template, template, template, template);
                var layout = (IView?)row?.Parent ?? (IView?)slots?.Parent ?? (IView?)Find<TimelineViewLayout>(page) ?? Find<MonthViewLayout>(page)!;
                ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, PointerActions.Pressed, PointerDeviceType.Mouse, at));
                if (row != null)
                {
                    HoldAllDay((AllDayAppointmentsLayout)layout);
                }
                else
                {
                    ((ILongPressGestureListener)layout).OnLongPress(new LongPressEventArgs(at, GestureStatus.Started));
                }

                // Moved to the point given and laid out as a platform does (the drag view's content filling it): the centre
                // of the copy in the scheduler's layout (a template's view, none without one; measuring nothing headless,
                // it stands at its bounds' centre) and the label's top.
                (SchedulerView, bool, bool, string, double) Moved(float x, float y)
                {
                    ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, PointerActions.Moved, PointerDeviceType.Mouse, at.Offset(x, y)));
                    LayOut(copyScheduler);
                    var copy = copyScheduler.SchedulerLayout.Children.OfType<DragAppointmentView>().Single();
                    foreach (var view in new ICrossPlatformLayout[] { copy, (Layout)copy.Content })
                    {
                        view.CrossPlatformMeasure(((IView)view).Frame.Width, ((IView)view).Frame.Height);
                        view.CrossPlatformArrange(new Rect(Point.Zero, ((IView)view).Frame.Size));
                    }

                    var placed = ((Layout)copy.Content).Children.Select(c => (RectF)c.Frame.Offset(copy.Frame.X + copy.Content.Frame.X, copy.Frame.Y + copy.Content.Frame.Y)).ToList();
                    return (schedulerView, mirrored, templated, templated ? placed[0].Center.ToString() : "", Math.Round(placed[^1].Y, 3));
                }

                var copied = new[] { Moved(2, 2), Moved(30, 40) };
                ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, PointerActions.Released, PointerDeviceType.Mouse, at.Offset(30, 40)));
                Assert.Equal(new[] { (2, 2), (30, 40) }.Select(d => (schedulerView, mirrored, templated, templated ? shown.Offset(d.Item1, d.Item2).Center.ToString() : "", Math.Round(shown.Y + d.Item2 - 20, 3))), copied);
            }
        }

        // Pressed, held (as every drag starts), moved 100 right and released with a finger, then tapped with one where
        // pressed, in the week (its slots and its view header), the month and the timeline week: each tap raises Tapped,
        // as before the hold.
        foreach (var schedulerView in new[] { SchedulerView.Week, SchedulerView.Month, SchedulerView.TimelineWeek })
        {
            var page = ShowScrolled(LayOutPage(new ObservableCollection<SchedulerAppointment>(), schedulerView));
            var tapped = new List<SchedulerElement>();
            SchedulerOf((Element)page).Tapped += (s, e) => tapped.Add(e.Element);
            var slots = (IView?)Find<DayViewLayout>(page) ?? (IView?)Find<MonthViewLayout>(page) ?? Find<TimelineViewLayout>(page)!;
            foreach (var (layout, at) in new[] { (slots, new Point(150, 300)), (page, new Point(150, 20)) }.Take(schedulerView == SchedulerView.Week ? 2 : 1))
            {
                void Finger(PointerActions action, Point point) => ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, action, PointerDeviceType.Touch, point));
                Finger(PointerActions.Pressed, at);
                ((ILongPressGestureListener)layout).OnLongPress(new LongPressEventArgs(at, GestureStatus.Started));
                Finger(PointerActions.Moved, at.Offset(100, 0));
                Finger(PointerActions.Released, at.Offset(100, 0));
                Finger(PointerActions.Pressed, at);
                Finger(PointerActions.Released, at);
                ((ITapGestureListener)layout).OnTap(new TapEventArgs(at, 1));
            }

            Assert.Equal((schedulerView, schedulerView == SchedulerView.Week ? "SchedulerCell ViewHeader" : "SchedulerCell"), (schedulerView, string.Join(" ", tapped)));
        }

        return Task.CompletedTask;

        // Amara, Bram and Cleo, the resources of the side-by-side and timeline drags, new for each scheduler.
        static ObservableCollection<SchedulerResource> AmaraBramAndCleo() => new ObservableCollection<SchedulerResource> { new() { Id = "A", Name = "Amara" }, new() { Id = "B", Name = "Bram" }, new() { Id = "C", Name = "Cleo" } };
    }

    // Runs the work on the host's UI thread, as a shown page does (its timers dispatch there), until it ends: what it
    // threw, if anything.
    static Exception? OnTheHostsUIThread(Func<Task> work)
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-scheduler-" + Guid.NewGuid().ToString("N")));
        host.InstallServices();
        Exception? failure = null;
        host.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await work();
            }
            catch (Exception ex)
            {
                failure = ex;
            }
            finally
            {
                host.Dispatcher.Stop();
            }
        });
        var ui = new Thread(() => host.Dispatcher.Run(CancellationToken.None));
        ui.Start();
        ui.Join();
        return failure;
    }

    // Pressed, held, moved and released with the mouse, as a user drags an appointment, in the layout's coordinates.
    static void Drag(IView layout, Point from, Point to)
    {
        ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, PointerActions.Pressed, PointerDeviceType.Mouse, from));
        ((ILongPressGestureListener)layout).OnLongPress(new LongPressEventArgs(from, GestureStatus.Started));
        ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, PointerActions.Moved, PointerDeviceType.Mouse, to));
        ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, PointerActions.Released, PointerDeviceType.Mouse, to));
    }

    // Pressed in the all-day row, held (the row's hold timer elapsing: headless timers never tick, so its tick is run),
    // moved and released with the mouse, in the row's coordinates.
    static void DragAllDay(AllDayAppointmentsLayout row, Point from, Point to)
    {
        ((ITouchListener)row).OnTouch(new PointerEventArgs(1, PointerActions.Pressed, PointerDeviceType.Mouse, from));
        HoldAllDay(row);
        ((ITouchListener)row).OnTouch(new PointerEventArgs(1, PointerActions.Moved, PointerDeviceType.Mouse, to));
        ((ITouchListener)row).OnTouch(new PointerEventArgs(1, PointerActions.Released, PointerDeviceType.Mouse, to));
    }

    // The all-day row's hold timer elapsing after a press.
    static void HoldAllDay(AllDayAppointmentsLayout row) => typeof(AllDayAppointmentsLayout).GetMethod("LongPressTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(row, [null, EventArgs.Empty]);

    // The review, with the default time ruler, grabbed at its centre, dragged to the right edge and held there pages
    // the week forward each AutoNavigationDelay, and released there it lands on the Saturday of the week then shown,
    // at its time. Dragged again and held, the page then closed mid-gesture (no release comes; its handler goes, as
    // on a platform): the drag ends with it, and no later tick pages the scheduler it left (one did, threw on the
    // timer's thread and ended the process).
    [Fact]
    public void DragHeldAtTheEdge_EndsWhenThePageCloses()
    {
        var weeks = new List<DateTime>();
        int whenClosed = 0;
        DateTime? droppedOn = null, lastWeek = null;
        Assert.Null(OnTheHostsUIThread(async () =>
        {
            var review = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 4, 9, 15, 0), EndTime = new DateTime(2025, 3, 4, 10, 30, 0) };
            var dayView = (DayViewLayout)LayOutWeek(new ObservableCollection<SchedulerAppointment> { review }, defaultRuler: true).Parent;
            var scheduler = SchedulerOf(dayView);
            scheduler.DragDropSettings.AutoNavigationDelay = TimeSpan.FromMilliseconds(200);
            scheduler.ViewChanged += (s, e) => weeks.Add(e.NewVisibleDates![0]);
            var page = new ContentPage { Content = scheduler, Handler = new HostHandler() };
            var window = new Window(page);

            // Pressed on the review at its centre (in the day view's coordinates, the appointments view's place
            // beside the ruler added), held, and moved to the right edge, where it is held until the week has
            // paged forward (a busy machine's timer may be late): the point it is held at.
            async Task<Point> HeldAtTheEdge(DayViewLayout layout)
            {
                var appointmentsView = Find<DayAppointmentsView>(layout)!;
                var grabbed = appointmentsView.AppointmentViewsInfo.Single().AppointmentViewRect.Center.Offset(appointmentsView.Frame.X, appointmentsView.Frame.Y);
                var edge = new Point(698, grabbed.Y);
                ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, PointerActions.Pressed, PointerDeviceType.Mouse, grabbed));
                ((ILongPressGestureListener)layout).OnLongPress(new LongPressEventArgs(grabbed, GestureStatus.Started));
                ((ITouchListener)layout).OnTouch(new PointerEventArgs(1, PointerActions.Moved, PointerDeviceType.Mouse, edge));
                int before = weeks.Count;
                for (int wait = 0; wait < 50 && weeks.Count == before; wait++)
                    await Task.Delay(100);
                return edge;
            }

            var edge = await HeldAtTheEdge(dayView);
            // The week paged to is laid out, as a platform does, and the review released there.
            var shown = Find<DayViewLayout>(LayOut(scheduler))!;
            ((IView)shown).Measure(700, 1200);
            ((IView)shown).Arrange(new Rect(0, 0, 700, 1200));
            ((ITouchListener)dayView).OnTouch(new PointerEventArgs(1, PointerActions.Released, PointerDeviceType.Mouse, edge));
            (droppedOn, lastWeek) = (review.StartTime, weeks.Count == 0 ? null : weeks[^1]);

            await HeldAtTheEdge(shown);
            whenClosed = weeks.Count;
            window.Page = new ContentPage();
            page.Handler = null;
            await Task.Delay(1000);
        }));

        Assert.Equal(lastWeek?.AddDays(6).AddHours(9.25), droppedOn);
        Assert.True(whenClosed > 1);
        Assert.Equal(whenClosed, weeks.Count);
    }

    // The month and timeline pages get the visible appointments at the first layout, as the days views do: the month
    // places Wednesday's review in its cells, the timeline week from Wednesday 09:15 (1200 a day, 50 an hour), the
    // timeline month, shown from Wednesday, draws it across Wednesday's whole day cell at its left edge (50 a day,
    // below the 40-high header band) in white.
    [Fact]
    public void MonthAndTimelineViews_LayOutTheVisibleAppointments()
    {
        var review = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 5, 9, 15, 0), EndTime = new DateTime(2025, 3, 5, 10, 30, 0) };

        var month = Find<MonthAppointmentsView>(LayOutPage(new ObservableCollection<SchedulerAppointment> { review }, SchedulerView.Month))!;
        var timeline = Find<TimelineAppointmentView>(LayOutPage(new ObservableCollection<SchedulerAppointment> { review }, SchedulerView.TimelineWeek))!;

        Assert.True(month.CanSelectAppointment(review, out _));
        Assert.True(timeline.CanSelectAppointment(review, out var rects));
        Assert.Equal((4062.5, 62.5), (rects![0].X, rects[0].Width));

        // Shown inline, a tap on Wednesday (x 300-399, y 257-482) opens its list (laid out in its scroll view as a platform does, 24 in from
        // each side): the review's row is filled #6750A4 and holds its subject and time; a tap on it raises
        // MonthInlineAppointmentTapped once, with the review.
        var monthPage = (MonthViewLayout)month.Parent;
        var scheduler = SchedulerOf(monthPage);
        scheduler.MonthView.ShowAppointmentsInline = true;
        var tapped = new List<SchedulerAppointment?>();
        scheduler.MonthInlineAppointmentTapped += (s, e) => tapped.Add(e.Appointment);
        ((ITapGestureListener)monthPage).OnTap(new TapEventArgs(new Point(350, 300), 1));
        LayOut(scheduler);
        var list = Find<MonthInlineAppointmentView>(monthPage)!;
        ((IView)list).Measure(650, double.PositiveInfinity);
        ((IView)list).Arrange(new Rect(24, 0, 650, list.DesiredSize.Height));
        var drawn = Draw((IView)list.Parent);
        var row = drawn.Fills.Single().Rect;
        var format = scheduler.MonthView.MonthInlineViewStyle.TimeTextFormat;
        Assert.Equal(Color.FromArgb("#6750A4"), drawn.Fills.Single().Color);
        Assert.Equal(new[] { "Review", review.StartTime.ToString(format) + " - " + review.EndTime.ToString(format) }, drawn.Texts.Where(t => row.Contains(t.Rect.Center)).Select(t => t.Text));
        var origin = ((IView)list.Parent).Frame.Location.Offset(list.Frame.X, list.Frame.Y);
        ((ITapGestureListener)list).OnTap(new TapEventArgs(new Point(row.Center.X - origin.X, row.Center.Y - origin.Y), 1));
        Assert.Equal(new[] { review }, tapped);
        Assert.Equal(("Review", new RectF(0, 40, 50, 40), Colors.White), Draw(LayOutPage(new ObservableCollection<SchedulerAppointment> { review }, SchedulerView.TimelineMonth)).Texts.Single(t => t.Text == "Review"));
    }

    // A timeline week of 5 March 2025 with a stand-up Wednesday 10:00-11:30, shown from Wednesday 00:00 (x 3600 on the
    // timeline, 1200 a day): the slot view spans three pages around it and its lines stand every 50 px (an hour) on
    // the stand-up's scale; the 700-wide page shows the stand-up at 500 and, in the header band above the pieces (40
    // for the dates, 40 for the slot times), each date and each slot's time; a tap where the stand-up is drawn (as a
    // platform maps a touch into the shifted timeline) raises Tapped with it. With the caller's heights (ruler 30,
    // then view header 50) the dates, times and pieces move to them. Dragged, a booking lands under the finger in each
    // timeline view, and a held drag scrolls the page only near its edge. Shown from a date near the end of its range,
    // each timeline fills the page to its right edge.
    [Fact]
    public void TimelineWeek_DrawsItsSlotLinesAndHeaderBandOnTheAppointmentsScale()
    {
        var standup = new SchedulerAppointment { Subject = "Standup", StartTime = new DateTime(2025, 3, 5, 10, 0, 0), EndTime = new DateTime(2025, 3, 5, 11, 30, 0) };
        var page = LayOutPage(new ObservableCollection<SchedulerAppointment> { standup }, SchedulerView.TimelineWeek);
        var drawn = Draw(page);

        Assert.Equal((2900d, 2100d), (Find<TimelineView>(page)!.Frame.X, Find<TimelineView>(page)!.Frame.Width));
        var shown = drawn.Texts.Single(t => t.Text == "Standup").Rect;
        Assert.Equal(new RectF(500, 80, 75, 50), shown);
        Assert.True(new RectF(0, 0, (float)page.Frame.Width, (float)page.Frame.Height).Contains(shown));
        Assert.Equal(Enumerable.Range(1, 167).Select(i => (i * 50f) - 3600), drawn.Lines.Select(l => l.From.X));
        var texts = drawn.Texts.Select(t => (t.Text, t.Rect)).ToList();
        Assert.Contains(("Wed", new RectF(0, 0, 1200, 20)), texts);
        Assert.Contains(("5", new RectF(0, 20, 1200, 20)), texts);
        Assert.Contains(("10:00 AM", new RectF(500, 40, 50, 40)), texts);

        var tapped = new List<object?>();
        SchedulerOf((Element)page).Tapped += (s, e) => tapped.Add(e.Appointments?.SingleOrDefault());
        var layout = Find<TimelineViewLayout>(page)!;
        ((ITapGestureListener)layout).OnTap(new TapEventArgs(IntoTimeline(page, layout, shown.Center), 1));
        Assert.Equal(new object?[] { standup }, tapped);

        SchedulerOf((Element)page).TimelineView.TimeRulerHeight = 30;
        SchedulerOf((Element)page).TimelineView.ViewHeaderSettings.Height = 50;
        texts = Draw(page).Texts.Select(t => (t.Text, t.Rect)).ToList();
        Assert.Contains(("5", new RectF(0, 25, 1200, 25)), texts);
        Assert.Contains(("10:00 AM", new RectF(500, 50, 50, 30)), texts);
        Assert.Contains(("Standup", new RectF(500, 80, 75, 50)), texts);

        // In each timeline view, dragged through the layout's touch listener (at the page's points mapped into the
        // shifted timeline, as the tap above) 120 right, the stand-up lands on the slot under its moved left edge,
        // Wednesday 12:00, or in a month timeline (shown from Wednesday, 50 a day) on Friday at its time, and the drag
        // events are raised as in the days views (over a month timeline's day); pressed, held and released in place,
        // it stays.
        foreach (var (view, moved) in new[] { (SchedulerView.TimelineDay, new DateTime(2025, 3, 5, 12, 0, 0)), (SchedulerView.TimelineWeek, new DateTime(2025, 3, 5, 12, 0, 0)), (SchedulerView.TimelineWorkWeek, new DateTime(2025, 3, 5, 12, 0, 0)), (SchedulerView.TimelineMonth, new DateTime(2025, 3, 7, 10, 0, 0)) })
        {
            var dragged = new SchedulerAppointment { Subject = "Standup", StartTime = standup.StartTime, EndTime = standup.EndTime };
            var timeline = LayOutPage(new ObservableCollection<SchedulerAppointment> { dragged }, view);
            var at = Draw(timeline).Texts.Single(t => t.Text == "Standup").Rect.Center;
            var events = new List<string>();
            SchedulerOf((Element)timeline).AppointmentDragStarting += (s, e) => events.Add("starting " + e.Appointment!.Subject);
            SchedulerOf((Element)timeline).AppointmentDragOver += (s, e) => events.Add("over " + e.DragTime.ToString("ddd HH:mm"));
            SchedulerOf((Element)timeline).AppointmentDrop += (s, e) => events.Add("drop " + e.DropTime.ToString("ddd HH:mm"));
            var timelineLayout = Find<TimelineViewLayout>(timeline)!;
            Drag(timelineLayout, IntoTimeline(timeline, timelineLayout, at), IntoTimeline(timeline, timelineLayout, at));
            Assert.Equal(standup.StartTime, dragged.StartTime);
            Assert.Equal(new[] { "starting Standup" }, events);
            Drag(timelineLayout, IntoTimeline(timeline, timelineLayout, at), IntoTimeline(timeline, timelineLayout, ((Point)at).Offset(120, 0)));
            Assert.Equal((moved, moved.AddMinutes(90)), (dragged.StartTime, dragged.EndTime));
            Assert.Equal(new[] { "starting Standup", "starting Standup", "over " + (view == SchedulerView.TimelineMonth ? moved.Date : moved).ToString("ddd HH:mm"), "drop " + moved.ToString("ddd HH:mm") }, events);
        }

        // A drag held on the timeline week (as the page is shown, on the host's UI thread): held still after a move
        // within the drag's threshold and after one 120 right, the page stays; held 10 from its right edge, it scrolls
        // a slot right.
        var scrolls = new List<double>();
        Assert.Null(OnTheHostsUIThread(async () =>
        {
            var held = LayOutPage(new ObservableCollection<SchedulerAppointment> { new SchedulerAppointment { Subject = "Standup", StartTime = standup.StartTime, EndTime = standup.EndTime } }, SchedulerView.TimelineWeek);
            var heldLayout = Find<TimelineViewLayout>(held)!;
            var from = new Point(537.5 - heldLayout.TranslationX, 105);
            scrolls.Add(heldLayout.TranslationX);
            ((ITouchListener)heldLayout).OnTouch(new PointerEventArgs(1, PointerActions.Pressed, PointerDeviceType.Mouse, from));
            ((ILongPressGestureListener)heldLayout).OnLongPress(new LongPressEventArgs(from, GestureStatus.Started));
            foreach (var x in new[] { 2d, 120 })
            {
                ((ITouchListener)heldLayout).OnTouch(new PointerEventArgs(1, PointerActions.Moved, PointerDeviceType.Mouse, from.Offset(x, 0)));
                await Task.Delay(300);
                scrolls.Add(heldLayout.TranslationX);
            }

            // Its first step is kept as it is made, however many the wait holds.
            double? firstStep = null;
            heldLayout.PropertyChanged += (s, e) => firstStep ??= e.PropertyName == nameof(heldLayout.TranslationX) ? heldLayout.TranslationX : null;
            var nearEdge = new Point(690 - heldLayout.TranslationX, 105);
            ((ITouchListener)heldLayout).OnTouch(new PointerEventArgs(1, PointerActions.Moved, PointerDeviceType.Mouse, nearEdge));
            for (int wait = 0; wait < 50 && firstStep == null; wait++)
                await Task.Delay(100);
            scrolls.Add(firstStep ?? heldLayout.TranslationX);
            ((ITouchListener)heldLayout).OnTouch(new PointerEventArgs(1, PointerActions.Released, PointerDeviceType.Mouse, nearEdge));
        }));

        Assert.Equal(new[] { -3600d, -3600, -3600, -3650 }, scrolls);

        // A month timeline shown from Thursday 21 January 2027 (31 days of 50, 1550 wide) and the others from 22:00 of
        // a day at the end of their range: the page shows the timeline's end at its right edge (the month from Monday
        // 18th), its last slot line at 650 and its last date, slot and the booking in its last slot ending at 700; a
        // tap on that booking raises Tapped with it.
        foreach (var (view, shownFrom, booked) in new[] { (SchedulerView.TimelineDay, new DateTime(2027, 1, 21, 22, 0, 0), new DateTime(2027, 1, 21, 23, 0, 0)), (SchedulerView.TimelineWeek, new DateTime(2027, 1, 30, 22, 0, 0), new DateTime(2027, 1, 30, 23, 0, 0)), (SchedulerView.TimelineWorkWeek, new DateTime(2027, 1, 29, 22, 0, 0), new DateTime(2027, 1, 29, 23, 0, 0)), (SchedulerView.TimelineMonth, new DateTime(2027, 1, 21), new DateTime(2027, 1, 31, 8, 0, 0)) })
        {
            DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
            var show = new SchedulerAppointment { Subject = "Show", StartTime = booked, EndTime = booked.AddHours(1) };
            var scheduler = new SfScheduler { View = view, DisplayDate = shownFrom, AppointmentsSource = new ObservableCollection<SchedulerAppointment> { show } };
            var late = LayOut(scheduler);
            var lateDrawn = Draw(late);
            var booking = lateDrawn.Texts.Single(t => t.Text == "Show").Rect;
            Assert.Equal((650f, 700f, 700f), (lateDrawn.Lines.Max(l => l.From.X), lateDrawn.Texts.Max(t => t.Rect.Right), booking.Right));
            if (view == SchedulerView.TimelineMonth)
            {
                Assert.Equal((0f, 650f), (lateDrawn.Texts.Single(t => t.Text == "18").Rect.X, lateDrawn.Texts.Single(t => t.Text == "31").Rect.X));
            }

            var lateTapped = new List<object?>();
            scheduler.Tapped += (s, e) => lateTapped.Add(e.Appointments?.SingleOrDefault());
            var lateLayout = Find<TimelineViewLayout>(late)!;
            ((ITapGestureListener)lateLayout).OnTap(new TapEventArgs(IntoTimeline(late, lateLayout, booking.Center), 1));
            Assert.Equal(new object?[] { show }, lateTapped);
        }

        // Its slots fitted to the page (TimeIntervalWidth -1), a timeline day of Wednesday 22 August 2029 from 7 to 19
        // (twelve slots of 58.3) draws a noon surgery (12:10-13:40) at its time, left to right and right to left, and
        // the surgery dragged a slot later (right; left right to left) drops on 13:00.
        foreach (var direction in new[] { FlowDirection.LeftToRight, FlowDirection.RightToLeft })
        {
            DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
            var surgery = new SchedulerAppointment { Subject = "Noon surgery", StartTime = new DateTime(2029, 8, 22, 12, 10, 0), EndTime = new DateTime(2029, 8, 22, 13, 40, 0) };
            var fitted = new SfScheduler { View = SchedulerView.TimelineDay, DisplayDate = new DateTime(2029, 8, 22), FlowDirection = direction, AppointmentsSource = new ObservableCollection<SchedulerAppointment> { surgery } };
            (fitted.TimelineView.TimeIntervalWidth, fitted.TimelineView.StartHour, fitted.TimelineView.EndHour) = (-1, 7, 19);
            var fittedPage = LayOut(fitted);
            var piece = Draw(fittedPage).Texts.Single(t => t.Text == "Noon surgery").Rect;
            Assert.Equal((direction == FlowDirection.LeftToRight ? 301.4 : 311.1, 87.5), (Math.Round(piece.X, 1), Math.Round(piece.Width, 1)));
            var fittedLayout = Find<TimelineViewLayout>(fittedPage)!;
            Drag(fittedLayout, IntoTimeline(fittedPage, fittedLayout, piece.Center), IntoTimeline(fittedPage, fittedLayout, ((Point)piece.Center).Offset(direction == FlowDirection.LeftToRight ? 700 / 12d : -700 / 12d, 0)));
            Assert.Equal(new DateTime(2029, 8, 22, 13, 0, 0), surgery.StartTime);
        }

        // A point of the page mapped into the shifted timeline layout, as a platform maps a touch.
        static Point IntoTimeline(IView page, TimelineViewLayout layout, Point point) => point.Offset(-page.Frame.X - layout.Frame.X - layout.TranslationX, -page.Frame.Y - layout.Frame.Y - layout.TranslationY);
    }

    // A timeline week shown on today, from today's start: the current-time line (in CurrentTimeIndicatorBrush) stands
    // vertical at the current time, 50 an hour from the page's left edge.
    [Fact]
    public void TimelineWeek_DrawsTheCurrentTimeLineVerticalAtTheCurrentTime()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        var scheduler = new SfScheduler { View = SchedulerView.TimelineWeek, DisplayDate = DateTime.Today };
        var page = (TimelineViewControl)LayOut(scheduler);

        var line = Draw(page).Lines.Single(l => l.Color == ((SolidColorBrush)scheduler.TimelineView.CurrentTimeIndicatorBrush).Color);
        double now = DateTime.Now.TimeOfDay.TotalHours * 50;
        Assert.Equal(line.From.X, line.To.X);
        Assert.InRange(line.From.X, now - 1, now + 1);
    }

    // A laid-out week (columns 100 wide from Sunday 2 March) set right to left, as a caller's XAML sets it after the
    // constructor: the scheduler lays out right to left and a tap 150 from the left lands on Friday 7th, not Monday
    // 3rd, under the 7 its day header draws there (the dates from the right); set back left to right, it lands on
    // Monday again, the dates from the left. A timeline week shown from Wednesday 5th, set right to left before its
    // first layout or after it, shows Wednesday 00:00 at the page's right edge (a stand-up then ends at 700, under the
    // header's Wed, 5 and 12:00 AM: its dates and times read from the right), and left to right again at its left
    // edge. Right to left, on the host's UI thread (where a shown page's scroll ticks come), a timeline booking of
    // Wednesday 09:00-10:30 dragged 100 left (two hours later) lands on 11:00, and released 100 past the timeline's
    // left end, on its last slot, Saturday 23:00.
    [Fact]
    public void FlowDirection_SetOnALaidOutWeek_MirrorsWhereATapLands()
    {
        var dayView = (DayViewLayout)LayOutWeek(new ObservableCollection<SchedulerAppointment>()).Parent;
        var scheduler = SchedulerOf(dayView);
        var tapped = new List<(bool, DateTime?)>();
        var dates = new List<string>();
        scheduler.Tapped += (s, e) => tapped.Add((((ISchedulerCommon)scheduler).IsRTLLayout, e.Date));
        foreach (var direction in new[] { FlowDirection.RightToLeft, FlowDirection.LeftToRight })
        {
            scheduler.FlowDirection = direction;
            ((ITapGestureListener)dayView).OnTap(new TapEventArgs(new Point(150, 610), 1));
            dates.Add(string.Join(" ", Draw(DaysPageOf(dayView)).Texts.Where(t => t.Rect.Y == 30).OrderBy(t => t.Rect.X).Select(t => t.Text)));
        }

        Assert.Equal(new (bool, DateTime?)[] { (true, new DateTime(2025, 3, 7, 12, 0, 0)), (false, new DateTime(2025, 3, 3, 12, 0, 0)) }, tapped);
        Assert.Equal(new[] { "8 7 6 5 4 3 2", "2 3 4 5 6 7 8" }, dates);

        // Thursday's date tapped in the header, the timeline set to show one day, gives Thursday (the header's width
        // was taken from the timeline's day count, so the tap was lost).
        scheduler.TimelineView.NumberOfVisibleDays = 1;
        ((ITapGestureListener)DaysPageOf(dayView)).OnTap(new TapEventArgs(new Point(450, 30), 1));
        Assert.Equal((false, (DateTime?)new DateTime(2025, 3, 6)), tapped[^1]);

        foreach (var directions in new[] { new[] { FlowDirection.RightToLeft, FlowDirection.LeftToRight }, [FlowDirection.LeftToRight, FlowDirection.RightToLeft, FlowDirection.LeftToRight] })
        {
            DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
            var timeline = new SfScheduler { View = SchedulerView.TimelineWeek, DisplayDate = new DateTime(2025, 3, 5), AppointmentsSource = new ObservableCollection<SchedulerAppointment> { new() { Subject = "Stand-up", StartTime = new DateTime(2025, 3, 5), EndTime = new DateTime(2025, 3, 5, 1, 0, 0) } } };
            var ends = directions.Select(direction =>
            {
                timeline.FlowDirection = direction;
                var drawn = Draw(LayOut(timeline));
                var standUp = drawn.Texts.Single(t => t.Text == "Stand-up").Rect;
                return (standUp.Right, string.Join(" ", drawn.Texts.Where(t => t.Rect.Y < 80 && t.Rect.Left <= standUp.Left + 1 && standUp.Left + 1 < t.Rect.Right).Select(t => t.Text)));
            });
            Assert.Equal(directions.Select(d => (d == FlowDirection.RightToLeft ? 700f : 50f, "Wed 5 12:00 AM")), ends.ToList());
        }

        var starts = new List<DateTime>();
        Assert.Null(OnTheHostsUIThread(() =>
        {
            foreach (var pastTheEnd in new[] { false, true })
            {
                var booking = new SchedulerAppointment { Subject = "Booking", StartTime = new DateTime(2025, 3, 5, 9, 0, 0), EndTime = new DateTime(2025, 3, 5, 10, 30, 0) };
                var rightToLeft = SchedulerOf((Element)LayOutPage(new ObservableCollection<SchedulerAppointment> { booking }, SchedulerView.TimelineWeek));
                rightToLeft.FlowDirection = FlowDirection.RightToLeft;
                var layout = Find<TimelineViewLayout>(LayOut(rightToLeft))!;
                Assert.True(Find<TimelineAppointmentView>(layout)!.CanSelectAppointment(booking, out var rects));
                Drag(layout, rects![0].Center, pastTheEnd ? new Point(-100, rects[0].Center.Y) : rects[0].Center.Offset(-100, 0));
                starts.Add(booking.StartTime);
            }

            return Task.CompletedTask;
        }));
        Assert.Equal(new[] { new DateTime(2025, 3, 5, 11, 0, 0), new DateTime(2025, 3, 8, 23, 0, 0) }, starts);
    }

    // The month of 5 March 2025 (six rows from Sunday 23 February), its view header left at its default (32) and set to
    // 32 and 60: the day names fill the header band, each day number sits at the top of its cell, a line runs along the
    // top of each row, Wednesday 5th's stand-up shows in its cell below its number, a tap near the top of Wednesday's
    // first and fourth cells gives the 26th and the 19th, and the vertical month's header row takes the same height. In a
    // month view of today's month, today's number is drawn in the today colours on a circle.
    [Fact]
    public void MonthView_DrawsTheHeaderAndEachNumberInItsCell_AndTapsTheSameCells()
    {
        foreach (var setHeight in new[] { -1d, 32, 60 })
        {
            var page = LayOutPage(new ObservableCollection<SchedulerAppointment> { new() { Subject = "Standup", StartTime = new DateTime(2025, 3, 5, 10, 0, 0), EndTime = new DateTime(2025, 3, 5, 11, 30, 0) } }, SchedulerView.Month);
            var scheduler = SchedulerOf((Element)page);
            scheduler.MonthView.ViewHeaderSettings.Height = setHeight;
            LayOut(scheduler);
            var cells = Find<MonthAppointmentsView>(page)!.Frame;
            double header = cells.Y, cellHeight = cells.Height / 6;
            var drawn = Draw(page);

            Assert.Equal(setHeight == 60 ? 60 : 32, header);
            Assert.Equal(new[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" }, drawn.Texts.Where(t => t.Rect.Bottom <= header).Select(t => t.Text));
            var numbers = drawn.Texts.Where(t => int.TryParse(t.Text, out _)).ToList();
            Assert.Equal(42, numbers.Count);
            Assert.Equal(numbers.Select((t, i) => (i % 7) * 100f), numbers.Select(t => t.Rect.X));
            Assert.All(numbers.Select((t, i) => t.Rect.Y - (header + ((i / 7) * cellHeight) + 2)), offset => Assert.InRange(offset, -0.01, 0.01));
            Assert.All(numbers, n => Assert.True(n.Rect.Height > 0 && n.Rect.Height < cellHeight - 10));
            var standup = drawn.Texts.Single(t => t.Text == "Standup").Rect;
            Assert.True(standup.X >= 300 && standup.Right <= 400 && standup.Top > numbers[11].Rect.Bottom && standup.Bottom < header + (2 * cellHeight));
            Assert.Equal(Enumerable.Range(0, 6).Select(r => Math.Round(header + (r * cellHeight), 2)), drawn.Lines.Where(l => l.From.Y == l.To.Y).Select(l => Math.Round((double)l.From.Y, 2)).Distinct());

            var tapped = new List<DateTime?>();
            scheduler.Tapped += (s, e) => tapped.Add(e.Date);
            foreach (var row in new[] { 0, 3 })
            {
                ((ITapGestureListener)page).OnTap(new TapEventArgs(new Point(350, header + (row * cellHeight) + 10), 1));
            }

            Assert.Equal(new DateTime?[] { new DateTime(2025, 2, 26), new DateTime(2025, 3, 19) }, tapped);

            scheduler.MonthView.NavigationDirection = SchedulerMonthNavigationDirection.Vertical;
            LayOut(scheduler);
            Assert.Equal((50, header), (Find<VerticalMonthViewHeader>(scheduler.SchedulerLayout)!.Frame.Y, Find<VerticalMonthViewHeader>(scheduler.SchedulerLayout)!.Frame.Height));
            Assert.Equal(50 + header, scheduler.SchedulerLayout.Children.OfType<CustomSnapLayout>().Single().Frame.Y);
        }

        var todays = new SfScheduler { View = SchedulerView.Month };
        var drawnToday = Draw(LayOut(todays));
        var today = drawnToday.Texts.Single(t => t.Text == DateTime.Today.Day.ToString() && t.Color == todays.TodayTextStyle.TextColor);
        Assert.Contains(drawnToday.Fills, f => f.Rect.Center == today.Rect.Center && f.Color == ((SolidColorBrush)todays.TodayHighlightBrush).Color);
    }

    // Two resources set before the first layout, Alice and Bob, a review of Bob's on Wednesday and a meeting of both on
    // Tuesday. The timeline week shows their names in its resource column, a row each, each appointment in its resource's
    // row (the meeting in both); the week and month show them side by side over their columns, the week each appointment
    // in its resource's column, the month its grid in each resource's block and each appointment in its resource's block.
    // A tap on an appointment or a cell (Alice's, just above Bob's row; in the month her Friday 7th) raises Tapped with
    // the resource under it (the month with the date), and Carol added to the list later is shown at once, the review
    // still in Bob's row or column. (The page, and so its appointments, stands 50 below the drawn names, under the
    // header.) Then, with the default ruler, Bob's all-day gig on Wednesday and tour on Friday and Saturday too, and the
    // resources set after the first layout: the week, work week and day draw the dates of the view over each
    // resource's block, a day line at each date's left, and in the all-day row only the all-day bookings, each over its
    // own days in Bob's block; a tap on the drawn gig raises Tapped with it, Bob and its date and selects it (orange), and one on
    // Alice's all-day cell of that day then selects no appointment.
    [Fact]
    public void Resources_ShowTheirNamesAppointmentsAndTaps()
    {
        var review = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 5, 9, 15, 0), EndTime = new DateTime(2025, 3, 5, 10, 30, 0), ResourceIds = new ObservableCollection<object> { "B" } };
        var both = new SchedulerAppointment { Subject = "Both", StartTime = new DateTime(2025, 3, 4, 9, 0, 0), EndTime = new DateTime(2025, 3, 4, 10, 0, 0), ResourceIds = new ObservableCollection<object> { "A", "B" } };
        foreach (var schedulerView in new[] { SchedulerView.TimelineWeek, SchedulerView.Week, SchedulerView.Month })
        {
            var resources = new ObservableCollection<SchedulerResource> { new() { Id = "A", Name = "Alice" }, new() { Id = "B", Name = "Bob" } };
            var page = ShowScrolled(LayOutPage(new ObservableCollection<SchedulerAppointment> { review, both }, schedulerView, resources: resources));
            var scheduler = SchedulerOf((Element)page);
            var tapped = new List<SchedulerTappedEventArgs>();
            scheduler.Tapped += (s, e) => tapped.Add(e);
            RectF Name(string name) => Draw(scheduler.SchedulerLayout).Texts.Single(t => t.Text == name).Rect;
            if (schedulerView == SchedulerView.TimelineWeek)
            {
                var timeline = Find<TimelineAppointmentView>(page)!;
                Assert.Equal((0, 100), (Name("Alice").X, Name("Alice").Width));
                Assert.True(timeline.CanSelectAppointment(both, out var bothRects));
                Assert.True(timeline.CanSelectAppointment(review, out var reviewRects));
                Assert.Equal(new[] { Name("Alice").Y, Name("Bob").Y }, bothRects!.Select(r => (float)r.Y + 50));
                Assert.Equal(Name("Bob").Y, reviewRects![0].Y + 50);
                ((ITapGestureListener)Find<TimelineViewLayout>(page)!).OnTap(new TapEventArgs(reviewRects[0].Center, 1));
                ((ITapGestureListener)Find<TimelineViewLayout>(page)!).OnTap(new TapEventArgs(new Point(reviewRects[0].Center.X, bothRects[1].Y - 10), 1));
                Assert.Equal(Name("Bob").Bottom, Find<TimelineViewLayout>(page)!.Frame.Bottom + 50);
            }
            else if (schedulerView == SchedulerView.Week)
            {
                Assert.Equal(((0f, 350f), (350f, 350f)), ((Name("Alice").X, Name("Alice").Width), (Name("Bob").X, Name("Bob").Width)));
                var pieces = Find<DayAppointmentsView>(page)!.AppointmentViewsInfo;
                Assert.Equal(new[] { ("Both", 100d), ("Both", 450d), ("Review", 500d) }, pieces.Select(i => (i.Appointment!.Subject, i.AppointmentViewRect.X)).Order());
                ((ITapGestureListener)Find<DayViewLayout>(page)!).OnTap(new TapEventArgs(pieces.Single(i => i.Appointment == review).AppointmentViewRect.Center, 1));
                ((ITapGestureListener)Find<DayViewLayout>(page)!).OnTap(new TapEventArgs(new Point(175, 610), 1));
            }
            else
            {
                Assert.Equal(((0f, 350f), (350f, 350f)), ((Name("Alice").X, Name("Alice").Width), (Name("Bob").X, Name("Bob").Width)));
                var drawn = Draw(page);
                var numbers = drawn.Texts.Where(t => int.TryParse(t.Text, out _)).ToList();
                Assert.Equal(numbers.Take(42).Select(t => (t.Text, t.Rect.Y)), numbers.Skip(42).Select(t => (t.Text, t.Rect.Y)));
                Assert.Equal(numbers.Select((t, i) => (i / 42 * 350f) + (i % 7 * 50f)), numbers.Select(t => t.Rect.X));
                // The cells are 50 wide: the review's subject is trimmed.
                Assert.Equal(new[] { ("Both", 2), ("Both", 9), ("Revie..", 10) }, drawn.Texts.Where(t => t.Text is "Both" or "Revie..").Select(t => (t.Text, (int)(t.Rect.X / 50))).Order());
                var cells = Find<MonthAppointmentsView>(page)!.Frame;
                ((ITapGestureListener)page).OnTap(new TapEventArgs(drawn.Texts.Single(t => t.Text == "Revie..").Rect.Center, 1));
                ((ITapGestureListener)page).OnTap(new TapEventArgs(new Point(275, cells.Y + (cells.Height / 6 * 1.5)), 1));
                Assert.Equal(new[] { ("Bob", SchedulerElement.Appointment, (object?)review, new DateTime(2025, 3, 5)), ("Alice", SchedulerElement.SchedulerCell, null, new DateTime(2025, 3, 7)) }, tapped.Select(e => (e.Resource?.Name, e.Element, e.Appointments?.SingleOrDefault(), e.Date!.Value)));
            }

            if (schedulerView != SchedulerView.Month)
            {
                Assert.Equal(new[] { ("Bob", SchedulerElement.Appointment, (object?)review), ("Alice", SchedulerElement.SchedulerCell, null) }, tapped.Select(e => (e.Resource?.Name, e.Element, e.Appointments?.SingleOrDefault())));
            }

            resources.Add(new SchedulerResource { Id = "C", Name = "Carol" });
            Assert.True(Name("Carol").Y > Name("Bob").Y || Name("Carol").X > Name("Bob").X);
            if (schedulerView == SchedulerView.TimelineWeek)
            {
                Assert.True(Find<TimelineAppointmentView>(page)!.CanSelectAppointment(review, out var reviewRects));
                Assert.Equal(Name("Bob").Y, reviewRects![0].Y + 50, 3);
            }
            else if (schedulerView == SchedulerView.Week)
            {
                Assert.InRange(Find<DayAppointmentsView>(page)!.AppointmentViewsInfo.Single(i => i.Appointment == review).AppointmentViewRect.X, Name("Bob").X, Name("Bob").Right);
                var gig = new SchedulerAppointment { Subject = "Gig", StartTime = new DateTime(2025, 3, 5), EndTime = new DateTime(2025, 3, 5), IsAllDay = true, ResourceIds = new ObservableCollection<object> { "B" } };
                var tour = new SchedulerAppointment { Subject = "Tour", StartTime = new DateTime(2025, 3, 7), EndTime = new DateTime(2025, 3, 8), IsAllDay = true, ResourceIds = new ObservableCollection<object> { "B" } };
                foreach (var (daysView, days, allDay) in new[] { (SchedulerView.Week, "2 3 4 5 6 7 8", "Gig Bob 5, Tour Bob 7 8"), (SchedulerView.WorkWeek, "3 4 5 6 7", "Gig Bob 5, Tour Bob 7"), (SchedulerView.Day, "5", "Gig Bob 5") })
                {
                    var daysScheduler = SchedulerOf((Element)LayOutPage(new ObservableCollection<SchedulerAppointment> { review, both, gig, tour }, daysView, defaultRuler: true));
                    daysScheduler.ResourceView.Resources = resources;
                    var shown = ShowScrolled(LayOut(daysScheduler));
                    daysScheduler.Tapped += (s, e) => tapped.Add(e);
                    daysScheduler.SelectedAppointmentBackground = Brush.Orange;
                    var drawn = Draw(daysScheduler.SchedulerLayout);
                    var names = drawn.Texts.Where(t => t.Text is "Alice" or "Bob" or "Carol").ToList();
                    var dates = drawn.Texts.Where(t => int.TryParse(t.Text, out _)).OrderBy(t => t.Rect.X).ToList();
                    var columns = names.SelectMany(n => days.Split(' ').Select((d, i) => (d, Math.Round(n.Rect.X + (i * n.Rect.Width / days.Split(' ').Length), 1)))).ToList();
                    Assert.Equal(columns, dates.Select(d => (d.Text, Math.Round(d.Rect.X, 1))));
                    Assert.Equal(columns.Select(c => c.Item2), drawn.Lines.Where(l => l.From.X == l.To.X && l.To.Y - l.From.Y > 500).Select(l => Math.Round(l.From.X, 1)).Order());
                    var pieces = drawn.Texts.Where(t => drawn.Fills.Any(f => f.Rect == t.Rect)).ToList();
                    Assert.Equal(allDay, string.Join(", ", pieces.Select(t => $"{t.Text} {names.Single(n => n.Rect.Left < t.Rect.Center.X && t.Rect.Center.X < n.Rect.Right).Text} {string.Join(" ", dates.Where(d => t.Rect.Left < d.Rect.Center.X && d.Rect.Center.X < t.Rect.Right).Select(d => d.Text))}").Order()));
                    var row = Find<AllDayAppointmentsView>(shown)!;
                    var gigRect = row.GetAppointmentViewsInfo().Item1.Single(i => i.Appointment == gig).AppointmentViewRect;
                    ((ITapGestureListener)Find<ResourceHeaderLayout>(shown)!).OnTap(new TapEventArgs(new Point(gigRect.Center.X, gigRect.Center.Y + row.Frame.Y + Find<AllDayAppointmentsLayout>(shown)!.Frame.Y), 1));
                    Assert.Equal(("Bob", SchedulerElement.Appointment, (object?)gig, (DateTime?)gig.StartTime), (tapped[^1].Resource?.Name, tapped[^1].Element, tapped[^1].Appointments?.SingleOrDefault(), tapped[^1].Date));
                    Assert.Contains(Draw(Find<AllDayAppointmentsLayout>(shown)!).Fills, f => f.Color == Colors.Orange);
                    ((ITapGestureListener)Find<ResourceHeaderLayout>(shown)!).OnTap(new TapEventArgs(new Point(gigRect.Center.X - names[1].Rect.X + names[0].Rect.X, gigRect.Center.Y + row.Frame.Y + Find<AllDayAppointmentsLayout>(shown)!.Frame.Y), 1));
                    Assert.All(Draw(Find<AllDayAppointmentsLayout>(shown)!).Fills, f => Assert.Equal(Color.FromArgb("#6750A4"), f.Color));
                }
            }
        }
    }

    // The caller's own crews, set after the first layout and then their ResourceView.Mapping: laid out again (as a
    // platform does on the scheduler's invalidation), the timeline week and the week show their titles, and lay each
    // appointment out in its crew's row or column (the meeting of both in both); a tap on the review raises Tapped with
    // its crew.
    [Fact]
    public void MappedResources_SetAfterLayoutAreShown()
    {
        var review = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 5, 9, 15, 0), EndTime = new DateTime(2025, 3, 5, 10, 30, 0), ResourceIds = new ObservableCollection<object> { 2 } };
        var both = new SchedulerAppointment { Subject = "Both", StartTime = new DateTime(2025, 3, 4, 9, 0, 0), EndTime = new DateTime(2025, 3, 4, 10, 0, 0), ResourceIds = new ObservableCollection<object> { 1, 2 } };
        var crews = new ObservableCollection<Crew> { new() { Key = 1, Title = "Stage" }, new() { Key = 2, Title = "Sound" } };
        foreach (var schedulerView in new[] { SchedulerView.TimelineWeek, SchedulerView.Week })
        {
            var page = LayOutPage(new ObservableCollection<SchedulerAppointment> { review, both }, schedulerView);
            var scheduler = SchedulerOf((Element)page);
            scheduler.ResourceView.Resources = crews;
            scheduler.ResourceView.Mapping = new SchedulerResourceMapping { Id = nameof(Crew.Key), Name = nameof(Crew.Title) };
            LayOut(scheduler);
            ShowScrolled(page);
            var tapped = new List<SchedulerTappedEventArgs>();
            scheduler.Tapped += (s, e) => tapped.Add(e);
            var names = Draw(scheduler.SchedulerLayout).Texts.Where(t => t.Text is "Stage" or "Sound").ToDictionary(t => t.Text, t => t.Rect);
            if (schedulerView == SchedulerView.TimelineWeek)
            {
                var timeline = Find<TimelineAppointmentView>(page)!;
                Assert.Equal((0, 100), (names["Stage"].X, names["Stage"].Width));
                Assert.True(timeline.CanSelectAppointment(both, out var bothRects));
                Assert.True(timeline.CanSelectAppointment(review, out var reviewRects));
                Assert.Equal(new[] { names["Stage"].Y, names["Sound"].Y, names["Sound"].Y }, bothRects!.Concat(reviewRects!).Select(r => (float)r.Y + 50));
                ((ITapGestureListener)Find<TimelineViewLayout>(page)!).OnTap(new TapEventArgs(reviewRects![0].Center, 1));
            }
            else
            {
                Assert.Equal(((0f, 350f), (350f, 350f)), ((names["Stage"].X, names["Stage"].Width), (names["Sound"].X, names["Sound"].Width)));
                var pieces = Find<DayAppointmentsView>(page)!.AppointmentViewsInfo;
                Assert.Equal(new[] { ("Both", 100d), ("Both", 450d), ("Review", 500d) }, pieces.Select(i => (i.Appointment!.Subject, i.AppointmentViewRect.X)).Order());
                ((ITapGestureListener)Find<DayViewLayout>(page)!).OnTap(new TapEventArgs(pieces.Single(i => i.Appointment == review).AppointmentViewRect.Center, 1));
            }

            Assert.Same(crews[1], tapped.Single().Resource.DataItem);
        }
    }

    // An agenda view of March 2025 (400 wide, the phone layout, running to the end of April) lists Wednesday's review
    // in the week of 2 March. Its header band names the month in view: March from the first layout, April once the
    // view is scrolled to the week of 6 April. The week from 23 February, shown from the 1st, draws its week header,
    // then the month header "March 2025" (150 high, its default; 60 when set), then the 1st. A tap on the review raises
    // Tapped with it, one on Monday's day header with its date. The review then moved two weeks on is listed in the
    // week of 16 March, and no longer in the first; an appointment added to the source is listed, and the review
    // removed from it is not. An agenda loaded from Thursday 21 January 2027 (listed from Friday 1st, in the week of
    // Sunday 27 December) names January, February once scrolled to the week of 7 February, and January again once
    // scrolled back to the top, the month of the first day listed there.
    [Fact]
    public void AgendaView_ListsAnEditedAddedOrRemovedAppointment()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        var review = new SchedulerAppointment { Subject = "Review", StartTime = new DateTime(2025, 3, 5, 9, 15, 0), EndTime = new DateTime(2025, 3, 5, 10, 30, 0) };
        var scheduler = new SfScheduler { View = SchedulerView.Agenda, DisplayDate = new DateTime(2025, 3, 5), MaximumDateTime = new DateTime(2025, 4, 30), AppointmentsSource = new ObservableCollection<SchedulerAppointment> { review } };
        ((IView)scheduler).Measure(400, 2000);
        ((IView)scheduler).Arrange(new Rect(0, 0, 400, 2000));
        var scroll = Find<AgendaScrollView>(scheduler.SchedulerLayout)!;
        var weeks = Find<CustomAgendaStackLayout>(scroll)!.Children.Cast<AgendaWeekViewLayout>().ToList();
        Assert.Contains(review, weeks.Single(w => w.StartDate == new DateTime(2025, 3, 2)).GetAppointments());
        AgendaWeekViewLayout LaidOut(AgendaWeekViewLayout week)
        {
            ((IView)week).Measure(400, double.PositiveInfinity);
            ((IView)week).Arrange(new Rect(0, 0, 400, week.DesiredSize.Height));
            return week;
        }

        string Band() => ((Button)Find<HeaderPopUpView>(scheduler.SchedulerLayout)!.Content).Text;
        Assert.Equal("March 2025", Band());
        weeks.ForEach(w => LaidOut(w));
        ((IScrollViewController)scroll).SetScrolledPosition(0, weeks.TakeWhile(w => w.StartDate < new DateTime(2025, 4, 6)).Sum(w => w.DesiredSize.Height));
        Assert.Equal("April 2025", Band());

        var drawn = Draw(LaidOut(weeks[0]));
        Assert.Equal((new RectF(0, 30, 400, 150), 230d), (drawn.Texts.Single(t => t.Text == "March 2025").Rect, weeks[0].DesiredSize.Height));
        Assert.Equal(180, drawn.Texts.Single(t => t.Text == "Sat 01").Rect.Y);
        scheduler.AgendaView.MonthHeaderSettings.Height = 60;
        var firstWeek = (AgendaWeekViewLayout)Find<CustomAgendaStackLayout>(Find<AgendaScrollView>(scheduler.SchedulerLayout)!)!.Children[0];
        Assert.Equal(new RectF(0, 30, 400, 60), Draw(LaidOut(firstWeek)).Texts.Single(t => t.Text == "March 2025").Rect);

        var tapped = new List<(SchedulerElement, DateTime?, object?)>();
        scheduler.Tapped += (s, e) => tapped.Add((e.Element, e.Date, e.Appointments?.Single()));
        var secondWeek = LaidOut(weeks[1]);
        Assert.Contains(secondWeek.GestureRecognizers, g => g is TapGestureRecognizer);
        ((ITapGestureListener)secondWeek).OnTap(new TapEventArgs(new Point(200, 200), 1));
        ((ITapGestureListener)secondWeek).OnTap(new TapEventArgs(new Point(30, 100), 1));
        Assert.Equal(new (SchedulerElement, DateTime?, object?)[] { (SchedulerElement.Appointment, new DateTime(2025, 3, 5), review), (SchedulerElement.ViewHeader, new DateTime(2025, 3, 3), null) }, tapped);

        (review.StartTime, review.EndTime) = (new DateTime(2025, 3, 19, 9, 15, 0), new DateTime(2025, 3, 19, 10, 30, 0));

        Assert.Equal(new[] { new DateTime(2025, 3, 16) }, weeks.Where(w => w.GetAppointments().Contains(review)).Select(w => w.StartDate));

        var source = (ObservableCollection<SchedulerAppointment>)scheduler.AppointmentsSource;
        source.Add(new SchedulerAppointment { Subject = "Launch", StartTime = new DateTime(2025, 3, 6, 9, 0, 0), EndTime = new DateTime(2025, 3, 6, 10, 0, 0) });
        source.Remove(review);
        weeks = Find<CustomAgendaStackLayout>(Find<AgendaScrollView>(scheduler.SchedulerLayout)!)!.Children.Cast<AgendaWeekViewLayout>().ToList();
        Assert.Equal(["Launch"], weeks.SelectMany(w => w.GetAppointments()).Select(a => a.Subject));

        var radio = new SfScheduler { View = SchedulerView.Agenda, DisplayDate = new DateTime(2027, 1, 21), AppointmentsSource = new ObservableCollection<SchedulerAppointment> { new SchedulerAppointment { Subject = "News", StartTime = new DateTime(2027, 1, 21, 9, 0, 0), EndTime = new DateTime(2027, 1, 21, 10, 0, 0) } } };
        ((IView)radio).Measure(400, 800);
        ((IView)radio).Arrange(new Rect(0, 0, 400, 800));
        var radioScroll = Find<AgendaScrollView>(radio.SchedulerLayout)!;
        var radioWeeks = Find<CustomAgendaStackLayout>(radioScroll)!.Children.Cast<AgendaWeekViewLayout>().Select(LaidOut).ToList();
        var bands = new List<string> { ((Button)Find<HeaderPopUpView>(radio.SchedulerLayout)!.Content).Text };
        foreach (var y in new[] { radioWeeks.TakeWhile(w => w.StartDate < new DateTime(2027, 2, 7)).Sum(w => w.DesiredSize.Height), 0 })
        {
            ((IScrollViewController)radioScroll).SetScrolledPosition(0, y);
            bands.Add(((Button)Find<HeaderPopUpView>(radio.SchedulerLayout)!.Content).Text);
        }

        Assert.Equal(new[] { "January 2027", "February 2027", "January 2027" }, bands);
    }

    // A caller loading a week through QueryAppointmentsCommand sets ShowBusyIndicator while it loads and clears it
    // once the appointments are in: a running activity indicator (or the caller's BusyIndicatorTemplate) shows in the
    // scheduler meanwhile, then stops and hides. A template set or cleared after the first layout is the indicator of
    // the next load (here of the week from Monday).
    [Theory, InlineData(false), InlineData(true)]
    public void QueryAppointmentsCommand_ShowsARunningBusyIndicatorWhileItLoads(bool templated)
    {
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        var template = new DataTemplate(() => new Label { Text = "loading" });
        var scheduler = new SfScheduler { View = SchedulerView.Week, DisplayDate = new DateTime(2025, 3, 5), BusyIndicatorTemplate = templated ? template : null };
        bool Spinning() => scheduler.BusyIndicatorTemplate != null ? scheduler.SchedulerLayout.Children.OfType<Label>().SingleOrDefault() is { Text: "loading", IsVisible: true }
            : Find<ActivityIndicator>(scheduler.SchedulerLayout) is { IsRunning: true, Parent.Parent: VisualElement { IsVisible: true } };
        var spinningWhileLoading = new List<bool>();
        scheduler.QueryAppointmentsCommand = new Command(_ =>
        {
            scheduler.ShowBusyIndicator = true;
            spinningWhileLoading.Add(Spinning());
            scheduler.AppointmentsSource = new ObservableCollection<SchedulerAppointment> { new() { StartTime = new DateTime(2025, 3, 4, 9, 0, 0), EndTime = new DateTime(2025, 3, 4, 10, 0, 0) } };
            scheduler.ShowBusyIndicator = false;
        });

        ((IView)scheduler).Measure(700, 1400);
        ((IView)scheduler).Arrange(new Rect(0, 0, 700, 1400));
        scheduler.BusyIndicatorTemplate = templated ? null : template;
        scheduler.FirstDayOfWeek = DayOfWeek.Monday;

        Assert.Equal(new[] { true, true }, spinningWhileLoading);
        Assert.False(Spinning());
    }

    // An agenda with the busy indicator on, a shift listed each day from 1 March 2025: its maximum date lowered to
    // Saturday 29 March, the week still listed last is taller than the view, and the indicator shown meanwhile stops
    // and hides.
    [Fact]
    public void AgendaView_StopsTheBusyIndicatorOnceALoweredMaximumDateIsApplied()
    {
        bool? loaded = null, spinning = null;
        Assert.Null(OnTheHostsUIThread(async () =>
        {
            var shifts = Enumerable.Range(0, 60).Select(d => new SchedulerAppointment { Subject = "Shift", StartTime = new DateTime(2025, 3, 1, 9, 0, 0).AddDays(d), EndTime = new DateTime(2025, 3, 1, 10, 0, 0).AddDays(d) });
            var scheduler = new SfScheduler { View = SchedulerView.Agenda, DisplayDate = new DateTime(2025, 3, 5), ShowBusyIndicator = true, AppointmentsSource = new ObservableCollection<SchedulerAppointment>(shifts) };
            bool Spinning() => Find<ActivityIndicator>(scheduler.SchedulerLayout) is { IsRunning: true, Parent.Parent: VisualElement { IsVisible: true } };
            ((IView)scheduler).Measure(400, 300);
            ((IView)scheduler).Arrange(new Rect(0, 0, 400, 300));
            for (int wait = 0; wait < 50 && (Spinning() || Find<AgendaWeekViewLayout>(scheduler.SchedulerLayout) == null); wait++)
                await Task.Delay(100);
            loaded = !Spinning();

            scheduler.MaximumDateTime = new DateTime(2025, 3, 29);
            await Task.Delay(1000);
            spinning = Spinning();
        }));

        Assert.Equal((true, false), (loaded, spinning));
    }

    // The scheduler a laid-out view stands in.
    static SfScheduler SchedulerOf(Element view)
    {
        while (view is not SfScheduler)
        {
            view = view.Parent;
        }

        return (SfScheduler)view;
    }

    // The days page (view header, all-day row and time slots) a laid-out view stands in, and its all-day row.
    static DayViewControl DaysPageOf(Element view)
    {
        while (view is not DayViewControl)
        {
            view = view.Parent;
        }

        return (DayViewControl)view;
    }

    static AllDayAppointmentsView AllDayRowOf(Element view) => Find<AllDayAppointmentsView>(DaysPageOf(view))!;

    // The day and subject of each piece the week's all-day row shows, in order.
    static IEnumerable<string> ShownAllDay(Element view)
    {
        var allDay = AllDayRowOf(view);
        return allDay.GetAppointmentViewsInfo().Item1.Select(i => allDay.VisibleDates[i.StartIndex].ToString("dd ") + i.Appointment!.Subject).Order();
    }

    // Builds a week view (or the view given) of the week of 5 March 2025, 700 wide (time ruler, none or the default,
    // included), measured and arranged headless, and returns the day view's appointment layer of the visible week.
    static DayAppointmentsView LayOutWeek(ObservableCollection<SchedulerAppointment> appointments, SchedulerView schedulerView = SchedulerView.Week, bool defaultRuler = false)
    {
        var dayView = Find<DayViewLayout>(LayOutPage(appointments, schedulerView, defaultRuler))!;
        ((IView)dayView).Measure(700, 1200);
        ((IView)dayView).Arrange(new Rect(0, 0, 700, 1200));
        return Find<DayAppointmentsView>(dayView)!;
    }

    // A week view (as LayOutWeek) of a daily late show from Monday 24 February 22:30, half an hour, with no zone of its
    // own, in a scheduler with the TimeZone given (none: left unset). Seoul shows each at 07:30 the next day, Honolulu at
    // 12:30. Its exception list is then taken away (null; set before the zone, the zone's change would throw on it).
    static DayAppointmentsView LayOutLateShows(string? zone)
    {
        var show = new SchedulerAppointment { Subject = "Late show", StartTime = new DateTime(2025, 2, 24, 22, 30, 0), EndTime = new DateTime(2025, 2, 24, 23, 0, 0), RecurrenceRule = "FREQ=DAILY" };
        var view = LayOutWeek(new ObservableCollection<SchedulerAppointment> { show });
        if (zone != null)
        {
            SchedulerOf(view).TimeZone = TimeZoneInfo.FindSystemTimeZoneById(zone);
        }

        show.RecurrenceExceptionDates = null;
        return view;
    }

    // The start times the week's pieces show, in order; the piece shown on Thursday 6 March.
    static List<DateTime> Starts(DayAppointmentsView view) => view.AppointmentViewsInfo.Select(i => i.Appointment!.ActualStartTime).Order().ToList();

    static AppointmentViewInfo ThursdaysShow(DayAppointmentsView view) => view.AppointmentViewsInfo.Single(i => i.Appointment!.ActualStartTime.Day == 6);

    // A scheduler in the view of 5 March 2025, 700x1400 with no time ruler (or its default one), and the resources given
    // set before the first layout, laid out headless: its current page.
    static IView LayOutPage(ObservableCollection<SchedulerAppointment> appointments, SchedulerView schedulerView, bool defaultRuler = false, object? resources = null)
    {
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        var scheduler = new SfScheduler { View = schedulerView, DisplayDate = new DateTime(2025, 3, 5), AppointmentsSource = appointments };
        if (!defaultRuler)
        {
            scheduler.DaysView.TimeRulerWidth = 0;
        }

        scheduler.ResourceView.Resources = resources;
        return LayOut(scheduler);
    }

    // Lays a scheduler out headless at 700x1400 (again, as a platform does after a change): its current page.
    static IView LayOut(SfScheduler scheduler)
    {
        ((IView)scheduler).Measure(700, 1400);
        ((IView)scheduler).Arrange(new Rect(0, 0, 700, 1400));
        var pages = (CustomSnapLayout)scheduler.SchedulerLayout.Children.Single(c => c is CustomSnapLayout);
        return pages.Children[pages.CurrentChildIndex];
    }

    // Lays out a page's scrolled content (the days view's resource header and day view, the month's resource view)
    // 700 wide, as a platform's scroll view does (headless, none does).
    static IView ShowScrolled(IView page)
    {
        foreach (var (content, height) in new[] { ((IView?)Find<ResourceHeaderLayout>(page), 160d), (Find<DayViewLayout>(page), 1200), (Find<MonthResourceViewControl>(page), 1350) })
        {
            content?.Measure(700, height);
            content?.Arrange(new Rect(0, 0, 700, height));
        }

        return page;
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

        return view is IContentView { PresentedContent: IView content } ? Find<T>(content) : null;
    }

    // Draws every visible drawable view under the given one, parents first, each at its place in it (its frames'
    // offsets and translations, less a scroll view's scroll), on one canvas that records what is drawn, as a platform
    // draws a page.
    static DrawingRecorder Draw(IView view)
    {
        var canvas = DispatchProxy.Create<ICanvas, DrawingRecorder>();
        Draw(view, canvas, 0, 0);
        return (DrawingRecorder)(object)canvas;
    }

    static void Draw(IView view, ICanvas canvas, double x, double y)
    {
        if (view.Visibility != Visibility.Visible)
        {
            return;
        }

        x += view.Frame.X + view.TranslationX;
        y += view.Frame.Y + view.TranslationY;
        if (view is IDrawable drawable)
        {
            ((DrawingRecorder)(object)canvas).Origin = new PointF((float)x, (float)y);
            drawable.Draw(canvas, new RectF(0, 0, (float)view.Frame.Width, (float)view.Frame.Height));
        }

        if (view is IScrollView scroll)
        {
            x -= scroll.HorizontalOffset;
            y -= scroll.VerticalOffset;
        }

        foreach (var child in view is Microsoft.Maui.ILayout layout ? layout.ToList() : view is IContentView { PresentedContent: IView content } ? [content] : [])
        {
            Draw(child, canvas, x, y);
        }
    }

    /// <summary>An ICanvas that records the texts, fills and lines drawn on it, placed on the page, with their colours.</summary>
    public class DrawingRecorder : DispatchProxy
    {
        readonly Stack<(PointF Shift, Color? Fill, Color? Font, Color? Stroke)> saved = new();
        PointF shift;
        Color? fill, font, stroke;

        /// <summary>Where the view being drawn stands on the page.</summary>
        public PointF Origin { get; set; }

        public List<(string Text, RectF Rect, Color? Color)> Texts { get; } = new();

        public List<(RectF Rect, Color? Color)> Fills { get; } = new();

        public List<(PointF From, PointF To, Color? Color)> Lines { get; } = new();

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            float F(int i) => Convert.ToSingle(args![i]);
            RectF Placed(float x, float y, float width, float height) => new(Origin.X + shift.X + x, Origin.Y + shift.Y + y, width, height);
            switch (method!.Name)
            {
                case "set_FillColor": fill = (Color?)args![0]; break;
                case "set_FontColor": font = (Color?)args![0]; break;
                case "set_StrokeColor": stroke = (Color?)args![0]; break;
                case nameof(ICanvas.SetFillPaint): fill = (args![0] as SolidPaint)?.Color; break;
                case nameof(ICanvas.Translate): shift = new PointF(shift.X + F(0), shift.Y + F(1)); break;
                case nameof(ICanvas.SaveState): saved.Push((shift, fill, font, stroke)); break;
                case nameof(ICanvas.RestoreState) when saved.Count > 0: (shift, fill, font, stroke) = saved.Pop(); break;
                case nameof(ICanvas.DrawString) when args!.Length >= 6: Texts.Add(((string)args[0]!, Placed(F(1), F(2), F(3), F(4)), font)); break;
                case nameof(ICanvas.DrawString): Texts.Add(((string)args![0]!, Placed(F(1), F(2), 0, 0), font)); break;
                case nameof(ICanvas.FillRectangle) or "FillRoundedRectangle" or nameof(ICanvas.FillEllipse): Fills.Add((Placed(F(0), F(1), F(2), F(3)), fill)); break;
                // A path (the month's pieces, each corner rounded on its own) as the rectangle its points span.
                case nameof(ICanvas.FillPath): var points = ((PathF)args![0]!).Points.ToList(); Fills.Add((Placed(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X) - points.Min(p => p.X), points.Max(p => p.Y) - points.Min(p => p.Y)), fill)); break;
                case nameof(ICanvas.DrawLine): Lines.Add((Placed(F(0), F(1), 0, 0).Location, Placed(F(2), F(3), 0, 0).Location, stroke)); break;
            }

            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    // A meeting of a bound source, shown through an AppointmentMapping, keyed as a database row (0 until stored).
    sealed class Meeting
    {
        public int Id { get; set; }

        public string Title { get; set; } = string.Empty;

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public bool AllDay { get; set; }

        public string Rule { get; set; } = string.Empty;

        public int? SeriesId { get; set; }

        public ObservableCollection<DateTime>? Skipped { get; set; }

        public Color? Colour { get; set; }
    }

    // A crew of the caller's own, shown as a resource through a ResourceView.Mapping.
    sealed class Crew
    {
        public int Key { get; set; }

        public string Title { get; set; } = string.Empty;
    }

    sealed class InlineDispatcherProvider : IDispatcherProvider
    {
        public IDispatcher GetForCurrentThread() => new InlineDispatcher();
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

    sealed class IdleTimer : IDispatcherTimer
    {
        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; }

        public bool IsRunning { get; private set; }

#pragma warning disable CS0067 // never ticks: the test ends before an interval would pass
        public event EventHandler? Tick;
#pragma warning restore CS0067

        public void Start() => this.IsRunning = true;

        public void Stop() => this.IsRunning = false;
    }

    // Each row's text takes its own colour: in the timeline week Alice's name is drawn in her red and Bob's, with no
    // colour of his own, in the resource text colour; in the month's inline list of Wednesday 5th, its text colour left
    // to contrast (transparent), the lunch on light yellow in black and the gig on navy in white.
    [Fact]
    public void RowTexts_TakeTheirOwnRowsColour()
    {
        var resources = new ObservableCollection<SchedulerResource> { new() { Id = "A", Name = "Alice", Foreground = Brush.Red }, new() { Id = "B", Name = "Bob" } };
        var timeline = SchedulerOf((Element)ShowScrolled(LayOutPage(new ObservableCollection<SchedulerAppointment>(), SchedulerView.TimelineWeek, resources: resources)));
        Assert.Equal(new[] { Colors.Red, timeline.ResourceView.TextStyle.TextColor }, Draw(timeline.SchedulerLayout).Texts.Where(t => t.Text is "Alice" or "Bob").Select(t => t.Color));

        var lunch = new SchedulerAppointment { Subject = "Lunch", StartTime = new DateTime(2025, 3, 5, 12, 0, 0), EndTime = new DateTime(2025, 3, 5, 13, 0, 0), Background = new SolidColorBrush(Colors.LightYellow) };
        var gig = new SchedulerAppointment { Subject = "Gig", StartTime = new DateTime(2025, 3, 5, 20, 0, 0), EndTime = new DateTime(2025, 3, 5, 22, 0, 0), Background = new SolidColorBrush(Colors.Navy) };
        var month = LayOutPage(new ObservableCollection<SchedulerAppointment> { lunch, gig }, SchedulerView.Month);
        var scheduler = SchedulerOf((Element)month);
        scheduler.MonthView.ShowAppointmentsInline = true;
        scheduler.MonthView.MonthInlineViewStyle.TextStyle = new SchedulerTextStyle { TextColor = Colors.Transparent };
        ((ITapGestureListener)month).OnTap(new TapEventArgs(Draw(month).Texts.First(t => t.Text == "5").Rect.Center, 1));
        var list = Find<MonthInlineAppointmentView>(LayOut(scheduler))!;
        ((IView)list).Measure(700, 200);
        ((IView)list).Arrange(new Rect(0, 0, 700, 200));
        Assert.Equal(new[] { ("Lunch", Colors.Black), ("Gig", Colors.White) }, Draw(list).Texts.Where(t => t.Text is "Lunch" or "Gig").Select(t => (t.Text, t.Color)));
    }

    // In the week by resource, after a mouse press held on Bob's name (a long press) and released, a click on his name
    // raises Tapped.
    [Fact]
    public void ResourceHeader_AfterAMouseHold_TakesTheNextClick()
    {
        var resources = new ObservableCollection<SchedulerResource> { new() { Id = "A", Name = "Alice" }, new() { Id = "B", Name = "Bob" } };
        var page = ShowScrolled(LayOutPage(new ObservableCollection<SchedulerAppointment>(), SchedulerView.Week, resources: resources));
        var tapped = new List<string?>();
        SchedulerOf((Element)page).Tapped += (s, e) => tapped.Add(e.Resource?.Name);
        var header = Find<ResourceHeaderLayout>(page)!;
        var bob = (Point)Draw(header).Texts.Single(t => t.Text == "Bob").Rect.Center;
        ((ITouchListener)header).OnTouch(new PointerEventArgs(1, PointerActions.Pressed, PointerDeviceType.Mouse, bob));
        ((ILongPressGestureListener)header).OnLongPress(new LongPressEventArgs(bob, GestureStatus.Started));
        ((ITouchListener)header).OnTouch(new PointerEventArgs(1, PointerActions.Released, PointerDeviceType.Mouse, bob));
        ((ITouchListener)header).OnTouch(new PointerEventArgs(1, PointerActions.Pressed, PointerDeviceType.Mouse, bob));
        ((ITapGestureListener)header).OnTap(new TapEventArgs(bob, 1));
        Assert.Equal(new[] { "Bob" }, tapped);
    }

    // A QueryAppointmentsCommand of the event's type, whose CanExecute reads it (as Command<T> does), loads the week
    // shown (its CanExecute was handed the list of dates, so it loaded nothing).
    [Fact]
    public void QueryAppointmentsCommand_OfTheEventsType_LoadsTheWeekShown()
    {
        DispatcherProvider.SetCurrent(new InlineDispatcherProvider());
        var loaded = new List<DateTime>();
        var scheduler = new SfScheduler { View = SchedulerView.Week, DisplayDate = new DateTime(2025, 3, 5) };
        scheduler.QueryAppointmentsCommand = new Command<SchedulerQueryAppointmentsEventArgs>(e => loaded.Add(e.VisibleDates[0]), e => e.VisibleDates.Count == 7);
        LayOut(scheduler);
        Assert.Equal(new[] { new DateTime(2025, 3, 2) }, loaded);
    }

    // A bound daily stand-up whose Tuesday is a meeting of its own at 10:00: that Tuesday opened from the week, as
    // this occurrence, and renamed is saved into its meeting (the edit was lost).
    [Fact]
    public void EditorOnAChangedOccurrence_SavesItIntoItsMeeting()
    {
        var meetings = new ObservableCollection<Meeting>
        {
            new() { Id = 1, Title = "Stand-up", From = new DateTime(2025, 3, 3, 9, 0, 0), To = new DateTime(2025, 3, 3, 9, 30, 0), Rule = "FREQ=DAILY;COUNT=5", Skipped = new() { new DateTime(2025, 3, 4) } },
            new() { Id = 2, Title = "Stand-up", From = new DateTime(2025, 3, 4, 10, 0, 0), To = new DateTime(2025, 3, 4, 10, 30, 0), SeriesId = 1 },
        };
        var view = LayOutWeek(new ObservableCollection<SchedulerAppointment>());
        var scheduler = SchedulerOf(view);
        scheduler.AppointmentMapping = new SchedulerAppointmentMapping { Id = nameof(Meeting.Id), Subject = nameof(Meeting.Title), StartTime = nameof(Meeting.From), EndTime = nameof(Meeting.To), RecurrenceRule = nameof(Meeting.Rule), RecurrenceId = nameof(Meeting.SeriesId), RecurrenceExceptionDates = nameof(Meeting.Skipped) };
        scheduler.AppointmentsSource = meetings;
        Syncfusion.Maui.Popup.SfPopup Popup(string name) => (Syncfusion.Maui.Popup.SfPopup)typeof(AppointmentEditorController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(scheduler.AppointmentEditorController)!;
        var form = (Element)Popup("popup").ContentTemplate.CreateContent();

        ((IDoubleTapGestureListener)view.Parent).OnDoubleTap(new TapEventArgs(view.AppointmentViewsInfo.Single(i => i.Appointment!.ActualStartTime.Hour == 10).AppointmentViewRect.Center, 2));
        Popup("recurrenceEditPopup").AcceptCommand.Execute(null);
        form.FindByName<Entry>("subjectEntry").Text = "Tuesday's stand-up";
        Popup("popup").AcceptCommand.Execute(null);

        Assert.Equal(new[] { "Stand-up", "Tuesday's stand-up" }, meetings.Select(m => m.Title));
    }

    // A teal call on Monday and Tuesday reminding 5 minutes before (its 15-minute reminder dismissed), whose Tuesday, a
    // call of its own, dismissed the 5-minute one: the week shows both days' calls (laying it out threw, the series'
    // two reminders read against the Tuesday's one).
    [Fact]
    public void ChangedOccurrence_OfASeriesWithADismissedReminder_IsShown()
    {
        var call = new SchedulerAppointment { Id = 1, Subject = "Call", Background = Brush.Teal, StartTime = new DateTime(2025, 3, 3, 9, 0, 0), EndTime = new DateTime(2025, 3, 3, 9, 30, 0), RecurrenceRule = "FREQ=DAILY;COUNT=2", RecurrenceExceptionDates = new() { new DateTime(2025, 3, 4) }, Reminders = new() { new() { TimeBeforeStart = TimeSpan.FromMinutes(5) }, new() { TimeBeforeStart = TimeSpan.FromMinutes(15), IsDismissed = true } } };
        var tuesday = new SchedulerAppointment { Id = 2, RecurrenceId = 1, Subject = "Call", Background = Brush.Teal, StartTime = new DateTime(2025, 3, 4, 9, 0, 0), EndTime = new DateTime(2025, 3, 4, 9, 30, 0), Reminders = new() { new() { TimeBeforeStart = TimeSpan.FromMinutes(5), IsDismissed = true } } };

        var shown = Starts(LayOutWeek(new ObservableCollection<SchedulerAppointment> { call, tuesday }));

        Assert.Equal(new[] { new DateTime(2025, 3, 3, 9, 0, 0), new DateTime(2025, 3, 4, 9, 0, 0) }, shown);
    }
}
