/*
 * Holds the state of a mobile redaction settings dialog, built as a MAUI ContentView. A set of
 * private, two-way bindable Color properties carries its theme palette. Fields hold its child
 * controls (color grid, preview boxes, check boxes, font and size pickers, opacity slider and
 * entry, create button) and the user's current choices. Internal getters and two events give a
 * host the chosen values and let it subscribe to close and create requests. Four default* fields
 * repeat the starting colors of the matching bindable properties.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Themes;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Lists IThemeElement, whose two theme-change members close the class, next to ContentView and
    /// INotifyPropertyChanged.
    /// </summary>
    internal sealed class RedactionDialogMobile : ContentView, INotifyPropertyChanged, IThemeElement
    {
        /// <summary>
        /// Each bindable property below is private static readonly and registered on this class
        /// with a Color default and BindingMode.TwoWay, so a binding both reads the value and
        /// writes changes back unless it asks for another mode. Values are reached with GetValue
        /// and SetValue on the property object or by binding to the registered name.
        /// </summary>
        static readonly BindableProperty HeaderBackgroundColorProperty =
            BindableProperty.Create("HeaderBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#F7F2FB"), BindingMode.TwoWay);

        static readonly BindableProperty TitleTextColorProperty =
            BindableProperty.Create("TitleTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        static readonly BindableProperty BodyBackgroundColorProperty =
            BindableProperty.Create("BodyBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#EEE8F4"), BindingMode.TwoWay);

        static readonly BindableProperty ThinBorderColorProperty =
            BindableProperty.Create("ThinBorderColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#CAC4D0"), BindingMode.TwoWay);

        /// <summary>
        /// This property and the next two share "#FFE7E0EC". With eight hex digits, FromArgb reads
        /// alpha first, so FF makes the color fully opaque.
        /// </summary>
        static readonly BindableProperty PickerBackgroundColorProperty =
            BindableProperty.Create("PickerBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#FFE7E0EC"), BindingMode.TwoWay);

        static readonly BindableProperty BorderBackgroundColorProperty =
            BindableProperty.Create("BorderBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#FFE7E0EC"), BindingMode.TwoWay);

        static readonly BindableProperty EntryBackgroundColorProperty =
            BindableProperty.Create("EntryBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#FFE7E0EC"), BindingMode.TwoWay);

        static readonly BindableProperty EntryTextColorProperty =
            BindableProperty.Create("EntryTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        static readonly BindableProperty RowBorderBackgroundColorProperty =
            BindableProperty.Create("RowBorderBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#F7F2FB"), BindingMode.TwoWay);
        
        static readonly BindableProperty MediumSizeLabelTextColorProperty =
            BindableProperty.Create("MediumSizeLabelTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);

        static readonly BindableProperty SmallSizeLabelTextColorProperty =
            BindableProperty.Create("SmallSizeLabelTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        static readonly BindableProperty PickerCardBackgroundColorProperty =
            BindableProperty.Create("PickerCardBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#EEE8F4"), BindingMode.TwoWay);

        static readonly BindableProperty ActiveTrackFillColorProperty =
            BindableProperty.Create("ActiveTrackFillColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// Alpha here is 0x1F, that is 31 of 255, so the inactive track is black at about 12%
        /// opacity.
        /// </summary>
        static readonly BindableProperty InactiveTrackFillColorProperty =
            BindableProperty.Create("InactiveTrackFillColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#1F000000"), BindingMode.TwoWay);

        static readonly BindableProperty ThumbFillColorProperty =
            BindableProperty.Create("ThumbFillColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        static readonly BindableProperty ThumbOverlayFillColorProperty =
            BindableProperty.Create("ThumbOverlayFillColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#DFD8F7"), BindingMode.TwoWay);

        /// <summary>
        /// The int overload of FromRgba takes components from 0 to 255, so alpha 3 gives black at
        /// about 1% opacity, nearly invisible over the body.
        /// </summary>
        static readonly BindableProperty CheckboxBackgroundColorProperty =
            BindableProperty.Create("CheckboxBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromRgba(0, 0, 0, 3), BindingMode.TwoWay);

        /// <summary>
        /// The string overload of FromRgba parses hex. Six digits carry no alpha, so this color is
        /// opaque.
        /// </summary>
        static readonly BindableProperty CheckboxColorProperty =
            BindableProperty.Create("CheckboxColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromRgba("#49454F"), BindingMode.TwoWay);

        static readonly BindableProperty CreateButtonBackgroundColorProperty =
            BindableProperty.Create("CreateButtonBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        static readonly BindableProperty CreateButtonTextColorProperty =
            BindableProperty.Create("CreateButtonTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#FFFFFF"), BindingMode.TwoWay);

        static readonly BindableProperty CreateButtonPressedTextColorProperty =
            BindableProperty.Create("CreateButtonPressedTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#FFFFFF"), BindingMode.TwoWay);

        static readonly BindableProperty CreateButtonHoverTextColorProperty =
            BindableProperty.Create("CreateButtonHoverTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#FFFFFF"), BindingMode.TwoWay);

        /// <summary>
        /// 73, 69 and 79 are 0x49, 0x45 and 0x4F, the #49454F tone used for close-button text.
        /// Hover uses alpha 20 of 255 (about 8%), and the pressed state below uses 31 of 255 (about
        /// 12%), so pressing shows a darker tint than hovering.
        /// </summary>
        static readonly BindableProperty CreateButtonHoverBackgroundColorProperty =
            BindableProperty.Create("CreateButtonHoverBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromRgba(73, 69, 79, 20), BindingMode.TwoWay);

        static readonly BindableProperty CreateButtonPressedBackgroundColorProperty =
            BindableProperty.Create("CreateButtonPressedBackgroundColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromRgba(73, 69, 79, 31), BindingMode.TwoWay);

        static readonly BindableProperty CloseButtonNormalTextColorProperty =
            BindableProperty.Create("CloseButtonNormalTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        static readonly BindableProperty CloseButtonHoverTextColorProperty =
            BindableProperty.Create("CloseButtonHoverTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        static readonly BindableProperty CloseButtonPressedTextColorProperty =
            BindableProperty.Create("CloseButtonPressedTextColor", typeof(Color), typeof(RedactionDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Control fields are nullable, so every use must handle null.
        /// </summary>
        CalvaRo? pdfViewer;
        ColorGrid? colorGrid;
        BoxView? fillPreviewBox;
        BoxView? linePreviewBox;
        Button? redactFillColorButton;
        Button? fontColorButton;
        SfCheckBox? useOverlayCheckBox;
        SfCheckBox? repeatCheckBox;
        /// <summary>
        /// Holds the selected opacity as a number and as text. Change them together so they do not
        /// disagree.
        /// </summary>
        double m_selectedOpacity;
        string m_selectedOpacityText;

        /// <summary>
        /// These repeat the defaults of HeaderBackgroundColor, TitleTextColor, ThinBorderColor and
        /// PickerBackgroundColor. If one of those defaults changes, this copy must change with it.
        /// </summary>
        Color defaultHeaderBackgroundColor = Color.FromArgb("#F7F2FB");
        Color defaultTitleTextColor = Color.FromArgb("#1C1B1F");
        Color defaultThinBorderColor = Color.FromArgb("#CAC4D0");
        Color defaultPickerBackgroundColor = Color.FromArgb("#FFE7E0EC");
        SfTextInputLayout? customEntry;
        SfTextInputLayout? opacityEntry;
        ToolbarIconWithDropdownforZoomPercentage? fontPicker;
        MoreOptionToolbarLayout? fontFamilyListViewLayout;
        ToolbarIconWithDropdownforZoomPercentage? fontSizePicker;
        SfSlider? opacitySlider;
        Border? fontColorBorder;
        Label? fontColorLabel;
        Label? repeatLabel;
        Label? customLabel;
        Label? fontLabel;
        Label? fontSizeLabel;
        FontFamilyListView? fontFamilyListView;
        FontSizeListView? fontSizeListView;
        MoreOptionToolbarLayout? fontSizeListViewLayout;
        CustomizedEntry ?customTextEntry;
        Grid? header;
        Grid? appearanceGrid;
        /// <summary>
        /// Six hex digits mean an opaque color, so this is the same color as the "#FFE7E0EC"
        /// default of EntryBackgroundColor.
        /// </summary>
        string entryBackgroundHex = "#E7E0EC";
        MaterialButton? createButton;
        /// <summary>
        /// These two flags record whether the font family list and the font size list are currently
        /// shown.
        /// </summary>
        bool isFontFamilyListVisible;
        bool isFontSizeListVisible;
        Grid pickerOverlay;
        /// <summary>
        /// Number and text start in step at 50 and "50". Any update should set both, for example 75
        /// and "75".
        /// </summary>
        double opacityPercentage = 50;
        string opacityPercentageText = "50";
        ICommand colorCommand;
        Border pickerCard;
        EventHandler closeRequested;
        EventHandler createRequested;
        /// <summary>
        /// The color target starts at AppearanceFill, and selectedColorIndex starts at 0.
        /// </summary>
        ColorTarget activeColorTarget = ColorTarget.AppearanceFill;
        int selectedColorIndex;

        /// <summary>
        /// Getter-only auto-properties such as this one can be assigned only in an initializer or a
        /// constructor. NoInlining on the accessor stops the JIT from inlining it.
        /// </summary>
        internal Color SelectedFillColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Appearance fill, appearance line and font colors are held apart from SelectedFillColor,
        /// so each target keeps its own choice.
        /// </summary>
        internal Color SelectedAppearanceFillColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        internal Color SelectedAppearanceLineColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        internal Color SelectedFontColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        internal string SelectedFontFamily
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// These two flags are separate from the SfCheckBox fields useOverlayCheckBox and
        /// repeatCheckBox declared above.
        /// </summary>
        internal bool IsUseOverlayChecked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        internal bool IsRepeatChecked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        internal double SelectedFontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        internal string CustomText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Custom accessors add and remove handlers on the private closeRequested delegate.
        /// Removing a handler that was never added changes nothing. Once the last handler is
        /// removed the field is null, so raising it needs a null check.
        /// </summary>
        internal event EventHandler CloseRequested
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { closeRequested += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { closeRequested -= value; }
        }

        /// <summary>
        /// Works the same way as CloseRequested, using the private createRequested delegate.
        /// </summary>
        internal event EventHandler CreateRequested
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { createRequested += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { createRequested -= value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Dispose()
        {
        }

        /// <summary>
        /// This getter stands apart from m_selectedOpacity and opacityPercentage. Nothing shown
        /// here ties it to either of them.
        /// </summary>
        internal double SelectedOpacity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Public, unlike the internal getters, so that bindings resolving the name by reflection
        /// can reach it. It is a separate auto-property from the colorCommand field.
        /// </summary>
        public ICommand ColorCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// First of the two IThemeElement members. oldTheme and newTheme arrive as strings.
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Second IThemeElement member, taking the same oldTheme and newTheme pair as
        /// OnCommonThemeChanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }
    }
}
