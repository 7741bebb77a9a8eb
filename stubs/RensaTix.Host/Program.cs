// Entry of the platform stand-in: starts the app as the phone would, prints which page and route show
// and each navigation after, shows the app's dialogs and takes their answers from standard input, and keeps
// running until stopped (Ctrl+C or SIGTERM).
// Local folder: RENSATIX_HOST_DATA, else .rensatix-host under the current folder.
// The device's position: RENSATIX_HOST_POSITION ("latitude,longitude"), else 37.5665,126.978 (HostGeolocation).
// The app's agent web API: RENSATIX_AGENT_ENDPOINT, else the in-process stand-in (stubs/RensaTix.AgentService).
using System.Runtime.InteropServices;
using RensaTix.Host.Platform;

var folder = Environment.GetEnvironmentVariable("RENSATIX_HOST_DATA") ?? Path.Combine(Environment.CurrentDirectory, ".rensatix-host");
var host = new HostPlatform(folder);
using var stop = new CancellationTokenSource();
Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Cancel(); };
using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Cancel(); });

host.InstallServices();
using var agent = new RensaTix.AgentService.AgentServer();
PELTAVIAAgent.PELTAVIAData.PELTAVIAAgentManager.AgentEndpoint = Environment.GetEnvironmentVariable("RENSATIX_AGENT_ENDPOINT") ?? agent.Start();
if (Environment.GetEnvironmentVariable("RENSATIX_AGENT_ENDPOINT") == null)
{
    DravaRen.Helpers.SMSToolKit.SmsEndpoint = PELTAVIAAgent.PELTAVIAData.PELTAVIAAgentManager.AgentEndpoint + "sms/send";
    DravaRen.Helpers.SendEmailUsingNaverCloudService.MailEndpoint = PELTAVIAAgent.PELTAVIAData.PELTAVIAAgentManager.AgentEndpoint + "mail";
    RensaTix.Helpers.PELTAVIAPlatformWebApiHelper.PlatformApiEndpoint = PELTAVIAAgent.PELTAVIAData.PELTAVIAAgentManager.AgentEndpoint + "api/Book";
    RensaTix.Helpers.LocationService.GeocodeEndpoint = PELTAVIAAgent.PELTAVIAData.PELTAVIAAgentManager.AgentEndpoint + "geocode";
}
Console.WriteLine($"[host] agent API at {PELTAVIAAgent.PELTAVIAData.PELTAVIAAgentManager.AgentEndpoint}");
host.Dispatcher.Dispatch(() =>
{
    var window = host.StartApp();
    if (window.Page is Shell shell)
    {
        Console.WriteLine($"[host] shell {shell.GetType().FullName}, tabs: {string.Join(", ", ShellReport.Tabs(shell))}");
        Console.WriteLine($"[host] showing {ShellReport.Current(shell)}");
        // The platform shows the page of each new shell state (and so builds a templated one).
        shell.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(Shell.CurrentState))
                Console.WriteLine($"[host] showing {ShellReport.Current(shell)}");
        };
    }
    else
        Console.WriteLine($"[host] window page: {window.Page?.GetType().FullName}");
    Console.WriteLine("[host] running; Ctrl+C stops");
});
// The user's answers to the app's dialogs and pickers: one line of standard input each (empty = cancel).
new Thread(() =>
{
    while (Console.ReadLine() is { } line)
    {
        try { host.Dialogs.Answer(line.Length == 0 ? null : line).Wait(); }
        catch (AggregateException e) { Console.WriteLine($"[host] {e.InnerException?.Message}"); }
    }
}) { IsBackground = true }.Start();
host.Dispatcher.Run(stop.Token);
Console.WriteLine("[host] stopped");

static class ShellReport
{
    public static IEnumerable<string> Tabs(Shell shell) =>
        shell.Items.OfType<TabBar>().SelectMany(t => t.Items).Select(s => $"{s.Title} ({s.CurrentItem?.Route})");

    public static string Current(Shell shell)
    {
        var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
        var page = content == null ? null : ((IShellContentController)content).GetOrCreateContent();
        return $"page {page?.GetType().FullName ?? "(none)"}, route {shell.CurrentState?.Location}";
    }
}
