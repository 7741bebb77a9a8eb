/*
 * Lays out and drives the parts of a scheduler control. A root layout places the header, the month
 * view header, the timeline resource column and the view content, and lets overlays fill the whole
 * area. A resource manager turns the resource source into resources. A reminder manager computes
 * alert times and checks them once a minute. The file also holds the tooltip, the scrolled
 * resource column, the view and calendar drop downs, and the busy indicator layout. Each part
 * keeps the scheduler or one of its interfaces and changes when the scheduler calls its Update
 * methods, mostly followed by InvalidateMeasure. For mapped reminders,
 * SetReminderPropertyAcessorInfo must run before GenerateReminders, and WireReminderEvents
 * registers reminders before TriggerReminder polls them.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Calendar;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Root layout of the scheduler: the header on top, the view content below it (with the timeline resource
    /// header on the leading side), and the overlays (drop downs, tooltip, busy indicator, drag view) over all.
    /// </summary>
    internal class SchedulerContentLayout : SchedulerLayout
    {
        /// <summary>
        /// Read in GetChildRect for the month view header height setting.
        /// </summary>
        readonly SfScheduler scheduler;
        /// <summary>
        /// Top offset for every child except the header itself; starts at the header view's height.
        /// </summary>
        double headerHeight;
        /// <summary>
        /// Width set aside for the resource column, but only while such a child is in Children.
        /// </summary>
        double resourceHeaderWidth;
        bool isRTL;

        internal SchedulerContentLayout(SfScheduler scheduler)
        {
            this.scheduler = scheduler;
            this.headerHeight = scheduler.HeaderView.Height;
        }

        internal void UpdateHeaderHeight(double height)
        {
            this.headerHeight = height;
            // Invalidating makes the next measure and arrange run GetChildRect again with the new
            // value; the same holds for the two setters below.
            this.InvalidateMeasure();
        }

        internal void UpdateResourceHeaderWidth(double width)
        {
            this.resourceHeaderWidth = width;
            this.InvalidateMeasure();
        }

        internal void UpdateFlowDirection(bool isRTL)
        {
            this.isRTL = isRTL;
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Example: bounds 0,0,800,600, header height 50, resource width 120, left to right: header
        /// (0,0,800,50), resource column (0,50,120,550), content (120,50,680,550). In right to left
        /// the column moves to x 680 and the content starts at x 0 with width 680.
        /// </summary>
        Rect GetChildRect(IView child, Rect bounds)
        {
            double contentTop = this.headerHeight;
            if (child is HeaderLayout)
            {
                return new Rect(bounds.X, bounds.Y, bounds.Width, this.headerHeight);
            }

            if (child is VerticalMonthViewHeader)
            {
                double height = SchedulerViewHelper.GetViewHeaderHeight(SchedulerView.Month, this.scheduler.MonthView.ViewHeaderSettings.Height);
                return new Rect(bounds.X, bounds.Y + contentTop, bounds.Width, height);
            }

            if (child is TimelineResourceHeaderControl)
            {
                double x = this.isRTL ? bounds.Right - this.resourceHeaderWidth : bounds.X;
                return new Rect(x, bounds.Y + contentTop, this.resourceHeaderWidth, Math.Max(0, bounds.Height - contentTop));
            }

            if (child is CustomSnapLayout || child is AgendaScrollView || child is ResourceViewContainer)
            {
                double top = contentTop;
                // The month view header band is added only when that child is present, so the
                // content starts beneath it.
                if (this.Children.Any(c => c is VerticalMonthViewHeader))
                {
                    top += SchedulerViewHelper.GetViewHeaderHeight(SchedulerView.Month, this.scheduler.MonthView.ViewHeaderSettings.Height);
                }

                bool hasResourceHeader = this.Children.Any(c => c is TimelineResourceHeaderControl);
                double left = hasResourceHeader && !this.isRTL ? this.resourceHeaderWidth : 0;
                double width = hasResourceHeader ? bounds.Width - this.resourceHeaderWidth : bounds.Width;
                // Math.Max keeps widths and heights at zero or more when the bounds are smaller
                // than the header and column.
                return new Rect(bounds.X + left, bounds.Y + top, Math.Max(0, width), Math.Max(0, bounds.Height - top));
            }

            // Any other child, such as an overlay, gets the whole bounds.
            return bounds;
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // Infinite constraints become 400 by 600, so the layout always reports a finite size,
            // equal to finite constraints.
            double width = double.IsFinite(widthConstraint) ? widthConstraint : 400;
            double height = double.IsFinite(heightConstraint) ? heightConstraint : 600;
            var bounds = new Rect(0, 0, width, height);
            foreach (IView child in this.Children)
            {
                var rect = this.GetChildRect(child, bounds);
                child.Measure(rect.Width, rect.Height);
            }

            return new Size(width, height);
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            foreach (IView child in this.Children)
            {
                var rect = this.GetChildRect(child, bounds);
                // A child with zero desired size in both directions is measured with its arranged
                // rectangle before Arrange.
                if (child.DesiredSize.Width == 0 && child.DesiredSize.Height == 0)
                {
                    child.Measure(rect.Width, rect.Height);
                }

                child.Arrange(rect);
            }

            return bounds.Size;
        }
    }

    /// <summary>
    /// The scheduler's resources made from its resource source (SchedulerResource items, or data items through
    /// the resource mapping), kept in step with the source's changes.
    /// </summary>
    internal class SchedulerResourceManager : IDisposable
    {
        readonly SfScheduler scheduler;

        internal SchedulerResourceManager(SfScheduler scheduler)
        {
            this.scheduler = scheduler;
            this.Resources = new List<SchedulerResource>();
            this.UpdateResources();
        }

        internal List<SchedulerResource> Resources { get; private set; }

        internal void UpdateResources()
        {
            // A new list is assigned rather than the old one cleared, so a list read earlier keeps
            // its old items.
            this.Resources = new List<SchedulerResource>();
            // A null or non-enumerable source leaves Resources empty.
            if (this.scheduler.ResourceView.Resources is not IEnumerable source)
            {
                return;
            }

            if (source is System.Collections.Specialized.INotifyCollectionChanged notify)
            {
                // Removing before adding keeps one subscription when this runs repeatedly,
                // including from the change handler.
                notify.CollectionChanged -= this.OnResourcesCollectionChanged;
                notify.CollectionChanged += this.OnResourcesCollectionChanged;
            }

            var mapping = this.scheduler.ResourceView.Mapping;
            foreach (var item in source)
            {
                // SchedulerResource items are used as they are; other non-null items are mapped
                // only when a mapping exists; null items are skipped.
                if (item is SchedulerResource resource)
                {
                    this.Resources.Add(resource);
                }
                else if (item != null && mapping != null)
                {
                    var type = item.GetType();
                    // Id stays null when the mapping's Id is empty or the property is not found;
                    // Name falls back to an empty string in the same cases.
                    var mapped = new SchedulerResource
                    {
                        Id = string.IsNullOrEmpty(mapping.Id) ? null! : SchedulerViewHelper.GetPropertyInfo(type, mapping.Id)?.GetValue(item)!,
                        Name = string.IsNullOrEmpty(mapping.Name) ? string.Empty : SchedulerViewHelper.GetPropertyInfo(type, mapping.Name)?.GetValue(item)?.ToString() ?? string.Empty,
                        DataItem = item,
                    };
                    this.Resources.Add(mapped);
                }
            }
        }

        void OnResourcesCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any change rebuilds the whole list, then the scheduler is told to refresh its
            // resource view settings.
            this.UpdateResources();
            ((IResourceViewInfo)this.scheduler).UpdateResourceViewSettingsChanged(true, true, true);
        }

        /// <summary>
        /// Takes the source as an argument, so any collection, not only the current one, can be
        /// detached.
        /// </summary>
        internal void UnwireResourceEvents(object? resources)
        {
            if (resources is System.Collections.Specialized.INotifyCollectionChanged notify)
            {
                notify.CollectionChanged -= this.OnResourcesCollectionChanged;
            }
        }

        public void Dispose()
        {
            // Detaches only from the source the scheduler holds now.
            this.UnwireResourceEvents(this.scheduler.ResourceView.Resources);
            this.Resources.Clear();
        }
    }

    /// <summary>
    /// Reminders of the appointments: the alert time of each reminder, and the alert raised for the reminders that
    /// are due while reminders are enabled.
    /// </summary>
    internal class SchedulerReminderManager : IDisposable
    {
        readonly IReminderInfo reminderInfo;
        /// <summary>
        /// Reminders checked by CheckReminders; added by WireReminderEvents and removed per
        /// appointment by UnWireReminderEvents.
        /// </summary>
        readonly List<SchedulerReminder> reminders = new List<SchedulerReminder>();
        /// <summary>
        /// Created on the first TriggerReminder call with reminders enabled, and reused after that.
        /// </summary>
        System.Timers.Timer? timer;
        /// <summary>
        /// Used by GenerateReminders for mapped reminder items; null means that field is not read.
        /// </summary>
        IPropertyAccessor? timeBeforeStartAccessor;
        IPropertyAccessor? isDismissedAccessor;

        internal SchedulerReminderManager(IReminderInfo reminderInfo)
        {
            this.reminderInfo = reminderInfo;
        }

        /// <summary>
        /// Caches the accessors of the mapped reminder fields from the first reminder data item of the source.
        /// </summary>
        internal void SetReminderPropertyAcessorInfo(IEnumerable appointmentsSource)
        {
            var mapping = this.reminderInfo.AppointmentMapping?.ReminderMapping;
            // Both the reminder mapping and the name of the reminders property are required.
            if (mapping == null || string.IsNullOrEmpty(this.reminderInfo.AppointmentMapping!.Reminders))
            {
                return;
            }

            // The first item with a non-empty reminder collection decides both accessors, which
            // are then used for every mapped reminder item; if none is found, the accessors keep
            // their earlier values.
            foreach (var item in appointmentsSource)
            {
                if (item == null || SchedulerViewHelper.GetPropertyInfo(item.GetType(), this.reminderInfo.AppointmentMapping.Reminders)?.GetValue(item) is not IEnumerable itemReminders)
                {
                    continue;
                }

                var first = itemReminders.Cast<object>().FirstOrDefault();
                if (first == null)
                {
                    continue;
                }

                var type = first.GetType();
                var timeProperty = string.IsNullOrEmpty(mapping.TimeBeforeStart) ? null : SchedulerViewHelper.GetPropertyInfo(type, mapping.TimeBeforeStart);
                var dismissedProperty = string.IsNullOrEmpty(mapping.IsDismissed) ? null : SchedulerViewHelper.GetPropertyInfo(type, mapping.IsDismissed);
                // An accessor stays null when its mapped name is empty or the property is not
                // found.
                this.timeBeforeStartAccessor = timeProperty == null ? null : Syncfusion.Maui.ScheduleAppointment.FastReflectionCaches.PropertyAccessorCache.Get(timeProperty);
                this.isDismissedAccessor = dismissedProperty == null ? null : Syncfusion.Maui.ScheduleAppointment.FastReflectionCaches.PropertyAccessorCache.Get(dismissedProperty);
                return;
            }
        }

        /// <summary>
        /// Makes the appointment's reminders from a list of reminders or of mapped reminder data items.
        /// </summary>
        internal void GenerateReminders(IList reminderItems, SchedulerAppointment appointment)
        {
            // A new collection each time, which replaces the appointment's reminders.
            var generated = new ObservableCollection<SchedulerReminder>();
            foreach (var item in reminderItems)
            {
                SchedulerReminder reminder;
                if (item is SchedulerReminder schedulerReminder)
                {
                    reminder = schedulerReminder;
                }
                else
                {
                    // For mapped items the fields are copied only when the accessor returns a
                    // TimeSpan or a bool; otherwise the reminder keeps its defaults.
                    reminder = new SchedulerReminder { DataItem = item };
                    if (this.timeBeforeStartAccessor?.GetValue(item) is TimeSpan timeBeforeStart)
                    {
                        reminder.TimeBeforeStart = timeBeforeStart;
                    }

                    if (this.isDismissedAccessor?.GetValue(item) is bool isDismissed)
                    {
                        reminder.IsDismissed = isDismissed;
                    }
                }

                // Existing SchedulerReminder instances are reused and pointed at this appointment.
                reminder.Appointment = appointment;
                // Example: start 10:00 with TimeBeforeStart of 15 minutes gives an alert time of
                // 9:45.
                reminder.AlertTime = appointment.StartTime - reminder.TimeBeforeStart;
                generated.Add(reminder);
            }

            appointment.Reminders = generated;
        }

        /// <summary>
        /// Copies a reminder for another appointment, sharing its DataItem and computing the alert
        /// time from that appointment's start.
        /// </summary>
        internal SchedulerReminder CloneSchedulerReminder(SchedulerAppointment appointment, SchedulerReminder reminder)
        {
            return new SchedulerReminder
            {
                TimeBeforeStart = reminder.TimeBeforeStart,
                IsDismissed = reminder.IsDismissed,
                Appointment = appointment,
                AlertTime = appointment.StartTime - reminder.TimeBeforeStart,
                DataItem = reminder.DataItem,
            };
        }

        /// <summary>
        /// The reminders edited in the editor replace the appointment's (or data item's appointment's) reminders.
        /// </summary>
        internal void UpdateCustomReminder(ObservableCollection<SchedulerReminder>? editedReminders, object? appointmentOrData)
        {
            // Accepts an appointment or a data item; a data item is matched by reference to an
            // appointment's DataItem. Nothing happens if either argument is null or no appointment
            // matches.
            var appointment = appointmentOrData as SchedulerAppointment ?? this.reminderInfo.Appointments.FirstOrDefault(a => a.DataItem == appointmentOrData);
            if (appointment == null || editedReminders == null)
            {
                return;
            }

            // The new reminders are registered right away, so CheckReminders sees them.
            this.GenerateReminders(editedReminders, appointment);
            this.WireReminderEvents(appointment);
        }

        internal void WireReminderEvents(SchedulerAppointment appointment)
        {
            if (appointment.Reminders == null)
            {
                return;
            }

            foreach (var reminder in appointment.Reminders)
            {
                // An existing Appointment is kept; the alert time is recomputed so a moved start
                // takes effect.
                reminder.Appointment ??= appointment;
                reminder.AlertTime = appointment.StartTime - reminder.TimeBeforeStart;
                // The Contains check keeps repeated wiring from adding duplicates.
                if (!this.reminders.Contains(reminder))
                {
                    this.reminders.Add(reminder);
                }
            }
        }

        internal void UnWireReminderEvents(object item)
        {
            var appointment = item as SchedulerAppointment ?? this.reminderInfo.Appointments.FirstOrDefault(a => a.DataItem == item);
            if (appointment != null)
            {
                // Removes every registered reminder that points to this appointment.
                this.reminders.RemoveAll(r => r.Appointment == appointment);
            }
        }

        /// <summary>
        /// Raises the alert for the due reminders that are not dismissed, and checks again every minute.
        /// </summary>
        internal void TriggerReminder()
        {
            // While reminders are disabled, nothing is checked and the timer is not started.
            if (!this.reminderInfo.EnableReminder)
            {
                return;
            }

            // Checks once now, then each time the timer fires.
            this.CheckReminders();
            if (this.timer == null)
            {
                // AutoReset makes the timer fire every minute until it is stopped.
                this.timer = new System.Timers.Timer(TimeSpan.FromMinutes(1).TotalMilliseconds) { AutoReset = true };
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the check and the
                // alert event run off the calling thread.
                this.timer.Elapsed += (s, e) => this.CheckReminders();
            }

            this.timer.Start();
        }

        void CheckReminders()
        {
            DateTime now = DateTime.Now;
            // Due means not dismissed, alert time reached, and appointment not ended. Example:
            // alert 9:45, end 11:00, now 10:30 is due; at 11:01 it is not. Nothing here marks a
            // reminder as handled, so it is included at each check until IsDismissed is set or the
            // appointment ends.
            var due = this.reminders.Where(r => !r.IsDismissed && r.AlertTime <= now && r.Appointment != null && r.Appointment.EndTime >= now).ToList();
            if (due.Count > 0)
            {
                // The event is raised only when at least one reminder is due, with a read-only
                // view of a fresh list.
                this.reminderInfo.RaiseReminderAlertOpening(new ReminderAlertOpeningEventArgs { Reminders = new ReadOnlyCollection<SchedulerReminder>(due) });
            }
        }

        internal void StopReminderTimer()
        {
            // Stopping keeps the timer, so a later TriggerReminder restarts it.
            this.timer?.Stop();
        }

        public void Dispose()
        {
            this.StopReminderTimer();
            // After Dispose the timer is null, so a later TriggerReminder would build a new one.
            this.timer?.Dispose();
            this.timer = null;
            this.reminders.Clear();
        }
    }

    /// <summary>
    /// Tooltip of an appointment: its subject and time.
    /// </summary>
    internal class SchedulerToolTipView : SfTooltip
    {
        readonly SfScheduler scheduler;

        internal SchedulerToolTipView(SfScheduler scheduler)
        {
            this.scheduler = scheduler;
        }

        /// <summary>
        /// The text is the subject, then the start and end in the current culture's general short
        /// date and time format; colors and font come from the tooltip settings.
        /// </summary>
        internal void SetToolTipContent(SchedulerAppointment appointment)
        {
            this.Content = new Label
            {
                Text = appointment.Subject + Environment.NewLine + appointment.StartTime.ToString("g") + " - " + appointment.EndTime.ToString("g"),
                TextColor = this.scheduler.AppointmentToolTipSettings.TextStyle.TextColor,
                FontSize = this.scheduler.AppointmentToolTipSettings.TextStyle.FontSize,
                Background = this.scheduler.AppointmentToolTipSettings.Background,
            };
        }

        internal void Show(Rect bounds, Rect targetRect)
        {
            this.Show(targetRect, false);
        }
    }

    /// <summary>
    /// Column of resource names beside the timeline views, scrolled with the time slots.
    /// </summary>
    internal class TimelineResourceHeaderControl : SchedulerLayout, IScrollYPosition
    {
        readonly ISchedulerViewInfo schedulerViewInfo;
        readonly ResourceHeaderView resourceView;
        /// <summary>
        /// Vertical offset of the time slots, subtracted from the resource view's top on arrange.
        /// </summary>
        double scrollOffset;

        internal TimelineResourceHeaderControl(SfScheduler scheduler)
        {
            this.schedulerViewInfo = scheduler;
            this.resourceView = new ResourceHeaderView(scheduler, this, node => { }, true, null);
            this.Add(this.resourceView);
            // Clipping hides the parts of the taller resource view scrolled outside this column.
            this.ClipToBounds = true;
        }

        /// <summary>
        /// Only the y position is passed on, so the column follows the time slots' vertical scroll.
        /// </summary>
        void IScrollYPosition.ScrollTo(double yPosition, double nodeHeight)
        {
            this.UpdateScrollOffset(yPosition);
        }

        internal void UpdateScrollOffset(double offset)
        {
            this.scrollOffset = offset;
            this.InvalidateMeasure();
        }

        internal void InvalidateLayoutMeasure(bool isCollectionChanged = false)
        {
            this.resourceView.InvalidateViewMeasure(isCollectionChanged);
            this.InvalidateMeasure();
        }

        internal void InvalidateDrawView()
        {
            this.resourceView.InvalidateDrawable();
        }

        internal void UpdatePropertyChanges(string propertyName)
        {
            this.resourceView.InvalidateDrawable();
        }

        internal bool ContainsMonthViewHeader(VerticalMonthViewHeader header)
        {
            return this.Contains(header);
        }

        internal void RemoveMonthViewHeader(VerticalMonthViewHeader header)
        {
            this.Remove(header);
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            // Example: bounds height 400 and total resource height 900 give a child 900 high; with
            // a timeline header height of 50 and offset 300 its top is at y + 50 - 300, that is
            // 250 above the column.
            double height = Math.Max(bounds.Height, ResourceViewHelper.GetTimelineResourceTotalHeight(this.schedulerViewInfo));
            foreach (IView child in this.Children)
            {
                child.Arrange(new Rect(bounds.X, bounds.Y + SchedulerViewHelper.GetTimelineHeaderLayoutHeight(this.schedulerViewInfo) - this.scrollOffset, bounds.Width, height));
            }

            return bounds.Size;
        }
    }

    /// <summary>
    /// Drop down list of the allowed views, opened from the header.
    /// </summary>
    internal class SchedulerAllowedViewsDropDown : SchedulerLayout, IDisposable
    {
        readonly SfScheduler scheduler;
        /// <summary>
        /// Holds one button per allowed view.
        /// </summary>
        readonly VerticalStackLayout list = new VerticalStackLayout();

        internal SchedulerAllowedViewsDropDown(SfScheduler scheduler)
        {
            this.scheduler = scheduler;
            // Hidden until Open.
            this.IsVisible = false;
            this.Add(this.list);
            this.UpdateDropDownItemSource();
        }

        internal void Open()
        {
            // Rebuilt on each open, so changes to AllowedViews and the header background show up.
            this.UpdateDropDown();
            this.IsVisible = true;
        }

        internal void Close()
        {
            this.IsVisible = false;
        }

        internal void UpdateDropDown()
        {
            this.UpdateDropDownItemSource();
            this.UpdateStyle();
        }

        /// <summary>
        /// One item per allowed view; choosing one shows that view.
        /// </summary>
        internal void UpdateDropDownItemSource()
        {
            // Cleared first so repeated calls do not add duplicate buttons.
            this.list.Children.Clear();
            foreach (var allowedView in SchedulerViewHelper.GetAllowedViewCollection(this.scheduler.AllowedViews))
            {
                // The view is a fresh local in each iteration, so each button's handler sets its
                // own view.
                var view = SchedulerViewHelper.GetSchedulerViewFromAllowedView(allowedView);
                // The button shows the allowed view's enum name.
                var item = new Button { Text = allowedView.ToString() };
                item.Clicked += (s, e) =>
                {
                    this.scheduler.View = view;
                    this.Close();
                };
                this.list.Children.Add(item);
            }
        }

        internal void UpdateDropDownLayoutFlowDirection()
        {
            this.FlowDirection = this.scheduler.FlowDirection;
        }

        internal void UpdateStyle()
        {
            this.Background = this.scheduler.HeaderView.Background;
        }

        public void Dispose()
        {
            this.list.Children.Clear();
        }
    }

    /// <summary>
    /// Calendar drop down of the header, to pick the date the scheduler shows.
    /// </summary>
    internal class SchedulerCalendarDropDown : SchedulerLayout, IDisposable
    {
        readonly SfScheduler scheduler;
        readonly SfCalendar calendar = new SfCalendar();
        /// <summary>
        /// Kept here and changed by UpdateMinDate and UpdateMaxDate, to reject picks outside the
        /// scheduler's range.
        /// </summary>
        DateTime minimumDate;
        DateTime maximumDate;

        internal SchedulerCalendarDropDown(SfScheduler scheduler)
        {
            this.scheduler = scheduler;
            this.IsVisible = false;
            this.minimumDate = scheduler.MinimumDateTime;
            this.maximumDate = scheduler.MaximumDateTime;
            this.calendar.SelectionChanged += this.OnCalendarSelectionChanged;
            this.Add(this.calendar);
        }

        /// <summary>
        /// A picked date inside the scheduler's date range becomes its display date.
        /// </summary>
        void OnCalendarSelectionChanged(object? sender, CalendarSelectionChangedEventArgs e)
        {
            // Only the date parts are compared, so a minimum late in a day still allows that day.
            // A pick outside the range or a cleared selection leaves the drop down open and the
            // display date unchanged.
            if (this.calendar.SelectedDate is DateTime date && date.Date >= this.minimumDate.Date && date.Date <= this.maximumDate.Date)
            {
                this.scheduler.DisplayDate = date;
                this.Close();
            }
        }

        internal void Open(DateTime displayDate)
        {
            // The calendar moves to the given date before it is shown.
            this.UpdateHeaderDisplayDate(displayDate);
            this.IsVisible = true;
        }

        internal void Close()
        {
            this.IsVisible = false;
        }

        internal DateTime GetDisplayDate()
        {
            return this.calendar.DisplayDate;
        }

        internal void UpdateHeaderDisplayDate(DateTime date)
        {
            this.calendar.DisplayDate = date;
        }

        internal void UpdateMinDate(DateTime date)
        {
            this.minimumDate = date;
        }

        internal void UpdateMaxDate(DateTime date)
        {
            this.maximumDate = date;
        }

        /// <summary>
        /// The calendar stand-in always starts its weeks on Sunday; nothing to pass on.
        /// </summary>
        internal void UpdateFirstDayOfWeek(DayOfWeek firstDayOfWeek)
        {
        }

        internal void UpdateCalendarIdentifier(CalendarType calendarType)
        {
            // Converts by numeric value, so each CalendarType maps to the CalendarIdentifier with
            // the same underlying number.
            this.calendar.Identifier = (CalendarIdentifier)(int)calendarType;
        }

        internal void UpdateCalendarFlowDirection(bool isRTL)
        {
            this.calendar.FlowDirection = isRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        public void Dispose()
        {
            // Detaches the selection handler that the constructor attached.
            this.calendar.SelectionChanged -= this.OnCalendarSelectionChanged;
        }
    }

    /// <summary>
    /// Holds the default busy indicator below the header.
    /// </summary>
    internal class SchedulerBusyIndicatorLayout : SchedulerLayout
    {
        internal SchedulerBusyIndicatorLayout(double topPadding)
        {
            // Only the top is padded; UpdateTopPadding replaces the whole Thickness, so the other
            // sides stay zero.
            this.Padding = new Thickness(0, topPadding, 0, 0);
        }

        internal void UpdateTopPadding(double topPadding)
        {
            this.Padding = new Thickness(0, topPadding, 0, 0);
        }
    }

    internal class BusyIndicatorStackLayout : StackLayout
    {
    }
}
