/*
 * Builds and drives the desktop annotation toolbar. The constructor turns two key-to-glyph
 * dictionaries into views through AddItems, which keeps the main views in button properties, hides
 * the sub-option views and registers each one with the SfToolbar and with this toolbar's own item
 * collection. AnnotationsToolbar_Tapped dispatches on the tapped item's Name, switches the
 * viewer's AnnotationMode, and lazily creates, positions and toggles the drop-down panels and
 * palettes held on the shared CalvaRo instance. AnnotationsToolbar_Touch paints hover and press
 * feedback, and Icon_PropertyChanged re-anchors open panels when icons move. DisposeItem detaches
 * the handlers this class attached and drops its references.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Annotation tool bar for desktop, built on the Toolbar base. Its views live in
    /// ScrollableToolbar and are mirrored as ToolbarItem entries in Items. The drop-down panels and
    /// palettes it opens are stored as properties of the CalvaRo instance: this class creates each
    /// one on first use and reads it back on later taps.
    /// </summary>
    internal class AnnotationsToolbarViewDesktop : Toolbar
    {
        /// <summary>
        /// Viewer this toolbar drives. It is nullable because DisposeItem sets it to null at the
        /// very end, and the handlers guard their uses of it, so events that arrive after disposal
        /// fall through their null checks.
        /// </summary>
        private CalvaRo? pdfViewer;
        /// <summary>
        /// Keys for the toolbar entries. Each string is used four ways: as the dictionary key
        /// passed to AddItems, as the SfToolbarItem Name that AnnotationsToolbar_Tapped and
        /// Icon_PropertyChanged match on, as the resource key for the tooltip, and as the suffix of
        /// the automation id. Changing one value changes all four at once.
        /// </summary>
        private string textMarkupText = "TextMarkups";
        private string highlightText = "Highlight";
        private string underlineText = "Underline";
        private string strikeoutText = "Strikeout";
        private string squigglyText = "Squiggly";
        private string inkText = "Ink";
        private string inkEraserText = "InkEraser";
        private string freetextText = "FreeText";
        private string shapeText = "Shapes";
        private string squareText = "Square";
        private string circleText = "Circle";
        private string lineText = "Line";
        private string arrowText = "Arrow";
        private string polylineText = "Polyline";
        private string polygonText = "Polygon";
        private string cloudText = "Cloud";
        private string stampText = "Stamps";
        private string stickynoteText = "StickyNote";
        private string signatureText = "Signature";
        /// <summary>
        /// ColorPickerText and DeleteText are internal rather than private, so code elsewhere in
        /// the assembly can read the Name given to the colour picker and delete items.
        /// </summary>
        internal string ColorPickerText = "ColorPicker";
        private string thicknessText = "Thickness";
        internal string DeleteText = "Delete";
        private string stickyNoteIconsText = "StickyNoteIcons";
        private string closeText = "Close";
        private string fontSizeText = "FontSize";

        /// <summary>
        /// View of the toolbar item that received the last touch event. AnnotationsToolbar_Touch
        /// resets this view's background before it paints the next one, and DisposeItem clears it.
        /// </summary>
        Microsoft.Maui.Controls.View? iconView;
        /// <summary>
        /// References to the views AddItems creates, one per key, filled only for items added with
        /// both flags false. ClearButtonHighlights, the tap handler and Icon_PropertyChanged read
        /// them, and DisposeItem sets them all back to null. The Close item and the colour picker
        /// separator have no property.
        /// </summary>
        internal Microsoft.Maui.Controls.View? TextMarkupButton { get; set; }
        internal Microsoft.Maui.Controls.View? ShapeButton { get; set; }
        internal Microsoft.Maui.Controls.View? InkButton { get; set; }
        internal Microsoft.Maui.Controls.View? EraserButton { get; set; }
        internal Microsoft.Maui.Controls.View? FreeTextButton { get; set; }
        internal Microsoft.Maui.Controls.View? StickyNoteButton { get; set; }
        internal Microsoft.Maui.Controls.View? StickyNoteIconsButton { get; set; }
        internal Microsoft.Maui.Controls.View? ColorPickerButton { get; set; }
        internal Microsoft.Maui.Controls.View? ThicknessButton { get; set; }
        internal Microsoft.Maui.Controls.View? StampButton { get; set; }
        internal Microsoft.Maui.Controls.View? SignatureButton { get; set; }
        internal Microsoft.Maui.Controls.View? HighlightButton { get; set; }
        internal Microsoft.Maui.Controls.View? UnderlineButton { get; set; }
        internal Microsoft.Maui.Controls.View? StrikeoutButton { get; set; }
        internal Microsoft.Maui.Controls.View? SquigglyButton { get; set; }
        internal Microsoft.Maui.Controls.View? RectangleButton { get; set; }
        internal Microsoft.Maui.Controls.View? CircleButton { get; set; }
        internal Microsoft.Maui.Controls.View? LineButton { get; set; }
        internal Microsoft.Maui.Controls.View? ArrowButton { get; set; }
        internal Microsoft.Maui.Controls.View? PolylineButton { get; set; }
        internal Microsoft.Maui.Controls.View? PolygonButton { get; set; }
        internal Microsoft.Maui.Controls.View? CloudButton { get; set; }
        internal Microsoft.Maui.Controls.View? DeleteButton { get; set; }
        internal Microsoft.Maui.Controls.View? FreeTextFontSizeButton { get; set; }

        /// <summary>
        /// Takes the viewer and the Name used as the automation prefix. Items and ScrollableToolbar
        /// are created before AddItems runs because AddItems writes into both through
        /// null-conditional calls; with either one absent, the views would still be built but would
        /// silently not be added.
        /// </summary>
        internal AnnotationsToolbarViewDesktop(CalvaRo e, string i)
        {
            pdfViewer = e;
            // Name must be set before AddItems runs, because AddItems prefixes each view's
            // AutomationId and semantic description with it. An item with key Ink under Name N
            // gets the id NInk.
            Name = i;
            Items = new ToolbarItemCollection(this);
            this.ScrollableToolbar = new SfToolbar();
            // Each entry maps a key to a glyph name from ToolbarMaterialFontName. AddItems turns
            // each entry into one view and appends the views to ScrollableToolbar in the order the
            // dictionary enumerates them.
            Dictionary<string, string> AnnotationIconList = new ();
            AnnotationIconList.Add(textMarkupText, ToolbarMaterialFontName.TextMarkup);
            AnnotationIconList.Add(highlightText, ToolbarMaterialFontName.Highlight);
            AnnotationIconList.Add(underlineText, ToolbarMaterialFontName.Underline);
            AnnotationIconList.Add(strikeoutText, ToolbarMaterialFontName.StrikeThrough);
            AnnotationIconList.Add(squigglyText, ToolbarMaterialFontName.Squiggly);
            AnnotationIconList.Add(freetextText, ToolbarMaterialFontName.FreeText);
            AnnotationIconList.Add(inkText, ToolbarMaterialFontName.Ink);
            AnnotationIconList.Add(inkEraserText, ToolbarMaterialFontName.Eraser);
            AnnotationIconList.Add(shapeText, ToolbarMaterialFontName.Shape);
            AnnotationIconList.Add(squareText, ToolbarMaterialFontName.Rectangle);
            AnnotationIconList.Add(circleText, ToolbarMaterialFontName.Circle);
            AnnotationIconList.Add(lineText, ToolbarMaterialFontName.Line);
            AnnotationIconList.Add(arrowText, ToolbarMaterialFontName.Arrow);
            AnnotationIconList.Add(polylineText, ToolbarMaterialFontName.Polyline);
            AnnotationIconList.Add(polygonText, ToolbarMaterialFontName.Polygon);
            AnnotationIconList.Add(cloudText, ToolbarMaterialFontName.Cloud);
            AnnotationIconList.Add(stampText, ToolbarMaterialFontName.Stamp);
            AnnotationIconList.Add(stickynoteText, ToolbarMaterialFontName.Notes);
            AnnotationIconList.Add(signatureText, ToolbarMaterialFontName.Signature);
            // This entry is not a glyph. Its value Separator makes AddItems build a SeparatorView.
            // Its key is in the hidden set, so the separator starts invisible even though AddItems
            // first sets IsVisible true.
            AnnotationIconList.Add("ColorPickerSeparator", "Separator");
            AnnotationIconList.Add(ColorPickerText, ToolbarMaterialFontName.ColorPicker);
            // For the font size key the value is display text, not a glyph: AddItems passes 12px
            // to a ToolbarIconWithDropdownforZoomPercentage as its initial text.
            AnnotationIconList.Add(fontSizeText, "12px");
            AnnotationIconList.Add(thicknessText, ToolbarMaterialFontName.Thickness);
            AnnotationIconList.Add(stickyNoteIconsText, ToolbarMaterialFontName.StickyNoteIcons);
            AnnotationIconList.Add(DeleteText, ToolbarMaterialFontName.Delete);
            // With both flags false, every entry goes through the main branch of AddItems. Each
            // view is stored in its button property, subscribed to Icon_PropertyChanged and added
            // to ScrollableToolbar with no explicit alignment.
            AddItems(AnnotationIconList, false, false);
            Dictionary<string, string> DefaultToolbarList = new ();
            DefaultToolbarList.Add(closeText, ToolbarMaterialFontName.Close);
            // Close is added on its own with isFixedItems true. It is therefore End-aligned and,
            // unlike the main entries, is neither stored in a property nor watched by
            // Icon_PropertyChanged.
            AddItems(DefaultToolbarList, false, true);

            if (this.ScrollableToolbar != null)
            {
                ((Microsoft.Maui.Controls.Element)this.ScrollableToolbar).AutomationId = this.Name;
                // Starts with the viewer's desktop background colour. SetLiquidGlassEffect later
                // switches between this colour and Transparent.
                this.ScrollableToolbar.Background = pdfViewer.ToolbarDesktopBackgroundColor;
                // These three subscriptions are the ones DisposeItem removes. Any subscription
                // added here needs a matching removal there.
                this.ScrollableToolbar.Tapped += AnnotationsToolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction += AnnotationsToolbar_Touch;
                this.ScrollableToolbar.PropertyChanged += ScrollableToolbar_PropertyChanged;

                // Tooltip settings are shared only when the viewer has some; otherwise the
                // SfToolbar keeps the settings it already has.
                if (pdfViewer.TooltipSettings != null)
                {
                    this.ScrollableToolbar.ToolTipSettings = pdfViewer.TooltipSettings;
                }
            }
        }

        /// <summary>
        /// Keeps the top toolbar's annotation icon in step with this bar. When the IsVisible of
        /// ScrollableToolbar changes, the icon gets the pressed colour if both the secondary grid
        /// and the viewer's annotation bar are visible, and goes transparent otherwise. Changes to
        /// other properties are ignored.
        /// </summary>
        private void ScrollableToolbar_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                // The check reads the viewer's AnnotationsToolbarViewDesktop rather than this
                // instance. If the grid or that bar is hidden or absent, the else branch clears
                // the icon, provided the top toolbar and its icon exist.
                if (pdfViewer != null && pdfViewer.SecondaryToolbarGridViewDesktop != null && pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible &&
                    pdfViewer.AnnotationsToolbarViewDesktop != null && pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null && pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible)
                {
                    if (pdfViewer.TopToolbarDesktop != null && pdfViewer.TopToolbarDesktop.AnnotationIcon != null)
                    {
                        pdfViewer.TopToolbarDesktop.AnnotationIcon.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                }
                else if (pdfViewer != null && pdfViewer.TopToolbarDesktop != null && pdfViewer.TopToolbarDesktop.AnnotationIcon != null)
                {
                    pdfViewer.TopToolbarDesktop.AnnotationIcon.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                }
            }
        }

        /// <summary>
        /// Tears the toolbar down and must be the last call on this instance. Afterwards Items,
        /// ScrollableToolbar, FixedToolbar, OverlayToolbar, Name and pdfViewer are all null. The
        /// steps run in this order: event removal, overlay handler removal (which still needs
        /// pdfViewer), item cleanup for each bar, then nulling of the references.
        /// </summary>
        internal void DisposeItem()
        {
            if (this.ScrollableToolbar != null)
            {
                // Removes the three handlers the constructor added, so the SfToolbar no longer
                // calls back into this instance.
                this.ScrollableToolbar.Tapped -= AnnotationsToolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction -= AnnotationsToolbar_Touch;
                this.ScrollableToolbar.PropertyChanged -= ScrollableToolbar_PropertyChanged;
            }
            // Must run before pdfViewer is set to null at the end, because it reaches the viewer's
            // panels through that field to unhook the handlers the tap handler attached.
            CleanupOverlayLayoutEventHandlers();
            // CleanupToolbarItems strips each item's view and empties the list while the SfToolbar
            // still exists. The platform handler is disconnected and the bar disposed only after
            // that.
            CleanupToolbarItems(this.ScrollableToolbar?.Items);
            this.ScrollableToolbar?.Items?.Clear();
            this.ScrollableToolbar?.Children.Clear();
            this.ScrollableToolbar?.Clear();
            // The platform handler is disconnected before Dispose. The field is then set to null,
            // so the null-conditional steps that follow, and any later handler, skip this bar.
            this.ScrollableToolbar?.Handler?.DisconnectHandler();
            this.ScrollableToolbar?.Dispose();
            this.ScrollableToolbar = null;
            // The fixed and overlay bars get the same item cleanup. Each has its handler
            // disconnected, its items cleared and its reference dropped.
            CleanupToolbarItems(this.FixedToolbar?.Items);
            this.FixedToolbar?.Handler?.DisconnectHandler();
            this.FixedToolbar?.Items?.Clear();
            this.FixedToolbar?.Clear();
            this.FixedToolbar = null;
            CleanupToolbarItems(this.OverlayToolbar?.Items);
            this.OverlayToolbar?.Handler?.DisconnectHandler();
            this.OverlayToolbar?.Items?.Clear();
            this.OverlayToolbar?.Clear();
            this.OverlayToolbar = null;
            // FixedToolbarView only has its handler disconnected before the reference is dropped.
            this.FixedToolbarView?.Handler?.DisconnectHandler();
            this.FixedToolbarView = null;
            this.iconView = null;
            // ClearButtonHighlights null-checks each of these properties, so once they are
            // dropped, a call to it after disposal changes nothing.
            this.TextMarkupButton = null;
            this.ShapeButton = null;
            this.InkButton = null;
            this.EraserButton = null;
            this.FreeTextButton = null;
            this.StickyNoteButton = null;
            this.StickyNoteIconsButton = null;
            this.ColorPickerButton = null;
            this.ThicknessButton = null;
            this.StampButton = null;
            this.SignatureButton = null;
            this.HighlightButton = null;
            this.UnderlineButton = null;
            this.StrikeoutButton = null;
            this.SquigglyButton = null;
            this.RectangleButton = null;
            this.CircleButton = null;
            this.LineButton = null;
            this.ArrowButton = null;
            this.PolylineButton = null;
            this.PolygonButton = null;
            this.CloudButton = null;
            this.DeleteButton = null;
            this.FreeTextFontSizeButton = null;
            // Every item is disconnected; the Clear that follows empties the list.
            foreach (var item in this.Items?.toolbarItems ?? [])
            {
                item.View?.Handler?.DisconnectHandler();
            }
            // Items is this toolbar's own ToolbarItem list built by AddItems. The loop above
            // disconnects its views; the list is then cleared and the collection dropped.
            this.Items?.toolbarItems.Clear();
            this.Items = null;
            // Name and pdfViewer go last. With pdfViewer null, ChangeVisibility and the event
            // handlers skip all of their viewer work.
            this.Name = null;
            pdfViewer = null;
        }

        /// <summary>
        /// Strips one toolbar's item list. For each SfToolbarItem with a view, it unhooks
        /// Icon_PropertyChanged and the keyboard listeners, clears the binding context, disposes
        /// the item, disconnects the platform handler and drops the view. Entries of other types,
        /// or without a view, are left alone until the final Clear removes them all. A null list
        /// returns at once.
        /// </summary>
        private void CleanupToolbarItems(IList<BaseToolbarItem>? items)
        {
            if (items == null) return;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is SfToolbarItem toolbarItem)
                {
                    if (toolbarItem.View != null)
                    {
                        // Removing Icon_PropertyChanged from a view that never had it, such as the
                        // Close button, has no effect, so one loop serves every item.
                        toolbarItem.View.PropertyChanged -= Icon_PropertyChanged;
                        RemoveToolbarViewListeners(toolbarItem.View);
                        toolbarItem.View.BindingContext = null;
                        toolbarItem.DisposeToolBarItem();
                        // View is cleared last, because the handler disconnect on this line reads
                        // it through toolbarItem.View.
                        toolbarItem.View.Handler?.DisconnectHandler();
                        toolbarItem.View = null;
                    }
                }
            }

            // The list is emptied once every view has been stripped, so the toolbar keeps no
            // references to the removed items.
            items.Clear();
        }

        /// <summary>
        /// Removes keyboard listeners for the three icon types that have them. The first matching
        /// type in the chain wins, and any other view, such as a SeparatorView, passes through
        /// untouched.
        /// </summary>
        private void RemoveToolbarViewListeners(Microsoft.Maui.Controls.View? view)
        {
            if (view is ToolbarButtonIcon toolbarButtonIcon)
            {
                toolbarButtonIcon.RemoveKeyBoardListerner();
            }
            else if (view is ToolbarIconWithDropDown toolbarIconWithDropDown)
            {
                toolbarIconWithDropDown.RemoveKeyBoardListerner();
            }
            else if (view is ToolbarIconWithDropdownforZoomPercentage toolbarIconWithDropdownforZoomPercentage)
            {
                toolbarIconWithDropdownforZoomPercentage.RemoveKeyBoardListerner();
            }
        }

        /// <summary>
        /// Undoes the subscriptions the tap handler makes when it first builds each panel on the
        /// viewer. Each panel is null-checked because a panel that was never opened was never
        /// created, so it has nothing to unhook.
        /// </summary>
        private void CleanupOverlayLayoutEventHandlers()
        {
            if (this.pdfViewer?.TextMarkupListViewLayout != null)
            {
                this.pdfViewer.TextMarkupListViewLayout.IsLiquidGlassEffectEnabledChanged -= OnTextMarkupListViewLiquidGlassEffectChanged;
            }

            if (this.pdfViewer?.ShapeAnnotationListViewLayout != null)
            {
                this.pdfViewer.ShapeAnnotationListViewLayout.IsLiquidGlassEffectEnabledChanged -= OnShapeAnnotationListLiquidGlassEffectChanged;
            }

            if (this.pdfViewer?.StickyNoteIconListViewLayout != null)
            {
                this.pdfViewer.StickyNoteIconListViewLayout.IsLiquidGlassEffectEnabledChanged -= OnStickyNoteIconListViewLiquidGlassEffectChanged;
            }

            if (this.pdfViewer?.FontSizeListViewLayout != null)
            {
                this.pdfViewer.FontSizeListViewLayout.IsLiquidGlassEffectEnabledChanged -= OnFontSizeListViewLiquidGlassEffectChanged;
            }

            if (this.pdfViewer?.StampMoreOptionLayoutViewDesktop != null)
            {
                this.pdfViewer.StampMoreOptionLayoutViewDesktop.IsLiquidGlassEffectEnabledChanged -= OnStampMoreOptionToolbarLiquidGlassEffectChanged;
            }

            // The stamp menu carries two handlers, the glass-effect one and
            // StampMoreOptionLayoutViewDesktop_PropertyChanged, so both are removed.
            if (this.pdfViewer?.StampMoreOptionLayoutViewDesktop != null)
            {
                this.pdfViewer.StampMoreOptionLayoutViewDesktop.PropertyChanged -= StampMoreOptionLayoutViewDesktop_PropertyChanged;
            }
        }

        /// <summary>
        /// Turns key-to-glyph pairs into views and registers them. The view type depends on the
        /// entry: the value Separator gives a SeparatorView, the font size key a
        /// ToolbarIconWithDropdownforZoomPercentage, the keys in the long condition a
        /// ToolbarIconWithDropDown, and every other key a plain ToolbarButtonIcon. The flags decide
        /// how the view joins ScrollableToolbar: isFloatingItems takes precedence over
        /// isFixedItems, and with both false the view is also stored in its button property. Every
        /// view then gets its visibility, AutomationId and semantic description, and is wrapped in
        /// a ToolbarItem added to Items.
        /// </summary>
        internal void AddItems(Dictionary<string, string> itemDictonary, bool isFloatingItems, bool isFixedItems)
        {
            foreach (var item in itemDictonary)
            {
                Microsoft.Maui.Controls.View? view;
                if (item.Value.Equals("Separator"))
                {
                    // The separator's colour follows the viewer's primary separator colour when a
                    // viewer is present, and it gets 16 units of margin at the top and bottom.
                    view = new Syncfusion.Maui.Core.Internals.SeparatorView(true);
                    if (view is Syncfusion.Maui.Core.Internals.SeparatorView separator && this.pdfViewer != null)
                    {
                        separator.Color = this.pdfViewer.PrimaryToolbarViewDesktopSeparatorColor;
                    }
                    view.Margin = new Microsoft.Maui.Thickness(0, 16, 0, 16);
                    // This IsVisible true is overridden for the colour picker separator, whose key
                    // is in the hidden set checked further down.
                    view.IsVisible = true;
                }
                else if (item.Key.Equals(fontSizeText))
                {
                    // The font size key is tested before the long drop-down condition. This view
                    // gets no margin here; its width is fixed at 88 in the main branch below.
                    view = new ToolbarIconWithDropdownforZoomPercentage(item.Value, true);
                }
                else if (item.Key.Equals(textMarkupText) || item.Key.Equals(shapeText) || item.Key.Equals(stampText) ||
                    item.Key.Equals(signatureText) || item.Key.Equals(stickyNoteIconsText) || item.Key.Equals(ColorPickerText) ||
                    item.Key.Equals(thicknessText) || item.Key.Equals(highlightText) || item.Key.Equals(underlineText) ||
                    item.Key.Equals(strikeoutText) || item.Key.Equals(squigglyText) || item.Key.Equals(squareText) ||
                    item.Key.Equals(circleText) || item.Key.Equals(lineText) || item.Key.Equals(arrowText) ||
                    item.Key.Equals(polylineText) || item.Key.Equals(polygonText) || item.Key.Equals(cloudText))
                {
                    // Drop-down icons get 4 units of horizontal and 8 of vertical margin, the same
                    // as plain buttons.
                    view = new ToolbarIconWithDropDown(item.Value);
                    view.Margin = new Microsoft.Maui.Thickness(4, 8, 4, 8);
                }
                else
                {
                    view = new ToolbarButtonIcon(item.Value);
                    view.Margin = new Microsoft.Maui.Thickness(4, 8, 4, 8);
                }

                // Floating items are added Start-aligned and fixed items End-aligned. Neither path
                // stores the view in a property or attaches Icon_PropertyChanged, so these views
                // never trigger panel repositioning.
                if (isFloatingItems)
                {
                    string tooltipText = GetTooltipText(item.Key);
                    this.ScrollableToolbar?.Items?.Add(new SfToolbarItem { View = view, Name = item.Key, Alignment = ToolbarItemAlignment.Start, ToolTipText = tooltipText });
                }
                else if (isFixedItems)
                {
                    // Fixed items such as Close get End alignment. Their tooltip is resolved
                    // through GetTooltipText in the same way as other items.
                    string tooltipText = GetTooltipText(item.Key);
                    this.ScrollableToolbar?.Items?.Add(new SfToolbarItem { View = view, Name = item.Key, Alignment = ToolbarItemAlignment.End, ToolTipText = tooltipText });
                }
                else
                {
                    // Main branch. The key selects at most one property to hold the view, because
                    // the keys are distinct strings. Keys with no property, such as the colour
                    // picker separator, are still added to the bar.
                    if (item.Key.Equals(textMarkupText))
                    {
                        this.TextMarkupButton = view;
                    }

                    if (item.Key.Equals(freetextText))
                    {
                        this.FreeTextButton = view;
                    }

                    if (item.Key.Equals(inkText))
                    {
                        this.InkButton = view;
                    }

                    if (item.Key.Equals(inkEraserText))
                    {
                        this.EraserButton = view;
                    }

                    if (item.Key.Equals(shapeText))
                    {
                        this.ShapeButton = view;
                    }

                    if (item.Key.Equals(stampText))
                    {
                        this.StampButton = view;
                    }

                    if (item.Key.Equals(stickynoteText))
                    {
                        this.StickyNoteButton = view;
                    }

                    if (item.Key.Equals(signatureText))
                    {
                        this.SignatureButton = view;
                    }

                    if (item.Key.Equals(ColorPickerText))
                    {
                        this.ColorPickerButton = view;
                    }

                    if (item.Key.Equals(thicknessText))
                    {
                        this.ThicknessButton = view;
                    }

                    if (item.Key.Equals(stickyNoteIconsText))
                    {
                        this.StickyNoteIconsButton = view;
                    }

                    if (item.Key.Equals(highlightText))
                    {
                        this.HighlightButton = view;
                    }

                    if (item.Key.Equals(underlineText))
                    {
                        this.UnderlineButton = view;
                    }

                    if (item.Key.Equals(strikeoutText))
                    {
                        this.StrikeoutButton = view;
                    }

                    if (item.Key.Equals(squigglyText))
                    {
                        this.SquigglyButton = view;
                    }

                    if (item.Key.Equals(squareText))
                    {
                        this.RectangleButton = view;
                    }

                    if (item.Key.Equals(circleText))
                    {
                        this.CircleButton = view;
                    }

                    if (item.Key.Equals(lineText))
                    {
                        this.LineButton = view;
                    }

                    if (item.Key.Equals(arrowText))
                    {
                        this.ArrowButton = view;
                    }

                    if (item.Key.Equals(polylineText))
                    {
                        this.PolylineButton = view;
                    }

                    if (item.Key.Equals(polygonText))
                    {
                        this.PolygonButton = view;
                    }

                    if (item.Key.Equals(cloudText))
                    {
                        this.CloudButton = view;
                    }

                    if (item.Key.Equals(DeleteText))
                    {
                        this.DeleteButton = view;
                    }

                    // The font size view is the only item AddItems gives a fixed WidthRequest: 88
                    // units, set before it joins the bar.
                    if (item.Key.Equals(fontSizeText))
                    {
                        this.FreeTextFontSizeButton = view;
                        this.FreeTextFontSizeButton.WidthRequest = 88;
                    }

                    // Each view added here reports its property changes to Icon_PropertyChanged,
                    // so a change in an icon's position or size moves any open panel anchored to
                    // it.
                    view.PropertyChanged += Icon_PropertyChanged;
                    string tooltipText = GetTooltipText(item.Key);
                    // No Alignment is set, so the SfToolbarItem keeps its default alignment. The
                    // tooltip comes from GetTooltipText.
                    this.ScrollableToolbar?.Items?.Add(new SfToolbarItem { View = view, Name = item.Key, ToolTipText = tooltipText });
                }

                // Hidden set: the sub-option and context buttons start invisible, leaving
                // TextMarkups, FreeText, Ink, InkEraser, Shapes, Stamps, StickyNote, Signature and
                // Close visible on a new bar. Icon_PropertyChanged skips invisible sub-buttons
                // when it picks a panel anchor, so this initial state matters there too.
                if (item.Key.Equals(DeleteText) || item.Key.Equals(stickyNoteIconsText) ||
                    item.Key.Equals("ColorPickerSeparator") || item.Key.Equals(ColorPickerText) || item.Key.Equals(thicknessText) || item.Key.Equals(highlightText) ||
                    item.Key.Equals(underlineText) || item.Key.Equals(strikeoutText) || item.Key.Equals(squigglyText) || item.Key.Equals(squareText) ||
                    item.Key.Equals(circleText) || item.Key.Equals(lineText) || item.Key.Equals(arrowText) ||
                    item.Key.Equals(polylineText) || item.Key.Equals(polygonText) || item.Key.Equals(cloudText) || item.Key.Equals(fontSizeText))
                {
                    view.IsVisible = false;
                }

                // AutomationId and the semantic description share one value, Name followed by the
                // key. For example, a Name of AnnotationsBar and the key Delete give
                // AnnotationsBarDelete.
                string automationId = Name + item.Key;
                view.AutomationId = automationId;
                SemanticProperties.SetDescription(view, automationId);
                // Items gets its own ToolbarItem wrapper around the same view that
                // ScrollableToolbar holds, so both lists point at one view object. DisposeItem
                // clears both.
                var toolbarItem = new ToolbarItem(view, item.Key);
                this.Items?.AddExistingItem(toolbarItem);
            }
        }

        /// <summary>
        /// Returns the localized text for the key, or the key itself when the resource is missing
        /// or empty. For an unlocalized Ink entry, for example, the tooltip reads Ink.
        /// </summary>
        private string GetTooltipText(string key)
        {
            string? tooltip = CalvaRoResources.GetLocalizedString(key);
            if (string.IsNullOrEmpty(tooltip))
            {
                tooltip = key;
            }

            return tooltip;
        }

        /// <summary>
        /// Fires for any property change on a main-branch icon view, including layout changes to X
        /// and Width. It re-anchors panels under their buttons: a panel's left margin is the
        /// button's start edge plus the button's width minus the panel's nominal width, so the
        /// panel's right edge meets the button's right edge. The stamp, shape and text markup
        /// panels and the stamp lists move only while visible; the colour, thickness, font size,
        /// sticky note icon and signature positions are refreshed whether or not those panels are
        /// shown.
        /// </summary>
        private void Icon_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // isRtl is read once per event and applies to every panel below.
            bool isRtl = this.ScrollableToolbar != null && this.ScrollableToolbar.ToolbarLayout != null && this.ScrollableToolbar.ToolbarLayout.IsRTL;
            // The stamp menu is moved only while it is visible. It is aligned using
            // StampListViewToolbarWidth instead of the list width the other drop-downs use.
            if (this.pdfViewer != null && this.pdfViewer.StampMoreOptionLayoutViewDesktop != null && this.pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible)
            {
                var stampButton = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == stampText)?.View;
                // A button with X or Width not above 0 is treated as not yet measured and leaves
                // the margin unchanged. A button laid out at exactly X = 0 is skipped as well.
                if (stampButton != null && stampButton.X > 0 && stampButton.Width > 0)
                {
                    // Mirrored start edge. With ScrollableToolbar 1000 wide and the button at X
                    // 200 with width 40, RTL gives 1000 - 200 - 40 = 760, measured from the right;
                    // in LTR the value is simply 200.
                    double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - stampButton.X - stampButton.Width : stampButton.X;
                    this.pdfViewer.StampMoreOptionLayoutViewDesktop.Margin = new Microsoft.Maui.Thickness(xPosition + stampButton.Width - ToolbarConstants.StampListViewToolbarWidth, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                }
            }

            // The shape panel follows the first visible anchor in this order: the Shapes button,
            // then Rectangle, Circle, Line, Arrow, Polyline, Polygon and Cloud. If that visible
            // anchor has not been measured yet, the search ends without moving the panel.
            if (this.pdfViewer != null && this.pdfViewer.ShapeAnnotationListViewLayout != null && this.pdfViewer.ShapeAnnotationListViewLayout.IsVisible)
            {
                var shapeButton = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == shapeText)?.View;
                if (shapeButton != null && shapeButton.IsVisible)
                {
                    if (shapeButton.X > 0 && shapeButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - shapeButton.X - shapeButton.Width : shapeButton.X;
                        // Worked example in LTR: a button at X 200 with width 40 gives a left
                        // margin of 240 minus ListViewWidthDesktop, so a panel of exactly that
                        // width ends at 240, the button's right edge.
                        this.pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + shapeButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.RectangleButton != null && this.RectangleButton.IsVisible)
                {
                    if (this.RectangleButton.X > 0 && this.RectangleButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.RectangleButton.X - this.RectangleButton.Width : this.RectangleButton.X;
                        this.pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.RectangleButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.CircleButton != null && this.CircleButton.IsVisible)
                {
                    if (this.CircleButton.X > 0 && this.CircleButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.CircleButton.X - this.CircleButton.Width : this.CircleButton.X;
                        this.pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.CircleButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.LineButton != null && this.LineButton.IsVisible)
                {
                    if (this.LineButton.X > 0 && this.LineButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.LineButton.X - this.LineButton.Width : this.LineButton.X;
                        this.pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.LineButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.ArrowButton != null && this.ArrowButton.IsVisible)
                {
                    if (this.ArrowButton.X > 0 && this.ArrowButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.ArrowButton.X - this.ArrowButton.Width : this.ArrowButton.X;
                        this.pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.ArrowButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.PolylineButton != null && this.PolylineButton.IsVisible)
                {
                    if (this.PolylineButton.X > 0 && this.PolylineButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.PolylineButton.X - this.PolylineButton.Width : this.PolylineButton.X;
                        this.pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.PolylineButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.PolygonButton != null && this.PolygonButton.IsVisible)
                {
                    if (this.PolygonButton.X > 0 && this.PolygonButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.PolygonButton.X - this.PolygonButton.Width : this.PolygonButton.X;
                        this.pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.PolygonButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.CloudButton != null && this.CloudButton.IsVisible)
                {
                    if (this.CloudButton.X > 0 && this.CloudButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.CloudButton.X - this.CloudButton.Width : this.CloudButton.X;
                        this.pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.CloudButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
            }

            // Text markup panel anchors, in order: TextMarkups, then Underline, Highlight,
            // Strikeout and Squiggly. As with the shape panel, the first visible anchor decides
            // even if it is not yet measured.
            if (this.pdfViewer != null && this.pdfViewer.TextMarkupListViewLayout != null && this.pdfViewer.TextMarkupListViewLayout.IsVisible)
            {
                var textMarkupButton = this.pdfViewer.AnnotationsToolbarViewDesktop?.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == textMarkupText)?.View;
                if (textMarkupButton != null && textMarkupButton.IsVisible)
                {
                    if (textMarkupButton.X > 0 && textMarkupButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - textMarkupButton.X - textMarkupButton.Width : textMarkupButton.X;
                        this.pdfViewer.TextMarkupListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + textMarkupButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.UnderlineButton != null && this.UnderlineButton.IsVisible)
                {
                    if (this.UnderlineButton.X > 0 && this.UnderlineButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.UnderlineButton.X - this.UnderlineButton.Width : this.UnderlineButton.X;
                        this.pdfViewer.TextMarkupListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.UnderlineButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.HighlightButton != null && this.HighlightButton.IsVisible)
                {
                    if (this.HighlightButton.X > 0 && this.HighlightButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.HighlightButton.X - this.HighlightButton.Width : this.HighlightButton.X;
                        this.pdfViewer.TextMarkupListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.HighlightButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.StrikeoutButton != null && this.StrikeoutButton.IsVisible)
                {
                    if (this.StrikeoutButton.X > 0 && this.StrikeoutButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.StrikeoutButton.X - this.StrikeoutButton.Width : this.StrikeoutButton.X;
                        this.pdfViewer.TextMarkupListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.StrikeoutButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
                else if (this.SquigglyButton != null && this.SquigglyButton.IsVisible)
                {
                    if (this.SquigglyButton.X > 0 && this.SquigglyButton.Width > 0)
                    {
                        double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - this.SquigglyButton.X - this.SquigglyButton.Width : this.SquigglyButton.X;
                        this.pdfViewer.TextMarkupListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + this.SquigglyButton.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
            }

            // The custom stamp list sits just after the stamp menu. Its left margin is the menu's
            // left margin plus the menu's width, for example 300 + 180 = 480, and its top is 47
            // units below the shared top margin. The standard stamp list below uses 5.
            if (this.pdfViewer != null && this.pdfViewer.CustomStampListView != null && this.pdfViewer.StampMoreOptionLayoutViewDesktop != null && this.pdfViewer.CustomStampListView.IsVisible)
            {
                this.pdfViewer.CustomStampListView.Margin = new Microsoft.Maui.Thickness(this.pdfViewer.StampMoreOptionLayoutViewDesktop.Margin.Left + this.pdfViewer.StampMoreOptionLayoutViewDesktop.Width, ToolbarConstants.ListViewToolbarTopMargin + 47, 0, 0);
            }

            if (this.pdfViewer != null && this.pdfViewer.StandardStampListView != null && this.pdfViewer.StampMoreOptionLayoutViewDesktop != null && this.pdfViewer.StandardStampListView.IsVisible)
            {
                this.pdfViewer.StandardStampListView.Margin = new Microsoft.Maui.Thickness(this.pdfViewer.StampMoreOptionLayoutViewDesktop.Margin.Left + this.pdfViewer.StampMoreOptionLayoutViewDesktop.Width, ToolbarConstants.ListViewToolbarTopMargin + 5, 0, 0);
            }

            // The signature dialog is placed whenever the Signature button is measured, visible or
            // not, by calling the viewer's SetSignatureListDialogMargin with the button's outer
            // edge minus SignatureViewWidthDesktop.
            var signatureButton = this.pdfViewer?.AnnotationsToolbarViewDesktop?.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == signatureText)?.View;
            if (signatureButton != null && signatureButton.X > 0 && signatureButton.Width > 0)
            {
                double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - signatureButton.X - signatureButton.Width : signatureButton.X;
                this.pdfViewer?.SetSignatureListDialogMargin(xPosition + signatureButton.Width - ToolbarConstants.SignatureViewWidthDesktop);
            }

            // All four palettes share the colour picker anchor and the ColorPickerDesktop width,
            // so whichever palette the tap handler shows appears in the same place. Each palette
            // is moved only if the viewer has already created it.
            var colorPickerButton = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == ColorPickerText)?.View;
            if (colorPickerButton != null && colorPickerButton.X > 0 && colorPickerButton.Width > 0)
            {
                if (this.pdfViewer != null && this.pdfViewer.ColorPalette != null)
                {
                    double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - colorPickerButton.X - colorPickerButton.Width : colorPickerButton.X;
                    this.pdfViewer.ColorPalette.Margin = new Microsoft.Maui.Thickness(xPosition + colorPickerButton.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                }

                if (this.pdfViewer != null && this.pdfViewer.FreeTextColorPalette != null)
                {
                    double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - colorPickerButton.X - colorPickerButton.Width : colorPickerButton.X;
                    this.pdfViewer.FreeTextColorPalette.Margin = new Microsoft.Maui.Thickness(xPosition + colorPickerButton.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                }

                if (this.pdfViewer != null && this.pdfViewer.StrokeAndFillColorPalette != null)
                {
                    double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - colorPickerButton.X - colorPickerButton.Width : colorPickerButton.X;
                    this.pdfViewer.StrokeAndFillColorPalette.Margin = new Microsoft.Maui.Thickness(xPosition + colorPickerButton.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                }

                if (this.pdfViewer != null && this.pdfViewer.OpacityPalette != null)
                {
                    double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - colorPickerButton.X - colorPickerButton.Width : colorPickerButton.X;
                    this.pdfViewer.OpacityPalette.Margin = new Microsoft.Maui.Thickness(xPosition + colorPickerButton.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                }
            }

            // The thickness palette also uses ColorPickerDesktop as its alignment width.
            var thicknessButton = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == thicknessText)?.View;
            if (thicknessButton != null && thicknessButton.X > 0 && thicknessButton.Width > 0 && this.pdfViewer != null && this.pdfViewer.ThicknessPalette != null)
            {
                double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - thicknessButton.X - thicknessButton.Width : thicknessButton.X;
                this.pdfViewer.ThicknessPalette.Margin = new Microsoft.Maui.Thickness(xPosition + thicknessButton.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
            }

            // The font size and sticky note icon panels use their own width constants,
            // FontSizeListView and StickyNoteIconListView. These are the same constants their
            // WidthRequest is set from when the tap handler builds them.
            var fontSizeButton = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == fontSizeText)?.View;
            if (fontSizeButton != null && fontSizeButton.X > 0 && fontSizeButton.Width > 0 && this.pdfViewer != null && this.pdfViewer.FontSizeListViewLayout != null)
            {
                double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - fontSizeButton.X - fontSizeButton.Width : fontSizeButton.X;
                this.pdfViewer.FontSizeListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + fontSizeButton.Width - ToolbarConstants.FontSizeListView, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
            }

            var stickyNoteIconsButton = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == stickyNoteIconsText)?.View;
            if (stickyNoteIconsButton != null && stickyNoteIconsButton.X > 0 && stickyNoteIconsButton.Width > 0 && this.pdfViewer != null && this.pdfViewer.StickyNoteIconListViewLayout != null)
            {
                double xPosition = isRtl && this.ScrollableToolbar != null ? this.ScrollableToolbar.Width - stickyNoteIconsButton.X - stickyNoteIconsButton.Width : stickyNoteIconsButton.X;
                this.pdfViewer.StickyNoteIconListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + stickyNoteIconsButton.Width - ToolbarConstants.StickyNoteIconListView, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
            }
        }

        /// <summary>
        /// Gives pointer feedback on the bar. Each event first returns the previously touched view
        /// to transparent, then paints the new one: Pressed gives the pressed colour, Entered the
        /// hover colour, and Cancelled or Exited transparent; any other action leaves the view as
        /// the reset left it. For example, hovering over A paints A hovered; pressing A resets it
        /// and then paints it pressed; moving to B clears A and hovers B. Views with a Style are
        /// never repainted here.
        /// </summary>
        private void AnnotationsToolbar_Touch(object? sender, ToolbarItemTouchInteractionEventArgs e)
        {
            // Resetting the previous view on every event means at most one icon holds a colour
            // painted by this handler at any time.
            if (this.iconView != null)
            {
                var preIconView = this.iconView;
                if (preIconView != null && preIconView.Style == null)
                {
                    this.iconView.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                }
            }

            // A null ToolbarItem or View leaves iconView null, so the next event skips the reset.
            this.iconView = e?.ToolbarItem?.View;

            if (this.iconView != null && this.iconView.IsEnabled && e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && pdfViewer != null)
            {
                var iconBackground = this.iconView;
                if (iconBackground != null && iconBackground.Style == null)
                {
                    this.iconView.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                }
            }
            else if (this.iconView != null && this.iconView.IsEnabled && e != null && e.PointerActions == ToolbarItemPointerActions.Entered)
            {
                if (pdfViewer != null)
                {
                    var iconBackground = this.iconView;
                    if (iconBackground != null && iconBackground.Style == null)
                    {
                        this.iconView.Background = pdfViewer.DesktopToolbarIconIsHoveredColor;
                    }
                }
            }
            else if (this.iconView != null && e != null && (e.PointerActions == ToolbarItemPointerActions.Cancelled || e.PointerActions == ToolbarItemPointerActions.Exited))
            {
                // Exit and cancel reset the view even when it is disabled, unlike Pressed and
                // Entered, which require IsEnabled. A view that became disabled while hovered is
                // therefore still cleared.
                var iconBackground = this.iconView;
                if (iconBackground != null && iconBackground.Style == null)
                {
                    this.iconView.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                }
            }

            // Every touch event ends by calling the viewer's FocusPDFViewer, whatever the action
            // was.
            pdfViewer?.FocusPDFViewer();
        }

        /// <summary>
        /// Central tap dispatcher. The tapped item's Name, which AddItems set from the dictionary
        /// key, selects one branch. Mode tools (FreeText, Ink, InkEraser, StickyNote) toggle
        /// AnnotationMode and show their secondary toolbar. List tools (text markups, shapes,
        /// stamps, font size, sticky note icons) build their panel on the first tap and toggle it
        /// on later taps. Palette tools toggle the palette that matches the current mode or
        /// selection. Unless a branch returns early, the handler ends by calling Focus on the
        /// viewer.
        /// </summary>
        private void AnnotationsToolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            string? key = e.NewToolbarItem?.Name;
            bool isRtl = this.ScrollableToolbar != null && this.ScrollableToolbar.ToolbarLayout != null && this.ScrollableToolbar.ToolbarLayout.IsRTL;
            // xPosition is the tapped view's start edge, mirrored for RTL as toolbar width minus X
            // minus width. It stays 0 when the view or the toolbar is missing, and every panel
            // margin below is built from it.
            double xPosition = 0;
            if (e?.NewToolbarItem?.View != null && this.ScrollableToolbar != null)
            {
                xPosition = isRtl ? this.ScrollableToolbar.Width - e.NewToolbarItem.View.X - e.NewToolbarItem.View.Width : e.NewToolbarItem.View.X;
            }
            // Items without a Name, and taps on a disposed toolbar with no viewer, end here.
            if (key == null || pdfViewer == null) return;
            if(e?.NewToolbarItem?.View != null)
            {
                // The key is passed to SetAccessibility on the tapped view before any branch runs.
                e.NewToolbarItem.View.SetAccessibility(key);
            }
            // TextMarkups opens the list. Highlight, Underline, Strikeout and Squiggly turn their
            // mode off when it is already on; otherwise all five share the panel toggle that
            // follows.
            if (key.Equals(textMarkupText) || key.Equals(highlightText) || key.Equals(underlineText) || key.Equals(strikeoutText) || key.Equals(squigglyText))
            {
                if (e?.NewToolbarItem?.View != null)
                {
                    // If an annotation is selected, its edit toolbar is closed first by calling
                    // OpenOrCloseAnnotationEditToolbar with false.
                    if (pdfViewer.SelectedAnnotation != null)
                    {
                        (pdfViewer as CalvaRo)?.OpenOrCloseAnnotationEditToolbar(pdfViewer.SelectedAnnotation, false);
                    }

                    // A second tap on the active markup turns it off: highlights are cleared, the
                    // mode becomes None, the panel is hidden, and the early return also skips the
                    // final Focus call. For example, tapping Highlight while AnnotationMode is
                    // Highlight ends here, while tapping Underline in that state falls through and
                    // toggles the panel.
                    if ((key.Equals(highlightText) && pdfViewer.AnnotationMode == AnnotationMode.Highlight) ||
                        (key.Equals(underlineText) && pdfViewer.AnnotationMode == AnnotationMode.Underline) ||
                        (key.Equals(strikeoutText) && pdfViewer.AnnotationMode == AnnotationMode.StrikeOut) ||
                        (key.Equals(squigglyText) && pdfViewer.AnnotationMode == AnnotationMode.Squiggly))
                    {
                        this.ClearButtonHighlights();
                        pdfViewer.AnnotationMode = AnnotationMode.None;
                        if (pdfViewer.TextMarkupListViewLayout != null && pdfViewer.TextMarkupListViewLayout.IsVisible)
                        {
                            pdfViewer.TextMarkupListViewLayout.IsVisible = false;
                        }

                        return;
                    }
                    // Tapping the TextMarkups button resets the mode to None before the panel
                    // toggles, so opening the list this way leaves no markup active.
                    if (key.Equals(textMarkupText))
                    {
                        this.ClearButtonHighlights();
                        pdfViewer.AnnotationMode = AnnotationMode.None;
                    }

                    // The list view and its layout host are created separately: the view once, and
                    // the layout on the first tap, which is when its size, colours, glass handler
                    // and parent are set.
                    if (pdfViewer.TextMarkupAnnotationListView == null)
                    {
                        pdfViewer.TextMarkupAnnotationListView = new(pdfViewer);
                    }

                    if (pdfViewer.TextMarkupListViewLayout == null)
                    {
                        // Other overlays are closed before the panel is built. The new layout is
                        // visible as soon as it is created, so the first tap shows it.
                        pdfViewer.CloseOverlayToolbar(false);
                        pdfViewer.TextMarkupListViewLayout = new MoreOptionToolbarLayout();
                        pdfViewer.TextMarkupListViewLayout.Background = pdfViewer.TextMarkupAnnotationListViewBackgroundColor;
                        // View is non-null here because this whole block sits inside the View
                        // check above. For a button at X 200 with width 40 in LTR, the left margin
                        // is 240 minus ListViewWidthDesktop.
                        pdfViewer.TextMarkupListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                        pdfViewer.TextMarkupListViewLayout.WidthRequest = ToolbarConstants.ListViewWidthDesktop;
                        pdfViewer.TextMarkupListViewLayout.HeightRequest = 178;
                        pdfViewer.TextMarkupListViewLayout.VerticalOptions = LayoutOptions.Start;
                        pdfViewer.TextMarkupListViewLayout.HorizontalOptions = LayoutOptions.Start;
                        // The glass handler is attached before SetLiquidGlassEffect, so if
                        // applying the viewer's current setting raises
                        // IsLiquidGlassEffectEnabledChanged, the handler already sees that first
                        // change. CleanupOverlayLayoutEventHandlers removes it during disposal.
                        pdfViewer.TextMarkupListViewLayout.IsLiquidGlassEffectEnabledChanged += OnTextMarkupListViewLiquidGlassEffectChanged;
                        pdfViewer.TextMarkupListViewLayout.SetLiquidGlassEffect(pdfViewer.EnableLiquidGlassEffect);
                        pdfViewer.TextMarkupListViewLayout.Content = pdfViewer.TextMarkupAnnotationListView.ScrollableToolbar;
                        // The panel is added to the viewer's Children, so it belongs to the
                        // viewer's layout rather than to this bar. Later taps only re-anchor it
                        // and flip its IsVisible.
                        pdfViewer.Children.Add(pdfViewer.TextMarkupListViewLayout);
                        pdfViewer.TextMarkupAnnotationListView.DisappearHighlight();
                    }
                    else
                    {
                        // Later taps re-anchor the panel to whichever markup button was tapped,
                        // then flip its visibility. Showing it also closes other overlays first
                        // and calls DisappearHighlight on the list.
                        pdfViewer.TextMarkupListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                        if (pdfViewer.TextMarkupListViewLayout.IsVisible)
                        {
                            pdfViewer.TextMarkupListViewLayout.IsVisible = false;
                        }
                        else
                        {
                            pdfViewer.CloseOverlayToolbar(false);
                            pdfViewer.TextMarkupListViewLayout.IsVisible = true;
                            pdfViewer.TextMarkupAnnotationListView.DisappearHighlight();
                        }
                    }
                }
            }
            else if (key.Equals(freetextText))
            {
                // FreeText, Ink, InkEraser and StickyNote share one pattern. The secondary toolbar
                // is created on first use and added to the viewer's Toolbars, button highlights
                // are cleared, then AnnotationMode is toggled. Turning a mode on renders the
                // secondary toolbar and shows a localized toast, with an English fallback when the
                // resource is missing; turning it off only sets None.
                if (pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop == null)
                {
                    pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop = new FreeTextSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                    pdfViewer.Toolbars?.Add(pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop);
                }

                this.ClearButtonHighlights();
                if (pdfViewer.AnnotationMode == AnnotationMode.FreeText)
                {
                    pdfViewer.AnnotationMode = AnnotationMode.None;
                }
                else
                {
                    pdfViewer.AnnotationMode = AnnotationMode.FreeText;
                    // RenderToolbarView is called with true only when the mode is switched on.
                    pdfViewer.RenderToolbarView(pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("AddFreeTextToastMessage") ?? "Tap to add a free text");
                    var fontSizeDropdown = pdfViewer?.FreeTextSecondaryAnnotationToolbarViewDesktop?.FreeTextFontSizeButton as ToolbarIconWithDropdownforZoomPercentage;
                    if (fontSizeDropdown != null)
                    {
                        // The font size label shows the configured free text size with a px
                        // suffix, so 16 becomes 16px. If any link in the settings chain is null,
                        // the concatenation yields just px.
                        fontSizeDropdown.TextLabel.Text = pdfViewer?.AnnotationSettings?.FreeText?.FontSize.ToString() + "px";
                    }
                }
            }
            else if (key.Equals(inkText))
            {
                if (pdfViewer.InkSecondaryAnnotationToolbarViewDesktop == null)
                {
                    pdfViewer.InkSecondaryAnnotationToolbarViewDesktop = new InkSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                    pdfViewer.Toolbars?.Add(pdfViewer.InkSecondaryAnnotationToolbarViewDesktop);
                }

                this.ClearButtonHighlights();
                if (pdfViewer.AnnotationMode == AnnotationMode.Ink)
                {
                    pdfViewer.AnnotationMode = AnnotationMode.None;
                }
                else
                {
                    pdfViewer.AnnotationMode = AnnotationMode.Ink;
                    pdfViewer.RenderToolbarView(pdfViewer.InkSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("DrawInkToastMessage") ?? "Drag to draw an ink");
                }
            }
            else if (key.Equals(inkEraserText))
            {
                if (pdfViewer.EraserSecondaryAnnotationToolbarViewDesktop == null)
                {
                    pdfViewer.EraserSecondaryAnnotationToolbarViewDesktop = new EraserSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                    pdfViewer.Toolbars?.Add(pdfViewer.EraserSecondaryAnnotationToolbarViewDesktop);
                }

                this.ClearButtonHighlights();
                if (pdfViewer.AnnotationMode == AnnotationMode.InkEraser)
                {
                    pdfViewer.AnnotationMode = AnnotationMode.None;
                }
                else
                {
                    pdfViewer.AnnotationMode = AnnotationMode.InkEraser;
                    pdfViewer.RenderToolbarView(pdfViewer.EraserSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("EraseInkToastMessage") ?? "Drag over an ink to erase it");
                }
            }
            else if (key.Equals(shapeText) || key.Equals(squareText) || key.Equals(circleText) || key.Equals(lineText) ||
                key.Equals(arrowText) || key.Equals(polylineText) || key.Equals(polygonText) || key.Equals(cloudText))
            {
                // Shapes follow the text markup flow. The selected annotation's edit toolbar is
                // closed, a second tap on the active shape turns it off, the Shapes button resets
                // the mode, and then the shared shape panel is built or toggled.
                if (pdfViewer.SelectedAnnotation != null)
                {
                    (pdfViewer as CalvaRo)?.OpenOrCloseAnnotationEditToolbar(pdfViewer.SelectedAnnotation, false);
                }

                // A second tap on the active shape ends here. It hides the panel and skips the
                // final Focus call.
                if ((key.Equals(squareText) && pdfViewer.AnnotationMode == AnnotationMode.Square) ||
                    (key.Equals(circleText) && pdfViewer.AnnotationMode == AnnotationMode.Circle) ||
                    (key.Equals(lineText) && pdfViewer.AnnotationMode == AnnotationMode.Line) ||
                    (key.Equals(arrowText) && pdfViewer.AnnotationMode == AnnotationMode.Arrow) ||
                    (key.Equals(polylineText) && pdfViewer.AnnotationMode == AnnotationMode.Polyline) ||
                    (key.Equals(polygonText) && pdfViewer.AnnotationMode == AnnotationMode.Polygon) ||
                    (key.Equals(cloudText) && pdfViewer.AnnotationMode == AnnotationMode.Polygon))
                {
                    this.ClearButtonHighlights();
                    pdfViewer.AnnotationMode = AnnotationMode.None;
                    if (pdfViewer.ShapeAnnotationListViewLayout != null && pdfViewer.ShapeAnnotationListViewLayout.IsVisible)
                    {
                        pdfViewer.ShapeAnnotationListViewLayout.IsVisible = false;
                    }

                    return;
                }
                if (key.Equals(shapeText))
                {
                    this.ClearButtonHighlights();
                    pdfViewer.AnnotationMode = AnnotationMode.None;
                }

                if (pdfViewer.ShapeAnnotationListView == null)
                {
                    pdfViewer.ShapeAnnotationListView = new(pdfViewer);
                }

                // The shape panel's first margin is set only when the tapped view exists. The
                // panel is 300 units tall, compared with 178 for the markup panel.
                if (pdfViewer.ShapeAnnotationListViewLayout == null)
                {
                    pdfViewer.CloseOverlayToolbar(false);
                    pdfViewer.ShapeAnnotationListViewLayout = new MoreOptionToolbarLayout();
                    pdfViewer.ShapeAnnotationListViewLayout.Background = pdfViewer.ShapeAnnotationListViewBackgroundColor;
                    if (e?.NewToolbarItem?.View != null)
                    {
                        pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                    pdfViewer.ShapeAnnotationListViewLayout.WidthRequest = ToolbarConstants.ListViewWidthDesktop;
                    pdfViewer.ShapeAnnotationListViewLayout.HeightRequest = 300;
                    pdfViewer.ShapeAnnotationListViewLayout.VerticalOptions = LayoutOptions.Start;
                    pdfViewer.ShapeAnnotationListViewLayout.HorizontalOptions = LayoutOptions.Start;
                    pdfViewer.ShapeAnnotationListViewLayout.IsLiquidGlassEffectEnabledChanged += OnShapeAnnotationListLiquidGlassEffectChanged;
                    pdfViewer.ShapeAnnotationListViewLayout.SetLiquidGlassEffect(pdfViewer.EnableLiquidGlassEffect);
                    pdfViewer.ShapeAnnotationListViewLayout.Content = pdfViewer.ShapeAnnotationListView.ScrollableToolbar;
                    pdfViewer.Children.Add(pdfViewer.ShapeAnnotationListViewLayout);
                    pdfViewer.ShapeAnnotationListView.DisappearHighlight();
                }
                else
                {
                    // In this branch the visibility toggle runs before the margin update, so the
                    // panel ends up anchored to the tapped button whether it was shown or hidden.
                    if (pdfViewer.ShapeAnnotationListViewLayout.IsVisible)
                    {
                        pdfViewer.ShapeAnnotationListViewLayout.IsVisible = false;
                    }
                    else
                    {
                        pdfViewer.CloseOverlayToolbar(false);
                        pdfViewer.ShapeAnnotationListViewLayout.IsVisible = true;
                        pdfViewer.ShapeAnnotationListView.DisappearHighlight();
                    }
                    if (e?.NewToolbarItem?.View != null)
                    {
                        pdfViewer.ShapeAnnotationListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
            }
            else if (pdfViewer != null && key.Equals(stampText))
            {
                // Stamps: highlights are cleared, both stamp lists are created with the viewer's
                // glass setting if absent, CreateCustomStampDialog is called on every tap, and any
                // selected annotation's edit toolbar is closed. The mode is set to None before the
                // stamp menu is built or toggled.
                this.ClearButtonHighlights();
                if (pdfViewer.StandardStampListView == null)
                {
                    pdfViewer.StandardStampListView = new(pdfViewer);
                    pdfViewer.StandardStampListView.SetLiquidGlassEffect(pdfViewer.EnableLiquidGlassEffect);
                }

                if (pdfViewer.CustomStampListView == null)
                {
                    pdfViewer.CustomStampListView = new(pdfViewer);
                    pdfViewer.CustomStampListView.SetLiquidGlassEffect(pdfViewer.EnableLiquidGlassEffect);
                }

                pdfViewer.CreateCustomStampDialog();
                if (pdfViewer.SelectedAnnotation != null)
                {
                    (pdfViewer as CalvaRo)?.OpenOrCloseAnnotationEditToolbar(pdfViewer.SelectedAnnotation, false);
                }

                pdfViewer.AnnotationMode = AnnotationMode.None;
                if (pdfViewer.StampContextMenu == null)
                {
                    pdfViewer.StampContextMenu = new(pdfViewer);
                }

                if (pdfViewer.StampMoreOptionLayoutViewDesktop == null)
                {
                    // The menu panel is built only when the context menu already has toolbar
                    // items. Otherwise nothing is shown, and because the layout stays null, the
                    // next tap tries again.
                    if (pdfViewer?.StampContextMenu?.ScrollableToolbar?.Items != null)
                    {
                        pdfViewer.CloseOverlayToolbar(false);
                        pdfViewer.StampMoreOptionLayoutViewDesktop = new MoreOptionToolbarLayout();
                        pdfViewer.StampMoreOptionLayoutViewDesktop.Background = pdfViewer.StampContextMenuBackgroundColor;
                        // The width comes from StampListViewToolbarWidth, the same constant
                        // Icon_PropertyChanged uses to align this panel. No Margin is set here;
                        // the only Margin this class gives the panel is set in
                        // Icon_PropertyChanged.
                        pdfViewer.StampMoreOptionLayoutViewDesktop.WidthRequest = ToolbarConstants.StampListViewToolbarWidth;
                        pdfViewer.StampMoreOptionLayoutViewDesktop.HeightRequest = 144;
                        pdfViewer.StampMoreOptionLayoutViewDesktop.VerticalOptions = LayoutOptions.Start;
                        pdfViewer.StampMoreOptionLayoutViewDesktop.HorizontalOptions = LayoutOptions.Start;
                        pdfViewer.StampMoreOptionLayoutViewDesktop.IsLiquidGlassEffectEnabledChanged += OnStampMoreOptionToolbarLiquidGlassEffectChanged;
                        pdfViewer.StampMoreOptionLayoutViewDesktop.SetLiquidGlassEffect(pdfViewer.EnableLiquidGlassEffect);
                        pdfViewer.StampMoreOptionLayoutViewDesktop.Content = pdfViewer.StampContextMenu.ScrollableToolbar;
                        pdfViewer.Children.Add(pdfViewer.StampMoreOptionLayoutViewDesktop);
                        pdfViewer.StampContextMenu.DisappearHighlight();
                        // PropertyChanged on the panel drives
                        // StampMoreOptionLayoutViewDesktop_PropertyChanged, which keeps the Stamps
                        // button painted pressed while the panel is visible.
                        pdfViewer.StampMoreOptionLayoutViewDesktop.PropertyChanged += StampMoreOptionLayoutViewDesktop_PropertyChanged;
                    }
                }
                else
                {
                    if (e?.NewToolbarItem?.View != null)
                    {
                        // Hiding the menu also hides both stamp lists, but only when both exist.
                        // Showing it shows only the menu.
                        if (pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible)
                        {
                            pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible = false;
                            if (pdfViewer.StandardStampListView != null && pdfViewer.CustomStampListView != null)
                            {
                                pdfViewer.StandardStampListView.IsVisible = false;
                                pdfViewer.CustomStampListView.IsVisible = false;
                            }
                        }
                        else
                        {
                            pdfViewer.CloseOverlayToolbar(false);
                            pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible = true;
                            pdfViewer.StampContextMenu.DisappearHighlight();
                        }
                    }
                }
            }
            else if (pdfViewer != null && key.Equals(stickynoteText))
            {
                if (pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop == null)
                {
                    pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop = new StickyNoteSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                    pdfViewer.Toolbars?.Add(pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop);
                }

                this.ClearButtonHighlights();
                if (pdfViewer.AnnotationMode == AnnotationMode.StickyNote)
                {
                    pdfViewer.AnnotationMode = AnnotationMode.None;
                }
                else
                {
                    pdfViewer.AnnotationMode = AnnotationMode.StickyNote;
                    pdfViewer.RenderToolbarView(pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("AddStickyNoteToastMessage") ?? "Tap to add a sticky note");
                }
            }
            else if (pdfViewer != null && key.Equals(signatureText))
            {
                // Signature uses the button's own background as its on/off state instead of
                // AnnotationMode. A transparent or colourless SolidColorBrush means off, so the
                // tap paints the button pressed and opens the list dialog; any other colour means
                // on, so the button goes transparent and the overlays close. A background that is
                // not a SolidColorBrush skips the toggle. Because ClearButtonHighlights resets
                // this button, other tools that call it also set the state back to off.
                pdfViewer.AnnotationMode = AnnotationMode.None;
                if (pdfViewer.SelectedAnnotation != null)
                {
                    (pdfViewer as CalvaRo)?.OpenOrCloseAnnotationEditToolbar(pdfViewer.SelectedAnnotation, false);
                }
                if (pdfViewer.AnnotationsToolbarViewDesktop != null && pdfViewer.AnnotationsToolbarViewDesktop.SignatureButton != null &&
                    pdfViewer.AnnotationsToolbarViewDesktop.SignatureButton.Background is Microsoft.Maui.Controls.SolidColorBrush background)
                {
                    if (background.Color == null || background.Color == Microsoft.Maui.Graphics.Colors.Transparent)
                    {
                        pdfViewer.AnnotationsToolbarViewDesktop.SignatureButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                        pdfViewer.CloseOverlayToolbar(false);
                        pdfViewer.ShowSignatureListDialog();
                    }
                    else
                    {
                        pdfViewer.AnnotationsToolbarViewDesktop.SignatureButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                        pdfViewer.CloseOverlayToolbar(false);
                    }
                }
                if (e?.NewToolbarItem?.View != null)
                {
                    // The dialog margin is the button's outer edge minus
                    // SignatureViewWidthDesktop; a button at X 200 with width 40 gives 240 minus
                    // that width. The margin is set on every Signature tap, whether the dialog
                    // opens or closes.
                    var maginMaxext = xPosition + ((Microsoft.Maui.Controls.View?)e.NewToolbarItem.View).Width - ToolbarConstants.SignatureViewWidthDesktop;
                    pdfViewer.SetSignatureListDialogMargin(maginMaxext);
                }
            }
            else if (key.Equals(ColorPickerText) && pdfViewer != null)
            {
                // Colour picker: all four palettes are created when first needed, then each is
                // toggled only if the current mode or selected annotation belongs to it. Ink, text
                // markups, sticky notes, lines, arrows and polylines use ColorPalette; free text
                // uses FreeTextColorPalette; circles, squares and polygons use
                // StrokeAndFillColorPalette; stamps use OpacityPalette. When nothing matches, the
                // tap only creates the palettes.
                if (pdfViewer.ColorPalette == null)
                {
                    pdfViewer.CreateColorPalette();
                }

                if (pdfViewer.StrokeAndFillColorPalette == null)
                {
                    pdfViewer.CreateStrokeAndFillColorPalette();
                }

                if (pdfViewer.FreeTextColorPalette == null)
                {
                    pdfViewer.CreateFreeTextColorPalette();
                }

                if (pdfViewer.OpacityPalette == null)
                {
                    pdfViewer.CreateOpacityPalette();
                }

                if (pdfViewer != null && pdfViewer.ColorPalette != null)
                {
                    if (pdfViewer.AnnotationMode == AnnotationMode.Ink || pdfViewer.AnnotationMode == AnnotationMode.Highlight
                        || pdfViewer.AnnotationMode == AnnotationMode.Underline || pdfViewer.AnnotationMode == AnnotationMode.StrikeOut
                        || pdfViewer.AnnotationMode == AnnotationMode.Squiggly || pdfViewer.AnnotationMode == AnnotationMode.StickyNote
                        || pdfViewer.SelectedAnnotation is StickyNoteAnnotation || pdfViewer.SelectedAnnotation is InkAnnotation
                        || pdfViewer.SelectedAnnotation is HighlightAnnotation || pdfViewer.SelectedAnnotation is UnderlineAnnotation
                        || pdfViewer.SelectedAnnotation is StrikeOutAnnotation || pdfViewer.SelectedAnnotation is SquigglyAnnotation
                        || pdfViewer.SelectedAnnotation is LineAnnotation || pdfViewer.SelectedAnnotation is PolylineAnnotation
                        || pdfViewer.AnnotationMode == AnnotationMode.Arrow || pdfViewer.AnnotationMode == AnnotationMode.Line
                        || pdfViewer.AnnotationMode == AnnotationMode.Polyline)
                    {
                        // Hiding sets IsVisible false before CloseOverlayToolbar, while showing
                        // calls CloseOverlayToolbar before setting IsVisible true. If
                        // CloseOverlayToolbar also hides this palette, the order used when showing
                        // still leaves it visible.
                        if (pdfViewer.ColorPalette.IsVisible)
                        {
                            pdfViewer.ColorPalette.IsVisible = false;
                            pdfViewer.CloseOverlayToolbar(false);
                        }
                        else
                        {
                            pdfViewer.CloseOverlayToolbar(false);
                            pdfViewer.ColorPalette.IsVisible = true;
                        }

                        if (e?.NewToolbarItem?.View != null)
                        {
                            // ColorPickerDesktop is the width each palette is aligned by, matching
                            // the repositioning in Icon_PropertyChanged.
                            pdfViewer.ColorPalette.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                        }
                    }
                }

                if (pdfViewer != null && pdfViewer.FreeTextColorPalette != null)
                {
                    // The palette checks are independent. If the mode matches one group and the
                    // selected annotation another, for example Ink mode with a free text
                    // annotation selected, both palettes toggle on the same tap.
                    if (pdfViewer.AnnotationMode == AnnotationMode.FreeText || pdfViewer.SelectedAnnotation is FreeTextAnnotation)
                    {
                        if (pdfViewer.FreeTextColorPalette.IsVisible)
                        {
                            pdfViewer.FreeTextColorPalette.IsVisible = false;
                            pdfViewer.CloseOverlayToolbar(false);
                        }
                        else
                        {
                            pdfViewer.CloseOverlayToolbar(false);
                            pdfViewer.FreeTextColorPalette.IsVisible = true;
                        }

                        if (e?.NewToolbarItem?.View != null)
                        {
                            pdfViewer.FreeTextColorPalette.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                        }
                    }
                }

                if (pdfViewer != null && pdfViewer.StrokeAndFillColorPalette != null)
                {
                    if (pdfViewer.AnnotationMode == AnnotationMode.Circle || pdfViewer.AnnotationMode == AnnotationMode.Square
                        || pdfViewer.AnnotationMode == AnnotationMode.Polygon || pdfViewer.SelectedAnnotation is CircleAnnotation
                        || pdfViewer.SelectedAnnotation is SquareAnnotation || pdfViewer.SelectedAnnotation is PolygonAnnotation)
                    {
                        if (pdfViewer.StrokeAndFillColorPalette.IsVisible)
                        {
                            pdfViewer.StrokeAndFillColorPalette.IsVisible = false;
                            pdfViewer.CloseOverlayToolbar(false);
                        }
                        else
                        {
                            pdfViewer.CloseOverlayToolbar(false);
                            pdfViewer.StrokeAndFillColorPalette.IsVisible = true;
                        }

                        if (e?.NewToolbarItem?.View != null)
                        {
                            pdfViewer.StrokeAndFillColorPalette.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                        }
                    }
                }

                // Opacity is offered only for stamps, through the mode or a selected stamp
                // annotation. Its margin uses the same ColorPickerDesktop alignment as the colour
                // palettes.
                if (pdfViewer != null && pdfViewer.OpacityPalette != null && (pdfViewer.AnnotationMode == AnnotationMode.Stamp || pdfViewer.SelectedAnnotation is StampAnnotation))
                {
                    if (pdfViewer.OpacityPalette.IsVisible)
                    {
                        pdfViewer.OpacityPalette.IsVisible = false;
                        pdfViewer.CloseOverlayToolbar(false);
                    }
                    else
                    {
                        pdfViewer.CloseOverlayToolbar(false);
                        pdfViewer.OpacityPalette.IsVisible = true;
                    }
                    if (e != null && e.NewToolbarItem != null && e.NewToolbarItem.View != null)
                    {
                        pdfViewer.OpacityPalette.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
            }
            else if (key.Equals(DeleteText) && pdfViewer != null && pdfViewer.SelectedAnnotation != null)
            {
                // Delete acts only when an annotation is selected. After the removal,
                // RenderCurrentAnnotationToolbar re-renders the secondary toolbar for the mode
                // that is still active and repaints its button.
                pdfViewer.CloseOverlayToolbar(false);
                pdfViewer.RemoveAnnotation(pdfViewer.SelectedAnnotation);
                RenderCurrentAnnotationToolbar();
            }
            else if (key.Equals(fontSizeText) && pdfViewer != null)
            {
                // Font size: the list is created once, and the layout on the first tap, 296 units
                // tall, with FontSizeListView as both its width and its alignment constant.
                // UpdateSelectedItem is called on the first build and on every later show.
                if (pdfViewer.FontSizeListView == null)
                {
                    pdfViewer.FontSizeListView = new(pdfViewer);
                }

                if (pdfViewer.FontSizeListViewLayout == null)
                {
                    pdfViewer.CloseOverlayToolbar(false);
                    pdfViewer.FontSizeListViewLayout = new MoreOptionToolbarLayout();
                    // The background uses the viewer's PageSizeListViewBackgroundColor, the same
                    // colour the glass handler applies when the effect is switched off.
                    pdfViewer.FontSizeListViewLayout.Background = pdfViewer.PageSizeListViewBackgroundColor;
                    if (e?.NewToolbarItem?.View != null)
                    {
                        pdfViewer.FontSizeListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.FontSizeListView, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                    pdfViewer.FontSizeListViewLayout.WidthRequest = ToolbarConstants.FontSizeListView;
                    pdfViewer.FontSizeListViewLayout.HeightRequest = 296;
                    pdfViewer.FontSizeListViewLayout.VerticalOptions = LayoutOptions.Start;
                    pdfViewer.FontSizeListViewLayout.HorizontalOptions = LayoutOptions.Start;
                    pdfViewer.FontSizeListViewLayout.IsLiquidGlassEffectEnabledChanged += OnFontSizeListViewLiquidGlassEffectChanged;
                    pdfViewer.FontSizeListViewLayout.SetLiquidGlassEffect(pdfViewer.EnableLiquidGlassEffect);
                    pdfViewer.FontSizeListViewLayout.Content = pdfViewer.FontSizeListView.ScrollableToolbar;
                    pdfViewer.Children.Add(pdfViewer.FontSizeListViewLayout);
                    pdfViewer.FontSizeListView.UpdateSelectedItem();
                }
                else
                {
                    if (e?.NewToolbarItem?.View != null)
                    {
                        // The margin is refreshed on every tap, before the toggle, so even a tap
                        // that hides the panel anchors it to the latest button position.
                        pdfViewer.FontSizeListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.FontSizeListView, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                    if (pdfViewer.FontSizeListViewLayout.IsVisible)
                    {
                        pdfViewer.FontSizeListViewLayout.IsVisible = false;
                    }
                    else
                    {
                        pdfViewer.CloseOverlayToolbar(false);
                        pdfViewer.FontSizeListViewLayout.IsVisible = true;
                        pdfViewer.FontSizeListView.UpdateSelectedItem();
                    }
                }
            }
            else if (key.Equals(thicknessText) && pdfViewer != null)
            {
                // Thickness: the palette is created on the first tap but toggled only in shape,
                // ink, free text or eraser modes, or with a selected shape, ink or free text
                // annotation. In any other state the tap only creates it.
                if (pdfViewer.ThicknessPalette == null)
                {
                    pdfViewer.CreateThicknessPalette();
                }

                if (pdfViewer != null && pdfViewer.ThicknessPalette != null && (pdfViewer.AnnotationMode == AnnotationMode.Square || pdfViewer.AnnotationMode == AnnotationMode.Circle ||
                    pdfViewer.AnnotationMode == AnnotationMode.Line || pdfViewer.AnnotationMode == AnnotationMode.Arrow || pdfViewer.AnnotationMode == AnnotationMode.Polyline
                    || pdfViewer.AnnotationMode == AnnotationMode.Polygon || pdfViewer.AnnotationMode == AnnotationMode.Ink || pdfViewer.AnnotationMode == AnnotationMode.FreeText || pdfViewer.AnnotationMode == AnnotationMode.InkEraser ||
                    pdfViewer.SelectedAnnotation is ShapeAnnotation || pdfViewer.SelectedAnnotation is InkAnnotation || pdfViewer.SelectedAnnotation is FreeTextAnnotation))
                {
                    if (pdfViewer.ThicknessPalette.IsVisible)
                    {
                        pdfViewer.ThicknessPalette.IsVisible = false;
                        pdfViewer.CloseOverlayToolbar(false);
                    }
                    else
                    {
                        pdfViewer.CloseOverlayToolbar(false);
                        pdfViewer.ThicknessPalette.IsVisible = true;
                    }

                    if (e?.NewToolbarItem?.View != null)
                    {
                        pdfViewer.ThicknessPalette.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.ColorPickerDesktop, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                }
            }
            else if (key.Equals(stickyNoteIconsText) && pdfViewer != null)
            {
                // Sticky note icons follow the font size flow, with StickyNoteIconListView as the
                // width constant and UpdateSelection on the first build and on every show.
                if (pdfViewer.StickyNoteIconListView == null)
                {
                    pdfViewer.StickyNoteIconListView = new(pdfViewer);
                }

                if (pdfViewer.StickyNoteIconListViewLayout == null)
                {
                    pdfViewer.CloseOverlayToolbar(false);
                    pdfViewer.StickyNoteIconListViewLayout = new MoreOptionToolbarLayout();
                    pdfViewer.StickyNoteIconListViewLayout.Background = pdfViewer.StickyNoteIconListViewBackgroundColor;
                    if (e?.NewToolbarItem?.View != null)
                    {
                        pdfViewer.StickyNoteIconListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.StickyNoteIconListView, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                    pdfViewer.StickyNoteIconListViewLayout.WidthRequest = ToolbarConstants.StickyNoteIconListView;
                    pdfViewer.StickyNoteIconListViewLayout.HeightRequest = 296;
                    pdfViewer.StickyNoteIconListViewLayout.VerticalOptions = LayoutOptions.Start;
                    pdfViewer.StickyNoteIconListViewLayout.HorizontalOptions = LayoutOptions.Start;
                    pdfViewer.StickyNoteIconListViewLayout.IsLiquidGlassEffectEnabledChanged += OnStickyNoteIconListViewLiquidGlassEffectChanged;
                    pdfViewer.StickyNoteIconListViewLayout.SetLiquidGlassEffect(pdfViewer.EnableLiquidGlassEffect);
                    pdfViewer.StickyNoteIconListViewLayout.Content = pdfViewer.StickyNoteIconListView.ScrollableToolbar;
                    pdfViewer.Children.Add(pdfViewer.StickyNoteIconListViewLayout);
                    pdfViewer.StickyNoteIconListView.UpdateSelection();
                }
                else
                {
                    if (e?.NewToolbarItem?.View != null)
                    {
                        pdfViewer.StickyNoteIconListViewLayout.Margin = new Microsoft.Maui.Thickness(xPosition + e.NewToolbarItem.View.Width - ToolbarConstants.StickyNoteIconListView, ToolbarConstants.ListViewToolbarTopMargin, 0, 0);
                    }
                    if (pdfViewer.StickyNoteIconListViewLayout.IsVisible)
                    {
                        pdfViewer.StickyNoteIconListViewLayout.IsVisible = false;
                    }
                    else
                    {
                        pdfViewer.CloseOverlayToolbar(false);
                        pdfViewer.StickyNoteIconListViewLayout.IsVisible = true;
                        pdfViewer.StickyNoteIconListView.UpdateSelection();
                    }
                }
            }
            else if (pdfViewer != null && key.Equals(closeText))
            {
                // Close leaves annotation editing. The mode becomes None, any selection is
                // deselected, overlays close, the secondary grid and the viewer's annotation bar
                // are hidden, and row 1 of ToolbarGridView collapses to 0. When the hidden bar is
                // one with ScrollableToolbar_PropertyChanged attached, that handler then clears
                // the top toolbar's annotation icon.
                pdfViewer.AnnotationMode = AnnotationMode.None;
                if (pdfViewer.SelectedAnnotation != null)
                {
                    (pdfViewer as CalvaRo)?.DeselectAnnotation(pdfViewer.SelectedAnnotation);
                }

                pdfViewer.CloseOverlayToolbar(false);
                if (pdfViewer.SecondaryToolbarGridViewDesktop != null)
                {
                    pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = false;
                }

                if (pdfViewer.AnnotationsToolbarViewDesktop != null && pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                {
                    pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                }

                if (pdfViewer.ToolbarGridView != null)
                {
                    // Row 1 is the same row ChangeVisibility sets to 56 when it shows the bar.
                    // This branch collapses it directly, without going through ChangeVisibility.
                    pdfViewer.ToolbarGridView.RowDefinitions[1].Height = 0;
                }
            }
            // Every branch that does not return early ends here, including taps whose key matched
            // no branch.
            pdfViewer?.Focus();
        }

        /// <summary>
        /// Called after a delete. For the current AnnotationMode, it re-renders the matching
        /// secondary toolbar and paints that toolbar's own mode button pressed. Only the text
        /// markup, shape and ink modes are handled; for modes such as None, FreeText or StickyNote
        /// nothing happens. Because AnnotationMode holds one value, at most one block runs.
        /// </summary>
        private void RenderCurrentAnnotationToolbar()
        {
            if (pdfViewer != null)
            {
                if (pdfViewer.AnnotationMode == AnnotationMode.Highlight && pdfViewer.HighlightAnnotationToolbarViewDesktop != null && pdfViewer.HighlightAnnotationToolbarViewDesktop.HighlightButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.HighlightAnnotationToolbarViewDesktop, pdfViewer.HighlightAnnotationToolbarViewDesktop.HighlightButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Underline && pdfViewer.UnderlineAnnotationToolbarViewDesktop != null && pdfViewer.UnderlineAnnotationToolbarViewDesktop.UnderlineButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.UnderlineAnnotationToolbarViewDesktop, pdfViewer.UnderlineAnnotationToolbarViewDesktop.UnderlineButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.StrikeOut && pdfViewer.StrikeOutAnnotationToolbarViewDesktop != null && pdfViewer.StrikeOutAnnotationToolbarViewDesktop.StrikeoutButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.StrikeOutAnnotationToolbarViewDesktop, pdfViewer.StrikeOutAnnotationToolbarViewDesktop.StrikeoutButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Squiggly && pdfViewer.SquigglyAnnotationToolbarViewDesktop != null && pdfViewer.SquigglyAnnotationToolbarViewDesktop.SquigglyButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.SquigglyAnnotationToolbarViewDesktop, pdfViewer.SquigglyAnnotationToolbarViewDesktop.SquigglyButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Square && pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.RectangleButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop, pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.RectangleButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Arrow && pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ArrowButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop, pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ArrowButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Circle && pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.CircleButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop, pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.CircleButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Line && pdfViewer.LineSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.LineButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.LineSecondaryAnnotationToolbarViewDesktop, pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.LineButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Polygon && pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop, pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Polyline && pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.PolylineButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop, pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.PolylineButton);
                }

                if (pdfViewer.AnnotationMode == AnnotationMode.Ink && pdfViewer.InkSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.InkButton != null)
                {
                    this.RenderTextMarkupAndShapesToolbarView(pdfViewer.InkSecondaryAnnotationToolbarViewDesktop, pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.InkButton);
                }
            }
        }

        /// <summary>
        /// Renders the given secondary toolbar and, if that toolbar exists and its button is
        /// enabled, paints the button with the pressed colour. RenderToolbarView is called even
        /// when the toolbar is null; only the painting depends on it.
        /// </summary>
        private void RenderTextMarkupAndShapesToolbarView(AnnotationsToolbarViewDesktop? secondaryToolbarViewDesktop, Microsoft.Maui.Controls.View toolbarButton)
        {
            if (pdfViewer != null)
            {
                pdfViewer.RenderToolbarView(secondaryToolbarViewDesktop, true);
                if (secondaryToolbarViewDesktop != null && toolbarButton.IsEnabled)
                {
                    toolbarButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                }
            }
        }

        /// <summary>
        /// Runs on any property change of the stamp menu panel and copies its visibility onto the
        /// Stamps button: pressed colour while the panel is visible, transparent otherwise. It
        /// reads the Stamps button through the viewer's AnnotationsToolbarViewDesktop rather than
        /// through this instance.
        /// </summary>
        private void StampMoreOptionLayoutViewDesktop_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (pdfViewer != null && pdfViewer.StampMoreOptionLayoutViewDesktop!= null && pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible)
            {
                if(pdfViewer.AnnotationsToolbarViewDesktop != null && pdfViewer.AnnotationsToolbarViewDesktop.StampButton != null)
                {
                    pdfViewer.AnnotationsToolbarViewDesktop.StampButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                }
            }
            else if (pdfViewer != null && pdfViewer.AnnotationsToolbarViewDesktop != null && pdfViewer.AnnotationsToolbarViewDesktop.StampButton != null)
            {
                pdfViewer.AnnotationsToolbarViewDesktop.StampButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }
        }

        /// <summary>
        /// Returns 19 buttons to transparent: the tool buttons plus the text markup and shape
        /// sub-buttons. The colour picker, thickness, sticky note icons, delete and font size
        /// buttons are left as they are. Because Signature is included, any tap that calls this
        /// also sets the signature toggle back to off.
        /// </summary>
        internal void ClearButtonHighlights()
        {
            if (this.TextMarkupButton != null)
            {
                this.TextMarkupButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }
            if (this.HighlightButton != null)
            {
                this.HighlightButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }
            if (this.UnderlineButton != null)
            {
                this.UnderlineButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.StrikeoutButton != null)
            {
                this.StrikeoutButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.SquigglyButton != null)
            {
                this.SquigglyButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.RectangleButton != null)
            {
                this.RectangleButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.CircleButton != null)
            {
                this.CircleButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.LineButton != null)
            {
                this.LineButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.ArrowButton != null)
            {
                this.ArrowButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.PolylineButton != null)
            {
                this.PolylineButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.PolygonButton != null)
            {
                this.PolygonButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.FreeTextButton != null)
            {
                this.FreeTextButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.InkButton != null)
            {
                this.InkButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.EraserButton != null)
            {
                this.EraserButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.StampButton != null)
            {
                this.StampButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.ShapeButton != null)
            {
                this.ShapeButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.StickyNoteButton != null)
            {
                this.StickyNoteButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.SignatureButton != null)
            {
                this.SignatureButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }

            if (this.CloudButton != null)
            {
                this.CloudButton.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            }
        }

        /// <summary>
        /// Shows or hides the bar together with its grid row, and does nothing while the viewer's
        /// ShowToolbars is false. Showing sets row 1 to 56 and reveals the secondary grid only if
        /// the grid is hidden; hiding sets the row to 0 and hides the grid. RenderToolbarView then
        /// receives this bar and the flag, but only when both ToolbarGridView and the secondary
        /// grid exist.
        /// </summary>
        internal override sealed void ChangeVisibility(bool needToShow)
        {
            if (pdfViewer != null && !pdfViewer.ShowToolbars)
            {
                return;
            }
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.IsVisible = needToShow;
            }

            if (pdfViewer?.ToolbarGridView != null && pdfViewer.SecondaryToolbarGridViewDesktop != null)
            {
                // Showing while the grid is already visible leaves the row height and the grid
                // untouched; only the RenderToolbarView call follows.
                if (needToShow && !pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible)
                {
                    pdfViewer.ToolbarGridView.RowDefinitions[1].Height = 56;
                    pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = needToShow;
                }
                else if (!needToShow)
                {
                    pdfViewer.ToolbarGridView.RowDefinitions[1].Height = 0;
                    pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = needToShow;
                }

                pdfViewer.RenderToolbarView(this, needToShow);
            }
        }
        /// <summary>
        /// Adjusts the text markup panel when its liquid glass state changes. When enabled, the
        /// background becomes transparent and the glass padding and DesktopTextMarkupDropDownWidth
        /// are applied. When disabled, the panel gets the viewer's StampContextMenuBackgroundColor,
        /// the normal padding and ListViewWidthDesktop.
        /// </summary>
        private void OnTextMarkupListViewLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                if (this.pdfViewer != null && this.pdfViewer.TextMarkupListViewLayout != null)
                {
                    this.pdfViewer.TextMarkupListViewLayout.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                    this.pdfViewer.TextMarkupListViewLayout.Padding = LiquidGlassConstants.DropDownLiquidGlassPadding;
                    this.pdfViewer.TextMarkupListViewLayout.WidthRequest = LiquidGlassConstants.DesktopTextMarkupDropDownWidth;
                }
            }
            else
            {
                if (this.pdfViewer != null && this.pdfViewer.TextMarkupListViewLayout != null)
                {
                    this.pdfViewer.TextMarkupListViewLayout.Background = this.pdfViewer.StampContextMenuBackgroundColor;
                    this.pdfViewer.TextMarkupListViewLayout.Padding = LiquidGlassConstants.DropDownNormalPadding;
                    this.pdfViewer.TextMarkupListViewLayout.WidthRequest = ToolbarConstants.ListViewWidthDesktop;
                }
            }
        }

        /// <summary>
        /// The shape panel follows the same pattern, using DesktopDropDownWidth when enabled. When
        /// disabled it gets ShapeAnnotationListViewBackgroundColor and ListViewWidthDesktop, the
        /// same values the tap handler gives it when building it.
        /// </summary>
        private void OnShapeAnnotationListLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                if (this.pdfViewer != null && this.pdfViewer.ShapeAnnotationListViewLayout != null)
                {
                    this.pdfViewer.ShapeAnnotationListViewLayout.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                    this.pdfViewer.ShapeAnnotationListViewLayout.Padding = LiquidGlassConstants.DropDownLiquidGlassPadding;
                    this.pdfViewer.ShapeAnnotationListViewLayout.WidthRequest = LiquidGlassConstants.DesktopDropDownWidth;
                }
            }
            else
            {
                if (this.pdfViewer != null && this.pdfViewer.ShapeAnnotationListViewLayout != null)
                {
                    this.pdfViewer.ShapeAnnotationListViewLayout.Background = this.pdfViewer.ShapeAnnotationListViewBackgroundColor;
                    this.pdfViewer.ShapeAnnotationListViewLayout.Padding = LiquidGlassConstants.DropDownNormalPadding;
                    this.pdfViewer.ShapeAnnotationListViewLayout.WidthRequest = ToolbarConstants.ListViewWidthDesktop;
                }
            }
        }

        /// <summary>
        /// The sticky note icon panel uses DesktopDropDownWidth when enabled. When disabled it gets
        /// its own background colour, the normal padding and MoreOptionToolbarWidth.
        /// </summary>
        private void OnStickyNoteIconListViewLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                if (this.pdfViewer != null && this.pdfViewer.StickyNoteIconListViewLayout != null)
                {
                    this.pdfViewer.StickyNoteIconListViewLayout.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                    this.pdfViewer.StickyNoteIconListViewLayout.Padding = LiquidGlassConstants.DropDownLiquidGlassPadding;
                    this.pdfViewer.StickyNoteIconListViewLayout.WidthRequest = LiquidGlassConstants.DesktopDropDownWidth;
                }
            }
            else
            {
                if (this.pdfViewer != null && this.pdfViewer.StickyNoteIconListViewLayout != null)
                {
                    this.pdfViewer.StickyNoteIconListViewLayout.Background = this.pdfViewer.StickyNoteIconListViewBackgroundColor;
                    this.pdfViewer.StickyNoteIconListViewLayout.Padding = LiquidGlassConstants.DropDownNormalPadding;
                    this.pdfViewer.StickyNoteIconListViewLayout.WidthRequest = ToolbarConstants.MoreOptionToolbarWidth;
                }
            }
        }

        /// <summary>
        /// The font size panel uses DesktopFontSizeDropDownWidth when enabled. When disabled it
        /// goes back to PageSizeListViewBackgroundColor and FontSizeListView, the values it was
        /// built with.
        /// </summary>
        private void OnFontSizeListViewLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                if (this.pdfViewer != null && this.pdfViewer.FontSizeListViewLayout != null)
                {
                    this.pdfViewer.FontSizeListViewLayout.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                    this.pdfViewer.FontSizeListViewLayout.Padding = LiquidGlassConstants.DropDownLiquidGlassPadding;
                    this.pdfViewer.FontSizeListViewLayout.WidthRequest = LiquidGlassConstants.DesktopFontSizeDropDownWidth;
                }
            }
            else
            {
                if (this.pdfViewer != null && this.pdfViewer.FontSizeListViewLayout != null)
                {
                    this.pdfViewer.FontSizeListViewLayout.Background = this.pdfViewer.PageSizeListViewBackgroundColor;
                    this.pdfViewer.FontSizeListViewLayout.Padding = LiquidGlassConstants.DropDownNormalPadding;
                    this.pdfViewer.FontSizeListViewLayout.WidthRequest = ToolbarConstants.FontSizeListView;
                }
            }
        }

        /// <summary>
        /// The stamp menu swaps only its background and padding; its width stays at
        /// StampListViewToolbarWidth in both states.
        /// </summary>
        private void OnStampMoreOptionToolbarLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                if (this.pdfViewer != null && this.pdfViewer.StampMoreOptionLayoutViewDesktop != null)
                {
                    this.pdfViewer.StampMoreOptionLayoutViewDesktop.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                    this.pdfViewer.StampMoreOptionLayoutViewDesktop.Padding = LiquidGlassConstants.DropDownLiquidGlassPadding;
                }
            }
            else
            {
                if (this.pdfViewer != null && this.pdfViewer.StampMoreOptionLayoutViewDesktop != null)
                {
                    this.pdfViewer.StampMoreOptionLayoutViewDesktop.Background = this.pdfViewer.StampContextMenuBackgroundColor;
                    this.pdfViewer.StampMoreOptionLayoutViewDesktop.Padding = LiquidGlassConstants.DropDownNormalPadding;
                }
            }
        }

        /// <summary>
        /// Switches the bar itself: the SfToolbar's EnableLiquidGlassEffect takes the value, and
        /// the background becomes Transparent when on or the viewer's desktop toolbar colour when
        /// off. Once ScrollableToolbar is null after disposal, this does nothing. Open panels react
        /// through their own IsLiquidGlassEffectEnabledChanged handlers rather than through this
        /// method.
        /// </summary>
        internal void SetLiquidGlassEffect(bool value)
        {
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.EnableLiquidGlassEffect = value;
                if (value)
                {
                    this.ScrollableToolbar.Background = Microsoft.Maui.Graphics.Colors.Transparent;
                }
                else
                {
                    this.ScrollableToolbar.Background = pdfViewer?.ToolbarDesktopBackgroundColor;
                }
            }
        }
    }
}
