using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex {
    
    
    public partial class SelviMexResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        private sealed partial class SocialFeedWebUrlItemTemplate {
            
            internal object LoadDataTemplate() {
                var containerItemGrid = new Grid();
                var nameScope = new NameScope();
                NameScope.SetNameScope(containerItemGrid, nameScope);
                ((INameScope)nameScope).RegisterName("containerItemGrid", containerItemGrid);
                if (containerItemGrid.StyleId == null) {
                    containerItemGrid.StyleId = "containerItemGrid";
                }
                containerItemGrid.HorizontalOptions = LayoutOptions.Fill;
                containerItemGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("ActiveViewHeight"));
                containerItemGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("ActiveViewWidth"));
                containerItemGrid.Margin = new Thickness(2d);

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Command"));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("CommandParam"));
                tapGesture.NumberOfTapsRequired = 1;
                containerItemGrid.GestureRecognizers.Add(tapGesture);

                var loadedBehavior = new EventToCommandBehavior();
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
                loadedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Loaded");
                containerItemGrid.Behaviors.Add(loadedBehavior);

                var swipeBehavior = new MouseSwipeBehavior();
                swipeBehavior.SetValue(MouseSwipeBehavior.ThresholdProperty, 20d);
                swipeBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerItemGrid));
                swipeBehavior.SetBinding(MouseSwipeBehavior.SwipeCommandProperty, new Binding("SwipeCommand"));
                swipeBehavior.SetValue(MouseSwipeBehavior.LeftCommandParameterProperty, "SwipeLeft");
                swipeBehavior.SetValue(MouseSwipeBehavior.RightCommandParameterProperty, "SwipeRight");
                swipeBehavior.SetValue(MouseSwipeBehavior.IsEnabledProperty, true);
                containerItemGrid.Behaviors.Add(swipeBehavior);

                var cardBorder = new Border();
                cardBorder.BackgroundColor = Colors.White;
                cardBorder.HorizontalOptions = LayoutOptions.Fill;
                cardBorder.Stroke = new SolidColorBrush(new Color(0.7411765f, 0.7411765f, 0.7411765f, 1f));
                cardBorder.StrokeThickness = 1d;
                cardBorder.VerticalOptions = LayoutOptions.Fill;
                cardBorder.StrokeShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle {
                    CornerRadius = new CornerRadius(12d, 12d, 12d, 12d)
                };

                var contentGrid = new Grid();
                contentGrid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto));

                var coverGrid = new Grid();
                coverGrid.SetBinding(View.MarginProperty, new Binding("FeedItemThickness"));
                coverGrid.BackgroundColor = Colors.Black;
                coverGrid.MinimumWidthRequest = 200d;
                coverGrid.HorizontalOptions = LayoutOptions.Fill;
                coverGrid.VerticalOptions = LayoutOptions.Fill;

                var coverImage = new Image();
                coverImage.HorizontalOptions = LayoutOptions.Fill;
                coverImage.SetBinding(Image.SourceProperty, new Binding("Coverimage"));
                coverImage.VerticalOptions = LayoutOptions.Fill;
                coverImage.Aspect = Aspect.AspectFill;
                coverImage.IsOpaque = true;
                coverGrid.Children.Add(coverImage);
                contentGrid.Children.Add(coverGrid);

                var infoGrid = new Grid();
                Grid.SetRow(infoGrid, 1);
                infoGrid.Margin = new Thickness(10d, 8d, 10d, 8d);
                infoGrid.VerticalOptions = LayoutOptions.End;
                infoGrid.HorizontalOptions = LayoutOptions.Fill;
                infoGrid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto));
                infoGrid.RowSpacing = 4d;

                var isNotNullOrEmptyConverter = FindResource("IsNotNullOrEmptyConverter") as IValueConverter;

                var titleGrid = new Grid();
                titleGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("TitleText", converter: isNotNullOrEmptyConverter));

                var titleLabel = new Label();
                Grid.SetColumn(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, new Binding("TitleText"));
                titleLabel.FontSize = 14d;
                titleLabel.FontAttributes = FontAttributes.Bold;
                titleLabel.TextColor = Colors.Black;
                titleLabel.VerticalOptions = LayoutOptions.Center;
                titleGrid.Children.Add(titleLabel);
                infoGrid.Children.Add(titleGrid);

                var descriptionGrid = new Grid();
                Grid.SetRow(descriptionGrid, 1);
                descriptionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("DescriptionText", converter: isNotNullOrEmptyConverter));

                var descriptionLabel = new Label();
                Grid.SetColumn(descriptionLabel, 1);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("DescriptionText"));
                descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
                descriptionLabel.MaxLines = 2;
                descriptionLabel.FontSize = 11d;
                descriptionLabel.FontAttributes = FontAttributes.Bold;
                descriptionLabel.TextColor = Colors.Black;
                descriptionLabel.VerticalOptions = LayoutOptions.Center;
                descriptionLabel.FontFamily = "PretendardThin";
                descriptionGrid.Children.Add(descriptionLabel);
                infoGrid.Children.Add(descriptionGrid);

                var urlGrid = new Grid();
                Grid.SetRow(urlGrid, 2);
                urlGrid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(16d)),
                    new ColumnDefinition(GridLength.Star));
                urlGrid.ColumnSpacing = 6d;
                urlGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("UrlText", converter: isNotNullOrEmptyConverter));

                var urlIcon = new Image();
                urlIcon.WidthRequest = 16d;
                urlIcon.HeightRequest = 16d;
                urlIcon.Source = ImageSource.FromFile("website_48.png");
                urlGrid.Children.Add(urlIcon);

                var urlLabel = new Label();
                Grid.SetColumn(urlLabel, 1);
                urlLabel.SetBinding(Label.TextProperty, new Binding("UrlText"));
                urlLabel.LineBreakMode = LineBreakMode.TailTruncation;
                urlLabel.MaxLines = 1;
                urlLabel.FontSize = 14d;
                urlLabel.FontAttributes = FontAttributes.Bold;
                urlLabel.TextColor = Colors.Blue;
                urlLabel.VerticalOptions = LayoutOptions.Center;
                urlGrid.Children.Add(urlLabel);
                infoGrid.Children.Add(urlGrid);

                contentGrid.Children.Add(infoGrid);
                cardBorder.Content = contentGrid;
                containerItemGrid.Children.Add(cardBorder);
                return containerItemGrid;
            }

            private object FindResource(string key) {
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var localValue)) {
                    return localValue;
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue)) {
                    return appValue;
                }
                return null;
            }
        }
    }
}
