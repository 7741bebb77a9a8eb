/*
 * Builds the copy-or-share popup's visual tree in code: a header, a cover card bound to
 * CurrentSelviMexCoverViewModel, a collaborator list and two buttons. The Opened/Closed events and
 * every button send a string parameter to the bound NavigateCommand.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using RoundRectangle = Microsoft.Maui.Controls.Shapes.RoundRectangle;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexCopyManagerPopup : Popup<bool>
{
    /// <summary>
    /// These attributes promise that the four named fields are non-null on return. The assignments
    /// just before Content is set keep that promise.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNull("axiBookCopyManagerPopup")]
    [System.Diagnostics.CodeAnalysis.MemberNotNull("coverImageControl")]
    [System.Diagnostics.CodeAnalysis.MemberNotNull("obrolixcode")]
    [System.Diagnostics.CodeAnalysis.MemberNotNull("collabAXIuserListView")]
    private void InitializeComponent()
    {
        var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("axiBookCopyManagerPopup", this);
        StyleId ??= "axiBookCopyManagerPopup";

        var isNotNullOrEmptyConverter = new IsStringNotNullOrEmptyConverter();
        var objetCodeConverter = new DravaRen.Helpers.ReadableObroLixCodeValueConverter();
        var secondaryTextColor = Color.FromArgb("#263238");

        Resources = new ResourceDictionary();
        Resources.MergedDictionaries.Add(new RensaTix.Views.ObroLix.ObroLixResourceDictionary());
        Resources.MergedDictionaries.Add(new RensaTix.Views.SelviMexDictionary());
        Resources.Add("axiBookHistoryTemplate", new DataTemplate(CreateBookItemView));
        Resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
        Resources.Add("IsNotNullConverter", new IsNotNullConverter());
        Resources.Add("IsNotNullOrEmptyConverter", isNotNullOrEmptyConverter);
        Resources.Add("IntToBoolConverter", new IntToBoolConverter());
        Resources.Add("obrolixcodevalueconverter", objetCodeConverter);

        SetValue(Popup.MarginProperty, new Thickness(32, 54, 32, 64));
        Padding = new Thickness(0);
        BackgroundColor = Colors.Transparent;
        CanBeDismissedByTappingOutsideOfPopup = true;
        SetValue(Popup.HorizontalOptionsProperty, LayoutOptions.Fill);
        SetValue(Popup.VerticalOptionsProperty, LayoutOptions.Fill);

        var openedBehavior = new EventToCommandBehavior();
        openedBehavior.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: this));
        openedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        openedBehavior.CommandParameter = "Opened";
        openedBehavior.EventName = "Opened";
        Behaviors.Add(openedBehavior);

        var closedBehavior = new EventToCommandBehavior();
        closedBehavior.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: this));
        closedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        closedBehavior.CommandParameter = "Closed";
        closedBehavior.EventName = "Closed";
        Behaviors.Add(closedBehavior);

        // Header: title and exit button
        var titleLabel = new Label
        {
            Text = "스토리북 복제 또는 공유하기",
            FontSize = 16,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(titleLabel, 1);

        var exitButton = new SfButton
        {
            Background = Brush.Transparent,
            BackgroundColor = Colors.Transparent,
            CommandParameter = "ExitPage",
            CornerRadius = 6,
            EnableRippleEffect = true,
            FontSize = 16,
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Start,
            ImageAlignment = Syncfusion.Maui.Core.Alignment.Center,
            ImageSize = 24,
            ImageSource = ImageSource.FromFile("exit_b_100.png"),
            ShowIcon = true,
            Stroke = Brush.Black,
            StrokeThickness = 0,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.Center,
            WidthRequest = 42
        };
        Grid.SetColumn(exitButton, 0);
        exitButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));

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

        // Cover image with book mode badge
        var coverImage = new Image
        {
            Margin = new Thickness(0),
            Aspect = Aspect.AspectFill,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            IsOpaque = true
        };
        coverImage.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
        nameScope.RegisterName("coverImageControl", coverImage);
        coverImage.StyleId ??= "coverImageControl";

        var coverImageGrid = new Grid();
        coverImageGrid.Children.Add(coverImage);

        var coverBorder = new Border
        {
            Margin = new Thickness(0),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = new SolidColorBrush(Color.FromArgb("#B0BEC5")),
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 110,
            HeightRequest = 110,
            StrokeShape = new RoundRectangle { CornerRadius = 12 },
            Content = coverImageGrid
        };

        var bookModeLabel = new Label
        {
            Margin = new Thickness(8, 2, 8, 2),
            FontAttributes = FontAttributes.Bold,
            FontSize = 12,
            TextColor = Colors.White
        };
        bookModeLabel.SetBinding(Label.TextProperty, new Binding("BookMode"));

        var bookModeBorder = new Border
        {
            Margin = new Thickness(10),
            BackgroundColor = Colors.Red,
            HorizontalOptions = LayoutOptions.Start,
            Stroke = Brush.Red,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Start,
            StrokeShape = new RoundRectangle { CornerRadius = 12 },
            Content = bookModeLabel
        };
        bookModeBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("BookMode", converter: isNotNullOrEmptyConverter));

        var coverGrid = new Grid();
        coverGrid.Children.Add(coverBorder);
        coverGrid.Children.Add(bookModeBorder);

        // Owner row
        var userImage = new Image
        {
            Aspect = Aspect.AspectFill,
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            IsOpaque = true
        };
        userImage.SetBinding(Image.SourceProperty, new Binding("UserTImage"));

        var userImageBorder = new Border
        {
            HeightRequest = 32,
            HorizontalOptions = LayoutOptions.Fill,
            InputTransparent = true,
            Stroke = Brush.Black,
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Fill,
            WidthRequest = 32,
            StrokeShape = new RoundRectangle { CornerRadius = 32 },
            Content = userImage
        };

        var userNameLabel = new Label
        {
            FontSize = 14,
            HorizontalOptions = LayoutOptions.Fill,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        userNameLabel.SetBinding(Label.TextProperty, new Binding("User"));

        var timeStampLabel = new Label
        {
            FontSize = 9,
            HorizontalOptions = LayoutOptions.Fill,
            TextColor = secondaryTextColor,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(timeStampLabel, 1);
        timeStampLabel.SetBinding(Label.TextProperty, new Binding("TimeStamp"));

        var userTextGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            RowSpacing = 1,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(userTextGrid, 1);
        userTextGrid.Children.Add(userNameLabel);
        userTextGrid.Children.Add(timeStampLabel);

        var userGrid = new Grid
        {
            Margin = new Thickness(4, 8, 4, 0),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 4
        };
        Grid.SetColumn(userGrid, 0);
        userGrid.Children.Add(userImageBorder);
        userGrid.Children.Add(userTextGrid);

        var userRowGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto))
        };
        userRowGrid.Children.Add(userGrid);

        // Story title, abstract, code and kind
        var storyTitleLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 14,
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 2,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(storyTitleLabel, 0);
        storyTitleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));

        var storyAbstractLabel = new Label
        {
            FontSize = 10,
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation,
            MaxLines = 2,
            TextColor = secondaryTextColor,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(storyAbstractLabel, 1);
        storyAbstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));

        var codeIcon = new Image
        {
            HeightRequest = 12,
            Source = ImageSource.FromFile("numbers_c_96.png"),
            WidthRequest = 12
        };

        var codeLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontFamily = "digital7",
            FontSize = 12,
            HorizontalOptions = LayoutOptions.Start,
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(codeLabel, 1);
        codeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixCode", converter: objetCodeConverter));

        var codeInnerGrid = new Grid
        {
            Margin = new Thickness(8, 4, 8, 4),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 8,
            HorizontalOptions = LayoutOptions.Center
        };
        codeInnerGrid.Children.Add(codeIcon);
        codeInnerGrid.Children.Add(codeLabel);

        var codeBorder = new Border
        {
            BackgroundColor = Colors.Black,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = 32 },
            Content = codeInnerGrid
        };
        Grid.SetColumn(codeBorder, 1);

        var codeGrid = new Grid
        {
            Margin = new Thickness(0),
            ColumnSpacing = 4,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.End
        };
        codeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObroLixCode", converter: isNotNullOrEmptyConverter));
        nameScope.RegisterName("obrolixcode", codeGrid);
        codeGrid.StyleId ??= "obrolixcode";
        codeGrid.Children.Add(codeBorder);

        var storyKindIcon = new Image
        {
            Source = ImageSource.FromFile("book_3d_67.png"),
            WidthRequest = 16
        };

        var storyKindLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 10,
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation,
            TextColor = secondaryTextColor,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(storyKindLabel, 1);
        storyKindLabel.SetBinding(Label.TextProperty, new Binding("StoryKindText"));

        var storyKindGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)),
            ColumnSpacing = 4
        };
        Grid.SetColumn(storyKindGrid, 2);
        storyKindGrid.Children.Add(storyKindIcon);
        storyKindGrid.Children.Add(storyKindLabel);

        var footerGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            VerticalOptions = LayoutOptions.End
        };
        Grid.SetRow(footerGrid, 2);
        footerGrid.Children.Add(codeGrid);
        footerGrid.Children.Add(storyKindGrid);

        var storyGrid = new Grid
        {
            Margin = new Thickness(12, 2, 12, 4),
            RowSpacing = 2,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star))
        };
        storyGrid.Children.Add(storyTitleLabel);
        storyGrid.Children.Add(storyAbstractLabel);
        storyGrid.Children.Add(footerGrid);

        var storyContainer = new Grid { VerticalOptions = LayoutOptions.Fill };
        Grid.SetRow(storyContainer, 1);
        storyContainer.Children.Add(storyGrid);

        var infoGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)),
            RowSpacing = 6
        };
        Grid.SetColumn(infoGrid, 1);
        infoGrid.Children.Add(userRowGrid);
        infoGrid.Children.Add(storyContainer);

        var cardGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)),
            RowSpacing = 0
        };
        cardGrid.Children.Add(coverGrid);
        cardGrid.Children.Add(infoGrid);

        var cardBorder = new Border
        {
            BackgroundColor = Colors.WhiteSmoke,
            Margin = new Thickness(8),
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.DarkGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            HeightRequest = 120,
            StrokeShape = new RoundRectangle { CornerRadius = 4 },
            Content = cardGrid
        };
        cardBorder.SetBinding(BindingContextProperty, new Binding("CurrentSelviMexCoverViewModel"));

        // Collaborating friends
        var emptyImage = new Image
        {
            HeightRequest = 24,
            Source = ImageSource.FromFile("empty_e_100.png"),
            WidthRequest = 24
        };

        var emptyLabel = new Label
        {
            Margin = new Thickness(0, 12, 0, 0),
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = "오브제 소유자친구가 아직 없습니다.",
            TextColor = Colors.Gray
        };
        Grid.SetRow(emptyLabel, 1);

        var emptyView = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            VerticalOptions = LayoutOptions.Center
        };
        emptyView.Children.Add(emptyImage);
        emptyView.Children.Add(emptyLabel);

        if (!Resources.TryGetValue("CollabPELTAVIAUserTemplate", out var userTemplate))
        {
            Application.Current?.Resources.TryGetValue("CollabPELTAVIAUserTemplate", out userTemplate);
        }

        var collabUserListView = new CollectionView
        {
            Margin = new Thickness(4),
            BackgroundColor = Colors.White,
            ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
            ItemTemplate = userTemplate as DataTemplate,
            SelectionMode = SelectionMode.None,
            EmptyView = emptyView
        };
        Grid.SetRow(collabUserListView, 1);
        collabUserListView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("CollabPELTAVIAUserltems"));
        nameScope.RegisterName("collabAXIuserListView", collabUserListView);
        collabUserListView.StyleId ??= "collabAXIuserListView";

        // Copy and share actions
        var copyButton = new SfButton
        {
            Margin = new Thickness(12, 4, 12, 4),
            Background = Brush.Black,
            TextColor = Colors.White,
            CornerRadius = 6,
            CommandParameter = "Save",
            IsVisible = true,
            Text = "선택한 친구에게 복사를 시작합니다."
        };
        Grid.SetRow(copyButton, 2);
        copyButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));

        var shareButton = new SfButton
        {
            Margin = new Thickness(12, 4, 12, 12),
            Background = new SolidColorBrush(Color.FromArgb("#E0E0E0")),
            TextColor = Colors.Black,
            CornerRadius = 6,
            CommandParameter = "DoLink",
            IsVisible = true,
            Text = "또는 선택한 친구와 공유합니다."
        };
        Grid.SetRow(shareButton, 3);
        shareButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));

        var bodyGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(bodyGrid, 1);
        bodyGrid.Children.Add(cardBorder);
        bodyGrid.Children.Add(collabUserListView);
        bodyGrid.Children.Add(copyButton);
        bodyGrid.Children.Add(shareButton);

        var contentGrid = new Grid
        {
            BackgroundColor = Colors.White,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star))
        };
        contentGrid.Children.Add(headerGrid);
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

        axiBookCopyManagerPopup = this;
        coverImageControl = coverImage;
        obrolixcode = codeGrid;
        collabAXIuserListView = collabUserListView;

        Content = rootGrid;
    }
}
