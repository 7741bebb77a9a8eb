/*
 * Builds the posting-settings popup entirely in code and binds it to a view model set elsewhere.
 * Every button sends an action string to NavigateCommand, and each behaviour binds its own
 * BindingContext to the popup's, since behaviours do not inherit it. Resources must be assigned
 * before GetStaticResource looks up templates and colours.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;

using Microsoft.Maui.Controls.Shapes;

using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Picker;

using RensaTix.Controls;

using DravaRen.Helpers;

using ImageAlignment = Syncfusion.Maui.Core.Alignment;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixItemPostingPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
    /// <summary>
    /// Holds this popup so the behaviours' BindingContext bindings have a source.
    /// </summary>
    private ObroLixItemPostingPopup obroLixItemPostingPopup;
    private SfChipGroup dateRangeChipGroup;
    /// <summary>
    /// Sits in the same body grid cell as the scroll view and is added after it, so when visible it
    /// covers the settings.
    /// </summary>
    private Grid dateTimePicker;
    private SfDateTimePicker picker;
    private ActivityIndicator busyIndicator;

    /// <summary>
    /// Builds the whole layout in code; the opened, closed and button events all go to
    /// NavigateCommand with a string parameter naming the action.
    /// </summary>
    private void InitializeComponent()
    {
        obroLixItemPostingPopup = this;

        // 리소스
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
        Margin = new Thickness(0, 32, 0, 0);
        BackgroundColor = Colors.Transparent;

        // 팝업 열림/닫힘 이벤트
        var openedBehavior = new EventToCommandBehavior
        {
            EventName = "Opened",
            CommandParameter = "Opened"
        };
        openedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: obroLixItemPostingPopup));
        openedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        Behaviors.Add(openedBehavior);

        var closedBehavior = new EventToCommandBehavior
        {
            EventName = "Closed",
            CommandParameter = "Closed"
        };
        closedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: obroLixItemPostingPopup));
        closedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        Behaviors.Add(closedBehavior);

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        var frameBorder = new Border
        {
            Padding = new Thickness(8),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16, 16, 0, 0) }
        };

        var frameGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };

        // 헤더
        var headerGrid = new Grid
        {
            Margin = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 4
        };

        var exitButton = new SfButton
        {
            Background = Brush.Transparent,
            BackgroundColor = Colors.Transparent,
            CommandParameter = "ExitPage",
            EnableRippleEffect = true,
            HorizontalOptions = LayoutOptions.Center,
            ImageAlignment = ImageAlignment.Default,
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
        exitButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        headerGrid.Children.Add(exitButton);

        var titleText = new FormattedString();
        titleText.Spans.Add(new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            Text = "오브제 포스팅 형식 설정하기"
        });
        var titleLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            FormattedText = titleText
        };
        Grid.SetColumn(titleLabel, 1);
        headerGrid.Children.Add(titleLabel);

        var helpButton = new SfButton
        {
            IsVisible = false,
            Margin = new Thickness(0),
            Background = Brush.Transparent,
            CommandParameter = "ObroLixPostingHelp",
            CornerRadius = new CornerRadius(20),
            EnableRippleEffect = true,
            FontSize = 12,
            HeightRequest = 34,
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Start,
            ImageAlignment = ImageAlignment.Start,
            ImageSize = 16,
            ImageSource = ImageSource.FromFile("question_b_100.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            Text = "오브제포스팅?",
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(helpButton, 2);
        helpButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        headerGrid.Children.Add(helpButton);

        frameGrid.Children.Add(headerGrid);

        // 본문
        var bodyGrid = new Grid
        {
            Margin = new Thickness(0),
            Padding = new Thickness(12),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(bodyGrid, 1);

        var scrollView = new ScrollView();

        var settingsGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 8
        };

        // 포스팅 형식
        var modeInputLayout = new SfTextInputLayout
        {
            BackgroundColor = Colors.Transparent,
            ContainerBackground = Brush.White,
            ContainerType = ContainerType.Filled,
            Hint = "오브제 포스팅 형식",
            IsHintAlwaysFloated = true,
            ReserveSpaceForAssistiveLabels = false,
            Stroke = Colors.DarkGray,
            UnfocusedStrokeThickness = 1
        };

        var modeComboBox = new SfComboBox
        {
            DisplayMemberPath = "Title",
            IsClearButtonVisible = false,
            IsEditable = false,
            ItemTemplate = (DataTemplate)GetStaticResource("GenericComboBoxTemplate"),
            TextMemberPath = "Title",
            DropDownBackground = Brush.WhiteSmoke,
            DropDownItemHeight = 64
        };
        Grid.SetRow(modeComboBox, 1);
        modeComboBox.SetBinding(SfComboBox.ItemsSourceProperty, new Binding("ModeList"));
        modeComboBox.SetBinding(SfComboBox.SelectedItemProperty, new Binding("SelectedMode", BindingMode.TwoWay));

        var selectionChangedBehavior = new EventToCommandBehavior
        {
            EventName = "SelectionChanged",
            EventArgsConverter = new InputSelectionChangedEventArgsConverter()
        };
        selectionChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: obroLixItemPostingPopup));
        selectionChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("ObroLixPostingServiceSelectionChangedCommand"));
        modeComboBox.Behaviors.Add(selectionChangedBehavior);

        modeInputLayout.Content = modeComboBox;
        settingsGrid.Children.Add(modeInputLayout);

        // 게시 기간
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
        timelineGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasTimelineSetting"));

        dateRangeChipGroup = new SfChipGroup
        {
            Margin = new Thickness(12, 0, 12, 0),
            ChipBackground = Brush.DarkBlue,
            ChipTextColor = Colors.White,
            ChipType = SfChipsType.Action,
            DisplayMemberPath = "Title"
        };
        dateRangeChipGroup.SetBinding(SfChipGroup.CommandProperty, new Binding("MDXContentItemCommand"));
        dateRangeChipGroup.SetBinding(SfChipGroup.ItemsSourceProperty, new Binding("PostingRnageList"));
        timelineGrid.Children.Add(dateRangeChipGroup);

        var startDateGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 4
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
        startDateEntry.SetBinding(Entry.TextProperty, new Binding("ActiveStartDateText"));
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
            ImageAlignment = ImageAlignment.Default,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("subscription_58.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 48
        };
        Grid.SetColumn(startDateButton, 1);
        startDateButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        startDateGrid.Children.Add(startDateButton);

        timelineGrid.Children.Add(startDateGrid);

        var endDateGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 4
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
        endDateEntry.SetBinding(Entry.TextProperty, new Binding("ActiveEndDateText"));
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
            ImageAlignment = ImageAlignment.Default,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("subscription_58.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 48
        };
        Grid.SetColumn(endDateButton, 1);
        endDateButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        endDateGrid.Children.Add(endDateButton);

        timelineGrid.Children.Add(endDateGrid);
        settingsGrid.Children.Add(timelineGrid);

        // 게시 제약 횟수
        var limitedOptionGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0)
        };
        Grid.SetRow(limitedOptionGrid, 2);
        limitedOptionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasLimitedOptionSetting"));

        var limitedCountInputLayout = new SfTextInputLayout
        {
            ContainerBackground = Brush.White,
            Hint = "게시제약 홧수"
        };
        Grid.SetRow(limitedCountInputLayout, 2);

        var limitedCountEntry = new SfNumericEntry
        {
            CustomFormat = "N0",
            HorizontalOptions = LayoutOptions.Center,
            ShowClearButton = false,
            UpDownPlacementMode = NumericEntryUpDownPlacementMode.InlineVertical,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 200
        };
        limitedCountEntry.SetBinding(SfNumericEntry.ValueProperty, new Binding("LimitedCount", BindingMode.TwoWay));
        limitedCountInputLayout.Content = limitedCountEntry;
        limitedOptionGrid.Children.Add(limitedCountInputLayout);
        settingsGrid.Children.Add(limitedOptionGrid);

        // 포스팅 활성화
        var activeGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 6
        };
        Grid.SetRow(activeGrid, 3);

        var iconGrid = new Grid();
        iconGrid.Children.Add(new Image
        {
            Margin = new Thickness(4),
            Source = ImageSource.FromFile("c_objet.png"),
            WidthRequest = 24
        });
        activeGrid.Children.Add(iconGrid);

        var activeTitleSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            Text = "포스팅 활성화"
        };
        activeTitleSpan.SetValue(Span.TextColorProperty, GetStaticResource("PrimaryDarkText"));

        var activeDescriptionSpan = new Span
        {
            FontAttributes = FontAttributes.Italic,
            FontSize = 11,
            Text = "포스팅 활성화되면  오브제를 다른 사람들이 볼수 있습니다."
        };
        activeDescriptionSpan.SetValue(Span.TextColorProperty, GetStaticResource("PrimaryDarkText"));

        var activeText = new FormattedString();
        activeText.Spans.Add(activeTitleSpan);
        activeText.Spans.Add(new Span { Text = Environment.NewLine });
        activeText.Spans.Add(activeDescriptionSpan);

        var activeLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            VerticalOptions = LayoutOptions.Center,
            FormattedText = activeText
        };
        Grid.SetColumn(activeLabel, 1);
        activeGrid.Children.Add(activeLabel);

        var activeSwitch = new SfSwitch();
        Grid.SetColumn(activeSwitch, 2);
        activeSwitch.SetBinding(SfSwitch.IsOnProperty, new Binding("IsPostingActive", BindingMode.TwoWay));
        activeGrid.Children.Add(activeSwitch);

        settingsGrid.Children.Add(activeGrid);

        scrollView.Content = settingsGrid;
        bodyGrid.Children.Add(scrollView);

        // 날짜/시간 선택
        dateTimePicker = new Grid
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0, 12, 0, 0),
            BackgroundColor = Colors.White,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };
        dateTimePicker.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDateTimePickerVisible"));

        var pickerHeaderGrid = new Grid
        {
            Margin = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 8
        };
        Grid.SetRow(pickerHeaderGrid, 0);

        pickerHeaderGrid.Children.Add(new Image
        {
            WidthRequest = 22,
            Source = ImageSource.FromFile("subscription_58.png")
        });

        var pickerTitleLabel = new Label
        {
            Text = "날짜와 시간을 선택합니다.",
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(pickerTitleLabel, 1);
        pickerHeaderGrid.Children.Add(pickerTitleLabel);

        var pickerExitButton = new SfButton
        {
            Background = Brush.White,
            BackgroundColor = Colors.White,
            CommandParameter = "ExitDateTimeSetup",
            CornerRadius = new CornerRadius(8),
            EnableRippleEffect = true,
            HorizontalOptions = LayoutOptions.Fill,
            ImageAlignment = ImageAlignment.Default,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("exit_b_100.png"),
            Stroke = Brush.Black,
            StrokeThickness = 0,
            ShowIcon = true,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 64
        };
        Grid.SetColumn(pickerExitButton, 2);
        pickerExitButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        pickerHeaderGrid.Children.Add(pickerExitButton);

        dateTimePicker.Children.Add(pickerHeaderGrid);

        picker = new SfDateTimePicker
        {
            BackgroundColor = Colors.White,
            DateFormat = PickerDateFormat.dd_MMM_yyyy,
            TimeFormat = PickerTimeFormat.hh_mm_tt,
            HeaderView = new DateTimePickerHeaderView
            {
                DividerColor = Colors.Black,
                Background = Brush.White
            },
            ColumnHeaderView = new DateTimePickerColumnHeaderView
            {
                Background = Brush.White
            },
            SelectionView = new PickerSelectionView
            {
                Background = new SolidColorBrush(Color.FromArgb("#424242"))
            }
        };
        Grid.SetRow(picker, 1);
        picker.SetBinding(SfDateTimePicker.MinimumDateProperty, new Binding("CurrentMinDate"));
        picker.SetBinding(SfDateTimePicker.SelectedDateProperty, new Binding("CurrentDate", BindingMode.TwoWay));
        dateTimePicker.Children.Add(picker);

        var applyDateTimeButton = new SfButton
        {
            Background = Brush.White,
            BackgroundColor = Colors.White,
            CommandParameter = "ApplyDateTimeSetup",
            CornerRadius = new CornerRadius(8),
            EnableRippleEffect = true,
            HorizontalOptions = LayoutOptions.Fill,
            ImageAlignment = ImageAlignment.Left,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("blackbox_64.png"),
            ShowIcon = false,
            Stroke = new SolidColorBrush(Color.FromArgb("#424242")),
            StrokeThickness = 1,
            Text = "날짜 및 시간 적용하기",
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(12, 4, 12, 4)
        };
        Grid.SetRow(applyDateTimeButton, 2);
        applyDateTimeButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        dateTimePicker.Children.Add(applyDateTimeButton);

        bodyGrid.Children.Add(dateTimePicker);
        frameGrid.Children.Add(bodyGrid);

        // 적용 버튼
        var applyButton = new SfButton
        {
            Margin = new Thickness(6),
            Background = Brush.Black,
            TextColor = Colors.White,
            CornerRadius = new CornerRadius(6),
            CommandParameter = "Apply",
            Text = "포스팅 적용하기"
        };
        Grid.SetRow(applyButton, 2);
        applyButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        frameGrid.Children.Add(applyButton);

        frameBorder.Content = frameGrid;
        rootGrid.Children.Add(frameBorder);

        busyIndicator = new ActivityIndicator
        {
            HeightRequest = 48,
            HorizontalOptions = LayoutOptions.Center,
            IsVisible = true,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 48,
            Color = Colors.Red
        };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        rootGrid.Children.Add(busyIndicator);

        Content = rootGrid;
    }

    /// <summary>
    /// Looks up the popup's own resources first, then the application's, so a local key shadows an
    /// app-wide one. A key in neither throws KeyNotFoundException while the layout is built, so a
    /// missing template or colour fails on open rather than rendering blank.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
