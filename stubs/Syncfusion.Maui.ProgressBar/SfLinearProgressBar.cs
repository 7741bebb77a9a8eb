// Stands in for the vendor's SfLinearProgressBar: a horizontal bar that shows Progress.
namespace Syncfusion.Maui.ProgressBar
{
    public partial class SfLinearProgressBar : ProgressBarBase
    {
        public static readonly BindableProperty TrackHeightProperty = BindableProperty.Create(nameof(TrackHeight), typeof(double), typeof(SfLinearProgressBar), 5d, propertyChanged: (b, o, n) => ((SfLinearProgressBar)b).canvas.HeightRequest = (double)n);
        public static readonly BindableProperty ProgressHeightProperty = BindableProperty.Create(nameof(ProgressHeight), typeof(double), typeof(SfLinearProgressBar), 5d, propertyChanged: (b, o, n) => ((SfLinearProgressBar)b).Redraw());

        public SfLinearProgressBar()
        {
            canvas.HeightRequest = TrackHeight;
            Content = canvas;
        }

        public double TrackHeight { get => (double)GetValue(TrackHeightProperty); set => SetValue(TrackHeightProperty, value); }
        public double ProgressHeight { get => (double)GetValue(ProgressHeightProperty); set => SetValue(ProgressHeightProperty, value); }

        public override void Draw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.FillColor = ColorOf(TrackFill, Colors.LightGray);
            canvas.FillRectangle(dirtyRect);
            // In this stub an indeterminate bar is a fixed strip a quarter of the width at the
            // left edge, whereas the vendor control animates an indeterminate bar across the
            // track.
            var width = IsIndeterminate ? dirtyRect.Width / 4 : (float)(dirtyRect.Width * Ratio);
            var height = (float)Math.Min(ProgressHeight, dirtyRect.Height);
            canvas.FillColor = ColorOf(ProgressFill, Colors.DodgerBlue);
            canvas.FillRectangle(dirtyRect.X, dirtyRect.Y + ((dirtyRect.Height - height) / 2), width, height);
        }
    }
}
