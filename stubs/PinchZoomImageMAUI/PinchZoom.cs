// Stand-in for the PinchZoomImageMAUI package's PinchZoom: a ContentView whose content is scaled by a pinch (1x to 4x) and panned while zoomed.
namespace PinchZoomImageMAUI;

public partial class PinchZoom : ContentView
{
    const double MinScale = 1, MaxScale = 4;
    double startScale = 1, currentScale = 1, xOffset, yOffset;

    public PinchZoom()
    {
        var pinch = new PinchGestureRecognizer();
        pinch.PinchUpdated += OnPinchUpdated;
        GestureRecognizers.Add(pinch);
        var pan = new PanGestureRecognizer();
        pan.PanUpdated += OnPanUpdated;
        GestureRecognizers.Add(pan);
        var doubleTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
        doubleTap.Tapped += (_, _) => Reset();
        GestureRecognizers.Add(doubleTap);
    }

    void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
    {
        if (Content is null)
        {
            return;
        }
        switch (e.Status)
        {
            case GestureStatus.Started:
                startScale = Content.Scale;
                Content.AnchorX = 0;
                Content.AnchorY = 0;
                break;
            case GestureStatus.Running:
                currentScale = Math.Clamp(currentScale + (e.Scale - 1) * startScale, MinScale, MaxScale);
                double renderedX = Content.X + xOffset, renderedY = Content.Y + yOffset;
                double originX = (e.ScaleOrigin.X * Width - renderedX) / (startScale * Content.Width);
                double originY = (e.ScaleOrigin.Y * Height - renderedY) / (startScale * Content.Height);
                double targetX = xOffset - originX * Content.Width * (currentScale - startScale);
                double targetY = yOffset - originY * Content.Height * (currentScale - startScale);
                Content.TranslationX = Math.Clamp(targetX, -Content.Width * (currentScale - 1), 0);
                Content.TranslationY = Math.Clamp(targetY, -Content.Height * (currentScale - 1), 0);
                Content.Scale = currentScale;
                break;
            case GestureStatus.Completed:
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
                break;
        }
    }

    void OnPanUpdated(object sender, PanUpdatedEventArgs e)
    {
        if (Content is null || Content.Scale <= MinScale)
        {
            return;
        }
        switch (e.StatusType)
        {
            case GestureStatus.Running:
                Content.TranslationX = Math.Clamp(xOffset + e.TotalX, -Content.Width * (Content.Scale - 1), 0);
                Content.TranslationY = Math.Clamp(yOffset + e.TotalY, -Content.Height * (Content.Scale - 1), 0);
                break;
            case GestureStatus.Completed:
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
                break;
        }
    }

    void Reset()
    {
        if (Content is null)
        {
            return;
        }
        currentScale = startScale = 1;
        xOffset = yOffset = 0;
        Content.Scale = 1;
        Content.TranslationX = 0;
        Content.TranslationY = 0;
    }
}
