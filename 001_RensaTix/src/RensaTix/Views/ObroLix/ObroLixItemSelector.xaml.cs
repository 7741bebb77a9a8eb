/*
 * Builds the selection page in code: a top bar with back and search buttons, a pull-to-refresh
 * list, a select button and a busy indicator. All three buttons and the Appearing and Disappearing
 * events call the bound NavigateCommand with a string parameter.
 */
using CommunityToolkit.Maui.Behaviors;
using DravaRen.Helpers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Buttons;
using System;
using System.Diagnostics.CodeAnalysis;

namespace RensaTix.Views.ObroLix;

[XamlFilePath("Views/ObroLix/ObroLixItemSelector.xaml")]
public partial class ObroLixItemSelector : ContentPage
{
    // The named elements; the tree is built in code below (the XAML beside this file is another version).
    private ObroLixItemSelector obroLixItemSelector;
    private Grid mainContainer;
    private global::Syncfusion.Maui.PullToRefresh.SfPullToRefresh pullToRefresh;
    private CollectionView ObroLixCollectionView;
    private ActivityIndicator busyIndicator;

    /// <summary>
    /// FindResource checks the page's resources, then the application's; the height cast throws if
    /// TopBannerBarHeight is in neither.
    /// </summary>
    [MemberNotNull("obroLixItemSelector")]
    [MemberNotNull("mainContainer")]
    [MemberNotNull("pullToRefresh")]
    [MemberNotNull("ObroLixCollectionView")]
    [MemberNotNull("busyIndicator")]
    private void InitializeComponent()
    {
        object? FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        var talkModeKind = new SfRadioGroupKey();
        var mainContainer = new global::Microsoft.Maui.Controls.Grid();
        var grid = new global::Microsoft.Maui.Controls.Grid();
        var grid2 = new global::Microsoft.Maui.Controls.Grid();
        var grid3 = new global::Microsoft.Maui.Controls.Grid();
        var grid4 = new global::Microsoft.Maui.Controls.Grid();
        var backButton = new global::Syncfusion.Maui.Buttons.SfButton();
        var grid5 = new global::Microsoft.Maui.Controls.Grid();
        var grid6 = new global::Microsoft.Maui.Controls.Grid();
        var image = new global::Microsoft.Maui.Controls.Image();
        var label = new global::Microsoft.Maui.Controls.Label();
        var formattedString = new global::Microsoft.Maui.Controls.FormattedString();
        var span = new global::Microsoft.Maui.Controls.Span();
        var searchButton = new global::Syncfusion.Maui.Buttons.SfButton();
        var grid7 = new global::Microsoft.Maui.Controls.Grid();
        var refreshView = new global::Syncfusion.Maui.PullToRefresh.SfPullToRefresh();
        var collectionView = new global::Microsoft.Maui.Controls.CollectionView();
        var selectButton = new global::Syncfusion.Maui.Buttons.SfButton();
        var activityIndicator = new global::Microsoft.Maui.Controls.ActivityIndicator();
        this.obroLixItemSelector = this;
        this.mainContainer = mainContainer;
        this.pullToRefresh = refreshView;
        this.ObroLixCollectionView = collectionView;
        this.busyIndicator = activityIndicator;

        var resources = new global::Microsoft.Maui.Controls.ResourceDictionary();
        this.Resources = resources;
        var objetResources = new global::Microsoft.Maui.Controls.ResourceDictionary();
        objetResources.SetAndCreateSource<ObroLixResourceDictionary>(new global::System.Uri("/Views/ObroLix/ObroLixResourceDictionary.xaml;assembly=RensaTix", global::System.UriKind.RelativeOrAbsolute));
        resources.Add(objetResources);
        resources.Add("microcodevalueconverter", new global::DravaRen.Helpers.ReadableObroLixCodeValueConverter());
        resources.Add("IsNotNullOrEmptyConverter", new global::CommunityToolkit.Maui.Converters.IsStringNotNullOrEmptyConverter());
        resources.Add("IsObjectNotNullOrEmptyConverter", new global::CommunityToolkit.Maui.Converters.IsNotNullConverter());
        resources.Add("InvertedBoolConverter", new global::CommunityToolkit.Maui.Converters.InvertedBoolConverter());
        resources.Add("TalkModeKind", talkModeKind);
        var selectTemplate = new global::Microsoft.Maui.Controls.DataTemplate(new SelectItemTemplate().LoadDataTemplate);
        resources.Add("obroLixSelectTemplate", selectTemplate);

        this.Title = "ObroLixItemSelector";
        this.SetValue(global::Microsoft.Maui.Controls.ContentPage.SafeAreaEdgesProperty, new global::Microsoft.Maui.Converters.SafeAreaEdgesTypeConverter().ConvertFromInvariantString("All"));

        var appearingBehavior = new EventToCommandBehavior();
        appearingBehavior.SetBinding(global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext", source: this));
        appearingBehavior.SetBinding(global::CommunityToolkit.Maui.Behaviors.EventToCommandBehavior.CommandProperty, new global::Microsoft.Maui.Controls.Binding("NavigateCommand"));
        appearingBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.EventToCommandBehavior.CommandParameterProperty, "OnAppearing");
        appearingBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.EventToCommandBehavior.EventNameProperty, "Appearing");
        this.Behaviors.Add(appearingBehavior);

