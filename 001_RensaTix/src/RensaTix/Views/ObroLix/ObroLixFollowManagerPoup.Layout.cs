/*
 * Builds the follow-manager popup in code: a transparent full-screen popup holding a white card
 * with rounded top corners. The card has a header (exit button, title, follower-select button), a
 * one-column follow list with an empty view, and a bottom action button. The buttons and the
 * Opened/Closed events all call NavigateCommand with a string parameter.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixFollowManagerPoup : Popup<bool>
{
    // The named elements; the tree is built in code below (the XAML beside this file is another version).
    private ObroLixFollowManagerPoup obroLixFollowManagerPoup;
    private Grid containerGrid;
    private CollectionView ObroLixCollectionView;

    /// <summary>
    /// Builds the sheet and registers its three named elements before assigning the fields, so the
    /// MemberNotNull promises hold when this returns.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(obroLixFollowManagerPoup))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(containerGrid))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(ObroLixCollectionView))]
    private void InitializeComponent()
    {
        var nameScope = global::Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new global::Microsoft.Maui.Controls.Internals.NameScope();
        global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("obroLixFollowManagerPoup", this);
        if (this.StyleId is null)
            this.StyleId = "obroLixFollowManagerPoup";

        var rootGrid = new Grid();
        nameScope.RegisterName("containerGrid", rootGrid);
        if (rootGrid.StyleId is null)
            rootGrid.StyleId = "containerGrid";

        var collectionView = new CollectionView();
        nameScope.RegisterName("ObroLixCollectionView", collectionView);
        if (collectionView.StyleId is null)
            collectionView.StyleId = "ObroLixCollectionView";

        obroLixFollowManagerPoup = this;
        containerGrid = rootGrid;
        ObroLixCollectionView = collectionView;

        var resources = new ResourceDictionary();
        this.Resources = resources;
        var objetResources = new ResourceDictionary();
        objetResources.SetAndCreateSource<ObroLixResourceDictionary>(new global::System.Uri("/Views/ObroLix/ObroLixResourceDictionary.xaml;assembly=RensaTix", global::System.UriKind.RelativeOrAbsolute));
        resources.MergedDictionaries.Add(objetResources);
        var bookResources = new ResourceDictionary();
        bookResources.SetAndCreateSource<SelviMexDictionary>(new global::System.Uri("/Views/SelviMexDictionary.xaml;assembly=RensaTix", global::System.UriKind.RelativeOrAbsolute));
        resources.MergedDictionaries.Add(bookResources);

        var selectTemplate = new DataTemplate(new FollowItemTemplate().LoadDataTemplate);
        resources.Add("obroLixSelectTemplate", selectTemplate);
        resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
        resources.Add("IsNotNullConverter", new IsNotNullConverter());
        resources.Add("IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
        resources.Add("IntToBoolConverter", new IntToBoolConverter());
        resources.Add("obrolixcodevalueconverter", new global::DravaRen.Helpers.ReadableObroLixCodeValueConverter());

        this.SetValue(Popup.MarginProperty, new Thickness(0));
        this.SetValue(TemplatedView.PaddingProperty, new Thickness(0));
        this.SetValue(VisualElement.BackgroundColorProperty, Colors.Transparent);
        this.SetValue(Popup.CanBeDismissedByTappingOutsideOfPopupProperty, true);
        this.SetValue(Popup.HorizontalOptionsProperty, LayoutOptions.Fill);
        this.SetValue(Popup.VerticalOptionsProperty, LayoutOptions.Fill);

        var openedBehavior = new EventToCommandBehavior();
        openedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this));
        openedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        openedBehavior.CommandParameter = "Opened";
        openedBehavior.EventName = "Opened";
        this.Behaviors.Add(openedBehavior);

        var closedBehavior = new EventToCommandBehavior();
        closedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this));
        closedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("NavigateCommand"));
        closedBehavior.CommandParameter = "Closed";
        closedBehavior.EventName = "Closed";
        this.Behaviors.Add(closedBehavior);

        rootGrid.Margin = new Thickness(0, 32, 0, 0);

        var border = new Border
        {
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.LightGray,
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Fill,
            StrokeShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = new CornerRadius(16, 16, 0, 0)
            }
        };

        var mainGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto))
        };

        var headerGrid = new Grid
        {
            Margin = new Thickness(12, 4, 4, 0),
            HeightRequest = 44,
            HorizontalOptions = LayoutOptions.Fill
        };
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition());
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var exitButton = new SfButton
        {
            Margin = new Thickness(0, 0, 8, 0),
            BackgroundColor = Colors.White
        };
        Grid.SetColumn(exitButton, 0);
        exitButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        exitButton.CommandParameter = "ExitPage";
        exitButton.CornerRadius = new CornerRadius(20);
        exitButton.EnableRippleEffect = true;
        exitButton.HeightRequest = 36;
        exitButton.HorizontalOptions = LayoutOptions.Start;
        exitButton.ImageSize = 28;
        exitButton.ImageSource = ImageSource.FromFile("delete_b_100.png");
        exitButton.ShowIcon = true;
        exitButton.Stroke = Brush.Black;
        exitButton.StrokeThickness = 0;
        exitButton.TextColor = Colors.Black;
        exitButton.VerticalOptions = LayoutOptions.Center;
        exitButton.WidthRequest = 36;
        headerGrid.Children.Add(exitButton);

        var titleLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            LineBreakMode = LineBreakMode.TailTruncation,
            TextColor = Colors.Black,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(titleLabel, 1);
        var titleSpan = new Span
        {
            FontAttributes = FontAttributes.None,
            FontSize = 16
        };
        titleSpan.SetBinding(Span.TextProperty, new Binding("TitleText"));
        var formattedString = new FormattedString();
        formattedString.Spans.Add(titleSpan);
        titleLabel.FormattedText = formattedString;
        headerGrid.Children.Add(titleLabel);

        var followersButton = new SfButton();
        Grid.SetColumn(followersButton, 2);
        followersButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanAddFollower"));
        followersButton.Margin = new Thickness(4, 0, 4, 0);
        followersButton.BackgroundColor = Colors.Black;
        followersButton.Background = Brush.Black;
        followersButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        followersButton.CommandParameter = "FollowersMenu";
        followersButton.CornerRadius = new CornerRadius(32);
        followersButton.EnableRippleEffect = true;
        followersButton.HeightRequest = 34;
        followersButton.HorizontalOptions = LayoutOptions.End;
        followersButton.ImageSize = 22;
        followersButton.ImageSource = ImageSource.FromFile("objet_c_94.png");
        followersButton.ShowIcon = true;
        followersButton.Stroke = Brush.Black;
        followersButton.StrokeThickness = 0;
        followersButton.TextColor = Colors.White;
        followersButton.VerticalOptions = LayoutOptions.Center;
        followersButton.Text = "팔로잉 오브제 선택";
        followersButton.FontSize = 12;
        followersButton.HorizontalTextAlignment = TextAlignment.Start;
        headerGrid.Children.Add(followersButton);

        mainGrid.Children.Add(headerGrid);

        var listGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        Grid.SetRow(listGrid, 1);

        collectionView.BackgroundColor = Colors.WhiteSmoke;
        collectionView.ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems;
        collectionView.ItemTemplate = selectTemplate;
        collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ObroLixFollowltems"));
        collectionView.SelectionMode = SelectionMode.None;
        collectionView.ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset;

        var emptyGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            VerticalOptions = LayoutOptions.Center
        };
        var emptyImage = new Image
        {
            HeightRequest = 24,
            Source = ImageSource.FromFile("empty_e_100.png"),
            WidthRequest = 24
        };
        emptyGrid.Children.Add(emptyImage);
        var emptyLabel = new Label
        {
            Margin = new Thickness(0, 12, 0, 0),
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = "현재 팔로우 내역이 없습니다.",
            TextColor = Colors.Gray
        };
        Grid.SetRow(emptyLabel, 1);
        emptyGrid.Children.Add(emptyLabel);
        collectionView.EmptyView = emptyGrid;

        collectionView.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            Span = 1
        };
        listGrid.Children.Add(collectionView);
        mainGrid.Children.Add(listGrid);

        var actionButton = new SfButton();
        Grid.SetRow(actionButton, 2);
        actionButton.Margin = new Thickness(8, 4, 8, 4);
        actionButton.BackgroundColor = Colors.White;
        actionButton.Background = Brush.Black;
        actionButton.SetBinding(SfButton.CommandProperty, new Binding("NavigateCommand"));
        actionButton.CommandParameter = "ActionCommand";
        actionButton.CornerRadius = new CornerRadius(6);
        actionButton.EnableRippleEffect = true;
        actionButton.HeightRequest = 36;
        actionButton.HorizontalOptions = LayoutOptions.Fill;
        actionButton.ImageSize = 28;
        actionButton.ImageSource = ImageSource.FromFile("apply_g_50.png");
        actionButton.ShowIcon = false;
        actionButton.Stroke = Brush.Black;
        actionButton.StrokeThickness = 0;
        actionButton.FontSize = 15;
        actionButton.SetBinding(SfButton.TextProperty, new Binding("ActionText"));
        actionButton.TextColor = Colors.White;
        actionButton.VerticalOptions = LayoutOptions.Center;
        mainGrid.Children.Add(actionButton);

        border.Content = mainGrid;
        rootGrid.Children.Add(border);

        Content = rootGrid;
    }
}
