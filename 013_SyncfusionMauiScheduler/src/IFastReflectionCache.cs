/*
 * Generic keyed lookup through one Get; in and out variance allows wider key and narrower value
 * types.
 */
using Syncfusion.Maui.Scheduler;
using Microsoft.Maui.Graphics.Text;
using Syncfusion.Maui.ScheduleAppointment;
using System.Linq.Expressions;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IFastReflectionCache<in TKey, out TValue>
    {
        TValue Get(TKey key);
    }
}
