/*
 * Shows the Palette as a horizontally scrolling row of swatches. A tap writes SelectedColor, and
 * the property's change callback redraws every outline through UpdateSwatches.
 */
namespace RensaTix.Views.Common;

/// <summary>
/// A row of colour swatches (written: the text block editor uses it and it was missing). A tap on
/// a swatch makes its colour the SelectedColor and raises OnColorChanaged; the chosen swatch is
/// outlined.
/// </summary>
public class ColorPickerControl : ContentView
{
    static readonly Color[] Palette =
    {
        Colors.Transparent, Colors.Black, Colors.White, Colors.DimGray, Colors.Red, Colors.Orange,
        Colors.Yellow, Colors.Green, Colors.Blue, Colors.Navy, Colors.Purple, Colors.Pink,
    };

    /// <summary>
    /// Defaults to Black and binds two-way, so a tap also writes back to a bound source. The
    /// callback fires only when the value actually changes.
    /// </summary>
    public static readonly BindableProperty SelectedColorProperty = BindableProperty.Create(
        nameof(SelectedColor), typeof(Color), typeof(ColorPickerControl), Colors.Black, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((ColorPickerControl)b).UpdateSwatches());

    public Color SelectedColor
    {
        get => (Color)GetValue(SelectedColorProperty);
        set => SetValue(SelectedColorProperty, value);
    }

    /// <summary>Raised when the user picks a colour.</summary>
    public event EventHandler OnColorChanaged;

    readonly List<Border> _swatches = new List<Border>();

    public ColorPickerControl()
    {
        var row = new HorizontalStackLayout { Spacing = 4 };
        foreach (var color in Palette)
        {
            var swatch = new Border
            {
                WidthRequest = 24,
                HeightRequest = 24,
                BackgroundColor = color,
                Stroke = Colors.LightGray,
                StrokeThickness = 1,
            };
            var tap = new TapGestureRecognizer();
            // Each iteration captures its own colour. The event is still raised when the tapped
            // colour was already selected, though the outlines are not redrawn then.
            tap.Tapped += (s, e) =>
            {
                SelectedColor = color;
                OnColorChanaged?.Invoke(this, EventArgs.Empty);
            };
            swatch.GestureRecognizers.Add(tap);
            _swatches.Add(swatch);
            row.Children.Add(swatch);
        }
        Content = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = row };
        // Needed because the default Black never triggers the change callback; without this call
        // no swatch would start outlined.
        UpdateSwatches();
    }

    void UpdateSwatches()
    {
        foreach (var swatch in _swatches)
        {
            // Compares ARGB hex including alpha, so an equal colour from any source matches. A
            // null or off-palette colour leaves every swatch grey with thickness 1.
            bool chosen = SelectedColor != null && swatch.BackgroundColor.ToArgbHex(true) == SelectedColor.ToArgbHex(true);
            swatch.Stroke = chosen ? Colors.OrangeRed : Colors.LightGray;
            swatch.StrokeThickness = chosen ? 3 : 1;
        }
    }
}
