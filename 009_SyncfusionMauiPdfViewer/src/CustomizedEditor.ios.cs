using Microsoft.Maui.Handlers;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Multi-line text input that disables spell check and prediction and, by default, selects all
    /// its text when editing starts.
    /// </summary>
    internal sealed class CustomizedEditor : Editor
    {
        internal bool SelectAllOnFocus { get; set; } = true;

        internal CustomizedEditor()
        {
            IsSpellCheckEnabled = false;
            IsTextPredictionEnabled = false;
        }

        protected override sealed void OnHandlerChanged()
        {
            // Read once per handler change, so setting this false only takes effect if done before
            // the handler is attached.
            if (SelectAllOnFocus)
            {
#if IOS || MACCATALYST
                if (Handler is EditorHandler handler)
                {
                    handler.PlatformView.Started += (s, e) =>
                    {
                        handler.PlatformView.SelectedTextRange = handler.PlatformView.GetTextRange(handler.PlatformView.BeginningOfDocument, handler.PlatformView.EndOfDocument);
                    };
                }
#endif
            }

            base.OnHandlerChanged();
        }
    }
}
