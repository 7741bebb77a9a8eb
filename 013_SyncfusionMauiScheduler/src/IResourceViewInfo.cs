/*
 * Supplies resource view state and update calls: the resource list, timeline appointment height,
 * and per-resource height and appointment-count dictionaries keyed by object.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.Generic;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IResourceViewInfo : ISchedulerCommon
    {
        SchedulerResourceView ResourceView { get; }

        List<SchedulerResource> SchedulerResources { get; }

        double TimelineAppointmentHeight { get; }

        Dictionary<object, double> ResourceHeightInfo { get; }

        Dictionary<object, int> ResourceAppointmentsCountInfo { get; }

        void UpdateResourceScrollChange(double verticalOffset, bool isHeaderScrolled);

        void UpdateResourceLayout(SchedulerView oldSchedulerView);

        /// <summary>
        /// All three flags default to false.
        /// </summary>
        void UpdateResourceViewSettingsChanged(bool layoutChangeRequired = false, bool timeSlotsChangeRequired = false, bool isCollectionChanged = false);

        /// <summary>
        /// Takes new height and count dictionaries of the same shapes as the two dictionary
        /// properties above, plus a required layout flag.
        /// </summary>
        void UpdateResourceHeightInfo(Dictionary<object, double> resourceHeightInfo, Dictionary<object, int> resourceAppointmentsCountInfo, bool isLayoutRequired);

        void UpdateParent(SchedulerResource schedulerResource);
    }
}
