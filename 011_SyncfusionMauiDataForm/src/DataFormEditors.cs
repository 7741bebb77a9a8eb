/*
 * Builds and drives the built-in editors of data form items. Each concrete editor supplies four
 * hooks: creating its view, reading the view's value, writing it, and subscribing to its change
 * event. DataFormEditorBase uses these hooks in a fixed order. InitializeView loads the item's
 * value, converted when the item has a Converter and a PropertyInfo, and mirrors every later
 * change into DataFormEditorValue. It then applies read-only state, text style and semantics.
 * CommitValue reads the view, converts the value back and writes it to the item. ValidateValue
 * checks the view's current value.
 */
using System.Collections;
using System.Globalization;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Inputs.DropDownControls;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>An editor of a data form item: creates its view and moves its value to the data object.</summary>
    public interface IDataFormEditor
    {
        View CreateEditorView(DataFormItem dataFormItem);

        void CommitValue(DataFormItem dataFormItem, View view);

        void UpdateReadyOnly(DataFormItem dataFormItem);
    }

    /// <summary>The built-in editors: they also initialise, style and validate their views.</summary>
    internal interface IDataFormEditorBase : IDataFormEditor
    {
        void InitializeView(DataFormItem dataFormItem, View view);

        void OnUpdateEditorTextStyle(DataFormItem dataFormItem, View view, string propertyName);

        bool ValidateValue(DataFormItem dataFormItem, View view);
    }

    /// <summary>
    /// Shared work of the built-in editors: the view shows the property's value (through the item's
    /// converter), every change of the view is kept as the item's editor value, CommitValue writes
    /// it to the data object, ValidateValue checks it against the property's validation attributes.
    /// </summary>
    internal abstract class DataFormEditorBase : IDataFormEditorBase
    {
        /// <summary>
        /// The item info is used only by ValidateValue, which hands it to the validation helper.
        /// </summary>
        protected DataFormEditorBase(IDataFormItemInfo dataFormItemInfo)
        {
            DataFormItemInfo = dataFormItemInfo;
        }

        protected IDataFormItemInfo DataFormItemInfo { get; }

        public View CreateEditorView(DataFormItem dataFormItem)
        {
            return CreateView(dataFormItem);
        }

        public virtual void InitializeView(DataFormItem dataFormItem, View view)
        {
            // The raw property value comes from the item; with a converter and a known property
            // type it is converted before the view shows it.
            var value = dataFormItem.GetValue();
            if (dataFormItem.Converter != null && dataFormItem.PropertyInfo != null)
            {
                value = dataFormItem.Converter.Convert(value, dataFormItem.PropertyInfo.PropertyType, null, CultureInfo.CurrentUICulture);
            }

            // The view is set before the editor value is read, so DataFormEditorValue starts equal
            // to what the view really shows (an Entry turns null into an empty string, a check box
            // turns null into false), and before the handler is wired, so this first set is not
            // reported as a change.
            SetViewValue(dataFormItem, view, value);
            dataFormItem.DataFormEditorValue = GetViewValue(view);
            // From here every change of the view overwrites DataFormEditorValue, so it holds the
            // latest shown value even before CommitValue runs.
            WireValueChanged(view, () => dataFormItem.DataFormEditorValue = GetViewValue(view));
            // Read-only state is applied to the item's stored DataFormEditorView, not to the view
            // passed in.
            UpdateReadyOnly(dataFormItem);
            OnUpdateEditorTextStyle(dataFormItem, view, string.Empty);
            DataFormViewHelper.SetSemanticProperties(view, dataFormItem);
            DataFormViewHelper.OnInitializeDataEditor(dataFormItem, view);
        }

        public void CommitValue(DataFormItem dataFormItem, View view)
        {
            // The view is read directly rather than DataFormEditorValue, so the committed value is
            // the one currently shown; ConvertBack mirrors the Convert done in InitializeView.
            var value = GetViewValue(view);
            if (dataFormItem.Converter != null && dataFormItem.PropertyInfo != null)
            {
                value = dataFormItem.Converter.ConvertBack(value, dataFormItem.PropertyInfo.PropertyType, null, CultureInfo.CurrentUICulture);
            }

            dataFormItem.SetValue(value);
        }

        public void UpdateReadyOnly(DataFormItem dataFormItem)
        {
            if (dataFormItem.DataFormEditorView != null)
            {
                // A read-only item is disabled rather than hidden, so it still shows its value;
                // nothing happens while the item has no editor view.
                dataFormItem.DataFormEditorView.IsEnabled = !DataFormViewHelper.GetItemReadOnly(dataFormItem);
            }
        }

        public virtual void OnUpdateEditorTextStyle(DataFormItem dataFormItem, View view, string propertyName)
        {
            // The base ignores propertyName and copies the whole style, but only onto InputView
            // editors (Entry, Editor); other editor views keep their own text style unless an
            // override handles them.
            var style = DataFormViewHelper.GetEditorTextStyle(dataFormItem);
            if (view is InputView input)
            {
                input.TextColor = style.TextColor;
                input.FontSize = style.FontSize;
                input.FontFamily = style.FontFamily;
                input.FontAttributes = style.FontAttributes;
            }
        }

        public bool ValidateValue(DataFormItem dataFormItem, View view)
        {
            // Validation sees the view's value before any ConvertBack, so it checks what the user
            // entered rather than the converted property value.
            return DataFormViewHelper.ValidateView(dataFormItem, GetViewValue(view), DataFormItemInfo);
        }

        protected abstract View CreateView(DataFormItem dataFormItem);

        protected abstract object GetViewValue(View view);

        protected abstract void SetViewValue(DataFormItem dataFormItem, View view, object value);

        /// <summary>
        /// Implementations must call the action after the view's value has changed; InitializeView
        /// relies on this to keep DataFormEditorValue in step.
        /// </summary>
        protected abstract void WireValueChanged(View view, Action changed);
    }

    /// <summary>Editors over an Entry (or Editor): the value is the text.</summary>
    internal abstract class DataFormInputEditor : DataFormEditorBase
    {
        protected DataFormInputEditor(IDataFormItemInfo info) : base(info) { }

        protected override View CreateView(DataFormItem dataFormItem)
        {
            var view = CreateInputView();
            view.Placeholder = dataFormItem.PlaceholderText;
            return view;
        }

        protected virtual InputView CreateInputView() => new Entry();

        /// <summary>
        /// The value is always the text, a string, so another property type depends on the item's
        /// converter or on what the item's SetValue does with a string.
        /// </summary>
        protected override object GetViewValue(View view) => ((InputView)view).Text;

        /// <summary>
        /// Null becomes an empty string, and under a culture with a decimal comma 1.5 shows as 1,5.
        /// </summary>
        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value) => ((InputView)view).Text = Convert.ToString(value, CultureInfo.CurrentCulture);

        protected override void WireValueChanged(View view, Action changed) => ((InputView)view).TextChanged += (s, e) => changed();
    }

    internal class DataFormTextEditor : DataFormInputEditor { public DataFormTextEditor(IDataFormItemInfo info) : base(info) { } }

    internal class DataFormMultilineTextEditor : DataFormInputEditor
    {
        public DataFormMultilineTextEditor(IDataFormItemInfo info) : base(info) { }

        /// <summary>
        /// The Editor grows with its text instead of keeping a fixed height.
        /// </summary>
        protected override InputView CreateInputView() => new Editor { AutoSize = EditorAutoSizeOption.TextChanges };
    }

    internal class DataFormPasswordEditor : DataFormInputEditor
    {
        public DataFormPasswordEditor(IDataFormItemInfo info) : base(info) { }

        protected override InputView CreateInputView() => new Entry { IsPassword = true };
    }

    internal class DataFormMaskedTextEditor : DataFormInputEditor
    {
        public DataFormMaskedTextEditor(IDataFormItemInfo info) : base(info) { }

        protected override View CreateView(DataFormItem dataFormItem)
        {
            var view = (InputView)base.CreateView(dataFormItem);
            // The mask applies only to a masked text item with a non-empty mask; otherwise this is
            // a plain Entry with a telephone keyboard.
            if (dataFormItem is DataFormMaskedTextItem { Mask.Length: > 0 } maskedItem)
            {
                // Each change is passed through ApplyMask and the result is written back into the
                // same entry.
                view.TextChanged += (s, e) => view.Text = ApplyMask(maskedItem.Mask, e.NewTextValue);
            }

            return view;
        }

        protected override InputView CreateInputView() => new Entry { Keyboard = Keyboard.Telephone };

        /// <summary>
        /// The text as the mask takes it: 0, 9 and # take a digit, L and ? a letter, A and a a letter or digit; any
        /// other mask character stands as typed; a character the mask refuses is dropped.
        /// </summary>
        internal static string ApplyMask(string mask, string text)
        {
            var result = new System.Text.StringBuilder();
            int position = 0;
            foreach (var c in text ?? string.Empty)
            {
                // Literal mask characters are skipped until the search reaches a slot or a literal
                // equal to c; the skipped literals are inserted before c. For example, with mask
                // 00-00 the text 1234 becomes 12-34, while 12-3 stays 12-3 because the typed dash
                // matches the literal.
                int next = position;
                while (next < mask.Length && !IsSlot(mask[next]) && mask[next] != c)
                {
                    next++;
                }

                // A character beyond the end of the mask, or one the slot refuses, is dropped and
                // position does not move, so with mask 00-00 the text 12a4 becomes 12-4.
                if (next < mask.Length && (!IsSlot(mask[next]) || Accepts(mask[next], c)))
                {
                    result.Append(mask, position, next - position).Append(c);
                    position = next + 1;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Slot characters; every other mask character is a literal.
        /// </summary>
        static bool IsSlot(char maskChar) => "09#L?Aa".IndexOf(maskChar) >= 0;

        static bool Accepts(char slot, char c) => slot switch
        {
            '0' or '9' or '#' => char.IsDigit(c),
            'L' or '?' => char.IsLetter(c),
            _ => char.IsLetterOrDigit(c),
        };
    }

    internal class DataFormNumericEditor : DataFormEditorBase
    {
        public DataFormNumericEditor(IDataFormItemInfo info) : base(info) { }

        /// <summary>
        /// AllowNull lets the value be null, so an empty field is not forced to zero.
        /// </summary>
        protected override View CreateView(DataFormItem dataFormItem) => new SfNumericEntry { Placeholder = dataFormItem.PlaceholderText, AllowNull = true };

        protected override object GetViewValue(View view) => ((SfNumericEntry)view).Value;

        /// <summary>
        /// Every value is turned into a double; a string is parsed with the current culture, and
        /// one that does not parse throws FormatException.
        /// </summary>
        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value) => ((SfNumericEntry)view).Value = value == null ? null : Convert.ToDouble(value, CultureInfo.CurrentCulture);

        protected override void WireValueChanged(View view, Action changed) => ((SfNumericEntry)view).ValueChanged += (s, e) => changed();
    }

    internal class DataFormCheckBoxEditor : DataFormEditorBase
    {
        public DataFormCheckBoxEditor(IDataFormItemInfo info) : base(info) { }

        protected override View CreateView(DataFormItem dataFormItem) => new SfCheckBox();

        protected override object GetViewValue(View view) => ((SfCheckBox)view).IsChecked;

        /// <summary>
        /// Anything but a bool, null included, shows as unchecked; the switch below does the same
        /// and shows it as off.
        /// </summary>
        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value) => ((SfCheckBox)view).IsChecked = value as bool? ?? false;

        protected override void WireValueChanged(View view, Action changed) => ((SfCheckBox)view).StateChanged += (s, e) => changed();
    }

    internal class DataFormSwitchEditor : DataFormEditorBase
    {
        public DataFormSwitchEditor(IDataFormItemInfo info) : base(info) { }

        protected override View CreateView(DataFormItem dataFormItem) => new SfSwitch();

        protected override object GetViewValue(View view) => ((SfSwitch)view).IsOn;

        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value) => ((SfSwitch)view).IsOn = value as bool? ?? false;

        protected override void WireValueChanged(View view, Action changed) => ((SfSwitch)view).StateChanged += (s, e) => changed();
    }

    /// <summary>Drop-down editors: the items come from the list item's ItemsSource.</summary>
    internal class DataFormComboBoxEditor : DataFormEditorBase
    {
        public DataFormComboBoxEditor(IDataFormItemInfo info) : base(info) { }

        protected virtual bool IsEditable => false;

        protected override View CreateView(DataFormItem dataFormItem)
        {
            // IsEditable is the only difference between this editor and the auto-complete editor,
            // which overrides it to true.
            var view = new SfComboBox { IsEditable = IsEditable, Placeholder = dataFormItem.PlaceholderText };
            if (dataFormItem is DataFormListItem listItem)
            {
                // An ItemsSource that is not enumerable leaves the drop-down without items.
                view.ItemsSource = listItem.ItemsSource as IEnumerable;
                view.DisplayMemberPath = listItem.DisplayMemberPath;
                view.SelectedValuePath = listItem.SelectedValuePath;
            }

            return view;
        }

        protected override object GetViewValue(View view) => DataFormViewHelper.GetDropDownViewValue((DropDownListBase)view);

        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value)
        {
            var dropDown = (DropDownListBase)view;
            // The helper chooses the selection from the item and the drop-down's ItemsSource.
            DataFormViewHelper.SetDropDownSelectedItem(dataFormItem, dropDown, dropDown.ItemsSource);
        }

        protected override void WireValueChanged(View view, Action changed) => ((DropDownListBase)view).SelectionChanged += (s, e) => changed();
    }

    internal class DataFormAutoCompleteEditor : DataFormComboBoxEditor
    {
        public DataFormAutoCompleteEditor(IDataFormItemInfo info) : base(info) { }

        protected override bool IsEditable => true;
    }

    /// <summary>List editors over a MAUI Picker (also used for segments).</summary>
    internal class DataFormPickerEditor : DataFormEditorBase
    {
        public DataFormPickerEditor(IDataFormItemInfo info) : base(info) { }

        protected override View CreateView(DataFormItem dataFormItem)
        {
            var picker = new Picker { Title = dataFormItem.PlaceholderText };
            if (dataFormItem is DataFormListItem listItem)
            {
                // Picker takes an IList, so a source that is only IEnumerable leaves the picker
                // empty.
                picker.ItemsSource = listItem.ItemsSource as IList;
                if (!string.IsNullOrEmpty(listItem.DisplayMemberPath))
                {
                    // Without a display member path the picker shows each item's ToString().
                    picker.ItemDisplayBinding = new Binding(listItem.DisplayMemberPath);
                }
            }

            return picker;
        }

        protected override object GetViewValue(View view) => ((Picker)view).SelectedItem;

        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value)
        {
            var picker = (Picker)view;
            var text = value?.ToString();
            // The first item that is equal to the value or has the same ToString text wins, so a
            // stored int 3 selects a string item "3"; no match, or no items, clears the selection.
            picker.SelectedItem = picker.ItemsSource?.Cast<object>().FirstOrDefault(i => Equals(i, value) || i?.ToString() == text);
        }

        protected override void WireValueChanged(View view, Action changed) => ((Picker)view).SelectedIndexChanged += (s, e) => changed();
    }

    internal class DataFormSegementEditor : DataFormPickerEditor { public DataFormSegementEditor(IDataFormItemInfo info) : base(info) { } }

    /// <summary>A radio button per item of the list; the value is the checked button's item.</summary>
    internal class DataFormRadioGroupEditor : DataFormEditorBase
    {
        public DataFormRadioGroupEditor(IDataFormItemInfo info) : base(info) { }

        protected override View CreateView(DataFormItem dataFormItem)
        {
            var group = new SfRadioGroup();
            if (dataFormItem is DataFormListItem listItem && listItem.ItemsSource is IEnumerable items)
            {
                foreach (var item in items)
                {
                    // The button shows the item's text and keeps the item itself in
                    // BindingContext, which GetViewValue returns.
                    group.Children.Add(new SfRadioButton { Text = item?.ToString(), BindingContext = item });
                }
            }

            return group;
        }

        protected override object GetViewValue(View view) => ((SfRadioGroup)view).Children.OfType<SfRadioButton>().FirstOrDefault(b => b.IsChecked)?.BindingContext;

        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value)
        {
            foreach (var button in ((SfRadioGroup)view).Children.OfType<SfRadioButton>())
            {
                // Buttons are matched by their text, not by item; a null value unchecks every
                // button.
                button.IsChecked = value != null && button.Text == value.ToString();
            }
        }

        protected override void WireValueChanged(View view, Action changed)
        {
            foreach (var button in ((SfRadioGroup)view).Children.OfType<SfRadioButton>())
            {
                // Buttons are wired once, at initialisation; buttons added to the group later are
                // not watched.
                button.StateChanged += (s, e) => changed();
            }
        }
    }

    internal class DataFormDatePickerEditor : DataFormEditorBase
    {
        public DataFormDatePickerEditor(IDataFormItemInfo info) : base(info) { }

        protected override View CreateView(DataFormItem dataFormItem)
        {
            var picker = new DatePicker();
            if (dataFormItem is DataFormDateItem dateItem)
            {
                // Format and date range come from the date item; other items keep the picker's
                // defaults.
                picker.Format = dateItem.Format;
                picker.MinimumDate = dateItem.MinimumDisplayDate;
                picker.MaximumDate = dateItem.MaximumDisplayDate;
            }

            return picker;
        }

        protected override object GetViewValue(View view) => ((DatePicker)view).Date;

        /// <summary>
        /// A DateTimeOffset loses its offset, and a DateOnly becomes midnight of that day.
        /// </summary>
        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value)
        {
            ((DatePicker)view).Date = value switch
            {
                DateTime date => date,
                DateTimeOffset offset => offset.DateTime,
                DateOnly dateOnly => dateOnly.ToDateTime(TimeOnly.MinValue),
                _ => null,
            };
        }

        protected override void WireValueChanged(View view, Action changed) => ((DatePicker)view).DateSelected += (s, e) => changed();
    }

    internal class DataFormTimePickerEditor : DataFormEditorBase
    {
        public DataFormTimePickerEditor(IDataFormItemInfo info) : base(info) { }

        /// <summary>
        /// "t" is the short time pattern, used when the item is not a time item or has no format.
        /// </summary>
        protected override View CreateView(DataFormItem dataFormItem) => new TimePicker { Format = (dataFormItem as DataFormTimeItem)?.Format ?? "t" };

        protected override object GetViewValue(View view) => ((TimePicker)view).Time;

        /// <summary>
        /// A DateTime gives only its time of day, so 14:30 on any date shows as 14:30.
        /// </summary>
        protected override void SetViewValue(DataFormItem dataFormItem, View view, object value)
        {
            ((TimePicker)view).Time = value switch
            {
                TimeSpan time => time,
                TimeOnly timeOnly => timeOnly.ToTimeSpan(),
                DateTime date => date.TimeOfDay,
                _ => null,
            };
        }

        protected override void WireValueChanged(View view, Action changed) => ((TimePicker)view).TimeSelected += (s, e) => changed();
    }
}
