/*
 * Reads or writes one property on a given instance, with the values typed as object.
 */
using Syncfusion.Maui.Scheduler;
using Microsoft.Maui.Graphics.Text;
using Syncfusion.Maui.ScheduleAppointment;
using System.Linq.Expressions;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IPropertyAccessor
    {
        object GetValue(object instance);
        void SetValue(object instance, object value);
    }
}
