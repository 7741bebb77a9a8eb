// Stand-in for the phone's soft keyboard (a device): this build runs without a platform keyboard, so the
// keyboard is never shown and VisibilityChanged is never raised.
namespace RensaTix.Services;

public class SoftKeyboardService : ISoftKeyboardService
{
    public bool IsVisible => false;

    public double CurrentHeight => 0;

#pragma warning disable CS0067 // no keyboard here to raise it
    public event EventHandler<KeyboardVisibilityChangedEventArgs> VisibilityChanged;
#pragma warning restore CS0067

    public void StartListening() { }

    public void StopListening() { }
}
