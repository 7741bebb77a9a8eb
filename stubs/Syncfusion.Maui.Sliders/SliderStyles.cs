// Stands in for the vendor's slider style objects: track, thumb, thumb overlay and tooltip looks.
namespace Syncfusion.Maui.Sliders
{
    public partial class SliderTrackStyle : BindableObject
    {
        Brush activeFill;
        Brush inactiveFill;

        public Brush ActiveFill { get => activeFill; set { activeFill = value; Changed?.Invoke(); } }

        public Brush InactiveFill { get => inactiveFill; set { inactiveFill = value; Changed?.Invoke(); } }

        /// <summary>
        /// ActiveSize, InactiveSize and the thumb's Stroke, StrokeThickness and Radius are only
        /// stored here; the vendor slider draws with them, but only solid fills reach the MAUI
        /// slider.
        /// </summary>
        public double ActiveSize { get; set; } = 8;

        public double InactiveSize { get; set; } = 6;

        internal Action Changed { get; set; }
    }

    public partial class SliderThumbStyle : BindableObject
    {
        Brush fill;

        public Brush Fill { get => fill; set { fill = value; Changed?.Invoke(); } }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        public double Radius { get; set; } = 10;

        internal Action Changed { get; set; }
    }

    public partial class SliderThumbOverlayStyle : BindableObject
    {
        public Brush Fill { get; set; }

        public double Radius { get; set; } = 24;
    }

    public partial class SliderTooltip : BindableObject
    {
        public Brush Fill { get; set; }

        public Color TextColor { get; set; }

        public double FontSize { get; set; } = 14;

        public Thickness Padding { get; set; }

        public string NumberFormat { get; set; }

        public SliderTooltipPosition Position { get; set; }
    }
}
