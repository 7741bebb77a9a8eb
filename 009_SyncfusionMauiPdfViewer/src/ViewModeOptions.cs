/*
 * Builds a vertical drop-down with two view-mode choices, continuous and page by page, and keeps
 * their highlight in step with the viewer's PageLayoutMode. The constructor fills a vertical
 * SfToolbar through AddItems, hooks the tap and touch handlers, then runs UpdateSelection to mark
 * the active mode. Touch events only repaint hover and pressed backgrounds; a tap sets
 * PageLayoutMode, hides ViewModeOptionsLayout and moves the committed highlight. The fixed item
 * names "Continuous page" and "Page by page" link each item to its mode, and
 * EnableLiquidGlassEffect switches the colors and corner radius used. DisposeItem unhooks the
 * handlers, tears down every toolbar and nulls the viewer reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The visible buttons live as SfToolbarItems in ScrollableToolbar, while the inherited Items
    /// collection mirrors each button as a ToolbarItem. The localized label texts fall back to
    /// English when GetLocalizedString returns null; they only label the buttons, since all mode
    /// matching uses the fixed English names.
    /// </summary>
    internal sealed class ViewModeOptions : Toolbar
    {
        /// <summary>
        /// Represents the pdfviewer instance.
        /// </summary>
        private CalvaRo pdfViewer;

        /// <summary>
        /// Represents the selected icon view.
        /// </summary>
        private View? iconView;

        /// <summary>
        /// Represents whether the icon view is selected.
        /// </summary>
        private bool isIconViewSelected;

        /// <summary>
        /// Represents the selected toolbar item.
        /// </summary>
        private ToolbarItem? selectedToolbarItem;

        /// <summary>
        /// Represents the selected icon view.
        /// </summary>
        private View? selectedIconView;

        /// <summary>
        /// Represents the ToolbarItem instance.
        /// </summary>
        private ToolbarItem? pdfViewerToolbarItem;

        /// <summary>
        /// Represents the Continuous page string value.
        /// </summary>
        private string? continuousPageText = CalvaRoResources.GetLocalizedString("ContinuousPage") ?? "Continuous page";

        /// <summary>
        /// Represents the Page by page string value.
        /// </summary>
        private string? pageByPageText = CalvaRoResources.GetLocalizedString("PageByPage") ?? "Page by page";

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModeOptions"/> class.
        /// </summary>
        public ViewModeOptions(CalvaRo e)
        {
            // The viewer must be stored before AddItems runs, because AddItems reads its
            // FlowDirection, PageLayoutMode and option colors.
            this.pdfViewer = e;
            this.Name = "ViewModeDropDown";
            // Items must exist before AddItems, which mirrors each new button into it with
            // AddExistingItem.
            this.Items = new ToolbarItemCollection(this);
            this.ScrollableToolbar = new SfToolbar();
            if (this.ScrollableToolbar != null)
                this.ScrollableToolbar.Orientation = ToolbarOrientation.Vertical;
            // Keys become the item names that UpdateSelection and both event handlers compare
            // against; each value pairs an icon glyph name with the display text, so the text can
            // be localized without breaking mode switching.
            Dictionary<string, (string, string)> viewModeOption = new Dictionary<string, (string, string)>
            {
                { "Continuous page", (ToolbarMaterialFontName.ContinuousPage, continuousPageText!) },
                { "Page by page", (ToolbarMaterialFontName.SinglePage, pageByPageText!) }
            };

            // AddItems clears ScrollableToolbar first, so calling it again rebuilds the list
            // rather than appending to it.
            AddItems(viewModeOption);
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.AutomationId = this.Name;
                ScrollableToolbar.Background = Colors.Transparent;
                // Tapped commits a mode change, while ItemTouchInteraction only repaints hover and
                // pressed states.
                ScrollableToolbar.Tapped += ScrollableToolbar_Tapped;
                ScrollableToolbar.ItemTouchInteraction += ScrollableToolbar_Touch;
            }

            //Update pressed color for the first page item
            UpdateSelection();
        }

        /// <summary>
        /// Updates the selection state of view mode items.
        /// </summary>
        internal void UpdateSelection()
        {
            // After DisposeItem the viewer is null, so a later call returns here without touching
            // any view.
            if (this.pdfViewer == null || this.ScrollableToolbar?.Items == null)
                return;

            // OfType skips any entry that is not an SfToolbarItem, and items without a View are
            // skipped below.
            foreach (var item in this.ScrollableToolbar.Items.OfType<SfToolbarItem>())
            {
                if (item.View != null)
                {
                    bool isSelected = false;
                    // Example: with PageLayoutMode Single, only the "Page by page" item gets
                    // isSelected true and the continuous item is treated as unselected.
                    if (item.Name == "Continuous page" && this.pdfViewer.PageLayoutMode == PageLayoutMode.Continuous)
                    {
                        isSelected = true;
                    }
                    else if (item.Name == "Page by page" && this.pdfViewer.PageLayoutMode == PageLayoutMode.Single)
                    {
                        isSelected = true;
                    }

                    // With liquid glass the selected item is marked by text color and the others
                    // have their text color reset and background cleared; without it only the
                    // background changes, to ViewModeOptionPressedColor or transparent.
                    if (this.pdfViewer.EnableLiquidGlassEffect)
                    {
                        if (isSelected)
                        {
                            ApplySelectionColor(item.View);
                        }
                        else
                        {
                            ApplyUnselectionStyle(item.View);
                        }
                    }
                    else
                    {
                        item.View.Background = isSelected ? this.pdfViewer.ViewModeOptionPressedColor : Colors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the background color according to liquid glass state for drop-down selection.
        /// </summary>
        /// <param name="view">The view to apply selection color.</param>
        private void ApplySelectionColor(View view)
        {
            // Under liquid glass only the label colors change here, so the selected item's
            // background stays as it was set earlier.
            if (this.pdfViewer?.EnableLiquidGlassEffect ?? false)
            {
                // Apply dark text color for selection when liquid glass is enabled.
                SetIconTextColor(view, LiquidGlassConstants.DropDownSelectionTextColor);
            }
            else
            {
                view.Background = this.pdfViewer?.ViewModeOptionPressedColor;
            }
        }

        /// <summary>
        /// Applies unselection style when not in liquid glass effect.
        /// </summary>
        /// <param name="view">The view to apply unselection style.</param>
        private void ApplyUnselectionStyle(View view)
        {
            if (this.pdfViewer?.EnableLiquidGlassEffect ?? false)
            {
                // Only a ToolbarButtonIcon carries label colors to reset; any other view only has
                // its background cleared.
                if (view is ToolbarButtonIcon toolbarIcon)
                {
                    // Cleans up the liquid glass selection state - text color.
                    toolbarIcon.ResetIconTextColor();
                }

                // Cleans up the liquid glass selection state - background.
                view.Background = Colors.Transparent;
            }
            else
            {
                // Clears the background of the unselected item in non-liquid mode.
                view.Background = Colors.Transparent;
            }
        }

        /// <summary>
        /// Sets the text color of the icon view elements.
        /// </summary>
        /// <param name="view">The view containing labels to update.</param>
        /// <param name="color">The color to apply.</param>
        private void SetIconTextColor(View view, Color color)
        {
            // Views that are not ToolbarButtonIcon are left unchanged, and each label is updated
            // only when present.
            if (view is ToolbarButtonIcon toolbarIcon)
            {
                if (toolbarIcon.IconLabel != null)
                    toolbarIcon.IconLabel.TextColor = color;
                if (toolbarIcon.IconNameLabel != null)
                    toolbarIcon.IconNameLabel.TextColor = color;
            }
        }

        /// <summary>
        /// Adds items to the list.
        /// </summary>
        /// <param name="e">Represents the dictionary items with the key and values.</param>
        internal void AddItems(Dictionary<string, (string, string)> e)
        {
            // Only the scrollable toolbar is cleared here; the inherited Items collection is not
            // cleared.
            if (this.ScrollableToolbar?.Items != null)
                this.ScrollableToolbar.Items.Clear();
            bool isRTL = this.pdfViewer?.FlowDirection == FlowDirection.RightToLeft;
            foreach (var currentElement in e)
            {
                // Item1 is the icon glyph name and Item2 the display text; the two width constants
                // size the list entry and its label.
                ToolbarButtonIcon toolbarIcon = new ToolbarButtonIcon(currentElement.Value.Item1, currentElement.Value.Item2, true, ToolbarConstants.ViewModeOptionsListViewWidth, ToolbarConstants.ViewModeOptionsLabelItemsWidthRequest);
                if (pdfViewer != null)
                {
                    if (toolbarIcon != null && toolbarIcon.IconLabel != null && toolbarIcon.IconNameLabel != null)
                    {
                        // Both labels take the viewer's option text color, and only when the icon
                        // and both labels exist.
                        toolbarIcon.IconLabel.TextColor = pdfViewer.ViewModeOptionTextColor;
                        toolbarIcon.IconNameLabel.TextColor = pdfViewer.ViewModeOptionTextColor;
                    }
                    if (pdfViewer.FlowDirection == FlowDirection.RightToLeft && toolbarIcon != null)
                    {
                        // Thickness runs left, top, right, bottom, so in right-to-left layout the
                        // icon gets 8 on its left and 16 on its right, and the name gets 8 on its
                        // right.
                        if (toolbarIcon.IconLabel != null) toolbarIcon.IconLabel.Padding = new Thickness(8, 0, 16, 0);
                        if (toolbarIcon.IconNameLabel != null) toolbarIcon.IconNameLabel.Padding = new Thickness(0, 0, 8, 0);
                    }
                }
                bool isFirstItemSelected = false;

                //Press and hold the dropdown item when it corresponds to the current view mode
                if (pdfViewer != null && toolbarIcon != null && (pdfViewer.PageLayoutMode == PageLayoutMode.Continuous && currentElement.Key == "Continuous page" ||
                    pdfViewer.PageLayoutMode == PageLayoutMode.Single && currentElement.Key == "Page by page"))
                {
                    isFirstItemSelected = true;
                    iconView = toolbarIcon;
                    selectedIconView = toolbarIcon;
                    isIconViewSelected = true;
                    // GetPressedColor and GetRoundRectangle give the liquid glass brush with
                    // corner radius 12, or the viewer's pressed color with radius 0.
                    toolbarIcon.Background = GetPressedColor();
                    toolbarIcon.StrokeShape = GetRoundRectangle();
                }

                // Name is set to the dictionary key, which UpdateSelection and both event handlers
                // compare against.
                var item = new SfToolbarItem
                {
                    View = toolbarIcon,
                    Alignment = ToolbarItemAlignment.Start,
                    Name = currentElement.Key
                };
                this.ScrollableToolbar?.Items?.Add(item);

                if (toolbarIcon != null)
                {
                    // Example: "ViewModeDropDown" plus "Page by page" gives "ViewModeDropDownPage
                    // by page", used both as AutomationId and as the semantic description.
                    var automationId = this.Name + currentElement.Key;
                    toolbarIcon.AutomationId = automationId;
                    SemanticProperties.SetDescription(toolbarIcon, automationId);
                    // This field is overwritten on every pass, so after the loop it holds the last
                    // item built.
                    pdfViewerToolbarItem = new ToolbarItem(toolbarIcon, currentElement.Key);
                    if (isFirstItemSelected)
                    {
                        selectedToolbarItem = pdfViewerToolbarItem;
                    }

                    this.Items?.AddExistingItem(pdfViewerToolbarItem);
                }
            }
        }

        /// <summary>
        /// Handles the scrollable toolbar's touch event.
        /// </summary>
        /// <param name="sender">Represents the sender.</param>
        /// <param name="e">Represents the touch interaction eventargs.</param>
        private void ScrollableToolbar_Touch(object? sender, ToolbarItemTouchInteractionEventArgs e)
        {
            // pageMode names the item of the active mode; if the viewer is null the comparison
            // fails and it falls back to "Page by page".
            string pageMode = pdfViewer?.PageLayoutMode == PageLayoutMode.Continuous ?
                "Continuous page" : "Page by page";
            bool isIconViewChange = e.ToolbarItem?.Name == pageMode;
            var newView = e?.ToolbarItem?.View;
            // The previously touched item loses its background unless it is the item now touched
            // or the committed selection, so the active mode's highlight survives pointer
            // movement.
            if (iconView != null && !iconView.Equals(newView) && !iconView.Equals(selectedIconView))
            {
                iconView.Background = Colors.Transparent;
            }

            iconView = newView;
            isIconViewSelected = isIconViewChange;
            // The active mode's item gets the pressed color on Pressed and the hover color on any
            // other action; other items get the pressed color on Pressed, the hover color on
            // Entered or PointerMoved, and transparency on Exited.
            if (iconView != null && pdfViewer != null)
            {
                if (isIconViewChange)
                {
                    // Pressed styling applies only to enabled views that are Borders.
                    if (e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && iconView.IsEnabled)
                    {
                        if (iconView is Border iconType)
                        {
                            iconType.Background = GetPressedColor();
                            iconType.StrokeShape = GetRoundRectangle();
                        }
                    }
                    else
                    {
                        bool enableToolbarHoverColor = false;

                        // Under liquid glass the active item keeps whatever background it already
                        // has instead of the hover color.
                        if (!pdfViewer.EnableLiquidGlassEffect)
                            enableToolbarHoverColor = true;

                        if (iconView is Border iconType && enableToolbarHoverColor)
                        {
                            iconType.Background = GetHoverColor();
                            iconType.StrokeShape = GetRoundRectangle();
                        }
                    }
                }

                else if (e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && iconView.IsEnabled)
                {
                    if (iconView is Border iconType)
                    {
                        iconType.Background = GetPressedColor();
                        iconType.StrokeShape = GetRoundRectangle();
                    }
                }

                else if ((e != null && e.PointerActions == ToolbarItemPointerActions.Entered) ||
                        (e != null && e.PointerActions == ToolbarItemPointerActions.PointerMoved))
                {
                    if (iconView.IsEnabled)
                    {
                        if (iconView is Border iconType)
                        {
                            iconType.Background = GetHoverColor();
                            iconType.StrokeShape = GetRoundRectangle();
                        }
                    }
                }

                else if ((e != null && e.PointerActions == ToolbarItemPointerActions.Exited))
                {
                    if (iconView is Border iconType)
                    {
                        iconType.Background = Colors.Transparent;
                        // On exit the corner radius is reset to 0 even under liquid glass, unlike
                        // GetRoundRectangle, which would return 12.
                        iconType.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                        {
                            CornerRadius = 0
                        };
                    }
                }

            }
        }

        /// <summary>
        /// Gets the round rectangle shape based on liquid glass state.
        /// </summary>
        /// <returns>RoundRectangle with appropriate corner radius.</returns>
        private Microsoft.Maui.Controls.Shapes.RoundRectangle GetRoundRectangle()
        {
            // A new shape is returned on each call: radius 12 with liquid glass enabled, otherwise
            // 0, including when the viewer is null.
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = 12
                };
            }
            return new Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = 0
            };
        }

        /// <summary>
        /// Gets the pressed color based on liquid glass state.
        /// </summary>
        /// <returns>Pressed color brush.</returns>
        private Brush GetPressedColor()
        {
            // The liquid glass path returns a shared constant brush, while the other path wraps
            // the viewer's pressed color in a new SolidColorBrush.
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownPressedColor;
            }
            return new SolidColorBrush(pdfViewer?.ViewModeOptionPressedColor);
        }

        /// <summary>
        /// Gets the hover color based on liquid glass state.
        /// </summary>
        /// <returns>Hover color.</returns>
        private Color GetHoverColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownHoverColor;
            }
            // Falls back to transparent when the viewer or its hover color is null.
            return pdfViewer?.ViewModeOptionHoverColor ?? Colors.Transparent;
        }

        /// <summary>
        /// Handles the scrollable toolbar's tapped event.
        /// </summary>
        /// <param name="sender">Represents the sender.</param>
        /// <param name="e">Represents the scrollabletoolbartapped eventargs.</param>        
        private void ScrollableToolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            // A tap with no named new item, or one after disposal, is ignored.
            var itemName = e.NewToolbarItem?.Name;
            if (itemName == null || this.pdfViewer == null)
                return;
            // The tapped view's accessibility text is set from the item name before any mode
            // change.
            if (e?.NewToolbarItem?.View != null)
                e.NewToolbarItem.View.SetAccessibility(itemName, "");

            // The old committed highlight is cleared unless the same view was tapped again.
            if (selectedIconView != null && !selectedIconView.Equals(e?.NewToolbarItem?.View))
            {
                selectedIconView.Background = Colors.Transparent;
            }
            if (itemName.Equals("Continuous page"))
            {
                // Hiding the options layout closes the drop-down before the viewer switches to
                // continuous layout.
                if (this.pdfViewer.ViewModeOptionsLayout != null)
                    this.pdfViewer.ViewModeOptionsLayout.IsVisible = false;

                this.pdfViewer.PageLayoutMode = PageLayoutMode.Continuous;
                if (e?.NewToolbarItem?.View != null)
                {
                    var selectedView = e.NewToolbarItem.View;
                    // The tapped view becomes the committed selection and takes
                    // ViewModeOptionPressedColor directly, whether or not liquid glass is enabled.
                    selectedView.Background = this.pdfViewer.ViewModeOptionPressedColor;
                    selectedIconView = selectedView;
                    // isIconViewSelected becomes true only when the last touched view is the one
                    // that was tapped.
                    if (iconView != null && iconView.Equals(selectedView))
                    {
                        isIconViewSelected = true;
                    }
                }
            }
            else if (itemName.Equals("Page by page"))
            {
                // Mirrors the continuous branch, but sets the viewer to single-page layout.
                if (this.pdfViewer.ViewModeOptionsLayout != null)
                    this.pdfViewer.ViewModeOptionsLayout.IsVisible = false;

                this.pdfViewer.PageLayoutMode = PageLayoutMode.Single;
                if (e?.NewToolbarItem?.View != null)
                {
                    var selectedView = e.NewToolbarItem.View;
                    selectedView.Background = this.pdfViewer.ViewModeOptionPressedColor;
                    selectedIconView = selectedView;
                    if (iconView != null && iconView.Equals(selectedView))
                    {
                        isIconViewSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the items
        /// </summary>        
        internal void DisposeItem()
        {
            // Handlers are removed first so no tap or touch event reaches this instance during
            // teardown.
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Tapped -= ScrollableToolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction -= ScrollableToolbar_Touch;
            }

            if (this.ScrollableToolbar?.Items != null)
            {
                // Each SfToolbarItem with a view is disposed, has its view's handler disconnected
                // and its view released.
                for (int index = 0; index < this.ScrollableToolbar.Items.Count; index++)
                {
                    var item = this.ScrollableToolbar.Items[index];
                    if (item is SfToolbarItem toolbarItem && toolbarItem.View != null)
                    {
                        toolbarItem.DisposeToolBarItem();
                        toolbarItem.View?.Handler?.DisconnectHandler();
                        toolbarItem.View = null;
                    }
                }
            }

            // Once its items are released, the scrollable toolbar is cleared, disconnected,
            // disposed and dropped, in that order.
            this.ScrollableToolbar?.Items?.Clear();
            this.ScrollableToolbar?.Children.Clear();
            this.ScrollableToolbar?.Clear();
            this.ScrollableToolbar?.Handler?.DisconnectHandler();
            this.ScrollableToolbar?.Dispose();
            this.ScrollableToolbar = null;

            // The fixed toolbar gets the same item teardown, but its views use DisconnectHandlers
            // rather than disconnecting only their own handler.
            if (this.FixedToolbar?.Items != null)
            {
                for (int index = 0; index < this.FixedToolbar.Items.Count; index++)
                {
                    var item = this.FixedToolbar.Items[index];
                    if (item is SfToolbarItem toolbarItem && toolbarItem.View != null)
                    {
                        toolbarItem.DisposeToolBarItem();
                        toolbarItem.View?.DisconnectHandlers();
                        toolbarItem.View = null;
                    }
                }
            }
            this.FixedToolbar?.Handler?.DisconnectHandler();
            this.FixedToolbar?.Items?.Clear();
            this.FixedToolbar?.Clear();
            this.FixedToolbar = null;

            // The overlay toolbar is torn down exactly like the fixed toolbar.
            if (this.OverlayToolbar?.Items != null)
            {
                for (int index = 0; index < this.OverlayToolbar.Items.Count; index++)
                {
                    var item = this.OverlayToolbar.Items[index];
                    if (item is SfToolbarItem toolbarItem && toolbarItem.View != null)
                    {
                        toolbarItem.DisposeToolBarItem();
                        toolbarItem.View?.DisconnectHandlers();
                        toolbarItem.View = null;
                    }
                }
            }
            this.OverlayToolbar?.Handler?.DisconnectHandler();
            this.OverlayToolbar?.Items?.Clear();
            this.OverlayToolbar?.Clear();
            this.OverlayToolbar = null;

            this.FixedToolbarView = null;
            this.iconView = null;
            // Walking backward keeps the indexes still to be visited valid while items are removed
            // from the list.
            for (int index = (this.Items?.toolbarItems?.Count ?? 0) - 1; index >= 0; index--)
            {
                var item = this.Items!.toolbarItems[index];
                item.View?.DisconnectHandlers();
                this.Items?.toolbarItems.Remove(item);
            }

            this.Items?.toolbarItems.Clear();
            // After this the collection and viewer are null, so UpdateSelection returns early and
            // the color helpers fall back to their non-viewer values.
            this.Items = null;
            this.Name = null;
            this.pdfViewer = null;
        }

        /// <summary>
        /// Changes the visibility of toolbar.
        /// </summary>
        /// <param name="isVisible">To control the visibility of toolbar.</param>
        internal sealed override void ChangeVisibility(bool isVisible)
        { }
    }
}
