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
    }
}
