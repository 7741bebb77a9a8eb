/*
 * Static lookup helpers give the image editor's toolbars their sizes, colors, shape values and
 * item lists. The sizing methods return constants or simple arithmetic: GetToolbarSize chooses
 * between an explicit size, an alignment-based default and a fallback, and GetSeparatorHeight
 * derives the separator height from a toolbar size. GetToolbarNameList maps a toolbar name to the
 * ordered tool names it holds, and GetAnnotationShape turns a shape tool name into an
 * AnnotationShape value; every name in the "Shape" list has a matching case there.
 * SetIconSelection changes IsSelected on IconToolBarItem views. The class keeps no state, so its
 * methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Helper class for toolbar sizing and configuration.
    /// </summary>
    internal static partial class ToolbarHelper
    {
        /// <summary>
        /// Gets the toolbar size (height/width) for a given toolbar.
        /// </summary>
        internal static double GetToolbarSize(ImageEditorToolbar toolbar, bool isBottomAlign, bool useDefaultSizes = false, double toolbarOffset = 0)
        {
            double baseSize;

            // A Size of -1 means no size was set. Any other value, including 0 or a negative
            // number, is used as it stands and overrides both defaults.
            if (toolbar.Size != -1)
            {
                baseSize = toolbar.Size;
            }
            else if (useDefaultSizes)
            {
                // Defaults apply only when the caller asks for them: 55 for a bottom-aligned
                // toolbar and 80 otherwise. For example, with Size -1, useDefaultSizes true, top
                // alignment and an offset of 0, the result is 80.
                baseSize = isBottomAlign ? 55 : 80;
            }
            else
            {
                // Without defaults the fallback is 48 whatever the alignment.
                baseSize = 48;
            }

            // The offset is added in every branch, even when the size was set explicitly. For
            // example, Size 60 with toolbarOffset 10 gives 70.
            return baseSize + toolbarOffset;
        }

        /// <summary>
        /// Gets the slider width for effect controls.
        /// </summary>
        internal static double GetSliderWidth()
        {
            return 320;
        }

        /// <summary>
        /// Gets the separator width.
        /// </summary>
        internal static double GetSeparatorWidth()
        {
            return 8;
        }

        /// <summary>
        /// Gets the separator height, adjusted for toolbar size.
        /// </summary>
        internal static double GetSeparatorHeight(double toolbarSize)
        {
            // A toolbar shorter than 28 gets a separator as tall as the toolbar itself, so the
            // separator never exceeds it.
            if (toolbarSize < 28)
            {
                return toolbarSize;
            }

            // From 28 up, 16 is taken off but the result never drops below 28. For example, 40
            // gives Max(28, 24) = 28 and 60 gives 44, so every size from 28 to 44 yields 28.
            return Math.Max(28, toolbarSize - 16);
        }

        /// <summary>
        /// Gets the slider color.
        /// </summary>
        internal static Color GetSliderColor()
        {
            // Each call parses the hex string again, so callers get a fresh Color rather than a
            // shared cached one.
            return Color.FromArgb("#6750A4");
        }

        /// <summary>
        /// Gets the slider thumb overlay color.
        /// </summary>
        internal static Color GetSliderThumbOverlayColor()
        {
            return Color.FromArgb("#e0d8eb");
        }

        /// <summary>
        /// Gets the opacity icon color.
        /// </summary>
        internal static Color GetOpacityIconColor()
        {
            return Color.FromArgb("#B9B9B9");
        }

        /// <summary>
        /// Updates the icon's visual selection state.
        /// </summary>
        /// <param name="currentItem">The toolbar item that is currently selected or changing state.</param>
        /// <param name="previousItem">The toolbar item that was previously selected; it is deselected when it differs from the current item.</param>
        /// <param name="isSelected">true to force the item to be shown as selected; false to toggle its current state.</param>
        /// <param name="isTappedState">true if this update results from a tap (enabling the toggle behavior); false otherwise.</param>
        internal static void SetIconSelection(SfToolbarItem? currentItem, SfToolbarItem? previousItem, bool isSelected = false, bool isTappedState = true)
        {
            // When isTappedState is false the current item is left unchanged, and only the
            // previous item can be cleared below.
            if (isTappedState)
            {
                // Only items whose View is an IconToolBarItem are affected. A null item, a null
                // view or any other view type is skipped without error.
                if (currentItem?.View != null && currentItem.View is IconToolBarItem selectedIcon)
                {
                    // If isSelected is true the icon always ends up selected. Otherwise its state
                    // flips, so tapping an already selected icon deselects it.
                    selectedIcon.IsSelected = isSelected || !selectedIcon.IsSelected;
                }
            }

            // This is a reference comparison. When the same item is passed as both current and
            // previous, it is not cleared right after being toggled. When both are null, nothing
            // happens.
            if (currentItem != previousItem)
            {
                if (previousItem?.View != null && previousItem.View is IconToolBarItem unSelectedIcon)
                {
                    unSelectedIcon.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Gets a predefined collection of commonly used colors for color palettes.
        /// </summary>
        /// <returns>The list of predefined Color objects.</returns>
        internal static List<Color> GetColorPaletteColors()
        {
            // A new list is built on each call, so a caller can change its copy without affecting
            // other palettes. The order is black, white, then six RGB colors.
            return new List<Color>
            {
                Colors.Black,
                Colors.White,
                Color.FromRgb(247, 189, 72),
                Color.FromRgb(191, 59, 73),
                Color.FromRgb(80, 159, 79),
                Color.FromRgb(76, 111, 177),
                Color.FromRgb(204, 105, 82),
                Color.FromRgb(78, 160, 155),
            };
        }

        /// <summary>
        /// Converts a shape name string to the corresponding AnnotationShape enum.
        /// </summary>
        /// <param name="shapeName">The shape name as a string.</param>
        /// <returns>The corresponding AnnotationShape enum value.</returns>
        internal static AnnotationShape GetAnnotationShape(string shapeName)
        {
            // The match is exact and case-sensitive. A null, empty or unknown name falls through
            // to the default case and gives Rectangle.
            switch (shapeName)
            {
                case "Rectangle":
                    return AnnotationShape.Rectangle;
                case "Circle":
                    return AnnotationShape.Circle;
                case "Arrow":
                    return AnnotationShape.Arrow;
                case "Line":
                    return AnnotationShape.Line;
                case "Dotted":
                    return AnnotationShape.Dotted;
                case "DoubleArrow":
                    return AnnotationShape.DoubleArrow;
                case "DottedArrow":
                    return AnnotationShape.DottedArrow;
                case "DottedDoubleArrow":
                    return AnnotationShape.DottedDoubleArrow;
                case "Polygon":
                    return AnnotationShape.Polygon;
                case "Polyline":
                    return AnnotationShape.Polyline;
                default:
                    // Because of this fallback, a misspelled shape name silently draws a rectangle
                    // instead of throwing.
                    return AnnotationShape.Rectangle;
            }
        }

        /// <summary>
        /// Gets a list of tool names for a given toolbar.
        /// </summary>
        /// <param name="toolbarName"> The name of the toolbar for which the tool list is requested.</param>
        /// <returns>A list of strings representing the names of the available tools.</returns>
        internal static List<string> GetToolbarNameList(string toolbarName)
        {
            // An unrecognized toolbar name returns this empty list, never null.
            var toolbarList = new List<string>();

            switch (toolbarName)
            {
                case "Undo":
                    toolbarList.Add("Browse");
                    // "Separator" is a placeholder entry and can appear more than once in a list,
                    // so consumers must not assume the names are unique.
                    toolbarList.Add("Separator");
                    toolbarList.Add("Undo");
                    toolbarList.Add("Redo");
                    break;
                case "Zoom":
                    // ZoomOut comes before ZoomIn. The position of each name in the returned list
                    // follows the order of the Add calls.
                    toolbarList.Add("ZoomOut");
                    toolbarList.Add("ZoomIn");
                    break;
                case "Save":
                    toolbarList.Add("Reset");
                    toolbarList.Add("Separator");
                    toolbarList.Add("Save");
                    toolbarList.Add("SaveEdit");
                    break;
                case "Footer":
                    // The footer names Crop, Shape, Text, Pen and Effects are also case labels of
                    // this switch, so each one can be passed back in to get its own sub-toolbar
                    // list.
                    toolbarList.Add("Crop");
                    toolbarList.Add("Shape");
                    toolbarList.Add("Text");
                    toolbarList.Add("Pen");
                    toolbarList.Add("Effects");
                    break;
                case "Transform":
                    toolbarList.Add("Back");
                    toolbarList.Add("Separator");
                    toolbarList.Add("Rotate");
                    toolbarList.Add("FlipHorizontal");
                    toolbarList.Add("FlipVertical");
                    break;
                case "Crop":
                    // Unlike the other lists, the crop entries are lowercase names and ratio
                    // strings such as "16:9".
                    toolbarList.Add("custom");
                    toolbarList.Add("original");
                    toolbarList.Add("circle");
                    toolbarList.Add("ellipse");
                    toolbarList.Add("square");
                    toolbarList.Add("3:1");
                    toolbarList.Add("3:2");
                    toolbarList.Add("4:3");
                    toolbarList.Add("5:4");
                    toolbarList.Add("7:5");
                    toolbarList.Add("16:9");
                    break;
                case "Shape":
                    toolbarList.Add("Rectangle");
                    toolbarList.Add("Circle");
                    toolbarList.Add("Line");
                    toolbarList.Add("Arrow");

                    // The display order here differs from the case order in GetAnnotationShape,
                    // but each name still maps to its matching enum value there.
                    toolbarList.Add("DoubleArrow");
                    toolbarList.Add("Dotted");
                    toolbarList.Add("DottedArrow");
                    toolbarList.Add("DottedDoubleArrow");
                    toolbarList.Add("Polygon");
                    toolbarList.Add("Polyline");
                    break;
                case "ShapeProperty":
                    // "Back" followed by a separator starts the Transform, ShapeProperty, Text,
                    // Pen and Effects lists, and the Undo list opens with "Browse" in the same
                    // way.
                    toolbarList.Add("Back");
                    toolbarList.Add("Separator");
                    toolbarList.Add("ShapeStrokeColor");
                    toolbarList.Add("ShapeStrokeThickness");
                    toolbarList.Add("Separator");
                    toolbarList.Add("Delete");
                    break;
                case "ShapeStrokeColor":
                    toolbarList.Add("ShapeStroke");
                    toolbarList.Add("ShapeFill");
                    // Two separators in a row are added here, so this list contains five entries
                    // for three tools.
                    toolbarList.Add("Separator");
                    toolbarList.Add("Separator");
                    toolbarList.Add("ShapeStrokeOpacity");
                    break;
                case "Text":
                    toolbarList.Add("Back");
                    toolbarList.Add("Separator");
                    toolbarList.Add("AddText");
                    toolbarList.Add("FontFamily");
                    toolbarList.Add("TextColor");
                    toolbarList.Add("TextBackground");
                    toolbarList.Add("FontAttributes");
                    toolbarList.Add("TextAlignment");
                    toolbarList.Add("Separator");
                    toolbarList.Add("Delete");
                    break;
                case "FontFamily":
                    // These are font entry names returned as plain strings. Nothing in this method
                    // checks them against installed fonts.
                    toolbarList.Add("DefaultText");
                    toolbarList.Add("Handlee");
                    toolbarList.Add("PinyonScript");
                    toolbarList.Add("KaushanScript");
                    toolbarList.Add("Boogaloo");
                    break;
                case "TextColor":
                    // The TextColor, TextBackground and PenStrokeColor lists hold only a separator
                    // and an opacity entry.
                    toolbarList.Add("Separator");
                    toolbarList.Add("TextColorOpacity");
                    break;
                case "TextBackground":
                    toolbarList.Add("Separator");
                    toolbarList.Add("TextBackgroundOpacity");
                    break;
                case "FontAttributes":
                    toolbarList.Add("Bold");
                    toolbarList.Add("Italic");
                    break;
                case "TextAlignment":
                    toolbarList.Add("Start");
                    toolbarList.Add("Center");
                    toolbarList.Add("End");
                    break;
                case "Pen":
                    toolbarList.Add("Back");
                    toolbarList.Add("Separator");
                    toolbarList.Add("PenStrokeThickness");
                    toolbarList.Add("PenStrokeColor");
                    toolbarList.Add("Separator");
                    toolbarList.Add("Delete");
                    break;
                case "PenStrokeColor":
                    toolbarList.Add("Separator");
                    toolbarList.Add("PenStrokeOpacity");
                    break;
                case "Effects":
                    toolbarList.Add("Back");
                    toolbarList.Add("Separator");
                    // The effect entries run from Brightness to Sharpen, after the shared Back and
                    // separator prefix.
                    toolbarList.Add("Brightness");
                    toolbarList.Add("Contrast");
                    toolbarList.Add("Hue");
                    toolbarList.Add("Saturation");
                    toolbarList.Add("Exposure");
                    toolbarList.Add("Opacity");
                    toolbarList.Add("Blur");
                    toolbarList.Add("Sharpen");
                    break;
            }

            return toolbarList;
        }
    }
}
