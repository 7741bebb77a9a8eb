// Stand-in for CommunityToolkit.Maui's DrawingView and DrawingLine: holds the lines drawn and renders them to a PNG stream.
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;
using SkiaSharp;

namespace CommunityToolkit.Maui.Views;

public partial class DrawingLine : IDrawingLine
{
    public ObservableCollection<PointF> Points { get; set; } = new();
    public Color LineColor { get; set; } = Colors.Black;
    public float LineWidth { get; set; } = 5;
    /// <summary>
    /// ShouldSmoothPathWhenDrawn is never read in this stub: GetImageStream joins the points with
    /// straight segments whatever its value, unlike the toolkit, which smooths the path when it is
    /// set.
    /// </summary>
    public bool ShouldSmoothPathWhenDrawn { get; set; }
}

public partial class DrawingView : View
{
    public static readonly BindableProperty LinesProperty = BindableProperty.Create(nameof(Lines), typeof(ObservableCollection<IDrawingLine>), typeof(DrawingView), defaultValueCreator: _ => new ObservableCollection<IDrawingLine>(), defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(DrawingView), Colors.Black);
    public static readonly BindableProperty LineWidthProperty = BindableProperty.Create(nameof(LineWidth), typeof(float), typeof(DrawingView), 5f);
    public static readonly BindableProperty IsMultiLineModeEnabledProperty = BindableProperty.Create(nameof(IsMultiLineModeEnabled), typeof(bool), typeof(DrawingView), false);
    public static readonly BindableProperty ShouldClearOnFinishProperty = BindableProperty.Create(nameof(ShouldClearOnFinish), typeof(bool), typeof(DrawingView), false);
    /// <summary>
    /// This stub takes no touch input, so lines come only from the Lines binding.
    /// IsMultiLineModeEnabled and ShouldClearOnFinish are only stored, and
    /// DrawingLineCompletedCommand is never run, unlike the toolkit's DrawingView, which draws
    /// lines from touches and runs the command when a line is completed.
    /// </summary>
    public static readonly BindableProperty DrawingLineCompletedCommandProperty = BindableProperty.Create(nameof(DrawingLineCompletedCommand), typeof(ICommand), typeof(DrawingView));

    public ObservableCollection<IDrawingLine> Lines { get => (ObservableCollection<IDrawingLine>)GetValue(LinesProperty); set => SetValue(LinesProperty, value); }
    public Color LineColor { get => (Color)GetValue(LineColorProperty); set => SetValue(LineColorProperty, value); }
    public float LineWidth { get => (float)GetValue(LineWidthProperty); set => SetValue(LineWidthProperty, value); }
    public bool IsMultiLineModeEnabled { get => (bool)GetValue(IsMultiLineModeEnabledProperty); set => SetValue(IsMultiLineModeEnabledProperty, value); }
    public bool ShouldClearOnFinish { get => (bool)GetValue(ShouldClearOnFinishProperty); set => SetValue(ShouldClearOnFinishProperty, value); }
    public ICommand DrawingLineCompletedCommand { get => (ICommand)GetValue(DrawingLineCompletedCommandProperty); set => SetValue(DrawingLineCompletedCommandProperty, value); }

    /// <summary>Renders the lines, scaled to fit the size asked for, as a PNG image.</summary>
    public Task<Stream> GetImageStream(double desiredWidth, double desiredHeight, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        var lines = Lines?.Where(l => l.Points.Count > 0).ToList() ?? new List<IDrawingLine>();
        int width = Math.Max(1, (int)Math.Ceiling(desiredWidth));
        int height = Math.Max(1, (int)Math.Ceiling(desiredHeight));

        using var surface = SKSurface.Create(new SKImageInfo(width, height));
        var canvas = surface.Canvas;
        canvas.Clear(ToSk(BackgroundColor ?? Colors.Transparent));
        if (lines.Count > 0)
        {
            float minX = lines.SelectMany(l => l.Points).Min(p => p.X), minY = lines.SelectMany(l => l.Points).Min(p => p.Y);
            float maxX = lines.SelectMany(l => l.Points).Max(p => p.X), maxY = lines.SelectMany(l => l.Points).Max(p => p.Y);
            float scale = Math.Min(width / Math.Max(1f, maxX - minX), height / Math.Max(1f, maxY - minY));
            scale = Math.Min(1f, scale);
            foreach (var line in lines)
            {
                using var paint = new SKPaint { Color = ToSk(line.LineColor), StrokeWidth = line.LineWidth * scale, IsStroke = true, IsAntialias = true, StrokeCap = SKStrokeCap.Round, StrokeJoin = SKStrokeJoin.Round };
                using var path = new SKPath();
                path.MoveTo((line.Points[0].X - minX) * scale, (line.Points[0].Y - minY) * scale);
                foreach (var p in line.Points.Skip(1))
                {
                    path.LineTo((p.X - minX) * scale, (p.Y - minY) * scale);
                }
                canvas.DrawPath(path, paint);
            }
        }
        using var image = surface.Snapshot();
        using var data = image.Encode(SKEncodedImageFormat.Png, 100);
        return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
    }

    static SKColor ToSk(Color color) => new((byte)(color.Red * 255), (byte)(color.Green * 255), (byte)(color.Blue * 255), (byte)(color.Alpha * 255));
}
