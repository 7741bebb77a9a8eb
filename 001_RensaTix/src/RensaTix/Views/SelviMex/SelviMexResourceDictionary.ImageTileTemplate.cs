/*
 * Builds, in code, the controls for one image tile bound to an SImageDetailsViewItem: a Border
 * root holding a Grid with a cached cover image and an optional dimmed "more content" overlay. The
 * item's properties drive the tile's Grid placement and spans, its size, its image source, whether
 * the overlay shows and the overlay text. Every binding is made through CreateBinding. A name
 * scope on the root lets the image be looked up as "coverImageControl".
 */
namespace RensaTix.Views.SelviMex
{
	public partial class SelviMexResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		private sealed partial class ImageTiles
		{
			internal sealed partial class ImageTileTemplate
			{
				/// <summary>
				/// Each call builds and returns a new Border tree, so no control is shared between
				/// tiles.
				/// </summary>
				internal object LoadDataTemplate()
				{
					var root = new global::Microsoft.Maui.Controls.Border();
					// The scope is attached to the root before the image is registered, so names
					// resolve from the tile's own root.
					var nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
					global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(root, nameScope);

					// The image is created early only so it can be registered by name at once; its
					// properties are set after the layout containers are configured.
					var coverImageControl = new global::FFImageLoading.Maui.CachedImage
					{
						StyleId = "coverImageControl",
					};
					((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);

					// These Grid attached properties place the tile in its parent; they only have
					// an effect when the parent is a Grid. The names RowSpanIndex and
					// ColumnSpanIndex feed the span properties as they stand.
					root.SetBinding(global::Microsoft.Maui.Controls.Grid.RowProperty, CreateBinding<int>("RowIndex", item => item.RowIndex, (item, value) => item.RowIndex = value));
					root.SetBinding(global::Microsoft.Maui.Controls.Grid.RowSpanProperty, CreateBinding<int>("RowSpanIndex", item => item.RowSpanIndex, (item, value) => item.RowSpanIndex = value));
					root.SetBinding(global::Microsoft.Maui.Controls.Grid.ColumnProperty, CreateBinding<int>("ColumnIndex", item => item.ColumnIndex, (item, value) => item.ColumnIndex = value));
					root.SetBinding(global::Microsoft.Maui.Controls.Grid.ColumnSpanProperty, CreateBinding<int>("ColumnSpanIndex", item => item.ColumnSpanIndex, (item, value) => item.ColumnSpanIndex = value));
					root.Padding = new global::Microsoft.Maui.Thickness(0.0);
					// Opaque dark gray, with each channel near 33 of 255, visible wherever the
					// image does not cover the tile.
					root.BackgroundColor = new global::Microsoft.Maui.Graphics.Color(0.12941177f, 0.12941177f, 0.12941177f, 1f);
					root.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill;
					root.Stroke = global::Microsoft.Maui.Controls.Brush.LightGray;
					// With zero thickness the LightGray stroke is not drawn, and the zero corner
					// radius below keeps the corners square.
					root.StrokeThickness = 0.0;
					root.VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill;
					// ViewWidth and ViewHeight are bound here, on the inner grid and on the image,
					// so every layer requests the same size.
					root.SetBinding(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, CreateBinding<double>("ViewWidth", item => item.ViewWidth, (item, value) => item.ViewWidth = value));
					root.SetBinding(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, CreateBinding<double>("ViewHeight", item => item.ViewHeight, (item, value) => item.ViewHeight = value));
					root.StrokeShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle
					{
						CornerRadius = new global::Microsoft.Maui.CornerRadius(0.0)
					};

					var contentGrid = new global::Microsoft.Maui.Controls.Grid
					{
						HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill,
						VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill,
					};
					contentGrid.SetBinding(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, CreateBinding<double>("ViewWidth", item => item.ViewWidth, (item, value) => item.ViewWidth = value));
					contentGrid.SetBinding(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, CreateBinding<double>("ViewHeight", item => item.ViewHeight, (item, value) => item.ViewHeight = value));

					// AspectFill scales the picture to cover the whole tile and crops whatever
					// overflows.
					coverImageControl.SetValue(global::FFImageLoading.Maui.CachedImage.AspectProperty, global::Microsoft.Maui.Aspect.AspectFill);
					coverImageControl.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill;
					coverImageControl.SetValue(global::FFImageLoading.Maui.CachedImage.BitmapOptimizationsProperty, true);
					coverImageControl.SetValue(global::FFImageLoading.Maui.CachedImage.FadeAnimationEnabledProperty, false);
					coverImageControl.SetValue(global::FFImageLoading.Maui.CachedImage.IsOpaqueProperty, true);
					// Together with the DownsampleWidth and DownsampleHeight bindings below, the
					// image is decoded at the tile's size rather than its full resolution.
					coverImageControl.SetValue(global::FFImageLoading.Maui.CachedImage.DownsampleToViewSizeProperty, true);
					// Casting int.MaxValue gives the largest value the LoadingPriority enum's
					// underlying int can hold.
					coverImageControl.SetValue(global::FFImageLoading.Maui.CachedImage.LoadingPriorityProperty, (global::FFImageLoading.Work.LoadingPriority)int.MaxValue);
					// The placeholder file name is converted into an image source each time a tile
					// is built.
					coverImageControl.SetValue(global::FFImageLoading.Maui.CachedImage.LoadingPlaceholderProperty, new global::FFImageLoading.Maui.ImageSourceConverter().ConvertFromInvariantString("loading.png"));
					coverImageControl.SetBinding(global::FFImageLoading.Maui.CachedImage.SourceProperty, CreateBinding<global::Microsoft.Maui.Controls.ImageSource>("PhotoImage", item => item.PhotoImage, (item, value) => item.PhotoImage = value));
					coverImageControl.VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill;
					coverImageControl.SetBinding(global::FFImageLoading.Maui.CachedImage.DownsampleWidthProperty, CreateBinding<double>("ViewWidth", item => item.ViewWidth, (item, value) => item.ViewWidth = value));
					coverImageControl.SetBinding(global::FFImageLoading.Maui.CachedImage.DownsampleHeightProperty, CreateBinding<double>("ViewHeight", item => item.ViewHeight, (item, value) => item.ViewHeight = value));
					coverImageControl.SetBinding(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, CreateBinding<double>("ViewHeight", item => item.ViewHeight, (item, value) => item.ViewHeight = value));
					coverImageControl.SetBinding(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, CreateBinding<double>("ViewWidth", item => item.ViewWidth, (item, value) => item.ViewWidth = value));
					contentGrid.Children.Add(coverImageControl);

					// Added to contentGrid after the image, so it shares the same cell and draws
					// on top of it. It is hidden unless ShowMoreContent is true.
					var moreContentGrid = new global::Microsoft.Maui.Controls.Grid();
					moreContentGrid.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, CreateBinding<bool>("ShowMoreContent", item => item.ShowMoreContent, (item, value) => item.ShowMoreContent = value));

