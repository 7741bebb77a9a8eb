/*
 * Builds, in code, the controls for one image item: a black grid whose cell and visibility are
 * bound to an SImageDetailsViewItem, holding an image and a round white badge with a count label.
 * Each call to LoadDataTemplate creates a new tree, so each item gets its own controls.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex
{
	public partial class SelviMexResourceDictionary : ResourceDictionary
	{
		private sealed partial class ImageListBlockTemplate
		{
			internal sealed partial class ImageListItemTemplate
			{
				internal object LoadDataTemplate()
				{
					var grid = new Grid
					{
						BackgroundColor = Colors.Black,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Fill,
						RowDefinitions =
						{
							new RowDefinition(GridLength.Star),
							new RowDefinition(GridLength.Auto)
						}
					};
					// These bindings resolve against the item set as BindingContext, so the item
					// chooses its own row, column and visibility in the parent grid.
					grid.SetBinding(Grid.RowProperty, nameof(SImageDetailsViewItem.RowIndex));
					grid.SetBinding(Grid.ColumnProperty, nameof(SImageDetailsViewItem.ColumnIndex));
					grid.SetBinding(VisualElement.IsVisibleProperty, nameof(SImageDetailsViewItem.MakeVisible));

					var image = new Image
					{
						Aspect = Aspect.AspectFit,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Fill,
						IsOpaque = true
					};
					// Spanning both rows lets the image fill the whole cell, so the badge in row 0
					// overlays the image instead of sitting beside it.
					Grid.SetRowSpan(image, 2);
					image.SetBinding(Image.SourceProperty, nameof(SImageDetailsViewItem.PhotoImage));
					grid.Children.Add(image);

					var countLabel = new Label
					{
						Margin = new Thickness(12, 4, 12, 4),
						FontAttributes = FontAttributes.None,
						FontSize = 12,
						HorizontalOptions = LayoutOptions.Center,
						HorizontalTextAlignment = TextAlignment.Center,
						TextColor = Colors.Black,
						VerticalOptions = LayoutOptions.Center
					};
					countLabel.SetBinding(Label.TextProperty, nameof(SImageDetailsViewItem.CountText));

					// The badge sits at the top-right of row 0, pushed 44 units down from the top
					// edge, and its corner radius of 32 rounds its ends.
					var badge = new Border
					{
						Margin = new Thickness(12, 44, 12, 12),
						Padding = new Thickness(0),
						BackgroundColor = Colors.White,
						HorizontalOptions = LayoutOptions.End,
						Stroke = Brush.Black,
						StrokeThickness = 2,
						VerticalOptions = LayoutOptions.Start,
						StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
						Content = countLabel
					};
					grid.Children.Add(badge);

					return grid;
				}
			}
		}
	}
}
