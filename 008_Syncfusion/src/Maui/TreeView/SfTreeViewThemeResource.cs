/*
 * Supplies the tree view's default colours, brushes, font sizes and font attributes as resource
 * entries: the constructor stores each static property's value under that property's own name, and
 * views such as TreeNodeView also read these static properties directly.
 */
namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Resource dictionary holding the tree view's default look. Merge it into the application's
    /// resources; the tree view's views pick the values up by key (the member names below).
    /// </summary>
    public partial class SfTreeViewThemeResource : ResourceDictionary
    {
        /// <summary>
        /// Keys come from nameof, so renaming a property also renames its resource key, and a
        /// lookup by the old string would find nothing. Each property is read once here, so the
        /// dictionary keeps the instance created at construction.
        /// </summary>
        public SfTreeViewThemeResource()
        {
            this[nameof(SfTreeViewNormalDragViewBackground)] = SfTreeViewNormalDragViewBackground;
            this[nameof(SfTreeViewGlassDragViewBackground)] = SfTreeViewGlassDragViewBackground;
            this[nameof(SfTreeViewCheckBoxCheckedColor)] = SfTreeViewCheckBoxCheckedColor;
            this[nameof(SfTreeViewCheckBoxUncheckedColor)] = SfTreeViewCheckBoxUncheckedColor;
            this[nameof(SfTreeViewCheckBoxTickColor)] = SfTreeViewCheckBoxTickColor;
            this[nameof(SfTreeViewNormalEmptyViewItemTextColor)] = SfTreeViewNormalEmptyViewItemTextColor;
            this[nameof(SfTreeViewNormalEmptyViewItemFontSize)] = SfTreeViewNormalEmptyViewItemFontSize;
            this[nameof(SfTreeViewNormalEmptyViewItemBackground)] = SfTreeViewNormalEmptyViewItemBackground;
            this[nameof(SfTreeViewNormalEmptyViewFontAttributes)] = SfTreeViewNormalEmptyViewFontAttributes;
            this[nameof(SfTreeViewNormalTreeViewItemTextColor)] = SfTreeViewNormalTreeViewItemTextColor;
            this[nameof(SfTreeViewSelectedTreeViewItemTextColor)] = SfTreeViewSelectedTreeViewItemTextColor;
            this[nameof(SfTreeViewNormalTreeViewItemFontSize)] = SfTreeViewNormalTreeViewItemFontSize;
            this[nameof(SfTreeViewNormalExpanderColor)] = SfTreeViewNormalExpanderColor;
            this[nameof(SfTreeViewNormalExpanderIconFontSize)] = SfTreeViewNormalExpanderIconFontSize;
        }

        /// <summary>
        /// Expression-bodied, so every read builds a new brush; code that reads the property
        /// directly gets its own instance rather than the dictionary's.
        /// </summary>
        internal static Brush SfTreeViewNormalDragViewBackground => new SolidColorBrush(Color.FromArgb("#F3EDF7"));

        /// <summary>
        /// Same colour as the normal drag background with an alpha byte of CC in the #AARRGGBB
        /// form, about 80 percent opaque (204 of 255).
        /// </summary>
        internal static Brush SfTreeViewGlassDragViewBackground => new SolidColorBrush(Color.FromArgb("#CCF3EDF7"));

        internal static Color SfTreeViewCheckBoxCheckedColor => Color.FromArgb("#6750A4");

        internal static Color SfTreeViewCheckBoxUncheckedColor => Color.FromArgb("#49454F");

        internal static Color SfTreeViewCheckBoxTickColor => Colors.White;

        internal static Color SfTreeViewNormalEmptyViewItemTextColor => Color.FromArgb("#49454F");

        internal static double SfTreeViewNormalEmptyViewItemFontSize => 16d;

        /// <summary>
        /// A transparent brush lets whatever lies behind the empty view show through.
        /// </summary>
        internal static Brush SfTreeViewNormalEmptyViewItemBackground => new SolidColorBrush(Colors.Transparent);

        internal static FontAttributes SfTreeViewNormalEmptyViewFontAttributes => FontAttributes.None;

        internal static Color SfTreeViewNormalTreeViewItemTextColor => Color.FromArgb("#1C1B1F");

        /// <summary>
        /// Holds the same value as the normal item text colour; TreeNodeView.UpdateTextColor reads
        /// it directly when a default label is selected.
        /// </summary>
        internal static Color SfTreeViewSelectedTreeViewItemTextColor => Color.FromArgb("#1C1B1F");

        internal static double SfTreeViewNormalTreeViewItemFontSize => 16d;

        internal static Color SfTreeViewNormalExpanderColor => Color.FromArgb("#49454F");

        internal static double SfTreeViewNormalExpanderIconFontSize => 18d;
    }
}