					// A black layer at 60% opacity dims the image so the white label stays
					// readable.
					var overlay = new global::Microsoft.Maui.Controls.Grid
					{
						BackgroundColor = global::Microsoft.Maui.Graphics.Colors.Black,
						Opacity = 0.6,
					};
					moreContentGrid.Children.Add(overlay);

					// The label is centered on both axes, which centers the text over the whole
					// tile.
					var moreContentLabel = new global::Microsoft.Maui.Controls.Label
					{
						FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold,
						FontSize = 24.0,
						HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
					};
					moreContentLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, CreateBinding<string>("MoreContentText", item => item.MoreContentText, (item, value) => item.MoreContentText = value));
					moreContentLabel.TextColor = global::Microsoft.Maui.Graphics.Colors.White;
					moreContentLabel.VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
					moreContentGrid.Children.Add(moreContentLabel);

					contentGrid.Children.Add(moreContentGrid);
					root.Content = contentGrid;

					return root;
				}

				/// <summary>
				/// Builds a TypedBinding on SImageDetailsViewItem. The getter is wrapped to return
				/// (value, true), so the value is always reported as available. The single handler
				/// pairs the item itself with the path, so the binding refreshes when the item
				/// raises PropertyChanged for that name. The setter only matters for bindings that
				/// write values back to the item.
				/// </summary>
				private static global::Microsoft.Maui.Controls.BindingBase CreateBinding<TProperty>(
					string path,
					global::System.Func<global::RensaTix.Views.SelviMex.SImageDetailsViewItem, TProperty> getter,
					global::System.Action<global::RensaTix.Views.SelviMex.SImageDetailsViewItem, TProperty> setter)
				{
					return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::RensaTix.Views.SelviMex.SImageDetailsViewItem, TProperty>(
						item => (getter(item), true),
						setter,
						new global::System.Tuple<global::System.Func<global::RensaTix.Views.SelviMex.SImageDetailsViewItem, object>, string>[] {
							new global::System.Tuple<global::System.Func<global::RensaTix.Views.SelviMex.SImageDetailsViewItem, object>, string>(item => item, path)
						});
				}
			}
		}
	}
}
