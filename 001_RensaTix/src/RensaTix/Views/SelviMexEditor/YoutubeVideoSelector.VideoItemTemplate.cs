/*
 * Builds in code the item template for the video list: a rounded white card with a thumbnail,
 * title, author, duration and a small menu button, over an orange-red border that shows when the
 * item is selected. Every element binds to names on the item's binding context (Title, Author,
 * Duration, ThumbnailImage, IsSelected, Command and its parameters), so each list item must expose
 * those names. The card's touch behavior and the menu button all invoke the item's single Command
 * and differ only by parameter. The resource helper resolves the converter the menu button's
 * visibility binding uses.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Plugin.Maui.Audio;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Popup;
using System;
namespace RensaTix.Views.SelviMexEditor;

public partial class YoutubeVideoSelector : ContentPage, IDisposable
{
    /// <summary>
    /// Searches the page's own resources first, then the application's, so a page-level entry with
    /// the same key wins; returns null when neither has the key or no application is running.
    /// </summary>
    private object FindStaticResource( string key )
    {
        if ( Resources.TryGetValue( key, out var value ) )
            return value;
        if ( Application.Current != null && Application.Current.Resources.TryGetValue( key, out value ) )
            return value;
        return null;
    }

    internal DataTemplate CreateVideoItemTemplate()
    {
        // The factory runs once for each item the list realizes, so every item gets its own
        // elements, behavior and name scope.
        return new DataTemplate( () =>
        {
            var containerGrid = new Grid { StyleId = "containerGrid" };
            // Each item root gets its own name scope, so the names registered here can repeat
            // across items without clashing and can be found from that item's root.
            var nameScope = new NameScope();
            NameScope.SetNameScope( containerGrid, nameScope );
            ( (INameScope)nameScope ).RegisterName( "containerGrid", containerGrid );

            var touchBehavior = new TouchBehavior
            {
                DefaultAnimationDuration = 250,
                DefaultAnimationEasing = Easing.CubicInOut,
                LongPressDuration = 1000,
                PressedOpacity = 0.4,
                PressedScale = 0.98,
                ShouldMakeChildrenInputTransparent = false
            };
            // A behavior does not take the binding context of the element it is attached to, so it
            // is bound to the grid's BindingContext here; without this the four bindings below
            // would have no source.
            touchBehavior.SetBinding( BindableObject.BindingContextProperty, new Binding( "BindingContext", source: containerGrid ) );
            // Tap and long press both run the same Command and differ only by parameter
            // (CommandParam or LongPressCommandParam), so the command's handler tells the gestures
            // apart by the value it receives.
            touchBehavior.SetBinding( TouchBehavior.CommandProperty, "Command" );
            touchBehavior.SetBinding( TouchBehavior.CommandParameterProperty, "CommandParam" );
            touchBehavior.SetBinding( TouchBehavior.LongPressCommandProperty, "Command" );
            touchBehavior.SetBinding( TouchBehavior.LongPressCommandParameterProperty, "LongPressCommandParam" );
            containerGrid.Behaviors.Add( touchBehavior );

            // Added before the card, so it is drawn beneath it; because it fills the grid while
            // the card has a margin of 4, a selected item shows a ring about 4 units wide around
            // the card.
            var selectionBorder = new Border
            {
                BackgroundColor = Colors.OrangeRed,
                Stroke = Brush.LightGray,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius( 8 ) }
            };
            selectionBorder.SetBinding( VisualElement.IsVisibleProperty, "IsSelected" );
            containerGrid.Children.Add( selectionBorder );

            var cardBorder = new Border
            {
                Margin = new Thickness( 4 ),
                BackgroundColor = Colors.White,
                Stroke = Brush.LightGray,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius( 8 ) }
            };

            // The thumbnail takes the star row and the details take the auto row, so the details
            // keep their natural height and the image gets the rest.
            var cardGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition( GridLength.Star ),
                    new RowDefinition( GridLength.Auto )
                }
            };

            // Gives the image area a fixed requested height of 180.
            var imageParentView = new Grid
            {
                StyleId = "imageParentView",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = 180
            };
            ( (INameScope)nameScope ).RegisterName( "imageParentView", imageParentView );

            var thumbnail = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            thumbnail.SetBinding( Image.SourceProperty, "ThumbnailImage" );
            imageParentView.Children.Add( thumbnail );
            cardGrid.Children.Add( imageParentView );

            var detailsGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition( GridLength.Auto ),
                    new RowDefinition( GridLength.Auto ),
                    new RowDefinition( GridLength.Auto )
                },
                Padding = new Thickness( 8 ),
                RowSpacing = 4
            };
            // Puts the text block in the card's second row, under the thumbnail.
            Grid.SetRow( detailsGrid, 1 );

            // The title takes the remaining width and the menu button keeps its own width in the
            // auto column.
            var titleGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition( GridLength.Star ),
                    new ColumnDefinition( GridLength.Auto )
                }
            };

            var titleSpan = new Span { FontSize = 14, TextColor = Colors.Black };
            titleSpan.SetBinding( Span.TextProperty, "Title" );
            // Long titles wrap at characters and stop after two lines.
            var titleLabel = new Label
            {
                LineBreakMode = LineBreakMode.CharacterWrap,
                MaxLines = 2,
                FormattedText = new FormattedString { Spans = { titleSpan } }
            };
            titleGrid.Children.Add( titleLabel );

            var moreButton = new SfButton
            {
                Margin = new Thickness( 0 ),
                BackgroundColor = Colors.WhiteSmoke,
                Background = Brush.WhiteSmoke,
                CornerRadius = new CornerRadius( 8 ),
                EnableRippleEffect = true,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                ImageSize = 20,
                ImageSource = ImageSource.FromFile( "open_b_64.png" ),
                ShowIcon = true,
                Stroke = Brush.LightGray,
                StrokeThickness = 0,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 32
            };
            // Sets the button in the title grid's second column, to the right of the title.
            Grid.SetColumn( moreButton, 1 );
            // Visibility comes from MoreMneuCommandParam passed through the resource keyed
            // IsNotNullConverter; the same value is the button's command parameter, giving the
            // shared Command a third case to handle.
            moreButton.SetBinding( VisualElement.IsVisibleProperty, new Binding( "MoreMneuCommandParam", converter: (IValueConverter)FindStaticResource( "IsNotNullConverter" ) ) );
            moreButton.SetBinding( SfButton.CommandProperty, "Command" );
            moreButton.SetBinding( SfButton.CommandParameterProperty, "MoreMneuCommandParam" );
            titleGrid.Children.Add( moreButton );
            detailsGrid.Children.Add( titleGrid );

            var authorSpan = new Span { FontSize = 11, TextColor = Colors.DarkGray };
            authorSpan.SetBinding( Span.TextProperty, "Author" );
            // Author text may wrap to three lines.
            var authorLabel = new Label
            {
                LineBreakMode = LineBreakMode.CharacterWrap,
                MaxLines = 3,
                FormattedText = new FormattedString { Spans = { authorSpan } }
            };
            Grid.SetRow( authorLabel, 1 );
            detailsGrid.Children.Add( authorLabel );

            var durationSpan = new Span { FontSize = 11, TextColor = Colors.DarkGray };
            durationSpan.SetBinding( Span.TextProperty, "Duration" );
            // Duration is held to one line.
            var durationLabel = new Label
            {
                LineBreakMode = LineBreakMode.CharacterWrap,
                MaxLines = 1,
                FormattedText = new FormattedString { Spans = { durationSpan } }
            };
            Grid.SetRow( durationLabel, 2 );
            detailsGrid.Children.Add( durationLabel );

            cardGrid.Children.Add( detailsGrid );
            cardBorder.Content = cardGrid;
            containerGrid.Children.Add( cardBorder );

            // The root grid is returned as the item's view, carrying the name scope and the touch
            // behavior.
            return containerGrid;
        } );
    }
}
