namespace RensaTix.Services;

/// <summary>
/// Raised by ISoftKeyboardService when the soft keyboard shows or hides; Height is the keyboard's
/// height while it is visible.
/// </summary>
public class KeyboardVisibilityChangedEventArgs : EventArgs
{
    public KeyboardVisibilityChangedEventArgs(bool isVisible, double height)
    {
        IsVisible = isVisible;
        Height = height;
    }

    public bool IsVisible { get; }
    public double Height { get; }
}
