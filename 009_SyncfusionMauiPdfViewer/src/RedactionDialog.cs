using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Sliders;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Syncfusion.Maui.Themes;
using TextAlignment = Microsoft.Maui.TextAlignment;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Serves as both the view and its own binding source: the constructor sets BindingContext to
    /// this, the opacity slider and entry bindings name this dialog as their source, and the color
    /// grid is given the dialog as its binding context. The IThemeElement members are
    /// OnCommonThemeChanged and OnControlThemeChanged near the end, and the bindable color
    /// properties declared below are what those theme hooks drive.
    /// </summary>
    internal sealed class RedactionDialog : Grid, INotifyPropertyChanged, Syncfusion.Maui.Themes.IThemeElement
    {
        #region Fields

        /// <summary>
        /// The viewer whose settings this dialog edits. It supplies SelectedRedactionMark and
        /// RedactionSettings to SetRedactionSettingsValue, the background and entry colors for the
        /// dropdowns and text inputs, and the liquid glass flag for the picker card. It is also
        /// passed into FontSizeListView, FontFamilyListView and ColorGrid when they are created.
        /// </summary>
        CalvaRo pdfViewer;
        /// <summary>
        /// Body content returned by BuildAppearanceView and placed in the body's second row.
        /// </summary>
        Grid? appearanceView;
        MaterialButton? createButton;
        /// <summary>
        /// Backing field for ColorCommand. The command is created on first read, so later reads
        /// return the same Command instance.
        /// </summary>
        ICommand? colorCommand;
        /// <summary>
        /// The palette shown inside pickerCard. EnsureOverlay creates it once.
        /// PreselectColorInColorGrid resizes its color Borders and moves its
        /// SelectedColorButtonHighlight ellipse to mark the current color before the popup is
        /// shown.
        /// </summary>
        ColorGrid? colorGrid;
        /// <summary>
        /// Transparent layer that spans all three dialog rows and hosts pickerCard. It stays null
        /// until EnsureOverlay runs, which BuildAppearanceView does once during construction. It
        /// starts hidden, ShowColorOverlay shows it, and it is hidden again by a tap on it or by
        /// OnColorCommand after a color is picked.
        /// </summary>
        Grid? pickerOverlay;
        /// <summary>
        /// Rounded card that holds colorGrid. ApplyDialogStyle, ApplyLiquidGlassStyle and
        /// SetLiquidGlassEffect switch its background and its liquid glass flag.
        /// </summary>
        CustomBorder? pickerCard;
        /// <summary>
        /// These four preview circles mirror, in order, SelectedAppearanceFillColor,
        /// SelectedAppearanceLineColor, SelectedFillColor and SelectedFontColor. They get their
        /// colors at build time, and OnColorCommand and SetRedactionSettingsValue then rewrite each
        /// one together with its property. Any new code path that changes one of those properties
        /// should also update its box.
        /// </summary>
        BoxView? fillPreviewBox;
        BoxView? linePreviewBox;
        BoxView? redactFillPreviewBox;
        BoxView? fontColorPreviewBox;
        /// <summary>
        /// The Use overlay checkbox. Its StateChanged handler sets IsUseOverlayChecked and enables
        /// or dims the overlay-related controls.
        /// </summary>
        Syncfusion.Maui.Buttons.SfCheckBox? useOverlayCheckBox;
        /// <summary>
        /// The Repeat overlay checkbox. UpdateOverlayDependentControls disables it while Use
        /// overlay is off.
        /// </summary>
        Syncfusion.Maui.Buttons.SfCheckBox? repeatOverlayCheck;
        /// <summary>
        /// Inner entry of customEntryLayout. Its TextChanged handler copies every edit into
        /// CustomText, and SetRedactionSettingsValue writes the stored overlay text back into it.
        /// </summary>
        CustomizedEntry? customEntry;
        /// <summary>
        /// Opacity slider with a range of 0.1 to 1. It follows SelectedOpacity through a two-way
        /// binding, and opacityEntry shows the same value as a percentage.
        /// </summary>
        Syncfusion.Maui.Sliders.SfSlider? opacitySlider;
        /// <summary>
        /// Outlined layout around the percentage entry, built by GetOpacityValueEntryLayout.
        /// </summary>
        SfTextInputLayout? opacityEntry;
        SfTextInputLayout? customEntryLayout;
        /// <summary>
        /// Font family picker. Tapping it opens or closes fontFamilyListViewLayout, and its
        /// TextLabel shows the chosen family name.
        /// </summary>
        ToolbarIconWithDropdownforZoomPercentage? fontPicker;
        /// <summary>
        /// Created lazily on the first tap of the font picker. Until then,
        /// SetRedactionSettingsValue skips its whole font family block, including the picker text.
        /// </summary>
        FontFamilyListView? fontFamilyListView;
        /// <summary>
        /// Font size picker, which shows the size with a px suffix. Tapping it toggles
        /// fontSizeListViewLayout.
        /// </summary>
        ToolbarIconWithDropdownforZoomPercentage? fontSizePicker;
        /// <summary>
        /// Unlike the font family list, this list is created in the constructor.
        /// SetRedactionSettingsValue can therefore update the selected size and the picker text
        /// before the dropdown is ever opened.
        /// </summary>
        FontSizeListView? fontSizeListView;
        /// <summary>
        /// The two dropdown hosts are added to the dialog grid on first use and afterwards are only
        /// shown or hidden. The tap handlers keep at most one of them visible, and
        /// CloseRedactionOverlayDialogs hides both.
        /// </summary>
        MoreOptionToolbarLayout? fontSizeListViewLayout;
        MoreOptionToolbarLayout? fontFamilyListViewLayout;
        /// <summary>
        /// Kept as a field so UpdateOverlayDependentControls can disable and dim the font color row
        /// together with the other overlay controls.
        /// </summary>
        Border? fontColorRowBorder;
        /// <summary>
        /// These labels are fields, not locals like the other labels, because
        /// UpdateOverlayDependentControls dims them when Use overlay is off.
        /// </summary>
        Label? fontColorLabel;
        Label? repeatOverlayLabel;
        Label? customLabel;
        Label? fontLabel;
        Label? fontSizeLabel;
        /// <summary>
        /// The header close button and Cancel share CancelButton_Clicked. Both buttons are kept as
        /// fields so the two style methods can restyle them.
        /// </summary>
        MaterialButton? closeButton;
        MaterialButton? cancelButton;
        /// <summary>
        /// Which Selected*Color property the next palette pick writes to. ShowColorOverlay sets it
        /// before opening the popup and OnColorCommand reads it. Because all four color rows share
        /// one popup, this field is the only link between the row that opened it and the property
        /// that changes.
        /// </summary>
        ColorTarget activeColorTarget;

        #endregion

        #region Bindable properties

        /// <summary>
        /// Each color below is a private, OneWay bindable property with a fallback default, read
        /// through a getter-only property further down. OnControlThemeChanged ties each one to a
        /// resource key with the same stem.
        /// </summary>
        static readonly BindableProperty DialogTitleTextColorProperty = BindableProperty.Create(
            nameof(DialogTitleTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#1C1B1F"),
            BindingMode.OneWay);

        static readonly BindableProperty CloseButtonNormalTextColorProperty = BindableProperty.Create(
            nameof(CloseButtonNormalTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#49454F"),
            BindingMode.OneWay);

        static readonly BindableProperty CloseButtonHoverTextColorProperty = BindableProperty.Create(
            nameof(CloseButtonHoverTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#49454F"),
            BindingMode.OneWay);

        static readonly BindableProperty CloseButtonPressedTextColorProperty = BindableProperty.Create(
            nameof(CloseButtonPressedTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#49454F"),
            BindingMode.OneWay);

        static readonly BindableProperty ThinBorderColorProperty = BindableProperty.Create(
            nameof(ThinBorderColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#CAC4D0"),
            BindingMode.OneWay);

        static readonly BindableProperty CancelButtonNormalTextColorProperty = BindableProperty.Create(
            nameof(CancelButtonNormalTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        static readonly BindableProperty CancelButtonHoverTextColorProperty = BindableProperty.Create(
            nameof(CancelButtonHoverTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        static readonly BindableProperty CancelButtonPressedTextColorProperty = BindableProperty.Create(
            nameof(CancelButtonPressedTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        /// <summary>
        /// Color.FromRgba with int arguments takes 0 to 255 per channel. Alpha 20 here is therefore
        /// about 8 percent opacity, and the 31 in the pressed variant below is about 12 percent.
        /// </summary>
        static readonly BindableProperty CancelButtonHoverBackgroundColorProperty = BindableProperty.Create(
            nameof(CancelButtonHoverBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromRgba(103, 80, 164, 20),
            BindingMode.OneWay);

        static readonly BindableProperty CancelButtonPressedBackgroundColorProperty = BindableProperty.Create(
            nameof(CancelButtonPressedBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromRgba(103, 80, 164, 31),
            BindingMode.OneWay);

        static readonly BindableProperty CreateButtonBackgroundColorProperty = BindableProperty.Create(
            nameof(CreateButtonBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        static readonly BindableProperty CreateButtonTextColorProperty = BindableProperty.Create(
            nameof(CreateButtonTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#FFFFFF"),
            BindingMode.OneWay);

        static readonly BindableProperty CreateButtonPressedTextColorProperty = BindableProperty.Create(
            nameof(CreateButtonPressedTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#FFFFFF"),
            BindingMode.OneWay);

        static readonly BindableProperty CreateButtonHoverTextColorProperty = BindableProperty.Create(
            nameof(CreateButtonHoverTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#FFFFFF"),
            BindingMode.OneWay);

        /// <summary>
        /// Uses the same alpha steps of 20 and 31 as the cancel button's hover and pressed
        /// backgrounds, over a different base color.
        /// </summary>
        static readonly BindableProperty CreateButtonHoverBackgroundColorProperty = BindableProperty.Create(
            nameof(CreateButtonHoverBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromRgba(73, 69, 79, 20),
            BindingMode.OneWay);

        static readonly BindableProperty CreateButtonPressedBackgroundColorProperty = BindableProperty.Create(
            nameof(CreateButtonPressedBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromRgba(73, 69, 79, 31),
            BindingMode.OneWay);

        static readonly BindableProperty SmallSizeLabelTextColorProperty = BindableProperty.Create(
            nameof(SmallSizeLabelTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#49454F"),
            BindingMode.OneWay);

        static readonly BindableProperty MediumSizeLabelTextColorProperty = BindableProperty.Create(
            nameof(MediumSizeLabelTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#1C1B1F"),
            BindingMode.OneWay);

        /// <summary>
        /// Black with alpha 0.01, so the checkbox background is almost fully transparent but is
        /// still a set color.
        /// </summary>
        static readonly BindableProperty CheckBoxBackgroundColorProperty = BindableProperty.Create(
            nameof(CheckBoxBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#FF000000").WithAlpha(0.01f),
            BindingMode.OneWay);

        static readonly BindableProperty CheckBoxColorProperty = BindableProperty.Create(
            nameof(CheckBoxColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#49454F"),
            BindingMode.OneWay);

        static readonly BindableProperty EntryPickerBackgroundColorProperty = BindableProperty.Create(
            nameof(EntryPickerBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#FFE7E0EC"),
            BindingMode.OneWay);

        static readonly BindableProperty EntryPickerTextColorProperty = BindableProperty.Create(
            nameof(EntryPickerTextColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#49454F"),
            BindingMode.OneWay);

        static readonly BindableProperty DropdownBorderBackgroundColorProperty = BindableProperty.Create(
            nameof(DropdownBorderBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#F7F2FB"),
            BindingMode.OneWay);

        /// <summary>
        /// Default background of the color popup card. ApplyLiquidGlassStyle replaces it with
        /// transparent, and ApplyDialogStyle restores it.
        /// </summary>
        static readonly BindableProperty PickerCardBackgroundColorProperty = BindableProperty.Create(
            nameof(PickerCardBackgroundColor),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#EEE8F4"),
            BindingMode.OneWay);

        /// <summary>
        /// ApplyDialogStyle applies all four slider colors. ApplyLiquidGlassStyle uses its own
        /// active track and thumb colors but still reads SliderTrackInactiveFill.
        /// </summary>
        static readonly BindableProperty SliderTrackActiveFillProperty = BindableProperty.Create(
            nameof(SliderTrackActiveFill),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        static readonly BindableProperty SliderTrackInactiveFillProperty = BindableProperty.Create(
            nameof(SliderTrackInactiveFill),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#1F000000"),
            BindingMode.OneWay);

        static readonly BindableProperty SliderThumbFillProperty = BindableProperty.Create(
            nameof(SliderThumbFill),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        static readonly BindableProperty SliderThumbOverlayFillProperty = BindableProperty.Create(
            nameof(SliderThumbOverlayFill),
            typeof(Color),
            typeof(RedactionDialog),
            Color.FromArgb("#DFD8F7"),
            BindingMode.OneWay);

        #endregion

        /// <summary>
        /// Target of the palette picks. It is created on first access and is public, so it can be
        /// reached through bindings whose source is this dialog; EnsureOverlay makes this dialog
        /// the ColorGrid's binding context. OnColorCommand acts only on a Color parameter.
        /// </summary>
        public ICommand ColorCommand => colorCommand ??= new Command(OnColorCommand);

        /// <summary>
        /// The Selected* values start from these defaults. SetRedactionSettingsValue and the
        /// control handlers overwrite them, and they hold the user's choices when CreateRequested
        /// is raised.
        /// </summary>
        internal Color SelectedFillColor { get; private set; } = Colors.Black;

        internal Color SelectedAppearanceFillColor { get; private set; } = Colors.Transparent;

        internal Color SelectedAppearanceLineColor { get; private set; } = Colors.Red;

        internal Color SelectedFontColor { get; private set; } = Colors.Red;

        /// <summary>
        /// Last percentage typed into the opacity entry. OpacityEntry_TextChanged keeps it within
        /// 10 to 100 and falls back to 100 for anything else, and OpacityEntry_Completed turns it
        /// into SelectedOpacity.
        /// </summary>
        internal int OpacityValue = 100;

        internal string SelectedFontFamily { get; private set; } = "Helvetica";

        /// <summary>
        /// Backing value for SelectedOpacity, a fraction where 1.0 means fully opaque.
        /// </summary>
        private double m_selectedOpacity = 1.0;
        internal double SelectedOpacity
        {
            get { return m_selectedOpacity; }
            // The change test compares the raw value before clamping. The setter then clamps to
            // 0.01 through 1.0, raises PropertyChanged and rebuilds the percentage text. For
            // example, 0.456 becomes 46% because 45.6 rounds to 46, and 1.7 is stored as 1.0 and
            // shown as 100%. Math.Round rounds halves to even, so 0.125 shows as 12%.
            private set
            {
                if (m_selectedOpacity != value)
                {
                    m_selectedOpacity = Math.Clamp(value, 0.01, 1.0);
                    this.OnPropertyChanged(nameof(SelectedOpacity));
                    SelectedOpacityText = $"{Math.Round(m_selectedOpacity * 100)}%";
                    this.OnPropertyChanged(nameof(SelectedOpacityText));
                }
            }
        }

        /// <summary>
        /// Font size shown by the size picker with a px suffix; the default 12 displays as 12px.
        /// </summary>
        internal double SelectedFontSize { get; private set; } = 12;

        /// <summary>
        /// Overlay text from the custom entry. CustomEntry_TextChanged copies every edit here, so
        /// the value is current even if the entry loses focus without completing.
        /// </summary>
        internal string CustomText { get; private set; } = string.Empty;

        private string m_selectedOpacityText = "100%";
        /// <summary>
        /// Percentage text, such as 46%, shown in the opacity entry. The setter only stores the
        /// string. The SelectedOpacity setter and OpacityEntry_Completed raise PropertyChanged for
        /// it themselves, and that is what pushes a new value into the entry through its two-way
        /// binding.
        /// </summary>
        internal string SelectedOpacityText
        {
            get { return m_selectedOpacityText; }
            set
            {
                if (m_selectedOpacityText != value)
                {
                    m_selectedOpacityText = value;
                }
            }
        }
        /// <summary>
        /// Mirrors the Use overlay checkbox and also decides whether the overlay controls are
        /// enabled. A null checkbox state counts as unchecked.
        /// </summary>
        internal bool IsUseOverlayChecked { get; private set; }

        internal bool IsRepeatChecked { get; private set; }

        /// <summary>
        /// Raised by Cancel, by the header close button and by Create, in each case after
        /// SetRedactionSettingsValue has reloaded the dialog's values.
        /// </summary>
        internal event EventHandler? CloseRequested;

        /// <summary>
        /// Raised only by Create, before the values are reloaded, so handlers still see the user's
        /// choices in the Selected* and Is*Checked properties.
        /// </summary>
        internal event EventHandler? CreateRequested;

        /// <summary>
        /// The getters below read the bindable properties declared above. None has a setter, so
        /// their values change only through the dynamic resources set in OnControlThemeChanged.
        /// </summary>
        internal Color DialogTitleTextColor
        {
            get => (Color)GetValue(DialogTitleTextColorProperty);
        }

        internal Color CloseButtonNormalTextColor
        {
            get => (Color)GetValue(CloseButtonNormalTextColorProperty);
        }

        internal Color CloseButtonHoverTextColor
        {
            get => (Color)GetValue(CloseButtonHoverTextColorProperty);
        }

        internal Color CloseButtonPressedTextColor
        {
            get => (Color)GetValue(CloseButtonPressedTextColorProperty);
        }

        internal Color ThinBorderColor
        {
            get => (Color)GetValue(ThinBorderColorProperty);
        }

        internal Color CancelButtonNormalTextColor
        {
            get => (Color)GetValue(CancelButtonNormalTextColorProperty);
        }

        internal Color CancelButtonHoverTextColor
        {
            get => (Color)GetValue(CancelButtonHoverTextColorProperty);
        }

        internal Color CancelButtonPressedTextColor
        {
            get => (Color)GetValue(CancelButtonPressedTextColorProperty);
        }

        internal Color CancelButtonHoverBackgroundColor
        {
            get => (Color)GetValue(CancelButtonHoverBackgroundColorProperty);
        }

        internal Color CancelButtonPressedBackgroundColor
        {
            get => (Color)GetValue(CancelButtonPressedBackgroundColorProperty);
        }

        internal Color CreateButtonBackgroundColor
        {
            get => (Color)GetValue(CreateButtonBackgroundColorProperty);
        }

        internal Color CreateButtonPressedBackgroundColor
        {
            get => (Color)GetValue(CreateButtonPressedBackgroundColorProperty);
        }

        internal Color CreateButtonHoverBackgroundColor
        {
            get => (Color)GetValue(CreateButtonHoverBackgroundColorProperty);
        }

        internal Color CreateButtonTextColor
        {
            get => (Color)GetValue(CreateButtonTextColorProperty);
        }

        internal Color CreateButtonHoverTextColor
        {
            get => (Color)GetValue(CreateButtonHoverTextColorProperty);
        }

        internal Color CreateButtonPressedTextColor
        {
            get => (Color)GetValue(CreateButtonPressedTextColorProperty);
        }

        internal Color SmallSizeLabelTextColor
        {
            get => (Color)GetValue(SmallSizeLabelTextColorProperty);
        }

        internal Color MediumSizeLabelTextColor
        {
            get => (Color)GetValue(MediumSizeLabelTextColorProperty);
        }

        internal Color CheckBoxBackgroundColor
        {
            get => (Color)GetValue(CheckBoxBackgroundColorProperty);
        }

        internal Color CheckBoxColor
        {
            get => (Color)GetValue(CheckBoxColorProperty);
        }

        internal Color EntryPickerBackgroundColor
        {
            get => (Color)GetValue(EntryPickerBackgroundColorProperty);
        }

        internal Color EntryPickerTextColor
        {
            get => (Color)GetValue(EntryPickerTextColorProperty);
        }

        internal Color DropdownBorderBackgroundColor
        {
            get => (Color)GetValue(DropdownBorderBackgroundColorProperty);
        }

        internal Color PickerCardBackgroundColor
        {
            get => (Color)GetValue(PickerCardBackgroundColorProperty);
        }

        internal Color SliderTrackActiveFill
        {
            get => (Color)GetValue(SliderTrackActiveFillProperty);
        }

        internal Color SliderTrackInactiveFill
        {
            get => (Color)GetValue(SliderTrackInactiveFillProperty);
        }

        internal Color SliderThumbFill
        {
            get => (Color)GetValue(SliderThumbFillProperty);
        }

        internal Color SliderThumbOverlayFill
        {
            get => (Color)GetValue(SliderThumbOverlayFillProperty);
        }

        /// <summary>
        /// Construction order matters. The font size list is created first so
        /// SetRedactionSettingsValue can update it later. Theme resources are registered before any
        /// control reads a color property. The three rows are then built top to bottom, and styling
        /// runs last because ApplyDialogStyle only touches controls that already exist.
        /// </summary>
        internal RedactionDialog(CalvaRo viewer)
        {
            // Makes the dialog the source for any binding that does not name its own; the opacity
            // bindings also name this dialog explicitly.
            BindingContext = this;
            pdfViewer = viewer;

            // The field is always null at this point, so this block always runs during
            // construction. FontSizePicker_Tapped has the same guard.
            if (fontSizeListView == null)
            {
                fontSizeListView = new FontSizeListView(pdfViewer);
                fontSizeListView.FontSizeSelected += FontSizeListView_FontSizeSelected;
            }
            // The Build methods copy color property values into controls once, so theme
            // registration has to come first for those copies to see themed colors.
            ApplyDynamicStyles();

            // Rows: header / body / footer
            RowDefinitions.Add(new RowDefinition { Height = 70 });
            RowDefinitions.Add(new RowDefinition { Height = 410 });
            RowDefinitions.Add(new RowDefinition { Height = 80 });

            // Header, body and footer go into rows 0, 1 and 2 of a grid that is 70 + 410 + 80 =
            // 560 units tall.
            BuildHeader();
            BuildBody();
            BuildFooter();
            // Copies the bindable colors onto the checkboxes, pickers, slider, entries and
            // buttons. SetLiquidGlassEffect can later swap this look for ApplyLiquidGlassStyle.
            ApplyDialogStyle();
        }

        /// <summary>
        /// The title and close button share one padded grid. The title is pinned to the start and
        /// the close button to the end, so both sit in the same cell.
        /// </summary>
        void BuildHeader()
        {
            var header = new Grid { Padding = 15 };

            var title = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("RedactionProperties") ?? "Redaction properties",
                FontSize = 24,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 32,
                WidthRequest = 400,
                Margin = new Thickness(6, 0, 0, 20)
            };
            // The color is copied once. A later theme change does not recolor the title, because
            // neither style method touches it.
            title.TextColor = DialogTitleTextColor;
            // SetAccessibility is passed heading level None, so the Level1 heading is set on the
            // next line, after it.
            CalvaRoExtensions.SetAccessibility(title, string.Empty, string.Empty, SemanticHeadingLevel.None);
            SemanticProperties.SetHeadingLevel(title, SemanticHeadingLevel.Level1);
            // Icon-font button whose glyph string is used as is. ApplyDialogStyle colors it and
            // makes it visible, and ApplyLiquidGlassStyle hides it.
            closeButton = new MaterialIconButton
            {
                Text = "\uE70B",
                FontSize = 24,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                AutomationId = "RedactionDialogCloseButton",
                CornerRadius = 20
            };
            CalvaRoExtensions.SetAccessibility(closeButton, "Close redaction properties dialog");
            // Wired to the Cancel handler, so closing from the header discards edits exactly as
            // Cancel does.
            closeButton.Clicked += CancelButton_Clicked;

            header.Children.Add(closeButton);
            header.Children.Add(title);
            Children.Add(header);
            Grid.SetRow(header, 0);
        }

        /// <summary>
        /// The body row is a 15-unit strip with a 1-unit rule at its top, followed by the
        /// appearance controls in an Auto-height row.
        /// </summary>
        void BuildBody()
        {
            var bodyContainer = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 15 },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // The thin rule under the header. Its color is copied from ThinBorderColor at build
            // time.
            var pos = new Grid
            {
                HeightRequest = 1,
                BackgroundColor = ThinBorderColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill

            };

            bodyContainer.Children.Add(pos);
            Grid.SetRow(pos, 0);

            // BuildAppearanceView also creates the color popup overlay, so pickerOverlay and
            // colorGrid exist by the time construction finishes.
            appearanceView = BuildAppearanceView();
            bodyContainer.Children.Add(appearanceView);
            Grid.SetRow(appearanceView, 1);

            Children.Add(bodyContainer);
            Grid.SetRow(bodyContainer, 1);
        }

        /// <summary>
        /// Cancel and Create are right-aligned with 10 units between them. The style methods, not
        /// this method, set their widths, colors and corner radii.
        /// </summary>
        void BuildFooter()
        {
            var footer = new Grid { Padding = new Thickness(24, 15, 24, 20) };

            var buttonStack = new HorizontalStackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Spacing = 10
            };

            cancelButton = new MaterialTextButton
            {
                Text = CalvaRoResources.GetLocalizedString("Cancel") ?? "Cancel",
                NormalFontSize = 14,
                FontAutoScalingEnabled = false,
                HeightRequest = 40,
                Padding = new Thickness(0, 0, 0, 3)
            };
            CalvaRoExtensions.SetAccessibility(cancelButton, "Cancel redaction");
            // Cancel reloads the stored settings and closes without raising CreateRequested.
            cancelButton.Clicked += CancelButton_Clicked;

            createButton = new MaterialTextButton
            {
                Text = CalvaRoResources.GetLocalizedString("Create") ?? "Create",
                NormalFontSize = 14,
                FontAutoScalingEnabled = false,
                HeightRequest = 40,
                Padding = new Thickness(0, 0, 0, 3)
            };
            CalvaRoExtensions.SetAccessibility(createButton, "Create redaction marks");
            // Create raises CreateRequested before the dialog resets its values.
            createButton.Clicked += CreateButton_Clicked;

            buttonStack.Add(cancelButton);
            buttonStack.Add(createButton);

            footer.Children.Add(buttonStack);
            Children.Add(footer);
            Grid.SetRow(footer, 2);
        }

        /// <summary>
        /// Hides any open font dropdown, then reloads every dialog value from the selected mark or
        /// from the viewer's RedactionSettings so the user's edits are dropped, then asks the host
        /// to close. The reload is needed because the controls keep whatever the user entered until
        /// something resets them.
        /// </summary>
        void CancelButton_Clicked(object? sender, EventArgs e)
        {
            CloseRedactionOverlayDialogs();
            SetRedactionSettingsValue();
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This order is what makes Create differ from Cancel. CreateRequested is raised while the
        /// Selected* and Is*Checked properties still hold the user's edits, and only then does
        /// SetRedactionSettingsValue overwrite them with the mark's or viewer's values. Reloading
        /// before the event would hand listeners the stored values instead of the edits.
        /// CloseRequested comes last for both buttons.
        /// </summary>
        void CreateButton_Clicked(object? sender, EventArgs e)
        {
            CloseRedactionOverlayDialogs();
            CreateRequested?.Invoke(this, EventArgs.Empty);
            SetRedactionSettingsValue();
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Loads the dialog from SelectedRedactionMark when it is not null, otherwise from the
        /// viewer's RedactionSettings. It fills the Selected* and Is*Checked properties first, then
        /// each control that has been created. After construction, the only control that can still
        /// be null here is the font family list.
        /// </summary>
        internal void SetRedactionSettingsValue()
        {
            var selectedMark = pdfViewer.SelectedRedactionMark;
            SelectedFillColor = selectedMark is not null ? selectedMark.FillColor : pdfViewer.RedactionSettings.FillColor;
            SelectedFontColor = selectedMark is not null ? selectedMark.FontColor : pdfViewer.RedactionSettings.FontColor;
            SelectedFontFamily = selectedMark is not null ? selectedMark.FontFamily : pdfViewer.RedactionSettings.FontFamily;
            SelectedFontSize = selectedMark is not null ? selectedMark.FontSize : pdfViewer.RedactionSettings.FontSize;
            IsUseOverlayChecked = selectedMark is not null ? selectedMark.IsOverlay : pdfViewer.RedactionSettings.IsOverlay;
            CustomText = selectedMark is not null ? selectedMark.OverlayText : pdfViewer.RedactionSettings.OverlayText;
            IsRepeatChecked = selectedMark is not null ? selectedMark.IsRepeat : pdfViewer.RedactionSettings.IsRepeat;
            // Goes through the clamping setter, so a stored opacity of 0 becomes 0.01, a value
            // above 1 becomes 1.0, and the percentage text is rebuilt.
            SelectedOpacity = selectedMark is not null ? selectedMark.MarkerOpacity : pdfViewer.RedactionSettings.MarkerOpacity;
            SelectedAppearanceFillColor = selectedMark is not null ? selectedMark.MarkerFillColor : pdfViewer.RedactionSettings.MarkerFillColor;
            SelectedAppearanceLineColor = selectedMark is not null ? selectedMark.MarkerBorderColor : pdfViewer.RedactionSettings.MarkerBorderColor;

            if (fillPreviewBox != null)
            {
                fillPreviewBox.Color = selectedMark != null ? selectedMark.MarkerFillColor : pdfViewer.RedactionSettings.MarkerFillColor;
            }

            if (fontColorPreviewBox != null)
            {
                fontColorPreviewBox.Color = selectedMark != null ? selectedMark.FontColor : pdfViewer.RedactionSettings.FontColor;
            }

            if (redactFillPreviewBox != null)
            {
                redactFillPreviewBox.Color = selectedMark != null ? selectedMark.FillColor : pdfViewer.RedactionSettings.FillColor;
            }

            if (linePreviewBox is not null)
            {
                linePreviewBox.Color = selectedMark is not null ? selectedMark.MarkerBorderColor : pdfViewer.RedactionSettings.MarkerBorderColor;
            }

            if (useOverlayCheckBox is not null)
            {
                // Set Use Overlay text ToggleButton checked state
                useOverlayCheckBox.IsChecked = selectedMark is not null ? selectedMark.IsOverlay : pdfViewer.RedactionSettings.IsOverlay;
            }

            if (customEntry is not null)
            {
                // Set Overlay Text
                customEntry.Text = selectedMark is not null ? selectedMark.OverlayText : pdfViewer.RedactionSettings.OverlayText;
            }

            if (repeatOverlayCheck is not null)
            {
                // Set Repeat ToggleButton checked state
                repeatOverlayCheck.IsChecked = selectedMark is not null ? selectedMark.IsRepeat : pdfViewer.RedactionSettings.IsRepeat;
            }

            // fontFamilyListView is created on the first tap of the font picker. Before that tap
            // this block is skipped, and the picker keeps the text it already shows.
            if (fontFamilyListView is not null && fontPicker is not null)
            {
                fontFamilyListView.SelectedFontFamily = selectedMark is not null ? selectedMark.FontFamily : pdfViewer.RedactionSettings.FontFamily;
                // UpdateSelectedItem is called after SelectedFontFamily is set, so the list works
                // from the new value.
                fontFamilyListView.UpdateSelectedItem();
                // Set Font family toolbar text
                fontPicker.TextLabel.Text = selectedMark is not null ? selectedMark.FontFamily : pdfViewer.RedactionSettings.FontFamily;
            }

            if (fontSizeListView is not null && fontSizePicker is not null)
            {
                // The size list exists from construction, so this block runs on every call. The
                // label uses current-culture double formatting: 12 gives 12px, while 10.5 gives
                // 10.5px or 10,5px depending on the culture.
                fontSizeListView.SelectedFontSize = selectedMark is not null ? selectedMark.FontSize : pdfViewer.RedactionSettings.FontSize;
                fontSizeListView.UpdateSelectedItem();
                // Set Font size toolbar text
                fontSizePicker.TextLabel.Text = selectedMark is not null ? $"{selectedMark.FontSize}px" : $"{pdfViewer.RedactionSettings.FontSize}px";
            }

            // Set Opacity value (slider and entry)
            double opacity = selectedMark is not null ? selectedMark.MarkerOpacity : pdfViewer.RedactionSettings.MarkerOpacity;

            if (opacitySlider is not null)
            {
                // The slider range is 0.1 to 1, and a stored value outside it is shown as 1 rather
                // than moved to the nearer end. So 0.05 and 1.5 both put the slider at 1, while
                // 0.4 stays at 0.4. SelectedOpacity itself was already set above through its own
                // clamp.
                opacitySlider.Value = opacity > 1 || opacity < .1 ? 1 : opacity;
            }
        }

        /// <summary>
        /// Builds the two-column, nine-row body: row 0 holds the redacted area fill color and Use
        /// overlay; row 1 the font labels; row 2 the font family and size pickers; row 3 font color
        /// and Repeat; row 4 custom text across both columns; row 5 the mark appearance heading;
        /// row 6 the outline and fill colors; row 7 the opacity label; row 8 the slider and
        /// percentage entry. Several rows put two controls in one cell and separate them with
        /// margins and alignment instead of extra columns.
        /// </summary>
        Grid BuildAppearanceView()
        {
            var content = new Grid
            {
                Padding = new Thickness(24, 0, 0, 34),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                RowSpacing = 12,
                ColumnSpacing = 16
            };

            // Column 0 starts after the 24-unit left padding and is 235 wide. With 16 units of
            // column spacing, column 1 starts at 24 + 235 + 16 = 275. That matches the left margin
            // FontSizePicker_Tapped gives the size dropdown, and 24 matches the font family
            // dropdown's margin.
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = 235 });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = 190 });

            // Fixed heights keep the pickers and color rows aligned. Rows 4 and 8, which hold the
            // text inputs, size to their content.
            content.RowDefinitions.Add(new RowDefinition { Height = 35 });
            content.RowDefinitions.Add(new RowDefinition { Height = 15 });
            content.RowDefinitions.Add(new RowDefinition { Height = 40 });
            content.RowDefinitions.Add(new RowDefinition { Height = 45 });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = 25 });
            content.RowDefinitions.Add(new RowDefinition { Height = 35 });
            content.RowDefinitions.Add(new RowDefinition { Height = 18 });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The redacted area fill color label sits at the start of column 0, and its
            // preview-and-button box is pushed to the right end of the same cell.
            var fillColor = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("RedactedAreaFillColor") ?? "Redacted area fill color",
                FontSize = 12,
                CharacterSpacing = 0.4,
                TextColor = SmallSizeLabelTextColor,
                VerticalOptions = LayoutOptions.Center,
                FontAutoScalingEnabled = false
            };
            content.Children.Add(fillColor);
            Grid.SetRow(fillColor, 0);
            Grid.SetColumn(fillColor, 0);

            // Each color row uses this same 68 by 32 two-column grid: a 26-unit bordered circle
            // and a 32-unit drop button with 8 units between them, 26 + 8 + 32 = 66 in total,
            // inside a 72 by 32 rounded Border.
            var redactedColorGrid = new Grid
            {
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                WidthRequest = 68,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };

            // The 23-unit circle inside the 26-unit border leaves a thin ring of row background
            // around the color. It starts at SelectedFillColor, which still holds its default
            // during construction.
            redactFillPreviewBox = new BoxView
            {
                HeightRequest = 23,
                WidthRequest = 23,
                CornerRadius = 16,
                Color = SelectedFillColor,
                Background = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0.5, 0, 0, 0)
            };

            var redactColorBorder = new Border
            {
                Stroke = new SolidColorBrush(MediumSizeLabelTextColor),
                HeightRequest = 26,
                WidthRequest = 26,
                StrokeThickness = 1,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 14 },
                Content = redactFillPreviewBox,
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(5, 0, 0, 2)
            };
            CalvaRoExtensions.SetAccessibility(redactFillPreviewBox, $"Redacted area fill color preview");
            SemanticProperties.SetDescription(redactFillPreviewBox, $"{redactFillPreviewBox.Color}");
            redactedColorGrid.Children.Add(redactColorBorder);
            Grid.SetColumn(redactColorBorder, 0);

            var redactDropButton = new MaterialIconButton
            {
                Text = "\uE701",
                FontSize = 14,
                FontAutoScalingEnabled = false,
                NormalTextColor = SmallSizeLabelTextColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 32,
                HeightRequest = 32,
                Margin = new Thickness(0, 0, 0, 0)
            };
            CalvaRoExtensions.SetAccessibility(redactDropButton, "Change redacted area fill color");
            // Opens the shared palette for ColorTarget.GeneralFill, which edits SelectedFillColor,
            // the redacted area fill.
            redactDropButton.Clicked += RedactFillButton_Clicked;

            redactedColorGrid.Children.Add(redactDropButton);
            Grid.SetColumn(redactDropButton, 1);

            // End alignment plus a 14-unit right margin places this box near the right edge of
            // column 0, beside its label.
            var redactedColorRowBorder = new Border
            {
                Content = redactedColorGrid,
                Background = DropdownBorderBackgroundColor,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
                Stroke = Colors.Transparent,
                WidthRequest = 72,
                HeightRequest = 32,
                Margin = new Thickness(0, 0, 14, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };

            content.Children.Add(redactedColorRowBorder);
            Grid.SetRow(redactedColorRowBorder, 0);
            Grid.SetColumn(redactedColorRowBorder, 0);

            var useOverlayGrid = new Grid
            {
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                VerticalOptions = LayoutOptions.Center
            };

            // Starts from IsUseOverlayChecked, which still holds its default of false during
            // construction.
            useOverlayCheckBox = new Syncfusion.Maui.Buttons.SfCheckBox
            {
                VerticalOptions = LayoutOptions.Center,
                IsChecked = IsUseOverlayChecked,
                Margin = new Thickness(0, 0, 107, 0)
            };
            // The handler closes any open font dropdown, stores the new state, and enables or dims
            // the overlay controls.
            useOverlayCheckBox.StateChanged += UseOverlayCheckBox_StateChanged;

            var useOverlayLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("UseOverlayText") ?? "Use overlay text",
                FontSize = 14,
                TextColor = MediumSizeLabelTextColor,
                CharacterSpacing = 0.25,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(40, 0, 0, 0),
                FontAutoScalingEnabled = false
            };
            CalvaRoExtensions.SetAccessibility(useOverlayLabel, string.Empty);

            // checkbox and the label
            useOverlayGrid.Children.Add(useOverlayCheckBox);
            // The label's column is never set, so the checkbox and label both sit in column 0 of
            // this grid. The label's 40-unit left margin moves its text past the checkbox, and the
            // checkbox's 107-unit right margin adds to the width of that Auto column.
            useOverlayGrid.Children.Add(useOverlayLabel);
            Grid.SetColumnSpan(useOverlayLabel, 1);

            content.Children.Add(useOverlayGrid);
            Grid.SetRow(useOverlayGrid, 0);
            Grid.SetColumn(useOverlayGrid, 1);

            // Font labels to match overlay font family/size pickers
            fontLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("Font") ?? "Font",
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                CharacterSpacing = 0.4,
                TextColor = SmallSizeLabelTextColor,
                FontAutoScalingEnabled = false
            };
            // Both font labels use the font family named MauiMaterialAssets and sit in row 1, one
            // per column, above the pickers they describe.
            fontSizeLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("FontSize") ?? "Font size",
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                CharacterSpacing = 0.4,
                TextColor = SmallSizeLabelTextColor,
                FontAutoScalingEnabled = false
            };

            content.Children.Add(fontLabel);
            Grid.SetRow(fontLabel, 1);
            Grid.SetColumn(fontLabel, 0);

            content.Children.Add(fontSizeLabel);
            Grid.SetRow(fontSizeLabel, 1);
            Grid.SetColumn(fontSizeLabel, 1);

            // Font family picker, built from SelectedFontFamily (Helvetica by default). It has no
            // click wiring here, so the TapGestureRecognizer below opens its dropdown.
            fontPicker = new ToolbarIconWithDropdownforZoomPercentage(SelectedFontFamily, true)
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 216,
                HeightRequest = 40,
            };
            fontPicker.TextLabel.Margin = new Thickness(0, 0, 0, 4);
            fontPicker.TextLabel.TextColor = EntryPickerTextColor;
            fontPicker.TextLabel.CharacterSpacing = 0.4;
            fontPicker.Stroke = new SolidColorBrush(EntryPickerTextColor);
            fontPicker.StrokeThickness = 1;

            var fontTap = new TapGestureRecognizer();
            fontTap.Tapped += FontFamilyTapGesture_Tapped;
            fontPicker.GestureRecognizers.Add(fontTap);

            CalvaRoExtensions.SetAccessibility(fontPicker, "Overlay font family");

            // The initial text uses the default size, for example 12px.
            fontSizePicker = new ToolbarIconWithDropdownforZoomPercentage($"{SelectedFontSize}px", true)
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 100,
                HeightRequest = 40
            };
            fontSizePicker.TextLabel.Margin = new Thickness(0, 0, 0, 4);
            fontSizePicker.TextLabel.TextColor = EntryPickerTextColor;
            fontSizePicker.TextLabel.CharacterSpacing = 0.4;
            fontSizePicker.Stroke = new SolidColorBrush(EntryPickerTextColor);
            fontSizePicker.StrokeThickness = 1;
            var sizeTap = new TapGestureRecognizer();
            sizeTap.Tapped += FontSizePicker_Tapped;
            fontSizePicker.GestureRecognizers.Add(sizeTap);

            // These values override the 40 set in the initializers; row 2 itself is 40 tall.
            fontPicker.HeightRequest = 50;
            fontSizePicker.HeightRequest = 50;
            CalvaRoExtensions.SetAccessibility(fontSizePicker, "Overlay font size");

            content.Children.Add(fontPicker);
            Grid.SetRow(fontPicker, 2);
            Grid.SetColumn(fontPicker, 0);

            content.Children.Add(fontSizePicker);
            Grid.SetRow(fontSizePicker, 2);
            Grid.SetColumn(fontSizePicker, 1);

            // The font color label sits at the start of column 0 in row 3, with its preview box at
            // the right end of the same cell.
            fontColorLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("FontColor") ?? "Font color",
                FontSize = 12,
                CharacterSpacing = 0.4,
                TextColor = SmallSizeLabelTextColor,
                VerticalOptions = LayoutOptions.Center,
                FontAutoScalingEnabled = false
            };

            content.Children.Add(fontColorLabel);
            Grid.SetRow(fontColorLabel, 3);
            Grid.SetColumn(fontColorLabel, 0);

            // Font color row (preview border + drop button)
            var fontColorGrid = new Grid
            {
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                WidthRequest = 68,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };

            fontColorPreviewBox = new BoxView
            {
                HeightRequest = 23,
                WidthRequest = 23,
                CornerRadius = 16,
                Color = SelectedFontColor,
                Background = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0.5, 0, 0, 0)
            };

            var colorBorder = new Border
            {
                Stroke = new SolidColorBrush(MediumSizeLabelTextColor),
                HeightRequest = 26,
                WidthRequest = 26,
                StrokeThickness = 1,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 14 },
                Content = fontColorPreviewBox,
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(5, 0, 0, 2)
            };
            CalvaRoExtensions.SetAccessibility(fontColorPreviewBox, "Overlay font color preview");
            SemanticProperties.SetDescription(fontColorPreviewBox, $"{fontColorPreviewBox.Color}");
            fontColorGrid.Children.Add(colorBorder);
            Grid.SetColumn(colorBorder, 0);

            var dropButton = new MaterialIconButton
            {
                Text = "\uE701",
                FontSize = 14,
                FontAutoScalingEnabled = false,
                NormalTextColor = SmallSizeLabelTextColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 32,
                HeightRequest = 32
            };
            CalvaRoExtensions.SetAccessibility(dropButton, "Change overlay font color");
            dropButton.Clicked += FontColorButton_Clicked;

            fontColorGrid.Children.Add(dropButton);
            Grid.SetColumn(dropButton, 1);

            // The 90-unit right margin puts this box further left than the redacted fill box above
            // it, which uses 14. It is kept as a field so the whole font color row can be dimmed.
            fontColorRowBorder = new Border
            {
                Content = fontColorGrid,
                Background = DropdownBorderBackgroundColor,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
                Stroke = Colors.Transparent,
                WidthRequest = 72,
                HeightRequest = 32,
                Margin = new Thickness(0, 0, 90, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };

            content.Children.Add(fontColorRowBorder);
            Grid.SetRow(fontColorRowBorder, 3);
            Grid.SetColumn(fontColorRowBorder, 0);

            var repeatGrid = new Grid
            {
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                VerticalOptions = LayoutOptions.Center
            };

            // Starts from IsRepeatChecked, which is false during construction. Its 127-unit right
            // margin plays the same role as the Use overlay checkbox's 107.
            repeatOverlayCheck = new Syncfusion.Maui.Buttons.SfCheckBox
            {
                VerticalOptions = LayoutOptions.Center,
                IsChecked = IsRepeatChecked,
                Margin = new Thickness(0, 0, 127, 0)
            };
            CalvaRoExtensions.SetAccessibility(repeatOverlayCheck, "Repeat overlay text");
            repeatOverlayCheck.StateChanged += RepeatOverlayCheck_StateChanged;

            repeatOverlayLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("RepeatOverlayText") ?? "Repeat overlay text",
                FontSize = 14,
                TextColor = MediumSizeLabelTextColor,
                CharacterSpacing = 0.25,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(40, 0, 0, 0),
                FontAutoScalingEnabled = false
            };
            CalvaRoExtensions.SetAccessibility(repeatOverlayLabel, string.Empty);

            // As in the Use overlay row, the label's column is never set, so both controls share
            // column 0 and the label's 40-unit margin keeps it clear of the checkbox.
            repeatGrid.Children.Add(repeatOverlayCheck);
            repeatGrid.Children.Add(repeatOverlayLabel);
            Grid.SetColumnSpan(repeatOverlayLabel, 1);

            content.Children.Add(repeatGrid);
            Grid.SetRow(repeatGrid, 3);
            Grid.SetColumn(repeatGrid, 1);

            // Custom text row: the label goes in the Auto column and the 220-wide input layout in
            // the Star column, and the row spans both body columns.
            var customTextGrid = new Grid
            {
                ColumnSpacing = 16,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                VerticalOptions = LayoutOptions.Center
            };

            customLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("CustomText") ?? "Custom text",
                FontSize = 14,
                CharacterSpacing = 0.25,
                TextColor = MediumSizeLabelTextColor,
                VerticalOptions = LayoutOptions.Center,
                FontAutoScalingEnabled = false
            };
            CalvaRoExtensions.SetAccessibility(customLabel, string.Empty);

            // Also assigns customEntry, which SetRedactionSettingsValue and
            // CustomEntry_TextChanged depend on.
            customEntryLayout = GetCustomTextEntryLayout();
            CalvaRoExtensions.SetAccessibility(customEntryLayout, "Custom overlay text");

            customTextGrid.Children.Add(customLabel);
            customTextGrid.Children.Add(customEntryLayout);

            // Only the input layout moves to column 1; customLabel stays in column 0.
            Grid.SetColumn(customEntryLayout, 1);

            content.Children.Add(customTextGrid);
            Grid.SetRow(customTextGrid, 4);
            Grid.SetColumnSpan(customTextGrid, 2);

            // Bold section heading in row 5 that separates the overlay settings from the redaction
            // mark's own appearance.
            var markAppearance = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("RedactionMarkAppearance") ?? "Redaction mark appearance",
                FontSize = 14,
                TextColor = SmallSizeLabelTextColor,
                FontFamily = "MauiMaterialAssets",
                FontAttributes = FontAttributes.Bold,
                CharacterSpacing = 0.1,
                Margin = new Thickness(0, 8, 0, 0),
                FontAutoScalingEnabled = false
            };

            // Row 6 holds four controls in shared cells. The outline label is at the start of
            // column 0 and the outline color box at the end of column 0 with a 74-unit right
            // margin. The fill label and fill color box each span both columns and are centered,
            // with the box shifted right by a 147-unit left margin.
            var fillLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("FillColor") ?? "Fill color",
                FontSize = 12,
                CharacterSpacing = 0.4,
                VerticalOptions = LayoutOptions.Center,
                TextColor = SmallSizeLabelTextColor,
                HorizontalOptions = LayoutOptions.Center,
                FontAutoScalingEnabled = false
            };

            var lineLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("OutlineColor") ?? "Outline color",
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                CharacterSpacing = 0.4,
                TextColor = SmallSizeLabelTextColor,
                FontAutoScalingEnabled = false
            };

            content.Children.Add(markAppearance);
            Grid.SetRow(markAppearance, 5);
            Grid.SetColumn(markAppearance, 0);

            content.Children.Add(lineLabel);
            Grid.SetRow(lineLabel, 6);
            Grid.SetColumn(lineLabel, 0);

            content.Children.Add(fillLabel);
            Grid.SetRow(fillLabel, 6);
            Grid.SetColumnSpan(fillLabel, 2);

            var markColorGrid = new Grid
            {
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                WidthRequest = 68,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };

            // Starts at SelectedAppearanceFillColor, which is transparent by default.
            fillPreviewBox = new BoxView
            {
                HeightRequest = 23,
                WidthRequest = 23,
                CornerRadius = 16,
                Color = SelectedAppearanceFillColor,
                Background = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0.5, 0, 0, 0)
            };

            var markColorBorder = new Border
            {
                Stroke = new SolidColorBrush(MediumSizeLabelTextColor),
                HeightRequest = 26,
                WidthRequest = 26,
                StrokeThickness = 1,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 14 },
                Content = fillPreviewBox,
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(5, 0, 0, 2)
            };
            CalvaRoExtensions.SetAccessibility(fillPreviewBox, "Redaction mark fill color preview");
            SemanticProperties.SetDescription(fillPreviewBox, $"{fillPreviewBox.Color}");
            markColorGrid.Children.Add(markColorBorder);
            Grid.SetColumn(markColorBorder, 0);

            var markDropButton = new MaterialIconButton
            {
                Text = "\uE701",
                FontSize = 14,
                FontAutoScalingEnabled = false,
                NormalTextColor = SmallSizeLabelTextColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 32,
                HeightRequest = 32
            };
            CalvaRoExtensions.SetAccessibility(markDropButton, "Change redaction mark fill color");
            // ColorTarget.AppearanceFill edits SelectedAppearanceFillColor.
            markDropButton.Clicked += FillDropButton_Clicked;

            markColorGrid.Children.Add(markDropButton);
            Grid.SetColumn(markDropButton, 1);

            var markColorRowBorder = new Border
            {
                Content = markColorGrid,
                Background = DropdownBorderBackgroundColor,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
                Stroke = Colors.Transparent,
                WidthRequest = 72,
                HeightRequest = 32,
                Margin = new Thickness(147, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            content.Children.Add(markColorRowBorder);
            Grid.SetRow(markColorRowBorder, 6);
            Grid.SetColumnSpan(markColorRowBorder, 2);

            var lineColorGrid = new Grid
            {
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                WidthRequest = 68,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };

            // Starts at SelectedAppearanceLineColor, which is red by default.
            linePreviewBox = new BoxView
            {
                HeightRequest = 23,
                WidthRequest = 23,
                CornerRadius = 16,
                Color = SelectedAppearanceLineColor,
                Background = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0.5, 0, 0, 0)
            };

            var lineColorBorder = new Border
            {
                Stroke = new SolidColorBrush(MediumSizeLabelTextColor),
                HeightRequest = 26,
                WidthRequest = 26,
                StrokeThickness = 1,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 14 },
                Content = linePreviewBox,
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(5, 0, 0, 2)
            };
            CalvaRoExtensions.SetAccessibility(linePreviewBox, "Redaction mark outline color preview");
            SemanticProperties.SetDescription(linePreviewBox, $"{linePreviewBox.Color}");

            lineColorGrid.Children.Add(lineColorBorder);
            Grid.SetColumn(lineColorBorder, 0);

            var lineDropButton = new MaterialIconButton
            {
                Text = "\uE701",
                FontSize = 14,
                FontAutoScalingEnabled = false,
                NormalTextColor = SmallSizeLabelTextColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 32,
                HeightRequest = 32
            };
            CalvaRoExtensions.SetAccessibility(lineDropButton, "Change redaction mark outline color");
            // ColorTarget.AppearanceLine edits SelectedAppearanceLineColor.
            lineDropButton.Clicked += LineDropButton_Clicked;

            lineColorGrid.Children.Add(lineDropButton);
            Grid.SetColumn(lineDropButton, 1);

            var lineColorRowBorder = new Border
            {
                Content = lineColorGrid,
                Background = DropdownBorderBackgroundColor,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
                Stroke = Colors.Transparent,
                WidthRequest = 72,
                HeightRequest = 32,
                Margin = new Thickness(0, 0, 74, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };

            content.Children.Add(lineColorRowBorder);
            Grid.SetRow(lineColorRowBorder, 6);
            Grid.SetColumn(lineColorRowBorder, 0);

            var fillOpacity = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("FillOpacity") ?? "Fill opacity",
                FontSize = 12,
                CharacterSpacing = 0.4,
                TextColor = SmallSizeLabelTextColor,
                FontAutoScalingEnabled = false
            };

            content.Children.Add(fillOpacity);
            Grid.SetRow(fillOpacity, 7);
            Grid.SetColumnSpan(fillOpacity, 2);

            // The 0.1 to 1 range matches the 10 to 100 percent the entry accepts.
            // SelectedOpacity's own clamp goes down to 0.01, which the slider cannot show.
            opacitySlider = new Syncfusion.Maui.Sliders.SfSlider
            {
                HorizontalOptions = LayoutOptions.Start,
                Minimum = .1,
                Maximum = 1,
                Value = SelectedOpacity,
                Margin = new Thickness(0, 0, 0, 0),
                WidthRequest = 223
            };
            CalvaRoExtensions.SetAccessibility(opacitySlider, "Fill opacity");
            SemanticProperties.SetDescription(opacitySlider, $"Current opacity {Math.Round(SelectedOpacity * 100)} percent");
            // When SelectedOpacity raises PropertyChanged, this binding moves the slider. The
            // ValueChangeEnd handler below also writes the slider's value back explicitly.
            opacitySlider.SetBinding(Syncfusion.Maui.Sliders.SliderBase<double>.ValueProperty,
                BindingHelper.CreateBinding<RedactionDialog, double>(nameof(SelectedOpacity), viewModel => viewModel.SelectedOpacity, null, BindingMode.TwoWay, null, null, this));
            // At the end of a drag, this closes any open font dropdown and writes the value into
            // SelectedOpacity, which clamps it and rebuilds the percentage text. It then updates
            // the spoken description; for example, 0.37 is described as 37 percent.
            opacitySlider.ValueChangeEnd += (s, e) =>
            {
                CloseRedactionOverlayDialogs();
                SelectedOpacity = opacitySlider.Value;
                SemanticProperties.SetDescription(opacitySlider, $"Current opacity {Math.Round(opacitySlider.Value * 100)} percent");
            };
            content.Children.Add(opacitySlider);
            Grid.SetRow(opacitySlider, 8);
            Grid.SetColumn(opacitySlider, 0);

            // Percentage entry beside the slider. It spans both columns, centered, with a 90-unit
            // left margin that keeps it clear of the slider.
            opacityEntry = GetOpacityValueEntryLayout();
            CalvaRoExtensions.SetAccessibility(opacityEntry, "Fill opacity percentage");

            content.Children.Add(opacityEntry);
            Grid.SetRow(opacityEntry, 8);
            Grid.SetColumnSpan(opacityEntry, 2);

            // Initialize overlay once so it appears on first open
            EnsureOverlay();
            // Applies the initial Use overlay state, which is false at this point. The font, font
            // color, repeat and custom text controls therefore start disabled and dimmed until the
            // checkbox is checked.
            UpdateOverlayDependentControls(IsUseOverlayChecked);

            return content;
        }

        /// <summary>
        /// Restyles the controls for the liquid glass look. It hides the close button, uses
        /// LiquidGlassConstants colors for the checkmarks, slider and buttons, rounds the text
        /// inputs to radius 24 and the buttons to radius 20, and clears the picker card and font
        /// picker backgrounds. Properties not set here, such as the checkbox backgrounds and the
        /// slider thumb overlay, keep what ApplyDialogStyle last gave them.
        /// </summary>
        internal void ApplyLiquidGlassStyle()
        {
            if (closeButton != null)
            {
                // Hidden in liquid glass mode; ApplyDialogStyle makes it visible again.
                closeButton.IsVisible = false;
            }

            if (useOverlayCheckBox is not null)
            {
                useOverlayCheckBox.CheckedColor = LiquidGlassConstants.CheckBoxCheckedColor;
            }

            if (pickerCard is not null)
            {
                pickerCard.BackgroundColor = Colors.Transparent;
            }

            if (repeatOverlayCheck is not null)
            {
                repeatOverlayCheck.CheckedColor = LiquidGlassConstants.CheckBoxCheckedColor;
            }

            if (customEntryLayout is not null)
            {
                customEntryLayout.OutlineCornerRadius = 24;
                customEntryLayout.ContainerBackground = LiquidGlassConstants.InputBoxBackgroundColor;
                customEntryLayout.Stroke = Colors.Transparent;
                customEntryLayout.UnfocusedStrokeThickness = 0;
                customEntryLayout.FocusedStrokeThickness = 0;
            }

            if (opacitySlider is not null)
            {
                // New style objects replace the old ones whole. InactiveFill is therefore set
                // again from the theme property, even though only the active track and thumb take
                // liquid glass colors.
                opacitySlider.TrackStyle = new SliderTrackStyle
                {
                    ActiveFill = LiquidGlassConstants.SliderTrackColor,
                    InactiveFill = SliderTrackInactiveFill
                };

                opacitySlider.ThumbStyle = new SliderThumbStyle
                {
                    Fill = LiquidGlassConstants.SliderThumbColor,
                };
            }

            if (opacityEntry is not null)
            {
                opacityEntry.OutlineCornerRadius = 24;
                opacityEntry.ContainerBackground = LiquidGlassConstants.InputBoxBackgroundColor;
                opacityEntry.Stroke = Colors.Transparent;
                opacityEntry.UnfocusedStrokeThickness = 0;
                opacityEntry.FocusedStrokeThickness = 0;
            }

            if (fontPicker is not null)
            {
                fontPicker.Background = Colors.Transparent;
            }
            if (fontSizePicker is not null)
            {
                fontSizePicker.Background = Colors.Transparent;
            }

            if (createButton is not null)
            {
                createButton.Background = LiquidGlassConstants.PrimaryButtonBackgroundColor;

                createButton.TextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                createButton.NormalTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                createButton.HoverTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                createButton.PressedTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                createButton.HoverBackgroundColor = LiquidGlassConstants.PrimaryButtonHoverColor;
                createButton.PressedBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                // Both footer buttons become 127.5 wide with radius 20 here. ApplyDialogStyle sets
                // them back to 74 and clears the radius.
                createButton.WidthRequest = 127.5;
                createButton.CornerRadius = 20;
                createButton.IsEnableRippleEffect = true;
                createButton.ButtonRippleBackground = LiquidGlassConstants.PrimaryButtonPressedColor;
            }

            if (cancelButton is not null)
            {
                cancelButton.TextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                cancelButton.NormalTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                cancelButton.HoverTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                cancelButton.PressedTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                cancelButton.HoverBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonHoverColor;
                cancelButton.PressedBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor;
                cancelButton.WidthRequest = 127.5;
                cancelButton.CornerRadius = 20;
                cancelButton.IsEnableRippleEffect = true;
                cancelButton.ButtonRippleBackground = LiquidGlassConstants.PrimaryFlatButtonPressedColor;
            }
        }
        /// <summary>
        /// Applies the standard, theme-driven look and undoes ApplyLiquidGlassStyle: it shows the
        /// close button again, restores the button widths, clears the custom corner radii and turns
        /// off the ripple. It reads the current bindable color values, so calling it again after a
        /// theme change refreshes these controls.
        /// </summary>
        internal void ApplyDialogStyle()
        {
            if (closeButton != null)
            {
                closeButton.NormalTextColor = CloseButtonNormalTextColor;
                closeButton.TextColor = CloseButtonNormalTextColor;
                closeButton.HoverTextColor = CloseButtonHoverTextColor;
                closeButton.PressedTextColor = CloseButtonPressedTextColor;
                closeButton.IsVisible = true;
            }

            if (useOverlayCheckBox is not null)
            {
                useOverlayCheckBox.CheckedColor = CheckBoxColor;
                useOverlayCheckBox.Background = CheckBoxBackgroundColor;
            }

            if (pickerCard is not null)
            {
                pickerCard.BackgroundColor = PickerCardBackgroundColor;
            }

            if (fontPicker is not null)
            {
                fontPicker.Background = EntryPickerBackgroundColor;
            }
            if (fontSizePicker is not null)
            {
                fontSizePicker.Background = EntryPickerBackgroundColor;
            }

            if (repeatOverlayCheck is not null)
            {
                repeatOverlayCheck.CheckedColor = CheckBoxColor;
                repeatOverlayCheck.Background = CheckBoxBackgroundColor;
            }

            if (customEntryLayout is not null)
            {
                customEntryLayout.ContainerBackground = EntryPickerBackgroundColor;
                customEntryLayout.OutlineCornerRadius = 4;
                customEntryLayout.FocusedStrokeThickness = 1;
                // The input outline uses a fixed color string here rather than a bindable theme
                // property.
                customEntryLayout.Stroke = Color.FromRgba("#49454F");
                customEntryLayout.UnfocusedStrokeThickness = 1;
            }

            if (opacitySlider is not null)
            {
                opacitySlider.TrackStyle = new SliderTrackStyle
                {
                    ActiveFill = this.SliderTrackActiveFill,
                    InactiveFill = this.SliderTrackInactiveFill
                };

                opacitySlider.ThumbStyle = new SliderThumbStyle
                {
                    Fill = this.SliderThumbFill,
                };

                opacitySlider.ThumbOverlayStyle = new SliderThumbOverlayStyle
                {
                    Fill = this.SliderThumbOverlayFill,
                    Radius = 20
                };
            }

            if (opacityEntry is not null)
            {
                opacityEntry.ContainerBackground = EntryPickerBackgroundColor;
                opacityEntry.OutlineCornerRadius = 4;
                opacityEntry.FocusedStrokeThickness = 1;
                opacityEntry.Stroke = Color.FromRgba("#49454F");
                opacityEntry.UnfocusedStrokeThickness = 1;
            }

            if (createButton is not null)
            {
                createButton.Background = CreateButtonBackgroundColor;
                createButton.TextColor = CreateButtonTextColor;
                createButton.NormalTextColor = CreateButtonTextColor;
                createButton.HoverTextColor = CreateButtonHoverTextColor;
                createButton.PressedTextColor = CreateButtonPressedTextColor;
                createButton.HoverBackgroundColor = CreateButtonHoverBackgroundColor;
                createButton.PressedBackgroundColor = CreateButtonPressedBackgroundColor;
                createButton.WidthRequest = 74;
                // ClearValue returns CornerRadius to the button's default instead of setting a
                // number, so the liquid glass radius of 20 does not linger.
                createButton.ClearValue(Microsoft.Maui.Controls.Button.CornerRadiusProperty);
                createButton.IsEnableRippleEffect = false;
            }

            if (cancelButton is not null)
            {
                cancelButton.TextColor = CancelButtonNormalTextColor;
                cancelButton.NormalTextColor = CancelButtonNormalTextColor;
                cancelButton.HoverTextColor = CancelButtonHoverTextColor;
                cancelButton.PressedTextColor = CancelButtonPressedTextColor;
                cancelButton.HoverBackgroundColor = CancelButtonHoverBackgroundColor;
                cancelButton.PressedBackgroundColor = CancelButtonPressedBackgroundColor;
                cancelButton.WidthRequest = 74;
                cancelButton.ClearValue(Microsoft.Maui.Controls.Button.CornerRadiusProperty);
                cancelButton.IsEnableRippleEffect = false;
            }
        }

        /// <summary>
        /// IsChecked is a nullable bool and only true counts as checked, so an indeterminate state
        /// turns the overlay controls off.
        /// </summary>
        void UseOverlayCheckBox_StateChanged(object? sender, StateChangedEventArgs e)
        {
            CloseRedactionOverlayDialogs();
            IsUseOverlayChecked = e.IsChecked == true;
            UpdateOverlayDependentControls(IsUseOverlayChecked);
        }

        /// <summary>
        /// Only stores the new state; no other control depends on the repeat setting.
        /// </summary>
        void RepeatOverlayCheck_StateChanged(object? sender, StateChangedEventArgs e)
        {
            CloseRedactionOverlayDialogs();
            IsRepeatChecked = e.IsChecked == true;
        }

        /// <summary>
        /// Each of the four color buttons closes the font dropdowns first, then opens the shared
        /// palette for its own target.
        /// </summary>
        void LineDropButton_Clicked(object? sender, EventArgs e)
        {
            CloseRedactionOverlayDialogs();
            ShowColorOverlay(ColorTarget.AppearanceLine);
        }

        void FillDropButton_Clicked(object? sender, EventArgs e)
        {
            CloseRedactionOverlayDialogs();
            ShowColorOverlay(ColorTarget.AppearanceFill);
        }
        /// <summary>
        /// Flow direction is passed only to the slider and the two checkboxes.
        /// </summary>
        internal void UpdateFlowDirection(FlowDirection flowDirection)
        {
            if (opacitySlider is not null)
            {
                opacitySlider.FlowDirection = flowDirection;
            }

            if (useOverlayCheckBox is not null)
            {
                useOverlayCheckBox.FlowDirection = flowDirection;
            }

            if (repeatOverlayCheck is not null)
            {
                repeatOverlayCheck.FlowDirection = flowDirection;
            }
        }

        void FontColorButton_Clicked(object? sender, EventArgs e)
        {
            CloseRedactionOverlayDialogs();
            ShowColorOverlay(ColorTarget.FontColor);
        }

        void RedactFillButton_Clicked(object? sender, EventArgs e)
        {
            CloseRedactionOverlayDialogs();
            ShowColorOverlay(ColorTarget.GeneralFill);
        }

        #region Font controls

        /// <summary>
        /// The first tap creates the font family list and its host layout, adds the layout to the
        /// dialog grid, shows it and hides the size dropdown. Later taps toggle the family
        /// dropdown, and opening it hides the size dropdown. UpdateSelectedItem is called each time
        /// the list is shown.
        /// </summary>
        void FontFamilyTapGesture_Tapped(object? sender, TappedEventArgs e)
        {
            if (fontFamilyListView == null)
            {
                fontFamilyListView = new FontFamilyListView(pdfViewer);
                fontFamilyListView.FontFamilySelected += FontFamilyListView_FontFamilySelected;
            }

            if (fontFamilyListViewLayout == null)
            {

                // Sits in the dialog's own grid and is positioned by margin: 24 from the left,
                // which is where body column 0 starts, and 196 from the top. It is 215 wide, close
                // to the picker's 216. The background comes from the viewer.
                fontFamilyListViewLayout = new MoreOptionToolbarLayout
                {
                    Background = pdfViewer.PageSizeListViewBackgroundColor,
                    Margin = new Thickness(24, 196, 0, 0),
                    WidthRequest = 215,
                    HeightRequest = 178,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Content = fontFamilyListView.ScrollableToolbar
                };

                Children.Add(fontFamilyListViewLayout);
                // Spanning all three rows makes the margins measure from the dialog's top-left
                // corner.
                Grid.SetRowSpan(fontFamilyListViewLayout, 3);
                fontFamilyListViewLayout.IsVisible = true;
                fontFamilyListView.UpdateSelectedItem();

                if (fontSizeListViewLayout != null && fontSizeListViewLayout.IsVisible)
                {
                    fontSizeListViewLayout.IsVisible = false;
                }
            }
            else
            {
                if (fontFamilyListViewLayout.IsVisible)
                {
                    fontFamilyListViewLayout.IsVisible = false;
                }
                else
                {
                    if (fontSizeListViewLayout != null && fontSizeListViewLayout.IsVisible)
                    {
                        fontSizeListViewLayout.IsVisible = false;
                    }

                    fontFamilyListViewLayout.IsVisible = true;
                    fontFamilyListView.UpdateSelectedItem();
                }
            }
        }

        /// <summary>
        /// Shows the chosen family on the picker, stores it for CreateRequested listeners, and
        /// closes the dropdown.
        /// </summary>
        void FontFamilyListView_FontFamilySelected(object? sender, string fontFamily)
        {
            if (fontPicker != null)
            {
                fontPicker.TextLabel.Text = fontFamily;
            }

            SelectedFontFamily = fontFamily;

            if (fontFamilyListViewLayout != null && fontFamilyListViewLayout.IsVisible)
            {
                fontFamilyListViewLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Hides both font dropdowns if they are showing. It is called at the start of the checkbox
        /// changes, color buttons, entry focus, slider release, Cancel and Create, so an open
        /// dropdown does not stay over other controls. It leaves the color popup alone.
        /// </summary>
        void CloseRedactionOverlayDialogs()
        {
            if (fontSizeListViewLayout is not null && fontSizeListViewLayout.IsVisible)
            {
                fontSizeListViewLayout.IsVisible = false;
            }

            if (fontFamilyListViewLayout is not null && fontFamilyListViewLayout.IsVisible)
            {
                fontFamilyListViewLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// The font size counterpart of FontFamilyTapGesture_Tapped. The list already exists from
        /// the constructor, so the first tap only creates and shows the host layout.
        /// </summary>
        void FontSizePicker_Tapped(object? sender, TappedEventArgs e)
        {
            if (fontSizeListView == null)
            {
                fontSizeListView = new FontSizeListView(pdfViewer);
                fontSizeListView.FontSizeSelected += FontSizeListView_FontSizeSelected;
            }
            if (fontSizeListViewLayout == null)
            {

                // The left margin of 275 equals 24 + 235 + 16, the start of body column 1 under
                // the size picker. At 296 units this dropdown is taller than the 178-unit family
                // dropdown.
                fontSizeListViewLayout = new MoreOptionToolbarLayout
                {
                    Background = pdfViewer.PageSizeListViewBackgroundColor,
                    Margin = new Thickness(275, 196, 0, 0),
                    WidthRequest = 100,
                    HeightRequest = 296,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Content = fontSizeListView.ScrollableToolbar
                };

                Children.Add(fontSizeListViewLayout);
                Grid.SetRowSpan(fontSizeListViewLayout, 3);
                fontSizeListViewLayout.IsVisible = true;
                fontSizeListView.UpdateSelectedItem();
                if (fontFamilyListViewLayout != null && fontFamilyListViewLayout.IsVisible)
                {
                    fontFamilyListViewLayout.IsVisible = false;
                }
            }
            else
            {
                if (fontSizeListViewLayout.IsVisible)
                {
                    fontSizeListViewLayout.IsVisible = false;
                }
                else
                {
                    if (fontFamilyListViewLayout != null && fontFamilyListViewLayout.IsVisible)
                    {
                        fontFamilyListViewLayout.IsVisible = false;
                    }

                    fontSizeListViewLayout.IsVisible = true;
                    fontSizeListView.UpdateSelectedItem();
                }
            }
        }

        /// <summary>
        /// Shows the chosen size with a px suffix, using current-culture number formatting, then
        /// stores it and closes the dropdown.
        /// </summary>
        void FontSizeListView_FontSizeSelected(object? sender, double fontSize)
        {
            if (fontSizePicker != null)
            {
                fontSizePicker.TextLabel.Text = $"{fontSize}px";
            }
            SelectedFontSize = fontSize;

            if (fontSizeListViewLayout != null && fontSizeListViewLayout.IsVisible)
            {
                fontSizeListViewLayout.IsVisible = false;
            }
        }
        #endregion

        #region Custom text entry
        /// <summary>
        /// Builds the filled text input around customEntry. Its visual states switch the outline
        /// between the viewer's normal and focused entry colors. The Disabled state sets opacity
        /// 0.5, the same value UpdateOverlayDependentControls uses.
        /// </summary>
        SfTextInputLayout GetCustomTextEntryLayout()
        {
            var textInputLayout = new Syncfusion.Maui.Core.SfTextInputLayout
            {
                WidthRequest = 220,
                MaximumHeightRequest = 45,
                MinimumHeightRequest = 40,
                HeightRequest = 40,
                ReserveSpaceForAssistiveLabels = false,
                Padding = new Thickness(5, -4, 0, 0),
                InputViewPadding = new Thickness(5, 0, 5, 0),
                ContainerType = ContainerType.Filled,
            };
            var state = new VisualStateGroup
            {
                Name = "CommonStates"
            };


            var normalState = new VisualState
            {
                Name = "Normal"
            };

            if (pdfViewer != null)
            {
                normalState.Setters.Add(new Setter
                {
                    Property = SfTextInputLayout.StrokeProperty,
                    Value = pdfViewer.PrimaryToolbarViewDesktopEntryViewTextColor
                });
            }
            normalState.Setters.Add(new Setter
            {
                Property = SfTextInputLayout.OpacityProperty,
                Value = 1
            });

            var focusedState = new VisualState
            {
                Name = "Focused"
            };

            if (pdfViewer != null)
            {
                focusedState.Setters.Add(new Setter
                {
                    Property = SfTextInputLayout.StrokeProperty,
                    Value = pdfViewer.PrimaryToolbarViewDesktopEntryViewFocusedColor
                });
            }

            var disabledState = new VisualState
            {
                Name = "Disabled"
            };

            disabledState.Setters.Add(new Setter
            {
                Property = SfTextInputLayout.OpacityProperty,
                Value = 0.5
            });

            state.States.Add(normalState);
            state.States.Add(focusedState);
            state.States.Add(disabledState);
            VisualStateManager.SetVisualStateGroups(textInputLayout, new VisualStateGroupList { state });

            // Starts with CustomText, which is still empty during construction.
            customEntry = new CustomizedEntry
            {
                WidthRequest = 220,
                FontSize = 16,
                FontAutoScalingEnabled = false,
                Text = CustomText,
                TextColor = this.EntryPickerTextColor,
                BackgroundColor = EntryPickerBackgroundColor,
                HorizontalTextAlignment = TextAlignment.Start
            };

            // Focusing the entry closes any font dropdown, and every text change is copied into
            // CustomText.
            customEntry.Focused += CustomEntry_Focused;
            customEntry.TextChanged += CustomEntry_TextChanged;

            textInputLayout.Content = customEntry;

            return textInputLayout;
        }

        void CustomEntry_Focused(object? sender, FocusEventArgs e)
        {
            CloseRedactionOverlayDialogs();
        }

        /// <summary>
        /// Builds the 76-wide percentage input with the same visual states as the custom text
        /// input. Its entry, however, is bound two-way to SelectedOpacityText and commits on
        /// Completed or when it loses focus.
        /// </summary>
        SfTextInputLayout GetOpacityValueEntryLayout()
        {
            var textInputLayout = new Syncfusion.Maui.Core.SfTextInputLayout
            {
                WidthRequest = 76,
                MaximumHeightRequest = 35,
                MinimumHeightRequest = 30,
                HeightRequest = 35,
                ReserveSpaceForAssistiveLabels = false,
                Padding = new Thickness(0, -6, 0, 0),
                InputViewPadding = new Thickness(5, 0, 5, 0),
                ContainerType = ContainerType.Filled,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(90, 0, 0, 0),
            };

            var state = new VisualStateGroup
            {
                Name = "CommonStates"
            };
            var normalState = new VisualState
            {
                Name = "Normal"
            };

            if (pdfViewer != null)
            {
                normalState.Setters.Add(new Setter
                {
                    Property = SfTextInputLayout.StrokeProperty,
                    Value = pdfViewer.PrimaryToolbarViewDesktopEntryViewTextColor
                });
            }

            normalState.Setters.Add(new Setter
            {
                Property = SfTextInputLayout.OpacityProperty,
                Value = 1
            });

            var focusedState = new VisualState
            {
                Name = "Focused"
            };

            if (pdfViewer != null)
            {
                focusedState.Setters.Add(new Setter
                {
                    Property = SfTextInputLayout.StrokeProperty,
                    Value = pdfViewer.PrimaryToolbarViewDesktopEntryViewFocusedColor
                });
            }

            var disabledState = new VisualState
            {
                Name = "Disabled"
            };

            disabledState.Setters.Add(new Setter
            {
                Property = SfTextInputLayout.OpacityProperty,
                Value = 0.5
            });

            state.States.Add(normalState);
            state.States.Add(focusedState);
            state.States.Add(disabledState);
            VisualStateManager.SetVisualStateGroups(textInputLayout, new VisualStateGroupList { state });

            // Uses a numeric keyboard and centered text for values such as 46%.
            var content = new CustomizedEntry
            {
                WidthRequest = 76,
                FontSize = 16,
                FontAutoScalingEnabled = false,
                TextColor = this.EntryPickerTextColor,
                BackgroundColor = EntryPickerBackgroundColor,
                Text = SelectedOpacityText,
                Keyboard = Keyboard.Numeric,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // When the SelectedOpacity setter or OpacityEntry_Completed raises PropertyChanged for
            // SelectedOpacityText, the entry shows the new text, which also fires TextChanged and
            // updates OpacityValue.
            content.SetBinding(Entry.TextProperty, BindingHelper.CreateBinding<RedactionDialog, string>(nameof(SelectedOpacityText), viewModel => viewModel.SelectedOpacityText, null, BindingMode.TwoWay, null, null, this));
            content.TextChanged += OpacityEntry_TextChanged;
            content.Completed += OpacityEntry_Completed;
            content.Focused += Entry_Focused;
            // Unfocused goes to the same commit handler, so moving away from the box applies the
            // typed percentage just as pressing Enter does.
            content.Unfocused += OpacityEntry_Completed;

            textInputLayout.Content = content;

            return textInputLayout;
        }

        void Entry_Focused(object? sender, FocusEventArgs e)
        {
            CloseRedactionOverlayDialogs();
        }

        /// <summary>
        /// Enables or disables the font, font color, repeat and custom text controls together. For
        /// each one it sets IsEnabled, an opacity of 1 or 0.5, and InputTransparent as the opposite
        /// of IsEnabled, so a dimmed control lets taps pass through. The Use overlay checkbox is
        /// not in the set, so it stays usable to turn the others back on.
        /// </summary>
        void UpdateOverlayDependentControls(bool IsEnabled)
        {
            if (fontPicker != null)
            {
                fontPicker.IsEnabled = IsEnabled;
                fontPicker.Opacity = IsEnabled ? 1 : 0.5;
                fontPicker.InputTransparent = !IsEnabled;
            }

            // Font color row (label and value/drop button row)
            if (fontColorLabel != null)
            {
                fontColorLabel.IsEnabled = IsEnabled;
                fontColorLabel.Opacity = IsEnabled ? 1 : 0.5;
                fontColorLabel.InputTransparent = !IsEnabled;
            }

            // Repeated overlay label + checkbox
            if (repeatOverlayLabel != null)
            {
                repeatOverlayLabel.IsEnabled = IsEnabled;
                repeatOverlayLabel.Opacity = IsEnabled ? 1 : 0.5;
                repeatOverlayLabel.InputTransparent = !IsEnabled;
            }

            // Custom text label + entry row
            if (customLabel != null)
            {
                customLabel.IsEnabled = IsEnabled;
                customLabel.Opacity = IsEnabled ? 1 : 0.5;
                customLabel.InputTransparent = !IsEnabled;
            }

            // Font labels
            if (fontLabel != null)
            {
                fontLabel.IsEnabled = IsEnabled;
                fontLabel.Opacity = IsEnabled ? 1 : 0.5;
                fontLabel.InputTransparent = !IsEnabled;
            }
            if (fontSizeLabel != null)
            {
                fontSizeLabel.IsEnabled = IsEnabled;
                fontSizeLabel.Opacity = IsEnabled ? 1 : 0.5;
                fontSizeLabel.InputTransparent = !IsEnabled;
            }

            // Font size picker
            if (fontSizePicker != null)
            {
                fontSizePicker.IsEnabled = IsEnabled;
                fontSizePicker.Opacity = IsEnabled ? 1 : 0.5;
                fontSizePicker.InputTransparent = !IsEnabled;
            }

            // Font color row color preview border and its grid
            if (fontColorRowBorder != null)
            {
                fontColorRowBorder.IsEnabled = IsEnabled;
                fontColorRowBorder.Opacity = IsEnabled ? 1 : 0.5;
                fontColorRowBorder.InputTransparent = !IsEnabled;
            }

            if (repeatOverlayCheck != null)
            {
                repeatOverlayCheck.IsEnabled = IsEnabled;
                repeatOverlayCheck.Opacity = IsEnabled ? 1 : 0.5;
                repeatOverlayCheck.InputTransparent = !IsEnabled;
            }

            if (customEntryLayout != null)
            {
                customEntryLayout.IsEnabled = IsEnabled;
                customEntryLayout.Opacity = IsEnabled ? 1 : 0.5;
                customEntryLayout.InputTransparent = !IsEnabled;
            }
        }

        /// <summary>
        /// Commits the percentage: OpacityValue, already range-checked by TextChanged, is written
        /// back as text and turned into a fraction. For example, typing 45% and pressing Enter
        /// gives the text 45% and a SelectedOpacity of 0.45. Typing 5 leaves OpacityValue at 100,
        /// so the entry snaps back to 100% and the opacity to 1.0.
        /// </summary>
        void OpacityEntry_Completed(object? sender, EventArgs e)
        {
            SelectedOpacityText = $"{OpacityValue}%";
            OnPropertyChanged(nameof(SelectedOpacityText));
            // The SelectedOpacity setter also rewrites SelectedOpacityText; for 10 to 100 it
            // produces the same string written just above, so the two stay consistent.
            SelectedOpacity = OpacityValue / 100.0;
            OnPropertyChanged(nameof(SelectedOpacity));
        }

        /// <summary>
        /// Parses each edit with the invariant culture after removing trailing percent signs. Whole
        /// numbers from 10 to 100 are kept; anything else, including out-of-range numbers, empty
        /// text or letters, sets OpacityValue to 100. So 45% gives 45, 150 gives 100 and abc gives
        /// 100. The text box itself is left as typed; only the commit handler rewrites it.
        /// </summary>
        void OpacityEntry_TextChanged(object? sender, TextChangedEventArgs e)
        {
            if (int.TryParse(e.NewTextValue.TrimEnd('%'), NumberStyles.Number, CultureInfo.InvariantCulture, out int value))
            {
                if (value >= 10 && value <= 100)
                {
                    OpacityValue = value;
                }
                else
                {
                    OpacityValue = 100;
                }
            }
            else
            {
                OpacityValue = 100;
            }
        }

        /// <summary>
        /// Keeps CustomText equal to what the entry shows, including text set by
        /// SetRedactionSettingsValue.
        /// </summary>
        void CustomEntry_TextChanged(object? sender, TextChangedEventArgs e)
        {
            CustomText = e.NewTextValue;
        }

        #endregion

        #region Color picker overlay

        /// <summary>
        /// Creates the color popup once; later calls return at the first check. The popup is a
        /// transparent, tappable layer over the whole dialog with the palette card centered on it.
        /// </summary>
        void EnsureOverlay()
        {
            if (pickerOverlay != null)
            {
                return;
            }

            // Setting InputTransparent to false lets the layer catch taps that miss the card.
            // ZIndex 1 raises it above the dialog's other children, which keep the default ZIndex
            // of 0.
            pickerOverlay = new Grid
            {
                BackgroundColor = Colors.Transparent,
                IsVisible = false,
                InputTransparent = false,
                ZIndex = 1
            };

            // Tap outside to close
            var overlayTap = new TapGestureRecognizer();
            // A tap on the layer only hides it; the selected colors stay as they were.
            overlayTap.Tapped += (_, __) => pickerOverlay.IsVisible = false;
            pickerOverlay.GestureRecognizers.Add(overlayTap);

            // A 300 by 194 rounded card, centered on the overlay, that holds the palette.
            pickerCard = new CustomBorder
            {
                BackgroundColor = PickerCardBackgroundColor,
                Stroke = Color.FromArgb("#26000000"),
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(12) },
                Shadow = new Shadow
                {
                    Offset = new Point(-1, 0),
                    Brush = Color.FromRgba("#000000"),
                    Radius = 8,
                    Opacity = 0.5f
                },
                HeightRequest = 194,
                WidthRequest = 300,
                Padding = new Thickness(0, 6, 0, 0)
            };
            // Takes the viewer's liquid glass setting at creation time; SetLiquidGlassEffect
            // updates it afterwards.
            pickerCard.IsLiquidGlassEffectEnabled = pdfViewer.EnableLiquidGlassEffect;

            // Simple inline color palette using ColorGrid
            colorGrid = new ColorGrid(pdfViewer);
            // The palette's binding context is the dialog itself, which is where ColorCommand is
            // defined.
            colorGrid.BindingContext = this;
            pickerCard.Content = colorGrid;

            pickerOverlay.Children.Add(pickerCard);

            // Add overlay at the end of our dialog grid so it renders on top
            Children.Add(pickerOverlay);
            // Spanning all three rows makes the layer cover the header, body and footer.
            Grid.SetRowSpan(pickerOverlay, 3);
        }

        /// <summary>
        /// Returns the color currently stored for a target so the palette can mark it. A target not
        /// listed here gives transparent.
        /// </summary>
        Color GetCurrentColor(ColorTarget target)
        {
            switch (target)
            {
                case ColorTarget.AppearanceFill:
                    return SelectedAppearanceFillColor;
                case ColorTarget.AppearanceLine:
                    return SelectedAppearanceLineColor;
                case ColorTarget.FontColor:
                    return SelectedFontColor;
                case ColorTarget.GeneralFill:
                    return SelectedFillColor;
                default:
                    return Colors.Transparent;
            }
        }

        /// <summary>
        /// Exact component-wise comparison of red, green, blue and alpha as floats. A stored color
        /// matches a palette entry only when all four values are identical, so a near match leaves
        /// nothing highlighted.
        /// </summary>
        bool ColorsEqual(Color a, Color b)
        {
            return a.Red == b.Red &&
                   a.Green == b.Green &&
                   a.Blue == b.Blue &&
                   a.Alpha == b.Alpha;
        }

        /// <summary>
        /// Marks the palette entry that matches the current color. It first restores the previously
        /// marked Border to 32 by 32, then looks for the first Border child whose background is
        /// exactly equal. With no match, it removes the highlight ring and leaves nothing marked.
        /// With a match, it shrinks that Border to 24 by 24, records it as PreButton, and places
        /// the 32-unit ring in the same cell so it circles the smaller swatch.
        /// </summary>
        void PreselectColorInColorGrid(Color current)
        {
            if (colorGrid == null)
                return;

            // Reset the previously selected button to its normal size
            if (colorGrid.PreButton != null)
            {
                colorGrid.PreButton.HeightRequest = 32;
                colorGrid.PreButton.WidthRequest = 32;
                colorGrid.PreButton.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(20) };
                colorGrid.PreButton.HorizontalOptions = LayoutOptions.Center;
                colorGrid.PreButton.VerticalOptions = LayoutOptions.Center;
            }

            // Find button whose background matches the current color
            Border? matchedButton = null;
            // Only Border children are compared, so the Ellipse highlight already in the grid is
            // skipped.
            foreach (var child in colorGrid.Children)
            {
                if (child is Border b && ColorsEqual(b.BackgroundColor, current))
                {
                    matchedButton = b;
                    break;
                }
            }

            // If not found, remove the selection highlight
            if (matchedButton == null)
            {
                // Because the ring is removed and set to null, the next match builds a new
                // ellipse.
                if (colorGrid.SelectedColorButtonHighlight != null)
                {
                    colorGrid.Remove(colorGrid.SelectedColorButtonHighlight);
                    colorGrid.SelectedColorButtonHighlight = null;
                }
                return;
            }

            // Recorded so the next call can restore this swatch's size.
            colorGrid.PreButton = matchedButton;
            if (colorGrid.SelectedColorButtonHighlight == null)
            {
                colorGrid.SelectedColorButtonHighlight = new Microsoft.Maui.Controls.Shapes.Ellipse
                {
                    WidthRequest = 32,
                    HeightRequest = 32,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Stroke = colorGrid.ColorPaletteSelectedButtonStrokeColor,
                    StrokeThickness = 2
                };
            }

            // Highlight the matched button
            matchedButton.HeightRequest = 24;
            matchedButton.WidthRequest = 24;
            matchedButton.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(20) };
            matchedButton.HorizontalOptions = LayoutOptions.Center;
            matchedButton.VerticalOptions = LayoutOptions.Center;
            // The ring takes the matched swatch's row and column. It is added to the grid only
            // when it has no parent, because the same ellipse is reused across calls.
            Grid.SetColumn(colorGrid.SelectedColorButtonHighlight, Grid.GetColumn(matchedButton));
            Grid.SetRow(colorGrid.SelectedColorButtonHighlight, Grid.GetRow(matchedButton));
            if (colorGrid.SelectedColorButtonHighlight.Parent == null)
            {
                colorGrid.Add(colorGrid.SelectedColorButtonHighlight);
            }
        }

        /// <summary>
        /// The order matters. The target is recorded first so OnColorCommand knows which property
        /// to change; then the overlay is created if needed, the current color is marked, and only
        /// then is the popup shown.
        /// </summary>
        void ShowColorOverlay(ColorTarget target)
        {
            activeColorTarget = target;
            EnsureOverlay();

            var current = GetCurrentColor(target);
            // Move highlight to the currently selected color
            PreselectColorInColorGrid(current);

            if (pickerOverlay != null)
            {
                pickerOverlay.IsVisible = true;
            }
        }

        /// <summary>
        /// Applies a palette pick to the property named by activeColorTarget and to its preview
        /// box, then hides the popup. A parameter that is not a Color changes nothing and leaves
        /// the popup open. A target outside the four cases changes no color but still closes the
        /// popup.
        /// </summary>
        void OnColorCommand(object? parameter)
        {
            if (parameter is Color newColor)
            {
                switch (activeColorTarget)
                {
                    case ColorTarget.AppearanceFill:
                        SelectedAppearanceFillColor = newColor;
                        if (fillPreviewBox != null)
                        {
                            fillPreviewBox.Color = newColor;
                        }
                        break;
                    case ColorTarget.GeneralFill:
                        SelectedFillColor = newColor;
                        if (redactFillPreviewBox != null)
                        {
                            redactFillPreviewBox.Color = newColor;
                        }
                        break;
                    case ColorTarget.FontColor:
                        SelectedFontColor = newColor;
                        if (fontColorPreviewBox != null)
                        {
                            fontColorPreviewBox.Color = newColor;
                        }
                        break;
                    case ColorTarget.AppearanceLine:
                        SelectedAppearanceLineColor = newColor;
                        if (linePreviewBox != null)
                        {
                            linePreviewBox.Color = newColor;
                        }
                        break;
                }

                if (pickerOverlay != null && pickerOverlay.IsVisible)
                {
                    pickerOverlay.IsVisible = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Switches the dialog between its two looks: it updates the picker card's liquid glass
        /// flag, then runs the matching style method.
        /// </summary>
        internal void SetLiquidGlassEffect(bool isLiquidGlass)
        {
            if (pickerCard is not null)
            {
                pickerCard.IsLiquidGlassEffectEnabled = isLiquidGlass;
            }

            if (isLiquidGlass)
            {
                ApplyLiquidGlassStyle();
            }
            else
            {
                ApplyDialogStyle();
            }
        }

        #region Dynamic Resources

        /// <summary>
        /// Registers the dialog with the CalvaRoTheme resources.
        /// </summary>
        void ApplyDynamicStyles()
        {
            // Called from the constructor before any control is built.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        public void OnCommonThemeChanged(string? oldTheme, string? newTheme)
        {

        }

        /// <summary>
        /// From here on, each color property follows its CalvaRoRedactionDialog* resource.
        /// Controls built earlier copied the colors they had at build time; only the controls that
        /// ApplyDialogStyle touches pick up new values, and only when it runs again.
        /// </summary>
        public void OnControlThemeChanged(string? oldTheme, string? newTheme)
        {
            // Each key here pairs with one bindable property declared at the top, so a new color
            // property needs both a declaration there and a line here.
            this.SetDynamicResource(DialogTitleTextColorProperty, "CalvaRoRedactionDialogTitleTextColor");
            this.SetDynamicResource(CloseButtonNormalTextColorProperty, "CalvaRoRedactionDialogCloseButtonNormalTextColor");
            this.SetDynamicResource(CloseButtonHoverTextColorProperty, "CalvaRoRedactionDialogCloseButtonHoverTextColor");
            this.SetDynamicResource(CloseButtonPressedTextColorProperty, "CalvaRoRedactionDialogCloseButtonPressedTextColor");
            this.SetDynamicResource(ThinBorderColorProperty, "CalvaRoRedactionDialogThinBorderColor");
            this.SetDynamicResource(CancelButtonNormalTextColorProperty, "CalvaRoRedactionDialogCancelButtonNormalTextColor");
            this.SetDynamicResource(CancelButtonHoverTextColorProperty, "CalvaRoRedactionDialogCancelButtonHoverTextColor");
            this.SetDynamicResource(CancelButtonPressedTextColorProperty, "CalvaRoRedactionDialogCancelButtonPressedTextColor");
            this.SetDynamicResource(CancelButtonHoverBackgroundColorProperty, "CalvaRoRedactionDialogCancelButtonHoverBackgroundColor");
            this.SetDynamicResource(CancelButtonPressedBackgroundColorProperty, "CalvaRoRedactionDialogCancelButtonPressedBackgroundColor");
            this.SetDynamicResource(CreateButtonBackgroundColorProperty, "CalvaRoRedactionDialogCreateButtonBackgroundColor");
            this.SetDynamicResource(CreateButtonTextColorProperty, "CalvaRoRedactionDialogCreateButtonTextColor");
            this.SetDynamicResource(CreateButtonHoverBackgroundColorProperty, "CalvaRoRedactionDialogCreateButtonHoverBackgroundColor");
            this.SetDynamicResource(CreateButtonPressedBackgroundColorProperty, "CalvaRoRedactionDialogCreateButtonPressedBackgroundColor");
            this.SetDynamicResource(CreateButtonPressedTextColorProperty, "CalvaRoRedactionDialogCreateButtonPressedTextColor");
            this.SetDynamicResource(CreateButtonHoverTextColorProperty, "CalvaRoRedactionDialogCreateButtonHoverTextColor");
            this.SetDynamicResource(SmallSizeLabelTextColorProperty, "CalvaRoRedactionDialogSmallSizeLabelTextColor");
            this.SetDynamicResource(MediumSizeLabelTextColorProperty, "CalvaRoRedactionDialogMediumSizeLabelTextColor");
            this.SetDynamicResource(CheckBoxBackgroundColorProperty, "CalvaRoRedactionDialogCheckBoxBackgroundColor");
            this.SetDynamicResource(CheckBoxColorProperty, "CalvaRoRedactionDialogCheckBoxColor");
            this.SetDynamicResource(EntryPickerBackgroundColorProperty, "CalvaRoRedactionDialogEntryPickerBackgroundColor");
            this.SetDynamicResource(EntryPickerTextColorProperty, "CalvaRoRedactionDialogEntryPickerTextColor");
            this.SetDynamicResource(DropdownBorderBackgroundColorProperty, "CalvaRoRedactionDialogDropdownBorderBackgroundColor");
            this.SetDynamicResource(PickerCardBackgroundColorProperty, "CalvaRoRedactionDialogPickerCardBackgroundColor");
            this.SetDynamicResource(SliderTrackActiveFillProperty, "CalvaRoRedactionDialogSliderTrackActiveFill");
            this.SetDynamicResource(SliderTrackInactiveFillProperty, "CalvaRoRedactionDialogSliderTrackInactiveFill");
            this.SetDynamicResource(SliderThumbFillProperty, "CalvaRoRedactionDialogSliderThumbFill");
            this.SetDynamicResource(SliderThumbOverlayFillProperty, "CalvaRoRedactionDialogSliderThumbOverlayFill");
        }
        #endregion
    }
}
