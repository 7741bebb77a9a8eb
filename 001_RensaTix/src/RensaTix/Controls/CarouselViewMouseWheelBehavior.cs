/*
 * Exposes a bindable IsEnabled flag, true by default, on a behavior that attaches to a
 * CarouselView.
 */
namespace RensaTix.Controls;
public sealed class CarouselViewMouseWheelBehavior : Behavior<CarouselView>
{
    public static readonly BindableProperty IsEnabledProperty =
      BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(CarouselViewMouseWheelBehavior), true);

    public bool IsEnabled
    {
        get => (bool)GetValue(IsEnabledProperty);
        set => SetValue(IsEnabledProperty, value);
    }
}
