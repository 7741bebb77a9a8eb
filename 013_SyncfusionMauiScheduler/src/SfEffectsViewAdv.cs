using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The effects view of the scheduler's icons (editor close, edit and delete buttons): the core
    /// effects view plus a selection background and a ripple duration the theme sets.
    /// </summary>
    public partial class SfEffectsViewAdv : SfEffectsView
    {
        /// <summary>
        /// Identifies the <see cref="SelectionBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectionBackgroundProperty =
            BindableProperty.Create(nameof(SelectionBackground), typeof(Brush), typeof(SfEffectsViewAdv), new SolidColorBrush(Color.FromRgba(0, 0, 0, 0x1F)));

        /// <summary>
        /// Identifies the <see cref="RippleAnimationDuration"/> bindable property.
        /// </summary>
        public static readonly BindableProperty RippleAnimationDurationProperty =
            BindableProperty.Create(nameof(RippleAnimationDuration), typeof(double), typeof(SfEffectsViewAdv), 350d);

        /// <summary>
        /// Gets or sets the background of the selected state.
        /// </summary>
        public Brush SelectionBackground
        {
            get { return (Brush)this.GetValue(SelectionBackgroundProperty); }
            set { this.SetValue(SelectionBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ripple duration in milliseconds.
        /// </summary>
        public double RippleAnimationDuration
        {
            get { return (double)this.GetValue(RippleAnimationDurationProperty); }
            set { this.SetValue(RippleAnimationDurationProperty, value); }
        }
    }
}
