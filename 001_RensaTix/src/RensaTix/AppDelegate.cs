/*
 * Plugs the shared MauiProgram.CreateMauiApp builder into the iOS application delegate.
 */
using Foundation;

namespace RensaTix;

[Register("AppDelegate")]
public class AppDelegate : MauiUIApplicationDelegate
{
	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
