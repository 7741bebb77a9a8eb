/*
 * Callbacks into a month layout for appointment, indicator, template and resource header changes;
 * only UpdateScrollPosition takes an argument, a scroll offset.
 */
namespace Syncfusion.Maui.Scheduler
{
    internal interface INotifyMonthLayout
    {
        void UpdateAppointmentChange();

        bool IsAppointmentIndicatorMode();

        void OnAppointmentIndicatorCountChanged();

        void RemoveHorizontalViewHeaderTemplate();

        void RemoveMonthCellTemplate();

        void AddHorizontalViewHeaderTemplate();

        void UpdateResourceHeaderView();

        void UpdateScrollPosition(double scrollOffset);
    }
}
