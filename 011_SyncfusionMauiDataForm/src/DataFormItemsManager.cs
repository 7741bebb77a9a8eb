/*
 * Turns a data object, or the host's declared items, into form items and builds one editor view
 * per item, kept in two lists split by layout kind. In auto-generate mode, reflection over the
 * object's properties creates the items, with groups formed from GroupName. Otherwise the declared
 * items are bound to their PropertyInfo. GenerateEditorViews then creates the views, subscribes to
 * item and group changes, assigns row and column indices and sorts both lists by them. Later
 * collection, property, expand and collapse changes patch the lists, recompute indices and ask the
 * host to lay out again.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>
    /// One instance serves one host. The host is passed to the constructor and is not reassigned
    /// anywhere in this class. The editor registries should be filled before items are generated,
    /// because only GetEditor and CreateDataFormItemView read them.
    /// </summary>
    internal class DataFormItemsManager
    {
        /// <summary>
        /// The host that supplies Items, ColumnCount, LayoutType, the AutoGenerateItems flag and
        /// UpdateLayout. It is also cast to Element when it is set as each item's Parent, so it
        /// must derive from Element or those casts throw.
        /// </summary>
        private IDataFormItemInfo dataFormItemInfo;
        /// <summary>
        /// Maps a bare property name to an editor type. GetEditor checks it after the custom
        /// registry and before the type registry. Keys are compared with propertyInfo.Name, so a
        /// nested property uses only its own name, not its dotted path.
        /// </summary>
        private Dictionary<string, DataFormEditorType> editorPropertyRegistry;
        /// <summary>
        /// Maps an exact property type to an editor type. The lookup is by Type equality, so int
        /// and int? are separate keys and a registration for one does not cover the other.
        /// </summary>
        private Dictionary<Type, DataFormEditorType> editorTypeRegistry;
        /// <summary>
        /// Maps a name to a custom editor instance. GetEditor matches it against the property's
        /// bare name to choose the Custom editor type. CreateDataFormItemView matches it against
        /// the item's FieldName to fetch the editor itself.
        /// </summary>
        private Dictionary<string, IDataFormEditor> customEditoreRegistry;
        /// <summary>
        /// Links each wired group to its Items collection so OnGroupItemsCollectionChanged can find
        /// the owning group from the collection that raised the event. Entries are added in
        /// WireDateFormGroupItemsCollectionChanged and removed on unwire, on a group reset, or by
        /// ClearDataFormItemsViews.
        /// </summary>
        private Dictionary<object, ObservableCollection<DataFormItem>> dataFormGroupItems = new Dictionary<object, ObservableCollection<DataFormItem>>();

        /// <summary>
        /// All three registries start empty. Both view lists stay null until GenerateEditorViews
        /// runs with at least one item.
        /// </summary>
        internal DataFormItemsManager(IDataFormItemInfo dataFormItemInfo)
        {
            this.dataFormItemInfo = dataFormItemInfo;
            editorPropertyRegistry = new Dictionary<string, DataFormEditorType>();
            editorTypeRegistry = new Dictionary<Type, DataFormEditorType>();
            customEditoreRegistry = new Dictionary<string, IDataFormEditor>();
        }

        /// <summary>
        /// Default-layout views, including every group header view, in row-then-column order after
        /// generation. Sorting assigns a new list to this property, so a reference taken before a
        /// sort points to the old list.
        /// </summary>
        internal List<DataFormItemView>? DataFormItemsView {  get; set; }

        /// <summary>
        /// Views for items whose resolved layout is TextInputLayout. Group headers never go here.
        /// The list is re-sorted and reassigned the same way as DataFormItemsView.
        /// </summary>
        internal List<DataFormItemTextInputLayout>? TextInputLayoutsView { get; set; }

        /// <summary>
        /// Returns the RowIndex of the first top-level group whose children include an item with
        /// exactly this FieldName, or -1 when none does. Example: "City" inside a group whose
        /// header sits at row 3 gives 3. Top-level items that are not in a group always give -1.
        /// </summary>
        internal int GetInvisibleItemIndex(string fieldName)
        {
            // Only top-level groups are searched. A group with null Items is skipped rather than
            // throwing.
            var invisibleGroupItem = dataFormItemInfo.Items.OfType<DataFormGroupItem>()
                                .FirstOrDefault(item => item.IsGroup 
                                && item.Items != null && item.Items.Any(d => d.FieldName == fieldName));

            if (invisibleGroupItem == null)
            {
                return -1;
            }

            return invisibleGroupItem.RowIndex;
        }

        /// <summary>
        /// Returns the item collection that GenerateEditorViews should build views for. With a null
        /// data object, auto-generate mode gives an empty collection, while manual mode returns the
        /// host's Items as they are, with no PropertyInfo resolution.
        /// </summary>
        internal ObservableCollection<DataFormViewItem> GenerateDataFormItems(object dataObject)
        {
            if (dataObject == null)
            {
                if (dataFormItemInfo.AutoGenerateItems)
                {
                    return new ObservableCollection<DataFormViewItem>();
                }

                return dataFormItemInfo.Items;
            }

            // Only the lists are emptied. The views are not removed from the host layout here,
            // unlike ClearDataFormItemsViews, which also detaches them and clears their
            // BindingContext.
            DataFormItemsView?.Clear();
            TextInputLayoutsView?.Clear();

            ObservableCollection<DataFormViewItem>? dataFormItems = null;
            // Properties are read from the runtime type of the object, so a derived instance
            // contributes its extra properties. A null result falls through to the empty
            // collection at the end, even in manual mode.
            var propertyInfo = DataFormItemHelper.GetPropertyInfoCollection(dataObject.GetType());
            if (propertyInfo != null)
            {
                if (dataFormItemInfo.AutoGenerateItems)
                {
                    // A fresh collection is created for every call, so items from a previous data
                    // object are never reused. The recursive overload starts with an empty prefix,
                    // so top-level properties get their bare name as FieldName.
                    dataFormItems = new ObservableCollection<DataFormViewItem>();
                    GenerateDataFormItems(propertyInfo, string.Empty, ref dataFormItems);
                }
                else
                {
                   // In manual mode the host's own Items instance is returned after binding, so
                   // any collection-changed subscription on it stays valid.
                   UpdateCustomDataFormItemsInfo(propertyInfo);
                    dataFormItems = dataFormItemInfo.Items;
                }
            }

            return dataFormItems ?? new ObservableCollection<DataFormViewItem>();
        }

        /// <summary>
        /// Binds each declared item, and each child of a top-level group, to a property of the data
        /// object. Only one level of grouping is walked. Each entry is cast to DataFormItem, so any
        /// other item type throws here, and a group with null Items throws when its loop starts.
        /// </summary>
        internal void UpdateCustomDataFormItemsInfo(List<PropertyInfo> propertyInfos)
        {
            foreach (var item in dataFormItemInfo.Items)
            {
                if (item is DataFormGroupItem groupItem)
                {
                  foreach (var record in groupItem.Items) 
                  { 
                    UpdateDataItemPropertyInfo(propertyInfos, (DataFormItem)record);
                  }
                }
                else
                {
                  UpdateDataItemPropertyInfo(propertyInfos, (DataFormItem)item);
                }
            }
        }

        /// <summary>
        /// Rebuilds both view lists from scratch for the given items. An empty or null collection
        /// leaves the lists cleared, or still null if they were never created. Each call adds
        /// another PropertyChanged subscription per item; subscriptions are removed only by the
        /// Remove and Replace paths.
        /// </summary>
        internal void GenerateEditorViews(ObservableCollection<DataFormViewItem> dataFormItems)
        {
            DataFormItemsView?.Clear();
            TextInputLayoutsView?.Clear();

            if (dataFormItems == null || dataFormItems.Count == 0)
            {
                return;
            }

            // The lists are created lazily here. GenerateGroupItemsEditorView and
            // UpdateDataFormItemView do nothing while the lists are null, so this must run before
            // them.
            DataFormItemsView ??= new List<DataFormItemView>();
            TextInputLayoutsView ??= new List<DataFormItemTextInputLayout>();

            foreach (var item in dataFormItems)
            {
                item.DataFormInfo = dataFormItemInfo;
                // The cast throws if the host is not an Element.
                item.Parent = (Element)dataFormItemInfo;
                WireDataFormItemPropertyChanged(item);
                if (item is DataFormGroupItem groupItem)
                {
                    // This adds the header view followed by the child views. The header is added
                    // only when the group has at least one child.
                    GenerateGroupItemsEditorView(groupItem);
                    // In auto-generate mode this is a no-op, so changes to a generated group's
                    // Items are not tracked.
                    WireDateFormGroupItemsCollectionChanged(groupItem);
                    if (groupItem.Items != null)
                    {
                        foreach (var record in groupItem.Items)
                        {
                            WireDataFormItemPropertyChanged(record);
                        }
                    }
                }
                else
                {
                    // Non-group entries are cast to DataFormItem, so any other item type throws
                    // here.
                    var view = CreateDataFormItemView((DataFormItem)item);
                    if (view is DataFormItemView itemView)
                    {
                        DataFormItemsView.Add(itemView);
                    }
                    else if (view is DataFormItemTextInputLayout inputLayout)
                    {
                        TextInputLayoutsView.Add(inputLayout);
                    }
                }
            }
            // Indices are assigned after every view exists, because the sort below reads them.
            // ToList passes a snapshot, so the index pass cannot be affected by changes to the
            // collection's membership.
            SetRowAndColumnIndex(dataFormItems.ToList(), dataFormItemInfo.ColumnCount);

            // After the sort, list order matches on-screen order, with each group header directly
            // before its children because the children occupy the following rows. Collapsed
            // children, at row -1, sort to the front.
            DataFormItemsView = DataFormItemsView.OrderBy(d => d.DataFormItemBase.RowIndex).ThenBy(d => d.DataFormItemBase.ColumnIndex).ToList();
            TextInputLayoutsView = TextInputLayoutsView.OrderBy(d => d.DataFormItemBase.RowIndex).ThenBy(d => d.DataFormItemBase.ColumnIndex).ToList();
        }

        /// <summary>
        /// The last registration for a name wins. Removing and re-adding gives the same result as
        /// assigning through the indexer. Only items generated afterwards see the change, because
        /// the registry is read during item creation. Example: registering "Notes" as MultilineText
        /// and then as Text leaves Text.
        /// </summary>
        internal void RegisterPropertyEditor(string propertyName, DataFormEditorType editor)
        {
            if (editorPropertyRegistry.ContainsKey(propertyName))
            {
                editorPropertyRegistry.Remove(propertyName);
            }

            editorPropertyRegistry.Add(propertyName, editor);
        }

        /// <summary>
        /// The last registration for a type wins. A property-name registration for the same
        /// property still takes precedence over this one in GetEditor.
        /// </summary>
        internal void RegisterTypeEditor(Type type, DataFormEditorType editor)
        {
            if (editorTypeRegistry.ContainsKey(type))
            {
                editorTypeRegistry.Remove(type);
            }

            editorTypeRegistry.Add(type, editor);
        }

        /// <summary>
        /// The last registration for a name wins. A name found here makes GetEditor return Custom
        /// regardless of the other two registries.
        /// </summary>
        internal void RegisterCustomEditor(string type, IDataFormEditor customEditor)
        {
            if (customEditoreRegistry.ContainsKey(type))
            {
                customEditoreRegistry.Remove(type);
            }

            customEditoreRegistry.Add(type, customEditor);
        }

        /// <summary>
        /// Expansion shifts every later row down by the group's content, so indices are recomputed
        /// for the whole form instead of patched. The view visibility of the children is set by the
        /// caller before this runs.
        /// </summary>
        internal void ExpandGroup(DataFormGroupItem dataFormGroupItem)
        {
            if (dataFormGroupItem.Items == null)
            {
                return;
            }

            SetRowAndColumnIndex(dataFormItemInfo.Items.ToList(), dataFormItemInfo.ColumnCount);
            dataFormItemInfo.UpdateLayout();
        }

        /// <summary>
        /// Unlike expansion, collapse patches indices in place: the children are moved out of the
        /// grid and every later row moves up by the number of rows they used.
        /// </summary>
        internal void CollapseGroup(DataFormGroupItem dataFormGroupItem)
        {
            if (dataFormGroupItem.Items == null)
            {
                return;
            }

            var groupItemIndex = dataFormGroupItem.RowIndex;
            // Rows freed: with more than one group column, the highest child row minus the header
            // row; otherwise one row per child. Example: a header at row 2 with three
            // single-column children at rows 3 to 5 gives 3, so an item at row 6 moves to row 3.
            // This must run before the children are set to -1, or Max would read -1. An empty
            // group with ColumnCount above 1 makes Max throw.
            var count = dataFormGroupItem.ColumnCount > 1 ? dataFormGroupItem.Items.Max(o => o.RowIndex) - groupItemIndex : dataFormGroupItem.Items.Count;

            foreach (var item in dataFormGroupItem.Items)
            {
                if (item != null)
                {
                    // -1 marks a child that takes no grid cell. The shift below checks this value
                    // to leave such children alone.
                    item.RowIndex = -1;
                    item.ColumnIndex = -1;
                }
            }

            // Only entries below the collapsed header move, and that includes other groups and
            // their children.
            foreach (var item in dataFormItemInfo.Items.Where(o => (o != null) && (o.RowIndex > groupItemIndex)))
            {
                item.RowIndex -= count;
                if (item.IsGroup && item is DataFormGroupItem groupItemBase && groupItemBase.Items != null)
                {
                    foreach (var record in groupItemBase.Items)
                    {
                        // Children of groups that are already collapsed stay at -1, so they are
                        // not pushed into negative rows.
                        if (record.RowIndex > -1)
                        {
                            record.RowIndex -= count;
                        }
                    }
                }
            }

            dataFormItemInfo.UpdateLayout();
        }

        /// <summary>
        /// Each unwire should pair with an earlier WireDateFormItemsCollectionChanged on the same
        /// collection, because each += adds its own subscription.
        /// </summary>
        internal void UnWireDateFormItemsCollectionChanged(INotifyCollectionChanged dataFormItems)
        {
            dataFormItems.CollectionChanged -= OnDataFormItemsCollectionChanged;
        }

        /// <summary>
        /// The handler ignores every change in auto-generate mode, so this subscription only has
        /// effect in manual mode.
        /// </summary>
        internal void WireDateFormItemsCollectionChanged(INotifyCollectionChanged dataFormItems)
        {
            dataFormItems.CollectionChanged += OnDataFormItemsCollectionChanged;
        }

        /// <summary>
        /// The new column count changes which items share a row, so every index is reassigned
        /// before the host lays out again.
        /// </summary>
        internal void UpdateDataFormColumnCount()
        {
            SetRowAndColumnIndex(dataFormItemInfo.Items.ToList(), dataFormItemInfo.ColumnCount);
            dataFormItemInfo.UpdateLayout();
        }

        /// <summary>
        /// Every editor gets its read-only state re-applied. Text input layouts additionally get
        /// IsEnabled set to the negation of GetTextInputIsEnabled for their item.
        /// </summary>
        internal void UpdateDataFormReadOnly()
        {
            if (DataFormItemsView != null)
            {
                foreach (var dataFormItemView in DataFormItemsView)
                {
                    if (dataFormItemView.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        DataFormItemHelper.UpdateEditorReadOnly(dataFormItem);
                    }
                }
            }

            if (TextInputLayoutsView != null)
            {
                foreach (var textInputLayout in TextInputLayoutsView)
                {
                    if (textInputLayout.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        DataFormItemHelper.UpdateEditorReadOnly(dataFormItem);

                        textInputLayout.IsEnabled = !DataFormViewHelper.GetTextInputIsEnabled(dataFormItem);
                    }
                }
            }
        }

        /// <summary>
        /// Default-layout views are redrawn only when their item has a valid or error message. For
        /// text input layouts, a valid message takes precedence: only the helper style is set and
        /// the error style is left unchanged. Items with neither message are skipped.
        /// </summary>
        internal void UpdateValidMessageAndErrorLabelStyle()
        {
            if (DataFormItemsView != null)
            {
                foreach (var dataFormItemView in DataFormItemsView)
                {
                    if (dataFormItemView.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        if (!string.IsNullOrEmpty(dataFormItem.ValidMessage) || !string.IsNullOrEmpty(dataFormItem.ErrorMessage))
                        {
                            dataFormItemView.InvalidateDrawable();
                        }
                    }
                }
            }

            if (TextInputLayoutsView != null)
            {
                foreach (var textInputLayout in TextInputLayoutsView)
                {
                    if (textInputLayout.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        if (!string.IsNullOrEmpty(dataFormItem.ValidMessage))
                        {
                            textInputLayout.HelperLabelStyle = DataFormViewHelper.GetValidationLableStyle(dataFormItem);
                        }
                        else if (!string.IsNullOrEmpty(dataFormItem.ErrorMessage))
                        {
                            textInputLayout.ErrorLabelStyle = DataFormViewHelper.GetValidationLableStyle(dataFormItem);
                        }
                    }
                }
            }
        }

        internal void UpdateEditorBorderStroke()
        {
            if (DataFormItemsView != null)
            {
                foreach (var dataFormItemView in DataFormItemsView)
                {
                }
            }
        }

        internal void UpdateEditorFocusedBorderStroke()
        {
            if (DataFormItemsView != null)
            {
                foreach (var dataFormItemView in DataFormItemsView)
                {
                }
            }
        }

        /// <summary>
        /// Default-layout labels are updated only when the label view is a Label. Text input
        /// layouts get the same hint-style update as UpdateHintLabelTextStyle.
        /// </summary>
        internal void UpdateLabelTextStyle()
        {
            if (DataFormItemsView != null)
            {
                foreach (var dataFormItemView in DataFormItemsView)
                {
                    if (dataFormItemView.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        if (dataFormItem.LabelView is Label defaultLayoutLabel)
                        {
                            DataFormItemHelper.UpdateDefaultLayoutLabelStyle(dataFormItem, defaultLayoutLabel);
                        }
                    }
                }
            }

            if (TextInputLayoutsView != null)
            {
                foreach (var textInputLayout in TextInputLayoutsView)
                {
                    if (textInputLayout.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        DataFormItemHelper.UpdateTextInputLayoutHintStyle(dataFormItem, textInputLayout);
                    }
                }
            }
        }

        /// <summary>
        /// Only text input layouts have hint labels, so the default-layout list is not touched.
        /// </summary>
        internal void UpdateHintLabelTextStyle()
        {
            if (TextInputLayoutsView != null)
            {
                foreach (var textInputLayout in TextInputLayoutsView)
                {
                    if (textInputLayout.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        DataFormItemHelper.UpdateTextInputLayoutHintStyle(dataFormItem, textInputLayout);
                    }
                }
            }
        }

        /// <summary>
        /// The header view is found by matching the group's row and column, so it must be called
        /// while those indices are current. Only DataFormItemsView is searched, because header
        /// views are always created there. Property names other than the two handled here are
        /// ignored.
        /// </summary>
        internal void UpdateGroupHeaderChanged(DataFormGroupItem dataFormGroupItem, string propertyName)
        {
            var dataFormItem = DataFormItemsView?.FirstOrDefault(i => i.DataFormItemBase.RowIndex == dataFormGroupItem.RowIndex && i.DataFormItemBase.ColumnIndex == dataFormGroupItem.ColumnIndex);
            if (dataFormItem != null)
            {
                if (propertyName == nameof(DataFormGroupItem.HeaderBackground))
                {
                    // A background can be set directly on the view. A text style change needs a
                    // redraw instead.
                    dataFormItem.Background = dataFormGroupItem.HeaderBackground;
                }
                else if (propertyName == nameof(DataFormGroupItem.HeaderTextStyle))
                {
                    dataFormItem.InvalidateDrawable();
                }
            }
        }

        /// <summary>
        /// The changed property name is forwarded unchanged, and the same helper call is made for
        /// both layout kinds.
        /// </summary>
        internal void UpdateEditorTextStyle(string propertName)
        {
            if (DataFormItemsView != null)
            {
                foreach (var view in DataFormItemsView)
                {
                    if (view.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        DataFormItemHelper.UpdateEditorTextStyle(dataFormItem, propertName);
                    }
                }
            }

            if (TextInputLayoutsView != null)
            {
                foreach (var view in TextInputLayoutsView)
                {
                    if (view.DataFormItemBase is DataFormItem dataFormItem)
                    {
                        DataFormItemHelper.UpdateEditorTextStyle(dataFormItem, propertName);
                    }
                }
            }
        }

        /// <summary>
        /// Each default-layout view is redrawn before the host layout pass. When no views exist,
        /// nothing happens, including no layout call.
        /// </summary>
        internal void UpdateItemDefaultLayoutSetting()
        {
            if (DataFormItemsView == null)
            {
                return;
            }

            foreach (var itemView in DataFormItemsView)
            {
                itemView.InvalidateDrawable();
            }

            dataFormItemInfo.UpdateLayout();
        }

        /// <summary>
        /// Maps the form-level container enum to the core ContainerType with the same name. Any
        /// other value leaves each layout's container type unchanged.
        /// </summary>
        internal void UpdateItemTextInputLayoutSetting(TextInputLayoutContainerType containerType)
        {
            if (TextInputLayoutsView == null)
            {
                return;
            }

            foreach (var childview in TextInputLayoutsView)
            {
                if (containerType == TextInputLayoutContainerType.None)
                {
                    childview.ContainerType = Syncfusion.Maui.Core.ContainerType.None;
                }
                else if (containerType == TextInputLayoutContainerType.Filled)
                {
                    childview.ContainerType = Syncfusion.Maui.Core.ContainerType.Filled;
                }
                else if (containerType == TextInputLayoutContainerType.Outlined)
                {
                    childview.ContainerType = Syncfusion.Maui.Core.ContainerType.Outlined;
                }
            }
        }

        /// <summary>
        /// Detaches every view from the host layout and clears its BindingContext, then empties
        /// both lists and the group map. If either list is null, the method returns early and
        /// nothing is cleared, including the group map.
        /// </summary>
        internal void ClearDataFormItemsViews()
        {
            if (DataFormItemsView == null)
            {
                return;
            }

            if (TextInputLayoutsView == null)
            {
                return;
            }

            for (var i = 0; i < DataFormItemsView.Count; i++)
            {
                dataFormItemInfo.RemoveLayoutChildren(DataFormItemsView[i]);
                DataFormItemsView[i].BindingContext = null;
            }

            for (var i = 0; i < TextInputLayoutsView.Count; i++)
            {
                dataFormItemInfo.RemoveLayoutChildren(TextInputLayoutsView[i]);
                TextInputLayoutsView[i].BindingContext = null;
            }

            dataFormGroupItems.Clear();

            DataFormItemsView.Clear();

            TextInputLayoutsView.Clear();
        }

        /// <summary>
        /// Flattens the object's properties into items. Class-typed complex properties are expanded
        /// in place, with their own properties prefixed by the parent property's name. Only the
        /// immediate parent name is used: a Lat under Address.Geo gets FieldName "Geo.Lat", not
        /// "Address.Geo.Lat".
        /// </summary>
        private void GenerateDataFormItems(List<PropertyInfo> propertyInfos, string propName, ref ObservableCollection<DataFormViewItem> dataFormItems)
        {
            foreach (var propertyInfo in propertyInfos)
            {
                // A property must be a class and pass IsComplexType to be expanded. Other
                // properties become a single item each.
                if (propertyInfo.PropertyType.GetTypeInfo().IsClass && DataFormItemHelper.IsComplexType(propertyInfo.PropertyType))
                {
                    var properties = DataFormItemHelper.GetPropertyInfoCollection(propertyInfo.PropertyType);

                    if (properties != null)
                    {
                        this.GenerateDataFormItems(properties, propertyInfo.Name, ref dataFormItems);
                    }
                }
                else
                {
                    var dataFormItem = CreateDataFormItem(propertyInfo, propName);
                    var dataFormItemCreatedArgs = new GenerateDataFormItemEventArgs() { DataFormItem = dataFormItem };
                    // The returned args are what is checked, so a handler can cancel the item. A
                    // cancelled item is dropped before grouping and is never added anywhere.
                    dataFormItemCreatedArgs = this.dataFormItemInfo.RaiseGenerateDataFormItemEvent(dataFormItemCreatedArgs);
                    if (dataFormItemCreatedArgs.Cancel)
                    {
                        continue;
                    }

                    if (string.IsNullOrEmpty(dataFormItem.GroupName))
                    {
                        dataFormItems.Add(dataFormItem);
                    }
                    else
                    {
                        DataFormGroupItem? dataFormGroupItem;

                        // Groups are matched by Name with ordinal string equality, so items with
                        // the same GroupName gather in one group in property order.
                        if (dataFormItems.Any(d => (d is DataFormGroupItem) && (((DataFormGroupItem)d).Name == dataFormItem.GroupName)))
                        {
                            dataFormGroupItem = (DataFormGroupItem)dataFormItems.First(d => (d is DataFormGroupItem) && ((DataFormGroupItem)d).Name == dataFormItem.GroupName);
                        }
                        else
                        {
                            // A group is created only for the first item that names it, and the
                            // generate event is raised once for that group.
                            dataFormGroupItem = DataFormItemHelper.CreateDataFormGroupItem(dataFormItem.GroupName);
                            var dataFormGroupCreatedArgs = new GenerateDataFormItemEventArgs() { DataFormGroupItem = dataFormGroupItem };
                            dataFormGroupCreatedArgs = this.dataFormItemInfo.RaiseGenerateDataFormItemEvent(dataFormGroupCreatedArgs);
                            if (dataFormGroupCreatedArgs.Cancel)
                            {
                                // Cancelling the group also drops the triggering item. The next
                                // item with the same GroupName creates the group and raises the
                                // event again.
                                continue;
                            }

                            // Update the group name for the items if the property changed
                            if ((dataFormGroupCreatedArgs.DataFormGroupItem != null) && (dataFormGroupCreatedArgs.DataFormGroupItem.Name != dataFormItem.GroupName))
                            {
                                // The group was just created, so its Items is normally empty here.
                                // The loop only touches items a handler may have added.
                                dataFormItem.GroupName = dataFormGroupCreatedArgs.DataFormGroupItem.Name;
                                foreach (var item in dataFormGroupItem.Items)
                                {
                                    item.GroupName = dataFormGroupCreatedArgs.DataFormGroupItem.Name;
                                }
                            }

                            // A rename can hit an existing group. Example: the handler renames
                            // "Info" to "Details" while a "Details" group exists; the item joins
                            // "Details" and the new group is discarded.
                            var existingGroupItem = dataFormItems.OfType<DataFormGroupItem>().FirstOrDefault(d => d.Name == dataFormItem.GroupName);
                            if (existingGroupItem != null)
                            {
                                dataFormGroupItem = existingGroupItem;
                            }
                            else
                            {
                                dataFormItems.Add(dataFormGroupItem);
                            }
                        }

                        // Assumes the group's Items is non-null. Groups from
                        // CreateDataFormGroupItem and groups found earlier in this pass are used
                        // as they are.
                        dataFormGroupItem.Items.Add(dataFormItem);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one declared item's property. A dotted FieldName is resolved through the
        /// complex object returned by GetComplexDataObject, and name is replaced by that method's
        /// out value. Any other FieldName is matched ordinally against the data object's top-level
        /// properties.
        /// </summary>
        private void UpdateDataItemPropertyInfo(List<PropertyInfo> propertyInfos, DataFormItem dataFormItem)
        {
            PropertyInfo? propertyInfo=null;
            string name = dataFormItem.FieldName;

            if (name.Contains('.'))
            {
                var complexDataObject = PropertyInfoHelper.GetComplexDataObject(dataFormItem, dataFormItemInfo, out name);
                if(complexDataObject != null)
                {
                    propertyInfo = DataFormItemViewHelper.GetPropertyInfo(complexDataObject.GetType(), name);
                }               
            }
            else
            {
                propertyInfo = propertyInfos.FirstOrDefault(x => x.Name.Equals(dataFormItem.FieldName, StringComparison.Ordinal));
            }
            
            // Assigned even when nothing matched, so a previous PropertyInfo is cleared when the
            // data object's type no longer has the field.
            dataFormItem.PropertyInfo = propertyInfo;

            // The values specified in the attributes will be overridden by the values in the data form item options.
            DataFormItemHelper.SetDataFormItemAttributeValues(dataFormItem, dataFormItemInfo);
            // A label that is already set is kept. Otherwise the name used for lookup becomes the
            // label, which for a dotted FieldName is the value written back by
            // GetComplexDataObject.
            dataFormItem.LabelText = string.IsNullOrEmpty(dataFormItem.LabelText) ? name : dataFormItem.LabelText;
        }

        /// <summary>
        /// Assigns RowIndex and ColumnIndex to every entry, and to the children of groups through
        /// SetRowColumnIndexForGroup. A null or empty list is left as it is. A single column
        /// delegates to the helper; several columns are packed row by row below.
        /// </summary>
        private void SetRowAndColumnIndex(List<DataFormViewItem> dataFormItems, int columnCount)
        {
            if (dataFormItems == null || dataFormItems.Count == 0)
            {
                return;
            }

            if (columnCount == 1)
            {
                // With one column, the helper places the top-level entries first. Each group's
                // children are then indexed with the group's own ColumnCount, or parked at -1 when
                // the group is collapsed or hidden.
                DataFormItemHelper.SetRowColumnIndex(dataFormItems);
                if (dataFormItems.Any(i => i != null && i.IsGroup))
                {
                    foreach (var item in dataFormItems.OfType<DataFormGroupItem>())
                    {
                        SetRowColumnIndexForGroup(item);
                    }
                }
            }
            else
            {
                List<DataFormItem> columnOneItems = new List<DataFormItem>();
                List<DataFormItem> columnRemainingItems = new List<DataFormItem>();
                List<DataFormViewItem> otherItems = new List<DataFormViewItem>();
                List<DataFormGroupItem> groupItems = new List<DataFormGroupItem>();
                // The helper sorts entries into four lists: column-one items, column-remaining
                // items, other items and groups. The other-items list is a queue: entries are
                // consumed from its head as rows are filled.
                DataFormItemHelper.SplitItemsBasedOnRowColumnOrder(dataFormItems, columnOneItems, columnRemainingItems, otherItems, groupItems);

                var lastRowOrder = dataFormItems.Max(d => d != null ? d.RowOrder : 0);
                // The row loop runs at least as many times as there are entries. Example: 4
                // entries with a highest RowOrder of 2 gives lastRowOrder 4, so rows 0 to 4 are
                // visited inclusively.
                lastRowOrder = lastRowOrder < dataFormItems.Count ? dataFormItems.Count : lastRowOrder;

                for (var i = 0; i <= lastRowOrder; i++)
                {
                    int columnspan = 0;
                    var items = new List<DataFormItem>();

                    var isGroupItemsExist = false;

                    // Groups whose RowOrder equals this row are placed at column 0 of it, with
                    // their children indexed immediately.
                    if (groupItems.Any(r => r.RowOrder == i))
                    {
                        foreach (var item in groupItems.Where(item => item.RowOrder == i))
                        {
                            OrderGroupItems(item!, i);
                        }

                        isGroupItemsExist = true;
                    }

                    // Column-one items with this RowOrder start the row, and their spans count
                    // against the columns still free.
                    if (columnOneItems.Any(r => r.RowOrder == i))
                    {
                        foreach (var item in columnOneItems.Where(item => item.RowOrder == i))
                        {
                            items.Add(item);
                            columnspan += item.ColumnSpan;
                        }
                    }

                    // Every column-remaining item is placed in row 0, whatever its RowOrder.
                    if (i == 0)
                    {
                        foreach (var item in columnRemainingItems)
                        {
                            items.Add(item);
                            columnspan += item.ColumnSpan;
                        }
                    }

                    if (columnspan < columnCount)
                    {
                        // A row holding a group and no items is not filled, so the group keeps the
                        // row to itself.
                        if (!isGroupItemsExist || items.Count != 0)
                        {
                            for (var j = columnspan; j < columnCount; j++)
                            {
                                // Columns still free, counting j. Example: columnCount 3 and j 1
                                // leave 2, so an item spanning 3 is passed over for this row.
                                var availableColumn = columnCount - j;
                                // After the first column, a group at the head of the queue ends
                                // the row, so the group starts on a fresh row.
                                if (j != 0)
                                {
                                    var nextItem = otherItems.FirstOrDefault();
                                    if (nextItem != null && nextItem.IsGroup)
                                    {
                                        break;
                                    }
                                }

                                // The first column takes the queue head as it is, group or not,
                                // and whatever its span. Later columns take the first non-group
                                // item that fits, which can skip items ahead of it.
                                var otherItem = j == 0 ? otherItems.FirstOrDefault() : otherItems.FirstOrDefault(o => !o.IsGroup && !(o.ColumnSpan > availableColumn));
                                if (otherItem != null)
                                {
                                    if (!otherItem.IsGroup && otherItem is DataFormItem dataFormItem)
                                    {
                                        items.Add(dataFormItem);
                                        // Skips the extra columns the item spans, and the loop's
                                        // own increment covers the last one. Example: two columns,
                                        // an item spanning 2 at j 0 sets j to 1, the loop makes it
                                        // 2, and the row is full.
                                        j += otherItem.ColumnSpan - 1;
                                        otherItems.Remove(otherItem);
                                    }
                                    else
                                    {
                                        // Orders the group items
                                        OrderGroupItems((DataFormGroupItem)otherItem, i);
                                        // The group takes this row index at column 0. The break
                                        // stops any other item from sharing its row.
                                        otherItems.Remove(otherItem);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (items.Count > 0)
                    {
                        // Column indices within row i are assigned by the helper, in the order the
                        // items were collected: row-order items first, then queue items.
                        DataFormItemHelper.OrderItemsBasedOnColumn(items, i);
                    }
                }
            }

            // Orders other items based on its group order
            if (dataFormItems.Any(d => d != null && d.IsGroup))
            {
                // Runs over the whole list whenever any group is present, in either column mode.
                DataFormItemHelper.OrderItemsBasedOnGroup(dataFormItems);
            }
        }

        /// <summary>
        /// Indices for a group's children: laid out with the group's own ColumnCount when the group
        /// is both expanded and visible, otherwise parked at -1 so they take no cells. Collapse,
        /// visibility and the full index pass all rely on this rule.
        /// </summary>
        private void SetRowColumnIndexForGroup(DataFormGroupItem groupItem)
        {
            if (groupItem.IsExpanded && groupItem.IsVisible)
            {
                this.SetRowAndColumnIndex(groupItem.Items.ToList<DataFormViewItem>(), groupItem.ColumnCount);
            }
            else
            {
                foreach (var item in groupItem.Items)
                {
                    item.RowIndex = -1;
                    item.ColumnIndex = -1;
                }
            }
        }

        /// <summary>
        /// The header occupies column 0 of the given row. Its children are indexed right after,
        /// from the header's new state.
        /// </summary>
        private void OrderGroupItems(DataFormGroupItem groupItem, int rowIndex)
        {
            groupItem.ColumnIndex = 0;
            groupItem.RowIndex = rowIndex;
            SetRowColumnIndexForGroup(groupItem);
        }

        /// <summary>
        /// Adds the header view to DataFormItemsView, then one view per child in Items order.
        /// Nothing is added for an empty group, or before both lists exist.
        /// </summary>
        private void GenerateGroupItemsEditorView(DataFormGroupItem groupItem)
        {
            if (groupItem.Items == null || groupItem.Items.Count == 0 || DataFormItemsView == null || TextInputLayoutsView == null)
            {
                return;
            }

            this.DataFormItemsView.Add(CreateDataFormGroupItemView(groupItem));

            foreach (var dataFormItem in groupItem.Items)
            {
                dataFormItem.DataFormInfo = this.dataFormItemInfo;
                dataFormItem.Parent = (Element)dataFormItemInfo;

                // If the group name is not specified for the collection item, use the parent group name for the collection item.
                SetGroupName(dataFormItem, groupItem);

                // A child view is shown only if both the child and its group are visible. Example:
                // a visible child in a hidden group is hidden, and a hidden child stays hidden.
                // Collapse is not applied here; it is handled by the expand-change path.
                var itemView = CreateDataFormItemView(dataFormItem);
                itemView.IsVisible = dataFormItem.IsVisible ? groupItem.IsVisible : dataFormItem.IsVisible;

                if (itemView is DataFormItemView dataFormItemView)
                {
                    DataFormItemsView.Add(dataFormItemView);
                }
                else if (itemView is DataFormItemTextInputLayout inputLayout)
                {
                    TextInputLayoutsView.Add(inputLayout);
                }
            }
        }

        /// <summary>
        /// Builds one item's view: creates the editor matching EditorType, resolves the layout
        /// kind, wraps the editor in a default view or a text input layout, and adds label, leading
        /// and trailing views. Exactly one of the two layout views is returned.
        /// </summary>
        private View CreateDataFormItemView(DataFormItem dataFormItem)
        {
            if (!this.dataFormItemInfo.AutoGenerateItems && dataFormItem != null)
            {
                var item = dataFormItem;
                // Only in manual mode, and only for items that show a label: an empty label falls
                // back to the raw FieldName, dotted path included.
                if (dataFormItem.ShowLabel && string.IsNullOrEmpty(item.LabelText))
                {
                    item.LabelText = item.FieldName;
                }
            }

            IDataFormEditorBase? editorBase = null;
            if (dataFormItem.EditorType == DataFormEditorType.Text)
            {
                editorBase = new DataFormTextEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.MultilineText)
            {
                editorBase = new DataFormMultilineTextEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.Password)
            {
                editorBase = new DataFormPasswordEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.CheckBox)
            {
                editorBase = new DataFormCheckBoxEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.Switch)
            {
                editorBase = new DataFormSwitchEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.ComboBox)
            {
                editorBase = new DataFormComboBoxEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.AutoComplete)
            {
                editorBase = new DataFormAutoCompleteEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.Picker)
            {
                editorBase = new DataFormPickerEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.RadioGroup)
            {
                editorBase = new DataFormRadioGroupEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.Time)
            {
                editorBase = new DataFormTimePickerEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.Date)
            {
                editorBase = new DataFormDatePickerEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.Numeric)
            {
                editorBase = new DataFormNumericEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.MaskedText)
            {
                editorBase = new DataFormMaskedTextEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType == DataFormEditorType.Segment)
            {
                editorBase = new DataFormSegementEditor(this.dataFormItemInfo);
            }
            else if (dataFormItem.EditorType != DataFormEditorType.Custom)
            {
                // Any editor type not listed above, other than Custom, gets a plain text editor.
                editorBase = new DataFormTextEditor(this.dataFormItemInfo);
            }

            View? editorView = null;
            if (dataFormItem.EditorType == DataFormEditorType.Custom)
            {
                // A registered custom editor, keyed by FieldName, takes precedence. Otherwise a
                // custom item's own EditorView is used. If neither exists, the item gets a layout
                // view with no editor inside it.
                if (customEditoreRegistry.TryGetValue(dataFormItem.FieldName, out IDataFormEditor? editor))
                {
                    dataFormItem.DataFormEditorBase = editor;
                    editorView = editor!.CreateEditorView(dataFormItem);
                    if (editorView != null)
                    {
                        dataFormItem.DataFormEditorView = editorView;
                    }
                }
                else if (dataFormItem is DataFormCustomItem customItem && customItem.EditorView != null)
                {
                    editorView = customItem.EditorView;
                    dataFormItem.DataFormEditorView = editorView;
                }
            }
            else
            {
                if (editorBase != null)
                {
                    dataFormItem.DataFormEditorBase = editorBase;
                    // InitializeView runs only when CreateEditorView returned a view, and only for
                    // built-in editors, not custom ones.
                    editorView = editorBase.CreateEditorView(dataFormItem);
                    if (editorView != null)
                    {
                        dataFormItem.DataFormEditorView = editorView;
                        editorBase.InitializeView(dataFormItem, editorView);
                    }
                }
            }

            // Setting item default layout or textinputlayout
            dataFormItem.DataFormLayoutType = (dataFormItem.LayoutType != null ? dataFormItem.LayoutType.GetValueOrDefault() : dataFormItemInfo.LayoutType);

            // An item-level LayoutType overrides the form's. Text input layout is kept only for
            // editors it can host: a custom editor whose view is an InputView or a
            // DropDownListBase stays, and any other custom view falls back to the default layout.
            if (dataFormItem.DataFormLayoutType == DataFormLayoutType.TextInputLayout)
            {
                // checkbox, switch, radiogroup and segment editors are not contained withing textinputlayout.
                if (dataFormItem.EditorType == DataFormEditorType.CheckBox || dataFormItem.EditorType == DataFormEditorType.Switch || dataFormItem.EditorType == DataFormEditorType.RadioGroup || dataFormItem.EditorType == DataFormEditorType.Segment ||
                    (dataFormItem.EditorType == DataFormEditorType.Custom && !(editorView is InputView || editorView is Syncfusion.Maui.Inputs.DropDownControls.DropDownListBase)))
                {
                    dataFormItem.DataFormLayoutType = DataFormLayoutType.Default;
                }
            }

            DataFormItemView? defaultLayout = null;
            DataFormItemTextInputLayout? textInputLayoutView = null;

            if (dataFormItem.DataFormLayoutType == DataFormLayoutType.Default)
            {
                defaultLayout = new DataFormItemView(dataFormItem, this.dataFormItemInfo);
            }
            else
            {
                textInputLayoutView = new DataFormItemTextInputLayout(dataFormItem, this.dataFormItemInfo);
            }

            // With no editor view, the layout is still created and returned, just empty of an
            // editor.
            if (editorView != null)
            {
                AddEditorView(dataFormItem, defaultLayout, textInputLayoutView, editorView);
            }

            // The label is initialized through the host's ItemManager. If that is null, the label
            // is left as it is.
            if (dataFormItem.LabelView != null)
            {
                this.dataFormItemInfo.ItemManager?.InitializeDataLabel(dataFormItem, dataFormItem.LabelView);
            }

            // In a default layout the leading view becomes a child view. In a text input layout it
            // is set as the layout's LeadingView property. Trailing views are supported only by
            // the text input layout.
            if (dataFormItem.ShowLeadingView && dataFormItem.LeadingView != null)
            {
                if (defaultLayout != null)
                {
                    defaultLayout?.AddView(dataFormItem.LeadingView);
                }
                else if (textInputLayoutView != null)
                {
                    textInputLayoutView.LeadingView = dataFormItem.LeadingView;
                }
            }

            if (textInputLayoutView != null && dataFormItem.ShowTrailingView && dataFormItem.TrailingView != null)
            {
                textInputLayoutView.TrailingView = dataFormItem.TrailingView;
            }

            // Both branches above always create one of the two views, so the null-forgiving return
            // is backed by the layout-kind choice.
            return defaultLayout == null ? textInputLayoutView! : defaultLayout;
        }

        /// <summary>
        /// A text input layout hosts the editor as its Content, and the layout's properties are
        /// then set from the item. Otherwise the editor is added as a child of the default view.
        /// Every editor gets the same minimum height request.
        /// </summary>
        private void AddEditorView(DataFormItem dataFormItem, DataFormItemView? dataFormItemView, DataFormItemTextInputLayout? textInputLayoutView, View editorView)
        {
            if (editorView != null)
            {
                if (dataFormItem.DataFormLayoutType == DataFormLayoutType.TextInputLayout && textInputLayoutView != null)
                {
                    textInputLayoutView.Content = editorView;
                    DataFormItemHelper.SetTextInputLayoutProperties(dataFormItem, textInputLayoutView);
                }
                else
                {
                    dataFormItemView?.AddView(editorView);
                }

                editorView.MinimumHeightRequest = 10;
            }
        }

        /// <summary>
        /// Group headers always use the default view type, so they only ever appear in
        /// DataFormItemsView.
        /// </summary>
        private DataFormItemView CreateDataFormGroupItemView(DataFormGroupItem dataFormGroupItem)
        {
            return new DataFormItemView(dataFormGroupItem, dataFormItemInfo);
        }

        /// <summary>
        /// Creates the item subclass for the resolved editor type. Custom and any unlisted type
        /// produce DataFormCustomItem. FieldName carries the parent prefix while LabelText is the
        /// bare property name: prefix "Address" and property "City" give FieldName "Address.City"
        /// and label "City".
        /// </summary>
        private DataFormItem CreateDataFormItem(PropertyInfo propertyInfo, string name)
        {
            DataFormItem dataFormItem;
            var editor = GetEditor(propertyInfo);

            name = string.IsNullOrEmpty(name) ? propertyInfo.Name : name + "." + propertyInfo.Name;

            if (editor == DataFormEditorType.Text)
            {
                dataFormItem = new DataFormTextItem();
            }
            else if (editor == DataFormEditorType.Password)
            {
                dataFormItem = new DataFormPasswordItem();
            }
            else if (editor == DataFormEditorType.MultilineText)
            {
                dataFormItem = new DataFormMultilineItem();
            }
            else if (editor == DataFormEditorType.Date)
            {
                dataFormItem = new DataFormDateItem();
            }
            else if (editor == DataFormEditorType.Time)
            {
                dataFormItem = new DataFormTimeItem();
            }
            else if (editor == DataFormEditorType.CheckBox)
            {
                dataFormItem = new DataFormCheckBoxItem();
            }
            else if (editor == DataFormEditorType.Switch)
            {
                dataFormItem = new DataFormSwitchItem();
            }
            else if (editor == DataFormEditorType.Picker)
            {
                dataFormItem = new DataFormPickerItem();
            }
            else if (editor == DataFormEditorType.ComboBox)
            {
                dataFormItem = new DataFormComboBoxItem();
            }
            else if (editor == DataFormEditorType.RadioGroup)
            {
                dataFormItem = new DataFormRadioGroupItem();
            }
            else if (editor == DataFormEditorType.AutoComplete)
            {
                dataFormItem = new DataFormAutoCompleteItem();
            }
            else if (editor == DataFormEditorType.Numeric)
            {
                dataFormItem = new DataFormNumericItem();
            }
            else if (editor == DataFormEditorType.MaskedText)
            {
                dataFormItem = new DataFormMaskedTextItem();
            }
            else if (editor == DataFormEditorType.Segment)
            {
                dataFormItem = new DataFormSegmentItem();
            }
            else
            {
                dataFormItem = new DataFormCustomItem();
            }

            dataFormItem.FieldName = name;
            dataFormItem.PropertyInfo = propertyInfo;
            dataFormItem.LabelText = propertyInfo.Name;
            dataFormItem.EditorType = editor;

            // The values specified in the attributes will be overridden by the values in the item.
            DataFormItemHelper.SetDataFormItemAttributeValues(dataFormItem, dataFormItemInfo);
            // The attribute helper runs after FieldName, PropertyInfo, LabelText and EditorType
            // are set, so any value it assigns replaces these defaults.
            return dataFormItem;
        }

        /// <summary>
        /// Resolves an editor type in fixed precedence: custom registry, then property-name
        /// registry, then property-type registry, then the helper's default for the property.
        /// Example: "Notes" registered as MultilineText by name and string registered as Text by
        /// type gives MultilineText.
        /// </summary>
        private DataFormEditorType GetEditor(PropertyInfo propertyInfo)
        {
            DataFormEditorType editor;
            if (customEditoreRegistry.ContainsKey(propertyInfo.Name))
            {
                editor = DataFormEditorType.Custom;
            }
            else if (editorPropertyRegistry.ContainsKey(propertyInfo.Name))
            {
                editor = editorPropertyRegistry[propertyInfo.Name];
            }
            else if (editorTypeRegistry.ContainsKey(propertyInfo.PropertyType))
            {
                editor = editorTypeRegistry[propertyInfo.PropertyType];
            }
            else
            {
                editor = DataFormItemHelper.GetDefaultEditor(propertyInfo);
            }

            return editor;
        }

        #region events

        /// <summary>
        /// Keeps the views in step with the host's Items in manual mode only. Move is ignored
        /// because the full index pass sets positions anyway. Only the first new or old item of a
        /// notification is handled, so a multi-item notification updates the views for one item.
        /// </summary>
        private void OnDataFormItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move || this.dataFormItemInfo.AutoGenerateItems)
            {
                return;
            }

            var dataFormItem = e.NewItems?[0] as DataFormViewItem;
            var oldDataFormItem = e.OldItems?[0] as DataFormViewItem;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                UpdateDataFormItemView("Add", null, dataFormItem);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                UpdateDataFormItemView("Remove", oldDataFormItem, null);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                UpdateDataFormItemView("Replace", oldDataFormItem, dataFormItem);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset removes every view, but only when both lists exist, because
                // ClearDataFormItemsViews returns early otherwise.
                ClearDataFormItemsViews();
            }

            // Runs after every handled action, Reset included, so indices and layout always
            // reflect the current Items.
            this.SetRowAndColumnIndex(this.dataFormItemInfo.Items.ToList(), this.dataFormItemInfo.ColumnCount);
            this.dataFormItemInfo.UpdateLayout();
        }

        // Add/Remove/Replace the item.
        private void UpdateDataFormItemView(string action, DataFormViewItem? oldItem = null, DataFormViewItem? newItem = null)
        {
            // Dispatches on the action string: "Add", "Remove" or "Replace", matched ordinally.
            // Any other string, or a missing item for the action, does nothing. When both lists
            // are null, nothing is done at all.
            DataFormViewItem? dataFormItem = newItem;
            DataFormViewItem? oldDataFormItem = oldItem;

            if (DataFormItemsView == null && TextInputLayoutsView == null)
            {
                return;
            }

            // Add Item.
            if (action.Equals("Add", StringComparison.Ordinal) && dataFormItem != null)
            {
                // The new item gets its host and a PropertyChanged subscription before its view is
                // created.
                dataFormItem.DataFormInfo = this.dataFormItemInfo;
                WireDataFormItemPropertyChanged(dataFormItem);

                // Generate Group Item
                if (dataFormItem is DataFormGroupItem groupItem)
                {
                    // A group added this way gets header and child views, but no subscription to
                    // its Items collection is made on this path.
                    GenerateGroupItemsEditorView(groupItem);
                    return;
                }

                // New views are appended. List order is not resorted here, while the caller
                // recomputes the grid indices afterwards.
                var itemView = CreateDataFormItemView((DataFormItem)dataFormItem);
                if (itemView is DataFormItemView dataFormItemView)
                {
                    DataFormItemsView?.Add(dataFormItemView);
                    return;
                }

                if (itemView is DataFormItemTextInputLayout textInputLayout)
                {
                    TextInputLayoutsView?.Add(textInputLayout);
                    return;
                }
            }

            // Remove Item.
            else if (action.Equals("Remove", StringComparison.Ordinal) && oldDataFormItem != null)
            {
                // The PropertyChanged subscription is removed first, so a removed item can no
                // longer trigger view updates.
                this.UnWireDataFormItemPropertyChanged(oldDataFormItem);

                // Handle for Group Item.
                if (oldDataFormItem is DataFormGroupItem oldDataFormGroupItem)
                {
                    // For a group, the Items subscription and the children's PropertyChanged
                    // subscriptions are removed too, before their views are removed.
                    this.UnWireDateFormGroupItemsCollectionChanged(oldDataFormGroupItem);
                    if (oldDataFormGroupItem.Items != null)
                    {
                        foreach (var record in oldDataFormGroupItem.Items)
                        {
                            this.UnWireDataFormItemPropertyChanged(record);
                        }
                    }

                    this.RemoveGroupItemsView(oldDataFormItem);
                    return;
                }

                // The view is found by the old item's row and column, so this must run before the
                // caller reassigns indices.
                this.RemoveDataFormItemView(oldDataFormItem);

                return;
            }
            // Replace Item
            else if (action.Equals("Replace", StringComparison.Ordinal) && oldDataFormItem != null && dataFormItem != null)
            {
                // The old view is found by reference, default list first. If the old item has no
                // view, nothing is replaced.
                View? dataFormItemView = DataFormItemsView?.FirstOrDefault(i => i.DataFormItemBase == oldDataFormItem);
                dataFormItemView ??= TextInputLayoutsView?.FirstOrDefault(i => i.DataFormItemBase == oldDataFormItem);

                if (dataFormItemView == null)
                {
                    return;
                }

                // The position within the old view's own list is kept, so the new view takes the
                // same place in the list. It stays 0 when neither list branch matches.
                var index = 0;
                if (dataFormItemView is DataFormItemView defaultLayout && DataFormItemsView != null)
                {
                    index = DataFormItemsView.IndexOf(defaultLayout);
                }
                else if (dataFormItemView is DataFormItemTextInputLayout inputLayout && TextInputLayoutsView != null)
                {
                    index = TextInputLayoutsView.IndexOf(inputLayout);
                }

                this.UnWireDataFormItemPropertyChanged(oldDataFormItem);

                if (oldDataFormItem is DataFormGroupItem dataFormGroupItem)
                {
                    this.UnWireDateFormGroupItemsCollectionChanged(dataFormGroupItem);
                    if (dataFormGroupItem.Items != null)
                    {
                        foreach (var record in dataFormGroupItem.Items)
                        {
                            this.UnWireDataFormItemPropertyChanged(record);
                        }
                    }

                    this.RemoveGroupItemsView(oldDataFormItem);
                }
                else
                {
                    this.RemoveDataFormItemView(oldDataFormItem);
                }

                dataFormItem.DataFormInfo = this.dataFormItemInfo;
                WireDataFormItemPropertyChanged(dataFormItem);
                if (dataFormItem is DataFormGroupItem dataFormGroupItemBase)
                {
                    this.WireDateFormGroupItemsCollectionChanged(dataFormGroupItemBase);
                    InsertDataFormGroupItemsView(dataFormGroupItemBase, index);
                    return;
                }

                // The new view goes into the list matching its own layout kind, at the index found
                // for the old view in its list.
                var itemView = CreateDataFormItemView((DataFormItem)dataFormItem);
                if (itemView is DataFormItemView dataFormItemViewBase)
                {
                    DataFormItemsView?.Insert(index, dataFormItemViewBase);
                    return;
                }

                if (itemView is DataFormItemTextInputLayout textInputLayout)
                {
                    TextInputLayoutsView?.Insert(index, textInputLayout);
                    return;
                }
            }
        }

        // Remove DataFormItemView/DataFormItemTextInputLayout corresponding to the index.
        private void RemoveDataFormItemView(DataFormViewItem oldDataFormItem)
        {
            // Matches by grid position, not reference. The item must still hold the indices its
            // view was placed with. Only the first match is removed, default list first.
            var dataFormItemView = DataFormItemsView?.FirstOrDefault(i => i.DataFormItemBase.RowIndex == oldDataFormItem.RowIndex && i.DataFormItemBase.ColumnIndex == oldDataFormItem.ColumnIndex);
            var textInputLayout = TextInputLayoutsView?.FirstOrDefault(i => i.DataFormItemBase.RowIndex == oldDataFormItem.RowIndex && i.DataFormItemBase.ColumnIndex == oldDataFormItem.ColumnIndex);

            if (dataFormItemView != null)
            {
                DataFormItemsView?.Remove(dataFormItemView);
                this.dataFormItemInfo.RemoveLayoutChildren(dataFormItemView);
            }
            else if (textInputLayout != null)
            {
                TextInputLayoutsView?.Remove(textInputLayout);
                this.dataFormItemInfo.RemoveLayoutChildren(textInputLayout);
            }
        }

        // Remove previous group items and  insert new group items view.
        private void InsertDataFormGroupItemsView(DataFormGroupItem groupItem, int index)
        {
            // The header goes at the given index and each child at the next index. Example: index
            // 4 with two children puts the header at 4 and the children at 5 and 6. Text input
            // children use the same running index in their own list. An empty group inserts
            // nothing.
            if (groupItem.Items == null || groupItem.Items.Count == 0)
            {
                return;
            }

            var groupItemView = CreateDataFormGroupItemView(groupItem);

            if (groupItemView == null)
            {
                return;
            }

            this.DataFormItemsView?.Insert(index, groupItemView);

            foreach (var dataFormItem in groupItem.Items)
            {
                index++;

                dataFormItem.DataFormInfo = this.dataFormItemInfo;

                // If the group name is not specified for the collection item, use the parent group name for the collection item.
                SetGroupName(dataFormItem, groupItem);

                var itemView = CreateDataFormItemView(dataFormItem);
                if (itemView is DataFormItemView dataFormItemView)
                {
                    DataFormItemsView?.Insert(index, dataFormItemView);
                }
                else if (itemView is DataFormItemTextInputLayout textInputLayout)
                {
                    TextInputLayoutsView?.Insert(index, textInputLayout);
                }
            }
        }

        // Remove group items view(collection items view) and group header view.
        private void RemoveGroupItemsView(DataFormViewItem oldDataFormItem)
        {
            // Children are removed before the header, each matched by its current row and column.
            if (oldDataFormItem is DataFormGroupItem dataFormGroup)
            {
                foreach (var item in dataFormGroup.Items)
                {
                    this.RemoveDataFormItemView(item);
                }
            }

            // Remove the group header
            this.RemoveDataFormItemView(oldDataFormItem);
        }

        /// <summary>
        /// Removing a group that is not in the map simply leaves the map unchanged. The handler
        /// removal is a no-op if no subscription exists.
        /// </summary>
        private void UnWireDateFormGroupItemsCollectionChanged(DataFormGroupItem oldDataFormGroupItem)
        {
            this.dataFormGroupItems?.Remove(oldDataFormGroupItem);
            oldDataFormGroupItem.Items.CollectionChanged -= OnGroupItemsCollectionChanged;
        }

        /// <summary>
        /// Skipped in auto-generate mode. Unwiring first keeps the dictionary Add from throwing on
        /// a group that is already registered, and keeps the handler from being attached twice.
        /// </summary>
        private void WireDateFormGroupItemsCollectionChanged(DataFormGroupItem newdataFormGroupItem)
        {
            if (this.dataFormItemInfo.AutoGenerateItems)
            {
                return;
            }

            this.UnWireDateFormGroupItemsCollectionChanged(newdataFormGroupItem);
            dataFormGroupItems.Add(newdataFormGroupItem, newdataFormGroupItem.Items);
            newdataFormGroupItem.Items.CollectionChanged += OnGroupItemsCollectionChanged;
        }

        /// <summary>
        /// A null item is ignored. Each call adds one subscription.
        /// </summary>
        private void WireDataFormItemPropertyChanged(DataFormViewItem dataFormItemBase)
        {
            if (dataFormItemBase != null)
            {
                dataFormItemBase.PropertyChanged += this.OnDataFormItemPropertyChanged;
            }
        }

        /// <summary>
        /// A null item is ignored. Each call removes one matching subscription.
        /// </summary>
        private void UnWireDataFormItemPropertyChanged(DataFormViewItem dataFormItemBase)
        {
            if (dataFormItemBase != null)
            {
                dataFormItemBase.PropertyChanged -= this.OnDataFormItemPropertyChanged;
            }
        }

        /// <summary>
        /// Reacts to item property changes that affect views. IsExpanded on a group drives expand
        /// and collapse. A fixed set of other properties updates the matching view; every other
        /// property returns early with no layout pass.
        /// </summary>
        private void OnDataFormItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            var dataFormItem = (sender as DataFormGroupItem ?? (DataFormViewItem)sender);
            string? name = e.PropertyName;
            if (dataFormItem == null || name == null)
            {
                return;
            }

            // A shown group's items take rows again when it is expanded and give them up when it
            // is collapsed.
            if (name == nameof(DataFormGroupItem.IsExpanded) && dataFormItem is DataFormGroupItem expandedGroupItem)
            {
                // For a hidden group, expansion changes are ignored: neither child visibility nor
                // indices change.
                if (expandedGroupItem.IsVisible)
                {
                    // Child views are shown or hidden by group name before indices are shifted.
                    UpdateVisibilityForGroupItems(expandedGroupItem.Name, expandedGroupItem.IsExpanded);
                    if (expandedGroupItem.IsExpanded)
                    {
                        ExpandGroup(expandedGroupItem);
                    }
                    else
                    {
                        CollapseGroup(expandedGroupItem);
                    }
                }

                return;
            }

            if (name != nameof(DataFormItem.IsReadOnly) && name != nameof(DataFormItem.IsVisible) && name != nameof(DataFormItem.ShowLabel) && name != nameof(DataFormItem.DefaultLayoutSettings) && name != nameof(DataFormItem.EditorHeight) && name != nameof(DataFormItem.ShowLeadingView) && name != nameof(DataFormItem.ShowTrailingView) && name != nameof(DataFormItem.ShowErrorLabel) && name != nameof(DataFormItem.ShowValidMessageLabel))
            {
                return;
            }

            // For error and valid-message toggles, the default-layout branch runs only when
            // TextInputLayoutsView is null. The text input branch handles only views whose item
            // has a non-empty message.
            if (name == nameof(DataFormItem.ShowErrorLabel))
            {
                if (this.TextInputLayoutsView != null)
                {
                    foreach (var textInputLayoutView in this.TextInputLayoutsView)
                    {
                        if (textInputLayoutView.DataFormItemBase == dataFormItem)
                        {
                            if (string.IsNullOrEmpty(((DataFormItem)dataFormItem).ErrorMessage))
                            {
                                break;
                            }

                            // Showing the error sets HasError, helper text and reserved space
                            // together. Hiding it clears all three, so the layout also stops
                            // reserving room.
                            if (((DataFormItem)dataFormItem).ShowErrorLabel)
                            {
                                textInputLayoutView.HasError = true;
                                textInputLayoutView.ShowHelperText = true;
                                textInputLayoutView.ReserveSpaceForAssistiveLabels = true;
                            }
                            else
                            {
                                textInputLayoutView.HasError = false;
                                textInputLayoutView.ShowHelperText = false;
                                textInputLayoutView.ReserveSpaceForAssistiveLabels = false;
                            }

                            break;
                        }
                    }
                }
                else if (DataFormItemsView != null)
                {
                    foreach (var itemView in DataFormItemsView)
                    {
                        if (itemView.DataFormItemBase == dataFormItem)
                        {
                            if (itemView == null)
                            {
                                break;
                            }

                            itemView.InvalidateDrawable();
                            break;
                        }
                    }
                }
            }
            else if (name == nameof(DataFormItem.ShowValidMessageLabel))
            {
                if (this.TextInputLayoutsView != null)
                {
                    foreach (var textInputLayoutView in this.TextInputLayoutsView)
                    {
                        if (textInputLayoutView.DataFormItemBase == dataFormItem)
                        {
                            // With no valid message there is nothing to show, so the layout is
                            // left as it is.
                            if (string.IsNullOrEmpty(((DataFormItem)dataFormItem).ValidMessage))
                            {
                                break;
                            }

                            // Hiding the valid message hides the helper text and drops the
                            // reserved space.
                            textInputLayoutView.ShowHelperText = ((DataFormItem)dataFormItem).ShowValidMessageLabel;
                            textInputLayoutView.ReserveSpaceForAssistiveLabels = ((DataFormItem)dataFormItem).ShowValidMessageLabel;

                            break;
                        }
                    }
                }
                else if (DataFormItemsView != null)
                {
                    foreach (var itemView in DataFormItemsView)
                    {
                        if (itemView.DataFormItemBase == dataFormItem)
                        {
                            if (itemView == null)
                            {
                                break;
                            }

                            itemView.InvalidateDrawable();
                            break;
                        }
                    }
                }
            }
            else if (name == nameof(DataFormItem.ShowLeadingView))
            {
                // For text input layouts, only the ShowLeadingView flag changes when hiding; when
                // showing, the item's current LeadingView is re-assigned.
                if (TextInputLayoutsView != null)
                {
                    foreach (var textInputLayoutView in TextInputLayoutsView)
                    {
                        if (textInputLayoutView.DataFormItemBase == dataFormItem)
                        {
                            if (!((DataFormItem)dataFormItem).ShowLeadingView)
                            {
                                textInputLayoutView.ShowLeadingView = false;
                            }
                            else
                            {
                                textInputLayoutView.ShowLeadingView = true;
                                textInputLayoutView.LeadingView = ((DataFormItem)dataFormItem).LeadingView;
                            }

                            break;
                        }
                    }
                }

                if (DataFormItemsView != null)
                {
                    foreach (var itemView in DataFormItemsView)
                    {
                        if (itemView.DataFormItemBase == dataFormItem)
                        {
                            // In a default layout the leading view and the label view replace each
                            // other. Showing the leading view removes the label; hiding it puts
                            // the label back.
                            if (((DataFormItem)dataFormItem).ShowLeadingView)
                            {
                                itemView?.AddView(((DataFormItem)dataFormItem).LeadingView);
                                itemView?.RemoveLabelView();
                            }
                            else
                            {
                                itemView?.Remove(((DataFormItem)dataFormItem).LeadingView);
                                itemView?.AddLabelView();
                            }

                            break;
                        }
                    }
                }
            }
            else if (name == nameof(DataFormItem.ShowTrailingView))
            {
                // Trailing views exist only in text input layouts, so default-layout views are not
                // touched.
                if (TextInputLayoutsView != null)
                {
                    foreach (var textInputLayoutView in TextInputLayoutsView)
                    {
                        if (textInputLayoutView.DataFormItemBase == dataFormItem)
                        {
                            if (!((DataFormItem)dataFormItem).ShowTrailingView)
                            {
                                textInputLayoutView.ShowTrailingView = false;
                            }
                            else
                            {
                                textInputLayoutView.ShowTrailingView = true;
                                textInputLayoutView.TrailingView = ((DataFormItem)dataFormItem).TrailingView;
                            }

                            break;
                        }
                    }
                }
            }
            else if (name == nameof(DataFormItem.IsReadOnly))
            {
                // The editor's read-only state is applied first. A text input layout also has its
                // IsEnabled updated from the same item.
                DataFormItemHelper.UpdateEditorReadOnly((DataFormItem)dataFormItem);
                if (TextInputLayoutsView != null)
                {
                    foreach (var textInputLayoutView in TextInputLayoutsView)
                    {
                        if (textInputLayoutView.DataFormItemBase == dataFormItem)
                        {
                            textInputLayoutView.IsEnabled = !DataFormViewHelper.GetTextInputIsEnabled((DataFormItem)dataFormItem);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Covers IsVisible, ShowLabel, DefaultLayoutSettings and EditorHeight. Both views
                // are looked up by grid position before any index pass, so they are found at the
                // item's old position.
                var dataFormItemView = DataFormItemsView?.FirstOrDefault(i => i.DataFormItemBase.RowIndex == dataFormItem.RowIndex && i.DataFormItemBase.ColumnIndex == dataFormItem.ColumnIndex);
                var textInputLayout = TextInputLayoutsView?.FirstOrDefault(i => i.DataFormItemBase.RowIndex == dataFormItem.RowIndex && i.DataFormItemBase.ColumnIndex == dataFormItem.ColumnIndex);
                if (name == nameof(DataFormItem.IsVisible))
                {
                    if (dataFormItem is DataFormGroupItem groupItem)
                    {
                        // Group visibility updates the child views by group name, reassigns all
                        // indices, and re-sorts both lists so their order matches the new rows.
                        UpdateVisibilityForGroupItems(groupItem.Name, dataFormItem.IsVisible);
                        this.SetRowAndColumnIndex(dataFormItemInfo.Items.ToList(), dataFormItemInfo.ColumnCount);
                        this.DataFormItemsView = DataFormItemsView?.OrderBy(d => d.DataFormItemBase.RowIndex).ThenBy(d => d.DataFormItemBase.ColumnIndex).ToList();
                        this.TextInputLayoutsView = TextInputLayoutsView?.OrderBy(d => d.DataFormItemBase.RowIndex).ThenBy(d => d.DataFormItemBase.ColumnIndex).ToList();
                    }

                    if (dataFormItemView != null)
                    {
                        dataFormItemView.IsVisible = dataFormItem.IsVisible;
                    }

                    if (textInputLayout != null)
                    {
                        textInputLayout.IsVisible = dataFormItem.IsVisible;
                    }
                }
                else if (dataFormItemView != null)
                {
                    // A label toggle changes the view's size, so it is remeasured as well as
                    // redrawn. Other properties only need a redraw, and text input layouts are not
                    // updated for them.
                    if (name == nameof(DataFormItem.ShowLabel))
                    {
                        dataFormItemView.InvalidateMeasure();
                    }

                    dataFormItemView.InvalidateDrawable();
                }
            }

            this.dataFormItemInfo.UpdateLayout();
        }

        /// <summary>
        /// Matches views by their item's GroupName using string equality. Every view carrying that
        /// name changes, in both lists.
        /// </summary>
        private void UpdateVisibilityForGroupItems(string groupName, bool isVisible)
        {
            if (DataFormItemsView != null)
            {
                var groupItemsView = DataFormItemsView.Where(view => view.DataFormItemBase is DataFormItem item && item.GroupName == groupName);

                foreach (var itemView in groupItemsView)
                {
                    itemView.IsVisible = isVisible;
                }
            }

            if (TextInputLayoutsView != null)
            {
                var groupItemsView = TextInputLayoutsView.Where(view => view.DataFormItemBase is DataFormItem item && item.GroupName == groupName);

                foreach (var itemView in groupItemsView)
                {
                    itemView.IsVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// When the group item collection changed. Updates the in group item view in the data form.
        /// </summary>
        private void OnGroupItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first new or old item of a notification is used. The group is found by the
            // reference identity of the collection that raised the event.
            var dataFormItem = e.NewItems?[0] as DataFormItem;
            var oldDataFormItem = e.OldItems?[0] as DataFormItem;

            // When the collection is not in the map, FirstOrDefault gives an entry with a null
            // key, the cast yields null, and the check below returns.
            var dataFormGroupItem = (DataFormGroupItem)this.dataFormGroupItems.FirstOrDefault(x => x.Value == sender).Key;

            if (DataFormItemsView == null || dataFormGroupItem == null || e.Action == NotifyCollectionChangedAction.Move || this.dataFormItemInfo.AutoGenerateItems)
            {
                return;
            }

            // Add Item.
            if (e.Action.ToString().Equals("Add", StringComparison.Ordinal) && dataFormItem != null)
            {
                // The item is given the group's name before its view is created, so visibility and
                // removal by group name include it.
                SetGroupName(dataFormItem, dataFormGroupItem);
                UpdateDataFormItemView("Add", null, dataFormItem);
            }
            // Remove Item.
            else if (e.Action.ToString().Equals("Remove", StringComparison.Ordinal) && oldDataFormItem != null)
            {
                // When the last child is removed, the group itself is removed: its subscriptions
                // end and its views go. Then any remaining view with the group's name is cleared.
                // Items added to that collection later are no longer observed.
                if (dataFormGroupItem.Items.Count > 0)
                {
                    UpdateDataFormItemView("Remove", oldDataFormItem, null);
                }
                else
                {
                    UpdateDataFormItemView("Remove", dataFormGroupItem, null);
                    RemoveGroupInnerItemsView(dataFormGroupItem);
                }
            }
            // Replace Item.
            else if (e.Action.ToString().Equals("Replace", StringComparison.Ordinal) && dataFormItem != null && oldDataFormItem != null)
            {
                // A replacement is applied only when a default-layout view exists at the old
                // item's grid position. Otherwise the handler returns without an index pass.
                var itemView = DataFormItemsView?.FirstOrDefault(i => i.DataFormItemBase.RowIndex == oldDataFormItem.RowIndex && i.DataFormItemBase.ColumnIndex == oldDataFormItem.ColumnIndex);

                if (itemView == null)
                {
                    return;
                }

                SetGroupName(dataFormItem, dataFormGroupItem);
                UpdateDataFormItemView("Replace", oldDataFormItem, dataFormItem);
            }
            else
            {
                // Any other action, such as Reset, removes the group's views, drops its map entry
                // and removes any view still carrying its name. The collection subscription itself
                // is left in place.
                RemoveGroupItemsView(dataFormGroupItem);
                this.dataFormGroupItems.Remove(dataFormGroupItem);
                this.RemoveGroupInnerItemsView(dataFormGroupItem);
            }

            // Indices and layout are refreshed after every handled change, so added items take
            // their grid cells.
            this.SetRowAndColumnIndex(this.dataFormItemInfo.Items.ToList(), this.dataFormItemInfo.ColumnCount);
            this.dataFormItemInfo.UpdateLayout();
        }

        /// <summary>
        /// Removes the in group item view of the data form based on the group name assigned the group items
        /// </summary>
        private void RemoveGroupInnerItemsView(DataFormGroupItem dataFormGroupItem)
        {
            // Only default-layout views are searched. Text input layouts with the group's name are
            // left in place.
            if (DataFormItemsView == null)
            {
                return;
            }

            // The matches are copied with ToList first, because removing from a list while
            // enumerating it throws.
            var innerItems = DataFormItemsView.Where(i =>
            {
                var item = i.DataFormItemBase as DataFormItem;

                return item != null && item.GroupName == dataFormGroupItem.Name;
            }).ToList();

            foreach (var item in innerItems)
            {
                DataFormItemsView.Remove(item);
                this.dataFormItemInfo.RemoveLayoutChildren(item);
            }
        }

        /// <summary>
        /// In manual mode an item always ends up with its group's name. Example: an item named
        /// "Misc" added to group "Address" becomes "Address". Auto-generate mode leaves names as
        /// generation set them.
        /// </summary>
        private void SetGroupName(DataFormItem newDataFormItem, DataFormGroupItem dataFormGroupItem)
        {
            if (!this.dataFormItemInfo.AutoGenerateItems)
            {
                if (string.IsNullOrEmpty(newDataFormItem.GroupName) || !newDataFormItem.GroupName.Equals(dataFormGroupItem.Name, StringComparison.Ordinal))
                {
                    newDataFormItem.GroupName = dataFormGroupItem.Name;
                }
            }
        }
        #endregion
    }
}
