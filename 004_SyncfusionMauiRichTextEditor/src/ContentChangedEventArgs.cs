using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Represents event arguments related to changes in content within the RichTextEditor.
    /// </summary>
    internal class ContentChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message associated with the content change event.
        /// </summary>
        internal object? Message { get; }

        /// <summary>
        /// Gets the action type <see cref="ActionType"/> associated with the content change event.
        /// </summary>
        internal ActionType ActionType { get; set; }

        /// <summary>
        /// Initializes a blank instance of the <see cref="ContentChangedEventArgs"/> class.
        /// </summary>
        public ContentChangedEventArgs()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentChangedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message associated with the content change event.</param>
        /// <param name="actionType">The <see cref="ActionType"/> of this content change.</param>
        internal ContentChangedEventArgs(object? message, ActionType actionType = ActionType.TextInsert)
        {
            // When no action is passed, the type defaults to TextInsert. The parameterless
            // constructor instead leaves Message null and ActionType at the enum's default value.
            Message = message;
            ActionType = actionType;
        }
    }
}
