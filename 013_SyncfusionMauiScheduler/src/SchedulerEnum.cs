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
    /// Defines the actions that can be performed on an appointment within the scheduler.
    /// These actions represent the available operations that users can perform on scheduler appointments.
    /// </summary>
    /// <remarks>
    /// Use this enumeration to identify or control the specific type of action being performed on an appointment.
    /// Each value corresponds to a distinct user action that can be intercepted or muted within the scheduler workflow.
    /// </remarks>
    public enum AppointmentEditorAction
    {
        /// <summary>
        /// An appointment is being added to the scheduler.
        /// This action occurs when creating a new appointment entry in the calendar.
        /// </summary>

        Add,

        /// <summary>
        /// An existing appointment is being edited or modified.
        /// This action occurs when changing appointment details such as time, subject, or other properties.
        /// </summary>
        
        Edit,

        /// <summary>
        /// An appointment is being deleted or removed from the scheduler.
        /// This action occurs when permanently removing an appointment from the calendar.
        /// </summary>
        
        Delete,

        /// <summary>
        /// An appointment editing operation is being canceled.
        /// This action occurs when exiting an editor without saving changes to an appointment.
        /// </summary>

        Cancel
    }

    /// <summary>
    /// Specifies the modes in which appointments can be edited within the scheduler.
    /// </summary>
    [Flags]
    public enum AppointmentEditorMode
    {
        /// <summary>
        /// Appointments can be added within the scheduler.
        /// </summary>
        Add = 1 << 0,

        /// <summary>
        /// Appointments can be edited within the scheduler.
        /// </summary>
        Edit = 1 << 1,

        /// <summary>
        /// Represents the absence of editing capabilities for appointments within the scheduler.
        /// </summary>
        None = 0,
    }

    /// <summary>
    /// Defines the rendering modes for appointment indicators in the scheduler.
    /// This enumeration determines how appointment indicators are visually represented in the schedule view.
    /// </summary>
    /// <remarks>
    /// Use this enumeration to control the visual appearance of appointment indicators in a scheduling application.
    /// Each mode offers a different visual representation that highlights the presence of appointments in scheduled time slots.
    /// </remarks>
    public enum AppointmentIndicatorRenderMode
    {
        /// <summary>
        /// Renders appointment indicators using stroke (outline) only, without fill color.
        /// This mode displays thin colored borders around the scheduled appointment areas, making schedule 
        /// information visible while keeping the background highly legible and maintaining a clean appearance.
        /// </summary>
        Stroke,

        /// <summary>
        /// Renders appointment indicators using fill color only, without stroke (outline).
        /// This mode displays solid colored rectangles in scheduled time slots.
        /// </summary>
        Fill,

        /// <summary>
        /// Renders appointment indicators using both fill color and stroke (outline) together.
        /// This mode displays appointments with both a solid color fill and a distinct outline/border.
        /// </summary>
        FillAndStroke,
    }

    /// <summary>
    /// Defines the possible resize edges for scheduler appointments.
    /// This enumeration identifies which edge of an appointment block is being resized (top, bottom, left, or right).
    /// </summary>
    /// <remarks>
    /// Use this enumeration to identify or control resizing operations on appointments within a scheduling interface.
    /// Each value corresponds to the edge where an appointment can be resized, allowing users to modify the appointment appearance and duration dynamically.
    /// </remarks>
    public enum AppointmentResizeEdge
    {
        /// <summary>
        /// This enumeration member represents the top edge of an appointment for resizing.
        /// Use this value to identify or control the top edge resizing of an appointment within a scheduling UI.
        /// </summary>
        Top,

        /// <summary>
        /// This enumeration member represents the bottom edge of an appointment for resizing.
        /// Use this value to identify or control the bottom edge resizing of an appointment within a scheduling UI.
        /// </summary>
        Bottom,

        /// <summary>
        /// This enumeration member represents the left edge of an appointment for resizing.
        /// Use this value to identify or control the left edge resizing of an appointment within a scheduling UI.
        /// </summary>
        Left,

        /// <summary>
        /// This enumeration member represents the right edge of an appointment for resizing.
        /// Use this value to identify or control the right edge resizing of an appointment within a scheduling UI.
        /// </summary>
        Right,
    }
  
    /// <summary>
    /// Direction of automatic scrolling during drag or resize; LeftSwipe and RightSwipe are values
    /// separate from the plain edges.
    /// </summary>
    internal enum AutoScrollPosition
    {
        /// <summary>
        /// None means no automatic scrolling is needed.
        /// </summary>
        None = 0,
        Left = 1,
        Top = 2,
        Right = 3,
        Bottom = 4,
        LeftSwipe = 5,
        RightSwipe = 6
    }

    /// <summary>
    /// Enumeration of supported calendar types in the scheduling system.
    /// These represent different calendar systems used for date calculation and display.
    /// </summary>
    public enum CalendarType
    {
        /// <summary>
        /// Specifies the calendar type used to indicate a gregorian calendar reference.
        /// This enumeration member is used to specify that dates should be converted into Gregorian calendar format.
        /// </summary>
        Gregorian,

        /// <summary>
        /// Specifies the calendar type used to indicate a Hebrew calendar reference.
        /// This enumeration member is used to specify that dates should be converted into Hebrew calendar format.
        /// </summary>
        Hebrew,

        /// <summary>
        /// Specifies the calendar type used to indicate a Hijri calendar reference.
        /// This enumeration member is used to specify that dates should be converted into Hijri calendar format.
        /// </summary>
        Hijri,

        /// <summary>
        /// Specifies the calendar type used to indicate a Korean calendar reference.
        /// This enumeration member is used to specify that dates should be converted into Korean calendar format.
        /// </summary>
        Korean,

        /// <summary>
        /// Specifies the calendar type used to indicate a Persian calendar reference.
        /// This enumeration member is used to specify that dates should be converted into Persian calendar format.
        /// </summary>
        Persian,

        /// <summary>
        /// Specifies the calendar type used to indicate a Taiwan calendar reference.
        /// This enumeration member is used to specify that dates should be converted into Taiwan calendar format.
        /// </summary>
        Taiwan,

        /// <summary>
        /// Specifies the calendar type used to indicate a thai-Buddhist calendar reference.
        /// This enumeration member is used to specify that dates should be converted into Thai-Buddhist calendar format.
        /// </summary>
        ThaiBuddhist,

        /// <summary>
        /// Specifies the calendar type used to indicate a japanese calendar reference.
        /// This enumeration member is used to specify that dates should be converted into Japanese calendar format.
        /// </summary>
        Japanese,

        /// <summary>
        /// Specifies the calendar type used to indicate a umAlQura calendar reference.
        /// This enumeration member is used to specify that dates should be converted into UmAlQura calendar format.
        /// </summary>
        UmAlQura,
    }
}
