// Stand-in for the control vendor's image editor theme keys, written from their callers in this repo (they name the keys through nameof).
namespace Syncfusion.Maui.Themes
{
    /// <summary>Theme resource keys of the image editor.</summary>
    public static partial class ImageEditorResources
    {
        public const string SfImageEditorTooltipBackground = nameof(SfImageEditorTooltipBackground);
        public const string SfImageEditorTooltipTextColor = nameof(SfImageEditorTooltipTextColor);
        public const string SfImageEditorNormalToolbarTextFontSize = nameof(SfImageEditorNormalToolbarTextFontSize);
        public const string SfImageEditorNormalBackground = nameof(SfImageEditorNormalBackground);
    }
}
