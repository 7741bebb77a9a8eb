// Stand-in for the platform's named font sizes (FontSize="Caption", "Micro" ...): the sizes a phone's
// platform gives each name, in device-independent units.
using Microsoft.Maui.Controls.Internals;

namespace RensaTix.Host.Platform;

#pragma warning disable CS0612, CS0618 // NamedSize is obsolete in MAUI, but XAML still names sizes through it
public sealed class HostFontNamedSize : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small => 12,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body => 16,
        NamedSize.Caption => 12,
        NamedSize.Header => 14,
        NamedSize.Title => 24,
        NamedSize.Subtitle => 16,
        _ => 14,
    };
}
#pragma warning restore CS0612, CS0618
