/*
 * Builds in code the visual tree for one file row: a rounded border around a stack holding a
 * two-column grid, with an icon on the left and the file name above the file size on the right.
 * LoadDataTemplate creates and wires each element, and it resolves every resource key through
 * LookupResource, which checks the root dictionary, then the application resources, and throws if
 * neither has the key. Colors follow the app theme, and every binding is OneTime, so each value is
 * read once from the binding context.
 */
#pragma warning disable

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
    private sealed partial class FileBlockTemplate
    {
        internal sealed partial class FileRowTemplate
        {
            /// <summary>
            /// Returns the finished border as object; the row's binding context must supply
            /// FileIcon, FileName and FileSize, and any unknown resource key makes the whole call
            /// throw.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var border = new Border
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Brush.LightGray,
                    StrokeThickness = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    StrokeShape = new global::Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(4) }
                };

                // The background is White in the light theme and Black in the dark one, while the
                // labels below use the reverse pair, so the text always contrasts with the row.
                border.SetAppTheme(VisualElement.BackgroundColorProperty, LookupResource("White"), LookupResource("Black"));
                border.SetValue(VisualElement.StyleProperty, LookupResource("SelviMexFileContent"));

                var content = new VerticalStackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Center
                };

                content.SetAppTheme(VisualElement.BackgroundColorProperty, LookupResource("White"), LookupResource("Black"));

                // The Auto column fits the icon's 32-unit width request, and the star column takes
                // all remaining width after the 12-unit gap.
                var grid = new Grid
                {
                    Padding = new Thickness(4, 0, 4, 0),
                    ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)),
                    ColumnSpacing = 12,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                var icon = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 48,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 32
                };

                // With OneTime, a later change to FileIcon on the item does not update the image.
                icon.SetBinding(Image.SourceProperty, new Binding("FileIcon", BindingMode.OneTime));

                grid.Children.Add(icon);

                var details = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto)),
                    RowSpacing = 2,
                    VerticalOptions = LayoutOptions.Center
                };

                // Column 1 is the star column; without this the details would sit in column 0 on
                // top of the icon.
                Grid.SetColumn(details, 1);

                // Middle truncation keeps both ends of a long name, so its start and extension
                // stay visible.
                var title = new Label
                {
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.MiddleTruncation
                };

                title.SetValue(VisualElement.StyleProperty, LookupResource("SelviMexFileTitle"));
                title.SetBinding(Label.TextProperty, new Binding("FileName", BindingMode.OneTime));
                title.SetAppTheme(Label.TextColorProperty, LookupResource("Black"), LookupResource("White"));

                details.Children.Add(title);

                var size = new Label
                {
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.CharacterWrap
                };

                // Row 1 puts the size under the title, which stays in the default row 0.
                Grid.SetRow(size, 1);

                size.SetValue(VisualElement.StyleProperty, LookupResource("SelviMexFileSize"));
                size.SetBinding(Label.TextProperty, new Binding("FileSize", BindingMode.OneTime));
                size.SetAppTheme(Label.TextColorProperty, LookupResource("Black"), LookupResource("White"));

                details.Children.Add(size);

                grid.Children.Add(details);

                content.Children.Add(grid);

                border.Content = content;

                return border;
            }

            private object LookupResource(string key)
            {
                // A key found in the root dictionary wins over the same key in the application
                // resources.
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                    return value;

                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;

                throw new XamlParseException($"StaticResource not found for key {key}");
            }
        }
    }
}
