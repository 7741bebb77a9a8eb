/*
 * Builds the visual tree for one file card. A white rounded Border holds a two-column grid: the
 * file image sits in the auto-width column, and a stacked name-and-size block sits in the
 * star-width column. All displayed values come from bindings by PELTAVIATalkFileItemViewModel
 * property names, so the item's binding context must expose those properties.
 */
namespace RensaTix.Views.PELTAVIATalk;
/// <summary>
/// PELTAVIATalkResourceDictionary
/// </summary>
public partial class PELTAVIATalkResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
    private sealed partial class FileCards
    {
    internal sealed partial class FileCardTemplate
    {
    /// <summary>
    /// Creates new elements on every call, so no view is shared between cards; the return type is
    /// object, and the caller receives the outer Border.
    /// </summary>
    internal object LoadDataTemplate()
    {
        var fileIcon = new global::Microsoft.Maui.Controls.Image
        {
            Aspect = global::Microsoft.Maui.Aspect.AspectFit,
            HeightRequest = 32.0D,
            WidthRequest = 32.0D,
            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill,
            VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill,
        };
        // Column 1 is the Auto column defined on contentGrid, so the grid gives the icon its
        // requested 32 by 32 width.
        global::Microsoft.Maui.Controls.Grid.SetColumn(fileIcon, 1);
        // Binding paths are resolved against the inherited BindingContext at runtime; nameof only
        // keeps the path string in step with the property name.
        fileIcon.SetBinding(global::Microsoft.Maui.Controls.Image.SourceProperty, nameof(PELTAVIATalkFileItemViewModel.Source));

        var fileNameLabel = new global::Microsoft.Maui.Controls.Label
        {
            // MiddleTruncation keeps both the start and the extension-bearing end of a long file
            // name, with an ellipsis in between.
            FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold,
            FontSize = 12.0D,
            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill,
            LineBreakMode = global::Microsoft.Maui.LineBreakMode.MiddleTruncation,
        };
        fileNameLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, nameof(PELTAVIATalkFileItemViewModel.FileName));

        var fileSizeLabel = new global::Microsoft.Maui.Controls.Label
        {
            FontSize = 10.0D,
            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill,
        };
        // The name label has no row set, so it stays in row 0 and the size label appears beneath
        // it.
        global::Microsoft.Maui.Controls.Grid.SetRow(fileSizeLabel, 1);
        fileSizeLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, nameof(PELTAVIATalkFileItemViewModel.FileSize));

        var fileInfoGrid = new global::Microsoft.Maui.Controls.Grid
        {
            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Start,
            RowDefinitions = new global::Microsoft.Maui.Controls.RowDefinitionCollection(
                new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto),
                new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Auto)),
            RowSpacing = 8.0D,
        };
        // When HasFileInfo is false, both labels are hidden together, leaving only the icon.
        fileInfoGrid.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, nameof(PELTAVIATalkFileItemViewModel.HasFileInfo));
        fileInfoGrid.Children.Add(fileNameLabel);
        fileInfoGrid.Children.Add(fileSizeLabel);

        var contentGrid = new global::Microsoft.Maui.Controls.Grid
        {
            Margin = new global::Microsoft.Maui.Thickness(2.0D),
            Padding = new global::Microsoft.Maui.Thickness(14.0D),
            ColumnSpacing = 12.0D,
            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill,
            VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center,
            ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(
                new global::Microsoft.Maui.Controls.ColumnDefinition(),
                new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto)),
        };
        // The info grid has no column set, so it falls into column 0, the star column, left of the
        // icon.
        contentGrid.Children.Add(fileIcon);
        contentGrid.Children.Add(fileInfoGrid);

        return new global::Microsoft.Maui.Controls.Border
        {
            Margin = new global::Microsoft.Maui.Thickness(0.0D),
            BackgroundColor = global::Microsoft.Maui.Graphics.Colors.White,
            HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Fill,
            Stroke = new global::Microsoft.Maui.Controls.SolidColorBrush(global::Microsoft.Maui.Graphics.Color.FromRgb(250, 250, 250)),
            StrokeThickness = 0.0D,
            StrokeShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                // StrokeThickness is zero, so the card's edge comes only from this rounded clip
                // shape against the white background.
                CornerRadius = new global::Microsoft.Maui.CornerRadius(4.0D),
            },
            Content = contentGrid,
        };
    }
    }
    }
}
