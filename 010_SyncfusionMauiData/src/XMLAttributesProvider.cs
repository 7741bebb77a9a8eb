#region Using Directives
using System;
using System.Linq;
using System.Xml;

#endregion Using Directives
namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// Specifies how to read and write an XML attribute experation from an data record by specifying the item type.
    /// </summary>
    public class XMLAttributesProvider : ItemPropertiesProvider, IDisposable
    {
        #region Ctor
        ICollectionViewAdv view;

        public XMLAttributesProvider(ICollectionViewAdv view)
        {
            this.view = view;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Gets the value of the specified <paramref name="propName">XML attribute expression</paramref> from the given record.
        /// </summary>
        /// <param name="record">The data record.</param>
        /// <param name="propName">The <see cref="String">XML attribute expression</see> to read.</param>
        /// <returns>The value of the specified <paramref name="propName"/> from the <paramref name="record"/>.</returns>
        public  override object GetValue(object record, string propName)
        {
            object value = null;
            // Records that are not XmlElement yield null instead of throwing.
            XmlElement xml = record as XmlElement;
            if (xml != null)
            {
                    // GetAttribute returns an empty string, not null, when the attribute is
                    // missing, so absent cells read as "".
                    value = xml.GetAttribute(propName);
            }
            return value;
        }

        /// <summary>
        /// Sets the value to the specified <paramref name="propName">XML attribute expression</paramref> to the given record.
        /// </summary>
        /// <param name="record">The data record.</param>
        /// <param name="propName">The <see cref="String">XML attribute expression</see> to write.</param>
        /// <param name="value">The value to be set.</param>
        /// <returns>Did the value set or not.</returns>
        public  override bool SetValue(object record, string propName, object value)
        {
            XmlElement xml = record as XmlElement;
            if (xml != null)
            {
                // Attributes hold only text, so the value's type is lost and later reads return
                // its string form, e.g. 3.5 comes back as "3.5". A null value clears the
                // attribute to an empty string. SetAttribute adds the attribute when it is
                // missing.
                xml.SetAttribute(propName, value == null ? string.Empty : value.ToString());
                return true;
            }
            // Non-XmlElement records are left unchanged and report false.
            return false;
        }

        /// <summary>
        /// Gets the formatted value of the specified <paramref name="propName">property expression</paramref> from the given record.
        /// </summary>
        /// <param name="record">The data record.</param>
        /// <param name="propName">The <see cref="String">property expression</see> to read.</param>
        /// <returns>The value of the specified <paramref name="propName"/> from the <paramref name="record"/>.</returns>
        public override object GetFormattedValue(object record, string propName)
        {
            // The flag is ignored downstream, so the formatted value is the same raw attribute
            // string.
            return this.GetValue(record, propName, true);
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Gets the value of the specified <paramref name="propName">property expression</paramref> from the given record.
        /// </summary>
        /// <param name="record">The data record.</param>
        /// <param name="propName">The <see cref="String">property expression</see> to read.</param>
        /// <param name="useBindingValue">Not used; the attribute is always read directly.</param>
        /// <returns>The value of the specified <paramref name="propName"/> from the <paramref name="record"/>.</returns>
        public override object GetValue(object record, string propName, bool useBindingValue)
        {
            return this.GetValue(record, propName);
        }

        /// <summary>
        /// Sets the value to the specified <paramref name="propName">property expression</paramref> to the given record.
        /// </summary>
        /// <param name="record">The data record.</param>
        /// <param name="propName">The <see cref="String">property expression</see> to write.</param>
        /// <param name="value">The value to be set.</param>
        /// <param name="useBindingValue">Not used; the attribute is always written directly.</param>
        /// <returns>Did the value set or not.</returns>
        public override bool SetValue(object record, string propName, object value, bool useBindingValue)
        {
            return SetValue(record, propName, value);
        }
        #endregion


        /// <summary>
        /// Nothing is owned here; the view passed to the constructor is not disposed.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
        }


        public override object GetDisplayValue(object record, string propName, bool canUseBindingReflection)
        {
            // Returns the same raw attribute string as GetValue; the flag has no effect.
            return GetValue(record, propName, canUseBindingReflection);
        }
    }
}
