/*
 * Builds the popup's whole visual tree in code: a header with exit and save buttons, then rows for
 * view mode, the date range (preset chips plus start and end entries), the limited count and the
 * posting switch. A hidden date-time picker overlay sits on top of these rows. Buttons pass their
 * CommandParameter strings to the bound NavigateCommand, and FindResource resolves templates and
 * colors.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Converters;
using DravaRen.Helpers;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Picker;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexPostingOptionPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
    /// <summary>
    /// Handlers and InitializeComponent read these fields; InitializeComponent assigns all four, as
    /// its MemberNotNull attributes declare.
    /// </summary>
    private SfChipGroup dateRangeChipGroup;
    /// <summary>
    /// The picker overlay starts hidden; the date-selection handlers show it, and apply or cancel
    /// hides it again.
    /// </summary>
    private Grid dateTimePicker;
    private SfDateTimePicker picker;
    private SfBusyIndicator busyindicator;
    private Editor TextEdit;
    private IndicatorView PagerIndicator;

    /// <summary>
    /// Looks in the popup's own resources first, then the application's; returns null when neither
    /// has the key.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        // When no application is running, the lookup stops at the popup's own resources.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }

    /// <summary>
    /// Builds the whole tree in code; every button sends its CommandParameter through the bound
    /// NavigateCommand.
    /// </summary>
    [MemberNotNull(nameof(dateRangeChipGroup))]
    [MemberNotNull(nameof(dateTimePicker))]
    [MemberNotNull(nameof(picker))]
    [MemberNotNull(nameof(busyindicator))]
    private void InitializeComponent()
    {
        TextEdit = new Editor { StyleId = "TextEdit" };
        PagerIndicator = new IndicatorView { StyleId = "PagerIndicator", Opacity = 0 };
        var resources = new ResourceDictionary();
        resources.MergedDictionaries.Add(new SelviMexDictionary());
        resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
        resources.Add("IsNotNullConverter", new IsNotNullConverter());
        resources.Add("IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
        resources.Add("IntToBoolConverter", new IntToBoolConverter());
        resources.Add("obrolixcodevalueconverter", new ReadableObroLixCodeValueConverter());
        Resources = resources;

        CanBeDismissedByTappingOutsideOfPopup = false;
        VerticalOptions = LayoutOptions.Fill;

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        var contentGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };

        // Header
        var headerGrid = new Grid
        {
            Margin = new Thickness(0, 0, 0, 0),
            ColumnSpacing = 4,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };

        var exitButton = new SfButton
        {
            Background = Brush.Transparent,
            BackgroundColor = Colors.Transparent,
            CommandParameter = "ExitPage",
            EnableRippleEffect = true,
            HorizontalOptions = LayoutOptions.Center,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("exit_b_100.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.Start,
            WidthRequest = 42
        };
        Grid.SetColumn(exitButton, 0);
        exitButton.SetBinding(SfButton.CommandProperty, "NavigateCommand");
        headerGrid.Children.Add(exitButton);

        var saveButton = new SfButton
        {
            Background = Brush.Transparent,
            BackgroundColor = Colors.Transparent,
            CommandParameter = "Apply",
            EnableRippleEffect = true,
            FontSize = 12,
            HorizontalOptions = LayoutOptions.Center,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Left,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("save_60.png"),
            ShowIcon = true,
            Stroke = Brush.DarkGray,
            StrokeThickness = 0,
            Text = "저장하기",
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetColumn(saveButton, 4);
        saveButton.SetBinding(SfButton.CommandProperty, "NavigateCommand");
        headerGrid.Children.Add(saveButton);

        contentGrid.Children.Add(headerGrid);

        // Body
        var bodyGrid = new Grid
        {
            Margin = new Thickness(0),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(bodyGrid, 1);

        var scrollView = new ScrollView();

        var optionsGrid = new Grid
        {
            RowSpacing = 8,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };

        // View mode
        var modeInputLayout = new SfTextInputLayout
        {
            BackgroundColor = Colors.Transparent,
            ContainerBackground = Brush.White,
            ContainerType = Syncfusion.Maui.Core.ContainerType.Filled,
            Hint = "보기형식",
            IsHintAlwaysFloated = true,
            ReserveSpaceForAssistiveLabels = false,
            Stroke = Colors.DarkGray,
            UnfocusedStrokeThickness = 1
        };

        var modeComboBox = new SfComboBox
        {
            DisplayMemberPath = "Icon",
            IsClearButtonVisible = false,
            IsEditable = false,
            TextMemberPath = "Title"
        };
        Grid.SetRow(modeComboBox, 1);
        modeComboBox.SetValue(SfComboBox.ItemTemplateProperty, FindResource("GenericComboBoxTemplate"));
        modeComboBox.SetBinding(SfComboBox.ItemsSourceProperty, "ModeList");
        modeComboBox.SetBinding(SfComboBox.SelectedItemProperty, new Binding("SelectedMode", BindingMode.TwoWay));
        modeComboBox.SelectionChanged += SfComboBox_SelectionChanged;
        modeInputLayout.Content = modeComboBox;
        optionsGrid.Children.Add(modeInputLayout);

        // Timeline
        var timelineGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(timelineGrid, 1);
        timelineGrid.SetBinding(VisualElement.IsVisibleProperty, "HasTimelineSetting");

        dateRangeChipGroup = new SfChipGroup
        {
            StyleId = "dateRangeChipGroup",
            Margin = new Thickness(12, 0, 12, 0),
            ChipBackground = Brush.DarkBlue,
            ChipTextColor = Colors.White,
            ChipType = SfChipsType.Action,
            DisplayMemberPath = "Title"
        };
        dateRangeChipGroup.ChipClicked += dateRangeChipGroup_ChipClicked;
        dateRangeChipGroup.SetBinding(SfChipGroup.CommandProperty, "MDXContentItemCommand");
        dateRangeChipGroup.SetBinding(SfChipGroup.ItemsSourceProperty, "PostingRnageList");
        timelineGrid.Children.Add(dateRangeChipGroup);

        var startDateGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0),
            ColumnSpacing = 4,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(startDateGrid, 1);

        var startDateInputLayout = new SfTextInputLayout
        {
            ContainerBackground = Brush.White,
            Hint = "게시시작날짜"
        };
        var startDateEntry = new Entry
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            IsReadOnly = true
        };
        startDateEntry.SetBinding(Entry.TextProperty, "ActiveStartDateText");
        startDateInputLayout.Content = startDateEntry;
        startDateGrid.Children.Add(startDateInputLayout);

        var startDateButton = new SfButton
        {
            Background = Brush.WhiteSmoke,
            BackgroundColor = Colors.White,
            CommandParameter = "SelectStartDateTime",
            CornerRadius = new CornerRadius(42),
            EnableRippleEffect = true,
            HeightRequest = 48,
            HorizontalOptions = LayoutOptions.Center,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
            ImageSize = 28,
            ImageSource = ImageSource.FromFile("subscription_58.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 1,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 48
        };
        Grid.SetColumn(startDateButton, 1);
        startDateButton.SetBinding(SfButton.CommandProperty, "NavigateCommand");
        startDateGrid.Children.Add(startDateButton);
        timelineGrid.Children.Add(startDateGrid);

        var endDateGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0),
            ColumnSpacing = 4,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(endDateGrid, 2);

        var endDateInputLayout = new SfTextInputLayout
        {
            ContainerBackground = Brush.White,
            Hint = "게시종료날짜"
        };
        Grid.SetRow(endDateInputLayout, 2);
        var endDateEntry = new Entry
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            IsReadOnly = true
        };
        endDateEntry.SetBinding(Entry.TextProperty, "ActiveEndDateText");
        endDateInputLayout.Content = endDateEntry;
        endDateGrid.Children.Add(endDateInputLayout);

        var endDateButton = new SfButton
        {
            Background = Brush.WhiteSmoke,
            BackgroundColor = Colors.White,
            CommandParameter = "SelectEndDateTime",
            CornerRadius = new CornerRadius(34),
            EnableRippleEffect = true,
            HeightRequest = 48,
            HorizontalOptions = LayoutOptions.Center,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
            ImageSize = 28,
            ImageSource = ImageSource.FromFile("subscription_58.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 1,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 48
        };
        Grid.SetColumn(endDateButton, 1);
        endDateButton.SetBinding(SfButton.CommandProperty, "NavigateCommand");
        endDateGrid.Children.Add(endDateButton);
        timelineGrid.Children.Add(endDateGrid);

        optionsGrid.Children.Add(timelineGrid);

        // Limited count
        var limitedGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0)
        };
        Grid.SetRow(limitedGrid, 2);
        limitedGrid.SetBinding(VisualElement.IsVisibleProperty, "HasLimitedOptionSetting");

        var limitedInputLayout = new SfTextInputLayout
        {
            ContainerBackground = Brush.White,
            Hint = "게시제약 홧수"
        };
        Grid.SetRow(limitedInputLayout, 2);
        var limitedEntry = new SfNumericEntry
        {
            CustomFormat = "N0",
            HorizontalOptions = LayoutOptions.Center,
            ShowClearButton = false,
            UpDownPlacementMode = NumericEntryUpDownPlacementMode.InlineVertical,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 200
        };
        limitedEntry.SetBinding(SfNumericEntry.ValueProperty, new Binding("LimitedCount", BindingMode.TwoWay));
        limitedInputLayout.Content = limitedEntry;
        limitedGrid.Children.Add(limitedInputLayout);
        optionsGrid.Children.Add(limitedGrid);

        // Posting active
        var postingGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0),
            ColumnSpacing = 6,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(postingGrid, 3);

        var iconGrid = new Grid();
        var iconImage = new Image
        {
            Margin = new Thickness(4),
            WidthRequest = 24
        };
        iconImage.SetValue(Image.SourceProperty, FindResource("IconDashboard"));
        iconGrid.Children.Add(iconImage);
        postingGrid.Children.Add(iconGrid);

        var postingLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(postingLabel, 1);

        var formattedText = new FormattedString();
        var titleSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            Text = "엑시오브제 게시 노출하기"
        };
        titleSpan.SetValue(Span.TextColorProperty, FindResource("PrimaryDarkText"));
        formattedText.Spans.Add(titleSpan);
        formattedText.Spans.Add(new Span { Text = Environment.NewLine });
        var descriptionSpan = new Span
        {
            FontAttributes = FontAttributes.Italic,
            FontSize = 11,
            Text = "게시된 dornerix 오브제를  표시및 노출합니다."
        };
        descriptionSpan.SetValue(Span.TextColorProperty, FindResource("PrimaryDarkText"));
        formattedText.Spans.Add(descriptionSpan);
        postingLabel.FormattedText = formattedText;
        postingGrid.Children.Add(postingLabel);

        var postingSwitch = new SfSwitch();
        Grid.SetColumn(postingSwitch, 2);
        postingSwitch.SetBinding(SfSwitch.IsOnProperty, new Binding("IsPostingActive", BindingMode.TwoWay));
        postingGrid.Children.Add(postingSwitch);
        optionsGrid.Children.Add(postingGrid);

        scrollView.Content = optionsGrid;
        bodyGrid.Children.Add(scrollView);

        // Date time selection
        dateTimePicker = new Grid
        {
            StyleId = "dateTimePicker",
            Margin = new Thickness(4),
            Padding = new Thickness(0, 12, 0, 0),
            BackgroundColor = Colors.White,
            IsVisible = false,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };

        var pickerButtonsGrid = new Grid
        {
            ColumnSpacing = 2,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        Grid.SetRow(pickerButtonsGrid, 1);

        var cancelButton = new SfButton
        {
            Background = Brush.White,
            BackgroundColor = Colors.White,
            CommandParameter = "ExitDateTimeSetup",
            CornerRadius = new CornerRadius(8),
            EnableRippleEffect = true,
            HorizontalOptions = LayoutOptions.Fill,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("blackbox_64.png"),
            ShowIcon = false,
            Stroke = Brush.Black,
            StrokeThickness = 1,
            Text = "취소",
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 84
        };
        Grid.SetColumn(cancelButton, 1);
        cancelButton.SetBinding(SfButton.CommandProperty, "NavigateCommand");
        pickerButtonsGrid.Children.Add(cancelButton);

        var applyButton = new SfButton
        {
            Background = Brush.Blue,
            BackgroundColor = Colors.White,
            CommandParameter = "ApplyDateTimeSetup",
            CornerRadius = new CornerRadius(8),
            EnableRippleEffect = true,
            HorizontalOptions = LayoutOptions.Fill,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Left,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("blackbox_64.png"),
            ShowIcon = false,
            Stroke = Brush.Black,
            StrokeThickness = 1,
            Text = "설정하기",
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Fill
        };
        applyButton.SetBinding(SfButton.CommandProperty, "NavigateCommand");
        pickerButtonsGrid.Children.Add(applyButton);
        dateTimePicker.Children.Add(pickerButtonsGrid);

        picker = new SfDateTimePicker
        {
            StyleId = "picker",
            DateFormat = PickerDateFormat.dd_MMM_yyyy,
            TimeFormat = PickerTimeFormat.h_mm_tt
        };
        Grid.SetRow(picker, 0);
        picker.SetBinding(SfDateTimePicker.MinimumDateProperty, "CurrentMinDate");
        picker.SetBinding(SfDateTimePicker.SelectedDateProperty, new Binding("CurrentDate", BindingMode.TwoWay));
        dateTimePicker.Children.Add(picker);

        bodyGrid.Children.Add(dateTimePicker);
        contentGrid.Children.Add(bodyGrid);
        rootGrid.Children.Add(contentGrid);

        busyindicator = new SfBusyIndicator
        {
            StyleId = "busyindicator",
            Title = "검색중...",
            AnimationType = Syncfusion.Maui.Core.AnimationType.SingleCircle,
            BackgroundColor = Colors.White,
            HeightRequest = 84,
            IsRunning = false,
            TextColor = Colors.Black
        };
        rootGrid.Children.Add(busyindicator);

        Content = rootGrid;
    }
}
