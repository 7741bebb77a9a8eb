// Stand-in for the control vendor's tree view theme keys, written from their callers in this repo (they name the keys through nameof).
namespace Syncfusion.Maui.Core.Themes
{
    /// <summary>Theme resource keys of the tree view.</summary>
    public static partial class SfTreeViewThemeResource
    {
        public const string SfTreeViewCheckBoxCheckedColor = nameof(SfTreeViewCheckBoxCheckedColor);
        public const string SfTreeViewCheckBoxTickColor = nameof(SfTreeViewCheckBoxTickColor);
        public const string SfTreeViewCheckBoxUncheckedColor = nameof(SfTreeViewCheckBoxUncheckedColor);
        public const string SfTreeViewGlassDragViewBackground = nameof(SfTreeViewGlassDragViewBackground);
        public const string SfTreeViewNormalDragViewBackground = nameof(SfTreeViewNormalDragViewBackground);
        public const string SfTreeViewNormalEmptyViewFontAttributes = nameof(SfTreeViewNormalEmptyViewFontAttributes);
        public const string SfTreeViewNormalEmptyViewItemBackground = nameof(SfTreeViewNormalEmptyViewItemBackground);
        public const string SfTreeViewNormalEmptyViewItemFontSize = nameof(SfTreeViewNormalEmptyViewItemFontSize);
        public const string SfTreeViewNormalEmptyViewItemTextColor = nameof(SfTreeViewNormalEmptyViewItemTextColor);
    }
}
