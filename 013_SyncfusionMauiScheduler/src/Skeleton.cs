namespace Syncfusion.Maui.Scheduler
{
    using Syncfusion.Maui.Core;
    public partial class SchedulerAppointment { }
    public partial class SchedulerResource : Element { }
    public partial class SchedulerTextStyle : Element { }
    internal partial class AppointmentViewInfo { }
    internal partial class MoreAppointmentsViewInfo { }
    public partial class SchedulerAppointmentMapping { }
    public partial class SchedulerAppointmentBorderStyle : Element { }
    public partial class AppointmentResizeSettings : Element { }
    public partial class AppointmentToolTipSettings : Element { }
    public partial class DragDropSettings : Element { }
    public partial class SchedulerAgendaView : Element { }
    public partial class SchedulerCellSelectionView : Element { }
    public partial class SchedulerContextMenuInfo { }
    public partial class SchedulerTimeSlotView : Element { }
    public partial class SchedulerDaysView : SchedulerTimeSlotView { }
    public partial class SchedulerTimelineView : SchedulerTimeSlotView { }
    public partial class SchedulerMonthView : Element { }
    public partial class SchedulerHeaderView : Element { }
    public partial class SchedulerResourceView : Element { }
    public partial class SchedulerViewHeaderSettings : Element { }
    public partial class SchedulerWeekNumberStyle : Element { }
    public partial class SchedulerMonthCellStyle : Element { }
    public partial class MonthInlineViewStyle : Element { }
    public partial class SchedulerMonthHeaderSettings : Element { }
    public partial class SchedulerWeekHeaderSettings : Element { }
    public partial class SchedulerDayHeaderSettings : Element { }
    internal partial class AppointmentResizingController { }
    internal partial class SchedulerLayout : SfView { }
    internal partial class ScrollViewExt : ScrollView { }
    internal partial class SchedulerGrid : Grid { }
    internal partial class SchedulerLabel : Label { }
    internal partial class SchedulerHeaderStackLayout : StackLayout { }
    internal partial class CustomAgendaStackLayout : VerticalStackLayout { }
    public partial class SfEffectsViewAdv : SfEffectsView { }
    internal partial class AgendaWeekViewLayout : SfView { }
    internal partial class AllDayAppointmentsTemplateView : SchedulerLayout { }
    internal partial class AllDayAppointmentsView : SfView { }
    internal partial class AppointmentResizeIndicatorView : SfView { }
    internal partial class AppointmentResizeRectangle : SfView { }
    internal partial class AppointmentResizeView : SfView { }
    internal partial class DragAppointmentView : SfView { }
    internal partial class CurrentTimeIndicatorView : SfView { }
    internal partial class DayAppointmentsView : SfView { }
    internal partial class DayHeaderView : SfView { }
    internal partial class DayView : SfView { }
    internal partial class DayViewTimeRulerView : SfView { }
    internal partial class DayViewViewHeaderTemplateView : SchedulerLayout { }
    internal partial class ExpandedIcon : SfView { }
    internal partial class HeaderAllowedViews : SfView { }
    internal partial class HeaderPopUpView : SfView { }
    internal partial class SchedulerHeaderArrow : SfView { }
    internal partial class SchedulerHeaderDetails : SfView { }
    internal partial class MonthView : SfView { }
    internal partial class VerticalMonthViewHeader : SfView { }
    internal partial class ResourceLayoutTemplateView : SchedulerLayout { }
    internal partial class SpecialTimeRegionTemplateView : SchedulerLayout { }
    internal partial class SchedulerMouseHoverView : SfView { }
    internal partial class SelectionView : SfView { }
    internal partial class TimelineAppointmentView : SfView { }
    internal partial class TimelineView : SfView { }
    internal partial class SfIconView : SfView { }
}
namespace Syncfusion.Maui.Scheduler.Internals
{
    internal partial class AppointmentEditorDesktop { }
}
