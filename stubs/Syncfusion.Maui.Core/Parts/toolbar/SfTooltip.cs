// Stand-in for the control vendor's tooltip view (SfTooltip), written from the toolbar's callers in this repo.
namespace Syncfusion.Maui.Core
{
    /// <summary>Side of the target a tooltip is shown on.</summary>
    public enum TooltipPosition
    {
        Auto,
        Top,
        Bottom,
        Left,
        Right,
    }

    /// <summary>
    /// A view that shows its <see cref="SfContentView.Content"/> as a tooltip on one side of a
    /// target; the host (a popup) places it, the tooltip shows and hides itself.
    /// </summary>
    public partial class SfTooltip : SfContentView
    {
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(TooltipPosition), typeof(SfTooltip), TooltipPosition.Auto);

        public SfTooltip()
        {
            this.IsVisible = false;
        }

        public TooltipPosition Position
        {
            get => (TooltipPosition)this.GetValue(PositionProperty);
            set => this.SetValue(PositionProperty, value);
        }

        /// <summary>Gets a value indicating whether the tooltip is shown.</summary>
        public bool IsOpen => this.IsVisible;

        /// <summary>Shows the tooltip.</summary>
        public void Show()
        {
            this.IsVisible = true;
        }

        /// <summary>Hides the tooltip; the flag asks for an animation, which this stand-in skips.</summary>
        public void Hide(bool animate)
        {
            this.IsVisible = false;
        }
    }
}
