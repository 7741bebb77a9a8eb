// Stand-in for the control vendor's slider base: the value property the PDF viewer's palettes bind through it.
namespace Syncfusion.Maui.Sliders
{
    using Microsoft.Maui.Controls;

    /// <summary>The sliders' shared value property; here the slider's own one.</summary>
    public static partial class SliderBase<T>
    {
        public static readonly BindableProperty ValueProperty = SfSlider.ValueProperty;
    }
}
