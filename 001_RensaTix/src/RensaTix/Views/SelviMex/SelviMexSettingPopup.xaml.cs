/*
 * Builds, entirely in code, a modal settings popup for one book. It shows a header with exit and
 * share buttons, a square cover with a code overlay, a QR and info card, and a section for making
 * an index code and choosing a sharing mode. InitializeComponent assigns Resources first and then
 * assembles the tree from the Create helpers, which look up converters and styles through
 * FindResource. User actions reach the view model through bound commands: NavigateCommand with a
 * string parameter for buttons and for the popup's own open and close, and
 * AuthModeSelectionChangedCommand for the chips. The popup's bool result comes from a messenger
 * handler registered on each open, where "Save" closes with true and any other command parameter
 * closes with false.
 */
using RensaTix.Controls;
using RensaTix.Views.ObroLix;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using DravaRen.Helpers;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Barcode;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// SelviMex 관리 설정 Popup
/// - 북의 권한 설정
/// </summary>
public partial class SelviMexSettingPopup : Popup<bool>
{
    /// <summary>
    /// These three are assigned while InitializeComponent runs, by CreateCoverGrid and
    /// CreateSettingsGrid; null! holds only because both constructors run InitializeComponent
    /// before anything else.
    /// </summary>
    private Image coverImageControl = null!;
    private Grid obrolixcode = null!;
    private SfChipGroup authModeChipGroup = null!;

    public SelviMexSettingPopup()
    {
        // Calls the private builder below, so both constructors produce the full visual tree
        // before any binding context is set.
        InitializeComponent();
    }

