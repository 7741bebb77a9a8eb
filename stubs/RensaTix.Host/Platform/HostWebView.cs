// Stand-in for the platform's web view in a HybridWebView's script calls (HybridWebView.EvaluateJavaScriptAsync):
// with no web engine on the host, a script the app runs completes with no result (null), as a page without that
// function answers. MAUI's call hands its request to the view's platform handler, which the host's views have none
// of, so the request never completes; Install puts this answer in place of the call's body (Lib.Harmony) for a view
// with no handler.
using HarmonyLib;

namespace RensaTix.Host.Platform;

public static class HostWebView
{
    static readonly Lazy<Harmony> Patches = new(() =>
    {
        var harmony = new Harmony("RensaTix.Host.WebView");
        harmony.Patch(AccessTools.Method(typeof(HybridWebView), nameof(HybridWebView.EvaluateJavaScriptAsync), [typeof(string)]),
            prefix: new HarmonyMethod(typeof(HostWebView), nameof(Evaluate)));
        return harmony;
    });

    /// <summary>Puts the script calls' answer in place (once per process).</summary>
    public static void Install() => _ = Patches.Value;

    static bool Evaluate(HybridWebView __instance, ref Task<string> __result)
    {
        if (__instance.Handler != null)
            return true;
        __result = Task.FromResult<string>(null);
        return false;
    }
}
