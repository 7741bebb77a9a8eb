// Stand-in for the platform's position service (Essentials Geolocation): the host has no GPS, so its position
// is a host setting, RENSATIX_HOST_POSITION ("latitude,longitude", default 37.5665,126.978), read at each
// request as a phone reads its fix (set it anew and the host has moved). The app asks for the last known
// position and a new fix, nothing else: listening is not supported.
using System.Globalization;
using Microsoft.Maui.Devices.Sensors;

namespace RensaTix.Host.Platform;

public sealed class HostGeolocation : IGeolocation
{
    public const string Setting = "RENSATIX_HOST_POSITION";

    static Task<Location> Position()
    {
        var parts = (Environment.GetEnvironmentVariable(Setting) ?? "37.5665,126.978").Split(',');
        var location = new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture))
        {
            Timestamp = DateTimeOffset.UtcNow,
        };
        return Task.FromResult(location);
    }

    public Task<Location> GetLastKnownLocationAsync() => Position();

    public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Position();

    public bool IsListeningForeground => false;

    public bool IsEnabled => true;

    // Nothing listens, so no change or failure is raised.
    public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }

    public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }

    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) =>
        throw new NotSupportedException("the app listens to no position changes");

    public void StopListeningForeground() => throw new NotSupportedException("the app listens to no position changes");
}
