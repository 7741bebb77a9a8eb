/*
 * Builds, in code, the visual tree for one user tag: a small rounded border that holds a bordered
 * avatar image and a name label. The avatar is bound to UserImage and the label to UserName on the
 * item's binding context. Colours are fetched by key from the application's resources and switch
 * between light and dark theme.
 */
using FFImageLoading.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.ObroLix
{
	public partial class ObroLixResourceDictionary : ResourceDictionary
	{
		private sealed partial class UserTags
		{
			internal sealed partial class UserTagTemplate
			{
				/// <summary>
				/// Each call creates a new element tree, so every templated item gets its own
				/// controls. The root grid is returned as object.
				/// </summary>
				internal object LoadDataTemplate()
				{
					Grid userItemGrid = new Grid();
					// Giving the root its own name scope means the name registered below resolves
					// within this item only.
					NameScope nameScope = new NameScope();
					NameScope.SetNameScope(userItemGrid, nameScope);
					((INameScope)nameScope).RegisterName("rensaTixUserItemGrid", userItemGrid);
					// Keeps any StyleId that is already set and otherwise reuses the registered
					// name.
					if (userItemGrid.StyleId == null)
					{
						userItemGrid.StyleId = "rensaTixUserItemGrid";
					}

					Border tagBorder = new Border
					{
						Padding = new Thickness(0.0, 0.0, 1.0, 0.0),
						HorizontalOptions = LayoutOptions.Fill,
						Stroke = Brush.LightGray,
						StrokeThickness = 0.0,
						VerticalOptions = LayoutOptions.Center,
						Margin = new Thickness(2.0, 0.0, 2.0, 0.0),
						HeightRequest = 24.0,
						StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32.0) }
					};
					// SetAppTheme applies the first value in light theme and the second in dark.
					// If a key is not found, FindResource returns null and that null is what gets
					// applied.
					tagBorder.SetAppTheme<object>(VisualElement.BackgroundColorProperty, FindResource("White"), FindResource("Black"));

					// The Auto column sizes to the avatar, and the Star column gives the remaining
					// width to the name.
					Grid tagContentGrid = new Grid
					{
						Margin = new Thickness(0.0, 0.0, 6.0, 0.0),
						ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)),
						HorizontalOptions = LayoutOptions.Fill
					};

					Border avatarBorder = new Border
					{
						Padding = new Thickness(0.0),
						BackgroundColor = Colors.White,
						HorizontalOptions = LayoutOptions.Center,
						StrokeThickness = 1.0,
						VerticalOptions = LayoutOptions.Center,
						StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32.0) }
					};
					// The whole avatar border is hidden when the converter rejects UserImage,
					// which leaves only the name inside the tag.
					avatarBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("UserImage", converter: (IValueConverter)FindResource("IsObjectNotNullOrEmptyConverter")));
					avatarBorder.SetAppTheme<object>(Border.StrokeProperty, FindResource("Black"), FindResource("White"));

					CachedImage avatarImage = new CachedImage
					{
						Aspect = Aspect.AspectFill,
						BitmapOptimizations = true,
						HeightRequest = 22.0,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Fill,
						WidthRequest = 22.0
					};
					// The bundled placeholder shows until the image bound to UserImage has loaded.
					avatarImage.SetValue(CachedImage.LoadingPlaceholderProperty, new FFImageLoading.Maui.ImageSourceConverter().ConvertFromInvariantString("user_48.png"));
					avatarImage.SetBinding(CachedImage.SourceProperty, "UserImage");
					avatarBorder.Content = avatarImage;
					tagContentGrid.Children.Add(avatarBorder);

					// The 84 maximum width combined with tail truncation keeps long names from
					// widening the tag.
					Label nameLabel = new Label
					{
						Margin = new Thickness(4.0, 0.0, 4.0, 0.0),
						FontSize = 11.0,
						LineBreakMode = LineBreakMode.TailTruncation,
						VerticalOptions = LayoutOptions.Center,
						FontFamily = "PretendardLight",
						MaximumWidthRequest = 84.0
					};
					// The label goes in column 1; the avatar stays in the default column 0.
					Grid.SetColumn(nameLabel, 1);
					nameLabel.SetBinding(Label.TextProperty, "UserName");
					nameLabel.SetAppTheme<object>(Label.TextColorProperty, FindResource("Black"), FindResource("White"));
					tagContentGrid.Children.Add(nameLabel);

					tagBorder.Content = tagContentGrid;
					userItemGrid.Children.Add(tagBorder);
					return userItemGrid;
				}

				/// <summary>
				/// Looks only in Application.Current.Resources. It returns null when there is no
				/// current application or the key is missing, and never throws.
				/// </summary>
				private static object FindResource(string key)
				{
					if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object value))
					{
						return value;
					}
					return null;
				}
			}
		}
	}
}
