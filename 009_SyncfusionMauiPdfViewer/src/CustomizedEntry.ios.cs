using Microsoft.Maui.Handlers;
#if IOS || MACCATALYST
using UIKit;

using Foundation;
#endif

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Single-line text input that selects all its text when editing begins and records the
    /// on-screen keyboard height.
    /// </summary>
    internal sealed class CustomizedEntry : Entry
    {
#if IOS || MACCATALYST
        private NSObject keyboardShowObserver;
#endif

        internal int KeyboardHeight { get; set; }

        internal CustomizedEntry()
        {
            IsSpellCheckEnabled = false;
            IsTextPredictionEnabled = false;
        }

        protected override sealed void OnHandlerChanged()
        {
#if IOS || MACCATALYST
            // The earlier observer is disposed on each handler change, and when the handler is
            // removed, so only the current handler's observer keeps firing.
            keyboardShowObserver?.Dispose();
            if (Handler is EntryHandler handler)
            {
                handler.PlatformView.EditingDidBegin += (s, e) =>
                {
                    // Sent through the selector with zero delay rather than set directly, so the
                    // selection is applied on a later run-loop pass after editing has begun.
                    handler.PlatformView.PerformSelector(new ObjCRuntime.Selector("selectAll"), null, 0.0);
                };

                keyboardShowObserver = UIKeyboard.Notifications.ObserveWillShow(OnKeyboardShow);
            }
#endif
            base.OnHandlerChanged();
        }
#if IOS || MACCATALYST

        private void OnKeyboardShow(object sender, UIKeyboardEventArgs args)
        {
            CalculateKeyBoardHeight(args.FrameEnd);
        }

        private void CalculateKeyBoardHeight(CoreGraphics.CGRect e)
        {
            // Only the first connected window scene and its key window are consulted; with no key
            // window the height becomes 0.
            var windowScene = UIApplication.SharedApplication.ConnectedScenes
                                .OfType<UIWindowScene>()
                                .FirstOrDefault();
            var window = windowScene?.Windows.FirstOrDefault(w => w.IsKeyWindow);

            if (window != null)
            {
                var screenHeight = window.Bounds.Height;
                var keyboardRect = window.ConvertRectToView(e, window);

                var keyboardStartY = keyboardRect.Top;

                if (UIDevice.CurrentDevice.CheckSystemVersion(11, 0))
                {
                    // The bottom safe-area inset is removed so the height excludes the
                    // home-indicator strip.
                    screenHeight -= window.SafeAreaInsets.Bottom;
                }

                var cHeight = (int)(screenHeight - keyboardStartY);

                // Already in points, as the window bounds are, so no screen scale applies.
                KeyboardHeight = cHeight;

                // Clamped so a keyboard ending below the usable area never yields a negative
                // height.
                KeyboardHeight = Math.Max(KeyboardHeight, 0);
            }
            else
            {
                KeyboardHeight = 0;
            }
        }
#endif
    }
}