        var disappearingBehavior = new EventToCommandBehavior();
        disappearingBehavior.SetBinding(global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext", source: this));
        disappearingBehavior.SetBinding(global::CommunityToolkit.Maui.Behaviors.EventToCommandBehavior.CommandProperty, new global::Microsoft.Maui.Controls.Binding("NavigateCommand"));
        disappearingBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.EventToCommandBehavior.CommandParameterProperty, "OnDisappearing");
        disappearingBehavior.SetValue(global::CommunityToolkit.Maui.Behaviors.EventToCommandBehavior.EventNameProperty, "Disappearing");
        this.Behaviors.Add(disappearingBehavior);

        mainContainer.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
        mainContainer.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
        grid.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
        grid.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
        grid2.SetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty, new global::Microsoft.Maui.Controls.RowDefinitionCollection { new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Star), new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto) });
        grid3.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
        grid3.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
        grid3.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, (double)FindResource("TopBannerBarHeight")!);
        grid4.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
        grid4.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection { new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto) });
        backButton.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0.0, 0.0, 8.0, 0.0));
        backButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.White);
        backButton.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.CommandProperty, new global::Microsoft.Maui.Controls.Binding("NavigateCommand"));
        backButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.CommandParameterProperty, "ExitPage");
        backButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.CornerRadiusProperty, new global::Microsoft.Maui.CornerRadius(20.0));
        backButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.EnableRippleEffectProperty, true);
        backButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 36.0);
        backButton.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        backButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageAlignmentProperty, global::Syncfusion.Maui.Core.Alignment.Center);
        backButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageSizeProperty, 28.0);
        backButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageSourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("backarrow_b_100.png"));
        backButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ShowIconProperty, true);
        backButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.StrokeProperty, global::Microsoft.Maui.Controls.Brush.Black);
        backButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.StrokeThicknessProperty, 0.0);
        backButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.Black);
        backButton.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
        backButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 36.0);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid4.Children).Add(backButton);
        grid5.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
        grid5.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection { new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(38.0)), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star) });
        grid6.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(4.0, 0.0, 0.0, 0.0));
        image.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0.0));
        image.SetValue(global::Microsoft.Maui.Controls.Image.SourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("object_c_100.png"));
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid6.Children).Add(image);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid5.Children).Add(grid6);
        label.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
        label.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
        label.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Start);
        label.SetValue(global::Microsoft.Maui.Controls.Label.LineBreakModeProperty, global::Microsoft.Maui.LineBreakMode.CharacterWrap);
        label.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
        span.SetValue(global::Microsoft.Maui.Controls.Span.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.None);
        span.SetValue(global::Microsoft.Maui.Controls.Span.FontSizeProperty, 18.0);
        span.SetValue(global::Microsoft.Maui.Controls.Span.TextProperty, "오브제 선택하기");
        span.SetValue(global::Microsoft.Maui.Controls.Span.TextColorProperty, FindResource("PrimaryDarkText"));
        formattedString.Spans.Add(span);
        label.SetValue(global::Microsoft.Maui.Controls.Label.FormattedTextProperty, formattedString);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid5.Children).Add(label);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid4.Children).Add(grid5);
        searchButton.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 4);
        searchButton.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(8.0, 0.0, 8.0, 0.0));
        searchButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.BackgroundProperty, global::Microsoft.Maui.Controls.Brush.Transparent);
        searchButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
        searchButton.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.CommandProperty, new global::Microsoft.Maui.Controls.Binding("NavigateCommand"));
        searchButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.CommandParameterProperty, "Search");
        searchButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.CornerRadiusProperty, new global::Microsoft.Maui.CornerRadius(32.0));
        searchButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.EnableRippleEffectProperty, true);
        searchButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 32.0);
        searchButton.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
        searchButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageAlignmentProperty, global::Syncfusion.Maui.Core.Alignment.Center);
        searchButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageSizeProperty, 22.0);
        searchButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ImageSourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("search_48.png"));
        searchButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.ShowIconProperty, true);
        searchButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.StrokeProperty, global::Microsoft.Maui.Controls.Brush.Transparent);
        searchButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.StrokeThicknessProperty, 0.0);
        searchButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.Black);
        searchButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 32.0);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid4.Children).Add(searchButton);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid3.Children).Add(grid4);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid2.Children).Add(grid3);
        grid7.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
        refreshView.SetBinding(global::Syncfusion.Maui.PullToRefresh.SfPullToRefresh.IsRefreshingProperty, new global::Microsoft.Maui.Controls.Binding("IsRefreshing"));
        refreshView.SetBinding(global::Syncfusion.Maui.PullToRefresh.SfPullToRefresh.RefreshCommandProperty, new global::Microsoft.Maui.Controls.Binding("LoadItemsCommand"));
        refreshView.SetAppTheme<object>(global::Syncfusion.Maui.PullToRefresh.SfPullToRefresh.ProgressBackgroundProperty, FindResource("Black")!, FindResource("White")!);
        refreshView.SetAppTheme<object>(global::Syncfusion.Maui.PullToRefresh.SfPullToRefresh.ProgressColorProperty, FindResource("White")!, FindResource("Black")!);
        collectionView.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.WhiteSmoke);
        collectionView.SetValue(global::Microsoft.Maui.Controls.StructuredItemsView.ItemSizingStrategyProperty, global::Microsoft.Maui.Controls.ItemSizingStrategy.MeasureAllItems);
        collectionView.SetValue(global::Microsoft.Maui.Controls.ItemsView.ItemTemplateProperty, selectTemplate);
        collectionView.SetBinding(global::Microsoft.Maui.Controls.ItemsView.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("FilteredContentltems"));
        collectionView.SetValue(global::Microsoft.Maui.Controls.SelectableItemsView.SelectionModeProperty, global::Microsoft.Maui.Controls.SelectionMode.None);
        collectionView.SetValue(global::Microsoft.Maui.Controls.ItemsView.ItemsUpdatingScrollModeProperty, global::Microsoft.Maui.Controls.ItemsUpdatingScrollMode.KeepScrollOffset);
        var itemsLayout = new global::Microsoft.Maui.Controls.GridItemsLayout(global::Microsoft.Maui.Controls.ItemsLayoutOrientation.Vertical);
        itemsLayout.SetValue(global::Microsoft.Maui.Controls.GridItemsLayout.SpanProperty, 1);
        collectionView.SetValue(global::Microsoft.Maui.Controls.StructuredItemsView.ItemsLayoutProperty, itemsLayout);
        refreshView.SetValue(global::Syncfusion.Maui.PullToRefresh.SfPullToRefresh.PullableContentProperty, collectionView);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid7.Children).Add(refreshView);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid2.Children).Add(grid7);
        selectButton.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 3);
        selectButton.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(6.0));
        selectButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.BackgroundProperty, global::Microsoft.Maui.Controls.Brush.Black);
        selectButton.SetValue(global::Syncfusion.Maui.Buttons.SfButton.CornerRadiusProperty, new global::Microsoft.Maui.CornerRadius(6.0));
        selectButton.SetBinding(global::Syncfusion.Maui.Core.ButtonBase.CommandProperty, new global::Microsoft.Maui.Controls.Binding("NavigateCommand"));
        selectButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.CommandParameterProperty, "SelectionComplete");
        selectButton.SetValue(global::Syncfusion.Maui.Core.ButtonBase.TextProperty, "선택하기");
        selectButton.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid2.Children).Add(selectButton);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid.Children).Add(grid2);
        activityIndicator.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 48.0);
        activityIndicator.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
        activityIndicator.SetBinding(global::Microsoft.Maui.Controls.ActivityIndicator.IsRunningProperty, new global::Microsoft.Maui.Controls.Binding("IsBusy"));
        activityIndicator.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("IsBusy"));
        activityIndicator.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
        activityIndicator.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 48.0);
        activityIndicator.SetValue(global::Microsoft.Maui.Controls.ActivityIndicator.ColorProperty, global::Microsoft.Maui.Graphics.Colors.Red);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)grid.Children).Add(activityIndicator);
        ((global::System.Collections.Generic.ICollection<global::Microsoft.Maui.IView>)mainContainer.Children).Add(grid);
        this.Content = mainContainer;
    }
}
