/*
 * Builds a vertical drop-down of font sizes 10 to 16 for free text annotations, highlights the
 * current size and applies a tapped size to the viewer. The constructor fills both the scrollable
 * toolbar and the Items collection from one name-to-text dictionary, then picks the starting size
 * and calls UpdateSelectedItem. Taps parse the size back out of the item name, write it to the
 * selected annotation or the free text settings, raise FontSizeSelected and close the overlay.
 * Touch events restyle the touched Border through the shared iconView field. DisposeItem unhooks
 * the handlers and empties every toolbar, after which the null checks make the other methods
 * return early.
 */
namespace Syncfusion.Maui.PdfViewer
{
    using System.Collections.Generic;
    using System.Linq;
    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Toolbar;

    /// <summary>
    /// FontSizeListView class
    /// </summary>
    internal sealed class FontSizeListView : Toolbar
    {

        #region Fields

        #region Private Fields
        /// <summary>
        /// Supplies the selected annotation, annotation mode, free text settings and list colors.
        /// DisposeItem sets it to null, which makes UpdateSelectedItem and Toolbar_Tapped return
        /// without doing anything.
        /// </summary>
        private CalvaRo pdfViewer;

        /// <summary>
        /// Holds the view last highlighted by UpdateSelectedItem or AddItems, then whichever view
        /// FontSize_Touch last received, so its value depends on which of these ran last.
        /// </summary>
        private View iconView;

        /// <summary>
        /// Assigned only in AddItems, and only when an item's text equals the current
        /// SelectedFontSize.
        /// </summary>
        private ToolbarItem selectedToolbarItem;

        /// <summary>
        /// Overwritten on each pass of the AddItems loop, so after the loop it holds the wrapper
        /// for the last dictionary entry.
        /// </summary>
        private ToolbarItem pdfViewerToolbarItem;

        #endregion

        #region Internal fields
        /// <summary>
        /// Null is treated as 12 by UpdateSelectedItem; the value is compared with item text
        /// through ToString, so 12.0 matches "12" but 10.5 matches no item.
        /// </summary>
        internal double? SelectedFontSize;
        #endregion

        #endregion

