/*
 * Holds the settings and event-argument types a data form exposes. DataFormTextStyle is a bindable
 * element that stores text colour in its own bindable property, and stores font size, family,
 * attributes and auto-scaling under MAUI's shared FontElement properties. The two layout settings
 * classes and the event-argument classes use plain auto-properties, so setting one raises no
 * bindable property change. The form fills the event arguments, raises the event, and then reads
 * back the members that handlers may set.
 */
using Syncfusion.Maui.Graphics.Internals;
using Font = Microsoft.Maui.Font;
using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;

namespace Syncfusion.Maui.DataForm
{
    /// <summary>The text style of labels, editors and messages of a data form.</summary>
    public class DataFormTextStyle : Element, ITextElement
    {
        /// <summary>
        /// Text is black until a colour is set.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DataFormTextStyle), Colors.Black);

        /// <summary>
        /// Reuses the FontElement property objects instead of creating new ones, so these values
        /// are stored under the same keys that other MAUI font elements use.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = FontElement.FontSizeProperty;

        public static readonly BindableProperty FontFamilyProperty = FontElement.FontFamilyProperty;

        public static readonly BindableProperty FontAttributesProperty = FontElement.FontAttributesProperty;

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        public bool FontAutoScalingEnabled
        {
            // Auto-scaling has no static field of its own and reads and writes the shared
            // FontElement property directly.
            get => (bool)GetValue(FontElement.FontAutoScalingEnabledProperty);
            set => SetValue(FontElement.FontAutoScalingEnabledProperty, value);
        }

        /// <summary>
        /// Returns whatever value is stored under FontElement.FontProperty; nothing in this class
        /// combines the separate size, family and attribute values into it.
        /// </summary>
        Font ITextElement.Font => (Font)GetValue(FontElement.FontProperty);

        /// <summary>
        /// When the interface asks for a default font size, it gets 14.
        /// </summary>
        double ITextElement.FontSizeDefaultValueCreator() => 14;

        /// <summary>
        /// All five change callbacks are empty. A font change on an existing style is not pushed
        /// anywhere from here. The form's style handlers run only when a different style object is
        /// assigned to one of its style properties.
        /// </summary>
        void ITextElement.OnFontAutoScalingEnabledChanged(bool oldValue, bool newValue) { }

        void ITextElement.OnFontAttributesChanged(FontAttributes oldValue, FontAttributes newValue) { }

        void ITextElement.OnFontChanged(Font oldValue, Font newValue) { }

        void ITextElement.OnFontFamilyChanged(string oldValue, string newValue) { }

        void ITextElement.OnFontSizeChanged(double oldValue, double newValue) { }
    }

    /// <summary>Settings of the default layout (label and editor side by side or stacked).</summary>
    public class DataFormDefaultLayoutSettings : BindableObject
    {
        /// <summary>
        /// By default the label sits beside the editor, not above it.
        /// </summary>
        public DataFormLabelPosition LabelPosition { get; set; } = DataFormLabelPosition.Left;

        /// <summary>
        /// Each new settings object calls the helper once for each of the two widths; later changes
        /// to what the helper returns do not reach objects already created.
        /// </summary>
        public DataFormItemLength LabelWidth { get; set; } = DataFormViewHelper.GetDefaultLabelWidth();

        public DataFormItemLength EditorWidth { get; set; } = DataFormViewHelper.GetDefaultEditorWidth();
    }

    /// <summary>Settings of the text input layout (floating hint, container, strokes); NaN / -1 values follow the defaults.</summary>
    public class DataFormTextInputLayoutSettings : BindableObject
    {
        /// <summary>
        /// Matches the text input layout view's own default container, Outlined.
        /// </summary>
        public TextInputLayoutContainerType ContainerType { get; set; } = TextInputLayoutContainerType.Outlined;

        public DataFormTextStyle HelperTextStyle { get; set; }

        public bool ShowHelperText { get; set; } = true;

        public Color Stroke { get; set; }

        public Color FocusedStroke { get; set; }

        /// <summary>
        /// NaN marks the two thicknesses and the corner radius as unset. The text input layout
        /// view's own defaults for these are 2 when focused, 1 when unfocused, and 4 for the corner
        /// radius.
        /// </summary>
        public double FocusedStrokeThickness { get; set; } = double.NaN;

        public double UnfocusedStrokeThickness { get; set; } = double.NaN;

        public double OutlineCornerRadius { get; set; } = double.NaN;

        /// <summary>
        /// A padding of -1 on all four sides marks the padding as unset.
        /// </summary>
        public Thickness InputViewPadding { get; set; } = new Thickness(-1);

        public bool IsHintAlwaysFloated { get; set; }

        public bool EnableHintAnimation { get; set; } = true;
    }

    /// <summary>Gives the list a picker, combo box or radio group offers for a field.</summary>
    public interface IDataFormSourceProvider
    {
        /// <summary>
        /// The list comes back as object, so the caller must work out its actual type.
        /// </summary>
        object GetSource(string sourceName);
    }

    /// <summary>Raised for each generated item or group; setting Cancel leaves it out.</summary>
    public class GenerateDataFormItemEventArgs : EventArgs
    {
        /// <summary>
        /// The setter is internal, so only the form's own code fills the item before the event is
        /// raised.
        /// </summary>
        public DataFormItem DataFormItem { get; internal set; }

        public DataFormGroupItem DataFormGroupItem { get; internal set; }

        /// <summary>
        /// The form's raise method returns the same argument object, so a handler that sets this is
        /// read back by the caller once every handler has run.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>The result of validating the whole form.</summary>
    public class DataFormValidateFormEventArgs : EventArgs
    {
        public object DataObject { get; internal set; }

        public IReadOnlyDictionary<string, string> ErrorMessage { get; internal set; }

        public IReadOnlyDictionary<string, object> NewValues { get; internal set; }
    }

    /// <summary>Raised when a property is validated; handlers may change the outcome and messages.</summary>
    public class DataFormValidatePropertyEventArgs : EventArgs
    {
        public string PropertyName { get; internal set; }

        public object CurrentValue { get; internal set; }

        public object NewValue { get; internal set; }

        /// <summary>
        /// Handlers may overwrite this and the two messages; the form's raise method returns the
        /// same argument object, so these changes are what the caller reads.
        /// </summary>
        public bool IsValid { get; set; }

        public string ErrorMessage { get; set; }

        public string ValidMessage { get; set; }
    }
}
