/*
 * Carries a DataItem through the toolkit messenger as a value-changed message.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using DravaRen.Data;

namespace RensaTix
{

    public class DeviceMessage : ValueChangedMessage<DataItem>
    {
        public DeviceMessage(DataItem value) : base(value)
        {}
    }
}
