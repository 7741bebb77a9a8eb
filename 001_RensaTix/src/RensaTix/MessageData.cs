/*
 * Defines a command message with option, parameter and two untyped payload slots, and wraps it as
 * a value-changed message for the toolkit messenger.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using DravaRen.Data;

namespace RensaTix
{

    public class MessageData
    {
        public string? Command { get; set; }
        public string? CommandOption { get; set; }
        public string? CommandParam { get; set; }
        public object? Data { get; set; }
        public object? CopyData { get; set; }
    }
    public class MessageDataMessage : ValueChangedMessage<MessageData>
    {
        public MessageDataMessage(MessageData value) : base(value)
        { }
    }
}
