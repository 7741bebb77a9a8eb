using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// A touch surface around a toolbar or menu view: shows ripple, hover and selection effects
    /// and raises <see cref="Clicked"/> when tapped.
    /// </summary>
    internal class TouchManager : SfEffectsView
    {
        /// <summary>
        /// Identifies the <see cref="SelectionBackground"/> property.
        /// </summary>
        internal static readonly BindableProperty SelectionBackgroundProperty =
            BindableProperty.Create(nameof(SelectionBackground), typeof(Brush), typeof(TouchManager), new SolidColorBrush(Color.FromRgba(0, 0, 0, 0x1F)), propertyChanged: OnSelectionChanged);

        /// <summary>
        /// Identifies the <see cref="IsSelected"/> property.
        /// </summary>
        internal static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TouchManager), false, propertyChanged: OnSelectionChanged);

        internal TouchManager()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Clicked?.Invoke(this, EventArgs.Empty);
            this.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Occurs when the view is tapped.
        /// </summary>
        internal event EventHandler Clicked;

        /// <summary>
        /// Gets or sets the name that identifies the item.
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// Gets or sets the background drawn while the item is selected.
        /// </summary>
        internal Brush SelectionBackground
        {
            get => (Brush)GetValue(SelectionBackgroundProperty);
            set => SetValue(SelectionBackgroundProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is shown selected.
        /// </summary>
        internal bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// Starts a ripple at the given point of the view.
        /// </summary>
        internal void ApplyRippleEffects(int x, int y)
        {
            ApplyEffects(SfEffects.Ripple, RippleStartPosition.Default, new System.Drawing.Point(x, y));
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (IsSelected && SelectionBackground != null)
            {
                canvas.SetFillPaint(SelectionBackground, dirtyRect);
                canvas.FillRectangle(dirtyRect);
            }

            base.OnDraw(canvas, dirtyRect);
        }

        static void OnSelectionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((TouchManager)bindable).InvalidateDrawable();
        }
    }
}
