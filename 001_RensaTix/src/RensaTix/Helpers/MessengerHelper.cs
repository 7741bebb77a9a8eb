using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Helpers
{
    /// <summary>
    /// Housekeeping of the app's messenger channels (WeakReferenceMessenger.Default).
    /// </summary>
    public static class MessengerHelper
    {
        /// <summary>
        /// Ends a channel whose sender is going away: the views registered under the token hold
        /// it only weakly, so the messenger drops every registration whose view is gone.
        /// </summary>
        public static void CleanTalk(string token)
        {
            WeakReferenceMessenger.Default.Cleanup();
        }
    }
}