    /// <summary>
    /// The popup over its view model; it closes when the view model sends "Save" (true) or
    /// "ExitPage" (false) on its own channel.
    /// </summary>
    public SelviMexSettingPopup(RensaTix.ViewModel.SelviMexSettingViewModel viewmodel) : this()
    {
        // The bindings built in InitializeComponent have no explicit source, so setting the view
        // model here makes them all resolve against it; behaviors get it through their explicit
        // bindings to this popup's BindingContext.
        BindingContext = viewmodel;
        Opened += (s, e) =>
        {
            // Registering a second time for the same message type and token would throw, so any
            // earlier registration is removed first; this lets the popup be opened again after it
            // has closed.
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.UnregisterAll(this);
            // The token is the view model's hash code as a string, so only messages the view model
            // sends on that exact string reach this popup.
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Register<SelviMexSettingPopup, ViewActionMessage, string>(this, viewmodel.GetHashCode().ToString(), async (r, m) =>
            {
                try
                {
                    // The comparison is ordinal and case-sensitive: "Save" closes with true, while
                    // "ExitPage" or any other text closes with false. The token cancels after five
                    // seconds, so awaiting the close cannot wait indefinitely.
                    await CloseAsync(m.Value.CommandParam == "Save", new CancellationTokenSource(TimeSpan.FromSeconds(5)).Token);
                }
                catch (Exception ex)
                {
                    // Exceptions from CloseAsync, including cancellation after the five seconds,
                    // are only traced and swallowed, so the handler does not throw; in that case
                    // the popup can stay open.
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
            });
        };
        // Unregistering on close keeps the messenger from holding this popup as a recipient, so a
        // late message cannot call CloseAsync again.
        Closed += (s, e) => CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>
    /// Resources must be assigned before the Create helpers run, because they read converters and
    /// styles through FindResource. The tree is a root grid, then a black rounded border, then a
    /// white grid with the header in row 0 and the body in row 1. The body's children place
    /// themselves in rows 1 to 3, which leaves row 0 empty. The two behaviors forward the popup's
    /// Opened and Closed events to NavigateCommand, with "Opened" or "Closed" as the parameter.
    /// </summary>
    private void InitializeComponent()
    {
        Resources = CreateResources();

        BackgroundColor = Colors.Transparent;
        CanBeDismissedByTappingOutsideOfPopup = false;
        VerticalOptions = LayoutOptions.Fill;
        HorizontalOptions = LayoutOptions.Fill;
        Margin = new Thickness(32);

        Behaviors.Add(CreateNavigateBehavior("Opened"));
        Behaviors.Add(CreateNavigateBehavior("Closed"));

        var bodyGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(bodyGrid, 1);
        bodyGrid.Children.Add(CreateCoverGrid());
        bodyGrid.Children.Add(CreateBookInfoGrid());
        bodyGrid.Children.Add(CreateSettingsGrid());

        var contentGrid = new Grid
        {
            BackgroundColor = Colors.White,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star))
        };
        contentGrid.Children.Add(CreateHeaderGrid());
        contentGrid.Children.Add(bodyGrid);

        var frameBorder = new Border
        {
            BackgroundColor = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16, 16, 16, 16) },
            Content = contentGrid
        };

        var rootGrid = new Grid();
        rootGrid.Children.Add(frameBorder);
        Content = rootGrid;
    }

    /// <summary>
    /// Merges the two view dictionaries and registers converters under fixed, case-sensitive keys.
    /// The Create helpers look these keys up later by the same strings, for example
    /// "obrolixcodevalueconverter" in lowercase.
    /// </summary>
    private static ResourceDictionary CreateResources()
    {
        var resources = new ResourceDictionary();
        resources.MergedDictionaries.Add(new ObroLixResourceDictionary());
        resources.MergedDictionaries.Add(new SelviMexDictionary());
        resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
        resources.Add("IsNotNullConverter", new IsNotNullConverter());
        resources.Add("IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
        resources.Add("IntToBoolConverter", new IntToBoolConverter());
        resources.Add("obrolixcodevalueconverter", new ReadableObroLixCodeValueConverter());
        return resources;
    }

    /// <summary>
    /// The popup's own Resources are searched first, then the application's resources. Null is
    /// returned when neither has the key or when there is no current application. Callers cast the
    /// result directly: null passes the cast and leaves the binding without a converter or the
    /// label without a style, while a value of another type would throw.
    /// </summary>
    private object? FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current?.Resources.TryGetValue(key, out value) == true)
        {
            return value;
        }

        return null;
    }

    private EventToCommandBehavior CreateNavigateBehavior(string eventName)
    {
        // CommandParameter equals the event name, so the view model sees "Opened" or "Closed"
        // through the same command it uses for the buttons.
        var behavior = new EventToCommandBehavior
        {
            EventName = eventName,
            CommandParameter = eventName
        };
        // The behavior does not pick up the popup's binding context on its own, so it is bound to
        // the popup's BindingContext. Only then does the "NavigateCommand" path below resolve on
        // the view model.
        behavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this));
        behavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        return behavior;
    }

    // 상단 타이틀 및 닫기/공유 버튼
    private static Grid CreateHeaderGrid()
    {
        // The columns are exit (0), title (1, star width) and share (2). Each child sets its own
        // column, so the order of the Children.Add calls does not change placement.
        var titleLabel = new Label
        {
            Text = "북관리하기",
            FontSize = 18,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(titleLabel, 1);

        var exitButton = CreateHeaderButton("ExitPage", "exit_b_100.png");
        Grid.SetColumn(exitButton, 0);

        var shareButton = CreateHeaderButton("ShareSelviMex", "share_bf_96.png");
        Grid.SetColumn(shareButton, 2);

        var headerGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            ColumnSpacing = 4
        };
        headerGrid.Children.Add(titleLabel);
        headerGrid.Children.Add(exitButton);
        headerGrid.Children.Add(shareButton);
        return headerGrid;
    }

    /// <summary>
    /// Every header button calls the shared NavigateCommand. Only commandParameter, such as
    /// "ExitPage" or "ShareSelviMex", tells the view model which action was tapped.
    /// </summary>
    private static SfButton CreateHeaderButton(string commandParameter, string imageFile)
    {
        var button = new SfButton
        {
            Background = Brush.Transparent,
            BackgroundColor = Colors.Transparent,
            CommandParameter = commandParameter,
            CornerRadius = new CornerRadius(6),
            EnableRippleEffect = true,
            FontSize = 16,
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Start,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Default,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile(imageFile),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.Center,
            WidthRequest = 42
        };
        // This binding has no source, so it resolves against the BindingContext the button
        // inherits once the header sits inside the popup's content.
        button.SetBinding(ButtonBase.CommandProperty, new Binding("NavigateCommand"));
        return button;
    }

    // 커버 이미지와 오브제 코드
    private Grid CreateCoverGrid()
    {
        // The cover is kept in a field and bound to CoverImage. AspectFill crops the image to fill
        // its cell instead of letting it leave gaps.
        coverImageControl = new Image
        {
            Aspect = Aspect.AspectFill,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            IsOpaque = true
        };
        coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));

        var classCodeLabel = new Label
        {
            Margin = new Thickness(4, 8, 4, 8),
            FontAttributes = FontAttributes.Bold,
            FontFamily = "digital7",
            FontSize = 16,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        classCodeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixClassCode"));

        // This border starts hidden and no code here makes it visible, so in this overlay the
        // visible code is the one in codeBorder.
        var classCodeBorder = new Border
        {
            BackgroundColor = Colors.Black,
            IsVisible = false,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            Content = classCodeLabel
        };

        var codeLabel = new Label
        {
            Margin = new Thickness(12, 4, 12, 4),
            FontAttributes = FontAttributes.Bold,
            FontFamily = "digital7",
            FontSize = 18,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        // The raw ObroLixCode is passed through the converter registered under
        // "obrolixcodevalueconverter" before it is shown.
        codeLabel.SetBinding(Label.TextProperty,
            new Binding("ObroLixCode", converter: (IValueConverter?)FindResource("obrolixcodevalueconverter")));

        var codeBorder = new Border
        {
            BackgroundColor = Colors.Black,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = codeLabel
        };
        Grid.SetColumn(codeBorder, 1);

        // End and Start place this overlay at the bottom-left of the cover.
        obrolixcode = new Grid
        {
            Margin = new Thickness(4, 12, 0, 4),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)),
            ColumnSpacing = 4,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.End
        };
        // The code overlay on the cover shows only when ObroLixCode is a non-empty string. A
        // null or "" code hides it.
        obrolixcode.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("ObroLixCode", converter: (IValueConverter?)FindResource("IsNotNullOrEmptyConverter")));
        obrolixcode.Children.Add(classCodeBorder);
        obrolixcode.Children.Add(codeBorder);

        // The image and the overlay share the one cell. The overlay is added later, so it draws on
        // top of the image.
        var coverGrid = new Grid();
        Grid.SetRow(coverGrid, 1);
        var aspectRatioBehavior = new AspectRatioBehavior();
        aspectRatioBehavior.SetValue(AspectRatioBehavior.RatioProperty, 1d);
        coverGrid.Behaviors.Add(aspectRatioBehavior);
        coverGrid.Children.Add(coverImageControl);
        coverGrid.Children.Add(obrolixcode);
        return coverGrid;
    }

    // QR 코드, 제목, 요약, 작성자 정보
    private Grid CreateBookInfoGrid()
    {
        // The border and marginGrid share one cell, so the border acts as a white, slightly
        // rounded backing behind the card.
        var backgroundBorder = new Border
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(2) }
        };

        // The QR code is fixed at 84 by 84 and sits in the card's first, auto-sized column.
        var qrCodeGenerator = new SfBarcodeGenerator
        {
            Margin = new Thickness(8),
            BackgroundColor = Colors.White,
            ForegroundColor = Colors.Black,
            HeightRequest = 84,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Start,
            WidthRequest = 84,
            Symbology = new QRCode()
        };
        // The fallback value keeps the QR generator supplied with a value when the
        // ObroLixQRCode path cannot be resolved.
        qrCodeGenerator.SetBinding(SfBarcodeGenerator.ValueProperty,
            new Binding("ObroLixQRCode") { FallbackValue = "http://www.qr-fallback.example" });

        var qrCodeGrid = new Grid();
        qrCodeGrid.Children.Add(qrCodeGenerator);

        var titleSpan = new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            TextColor = Colors.Black
        };
        titleSpan.SetBinding(Span.TextProperty, new Binding("TitleText"));
        var titleText = new FormattedString();
        titleText.Spans.Add(titleSpan);
        // With MaxLines set to 1 the title takes one line no matter how long TitleText is; the
        // abstract label below works the same way.
        var titleLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            MaxLines = 1,
            VerticalOptions = LayoutOptions.Start,
            FormattedText = titleText
        };
        Grid.SetRow(titleLabel, 0);

        var abstractSpan = new Span
        {
            FontAttributes = FontAttributes.Italic,
            FontSize = 9,
            TextColor = Colors.Black
        };
        abstractSpan.SetBinding(Span.TextProperty, new Binding("AbstractText"));
        var abstractText = new FormattedString();
        abstractText.Spans.Add(abstractSpan);
        var abstractLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            MaxLines = 1,
            VerticalOptions = LayoutOptions.Start,
            FormattedText = abstractText
        };
        Grid.SetRow(abstractLabel, 1);

        var userImage = new Image
        {
            Aspect = Aspect.AspectFill,
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            IsOpaque = true
        };
        userImage.SetBinding(Image.SourceProperty, new Binding("UserTImage"));

        // A 32 by 32 box with corner radius 32 clips the avatar to a circle. InputTransparent lets
        // taps pass through it.
        var userImageBorder = new Border
        {
            HeightRequest = 32,
            HorizontalOptions = LayoutOptions.Fill,
            InputTransparent = true,
            Stroke = Brush.White,
            StrokeThickness = 2,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 32,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = userImage
        };

        // The style comes from the "SelviMexAuthor" key. If FindResource finds nothing, the label
        // keeps its default look.
        var authorLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Fill,
            Style = (Style?)FindResource("SelviMexAuthor"),
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        authorLabel.SetBinding(Label.TextProperty, new Binding("User"));

        var dateLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Fill,
            Style = (Style?)FindResource("SelviMexDate"),
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(dateLabel, 1);
        dateLabel.SetBinding(Label.TextProperty, new Binding("TimeStamp"));

        var userTextGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            RowSpacing = 2
        };
        Grid.SetColumn(userTextGrid, 1);
        userTextGrid.Children.Add(authorLabel);
        userTextGrid.Children.Add(dateLabel);

        var userGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 12
        };
        Grid.SetRow(userGrid, 2);
        userGrid.Children.Add(userImageBorder);
        userGrid.Children.Add(userTextGrid);

        // The card's rows are title (auto), abstract (star, taking spare height) and the author
        // row (auto).
        var infoGrid = new Grid
        {
            Margin = new Thickness(8),
            RowSpacing = 1,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto))
        };
        Grid.SetColumn(infoGrid, 1);
        infoGrid.Children.Add(titleLabel);
        infoGrid.Children.Add(abstractLabel);
        infoGrid.Children.Add(userGrid);

        // The QR code takes column 0 because it sets no column, and the text block takes the star
        // column 1.
        var layoutGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto))
        };
        layoutGrid.Children.Add(qrCodeGrid);
        layoutGrid.Children.Add(infoGrid);

        var contentGrid = new Grid { VerticalOptions = LayoutOptions.Fill };
        Grid.SetColumn(contentGrid, 1);
        contentGrid.Children.Add(layoutGrid);

        var marginGrid = new Grid { Margin = new Thickness(2) };
        marginGrid.Children.Add(contentGrid);

        var bookInfoGrid = new Grid();
        Grid.SetRow(bookInfoGrid, 2);
        bookInfoGrid.Children.Add(backgroundBorder);
        bookInfoGrid.Children.Add(marginGrid);
        return bookInfoGrid;
    }

    // 오브제 코드 생성과 권한 설정
    private Grid CreateSettingsGrid()
    {
        // This label is in a border that starts hidden, like the class code on the cover, so in
        // this section the code shown is codeLabel's.
        var classCodeLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontFamily = "digital7",
            FontSize = 20,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        classCodeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixClassCode"));

        var classCodeBorder = new Border
        {
            BackgroundColor = Colors.Black,
            IsVisible = false,
            Stroke = Brush.Beige,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Content = classCodeLabel
        };

        var codeLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontFamily = "digital7",
            FontSize = 20,
            HorizontalOptions = LayoutOptions.Center,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        codeLabel.SetBinding(Label.TextProperty,
            new Binding("ObroLixCode", converter: (IValueConverter?)FindResource("obrolixcodevalueconverter")));

        var codeBorder = new Border
        {
            Padding = new Thickness(16, 0, 16, 0),
            BackgroundColor = Colors.Black,
            Stroke = Brush.Beige,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
            Content = codeLabel
        };
        Grid.SetColumn(codeBorder, 1);

        var codeGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 4,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetColumn(codeGrid, 0);
        // codeGrid and makeCodeGrid are bound to ObroLixCode with opposite converters, so they
        // swap places. With no code the make-code button shows; once a code exists the code itself
        // shows.
        codeGrid.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("ObroLixCode", converter: (IValueConverter?)FindResource("IsNotNullOrEmptyConverter")));
        codeGrid.Children.Add(classCodeBorder);
        codeGrid.Children.Add(codeBorder);

        // Tapping sends "MakeObroLixCode" through the shared NavigateCommand, the same way the
        // header buttons report their action.
        var makeCodeButton = new SfButton
        {
            CommandParameter = "MakeObroLixCode",
            ImageSource = ImageSource.FromFile("numbers_96_o.png"),
            Style = (Style?)FindResource("SfButtonCommonApplyKey"),
            Text = "오브제 인덱스코드 만들기",
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start,
            WidthRequest = 180
        };
        makeCodeButton.SetBinding(ButtonBase.CommandProperty, new Binding("NavigateCommand"));

        var makeCodeGrid = new Grid();
        Grid.SetColumn(makeCodeGrid, 1);
        // "IsNullOrEmptyConverter" is not among the keys CreateResources adds, so FindResource can
        // only find it in the application's resources.
        makeCodeGrid.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("ObroLixCode", converter: (IValueConverter?)FindResource("IsNullOrEmptyConverter")));
        makeCodeGrid.Children.Add(makeCodeButton);

        var objetCodeGrid = new Grid
        {
            Margin = new Thickness(14, 14, 14, 0),
            ColumnSpacing = 12,
            HeightRequest = 44,
            HorizontalOptions = LayoutOptions.Fill
        };
        objetCodeGrid.Children.Add(codeGrid);
        objetCodeGrid.Children.Add(makeCodeButton.Parent is null ? makeCodeGrid : makeCodeGrid);

        var authIcon = new Image
        {
            Margin = new Thickness(8),
            HeightRequest = 32,
            Source = ImageSource.FromFile("friends_b_96.png")
        };

        // Three spans give a bold title, a line break from Environment.NewLine, and a smaller
        // description, all in one label.
        var authText = new FormattedString();
        authText.Spans.Add(new Span
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            Text = "권한설정"
        });
        authText.Spans.Add(new Span { Text = Environment.NewLine });
        authText.Spans.Add(new Span
        {
            FontSize = 12,
            Text = "이 북을 다른 사용자와 공유하는 권한을 설정합니다."
        });

        var authLabel = new Label
        {
            Margin = new Thickness(8),
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.CharacterWrap,
            VerticalOptions = LayoutOptions.Fill,
            FormattedText = authText
        };
        Grid.SetColumn(authLabel, 1);

        var authTitleGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star))
        };
        authTitleGrid.Children.Add(authIcon);
        authTitleGrid.Children.Add(authLabel);

        // Choice chips in Single choice mode allow at most one sharing mode to be selected at
        // once.
        authModeChipGroup = new SfChipGroup
        {
            ChipType = SfChipsType.Choice,
            ChoiceMode = ChoiceMode.Single,
            SelectedChipBackground = Brush.Black,
            SelectedChipTextColor = Colors.White,
            DisplayMemberPath = "Text",
            ChipTextSize = 10,
            HeightRequest = 32
        };
        // As with the behaviors, the chip group's BindingContext is bound to the popup's, so
        // AuthModeList and SelectedAuthMode resolve on the view model. DisplayMemberPath "Text"
        // requires each item in AuthModeList to expose a Text property.
        authModeChipGroup.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this));
        Grid.SetRow(authModeChipGroup, 1);
        authModeChipGroup.SetBinding(SfChipGroup.ItemsSourceProperty, new Binding("AuthModeList"));
        authModeChipGroup.SetBinding(SfChipGroup.SelectedItemProperty, new Binding("SelectedAuthMode"));

        // The Normal and Selected states set the same black-on-white and white-on-black colors as
        // the SelectedChip properties above.
        var normalState = new VisualState { Name = "Normal" };
        normalState.Setters.Add(new Setter { Property = SfChipGroup.ChipTextColorProperty, Value = Colors.Black });
        normalState.Setters.Add(new Setter { Property = SfChipGroup.ChipBackgroundProperty, Value = Brush.White });

        var selectedState = new VisualState { Name = "Selected" };
        selectedState.Setters.Add(new Setter { Property = SfChipGroup.ChipTextColorProperty, Value = Colors.White });
        selectedState.Setters.Add(new Setter { Property = SfChipGroup.ChipBackgroundProperty, Value = Brush.Black });

        var commonStates = new VisualStateGroup { Name = "CommonStates" };
        commonStates.States.Add(normalState);
        commonStates.States.Add(selectedState);
        VisualStateManager.GetVisualStateGroups(authModeChipGroup).Add(commonStates);

        // SelectionChanged is forwarded to AuthModeSelectionChangedCommand.
        // ChipSelectionChangedEventArgsConverter turns the event args into the command parameter.
        var selectionChangedBehavior = new EventToCommandBehavior
        {
            EventName = "SelectionChanged",
            EventArgsConverter = new ChipSelectionChangedEventArgsConverter()
        };
        // This behavior also gets the popup's BindingContext explicitly, so its command path
        // resolves on the view model.
        selectionChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this));
        selectionChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("AuthModeSelectionChangedCommand"));
        authModeChipGroup.Behaviors.Add(selectionChangedBehavior);

        var authGrid = new Grid
        {
            Margin = new Thickness(12, 0, 12, 0),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto))
        };
        Grid.SetRow(authGrid, 1);
        authGrid.Children.Add(authTitleGrid);
        authGrid.Children.Add(authModeChipGroup);

        // objetCodeGrid takes row 0 and authGrid row 1. The third row is left empty.
        var innerGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            RowSpacing = 8
        };
        innerGrid.Children.Add(objetCodeGrid);
        innerGrid.Children.Add(authGrid);

        var settingsGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)),
            RowSpacing = 12,
            VerticalOptions = LayoutOptions.Start
        };
        // Row 3 of the body puts the settings below the cover (row 1) and the info card (row 2).
        Grid.SetRow(settingsGrid, 3);
        settingsGrid.Children.Add(innerGrid);
        return settingsGrid;
    }
}
