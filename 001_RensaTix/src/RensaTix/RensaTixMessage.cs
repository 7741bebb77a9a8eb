using CommunityToolkit.Mvvm.Messaging.Messages;
using DravaRen.Data;

namespace RensaTix
{
    /// <summary>
    /// Carries one DataItem between app parts through CommunityToolkit messaging; receivers read it
    /// from Value, which the base constructor sets.
    /// </summary>
    public class RensaTixMessage : ValueChangedMessage<DataItem>
    {
        public RensaTixMessage(DataItem value) : base(value)
        {
        }

        // A talk message read from the carried item: its kind is the item's Name, the rest are its
        // string properties of the same names.
        public string MessageType => Value?.Name;
        public string Message => Value == null ? null : DataItemHelper.GetString(Value, "Message");
        public string From => Value == null ? null : DataItemHelper.GetString(Value, "From");
        public string To => Value == null ? null : DataItemHelper.GetString(Value, "To");
        public string Data => Value == null ? null : DataItemHelper.GetString(Value, "Data");
        public string FromUser => Value == null ? null : DataItemHelper.GetString(Value, "FromUser");

        /// <summary>What the receiver attached to the message (for example the friend list item it concerns).</summary>
        public object TagData { get; set; }
    }
}
