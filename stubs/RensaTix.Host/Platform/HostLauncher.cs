// Stand-in for the platform's launcher (Essentials Launcher): the host has no other apps, so opening a file or
// an address is printed as what would be opened, as the share stand-in prints what would be shared (the app
// opens files and links; it asks nothing else of the launcher).
using Microsoft.Maui.ApplicationModel;

namespace RensaTix.Host.Platform;

public sealed class HostLauncher : ILauncher
{
    public Task<bool> CanOpenAsync(Uri uri) => throw new NotSupportedException("the app asks no launcher whether it can open");

    public Task<bool> OpenAsync(Uri uri) => Print("link", uri.ToString());

    public Task<bool> OpenAsync(OpenFileRequest request) => Print(request.Title, $"file {request.File?.FullPath}");

    public Task<bool> TryOpenAsync(Uri uri) => throw new NotSupportedException("the app tries no launcher");

    static Task<bool> Print(string title, string what)
    {
        Console.WriteLine($"[host] open \"{title}\": {what}");
        return Task.FromResult(true);
    }
}
