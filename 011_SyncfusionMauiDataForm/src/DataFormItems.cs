/*
 * Models the rows of a data form: field items that each edit one property of a data object, and
 * groups that hold field items under a header. Most properties go through SetField, so a change is
 * stored and announced only when the new value differs from the old one. A field item reads and
 * writes its property through PropertyInfo and DataFormInfo, which callers assign. For a dotted
 * FieldName, the target object is first found with PropertyInfoHelper.GetComplexDataObject.
 * Written values pass through PropertyInfoHelper.ChangeType. The many subclasses mostly fix the
 * kind of item and add a few plain settings of their own.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>
    /// Base of everything placed in the rows of a data form: a field item or a group. Every
    /// property raises PropertyChanged, which the items manager listens to.
    /// </summary>
    public abstract class DataFormViewItem : Element
    {
        /// <summary>
        /// Grid placement of the item. Row and column default to 0 and both spans to 1, so an item
        /// fills a single cell until it is told otherwise.
        /// </summary>
        private int rowIndex;
        private int columnIndex;
        private int rowSpan = 1;
        private int columnSpan = 1;
        private int rowOrder = -1;
        private bool isVisible = true;
        private double height = -1;

        public int RowIndex { get => rowIndex; set => SetField(ref rowIndex, value); }

        public int ColumnIndex { get => columnIndex; set => SetField(ref columnIndex, value); }

        public int RowSpan { get => rowSpan; set => SetField(ref rowSpan, value); }

        public int ColumnSpan { get => columnSpan; set => SetField(ref columnSpan, value); }

        /// <summary>The row the item asks for (-1: in declaration order).</summary>
        public int RowOrder { get => rowOrder; set => SetField(ref rowOrder, value); }

        public bool IsVisible { get => isVisible; set => SetField(ref isVisible, value); }

        public double Height { get => height; set => SetField(ref height, value); }

        /// <summary>Whether this is a group item.</summary>
        public bool IsGroup => this is DataFormGroupItem;

        /// <summary>The form the item belongs to.</summary>
        internal IDataFormItemInfo DataFormInfo { get; set; }

        /// <summary>
        /// The calling property's name is filled in by CallerMemberName. When the default comparer
        /// finds the old and new values equal, the method returns false and raises no event, so
        /// setting a property to its current value notifies no listener. For a reference type such
        /// as Brush, the comparison uses that type's Equals.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            // The event is raised only after the field holds the new value, so a handler that
            // reads the property sees the new value.
            OnPropertyChanged(propertyName);
            return true;
        }
    }

    /// <summary>An item for one property of the data object: its label, editor and validation state.</summary>
    public abstract class DataFormItem : DataFormViewItem
    {
        private string fieldName = string.Empty;
        private string labelText;
        private string groupName;
        private string placeholderText;
        private bool showLabel = true;
        private bool? isReadOnly;
        private DataFormEditorType editorType;
        private DataFormLayoutType? layoutType;
        private Brush background = Brush.Default;
        private Thickness padding = new Thickness(-1);
        private double editorHeight = -1;
        private int itemsOrderInRow = -1;
        private bool isValid = true;
        private string errorMessage = string.Empty;
        private string validMessage = string.Empty;
        private bool showErrorLabel = true;
        private bool showValidMessageLabel = true;
        private View leadingView;
        private View trailingView;
        private bool showLeadingView = true;
        private bool showTrailingView = true;
        private TextInputLayoutViewPosition leadingViewPosition;
        private TextInputLayoutViewPosition trailingViewPosition;
        private DataFormTextStyle labelTextStyle;
        private DataFormTextStyle editorTextStyle;
        private DataFormTextStyle errorLabelTextStyle;
        private DataFormTextStyle validMessageLabelTextStyle;
        private DataFormDefaultLayoutSettings defaultLayoutSettings;
        private DataFormTextInputLayoutSettings textInputLayoutSettings;
        private IValueConverter converter;

        /// <summary>The property path of the item (dotted for a property of a nested object).</summary>
        public string FieldName { get => fieldName; set => SetField(ref fieldName, value); }

        public string LabelText { get => labelText; set => SetField(ref labelText, value); }

        public string GroupName { get => groupName; set => SetField(ref groupName, value); }

        public string PlaceholderText { get => placeholderText; set => SetField(ref placeholderText, value); }

        public bool ShowLabel { get => showLabel; set => SetField(ref showLabel, value); }

        /// <summary>Read-only state of the item; null follows the form.</summary>
        public bool? IsReadOnly { get => isReadOnly; set => SetField(ref isReadOnly, value); }

        /// <summary>
        /// Only code in this assembly can change the editor kind. Apps set the other properties but
        /// not this one.
        /// </summary>
        public DataFormEditorType EditorType { get => editorType; internal set => SetField(ref editorType, value); }

        /// <summary>Layout of the item; null follows the form.</summary>
        public DataFormLayoutType? LayoutType { get => layoutType; set => SetField(ref layoutType, value); }

        public Brush Background { get => background; set => SetField(ref background, value); }

        public Thickness Padding { get => padding; set => SetField(ref padding, value); }

        public double EditorHeight { get => editorHeight; set => SetField(ref editorHeight, value); }

        public int ItemsOrderInRow { get => itemsOrderInRow; set => SetField(ref itemsOrderInRow, value); }

        /// <summary>
        /// Validation state starts valid with empty messages. These setters are internal, so only
        /// this assembly changes the state.
        /// </summary>
        public bool IsValid { get => isValid; internal set => SetField(ref isValid, value); }

        public string ErrorMessage { get => errorMessage; internal set => SetField(ref errorMessage, value); }

        public string ValidMessage { get => validMessage; internal set => SetField(ref validMessage, value); }

        public bool ShowErrorLabel { get => showErrorLabel; set => SetField(ref showErrorLabel, value); }

        public bool ShowValidMessageLabel { get => showValidMessageLabel; set => SetField(ref showValidMessageLabel, value); }

        public View LeadingView { get => leadingView; set => SetField(ref leadingView, value); }

        public View TrailingView { get => trailingView; set => SetField(ref trailingView, value); }

        public bool ShowLeadingView { get => showLeadingView; set => SetField(ref showLeadingView, value); }

        public bool ShowTrailingView { get => showTrailingView; set => SetField(ref showTrailingView, value); }

        public TextInputLayoutViewPosition LeadingViewPosition { get => leadingViewPosition; set => SetField(ref leadingViewPosition, value); }

        public TextInputLayoutViewPosition TrailingViewPosition { get => trailingViewPosition; set => SetField(ref trailingViewPosition, value); }

        public DataFormTextStyle LabelTextStyle { get => labelTextStyle; set => SetField(ref labelTextStyle, value); }

        public DataFormTextStyle EditorTextStyle { get => editorTextStyle; set => SetField(ref editorTextStyle, value); }

        public DataFormTextStyle ErrorLabelTextStyle { get => errorLabelTextStyle; set => SetField(ref errorLabelTextStyle, value); }

        public DataFormTextStyle ValidMessageLabelTextStyle { get => validMessageLabelTextStyle; set => SetField(ref validMessageLabelTextStyle, value); }

        public DataFormDefaultLayoutSettings DefaultLayoutSettings { get => defaultLayoutSettings; set => SetField(ref defaultLayoutSettings, value); }

        public DataFormTextInputLayoutSettings TextInputLayoutSettings { get => textInputLayoutSettings; set => SetField(ref textInputLayoutSettings, value); }

        public IValueConverter Converter { get => converter; set => SetField(ref converter, value); }

        /// <summary>The property of the data object the item edits.</summary>
        internal PropertyInfo PropertyInfo { get; set; }

        internal IDataFormEditor DataFormEditorBase { get; set; }

        internal View DataFormEditorView { get; set; }

        /// <summary>The value the editor holds now (not yet committed to the data object).</summary>
        internal object DataFormEditorValue { get; set; }

        internal DataFormLayoutType DataFormLayoutType { get; set; }

        internal Label LabelView { get; set; }

        /// <summary>Whether the placeholder is shown as helper text below the editor.</summary>
        internal bool ShowPrompt()
        {
            // The answer comes wholly from DataFormViewHelper.GetShowHelperText for this item.
            return DataFormViewHelper.GetShowHelperText(this);
        }

        /// <summary>Reads the property's value from the data object (a nested object for a dotted field name).</summary>
        internal object GetValue()
        {
            // Returns null in three cases: the item is not yet bound to a property, there is no
            // data object, or the property itself holds null. Callers cannot tell these cases
            // apart.
            if (PropertyInfo == null || DataFormInfo?.DataObject == null)
            {
                return null;
            }

            // For a dotted FieldName, PropertyInfo must belong to the nested object's type,
            // because it is invoked on the object the path leads to. A null along the path yields
            // null rather than an exception.
            var dataObject = FieldName.Contains('.') ? PropertyInfoHelper.GetComplexDataObject(this, DataFormInfo, out _) : DataFormInfo.DataObject;
            return dataObject == null ? null : PropertyInfo.GetValue(dataObject);
        }

        /// <summary>Writes a value to the property of the data object.</summary>
        internal void SetValue(object value)
        {
            // Unbound items, read-only properties and a missing data object are skipped silently,
            // with no exception.
            if (PropertyInfo == null || !PropertyInfo.CanWrite || DataFormInfo?.DataObject == null)
            {
                return;
            }

            // Same target lookup as GetValue. If the path runs into a null, nothing is written.
            var dataObject = FieldName.Contains('.') ? PropertyInfoHelper.GetComplexDataObject(this, DataFormInfo, out _) : DataFormInfo.DataObject;
            if (dataObject != null)
            {
                // The date editor holds only a date, so the field keeps its time of day and offset.
                if (this is DataFormDateItem && value is DateTime date)
                {
                    // Only the date part changes: the difference between the two dates at midnight
                    // is added to the current value. For example, if the field holds day D at
                    // 14:30 and the editor gives day D+5, five days are added and the result is
                    // D+5 at 14:30. A null or otherwise typed current value falls through, and the
                    // editor's DateTime is written as given.
                    value = PropertyInfo.GetValue(dataObject) switch
                    {
                        DateTime current => current.Add(date.Date - current.Date),
                        DateTimeOffset current => current.Add(date.Date - current.Date),
                        _ => value,
                    };
                }

                // ChangeType returns the value unchanged when it already has the property's type,
                // as the adjusted DateTimeOffset does. Otherwise it converts the value, and a
                // value that cannot be converted throws here.
                PropertyInfo.SetValue(dataObject, PropertyInfoHelper.ChangeType(value, PropertyInfo.PropertyType));
            }
        }
    }

    /// <summary>An item whose editor picks a value from a list.</summary>
    public abstract class DataFormListItem : DataFormItem
    {
        private object itemsSource;

        public object ItemsSource { get => itemsSource; set => SetField(ref itemsSource, value); }

        /// <summary>
        /// Unlike ItemsSource, these two are plain properties and raise no PropertyChanged when
        /// set.
        /// </summary>
        public string DisplayMemberPath { get; set; }

        public string SelectedValuePath { get; set; }
    }

    /// <summary>
    /// Password and multiline items derive from this type, so a test for DataFormTextItem also
    /// matches them.
    /// </summary>
    public class DataFormTextItem : DataFormItem { }

    public class DataFormPasswordItem : DataFormTextItem
    {
        /// <summary>
        /// A plain property that starts false and raises no change notification.
        /// </summary>
        public bool EnablePasswordVisibilityToggle { get; set; }
    }

    public class DataFormMultilineItem : DataFormTextItem { }

    public class DataFormMaskedTextItem : DataFormItem
    {
        /// <summary>
        /// Plain property: a new mask raises no PropertyChanged.
        /// </summary>
        public string Mask { get; set; }
    }

    public class DataFormNumericItem : DataFormItem { }

    public class DataFormDateItem : DataFormItem
    {
        /// <summary>
        /// "d" is the standard .NET format string for the culture's short date pattern.
        /// </summary>
        public string Format { get; set; } = "d";

        /// <summary>
        /// The MinValue and MaxValue defaults leave the display range unbounded.
        /// </summary>
        public DateTime MinimumDisplayDate { get; set; } = DateTime.MinValue;

        public DateTime MaximumDisplayDate { get; set; } = DateTime.MaxValue;
    }

    public class DataFormTimeItem : DataFormItem
    {
        /// <summary>
        /// "t" is the standard .NET format string for the culture's short time pattern.
        /// </summary>
        public string Format { get; set; } = "t";
    }

    public class DataFormCheckBoxItem : DataFormItem { }

    public class DataFormSwitchItem : DataFormItem { }

    /// <summary>An item shown with a view the app supplies.</summary>
    public class DataFormCustomItem : DataFormItem
    {
        /// <summary>
        /// The app's view is held here as a plain property, so replacing it raises no
        /// PropertyChanged.
        /// </summary>
        public View EditorView { get; set; }
    }

    /// <summary>
    /// The list item types add no members of their own; they differ from one another only in their
    /// type.
    /// </summary>
    public class DataFormPickerItem : DataFormListItem { }

    public class DataFormComboBoxItem : DataFormListItem { }

    public class DataFormAutoCompleteItem : DataFormListItem { }

    public class DataFormRadioGroupItem : DataFormListItem { }

    public class DataFormSegmentItem : DataFormListItem { }

    /// <summary>A group of items under a header; it can be collapsed.</summary>
    public class DataFormGroupItem : DataFormViewItem
    {
        private string name;
        /// <summary>
        /// A new group starts expanded, with one column and zero items padding.
        /// </summary>
        private bool isExpanded = true;
        private int columnCount = 1;
        private Brush headerBackground = Brush.Default;
        private DataFormTextStyle headerTextStyle;
        private Thickness itemsPadding;

        public string Name { get => name; set => SetField(ref name, value); }

        /// <summary>
        /// The collection itself cannot be replaced. Changes to its contents raise
        /// CollectionChanged, not PropertyChanged through SetField.
        /// </summary>
        public ObservableCollection<DataFormItem> Items { get; } = new ObservableCollection<DataFormItem>();

        public bool IsExpanded { get => isExpanded; set => SetField(ref isExpanded, value); }

        public int ColumnCount { get => columnCount; set => SetField(ref columnCount, value); }

        public Brush HeaderBackground { get => headerBackground; set => SetField(ref headerBackground, value); }

        public DataFormTextStyle HeaderTextStyle { get => headerTextStyle; set => SetField(ref headerTextStyle, value); }

        public Thickness ItemsPadding { get => itemsPadding; set => SetField(ref itemsPadding, value); }
    }
}
