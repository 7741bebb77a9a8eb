/*
 * Builds a three-row redaction page picker: header with title and close icon, body with four
 * mutually exclusive radio buttons and a page-range box, and footer with Cancel and Save.
 * OnRadioChecked keeps one radio selected through previousRadioButton and records the choice in
 * SelectedOption. It shows the range box only for SpecificPages. On Save, SaveButton_Clicked fills
 * PagesList from that option (parsing typed ranges with TryParsePageList), raises SaveRequested,
 * then ResetDialog clears the list and CloseRequested fires. Colour properties bind to theme keys
 * in OnControlThemeChanged and reach the controls through ApplyDialogStyle or
 * ApplyLiquidGlassStyle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Themes;
using static Syncfusion.Maui.PdfViewer.CalvaRoExtensions;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Being a Grid, the dialog is itself the layout root: rows 0, 1 and 2 hold the header, body
    /// and footer grids added by the three Build methods.
    /// </summary>
    internal sealed class RedactionPageDialog : Microsoft.Maui.Controls.Grid, INotifyPropertyChanged, IThemeElement
    {
        #region Fields

        Microsoft.Maui.Controls.Label pageRangeLabel;
        Microsoft.Maui.Controls.Entry pageRangeEntry;
        SfTextInputLayout pageRangeBox;
        /// <summary>
        /// Holds the same SfTextInputLayout as pageRangeBox, because CreatePageRangeEntry returns
        /// it and BuildBody stores the result, so style changes through either field affect one
        /// control.
        /// </summary>
        SfTextInputLayout errorLabel;
        Microsoft.Maui.Controls.StackLayout bodyLayout;
        /// <summary>
        /// Read for PageCount (placeholder text, odd/even loops, parse bounds) and PageNumber
        /// (current-page option); the dialog never writes to it.
        /// </summary>
        CalvaRo pdfViewer;
        /// <summary>
        /// Tracks the radio button checked last so OnRadioChecked can uncheck it when another is
        /// chosen; it starts as currentPageRadio because that one is created checked.
        /// </summary>
        SfRadioButton previousRadioButton;
        SfRadioButton currentPageRadio;
        Microsoft.Maui.Controls.Label title;
        SfRadioButton oddPageRadio;
        SfRadioButton evenPageRadio;
        SfRadioButton specificPagesRadio;
        MaterialButton closeButton;
        MaterialButton cancel;
        MaterialButton saveButton;
        Microsoft.Maui.Controls.Grid header;

        /// <summary>
        /// Each colour property below has a fallback default that applies until
        /// OnControlThemeChanged binds it to a theme resource key. The getters further down only
        /// read them, so colours change only through those resources.
        /// </summary>
        private static readonly BindableProperty RedactionPageLabelTextColorProperty = BindableProperty.Create(nameof(RedactionPageLabelTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#1C1B1F"));

        private static readonly BindableProperty ErrorTextColorProperty = BindableProperty.Create(nameof(ErrorTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#FFFF0000"));

        private static readonly BindableProperty EntryBackgroundColorProperty = BindableProperty.Create(nameof(EntryBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#FFE7E0EC"));

        private static readonly BindableProperty EntryTextColorProperty = BindableProperty.Create(nameof(EntryTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#49454F"));

        private static readonly BindableProperty SaveButtonTextColorProperty = BindableProperty.Create(nameof(SaveButtonTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#FFFFFF"));

        private static readonly BindableProperty SaveButtonHoverTextColorProperty = BindableProperty.Create(nameof(SaveButtonHoverTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#FFFFFF"));

        private static readonly BindableProperty SaveButtonPressedTextColorProperty = BindableProperty.Create(nameof(SaveButtonPressedTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#FFFFFF"));

        private static readonly BindableProperty SaveButtonBackgroundColorProperty = BindableProperty.Create(nameof(SaveButtonBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#6750A4"));

        private static readonly BindableProperty SaveButtonHoverBackgroundColorProperty = BindableProperty.Create(nameof(SaveButtonHoverBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromRgba(73, 69, 79, 20));

        private static readonly BindableProperty SaveButtonPressedBackgroundColorProperty = BindableProperty.Create(nameof(SaveButtonPressedBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromRgba(73, 69, 79, 31));

        private static readonly BindableProperty CancelButtonTextColorProperty = BindableProperty.Create(nameof(CancelButtonTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#6750A4"));

        private static readonly BindableProperty CancelButtonHoverTextColorProperty = BindableProperty.Create(nameof(CancelButtonHoverTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#6750A4"));

        private static readonly BindableProperty CancelButtonPressedTextColorProperty = BindableProperty.Create(nameof(CancelButtonPressedTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#6750A4"));

        private static readonly BindableProperty CancelButtonHoverBackgroundColorProperty = BindableProperty.Create(nameof(CancelButtonHoverBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromRgba(103, 80, 164, 20));

        private static readonly BindableProperty CancelButtonPressedBackgroundColorProperty = BindableProperty.Create(nameof(CancelButtonPressedBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromRgba(103, 80, 164, 31));

        private static readonly BindableProperty CloseButtonTextColorProperty = BindableProperty.Create(nameof(CloseButtonTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#49454F"));

        private static readonly BindableProperty CloseButtonHoverTextColorProperty = BindableProperty.Create(nameof(CloseButtonHoverTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#49454F"));

        private static readonly BindableProperty CloseButtonPressedTextColorProperty = BindableProperty.Create(nameof(CloseButtonPressedTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromArgb("#49454F"));

        private static readonly BindableProperty CloseButtonHoverBackgroundColorProperty = BindableProperty.Create(nameof(CloseButtonHoverBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromRgba(73, 69, 79, 20));

        private static readonly BindableProperty CloseButtonPressedBackgroundColorProperty = BindableProperty.Create(nameof(CloseButtonPressedBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(RedactionPageDialog), Microsoft.Maui.Graphics.Color.FromRgba(73, 69, 79, 31));

        #endregion

        #region Property

        /// <summary>
        /// Filled by SaveButton_Clicked and emptied by ResetDialog right after SaveRequested fires,
        /// so a SaveRequested handler must read or copy it during the call. For example, with
        /// OddPages and 5 pages it holds 1, 3, 5 at that moment.
        /// </summary>
        internal List<int> PagesList { get; } = new List<int>();

        /// <summary>
        /// Written only by OnRadioChecked. The constructor checks currentPageRadio before
        /// subscribing to StateChanged, so until a radio changes this holds the enum's default
        /// value.
        /// </summary>
        internal RedactionOption SelectedOption { get; set; }

        #endregion

        /// <summary>
        /// Raised by Save after PagesList is filled; it is raised even when the viewer has no
        /// pages, and then the list is empty.
        /// </summary>
        internal event EventHandler SaveRequested;
        /// <summary>
        /// Raised by the close icon, Cancel, and after every successful Save, always after
        /// ResetDialog has run.
        /// </summary>
        internal event EventHandler CloseRequested;
        #region Constructor
        /// <summary>
        /// The order matters: theme resources are set up first, rows are defined before the
        /// builders place their children by row index, and ApplyDialogStyle runs last because it
        /// only styles controls that already exist.
        /// </summary>
        internal RedactionPageDialog(CalvaRo pdfViewer)
        {
            ApplyDynamicStyles();
            this.pdfViewer = pdfViewer;
            // Fixed 70-unit header and footer rows with an auto-sized body, so showing the range
            // box grows only the middle row.
            this.RowDefinitions.Add(new RowDefinition() { Height = 70 });
            this.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            this.RowDefinitions.Add(new RowDefinition() { Height = 70 });
            // The builders copy colour property values such as RedactionPageLabelTextColor into
            // the labels and radios once here; ApplyDialogStyle does not set those text colours
            // again, so later theme changes do not reach them.
            BuildHeader();
            BuildBody();
            BuildFooter();
            ApplyDialogStyle();
        }
        #endregion

        /// <summary>
        /// Plain reads of the bindable properties; ApplyDialogStyle reads them when it copies
        /// colours onto the buttons and entry.
        /// </summary>
        internal Microsoft.Maui.Graphics.Color RedactionPageLabelTextColor => (Microsoft.Maui.Graphics.Color)GetValue(RedactionPageLabelTextColorProperty);

        internal Microsoft.Maui.Graphics.Color ErrorTextColor => (Microsoft.Maui.Graphics.Color)GetValue(ErrorTextColorProperty);

        internal Microsoft.Maui.Graphics.Color EntryBackgroundColor => (Microsoft.Maui.Graphics.Color)GetValue(EntryBackgroundColorProperty);

        internal Microsoft.Maui.Graphics.Color EntryTextColor => (Microsoft.Maui.Graphics.Color)GetValue(EntryTextColorProperty);

        internal Microsoft.Maui.Graphics.Color SaveButtonTextColor => (Microsoft.Maui.Graphics.Color)GetValue(SaveButtonTextColorProperty);

        internal Microsoft.Maui.Graphics.Color SaveButtonHoverTextColor => (Microsoft.Maui.Graphics.Color)GetValue(SaveButtonHoverTextColorProperty);

        internal Microsoft.Maui.Graphics.Color SaveButtonPressedTextColor => (Microsoft.Maui.Graphics.Color)GetValue(SaveButtonPressedTextColorProperty);

        internal Microsoft.Maui.Graphics.Color SaveButtonBackgroundColor => (Microsoft.Maui.Graphics.Color)GetValue(SaveButtonBackgroundColorProperty);

        internal Microsoft.Maui.Graphics.Color SaveButtonHoverBackgroundColor => (Microsoft.Maui.Graphics.Color)GetValue(SaveButtonHoverBackgroundColorProperty);

        internal Microsoft.Maui.Graphics.Color SaveButtonPressedBackgroundColor => (Microsoft.Maui.Graphics.Color)GetValue(SaveButtonPressedBackgroundColorProperty);

        internal Microsoft.Maui.Graphics.Color CancelButtonTextColor => (Microsoft.Maui.Graphics.Color)GetValue(CancelButtonTextColorProperty);

        internal Microsoft.Maui.Graphics.Color CancelButtonHoverTextColor => (Microsoft.Maui.Graphics.Color)GetValue(CancelButtonHoverTextColorProperty);

        internal Microsoft.Maui.Graphics.Color CancelButtonPressedTextColor => (Microsoft.Maui.Graphics.Color)GetValue(CancelButtonPressedTextColorProperty);

        internal Microsoft.Maui.Graphics.Color CancelButtonHoverBackgroundColor => (Microsoft.Maui.Graphics.Color)GetValue(CancelButtonHoverBackgroundColorProperty);

        internal Microsoft.Maui.Graphics.Color CancelButtonPressedBackgroundColor => (Microsoft.Maui.Graphics.Color)GetValue(CancelButtonPressedBackgroundColorProperty);

        internal Microsoft.Maui.Graphics.Color CloseButtonTextColor => (Microsoft.Maui.Graphics.Color)GetValue(CloseButtonTextColorProperty);

        internal Microsoft.Maui.Graphics.Color CloseButtonHoverTextColor => (Microsoft.Maui.Graphics.Color)GetValue(CloseButtonHoverTextColorProperty);

        internal Microsoft.Maui.Graphics.Color CloseButtonPressedTextColor => (Microsoft.Maui.Graphics.Color)GetValue(CloseButtonPressedTextColorProperty);

        internal Microsoft.Maui.Graphics.Color CloseButtonHoverBackgroundColor => (Microsoft.Maui.Graphics.Color)GetValue(CloseButtonHoverBackgroundColorProperty);

        internal Microsoft.Maui.Graphics.Color CloseButtonPressedBackgroundColor => (Microsoft.Maui.Graphics.Color)GetValue(CloseButtonPressedBackgroundColorProperty);

        #region Methods

        #region UI Methods
        /// <summary>
        /// The title and close icon share one cell of the header grid and are kept apart only by
        /// their Start and End horizontal options.
        /// </summary>
        void BuildHeader()
        {
            this.header = new Microsoft.Maui.Controls.Grid() { Padding = new Microsoft.Maui.Thickness(15, 5, 15, 5) };


            this.title = new Microsoft.Maui.Controls.Label()
            {

                Text = CalvaRoResources.GetLocalizedString("MarkPageRange") ?? "Mark page range",
                FontSize = 24,
                FontFamily = "MauiMaterialAssets",
                FontAutoScalingEnabled = false,
                WidthRequest = 200,
                TextColor = RedactionPageLabelTextColor,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Margin = new Microsoft.Maui.Thickness(5, 0, 0, 0),
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
            };
            CalvaRoExtensions.SetAccessibility(this.title, "Mark page range dialog");
            Microsoft.Maui.Controls.SemanticProperties.SetHeadingLevel(this.title, SemanticHeadingLevel.Level1);
            this.title.Padding = new Microsoft.Maui.Thickness(0, 0, 0, 5);
            // The icon comes from a glyph in the button's icon font; NormalFontSize sets its size
            // and auto-scaling is off so the 70-unit header row still fits it.
            this.closeButton = new MaterialIconButton()
            {
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.End,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Text = "\uE70B",
                NormalFontSize = 24,
                FontAutoScalingEnabled = false,
                CornerRadius = 20,
                Margin = new Microsoft.Maui.Thickness(16, 0, 0, 0),
            };
            CalvaRoExtensions.SetAccessibility(this.closeButton, "Close page range dialog");
            this.closeButton.Clicked += CloseButton_Clicked;
            this.header.Children.Add(this.closeButton);
            this.header.Children.Add(this.title);
            // The header is added to the dialog's children before its row is set; Grid.SetRow only
            // updates an attached property, so the order of these two calls does not matter.
            this.Children.Add(this.header);
            Grid.SetRow(this.header, 0);
        }

        /// <summary>
        /// Close discards any typed range and selection through ResetDialog before the owner is
        /// told to close, so reopening starts from the current-page option.
        /// </summary>
        void CloseButton_Clicked(object sender, EventArgs e)
        {
            this.ResetDialog();
            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the body and its radio buttons are mirrored; the header and footer keep whatever
        /// flow direction they inherit.
        /// </summary>
        internal void UpdateFlowDirection(Microsoft.Maui.FlowDirection flowDirection)
        {
            if (bodyLayout != null)
                bodyLayout.FlowDirection = flowDirection;
            if (this.currentPageRadio != null)
                currentPageRadio.FlowDirection = flowDirection;
            if (this.specificPagesRadio != null)
                specificPagesRadio.FlowDirection = flowDirection;
            if (this.oddPageRadio != null)
                oddPageRadio.FlowDirection = flowDirection;
            if (this.evenPageRadio != null)
                evenPageRadio.FlowDirection = flowDirection;
        }

        /// <summary>
        /// SelectedOption and range-box visibility are not set here; they change only when checking
        /// currentPageRadio raises its StateChanged handler.
        /// </summary>
        void ResetDialog()
        {
            // Clear entries
            if (PagesList != null && PagesList.Count > 0)
                PagesList.Clear();

            // Reset radio buttons
            if (this.currentPageRadio != null)
                this.currentPageRadio.IsChecked = true;

            // Reset text entry
            if (pageRangeEntry != null)
                pageRangeEntry.Text = "";

            // Clear error messages
            this.SetError(null);
        }

        /// <summary>
        /// Each radio sits in its own HorizontalStackLayout inside a vertical StackLayout, so they
        /// stack one per line with 8 units of spacing.
        /// </summary>
        void BuildBody()
        {
            this.bodyLayout = new Microsoft.Maui.Controls.StackLayout { Padding = new Microsoft.Maui.Thickness(24, 5, 24, 5), Spacing = 8 };

            this.currentPageRadio = new SfRadioButton() { Text = CalvaRoResources.GetLocalizedString("CurrentPage") ?? "Current page", TextColor = RedactionPageLabelTextColor, FontSize = 14, IsChecked = true };
            CalvaRoExtensions.SetAccessibility(this.currentPageRadio, "Current page");
            // Seeds the single-selection tracking: OnRadioChecked needs a previous button to
            // uncheck the first time the user picks a different option.
            this.previousRadioButton = this.currentPageRadio;
            this.currentPageRadio.StateChanged += OnRadioChecked;
            this.oddPageRadio = new SfRadioButton() { Text = CalvaRoResources.GetLocalizedString("OddPagesOnly") ?? "Odd pages only", TextColor = RedactionPageLabelTextColor, FontSize = 14 };

            CalvaRoExtensions.SetAccessibility(this.oddPageRadio, "Odd pages only");
            this.oddPageRadio.StateChanged += OnRadioChecked;
            this.evenPageRadio = new SfRadioButton() { Text = CalvaRoResources.GetLocalizedString("EvenPagesOnly") ?? "Even pages only", TextColor = RedactionPageLabelTextColor, FontSize = 14 };
            this.evenPageRadio.StateChanged += OnRadioChecked;
            CalvaRoExtensions.SetAccessibility(this.evenPageRadio, "Even pages only");

            this.specificPagesRadio = new SfRadioButton() { Text = CalvaRoResources.GetLocalizedString("SpecificPage") ?? "Specific page", TextColor = RedactionPageLabelTextColor, FontSize = 14 };
            CalvaRoExtensions.SetAccessibility(this.specificPagesRadio, "Specific page");
            this.specificPagesRadio.StateChanged += OnRadioChecked;
            // The four radios share the OnRadioChecked handler and are not grouped by the library,
            // so mutual exclusion depends on that handler alone.
            bodyLayout.Children.Add(new HorizontalStackLayout() { Children = { currentPageRadio } });
            bodyLayout.Children.Add(new HorizontalStackLayout() { Children = { oddPageRadio } });
            bodyLayout.Children.Add(new HorizontalStackLayout() { Children = { evenPageRadio } });
            bodyLayout.Children.Add(new HorizontalStackLayout() { Children = { specificPagesRadio } });

            // Hidden at first; OnRadioChecked sets its IsVisible together with pageRangeBox so the
            // label and box appear only for SpecificPages.
            this.pageRangeLabel = new Microsoft.Maui.Controls.Label { Text = CalvaRoResources.GetLocalizedString("PageRange") ?? "Page range", FontSize = 14, TextColor = RedactionPageLabelTextColor, IsVisible = false, VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Start, Margin = new Microsoft.Maui.Thickness(0, 15, 0, 0) };
            CalvaRoExtensions.SetAccessibility(this.pageRangeLabel, "");
            // The returned input layout wraps pageRangeEntry; both start hidden and are placed
            // beside the label in a horizontal row below the radios.
            this.pageRangeBox = this.CreatePageRangeEntry();

            CalvaRoExtensions.SetAccessibility(this.pageRangeBox, "Error text");
            bodyLayout.Children.Add(new HorizontalStackLayout() { Spacing = 20, Children = { this.pageRangeLabel, this.pageRangeBox } });
            this.Children.Add(this.bodyLayout);
            Grid.SetRow(this.bodyLayout, 1);

        }

        /// <summary>
        /// Builds the range text entry and its outlined wrapper, and gives the wrapper stroke
        /// colours per visual state. The placeholder is built from the page count: 12 pages gives
        /// "1,2,1-12", and one page gives "1-1".
        /// </summary>
        SfTextInputLayout CreatePageRangeEntry()
        {
            // Generate placeholder dynamically
            string placeholder = pdfViewer.PageCount > 1
                ? $"1,2,1-{pdfViewer.PageCount}"
                : "1-1";

            // Stored in the pageRangeEntry field as a side effect; SaveButton_Clicked reads its
            // Text and ResetDialog and OnRadioChecked clear it.
            pageRangeEntry = new Syncfusion.Maui.PdfViewer.CustomizedEntry()
            {
                Placeholder = placeholder,
                FontAutoScalingEnabled = false,
                IsTextPredictionEnabled = false,
                IsVisible = true,
                WidthRequest = 150
            };

            // Returned to BuildBody, which stores it as pageRangeBox; SetError toggles its
            // HasError and ErrorText to show validation messages under the entry.
            errorLabel = new Syncfusion.Maui.Core.SfTextInputLayout
            {
                Content = pageRangeEntry,
                ErrorText = "Invalid Format.",
                ContainerType = ContainerType.Outlined,
                WidthRequest = 150,
                VerticalOptions = LayoutOptions.Center,
                ShowHint = false,
                IsVisible = false,
                ErrorLabelStyle = new LabelStyle
                {
                    TextColor = ErrorTextColor,
                    FontSize = 12,
                },
            };

            CalvaRoExtensions.SetAccessibility(this.errorLabel, "Error text");

            // The style's VisualStateManager groups set the outline stroke per state: one colour
            // for Normal, one for Focused, and one for Error, which applies while HasError is
            // true.
            var buttonStyle = new Style(typeof(Syncfusion.Maui.Core.SfTextInputLayout))
            {
                Setters =
            {
                new Setter
                {
                    Property = VisualStateManager.VisualStateGroupsProperty,
                    Value = new VisualStateGroupList
                    {
                        new VisualStateGroup
                        {
                            Name = "CommonStates",
                            States =
                            {
                                new VisualState
                                {
                                    Name = "Normal",
                                    Setters =
                                    {
                                        new Setter
                                        {
                                            Property = SfTextInputLayout.StrokeProperty,
                                            Value = Microsoft.Maui.Graphics.Color.FromArgb("#79747E")
                                        }
                                    }
                                },
                                new VisualState
                                {
                                    Name = "Focused",
                                    Setters =
                                    {
                                        new Setter
                                        {
                                            Property = SfTextInputLayout.StrokeProperty,
                                            Value = Microsoft.Maui.Graphics.Color.FromArgb("#6750A4")
                                        }
                                    }
                                },
                                new VisualState
                                {
                                    Name = "Error",
                                    Setters =
                                    {
                                        new Setter
                                        {
                                            Property = SfTextInputLayout.StrokeProperty,
                                            Value =  Microsoft.Maui.Graphics.Color.FromArgb("#B3261E")
                                        }
                                    }
                                },
                            }
                        }
                    }
                },
             }
            };

            var ResourceDictionary = new ResourceDictionary
                {
                    buttonStyle
                };

            // Assigning a new ResourceDictionary replaces whatever the dialog's Resources held
            // before, leaving this style as its only entry.
            this.Resources = ResourceDictionary;

            this.errorLabel.Style = buttonStyle;

            // Only the top and bottom inner padding become 16; left and right keep the library's
            // current values, read just before.
            double padding = 16;

            // Get the current padding
            var currentPadding = this.errorLabel.InputViewPadding;

            // Replace the top and bottom padding, keep left and right as they are
            this.errorLabel.InputViewPadding = new Microsoft.Maui.Thickness(
                currentPadding.Left,
                padding,  // Top padding
                currentPadding.Right,
                padding   // Bottom padding
            );

            CalvaRoExtensions.SetAccessibility(this.pageRangeEntry, "Page range input");
            // The spoken hint reuses the placeholder text, so it always matches the page count,
            // for example "for example 1,2,1-12".
            SemanticProperties.SetHint(this.pageRangeEntry, $"Enter pages or ranges, for example {this.pageRangeEntry.Placeholder}.");

            return this.errorLabel;
        }


        /// <summary>
        /// Handles StateChanged from all four radios. It unchecks the previous radio, maps the
        /// sender to a RedactionOption, clears the typed range and any error for non-specific
        /// options, and shows the range controls only for SpecificPages.
        /// </summary>
        void OnRadioChecked(object sender, StateChangedEventArgs e)
        {
            // Unchecking the previous radio here is what keeps only one option checked, since the
            // radios are not grouped.
            if (this.previousRadioButton != null)
                this.previousRadioButton.IsChecked = false;

            // HasValue is checked rather than the value itself, so both checking and unchecking
            // raise the mapping below.
            if (e.IsChecked.HasValue)
            {
                if (sender is SfRadioButton radioButton)
                {
                    // The option is chosen from which button raised the event, so a localized
                    // Text does not change it. Any other button falls to the default and selects
                    // CurrentPage.
                    switch (radioButton == this.currentPageRadio ? "Current page" : radioButton == this.oddPageRadio ? "Odd pages only" : radioButton == this.evenPageRadio ? "Even pages only" : radioButton == this.specificPagesRadio ? "Specific page" : radioButton.Text)
                    {
                        case "Current page":
                            SelectedOption = RedactionOption.CurrentPage;
                            SemanticScreenReader.Announce("Current page only");
                            if (this.pageRangeEntry != null)
                                this.pageRangeEntry.Text = "";
                            SetError(null);
                            break;
                        case "Odd pages only":
                            SelectedOption = RedactionOption.OddPages;
                            SemanticScreenReader.Announce("Odd pages only");
                            if (this.pageRangeEntry != null)
                                this.pageRangeEntry.Text = "";
                            SetError(null);
                            break;
                        case "Even pages only":
                            SelectedOption = RedactionOption.EvenPages;
                            SemanticScreenReader.Announce("Even pages only");
                            if (this.pageRangeEntry != null)
                                this.pageRangeEntry.Text = "";
                            SetError(null);
                            break;
                        case "Specific page":
                            SelectedOption = RedactionOption.SpecificPages;
                            break;
                        default:
                            SelectedOption = RedactionOption.CurrentPage;
                            if (this.pageRangeEntry != null)
                                this.pageRangeEntry.Text = "";
                            SetError(null);
                            break;
                    }

                    // Recorded after the switch so that the next selection unchecks this button.
                    this.previousRadioButton = radioButton;

                    if (this.SelectedOption == RedactionOption.SpecificPages && this.pageRangeEntry != null)
                    {
                        SemanticScreenReader.Announce("Enter specific page range");
                    }

                    // Show page range entry only for SpecificPages
                    if (this.pageRangeLabel != null)
                        this.pageRangeLabel.IsVisible = SelectedOption == RedactionOption.SpecificPages;
                    // For example, choosing Odd pages sets both controls invisible, and choosing
                    // Specific page makes both visible.
                    if (this.pageRangeBox != null)
                        this.pageRangeBox.IsVisible = SelectedOption == RedactionOption.SpecificPages;
                }
            }

            // Raised on every StateChanged, even when nothing was mapped, so bindings on
            // SelectedOption refresh after each radio change.
            this.OnPropertyChanged(nameof(SelectedOption));
        }
        /// <summary>
        /// The default look. It copies the theme-backed colour properties onto the close, cancel
        /// and save buttons and the entry, gives every radio one fixed checked colour, and uses
        /// 74-unit buttons without ripple.
        /// </summary>
        internal void ApplyDialogStyle()
        {
            // --- Close Button ---
            if (this.closeButton != null)
            {
                this.closeButton.TextColor = CloseButtonTextColor;
                this.closeButton.NormalTextColor = CloseButtonTextColor;
                this.closeButton.HoverTextColor = CloseButtonHoverTextColor;
                this.closeButton.PressedTextColor = CloseButtonPressedTextColor;

                this.closeButton.HoverBackgroundColor = CloseButtonHoverBackgroundColor;
                this.closeButton.PressedBackgroundColor = CloseButtonPressedBackgroundColor;
            }

            // --- Radio Buttons ---
            if (this.currentPageRadio != null) this.currentPageRadio.CheckedColor = Microsoft.Maui.Graphics.Color.FromArgb("#6750A4");
            if (this.oddPageRadio != null) this.oddPageRadio.CheckedColor = Microsoft.Maui.Graphics.Color.FromArgb("#6750A4");
            if (this.evenPageRadio != null) this.evenPageRadio.CheckedColor = Microsoft.Maui.Graphics.Color.FromArgb("#6750A4");
            if (this.specificPagesRadio != null) this.specificPagesRadio.CheckedColor = Microsoft.Maui.Graphics.Color.FromArgb("#6750A4");

            // --- Text Entry and Error Label ---
            if (this.errorLabel != null)
            {
                // A 1-unit focused stroke keeps the outline the same width when the Focused visual
                // state changes its colour.
                this.errorLabel.FocusedStrokeThickness = 1;
                this.errorLabel.ContainerBackground = EntryBackgroundColor;
            }
            if (this.pageRangeEntry != null)
            {
                this.pageRangeEntry.TextColor = EntryTextColor;
                this.pageRangeEntry.PlaceholderColor = EntryTextColor;
                this.pageRangeEntry.Background = EntryBackgroundColor;
            }

            // --- Cancel Button ---
            if (this.cancel != null)
            {
                this.cancel.NormalFontSize = 14;
                this.cancel.FontAutoScalingEnabled = false;
                this.cancel.TextColor = CancelButtonTextColor;
                this.cancel.NormalTextColor = CancelButtonTextColor;
                this.cancel.HoverTextColor = CancelButtonHoverTextColor;
                this.cancel.PressedTextColor = CancelButtonPressedTextColor;
                this.cancel.HoverBackgroundColor = CancelButtonHoverBackgroundColor;
                this.cancel.PressedBackgroundColor = CancelButtonPressedBackgroundColor;
                this.cancel.WidthRequest = 74;
                this.cancel.IsEnableRippleEffect = false;
            }

            // --- Save Button ---
            if (this.saveButton != null)
            {
                this.saveButton.NormalFontSize = 14;
                this.saveButton.Background = SaveButtonBackgroundColor;
                this.saveButton.TextColor = SaveButtonTextColor;
                this.saveButton.NormalTextColor = SaveButtonTextColor;
                this.saveButton.HoverTextColor = SaveButtonHoverTextColor;
                this.saveButton.PressedTextColor = SaveButtonPressedTextColor;
                this.saveButton.HoverBackgroundColor = SaveButtonHoverBackgroundColor;
                this.saveButton.PressedBackgroundColor = SaveButtonPressedBackgroundColor;
                this.saveButton.WidthRequest = 74;
                this.saveButton.IsEnableRippleEffect = false;
            }
        }

        /// <summary>
        /// Alternative look chosen by ApplyLiquidGlassEffect: it hides the close icon, makes the
        /// entry container transparent, and uses LiquidGlassConstants colours with wider 117-unit
        /// buttons and ripple on.
        /// </summary>
        internal void ApplyLiquidGlassStyle()
        {
            // --- Close Button --- Added for Liquid Glass Effect
            if (this.closeButton != null)
            {
                // In this style Cancel is the only way to dismiss the dialog without saving, and
                // it still raises CloseRequested.
                this.closeButton.IsVisible = false;
            }
            // --- Radio Buttons ---
            if (this.currentPageRadio != null) this.currentPageRadio.CheckedColor = LiquidGlassConstants.CheckBoxCheckedColor;
            if (this.oddPageRadio != null) this.oddPageRadio.CheckedColor = LiquidGlassConstants.CheckBoxCheckedColor;
            if (this.evenPageRadio != null) this.evenPageRadio.CheckedColor = LiquidGlassConstants.CheckBoxCheckedColor;
            if (this.specificPagesRadio != null) this.specificPagesRadio.CheckedColor = LiquidGlassConstants.CheckBoxCheckedColor;

            // --- Text Entry and Error Label ---
            if (this.errorLabel != null)
            {
                // With no focused stroke and a transparent container, the entry shows no outline
                // or fill.
                this.errorLabel.FocusedStrokeThickness = 0;
                this.errorLabel.ContainerBackground = Colors.Transparent;
            }
            if (this.pageRangeEntry != null)
            {
                this.pageRangeEntry.Background = Colors.Transparent;
            }

            // --- Cancel Button ---
            if (this.cancel != null)
            {
                this.cancel.NormalFontSize = 16;
                this.cancel.FontAutoScalingEnabled = false;
                this.cancel.TextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                this.cancel.NormalTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                this.cancel.HoverTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                this.cancel.PressedTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor;
                this.cancel.HoverBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonHoverColor;
                this.cancel.PressedBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor;
                this.cancel.WidthRequest = 117;
                this.cancel.IsEnableRippleEffect = true;
                this.cancel.ButtonRippleBackground = LiquidGlassConstants.PrimaryFlatButtonPressedColor;
            }

            // --- Save Button ---
            if (this.saveButton != null)
            {
                this.saveButton.NormalFontSize = 16;
                this.saveButton.Background = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                this.saveButton.TextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                this.saveButton.NormalTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                this.saveButton.HoverTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                this.saveButton.PressedTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                this.saveButton.HoverBackgroundColor = LiquidGlassConstants.PrimaryButtonHoverColor;
                this.saveButton.PressedBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                this.saveButton.WidthRequest = 117;
                this.saveButton.IsEnableRippleEffect = true;
                this.saveButton.ButtonRippleBackground = LiquidGlassConstants.PrimaryButtonPressedColor;
            }
        }

        /// <summary>
        /// A null, empty or whitespace message clears the error state; any other text shows it
        /// under the entry, announces it to the screen reader and sets it as the box's semantic
        /// description. It does nothing until pageRangeBox exists.
        /// </summary>
        void SetError(string message)
        {
            if (this.pageRangeBox == null)
                return;

            if (string.IsNullOrWhiteSpace(message))
            {
                this.pageRangeBox.ErrorText = "";
                this.pageRangeBox.HasError = false;
            }
            else
            {
                // HasError switches the input layout into the Error visual state, which changes
                // the outline stroke colour.
                this.pageRangeBox.ErrorText = message;
                this.pageRangeBox.HasError = true;
                SemanticScreenReader.Announce(message);
                Microsoft.Maui.Controls.SemanticProperties.SetDescription(this.pageRangeBox, message);
            }
        }

        /// <summary>
        /// Cancel and Save are created and assigned to their fields inside the object initializer;
        /// their Clicked handlers are attached afterwards because the fields are only set once that
        /// expression runs.
        /// </summary>
        void BuildFooter()
        {
            // Buttons sit in an end-aligned horizontal stack, so Cancel appears left of Save in
            // left-to-right layout.
            Grid footer = new Grid() { Padding = new Microsoft.Maui.Thickness(24, 15, 24, 20), Children = { new HorizontalStackLayout() { HorizontalOptions = LayoutOptions.End, Spacing = 10, Children = { (cancel = new MaterialTextButton() { Text = CalvaRoResources.GetLocalizedString("Cancel") ?? "Cancel", HeightRequest = 40, Padding = new Microsoft.Maui.Thickness(0, 0, 0, 3) }), (saveButton = new MaterialTextButton() { Text = CalvaRoResources.GetLocalizedString("Save") ?? "Save", FontAutoScalingEnabled = false, HeightRequest = 40, Padding = new Microsoft.Maui.Thickness(0, 0, 0, 3) }) } } } };
            this.Children.Add(footer);
            Grid.SetRow(footer, 2);
            CalvaRoExtensions.SetAccessibility(cancel, "Cancel");
            CalvaRoExtensions.SetAccessibility(saveButton, "Save");
            cancel.Clicked += Cancel_Clicked;
            saveButton.Clicked += SaveButton_Clicked;
        }

        /// <summary>
        /// Same as closing with the icon: the selection is reset and only CloseRequested fires, so
        /// SaveRequested is not raised and PagesList stays empty.
        /// </summary>
        void Cancel_Clicked(object sender, EventArgs e)
        {
            this.ResetDialog();
            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        // Returns success/failure and an error reason (if any)
        bool TryParsePageList(string input, int minPage, int maxPage, out HashSet<int> pages, out string error)
        {
            // Parses a comma list of page numbers and inclusive ranges within minPage..maxPage
            // into a set. Spaces are removed first, and empty items between commas are dropped.
            // Duplicates collapse in the set, so "1,1-3" gives {1,2,3}. Any bad item fails the
            // whole input with the same "Invalid Format." message.
            pages = new HashSet<int>();
            error = string.Empty;

            // Null, empty or all-whitespace input fails before any splitting.
            if (string.IsNullOrWhiteSpace(input))
            {
                error = "Invalid Format.";
                return false;
            }

            // Remove all spaces so "1, 2 - 4" -> "1,2-4"
            var normalized = input.Replace(" ", string.Empty);

            // If after removing spaces it's empty, mark invalid
            if (normalized.Length == 0)
            {
                error = "Invalid Format.";
                return false;
            }

            // RemoveEmptyEntries drops the empty pieces from inputs like "1,,2" or a trailing
            // comma, so ",," produces no tokens and is rejected by the count check at the end.
            var tokens = normalized.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var token in tokens)
            {
                if (string.IsNullOrWhiteSpace(token))
                {
                    error = "Invalid Format.";
                    return false;
                }

                // Any hyphen makes the token a range, so a leading minus meant as a negative
                // number is read as a range separator.
                if (token.IndexOf('-') >= 0)
                {
                    // Exactly two non-empty pieces are required: "3-5" passes, while "-3" or "3-"
                    // leave one piece and fail.
                    var parts = token.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 2)
                    {
                        error = "Invalid Format.";
                        return false;
                    }

                    // Invariant culture keeps digit parsing the same in every locale; a value too
                    // large for int fails TryParse and is reported as a format error.
                    if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var start) ||
                        !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var end)    )
                    {
                        error = "Invalid Format.";
                        return false;
                    }

                    // ensure start <= end
                    if (start > end)
                    {
                        // A reversed range such as "5-3" is rejected rather than swapped.
                        error = "Invalid Format.";
                        return false;
                    }

                    // The whole range must fit: with maxPage 10, "8-12" fails even though 8 to 10
                    // exist.
                    if (start < minPage || end > maxPage)
                    {
                        error = "Invalid Format.";
                        return false;
                    }

                    // Inclusive on both ends, so "3-5" adds 3, 4 and 5.
                    for (int i = start; i <= end; i++)
                        pages.Add(i);
                }
                else
                {
                    // Tokens without a hyphen must be one integer, so "a" or "1.5" fails.
                    if (!int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out var single))
                    {
                        error = "Invalid Format.";
                        return false;
                    }

                    if (single < minPage || single > maxPage)
                    {
                        error = "Invalid Format.";
                        return false;
                    }

                    pages.Add(single);
                }
            }

            // Only reached when every token passed; the check catches input that yielded no tokens
            // at all, such as a lone comma.
            if (pages.Count == 0)
            {
                error = "Invalid Format.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills PagesList for the selected option, raises SaveRequested, then resets and raises
        /// CloseRequested. An invalid specific-page range instead shows an error and returns early,
        /// leaving the dialog open with the user's text in place.
        /// </summary>
        void SaveButton_Clicked(object sender, EventArgs e)
        {
            // With no pages loaded nothing is added, but SaveRequested and CloseRequested still
            // fire, with an empty PagesList.
            if (pdfViewer.PageCount > 0)
            {
                var selectedOption = SelectedOption;
                switch (selectedOption)
                {
                    case RedactionOption.CurrentPage:
                        // Uses the viewer's PageNumber as it is; no bounds check is done here.
                        this.PagesList.Add(this.pdfViewer.PageNumber);
                        break;
                    case RedactionOption.OddPages:
                        // Pages are 1-based: with 5 pages the odd loop adds 1, 3, 5, and the even
                        // loop below adds 2, 4.
                        for (int i = 1; i <= this.pdfViewer.PageCount; i++)
                        {
                            if (i % 2 != 0)
                                PagesList.Add(i);
                        }

                        break;

                    case RedactionOption.EvenPages:
                        for (int i = 1; i <= this.pdfViewer.PageCount; i++)
                        {
                            if (i % 2 == 0)
                                PagesList.Add(i);
                        }

                        break;

                    case RedactionOption.SpecificPages:
                        var input = this.pageRangeEntry?.Text;
                        // Input such as ",," yields no tokens and fails as a format error, so
                        // SaveRequested does not fire with no pages for this option.
                        if (!TryParsePageList(input, 1, this.pdfViewer.PageCount, out var parsed, out var parseError))
                        {
                            // Showing the error and returning skips SaveRequested and the reset,
                            // so the user can correct the range.
                            this.SetError(string.IsNullOrWhiteSpace(parseError) ? "Invalid Format." : parseError);
                            return;
                        }

                        // Add all parsed pages into PagesList
                        var sorted = parsed.ToList();
                        // Pages are appended in the HashSet's enumeration order, one entry per
                        // distinct page.
                        for (int i = 0; i < sorted.Count; i++)
                            PagesList.Add(sorted[i]);

                        this.SetError(null);
                        break;
                }
            }

            // Raise event
            SaveRequested?.Invoke(this, EventArgs.Empty);
            // Runs after SaveRequested has returned; it empties PagesList, so handlers cannot read
            // the list after the event completes.
            this.ResetDialog();
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        /// <summary>
        /// Registers the dialog under the "CalvaRoTheme" key so that theme changes reach
        /// OnControlThemeChanged.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Binds each colour property to its theme resource key, so the property follows the
        /// resource whenever the resource changes. The controls pick up new values only when
        /// ApplyDialogStyle runs again.
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            this.SetDynamicResource(RedactionPageLabelTextColorProperty, "CalvaRoRedactionPageLabelTextColor");
            this.SetDynamicResource(SaveButtonTextColorProperty, "CalvaRoRedactionPageSaveButtonTextColor");
            this.SetDynamicResource(SaveButtonHoverTextColorProperty, "CalvaRoRedactionPageSaveButtonHoverTextColor");
            this.SetDynamicResource(SaveButtonPressedTextColorProperty, "CalvaRoRedactionPageSaveButtonPressedTextColor");
            this.SetDynamicResource(SaveButtonBackgroundColorProperty, "CalvaRoRedactionPageSaveButtonBackgroundColor");
            this.SetDynamicResource(SaveButtonHoverBackgroundColorProperty, "CalvaRoRedactionPageSaveButtonHoverBackgroundColor");
            this.SetDynamicResource(SaveButtonPressedBackgroundColorProperty, "CalvaRoRedactionPageSaveButtonPressedBackgroundColor");
            this.SetDynamicResource(CancelButtonTextColorProperty, "CalvaRoRedactionPageCancelButtonTextColor");
            this.SetDynamicResource(CancelButtonHoverTextColorProperty, "CalvaRoRedactionPageCancelButtonHoverTextColor");
            this.SetDynamicResource(CancelButtonPressedTextColorProperty, "CalvaRoRedactionPageCancelButtonPressedTextColor");
            this.SetDynamicResource(CancelButtonHoverBackgroundColorProperty, "CalvaRoRedactionPageCancelButtonHoverBackgroundColor");
            this.SetDynamicResource(CancelButtonPressedBackgroundColorProperty, "CalvaRoRedactionPageCancelButtonPressedBackgroundColor");
            this.SetDynamicResource(CloseButtonTextColorProperty, "CalvaRoRedactionPageCloseButtonTextColor");
            this.SetDynamicResource(CloseButtonHoverTextColorProperty, "CalvaRoRedactionPageCloseButtonHoverTextColor");
            this.SetDynamicResource(CloseButtonPressedTextColorProperty, "CalvaRoRedactionPageCloseButtonPressedTextColor");
            this.SetDynamicResource(CloseButtonHoverBackgroundColorProperty, "CalvaRoRedactionPageCloseButtonHoverBackgroundColor");
            this.SetDynamicResource(CloseButtonPressedBackgroundColorProperty, "CalvaRoRedactionPageCloseButtonPressedBackgroundColor");
            this.SetDynamicResource(EntryBackgroundColorProperty, "CalvaRoRedactionPageEntryBackgroundColor");
            this.SetDynamicResource(EntryTextColorProperty, "CalvaRoRedactionPageEntryTextColor");
            this.SetDynamicResource(ErrorTextColorProperty, "CalvaRoRedactionPageErrorTextColor");
        }

        /// <summary>
        /// Required by IThemeElement; this dialog reacts only to control-theme changes.
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Choosing one style replaces the other's button colours and sizes. ApplyDialogStyle does
        /// not reset the close icon's visibility, which ApplyLiquidGlassStyle sets to hidden.
        /// </summary>
        internal void ApplyLiquidGlassEffect(bool isItLiquidGlass)
        {
            if (isItLiquidGlass)
                ApplyLiquidGlassStyle();
            else
                ApplyDialogStyle();
        }

        #endregion
    }
}
