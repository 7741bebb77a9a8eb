using System.Collections.Concurrent;
using System.Reflection;
using Syncfusion.Maui.Scheduler;

namespace Syncfusion.Maui.ScheduleAppointment
{
    /// <summary>
    /// Reads and writes one property of a data object (the mapped appointment and reminder fields).
    /// </summary>
    internal class PropertyAccessor : IPropertyAccessor
    {
        internal PropertyAccessor(PropertyInfo propertyInfo)
        {
            this.PropertyInfo = propertyInfo;
        }

        internal PropertyInfo? PropertyInfo { get; }

        public object GetValue(object instance)
        {
            return this.PropertyInfo!.CanRead ? this.PropertyInfo.GetValue(instance)! : null!;
        }

        public void SetValue(object instance, object value)
        {
            if (this.PropertyInfo!.CanWrite)
            {
                this.PropertyInfo.SetValue(instance, value);
            }
        }
    }

    /// <summary>
    /// Calls one method of a data object.
    /// </summary>
    internal class MethodInvoker : IMethodInvoker
    {
        private readonly MethodInfo methodInfo;

        internal MethodInvoker(MethodInfo methodInfo)
        {
            this.methodInfo = methodInfo;
        }

        public object Invoke(object instance, params object[] parameters)
        {
            return this.methodInfo.Invoke(instance, parameters)!;
        }
    }

    /// <summary>
    /// Caches one value per key, built on first use.
    /// </summary>
    internal class FastReflectionCache<TKey, TValue> : IFastReflectionCache<TKey, TValue>
        where TKey : notnull
    {
        private readonly ConcurrentDictionary<TKey, TValue> cache = new ConcurrentDictionary<TKey, TValue>();
        private readonly Func<TKey, TValue> create;

        internal FastReflectionCache(Func<TKey, TValue> create)
        {
            this.create = create;
        }

        public TValue Get(TKey key)
        {
            return this.cache.GetOrAdd(key, this.create);
        }
    }

    /// <summary>
    /// The shared accessor caches, so each mapped property gets one accessor.
    /// </summary>
    internal static class FastReflectionCaches
    {
        internal static IFastReflectionCache<PropertyInfo, IPropertyAccessor> PropertyAccessorCache { get; } = new FastReflectionCache<PropertyInfo, IPropertyAccessor>(p => new PropertyAccessor(p));

        internal static IFastReflectionCache<MethodInfo, IMethodInvoker> MethodInvokerCache { get; } = new FastReflectionCache<MethodInfo, IMethodInvoker>(m => new MethodInvoker(m));
    }
}
