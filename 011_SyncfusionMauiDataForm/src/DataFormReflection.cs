/*
 * Reflection helpers that find and read properties of a data object and convert values before they
 * are written. DataFormItemViewHelper wraps lookups of properties, enum names and constructors.
 * PropertyAccessorCache keeps one accessor per PropertyInfo, shared through FastReflectionCaches.
 * PropertyInfoHelper walks dotted field names to the object that owns the last property, and
 * converts editor values to that property's type.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>Reflection lookups of the data form.</summary>
    internal static class DataFormItemViewHelper
    {
        internal static IEnumerable<PropertyInfo> GetPropertiesInfo(Type type)
        {
            // GetRuntimeProperties also returns non-public and static properties. The filter keeps
            // only properties with a public instance getter and no index parameters, so write-only
            // properties and indexers are left out.
            return type.GetRuntimeProperties().Where(p => p.GetMethod != null && p.GetMethod.IsPublic && !p.GetMethod.IsStatic && p.GetIndexParameters().Length == 0);
        }

        internal static IEnumerable<PropertyInfo> GetRuntimeProperties(Type type)
        {
            return type.GetRuntimeProperties();
        }

        internal static PropertyInfo GetRuntimeProperty(Type type, string name)
        {
            // Looks up a public property by exact name and returns null when none exists.
            // GetPropertyInfo below does the same lookup.
            return type.GetRuntimeProperty(name);
        }

        internal static PropertyInfo GetPropertyInfo(Type type, string name)
        {
            return type.GetRuntimeProperty(name);
        }

        /// <summary>The static property of a resource type that holds a display text.</summary>
        internal static PropertyInfo GetDisplayAttributeValue(Type resourceType, string name)
        {
            return resourceType.GetRuntimeProperty(name);
        }

        internal static List<string> GetEnumValues(Type enumType)
        {
            // Enum.GetNames gives the names sorted by the members' underlying values, not in
            // declaration order.
            return Enum.GetNames(enumType).ToList();
        }

        internal static ConstructorInfo GetConstructor(Type type, Type[] parameterTypes)
        {
            // Matches only a public instance constructor with exactly these parameter types, and
            // returns null when none matches.
            return type.GetConstructor(parameterTypes);
        }
    }

    /// <summary>Reads a property's value through a cached accessor.</summary>
    internal interface IPropertyAccessor
    {
        object GetValue(object target);
    }

    internal static class FastReflectionCaches
    {
        internal static readonly PropertyAccessorCache PropertyAccessorCache = new PropertyAccessorCache();
    }

    internal sealed class PropertyAccessorCache
    {
        private readonly ConcurrentDictionary<PropertyInfo, IPropertyAccessor> accessors = new ConcurrentDictionary<PropertyInfo, IPropertyAccessor>();

        public IPropertyAccessor Get(PropertyInfo propertyInfo)
        {
            // GetOrAdd keeps one accessor per PropertyInfo. Under a race the factory may run
            // twice, but every caller gets the single stored accessor.
            return accessors.GetOrAdd(propertyInfo, p => new PropertyAccessor(p));
        }

        private sealed class PropertyAccessor : IPropertyAccessor
        {
            private readonly PropertyInfo propertyInfo;

            public PropertyAccessor(PropertyInfo propertyInfo)
            {
                this.propertyInfo = propertyInfo;
            }

            // Static properties (e.g. of a resource type) ignore the target.
            public object GetValue(object target)
            {
                // Each read still goes through PropertyInfo.GetValue; the cache only keeps one
                // wrapper per property.
                return propertyInfo.GetMethod.IsStatic ? propertyInfo.GetValue(null) : propertyInfo.GetValue(target);
            }
        }
    }

    internal static class PropertyInfoHelper
    {
        /// <summary>
        /// Walks a dotted field name ("Address.City") from the data object to the object that owns
        /// the last property, and gives back that property's name.
        /// </summary>
        internal static object GetComplexDataObject(DataFormItem dataFormItem, IDataFormInfo dataFormInfo, out string name)
        {
            var parts = dataFormItem.FieldName.Split('.');
            // For "Address.City", parts is ["Address", "City"] and name is "City". The loop runs
            // once, reading Address from the data object, and that Address object is returned. A
            // name with no dot returns the data object itself.
            name = parts[parts.Length - 1];
            object current = dataFormInfo.DataObject;
            // The walk stops before the last segment, because that segment names the property to
            // read or write, not an object to step into. A missing property or a null value midway
            // ends the walk with null.
            for (int i = 0; i < parts.Length - 1 && current != null; i++)
            {
                current = current.GetType().GetRuntimeProperty(parts[i])?.GetValue(current);
            }

            return current;
        }

        /// <summary>Converts an editor value to the property type (nullable, enum and IConvertible types).</summary>
        internal static object ChangeType(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            // Nullable<T> is unwrapped, so an int? property is converted as int. The boxed int
            // result is still accepted by the nullable property.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                // Parses the value's text, so a member name and a numeric string both work. Text
                // that is neither throws.
                return Enum.Parse(target, value.ToString());
            }

            if (target == typeof(DateOnly) && value is DateTime date)
            {
                return DateOnly.FromDateTime(date);
            }

            if (target == typeof(DateTimeOffset) && value is DateTime dateTime)
            {
                // The DateTime's Kind decides the offset: Utc gives zero, while Local and
                // Unspecified take the local zone's offset.
                return new DateTimeOffset(dateTime);
            }

            if (target == typeof(TimeOnly) && value is TimeSpan time)
            {
                return TimeOnly.FromTimeSpan(time);
            }

            // All other targets go through IConvertible using the current culture. For example,
            // the string "42" becomes the int 42 for an int property, and input that cannot be
            // converted throws.
            return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }
    }
}
