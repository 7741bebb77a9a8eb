/*
 * Turns model properties into data form items and lays those items out. Property discovery filters
 * reflected properties, and GetDefaultEditor picks an editor from data annotations or, failing
 * that, from the property type. SetDataFormItemAttributeValues then copies attribute metadata onto
 * each item: labels, groups, placeholders, order, spans, read-only state, date range and
 * converter. Localized text is read from a resource type when the attribute names one. The layout
 * helpers assign RowIndex and ColumnIndex in place, and OrderItemsBasedOnGroup shifts those rows
 * to make room for expanded groups. Validation and commit calls go to each item's editor once an
 * editor view exists, and the form-level results are collected into read-only dictionaries keyed
 * by field name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>
    /// Stateless helper class; every member is static and changes only the items, views and lists
    /// passed to it.
    /// </summary>
    internal static class DataFormItemHelper
    {
        /// <summary>
        /// Method to get the default editor type of properties based on its type.
        /// </summary>
        /// <param name="propertyInfo">Sets the property type</param>
        /// <returns>Returns the editor for property using type.</returns>
        internal static DataFormEditorType GetDefaultEditor(PropertyInfo propertyInfo)
        {
            // Only the first DataTypeAttribute is used, and DataType values not listed below leave
            // the editor unset so the later checks still run.
            var dataTypeAttribute = propertyInfo.GetCustomAttributes().OfType<DataTypeAttribute>().FirstOrDefault();
            DataFormEditorType? editorType = null;
            if (dataTypeAttribute != null)
            {
                switch (dataTypeAttribute.DataType)
                {
                    // Currency and credit card share the masked editor with phone numbers; for
                    // example, [DataType(DataType.PhoneNumber)] on a string property gives
                    // MaskedText.
                    case DataType.Currency:
                    case DataType.CreditCard:
                        editorType = DataFormEditorType.MaskedText;
                        break;
                    case DataType.PhoneNumber:
                        editorType = DataFormEditorType.MaskedText;
                        break;
                    case DataType.Text:
                        editorType = DataFormEditorType.Text;
                        break;
                    case DataType.MultilineText:
                        editorType = DataFormEditorType.MultilineText;
                        break;
                    case DataType.Password:
                        editorType = DataFormEditorType.Password;
                        break;
                    case DataType.DateTime:
                    case DataType.Date:
                        editorType = DataFormEditorType.Date;
                        break;
                    case DataType.Time:
                        editorType = DataFormEditorType.Time;
                        break;
                }
            }

            // The checks run in a fixed order: DataType, then EnumDataType, then
            // PasswordPropertyText, then the property type. The first one that sets a value wins.
            if (!editorType.HasValue)
            {
                var enumAttribute = propertyInfo.GetCustomAttributes().OfType<EnumDataTypeAttribute>().FirstOrDefault();
                if (enumAttribute != null)
                {
                    editorType = DataFormEditorType.ComboBox;
                }
            }

            if (!editorType.HasValue)
            {
                // A PasswordPropertyText(false) attribute does not pick Text. It leaves the editor
                // unset, so the type-based fallback decides.
                var attribute = propertyInfo.GetCustomAttributes().OfType<PasswordPropertyTextAttribute>().FirstOrDefault();
                if (attribute != null)
                {
                    if (attribute.Password)
                    {
                        editorType = DataFormEditorType.Password;
                    }
                }
            }

            if (!editorType.HasValue)
            {
                // With no usable attribute the CLR type decides; for example, an int property with
                // no attributes resolves to Numeric here.
                editorType = GetEditor(propertyInfo);
            }

            // Safe to read Value because GetEditor always returns a value, so editorType is set on
            // every path.
            return editorType.Value;
        }

        /// <summary>
        /// Method to get the editor for property based on its type.
        /// </summary>
        /// <param name="propertyInfo">Sets the property type</param>
        /// <returns>Returns the editor for property using type.</returns>
        internal static DataFormEditorType GetEditor(PropertyInfo propertyInfo)
        {
            // Text is the fallback for any type not matched below, such as string, long or
            // decimal.
            var editorType = DataFormEditorType.Text;
            if (propertyInfo.PropertyType.GetTypeInfo().IsEnum)
            {
                editorType = DataFormEditorType.ComboBox;
            }
            else if (propertyInfo.PropertyType.IsAssignableFrom(typeof(bool)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(bool?)))
            {
                editorType = DataFormEditorType.CheckBox;
            }
            else if (propertyInfo.PropertyType.IsAssignableFrom(typeof(DateTime)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(DateTime?)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(DateTimeOffset)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(DateTimeOffset?)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(DateOnly)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(DateOnly?)))
            {
                editorType = DataFormEditorType.Date;
            }
            else if (propertyInfo.PropertyType.IsAssignableFrom(typeof(TimeSpan)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(TimeSpan?)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(TimeOnly)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(TimeOnly?)))
            {
                editorType = DataFormEditorType.Time;
            }
            else if (propertyInfo.PropertyType.IsAssignableFrom(typeof(int)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(int?)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(double)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(double?)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(float)) || propertyInfo.PropertyType.IsAssignableFrom(typeof(float?)))
            {
                editorType = DataFormEditorType.Numeric;
            }

            return editorType;
        }

        /// <summary>
        /// Builds an empty group item that only has a name, so callers can fill its Items
        /// afterwards.
        /// </summary>
        internal static DataFormGroupItem CreateDataFormGroupItem(string groupName)
        {
            return new DataFormGroupItem()
            {
                Name = groupName,
            };
        }

        internal static void UpdateEditorReadOnly(DataFormItem dataFormItem)
        {
            // An item with no editor view has nothing to update yet, so it returns early instead
            // of touching a missing editor.
            if (dataFormItem == null || dataFormItem.DataFormEditorView == null) { return; }

            var editor = dataFormItem.DataFormEditorBase;
            editor?.UpdateReadyOnly(dataFormItem);
        }

        internal static void UpdateEditorTextStyle(DataFormItem dataFormItem, string propertyName)
        {
            if (dataFormItem == null || dataFormItem.DataFormEditorView == null) { return; }

            // The text style update happens only when the editor implements IDataFormEditorBase;
            // other editors keep their current style.
            if (dataFormItem.DataFormEditorBase is IDataFormEditorBase editorBase)
            {
                editorBase.OnUpdateEditorTextStyle(dataFormItem, dataFormItem.DataFormEditorView, propertyName);
            }
        }

        /// <summary>
        /// Resolves a display string. Without a resource type the input string is returned
        /// unchanged. Otherwise the helper result, when non-null, is read through the cached
        /// property accessor and turned into a string, with an empty string when that value is
        /// null.
        /// </summary>
        internal static string GetDisplayAttributeValue(DisplayAttribute displayAttribute, string attribute)
        {
            if (displayAttribute.ResourceType == null) return attribute;
            var presentationProperty = DataFormItemViewHelper.GetDisplayAttributeValue(displayAttribute.ResourceType, attribute);
            if (presentationProperty != null)
                return FastReflectionCaches.PropertyAccessorCache.Get(presentationProperty).GetValue(displayAttribute.ResourceType)?.ToString() ?? string.Empty;

            // No matching resource entry, so the raw attribute text serves as the display value.
            return attribute;
        }

        /// <summary>
        /// Reports whether a type should be treated as an object with its own properties rather
        /// than a single editable value. Null returns false.
        /// </summary>
        internal static bool IsComplexType(Type t)
        {
            if (t == null)
            {
                return false;
            }

            // Nullable types are unwrapped first, so int? is judged as int and counts as simple.
            var underlyingType = Nullable.GetUnderlyingType(t);
            if (underlyingType != null)
            {
                t = underlyingType;
            }

            // A type counts as complex only when it passes every test. Primitives, enums (base
            // type Enum), strings, byte arrays and the listed value and image types are simple; a
            // user class such as an address type is complex.
            return !t.IsPrimitive &&
              t != typeof(string) &&
              t != typeof(decimal) &&
              t != typeof(System.Type) &&
              t != typeof(System.TimeSpan) &&
              t != typeof(System.DateTimeOffset) &&
              t != typeof(Uri) &&
              t != typeof(Guid) &&
              t.BaseType != typeof(Enum) &&
              t != typeof(Microsoft.Maui.Controls.Image) &&
              t != typeof(Microsoft.Maui.Controls.ImageSource) &&
              t != typeof(TimeOnly) &&
              t != typeof(DateOnly) &&
              !typeof(byte[]).IsAssignableFrom(t);
        }

        /// <summary>
        /// Returns null for a null type; otherwise returns a new list of the properties the form
        /// should show, in the order the helper returns them.
        /// </summary>
        internal static List<PropertyInfo>? GetPropertyInfoCollection(Type type)
        {
            if (type == null)
            {
                return null;
            }

            var properties = new List<PropertyInfo>();
            var propertiesInfo = DataFormItemViewHelper.GetPropertiesInfo(type);
            foreach (var property in propertiesInfo)
            {
                // Properties that are themselves PropertyInfo objects are skipped.
                if (property.PropertyType == typeof(PropertyInfo))
                {
                    continue;
                }

                // A property whose type is the declaring model type is skipped.
                if (property.PropertyType == type)
                {
                    continue;
                }

                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(property.PropertyType) && !property.PropertyType.IsArray && property.PropertyType.IsPrimitive)
                {
                    continue;
                }

                // Only an explicit [Bindable(false)] excludes the property; no attribute, or
                // Bindable(true), keeps it.
                var bindableAttribute = property.GetCustomAttributes().OfType<BindableAttribute>()?.FirstOrDefault();
                if (bindableAttribute != null && !bindableAttribute.Bindable)
                {
                    continue;
                }

                var displayAttribute = property.GetCustomAttributes().OfType<DisplayAttribute>()?.FirstOrDefault();
                if (displayAttribute != null)
                {
                    // GetAutoGenerateField returns null when the value was never set, so only an
                    // explicit AutoGenerateField = false hides the field.
                    if (displayAttribute.GetAutoGenerateField() == false)
                    {
                        continue;
                    }
                }

                // Properties declared on a type named RealmObjectBase are left out, matched by
                // type name alone.
                if (property.DeclaringType != null && property.DeclaringType.Name == "RealmObjectBase")
                {
                    continue;
                }

                // Names are de-duplicated, so when the same name appears twice (for example, a
                // property hidden with new) only the first one returned is kept.
                if (!properties.Any(p => p.Name == property.Name))
                {
                    properties.Add(property);
                }
            }

            return properties;
        }

        /// <summary>
        /// Finds the choices for a picker. An enum property type comes first, then an EnumDataType
        /// attribute, then the form's ItemsSourceProvider asked by field name; if none apply it
        /// returns null.
        /// </summary>
        internal static object? GetPickerSource(PropertyInfo propertyInfo, IDataFormInfo? dataFormInfo, string name)
        {
            if (propertyInfo.PropertyType.IsEnum)
            {
                return DataFormItemViewHelper.GetEnumValues(propertyInfo.PropertyType);
            }

            var enumAttribute = propertyInfo.GetCustomAttributes().OfType<EnumDataTypeAttribute>().FirstOrDefault();
            if (enumAttribute != null)
            {
                return DataFormItemViewHelper.GetEnumValues(enumAttribute.EnumType);
            }
            else if (dataFormInfo != null && dataFormInfo.ItemsSourceProvider != null)
            {
                return dataFormInfo.ItemsSourceProvider.GetSource(name);
            }

            return null;
        }

        /// <summary>
        /// Translates picker entries through the display attribute's resource type. The source is
        /// returned unchanged when it is not an IList, is empty, or has no resource type.
        /// </summary>
        internal static object? GetItemsSourceLocalizedText(object? itemsSource, DisplayAttribute? displayAttribute)
        {
            if (itemsSource is IList itemsSourceCollection && displayAttribute != null &&  displayAttribute.ResourceType != null && itemsSourceCollection != null && itemsSourceCollection.Count > 0)
            {
                // The element type is judged from the first entry only, so a list of strings takes
                // the copying branch below.
                if (itemsSourceCollection[0]?.GetType() == typeof(string))
                {
                    // String entries are copied into a new list of translated strings, and the
                    // original collection is left unchanged.
                    List<string> displayValues = new List<string>();
                    foreach (var value in itemsSourceCollection)
                    {
                        var displayValue = GetDisplayAttributeValue(displayAttribute, value != null ? value.ToString() ?? string.Empty : string.Empty);
                        displayValues.Add(displayValue);
                    }

                    return displayValues;
                }
                else
                {
                    // Object entries are changed in place: every string property on each item is
                    // overwritten with its translated text, so the caller's objects are modified.
                    foreach (var item in (itemsSourceCollection))
                    {
                        foreach (var property in (DataFormItemViewHelper.GetRuntimeProperties(item.GetType())))
                        {
                            if (property.PropertyType == typeof(String))
                            {
                                var propertyValue = property.GetValue(item);
                                var displayValue = GetDisplayAttributeValue(displayAttribute, propertyValue != null ? propertyValue.ToString() ?? string.Empty : string.Empty);
                                property.SetValue(item, displayValue);
                            }
                        }
                    }  
                }
            }

            return itemsSource;
        }

        /// <summary>
        /// Looks up an item by field name. Top-level items are searched first, then the items of
        /// each group, one level deep. Returns null when nothing matches.
        /// </summary>
        internal static DataFormItem? GetDataFormItem(IDataFormInfo dataFormInfo, string? propertyName)
        {
            var dataFormItem = dataFormInfo.Items.OfType<DataFormItem>().FirstOrDefault(i => i.FieldName == propertyName);
            if (dataFormItem == null)
            {
                // Groups are searched only when the top level has no match and at least one group
                // exists.
                if (dataFormInfo.Items.Any(i => i.IsGroup))
                {
                    foreach (var groupItem in dataFormInfo.Items.OfType<DataFormGroupItem>())
                    {
                        dataFormItem = groupItem.Items.FirstOrDefault(i => i.FieldName == propertyName);
                        if (dataFormItem != null)
                        {
                            return dataFormItem;
                        }
                    }
                }
            }

            return dataFormItem;
        }

        /// <summary>
        /// A method to validate the dataFormItem based on the dataFormItem's error state.
        /// </summary>
        /// <param name="dataFormItem">Sets the instance of DataFormItem.</param>
        /// <param name="dataFormItemInfo">Sets the dataFormInfo object.</param>
        /// <returns>Returns true if validation is successful else returns false.</returns>
        internal static bool ValidateDataFormItem(DataFormItem dataFormItem, IDataFormItemInfo dataFormItemInfo)
        {
            // An item with no editor view has not been built yet, and the method returns true for
            // it.
            var editorView = dataFormItem.DataFormEditorView;

            if (editorView != null)
            {
                IDataFormEditorBase? editorBase;
                if (dataFormItem.DataFormEditorBase != null)
                {
                    // When the editor implements IDataFormEditorBase, that editor validates its
                    // own value and its result is returned directly.
                    if (dataFormItem.DataFormEditorBase is IDataFormEditorBase)
                    {
                        editorBase = (dataFormItem.DataFormEditorBase as IDataFormEditorBase);
                        return editorBase!.ValidateValue(dataFormItem, editorView);
                    }
                }

                // Otherwise the generic view validation runs on the item's current editor value.
                return DataFormViewHelper.ValidateView(dataFormItem, dataFormItem.DataFormEditorValue, dataFormItemInfo);
            }

            return true;
        }

        /// <summary>
        /// Validates every item without stopping early, so each failing field shows its error
        /// state. For example, results true, false, true give false, and all three items are still
        /// validated.
        /// </summary>
        internal static bool ValidateDataFormGroupItem(ObservableCollection<DataFormItem> dataFormItems, IDataFormItemInfo dataFormItemInfo)
        {
            var isValid = true;

            foreach (var dataFormItem in dataFormItems)
            {
                isValid = ValidateDataFormItem(dataFormItem, dataFormItemInfo) 
                    ? isValid : false;
            }

            return isValid;
        }

        internal static DataFormValidateFormEventArgs GetValidateFormEventArgDetails(IDataFormInfo dataFormInfo)
        {
            // Errors collects only invalid items, while newValues holds every item's editor value;
            // both are keyed by FieldName.
            var errors = new Dictionary<string, string?>();
            var newValues = new Dictionary<string, object?>();
            foreach (var item in dataFormInfo.Items)
            {
                // Group children are flattened one level into the same dictionaries as top-level
                // items.
                if (item.IsGroup && item is DataFormGroupItem groupItem)
                {
                    foreach (var dataFormItem in groupItem.Items)
                    {
                        GetValidateFormItemDetails(errors, newValues, dataFormItem);
                    }
                }
                else
                {
                    if (item is DataFormItem dataFormItem)
                    {
                        GetValidateFormItemDetails(errors, newValues, dataFormItem);
                    }
                }
            }

            // The dictionaries are wrapped read-only so event handlers can read the results but
            // not change them.
            return new DataFormValidateFormEventArgs()
            {
                NewValues = new ReadOnlyDictionary<string, object?>(newValues),
                ErrorMessage = new ReadOnlyDictionary<string, string?>(errors),
                DataObject = dataFormInfo.DataObject,
            };
        }

        /// <summary>
        /// Pushes the editor's current value back through the editor's CommitValue. Group items,
        /// and items without both an editor and an editor view, are ignored.
        /// </summary>
        internal static void CommitDataFormItem(DataFormViewItem item)
        {
            if (item is DataFormItem dataFormItem)
            {
                var editorView = dataFormItem.DataFormEditorView;
                if (dataFormItem.DataFormEditorBase != null && editorView != null)
                {
                    dataFormItem.DataFormEditorBase!.CommitValue(dataFormItem, editorView);
                }
            }
        }

        internal static void CommitDataFormGroupItem(ObservableCollection<DataFormItem> dataFormItems)
        {
            foreach (var dataFormItem in dataFormItems)
            {
                // Groups in the list are skipped; only plain items are committed.
                if (!dataFormItem.IsGroup)
                {
                    CommitDataFormItem(dataFormItem);
                }
            }
        }

        /// <summary>
        /// Sorts items into four caller-supplied lists. Items with RowOrder go to rowAddedGroups or
        /// rowAddedItems. Non-group items with only ItemsOrderInRow go to columnAddedItems.
        /// Everything else goes to normalItems. Null entries are dropped.
        /// </summary>
        internal static void SplitItemsBasedOnRowColumnOrder(List<DataFormViewItem> dataFormItems, List<DataFormItem> rowAddedItems, List<DataFormItem> columnAddedItems, List<DataFormViewItem> normalItems, List<DataFormGroupItem> rowAddedGroups)
        {
            foreach (var item in dataFormItems)
            {
                if (item != null)
                {
                    if (item.RowOrder > -1)
                    {
                        if (item.IsGroup && item is DataFormGroupItem groupItem)
                        {
                            rowAddedGroups.Add(groupItem);
                        }
                        else
                        {
                            // A non-group item with a RowOrder is cast to DataFormItem, and the
                            // cast throws if it is any other view item type.
                            rowAddedItems.Add((DataFormItem)item);
                        }
                    }
                    else
                    {
                        if (!item.IsGroup && item is DataFormItem dataFormItem && dataFormItem.ItemsOrderInRow > -1)
                            columnAddedItems.Add(dataFormItem);
                        else
                            normalItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Puts every item in its own row with ColumnIndex 0. Items with RowOrder take the row slot
        /// equal to their RowOrder where possible, and unordered items fill the free slots in list
        /// order.
        /// </summary>
        internal static void SetRowColumnIndex(List<DataFormViewItem> dataFormItems)
        {
            List<DataFormViewItem> rowOrderItems = new List<DataFormViewItem>();
            List<DataFormViewItem> normalItems = new List<DataFormViewItem>();
            // Step 1: Split items into those with RowOrder and those without
            foreach (var item in dataFormItems)
            {
                if (item != null)
                {
                    if (item.RowOrder > -1)
                    {
                        rowOrderItems.Add(item);
                    }
                    else
                    {
                        normalItems.Add(item);
                    }
                }
            }

            // Slots run from 0 to the full list count, nulls included, so a RowOrder at or beyond
            // that count is handled only by the final pass.
            var totalItems = dataFormItems.Count;
            var currentRowIndex = 0;

            // Step 2: Assign Row and Column Indexes
            for (int i = 0; i < totalItems; i++)
            {
                // Example: A (no order), B (RowOrder 1), C (no order). At i=0 A gets row 0; at i=1
                // B gets row 1; at i=2 C gets row 2.
                if (rowOrderItems.Any(item => item.RowOrder == i))
                {
                    // Assign items in this row (those with the current RowOrder)
                    foreach (var item in rowOrderItems.Where(item => item.RowOrder == i).ToList())
                    {
                        item.RowIndex = currentRowIndex;
                        item.ColumnIndex = 0;
                        currentRowIndex++;
                        rowOrderItems.Remove(item);
                    }
                }
                else if (currentRowIndex <= i)
                {
                    // Assign items with no RowOrder in this row
                    var itemInRow = normalItems.FirstOrDefault();
                    if (itemInRow != null)
                    {
                        itemInRow.RowIndex = currentRowIndex;
                        itemInRow.ColumnIndex = 0;
                        currentRowIndex++;
                        normalItems.Remove(itemInRow);
                    }
                }
            }

            // Assign remaining items sequentially
            if (normalItems.Any())
            {
                // Unordered items not placed in the loop follow in list order.
                foreach (var item in normalItems)
                {
                    item.RowIndex = currentRowIndex;
                    item.ColumnIndex = 0;
                    currentRowIndex++;
                }
            }

            // Assign the followed items based on their row order after the normal items
            if (rowOrderItems.Any())
            {
                // RowOrder items never matched in the loop (RowOrder past the slot range) go last,
                // sorted by RowOrder.
                foreach (var item in rowOrderItems.OrderBy(i => i.RowOrder))
                {
                    item.RowIndex = currentRowIndex;
                    item.ColumnIndex = 0;
                    currentRowIndex++;
                }
            }
        }

        /// <summary>
        /// Does the same slot filling inside one row: every item gets the given rowIndex, and
        /// ColumnIndex comes from ItemsOrderInRow, with unordered items filling free columns.
        /// </summary>
        internal static void OrderItemsBasedOnColumn(List<DataFormItem> items,int rowIndex)
        {
            List<DataFormItem> columnOrderedItems = new List<DataFormItem>();
            List<DataFormItem> normalItems = new List<DataFormItem>();
            // Step 1: Split items into those with ItemsOrderInRow and those without
            foreach (var item in items)
            {
                if (item.ItemsOrderInRow > -1)
                {
                    columnOrderedItems.Add(item);
                }
                else
                {
                    normalItems.Add(item);
                }
            }

            var totalItems = items.Count;
            // Despite its name, this counter here counts the items placed in the row so far, and
            // it becomes the column for leftover items.
            var currentRowIndex = 0;

            // Step 2: Assign Row and Column Indexes
            for (int i = 0; i < totalItems; i++)
            {
                // Example: P (ItemsOrderInRow 1), Q and R (none). At i=0 Q gets column 0, at i=1 P
                // gets column 1, and at i=2 R gets column 2.
                if (columnOrderedItems.Any(item => item.ItemsOrderInRow == i))
                {
                    // Assign items in this column (those with the current ItemsOrderInRow)
                    foreach (var item in columnOrderedItems.Where(item => item.ItemsOrderInRow == i).ToList())
                    {
                        item.RowIndex = rowIndex;
                        // Ordered items use the slot number itself as their column, not the
                        // running count.
                        item.ColumnIndex = i;
                        currentRowIndex++;
                        columnOrderedItems.Remove(item);
                    }
                }
                else if (currentRowIndex <= i)
                {
                    // Assign items with no ItemsOrderInRow in this column
                    var item = normalItems.FirstOrDefault();
                    if (item != null)
                    {
                        item.RowIndex = rowIndex;
                        item.ColumnIndex = i;
                        currentRowIndex++;
                        normalItems.Remove(item);
                    }
                }
            }

            // Assign remaining items sequentially
            if (normalItems.Any())
            {
                foreach (var item in normalItems)
                {
                    item.RowIndex = rowIndex;
                    // Leftover unordered items take columns from the running count onward.
                    item.ColumnIndex = currentRowIndex;
                    currentRowIndex++;
                }
            }

            // Assign the followed items based on their row order after the normal items
            if (columnOrderedItems.Any())
            {
                // Leftover ordered items are sorted by RowOrder, not ItemsOrderInRow, before
                // taking the next columns.
                foreach (var item in columnOrderedItems.OrderBy(i => i.RowOrder))
                {
                    item.RowIndex = rowIndex;
                    item.ColumnIndex = currentRowIndex;
                    currentRowIndex++;
                }
            }
        }

        /// <summary>
        /// Shifts row indexes so each expanded group's children get their own rows under the group
        /// header. It expects child RowIndex values to be relative to the group, because the
        /// group's row is added to them.
        /// </summary>
        internal static void OrderItemsBasedOnGroup(List<DataFormViewItem> dataFormItems)
        {
            // Sorting is lazy and read as the loop runs, so RowIndex changes made inside the loop
            // do not change the order already produced for earlier items. Null entries sort as row
            // 0, column 0.
            var sortedItems = dataFormItems
            .OrderBy(d => d != null ? d.RowIndex : 0)
            .ThenBy(d => d != null ? d.ColumnIndex : 0);

            // currentRowIndex is the running offset added to every later item; previousRowIndex
            // holds the last expanded group's shifted row.
            int currentRowIndex = 0;
            int previousRowIndex = -1;

            foreach (var groupItem in sortedItems)
            {
                if (groupItem != null)
                {
                    // The item's unshifted row is compared with the shifted row of the last
                    // expanded group. A match adds one more row to the offset.
                    if (groupItem.RowIndex == previousRowIndex)
                    {
                        currentRowIndex++;
                    }

                    groupItem.RowIndex += currentRowIndex;

                    if (groupItem.IsGroup)
                    {
                        if (groupItem is DataFormGroupItem dataFormGroupItem)
                        {
                            // Hidden or collapsed groups take one row and their children keep
                            // their RowIndex unchanged.
                            if (dataFormGroupItem.Items != null && dataFormGroupItem.IsVisible && dataFormGroupItem.IsExpanded)
                            {
                                previousRowIndex = dataFormGroupItem.RowIndex;
                                // Start child rows after the group header
                                int childRowIndex = dataFormGroupItem.RowIndex + 1;
                                var maxRowIndex = dataFormGroupItem.RowIndex;
                                // Directly assign child indices
                                foreach (var child in dataFormGroupItem.Items)
                                {
                                    if (child != null)
                                    {
                                        // Example: a group at row 0 with children at relative rows
                                        // 0 and 1 moves them to rows 1 and 2. The offset then
                                        // grows by 2, so a later item at row 1 lands on row 3.
                                        child.RowIndex += childRowIndex;
                                        if (maxRowIndex < child.RowIndex)
                                        {
                                            maxRowIndex = child.RowIndex;
                                        }
                                    }
                                }

                                // The offset grows by the rows the children occupy beyond the
                                // header, so the items after the group move below its last child.
                                currentRowIndex += (maxRowIndex - dataFormGroupItem.RowIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies attribute metadata onto an item. Later steps override earlier ones where they
        /// touch the same property. Items without PropertyInfo are left unchanged.
        /// </summary>
        internal static void SetDataFormItemAttributeValues(DataFormItem dataFormItem, IDataFormItemInfo dataFormItemInfo)
        {
            if (dataFormItem.PropertyInfo == null)
            {
                return;
            }

            // A picker source is filled only when none was set, and before the display attribute
            // is read, so localization below can translate it.
            if (dataFormItem is DataFormListItem dataFormListItem && dataFormListItem.ItemsSource == null)
            {
                var source =  DataFormItemHelper.GetPickerSource(dataFormItem.PropertyInfo, dataFormItemInfo, dataFormItem.FieldName);
                if (source != null)
                {
                    dataFormListItem.ItemsSource = source;
                }
            }

            var displayAttribute = dataFormItem.PropertyInfo.GetCustomAttributes().OfType<DisplayAttribute>()?.FirstOrDefault();
            if (displayAttribute != null)
            {
                if (displayAttribute.ResourceType != null)
                {
                    if (!string.IsNullOrEmpty(displayAttribute.Name))
                    {
                        // Name sets the label first, and ShortName below overwrites it when both
                        // are present.
                        dataFormItem.LabelText = GetDisplayAttributeValue(displayAttribute, displayAttribute.Name);
                    }

                    if (!string.IsNullOrEmpty(displayAttribute.ShortName))
                    {
                        dataFormItem.LabelText = GetDisplayAttributeValue(displayAttribute, displayAttribute.ShortName);
                    }

                    if (!string.IsNullOrEmpty(displayAttribute.GroupName))
                    {
                        dataFormItem.GroupName = GetDisplayAttributeValue(displayAttribute, displayAttribute.GroupName);
                    }

                    if (!string.IsNullOrEmpty(displayAttribute.Prompt))
                    {
                        dataFormItem.PlaceholderText = GetDisplayAttributeValue(displayAttribute, displayAttribute.Prompt);
                    }

                    if (dataFormItem is DataFormListItem listItem )
                    {
                        // The whole picker source is replaced by its translated form, which for
                        // string lists is a new list.
                        listItem.ItemsSource = GetItemsSourceLocalizedText(listItem.ItemsSource, displayAttribute);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(displayAttribute.Name))
                    {
                        dataFormItem.LabelText = displayAttribute.Name;
                    }

                    if (!string.IsNullOrEmpty(displayAttribute.ShortName))
                    {
                        dataFormItem.LabelText = displayAttribute.ShortName;
                    }

                    if (!string.IsNullOrEmpty(displayAttribute.GroupName))
                    {
                        dataFormItem.GroupName = displayAttribute.GroupName;
                    }

                    if (!string.IsNullOrEmpty(displayAttribute.Prompt))
                    {
                        dataFormItem.PlaceholderText = displayAttribute.Prompt;
                    }
                }

                // GetOrder is used because reading Order directly throws when the attribute never
                // set it.
                if (displayAttribute.GetOrder() != null)
                {
                    // Display Order becomes RowOrder, but a DataFormDisplayOptions RowOrder of 0
                    // or more, applied below, takes precedence.
                    dataFormItem.RowOrder = displayAttribute.Order;
                }
            }

            var displayOptionsAttribute = dataFormItem.PropertyInfo.GetCustomAttributes().OfType<DataFormDisplayOptionsAttribute>()?.FirstOrDefault();
            if (displayOptionsAttribute != null)
            {
                // Spans are copied only when greater than 1, so the item keeps its own span for 1
                // or less.
                if (displayOptionsAttribute.RowSpan > 1)
                {
                    dataFormItem.RowSpan = displayOptionsAttribute.RowSpan;
                }

                if (displayOptionsAttribute.ColumnSpan > 1)
                {
                    dataFormItem.ColumnSpan = displayOptionsAttribute.ColumnSpan;
                }

                if (displayOptionsAttribute.RowOrder >= 0)
                {
                    dataFormItem.RowOrder = displayOptionsAttribute.RowOrder;
                }

                if (displayOptionsAttribute.ItemsOrderInRow >= 0)
                {
                    dataFormItem.ItemsOrderInRow = displayOptionsAttribute.ItemsOrderInRow;
                }

                // ShowLabel is copied every time the options attribute is present, even when it
                // holds its default.
                dataFormItem.ShowLabel = displayOptionsAttribute.ShowLabel;
            }

            var dataFormDateRangeAttribute = dataFormItem.PropertyInfo.GetCustomAttributes().OfType<DataFormDateRangeAttribute>()?.FirstOrDefault();
            if (dataFormDateRangeAttribute != null)
            {
                if (dataFormItem is DataFormDateItem dataFormDateItem)
                {
                    dataFormDateItem.Format = dataFormDateRangeAttribute.DisplayFormat;
                    // The date strings go through DateTime.Parse with the current culture; a
                    // string it cannot parse throws, and nothing here catches it. The range is
                    // applied only to DataFormDateItem items.
                    dataFormDateItem.MaximumDisplayDate = DateTime.Parse(dataFormDateRangeAttribute.MaximumDate);
                    dataFormDateItem.MinimumDisplayDate = DateTime.Parse(dataFormDateRangeAttribute.MinimumDate);
                }
            }

            var editableAttribute = dataFormItem.PropertyInfo.GetCustomAttributes().OfType<EditableAttribute>()?.FirstOrDefault();
            if (editableAttribute != null)
            {
                // Editable sets read-only first; a ReadOnlyAttribute applied next wins when both
                // are present.
                dataFormItem.IsReadOnly = !editableAttribute.AllowEdit;
            }

            var readOnlyAttribute = dataFormItem.PropertyInfo.GetCustomAttributes().OfType<ReadOnlyAttribute>()?.FirstOrDefault();
            if (readOnlyAttribute != null)
            {
                dataFormItem.IsReadOnly = readOnlyAttribute.IsReadOnly;
            }

            var converterAttribute = dataFormItem.PropertyInfo.GetCustomAttributes().OfType<DataFormValueConverterAttribute>()?.FirstOrDefault();
            if (converterAttribute != null)
            {
                // The converter type is built with its parameterless constructor; when no such
                // constructor is found, or the instance is not an IValueConverter, the item's
                // converter is left unchanged.
                if (DataFormItemViewHelper.GetConstructor(converterAttribute.ConverterType, System.Type.EmptyTypes)?.Invoke(new object[] { }) is Microsoft.Maui.Controls.IValueConverter converter)
                {
                    dataFormItem.Converter = converter;
                }
            }
        }

        /// <summary>
        /// Refreshes only the hint label style, for changes that don't need the full property setup
        /// below.
        /// </summary>
        internal static void UpdateTextInputLayoutHintStyle(DataFormItem dataFormItem, DataFormItemTextInputLayout textInputLayoutItem)
        {
            textInputLayoutItem.HintLabelStyle = DataFormViewHelper.GetLableStyle(dataFormItem);
        }

        /// <summary>
        /// Applies consistent label styling to default layout labels.
        /// This ensures labels follow the same styling pattern as TextInputLayout hints,
        /// with floating support when enabled.
        /// </summary>
        /// <param name="dataFormItem">The DataFormItem to get text style from.</param>
        /// <param name="labelView">The Label to apply styling to.</param>
        internal static void UpdateDefaultLayoutLabelStyle(DataFormItem dataFormItem, Microsoft.Maui.Controls.Label labelView)
        {
            // The label position is worked out first because the text style returned depends on
            // it.
            var position = DataFormViewHelper.GetLabelPosition(dataFormItem);
            var textStyle = DataFormViewHelper.GetLabelTextStyle(dataFormItem, position);
    
            labelView.TextColor = textStyle.TextColor;
            labelView.FontSize = textStyle.FontSize;
            labelView.FontFamily = textStyle.FontFamily;
            labelView.FontAttributes = textStyle.FontAttributes;
        }

        /// <summary>
        /// Applies item and form settings to a text input layout. Nothing happens unless the item
        /// uses the TextInputLayout layout type.
        /// </summary>
        internal static void SetTextInputLayoutProperties(DataFormItem dataFormItem, DataFormItemTextInputLayout textInputLayoutItem)
        {
            if (dataFormItem.DataFormLayoutType == DataFormLayoutType.TextInputLayout)
            {
                // These four properties are set even when no TextInputLayoutSettings exist, so the
                // hint, enabled state and hint style are always current.
                textInputLayoutItem.ShowHint = dataFormItem.ShowLabel;
                textInputLayoutItem.Hint = dataFormItem.LabelText;
                // The helper's result is negated before it is assigned to IsEnabled.
                textInputLayoutItem.IsEnabled = !DataFormViewHelper.GetTextInputIsEnabled(dataFormItem);
                textInputLayoutItem.HintLabelStyle = DataFormViewHelper.GetLableStyle(dataFormItem);

                if (dataFormItem.TextInputLayoutSettings == null && dataFormItem.DataFormInfo?.TextInputLayoutSettings == null)
                {
                    // If TextInputLayoutSettings is not set, the default TextInputLayout is used.
                    return;
                }

                var containerType = DataFormViewHelper.GetContainerType(dataFormItem);

                var textInputViewModeType = DataFormViewHelper.GetShowHelperText(dataFormItem);

                textInputLayoutItem.ShowHelperText = textInputViewModeType;

                if (dataFormItem.PlaceholderText != null && textInputLayoutItem.ShowHelperText)
                {
                    textInputLayoutItem.HelperText = dataFormItem.PlaceholderText;
                }

                // A helper text style is applied only when helper text is shown and the item or
                // the form defines one.
                if (textInputLayoutItem.ShowHelperText && (dataFormItem.TextInputLayoutSettings?.HelperTextStyle != null || dataFormItem.DataFormInfo?.TextInputLayoutSettings?.HelperTextStyle != null))
                {
                    textInputLayoutItem.HelperLabelStyle = DataFormViewHelper.GetHelperTextStyle(dataFormItem);
                }

                // Container types other than the three listed leave ContainerType unchanged.
                if (containerType == TextInputLayoutContainerType.None)
                {
                    textInputLayoutItem.ContainerType = Syncfusion.Maui.Core.ContainerType.None;
                }
                else if(containerType == TextInputLayoutContainerType.Filled)
                {
                    textInputLayoutItem.ContainerType = Syncfusion.Maui.Core.ContainerType.Filled;
                }
                else if(containerType == TextInputLayoutContainerType.Outlined)
                {
                    textInputLayoutItem.ContainerType = Syncfusion.Maui.Core.ContainerType.Outlined;
                }

                if (dataFormItem.LeadingView != null)
                {
                    // View positions are set only when the leading or trailing view exists.
                    textInputLayoutItem.LeadingViewPosition = dataFormItem.LeadingViewPosition == TextInputLayoutViewPosition.Inside ? Syncfusion.Maui.Core.ViewPosition.Inside : Syncfusion.Maui.Core.ViewPosition.Outside;
                }

                if (dataFormItem.TrailingView != null)
                {
                    textInputLayoutItem.TrailingViewPosition = dataFormItem.TrailingViewPosition == TextInputLayoutViewPosition.Inside ? Syncfusion.Maui.Core.ViewPosition.Inside : Syncfusion.Maui.Core.ViewPosition.Outside;
                }

                // The item background becomes the container background unless it is null or the
                // default brush.
                if(dataFormItem.Background != null && dataFormItem.Background != Microsoft.Maui.Controls.Brush.Default)
                {
                    textInputLayoutItem.ContainerBackground = dataFormItem.Background;
                }

                if (string.IsNullOrEmpty(dataFormItem.PlaceholderText) || !textInputLayoutItem.ShowHelperText)
                {
                    // Space for the helper line is removed when there is no helper text to show;
                    // this method never sets it back to true.
                    textInputLayoutItem.ReserveSpaceForAssistiveLabels = false;
                }

                if(dataFormItem is DataFormPasswordItem passwordItem)
                {
                    textInputLayoutItem.EnablePasswordVisibilityToggle = passwordItem.EnablePasswordVisibilityToggle;
                }

                textInputLayoutItem.InputViewPadding = DataFormViewHelper.GetFloatingLayoutInputViewPadding(dataFormItem, textInputLayoutItem);

                textInputLayoutItem.FocusedStrokeThickness = DataFormViewHelper.GetTextInputFousedStrokeThickness(dataFormItem);

                textInputLayoutItem.UnfocusedStrokeThickness = DataFormViewHelper.GetTextInputUnfousedStrokeThickness(dataFormItem);

                textInputLayoutItem.Stroke = DataFormViewHelper.GetStrokeColor(dataFormItem);

                textInputLayoutItem.OutlineCornerRadius = DataFormViewHelper.GetTextInputOutlineCornerRadius(dataFormItem);

                // Always show the hint the date and time editor.
                if (dataFormItem.EditorType == DataFormEditorType.Date || dataFormItem.EditorType == DataFormEditorType.Time)
                {
                    // Date and Time editors keep the hint floated no matter what the settings say.
                    textInputLayoutItem.IsHintAlwaysFloated = true;
                }
                else
                {
                    textInputLayoutItem.IsHintAlwaysFloated = DataFormViewHelper.GetIsHintAlwaysFloated(dataFormItem);
                }

                textInputLayoutItem.EnableHintAnimation = DataFormViewHelper.GetEnableHintAnimation(dataFormItem);
            }
        }

        /// <summary>
        /// Returns the RowIndex of the view item whose field matches. The text input layout list is
        /// searched when it has entries, otherwise the plain view list. A missing match returns 0,
        /// the same value as the first row.
        /// </summary>
        internal static int GetItemIndex(string? fieldName, List<DataFormItemTextInputLayout>? textInputLayoutsView, List<DataFormItemView>? dataFormItemsView)
        {
            int rowIndex = 0;
            if(textInputLayoutsView != null && textInputLayoutsView.Count > 0)
            {
                var item = textInputLayoutsView.FirstOrDefault(d => d.DataFormItemBase is DataFormItem dataFormItem && dataFormItem.FieldName == fieldName);
                if(item != null)
                {
                    rowIndex = item.DataFormItemBase.RowIndex;
                }
            }
            else if(dataFormItemsView != null && dataFormItemsView.Count > 0)
            {
                var item = dataFormItemsView.FirstOrDefault(d => d.DataFormItemBase is DataFormItem dataFormItem && dataFormItem.FieldName == fieldName);
                if (item != null)
                {
                    rowIndex = item.DataFormItemBase.RowIndex;
                }
            }

            return rowIndex;
        }

        /// <summary>
        /// Records one item's result. An invalid item adds its error message, which may be null,
        /// and every item adds its editor value.
        /// </summary>
        private static void GetValidateFormItemDetails(Dictionary<string, string?> errors, Dictionary<string, object?> newValues, DataFormItem dataFormItem)
        {
            if (!dataFormItem.IsValid)
            {
                // Dictionary.Add throws on a duplicate key, so two items sharing a FieldName make
                // form validation throw here or at the value line below.
                errors.Add(dataFormItem.FieldName, dataFormItem.ErrorMessage);
            }

            newValues.Add(dataFormItem.FieldName, dataFormItem.DataFormEditorValue);
        }
    }
}