        #region Events
        /// <summary>
        /// Raised after a tap with the parsed integer size, after the annotation or settings and
        /// SelectedFontSize have been updated.
        /// </summary>
        internal event EventHandler<double>? FontSizeSelected;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FontSizeListView"/> class.
        /// </summary>
        public FontSizeListView(CalvaRo pdfViewer)
        {
            this.pdfViewer = pdfViewer;
            this.Name = "FontSizeDropDown";
            // Both collections must exist before AddItems, which adds every entry to the
            // scrollable toolbar and to Items.
            this.Items = new ToolbarItemCollection(this);
            this.ScrollableToolbar = new SfToolbar();
            if (ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Orientation = ToolbarOrientation.Vertical;
            }

            // Keys become item names and automation suffixes, values become the visible text.
            // Toolbar_Tapped recovers the size by removing "FontSize" from the name, so each key
            // must be that prefix followed by the number.
            Dictionary<string, string> fontSizeDictionary = new Dictionary<string, string>
                {
                    { "FontSize10", "10" },
                    { "FontSize11", "11" },
                    { "FontSize12", "12" },
                    { "FontSize13", "13" },
                    { "FontSize14", "14" },
                    { "FontSize15", "15" },
                    { "FontSize16", "16" }
                };

            // SelectedFontSize is still unset here, so the highlighting branch in AddItems does
            // not run; UpdateSelectedItem below applies it instead.
            this.AddItems(fontSizeDictionary);

            if (ScrollableToolbar != null)
            {
                this.ScrollableToolbar.AutomationId = Name;
                this.ScrollableToolbar.Tapped += Toolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction += FontSize_Touch;
                this.ScrollableToolbar.Background = Colors.Transparent;
            }

            // Priority order: a selected free text annotation's size, then the free text default
            // while that mode is active, otherwise 12.
            if(pdfViewer.SelectedAnnotation is FreeTextAnnotation freeTextAnnotation)
            {
                this.SelectedFontSize = freeTextAnnotation.FontSize;
            }
            else if (pdfViewer.AnnotationMode == AnnotationMode.FreeText)
            {
                this.SelectedFontSize = pdfViewer.AnnotationSettings.FreeText.FontSize;
            }
            else
            {
                this.SelectedFontSize = 12;
            }
            this.UpdateSelectedItem();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the item interface when a new item is selected from the custom dropdown list view.
        /// </summary>
        internal void UpdateSelectedItem()
        {
            // Also returns after DisposeItem, which nulls both the viewer and the scrollable
            // toolbar.
            if (pdfViewer == null || this.ScrollableToolbar?.Items == null)
            {
                return;
            }

            // For example, a size of 14 gives "14", which equals "FontSize14" with the prefix
            // removed.
            string selectedItem = SelectedFontSize?.ToString() ?? "12";

            foreach (var toolbarItem in this.ScrollableToolbar.Items.OfType<SfToolbarItem>())
            {
                if (toolbarItem.View == null)
                {
                    continue;
                }

                // Each other item with a view is reset, so at most the matching item stays
                // highlighted.
                if (toolbarItem.Name.Replace("FontSize", "") == selectedItem)
                {
                    this.ApplySelectionStyle(toolbarItem.View);
                    this.iconView = toolbarItem.View;
                    continue;
                }
                ApplyUnselectionStyle(toolbarItem.View);
            }
        }
        /// <summary>
        /// With the glass effect only the label color changes and the background stays transparent;
        /// otherwise only the background takes the pressed color.
        /// </summary>
        private void ApplySelectionStyle(View iconView)
        {
            if (pdfViewer?.EnableLiquidGlassEffect ?? false)
            {
                this.SetIconTextColor(iconView, LiquidGlassConstants.DropDownSelectionTextColor);
                iconView.Background = Colors.Transparent;
                return;
            }
            iconView.Background = pdfViewer?.StickyNoteIconListViewPressedColor;
        }

        /// <summary>
        /// Restores the normal text color and a transparent background.
        /// </summary>
        private void ApplyUnselectionStyle(View view)
        {
            this.SetIconTextColor(view, this.pdfViewer?.StickyNoteIconListViewTextColor);
            view.Background = Colors.Transparent;
        }

        /// <summary>
        /// Acts only on a Border whose content is a Label; any other view is left unchanged.
        /// </summary>
        private void SetIconTextColor(View iconView, Color color)
        {
            if (iconView is Border border && border.Content is Microsoft.Maui.Controls.Label label)
            {
                label.TextColor = color;
            }
        }

        /// <summary>
        /// For each entry one Border with a centered label is created and shared by an
        /// SfToolbarItem in the scrollable toolbar and a ToolbarItem added to Items.
        /// </summary>
        internal void AddItems(Dictionary<string, string> items)
        {
            foreach (var item in items)
            {
                View view;
                view = new Border
                {
                    Padding = new Microsoft.Maui.Thickness(0),
                    Stroke = Colors.Transparent, // Border stroke color
                    HeightRequest = 40, // Height of the border
                    Content = new Microsoft.Maui.Controls.Label
                    {
                        Text = item.Value,
                        VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                        HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                        FontAutoScalingEnabled = false,
                        VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        Margin = new Microsoft.Maui.Thickness(0),
                        FontSize = 16,
                        TextColor = this.pdfViewer?.PageSizeListViewTextColor ?? Colors.Black,
                        HeightRequest = 40,
                        WidthRequest = 88,
                        FontFamily = "MauiMaterialAssets",
                    }
                };

                var label = item.Key;
                // For example, "FontSizeDropDown" plus "FontSize10" gives
                // "FontSizeDropDownFontSize10".
                view.AutomationId = Name + label;
                Microsoft.Maui.Controls.SemanticProperties.SetDescription(view, Name + label);
                var toolbarItems = this.ScrollableToolbar?.Items;
                if (toolbarItems != null)
                {
                    var toolbarItem = new SfToolbarItem
                    {
                        View = view,
                        Alignment = ToolbarItemAlignment.Start,
                        Name = item.Key
                    };
                    toolbarItems.Add(toolbarItem);
                }
                pdfViewerToolbarItem = new ToolbarItem(view, item.Key);
                // Compares the item text with the size as a string, the same rule
                // UpdateSelectedItem uses.
                if (this.SelectedFontSize != null && item.Value == SelectedFontSize.ToString())
                {
                    this.selectedToolbarItem = pdfViewerToolbarItem;
                    this.iconView = view;
                    view.BackgroundColor = this.pdfViewer?.PageSizeListViewPressedColor ?? Colors.Gray;
                }

                Items?.AddExistingItem(pdfViewerToolbarItem);
            }
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Runs when an item of the scrollable toolbar is tapped; without a new item or a viewer
        /// the tap is ignored.
        /// </summary>
        private void Toolbar_Tapped(object? sender, ToolbarTappedEventArgs? e)
        {
            if (e?.NewToolbarItem == null || pdfViewer == null)
            {
                return;
            }

            // "FontSize15" becomes "15"; a name that does not parse falls back to 12.
            var fontSizeText = e.NewToolbarItem.Name.Replace("FontSize", "");

            if (!int.TryParse(fontSizeText, out var fontSize))
            {
                fontSize = 12;
            }
            // A selected free text annotation takes priority over the default settings for new
            // free text annotations.
            if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeTextAnnotation)
            {
                freeTextAnnotation.FontSize = fontSize;
                SelectedFontSize = fontSize;
            }
            else if (pdfViewer.AnnotationMode == AnnotationMode.FreeText)
            {
                pdfViewer.AnnotationSettings.FreeText.FontSize = fontSize;
                SelectedFontSize = fontSize;
            }
            // The button shows the size just tapped, even when neither branch above ran.
            if (pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop?.FreeTextFontSizeButton is ToolbarIconWithDropdownforZoomPercentage button)
            {
                // The button text gets a "px" suffix, for example "15px".
                button.TextLabel.Text = fontSize.ToString() + "px";
            }
            this.SelectedFontSize = fontSize;
            // Subscribers receive the same integer written to SelectedFontSize.
            this.FontSizeSelected?.Invoke(this, fontSize);
            // Closing the overlay ends the interaction, so one tap both applies the size and
            // dismisses the list.
            pdfViewer.CloseOverlayToolbar(false);
        }

        /// <summary>
        /// First restyles the previously tracked view, then tracks the touched view and styles it
        /// by pointer action: pressed, entered or moved, or exited.
        /// </summary>
        private void FontSize_Touch(object? sender, ToolbarItemTouchInteractionEventArgs? e)
        {
            // reset the color if the view is not pressed
            if (iconView != null && iconView.Equals(e?.ToolbarItem?.View) && iconView.IsEnabled)
            {
                // Reached when the previous view is the one being touched again and is enabled; it
                // gets a fixed background color before the pointer action below may replace it.
                iconView.BackgroundColor = Color.FromRgba(73, 69, 79, 20);
            }
            else
            {
                // A different previous view loses its background and rounded corners.
                if(iconView is Border border)
                {
                    border.Background = Colors.Transparent;
                    border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
                }
            }

            // From here on iconView follows the touched item, replacing the view set by
            // UpdateSelectedItem.
            this.iconView = e?.ToolbarItem?.View;

            if (iconView != null && e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && pdfViewer != null && iconView.IsEnabled)
            {
                if(iconView is Border border)
                {
                    // The pressed brush and corner shape depend on the glass effect setting.
                    border.Background = GetPressedColor();
                    border.StrokeShape = GetRoundRectangle();
                }
            }
            else if (iconView != null && ((e != null && e.PointerActions == ToolbarItemPointerActions.Entered) || (e != null && e.PointerActions == ToolbarItemPointerActions.Moved)) && pdfViewer != null && iconView.IsEnabled)
            {
                // Entered and Moved both give the hover look, so moving within an item keeps it.
                if(iconView is Border border)
                {
                    border.Background = GetHoverColor();
                    border.StrokeShape = GetRoundRectangle();
                }
            }
            else if (iconView != null && e != null && e.PointerActions == ToolbarItemPointerActions.Exited)
            {
                if(iconView is Border border)
                {
                    // Leaving the item restores a transparent, square-cornered Border.
                    border.Background = Colors.Transparent;
                    border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
                }
            }
        }

        /// <summary>
        /// Rounded corners are used only with the glass effect; otherwise the corner radius is 0.
        /// </summary>
        private Microsoft.Maui.Controls.Shapes.RoundRectangle GetRoundRectangle()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = LiquidGlassConstants.DropDownItemCornerRadius };
            }
            return new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
        }

        /// <summary>
        /// Returns the glass brush or a solid brush made from the viewer's pressed color.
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
        /// Falls back to transparent when no viewer is set.
        /// </summary>
        private Microsoft.Maui.Graphics.Color GetHoverColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownHoverColor;
            }
            return this.pdfViewer?.PageSizeListViewHoverColor ?? Colors.Transparent;
        }

        #endregion

        #region protected Methods

        /// <summary>
        /// Destroy the FontSizeListView class.
        /// </summary>
        internal void DisposeItem()
        {
            // Handlers are removed first so no tap or touch runs against items being torn down.
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Tapped -= Toolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction -= FontSize_Touch;
            }

            if (this.ScrollableToolbar?.Items != null)
            {
                // Each item with a view has its item disposed and its view reference cleared
                // before the collections are emptied.
                for (int i = 0; i < this.ScrollableToolbar.Items.Count; i++)
                {
                    if (this.ScrollableToolbar.Items[i] is SfToolbarItem toolbarItem && toolbarItem.View != null)
                    {
                        toolbarItem.DisposeToolBarItem();
                        toolbarItem.View = null;
                    }
                }
            }
            this.ScrollableToolbar?.Items?.Clear();
            this.ScrollableToolbar?.Children.Clear();
            this.ScrollableToolbar?.Clear();
            this.ScrollableToolbar?.Handler?.DisconnectHandler();
            this.ScrollableToolbar?.Dispose();
            // After this, ScrollableToolbar is null, so UpdateSelectedItem and AddItems no longer
            // reach any toolbar items.
            ScrollableToolbar = null;
            // The fixed and overlay toolbars go through the same steps, and their item views also
            // have their handlers disconnected.
            if (this.FixedToolbar?.Items != null)
            {
                for (int i = 0; i < this.FixedToolbar.Items.Count; i++)
                {
                    if (this.FixedToolbar.Items[i] is SfToolbarItem toolbarItem && toolbarItem.View != null)
                    {
                        toolbarItem.DisposeToolBarItem();
                        toolbarItem.View.DisconnectHandlers();
                        toolbarItem.View = null;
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
                    if (this.OverlayToolbar.Items[i] is SfToolbarItem toolbarItem && toolbarItem.View != null)
                    {
                        toolbarItem.DisposeToolBarItem();
                        toolbarItem.View.DisconnectHandlers();
                        toolbarItem.View = null;
                    }
                }
            }
            this.OverlayToolbar?.Handler?.DisconnectHandler();
            this.OverlayToolbar?.Items?.Clear();
            this.OverlayToolbar?.Clear();
            this.OverlayToolbar = null;
            // Dropping the view references releases the Border views held by this class.
            this.FixedToolbarView = null;
            this.iconView = null;
            // Every item is disconnected; the Clear call after the loop empties the list.
            foreach (var item in Items?.toolbarItems ?? [])
            {
                item.View?.DisconnectHandlers();
            }
            Items?.toolbarItems.Clear();
            // Clearing Items removes the ToolbarItem wrappers that AddItems created.
            Items = null;
            this.Name = null;
            // Done last, since earlier steps read no viewer state; afterwards the event handlers
            // and UpdateSelectedItem return early.
            pdfViewer = null;
        }
        #endregion
        #region Overrided Methods

        /// <summary>
        /// The override is empty, so visibility requests leave this list unchanged.
        /// </summary>
        internal override void ChangeVisibility(bool toShow)
        {
        }

        #endregion
    }
}
