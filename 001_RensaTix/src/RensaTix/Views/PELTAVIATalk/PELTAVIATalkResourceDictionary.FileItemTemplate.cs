/*
 * Builds the data template for one file tile, used once per item. The template wraps a cached
 * image in a border, sizes both to 126 by 126 units, and binds the tile's grid cell, spans and
 * image to the item's view model.
 */
using FFImageLoading.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Square thumbnail tile for a file item, placed in a grid by its row and column indices.
    /// </summary>
    private static DataTemplate CreateFileItemTemplate() => new DataTemplate(() =>
    {
        // A stroke thickness of zero hides the WhiteSmoke stroke, and the 1-unit margin on every
        // side leaves a 2-unit gap between neighbouring tiles.
        var border = new Border
        {
            Margin = new Thickness(1d),
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.Fill,
            Stroke = Brush.WhiteSmoke,
            StrokeThickness = 0d,
            VerticalOptions = LayoutOptions.Fill,
            HeightRequest = 126d,
            WidthRequest = 126d,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0d) }
        };
        // These attached Grid properties position the tile only when its parent is a Grid;
        // otherwise they are ignored.
        border.SetBinding(Grid.RowProperty, static (PELTAVIATalkFileItemViewModel item) => item.RowIndex);
        border.SetBinding(Grid.RowSpanProperty, static (PELTAVIATalkFileItemViewModel item) => item.RowSpanIndex);
        border.SetBinding(Grid.ColumnProperty, static (PELTAVIATalkFileItemViewModel item) => item.ColumnIndex);
        border.SetBinding(Grid.ColumnSpanProperty, static (PELTAVIATalkFileItemViewModel item) => item.ColumnSpanIndex);

        // AspectFill crops the image to fill the square, and downsampling decodes it at view size
        // rather than at full resolution.
        var image = new CachedImage
        {
            Aspect = Aspect.AspectFill,
            DownsampleToViewSize = true,
            HorizontalOptions = LayoutOptions.Fill,
            BitmapOptimizations = true,
            VerticalOptions = LayoutOptions.Fill,
            HeightRequest = 126d,
            WidthRequest = 126d,
            IsOpaque = true
        };
        image.SetBinding(CachedImage.SourceProperty, static (PELTAVIATalkFileItemViewModel item) => item.ImageSource);

        border.Content = image;
        return border;
    });
}
