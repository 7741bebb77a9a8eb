namespace DravaRen.Helpers;

/// <summary>
/// Colors that follow the app's current light or dark theme.
/// </summary>
public static class AppThemeColor
{
    /// <summary>
    /// The page background: white in the light theme, black in the dark one.
    /// </summary>
    public static Color PageBackColor =>
        Application.Current?.RequestedTheme == AppTheme.Dark ? Colors.Black : Colors.White;
}
