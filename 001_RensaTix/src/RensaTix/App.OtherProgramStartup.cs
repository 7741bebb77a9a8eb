using CommunityToolkit.Maui.Core.Primitives;

namespace RensaTix;

public partial class App : Application
{
    public App(ImageLoadingService imageLoadingService, LocalizationResourceManager localizationResourceManager)
    {
        try
        {
            // Setup for when the user chooses to reset or turn off encryption.
            if (File.Exists(Common.JsonFilePath) == false || new FileInfo(Common.JsonFilePath).Length == 0)
            {
                // Writes an empty JSON object so later reads of a missing or zero-length settings
                // file still find valid JSON.
                File.WriteAllText(Common.JsonFilePath, "{}");
            }

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.Current!.UserAppTheme = AppTheme.Dark;

            // Initialize settings asynchronously
            InitializeSettingsAsync();

            // Opens CategoryPage only when the app's service provider has a PresentationService
            // with HidePraysAtOpen set; otherwise MainPage opens.
            MainPage = IPlatformApplication.Current?.Services.GetService<PresentationService>() is { HidePraysAtOpen: true }
                ? new NavigationPage(new CategoryPage(imageLoadingService))
                : new NavigationPage(new MainPage(imageLoadingService));
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex);
            MainPage ??= new NavigationPage(new MainPage(imageLoadingService));
        }
    }


    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
    }

    /// <summary>
    /// Runs without being awaited, so the constructor sets MainPage before these settings have
    /// finished loading.
    /// </summary>
    private async void InitializeSettingsAsync()
    {
        await Settings.InitializeAsync();
        await SettingsManager.InitializeAsync();
        await SettingsManager.UpdateFromXmlAsync();

        // Update the sound volume here since the app is where the background
        // music player return background music to this volume level.
        BackgroundMediaPlayerManager.UpdateSoundVolume();

        // Array of items to remove
        string[] removeItems =
        [
            nameof(PresentationViewModel),
            nameof(SideBarViewModel),
            nameof(MultiContentControlViewModel)
        ];

        // Remove items where the key starts with any of the removeItems
        foreach (var key in Settings.Properties.Keys)
            if (Array.Exists(removeItems, key.StartsWith))
                Settings.Properties.Remove(key);

        // Persists the removed view-model keys, so the cleared view state stays cleared on the
        // next start.
        await Settings.SaveAsync();
    }
}
