/*
 * Defines the two interfaces through which the item helpers and the items manager read the form,
 * and the SfDataForm control that builds items from a data object and lays out their views.
 * Setting DataObject runs GenerateItems: the manager generates items and editor views, collection
 * change tracking is moved to the new Items, and visible views are added as children. The other
 * bindable properties pass their changes on to the manager. Layout groups views by row index,
 * gives each row the height of its tallest view, and places each item at the share of the width
 * given by its column index. Validate and Commit walk Items, going into group items, through
 * DataFormItemHelper.
 */
using System.Collections.ObjectModel;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>What the item helpers read of the form.</summary>
    internal interface IDataFormInfo
    {
        object DataObject { get; }

        ObservableCollection<DataFormViewItem> Items { get; }

        IDataFormSourceProvider ItemsSourceProvider { get; }
    }

    /// <summary>What the items manager and the items read and call on the form.</summary>
    internal interface IDataFormItemInfo : IDataFormInfo
    {
        bool AutoGenerateItems { get; }

        int ColumnCount { get; }

        bool IsReadOnly { get; }

        DataFormLayoutType LayoutType { get; }

        DataFormDefaultLayoutSettings DefaultLayoutSettings { get; }

        DataFormTextInputLayoutSettings TextInputLayoutSettings { get; }

        DataFormTextStyle LabelTextStyle { get; }

        DataFormTextStyle EditorTextStyle { get; }

        DataFormTextStyle ErrorLabelTextStyle { get; }

        DataFormTextStyle ValidMessageLabelTextStyle { get; }

        Color HintlabelTextColor { get; }

        DataFormItemManager ItemManager { get; }

        List<DataFormItemView> DataFormItemsView { get; }

        List<DataFormItemTextInputLayout> TextInputLayoutsView { get; }

        GenerateDataFormItemEventArgs RaiseGenerateDataFormItemEvent(GenerateDataFormItemEventArgs args);

        bool CanRaiseValidatePropertyEvent();

        DataFormValidatePropertyEventArgs RaiseValidatePropertyEvent(DataFormValidatePropertyEventArgs args);

        void RemoveLayoutChildren(View view);

        void UpdateLayout();
    }

    /// <summary>
    /// A form over a data object: one item (label and editor) per public property, generated from
    /// the property types and annotations, laid out in rows of ColumnCount columns, with groups.
    /// Validate checks the editor values against the validation attributes; Commit writes them to
    /// the data object.
    /// </summary>
    public class SfDataForm : SfView, IDataFormItemInfo
    {
        /// <summary>
        /// Any change of DataObject, including a change to null, reruns GenerateItems.
        /// BindableProperty does not call the handler when the same value is set again.
        /// </summary>
        public static readonly BindableProperty DataObjectProperty =
            BindableProperty.Create(nameof(DataObject), typeof(object), typeof(SfDataForm), null, propertyChanged: (b, o, n) => ((SfDataForm)b).GenerateItems());

        /// <summary>
        /// The handlers here and below use itemsManager, which the constructor creates before any
        /// property can be set on the instance.
        /// </summary>
        public static readonly BindableProperty ColumnCountProperty =
            BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(SfDataForm), 1, propertyChanged: (b, o, n) => ((SfDataForm)b).itemsManager.UpdateDataFormColumnCount());

        public static readonly BindableProperty IsReadOnlyProperty =
            BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(SfDataForm), false, propertyChanged: (b, o, n) => ((SfDataForm)b).itemsManager.UpdateDataFormReadOnly());

        public static readonly BindableProperty LabelTextStyleProperty =
            BindableProperty.Create(nameof(LabelTextStyle), typeof(DataFormTextStyle), typeof(SfDataForm), null, propertyChanged: (b, o, n) => ((SfDataForm)b).itemsManager.UpdateLabelTextStyle());

        public static readonly BindableProperty EditorTextStyleProperty =
            BindableProperty.Create(nameof(EditorTextStyle), typeof(DataFormTextStyle), typeof(SfDataForm), null, propertyChanged: (b, o, n) => ((SfDataForm)b).itemsManager.UpdateEditorTextStyle(string.Empty));

        /// <summary>
        /// The error style and the valid-message style share one update call on the manager.
        /// </summary>
        public static readonly BindableProperty ErrorLabelTextStyleProperty =
            BindableProperty.Create(nameof(ErrorLabelTextStyle), typeof(DataFormTextStyle), typeof(SfDataForm), null, propertyChanged: (b, o, n) => ((SfDataForm)b).itemsManager.UpdateValidMessageAndErrorLabelStyle());

        public static readonly BindableProperty ValidMessageLabelTextStyleProperty =
            BindableProperty.Create(nameof(ValidMessageLabelTextStyle), typeof(DataFormTextStyle), typeof(SfDataForm), null, propertyChanged: (b, o, n) => ((SfDataForm)b).itemsManager.UpdateValidMessageAndErrorLabelStyle());

        private readonly DataFormItemsManager itemsManager;

        public SfDataForm()
        {
            // The license check runs before the items manager is created.
            LicenseHelper.ValidateLicense(this);
            itemsManager = new DataFormItemsManager(this);
        }

        /// <summary>Raised for each generated item or group; a handler can change or drop it.</summary>
        public event EventHandler<GenerateDataFormItemEventArgs> GenerateDataFormItem;

        public event EventHandler<DataFormValidatePropertyEventArgs> ValidateProperty;

        public event EventHandler<DataFormValidateFormEventArgs> ValidateForm;

        public object DataObject
        {
            get => GetValue(DataObjectProperty);
            set => SetValue(DataObjectProperty, value);
        }

        /// <summary>
        /// GenerateItems replaces this collection, so a reference taken before DataObject changes
        /// keeps pointing to the old items.
        /// </summary>
        public ObservableCollection<DataFormViewItem> Items { get; private set; } = new ObservableCollection<DataFormViewItem>();

        /// <summary>
        /// Plain property: changing it after items exist triggers nothing here, and it is read only
        /// by code that asks for it.
        /// </summary>
        public bool AutoGenerateItems { get; set; } = true;

        public int ColumnCount
        {
            get => (int)GetValue(ColumnCountProperty);
            set => SetValue(ColumnCountProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// Plain property with no change handler, so switching layouts after items have been
        /// generated does not regenerate or relayout anything by itself.
        /// </summary>
        public DataFormLayoutType LayoutType { get; set; } = DataFormLayoutType.Default;

        /// <summary>
        /// Replacing either settings object triggers nothing here. ArrangeCells reads the default
        /// layout settings again the next time it runs.
        /// </summary>
        public DataFormDefaultLayoutSettings DefaultLayoutSettings { get; set; } = new DataFormDefaultLayoutSettings();

        public DataFormTextInputLayoutSettings TextInputLayoutSettings { get; set; } = new DataFormTextInputLayoutSettings();

        public DataFormTextStyle LabelTextStyle
        {
            get => (DataFormTextStyle)GetValue(LabelTextStyleProperty);
            set => SetValue(LabelTextStyleProperty, value);
        }

        public DataFormTextStyle EditorTextStyle
        {
            get => (DataFormTextStyle)GetValue(EditorTextStyleProperty);
            set => SetValue(EditorTextStyleProperty, value);
        }

        public DataFormTextStyle ErrorLabelTextStyle
        {
            get => (DataFormTextStyle)GetValue(ErrorLabelTextStyleProperty);
            set => SetValue(ErrorLabelTextStyleProperty, value);
        }

        public DataFormTextStyle ValidMessageLabelTextStyle
        {
            get => (DataFormTextStyle)GetValue(ValidMessageLabelTextStyleProperty);
            set => SetValue(ValidMessageLabelTextStyleProperty, value);
        }

        public IDataFormSourceProvider ItemsSourceProvider { get; set; }

        public DataFormItemManager ItemManager { get; set; }

        /// <summary>
        /// A fixed hint colour that cannot be set on the form.
        /// </summary>
        Color IDataFormItemInfo.HintlabelTextColor => Color.FromArgb("#49454F");

        /// <summary>
        /// Both view lists are the manager's own lists, not copies made by the form.
        /// </summary>
        List<DataFormItemView> IDataFormItemInfo.DataFormItemsView => itemsManager.DataFormItemsView;

        List<DataFormItemTextInputLayout> IDataFormItemInfo.TextInputLayoutsView => itemsManager.TextInputLayoutsView;

        /// <summary>Uses the given editor for the property with this name.</summary>
        public void RegisterEditor(string propertyName, DataFormEditorType editor) => itemsManager.RegisterPropertyEditor(propertyName, editor);

        /// <summary>Uses the given editor for every property of this type.</summary>
        public void RegisterEditor(Type type, DataFormEditorType editor) => itemsManager.RegisterTypeEditor(type, editor);

        /// <summary>Uses a custom editor for the property with this name.</summary>
        public void RegisterEditor(string propertyName, IDataFormEditor editor) => itemsManager.RegisterCustomEditor(propertyName, editor);

        /// <summary>Validates every item's editor value; raises ValidateForm with the errors and values.</summary>
        public bool Validate()
        {
            // Each helper call comes before && isValid, so every item is still validated after one
            // has failed. If the order were swapped, short-circuiting would skip validating the
            // remaining items.
            var isValid = true;
            foreach (var item in Items)
            {
                if (item is DataFormGroupItem groupItem)
                {
                    isValid = DataFormItemHelper.ValidateDataFormGroupItem(groupItem.Items, this) && isValid;
                }
                else if (item is DataFormItem dataFormItem)
                {
                    isValid = DataFormItemHelper.ValidateDataFormItem(dataFormItem, this) && isValid;
                }
            }

            // ValidateForm is raised after all items, whether the form is valid or not, with
            // arguments the helper builds from the form.
            ValidateForm?.Invoke(this, DataFormItemHelper.GetValidateFormEventArgDetails(this));
            return isValid;
        }

        /// <summary>Writes every editor's value to the data object.</summary>
        public void Commit()
        {
            // Commit writes values without validating first. Anything that is not a group item
            // goes to CommitDataFormItem.
            foreach (var item in Items)
            {
                if (item is DataFormGroupItem groupItem)
                {
                    DataFormItemHelper.CommitDataFormGroupItem(groupItem.Items);
                }
                else
                {
                    DataFormItemHelper.CommitDataFormItem(item);
                }
            }
        }

        GenerateDataFormItemEventArgs IDataFormItemInfo.RaiseGenerateDataFormItemEvent(GenerateDataFormItemEventArgs args)
        {
            // The same argument object is returned, so the caller reads Cancel and any replaced
            // item after all handlers have run.
            GenerateDataFormItem?.Invoke(this, args);
            return args;
        }

        /// <summary>
        /// Lets callers skip building argument objects when no handler is attached.
        /// </summary>
        bool IDataFormItemInfo.CanRaiseValidatePropertyEvent() => ValidateProperty != null;

        DataFormValidatePropertyEventArgs IDataFormItemInfo.RaiseValidatePropertyEvent(DataFormValidatePropertyEventArgs args)
        {
            ValidateProperty?.Invoke(this, args);
            return args;
        }

        /// <summary>
        /// Removes the view from the form's own children.
        /// </summary>
        void IDataFormItemInfo.RemoveLayoutChildren(View view) => Remove(view);

        /// <summary>
        /// Only adds views that are missing and then remeasures; views leave the form only through
        /// RemoveLayoutChildren.
        /// </summary>
        void IDataFormItemInfo.UpdateLayout()
        {
            AddItemViews();
            InvalidateMeasure();
        }

        private void GenerateItems()
        {
            // Unwires the old collection first, because assigning Items below drops the last
            // reference the form holds to it.
            itemsManager.UnWireDateFormItemsCollectionChanged(Items);
            itemsManager.ClearDataFormItemsViews();
            // Items is replaced before editor views are generated and before the new collection is
            // wired, so both steps act on the new items.
            Items = itemsManager.GenerateDataFormItems(DataObject);
            itemsManager.GenerateEditorViews(Items);
            itemsManager.WireDateFormItemsCollectionChanged(Items);
            AddItemViews();
            InvalidateMeasure();
        }

        /// <summary>Adds the views of the visible items that are not children yet.</summary>
        private void AddItemViews()
        {
            // The Contains check keeps repeated UpdateLayout calls from adding the same view
            // twice.
            foreach (var view in ItemViews())
            {
                if (!Children.Contains(view))
                {
                    Add(view);
                }
            }
        }

        private IEnumerable<View> ItemViews()
        {
            // A null list counts as empty. Default layout views come before text input layout
            // views. Hidden items and items with a negative row index are left out of both adding
            // and layout.
            return (itemsManager.DataFormItemsView ?? new List<DataFormItemView>()).Cast<View>()
                .Concat(itemsManager.TextInputLayoutsView ?? new List<DataFormItemTextInputLayout>())
                .Where(v => ((IDataFormItemView)v).DataFormItemBase.IsVisible && ((IDataFormItemView)v).DataFormItemBase.RowIndex >= 0);
        }

        /// <summary>Rows one below the other; in a row, each item takes its columns' share of the width.</summary>
        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // With an unbounded width, 360 is used so that column shares stay finite.
            var width = double.IsInfinity(widthConstraint) ? 360 : widthConstraint;
            double height = 0;
            // Rows are ordered by row index, and gaps between indexes add no space. Each row's
            // height is its tallest view. For example, row 0 with views of 40 and 56 and row 1
            // with a view of 48 gives 104.
            foreach (var row in ItemViews().GroupBy(v => ((IDataFormItemView)v).DataFormItemBase.RowIndex).OrderBy(g => g.Key))
            {
                // Each view is measured at its column width with unbounded height, so it reports
                // its natural height.
                height += row.Max(v => ((IView)v).Measure(ColumnWidth(v, width), double.PositiveInfinity).Height);
            }

            return new Size(width, height);
        }

        protected override Size ArrangeContent(Rect bounds)
        {
            double y = bounds.Y;
            foreach (var row in ItemViews().GroupBy(v => ((IDataFormItemView)v).DataFormItemBase.RowIndex).OrderBy(g => g.Key))
            {
                // Uses DesiredSize from the last measure pass, so MeasureContent must have run for
                // these views first.
                var rowHeight = row.Max(v => v.DesiredSize.Height);
                foreach (var view in row)
                {
                    var item = ((IDataFormItemView)view).DataFormItemBase;
                    var columnCount = ColumnCountOf(item);
                    // For example, a width of 300 with two columns and ColumnIndex 1 gives x equal
                    // to bounds.X plus 150. The arithmetic is done in double because bounds.Width
                    // is a double.
                    var x = bounds.X + bounds.Width * item.ColumnIndex / columnCount;
                    ((IView)view).Arrange(new Rect(x, y, ColumnWidth(view, bounds.Width), rowHeight));
                }

                y += rowHeight;
            }

            // Reports the bounds it was given, not the summed row heights.
            return bounds.Size;
        }

        private double ColumnWidth(View view, double width)
        {
            var item = ((IDataFormItemView)view).DataFormItemBase;
            // A group takes the full width. Any other item takes its span share, with a span of at
            // least 1. For example, a width of 300 with span 2 of 3 columns gives 200.
            return item.IsGroup ? width : width * Math.Max(1, item.ColumnSpan) / ColumnCountOf(item);
        }

        private int ColumnCountOf(DataFormViewItem item)
        {
            // An item with a group name uses the ColumnCount of the first group item in Items that
            // contains it; otherwise the form's ColumnCount applies. Both are raised to at least
            // 1, so the division never uses 0.
            var group = item is DataFormItem dataFormItem && !string.IsNullOrEmpty(dataFormItem.GroupName)
                ? Items.OfType<DataFormGroupItem>().FirstOrDefault(g => g.Items.Contains(dataFormItem))
                : null;
            return Math.Max(1, group?.ColumnCount ?? ColumnCount);
        }
    }
}
