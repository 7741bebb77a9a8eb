// Stand-ins for the platform's device services (Essentials FileSystem, Connectivity, DeviceInfo,
// AppInfo): this machine's folders, network state and system, as a phone would report its own.
using System.Net.NetworkInformation;
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace RensaTix.Host.Platform;

public sealed class HostFileSystem(string folder) : IFileSystem
{
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;

    public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;

    // The app's packaged files are the ones copied next to the program.
    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

public sealed class HostConnectivity : IConnectivity
{
    public HostConnectivity()
    {
        NetworkChange.NetworkAvailabilityChanged += (s, e) =>
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
    }

    public IEnumerable<ConnectionProfile> ConnectionProfiles =>
        NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionProfile.WiFi : ConnectionProfile.Ethernet)
            .Distinct()
            .ToList();

    /// <summary>
    /// With no available network this gives Local, unlike MAUI, which reports None; any available
    /// network counts as Internet.
    /// </summary>
    public NetworkAccess NetworkAccess => NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.Local;

    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
}

public sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "RensaTix.Host";
    public string Manufacturer => Environment.OSVersion.Platform.ToString();
    public string Name => Environment.MachineName;
    public string VersionString => Environment.OSVersion.Version.ToString();
    public Version Version => Environment.OSVersion.Version;
    public DevicePlatform Platform => DevicePlatform.Create(Environment.OSVersion.Platform.ToString());
    public DeviceIdiom Idiom => DeviceIdiom.Desktop;
    /// <summary>
    /// Always Virtual in this stub, where MAUI reports Physical on real hardware.
    /// </summary>
    public DeviceType DeviceType => DeviceType.Virtual;
}

public sealed class HostAppInfo(Assembly app) : IAppInfo
{
    public string PackageName => app.GetName().Name;
    public string Name => app.GetName().Name;
    public string VersionString => (app.GetName().Version ?? new Version(1, 0)).ToString(3);
    public Version Version => app.GetName().Version ?? new Version(1, 0);
    public string BuildString => Version.Revision.ToString();
    /// <summary>
    /// Only prints a line, where MAUI opens the app's settings page.
    /// </summary>
    public void ShowSettingsUI() => Console.WriteLine("[host] settings UI requested (none on this host)");
    /// <summary>
    /// Fixed to Light, unlike MAUI, which follows the system's theme.
    /// </summary>
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}
