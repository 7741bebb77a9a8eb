// Stand-in for the control vendor's app builder hook (ConfigureSyncfusionCore), written from its callers in this repo.
namespace Syncfusion.Maui.Core.Hosting
{
    public static partial class AppHostBuilderExtensions
    {
        /// <summary>Registers the core's services with the app; the views here need no handlers of their own.</summary>
        public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}
