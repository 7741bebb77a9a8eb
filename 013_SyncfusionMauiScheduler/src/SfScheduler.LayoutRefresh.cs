/*
 * Refreshes the scheduler's layout and appointment state. After a short delay, the visible
 * appointments are recomputed from the first to the last visible date and the busy indicator is
 * stopped. Other methods remove the busy indicator and disconnect its handler, toggle the two
 * drop-downs, and reapply flow direction only when the right-to-left state changes. The layout
 * refresh then updates either the scroll layout or the agenda view, followed by the header pieces.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// Represents the scheduler view that enables you to schedule, and manage events or appointments.
    /// </summary>
    /// <example>
    /// 
    /// # [Xaml](#tab/tabid-1)
    /// 
    /// {% tabs %}
    /// {% highlight xaml %}
    /// 
    /// <scheduler:SfScheduler></scheduler:SfScheduler>
    /// 
    /// {% endhighlight %}
    /// {% endtabs %}
    /// 
    /// # [C#](#tab/tabid-2)
    /// 
    /// {% tabs %}
    /// {% highlight C# %}
    /// 
    /// SfScheduler scheduler =  new SfScheduler();
    /// this.Content = scheduler;
    /// 
    /// {% endhighlight %}
    /// {% endtabs %}
    /// 
    /// ***
    /// 
    /// </example>
    public partial class SfScheduler 
    {
        async void UpdateVisibleAppointmentAysnc()
        {
            // The 300 ms wait runs before any recomputation, so callers get control back at once;
            // as async void, the method cannot be awaited.
            await Task.Delay(TimeSpan.FromMilliseconds(300));

            // A null or empty collection triggers regeneration before filtering.
            if (this.appointments == null || this.appointments.Count == 0)
            {
                GenerateSchedulerAppointments();
            }

            // The range spans the first to the last visible date, e.g. all seven dates of a week
            // view. At least one visible date must exist, or the index throws.
            this.VisibleAppointments = AppointmentHelper.GetVisibleAppointments(this.visibleDates[0], this.visibleDates[this.visibleDates.Count - 1], this.appointments, this.TimeZone, this.FirstDayOfWeek);

            this.customScrollLayout?.StopBusyIndicator();
        }

        void RemoveBusyIndicatorLayout()
        {
            if (schedulerBusyIndicator != null)
            {
                // The indicator is taken out of the layout before its handler is disconnected.
                this.SchedulerLayout.Remove(schedulerBusyIndicator);
                if (schedulerBusyIndicator?.Handler != null)
                {
                    if (schedulerBusyIndicator?.Handler.PlatformView != null)
                    {
                        schedulerBusyIndicator?.Handler.DisconnectHandler();
                    }
                }

                // Clearing the field makes a repeated call a no-op.
                schedulerBusyIndicator = null;
            }
        }

        void SetAllowedViewVisibility(bool isVisible)
        {
            // The value is assigned only when it differs, avoiding redundant visibility changes.
            if (allowedViewDropDown != null && allowedViewDropDown.IsVisible != isVisible)
            {
                allowedViewDropDown.IsVisible = isVisible;
            }
        }

        void SetCalendarViewVisibility(bool isVisible)
        {
            if (calendarViewDropDown != null && calendarViewDropDown.IsVisible != isVisible)
            {
                calendarViewDropDown.IsVisible = isVisible;
            }
        }

        void UpdateLayoutFlowDirection()
        {
            bool isRTLLayout = SchedulerViewHelper.IsRTL(this, this.CalendarType);
            // Flow and layout are refreshed only when the computed direction differs from the
            // stored one.
            if (this.isRTLLayout != isRTLLayout)
            {
                this.UpdateFlowDirection();
                this.UpdateLayout();
            }
        }

        void UpdateLayout()
        {
            // A scroll layout takes precedence; the agenda view refreshes only when there is none.
            // Header updates run in both cases.
            if (customScrollLayout != null)
            {
                this.SchedulerLayout.InvalidateContent();
                customScrollLayout.UpdateLayout();
            }
            else if (agendaScrollView != null)
            {
                agendaScrollView.UpdateAgendaView();
            }
            headerLayout?.InvalidateLayout();
            headerLayout?.UpdateHeaderPopUpView();
            headerLayout?.InvalidateHeaderAllowedViews();
            allowedViewDropDown?.UpdateDropDownItemSource();
        }
    }
}
