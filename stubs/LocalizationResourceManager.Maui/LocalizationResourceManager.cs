// Stand-in for the LocalizationResourceManager.Maui package: looks strings up for the current culture in the ResourceManagers registered by UseLocalizationResourceManager; LocalizedString follows culture changes.
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace LocalizationResourceManager.Maui;

public partial interface ILocalizationSettings
{
    ILocalizationSettings AddResource(ResourceManager resource);
    ILocalizationSettings InitialCulture(CultureInfo culture);
    ILocalizationSettings RestoreLatestCulture(bool restore);
}

public partial interface ILocalizationResourceManager : INotifyPropertyChanged
{
    string this[string text] { get; }
    string this[string text, params object[] arguments] { get; }
    CultureInfo CurrentCulture { get; set; }
    string GetValue(string text);
}

public partial class LocalizationResourceManager : ILocalizationResourceManager, ILocalizationSettings
{
    const string CulturePreferenceKey = "LocalizationResourceManager.Maui.LatestCulture";
    static LocalizationResourceManager instance;
    readonly List<ResourceManager> resources = new();
    CultureInfo currentCulture = CultureInfo.CurrentUICulture;
    bool restoreLatestCulture;

    public static LocalizationResourceManager Instance => instance ??= new LocalizationResourceManager();

    public event PropertyChangedEventHandler PropertyChanged;

    public string this[string text] => GetValue(text);

    public string this[string text, params object[] arguments] => GetValue(text) is { } format ? string.Format(CurrentCulture, format, arguments) : null;

    public CultureInfo CurrentCulture
    {
        get => currentCulture;
        set
        {
            ArgumentNullException.ThrowIfNull(value);
            if (Equals(currentCulture, value))
            {
                return;
            }
            currentCulture = value;
            CultureInfo.CurrentCulture = value;
            CultureInfo.CurrentUICulture = value;
            CultureInfo.DefaultThreadCurrentCulture = value;
            CultureInfo.DefaultThreadCurrentUICulture = value;
            if (restoreLatestCulture)
            {
                SavedCulture = value.Name;
            }
            // An empty name tells every binding on the indexer to read again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }

    /// <summary>The string named <paramref name="text"/> for the current culture, from the first resource that has it; null if none does.</summary>
    public string GetValue(string text)
    {
        foreach (var resource in resources)
        {
            if (resource.GetString(text, CurrentCulture) is { } value)
            {
                return value;
            }
        }
        return null;
    }

    public ILocalizationSettings AddResource(ResourceManager resource)
    {
        ArgumentNullException.ThrowIfNull(resource);
        resources.Add(resource);
        return this;
    }

    public ILocalizationSettings InitialCulture(CultureInfo culture)
    {
        CurrentCulture = culture;
        return this;
    }

    public ILocalizationSettings RestoreLatestCulture(bool restore)
    {
        restoreLatestCulture = restore;
        if (restore && SavedCulture is { Length: > 0 } name)
        {
            CurrentCulture = new CultureInfo(name);
        }
        return this;
    }

    // The device's preference store; where this machine has none, the culture is not kept.
    static string SavedCulture
    {
        get
        {
            // Where MAUI has no preference store, Preferences throws NotImplementedException. Here
            // that reads as an empty name and writes are dropped, so RestoreLatestCulture restores
            // no culture on such a machine.
            try { return Preferences.Default.Get(CulturePreferenceKey, string.Empty); }
            catch (NotImplementedException) { return string.Empty; }
        }
        set
        {
            try { Preferences.Default.Set(CulturePreferenceKey, value); }
            catch (NotImplementedException) { }
        }
    }

    internal static void Configure(Action<ILocalizationSettings> settings) => settings?.Invoke(Instance);
}

/// <summary>A string produced again (and announced through Localized) whenever the culture changes.</summary>
public partial class LocalizedString : INotifyPropertyChanged
{
    readonly Func<string> generator;

    public LocalizedString(Func<string> generator) : this(LocalizationResourceManager.Instance, generator)
    {
    }

    public LocalizedString(ILocalizationResourceManager localizationManager, Func<string> generator)
    {
        this.generator = generator;
        localizationManager.PropertyChanged += (_, _) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Localized)));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public string Localized => generator();

    public static implicit operator LocalizedString(Func<string> func) => new(func);

    public override string ToString() => Localized;
}

public static partial class MauiAppBuilderExtensions
{
    /// <summary>Configures the one LocalizationResourceManager and registers it, under its class and its interface, as a service.</summary>
    public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, Action<ILocalizationSettings> settings = null)
    {
        LocalizationResourceManager.Configure(settings);
        builder.Services.AddSingleton(LocalizationResourceManager.Instance);
        builder.Services.AddSingleton<ILocalizationResourceManager>(LocalizationResourceManager.Instance);
        return builder;
    }
}
