using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// One editing action of the rich text editor: the content and cursor before and after it.
    /// </summary>
    internal sealed class EditorAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditorAction"/> class.
        /// </summary>
        internal EditorAction(ActionType type, string beforeContent, string afterContent, int beforeCursorPosition, int afterCursorPosition, string data)
        {
            Type = type;
            BeforeContent = beforeContent ?? string.Empty;
            AfterContent = afterContent ?? string.Empty;
            BeforeCursorPosition = beforeCursorPosition;
            AfterCursorPosition = afterCursorPosition;
            Data = data;
            Timestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets the kind of the action.
        /// </summary>
        internal ActionType Type { get; }

        /// <summary>
        /// Gets the editor content before the action.
        /// </summary>
        internal string BeforeContent { get; }

        /// <summary>
        /// Gets the editor content after the action.
        /// </summary>
        internal string AfterContent { get; }

        /// <summary>
        /// Gets the cursor position before the action.
        /// </summary>
        internal int BeforeCursorPosition { get; }

        /// <summary>
        /// Gets the cursor position after the action.
        /// </summary>
        internal int AfterCursorPosition { get; }

        /// <summary>
        /// Gets extra data of the action (for example the format applied).
        /// </summary>
        internal string Data { get; }

        /// <summary>
        /// Gets the time the action was made (UTC).
        /// </summary>
        internal DateTime Timestamp { get; }

        /// <summary>
        /// Gets the estimated memory the action holds, in bytes.
        /// </summary>
        internal long GetEstimatedSize()
        {
            return (BeforeContent.Length + AfterContent.Length + (Data?.Length ?? 0)) * 2 + 64;
        }

        public override string ToString()
        {
            return $"{Type} ({BeforeCursorPosition} -> {AfterCursorPosition})";
        }
    }
}
