/*
 * Wraps the inline appointment view in a scroll container that stays hidden until it is shown.
 * UpdateAppointments returns the scroll position to the top before passing the date and list on,
 * so a new list starts at its first row. UpdateInlineViewStyle matches each changed property to a
 * refresh: the background is copied, ItemHeight resets the scroll position and re-measures and
 * redraws, a template or whole-style change rebuilds the template views, and any other change only
 * redraws. Close hides both the container and the content.
 */
using System.Collections.Generic;
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Scheduler
{
    internal class MonthInlineScrollView : ScrollViewExt
    {
        #region Constructor
        internal MonthInlineScrollView(ISchedulerViewInfo schedulerViewInfo)
        {
            this.schedulerViewInfo = schedulerViewInfo;
            this.monthInlineAppointmentView = new MonthInlineAppointmentView(this.schedulerViewInfo);
            Content = this.monthInlineAppointmentView;
            Background = this.schedulerViewInfo.MonthView.MonthInlineViewStyle.Background;
            IsVisible = false;
            // Content is inset by 24 on the left and right.
            Padding = new Thickness(24, 0);
            Margin = 1;
            VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        }
        #endregion

        #region Internal methods
        internal void UpdateAppointments(DateTime selectedDate, List<SchedulerAppointment>? appointments = null)
        {
            if (this.monthInlineAppointmentView == null)
            {
                return;
            }

            // The scroll position returns to the top without animation, and the returned task is
            // not awaited.
            this.ScrollToAsync(0, 0, false);
            this.monthInlineAppointmentView.UpdateAppointments(selectedDate, appointments);            
        }

        internal void UpdateInlineViewStyle(string propertyName)
        {
            if (propertyName == "Background")
            {
                Background = schedulerViewInfo?.MonthView.MonthInlineViewStyle.Background;
            }
            else if (propertyName == "ItemHeight")
            {
                // A changed row height changes the total height, so the scroll position is reset
                // before the new layout.
                this.ScrollToAsync(0, 0, false);
                this.monthInlineAppointmentView?.RefreshLayout();
                this.monthInlineAppointmentView?.InvalidateDrawable();
            }
            else if (propertyName == "MonthInlineViewItemTemplate" || propertyName == "MonthInlineViewStyle")
            {
                this.monthInlineAppointmentView?.InvalidateLayout();
            }
            else
            {
                this.monthInlineAppointmentView?.InvalidateDrawable();
            }
        }

        internal void Close() 
        {
            IsVisible = false;
            this.monthInlineAppointmentView?.Close();
        }
        #endregion

        #region Fields

        #region Private fields
        private ISchedulerViewInfo schedulerViewInfo;
        private MonthInlineAppointmentView? monthInlineAppointmentView;
        #endregion
        #endregion
    }
}
