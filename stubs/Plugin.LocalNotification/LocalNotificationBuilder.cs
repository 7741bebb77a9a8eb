// Stand-in for Plugin.LocalNotification's builder hook (UseLocalNotification and the Android channel set-up).
using Plugin.LocalNotification.Core.Models.AndroidOption;

namespace Plugin.LocalNotification;

public static partial class LocalNotificationExtensions
{
    /// <summary>Runs the configuration and registers the resulting builder, with its channels, as a service.</summary>
    public static MauiAppBuilder UseLocalNotification(this MauiAppBuilder builder, Action<ILocalNotificationBuilder> configureDelegate = null)
    {
        var notificationBuilder = new LocalNotificationBuilder();
        configureDelegate?.Invoke(notificationBuilder);
        // Only the builder is registered here: the package's UseLocalNotification also hooks the
        // platform lifecycle events, so in this stub the channel requests gathered in
        // AndroidBuilder are kept but no Android channel is created.
        builder.Services.AddSingleton<ILocalNotificationBuilder>(notificationBuilder);
        return builder;
    }
}

public partial interface ILocalNotificationBuilder
{
    IAndroidLocalNotificationBuilder AndroidBuilder { get; }
    ILocalNotificationBuilder AddAndroid(Action<IAndroidLocalNotificationBuilder> android);
}

public partial interface IAndroidLocalNotificationBuilder
{
    IList<AndroidNotificationChannelRequest> ChannelRequestList { get; }
    IAndroidLocalNotificationBuilder AddChannel(AndroidNotificationChannelRequest channelRequest);
}

public partial class LocalNotificationBuilder : ILocalNotificationBuilder
{
    public IAndroidLocalNotificationBuilder AndroidBuilder { get; } = new AndroidLocalNotificationBuilder();

    public ILocalNotificationBuilder AddAndroid(Action<IAndroidLocalNotificationBuilder> android)
    {
        android?.Invoke(AndroidBuilder);
        return this;
    }
}

public partial class AndroidLocalNotificationBuilder : IAndroidLocalNotificationBuilder
{
    public IList<AndroidNotificationChannelRequest> ChannelRequestList { get; } = new List<AndroidNotificationChannelRequest>();

    public IAndroidLocalNotificationBuilder AddChannel(AndroidNotificationChannelRequest channelRequest)
    {
        if (channelRequest != null)
        {
            ChannelRequestList.Add(channelRequest);
        }
        return this;
    }
}
