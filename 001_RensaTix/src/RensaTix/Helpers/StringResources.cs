namespace RensaTix.Helpers;

/// <summary>Fixed strings the app navigates by.</summary>
public static class StringResources
{
    /// <summary>Shell routes of the app's pages.</summary>
    public static class Url
    {
        /// <summary>The story viewer's route.</summary>
        public const string SelviMexViewrManager = "SelviMexViewrManager";
    }
}
