// Stand-in for the control vendor's glass effect view (SfGlassEffectView), written from its callers in this repo.
// Without a platform blur, the glass is drawn as a translucent rounded backdrop behind the content.
namespace Syncfusion.Maui.Core
{
    public enum LiquidGlassEffectType
    {
        Regular,
        Clear,
    }

    /// <summary>A content view showing its content on a glass-like backdrop.</summary>
    public partial class SfGlassEffectView : SfContentView
    {
        public static readonly BindableProperty EffectTypeProperty =
            BindableProperty.Create(nameof(EffectType), typeof(LiquidGlassEffectType), typeof(SfGlassEffectView), LiquidGlassEffectType.Regular, propertyChanged: (b, o, n) => ((SfGlassEffectView)b).InvalidateDrawable());

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfGlassEffectView), 0d, propertyChanged: (b, o, n) => ((SfGlassEffectView)b).InvalidateDrawable());

        public SfGlassEffectView()
        {
            this.DrawingOrder = DrawingOrder.BelowContent;
        }

        public LiquidGlassEffectType EffectType
        {
            get => (LiquidGlassEffectType)this.GetValue(EffectTypeProperty);
            set => this.SetValue(EffectTypeProperty, value);
        }

        public double CornerRadius
        {
            get => (double)this.GetValue(CornerRadiusProperty);
            set => this.SetValue(CornerRadiusProperty, value);
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            float alpha = this.EffectType == LiquidGlassEffectType.Clear ? 0.08f : 0.2f;
            canvas.FillColor = Colors.White.WithAlpha(alpha);
            canvas.FillRoundedRectangle(dirtyRect, (float)this.CornerRadius);
        }
    }
}
