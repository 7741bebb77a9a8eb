using System;
using System.Linq;
using Syncfusion.Maui.Scheduler.Internals;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System.Net.Mime;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Graphics.Text;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Specifies options for how recurring appointments can be edited in the scheduler. 
    /// </summary>
    public enum RecurringAppointmentEditMode
    {
        /// <summary>
        /// Gets or sets the recurring mode based on user selection.
        /// </summary>
        User,

        /// <summary>
        /// Saves the modification only for the occurrence, saving the changes for the occurrence.
        /// </summary>
        Occurrence,

        /// <summary>
        /// Updates changes applied to all occurrences in the series.
        /// </summary>
        Series,
    }

    /// <summary>
    /// Defines the types of appointments that can be displayed in the scheduler.
    /// This enumeration identifies the kind of appointment based on its nature and configuration.
    /// </summary>
    public enum SchedulerAppointmentType
    {
        /// <summary>
        /// Represents a standard, non-recurring appointment.
        /// </summary>
        Normal,

        /// <summary>
        /// Represents an original and non-modified recurring appointment.
        /// </summary>
        Occurrence,

        /// <summary>
        /// Represents an appointment that has been modified from its original recurring occurrence.
        /// </summary>
        ChangedOccurrence,

        /// <summary>
        /// Represents a recurring appointment definition that defines the pattern for generating occurrences.
        /// Not displayed in the scheduler.
        /// </summary>
        Pattern,
    }

    /// <summary>
    /// Enumerates the types of context menus that can be displayed within the scheduler.
    /// </summary>
    public enum SchedulerContextMenuType
    {
        /// <summary>
        /// Represents a context menu that is shown when interacting with an appointment.
        /// </summary>
        Appointment,

        /// <summary>
        /// Represents a context menu that is shown when right-clicking on an empty cell in the scheduler.
        /// </summary>
        SchedulerCell,

        /// <summary>
        /// Represents a context menu that is shown when right-clicking on the all-day area in the scheduler.
        /// </summary>
        AllDay,
    }

    /// <summary>
    /// Represents the elements of the scheduler that can be interacted with through tap events.
    /// </summary>
    /// <remarks>This enumeration defines various elements within the scheduler view, such as headers, cells,
    /// appointments, and other components. Each value in the enumeration identifies a specific element type, which can
    /// be used to respond to user interactions like tapping, clicking, or selecting scheduler components.</remarks>
    public enum SchedulerElement
    {
        /// <summary>
        /// Represents the header element in the scheduler view.
        /// </summary>
        Header,

        /// <summary>
        /// Represents the view header element in the scheduler view.
        /// </summary>
        ViewHeader,

        /// <summary>
        /// Represents a cell element in the scheduler view.
        /// </summary>
        SchedulerCell,

        /// <summary>
        /// Represents an appointment element in the scheduler view.
        /// </summary>
        Appointment,

        /// <summary>
        /// Represents a week number element in the scheduler view.
        /// </summary>
        WeekNumber,

        /// <summary>
        /// Represents an all-day view control element in the scheduler view.
        /// </summary>
        AllDayViewControl,

        /// <summary>
        /// Represents a more appointments region element in the scheduler view.
        /// </summary>
        MoreAppointmentRegion,

        /// <summary>
        /// Represents a resource header element in the scheduler view.
        /// </summary>
        ResourceHeader,
    }

    /// <summary>
    /// Defines the display mode for appointments in the Month view.
    /// This enumeration determines how appointments are visually shown in a monthly calendar layout.
    /// </summary>
    public enum SchedulerMonthAppointmentDisplayMode
    {
        /// <summary>
        /// The appointments are displayed as regular appointments text.
        /// </summary>
        Text,
        
        /// <summary>
        /// Appointments are displayed as indicators in the Month view cells.
        /// </summary>
        Indicator,
        
        /// <summary>
        /// Appointments are not displayed in the Month view.
        /// </summary>
        None,
    }

    /// <summary>
    /// Specifies the navigation direction for the month view in the scheduler.
    /// </summary>
    /// <remarks>This enum defines the available navigation directions for month view scrolling,
    /// allowing users to navigate either horizontally or vertically through month views.</remarks>
    public enum SchedulerMonthNavigationDirection
    {
        /// <summary>
        /// Navigation is done horizontally in the horizontal month view.
        /// </summary>
        Horizontal,
        
        /// <summary>
        /// Navigation is done vertically in the horizontal month view.
        /// </summary>
        Vertical,
    }

    /// <summary>
    /// Defines the days of the week as flags for selection and configuration purposes.
    /// </summary>
    /// <remarks>
    /// Use this enum to combine multiple days of the week, allowing for flexible selection and configuration.
    /// Each day can be represented individually or combined using bitwise operations.
    /// Supports comparison and validation of weekly schedules.
    /// </remarks>
    [Flags]
    public enum SchedulerMonthWeekDays
    {
        /// <summary>
        /// Represents no day selection.
        /// </summary>
        None = 0,

        /// <summary>
        /// Represents Sunday as a weekday selection.
        /// </summary>
        Sunday = SchedulerWeekDays.Sunday,

        /// <summary>
        /// Represents Monday as a weekday selection.
        /// </summary>
        Monday = SchedulerWeekDays.Monday,

        /// <summary>
        /// Represents Tuesday as a weekday selection.
        /// </summary>
        Tuesday = SchedulerWeekDays.Tuesday,

        /// <summary>
        /// Represents Wednesday as a weekday selection.
        /// </summary>
        Wednesday = SchedulerWeekDays.Wednesday,

        /// <summary>
        /// Represents Thursday as a weekday selection.
        /// </summary>
        Thursday = SchedulerWeekDays.Thursday,

        /// <summary>
        /// Represents Friday as a weekday selection.
        /// </summary>
        Friday = SchedulerWeekDays.Friday,

        /// <summary>
        /// Represents Saturday as a weekday selection.
        /// </summary>
        Saturday = SchedulerWeekDays.Saturday,
    };

    /// <summary>
    /// Defines the recurrence ranges that determine how recurring appointments can be set to end.
    /// </summary>
    /// <remarks>
    /// Use this enumeration to define the end condition for recurring appointments in a scheduling application.
    /// Each option specifies a distinct way in which a recurring series can terminate, allowing flexible appointment scheduling.
    /// </remarks>
    public enum SchedulerRecurrenceRange
    {
        /// <summary>
        /// Represents an end date as a recurrence range option.
        /// </summary>
        EndDate,

        /// <summary>
        /// Represents no end date as a recurrence range option.
        /// </summary>
        NoEndDate,

        /// <summary>
        /// Represents a count-based recurrence range option.
        /// </summary>
        Count,
    }

    /// <summary>
    /// Defines the frequency or pattern type for recurring events.
    /// This enumeration specifies the core recurrence pattern within the scheduling system and determines
    /// which recurrence properties are applicable for configuration.
    /// </summary>
    /// <remarks>
    /// Use this enum to configure recurrent events such as appointments or meetings. 
    /// Each recurrence type defines a distinct scheduling pattern that influences how the event is instantiated 
    /// across calendar periods.
    /// </remarks>
    public enum SchedulerRecurrenceType
    {
        /// <summary>
        /// Represents daily recurrence option for events.
        /// </summary>
        Daily,

        /// <summary>
        /// Represents weekly recurrence option for events.
        /// </summary>
        Weekly,

        /// <summary>
        /// Represents monthly recurrence option for events.
        /// </summary>
        Monthly,

        /// <summary>
        /// Represents yearly recurrence option for events.
        /// </summary>
        Yearly,
    }

    /// <summary>
    /// Specifies the grouping criteria used to organize resources within the scheduler view.
    /// </summary>
    /// <remarks>
    /// Use this enumeration to determine how resources are grouped in the scheduler display,
    /// ensuring appointments are allocated to the correct categories.
    /// </remarks>
    public enum SchedulerResourceGroupType
    {
        /// <summary>
        /// Specifies that resources are grouped by their individual identifiers.
        /// </summary>
        Resource,

        /// <summary>
        /// Specifies that resources are grouped by their date associations.
        /// </summary>
        Date,
    }

    /// <summary>
    /// Specifies the position of the tooltip relative to the target element.
    /// </summary>
    public enum SchedulerToolTipPosition
    {
        /// <summary>
        /// The tooltip will be displayed in the default position, which is Top.
        /// </summary>
        Auto,
        
        /// <summary>
        /// The tooltip will be displayed on the left side of the target element.
        /// </summary>
        Left,

        /// <summary>
        /// The tooltip will be displayed on the top of the target element.
        /// </summary>
        Top,

        /// <summary>
        /// The tooltip will be displayed on the right side of the target element.
        /// </summary>
        Right,

        /// <summary>
        /// The tooltip will be displayed on the bottom of the target element.
        /// </summary>
        Bottom,
    }

    /// <summary>
    /// Represents the different calendar views supported by the scheduler.
    /// </summary>
    /// <remarks>
    /// Use this enumeration to determine or set the type of calendar view to display the scheduled appointments.
    /// </remarks>
    public enum SchedulerView
    {
        /// <summary>
        /// The single day view displays all appointments for a single day.
        /// </summary>
        Day,

        /// <summary>
        /// The seven days view displays all appointments for a week.
        /// </summary>
        Week,

        /// <summary>
        /// The five days view displays all appointments for five days of a week.
        /// </summary>
        WorkWeek,

        /// <summary>
        /// The month view displays the appointments of a month.
        /// </summary>
        Month,

        /// <summary>
        /// The time line day view displays the appointments of a single day in a single line view.
        /// </summary>
        TimelineDay,

        /// <summary>
        /// The time line week view displays the appointments of a week in a single line view.
        /// </summary>
        TimelineWeek,

        /// <summary>
        /// The time line workweek view displays the appointments of five days of a week in a single line view.
        /// </summary>
        TimelineWorkWeek,

        /// <summary>
        /// The time line month view displays the appointments of a month in a single line view.
        /// </summary>
        TimelineMonth,

        /// <summary>
        /// The agenda view displays all the appointments in the current week.
        /// </summary>
        Agenda,
    }

    /// <summary>
    /// Defines the view options available in the scheduler.
    /// </summary>
    [Flags]
    public enum SchedulerViews
    {
        /// <summary>
        /// Represents the default view or state. Can be referred to as the unset state.
        /// </summary>
        Default = 1 << 0,
        
        /// <summary>
        /// The scheduler day view.
        /// </summary>
        Day = 1 << 1, 
        
        /// <summary>
        /// The scheduler week view.
        /// </summary>
        Week = 1 << 2,
        
        /// <summary>
        /// The scheduler work week view.
        /// </summary>
        WorkWeek = 1 << 3, 
        
        /// <summary>
        /// The scheduler month view.
        /// </summary>
        Month = 1 << 4, 
        
        /// <summary>
        /// The scheduler time line day view.
        /// </summary>
        TimelineDay = 1 << 5, 
        
        /// <summary>
        /// The scheduler time line week view.
        /// </summary>
        TimelineWeek = 1 << 6, 
        
        /// <summary>
        /// The scheduler time line work week view.
        /// </summary>
        TimelineWorkWeek = 1 << 7, 
        
        /// <summary>
        /// The scheduler time line month view.
        /// </summary>
        TimelineMonth = 1 << 8,
        
        /// <summary>
        /// The scheduler agenda view.
        /// </summary>
        Agenda = 1 << 9,
    }

    /// <summary>
    /// Defines the days of the week as flags for selection and configuration purposes.
    /// </summary>
    /// <remarks>
    /// Use this enum to combine multiple days of the week, allowing for flexible selection and configuration.
    /// Each day can be represented individually or combined using bitwise operations.
    /// Supports comparison and validation of weekly schedules.
    /// </remarks>
    [Flags]
    public enum SchedulerWeekDays
    {
        /// <summary>
        /// Represents no day (the views read SchedulerWeekDays.None).
        /// </summary>
        None = 0,

        /// <summary>
        /// Represents Sunday as a weekday selection.
        /// </summary>
        Sunday = 1 << 0,

        /// <summary>
        /// Represents Monday as a weekday selection.
        /// </summary>
        Monday = 1 << 1,

        /// <summary>
        /// Represents Tuesday as a weekday selection.
        /// </summary>
        Tuesday = 1 << 2,

        /// <summary>
        /// Represents Wednesday as a weekday selection.
        /// </summary>
        Wednesday = 1 << 3,

        /// <summary>
        /// Represents Thursday as a weekday selection.
        /// </summary>
        Thursday = 1 << 4,

        /// <summary>
        /// Represents Friday as a weekday selection.
        /// </summary>
        Friday = 1 << 5,

        /// <summary>
        /// Represents Saturday as a weekday selection.
        /// </summary>
        Saturday = 1 << 6,
    }
}
