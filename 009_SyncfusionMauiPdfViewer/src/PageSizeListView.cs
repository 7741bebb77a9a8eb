/*
 * Builds and drives the drop-down list that sets the PDF viewer's zoom. The constructor fills a
 * vertical scrollable toolbar with two fit modes, a separator and five fixed percentages, each
 * named by a string key. The tap handler matches that same key to set ZoomMode or ZoomFactor on
 * the viewer, hides the drop-down layouts and then restyles every item through UpdateSelection.
 * The touch handler keeps the last touched view in iconView to paint pressed and hover states.
 * DisposeItem unhooks both handlers and empties and nulls the toolbars, the item wrappers and the
 * viewer reference, after which UpdateSelection returns at once.
 */
using Syncfusion.Maui.Toolbar;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;


namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A class representing a PageSize toolbar view.
    /// </summary>
    internal sealed class PageSizeListView : Toolbar
    {
        /// <summary>
        /// Viewer whose ZoomMode and ZoomFactor are read to pick the highlighted item and written
        /// when an item is tapped; it also supplies every list color.
        /// </summary>
        CalvaRo? pdfViewer;
        /// <summary>
        /// Last view seen by the touch handler, seeded in AddItems with the view of the item
        /// selected at build time, so the first touch can compare against it.
        /// </summary>
        private View? iconView;
        /// <summary>
        /// Wrapper of the fit item that matched the viewer's zoom mode when the items were built;
        /// it stays null when no fit item matches.
        /// </summary>
        private ToolbarItem? selectedToolbarItem;
        /// <summary>
        /// Holds the most recently created wrapper while AddItems runs; it is overwritten for every
        /// item.
        /// </summary>
        private ToolbarItem? pdfViewerToolbarItem;
        /// <summary>
        /// Localized captions with English fallbacks; field initializers run before the constructor
        /// body, so both are set before the fit entries are added.
        /// </summary>
        private string? fitToWidthText = CalvaRoResources.GetLocalizedString("FitToWidth") ?? "Fit to Width";
        private string? fitToPageText = CalvaRoResources.GetLocalizedString("FitToPage") ?? "Fit to Page";
        /// <summary>
        /// Percentage captions shown directly as the text of the zoom items' labels.
        /// </summary>
        private string? zoom25Text = "25%";
        private string? zoom50Text = "50%";
        private string? zoom100Text = "100%";
        private string? zoom125Text = "125%";
        private string? zoom150Text = "150%";

        /// <summary>
        /// Initializes a new instance of the <see cref="PageSizeListView"/> class.
        /// </summary>
        /// <param name="e">The PDF viewer instance.</param>
        public PageSizeListView(CalvaRo e)
        {
            pdfViewer = e;
            this.Name = "PageSizeDropDown";
            // The wrapper collection must exist before AddItems, which adds a ToolbarItem to it
            // for every entry.
            Items = new ToolbarItemCollection(this);
            this.ScrollableToolbar = new SfToolbar();

            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Orientation = ToolbarOrientation.Vertical;
            }

            // Each key becomes the item's Name, and UpdateSelection and PageSizeToolbar_Tapped
            // compare against these exact strings, so a renamed key must change in all three
            // places. For fit entries the tuple is glyph and caption; for zoom entries Item1 is
            // the text shown and Item2 is not read by AddItems.
            Dictionary<string, (string, string)> pageSizeItems = [];
            // The two fit entries are added only when both captions are non-null.
            if (fitToWidthText != null && fitToPageText != null)
            {
                pageSizeItems.Add("Fit to Width", (ToolbarMaterialFontName.FitToWidth!, fitToWidthText));
                pageSizeItems.Add("Fit to Page", (ToolbarMaterialFontName.FitToPage!, fitToPageText));
            }
            pageSizeItems.Add("PageSizeSeparator", ("Separator", "Separator"));
            pageSizeItems.Add("Zoom25", (zoom25Text!, "Zoom25"));
            pageSizeItems.Add("Zoom50", (zoom50Text!, "Zoom50"));
            pageSizeItems.Add("Zoom100", (zoom100Text!, "Zoom100"));
            pageSizeItems.Add("Zoom125", (zoom125Text!, "Zoom125"));
            pageSizeItems.Add("Zoom150", (zoom150Text!, "Zoom150"));

            AddItems(pageSizeItems, e.ZoomMode == ZoomMode.FitToWidth);

            if (this.ScrollableToolbar != null)
            {
                // The toolbar reuses the view's Name, so it gets the AutomationId
                // "PageSizeDropDown", and each item's id starts with it.
                this.ScrollableToolbar.AutomationId = Name;
                this.ScrollableToolbar.Background = Colors.Transparent;
                // Handlers are attached after the items are built; DisposeItem removes these same
                // two subscriptions.
                this.ScrollableToolbar.Tapped += PageSizeToolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction += PageSizeToolbar_Touch;
            }

            // Applies the styling for the current zoom state to every item, including the
            // glass-mode text colors that AddItems does not set.
            UpdateSelection();
        }

        /// <summary>
        /// Works out each item's selected state from the viewer alone and restyles it, so it can be
        /// called after any zoom change. Each item is judged on its own, so a fit item and a zoom
        /// item can both be highlighted when the mode and the factor both match.
        /// </summary>
        internal void UpdateSelection()
        {
            // Nothing to style once DisposeItem has cleared the viewer and the toolbar.
            if (pdfViewer == null || this.ScrollableToolbar?.Items == null)
            {
                return;
            }

            foreach (var item in this.ScrollableToolbar.Items.OfType<SfToolbarItem>())
            {
                if (item.View != null)
                {
                    bool isSelected = false;
                    if (item.Name == "Fit to Width" && pdfViewer.ZoomMode == ZoomMode.FitToWidth)
                    {
                        isSelected = true;
                    }
                    else if (item.Name == "Fit to Page" && pdfViewer.ZoomMode == ZoomMode.FitToPage)
                    {
                        isSelected = true;
                    }
                    else if (item.Name == "Zoom25" && pdfViewer.ZoomFactor == 0.25)
                    {
                        isSelected = true;
                    }
                    else if (item.Name == "Zoom50" && pdfViewer.ZoomFactor == 0.5)
                    {
                        isSelected = true;
                    }
                    else if (item.Name == "Zoom100" && pdfViewer.ZoomFactor == 1.0)
                    {
                        isSelected = true;
                    }
                    else if (item.Name == "Zoom125" && pdfViewer.ZoomFactor == 1.25)
                    {
                        isSelected = true;
                    }
                    else if (item.Name == "Zoom150" && pdfViewer.ZoomFactor == 1.5)
                    {
                        isSelected = true;
                    }

                    // In glass mode the selection shows as a text color; otherwise it shows as a
                    // background, and unselected items, the separator included, get a transparent
                    // background.
                    if (pdfViewer.EnableLiquidGlassEffect)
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
                        item.View.Background = isSelected ? pdfViewer.PageSizeListViewPressedColor : Colors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Marks a view as selected: glass mode recolors its text, other modes fill its background
        /// with the viewer's pressed color.
        /// </summary>
        private void ApplySelectionColor(View view)
        {
            if (pdfViewer?.EnableLiquidGlassEffect ?? false)
            {
                SetIconTextColor(view, LiquidGlassConstants.DropDownSelectionTextColor);
            }
            else
            {
                view.Background = pdfViewer?.PageSizeListViewPressedColor;
            }
        }

        /// <summary>
        /// Restores a view to its unselected look; glass mode also resets the text to the viewer's
        /// list text color.
        /// </summary>
        private void ApplyUnselectionStyle(View view)
        {
            if (pdfViewer?.EnableLiquidGlassEffect ?? false)
            {
                SetIconTextColor(view, pdfViewer.PageSizeListViewTextColor);
                view.Background = Colors.Transparent;
            }
            else
            {
                view.Background = Colors.Transparent;
            }
        }

        /// <summary>
        /// Recolors the text of the two view shapes AddItems creates: a Border holding a Label for
        /// percentage items and a ToolbarButtonIcon for fit items. Other views, such as the
        /// separator's Border holding a SeparatorView, are left unchanged.
        /// </summary>
        private void SetIconTextColor(View view, Color color)
        {
            // Check if it's our Border with Label content (for glass mode)
            if (view is Border border && border.Content is Label label)
            {
                label.TextColor = color;
                return;
            }
            // Check if it's a ToolbarButtonIcon
            if (view is ToolbarButtonIcon toolbarButtonIcon)
            {
                if (toolbarButtonIcon.IconLabel != null)
                {
                    toolbarButtonIcon.IconLabel.TextColor = color;
                }
                if (toolbarButtonIcon.IconNameLabel != null)
                {
                    toolbarButtonIcon.IconNameLabel.TextColor = color;
                }
            }
        }

        /// <summary>
        /// Turns each dictionary entry into a view and registers it twice: as an SfToolbarItem in
        /// the scrollable toolbar, which raises the tap and touch events, and as a ToolbarItem
        /// wrapper in Items. No item is built when the viewer is null.
        /// </summary>
        internal void AddItems(Dictionary<string, (string, string)> items, bool IsSelected)
        {
            foreach (var item in items)
            {
                View? view;
                bool isSelectedValue = false;
                if (pdfViewer != null)
                {
                    // The separator is a 20-unit-high transparent Border around a centered line in
                    // the viewer's separator color; it gets no AutomationId or semantic
                    // description.
                    if (item.Key.Equals("PageSizeSeparator"))
                    {
                        Border borderSeparator = new()
                        {
                            Stroke = Colors.Transparent
                        };
                        borderSeparator.HeightRequest = 20;

                        Syncfusion.Maui.Core.Internals.SeparatorView separatorView = new Syncfusion.Maui.Core.Internals.SeparatorView(false)
                        {
                            Color = pdfViewer.StampContextMenuSeparatorColor,
                            VerticalOptions = LayoutOptions.Center
                        };
                        borderSeparator.Content = separatorView;
                        view = borderSeparator;

                        this.ScrollableToolbar?.Items?.Add(new SfToolbarItem { View = view, Alignment = ToolbarItemAlignment.Start, Name = item.Key });
                        pdfViewerToolbarItem = new ToolbarItem(view, item.Key); this.Items?.AddExistingItem(pdfViewerToolbarItem);
                    }
                    else
                    {
                        if (item.Key == "Fit to Width" || item.Key == "Fit to Page")
                        {
                            // Fit items are icon-and-caption buttons sized with the list-view
                            // width constants.
                            ToolbarButtonIcon? toolBarIconView = new ToolbarButtonIcon(item.Value.Item1, item.Value.Item2, true, ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.PageListViewLabelItemsWidthRequest);
                            if (toolBarIconView != null && toolBarIconView.IconNameLabel != null && toolBarIconView.IconLabel != null)
                            {
                                // In right-to-left layouts the icon gets 8 units on its left and
                                // 16 on its right, and the caption gets 8 on its right.
                                if (pdfViewer.FlowDirection == FlowDirection.RightToLeft)
                                {
                                    toolBarIconView.IconLabel.Padding = new Thickness(8, 0, 16, 0);
                                    toolBarIconView.IconNameLabel.Padding = new Thickness(0, 0, 8, 0);
                                }
                                toolBarIconView.IconLabel.TextColor = pdfViewer.PageSizeListViewTextColor;
                                toolBarIconView.IconNameLabel.TextColor = pdfViewer.PageSizeListViewTextColor;
                                // Only fit items can start selected here; their background is set
                                // at build time, and that view becomes the initial iconView.
                                if (item.Key == "Fit to Width" && pdfViewer.ZoomMode == ZoomMode.FitToWidth)
                                {
                                    isSelectedValue = true;
                                }
                                else if (item.Key == "Fit to Page" && pdfViewer.ZoomMode == ZoomMode.FitToPage)
                                {
                                    isSelectedValue = true;
                                }
                                if (isSelectedValue)
                                {
                                    toolBarIconView.Background = GetPressedColor();
                                }
                            }
                            view = toolBarIconView;
                        }
                        else
                        {
                            // Percentage items are a 40-unit-high Border holding one label, with
                            // 16 units of horizontal padding and automatic font scaling turned
                            // off.
                            Border border = new Border()
                            {
                                Padding = new Thickness(0),
                                Stroke = Colors.Transparent,
                            };
                            border.HeightRequest = 40;
                            Label pageSizeToolbarItems = new Label()
                            {
                                Text = item.Value.Item1,
                                FontAutoScalingEnabled = false,
                                TextColor = pdfViewer?.PageSizeListViewTextColor ?? Colors.Black,
                                VerticalOptions = LayoutOptions.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                Margin = new Thickness(0),
                                FontSize = 18,
                                HeightRequest = 40,
                                Padding = new Thickness(16, 0, 16, 0),
                                FontFamily = "MauiMaterialAssets",
                            };
                            border.Content = pageSizeToolbarItems;
                            view = border;
                        }
                        if (view != null)
                        {
                            // For example, the key "Zoom50" gives the AutomationId and semantic
                            // description "PageSizeDropDownZoom50".
                            string automationId = Name + item.Key;
                            view.AutomationId = automationId;
                            SemanticProperties.SetDescription(view, automationId);
                            this.ScrollableToolbar?.Items?.Add(new SfToolbarItem { View = view, Alignment = ToolbarItemAlignment.Start, Name = item.Key });
                            pdfViewerToolbarItem = new ToolbarItem(view, item.Key);
                            if (isSelectedValue)
                            {
                                selectedToolbarItem = pdfViewerToolbarItem;
                                iconView = view;
                            }
                            this.Items?.AddExistingItem(pdfViewerToolbarItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the zoom for the tapped item and then restyles the list. Setting ZoomMode or
        /// ZoomFactor is left to the viewer. A tap on the separator matches no case, yet still
        /// hides the view-mode layout and refreshes the selection.
        /// </summary>
        void PageSizeToolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            if (pdfViewer == null || e.NewToolbarItem == null)
            {
                return;
            }

            switch (e.NewToolbarItem.Name)
            {
                case "Fit to Width":
                    pdfViewer.ZoomMode = ZoomMode.FitToWidth;
                    if (pdfViewer.PageSizeListViewLayout != null)
                        pdfViewer.PageSizeListViewLayout.IsVisible = false;
                    break;
                case "Fit to Page":
                    pdfViewer.ZoomMode = ZoomMode.FitToPage;
                    if (pdfViewer.PageSizeListViewLayout != null)
                        pdfViewer.PageSizeListViewLayout.IsVisible = false;
                    break;
                case "Zoom25":
                    pdfViewer.ZoomFactor = 0.25;
                    if (pdfViewer.PageSizeListViewLayout != null)
                        pdfViewer.PageSizeListViewLayout.IsVisible = false;
                    break;
                case "Zoom50":
                    pdfViewer.ZoomFactor = 0.5;
                    if (pdfViewer.PageSizeListViewLayout != null)
                        pdfViewer.PageSizeListViewLayout.IsVisible = false;
                    break;
                case "Zoom100":
                    pdfViewer.ZoomFactor = 1.0;
                    if (pdfViewer.PageSizeListViewLayout != null)
                        pdfViewer.PageSizeListViewLayout.IsVisible = false;
                    break;
                case "Zoom125":
                    pdfViewer.ZoomFactor = 1.25;
                    if (pdfViewer.PageSizeListViewLayout != null)
                        pdfViewer.PageSizeListViewLayout.IsVisible = false;
                    break;
                case "Zoom150":
                    pdfViewer.ZoomFactor = 1.5;
                    if (pdfViewer.PageSizeListViewLayout != null)
                        pdfViewer.PageSizeListViewLayout.IsVisible = false;
                    break;
            }

            // The view-mode options layout is hidden on every handled tap, whichever item was
            // chosen.
            if (pdfViewer.ViewModeOptionsLayout != null)
                pdfViewer.ViewModeOptionsLayout.IsVisible = false;

            UpdateSelection();
        }

        /// <summary>
        /// Tracks pointer feedback across items through iconView. The first block deals with the
        /// previously tracked view: if the same enabled view is touched again it gets a fixed
        /// translucent background, otherwise a previous Border is reset. Then the new view is
        /// tracked and styled by pointer action.
        /// </summary>
        void PageSizeToolbar_Touch(object? sender, ToolbarItemTouchInteractionEventArgs? e)
        {
            if (this.iconView != null && this.iconView.Equals(e?.ToolbarItem?.View) && this.iconView.IsEnabled)
            {
                this.iconView.Background = Color.FromRgba(73, 69, 79, 20);
            }
            else
            {
                if (this.iconView != null)
                {
                    if (this.iconView is Border border)
                    {
                        border.Background = Colors.Transparent;
                        border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
                    }
                }
            }
            // From here on iconView is the view under the pointer, or null when the event carries
            // no item.
            this.iconView = e?.ToolbarItem?.View;
            // Pressed, hover and exit styling applies only to Border views, so fit items, which
            // are ToolbarButtonIcon views, only receive the fixed color from the first block. For
            // a Border, these branches run after that block and overwrite its color.
            if (this.iconView != null && e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && pdfViewer != null && this.iconView.IsEnabled)
            {
                if (this.iconView is Border border)
                {
                    border.Background = GetPressedColor();
                    border.StrokeShape = GetRoundRectangle();
                }
            }
            else if (this.iconView != null && ((e != null && e.PointerActions == ToolbarItemPointerActions.Entered) || (e != null && e.PointerActions == ToolbarItemPointerActions.Moved)) && pdfViewer != null && this.iconView.IsEnabled)
            {
                if (this.iconView is Border border)
                {
                    border.Background = GetHoverColor();
                    border.StrokeShape = GetRoundRectangle();
                }
            }
            else if (this.iconView != null && e != null && e.PointerActions == ToolbarItemPointerActions.Exited)
            {
                if (this.iconView is Border border)
                {
                    border.Background = Colors.Transparent;
                    border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
                }
            }
        }

        /// <summary>
        /// Hover and press shapes are rounded with radius 12 in glass mode and square otherwise.
        /// </summary>
        private Microsoft.Maui.Controls.Shapes.RoundRectangle GetRoundRectangle()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 };
            }
            return new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
        }

        /// <summary>
        /// Glass mode uses its own pressed brush; otherwise the viewer's pressed color is wrapped
        /// in a solid brush.
        /// </summary>
        private Microsoft.Maui.Controls.Brush GetPressedColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownPressedColor;
            }
            return new Microsoft.Maui.Controls.SolidColorBrush(pdfViewer?.PageSizeListViewPressedColor);
        }

        /// <summary>
        /// Falls back to a transparent hover when there is no viewer or it has no hover color.
        /// </summary>
        private Microsoft.Maui.Graphics.Color GetHoverColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownHoverColor;
            }
            return pdfViewer?.PageSizeListViewHoverColor ?? Colors.Transparent;
        }

        /// <summary>
        /// Tears the view down in a fixed order: unhook the event handlers first so no tap or touch
        /// reaches half-cleared items, then for each of the three toolbars release every item view
        /// and its handler, clear it and null it, and finally drain the wrapper list and drop the
        /// viewer.
        /// </summary>
        internal void DisposeItem()
        {
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Tapped -= PageSizeToolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction -= PageSizeToolbar_Touch;
            }

            if (this.ScrollableToolbar?.Items != null)
            {
                for (int i = 0; i < this.ScrollableToolbar.Items.Count; i++)
                {
                    if (this.ScrollableToolbar.Items[i] is SfToolbarItem item)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            item.View?.Handler?.DisconnectHandler();
                            item.View = null;
                        }
                    }
                }
            }
            this.ScrollableToolbar?.Items?.Clear();
            this.ScrollableToolbar?.Children.Clear();
            this.ScrollableToolbar?.Clear();
            this.ScrollableToolbar?.Handler?.DisconnectHandler();
            this.ScrollableToolbar?.Dispose();
            // Nulling ScrollableToolbar makes later UpdateSelection calls return early.
            this.ScrollableToolbar = null;

            if (this.FixedToolbar?.Items != null)
            {
                for (int i = 0; i < this.FixedToolbar.Items.Count; i++)
                {
                    if (this.FixedToolbar.Items[i] is SfToolbarItem item)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            item.View?.Handler?.DisconnectHandler();
                            item.View = null;
                        }
                    }
                }
            }
            this.FixedToolbar?.Handler?.DisconnectHandler();
            this.FixedToolbar?.Items?.Clear();
            this.FixedToolbar?.Clear();
            this.FixedToolbar = null;

            if (this.OverlayToolbar?.Items != null)
            {
                for (int i = 0; i < this.OverlayToolbar.Items.Count; i++)
                {
                    if (this.OverlayToolbar.Items[i] is SfToolbarItem item)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            item.View?.Handler?.DisconnectHandler();
                            item.View = null;
                        }
                    }
                }
            }
            this.OverlayToolbar?.Handler?.DisconnectHandler();
            this.OverlayToolbar?.Items?.Clear();
            this.OverlayToolbar?.Clear();
            this.OverlayToolbar = null;

            this.FixedToolbarView = null;
            this.iconView = null;

            // j never advances: each pass removes the item at index 0 until the list is empty, and
            // the loop ends when Items or its list is null because the lifted comparison with null
            // is false.
            int j = 0;
            while (j < Items?.toolbarItems?.Count)
            {
                var toolbarItem = Items.toolbarItems[j];
                toolbarItem.View?.Handler?.DisconnectHandler();
                Items?.toolbarItems.Remove(toolbarItem);
            }
            Items?.toolbarItems.Clear();
            Items = null;
            Name = null;
            pdfViewer = null;
        }

        /// <summary>
        /// Overrides the base visibility change with an empty body, so calls to it leave this view
        /// as it is.
        /// </summary>
        internal override void ChangeVisibility(bool value)
        {
        }
    }
}
