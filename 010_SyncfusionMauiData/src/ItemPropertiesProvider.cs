/*
 * Reads and writes item properties by name, using reflection on each record's runtime type. The
 * overloads that take a binding flag, GetFormattedValue and GetDisplayValue all end in the
 * two-argument GetValue or the three-argument SetValue, so a derived provider that overrides those
 * two changes every path. Dispose follows the standard pattern, with an empty hook for derived
 * providers.
 */
using System;
using System.Reflection;

namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// Reads and writes the properties of the items of a collection view by name. This base reads
    /// public CLR properties through reflection; derived providers read other item kinds (e.g. XML attributes).
    /// </summary>
    public class ItemPropertiesProvider : IDisposable
    {
        public virtual object GetValue(object record, string propName)
        {
            // A null record, an empty name or a name the type lacks gives null instead of
            // throwing; an exception from the property's getter is not caught here.
            return GetProperty(record, propName)?.GetValue(record);
        }

        public virtual object GetValue(object record, string propName, bool useBindingValue)
        {
            return this.GetValue(record, propName);
        }

        public virtual bool SetValue(object record, string propName, object value)
        {
            // Returns false rather than throwing when there is no such property or it has no
            // setter; a value of the wrong type still makes PropertyInfo.SetValue throw.
            var property = GetProperty(record, propName);
            if (property == null || !property.CanWrite)
            {
                return false;
            }

            property.SetValue(record, value);
            return true;
        }

        public virtual bool SetValue(object record, string propName, object value, bool useBindingValue)
        {
            return this.SetValue(record, propName, value);
        }

        public virtual object GetFormattedValue(object record, string propName)
        {
            return this.GetValue(record, propName, true);
        }

        public virtual object GetDisplayValue(object record, string propName, bool canUseBindingReflection)
        {
            return this.GetValue(record, propName, canUseBindingReflection);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }

        private static PropertyInfo GetProperty(object record, string propName)
        {
            return record == null || string.IsNullOrEmpty(propName) ? null : record.GetType().GetProperty(propName);
        }
    }
}
