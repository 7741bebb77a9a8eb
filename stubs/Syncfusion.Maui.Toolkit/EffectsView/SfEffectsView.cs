// Stands in for the vendor toolkit's SfEffectsView: a bordered container that shows a touch feedback (highlight) on its Content.
namespace Syncfusion.Maui.Toolkit.EffectsView
{
    [Flags]
    public enum SfEffects { None = 0, Ripple = 1, Highlight = 2, Scale = 4, Selection = 8, Rotation = 16 }

    public partial class SfEffectsView : Microsoft.Maui.Controls.Border
    {
        public static readonly BindableProperty TouchDownEffectsProperty = BindableProperty.Create(nameof(TouchDownEffects), typeof(SfEffects), typeof(SfEffectsView), SfEffects.Ripple);
        public static readonly BindableProperty HighlightBackgroundProperty = BindableProperty.Create(nameof(HighlightBackground), typeof(Brush), typeof(SfEffectsView), new SolidColorBrush(Color.FromRgba(0, 0, 0, 0.12)));
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(SfEffectsView), false, BindingMode.TwoWay);

        Brush restingBackground;
        bool pressed;

        public SfEffectsView()
        {
            StrokeThickness = 0;
            var pointer = new PointerGestureRecognizer();
            pointer.PointerPressed += (s, e) => Press();
            pointer.PointerReleased += (s, e) => Release();
            pointer.PointerExited += (s, e) => Release();
            GestureRecognizers.Add(pointer);
        }

        public event EventHandler AnimationCompleted;

        public event EventHandler SelectionChanged;

        public SfEffects TouchDownEffects { get => (SfEffects)GetValue(TouchDownEffectsProperty); set => SetValue(TouchDownEffectsProperty, value); }
        public Brush HighlightBackground { get => (Brush)GetValue(HighlightBackgroundProperty); set => SetValue(HighlightBackgroundProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

        /// <summary>Shows the touch-down feedback.</summary>
        internal void Press()
        {
            if (pressed || TouchDownEffects == SfEffects.None)
            {
                return;
            }

            pressed = true;
            restingBackground = Background;
            // Every effect other than None, Ripple included, shows only this flat highlight, and
            // Rotation is ignored. Syncfusion animates a ripple from the touch point.
            Background = HighlightBackground;
            if (TouchDownEffects.HasFlag(SfEffects.Scale))
            {
                Scale = 0.95;
            }
        }

        /// <summary>Ends the touch feedback (and toggles selection when that effect is on).</summary>
        internal void Release()
        {
            if (!pressed)
            {
                return;
            }

            pressed = false;
            Background = restingBackground;
            Scale = 1;
            if (TouchDownEffects.HasFlag(SfEffects.Selection))
            {
                IsSelected = !IsSelected;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }

            // Raised at once on release, because the stub runs no animation. Syncfusion raises it
            // when the effect animation ends.
            AnimationCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
