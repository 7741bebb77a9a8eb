using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>
    /// Represents an abstract class that controls the data flow between <see cref="SfDataForm"/> and source object. Create custom manager by extending <see cref="DataFormItemManager"/> and override this method to change the behavior in <see cref="SfDataForm"/>.
    /// </summary>
    public abstract class DataFormItemManager
    {
        /// <summary>
        /// Retrieves the value for the specified <see cref="DataFormItem" />.
        /// </summary>
        /// <param name="dataFormItem">The <see cref="DataFormItem" /> for which to retrieve the value.</param>
        /// <returns>returns the value associated with the specified <see cref="DataFormItem" />.</returns>
        public virtual object? GetValue(DataFormItem dataFormItem)
        {
            // The base manager keeps no source object, so every item reads as null no matter which
            // item is passed. The argument is never dereferenced here, so even a null item returns
            // null without throwing. An override that returns real values should be paired with a
            // SetValue override, because the base SetValue discards whatever it is given.
            return null;
        }

        /// <summary>
        /// Sets the value for the specified <see cref="DataFormItem" />.
        /// </summary>
        /// <param name="dataFormItem">The <see cref="DataFormItem" /> for which to set the value.</param>
        /// <param name="value">The value to set for the specified <see cref="DataFormItem" />.</param>
        public virtual void SetValue(DataFormItem dataFormItem, object value)
        {
        }

        /// <summary>
        /// Initializes the data editor for a specified <see cref="DataFormItem" /> and <see cref="View" />.
        /// </summary>
        /// <param name="dataFormItem">The <see cref="DataFormItem" /> for which to initialize the editor.</param>
        /// <param name="editor">The <see cref="View" /> representing the editor to be initialized.</param>
        public virtual void InitializeDataEditor(DataFormItem dataFormItem, View editor)
        {
        }

        /// <summary>
        /// Initializes the data label for the specified <see cref="DataFormItem" /> and <see cref="Label" />.
        /// </summary>
        /// <param name="dataFormItem">The <see cref="DataFormItem" /> for which to initialize the label.</param>
        /// <param name="label">The <see cref="Label" /> to be initialized.</param>
        public virtual void InitializeDataLabel(DataFormItem dataFormItem, Label label)
        {
        }
    }
}
