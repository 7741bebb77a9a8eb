/*
 * Provides a floating text-search panel that hands its input to an asynchronous search helper. The
 * constructor builds a rounded border holding: a title with a close button; an entry whose
 * trailing area carries clear and search buttons and a busy indicator; previous and next buttons;
 * status and error labels; and a match-case check box. Search or Completed calls SearchText, which
 * starts a new search through SearchHelper when the text differs from currentSearchText and
 * otherwise steps to the next match. Progress events store the TextSearchResult, refresh the
 * "current / total" label and re-evaluate navigation on the dispatcher.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using Color = Microsoft.Maui.Graphics.Color;
using LineBreakMode = Microsoft.Maui.LineBreakMode;
using MauiInlines = Microsoft.Maui.Controls.Shapes;
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a search dialog.
    /// </summary>
    sealed class SearchDialog : ContentView, IThemeElement
    {
        #region Fields

        /// <summary>
        /// Root layout placed inside the border, with three auto-sized rows for the title bar, the
        /// entry area and the match-case row; ApplyLiquidGlassStyle makes its background
        /// transparent.
        /// </summary>
        private Grid? searchGrid;

        /// <summary>
        /// Rounded outer border that becomes the view's Content; its
        /// IsLiquidGlassEffectEnabledChanged event decides whether ApplyLiquidGlassStyle or
        /// ApplyDialogStyle styles the panel.
        /// </summary>
        private CustomBorder? searchDialogBorder;

        /// <summary>
        /// Title-bar button whose Clicked handler calls Close, which clears the search, empties the
        /// entry and hides the panel.
        /// </summary>
        private MaterialIconButton? closeButton;

        /// <summary>
        /// Runs ClearTextCommand; TextEntry_TextChanged shows it while the entry holds text and
        /// hides it when the entry is empty, and Close hides it as well.
        /// </summary>
        private MaterialIconButton? clearButton;

        /// <summary>
        /// Thin rectangle between the clear and search buttons whose visibility is toggled together
        /// with clearButton; its fill color is read once when it is created.
        /// </summary>
        private MauiInlines.Rectangle? separator;

        /// <summary>
        /// Trailing view of the text box with three columns: clear button, separator, and a last
        /// column that stacks searchButton and the busy indicator in the same cell.
        /// </summary>
        private Grid? searchLayoutGrid;

        /// <summary>
        /// Runs SearchCommand; it shares its grid cell with searchBusyIndicator, so
        /// ShowBusyIndicator hides it and HideBusyIndicator shows it again.
        /// </summary>
        private MaterialIconButton? searchButton;

        /// <summary>
        /// Runs GoToNextMatchCommand, whose instance is replaced by ClearText and
        /// TextEntry_TextChanged, so the button is reassigned each time.
        /// </summary>
        private MaterialIconButton? nextSearchButton;

        /// <summary>
        /// Its IsChecked is bound to IsMatchCase through a binding with both a getter and a setter,
        /// so ticking it goes through the IsMatchCase setter and can start a new search.
        /// </summary>
        private SfCheckBox? searchCheckBox;

        /// <summary>
        /// Backing value for IsMatchCase; the setter compares against it so that only a real change
        /// resets the search.
        /// </summary>
        private bool isMatchCase;

        /// <summary>
        /// Shows the no-match messages under the entry and sits in the same grid cell as
        /// searchStatusLabel; search, navigation, editing and Clear each hide it.
        /// </summary>
        private Label? errorTextLabel;

        /// <summary>
        /// Two-row, two-column grid holding the text box and navigation buttons in the first row
        /// and the status and error labels in the second.
        /// </summary>
        private Grid? bodyGrid;

        /// <summary>
        /// Spinner shown in place of the search button while Search awaits SearchHelper.
        /// </summary>
        private ActivityIndicator? searchBusyIndicator;

        /// <summary>
        /// Displays "current / total" as written by UpdateStatus; the same instance is exposed as
        /// SearchCount.
        /// </summary>
        private Label? searchStatusLabel;

        /// <summary>
        /// Prefix joined to each control's suffix by CreateAutomationId; the constructor sets it
        /// before InitializeComponent builds the controls that use it.
        /// </summary>
        private string name;

        /// <summary>
        /// Result taken from the first progress event of a search; it is null before any search
        /// reaches that event and after Clear, and the navigation commands' can-execute checks read
        /// it.
        /// </summary>
        private TextSearchResult? SearchResult;

        /// <summary>
        /// Runs GoToPreviousMatchCommand, reassigned whenever the command instance is replaced.
        /// </summary>
        private MaterialIconButton? previousSearchButton;

        /// <summary>
        /// Text for the case with no match at all; the localized lookup falls back to the English
        /// string when it returns null.
        /// </summary>
        private string NoMatchesFoundText = CalvaRoResources.GetLocalizedString("NoMatchesWereFoundToastMessage") ?? "No matches were found.";

        /// <summary>
        /// Text shown when navigation reaches the first or last match, or when the error label
        /// reports a result that has matches; it has the same null fallback.
        /// </summary>
        private string NoMoreMatchesFoundText = CalvaRoResources.GetLocalizedString("NoMoreMatchesWereFoundToastMessage") ?? "No more matches were found.";
        #endregion

        #region Events

        /// <summary>
        /// Raised by SearchHelperTextSearchProgress once the final page has been searched and the
        /// result holds zero matches.
        /// </summary>
        internal event EventHandler? NoMatchesFound;
        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets a value indicating the field in which search text has to be entered.
        /// </summary>
        public CustomizedEntry? TextEntry { get; set; }

        /// <summary>
        /// Gets the SfTextInputLayout associated in the dialog.
        /// </summary>
        public SfTextInputLayout? TextBox { get; private set; }

        /// <summary>
        /// Gets the text of the current search.
        /// </summary>
        public string? currentSearchText { get; private set; }

        /// <summary>
        /// Gets or sets the search helper.
        /// </summary>
        public CalvaRo? SearchHelper { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the cases should be matched.
        /// </summary>
        public bool IsMatchCase
        {
            get
            {
                return isMatchCase;
            }

            // Changing the value restarts the search; setting the same value only raises the
            // change notification.
            set
            {
                if (isMatchCase != value)
                {
                    isMatchCase = value;
                    // Emptying currentSearchText makes SearchText treat the entry text as new, so
                    // it calls Search with the new case option instead of moving to the next
                    // match. Example: with "Pdf" already searched, ticking the box leaves "" !=
                    // "Pdf", so Search("Pdf") runs with MatchCase.
                    currentSearchText = "";
                    // Drops any no-match message left from the previous case setting.
                    if (errorTextLabel != null)
                    {
                        errorTextLabel.Text = "";
                        errorTextLabel.IsVisible = false;
                    }

                    if (TextEntry != null)
                    {
                        // An empty or null entry text is ignored by SearchText, so toggling the
                        // box with an empty entry only stores the value.
                        SearchText(TextEntry.Text);
                    }
                }

                // Raised on every set, including when the value is unchanged.
                OnPropertyChanged(nameof(IsMatchCase));
            }
        }

        /// <summary>
        /// Gets or sets the search view.
        /// </summary>
        public HorizontalStackLayout? SearchView { get; set; }


        /// <summary>
        /// Gets or sets the search count.
        /// </summary>
        public Label? SearchCount { get; set; }

        /// <summary>
        /// Gets or sets the command for navigation to next match command.
        /// </summary>
        public Command GoToNextMatchCommand { get; set; }

        /// <summary>
        /// Gets or sets the command for navigation to previous match command.
        /// </summary>
        public Command GoToPreviousMatchCommand { get; set; }

        /// <summary>
       /// Gets or sets the command for Search command.
       /// </summary>
       public Command? SearchCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command for Clear Text command.
        /// </summary>
        public Command? ClearTextCommand { get; private set; }
        #endregion
        #region Styles

        #region Backing Store

        /// <summary>
        /// Each color below is a bindable property with a fixed default and one-way mode, read
        /// through an internal read-only property further down. OnControlThemeChanged ties these to
        /// theme resource keys. Controls receive a value only when construction or ApplyDialogStyle
        /// copies it.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Title color, read once into the title label when InitializeComponent creates it.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogTitleTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogTitleTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// The normal and focused entry colors become Setter values of the text box's visual
        /// states, so they are captured when that style is built.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogTextEntryNormalColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogTextEntryNormalColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#79747E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogTextEntryFocusedColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogTextEntryFocusedColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Applied to the check box's UncheckedColor by ApplyDialogStyle.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCheckboxUncheckedColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCheckboxUncheckedColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogTextEntryTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogTextEntryTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Error label text color, reapplied by ApplyDialogStyle.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogErrorTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogErrorTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#B3261E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonTextColorProperty =
           Microsoft.Maui.Controls.BindableProperty.Create(
               nameof(SearchDialogNextSearchButtonTextColor),
               typeof(Color),
               typeof(SearchDialog),
               Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Disabled text color for the search button; ApplyDialogStyle assigns it and
        /// CreateButtonIconStyle uses it in its disabled trigger.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonDisabledTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonDisabledTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1C1B1F61"), BindingMode.OneWay);

        /// <summary>
        /// Match-case label color, read once when that label is created; ApplyDialogStyle does not
        /// touch the label afterwards.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogMatchCaseLabelTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogMatchCaseLabelTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogStatusLabelTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogStatusLabelTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Separator fill, read once when the separator is created.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSeparatorRectangleColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSeparatorRectangleColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#CAC4D0"), BindingMode.OneWay);

        /// <summary>
        /// Spinner and spinner background colors, both set by ApplyDialogStyle.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchBusyIndicatorColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchBusyIndicatorColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#6750A4"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchBusyIndicatorBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchBusyIndicatorBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#F3EDF7"), BindingMode.OneWay);

        /// <summary>
        /// Close-button colors for the normal, hover, pressed and disabled states; ApplyDialogStyle
        /// copies this group onto closeButton, and the clear, search, previous and next groups
        /// follow the same pattern for their buttons.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonNormalBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonNormalBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonNormalBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonNormalBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonHoverBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonHoverBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonHoverTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonHoverTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonHoverBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonHoverBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonPressedBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonPressedBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#261C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonPressedTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonPressedTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonPressedBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonPressedBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#001C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonDisabledBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonDisabledBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonDisabledTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonDisabledTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#611C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogCloseButtonDisabledBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogCloseButtonDisabledBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        /// <summary>
        /// Clear-button state colors, copied onto clearButton by ApplyDialogStyle.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonNormalBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonNormalBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonNormalBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonNormalBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonHoverBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonHoverBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonHoverTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonHoverTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonHoverBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonHoverBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonPressedBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonPressedBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#261C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonPressedTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonPressedTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonPressedBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonPressedBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#001C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonDisabledBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonDisabledBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonDisabledTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonDisabledTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#611C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogClearButtonDisabledBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogClearButtonDisabledBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        /// <summary>
        /// Search-button state colors; this group has no separate disabled text color, since
        /// searchButton takes SearchDialogSearchButtonDisabledTextColor.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonNormalBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonNormalBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonNormalBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonNormalBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonHoverBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonHoverBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonHoverTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonHoverTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonHoverBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonHoverBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonPressedBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                "SearchSearchClearButtonPressedBackgroundColor",
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#261C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonPressedTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonPressedTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonPressedBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonPressedBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#001C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonDisabledBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonDisabledBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogSearchButtonDisabledBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogSearchButtonDisabledBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        /// <summary>
        /// Previous-button state colors, copied by ApplyDialogStyle together with
        /// SearchDialogPreviousSearchButtonDisabledTextColor.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonNormalBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonNormalBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonNormalBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonNormalBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonHoverBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonHoverBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonHoverTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonHoverTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonHoverBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonHoverBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonPressedBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonPressedBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#261C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonPressedTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonPressedTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonPressedBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonPressedBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#001C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonDisabledBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonDisabledBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonDisabledTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonDisabledTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#611C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogPreviousSearchButtonDisabledBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogPreviousSearchButtonDisabledBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        /// <summary>
        /// Next-button state colors, copied by ApplyDialogStyle together with
        /// SearchDialogNextSearchButtonDisabledTextColor.
        /// </summary>
        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonNormalBackgroundColorProperty =
           Microsoft.Maui.Controls.BindableProperty.Create(
               nameof(SearchDialogNextSearchButtonNormalBackgroundColor),
               typeof(Color),
               typeof(SearchDialog),
               Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonNormalBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonNormalBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonHoverBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonHoverBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonHoverTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonHoverTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonHoverBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonHoverBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#1449454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonPressedBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonPressedBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#261C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonPressedTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonPressedTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#49454F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonPressedBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonPressedBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#001C1B1E"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonDisabledBackgroundColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonDisabledBackgroundColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonDisabledTextColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonDisabledTextColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#611C1B1F"), BindingMode.OneWay);

        private static readonly Microsoft.Maui.Controls.BindableProperty SearchDialogNextSearchButtonDisabledBorderColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                nameof(SearchDialogNextSearchButtonDisabledBorderColor),
                typeof(Color),
                typeof(SearchDialog),
                Color.FromArgb("#00000000"), BindingMode.OneWay);
        #endregion

        #region Properties

        /// <summary>
        /// Read-only views over the bindable color properties; they have no setters, so within this
        /// class their values change only through the dynamic resources set in
        /// OnControlThemeChanged.
        /// </summary>
        internal Color SearchDialogSeparatorRectangleColor => (Color)GetValue(SearchDialogSeparatorRectangleColorProperty);

        internal Color SearchDialogSearchBusyIndicatorColor => (Color)GetValue(SearchDialogSearchBusyIndicatorColorProperty);

        internal Color SearchDialogSearchBusyIndicatorBackgroundColor => (Color)GetValue(SearchDialogSearchBusyIndicatorBackgroundColorProperty);

        /// <summary>
        /// Dialog background, used for the border by ApplyDialogStyle and replaced with
        /// Colors.Transparent by ApplyLiquidGlassStyle.
        /// </summary>
        internal Color SearchDialogBackgroundColor => (Color)GetValue(SearchDialogBackgroundColorProperty);

        internal Color SearchDialogTitleTextColor => (Color)GetValue(SearchDialogTitleTextColorProperty);

        internal Color SearchDialogTextEntryTextColor => (Color)GetValue(SearchDialogTextEntryTextColorProperty);

        internal Color SearchDialogTextEntryNormalColor => (Color)GetValue(SearchDialogTextEntryNormalColorProperty);

        internal Color SearchDialogTextEntryFocusedColor => (Color)GetValue(SearchDialogTextEntryFocusedColorProperty);

        internal Color SearchDialogCheckboxUncheckedColor => (Color)GetValue(SearchDialogCheckboxUncheckedColorProperty);

        internal Color SearchDialogErrorTextColor => (Color)GetValue(SearchDialogErrorTextColorProperty);

        internal Color SearchDialogCloseButtonTextColor => (Color)GetValue(SearchDialogCloseButtonTextColorProperty);

        internal Color SearchDialogClearButtonTextColor => (Color)GetValue(SearchDialogClearButtonTextColorProperty);

        internal Color SearchDialogSearchButtonTextColor => (Color)GetValue(SearchDialogSearchButtonTextColorProperty);

        internal Color SearchDialogPreviousSearchButtonTextColor => (Color)GetValue(SearchDialogPreviousSearchButtonTextColorProperty);

        internal Color SearchDialogNextSearchButtonTextColor => (Color)GetValue(SearchDialogNextSearchButtonTextColorProperty);

        /// <summary>
        /// Also read when CreateButtonIconStyle builds its disabled trigger; the trigger keeps the
        /// value read at that moment.
        /// </summary>
        internal Color SearchDialogSearchButtonDisabledTextColor => (Color)GetValue(SearchDialogSearchButtonDisabledTextColorProperty);

        internal Color SearchDialogMatchCaseLabelTextColor => (Color)GetValue(SearchDialogMatchCaseLabelTextColorProperty);

        internal Color SearchDialogStatusLabelTextColor => (Color)GetValue(SearchDialogStatusLabelTextColorProperty);

        internal Color SearchDialogCloseButtonNormalBackgroundColor => (Color)GetValue(SearchDialogCloseButtonNormalBackgroundColorProperty);

        internal Color SearchDialogCloseButtonNormalBorderColor => (Color)GetValue(SearchDialogCloseButtonNormalBorderColorProperty);

        internal Color SearchDialogCloseButtonHoverBackgroundColor => (Color)GetValue(SearchDialogCloseButtonHoverBackgroundColorProperty);

        internal Color SearchDialogCloseButtonHoverTextColor => (Color)GetValue(SearchDialogCloseButtonHoverTextColorProperty);

        internal Color SearchDialogCloseButtonHoverBorderColor => (Color)GetValue(SearchDialogCloseButtonHoverBorderColorProperty);

        internal Color SearchDialogCloseButtonPressedBackgroundColor => (Color)GetValue(SearchDialogCloseButtonPressedBackgroundColorProperty);

        internal Color SearchDialogCloseButtonPressedTextColor => (Color)GetValue(SearchDialogCloseButtonPressedTextColorProperty);

        internal Color SearchDialogCloseButtonPressedBorderColor => (Color)GetValue(SearchDialogCloseButtonPressedBorderColorProperty);

        internal Color SearchDialogCloseButtonDisabledBackgroundColor => (Color)GetValue(SearchDialogCloseButtonDisabledBackgroundColorProperty);

        internal Color SearchDialogCloseButtonDisabledTextColor => (Color)GetValue(SearchDialogCloseButtonDisabledTextColorProperty);

        internal Color SearchDialogCloseButtonDisabledBorderColor => (Color)GetValue(SearchDialogCloseButtonDisabledBorderColorProperty);

        internal Color SearchDialogClearButtonNormalBackgroundColor => (Color)GetValue(SearchDialogClearButtonNormalBackgroundColorProperty);

        internal Color SearchDialogClearButtonNormalBorderColor => (Color)GetValue(SearchDialogClearButtonNormalBorderColorProperty);

        internal Color SearchDialogClearButtonHoverBackgroundColor => (Color)GetValue(SearchDialogClearButtonHoverBackgroundColorProperty);

        internal Color SearchDialogClearButtonHoverTextColor => (Color)GetValue(SearchDialogClearButtonHoverTextColorProperty);

        internal Color SearchDialogClearButtonHoverBorderColor => (Color)GetValue(SearchDialogClearButtonHoverBorderColorProperty);

        internal Color SearchDialogClearButtonPressedBackgroundColor => (Color)GetValue(SearchDialogClearButtonPressedBackgroundColorProperty);

        internal Color SearchDialogClearButtonPressedTextColor => (Color)GetValue(SearchDialogClearButtonPressedTextColorProperty);

        internal Color SearchDialogClearButtonPressedBorderColor => (Color)GetValue(SearchDialogClearButtonPressedBorderColorProperty);

        internal Color SearchDialogClearButtonDisabledBackgroundColor => (Color)GetValue(SearchDialogClearButtonDisabledBackgroundColorProperty);

        internal Color SearchDialogClearButtonDisabledTextColor => (Color)GetValue(SearchDialogClearButtonDisabledTextColorProperty);

        internal Color SearchDialogClearButtonDisabledBorderColor => (Color)GetValue(SearchDialogClearButtonDisabledBorderColorProperty);

        internal Color SearchDialogSearchButtonNormalBackgroundColor => (Color)GetValue(SearchDialogSearchButtonNormalBackgroundColorProperty);

        internal Color SearchDialogSearchButtonNormalBorderColor => (Color)GetValue(SearchDialogSearchButtonNormalBorderColorProperty);

        internal Color SearchDialogSearchButtonHoverBackgroundColor => (Color)GetValue(SearchDialogSearchButtonHoverBackgroundColorProperty);

        internal Color SearchDialogSearchButtonHoverTextColor => (Color)GetValue(SearchDialogSearchButtonHoverTextColorProperty);

        internal Color SearchDialogSearchButtonHoverBorderColor => (Color)GetValue(SearchDialogSearchButtonHoverBorderColorProperty);

        internal Color SearchDialogSearchButtonPressedBackgroundColor => (Color)GetValue(SearchDialogSearchButtonPressedBackgroundColorProperty);

        internal Color SearchDialogSearchButtonPressedTextColor => (Color)GetValue(SearchDialogSearchButtonPressedTextColorProperty);

        internal Color SearchDialogSearchButtonPressedBorderColor => (Color)GetValue(SearchDialogSearchButtonPressedBorderColorProperty);

        internal Color SearchDialogSearchButtonDisabledBackgroundColor => (Color)GetValue(SearchDialogSearchButtonDisabledBackgroundColorProperty);

        internal Color SearchDialogSearchButtonDisabledBorderColor => (Color)GetValue(SearchDialogSearchButtonDisabledBorderColorProperty);

        internal Color SearchDialogPreviousSearchButtonNormalBackgroundColor => (Color)GetValue(SearchDialogPreviousSearchButtonNormalBackgroundColorProperty);

        internal Color SearchDialogPreviousSearchButtonNormalBorderColor => (Color)GetValue(SearchDialogPreviousSearchButtonNormalBorderColorProperty);

        internal Color SearchDialogPreviousSearchButtonHoverBackgroundColor => (Color)GetValue(SearchDialogPreviousSearchButtonHoverBackgroundColorProperty);

        internal Color SearchDialogPreviousSearchButtonHoverTextColor => (Color)GetValue(SearchDialogPreviousSearchButtonHoverTextColorProperty);

        internal Color SearchDialogPreviousSearchButtonHoverBorderColor => (Color)GetValue(SearchDialogPreviousSearchButtonHoverBorderColorProperty);

        internal Color SearchDialogPreviousSearchButtonPressedBackgroundColor => (Color)GetValue(SearchDialogPreviousSearchButtonPressedBackgroundColorProperty);

        internal Color SearchDialogPreviousSearchButtonPressedTextColor => (Color)GetValue(SearchDialogPreviousSearchButtonPressedTextColorProperty);

        internal Color SearchDialogPreviousSearchButtonPressedBorderColor => (Color)GetValue(SearchDialogPreviousSearchButtonPressedBorderColorProperty);

        internal Color SearchDialogPreviousSearchButtonDisabledBackgroundColor => (Color)GetValue(SearchDialogPreviousSearchButtonDisabledBackgroundColorProperty);

        internal Color SearchDialogPreviousSearchButtonDisabledTextColor => (Color)GetValue(SearchDialogPreviousSearchButtonDisabledTextColorProperty);

        internal Color SearchDialogPreviousSearchButtonDisabledBorderColor => (Color)GetValue(SearchDialogPreviousSearchButtonDisabledBorderColorProperty);

        internal Color SearchDialogNextSearchButtonNormalBackgroundColor => (Color)GetValue(SearchDialogNextSearchButtonNormalBackgroundColorProperty);

        internal Color SearchDialogNextSearchButtonNormalBorderColor => (Color)GetValue(SearchDialogNextSearchButtonNormalBorderColorProperty);

        internal Color SearchDialogNextSearchButtonHoverBackgroundColor => (Color)GetValue(SearchDialogNextSearchButtonHoverBackgroundColorProperty);

        internal Color SearchDialogNextSearchButtonHoverTextColor => (Color)GetValue(SearchDialogNextSearchButtonHoverTextColorProperty);

        internal Color SearchDialogNextSearchButtonHoverBorderColor => (Color)GetValue(SearchDialogNextSearchButtonHoverBorderColorProperty);

        internal Color SearchDialogNextSearchButtonPressedBackgroundColor => (Color)GetValue(SearchDialogNextSearchButtonPressedBackgroundColorProperty);

        internal Color SearchDialogNextSearchButtonPressedTextColor => (Color)GetValue(SearchDialogNextSearchButtonPressedTextColorProperty);

        internal Color SearchDialogNextSearchButtonPressedBorderColor => (Color)GetValue(SearchDialogNextSearchButtonPressedBorderColorProperty);

        internal Color SearchDialogNextSearchButtonDisabledBackgroundColor => (Color)GetValue(SearchDialogNextSearchButtonDisabledBackgroundColorProperty);

        internal Color SearchDialogNextSearchButtonDisabledTextColor => (Color)GetValue(SearchDialogNextSearchButtonDisabledTextColorProperty);

        internal Color SearchDialogNextSearchButtonDisabledBorderColor => (Color)GetValue(SearchDialogNextSearchButtonDisabledBorderColorProperty);
        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchDialog"/> class.
        /// </summary>
        public SearchDialog()
        {
            // Must be set before InitializeComponent, because CreateAutomationId prefixes every
            // automation id with it.
            name = "SearchDialog";
            // Theme resources are initialized before any control is built, since
            // InitializeComponent reads the color properties by value when it creates the labels,
            // separator and visual states.
            ApplyDynamicStyles();
            // Creates all child controls and assigns the fields listed in its MemberNotNull
            // attribute; every later step in the constructor works on them.
            InitializeComponent();
            CreateButtonIconStyle();
            // Matches the 437 width requested for the border.
            WidthRequest = 437;
            // The border built in InitializeComponent becomes the visible content; the grid it
            // wraps holds the rest of the layout.
            Content = searchDialogBorder;
            
            if(closeButton != null)
            {
                // Closing clears search state and hides the dialog through Close.
                closeButton.Clicked += CloseButton_Clicked;
            }
            
            // Initialize commands
            SearchCommand = new Command(SearchText);
            // SearchCommand, created just above, runs the parameterless SearchText overload, which
            // reads the entry; ClearTextCommand empties the entry and disables navigation.
            ClearTextCommand = new Command(ClearText);
            // Navigation is allowed only when a result exists with at least two matches. Example:
            // TotalMatchesCount 1 gives false and both buttons stay disabled; 3 gives true.
            GoToPreviousMatchCommand = new Command(
                GoToPreviousMatch,
                () => SearchResult is not null && SearchResult.TotalMatchesCount > 1);
            // Same predicate as the previous command, so both buttons enable and disable together
            // whenever ChangeCanExecute is raised.
            GoToNextMatchCommand = new Command(
                GoToNextMatch,
                () => SearchResult is not null && SearchResult.TotalMatchesCount > 1);
                
            // Assign commands to buttons
            if(searchButton != null)
            {
                // A command bound to a button also drives the button's enabled state through the
                // command's can-execute result.
                searchButton.Command = SearchCommand;
            }
            
            if(clearButton != null)
            {
                clearButton.Command = ClearTextCommand;
            }

            // These assignments are repeated in ClearText and TextEntry_TextChanged, because those
            // methods create new command instances that the buttons would not otherwise see.
            if (previousSearchButton != null)
            {
                previousSearchButton.Command = GoToPreviousMatchCommand;
            }
            
            if(nextSearchButton != null)
            {
                nextSearchButton.Command = GoToNextMatchCommand;
            }

            // Hooks the entry's TextChanged and Completed events; it runs after
            // InitializeComponent so TextEntry exists.
            OnInitialized();
            // Subscribed last, so property changes made during construction do not reach the
            // handler.
            PropertyChanged += SearchDialog_PropertyChanged;
        }

        #endregion

        #region SearchDialog
        /// <summary>
        /// Moves keyboard focus to the entry each time the dialog becomes visible.
        /// </summary>
        private void SearchDialog_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsVisible) && this.IsVisible)
            {
                // Dispatched with a 100 ms delay, so focus is requested after the visibility
                // change has been handled rather than inside the PropertyChanged callback.
                this.Dispatcher.Dispatch(
                    async () =>
                    {
                        // ConfigureAwait(true) resumes on the dispatcher's context, where Focus is
                        // called.
                        await Task.Delay(100).ConfigureAwait(true);
                        TextEntry?.Focus();
                    });
            }
        }

        /// <summary>
        /// Initializes the layout of <see cref="SearchDialog"/>.
        /// </summary>
        [MemberNotNull(nameof(searchGrid), nameof(closeButton), nameof(bodyGrid), nameof(TextEntry), nameof(TextBox), nameof(clearButton), nameof(separator), nameof(searchLayoutGrid),nameof(searchButton), nameof(searchBusyIndicator), nameof(SearchView), nameof(previousSearchButton), nameof(nextSearchButton), nameof(searchStatusLabel), nameof(errorTextLabel),nameof(SearchCount),nameof(searchCheckBox), nameof(searchDialogBorder))]
        void InitializeComponent()
        {
            searchGrid = new Grid()
            {
                Padding = new Thickness(24, 24, 24, 27),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            searchGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            searchGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            searchGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            Grid searchTextGrid = new Grid()
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                    },
                HeightRequest = 32,

            };
            Label searchLabel = new Label()
            {
                Text = CalvaRoResources.GetLocalizedString("SearchPlaceholder"),
                WidthRequest = ToolbarConstants.SearchDialogLabelWidthRequest,
                TextColor = SearchDialogTitleTextColor,
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 24,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            closeButton = new MaterialIconButton()
            {
                Text = "\uE70B",
                FontAutoScalingEnabled = false,
                FontSize = 24,
                HeightRequest = 40,
                WidthRequest = 40,
                Padding = 2,
                AutomationId = CreateAutomationId("CloseButtonIcon"),
            };
            searchTextGrid.Add(searchLabel);
            searchTextGrid.Add(closeButton);
            searchGrid.Add(searchTextGrid, 0, 0);

            bodyGrid = new Grid()
            {
                Margin = new Thickness(0, 16, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height =24 },

                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
            };
            TextEntry = new CustomizedEntry()
            {
                FontSize = 16,
                FontAutoScalingEnabled = false,
                AutomationId = CreateAutomationId("Entry"),
                
            };

            SfTextInputLayout inputLayout = new SfTextInputLayout
            {
                Content = TextEntry,
                WidthRequest = 297,
                HeightRequest = 40,
                ShowHint=false,
                ContainerType=ContainerType.Filled,
                ReserveSpaceForAssistiveLabels=false,
                InputViewPadding=new Thickness(15,0,0,0)
                

            };
            TextBox = inputLayout;

            var visualStateGroup = new VisualStateGroupList();

            var commonGroup = new VisualStateGroup
            {
                Name = "CommonStates"
            };

            var normalState = new VisualState
            {
                Name = "Normal"
            };
            normalState.Setters.Add(new Setter
            {
                Property = SfTextInputLayout.StrokeProperty,
                Value = SearchDialogTextEntryNormalColor
            });

            var focusedState = new VisualState
            {
                Name = "Focused"
            };
            focusedState.Setters.Add(new Setter
            {
                Property = SfTextInputLayout.StrokeProperty,
                Value = SearchDialogTextEntryFocusedColor
            });

            commonGroup.States.Add(normalState);
            commonGroup.States.Add(focusedState);

            visualStateGroup.Add(commonGroup);

            var style = new Style(typeof(SfTextInputLayout))
            {
                Setters =
                     {
                         new Setter
                         {
                             Property = VisualStateManager.VisualStateGroupsProperty,
                             Value = visualStateGroup
                         }
                     }
            };

            Resources = new ResourceDictionary { style };
            TextBox.Style = style;
            
            clearButton = new MaterialIconButton
            {
                Margin=new Thickness(0,0,4,3),
                Text = "\uE70B",
                FontAutoScalingEnabled = false,
                HeightRequest = 32,
                Padding = 2,
                FontSize = 18,
                AutomationId = CreateAutomationId("ClearButton"),
            };

            separator = new()
            {
                Fill = SearchDialogSeparatorRectangleColor,
                HeightRequest = 24,
                WidthRequest = 2,
            };

            searchLayoutGrid = new Grid()
            {
                WidthRequest = 74,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto},
                    new ColumnDefinition { Width = GridLength.Star},
                },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(4, 0, 0, 0),
            };
            searchButton = new MaterialIconButton
            {
                Text = "\uE715",
                Margin=new Thickness(0,0,0,3),
                FontSize=18,
                FontAutoScalingEnabled = false,
                HeightRequest = 32,
                Padding = 2,
                AutomationId = CreateAutomationId("SearchButton"),
            };
            searchBusyIndicator = new()
            {
                IsVisible = false,
                HeightRequest = 16,
                WidthRequest = 16,
            };
            searchLayoutGrid.Add(clearButton, 0,0);
            searchLayoutGrid.Add(separator, 1,0);
            searchLayoutGrid.Add(searchButton, 2,0);
            searchLayoutGrid.Add(searchBusyIndicator,2,0);
            TextBox.TrailingView = searchLayoutGrid;

            SearchView = new HorizontalStackLayout
            {
                Margin= new Thickness(4, 0, 0, 0),
                HeightRequest= 40,
                Spacing= 4,
                VerticalOptions=LayoutOptions.Start,
                Children =
                {
                    (previousSearchButton = new MaterialIconButton
                    {
                        Text = "\uE707",
                        FontAutoScalingEnabled = false,
                        HeightRequest = 40,
                        FontSize = 24,
                        AutomationId = CreateAutomationId("PreviousSearchButton"),
                    }),
                    (nextSearchButton = new MaterialIconButton
                    {
                        Text = "\uE706",
                        FontAutoScalingEnabled = false,
                        HeightRequest = 40,
                        FontSize = 24,
                        AutomationId = CreateAutomationId("NextSearchButton"),
                    })
                },
            };            
            searchStatusLabel = new()
            {
                Text = " ",
                FontSize = 12,
                IsVisible = false,
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions=LayoutOptions.Start,
                Margin=new Thickness(0,0,0,4)
            };

            errorTextLabel = new()
            {
                Padding = new Thickness(15,4,0,0),
                Text = "",
                FontAutoScalingEnabled = false,
                IsVisible = false,
                FontSize = 12,
                VerticalOptions = LayoutOptions.Start,

            };

            bodyGrid.Add(errorTextLabel, 0, 1);
            bodyGrid.Add(TextBox, 0, 0);
            bodyGrid.Add(SearchView, 1, 0);
            bodyGrid.Add(searchStatusLabel, 0, 1);
            searchGrid.Add(bodyGrid,0,1);
            SearchCount = searchStatusLabel;

            HorizontalStackLayout checkBoxStackLayout = new HorizontalStackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Children =
                {
                    (searchCheckBox = new SfCheckBox
                    {
                        Margin = new Thickness(-9,-5,-2,-5),
                        HorizontalOptions=LayoutOptions.Start,
                        AutomationId=CreateAutomationId("MatchCaseCheckBox"),
                    }),
                    new Label()
                    {
                        Text = CalvaRoResources.GetLocalizedString("MatchCase"),
                        WidthRequest = 330,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 16,
                        FontAutoScalingEnabled = false,
                        TextColor = SearchDialogMatchCaseLabelTextColor,
                        LineBreakMode = LineBreakMode.TailTruncation
                    }
                },

            };
            searchCheckBox.SetBinding(SfCheckBox.IsCheckedProperty, BindingHelper.CreateBinding<SearchDialog, bool>("IsMatchCase", (dialog) => dialog.IsMatchCase, (dialog, value) => { dialog.IsMatchCase = value; }, source: this));
            searchGrid.Add(checkBoxStackLayout, 0, 2);

            searchDialogBorder = new CustomBorder
            {
                Stroke = Colors.Transparent,
                StrokeShape = new MauiInlines.RoundRectangle
                {
                    CornerRadius = 16
                },
                StrokeThickness = 1,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Shadow=new Shadow
                {
                    Brush = Color.FromArgb("#000000"),
                    Offset = new Microsoft.Maui.Graphics.Point(0,0),
                    Radius = 16,
                    Opacity = 0.3f
                },
                HeightRequest = 188,
                WidthRequest = 437,
            };
            searchDialogBorder.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
            searchDialogBorder.LiquidGlassCornerRadius = 34;
            ApplyDialogStyle();
            searchDialogBorder.Content = searchGrid;
        }
        #endregion

        /// <summary>
        /// Copies the current theme colors onto the child controls and restores the outlined
        /// text-box look. It runs at the end of InitializeComponent and from
        /// OnLiquidGlassEffectChanged when the glass effect turns off; a later theme change reaches
        /// the buttons only when it runs again.
        /// </summary>
        internal void ApplyDialogStyle()
        {
            // Every control is null-checked, so the method can run on a partly built dialog.
            if (TextEntry != null)
            {
                TextEntry.TextColor = SearchDialogTextEntryTextColor;
            }
            if (searchDialogBorder != null)
            { 
            // Replaced with Colors.Transparent by ApplyLiquidGlassStyle.
            searchDialogBorder.BackgroundColor = SearchDialogBackgroundColor;
            }
            
            if (closeButton != null)
            {
                // Pushes the close button to the right of the title row, opposite the
                // start-aligned title label.
                closeButton.HorizontalOptions = LayoutOptions.End;
                // Sets text, background and border colors for the normal, hover, pressed and
                // disabled states from the close-button group.
                closeButton.NormalTextColor = SearchDialogCloseButtonTextColor;
                closeButton.NormalBackgroundColor = SearchDialogCloseButtonNormalBackgroundColor;
                closeButton.NormalBorderColor = SearchDialogCloseButtonNormalBorderColor;
                closeButton.HoverBackgroundColor = SearchDialogCloseButtonHoverBackgroundColor;
                closeButton.HoverTextColor = SearchDialogCloseButtonHoverTextColor;
                closeButton.HoverBorderColor = SearchDialogCloseButtonHoverBorderColor;
                closeButton.PressedBackgroundColor = SearchDialogCloseButtonPressedBackgroundColor;
                closeButton.PressedTextColor = SearchDialogCloseButtonPressedTextColor;
                closeButton.PressedBorderColor = SearchDialogCloseButtonPressedBorderColor;
                closeButton.DisabledBackgroundColor = SearchDialogCloseButtonDisabledBackgroundColor;
                closeButton.DisabledTextColor = SearchDialogCloseButtonDisabledTextColor;
                closeButton.DisabledBorderColor = SearchDialogCloseButtonDisabledBorderColor;
                // Keeps the 40-unit width set at creation.
                closeButton.WidthRequest = 40;
            }
            
            if (clearButton != null)
            {
                // Same state-color pattern with the clear-button group.
                clearButton.NormalTextColor = SearchDialogClearButtonTextColor;
                clearButton.NormalBackgroundColor = SearchDialogClearButtonNormalBackgroundColor;
                clearButton.NormalBorderColor = SearchDialogClearButtonNormalBorderColor;
                clearButton.HoverBackgroundColor = SearchDialogClearButtonHoverBackgroundColor;
                clearButton.HoverTextColor = SearchDialogClearButtonHoverTextColor;
                clearButton.HoverBorderColor = SearchDialogClearButtonHoverBorderColor;
                clearButton.PressedBackgroundColor = SearchDialogClearButtonPressedBackgroundColor;
                clearButton.PressedTextColor = SearchDialogClearButtonPressedTextColor;
                clearButton.PressedBorderColor = SearchDialogClearButtonPressedBorderColor;
                clearButton.DisabledBackgroundColor = SearchDialogClearButtonDisabledBackgroundColor;
                clearButton.DisabledTextColor = SearchDialogClearButtonDisabledTextColor;
                clearButton.DisabledBorderColor = SearchDialogClearButtonDisabledBorderColor;
                // Centered vertically inside the trailing grid; the width of 32 matches the search
                // button.
                clearButton.VerticalOptions = LayoutOptions.Center;
                clearButton.WidthRequest = 32;
            }           
            
            if (searchButton != null)
            {
                // Same pattern with the search-button group, whose disabled text color is
                // SearchDialogSearchButtonDisabledTextColor.
                searchButton.NormalTextColor = SearchDialogSearchButtonTextColor;
                searchButton.NormalBackgroundColor = SearchDialogSearchButtonNormalBackgroundColor;
                searchButton.NormalBorderColor = SearchDialogSearchButtonNormalBorderColor;
                searchButton.HoverBackgroundColor = SearchDialogSearchButtonHoverBackgroundColor;
                searchButton.HoverTextColor = SearchDialogSearchButtonHoverTextColor;
                searchButton.HoverBorderColor = SearchDialogSearchButtonHoverBorderColor;
                searchButton.PressedBackgroundColor = SearchDialogSearchButtonPressedBackgroundColor;
                searchButton.PressedTextColor = SearchDialogSearchButtonPressedTextColor;
                searchButton.PressedBorderColor = SearchDialogSearchButtonPressedBorderColor;
                searchButton.DisabledBackgroundColor = SearchDialogSearchButtonDisabledBackgroundColor;
                searchButton.DisabledTextColor = SearchDialogSearchButtonDisabledTextColor;
                searchButton.DisabledBorderColor = SearchDialogSearchButtonDisabledBorderColor;
                // Vertically centered and pushed to the end of the last trailing column, the cell
                // it shares with the busy indicator.
                searchButton.VerticalOptions = LayoutOptions.Center;
                searchButton.HorizontalOptions = LayoutOptions.End;
                searchButton.WidthRequest = 32;
            }

            // Spinner colors only; its visibility is handled by ShowBusyIndicator and
            // HideBusyIndicator.
            if(searchBusyIndicator != null)
            {
                searchBusyIndicator.BackgroundColor = SearchDialogSearchBusyIndicatorBackgroundColor;
                searchBusyIndicator.Color = SearchDialogSearchBusyIndicatorColor;
            }

            if (previousSearchButton != null)
            {
                previousSearchButton.NormalTextColor = SearchDialogPreviousSearchButtonTextColor;
                // The disabled text color matters for these buttons, which are disabled whenever
                // their commands' can-execute checks return false.
                previousSearchButton.DisabledTextColor = SearchDialogPreviousSearchButtonDisabledTextColor;
                previousSearchButton.NormalBackgroundColor = SearchDialogPreviousSearchButtonNormalBackgroundColor;
                previousSearchButton.NormalBorderColor = SearchDialogPreviousSearchButtonNormalBorderColor;
                previousSearchButton.HoverBackgroundColor = SearchDialogPreviousSearchButtonHoverBackgroundColor;
                previousSearchButton.HoverTextColor = SearchDialogPreviousSearchButtonHoverTextColor;
                previousSearchButton.HoverBorderColor = SearchDialogPreviousSearchButtonHoverBorderColor;
                previousSearchButton.PressedBackgroundColor = SearchDialogPreviousSearchButtonPressedBackgroundColor;
                previousSearchButton.PressedTextColor = SearchDialogPreviousSearchButtonPressedTextColor;
                previousSearchButton.PressedBorderColor = SearchDialogPreviousSearchButtonPressedBorderColor;
                previousSearchButton.DisabledBackgroundColor = SearchDialogPreviousSearchButtonDisabledBackgroundColor;
                previousSearchButton.DisabledBorderColor = SearchDialogPreviousSearchButtonDisabledBorderColor;
                previousSearchButton.WidthRequest = 40;
            }           
            
            // Mirrors the previous button, using the next-button group.
            if (nextSearchButton != null)
            {
                nextSearchButton.NormalTextColor = SearchDialogNextSearchButtonTextColor;
                nextSearchButton.DisabledTextColor = SearchDialogNextSearchButtonDisabledTextColor;
                nextSearchButton.NormalBackgroundColor = SearchDialogNextSearchButtonNormalBackgroundColor;
                nextSearchButton.NormalBorderColor = SearchDialogNextSearchButtonNormalBorderColor;
                nextSearchButton.HoverBackgroundColor = SearchDialogNextSearchButtonHoverBackgroundColor;
                nextSearchButton.HoverTextColor = SearchDialogNextSearchButtonHoverTextColor;
                nextSearchButton.HoverBorderColor = SearchDialogNextSearchButtonHoverBorderColor;
                nextSearchButton.PressedBackgroundColor = SearchDialogNextSearchButtonPressedBackgroundColor;
                nextSearchButton.PressedTextColor = SearchDialogNextSearchButtonPressedTextColor;
                nextSearchButton.PressedBorderColor = SearchDialogNextSearchButtonPressedBorderColor;
                nextSearchButton.DisabledBackgroundColor = SearchDialogNextSearchButtonDisabledBackgroundColor;
                nextSearchButton.DisabledBorderColor = SearchDialogNextSearchButtonDisabledBorderColor;
                nextSearchButton.WidthRequest = 40;
            }

            // Status and error label colors are reapplied here; the title and match-case labels
            // keep the colors read at creation.
            if (searchStatusLabel != null)
            {
                searchStatusLabel.TextColor = SearchDialogStatusLabelTextColor;
            }
            if (errorTextLabel != null)
            {
                errorTextLabel.TextColor = SearchDialogErrorTextColor;
            }
            // Only the unchecked color is set here; the checked color is set by
            // ApplyLiquidGlassStyle.
            if (searchCheckBox != null)
            {
                searchCheckBox.UncheckedColor = SearchDialogCheckboxUncheckedColor;
            }
            // Restores the outlined look that ApplyLiquidGlassStyle removes: small corner radius,
            // visible stroke, stroke widths of 2 when focused and 1 otherwise, and a transparent
            // container.
            if (TextBox != null)
            {
                TextBox.OutlineCornerRadius = 3.5;
                TextBox.Stroke = Color.FromRgba("#49454F");
                TextBox.FocusedStrokeThickness = 2;
                TextBox.UnfocusedStrokeThickness = 1;
                TextBox.ContainerBackground = Colors.Transparent;
            }
        }

        /// <summary>
        /// Turns the panel transparent for the glass effect and gives the text box a rounded,
        /// strokeless, filled look from LiquidGlassConstants.
        /// </summary>
        internal void ApplyLiquidGlassStyle()
        {
            if(searchDialogBorder != null)
            {
                // Both the border and the inner grid lose their background color; ApplyDialogStyle
                // sets the border's color again but not the grid's.
                searchDialogBorder.BackgroundColor = Colors.Transparent;
            }
            if(searchGrid != null)
            {
                searchGrid.BackgroundColor = Colors.Transparent;
            }
            // The checked color is set only here; ApplyDialogStyle does not set it back.
            if (searchCheckBox != null)
            {
                searchCheckBox.CheckedColor = LiquidGlassConstants.CheckBoxCheckedColor;
            }
            if (TextBox != null)
            {
                // Corner radius 24 with zero stroke widths in both states, so focus no longer
                // changes the outline.
                TextBox.OutlineCornerRadius = 24;
                TextBox.ContainerBackground = LiquidGlassConstants.InputBoxBackgroundColor;
                TextBox.Stroke = Colors.Transparent;
                TextBox.UnfocusedStrokeThickness = 0;
                TextBox.FocusedStrokeThickness = 0;
            }
        }              

        /// <summary>
        /// Handler for the border's glass-effect change: true applies the glass style and false
        /// reapplies the regular dialog style.
        /// </summary>
        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            // Returns only when neither the grid nor the border exists; with either present, the
            // styling methods null-check each control themselves.
            if (searchGrid == null && searchDialogBorder == null)
            {
                return;
            }
            if (enabled)
            {
                ApplyLiquidGlassStyle();
            }
            else
            {
                ApplyDialogStyle();
            }                
        }

        /// <summary>
        /// Runs from the clear button: disables navigation, empties the entry, refocuses it and
        /// blanks the status text.
        /// </summary>
        private void ClearText()
        {
            // With the buttons created, the predicate "button == null" is false, so these commands
            // report they cannot run and both navigation buttons stay disabled until
            // TextEntry_TextChanged installs the match-count predicates again.
            GoToPreviousMatchCommand = new Command(
               GoToPreviousMatch,
               () => previousSearchButton == null);
            GoToNextMatchCommand = new Command(
                GoToNextMatch,
                () => nextSearchButton == null);
            // The buttons must be pointed at the new instances, otherwise they would keep the
            // previous command and its predicate.
            if (previousSearchButton != null)
            {
                previousSearchButton.Command = GoToPreviousMatchCommand;
            }                
            
            if (nextSearchButton != null)
            {
                nextSearchButton.Command = GoToNextMatchCommand;
            }

            // Makes the buttons query the new predicates at once.
            GoToPreviousMatchCommand.ChangeCanExecute();
            GoToNextMatchCommand.ChangeCanExecute();
            if (TextEntry != null)
            {
                // Clearing the text also reaches TextEntry_TextChanged if the entry raises
                // TextChanged, which hides the clear and search buttons. currentSearchText and
                // SearchResult are left as they were, so searching the same text again steps to
                // the next match rather than starting over.
                TextEntry.Text = "";
            }

            // Focus is requested after a 100 ms delay on the dispatcher, the same way as when the
            // dialog becomes visible.
            this.Dispatcher.Dispatch(
                async () =>
                {
                    await Task.Delay(100).ConfigureAwait(true);
                    TextEntry?.Focus();
                });

            if(searchStatusLabel != null)
            {
                // Set to an empty string here, while ClearStatus uses a single space and also
                // hides the label.
                searchStatusLabel.Text = "";
            }
        }

        /// <summary>
        /// Target of SearchCommand: hides any error and passes the entry text to
        /// SearchText(string); a null text is skipped.
        /// </summary>
        private void SearchText()
        {
            if (errorTextLabel != null)
            {
                errorTextLabel.IsVisible = false;
            }
            if (TextEntry?.Text != null)
            {
                SearchText(TextEntry.Text);
            }

        }

        /// <summary>
        /// Shows the no-match state and, with a screen reader on, announces it first. It is async
        /// void, so callers continue while the announcement delay runs. GoToNextMatch and
        /// GoToPreviousMatch call it when an end of the matches is reached.
        /// </summary>
        internal async void NotifyNoMatchesFound()
        {
            if (SystemServicesHelper.IsScreenReaderOn())
            {
                if (SearchResult is not null)
                {
                    // At the first or last index the announcement says there are no more matches;
                    // otherwise it says none were found. Example: 4 matches with index 3 (equal to
                    // 4 - 1) gives the "no more" text.
                    if (SearchResult.CurrentMatchIndex is 0 || SearchResult.CurrentMatchIndex == SearchResult.TotalMatchesCount - 1)
                    {
                        SemanticScreenReader.Default?.Announce(NoMoreMatchesFoundText);
                    }
                    else
                    {
                        SemanticScreenReader.Default?.Announce(NoMatchesFoundText);
                    }
                }
                else
                {
                    // With no result yet, as before the first page is reported, the announcement
                    // says nothing was found.
                    SemanticScreenReader.Default?.Announce(NoMatchesFoundText);
                }
                // Waits one second after the announcement before the error is shown and focus
                // returns to the entry; without a screen reader there is no wait.
                await Task.Delay(1000).ConfigureAwait(true);
            }
            DispatcherUtils.Dispatch(this, () =>
            {
                if (TextBox != null)
                {
                    // Puts the text box into its error appearance alongside the message set below.
                    TextBox.HasError = true;
                    if (errorTextLabel != null)
                    {
                        // A result with matches means navigation ran past an end, so the "no more"
                        // text is used; with no result or zero matches the "no matches" text is
                        // used. Example: TotalMatchesCount 5 shows the "no more" text; 0 shows the
                        // "no matches" text.
                        if(SearchResult != null && SearchResult.TotalMatchesCount != 0)
                        {
                            errorTextLabel.Text = NoMoreMatchesFoundText;
                        }
                        else
                        {
                            errorTextLabel.Text = NoMatchesFoundText;
                        }
                        errorTextLabel.IsVisible = true;
                    }
                    // The count stays visible at either end, so after stepping to the last of 5
                    // matches the label still reads "5 / 5"; it is hidden when no result exists or
                    // the index is elsewhere.
                    if( SearchResult is null || (SearchResult.CurrentMatchIndex !=0 && SearchResult.CurrentMatchIndex != ( SearchResult.TotalMatchesCount-1)))
                    {
                        HideStatus();
                    }
                }
                TextEntry?.Focus();
            });
        }

        /// <summary>
        /// Forwards the close button's click to Close.
        /// </summary>
        private void CloseButton_Clicked(object? sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// To apply properties after <see cref="SearchDialog"/> initialization.
        /// </summary>
        public void OnInitialized()
        {
            // Guarded for a null entry, though the constructor calls this after
            // InitializeComponent has created it. Completed runs a search; TextChanged only
            // toggles buttons and commands.
            if (TextEntry != null)
            {
                TextEntry.TextChanged += TextEntry_TextChanged;
                TextEntry.Completed += TextEntry_Completed;
            }
        }

        /// <summary>
        /// Joins the dialog's name with the control suffix and strips spaces. Example:
        /// "CloseButtonIcon" gives "SearchDialogCloseButtonIcon".
        /// </summary>
        private string CreateAutomationId(string id)
        {
            string s = this.name + id;
            return s.Replace(" ", "");
        }

        /// <summary>
        /// Pressing Enter in the entry hides the error and searches the sender's text, so a
        /// repeated Enter with unchanged text steps to the next match.
        /// </summary>
        private void TextEntry_Completed(object? sender, EventArgs e)
        {
            if (errorTextLabel != null)
            {
                errorTextLabel.IsVisible = false;
            }
            if (sender is CustomizedEntry searchEntry)
            {
                SearchText(searchEntry.Text);
            }            
        }

        /// <summary>
        /// Chooses between a new search and stepping forward. Example: a first "pdf" calls Search
        /// and stores "pdf"; searching "pdf" again calls GoToNextMatch; changing to "pdfs" searches
        /// anew. Empty or null text does nothing.
        /// </summary>
        private void SearchText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (currentSearchText != text)
                {
                    Search(text);
                    // Stored when Search returns, which happens at its first incomplete await or
                    // at its end, before the search has necessarily finished.
                    currentSearchText = text;
                }
                else
                {
                    GoToNextMatch();
                }
            }
        }

        /// <summary>
        /// Steps forward in the current result, updates the count and reports when the end of the
        /// matches is reached.
        /// </summary>
        private void GoToNextMatch()
        {
            if (errorTextLabel != null)
            {
                errorTextLabel.IsVisible = false;
            }
            // Without a result nothing moves, and UpdateStatus then does nothing either.
            SearchResult?.GoToNextMatch();
            UpdateStatus();
            if (SearchResult != null)
            {
                // Reaching the last index, or a result with zero matches, triggers the no-match
                // message. Example: with 3 matches, moving to index 2 (equal to 3 - 1) shows the
                // "no more matches" text while the count reads "3 / 3".
                if (SearchResult.CurrentMatchIndex == SearchResult.TotalMatchesCount - 1 || SearchResult.TotalMatchesCount == 0)
                {                    
                    NotifyNoMatchesFound();
                }
            }
        }

        /// <summary>
        /// Steps backward and reports when the first match is reached.
        /// </summary>
        private void GoToPreviousMatch()
        {
            if (errorTextLabel != null)
            {
                errorTextLabel.IsVisible = false;
            }
            SearchResult?.GoToPreviousMatch();
            UpdateStatus();
            if(SearchResult != null)
            {
                // Index 0 triggers the "no more" message; the count stays visible, since
                // NotifyNoMatchesFound hides it only away from the ends.
                if(SearchResult.CurrentMatchIndex == 0)
                {
                    NotifyNoMatchesFound();
                }
            }
        }

        /// <summary>
        /// Turns the result's zero-based index into a one-based position for the status label.
        /// Example: index 0 of 4 shows "1 / 4"; a result with no matches shows "0 / 0".
        /// </summary>
        private void UpdateStatus()
        {
            // Read once: the search thread calls this while Clear sets the result to null on the UI thread.
            var result = SearchResult;
            if (result != null)
            {
                int currentMatch = 0;
                // The index is not used when there are no matches, so the label shows 0 rather
                // than index plus one.
                if (result.TotalMatchesCount > 0)
                {
                    currentMatch = result.CurrentMatchIndex + 1;
                }

                int totalMatches = result.TotalMatchesCount;
                // The numbers are computed before dispatching, so the label shows the values read
                // at the time of the call.
                this.Dispatcher.Dispatch(() =>
                {
                    // Not once the dialog is cleared (as on an unload) since the call.
                    if (searchStatusLabel != null && SearchResult != null)
                    {
                        searchStatusLabel.Text = "" + currentMatch + " / " + totalMatches;
                    }
                });
            }
        }

        /// <summary>
        /// Resets the label to a single space, its initial text, and hides it; Clear uses it.
        /// </summary>
        private void ClearStatus()
        {
            if (searchStatusLabel != null)
            {
                searchStatusLabel.Text = " ";
                searchStatusLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// Starts a search for the text. It is async void: the caller resumes at the first
        /// incomplete await, and results arrive through SearchHelperTextSearchProgress rather than
        /// a return value.
        /// </summary>
        async void Search(string text)
        {
            // Re-evaluates navigation before the new search; SearchResult still holds the previous
            // result until the first page of this search is reported.
            RefreshNavigation();
            // Unfocuses the entry, swaps the search button for the spinner and shows the status
            // label on the UI thread.
            this.Dispatcher.Dispatch(() =>
            {
                TextBox?.Unfocus();
                ShowBusyIndicator();
                ShowStatus();
            });
            // Match case is the only option passed; otherwise the search uses None.
            TextSearchOptions searchOption = TextSearchOptions.None;
            if (IsMatchCase)
            {
                searchOption = TextSearchOptions.MatchCase;
            }
            if (SearchHelper != null)
            {
                // Subscribing before the await lets the handler see the first progress event. The
                // handler detaches itself after the last page, and Clear also detaches it.
                SearchHelper.TextSearchProgress += SearchHelperTextSearchProgress;
                await SearchHelper.SearchTextAsync(text, searchOption);
            }

            // Restores the search button after the helper's task completes, or at once when no
            // helper is set, in which case no result is produced.
            this.Dispatcher.Dispatch(HideBusyIndicator);
        }

        /// <summary>
        /// Receives page-by-page progress from SearchHelper, which can arrive off the UI thread, so
        /// every UI change goes through dispatched methods.
        /// </summary>
        private void SearchHelperTextSearchProgress(object? sender, TextSearchProgressEventArgs e)
        {
            // A null argument is ignored.
            if (e == null)
            {                
                return;
            }
            // The match count is read from the event's result on every page.
            int totalMatches = e.SearchResult.TotalMatchesCount;
            // The result is taken only from the first page's event; later events do not replace
            // the field.
            if(e.TotalPagesSearched == 1)
            {
                SearchResult = e.SearchResult;
            }
            // When the pages searched reach the helper's page count, the search is over: the
            // handler detaches and, with zero matches, raises NoMatchesFound. Example: with 12
            // pages, the event carrying TotalPagesSearched 12 ends it.
            if (SearchHelper != null && e.TotalPagesSearched == SearchHelper.PageCount)
            {
                SearchHelper.TextSearchProgress -= SearchHelperTextSearchProgress;
                if (totalMatches == 0)
                {                    
                    NoMatchesFound?.Invoke(this, EventArgs.Empty);
                }
            }
            // The status is updated on every page, so the total shown follows each page's report.
            UpdateStatus();
            // Navigation is refreshed when a new result is taken from the first page, so a result
            // with fewer than two matches disables previous and next. It is also refreshed when
            // there are two or more matches, the case in which the commands report they can run.
            if (totalMatches > 1 || e.TotalPagesSearched == 1)
            {
                RefreshNavigation();
            }
        }

        /// <summary>
        /// Raises CanExecuteChanged for both navigation commands on the dispatcher, since the
        /// progress handler also calls it. It uses the current command instances, so it follows any
        /// replacement made by ClearText or TextEntry_TextChanged.
        /// </summary>
        private void RefreshNavigation()
        {
            this.Dispatcher.Dispatch(() =>
            {
                GoToNextMatchCommand.ChangeCanExecute();
                GoToPreviousMatchCommand.ChangeCanExecute();
            });
        }

        /// <summary>
        /// Shows the count label; Search calls it on the UI thread.
        /// </summary>
        private void ShowStatus()
        {
            if (searchStatusLabel != null)
            {
                searchStatusLabel.IsVisible = true;
            }
        }

        /// <summary>
        /// Hides the count label without changing its text; NotifyNoMatchesFound calls it when the
        /// index is away from the ends of the matches.
        /// </summary>
        public void HideStatus()
        {
            if (searchStatusLabel != null)
            {
                searchStatusLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// Stops and hides the spinner and shows the search button in the same cell again; Search
        /// dispatches it when the helper finishes, and Reset calls it directly.
        /// </summary>
        private void HideBusyIndicator()
        {
            if (searchBusyIndicator != null)
            {
                searchBusyIndicator.IsRunning = false;
                searchBusyIndicator.IsVisible = false;
            }
            if (searchButton != null)
            {
                searchButton.IsVisible = true;
            }
        }

        /// <summary>
        /// Shows and starts the spinner and hides the search button that shares its cell.
        /// </summary>
        private void ShowBusyIndicator()
        {
            if (searchBusyIndicator != null)
            {
                searchBusyIndicator.IsVisible = true;
                searchBusyIndicator.IsRunning = true;
            }
            if (searchButton != null)
            {
                searchButton.IsVisible = false;
            }
        }

        /// <summary>
        /// Keeps the trailing buttons and navigation in line with whether the entry has text; it
        /// does not search.
        /// </summary>
        private void TextEntry_TextChanged(object? sender, TextChangedEventArgs e)
        {
            if (errorTextLabel != null)
            {
                // Editing the text clears a no-match message.
                if (errorTextLabel.IsVisible)
                {
                    errorTextLabel.IsVisible = false;
                }
            }
            // Non-empty text shows the clear, separator and search controls and installs the
            // match-count predicates; empty text hides them and disables navigation.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // All five controls must exist before either branch changes anything.
                if (clearButton != null && separator != null && searchLayoutGrid != null && searchButton != null && searchStatusLabel != null)
                {
                    clearButton.IsVisible = true;
                    separator.IsVisible = true;
                    searchButton.IsVisible = true;
                    // New command instances restore the rule that navigation needs a result with
                    // at least two matches, replacing the disabled commands left by ClearText or
                    // by an earlier empty text.
                    GoToPreviousMatchCommand = new Command(
                       GoToPreviousMatch,
                       () => SearchResult is not null && SearchResult.TotalMatchesCount > 1);
                    GoToNextMatchCommand = new Command(
                        GoToNextMatch,
                        () => SearchResult is not null && SearchResult.TotalMatchesCount > 1);

                    // Rebinds the buttons to the new instances.
                    if (previousSearchButton != null)
                    {
                        previousSearchButton.Command = GoToPreviousMatchCommand;
                    }

                    if (nextSearchButton != null)
                    {
                        nextSearchButton.Command = GoToNextMatchCommand;
                    }
                    // Makes the buttons re-query the predicates now rather than on the next
                    // progress event.
                    GoToPreviousMatchCommand.ChangeCanExecute();
                    GoToNextMatchCommand.ChangeCanExecute();
                    // The count label reappears with whatever text it last had.
                    searchStatusLabel.IsVisible = true;
                    searchLayoutGrid.HorizontalOptions = LayoutOptions.End;
                }
            }
            else
            {
                if (clearButton != null && separator != null && searchLayoutGrid != null && searchButton != null && searchStatusLabel != null)
                {
                    clearButton.IsVisible = false;
                    separator.IsVisible = false;
                    searchButton.IsVisible = false;
                    // The predicates compare the buttons with null, which is false once they
                    // exist, so navigation stays disabled while the entry is empty.
                    GoToPreviousMatchCommand = new Command(
                    GoToPreviousMatch,
                    () => previousSearchButton == null);
                    GoToNextMatchCommand = new Command(
                        GoToNextMatch,
                        () => nextSearchButton == null);
                    if (previousSearchButton != null)
                    {
                        previousSearchButton.Command = GoToPreviousMatchCommand;
                    }

                    if (nextSearchButton != null)
                    {
                        nextSearchButton.Command = GoToNextMatchCommand;
                    }
                    GoToPreviousMatchCommand.ChangeCanExecute();
                    GoToNextMatchCommand.ChangeCanExecute();
                    // The count is hidden while nothing is typed.
                    searchStatusLabel.IsVisible = false;
                    searchLayoutGrid.HorizontalOptions = LayoutOptions.End;
                }
            }
        }

        /// <summary>
        /// Detaches from SearchHelper and drops the current result, so later progress events no
        /// longer update this dialog, then resets navigation, status and error state.
        /// </summary>
        internal void Clear()
        {
            if (SearchHelper != null)
            {
                SearchHelper.TextSearchProgress -= SearchHelperTextSearchProgress;
            }
            SearchResult?.Clear();
            SearchResult = null;
            // With SearchResult null, the match-count predicates return false, and this refresh
            // shows both navigation buttons disabled.
            RefreshNavigation();
            ClearStatus();
            // Forgetting the last text makes the next SearchText call start a fresh Search even
            // for the same text, rather than stepping through a cleared result.
            currentSearchText = "";
            if (errorTextLabel != null)
            {
                errorTextLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// This method is called when cross icon is clicked.
        /// </summary>
        public void Close()
        {
            // The order is: focus the text box, clear search state, reset the entry and spinner,
            // hide the dialog, then hide the clear controls.
            TextBox?.Focus();
            Clear();
            Reset();
            // Hiding raises PropertyChanged for IsVisible, but the handler focuses the entry only
            // when the dialog becomes visible.
            this.IsVisible = false;
            // Hidden here explicitly, in addition to the TextChanged handler that Reset's empty
            // text can trigger.
            if (clearButton != null)
            {
                clearButton.IsVisible = false;
            }
            if (separator != null)
            {
                separator.IsVisible = false;
            }
        }

        /// <summary>
        /// Stops the spinner and empties the entry; if TextChanged is raised, the empty entry also
        /// hides the trailing buttons through TextEntry_TextChanged.
        /// </summary>
        private void Reset()
        {
            HideBusyIndicator();
            if (TextEntry != null)
            {
                TextEntry.Text = "";
            }
        }
        /// <summary>
        /// This method is used to create button icon style.
        /// </summary>
        public Style CreateButtonIconStyle()
        {
            // Targets MaterialIconButton: removes the border, sets the icon font, size and
            // padding, centers the icon vertically and clears the background.
            var searchButtonStyle = new Style(typeof(MaterialIconButton))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Button.BorderWidthProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = Button.FontSizeProperty,
                        Value = 18
                    },
                    new Setter
                    {
                        Property = Button.PaddingProperty,
                        Value = 4
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Button.FontFamilyProperty,
                        Value = "MauiMaterialAssets"
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Colors.Transparent
                    },
                },
                Triggers =
                {
                    new Trigger(typeof(MaterialIconButton))
                    {
                        // While the button is enabled, it keeps a transparent background and full
                        // opacity.
                        Property = VisualElement.IsEnabledProperty,
                        Value = true,
                        Setters =
                        {
                            new Setter
                            {
                                Property = VisualElement.BackgroundColorProperty,
                                Value = Colors.Transparent,
                            },
                            new Setter
                            {
                                Property = VisualElement.OpacityProperty,
                                Value = 1,
                            },
                        },
                    },
                    new Trigger(typeof(MaterialIconButton))
                    {
                        Property = VisualElement.IsEnabledProperty,
                        Value = false,
                        Setters =
                        {
                            new Setter
                            {
                                // While the button is disabled, the text uses the search button's
                                // disabled color as read when this style is built.
                                Property = Button.TextColorProperty,
                                Value = SearchDialogSearchButtonDisabledTextColor,
                            },
                        },
                    },
                },
            };
            return searchButtonStyle;
        }

        #region Style Propagation

        /// <summary>
        /// Initializes theme resources under the "CalvaRoTheme" key; the constructor calls it
        /// before building any control.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            this.InitializeThemeResources("CalvaRoTheme");
        }

        /// <inheritdoc />
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Links each color property to its theme resource key with SetDynamicResource, so the
            // property follows the resource when the theme dictionary changes. Controls created
            // earlier keep their copied colors until ApplyDialogStyle runs again.
            this.SetDynamicResource(SearchDialogBackgroundColorProperty, "CalvaRoSearchDialogBackgroundColor");
            this.SetDynamicResource(SearchDialogTextEntryNormalColorProperty, "CalvaRoSearchDialogTextEntryNormalColor");
            this.SetDynamicResource(SearchDialogTextEntryFocusedColorProperty, "CalvaRoSearchDialogTextEntryFocusedColor");
            this.SetDynamicResource(SearchDialogCheckboxUncheckedColorProperty, "CalvaRoSearchDialogCheckboxUncheckedColor");
            this.SetDynamicResource(SearchDialogTitleTextColorProperty, "CalvaRoSearchDialogTitleTextColor");
            this.SetDynamicResource(SearchDialogTextEntryTextColorProperty, "CalvaRoSearchDialogTextEntryTextColor");
            this.SetDynamicResource(SearchDialogErrorTextColorProperty, "CalvaRoSearchDialogErrorTextColor");
            this.SetDynamicResource(SearchDialogCloseButtonTextColorProperty, "CalvaRoSearchDialogCloseButtonTextColor");
            this.SetDynamicResource(SearchDialogClearButtonTextColorProperty, "CalvaRoSearchDialogClearButtonTextColor");
            this.SetDynamicResource(SearchDialogSearchButtonTextColorProperty, "CalvaRoSearchDialogSearchButtonTextColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonTextColorProperty, "CalvaRoSearchDialogPreviousSearchButtonTextColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonTextColorProperty, "CalvaRoSearchDialogNextSearchButtonTextColor");
            this.SetDynamicResource(SearchDialogSearchButtonDisabledTextColorProperty, "CalvaRoSearchDialogSearchButtonDisabledTextColor");
            this.SetDynamicResource(SearchDialogMatchCaseLabelTextColorProperty, "CalvaRoSearchDialogMatchCaseLabelTextColor");
            this.SetDynamicResource(SearchDialogStatusLabelTextColorProperty, "CalvaRoSearchDialogStatusLabelTextColor");
            this.SetDynamicResource(SearchDialogSeparatorRectangleColorProperty, "CalvaRoSearchDialogSeparatorRectangleColor");
            this.SetDynamicResource(SearchDialogSearchBusyIndicatorColorProperty, "CalvaRoSearchDialogSearchBusyIndicatorColor");
            this.SetDynamicResource(SearchDialogSearchBusyIndicatorBackgroundColorProperty, "CalvaRoSearchDialogSearchBusyIndicatorBackgroundColor");
            // Close-button state keys start here; the clear, search, previous and next groups
            // below are mapped in the same normal, hover, pressed and disabled order.
            this.SetDynamicResource(SearchDialogCloseButtonNormalBackgroundColorProperty, "CalvaRoSearchDialogCloseButtonNormalBackgroundColor");
            this.SetDynamicResource(SearchDialogCloseButtonNormalBorderColorProperty, "CalvaRoSearchDialogCloseButtonNormalBorderColor");
            this.SetDynamicResource(SearchDialogCloseButtonHoverBackgroundColorProperty, "CalvaRoSearchDialogCloseButtonHoverBackgroundColor");
            this.SetDynamicResource(SearchDialogCloseButtonHoverTextColorProperty, "CalvaRoSearchDialogCloseButtonHoverTextColor");
            this.SetDynamicResource(SearchDialogCloseButtonHoverBorderColorProperty, "CalvaRoSearchDialogCloseButtonHoverBorderColor");
            this.SetDynamicResource(SearchDialogCloseButtonPressedBackgroundColorProperty, "CalvaRoSearchDialogCloseButtonPressedBackgroundColor");
            this.SetDynamicResource(SearchDialogCloseButtonPressedTextColorProperty, "CalvaRoSearchDialogCloseButtonPressedTextColor");
            this.SetDynamicResource(SearchDialogCloseButtonPressedBorderColorProperty, "CalvaRoSearchDialogCloseButtonPressedBorderColor");
            this.SetDynamicResource(SearchDialogCloseButtonDisabledBackgroundColorProperty, "CalvaRoSearchDialogCloseButtonDisabledBackgroundColor");
            this.SetDynamicResource(SearchDialogCloseButtonDisabledTextColorProperty, "CalvaRoSearchDialogCloseButtonDisabledTextColor");
            this.SetDynamicResource(SearchDialogCloseButtonDisabledBorderColorProperty, "CalvaRoSearchDialogCloseButtonDisabledBorderColor");
            this.SetDynamicResource(SearchDialogClearButtonNormalBackgroundColorProperty, "CalvaRoSearchDialogClearButtonNormalBackgroundColor");
            this.SetDynamicResource(SearchDialogClearButtonNormalBorderColorProperty, "CalvaRoSearchDialogClearButtonNormalBorderColor");
            this.SetDynamicResource(SearchDialogClearButtonHoverBackgroundColorProperty, "CalvaRoSearchDialogClearButtonHoverBackgroundColor");
            this.SetDynamicResource(SearchDialogClearButtonHoverTextColorProperty, "CalvaRoSearchDialogClearButtonHoverTextColor");
            this.SetDynamicResource(SearchDialogClearButtonHoverBorderColorProperty, "CalvaRoSearchDialogClearButtonHoverBorderColor");
            this.SetDynamicResource(SearchDialogClearButtonPressedBackgroundColorProperty, "CalvaRoSearchDialogClearButtonPressedBackgroundColor");
            this.SetDynamicResource(SearchDialogClearButtonPressedTextColorProperty, "CalvaRoSearchDialogClearButtonPressedTextColor");
            this.SetDynamicResource(SearchDialogClearButtonPressedBorderColorProperty, "CalvaRoSearchDialogClearButtonPressedBorderColor");
            this.SetDynamicResource(SearchDialogClearButtonDisabledBackgroundColorProperty, "CalvaRoSearchDialogClearButtonDisabledBackgroundColor");
            this.SetDynamicResource(SearchDialogClearButtonDisabledTextColorProperty, "CalvaRoSearchDialogClearButtonDisabledTextColor");
            this.SetDynamicResource(SearchDialogClearButtonDisabledBorderColorProperty, "CalvaRoSearchDialogClearButtonDisabledBorderColor");
            this.SetDynamicResource(SearchDialogSearchButtonNormalBackgroundColorProperty, "CalvaRoSearchDialogSearchButtonNormalBackgroundColor");
            this.SetDynamicResource(SearchDialogSearchButtonNormalBorderColorProperty, "CalvaRoSearchDialogSearchButtonNormalBorderColor");
            this.SetDynamicResource(SearchDialogSearchButtonHoverBackgroundColorProperty, "CalvaRoSearchDialogSearchButtonHoverBackgroundColor");
            this.SetDynamicResource(SearchDialogSearchButtonHoverTextColorProperty, "CalvaRoSearchDialogSearchButtonHoverTextColor");
            this.SetDynamicResource(SearchDialogSearchButtonHoverBorderColorProperty, "CalvaRoSearchDialogSearchButtonHoverBorderColor");
            this.SetDynamicResource(SearchDialogSearchButtonPressedBackgroundColorProperty, "CalvaRoSearchDialogSearchButtonPressedBackgroundColor");
            this.SetDynamicResource(SearchDialogSearchButtonPressedTextColorProperty, "CalvaRoSearchDialogSearchButtonPressedTextColor");
            this.SetDynamicResource(SearchDialogSearchButtonPressedBorderColorProperty, "CalvaRoSearchDialogSearchButtonPressedBorderColor");
            this.SetDynamicResource(SearchDialogSearchButtonDisabledBackgroundColorProperty, "CalvaRoSearchDialogSearchButtonDisabledBackgroundColor");
            this.SetDynamicResource(SearchDialogSearchButtonDisabledBorderColorProperty, "CalvaRoSearchDialogSearchButtonDisabledBorderColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonNormalBackgroundColorProperty, "CalvaRoSearchDialogPreviousSearchButtonNormalBackgroundColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonNormalBorderColorProperty, "CalvaRoSearchDialogPreviousSearchButtonNormalBorderColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonHoverBackgroundColorProperty, "CalvaRoSearchDialogPreviousSearchButtonHoverBackgroundColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonHoverTextColorProperty, "CalvaRoSearchDialogPreviousSearchButtonHoverTextColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonHoverBorderColorProperty, "CalvaRoSearchDialogPreviousSearchButtonHoverBorderColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonPressedBackgroundColorProperty, "CalvaRoSearchDialogPreviousSearchButtonPressedBackgroundColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonPressedTextColorProperty, "CalvaRoSearchDialogPreviousSearchButtonPressedTextColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonPressedBorderColorProperty, "CalvaRoSearchDialogPreviousSearchButtonPressedBorderColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonDisabledBackgroundColorProperty, "CalvaRoSearchDialogPreviousSearchButtonDisabledBackgroundColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonDisabledTextColorProperty, "CalvaRoSearchDialogPreviousSearchButtonDisabledTextColor");
            this.SetDynamicResource(SearchDialogPreviousSearchButtonDisabledBorderColorProperty, "CalvaRoSearchDialogPreviousSearchButtonDisabledBorderColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonNormalBackgroundColorProperty, "CalvaRoSearchDialogNextSearchButtonNormalBackgroundColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonNormalBorderColorProperty, "CalvaRoSearchDialogNextSearchButtonNormalBorderColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonHoverBackgroundColorProperty, "CalvaRoSearchDialogNextSearchButtonHoverBackgroundColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonHoverTextColorProperty, "CalvaRoSearchDialogNextSearchButtonHoverTextColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonHoverBorderColorProperty, "CalvaRoSearchDialogNextSearchButtonHoverBorderColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonPressedBackgroundColorProperty, "CalvaRoSearchDialogNextSearchButtonPressedBackgroundColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonPressedTextColorProperty, "CalvaRoSearchDialogNextSearchButtonPressedTextColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonPressedBorderColorProperty, "CalvaRoSearchDialogNextSearchButtonPressedBorderColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonDisabledBackgroundColorProperty, "CalvaRoSearchDialogNextSearchButtonDisabledBackgroundColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonDisabledTextColorProperty, "CalvaRoSearchDialogNextSearchButtonDisabledTextColor");
            this.SetDynamicResource(SearchDialogNextSearchButtonDisabledBorderColorProperty, "CalvaRoSearchDialogNextSearchButtonDisabledBorderColor");
        }

        /// <inheritdoc />
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion

        /// <summary>
        /// Sets the border's glass flag; the styles switch in OnLiquidGlassEffectChanged when the
        /// border raises IsLiquidGlassEffectEnabledChanged. With no border the call has no effect.
        /// </summary>
        internal void SetLiquidGlassEffect(bool enabled)
        {
            if (searchDialogBorder != null)
            {
                searchDialogBorder.IsLiquidGlassEffectEnabled = enabled;
            }
        }
    }
}
