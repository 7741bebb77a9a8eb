/*
 * Builds and drives the vertical drop-down for stamps: one entry for standard stamps, one for
 * custom stamps, a separator, and one that opens the create-stamp dialog. The constructor fills
 * ScrollableToolbar through AddItems, which also registers each view in Items and then hooks the
 * tap and pointer handlers. Toolbar_Tapped acts on the tapped item's Name, which is the dictionary
 * key. It adds the target list or dialog to the viewer's Children on first use and toggles its
 * visibility after that. StampList_Touch keeps the last touched view in iconView so it can paint
 * hover and pressed states and clear them later. DisposeItem unhooks the handlers, tears down all
 * three toolbars and drops the viewer.
 */
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Toolbar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// StampDropDown View Layout customization for stamp related widgets are defined in this class
    /// </summary>
    internal sealed class StampContextMenu : Toolbar
    {
        /// <summary>
        /// Viewer that owns the stamp lists and dialog this menu shows; AddItems builds nothing
        /// while it is null, and DisposeItem sets it back to null.
        /// </summary>
        private CalvaRo? pdfViewer;
        /// <summary>
        /// Last view reported by ItemTouchInteraction, kept so its highlight can be cleared when
        /// the pointer reaches another item or leaves.
        /// </summary>
        private View? iconView;

        /// <summary>
        /// Set by AddItems to the Custom Stamps button, which starts disabled, so StampList_Touch
        /// paints no hover or pressed state on it until its IsEnabled is set again.
        /// </summary>
        internal View? CustomStampIcon { get; set; }

        /// <summary>
        /// Each label falls back to fixed English text when the localized lookup returns null.
        /// </summary>
        private string standardStampText = CalvaRoResources.GetLocalizedString("StandardStamps") ?? "Standard Stamps";
        private string customStampText = CalvaRoResources.GetLocalizedString("CustomStamps") ?? "Custom Stamps";
        private string createStampsText = CalvaRoResources.GetLocalizedString("CreateStamps") ?? "Create Stamps";

        /// <summary>
        /// Initializes the stamp context menu and adds its items
        /// </summary>
        public StampContextMenu(CalvaRo e)
        {
            // Name must be set before AddItems, because each button's AutomationId is this name
            // followed by the item key.
            this.Name = "StampDropDown";
            // Must also be set before AddItems, which skips every entry while the viewer is null.
            this.pdfViewer = e;
            // The stamp entries live in a new vertical, transparent SfToolbar rather than in the
            // fixed or overlay toolbars.
            this.ScrollableToolbar = new SfToolbar();

            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Background = Colors.Transparent;
                this.ScrollableToolbar.Orientation = ToolbarOrientation.Vertical;
            }

            // Create dictionary to hold all additional toolbar items for the stamp context menu
            Dictionary<string, (string icon, string label)> additionaltoolbaritems = new()
            {
                {"StandardStamps", (ToolbarMaterialFontName.RightArrow, this.standardStampText)},
                {"CustomStamps", (ToolbarMaterialFontName.RightArrow, this.customStampText)},
                {"Separator", new("StampSeparator", "Separator")},
                {"CreateStamps", (ToolbarMaterialFontName.Plus, this.createStampsText)}
            };

            // The keys double as item names that Toolbar_Tapped switches on; the separator's tuple
            // is never read, because AddItems builds the separator from its key alone.
            this.AddItems(additionaltoolbaritems);
        }

        /// <summary>
        /// To dispose this instance
        /// </summary>
        internal void DisposeItem()
        {
            // Unsubscribe from events
            if (this.ScrollableToolbar != null)
            {
                // Handlers are removed first so no tap or pointer event reaches a toolbar that is
                // being torn down.
                this.ScrollableToolbar.Tapped -= this.Toolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction -= this.StampList_Touch;
            }

            // Dispose items in ScrollableToolbar
            if (this.ScrollableToolbar?.Items != null)
            {
                // Each item view is disposed, cut from its platform handler and detached before
                // the list itself is cleared.
                for (int i = 0; i < this.ScrollableToolbar.Items.Count; i++)
                {
                    if (this.ScrollableToolbar.Items[i] is SfToolbarItem item && item.View != null)
                    {
                        item.DisposeToolBarItem();
                        item.View.DisconnectHandlers();
                        item.View = null;
                    }
                }
            }
            // Items, children and handler of the scrollable toolbar are cleared in that order, and
            // then the toolbar is disposed and dropped.
            this.ScrollableToolbar?.Items?.Clear();
            this.ScrollableToolbar?.Children.Clear();
            this.ScrollableToolbar?.Clear();
            this.ScrollableToolbar?.Handler?.DisconnectHandler();
            this.ScrollableToolbar?.Dispose();
            this.ScrollableToolbar = null;

            // Dispose items in FixedToolbar
            if (this.FixedToolbar?.Items != null)
            {
                // Same per-item teardown for the fixed toolbar, which is cleared and dropped but
                // not disposed.
                for (int i = 0; i < this.FixedToolbar.Items.Count; i++)
                {
                    if (this.FixedToolbar.Items[i] is SfToolbarItem item && item.View != null)
                    {
                        item.DisposeToolBarItem();
                        item.View.DisconnectHandlers();
                        item.View = null;
                    }
                }
            }

            if (this.FixedToolbar != null)
            {
                this.FixedToolbar.Handler?.DisconnectHandler();
            }

            this.FixedToolbar?.Items?.Clear();
            this.FixedToolbar?.Clear();
            this.FixedToolbar = null;

            // Dispose items in OverlayToolbar
            if (this.OverlayToolbar?.Items != null)
            {
                // Same per-item teardown for the overlay toolbar, which is also cleared and
                // dropped without Dispose.
                for (int i = 0; i < this.OverlayToolbar.Items.Count; i++)
                {
                    if (this.OverlayToolbar.Items[i] is SfToolbarItem item && item.View != null)
                    {
                        item.DisposeToolBarItem();
                        item.View.DisconnectHandlers();
                        item.View = null;
                    }
                }
            }

            if (this.OverlayToolbar != null)
            {
                this.OverlayToolbar.Handler?.DisconnectHandler();
            }

            this.OverlayToolbar?.Items?.Clear();
            this.OverlayToolbar?.Clear();
            this.OverlayToolbar = null;

            // Null out icon and views
            this.FixedToolbarView = null;
            this.iconView = null;

            // Dispose and clear toolbarItems
            foreach (var toolitem in this.Items?.toolbarItems ?? [])
            {
                // Views that AddItems registered in Items are disconnected from their handlers
                // here as well.
                var itemView = toolitem.View;
                if (itemView == null)
                {
                    break;
                }

                itemView.DisconnectHandlers();
            }
            this.Items?.toolbarItems.Clear();
            this.Items = null;

            this.Name = null;
            // With the viewer, Items and ScrollableToolbar all null, AddItems would add nothing
            // and Toolbar_Tapped finds nothing to act on, so this instance is not rebuilt.
            this.pdfViewer = null;
        }

        /// <summary>
        /// To add drop down items
        /// </summary>
        /// <param name="additonalToolbarItems">additional toolbar items</param>
        internal void AddItems(Dictionary<string, (string icon, string label)> additonalToolbarItems)
        {
            // Entries become views one by one; each view is added both to ScrollableToolbar and to
            // Items, so the two collections hold the same views.
            foreach (var item in additonalToolbarItems)
            {
                if (this.pdfViewer != null)
                {
                    View? button;
                    if (item.Key.Equals("Separator"))
                    {
                        // The separator is a Border 5 units tall with a transparent stroke,
                        // wrapping a SeparatorView that takes the viewer's separator color and is
                        // centered vertically in that height.
                        Border separatorBorder = new Border
                        {
                            Stroke = Colors.Transparent,
                            HeightRequest = 5,

                        };

                        Syncfusion.Maui.Core.Internals.SeparatorView separator = new Syncfusion.Maui.Core.Internals.SeparatorView(false)
                        {
                            Color = this.pdfViewer.StampContextMenuSeparatorColor,
                            VerticalOptions = LayoutOptions.Center,
                        };

                        separatorBorder.Content = separator;

                        // The separator gets no AutomationId and is not disabled; it still becomes
                        // a toolbar item named Separator, which Toolbar_Tapped has no case for.
                        button = separatorBorder;

                    }
                    else
                    {
                        // In right-to-left layouts one specific icon glyph is swapped for another
                        // and the label padding moves to the other side; every other glyph passes
                        // through unchanged.
                        bool isRightToLeft = this.pdfViewer.FlowDirection == FlowDirection.RightToLeft;

                        string iconFontName = item.Value.icon;
                        if (isRightToLeft)
                        {
                            iconFontName = item.Value.icon.Equals("\uE706")
                                ? "\uE707"
                                : item.Value.icon;
                        }

                        // Widths come from ToolbarConstants, so every entry gets the same button
                        // width and label width.
                        button = new ToolbarButtonIcon(iconFontName, item.Value.label, false, ToolbarConstants.StampListViewToolbarWidth, ToolbarConstants.StampListViewLabelWidth);

                        // Adjust padding if the button is a ToolbarButtonIcon and has an IconLabel
                        if (button is ToolbarButtonIcon toolbarButtonIcon && toolbarButtonIcon.IconNameLabel != null)
                        {
                            if (isRightToLeft)
                            {
                                // Sixteen units of padding sit between icon and label: on the
                                // right in RTL, on the left otherwise.
                                toolbarButtonIcon.IconNameLabel.Padding = new Thickness(0, 0, 16, 0);
                            }
                            else
                            {
                                toolbarButtonIcon.IconNameLabel.Padding = new Thickness(16, 0, 0, 0);
                            }
                        }

                        // For example, Name StampDropDown and key CreateStamps give
                        // StampDropDownCreateStamps, which also serves as the accessibility
                        // description.
                        string automationid = this.Name + item.Key;
                        button.AutomationId = automationid;
                        SemanticProperties.SetDescription(button, automationid);

                        // Custom Stamps starts disabled, and its view is kept in CustomStampIcon.
                        if (item.Key.Equals("CustomStamps"))
                        {
                            this.CustomStampIcon = button;
                            button.IsEnabled = false;
                        }
                    }

                    // Name carries the dictionary key, the value Toolbar_Tapped reads from
                    // NewToolbarItem.
                    this.ScrollableToolbar?.Items?.Add(new SfToolbarItem()
                    {
                        View = button,
                        Alignment = ToolbarItemAlignment.Start,
                        Name = item.Key
                    });

                    // The same view is registered in Items too; DisposeItem later disconnects the
                    // handlers of views found there.
                    ToolbarItem newitem = new ToolbarItem(button, item.Key);
                    this.Items?.AddExistingItem(newitem);
                }
            }

            // Handlers are attached only after the whole list has been built.
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Tapped += this.Toolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction += this.StampList_Touch;
            }
        }

        /// <summary>
        /// Method that defines the functionality for the drop down items menu items based on its selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Toolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            // Dispatch uses the SfToolbarItem name set in AddItems; Separator and any other name
            // fall through and do nothing.
            switch (e.NewToolbarItem?.Name)
            {
                case "StandardStamps":
                    if (this.pdfViewer?.StandardStampListView != null)
                    {
                        if (this.pdfViewer.StampMoreOptionLayoutViewDesktop != null)
                        {
                            // The list is placed just right of the more-option layout. For
                            // example, a left margin of 100 and a width of 200 put it at x 300.
                            // Its top is the shared list margin plus 5.
                            this.pdfViewer.StandardStampListView.Margin = new Thickness(this.pdfViewer.StampMoreOptionLayoutViewDesktop.Margin.Left + this.pdfViewer.StampMoreOptionLayoutViewDesktop.Width, ToolbarConstants.ListViewToolbarTopMargin + 5, 0, 0);
                        }

                        // The first tap adds the list to the viewer's Children once and flags it,
                        // so later taps only toggle visibility instead of adding it again.
                        if (!this.pdfViewer.StandardStampListView.IsAddedInView)
                        {
                            this.pdfViewer.StandardStampListView.VerticalOptions = LayoutOptions.Start;
                            this.pdfViewer.StandardStampListView.HorizontalOptions = LayoutOptions.Start;
                            this.pdfViewer.StandardStampListView.IsAddedInView = true;
                            this.pdfViewer.Children.Add(this.pdfViewer.StandardStampListView);
                            this.pdfViewer.StandardStampListView.IsVisible = true;
                        }
                        else
                        {
                            if (this.pdfViewer.CustomStampListView != null && this.pdfViewer.StandardStampListView != null)
                            {
                                // On later taps the custom list is hidden so only one stamp list
                                // shows, and the standard list flips between shown and hidden.
                                this.pdfViewer.CustomStampListView.IsVisible = false;
                                this.pdfViewer.StandardStampListView.IsVisible = !this.pdfViewer.StandardStampListView.IsVisible;
                            }
                        }
                    }

                    break;
                case "CustomStamps":
                    if (this.pdfViewer?.CustomStampListView != null)
                    {
                        if (this.pdfViewer.StampMoreOptionLayoutViewDesktop != null)
                        {
                            // Same horizontal placement as the standard list, but the top margin
                            // adds 47 instead of 5.
                            this.pdfViewer.CustomStampListView.Margin = new Thickness(this.pdfViewer.StampMoreOptionLayoutViewDesktop.Margin.Left + this.pdfViewer.StampMoreOptionLayoutViewDesktop.Width, ToolbarConstants.ListViewToolbarTopMargin + 47, 0, 0);
                        }

                        // Added to the viewer's Children on the first tap only, then flagged.
                        if (!this.pdfViewer.CustomStampListView.IsAddedInView)
                        {
                            this.pdfViewer.CustomStampListView.VerticalOptions = LayoutOptions.Start;
                            this.pdfViewer.CustomStampListView.HorizontalOptions = LayoutOptions.Start;
                            this.pdfViewer.CustomStampListView.IsAddedInView = true;
                            this.pdfViewer.Children.Add(this.pdfViewer.CustomStampListView);
                            this.pdfViewer.CustomStampListView.IsVisible = true;
                        }
                        else
                        {
                            if (this.pdfViewer.CustomStampListView != null && this.pdfViewer.StandardStampListView != null)
                            {
                                // Mirrors the standard case: the standard list is hidden and the
                                // custom list toggles.
                                this.pdfViewer.StandardStampListView.IsVisible = false;
                                this.pdfViewer.CustomStampListView.IsVisible = !this.pdfViewer.CustomStampListView.IsVisible;
                            }
                        }
                    }

                    break;
                case "CreateStamps":
                    if (this.pdfViewer?.CustomStampViewDialog != null)
                    {
                        // Subscribers may cancel through args; the dialog is marked as added only
                        // once it is added, so a tap after a cancelled one adds and shows it.
                        AnnotationModalViewAppearingEventArgs args = new AnnotationModalViewAppearingEventArgs(null);
                        // The appearing event is raised on every tap before the dialog is touched,
                        // so the Cancel value read below reflects every subscriber.
                        this.pdfViewer.OnCustomStampModalViewAppearing(args);

                        if (!this.pdfViewer.CustomStampViewDialog.IsAddedInView)
                        {
                            if (!args.Cancel)
                            {
                                this.pdfViewer.CustomStampViewDialog.IsAddedInView = true;
                                this.pdfViewer.Children.Add(this.pdfViewer.CustomStampViewDialog);
                                this.pdfViewer.CustomStampViewDialog.IsVisible = true;
                            }
                        }
                        else
                        {
                            if (!args.Cancel)
                            {
                                // An already added dialog is toggled, so a tap while it is showing
                                // hides it.
                                this.pdfViewer.CustomStampViewDialog.IsVisible = !this.pdfViewer.CustomStampViewDialog.IsVisible;
                            }
                        }

                        // Both stamp lists are hidden whether or not the dialog opened.
                        if (this.pdfViewer.CustomStampListView != null && this.pdfViewer.StandardStampListView != null)
                        {
                            this.pdfViewer.CustomStampListView.IsVisible = false;
                            this.pdfViewer.StandardStampListView.IsVisible = false;
                        }

                        // A cancelled tap then closes the stamp dialogs through the viewer.
                        if (args.Cancel)
                        {
                            this.pdfViewer.CloseStampDialogs();
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// To disappear the highlight from the dropdown
        /// </summary>
        internal void DisappearHighlight()
        {
            // Only backgrounds are reset; stroke shapes and iconView stay as they are, so the next
            // touch event still compares against the last touched view.
            if (this.ScrollableToolbar?.Items != null)
            {
                foreach (var item in this.ScrollableToolbar.Items.OfType<SfToolbarItem>())
                {
                    if (item.View != null)
                    {
                        item.View.Background = Colors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Stamp toolbarItems pointer interaction handled here
        /// </summary>
        private void StampList_Touch(object? sender, ToolbarItemTouchInteractionEventArgs e)
        {
            // The previous view is handled first. If the event is for that same enabled view, it
            // gets a fixed tint. Otherwise, a previous Border loses its background and its rounded
            // corners.
            if (this.iconView != null)
            {
                if (this.iconView.Equals(e?.ToolbarItem?.View) && this.iconView.IsEnabled)
                {
                    this.iconView.Background = Color.FromRgba(73, 69, 79, 20);
                }
                else
                {
                    if (this.iconView is Border border)
                    {
                        border.Background = Colors.Transparent;
                        border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle() { CornerRadius = new CornerRadius(0) };
                    }
                }
            }

            // iconView now holds the view from this event, or null when the event or its item is
            // null.
            this.iconView = e?.ToolbarItem?.View;

            // Pressed is checked before hover, and both are ignored for disabled views or when
            // there is no viewer.
            if (this.iconView != null && e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && this.pdfViewer != null && this.iconView.IsEnabled)
            {
                // Highlight styling applies only when the view is a Border; other view types keep
                // their look.
                if (this.iconView is Border prstampIcon)
                {
                    prstampIcon.Background = this.GetPressedColor();
                    prstampIcon.StrokeShape = GetRoundRectangle();
                }
            }
            else if (this.iconView != null && (e != null && e.PointerActions == ToolbarItemPointerActions.Entered || e != null && e.PointerActions == ToolbarItemPointerActions.Moved) && this.pdfViewer != null && this.iconView.IsEnabled)
            {
                // Entered and Moved both paint the hover color, so the view stays highlighted
                // while the pointer moves over it.
                if (this.iconView is Border hovstampIcon)
                {
                    hovstampIcon.Background = this.GetHoverColor();
                    hovstampIcon.StrokeShape = GetRoundRectangle();
                }
            }
            else if (this.iconView != null && e != null && e.PointerActions == ToolbarItemPointerActions.Exited)
            {
                // Exit clears the highlight and squares the corners whether or not the view is
                // enabled.
                if (this.iconView is Border strokestampIcon)
                {
                    strokestampIcon.Background = Colors.Transparent;
                    strokestampIcon.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle() { CornerRadius = new CornerRadius(0) };
                }
            }
        }

        /// <summary>
        /// Corners are 12 when the liquid glass effect is on and square otherwise, so highlights
        /// follow that style.
        /// </summary>
        Microsoft.Maui.Controls.Shapes.RoundRectangle GetRoundRectangle()
        {
            if (this.pdfViewer != null && this.pdfViewer.EnableLiquidGlassEffect)
            {
                return new Microsoft.Maui.Controls.Shapes.RoundRectangle() { CornerRadius = new CornerRadius(12) };
            }
            else
            {
                return new Microsoft.Maui.Controls.Shapes.RoundRectangle() { CornerRadius = new CornerRadius(0) };
            }
        }

        /// <summary>
        /// Liquid glass uses its shared pressed brush; otherwise the viewer's pressed color is
        /// wrapped in a solid brush.
        /// </summary>
        Brush GetPressedColor()
        {
            if (this.pdfViewer != null && this.pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownPressedColor;
            }

            return new SolidColorBrush(this.pdfViewer?.StampContextMenuIsPressedColor);
        }

        /// <summary>
        /// Falls back to transparent when there is no viewer, which leaves no visible highlight.
        /// </summary>
        Color GetHoverColor()
        {
            if (this.pdfViewer != null && this.pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownHoverColor;
            }

            return this.pdfViewer?.StampContextMenuIsHoveredColor ?? Colors.Transparent;
        }

        /// <summary>
        /// Visibility changes are not handled by this menu
        /// </summary>
        /// <param name="isVisible">requested visibility</param>
        internal sealed override void ChangeVisibility(bool isVisible)
        {
        }
    }
}
