/*
 * Invokes a method on an instance with a variable argument list and returns the result typed as
 * object.
 */
using Syncfusion.Maui.Scheduler;
using Microsoft.Maui.Graphics.Text;
using Syncfusion.Maui.ScheduleAppointment;
using System.Linq.Expressions;


namespace Syncfusion.Maui.Scheduler
{
    internal interface IMethodInvoker
    {
        object Invoke(object instance, params object[] parameters);
    }
}
