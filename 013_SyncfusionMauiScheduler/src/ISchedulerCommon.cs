/*
 * Holds settings shared across scheduler parts: tooltip, swipe, current view, today style, date
 * range, RTL layout, cell border, navigation, calendar type, allowed views, first weekday, hover
 * and agenda colors and automation id, plus a call to hide the appointment tooltip.
 */
using Syncfusion.Maui.Core.Internals;
using System;
using Syncfusion.Maui.Scheduler;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Calendar;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls;
using System.Linq.Expressions;
using Microsoft.Maui.Graphics.Text;


namespace Syncfusion.Maui.Scheduler
{
    internal interface ISchedulerCommon
    {
        bool IsAppointmentToolTipEnabled { get; }

        bool EnableSwipeNavigation { get; }

        AppointmentToolTipSettings AppointmentToolTipSettings { get; }

        DataTemplate AppointmentToolTipTemplate { get; }

        /// <summary>
        /// View is the only member here with a setter, so any holder of this contract can switch
        /// the current view.
        /// </summary>
        SchedulerView View { get; set; }

        SchedulerTextStyle TodayTextStyle { get; }

        DateTime MinimumDateTime { get; }

        DateTime MaximumDateTime { get; }

        DateTime DisplayDate { get; }

        Brush TodayHighlightBrush { get; }

        bool IsRTLLayout { get; }

        Brush CellBorderBrush { get; }

        bool AllowViewNavigation { get; }

        CalendarType CalendarType { get; }

        SchedulerViews AllowedViews { get; }

        DayOfWeek FirstDayOfWeek { get;  }

        Color SchedulerHoverColor { get; }

        Color AgendaViewAppointmentTextColor { get; }

        string AutomationId { get; }

        void HideAppointmentTooltip();
    }
}
