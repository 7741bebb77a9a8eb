/*
 * Builds a vertical drop-down list of the four text markup tools (highlight, underline, strikeout,
 * squiggly) for a PDF viewer, and switches the viewer into the chosen annotation mode. The
 * constructor fills a dictionary of glyph and label pairs, AddItems turns each pair into an icon
 * in the scrollable toolbar, and only then are the tap and touch handlers attached. A tap lazily
 * creates that tool's desktop toolbar, sets the viewer's annotation mode, shows a hint toast and
 * hides the list. Touch events restyle the last touched icon for hover, press and exit using the
 * iconView field. DisposeItem detaches the handlers and releases all three toolbars and the viewer
 * reference.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class TextMarkupAnnotationListView : Toolbar
    {
        #region Fields

        /// <summary>
        /// Holds the pdf viewer control.
        /// </summary>
        private CalvaRo? pdfViewer;

        /// <summary>
        /// Holds the view of the last touched item.
        /// </summary>
        private View? iconView;

        /// <summary>
        /// Textmarkup annotation tool name - Highlight
        /// </summary>
        private string highlightText = CalvaRoResources.GetLocalizedString("Highlight") ?? "Highlight";

        /// <summary>
        /// Textmarkup annotation tool name - Underline
        /// </summary>
        private string underlineText = CalvaRoResources.GetLocalizedString("Underline") ?? "Underline";

        /// <summary>
        /// Textmarkup annotation tool name - Strikeout
        /// </summary>
        private string strikeoutText = CalvaRoResources.GetLocalizedString("Strikeout") ?? "Strikeout";

        /// <summary>
        /// Textmarkup annotation tool name - Squiggly
        /// </summary>
        private string squigglyText = CalvaRoResources.GetLocalizedString("Squiggly") ?? "Squiggly";

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TextMarkupAnnotationListView"/> class.
        /// </summary>
        /// <param name="e">The PDF viewer.</param>
        public TextMarkupAnnotationListView(CalvaRo e)
        {
            // Must be set before AddItems runs, because AddItems skips every entry while the
            // viewer is null.
            pdfViewer = e;
            Name = "TextMarkupAnnotationDropDown";
#pragma warning disable 67
            Items = new ToolbarItemCollection(this);
            ScrollableToolbar = new SfToolbar();
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.Orientation = Syncfusion.Maui.Toolbar.ToolbarOrientation.Vertical;
            }

            // Each key becomes the item's Name and part of its automation id, and Toolbar_Tapped
            // switches on these exact strings, so a renamed key also needs a matching case there.
            // Each value holds the icon font glyph first and the localized label second.
            Dictionary<string, (string, string)> values = new Dictionary<string, (string, string)>();
            values.Add("Highlight", (ToolbarMaterialFontName.Highlight, highlightText));
            values.Add("Underline", (ToolbarMaterialFontName.Underline, underlineText));
            values.Add("Strikeout", (ToolbarMaterialFontName.StrikeThrough, strikeoutText));
            values.Add("Squiggly", (ToolbarMaterialFontName.Squiggly, squigglyText));

            // Items are added before the Tapped and ItemTouchInteraction handlers are attached, so
            // building the list raises no tool selection.
            this.AddItems(values);
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.AutomationId = Name;
                ScrollableToolbar.Background = Colors.Transparent;
                // Detached again in DisposeItem.
                ScrollableToolbar.Tapped += Toolbar_Tapped;
                ScrollableToolbar.ItemTouchInteraction += TextMarkupAnnotation_Touch;
            }
        }
#pragma warning restore 67

        #endregion

        #region Public methods

        /// <summary>
        /// The method called when adding the item in the TextMarkupAnnotationListView.
        /// </summary>
        /// <param name="dictionary">Collection of the annotation list view item</param>
        internal void AddItems(Dictionary<string, (string, string)> dictionary)
        {
            // The whole list is built in one pass; with no viewer nothing is added, and an empty
            // dictionary leaves both collections empty.
            foreach (KeyValuePair<string, (string, string)> item in dictionary)
            {
                if (pdfViewer != null)
                {
                    ToolbarButtonIcon? icon = new ToolbarButtonIcon(item.Value.Item1, item.Value.Item2, true, ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.TextMarkupAnnotationListViewLabelItemsWidthRequest);

                    // An icon without either label is silently skipped and does not appear in the
                    // list.
                    if (icon != null && icon.IconLabel != null && icon.IconNameLabel != null)
                    {
                        // In right-to-left layouts the glyph gets 8 on the left and 16 on the
                        // right, and the name label 8 on the right, so spacing mirrors the
                        // left-to-right appearance.
                        if (pdfViewer.FlowDirection == Microsoft.Maui.FlowDirection.RightToLeft)
                        {
                            icon.IconLabel.Padding = new Thickness(8, 0, 16, 0);
                            icon.IconNameLabel.Padding = new Thickness(0, 0, 8, 0);
                        }

                        icon.IconLabel.TextColor = pdfViewer.TextMarkupAnnotationListViewTextColor;
                        icon.IconNameLabel.TextColor = pdfViewer.TextMarkupAnnotationListViewTextColor;
                        // For the "Highlight" key this gives
                        // "TextMarkupAnnotationDropDownHighlight", used both as the automation id
                        // and as the screen reader description.
                        var id = $"{Name}{item.Key}";
                        icon.AutomationId = id;
                        SemanticProperties.SetDescription(icon, id);
                        // The same icon view is registered twice: in the visible SfToolbar, where
                        // Name carries the key used for tap dispatch, and in the base class Items
                        // collection.
                        this.ScrollableToolbar?.Items?.Add(new Syncfusion.Maui.Toolbar.SfToolbarItem { View = icon, Alignment = Syncfusion.Maui.Toolbar.ToolbarItemAlignment.Start, Name = item.Key });
                        ToolbarItem itemStack = new ToolbarItem(icon, item.Key);

                        this.Items?.AddExistingItem(itemStack);
                    }
                }
            }
        }

        /// <summary>
        /// The method called when disappear the highlight.
        /// </summary>
        internal void DisappearHighlight()
        {
            // Resets the background of every item view, including any hover or pressed color left
            // by TextMarkupAnnotation_Touch.
            if (ScrollableToolbar?.Items != null)
            {
                foreach (Syncfusion.Maui.Toolbar.SfToolbarItem itemView in ScrollableToolbar.Items.OfType<Syncfusion.Maui.Toolbar.SfToolbarItem>())
                {
                    if (itemView.View != null)
                    {
                        itemView.View.Background = Colors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Toolbar Tapped event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ToolbarTappedEventArgs"/> instance containing the event data.</param>
        private void Toolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            // Tap events without a new item, or arriving after DisposeItem cleared the viewer, are
            // ignored.
            if (e?.NewToolbarItem == null || pdfViewer == null)
            {
                return;
            }

            switch (e.NewToolbarItem.Name)
            {
                case "Highlight":
                    // The desktop toolbar for each tool is created on first use only and added to
                    // the viewer's Toolbars once; later taps reuse the stored instance.
                    if (pdfViewer.HighlightAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.HighlightAnnotationToolbarViewDesktop = new HighlightAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.HighlightAnnotationToolbarViewDesktop);
                    }

                    // The annotation mode is set before the toolbar is rendered; the toast text
                    // comes from resources with an English fallback.
                    pdfViewer.AnnotationMode = AnnotationMode.Highlight;
                    pdfViewer.RenderToolbarView(pdfViewer.HighlightAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("AddHighlightToastMessage") ?? "Drag over a text to highlight it", Microsoft.Maui.Controls.LayoutOptions.Center);
                    break;
                case "Underline":
                    if (pdfViewer.UnderlineAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.UnderlineAnnotationToolbarViewDesktop = new UnderlineAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.UnderlineAnnotationToolbarViewDesktop);
                    }

                    pdfViewer.AnnotationMode = AnnotationMode.Underline;
                    pdfViewer.RenderToolbarView(pdfViewer.UnderlineAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("AddUnderlineToastMessage") ?? "Drag over a text to underline it", Microsoft.Maui.Controls.LayoutOptions.Center);
                    break;
                case "Strikeout":
                    if (pdfViewer.StrikeOutAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.StrikeOutAnnotationToolbarViewDesktop = new StrikeOutAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.StrikeOutAnnotationToolbarViewDesktop);
                    }

                    pdfViewer.AnnotationMode = AnnotationMode.StrikeOut;
                    pdfViewer.RenderToolbarView(pdfViewer.StrikeOutAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("AddStrikeoutToastMessage") ?? "Drag over a text to strike it through", Microsoft.Maui.Controls.LayoutOptions.Center);
                    break;
                case "Squiggly":
                    if (pdfViewer.SquigglyAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.SquigglyAnnotationToolbarViewDesktop = new SquigglyAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.SquigglyAnnotationToolbarViewDesktop);
                    }

                    pdfViewer.AnnotationMode = AnnotationMode.Squiggly;
                    pdfViewer.RenderToolbarView(pdfViewer.SquigglyAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("AddSquigglyToastMessage") ?? "Drag over a text to add a squiggly underline", Microsoft.Maui.Controls.LayoutOptions.Center);
                    break;
                default:
                    break;
            }

            // Runs after every handled tap, including an unknown item name, so the drop-down
            // closes whether or not a tool was chosen.
            if (pdfViewer.TextMarkupListViewLayout != null)
            {
                pdfViewer.TextMarkupListViewLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Handles the text markup annotation touch.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ToolbarItemTouchInteractionEventArgs"/> instance containing the event data.</param>
        private void TextMarkupAnnotation_Touch(object? sender, Syncfusion.Maui.Toolbar.ToolbarItemTouchInteractionEventArgs e)
        {
            if (pdfViewer == null)
            {
                return;
            }

            // When the event targets the same enabled view as the previous event, it first gets a
            // fixed translucent tint; otherwise the previous view is reset to transparent. The
            // pointer-specific branches below may then overwrite this background.
            if (this.iconView != null && this.iconView.Equals(e?.ToolbarItem?.View) && this.iconView.IsEnabled)
            {
                this.iconView.Background = Color.FromRgba(73, 69, 79, 20);
            }
            else
            {
                if (this.iconView != null)
                {
                    this.iconView.Background = Colors.Transparent;
                }
            }

            // From here on iconView refers to the view of the current event, which can be null
            // when the event carries no item.
            this.iconView = e?.ToolbarItem?.View;

            // Pressed styling applies only when the icon view is a Border, since only a Border has
            // a StrokeShape; disabled icons keep their current look.
            if (this.iconView != null && e?.PointerActions == Syncfusion.Maui.Toolbar.ToolbarItemPointerActions.Pressed && pdfViewer != null && this.iconView.IsEnabled)
            {
                if (this.iconView is Microsoft.Maui.Controls.Border ib)
                {
                    ib.Background = GetPressedColor();
                    ib.StrokeShape = GetRoundRectangle();
                }
            }
            else
            {
                // Entered and Moved both show the hover color, so hover styling is reapplied while
                // the pointer moves across the item.
                if (this.iconView != null && ((e != null && e.PointerActions == Syncfusion.Maui.Toolbar.ToolbarItemPointerActions.Entered) || (e != null && e.PointerActions == Syncfusion.Maui.Toolbar.ToolbarItemPointerActions.Moved)) && pdfViewer != null && this.iconView.IsEnabled)
                {
                    if (this.iconView is Microsoft.Maui.Controls.Border hb)
                    {
                        hb.Background = GetHoverColor();
                        hb.StrokeShape = GetRoundRectangle();
                    }
                }
                else if (this.iconView != null && e != null && e.PointerActions == Syncfusion.Maui.Toolbar.ToolbarItemPointerActions.Exited)
                {
                    // Exit clears the background and squares the corners again regardless of the
                    // liquid glass setting.
                    if (this.iconView is Microsoft.Maui.Controls.Border eb)
                    {
                        eb.Background = Colors.Transparent;
                        eb.StrokeShape = new RoundRectangle
                        {
                            CornerRadius = 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Get the round rectangle.
        /// </summary>
        /// <returns>Returns the round rectangle.</returns>
        private RoundRectangle GetRoundRectangle()
        {
            // With liquid glass enabled the pressed or hover item gets rounded corners from
            // LiquidGlassConstants; otherwise corners stay square (radius 0).
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return new RoundRectangle { CornerRadius = LiquidGlassConstants.DropDownItemCornerRadius };
            }
            else
            {
                return new RoundRectangle { CornerRadius = 0 };
            }
        }

        /// <summary>
        /// Get the pressed color.
        /// </summary>
        /// <returns>Returns the brush color.</returns>
        private Microsoft.Maui.Controls.Brush GetPressedColor()
        {
            // With liquid glass enabled a shared constant brush is returned; otherwise a new
            // SolidColorBrush is built from the viewer's pressed color on each call.
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownPressedColor;
            }
            else
            {
                return new SolidColorBrush(pdfViewer?.TextMarkupAnnotationListViewPressedColor);
            }
        }

        /// <summary>
        /// Returns the hover background: a fixed translucent color with liquid glass enabled,
        /// otherwise the viewer's hover color, falling back to transparent when there is no viewer
        /// or no color.
        /// </summary>
        private Color GetHoverColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return Microsoft.Maui.Graphics.Color.FromArgb("#14747480");
            }
            else
            {
                return pdfViewer?.TextMarkupAnnotationListViewHoverColor ?? Colors.Transparent;
            }
        }

        /// <summary>
        /// The method called when disposing the items of the text markup annotation toolbar.
        /// </summary>
        internal void DisposeItem()
        {
            // Handlers are detached first so no tap or touch can reach this instance while its
            // toolbars are torn down.
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.Tapped -= Toolbar_Tapped;
                ScrollableToolbar.ItemTouchInteraction -= TextMarkupAnnotation_Touch;
            }

            if (ScrollableToolbar?.Items != null)
            {
                for (int i = 0; i < ScrollableToolbar.Items.Count; i++)
                {
                    if (ScrollableToolbar.Items[i] is Syncfusion.Maui.Toolbar.SfToolbarItem item)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            // Only scrollable items hold ToolbarButtonIcon views, so only here is
                            // the icon's keyboard listener removed.
                            if (item.View is ToolbarButtonIcon icon)
                            {
                                icon.RemoveKeyBoardListerner();
                                icon = null;
                            }
                        }
                    }
                }
            }

            // After the item views are released, the scrollable toolbar's items and children are
            // cleared, its handler is disconnected, and the toolbar is disposed and dropped.
            ScrollableToolbar?.Items?.Clear();
            ScrollableToolbar?.Children.Clear();
            ScrollableToolbar?.Clear();
            ScrollableToolbar?.Handler?.DisconnectHandler();
            ScrollableToolbar?.Dispose();
            ScrollableToolbar = null;

            // The fixed and overlay toolbars get the same per-item release, and their item views
            // are also set to null.
            if (FixedToolbar?.Items != null)
            {
                for (int i = 0; i < FixedToolbar.Items.Count; i++)
                {
                    if (FixedToolbar.Items[i] is Syncfusion.Maui.Toolbar.SfToolbarItem item)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            item.View = null;
                        }
                    }
                }
            }

            FixedToolbar?.Items?.Clear();
            FixedToolbar?.Clear();
            FixedToolbar = null;

            if (OverlayToolbar?.Items != null)
            {
                for (int i = 0; i < OverlayToolbar.Items.Count; i++)
                {
                    if (OverlayToolbar.Items[i] is Syncfusion.Maui.Toolbar.SfToolbarItem item)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            item.View = null;
                        }
                    }
                }
            }

            OverlayToolbar?.Items?.Clear();
            OverlayToolbar?.Clear();
            OverlayToolbar = null;

            // Clearing iconView releases the last touched view so it is not held after disposal.
            FixedToolbarView = null;
            iconView = null;

            for (int i = 0; i < Items?.toolbarItems?.Count; i++)
            {
                ToolbarItem item = Items.toolbarItems[i];
                Items?.toolbarItems.Remove(item);
            }

            // Empties the base class item list before dropping it, so these ToolbarItem wrappers
            // no longer hold the icon views.
            Items?.toolbarItems.Clear();
            Items = null;
            Name = null;
            // With the viewer cleared, a later AddItems call adds nothing and any late handler
            // call returns immediately.
            pdfViewer = null;
        }
        #endregion
#pragma warning disable 67
        /// <summary>
        /// Overrides the base visibility change with an empty body, so calls through the base
        /// Toolbar API leave this list unchanged; the viewer shows and hides it through
        /// TextMarkupListViewLayout, as Toolbar_Tapped does.
        /// </summary>
        internal override sealed void ChangeVisibility(bool isVisible)
        {
        }
#pragma warning restore 67
    }
}
