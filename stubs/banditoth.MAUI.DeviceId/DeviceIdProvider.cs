// Stand-in for banditoth.MAUI.DeviceId: the device id is made once per installation and kept in the app's preferences.
namespace banditoth.MAUI.DeviceId;

public partial interface IDeviceIdProvider
{
    string GetDeviceId();
}

public partial class DeviceIdProvider : IDeviceIdProvider
{
    private const string PreferenceKey = "banditoth.MAUI.DeviceId";

    public string GetDeviceId()
    {
        var id = Preferences.Default.Get(PreferenceKey, string.Empty);
        if (string.IsNullOrEmpty(id))
        {
            id = Guid.NewGuid().ToString("N");
            Preferences.Default.Set(PreferenceKey, id);
        }
        return id;
    }
}
