/*
 * Builds in code the item template for the book cards shown in a popup whose result is a bool, and
 * gives the popup a fallback layout if its markup fails to load. Each card binds to properties of
 * its item: cover image, code badge, mode tag, title, abstract and selection state. Taps and long
 * presses both go to the item's Command. Converters are looked up by key, first in the popup's
 * resources and then in the application's.
 */
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Storage;
using RensaTix.Controls;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;


namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexKindSelectorPopup : CommunityToolkit.Maui.Views.Popup<bool>
    {
        /// <summary>
        /// If InitializeComponent throws, the exception is swallowed and Content is replaced, so
        /// the popup still opens. The replacement button closes it with true, so the caller gets
        /// the same result type as from the full layout.
        /// </summary>
        public SelviMexKindSelectorPopup()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // 오류 발생 시 간단한 UI로 대체
                Content = new VerticalStackLayout
                {
                    Padding = new Thickness(20),
                    BackgroundColor = Colors.White,
                    Children =
                    {
                        new Label
                        {
                            Text = "PELTAVIA 북스 선택",
                            FontSize = 18,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 0, 0, 20)
                        },
                        new Button
                        {
                            Text = "확인",
                            Command = new AsyncRelayCommand(async () => await CloseAsync(true))
                        }
                    }
                };
            }
        }

        /// <summary>
        /// The popup's own resources win over application resources with the same key. If neither
        /// has the key, or Application.Current is null, it returns null, and the calls below then
        /// build their bindings with a null converter.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private DataTemplate CreateBookCoverItemTemplate()
        {
            // The factory runs once for each item view the host creates, so every card gets its
            // own view tree. The tree has two layers: containerGrid holds the touchable card first
            // and the selection frame second, so the frame is drawn on top.
            return new DataTemplate(() =>
            {
                var containerGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                // A press animates the card to 98% scale and 90% opacity over 250 ms. A hold of
                // 1000 ms counts as a long press. Children stay hit-testable because
                // ShouldMakeChildrenInputTransparent is false.
                var touchBehavior = new TouchBehavior
                {
                    DefaultAnimationDuration = 250,
                    DefaultAnimationEasing = Easing.CubicInOut,
                    LongPressDuration = 1000,
                    PressedOpacity = 0.9,
                    PressedScale = 0.98,
                    ShouldMakeChildrenInputTransparent = false
                };
                // Behaviors do not inherit the binding context of the element they are attached
                // to. Copying containerGrid's BindingContext here is what gives the command
                // bindings below the item as their source.
                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
                // Long press uses the same Command as a tap. Only the parameter differs
                // (CommandParam versus LongPressCommandParam), so the item's command tells the two
                // gestures apart by its argument.
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));

                var touchGrid = new Grid();
                touchGrid.Behaviors.Add(touchBehavior);

                var cardBorder = new Border
                {
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.DarkGray,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(4),
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
                };

                // All three rows are Auto, but only rows 1 and 2 get children. Row 0 stays empty
                // and takes no height.
                var cardGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)),
                    RowSpacing = 0
                };

                var coverGrid = new Grid();
                // coverGrid stacks three children in one cell, later ones on top: the cover
                // picture, the code badge at bottom centre, and the mode tag at top left.
                Grid.SetRow(coverGrid, 1);

                var coverImageControl = new Image
                {
                    Margin = new Thickness(0),
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                coverImageControl.SetBinding(Image.SourceProperty, new Binding("CoverImage"));

                // The cover is fixed at 200 high. With AspectFill the image fills that box and is
                // cropped rather than letterboxed.
                var coverBorder = new Border
                {
                    Margin = new Thickness(4),
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = new SolidColorBrush(Color.FromArgb("#B0BEC5")),
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    HeightRequest = 200,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                    Content = coverImageControl
                };
                coverGrid.Children.Add(coverBorder);

                // The badge has two Auto columns with 4 of spacing. The left one holds the class
                // code and the right one holds the object code pill.
                var obroLixCodeGrid = new Grid
                {
                    Margin = new Thickness(4, 12, 0, 12),
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto)),
                    ColumnSpacing = 4,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.End
                };
                // The whole code badge's visibility follows ObroLixCode through the
                // IsNotNullOrEmptyConverter resource.
                obroLixCodeGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ObroLixCode", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));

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

                // This border starts hidden and nothing binds its IsVisible, so in this template
                // the class code never shows, even though its label is bound to ObroLixClassCode.
                var classCodeBorder = new Border
                {
                    BackgroundColor = Colors.Black,
                    IsVisible = false,
                    Stroke = Brush.WhiteSmoke,
                    StrokeThickness = 1,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
                    Content = classCodeLabel
                };
                obroLixCodeGrid.Children.Add(classCodeBorder);

                var objetCodeLabel = new Label
                {
                    Margin = new Thickness(18, 4, 18, 4),
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "digital7",
                    FontSize = 18,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.Center
                };
                // The code is shown through the obrolixcodevalueconverter resource, not as the
                // raw bound value.
                objetCodeLabel.SetBinding(Label.TextProperty,
                    new Binding("ObroLixCode", converter: (IValueConverter)FindResource("obrolixcodevalueconverter")));

                var objetCodeBorder = new Border
                {
                    BackgroundColor = Colors.Black,
                    Stroke = Brush.WhiteSmoke,
                    StrokeThickness = 1,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
                    Content = objetCodeLabel
                };
                // The object code pill goes in column 1. Its corner radius of 32 gives it rounded
                // ends next to the square-ish class code box.
                Grid.SetColumn(objetCodeBorder, 1);
                obroLixCodeGrid.Children.Add(objetCodeBorder);
                coverGrid.Children.Add(obroLixCodeGrid);

                var bookModeLabel = new Label
                {
                    Margin = new Thickness(8, 2, 8, 2),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    TextColor = Colors.White
                };
                bookModeLabel.SetBinding(Label.TextProperty, new Binding("BookMode"));

                // The red tag is anchored to the top-left corner of the cover, 10 in from the
                // edges.
                var bookModeBorder = new Border
                {
                    Margin = new Thickness(10),
                    BackgroundColor = Colors.Red,
                    HorizontalOptions = LayoutOptions.Start,
                    Stroke = Brush.Red,
                    StrokeThickness = 1,
                    VerticalOptions = LayoutOptions.Start,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                    Content = bookModeLabel
                };
                // The tag is visible only when BookMode passes IsNotNullOrEmptyConverter, the same
                // test the code badge uses on ObroLixCode.
                bookModeBorder.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("BookMode", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));
                coverGrid.Children.Add(bookModeBorder);
                cardGrid.Children.Add(coverGrid);

                var textAreaGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.Fill
                };
                // The text block sits in row 2 under the cover. The plain white grid added first
                // fills the area behind the labels.
                Grid.SetRow(textAreaGrid, 2);
                textAreaGrid.Children.Add(new Grid { BackgroundColor = Colors.White });

                // The text block is held at 60 high whatever the text length. Of its three Auto
                // rows, only rows 0 and 1 are used.
                var textGrid = new Grid
                {
                    Margin = new Thickness(12, 2, 12, 8),
                    RowSpacing = 8,
                    HeightRequest = 60
                };
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // The title is cut to a single line with a trailing ellipsis, so long titles do
                // not change the card height.
                var titleLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    TextColor = Colors.Black,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(titleLabel, 0);
                titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));
                textGrid.Children.Add(titleLabel);

                // The abstract may wrap to at most three lines before tail truncation. It uses a
                // lighter font and a dark grey colour to set it apart from the title.
                var abstractLabel = new Label
                {
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 3,
                    TextColor = Color.FromArgb("#263238"),
                    VerticalOptions = LayoutOptions.Start,
                    FontFamily = "PretendardLight"
                };
                Grid.SetRow(abstractLabel, 1);
                abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
                textGrid.Children.Add(abstractLabel);

                textAreaGrid.Children.Add(textGrid);
                cardGrid.Children.Add(textAreaGrid);

                // Assembly order: card grid into the bordered card, the card into the touch grid
                // carrying the behavior, and that into the root. Any touch on the card therefore
                // reaches the behavior.
                cardBorder.Content = cardGrid;
                touchGrid.Children.Add(cardBorder);
                containerGrid.Children.Add(touchGrid);

                // A black fill whose opacity comes from the item's SelectionOpacity. An opacity of
                // 0 shows the card unchanged, and higher values darken it.
                var selectionOverlay = new Grid
                {
                    BackgroundColor = Colors.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                selectionOverlay.SetBinding(VisualElement.OpacityProperty, new Binding("SelectionOpacity"));

                var selectionGrid = new Grid();
                selectionGrid.Children.Add(selectionOverlay);

                // InputTransparent lets taps on the frame and overlay fall through to the card's
                // touch behavior beneath. The frame is an orange-red stroke, 4 thick, with a 14
                // radius around the card.
                var selectionBorder = new Border
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    InputTransparent = true,
                    Stroke = Brush.OrangeRed,
                    StrokeThickness = 4,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(14) },
                    Content = selectionGrid
                };
                // The frame and its dimming overlay appear only while IsSelected is true.
                // Otherwise the card shows no selection state at all.
                selectionBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                containerGrid.Children.Add(selectionBorder);

                // The root grid is returned with no binding context of its own. The host sets the
                // item as its BindingContext, and the touch behavior's context follows it through
                // the binding made above.
                return containerGrid;
            });
        }
    }
}
