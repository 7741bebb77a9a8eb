/*
 * Builds and searches the tree of image editor toolbars, where an item can hold sub-toolbars that
 * open when it is tapped. The Create methods fill a root item's sub-toolbar through
 * AddItemsToToolbar, then hang further sub-toolbars (option lists, colour rows, sliders) under
 * named items, turning SubToolbarOverlay off on each of those items. GetImageEditorToolbar and
 * GetImageToolbar call each other to find the first sub-toolbar of a named item at any depth, and
 * CreateColorPaletteItems uses that search to add the palette colours to the toolbar it finds. The
 * flag-based visibility methods hide each item whose flag is missing from the crop, shape or
 * effect setting. SetToolbarItemVisibility sets a named item's visibility anywhere below a
 * toolbar, and the remaining helpers read or set state on item views and order grid children.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.ImageEditor
{
    internal static partial class ToolbarHelper
    {
        /// <summary>
        /// Gives the item one sub-toolbar holding the "Text" items, then attaches a second level
        /// under FontFamily, TextColor, TextBackground, FontAttributes and TextAlignment. Each
        /// lookup takes the first item with that name and skips the step when none exists, so a
        /// list without one of these names still builds. The two colour items get a third level:
        /// their opacity item opens a toolbar holding one slider item with its tooltip off.
        /// </summary>
        internal static void CreateTextToolbar(ImageEditorToolbarItem item)
        {
            ImageEditorToolbar imageEditorToolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> toolbarItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("Text", toolbarItems, true);
            imageEditorToolbar.ToolbarItems = toolbarItems;
            item.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar };
            // The lookups run on imageEditorToolbar.ToolbarItems after the list is assigned, so
            // they search the items that AddItemsToToolbar put there.
            var fontFamilyItem = imageEditorToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "FontFamily") as ImageEditorToolbarItem;

            if (fontFamilyItem != null)
            {
                // Turning the overlay off is done on every item that receives sub-toolbars here,
                // at each depth.
                fontFamilyItem.SubToolbarOverlay = false;
                ImageEditorToolbar imageEditorToolbar1 = new ImageEditorToolbar();
                List<IImageEditorToolbarItem> fontToolbarItems = new List<IImageEditorToolbarItem>();
                AddItemsToToolbar("FontFamily", fontToolbarItems, true);
                imageEditorToolbar1.ToolbarItems = fontToolbarItems;
                fontFamilyItem.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar1 };
            }

            var textColorItem = imageEditorToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "TextColor") as ImageEditorToolbarItem;

            if (textColorItem != null)
            {
                textColorItem.SubToolbarOverlay = false;
                ImageEditorToolbar imageEditorToolbar1 = new ImageEditorToolbar();
                List<IImageEditorToolbarItem> fontToolbarItems = new List<IImageEditorToolbarItem>();
                AddItemsToToolbar("TextColor", fontToolbarItems, true);
                imageEditorToolbar1.ToolbarItems = fontToolbarItems;
                textColorItem.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar1 };

                // This search runs in the colour sub-toolbar, not the text toolbar, so the opacity
                // item must come from the "TextColor" item list.
                var colorOpacityItem = imageEditorToolbar1.ToolbarItems.FirstOrDefault(i => i.Name == "TextColorOpacity") as ImageEditorToolbarItem;

                if (colorOpacityItem != null)
                {
                    colorOpacityItem.SubToolbarOverlay = false;
                    ImageEditorToolbar sliderToolbar = new ImageEditorToolbar();
                    // The slider toolbar is built here with a single named item rather than
                    // through AddItemsToToolbar.
                    sliderToolbar.ToolbarItems = new List<IImageEditorToolbarItem> { new ImageEditorToolbarItem() { Name = "TextColorOpacitySlider", ShowTooltip = false } };
                    colorOpacityItem.SubToolbars = new List<ImageEditorToolbar> { sliderToolbar };

                }
            }

            var textBackgroundItem = imageEditorToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "TextBackground") as ImageEditorToolbarItem;

            if (textBackgroundItem != null)
            {
                textBackgroundItem.SubToolbarOverlay = false;
                ImageEditorToolbar imageEditorToolbar1 = new ImageEditorToolbar();
                List<IImageEditorToolbarItem> fontToolbarItems = new List<IImageEditorToolbarItem>();
                AddItemsToToolbar("TextBackground", fontToolbarItems, true);
                imageEditorToolbar1.ToolbarItems = fontToolbarItems;
                textBackgroundItem.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar1 };

                // Same pattern as the text colour branch, with the opacity item looked up in the
                // "TextBackground" list.
                var colorOpacityItem = imageEditorToolbar1.ToolbarItems.FirstOrDefault(i => i.Name == "TextBackgroundOpacity") as ImageEditorToolbarItem;

                if (colorOpacityItem != null)
                {
                    colorOpacityItem.SubToolbarOverlay = false;
                    ImageEditorToolbar sliderToolbar = new ImageEditorToolbar();
                    sliderToolbar.ToolbarItems = new List<IImageEditorToolbarItem> { new ImageEditorToolbarItem() { Name = "TextBackgroundOpacitySlider", ShowTooltip = false } };
                    colorOpacityItem.SubToolbars = new List<ImageEditorToolbar> { sliderToolbar };

                }
            }

            var fontAttributeItem = imageEditorToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "FontAttributes") as ImageEditorToolbarItem;

            if (fontAttributeItem != null)
            {
                fontAttributeItem.SubToolbarOverlay = false;
                ImageEditorToolbar imageEditorToolbar2 = new ImageEditorToolbar();
                List<IImageEditorToolbarItem> fontAttributeToolbarItems = new List<IImageEditorToolbarItem>();
                AddItemsToToolbar("FontAttributes", fontAttributeToolbarItems, true);
                imageEditorToolbar2.ToolbarItems = fontAttributeToolbarItems;
                fontAttributeItem.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar2 };
            }

            var textAlignmentItem = imageEditorToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "TextAlignment") as ImageEditorToolbarItem;

            if (textAlignmentItem != null)
            {
                textAlignmentItem.SubToolbarOverlay = false;
                ImageEditorToolbar imageEditorToolbar3 = new ImageEditorToolbar();
                List<IImageEditorToolbarItem> textAlignmentToolbarItems = new List<IImageEditorToolbarItem>();
                AddItemsToToolbar("TextAlignment", textAlignmentToolbarItems, true);
                imageEditorToolbar3.ToolbarItems = textAlignmentToolbarItems;
                textAlignmentItem.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar3 };
            }
        }

        /// <summary>
        /// Builds the "Pen" sub-toolbar with two branches: PenStrokeThickness opens a slider
        /// toolbar directly, and PenStrokeColor opens a colour toolbar whose PenStrokeOpacity item
        /// opens its own slider toolbar. Either branch is skipped when its item is absent.
        /// </summary>
        internal static void CreatePenToolbar(ImageEditorToolbarItem item)
        {
            ImageEditorToolbar imageEditorToolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> toolbarItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("Pen", toolbarItems, true);
            imageEditorToolbar.ToolbarItems = toolbarItems;
            item.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar };
            var strokeThicknessItem = imageEditorToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "PenStrokeThickness") as ImageEditorToolbarItem;

            if (strokeThicknessItem != null)
            {
                strokeThicknessItem.SubToolbarOverlay = false;
                ImageEditorToolbar sliderToolbar = new ImageEditorToolbar();
                sliderToolbar.ToolbarItems = new List<IImageEditorToolbarItem> { new ImageEditorToolbarItem() { Name = "PenStrokeThicknessSlider", ShowTooltip = false } };
                strokeThicknessItem.SubToolbars = new List<ImageEditorToolbar> { sliderToolbar };
            }

            var strokeColorItem = imageEditorToolbar.ToolbarItems.FirstOrDefault(i => i.Name == "PenStrokeColor") as ImageEditorToolbarItem;

            if (strokeColorItem != null)
            {
                strokeColorItem.SubToolbarOverlay = false;
                ImageEditorToolbar imageEditorToolbar1 = new ImageEditorToolbar();
                List<IImageEditorToolbarItem> fontToolbarItems = new List<IImageEditorToolbarItem>();
                AddItemsToToolbar("PenStrokeColor", fontToolbarItems, true);
                imageEditorToolbar1.ToolbarItems = fontToolbarItems;
                strokeColorItem.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar1 };

                // Looked up in the stroke colour list, so the opacity slider sits two levels below
                // the pen item.
                var colorOpacityItem = imageEditorToolbar1.ToolbarItems.FirstOrDefault(i => i.Name == "PenStrokeOpacity") as ImageEditorToolbarItem;

                if (colorOpacityItem != null)
                {
                    colorOpacityItem.SubToolbarOverlay = false;
                    ImageEditorToolbar sliderToolbar = new ImageEditorToolbar();
                    sliderToolbar.ToolbarItems = new List<IImageEditorToolbarItem> { new ImageEditorToolbarItem() { Name = "PenStrokeOpacitySlider", ShowTooltip = false } };
                    colorOpacityItem.SubToolbars = new List<ImageEditorToolbar> { sliderToolbar };

                }

            }
        }

        /// <summary>
        /// Builds the "Effects" sub-toolbar and gives every item except Back and Separator the same
        /// slider sub-toolbar.
        /// </summary>
        internal static void CreateEffectsToolbar(ImageEditorToolbarItem item)
        {
            ImageEditorToolbar imageEditorToolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> toolbarItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("Effects", toolbarItems, true);
            imageEditorToolbar.ToolbarItems = toolbarItems;
            item.SubToolbars = new List<ImageEditorToolbar> { imageEditorToolbar };

            // One toolbar and one list are created before the loop, and each effect item is handed
            // the same subToolbars reference, so a change to that list or its toolbar shows under
            // every effect item.
            var toolbar = new ImageEditorToolbar();
            toolbar.ToolbarItems = new List<IImageEditorToolbarItem> { new ImageEditorToolbarItem() { Name = "EffectsSlider", ShowTooltip = false } };
            var subToolbars = new List<ImageEditorToolbar>() { toolbar };

            // OfType skips entries that are not ImageEditorToolbarItem, such as group items, and
            // those get no slider.
            foreach (var toolbarItem in imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>())
            {
                if (toolbarItem.Name != "Back" && toolbarItem.Name != "Separator")
                {
                    toolbarItem.SubToolbarOverlay = false;
                    toolbarItem.SubToolbars = subToolbars;
                }
            }
        }

        /// <summary>
        /// Reports whether a "SaveEdit" item is present, looking at one level only.
        /// </summary>
        internal static bool ContainsSaveIcon(ImageEditorToolbar item)
        {
            // When any plain item is present, only the top-level names are checked and group
            // contents are not searched. Only when there are no plain items are the groups' own
            // items searched.
            if (item.ToolbarItems.OfType<ImageEditorToolbarItem>().Any())
                return item.ToolbarItems.Any(i => i.Name == "SaveEdit");
            else
            {
                foreach (var groupItem in item.ToolbarItems.OfType<ImageEditorToolbarGroupItem>())
                {
                    if (groupItem.Items.Any(i => i.Name == "SaveEdit"))
                        return true;

                }
            }

            return false;
        }

        /// <summary>
        /// False when the item's view is not an IconToolBarItem as well as when it is one that is
        /// not selected.
        /// </summary>
        internal static bool IsIconSelected(SfToolbarItem item)
        {
            var toolbarItem = item.View as IconToolBarItem;
            return toolbarItem != null && toolbarItem.IsSelected;
        }

        /// <summary>
        /// Hides the first item with the given name among the direct items only, with no descent
        /// into groups or sub-toolbars. It never makes an item visible again, and it does nothing
        /// when the name is absent or the match is not an ImageEditorToolbarItem.
        /// </summary>
        internal static void SetToolbarItemVisiibility(IEnumerable<IImageEditorToolbarItem> items, string name)
        {
            var cropItem = items.FirstOrDefault(i => i.Name == name) as ImageEditorToolbarItem;

            if (cropItem != null)
                cropItem.IsVisible = false;
        }

        /// <summary>
        /// Returns the first sub-toolbar of the first item named name, searching each toolbar in
        /// list order and going depth first through sub-toolbars, or null when none is found.
        /// </summary>
        internal static ImageEditorToolbar? GetImageEditorToolbar(List<ImageEditorToolbar> items, string name)
        {
            ImageEditorToolbar? toolbar = null;

            foreach (var item in items)
            {
                if (item.ToolbarItems != null)
                {
                    // A toolbar with any group items is searched only through its groups, so plain
                    // items at that level are then skipped.
                    if (item.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Any())
                    {
                        foreach (var groupItem in item.ToolbarItems.OfType<ImageEditorToolbarGroupItem>())
                        {
                            // A group that finds nothing leaves toolbar null and the loop moves on
                            // to the next group; the first group with a match ends the loop.
                            toolbar = GetImageToolbar(name, groupItem.Items);

                            if (toolbar != null)
                                break;
                        }
                    }
                    else
                        toolbar = GetImageToolbar(name, item.ToolbarItems.OfType<ImageEditorToolbarItem>());

                    // A null result moves on to the next toolbar in the list instead of ending the
                    // search.
                    if (toolbar != null)
                        return toolbar;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks the items in order and, for any item with sub-toolbars that does not match,
        /// recurses through GetImageEditorToolbar before trying the next item, giving a
        /// depth-first, first-match search.
        /// </summary>
        internal static ImageEditorToolbar? GetImageToolbar(string name, IEnumerable<ImageEditorToolbarItem> toolbarItems)
        {
            ImageEditorToolbar? toolbar = null;

            foreach (ImageEditorToolbarItem color in toolbarItems)
            {
                // A matching name returns at once, even when its SubToolbars is null or empty. The
                // result is then null, so this list stops here and the caller moves on to its next
                // toolbar.
                if (color.Name == name)
                    return color.SubToolbars?.FirstOrDefault();

                if (color.SubToolbars != null && color.SubToolbars.Count > 0)
                {
                    toolbar = GetImageEditorToolbar(color.SubToolbars, name);
                }

                if (toolbar != null)
                    return toolbar;
            }

            return null;
        }

        /// <summary>
        /// Sets the visibility of the named item anywhere below this toolbar. As in
        /// GetImageEditorToolbar, a toolbar that has any group items is handled only through those
        /// groups.
        /// </summary>
        internal static void SetToolbarItemVisibility(string name, bool value, ImageEditorToolbar toolbar)
        {
            // Count() > 0 is used here where the other methods use Any(); both only ask whether a
            // group item exists.
            if (toolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Count() > 0)
            {
                foreach (var groupItem in toolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>())
                {
                    SetToolbarItemVisibility(name, value, groupItem.Items);
                }
            }
            else
                SetToolbarItemVisibility(name, value, toolbar.ToolbarItems.OfType<ImageEditorToolbarItem>());
        }

        /// <summary>
        /// Sets the first item at this level whose name matches, and recurses into the sub-toolbars
        /// of every item before it.
        /// </summary>
        internal static void SetToolbarItemVisibility(string name, bool value, IEnumerable<ImageEditorToolbarItem> toolbarItems)
        {
            foreach (var item in toolbarItems)
            {
                if (item.Name == name)
                {
                    item.IsVisible = value;
                    // The break also stops the walk of the remaining items at this level, so later
                    // items and their sub-toolbars are not visited. Matches in other branches or
                    // levels can still be set by separate recursive calls.
                    break;
                }
                else
                {
                    // Only non-matching items are descended into; a matching item's own
                    // sub-toolbars are left untouched.
                    if (item.SubToolbars != null && item.SubToolbars.Count > 0)
                    {
                        foreach (var subToolbar in item.SubToolbars)
                        {
                            SetToolbarItemVisibility(name, value, subToolbar);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the crop items whose flag is missing from crop, and does not show any item. For
        /// example, Free | Square hides "original", "circle", "ellipse" and the six ratio items,
        /// while "custom" and "square" stay as they were.
        /// </summary>
        internal static void SetCropToolbarItemVisbility(ImageEditorToolbar toolbar, ImageCropType crop)
        {
            if (!crop.HasFlag(ImageCropType.Free))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "custom");
            }

            if (!crop.HasFlag(ImageCropType.Original))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "original");
            }

            if (!crop.HasFlag(ImageCropType.Circle))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "circle");
            }

            if (!crop.HasFlag(ImageCropType.Ellipse))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "ellipse");
            }

            if (!crop.HasFlag(ImageCropType.Square))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "square");
            }

            // The one Ratio flag controls all six fixed ratio items together.
            if (!crop.HasFlag(ImageCropType.Ratio))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "3:1");
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "3:2");
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "4:3");
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "5:4");
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "7:5");
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "16:9");
            }
        }

        /// <summary>
        /// Hides each shape item whose flag is missing from shape, matching on the item names
        /// listed here. Items whose flag is set keep their current visibility.
        /// </summary>
        internal static void SetShapeToolbarItemVisbility(ImageEditorToolbar toolbar, AnnotationShape shape)
        {
            if (!shape.HasFlag(AnnotationShape.Arrow))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Arrow");
            }

            if (!shape.HasFlag(AnnotationShape.Circle))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Circle");
            }

            if (!shape.HasFlag(AnnotationShape.Dotted))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Dotted");
            }

            if (!shape.HasFlag(AnnotationShape.DottedArrow))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "DottedArrow");
            }

            if (!shape.HasFlag(AnnotationShape.DottedDoubleArrow))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "DottedDoubleArrow");
            }

            if (!shape.HasFlag(AnnotationShape.DoubleArrow))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "DoubleArrow");
            }

            if (!shape.HasFlag(AnnotationShape.Line))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Line");
            }

            if (!shape.HasFlag(AnnotationShape.Rectangle))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Rectangle");
            }

            if (!shape.HasFlag(AnnotationShape.Polygon))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Polygon");
            }

            if (!shape.HasFlag(AnnotationShape.Polyline))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Polyline");
            }
        }

        /// <summary>
        /// Hides each effect item whose flag is missing from effects, by the same rule as the crop
        /// and shape methods.
        /// </summary>
        internal static void SetEffectsToolbarItemVisbility(ImageEditorToolbar toolbar, ImageEffect effects)
        {
            if (!effects.HasFlag(ImageEffect.Blur))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Blur");
            }

            if (!effects.HasFlag(ImageEffect.Brightness))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Brightness");
            }

            if (!effects.HasFlag(ImageEffect.Contrast))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Contrast");
            }

            if (!effects.HasFlag(ImageEffect.Exposure))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Exposure");
            }

            if (!effects.HasFlag(ImageEffect.Hue))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Hue");
            }

            if (!effects.HasFlag(ImageEffect.Opacity))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Opacity");
            }

            if (!effects.HasFlag(ImageEffect.Saturation))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Saturation");
            }

            if (!effects.HasFlag(ImageEffect.Sharpen))
            {
                SetToolbarItemVisiibility(toolbar.ToolbarItems, "Sharpen");
            }
        }

        /// <summary>
        /// With a slider, finds the toolbar item whose view is a SliderToolBarItem wrapping that
        /// exact slider. Without one, takes the first SliderToolBarItem view. It returns null when
        /// the toolbar or its Items is null or nothing matches.
        /// </summary>
        internal static SliderToolBarItem? GetSliderToolbar(SfToolbar? toolbar, SfSlider? slider = null)
        {
            if (slider != null)

                return toolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.View is SliderToolBarItem toolBarItem && toolBarItem.Slider == slider)?.View as SliderToolBarItem;
            else

                return toolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.View is SliderToolBarItem)?.View as SliderToolBarItem;
        }

        /// <summary>
        /// Sets the keyboard-pressed state on the item's icon view; a null item or a view that is
        /// not an IconToolBarItem is left alone.
        /// </summary>
        internal static void SetIconKeyboardState(ImageEditorToolbarItem item, bool isKeyBoardSelected)
        {
            if (item != null)
            {
                var toolbarItem = item.View as IconToolBarItem;

                if (toolbarItem != null)
                {
                    toolbarItem.IsKeyboardPressed = isKeyBoardSelected;
                }
            }
        }

        /// <summary>
        /// Returns the views sorted by grid row for a horizontal toolbar or by grid column for a
        /// vertical one, descending when isFirstToolbar is true. For example, rows 0, 2, 1 become
        /// 2, 1, 0 for the first toolbar and 0, 1, 2 otherwise.
        /// </summary>
        internal static List<View> ChangeVisibleChildrenOrder(List<View> data, bool isFirstToolbar, ToolbarOrientation orientation)
        {
            // A null or one-element list comes back as the same instance; longer lists are
            // returned as new lists.
            if (data == null || data.Count <= 1)
                return data;

            // OrderBy and OrderByDescending are stable, so views sharing a row or column keep
            // their incoming order.
            if (orientation == ToolbarOrientation.Horizontal)
            {
                // horizontal — sort by row
                return isFirstToolbar
                    ? data.OrderByDescending(t => Grid.GetRow(t)).ToList()
                    : data.OrderBy(t => Grid.GetRow(t)).ToList();
            }
            else
            {
                // vertical — sort by column
                return isFirstToolbar
                    ? data.OrderByDescending(t => Grid.GetColumn(t)).ToList()
                    : data.OrderBy(t => Grid.GetColumn(t)).ToList();
            }
        }

        /// <summary>
        /// Adds one "Color" item for each palette colour, with its tooltip off, to the sub-toolbar
        /// found for toolbarName, keeping any opacity section after the colours. Returns without
        /// change when that toolbar is not found.
        /// </summary>
        private static void CreateColorPaletteItems(ImageEditorToolbarSettings settings, List<ImageEditorToolbar> toolbars, string toolbarName, string toolbarOpacityName)
        {
            var toolbar = GetImageEditorToolbar(toolbars, toolbarName);

            if (toolbar == null)
            {
                return;
            }

            List<IImageEditorToolbarItem>? opacityItems = null;

            // The opacity item is the first with that name and the separator is the last
            // "Separator". The tail starting at that separator is what stays behind the colours.
            var opacityItem = toolbar.ToolbarItems.FirstOrDefault(p => p.Name == toolbarOpacityName);
            var separatorItem = toolbar.ToolbarItems.LastOrDefault(item => item.Name == "Separator");

            if (opacityItem != null)
            {
                if (separatorItem != null)
                {
                    // Worked case: items [Back, Separator, Solid, Separator, Opacity] give index
                    // 3. The loop collects Opacity then Separator and takes both out of the list,
                    // leaving three items.
                    var index = toolbar.ToolbarItems.IndexOf(separatorItem);
                    opacityItems = new List<IImageEditorToolbarItem>();
                    // The loop runs from the end back to the separator so that taking items out
                    // never moves an index still to be read.
                    for (int q = toolbar.ToolbarItems.Count - 1; q >= index; q--)
                    {
                        var item = toolbar.ToolbarItems[q];
                        opacityItems.Add(item);
                        toolbar.ToolbarItems.Remove(item);
                    }
                }
                else
                {
                    toolbar.ToolbarItems.Remove(opacityItem);
                }
            }

            // Colours are added in palette order after the items still in the list; with no
            // opacity item they simply follow all existing items.
            foreach (var color in settings.ColorPalette)
            {
                toolbar.ToolbarItems.Add(new ImageEditorToolbarItem() { Name = "Color", Color = color, ShowTooltip = false });
            }

            if (opacityItem is not null)
            {
                if (separatorItem is not null && opacityItems is not null)
                {
                    // The tail was collected last to first, so reversing restores its order; in
                    // the worked case Separator then Opacity return after the colours.
                    opacityItems.Reverse();
                    foreach (var item in opacityItems)
                    {
                        toolbar.ToolbarItems.Add(item);
                    }
                }
                else
                    toolbar.ToolbarItems.Add(opacityItem);
            }
        }
    }
}
