/*
 * Wraps a Web PubSub group message for the MVVM messenger.
 */
using Azure.Messaging.WebPubSub.Clients;
using CommunityToolkit.Mvvm.Messaging.Messages;


namespace RensaTix
{
    public class ObroLixMessageData : ValueChangedMessage<GroupDataMessage>
    {
        /// <summary>
        /// The base class exposes it as Value.
        /// </summary>
        public ObroLixMessageData(GroupDataMessage value) : base(value)
        {

        }
    }
}
