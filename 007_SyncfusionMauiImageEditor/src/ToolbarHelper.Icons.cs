/*
 * Supplies the vector path string for a toolbar item, looked up by item name. The table is a
 * static readonly dictionary that is filled once, when the class is first used, and then only
 * read. Its keys use the default ordinal comparer, so a lookup must match the spelling and case
 * exactly. The values use path markup commands (M, L, C, A, Z) with coordinates inside a 24-unit
 * square, and any fallback must fit that same space. GetPathData is the only reader, and it never
 * returns null.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using System.Collections.Generic;

    /// <summary>
    /// Icon paths of the toolbar items.
    /// </summary>
    internal static partial class ToolbarHelper
    {
        /// <summary>
        /// Simple line icons on a 24 by 24 grid, by toolbar item name.
        /// </summary>
        private static readonly Dictionary<string, string> IconPaths = new Dictionary<string, string>
        {
            ["Browse"] = "M3 6 L9 6 L11 8 L21 8 L21 19 L3 19 Z",
            ["Undo"] = "M9 5 L4 10 L9 15 M4 10 L15 10 C18 10 20 12 20 15 C20 18 18 20 15 20 L11 20",
            ["Redo"] = "M15 5 L20 10 L15 15 M20 10 L9 10 C6 10 4 12 4 15 C4 18 6 20 9 20 L13 20",
            ["ZoomIn"] = "M10 4 A6 6 0 1 0 10.01 4 M14.5 14.5 L20 20 M7 10 L13 10 M10 7 L10 13",
            ["ZoomOut"] = "M10 4 A6 6 0 1 0 10.01 4 M14.5 14.5 L20 20 M7 10 L13 10",
            ["Reset"] = "M4 12 A8 8 0 1 0 6.5 6.2 M4 3 L4 8 L9 8",
            ["Save"] = "M12 4 L12 15 M7 10 L12 15 L17 10 M4 16 L4 20 L20 20 L20 16",
            ["SaveEdit"] = "M4 12 L10 18 L20 6",
            ["Back"] = "M15 4 L7 12 L15 20",
            ["Crop"] = "M6 2 L6 18 L22 18 M2 6 L18 6 L18 22",
            ["Rotate"] = "M20 12 A8 8 0 1 1 17.5 6.2 M20 3 L20 8 L15 8",
            ["FlipHorizontal"] = "M12 3 L12 21 M9 6 L3 18 L9 18 Z M15 6 L21 18 L15 18 Z",
            ["FlipVertical"] = "M3 12 L21 12 M6 9 L18 3 L18 9 Z M6 15 L18 21 L18 15 Z",
            ["Shape"] = "M3 3 L13 3 L13 13 L3 13 Z M17 11 A5 5 0 1 0 17.01 11",
            ["Rectangle"] = "M3 5 L21 5 L21 19 L3 19 Z",
            ["Circle"] = "M12 3 A9 9 0 1 0 12.01 3",
            ["Line"] = "M4 20 L20 4",
            ["Arrow"] = "M4 20 L20 4 M12 4 L20 4 L20 12",
            ["DoubleArrow"] = "M4 20 L20 4 M12 4 L20 4 L20 12 M4 12 L4 20 L12 20",
            ["Dotted"] = "M4 20 L6 18 M8 16 L10 14 M12 12 L14 10 M16 8 L18 6",
            ["DottedArrow"] = "M4 20 L6 18 M8 16 L10 14 M12 12 L14 10 M16 8 L20 4 M12 4 L20 4 L20 12",
            ["DottedDoubleArrow"] = "M8 16 L10 14 M12 12 L14 10 M16 8 L20 4 M12 4 L20 4 L20 12 M4 12 L4 20 L12 20",
            ["Polygon"] = "M12 3 L21 10 L17 21 L7 21 L3 10 Z",
            ["Polyline"] = "M3 18 L9 8 L15 16 L21 6",
            ["Pen"] = "M4 20 L8 19 L20 7 L17 4 L5 16 Z",
            ["Text"] = "M5 5 L19 5 M12 5 L12 20",
            ["AddText"] = "M4 5 L14 5 M9 5 L9 18 M17 13 L17 21 M13 17 L21 17",
            ["Effects"] = "M12 3 L14 10 L21 12 L14 14 L12 21 L10 14 L3 12 L10 10 Z",
            ["Delete"] = "M4 6 L20 6 M9 6 L9 3 L15 3 L15 6 M6 6 L7 21 L17 21 L18 6",
            ["ShapeFill"] = "M4 4 L20 4 L20 20 L4 20 Z M4 12 L20 12",
            ["ShapeStroke"] = "M4 4 L20 4 L20 20 L4 20 Z",
            ["Stroke"] = "M4 6 L20 6 M4 12 L20 12 M4 18 L20 18",
            ["Bold"] = "M7 4 L13 4 C17 4 17 11 13 11 L7 11 Z M7 11 L14 11 C18 11 18 20 14 20 L7 20 Z",
            ["Italic"] = "M10 4 L18 4 M6 20 L14 20 M14 4 L10 20",
            ["Start"] = "M4 6 L20 6 M4 10 L14 10 M4 14 L20 14 M4 18 L14 18",
            ["Center"] = "M4 6 L20 6 M7 10 L17 10 M4 14 L20 14 M7 18 L17 18",
            ["End"] = "M4 6 L20 6 M10 10 L20 10 M4 14 L20 14 M10 18 L20 18",
            ["Brightness"] = "M12 8 A4 4 0 1 0 12.01 8 M12 2 L12 5 M12 19 L12 22 M2 12 L5 12 M19 12 L22 12",
            ["Contrast"] = "M12 3 A9 9 0 1 0 12.01 3 M12 3 L12 21",
            ["Blur"] = "M12 3 C8 9 6 12 6 15 A6 6 0 0 0 18 15 C18 12 16 9 12 3 Z",
            ["Saturation"] = "M12 3 C8 9 6 12 6 15 A6 6 0 0 0 18 15 C18 12 16 9 12 3 Z M6 15 L18 15",
            ["Hue"] = "M12 3 A9 9 0 1 0 12.01 3 M12 3 L12 12 L20 16",
            ["Opacity"] = "M4 4 L20 4 L20 20 L4 20 Z M4 20 L20 4",
            ["Sharpen"] = "M12 3 L21 20 L3 20 Z",
            ["Exposure"] = "M4 4 L20 4 L20 20 L4 20 Z M7 8 L11 8 M9 6 L9 10 M13 16 L17 16",
        };

        /// <summary>
        /// Gets the icon path of a toolbar item; items without an icon of their own get a small
        /// square.
        /// </summary>
        internal static string GetPathData(string name)
        {
            // The null test runs first because Dictionary.TryGetValue throws ArgumentNullException
            // for a null key, so a null name gets the fallback instead of an exception. Any name
            // that is missing or differs in case also gets the fallback. For example, "Undo"
            // returns its table entry, but "undo" or "TextColorOpacitySlider" returns the square
            // from 8 to 16 on each axis. That square sits in the middle of the 24-unit grid.
            return name != null && IconPaths.TryGetValue(name, out var path) ? path : "M8 8 L16 8 L16 16 L8 16 Z";
        }
    }
}
