using CommunityToolkit.Maui.Converters;
using Syncfusion.Maui.ImageEditor;
using System.Globalization;

namespace RensaTix.Controls
{
    /// <summary>
    /// Hands the image editor's saving event args unchanged to the bound command (which may rename
    /// or cancel the save); null input gives null.
    /// </summary>
    public class ImageSavingEventArgsConverter : BaseConverterOneWay<ImageSavingEventArgs?, object?>
    {
        public override object? DefaultConvertReturnValue { get; set; } = null;
        public override object? ConvertFrom(ImageSavingEventArgs? value, CultureInfo? culture = null)
            => value;
    }

    /// <summary>
    /// Hands the image editor's saved event args (where the file went) unchanged to the bound
    /// command; null input gives null.
    /// </summary>
    public class ImageSavedEventArgsConverter : BaseConverterOneWay<ImageSavedEventArgs?, object?>
    {
        public override object? DefaultConvertReturnValue { get; set; } = null;
        public override object? ConvertFrom(ImageSavedEventArgs? value, CultureInfo? culture = null)
            => value;
    }
}
