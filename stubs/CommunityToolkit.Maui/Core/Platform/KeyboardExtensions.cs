// Stand-in for CommunityToolkit.Maui.Core.Platform's KeyboardExtensions (the soft keyboard: plain stand-in; the keyboard counts as shown while the input has focus).
namespace CommunityToolkit.Maui.Core.Platform;

public static partial class KeyboardExtensions
{
    public static bool IsSoftKeyboardShowing(this ITextInput targetView) => targetView is VisualElement { IsFocused: true };

    public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        if (targetView is not VisualElement { IsFocused: true } element)
        {
            return Task.FromResult(false);
        }
        element.Unfocus();
        return Task.FromResult(true);
    }

    public static Task<bool> ShowKeyboardAsync(this ITextInput targetView, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        return Task.FromResult(targetView is VisualElement element && element.Focus());
    }
}
