namespace Syncfusion.Maui.Toolbar
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Represents a line that separates groups of items in the toolbar.
    /// </summary>
    public class SeparatorToolbarItem : BaseToolbarItem
    {
        /// <summary>Identifies the <see cref="Stroke"/> bindable property.</summary>
        public static readonly BindableProperty StrokeProperty =
            BindableProperty.Create(nameof(Stroke), typeof(Color), typeof(SeparatorToolbarItem), Color.FromArgb("#CAC4D0"), propertyChanged: OnStrokeChanged);

        /// <summary>Identifies the <see cref="StrokeThickness"/> bindable property.</summary>
        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SeparatorToolbarItem), 1d, propertyChanged: OnStrokeChanged);

        /// <summary>Gets or sets the color of the line.</summary>
        public Color Stroke
        {
            get { return (Color)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        /// <summary>Gets or sets the thickness of the line.</summary>
        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        private static void OnStrokeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bindable as SeparatorToolbarItem)?.DefaultView is SeparatorView view)
            {
                view.InvalidateMeasure();
                view.InvalidateDrawable();
            }
        }
    }
}
