// Stand-in for the platform's permission prompts (Essentials Permissions): there is no user here to refuse,
// so every permission the app (or a part, e.g. the image editor's Save) checks or requests is granted, each
// request printed. Essentials has no SetDefault hook for permissions and its plain build's
// BasePlatformPermission throws, so Install puts these answers in place of those public methods' bodies
// (Lib.Harmony), as a platform's build of Essentials supplies its own.
using HarmonyLib;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace RensaTix.Host.Platform;

public static class HostPermissions
{
    static readonly Lazy<Harmony> Patches = new(() =>
    {
        var harmony = new Harmony("RensaTix.Host.Permissions");
        Patch(harmony, nameof(BasePlatformPermission.CheckStatusAsync), nameof(Granted));
        Patch(harmony, nameof(BasePlatformPermission.RequestAsync), nameof(Requested));
        Patch(harmony, nameof(BasePlatformPermission.ShouldShowRationale), nameof(NoRationale));
        Patch(harmony, nameof(BasePlatformPermission.EnsureDeclared), nameof(Declared));
        return harmony;
    });

    /// <summary>Grants every permission from now on (once per process).</summary>
    public static void Install() => _ = Patches.Value;

    static void Patch(Harmony harmony, string method, string answer) =>
        harmony.Patch(AccessTools.Method(typeof(BasePlatformPermission), method), prefix: new HarmonyMethod(typeof(HostPermissions), answer));

    static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }

    static bool Requested(object __instance, ref Task<PermissionStatus> __result)
    {
        Console.WriteLine($"[host] permission {__instance.GetType().Name} requested: granted");
        return Granted(ref __result);
    }

    static bool NoRationale(ref bool __result)
    {
        __result = false;
        return false;
    }

    static bool Declared() => false;
}
