/*
 * Builds, lays out and paints the image editor's toolbars. InitializeToolbarItems assembles a
 * header and a footer, and the footer builder nests sub-toolbars under the Crop, Shape, Text, Pen
 * and Effects items, with every level filled from named lists. String keys tie the parts together:
 * the same names select item lists, localized labels and tooltips, effect and crop enums, and
 * lookups such as GetToolbarLayout. For layout, GetImageSize subtracts toolbar sizes to get the
 * area left for the image. ArrangeToolbar then places toolbars one at a time through shared ref
 * offsets, so the order of its calls matters. The drawing helpers fill selection, hover and
 * keyboard-focus backgrounds on a canvas and restore the canvas state afterwards.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Toolbar;
using System.Collections;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents a class that provides the methods to manipulate toolbar
    /// </summary>
    internal static partial class ToolbarHelper
    {
        /// <summary>
        /// To change the state of the toolbar icon
        /// </summary>
        /// <param name="toolbarItem">The toolbar item</param>
        /// <param name="isActive">Value for whether toolbar is active or not</param>
        /// <param name="toolbarSettings">The toolbar settings</param>
        internal static void ChangeToolbarIconState(SfToolbarItem? toolbarItem, bool isActive, ImageEditorToolbarSettings toolbarSettings)
        {
            // A null item, or an item whose view is not created yet, leaves everything unchanged,
            // so a caller can pass a lookup result straight in.
            if (toolbarItem == null || toolbarItem.View == null)
            {
                return;
            }
            
            // Enabling and colouring change together, so a disabled item both stops reacting and
            // shows DisabledColor. The colours are read from the settings at call time, so a later
            // settings change shows only after this runs again.
            toolbarItem.View.IsEnabled = isActive;
            Color iconColor = isActive ? toolbarSettings.IconColor : toolbarSettings.DisabledColor;
            // Only icon views receive the colour; any other view type changes only its IsEnabled
            // state.
            if (toolbarItem.View is IconToolBarItem iconToolbarItem)
            {
                iconToolbarItem.IconColor = iconColor;
            }
        }

        /// <summary>
        /// Method to draw selection circle
        /// </summary>
        /// <param name="canvas">ICanvas instance</param>
        /// <param name="rect">Rect for drawing the circle</param>
        /// <param name="isNavigation">isNavigation</param>
        /// <param name="backgroundColor">The backgroundColor</param>
        internal static void DrawSelection(ICanvas canvas, RectF rect, bool isNavigation, Color backgroundColor)
        {
            // SaveState and RestoreState bracket the fill so the changed FillColor does not leak
            // into later drawing on the same canvas.
            canvas.SaveState();

            // Navigation items get a fixed corner radius of 4. Other items use rect.Center.X,
            // which is X plus half the width. For a rect at X 0 that is 40 by 40, the radius is 20
            // and the fill becomes a full circle; a wider rect becomes a pill.
            float radius = isNavigation ? 4 : rect.Center.X;
            canvas.FillColor = backgroundColor;
            canvas.FillRoundedRectangle(rect, radius);

            canvas.RestoreState();
        }

        /// <summary>
        /// Method to get effect type from string
        /// </summary>
        /// <param name="toolbarName">The toolbar name</param>
        /// <returns>ImageEffect</returns>
        internal static ImageEffect GetEffect(string toolbarName)
        {
            // Matches exact, case-sensitive names. Any other string, including an empty one or a
            // non-effect key such as "Crop", yields ImageEffect.None, so callers can test for None
            // to tell that an item is not an effect.
            var toolbarType = toolbarName switch
            {
                "Blur" => ImageEffect.Blur,
                "Contrast" => ImageEffect.Contrast,
                "Sharpen" => ImageEffect.Sharpen,
                "Brightness" => ImageEffect.Brightness,
                "Saturation" => ImageEffect.Saturation,
                "Hue" => ImageEffect.Hue,
                "Opacity" => ImageEffect.Opacity,
                "Exposure" => ImageEffect.Exposure,
                _ => ImageEffect.None,
            };
            return toolbarType;
        }

        /// <summary>
        /// To draw the toolbar item's hover state
        /// </summary>
        /// <param name="canvas">The canvas to draw the hover state</param>
        /// <param name="rect">The rect to draw the hover state</param>
        /// <param name="isNavigation">Value for whether the toolbar item is navigation folder</param>
        /// <param name="primary">The primary color to fill the hover state</param>
        internal static void DrawHover(ICanvas canvas, RectF rect, bool isNavigation, Color primary)
        {
            // Uses the same radius rule as DrawSelection: 4 for navigation items and Center.X
            // otherwise. It fills with the primary colour and restores the canvas state
            // afterwards.
            canvas.SaveState();
            canvas.FillColor = primary;
            var radius = isNavigation ? 4 : rect.Center.X;
            canvas.FillRoundedRectangle(rect, radius);
            canvas.RestoreState();
        }

        /// <summary>
        /// To draw the keyboard focus state for the toolbar item
        /// </summary>
        /// <param name="canvas">The canvas to draw the focus state</param>
        /// <param name="rect">The rect to draw the focus state</param>
        /// <param name="isNavigation">Value for whether the toolbar item is navigation folder</param>
        /// <param name="primary">The primary color to fill the toolbar item</param>
        /// <param name="current">The current color to differ its state</param>
        internal static void DrawKeyboardFocus(ICanvas canvas, RectF rect, bool isNavigation, Color primary, Color current)
        {
            // Draws two layers: a 2-unit outline in the current colour and, inside it, a filled
            // shape in the primary colour. The save/restore pair keeps the stroke size, colour and
            // antialias changes local to this call.
            canvas.SaveState();

            var stroke = 2;
            // Shrinking by the full stroke and offsetting by half keeps the stroke, which is
            // centred on its path, inside the original bounds. stroke / 2 is integer division and
            // equals 1. X and Y are assigned, not added, so the outline sits at (1, 1) whatever
            // the incoming rect's position. For example, a 40 by 40 rect gives the outline rect
            // (1, 1, 38, 38).
            rect.Width -= stroke;
            rect.Height -= stroke;
            rect.X = stroke / 2;
            rect.Y = stroke / 2;
            canvas.StrokeSize = stroke;
            canvas.StrokeColor = current;
            canvas.Antialias = true;
            canvas.DrawRoundedRectangle(rect, 4);

            // The fill is inset by a further stroke so it sits inside the outline. Continuing the
            // example, the fill rect becomes (2, 2, 36, 36).
            canvas.FillColor = primary;
            rect.Width -= stroke;
            rect.Height -= stroke;
            rect.X += stroke / 2;
            rect.Y += stroke / 2;
            // The radius is computed after the inset. For a non-navigation item, Center.X in the
            // example is 2 + 18 = 20, which gives a circle inside the outline drawn with radius 4.
            var radius = isNavigation ? 4 : rect.Center.X;
            canvas.FillRoundedRectangle(rect, radius);

            canvas.RestoreState();
        }

        /// <summary>
        /// Method to get the localized tooltip text for the toolbar
        /// </summary>
        /// <param name="toolbarKey">The toolbarKey</param>
        /// <returns>string</returns>
        internal static string GetTooltipText(string toolbarKey)
        {
            // Maps each toolbar key to a resource lookup. The resource keys are the display
            // phrases, not the toolbar keys; for example "ZoomIn" looks up "Zoom in" and
            // "SaveEdit" looks up "Save edit". A key not listed returns an empty string, so that
            // item gets an empty tooltip rather than its raw key.
            switch (toolbarKey)
            {
                case "Browse":
                    return SfImageEditorResources.GetLocalizedString("Browse");
                case "Undo":
                    return SfImageEditorResources.GetLocalizedString("Undo");
                case "Redo":
                    return SfImageEditorResources.GetLocalizedString("Redo");
                case "ZoomIn":
                    return SfImageEditorResources.GetLocalizedString("Zoom in");
                case "ZoomOut":
                    return SfImageEditorResources.GetLocalizedString("Zoom out");
                case "Reset":
                    return SfImageEditorResources.GetLocalizedString("Reset");
                case "Save":
                    return SfImageEditorResources.GetLocalizedString("Save");
                case "SaveEdit":
                    return SfImageEditorResources.GetLocalizedString("Save edit");
                case "Crop":
                    return SfImageEditorResources.GetLocalizedString("Crop");
                case "Shape":
                    return SfImageEditorResources.GetLocalizedString("Shape");
                case "Text":
                    return SfImageEditorResources.GetLocalizedString("Text");
                case "Pen":
                    return SfImageEditorResources.GetLocalizedString("Pen");
                case "Effects":
                    return SfImageEditorResources.GetLocalizedString("Effects");
                case "Back":
                    return SfImageEditorResources.GetLocalizedString("Back");
                case "Blur":
                    return SfImageEditorResources.GetLocalizedString("Blur");
                case "Contrast":
                    return SfImageEditorResources.GetLocalizedString("Contrast");
                case "Sharpen":
                    return SfImageEditorResources.GetLocalizedString("Sharpen");
                case "Brightness":
                    return SfImageEditorResources.GetLocalizedString("Brightness");
                case "Saturation":
                    return SfImageEditorResources.GetLocalizedString("Saturation");
                case "Hue":
                    return SfImageEditorResources.GetLocalizedString("Hue");
                // The opacity keys of every palette, including TextBackgroundOpacity, share the
                // single "Opacity" tooltip.
                case "Opacity":
                case "ShapeStrokeOpacity":
                case "PenStrokeOpacity":
                case "TextColorOpacity":
                case "TextBackgroundOpacity":
                    return SfImageEditorResources.GetLocalizedString("Opacity");
                case "Exposure":
                    return SfImageEditorResources.GetLocalizedString("Exposure");
                case "Rotate":
                    return SfImageEditorResources.GetLocalizedString("Rotate");
                case "FlipHorizontal":
                    return SfImageEditorResources.GetLocalizedString("Flip horizontal");
                case "FlipVertical":
                    return SfImageEditorResources.GetLocalizedString("Flip vertical");
                case "PenStrokeThickness":
                case "ShapeStrokeThickness":
                    return SfImageEditorResources.GetLocalizedString("Stroke thickness");
                // Shape and pen stroke colour items both use the plain "Color" resource; text
                // colour has its own "Text color" entry below.
                case "ShapeStrokeColor":
                case "PenStrokeColor":
                    return SfImageEditorResources.GetLocalizedString("Color");
                case "Delete":
                    return SfImageEditorResources.GetLocalizedString("Delete");
                case "ShapeFill":
                    return SfImageEditorResources.GetLocalizedString("Fill");
                case "ShapeStroke":
                    return SfImageEditorResources.GetLocalizedString("Stroke");
                case "FontFamily":
                    return SfImageEditorResources.GetLocalizedString("Font family");
                case "FontSize":
                    return SfImageEditorResources.GetLocalizedString("Font size");
                case "TextColor":
                    return SfImageEditorResources.GetLocalizedString("Text color");
                case "TextAlignment":
                    return SfImageEditorResources.GetLocalizedString("Text alignment");
                case "FontAttributes":
                    return SfImageEditorResources.GetLocalizedString("Font attributes");
                case "AddText":
                    return SfImageEditorResources.GetLocalizedString("Add text");
                case "TextBackground":
                    return SfImageEditorResources.GetLocalizedString("Background");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Method to get the localized text for the toolbar item
        /// </summary>
        /// <param name="toolbarKey">The toolbar key</param>
        /// <returns>string</returns>
        internal static string GetLocalizedText(string toolbarKey)
        {
            // Covers more keys than GetTooltipText. Besides the toolbar keys, it includes crop
            // ratio and crop shape names, annotation shape names, font families, font attributes,
            // alignment words and an accessibility phrase. The two key sets differ: "Stroke" is
            // listed here but not there, and TextBackgroundOpacity is listed there but not here.
            switch (toolbarKey)
            {
                case "Browse":
                    return SfImageEditorResources.GetLocalizedString("Browse");
                case "Undo":
                    return SfImageEditorResources.GetLocalizedString("Undo");
                case "Redo":
                    return SfImageEditorResources.GetLocalizedString("Redo");
                case "ZoomIn":
                    return SfImageEditorResources.GetLocalizedString("Zoom in");
                case "ZoomOut":
                    return SfImageEditorResources.GetLocalizedString("Zoom out");
                case "Reset":
                    return SfImageEditorResources.GetLocalizedString("Reset");
                case "Save":
                    return SfImageEditorResources.GetLocalizedString("Save");
                case "SaveEdit":
                    return SfImageEditorResources.GetLocalizedString("Save edit");
                case "Crop":
                    return SfImageEditorResources.GetLocalizedString("Crop");
                case "Shape":
                    return SfImageEditorResources.GetLocalizedString("Shape");
                case "Text":
                    return SfImageEditorResources.GetLocalizedString("Text");
                case "Pen":
                    return SfImageEditorResources.GetLocalizedString("Pen");
                case "Effects":
                    return SfImageEditorResources.GetLocalizedString("Effects");
                case "Back":
                    return SfImageEditorResources.GetLocalizedString("Back");
                case "Blur":
                    return SfImageEditorResources.GetLocalizedString("Blur");
                case "Contrast":
                    return SfImageEditorResources.GetLocalizedString("Contrast");
                case "Sharpen":
                    return SfImageEditorResources.GetLocalizedString("Sharpen");
                case "Brightness":
                    return SfImageEditorResources.GetLocalizedString("Brightness");
                case "Saturation":
                    return SfImageEditorResources.GetLocalizedString("Saturation");
                case "Hue":
                    return SfImageEditorResources.GetLocalizedString("Hue");
                // Three opacity keys share one label here; TextBackgroundOpacity is not among them
                // and falls to the default.
                case "Opacity":
                case "ShapeStrokeOpacity":
                case "PenStrokeOpacity":
                case "TextColorOpacity":
                    return SfImageEditorResources.GetLocalizedString("Opacity");
                case "Exposure":
                    return SfImageEditorResources.GetLocalizedString("Exposure");
                case "Rotate":
                    return SfImageEditorResources.GetLocalizedString("Rotate");
                case "FlipHorizontal":
                    return SfImageEditorResources.GetLocalizedString("Flip horizontal");
                case "FlipVertical":
                    return SfImageEditorResources.GetLocalizedString("Flip vertical");
                case "PenStrokeThickness":
                case "ShapeStrokeThickness":
                    return SfImageEditorResources.GetLocalizedString("Stroke thickness");
                case "ShapeStrokeColor":
                case "PenStrokeColor":
                    return SfImageEditorResources.GetLocalizedString("Color");
                case "Delete":
                    return SfImageEditorResources.GetLocalizedString("Delete");
                case "ShapeFill":
                    return SfImageEditorResources.GetLocalizedString("Fill");
                case "Stroke":
                case "ShapeStroke":
                    return SfImageEditorResources.GetLocalizedString("Stroke");
                case "FontFamily":
                    return SfImageEditorResources.GetLocalizedString("Font family");
                case "FontSize":
                    return SfImageEditorResources.GetLocalizedString("Font size");
                case "TextColor":
                    return SfImageEditorResources.GetLocalizedString("Text color");
                case "TextAlignment":
                    return SfImageEditorResources.GetLocalizedString("Text alignment");
                case "FontAttributes":
                    return SfImageEditorResources.GetLocalizedString("Font attributes");
                case "AddText":
                    return SfImageEditorResources.GetLocalizedString("Add text");
                case "Button":
                    return SfImageEditorResources.GetLocalizedString("Button");
                case "Label":
                    return SfImageEditorResources.GetLocalizedString("Label");
                // Ratio keys look up a resource whose text equals the key itself, for example
                // "16:9".
                case "3:1":
                    return SfImageEditorResources.GetLocalizedString("3:1");
                case "3:2":
                    return SfImageEditorResources.GetLocalizedString("3:2");
                case "4:3":
                    return SfImageEditorResources.GetLocalizedString("4:3");
                case "5:4":
                    return SfImageEditorResources.GetLocalizedString("5:4");
                case "7:5":
                    return SfImageEditorResources.GetLocalizedString("7:5");
                case "16:9":
                    return SfImageEditorResources.GetLocalizedString("16:9");
                case "custom":
                    return SfImageEditorResources.GetLocalizedString("custom");
                case "original":
                    return SfImageEditorResources.GetLocalizedString("original");
                // Crop shape keys are lower case and annotation shape keys below are capitalised,
                // so "circle" and "Circle" are separate cases with separate resources.
                case "circle":
                    return SfImageEditorResources.GetLocalizedString("circle");
                case "ellipse":
                    return SfImageEditorResources.GetLocalizedString("ellipse");
                case "square":
                    return SfImageEditorResources.GetLocalizedString("square");
                case "Rectangle":
                    return SfImageEditorResources.GetLocalizedString("Rectangle");
                case "Circle":
                    return SfImageEditorResources.GetLocalizedString("Circle");
                case "Line":
                    return SfImageEditorResources.GetLocalizedString("Line");
                case "Arrow":
                    return SfImageEditorResources.GetLocalizedString("Arrow");
                case "DoubleArrow":
                    return SfImageEditorResources.GetLocalizedString("DoubleArrow");
                case "Dotted":
                    return SfImageEditorResources.GetLocalizedString("Dotted");
                case "DottedArrow":
                    return SfImageEditorResources.GetLocalizedString("DottedArrow");
                case "DottedDoubleArrow":
                    return SfImageEditorResources.GetLocalizedString("DottedDoubleArrow");
                case "Double tap to activate":
                    return SfImageEditorResources.GetLocalizedString("Double tap to activate");
                case "Boogaloo":
                    return SfImageEditorResources.GetLocalizedString("Boogaloo");
                case "Handlee":
                    return SfImageEditorResources.GetLocalizedString("Handlee");
                case "DefaultText":
                    return SfImageEditorResources.GetLocalizedString("DefaultText");
                case "KaushanScript":
                    return SfImageEditorResources.GetLocalizedString("KaushanScript");
                case "PinyonScript":
                    return SfImageEditorResources.GetLocalizedString("PinyonScript");
                case "Bold":
                    return SfImageEditorResources.GetLocalizedString("Bold");
                case "Italic":
                    return SfImageEditorResources.GetLocalizedString("Italic");
                case "Start":
                    return SfImageEditorResources.GetLocalizedString("Start");
                case "Center":
                    return SfImageEditorResources.GetLocalizedString("Center");
                case "End":
                    return SfImageEditorResources.GetLocalizedString("End");
                case "TextBackground":
                    return SfImageEditorResources.GetLocalizedString("Background");
                case "Polygon":
                    return SfImageEditorResources.GetLocalizedString("Polygon");
                case "Polyline":
                    return SfImageEditorResources.GetLocalizedString("Polyline");
                // An unknown key returns an empty string, not the key, so a new item name needs a
                // case here to get a visible label.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// To get the color from brush
        /// </summary>
        /// <param name="brush">The brush to get</param>
        /// <returns>Color</returns>
        internal static Color ToColor(this Brush brush)
        {
            // Casts the brush to Paint and reads its colour through the graphics library's
            // PaintExtensions.ToColor.
            return PaintExtensions.ToColor((Paint)brush);
        }

        /// <summary>
        /// Add standard items to toolbar
        /// </summary>
        /// <param name="itemName">The item name</param>
        /// <param name="toolbarItems">The toolbar items to add</param>
        /// <param name="showTooltip">To determine whether tooltip should be visible or not. Default value is true.</param>
        internal static void AddItemsToToolbar(string itemName, System.Collections.IList toolbarItems, bool showTooltip = true)
        {
            // The names for the group come from GetToolbarNameList; a null list adds nothing and
            // leaves toolbarItems as it was. The non-generic IList parameter lets callers pass
            // both List<ImageEditorToolbarItem> and List<IImageEditorToolbarItem>.
            var toolbarNames = GetToolbarNameList(itemName);
            if (toolbarNames == null)
            {
                return;
            }

            foreach (var toolbarName in toolbarNames)
            {
                // Each name gets a new item that carries the caller's tooltip choice; the checks
                // below adjust only particular names.
                var items = new ImageEditorToolbarItem() { Name = toolbarName, ShowTooltip = showTooltip };
                // These five names start disabled whatever showTooltip is, so their items appear
                // greyed out until other code enables them.
                if (toolbarName == "Undo" || toolbarName == "Redo" || toolbarName == "Reset" || toolbarName == "Separator" || toolbarName == "ZoomOut")
                {
                    items.IsEnabled = false;
                }

                // A separator never shows a tooltip, even when the caller passed showTooltip as
                // true.
                if (toolbarName == "Separator")
                {
                    items.ShowTooltip = false;
                }

                // SaveEdit is added to the list but hidden, so it exists for later visibility
                // changes without taking part in the initial display.
                if (toolbarName == "SaveEdit")
                {
                    items.IsVisible = false;
                }

                // Crop ratio and crop shape names also get Text set to the raw name, for example
                // "16:9" or "circle". Other items get no Text here.
                if (toolbarName == "3:1" || toolbarName == "3:2" || toolbarName == "4:3" || toolbarName == "5:4" || toolbarName == "7:5" || toolbarName == "16:9" || toolbarName == "custom" || toolbarName == "circle" || toolbarName == "square" || toolbarName == "original" || toolbarName == "ellipse")
                {
                    items.Text = toolbarName;
                }

                // Items are appended in the order of the name list, which decides their display
                // order.
                toolbarItems.Add(items);
            }
        }

        /// <summary>
        /// Method to set sub toolbar items enum values
        /// </summary>
        /// <param name="imageEditorToolbarSettings">The toolbar settings</param>
        /// <param name="toolbarItems">The toolbar items</param>
        internal static void SetToolbarEnumItems(ImageEditorToolbarSettings imageEditorToolbarSettings, List<ImageEditorToolbar> toolbarItems)
        {
            // Compares the configured crop flags with the full combination. When every flag is
            // set, the items built by default stay as they are and no lookup happens. Otherwise
            // the "Crop" toolbar is looked up and passed, with the flags, to its visibility
            // setter; a toolbar that cannot be found is skipped.
            if (imageEditorToolbarSettings.CropTypes != (ImageCropType.Free | ImageCropType.Original | ImageCropType.Square | ImageCropType.Ratio | ImageCropType.Circle | ImageCropType.Ellipse))
            {
                ImageEditorToolbar? cropToolbarItem = GetImageEditorToolbar(toolbarItems, "Crop");
                if (cropToolbarItem != null)
                {
                    SetCropToolbarItemVisbility(cropToolbarItem, imageEditorToolbarSettings.CropTypes);
                }
            }

            // Same pattern for annotation shapes: anything other than all ten shape flags sends
            // the "Shape" toolbar to its visibility setter.
            if (imageEditorToolbarSettings.Shapes != (AnnotationShape.Rectangle | AnnotationShape.Circle | AnnotationShape.Line | AnnotationShape.Arrow | AnnotationShape.DoubleArrow | AnnotationShape.Dotted | AnnotationShape.DottedArrow | AnnotationShape.DottedDoubleArrow | AnnotationShape.Polygon | AnnotationShape.Polyline))
            {
                ImageEditorToolbar? shapeToolbarItem = GetImageEditorToolbar(toolbarItems, "Shape");
                if (shapeToolbarItem != null)
                {
                    SetShapeToolbarItemVisbility(shapeToolbarItem, imageEditorToolbarSettings.Shapes);
                }
            }

            // Same pattern for the eight effect flags under the "Effects" toolbar.
            if (imageEditorToolbarSettings.EffectTypes != (ImageEffect.Brightness | ImageEffect.Blur | ImageEffect.Saturation | ImageEffect.Hue | ImageEffect.Opacity | ImageEffect.Sharpen | ImageEffect.Exposure | ImageEffect.Contrast))
            {
                ImageEditorToolbar? effectToolbarItem = GetImageEditorToolbar(toolbarItems, "Effects");
                if (effectToolbarItem != null)
                {
                    SetEffectsToolbarItemVisbility(effectToolbarItem, imageEditorToolbarSettings.EffectTypes);
                }
            }
        }

        /// <summary>
        /// Method to create color palette for shape, pen and text stroke
        /// </summary>
        /// <param name="imageEditorToolbarSettings">The toolbar settings</param>
        /// <param name="toolbarItems">The toolbar items</param>
        internal static void CreateColorPalettes(ImageEditorToolbarSettings imageEditorToolbarSettings, List<ImageEditorToolbar> toolbarItems)
        {
            // Each call pairs a colour key with its opacity key. Four palettes are built: shape
            // stroke, pen stroke, text colour and text background.
            CreateColorPaletteItems(imageEditorToolbarSettings, toolbarItems, "ShapeStrokeColor", "ShapeStrokeOpacity");
            CreateColorPaletteItems(imageEditorToolbarSettings, toolbarItems, "PenStrokeColor", "PenStrokeOpacity");
            CreateColorPaletteItems(imageEditorToolbarSettings, toolbarItems, "TextColor", "TextColorOpacity");
            CreateColorPaletteItems(imageEditorToolbarSettings, toolbarItems, "TextBackground", "TextBackgroundOpacity");
        }

        /// <summary>
        /// To get toolbar layout from toolbar items when toolbar item name is given
        /// </summary>
        /// <param name="imageEditorToolbar">The toolbar items</param>
        /// <param name="toolbarName">The name of toolbar item to get layout</param>
        /// <returns>IToolbarLayoutActions</returns>
        internal static IToolbarLayoutActions? GetToolbarLayout(List<ImageEditorToolbar> imageEditorToolbar, string toolbarName)
        {
            // Returns the first toolbar whose view implements IToolbarLayoutActions and reports an
            // item with this name. List order decides between duplicates. Toolbars without a view
            // are skipped, so the result is null until views exist.
            foreach (ImageEditorToolbar toolbar in imageEditorToolbar)
            {
                if (toolbar.ToolbarView != null)
                {
                    if (toolbar.ToolbarView is IToolbarLayoutActions toolbarLayout && toolbarLayout.ContainsToolbarItem(toolbarName))
                    {
                        return toolbarLayout;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Method to return the size of the toolbar
        /// </summary>
        /// <param name="toolbarItems">The toolbar items</param>
        /// <param name="width">The width</param>
        /// <param name="height">The height</param>
        /// <param name="shouldConsiderVisibilty">To determine whether visiblity should be considered or not</param>
        /// <returns>Rect</returns>
        internal static Rect GetImageSize(List<ImageEditorToolbar> toolbarItems, double width, double height, bool shouldConsiderVisibilty)
        {
            // Starts from the full area and subtracts the size of each toolbar that has a layout.
            // When shouldConsiderVisibilty is false nothing is subtracted, and the result is (0,
            // 0, width, height).
            double arrangeStartX = 0;
            double arrangeStartY = 0;
            // The local names are crossed: totalWidth holds the height and totalHeight holds the
            // width, and the returned Rect swaps them back. As a result, horizontal toolbars
            // reduce the rect's Height and vertical toolbars reduce its Width.
            double totalWidth = height;
            double totalHeight = width;
            foreach (var item in toolbarItems)
            {
                if (item.ToolbarView != null)
                {
                    if (item.ToolbarView is IToolbarLayoutActions toolbarLayout)
                    {
                        if (shouldConsiderVisibilty)
                        {
                            var toolbarSize = toolbarLayout.GetToolbarSize();

                            // Only Start toolbars move the origin: a vertical one shifts X and a
                            // horizontal one shifts Y. End toolbars only shrink the size. For
                            // example, width 400 and height 800 with a horizontal Start toolbar of
                            // 60 and a horizontal End toolbar of 80 give (0, 60, 400, 660).
                            if (item.Position == ToolbarPosition.Start)
                            {
                                if (item.Orientation == ToolbarOrientation.Vertical)
                                {
                                    arrangeStartX += toolbarSize;
                                }
                                else
                                {
                                    arrangeStartY += toolbarSize;
                                }
                            }

                            if (item.Orientation == ToolbarOrientation.Horizontal)
                            {
                                totalWidth -= toolbarSize;
                            }
                            else
                            {
                                totalHeight -= toolbarSize;
                            }
                        }
                    }
                }
            }

            // Clamped at zero so toolbars larger than the area never produce a negative size.
            totalHeight = Math.Max(0, totalHeight);
            totalWidth = Math.Max(0, totalWidth);
            return new Rect(arrangeStartX, arrangeStartY, totalHeight, totalWidth);
        }

        /// <summary>
        /// Method to arrange the toolbar
        /// </summary>
        /// <param name="toolbarView">The toolbar view</param>
        /// <param name="width">The width</param>
        /// <param name="height">The height</param>
        /// <param name="arrangeStartX">ArrangeStart X position</param>
        /// <param name="arrangeStartY">ArrangeStart Y position</param>
        /// <param name="remainAreaRect">Remaining area</param>
        /// <param name="toolbarLayout">Toolbar Layout</param>
        /// <param name="prevToolbarLayout">Previously visible Toolbar Layout</param>
        internal static void ArrangeToolbar(IView toolbarView, double width, double height, ref double arrangeStartX, ref double arrangeStartY, Rect remainAreaRect, IToolbarLayoutActions toolbarLayout, IToolbarLayoutActions? prevToolbarLayout)
        {
            // Places one toolbar and advances the shared ref offsets by its size. The caller must
            // therefore arrange toolbars in sequence with the same offset variables, and each
            // placement depends on the toolbars arranged before it. Every branch assigns x and y,
            // so the .Value reads at the end always find a value.
            double? x, y;
            double? arrangeWidth = 0, arrangeHeight = 0;
            var toolbarItem = toolbarLayout.GetImageEditorToolbar();
            // toolbarSize is the space the toolbar reserves in the layout, while measureSize is
            // what the view asks for. The End branches correct the position by the difference
            // between the two.
            var toolbarSize = toolbarLayout.GetToolbarSize();
            var prevToolbarItem = prevToolbarLayout?.GetImageEditorToolbar();
            Size measureSize = toolbarView.Measure(width, height);
            if (toolbarItem.Position == ToolbarPosition.Start)
            {
                // A Start toolbar sits at the current offsets. A horizontal one spans the width
                // left after earlier vertical toolbars and moves the Y offset down; a vertical one
                // spans the remaining height and moves the X offset right.
                x = arrangeStartX;
                y = arrangeStartY;
                if (toolbarItem.Orientation == ToolbarOrientation.Horizontal)
                {
                    arrangeStartY += toolbarSize;
                    arrangeWidth = width - arrangeStartX;
                    arrangeHeight = measureSize.Height;
                }
                else
                {
                    arrangeStartX += toolbarSize;
                    arrangeWidth = measureSize.Width;
                    arrangeHeight = height - arrangeStartY;
                }
            }
            else
            {
                if (toolbarItem.Orientation == ToolbarOrientation.Horizontal)
                {
                    // To set the X position to start from zero, when the vertical toolbar is arranged before horizontal toolbar
                    if (prevToolbarItem != null && prevToolbarItem.Orientation != ToolbarOrientation.Horizontal && prevToolbarItem.Position == ToolbarPosition.End)
                    {
                        // Only an End toolbar of the other orientation arranged just before resets
                        // X to 0. After a vertical End toolbar has advanced arrangeStartX, this
                        // horizontal End toolbar still starts at the left edge.
                        x = 0;
                    }
                    else
                    {
                        x = arrangeStartX;
                    }

                    // Aligns the toolbar's bottom to the end of its reserved space: the remaining
                    // height plus the offset, minus any measured height beyond the reserved size.
                    // For example, remaining height 500, offset 60, measured 60 and size 60 give y
                    // 560. With measured 100 and size 60, y is 520, and the extra 40 extends
                    // upward over the image area.
                    y = remainAreaRect.Height + arrangeStartY - (measureSize.Height - toolbarSize);
                    // The offset advances by toolbarSize, not by the measured height, so the next
                    // toolbar is placed after the reserved space only.
                    arrangeStartY += toolbarSize;
                    arrangeWidth = width - arrangeStartX;
                    arrangeHeight = measureSize.Height;
                }
                else
                {
                    // To set the Y position to start from zero, when the horizontal toolbar is arranged before vertical toolbar
                    if (prevToolbarItem != null && prevToolbarItem.Orientation != ToolbarOrientation.Vertical && prevToolbarItem.Position == ToolbarPosition.End)
                    {
                        // The mirror case: a horizontal End toolbar arranged just before resets Y
                        // to 0 for this vertical End toolbar.
                        y = 0;
                    }
                    else
                    {
                        y = arrangeStartY;
                    }

                    // Same alignment on the X axis for a vertical End toolbar: the remaining width
                    // plus the X offset, minus the measured width beyond the reserved size.
                    x = remainAreaRect.Width + arrangeStartX - (measureSize.Width - toolbarSize);
                    arrangeStartX += toolbarSize;
                    arrangeWidth = measureSize.Width;
                    arrangeHeight = height - arrangeStartY;
                }
            }

            // On its thin axis the toolbar gets the measured size; on its long axis it gets the
            // space left after the offsets.
            toolbarView.Arrange(new Rect(x.Value, y.Value, arrangeWidth.Value, arrangeHeight.Value));
        }

        /// <summary>
        /// Method to get the alignment value of syncfusion toolbar
        /// </summary>
        /// <param name="toolbarAlignment">Value of the toolbargrpupitem</param>
        /// <returns>alignment of syncfusion toolbar</returns>
        internal static ToolbarItemAlignment GetToolbarAlignment(ToolbarGroupItemAlignment toolbarAlignment)
        {
            // Center, and any other value, maps to Center.
            return toolbarAlignment switch
            {
                ToolbarGroupItemAlignment.Start => ToolbarItemAlignment.Start,
                ToolbarGroupItemAlignment.End => ToolbarItemAlignment.End,
                _ => ToolbarItemAlignment.Center,
            };
        }

        /// <summary>
        /// Method to get the orientation value of syncfusion toolbar from syncfusion toolbar settings
        /// </summary>
        /// <param name="itemsOrientation">Value of the orientation of syncfusion toolbaritem orientation</param>
        /// <returns>Orientation of syncfusion toolbar</returns>
        internal static Syncfusion.Maui.Toolbar.ToolbarOrientation GetToolbarItemsOrientation(ToolbarOrientation itemsOrientation)
        {
            // Any value other than the two named orientations falls back to Horizontal.
            return itemsOrientation switch
            {
                ToolbarOrientation.Horizontal => Syncfusion.Maui.Toolbar.ToolbarOrientation.Horizontal,
                ToolbarOrientation.Vertical => Syncfusion.Maui.Toolbar.ToolbarOrientation.Vertical,
                _ => Syncfusion.Maui.Toolbar.ToolbarOrientation.Horizontal,
            };
        }

        /// <summary>
        /// To get the string value from enum
        /// </summary>
        /// <param name="toolbarName">The name of the toolbar</param>
        /// <returns>ImageCropType</returns>
        internal static ImageCropType GetCropType(string toolbarName)
        {
            // Only "custom", "original", "ellipse", "circle" and "square" are matched. Any other
            // name, including ratio names such as "16:9", gives Free, the same result as "custom".
            return toolbarName switch
            {
                "custom" => ImageCropType.Free,
                "original" => ImageCropType.Original,
                "ellipse" => ImageCropType.Ellipse,
                "circle" => ImageCropType.Circle,
                "square" => ImageCropType.Square,
                _ => ImageCropType.Free,
            };
        }

        /// <summary>
        /// To intialize the default list of toolbar items for image editor
        /// </summary>
        /// <returns>List of ImageEditorToolbar</returns>
        internal static List<ImageEditorToolbar> InitializeToolbarItems()
        {
            // The header is first in the list and the footer second.
            return new List<ImageEditorToolbar>
            {
                CreateHeaderToolbar(),
                CreateFooterToolbar()
            };
        }

        /// <summary>
        /// To create toolbar item for header
        /// </summary>
        /// <returns>ImageEditorToolbar</returns>
        internal static ImageEditorToolbar CreateHeaderToolbar()
        {
            // Builds three groups from the "Undo", "Zoom" and "Save" name lists, aligned Start,
            // Center and End and added in that order. The toolbar is placed at the Start position
            // and named "Header" so it can be found by name.
            ImageEditorToolbar headerToolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> headerToolbarItems = new List<IImageEditorToolbarItem>();
            var undoToolbarGroupItem = new ImageEditorToolbarGroupItem();
            List<ImageEditorToolbarItem> undoToolitems = new List<ImageEditorToolbarItem>();
            AddItemsToToolbar("Undo", undoToolitems);
            undoToolbarGroupItem.Alignment = ToolbarGroupItemAlignment.Start;
            undoToolbarGroupItem.Items = undoToolitems;
            var zoomToolbarGroupItem = new ImageEditorToolbarGroupItem();
            List<ImageEditorToolbarItem> zoomToolitems = new List<ImageEditorToolbarItem>();
            AddItemsToToolbar("Zoom", zoomToolitems);
            zoomToolbarGroupItem.Alignment = ToolbarGroupItemAlignment.Center;
            zoomToolbarGroupItem.Items = zoomToolitems;
            var saveToolbarGroupItem = new ImageEditorToolbarGroupItem();
            List<ImageEditorToolbarItem> saveToolitems = new List<ImageEditorToolbarItem>();
            AddItemsToToolbar("Save", saveToolitems);
            saveToolbarGroupItem.Alignment = ToolbarGroupItemAlignment.End;
            saveToolbarGroupItem.Items = saveToolitems;
            headerToolbarItems.Add(undoToolbarGroupItem);
            headerToolbarItems.Add(zoomToolbarGroupItem);
            headerToolbarItems.Add(saveToolbarGroupItem);
            headerToolbar.ToolbarItems = headerToolbarItems;
            headerToolbar.Position = ToolbarPosition.Start;
            headerToolbar.Name = "Header";

            return headerToolbar;
        }

        /// <summary>
        /// To create toolbar item for footer
        /// </summary>
        /// <returns>ImageEditorToolbar</returns>
        internal static ImageEditorToolbar CreateFooterToolbar()
        {
            // The footer is placed at the End position, and its top-level items come from the
            // "Footer" name list.
            var footerToolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> toolbarItems = new List<IImageEditorToolbarItem>();
            footerToolbar.ToolbarItems = toolbarItems;
            footerToolbar.Position = ToolbarPosition.End;
            CreateFooterSubToolbars(toolbarItems);

            footerToolbar.Name = "Footer";
            return footerToolbar;
        }

        /// <summary>
        /// To create toolbar items for footer sub items
        /// </summary>
        /// <param name="toolbarItems">The toolbar items</param>
        internal static void CreateFooterSubToolbars(List<IImageEditorToolbarItem> toolbarItems)
        {
            // A null name list leaves the footer with no items.
            var toolbarNames = GetToolbarNameList("Footer");
            if (toolbarNames == null)
            {
                return;
            }

            foreach (var toolbarName in toolbarNames)
            {
                // Each item is added before its sub-toolbars are built. Names other than the five
                // below stay plain items with no sub-toolbars.
                var item = new ImageEditorToolbarItem() { Name = toolbarName };
                toolbarItems.Add(item);
                switch (toolbarName)
                {
                    case "Crop":
                        CreateCropToolbar(item);
                        break;
                    case "Shape":
                        CreateShapeToolbar(item);
                        break;
                    case "Text":
                        CreateTextToolbar(item);
                        break;
                    case "Pen":
                        CreatePenToolbar(item);
                        break;
                    case "Effects":
                        CreateEffectsToolbar(item);
                        break;
                }
            }
        }

        /// <summary>
        /// To create toolbar items for crop toolbar
        /// </summary>
        /// <param name="cropToolbarItem">The toolbar item</param>
        internal static void CreateCropToolbar(ImageEditorToolbarItem cropToolbarItem)
        {
            // Builds two sub-toolbars: one from the "Transform" list with tooltips, and one from
            // the "Crop" list without tooltips.
            var firstSubToolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> firstSubToolbarItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("Transform", firstSubToolbarItems);
            firstSubToolbar.ToolbarItems = firstSubToolbarItems;
            var secondSubToolbar = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> secondSubToolbarItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("Crop", secondSubToolbarItems, false);
            secondSubToolbar.ToolbarItems = secondSubToolbarItems;
            // The crop list is placed first in SubToolbars and the transform list second.
            var cropToolbarItems = new List<ImageEditorToolbar>() { secondSubToolbar, firstSubToolbar };
            cropToolbarItem.SubToolbars = cropToolbarItems;
        }

        /// <summary>
        /// To create toolbar items for shape annotations
        /// </summary>
        /// <param name="shapeToolbarItem">The toolbar item</param>
        internal static void CreateShapeToolbar(ImageEditorToolbarItem shapeToolbarItem)
        {
            var shapeToolbar = new ImageEditorToolbar();
            // SubToolbarOverlay is set to false here and on each nested item below that owns a
            // sub-toolbar.
            shapeToolbarItem.SubToolbarOverlay = false;
            List<IImageEditorToolbarItem> shapeToolbarItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("Shape", shapeToolbarItems, false);
            shapeToolbar.ToolbarItems = shapeToolbarItems;
            var shapeToolbars = new List<ImageEditorToolbar>() { shapeToolbar };
            shapeToolbarItem.SubToolbars = shapeToolbars;

            // One property toolbar is built from the "ShapeProperty" list, and the same list
            // instance is assigned as SubToolbars to every shape item.
            var shapePropertyToolbarItems = new ImageEditorToolbar();
            List<IImageEditorToolbarItem> shapeStrokeToolbarItems = new List<IImageEditorToolbarItem>();
            AddItemsToToolbar("ShapeProperty", shapeStrokeToolbarItems, true);
            shapePropertyToolbarItems.ToolbarItems = shapeStrokeToolbarItems;
            var shapeSubToolbars = new List<ImageEditorToolbar>() { shapePropertyToolbarItems };
            foreach (ImageEditorToolbarItem item in shapeToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>())
            {
                item.SubToolbars = shapeSubToolbars;
            }

            // If the property list holds a ShapeStrokeThickness item, it gets a one-item
            // sub-toolbar holding a slider with no tooltip. If it holds no such item, this step is
            // skipped.
            var toolItem = (ImageEditorToolbarItem?)shapePropertyToolbarItems.ToolbarItems.FirstOrDefault(i => i.Name == "ShapeStrokeThickness");
            if (toolItem != null)
            {
                toolItem.SubToolbarOverlay = false;
                var shapeStrokeWidthToolbarItems = new ImageEditorToolbar();
                List<IImageEditorToolbarItem> shapeStrokeWidthToolbarItem = new List<IImageEditorToolbarItem>() { new ImageEditorToolbarItem() { Name = "ShapeStrokeThicknessSlider", ShowTooltip = false } };
                shapeStrokeWidthToolbarItems.ToolbarItems = shapeStrokeWidthToolbarItem;
                var toolbarItems = new List<ImageEditorToolbar>() { shapeStrokeWidthToolbarItems };
                toolItem.SubToolbars = toolbarItems;
            }

            // The stroke colour item gets a palette sub-toolbar built from the "ShapeStrokeColor"
            // list, with tooltips shown.
            var shapeStrokeToolitem = (ImageEditorToolbarItem?)shapePropertyToolbarItems.ToolbarItems.FirstOrDefault(i => i.Name == "ShapeStrokeColor");
            if (shapeStrokeToolitem != null)
            {
                shapeStrokeToolitem.SubToolbarOverlay = false;
                var shapeStrokeColorPropertyToolbarItems = new ImageEditorToolbar();
                List<IImageEditorToolbarItem> shapeStrokePaletteItems = new List<IImageEditorToolbarItem>();
                AddItemsToToolbar("ShapeStrokeColor", shapeStrokePaletteItems, true);
                shapeStrokeColorPropertyToolbarItems.ToolbarItems = shapeStrokePaletteItems;
                var subToolbarItem = new List<ImageEditorToolbar>() { shapeStrokeColorPropertyToolbarItems };
                shapeStrokeToolitem.SubToolbars = subToolbarItem;
                // Inside that palette, the opacity item gets its own one-slider sub-toolbar. This
                // makes a chain: shape item, then property toolbar, then colour palette, then
                // opacity slider.
                var toolbarItem = (ImageEditorToolbarItem?)shapeStrokeColorPropertyToolbarItems.ToolbarItems.FirstOrDefault(i => i.Name == "ShapeStrokeOpacity");

                if (toolbarItem != null)
                {
                    toolbarItem.SubToolbarOverlay = false;
                    var shapeStrokeOpacityToolbarItems = new ImageEditorToolbar();
                    List<IImageEditorToolbarItem> shapeStrokeOpacityToolItem = new List<IImageEditorToolbarItem>() { new ImageEditorToolbarItem() { Name = "ShapeStrokeOpacitySlider", ShowTooltip = false } };
                    shapeStrokeOpacityToolbarItems.ToolbarItems = shapeStrokeOpacityToolItem;
                    var subToolbarItems = new List<ImageEditorToolbar>() { shapeStrokeOpacityToolbarItems };
                    toolbarItem.SubToolbars = subToolbarItems;
                }
            }
        }
    }
}
