/*
 * Builds and runs the desktop primary toolbar of the PDF viewer. The constructor fills an
 * SfToolbar through AddItems from three name-to-icon dictionaries (start, center and end groups),
 * keeps references to key item views, and leaves every item disabled until
 * EnablePrimaryToolbarIcons is called. TopToolbar_Tapped routes taps by item name: it opens or
 * toggles popups and secondary toolbars hosted on the CalvaRo viewer, while TopToolbar_Touch
 * paints hover and pressed backgrounds. Icon_PropertyChanged and OnSizeChanged keep popups and
 * margins aligned with icon positions, including right-to-left layouts. DisposeItem removes every
 * subscription and releases the views.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Toolbar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a custom toolbar view for the primary toolbar in PdfViewer.
    /// </summary>
    internal sealed partial class PrimaryToolbarViewDesktop : Toolbar
    {
        #region PrivateFields
        /// <summary>
        /// Represents the text for the Undo button to be displayed in the primary toolbar.
        /// </summary>
        private string? undoText = "Undo";

        /// <summary>
        /// Represents the text for the Redo button to be displayed in the primary toolbar.
        /// </summary>
        private string? redoText = "Redo";
            
        /// <summary>
        /// Represents the text for the "PreviousPage" button to be displayed in the primary toolbar.
        /// </summary>
        private string? previousPageText = "PreviousPage";

        /// <summary>
        /// Represents the text for the "NextPage" button to be displayed in the primary toolbar.
        /// </summary>
        private string? nextPageText = "NextPage";

        /// <summary>
        /// Represents the text for the page number entry in the primary toolbar.
        /// </summary>
        private string? pageNumberEntryText = "PageNumberEntry";

        /// <summary>
        /// Represents the text for the page count in the primary toolbar.
        /// </summary>
        private string? pageCountText = "PageCount";

        /// <summary>
        /// Represents the text for zoom mode in the primary toolbar.
        /// </summary>
        private string? zoomModeText = "ZoomMode";

        /// <summary>
        /// Represents the text for the "Annotations" button in the primary toolbar, used for accessing annotation tools.
        /// </summary>
        private string? annotationsText = "Annotations";

        /// <summary>
        /// Represents the text for the "Redaction" button in the primary toolbar, used for enabling redaction mode
        /// in the PDF viewer. This field is typically used to identify or reference the redaction toolbar item.
        /// </summary>
        private string? redactionText = "Redaction";

        /// <summary>
        /// Represents the text for the Print button in the primary toolbar.
        /// </summary>
        private string? printText = "Print";

        /// <summary>
        /// Represents the text for the "Outline" button in the primary toolbar.
        /// </summary>
        private string? outlineText = "Outline";

        /// <summary>
        /// Text that displays for Comments.
        /// </summary>
        private string? commentsText = "Comments";

        /// <summary>
        /// Text that displays for Search.
        /// </summary>
        private string? searchText = "Search";

        /// <summary>
        /// Text that displays for PageLayoutMode.
        /// </summary>
        private string? pageLayoutModeText = "PageLayoutMode";

        /// <summary>
        /// Represents the PDF viewer associated with the primary toolbar.
        /// </summary>
        private CalvaRo? pdfViewer;

        /// <summary>
        /// Represents the view associated with the icon.
        /// </summary>
        private View? iconView;
        #endregion

        #region Constructor                
        /// <summary>
        /// PrimaryToolbarViewDesktop constructor.
        /// </summary>
        internal PrimaryToolbarViewDesktop(CalvaRo pdfViewer)
        {
            // Name is the prefix of every item's AutomationId and semantic description built in
            // AddItems, so it must be set before the items are added; the print item, for example,
            // becomes "PrimaryToolbarPrint".
            this.Name = "PrimaryToolbar";
            this.pdfViewer = pdfViewer;
            // Any property change on the viewer reaches Pdfviewer_PropertyChanged, which refills
            // the page entry only when it is empty. DisposeItem removes this handler before it
            // clears the viewer reference.
            pdfViewer.PropertyChanged += this.Pdfviewer_PropertyChanged;
            // Items collects a ToolbarItem wrapper for each view added in AddItems. It sits
            // alongside the SfToolbar's own item list, and DisposeItem empties both.
            this.Items = new ToolbarItemCollection(this);
            // The SfToolbar must exist before the AddItems calls below, because AddItems places
            // and registers nothing while ScrollableToolbar is null.
            this.ScrollableToolbar = new SfToolbar();

            // Start-aligned group. The collection initializer calls Add, so two entries with the
            // same key would throw here; the same rule holds for the other two groups. AddItems
            // creates Undo and Redo hidden.
            Dictionary<string, string> primaryToobarFirstGroupLeftItems
            = new Dictionary<string, string>()
            {
                { undoText, ToolbarMaterialFontName.Undo },
                { redoText, ToolbarMaterialFontName.Redo },
            };

            // isFirstgroupLeftItem true gives these items Start alignment and makes AddItems
            // capture the SfToolbarItems for UndoView and RedoView.
            AddItems(primaryToobarFirstGroupLeftItems, true, false);
            // Center group. An entry whose value is "Separator" becomes a vertical separator.
            // "PageEntry" becomes the numeric entry box, and "PageCountSeparator" and "PageCount"
            // become labels showing "/" and the bound page count, so navigation reads previous,
            // next, entry, slash, count. Separator keys differ only so the dictionary accepts
            // them.
            Dictionary<string, string> primaryToobarFirstGroupMiddleItems
       = new Dictionary<string, string>()
            {
                { previousPageText, ToolbarMaterialFontName.PreviousPage},
                { nextPageText, ToolbarMaterialFontName.NextPage },
                { pageNumberEntryText, "PageEntry" },
                { "PageCountSeparator", "PageCountSeparator" },
                { pageCountText, "PageCount" },
                { "ZoomIconSeparator", "Separator" },
                { zoomModeText, "ZoomPercentage" },
                { "AnnotationSeparator", "Separator" },
                { annotationsText, ToolbarMaterialFontName.Annotation },
                { "RedactionSeparator", "Separator" },
                { redactionText, ToolbarMaterialFontName.PageEdit },
            };
            // With both flags false, these items get Center alignment, and AddItems stores the
            // annotations and redaction views in AnnotationIcon and RedactionIcon for the touch
            // and tap handlers.
            AddItems(primaryToobarFirstGroupMiddleItems);

            // End group, holding print, comments, outline, search and page layout, with separators
            // after print and before page layout.
            Dictionary<string, string> primaryToobarFirstGroupRightItems
                = new Dictionary<string, string>()
                {
                    { printText, ToolbarMaterialFontName.Print },
                    { "PrintSeparator", "Separator" },
                    { commentsText, ToolbarMaterialFontName.Comment },
                    { outlineText, ToolbarMaterialFontName.Bookmark },
                    { searchText, ToolbarMaterialFontName.Search },
                    { "MoreOptionSeparator", "Separator" },
                    { pageLayoutModeText, ToolbarMaterialFontName.PageSettings },
                };

            // isRightside true gives End alignment and makes AddItems store Print, Comments,
            // Bookmark, Search and PageViewMode.
            AddItems(primaryToobarFirstGroupRightItems, false, true);
            if (ScrollableToolbar != null)
            {
                // The toolbar itself takes the same AutomationId prefix its items use, so
                // "PrimaryToolbar" and "PrimaryToolbarSearch" share it.
                this.ScrollableToolbar.AutomationId = Name;
                // Initial background; SetLiquidGlassEffect later switches between this color and
                // transparent.
                this.ScrollableToolbar.Background = this.pdfViewer.ToolbarDesktopBackgroundColor;
                // Tapped runs the item actions, ItemTouchInteraction drives hover and pressed
                // colors, ItemLongPressed goes to an empty handler, and SizeChanged mirrors
                // margins for right-to-left layout. DisposeItem removes all four subscriptions.
                this.ScrollableToolbar.Tapped += TopToolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction += TopToolbar_Touch;
                this.ScrollableToolbar.ItemLongPressed += TopToolbar_LongPressed;
                this.ScrollableToolbar.SizeChanged += OnSizeChanged;
                // When the viewer has no tooltip settings yet, InitializeTooltip is called on it
                // and this toolbar is given no settings. Otherwise the viewer's existing settings
                // are assigned to the toolbar.
                if (pdfViewer.TooltipSettings == null)
                {
                    pdfViewer.InitializeTooltip();
                }
                else
                {
                    this.ScrollableToolbar.ToolTipSettings = pdfViewer.TooltipSettings;
                }
            }

            // Every item starts disabled, so the Disabled visual states defined in AddItems and
            // PageEntryLayout dim the labels and the entry box to half opacity until
            // EnablePrimaryToolbarIcons runs.
            this.DisablePrimaryToolbarIcons();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets a value indicating the current page entry view in primary toolbar.
        /// </summary>
        internal CustomizedEntry? PageEntry { get; set;}

        /// <summary>
        /// Gets or sets a value indicating a undo view.
        /// </summary>
        internal SfToolbarItem? UndoView { get; set; }

        /// <summary>
        /// Gets or sets a value indicating a redo view;
        /// </summary>
        internal SfToolbarItem? RedoView { get; set; }

        /// <summary>
        /// Gets a value indicating a "PreviousPage" view.
        /// </summary>
        internal View? PreviousPage { get; set; }

        /// <summary>
        /// Gets a value indicating a "NextPage" view.
        /// </summary>
        internal View? NextPage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating a comments view.
        /// </summary>
        internal View? Comments { get; set; }
        /// <summary>
        /// Gets or sets a value indicating a search view;
        /// </summary>
        internal View? Search { get; set; }

        /// <summary>
        /// Gets or sets a value indicating a bookmark view.
        /// </summary>
        internal View? Bookmark { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the view for pagelayout mode.
        /// </summary>
        internal View? PageViewMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating a annotation view.
        /// </summary>
        internal View? AnnotationIcon { get; set; }
        /// <summary>
        /// Gets or sets a value indicating a redaction view.
        /// </summary>
        internal View? RedactionIcon { get; set; }

        /// <summary>
        /// Gets or sets a value indicating a print view.
        /// </summary>
        internal View? Print { get; set; }
        /// <summary>
        /// Gets or sets a value indicating a zoomin view.
        /// </summary>
        internal View? ZoomIn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the zoomout view.
        /// </summary>
        internal View? ZoomOut { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the select view.
        /// </summary>
        internal SfToolbarItem? SelectView { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the eraser view.
        /// </summary>
        internal SfToolbarItem? EraserView { get; set; }
        #endregion
        #region Private Methods

        /// <summary>
        /// Method to handle the PropertyChanged event of the PdfViewer.
        /// </summary>
        /// <param name="sender">Called when the pdfViewer page number is changed.</param>
        /// <param name="e">When pageNumber changed, the value will be passed in it.</param>
        private void Pdfviewer_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Runs on every viewer property change, not only page changes, but writes only when
            // the entry text is exactly empty (never filled or cleared). A number being typed is
            // therefore not overwritten; UpdatePageEntry is the path that always overwrites.
            if (this.pdfViewer != null && this.PageEntry != null && PageEntry.Text == "")
            {
                // The update is handed to DispatcherUtils.Dispatch with the viewer. Both
                // references are checked again inside, because DisposeItem may set them to null
                // before the callback runs.
                DispatcherUtils.Dispatch(pdfViewer, () =>
                {
                    if (this.pdfViewer != null && this.PageEntry != null)
                    {
                        // Shows the viewer's current page as plain digits, for example "3" on page
                        // 3.
                        this.PageEntry.Text = this.pdfViewer.PageNumber.ToString();
                     }
                });
            }
        }

        /// <summary>
        /// Method to enable or disable the print button based on the provided value.
        /// </summary>
        /// <param name="enable">A boolean value indicating whether to enable or disable the print button.</param>
        internal void EnableOrDisablePrintButton(bool enable)
        {
            // Copied into a local so the dispatched lambda captures the requested state.
            bool isEnabled = enable;
            // Nothing happens before AddItems has created the end group and assigned Print, or
            // after DisposeItem has cleared it.
            if (this.pdfViewer != null && this.Print != null)
            {
                DispatcherUtils.Dispatch(pdfViewer, () =>
                {
                    // Checked again because the callback may run after DisposeItem has set Print
                    // to null.
                    if (this.Print != null)
                    {
                        this.Print.IsEnabled = isEnabled;
                    }
                });
            }
        }

        /// <summary>
        /// Method to update the page entry in toolbar.
        /// </summary>
        internal void UpdatePageEntry()
        {
            // Unlike Pdfviewer_PropertyChanged, this overwrites the entry unconditionally,
            // including a partly typed value, with the viewer's page number.
            if (this.pdfViewer != null && this.PageEntry != null)
            {
                // Dispatched through the viewer like the other UI updates in this class, with the
                // same re-check inside for a disposed toolbar.
                DispatcherUtils.Dispatch(this.pdfViewer, () =>
                {
                    if (this.pdfViewer != null && this.PageEntry != null)
                    {
                        this.PageEntry.Text = this.pdfViewer.PageNumber.ToString();
                    }
                });
            }
        }
        /// <summary>
        /// Tears the toolbar down in a fixed order. Event handlers go first, so no callback reaches
        /// half-released views; then item views; then the toolbars and cached views; the viewer
        /// reference goes last. Afterwards every field the handlers read is null, and nothing in
        /// the class rebuilds the toolbars. Callbacks that still arrive find nulls and return.
        /// </summary>
        internal void DisposeItem()
        {
            // These are the four subscriptions made in the constructor.
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Tapped -= TopToolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction -= TopToolbar_Touch;
                this.ScrollableToolbar.ItemLongPressed -= TopToolbar_LongPressed;
                this.ScrollableToolbar.SizeChanged -= OnSizeChanged;
            }
            // These handlers were attached in PageEntryLayout; PageEntry is null if the center
            // group was never built.
            if (this.PageEntry != null)
            {
                this.PageEntry.TextChanged -= PageEntry_TextChanged;
                this.PageEntry.Completed -= PageEntry_Completed;
            }
            // The liquid glass handlers were attached in TopToolbar_Tapped when the page size and
            // view mode popups were first created. Their layouts stay null if those popups were
            // never opened, hence the checks.
            if (this.pdfViewer != null)
            {
                this.pdfViewer.PropertyChanged -= this.Pdfviewer_PropertyChanged;
                if (this.pdfViewer.PageSizeListViewLayout != null)
                {
                    this.pdfViewer.PageSizeListViewLayout.IsLiquidGlassEffectEnabledChanged -= OnPageSizeListViewLiquidGlassEffectChanged;
                }

                if (this.pdfViewer.ViewModeOptionsLayout != null)
                {
                    this.pdfViewer.ViewModeOptionsLayout.IsLiquidGlassEffectEnabledChanged -= OnViewModeOptionsLiquidGlassEffectChanged;
                }
            }

            // CleanupToolbarItems unhooks each item view and empties the list, so the
            // Items?.Clear() that follows finds it already empty.
            this.CleanupToolbarItems(this.ScrollableToolbar?.Items);
            this.ScrollableToolbar?.Items?.Clear();
            this.ScrollableToolbar?.Children.Clear();
            this.ScrollableToolbar?.Clear();
            // The handler is disconnected before Dispose and before the reference is dropped.
            this.ScrollableToolbar?.Handler?.DisconnectHandler();
            this.ScrollableToolbar?.Dispose();
            this.ScrollableToolbar = null;
            
            // FixedToolbar and OverlayToolbar get the same item cleanup and handler disconnect as
            // the scrollable toolbar; each call tolerates a null toolbar.
            this.CleanupToolbarItems(this.FixedToolbar?.Items);
            this.FixedToolbar?.Handler?.DisconnectHandler();
            this.FixedToolbar?.Items?.Clear();
            this.FixedToolbar?.Clear();
            this.FixedToolbar = null;
            
            this.CleanupToolbarItems(this.OverlayToolbar?.Items);
            this.OverlayToolbar?.Handler?.DisconnectHandler();
            this.OverlayToolbar?.Items?.Clear();
            this.OverlayToolbar?.Clear();
            this.OverlayToolbar = null;
            
            this.FixedToolbarView = null;
            // iconView is the last view touched in TopToolbar_Touch; its handlers are disconnected
            // before the reference is dropped.
            this.iconView?.DisconnectHandlers();
            iconView = null;
            // The cached views point at the same objects the item lists held. Disconnecting
            // handlers on the ones that still have one, and clearing every reference, lets them be
            // released.
            this.UndoView?.Handler?.DisconnectHandler();
            this.UndoView = null;
            this.RedoView?.Handler?.DisconnectHandler();
            this.RedoView = null;
            this.SelectView?.Handler?.DisconnectHandler();
            this.SelectView = null;
            this.EraserView?.Handler?.DisconnectHandler();
            this.EraserView = null;
            this.PageEntry = null;
            this.PreviousPage = null;
            this.NextPage = null;
            this.Search = null;
            this.Comments = null;
            this.Bookmark = null;
            this.PageViewMode = null;
            this.AnnotationIcon?.Handler?.DisconnectHandler();
            this.AnnotationIcon = null;
            this.RedactionIcon?.Handler?.DisconnectHandler();
            this.RedactionIcon = null;
            this.Print?.Handler?.DisconnectHandler();
            this.Print = null;
            
            this.ZoomIn?.Handler?.DisconnectHandler();
            this.ZoomIn = null;
            this.ZoomOut?.Handler?.DisconnectHandler();
            this.ZoomOut = null;
            
            // Clear collection references after disposing items
            for (int i = 0; i < this.Items?.toolbarItems?.Count; i++)
            {
                var items = this.Items.toolbarItems[i];
                items.View?.DisconnectHandlers();
                this.Items?.toolbarItems.Remove(items);
                i--;
            }

            // The list is already empty after the loop; the collection reference is then dropped.
            this.Items?.toolbarItems.Clear();
            this.Items = null;
            this.Name = null;
            // The viewer reference is cleared last because the unsubscriptions above read it.
            this.pdfViewer = null;
        }
        /// <summary>
        /// Handles each SfToolbarItem that has a view: removes the PropertyChanged handler added in
        /// AddItems, the keyboard listeners and the viewer bindings, then releases the item and
        /// disconnects the view's handler. A null list is ignored. Entries of another type, or with
        /// no view, are skipped but still removed by the final Clear.
        /// </summary>
        private void CleanupToolbarItems(IList<Syncfusion.Maui.Toolbar.BaseToolbarItem>? items)
        {
            if (items == null)
            {
                return;
            }

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is SfToolbarItem toolbarItem && toolbarItem.View != null)
                {
                    // Matches the subscription made for every view in AddItems.
                    toolbarItem.View.PropertyChanged -= Icon_PropertyChanged;
                    
                    // Clean up keyboard listeners before disposing
                    RemoveToolbarViewListeners(toolbarItem.View);
                    
                    // Null out bindings to prevent leaks and unsubscription errors
                    ClearToolbarItemBindings(toolbarItem);
                    
                    // The view's binding context is cleared after the specific bindings have been
                    // removed.
                    toolbarItem.View.BindingContext = null;
                    // DisposeToolBarItem runs while the view is still attached to the item. The
                    // item's view reference is cleared only after the platform handler is
                    // disconnected.
                    toolbarItem.DisposeToolBarItem();
                    toolbarItem.View.Handler?.DisconnectHandler();
                    toolbarItem.View = null;
                }
            }

            // The list is emptied in place, so callers that hold the same list see it empty.
            items.Clear();
        }

        /// <summary>
        /// Only two items get bindings to the viewer in AddItems: the page count label, bound to
        /// PageCount, and the zoom label, bound to ZoomFactor. Both are found by comparing the item
        /// Name to the text fields; every other item passes through unchanged.
        /// </summary>
        private void ClearToolbarItemBindings(SfToolbarItem toolbarItem)
        {
            if (toolbarItem.Name == pageCountText)
            {
                if (toolbarItem.View is Label pageCountLabel)
                {
                    pageCountLabel.RemoveBinding(Label.TextProperty);
                    pageCountLabel.BindingContext = null;
                }
            }
            else if (toolbarItem.Name == zoomModeText)
            {
                // The zoom item carries its binding on its inner TextLabel, not on the view
                // itself, so that label is the one unbound.
                if (toolbarItem.View is ToolbarIconWithDropdownforZoomPercentage zoomIcon)
                {
                    zoomIcon.TextLabel.RemoveBinding(Label.TextProperty);
                    zoomIcon.TextLabel.BindingContext = null;
                }
            }
        }

        /// <summary>
        /// Tests the view against the three icon types in this order and calls
        /// RemoveKeyBoardListerner on the first match. Separators, labels and the page entry layout
        /// match none and are left alone.
        /// </summary>
        private void RemoveToolbarViewListeners(View view)
        {
            // Remove keyboard listeners that are attached to toolbar item views
            if (view is ToolbarButtonIcon buttonIcon)
            {
                buttonIcon.RemoveKeyBoardListerner();
            }
            else if (view is ToolbarIconWithDropDown iconWithDropDown)
            {
                iconWithDropDown.RemoveKeyBoardListerner();
            }
            else if (view is ToolbarIconWithDropdownforZoomPercentage zoomIcon)
            {
                zoomIcon.RemoveKeyBoardListerner();
            }
        }

        /// <summary>
        /// Method to add items to the toolbar.
        /// </summary>
        internal void AddItems(Dictionary<string, string> toolbarItems, bool isFirstgroupLeftItem = false, bool isRightside = false)
        {
            // Each entry's key becomes the item Name, tooltip key and AutomationId suffix, and its
            // value picks the view. The checks run in order: a "Separator" value, the zoom key,
            // the "PageEntry", "PageCountSeparator" and "PageCount" values, the previous and next
            // page keys, and otherwise a plain icon button built from the value. Entries are added
            // in the dictionary's enumeration order.
            foreach (KeyValuePair<string, string> item in toolbarItems)
            {
                // Without a viewer the method returns on the first entry, so the group adds
                // nothing.
                if (this.pdfViewer == null)
                {
                    return;
                }

                View toolbarItemView;
                // Separators are chosen by value, so distinct keys such as "ZoomIconSeparator" and
                // "AnnotationSeparator" can share the same kind of view.
                if(item.Value.Equals("Separator"))
                {
                    toolbarItemView = new Syncfusion.Maui.Core.Internals.SeparatorView(true);
                    if (toolbarItemView is Syncfusion.Maui.Core.Internals.SeparatorView)
                    {
                        ((Syncfusion.Maui.Core.Internals.SeparatorView)toolbarItemView).Color = this.pdfViewer.PrimaryToolbarViewDesktopSeparatorColor;
                    }
                    // Vertical margins of 16 inset the separator from the top and bottom of the
                    // toolbar row.
                    toolbarItemView.Margin = new Microsoft.Maui.Thickness(0, 16, 0, 16);
                }
                else if (item.Key.Equals(zoomModeText))
                {
                    // The "ZoomPercentage" value is passed to the dropdown view. Its TextLabel is
                    // bound to the viewer's ZoomFactor through ZoomFactorPercentageConverter, so
                    // the shown text follows zoom changes with no code here.
                    toolbarItemView = new ToolbarIconWithDropdownforZoomPercentage(item.Value);
                    if (toolbarItemView is ToolbarIconWithDropdownforZoomPercentage view)
                    {
                        var converter = new ZoomFactorPercentageConverter();
                        view.TextLabel.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<CalvaRo, double>(
                            nameof(CalvaRo.ZoomFactor),
                            pdfViewer => pdfViewer.ZoomFactor,
                            converter: converter,
                            source: pdfViewer));
                    }
                }
                else if (item.Value.Equals("PageEntry"))
                {
                    // PageEntryLayout also assigns PageEntry and attaches its TextChanged and
                    // Completed handlers; the layout, not the entry, becomes the item view.
                    toolbarItemView = this.PageEntryLayout();
                }
                else if (item.Value.Equals("PageCountSeparator"))
                {
                    // The slash between the entry and the page count. TopToolbar_Touch skips it by
                    // name, so it never gets hover or pressed colors.
                    toolbarItemView = new Label
                    {
                        Margin = new Thickness(4, 16, 4, 16),
                        TextColor = this.pdfViewer!.ToolbarDesktopTextColor,
                        FontSize = 16,
                        FontAutoScalingEnabled = false,
                        FontFamily = "MauiMaterialAssets",
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        Text="/"
                    };
                    // A CommonStates group, opacity 1 for Normal and 0.5 for Disabled, makes the
                    // slash dim with the icons when DisablePrimaryToolbarIcons sets IsEnabled to
                    // false.
                    var visualGroup = new VisualStateGroup()
                    {
                        Name = "CommonStates"
                    };

                    var normalState = new VisualState
                    {
                        Name = "Normal"
                    };
                    normalState.Setters.Add(new Setter
                    {
                        Property = Label.OpacityProperty,
                        Value = 1
                    });

                    var disabledState = new VisualState
                    {
                        Name = "Disabled"
                    };
                    disabledState.Setters.Add(new Setter
                    {
                        Property = Label.OpacityProperty,
                        Value = 0.5
                    });

                    visualGroup.States.Add(normalState);
                    visualGroup.States.Add(disabledState);

                    // Attached here because the label is built in code, not from a style.
                    toolbarItemView.SetVisualStateGroups(new VisualStateGroupList() { visualGroup });
                }
                else if (item.Value.Equals("PageCount"))
                {
                    // The right margin of 16 separates the count from the next separator;
                    // OnSizeChanged moves that gap to the left in right-to-left layout.
                    toolbarItemView = new Label
                    {
                        Margin = new Thickness(0, 16, 16, 16),
                        TextColor = this.pdfViewer!.ToolbarDesktopTextColor,
                        FontSize = 16,
                        FontAutoScalingEnabled = false,
                        FontFamily = "MauiMaterialAssets",
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center
                    };
                    // Bound to the viewer's PageCount, so a 12-page document shows "12" after the
                    // slash. ClearToolbarItemBindings removes this binding during cleanup.
                    toolbarItemView.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<CalvaRo, int>(
                        nameof(CalvaRo.PageCount),
                        pdfViewer => pdfViewer.PageCount,
                        source: this.pdfViewer));

                    // Same Normal and Disabled opacity states as the slash, so both labels dim
                    // together.
                    var visualGroup = new VisualStateGroup()
                    {
                        Name = "CommonStates"
                    };

                    var normalState = new VisualState
                    {
                        Name = "Normal"
                    };
                    normalState.Setters.Add(new Setter
                    {
                        Property = Label.OpacityProperty,
                        Value = 1
                    });

                    var disabledState = new VisualState
                    {
                        Name = "Disabled"
                    };
                    disabledState.Setters.Add(new Setter
                    {
                        Property = Label.OpacityProperty,
                        Value = 0.5
                    });

                    visualGroup.States.Add(normalState);
                    visualGroup.States.Add(disabledState);

                    toolbarItemView.SetVisualStateGroups(new VisualStateGroupList() { visualGroup });
                }
                else if (item.Key.Equals(previousPageText))
                {
                    // Stored in PreviousPage. The 140-unit start margin separates page navigation
                    // from the items before it; OnSizeChanged moves that gap to the end side in
                    // right-to-left layout.
                    toolbarItemView = new ToolbarButtonIcon(item.Value, null, null);
                    PreviousPage = toolbarItemView;
                    toolbarItemView.Margin = new Microsoft.Maui.Thickness(140, 8, 4, 8);
                }
                else if (item.Key.Equals(nextPageText))
                {
                    // Stored in NextPage with the standard 4-unit side margins.
                    toolbarItemView = new ToolbarButtonIcon(item.Value, null, null);
                    NextPage = toolbarItemView;
                    toolbarItemView.Margin = new Microsoft.Maui.Thickness(4, 8, 4, 8);
                }
                else
                {

                    // All other entries, such as Undo, Annotations or Print, become icon buttons
                    // whose glyph comes from the entry value.
                    toolbarItemView = new ToolbarButtonIcon(item.Value, null, null);
                    toolbarItemView.Margin = new Microsoft.Maui.Thickness(4, 8, 4, 8);
                }
                // Every view's PropertyChanged feeds Icon_PropertyChanged, which realigns open
                // popups as icons move or resize. CleanupToolbarItems removes the handler.
                toolbarItemView.PropertyChanged += this.Icon_PropertyChanged;
                // Views are placed and registered only while the SfToolbar exists; otherwise the
                // view is built but never added.
                if (this.ScrollableToolbar is not null)
                {
                    if (isFirstgroupLeftItem)
                    {
                        // The tooltip comes from the localized resource for the key, falling back
                        // to the key itself.
                        string tooltipText = GetTooltipText(item.Key);
                        this.ScrollableToolbar.Items?.Add(new SfToolbarItem { View = toolbarItemView, Alignment = ToolbarItemAlignment.Start, Name = item.Key, ToolTipText = tooltipText });

                        // Undo and Redo start hidden. Their SfToolbarItem is taken as the last
                        // entry of the list, which is the one just added.
                        if (item.Key.Equals(undoText))
                        {
                            toolbarItemView.IsVisible =false;
                            // After Undo is added as the first item, Count is 1 and index 0 is
                            // read; Redo then reads index 1.
                            this.UndoView = (SfToolbarItem)(this.ScrollableToolbar?.Items?[this.ScrollableToolbar.Items.Count - 1] ?? null!);
                        }

                        if (item.Key.Equals(redoText))
                        {
                            toolbarItemView.IsVisible = false;
                            this.RedoView = (SfToolbarItem)(this.ScrollableToolbar?.Items?[this.ScrollableToolbar.Items.Count - 1] ?? null!);
                        }

                        if(item.Key.Equals("FileSeparator"))
                        {
                            toolbarItemView.IsVisible = false;
                        }
                    }
                    else if (isRightside)
                    {
                        // Only the end group stores these views; matching is by the text fields,
                        // so Search, Print and the others are assigned only if those keys appear
                        // in this group.
                        if (item.Key.Equals(searchText))
                        {
                            this.Search = toolbarItemView;
                        }

                        if (item.Key.Equals(pageLayoutModeText))
                        {
                            this.PageViewMode = toolbarItemView;
                        }

                        if(item.Key.Equals(outlineText))
                        {
                            this.Bookmark = toolbarItemView;
                        }

                        if(item.Key.Equals(printText))
                        {
                            this.Print = toolbarItemView;
                        }

                        if(item.Key.Equals(commentsText))
                        {
                            this.Comments = toolbarItemView;    
                        }

                        string tooltipText = GetTooltipText(item.Key);
                        // End alignment keeps this group at the far side of the toolbar.
                        this.ScrollableToolbar.Items?.Add(new SfToolbarItem { View = toolbarItemView, Alignment = ToolbarItemAlignment.End, Name = item.Key, ToolTipText = tooltipText });
                    }
                    else
                    {
                        // The stored views are the ones TopToolbar_Touch and TopToolbar_Tapped
                        // paint with the pressed color while their secondary toolbar is open.
                        if (item.Key.Equals(annotationsText))
                        {
                            this.AnnotationIcon = toolbarItemView;
                        }

                        if (item.Key.Equals(redactionText))
                        {
                            this.RedactionIcon = toolbarItemView;
                        }

                        string tooltipText = GetTooltipText(item.Key);
                        // Center alignment for the navigation, zoom, annotations and redaction
                        // items.
                        this.ScrollableToolbar.Items?.Add(new SfToolbarItem { View = toolbarItemView, Alignment = ToolbarItemAlignment.Center, Name = item.Key, ToolTipText = tooltipText });
                    }
                    // For example, "PrimaryToolbar" plus "Outline" gives "PrimaryToolbarOutline";
                    // the same string serves as the AutomationId and the semantic description.
                    string automationId = Name + item.Key;
                    toolbarItemView.AutomationId = automationId;
                    SemanticProperties.SetDescription(toolbarItemView, automationId);
                    // The wrapper goes into Items after the SfToolbarItem has been added, and only
                    // when the SfToolbar exists.
                    ToolbarItem addItem = new ToolbarItem(toolbarItemView, item.Key);
                    this.Items?.AddExistingItem(addItem);
                }
            }
        }

        /// <summary>
        /// Retrieves the tooltip text for a given key, using localized resources if available.
        /// </summary>
        /// <param name="key">The key used to look up the tooltip text.</param>
        /// <returns>The localized tooltip text if found; otherwise, the original key.</returns>
        private string GetTooltipText(string key)
        {
            // Looks up the key in CalvaRoResources and falls back to the key itself when the
            // result is null or empty. With no entry for "PageLayoutMode", the tooltip reads
            // "PageLayoutMode".
            string? tooltipText = CalvaRoResources.GetLocalizedString(key);
            if (string.IsNullOrEmpty(tooltipText))
            {
                tooltipText = key;
            }

            return tooltipText;
        }

        /// <summary>
        /// Runs on every size change of the SfToolbar but acts only when its layout is
        /// right-to-left. It mirrors the two asymmetric margins set in AddItems: the page count's
        /// 16-unit end gap and the previous page button's 140-unit gap.
        /// </summary>
        private void OnSizeChanged(object? sender, EventArgs e)
        {
            if (this.ScrollableToolbar is not null && this.ScrollableToolbar.ToolbarLayout is not null && this.ScrollableToolbar.ToolbarLayout.IsRTL)
            {
                // Items are found by Name; FirstOrDefault yields null when an item is absent, and
                // the null check below handles that.
                var pageCount = this.ScrollableToolbar?.Items.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == pageCountText);
                if (pageCount?.View is not null)
                {
                    // Mirrors (0,16,16,16) to (16,16,0,16).
                    pageCount.View.Margin = new Thickness(16, 16, 0, 16);
                }
                var previousPage = this.ScrollableToolbar?.Items.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == previousPageText);
                if (previousPage?.View is not null)
                {
                    // Mirrors (140,8,4,8) to (4,8,140,8).
                    previousPage.View.Margin = new Thickness(4, 8, 140, 8);
                }
            }
        }
        
        /// <summary>
        /// Fires for any property change on any item view, including position and size changes
        /// during layout. It re-anchors each popup that is open under its icon: the search dialog,
        /// the page size list and the view mode options. Icons whose X or Width is still 0 are
        /// skipped, so changes before layout do not move popups.
        /// </summary>
        private void Icon_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // In right-to-left layout, positions are measured from the toolbar's far edge, using
            // toolbar Width minus X.
            var isRTL = this.ScrollableToolbar is not null && this.ScrollableToolbar.ToolbarLayout is not null && this.ScrollableToolbar.ToolbarLayout.IsRTL;
            // Search icon
            if (this.pdfViewer != null && this.pdfViewer.SearchDialog != null && this.pdfViewer.SearchDialog.IsVisible)
            {
                var searchToolbarIcon = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == searchText)?.View;
                if (searchToolbarIcon != null && searchToolbarIcon.X > 0 && searchToolbarIcon.Width > 0)
                {
                    // Left-to-right takes the icon's left edge; right-to-left takes toolbar width
                    // minus the icon's right edge. With a 1200-wide toolbar and an icon at X 900
                    // that is 40 wide, LTR gives 900 and RTL gives 1200 - 900 - 40 = 260.
                    var searchDialogLeft = isRTL ? (this.ScrollableToolbar is not null ? this.ScrollableToolbar.Width - searchToolbarIcon.X - searchToolbarIcon.Width : searchToolbarIcon.X) : searchToolbarIcon.X;
                    // Subtracting the dialog width places the dialog's right edge at that point,
                    // and its top at the toolbar height. This matches the placement in
                    // TopToolbar_Tapped.
                    this.pdfViewer.SearchDialog.Margin = new Thickness(searchDialogLeft - ToolbarConstants.SearchDialogWidth, ToolbarConstants.TopToolbarDesktopHeight, 0, 0);
                }
            }

            // Zoom Mode icon
            if (this.pdfViewer != null && this.pdfViewer.PageSizeListViewLayout != null && this.pdfViewer.PageSizeListViewLayout.IsVisible)
            {
                var pageSizeToolbarIcon = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == zoomModeText)?.View;
                if (pageSizeToolbarIcon != null && pageSizeToolbarIcon.X > 0 && pageSizeToolbarIcon.Width > 0)
                {
                    // Here the anchor is the icon's right edge in LTR, or toolbar width minus X in
                    // RTL. An icon at X 400 that is 60 wide gives 460, so the list's left margin
                    // is 460 - 175 = 285 and its top is 8 above the toolbar height.
                    var pageSizeLeft = isRTL && this.ScrollableToolbar is not null ? this.ScrollableToolbar.Width - pageSizeToolbarIcon.X : pageSizeToolbarIcon.X + pageSizeToolbarIcon.Width;
                    this.pdfViewer.PageSizeListViewLayout.Margin = new Thickness(pageSizeLeft - 175, ToolbarConstants.TopToolbarDesktopHeight - 8, 0, 0);
                }
            }

            // Pagelayout icon
            if (this.pdfViewer != null && this.pdfViewer.ViewModeOptionsLayout != null && this.pdfViewer.ViewModeOptionsLayout.IsVisible)
            {
                var viewModeToolbarIcon = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == pageLayoutModeText)?.View;
                if (viewModeToolbarIcon != null && viewModeToolbarIcon.X > 0 && viewModeToolbarIcon.Width > 0)
                {
                    // Same anchor as the page size list, but ViewModeOptionsListViewWidth is
                    // subtracted and the top is the full toolbar height.
                    var viewModeLeft = isRTL && this.ScrollableToolbar is not null ? this.ScrollableToolbar.Width - viewModeToolbarIcon.X : viewModeToolbarIcon.X + viewModeToolbarIcon.Width;
                    this.pdfViewer.ViewModeOptionsLayout.Margin = new Thickness(viewModeLeft - ToolbarConstants.ViewModeOptionsListViewWidth, ToolbarConstants.TopToolbarDesktopHeight, 0, 0);
                }
            }
        }

        /// <summary>
        /// Method to configure the page entry in toolbar.
        /// </summary>
        /// <returns>The page entry view.</returns>
        private SfTextInputLayout PageEntryLayout()
        {
            // Builds a filled, transparent SfTextInputLayout, 58 wide, that hosts the page number
            // entry, with a 4-unit corner radius and a 1-unit focused stroke.
            SfTextInputLayout pageEntryLayout = new SfTextInputLayout();
            pageEntryLayout.WidthRequest = 58;
            pageEntryLayout.MaximumHeightRequest = 40;
            pageEntryLayout.MinimumHeightRequest = 40;
            pageEntryLayout.ContainerBackground = Colors.Transparent;
            pageEntryLayout.OutlineCornerRadius = 4;
            pageEntryLayout.HeightRequest = 34;
            pageEntryLayout.FocusedStrokeThickness = 1;
            // No room is kept for assistive labels; together with the negative top padding this
            // keeps the box inside the toolbar row.
            pageEntryLayout.ReserveSpaceForAssistiveLabels = false;
            pageEntryLayout.Padding = new Thickness(0, -4, 0, 0);
            pageEntryLayout.InputViewPadding = new Thickness(0, 0, 5, 0);
            pageEntryLayout.ContainerType = ContainerType.Filled;
            // Normal and Focused set the outline stroke from viewer colors, and Normal and
            // Disabled set opacity 1 and 0.5, so the box dims with the rest of the toolbar when
            // items are disabled.
            var visualGroup = new VisualStateGroup()
            {
                Name = "CommonStates"
            };

            // Create the "Normal" visual state.
            var normalState = new VisualState
            {
                Name = "Normal"
            };
            // The stroke setters are added only when a viewer is present; without one, the Normal
            // and Focused states carry no stroke.
            if (this.pdfViewer is not null)
            {
                normalState.Setters.Add(new Setter
                {
                    Property = SfTextInputLayout.StrokeProperty,
                    Value = this.pdfViewer.PrimaryToolbarViewDesktopEntryViewTextColor,
                });
            }
            normalState.Setters.Add(new Setter
            {
                Property = SfTextInputLayout.OpacityProperty,
                Value = 1
            });

            // Create the "Focused" visual state.
            var focusedState = new VisualState
            {
                Name = "Focused"
            };
            if (this.pdfViewer is not null)
            {
                focusedState.Setters.Add(new Setter
                {
                    Property = SfTextInputLayout.StrokeProperty,
                    Value = this.pdfViewer.PrimaryToolbarViewDesktopEntryViewFocusedColor,
                });
            }
            // Create the "Disabled" visual state.
            var disabledState = new VisualState
            {
                Name = "Disabled"
            };
            disabledState.Setters.Add(new Setter
            {
                Property = SfTextInputLayout.OpacityProperty,
                Value = 0.5
            });

            // Add the visual states  to the group.
            visualGroup.States.Add(normalState);
            // The Focused state changes only the stroke, keeping the opacity set for Normal.
            visualGroup.States.Add(focusedState);
            visualGroup.States.Add(disabledState);

            // Set the visual state group for the page entry layout.
            pageEntryLayout.SetVisualStateGroups(new VisualStateGroupList() { visualGroup });

            // MaxLength 4 caps input at four characters, so page numbers up to 9999 can be typed.
            // PageEntry_Completed still parses and range-checks the text.
            this.PageEntry = new CustomizedEntry()
            {
                WidthRequest = 58,
                FontSize = 16,
                FontAutoScalingEnabled = false,
                MaxLength = 4,
                Keyboard = Keyboard.Numeric,
                TextColor = this.pdfViewer?.PrimaryToolbarViewDesktopEntryViewTextColor,
                BackgroundColor = this.pdfViewer?.PrimaryToolbarViewDesktopEntryViewBackgroundColor,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
            };
            // Both handlers are removed in DisposeItem.
            this.PageEntry.TextChanged += PageEntry_TextChanged;
            this.PageEntry.Completed += PageEntry_Completed;
            // The entry becomes the layout's content; the layout is what AddItems places in the
            // toolbar.
            pageEntryLayout.Content = this.PageEntry;

            return pageEntryLayout;
        }

        /// <summary>
        /// Method to disable the primary_toolbar icons.
        /// </summary>
        internal void DisablePrimaryToolbarIcons()
        {
            // Sets IsEnabled false on every SfToolbarItem view in the scrollable toolbar,
            // including hidden Undo and Redo. Items of another type, or without a view, are
            // skipped.
            if (this.ScrollableToolbar != null)
            {
                for (int i = 0; i < this.ScrollableToolbar.Items.Count; i++)
                {
                    if (this.ScrollableToolbar.Items[i] is SfToolbarItem item && item.View != null)
                    {
                        item.View.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Method to enable the primary_toolbar icons.
        /// </summary>
        internal void EnablePrimaryToolbarIcons()
        {
            if (this.ScrollableToolbar != null)
            {
                // Mirror of DisablePrimaryToolbarIcons: every SfToolbarItem view, hidden ones
                // included, becomes enabled.
                for (int i = 0; i < this.ScrollableToolbar.Items.Count; i++)
                {
                    if (this.ScrollableToolbar.Items[i] is SfToolbarItem item && item.View != null)
                    {
                        item.View.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Method to handle the Completed event of the PageEntry view.
        /// </summary>
        /// <param name="sender">Completed by the user.</param>
        /// <param name="e">Event arguments.</param>
        private void PageEntry_Completed(object? sender, EventArgs e)
        {
            // Text that fails to parse, including empty text, leaves pageNumber at 0, which the
            // range check rejects.
            int pageNumber = 0;
            if (int.TryParse(this.PageEntry?.Text, out var enteredNumber))
            {
                pageNumber = enteredNumber;
            }

            if (this.pdfViewer != null)
            {
                // Only 1 through PageCount is accepted. With 10 pages, "7" goes to page 7, while
                // "0", "12" or "abc" restore the current page number in the entry and show the
                // localized error dialog.
                if (pageNumber > 0 && pageNumber <= this.pdfViewer.PageCount)
                {
                    this.pdfViewer?.GoToPage(pageNumber);
                }
                else
                {
                    if(this.PageEntry != null)
                    {
                        this.PageEntry.Text = this.pdfViewer.PageNumber.ToString();
                    }
                    // Titles and messages come from CalvaRoResources using the "Error" and
                    // "InvalidPageNumber" keys.
                    this.pdfViewer?.ShowPageNagivationErrorDialog(
                        CalvaRoResources.GetLocalizedString("Error")!,
                        CalvaRoResources.GetLocalizedString("InvalidPageNumber")!
                    );
                }
            }
        }
        #endregion

        #region Toolbar's pointer events handler

        /// <summary>
        /// Invokes whenever a long press occurs in Toolbar.
        /// </summary>
        private void TopToolbar_LongPressed(object? sender, ToolbarItemLongPressedEventArgs e)
        {

        }

        /// <summary>
        /// Invokes whenever a pointer interaction occurs in Toolbar.
        /// </summary>
        private void TopToolbar_Touch(object? sender, ToolbarItemTouchInteractionEventArgs e)
        {
            // The touched item's Name picks the path. An Annotations or Redaction icon whose
            // secondary toolbar is open is only remembered as iconView and keeps its pressed
            // color, so the repainting below is skipped for it.
            var toolbarItemName = e?.ToolbarItem?.Name;
            if (toolbarItemName == annotationsText)
            {
                if (this.pdfViewer != null && this.pdfViewer.AnnotationsToolbarViewDesktop != null && this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null &&
                     this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible && this.pdfViewer.SecondaryToolbarGridViewDesktop != null
                     && this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible)
                {
                    this.iconView = this.AnnotationIcon!;
                    return;
                }
            }
            else if (toolbarItemName == redactionText)
            {
                if (this.pdfViewer != null && this.pdfViewer.RedactionToolbarViewDesktop != null && this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar != null &&
                    this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible && this.pdfViewer.SecondaryToolbarGridViewDesktop != null
                    && this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible)
                {
                    this.iconView = this.RedactionIcon!;
                    return;
                }
            }

            // Before the new item takes over, the previously touched view is repainted. Redaction
            // and Annotations keep the pressed color while their toolbar is shown and turn
            // transparent otherwise; any other view turns transparent. Views that have a Style are
            // never repainted here.
            if (this.iconView != null && this.iconView is not null && this.iconView.Style == null)
            {
                if (this.iconView == this.RedactionIcon)
                {
                    if (this.pdfViewer != null && this.pdfViewer.RedactionToolbarViewDesktop != null && this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar != null &&
                        this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible && this.pdfViewer.SecondaryToolbarGridViewDesktop != null
                        && this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible)
                    {
                        this.iconView.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    else
                    {
                        this.iconView.Background = Colors.Transparent;
                    }
                }
                else if (this.iconView == this.AnnotationIcon)
                {
                    if (this.pdfViewer != null && this.pdfViewer.AnnotationsToolbarViewDesktop != null && this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null &&
                    this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible && this.pdfViewer.SecondaryToolbarGridViewDesktop != null
                    && this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible)
                    {
                        this.iconView.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    else
                    {
                        this.iconView.Background = Colors.Transparent;
                    }
                }
                else
                {
                    this.iconView.Background = Colors.Transparent;
                }
            }

            // Page count and its slash are labels, so touches on them change nothing; the method
            // also stops here when there is no viewer.
            if (this.pdfViewer == null || (e?.ToolbarItem != null && (e.ToolbarItem.Name.Equals(pageCountText) || e.ToolbarItem.Name.Equals("PageCountSeparator"))))
            {
                return;
            }

            // The touched view becomes iconView, or null when the event carries no item view.
            this.iconView = (e != null && e.ToolbarItem?.View != null) ? e.ToolbarItem.View : null!;
            // Pressed paints the pressed color only on enabled views. Entered and Moved paint the
            // hover color, also only when enabled, and Exited clears the color even on disabled
            // views.
            if (this.iconView is not null && e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && this.iconView.IsEnabled)
            {
                if (this.iconView is not null && this.iconView.Style == null)
                {
                    this.iconView.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                }
            }
            else if (this.iconView is not null && this.iconView.IsEnabled && e != null && (e.PointerActions == ToolbarItemPointerActions.Entered
                                                                || e.PointerActions == ToolbarItemPointerActions.Moved))
            {
                if (this.iconView is not null && this.iconView.Style == null)
                {
                this.iconView.Background = this.pdfViewer.DesktopToolbarIconIsHoveredColor;
                }
            }
            else if (this.iconView is not null && e != null && e.PointerActions == ToolbarItemPointerActions.Exited)
            {
                if (this.iconView is not null && this.iconView.Style == null)
                {
                    this.iconView.Background = Colors.Transparent;
                }
            }
            // Focus returns to the viewer after every handled touch, whether or not a color
            // changed.
            this.pdfViewer?.FocusPDFViewer();
        }
        #endregion

        #region ToolbarItemClickEvent

        /// <summary>
        /// Method to handle the tap events of the items in toolbar.
        /// </summary>
        /// <param name="sender">PageEntry.</param>
        /// <param name="e">Tapped to item view.</param>
        private void TopToolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            // Taps are routed by item Name. The zoom, page layout and print checks are independent
            // ifs; the rest form one else-if chain. Unless the outline or comments branch returns
            // early, the outline view is closed and the viewer is focused at the end.
            var toolbarItemName = e.NewToolbarItem?.Name;
            // Anchor for popups: the icon's right edge in left-to-right layout, or toolbar width
            // minus the icon's X in right-to-left. An icon at X 400 that is 60 wide gives 460 in
            // LTR, and 800 in RTL within a 1200-wide toolbar.
            double currentToolbarIconPosition = 0;
            var isRTL = this.ScrollableToolbar is not null && this.ScrollableToolbar.ToolbarLayout is not null && this.ScrollableToolbar.ToolbarLayout.IsRTL;
            if (this.ScrollableToolbar is not null)
            {
                if (e?.NewToolbarItem != null)
                {
                    if(e?.NewToolbarItem?.View != null)
                    {
                        currentToolbarIconPosition = isRTL ? this.ScrollableToolbar.Width - e.NewToolbarItem.View.X : e.NewToolbarItem.View.X + e.NewToolbarItem.View.Width;
                    }
                }
            }
            // A tap without an item name or viewer ends here, after the anchor has been computed.
            if (toolbarItemName == null || this.pdfViewer == null)
            {
                return;
            }
            if (e?.NewToolbarItem?.View != null)
            {
                // Sets the accessibility text of the tapped view to its item name.
                e.NewToolbarItem.View.SetAccessibility(toolbarItemName, "");
            }
            // The page size list is created on first use. Its layout is built on the first tap,
            // added to the viewer's children and shown at once; later taps only move it and toggle
            // its visibility.
            if (toolbarItemName.Equals(zoomModeText))
            {
                if (this.pdfViewer.PageSizeListView == null)
                {
                    this.pdfViewer.PageSizeListView = new PageSizeListView(this.pdfViewer);
                }

                if (this.pdfViewer.PageSizeListViewLayout == null)
                {
                    // Other overlays are closed before the new list appears.
                    this.pdfViewer.CloseOverlayToolbar();
                    this.pdfViewer.PageSizeListViewLayout = new MoreOptionToolbarLayout();
                    this.pdfViewer.PageSizeListViewLayout.Background = this.pdfViewer.PageSizeListViewBackgroundColor;
                    if (e?.NewToolbarItem?.View != null)
                    {
                        // The first placement subtracts ListViewWidthDesktop from the anchor;
                        // later taps subtract 175, as Icon_PropertyChanged does.
                        this.pdfViewer.PageSizeListViewLayout.Margin = new Thickness(currentToolbarIconPosition - ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.TopToolbarDesktopHeight - 8, 0, 0);
                    }
                    this.pdfViewer.PageSizeListViewLayout.WidthRequest = ToolbarConstants.ListViewWidthDesktop;
                    // Fixed 315 height, aligned to the top-left of the viewer so the margin alone
                    // sets its position.
                    this.pdfViewer.PageSizeListViewLayout.HeightRequest = 315;
                    this.pdfViewer.PageSizeListViewLayout.VerticalOptions = LayoutOptions.Start;
                    this.pdfViewer.PageSizeListViewLayout.HorizontalOptions = LayoutOptions.Start;
                    // Subscribed once, when the layout is created, and before
                    // SetLiquidGlassEffect, so a change raised by that call reaches the handler.
                    // DisposeItem removes the subscription.
                    this.pdfViewer.PageSizeListViewLayout.IsLiquidGlassEffectEnabledChanged += OnPageSizeListViewLiquidGlassEffectChanged;
                    this.pdfViewer.PageSizeListViewLayout.SetLiquidGlassEffect(this.pdfViewer.EnableLiquidGlassEffect);
                    // The list's own scrollable toolbar is the popup's content.
                    this.pdfViewer.PageSizeListViewLayout.Content = this.pdfViewer.PageSizeListView.ScrollableToolbar;
                    this.pdfViewer.Children.Add(this.pdfViewer.PageSizeListViewLayout);
                    // UpdateSelection is called each time the list is shown.
                    this.pdfViewer.PageSizeListView.UpdateSelection();
                }
                else
                {
                    if (e?.NewToolbarItem?.View != null)
                    {
                        this.pdfViewer.PageSizeListViewLayout.Margin = new Thickness(currentToolbarIconPosition - 175, ToolbarConstants.TopToolbarDesktopHeight - 8, 0, 0);
                    }
                    // Repeated taps toggle the list; showing it closes other overlays first.
                    if (this.pdfViewer.PageSizeListViewLayout.IsVisible)
                    {
                        this.pdfViewer.PageSizeListViewLayout.IsVisible = false;
                    }
                    else
                    {
                        this.pdfViewer.CloseOverlayToolbar();
                        this.pdfViewer.PageSizeListViewLayout.IsVisible = true;
                        this.pdfViewer.PageSizeListView.UpdateSelection();
                    }
                }
            }

            // Clears annotation mode and closes the comments panel first. On the first tap the
            // layout is built hidden, added to the viewer and then shown; later taps move it to
            // the current anchor and toggle it.
            if (toolbarItemName.Equals(pageLayoutModeText))
            {
                this.pdfViewer.AnnotationMode = AnnotationMode.None;
                this.pdfViewer.CloseCommentsPanel();
                double viewMode = 0;
                double viewModeTop = ToolbarConstants.TopToolbarDesktopHeight;
                if (e?.NewToolbarItem?.View != null)
                {
                    // Left edge equals the anchor minus the list width, so in LTR the list's right
                    // edge meets the icon's right edge; with an anchor of 460 the left is 460
                    // minus that width.
                    viewMode = currentToolbarIconPosition - ToolbarConstants.ViewModeOptionsListViewWidth;
                }

                if (this.pdfViewer.ViewModeOptionsDesktop == null)
                {
                    // The options view is created once and reused by later taps.
                    this.pdfViewer.ViewModeOptionsDesktop = new ViewModeOptions(this.pdfViewer);
                }

                if (this.pdfViewer.ViewModeOptionsLayout == null)
                {
                    this.pdfViewer.CloseOverlayToolbar();
                    this.pdfViewer.ViewModeOptionsLayout = new MoreOptionToolbarLayout()
                    {
                        Background = this.pdfViewer.ViewModeOptionBackgroundColor,
                        WidthRequest = ToolbarConstants.ViewModeOptionsListViewWidth,
                        HeightRequest = 100,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.Start,
                        IsVisible = false,
                        Margin = new Thickness(viewMode, viewModeTop, 0, 0)
                    };
                    // Subscribed once, before SetLiquidGlassEffect is applied; removed in
                    // DisposeItem.
                    this.pdfViewer.ViewModeOptionsLayout.IsLiquidGlassEffectEnabledChanged += OnViewModeOptionsLiquidGlassEffectChanged;
                    this.pdfViewer.ViewModeOptionsLayout.SetLiquidGlassEffect(this.pdfViewer.EnableLiquidGlassEffect);
                    this.pdfViewer.ViewModeOptionsLayout.Content = this.pdfViewer.ViewModeOptionsDesktop.ScrollableToolbar;
                    this.pdfViewer.Children.Add(this.pdfViewer.ViewModeOptionsLayout);
                    this.pdfViewer.ViewModeOptionsLayout.IsVisible = true;
                    this.pdfViewer.ViewModeOptionsDesktop.UpdateSelection();
                }
                else
                {
                    // Re-placed on every later tap so the popup follows the icon's current
                    // position.
                    this.pdfViewer.ViewModeOptionsLayout.Margin = new Thickness(viewMode, viewModeTop, 0, 0);
                    if (this.pdfViewer.ViewModeOptionsLayout.IsVisible)
                    {
                        this.pdfViewer.ViewModeOptionsLayout.IsVisible = false;
                    }
                    else
                    {
                        this.pdfViewer.CloseOverlayToolbar();
                        this.pdfViewer.ViewModeOptionsLayout.IsVisible = true;
                        this.pdfViewer.ViewModeOptionsDesktop.UpdateSelection();
                    }
                }
            }

            // Clears annotation mode and starts printing, then hides the view mode options, the
            // search dialog and the outline.
            if (toolbarItemName.Equals(printText))
            {
                this.pdfViewer.AnnotationMode = AnnotationMode.None;
                this.pdfViewer.PrintDocument();
                if (this.pdfViewer.ViewModeOptionsLayout != null)
                {
                    this.pdfViewer.ViewModeOptionsLayout.IsVisible = false;
                }

                if (this.pdfViewer.SearchDialog != null)
                {
                    this.pdfViewer.SearchDialog.IsVisible = false;
                }

                // The outline is closed here and again at the end of the method.
                this.pdfViewer.IsOutlineViewVisible = false;
                
            }

            // Toggles the file operation list: hides it if visible; otherwise closes other
            // overlays and shows it. The list is then pinned at the left edge, just below the
            // toolbar.
            if (toolbarItemName.Equals("FilePicker"))
            {
                this.pdfViewer.AnnotationMode = AnnotationMode.None;
                if (this.pdfViewer?.FileOperationListView != null && this.pdfViewer.FileOperationListView.IsVisible)
                {
                    this.pdfViewer.FileOperationListView.IsVisible = false;
                }
                else
                {
                    this.pdfViewer?.CloseOverlayToolbar();
                    if (this.pdfViewer?.FileOperationListView != null)
                    {
                        this.pdfViewer.FileOperationListView.IsVisible = true;
                    }
                }
                if (this.pdfViewer?.FileOperationListView != null)
                {
                    this.pdfViewer.FileOperationListView.Margin = new Thickness(0, ToolbarConstants.TopToolbarDesktopHeight, 0, 0);
                }
            }
            else if (toolbarItemName.Equals(undoText))
            {
                // Runs the viewer's undo command with true; the null-conditional calls make a
                // missing command a no-op.
                this.pdfViewer?.UndoCommand?.Execute(true);
            }
            else if (toolbarItemName.Equals(redoText))
            {
                // Same pattern for the redo command.
                this.pdfViewer?.RedoCommand?.Execute(true);
            }
            else if (this.pdfViewer != null && toolbarItemName.Equals(searchText))
            {
                // Clears annotation mode, creates the search dialog on first use, then toggles it
                // and closes other overlays before showing it.
                this.pdfViewer.AnnotationMode = AnnotationMode.None;
                if (this.pdfViewer.SearchDialog == null)
                {
                    this.pdfViewer.CreateSearchDialog();
                }

                if (this.pdfViewer.SearchDialog != null && !this.pdfViewer.SearchDialog.IsVisible)
                {
                    this.pdfViewer.CloseOverlayToolbar();
                    if (this.pdfViewer.SearchDialog != null)
                    {
                        this.pdfViewer.SearchDialog.IsVisible = true;
                    }
                }
                else if (this.pdfViewer.SearchDialog != null)
                {
                    this.pdfViewer.SearchDialog.IsVisible = false;
                }

                if (this.pdfViewer.SearchDialog != null)
                {
                    if (e?.NewToolbarItem?.View != null)
                    {
                        // The anchor minus the icon width is the icon's left edge in LTR (or its
                        // RTL equivalent), and the dialog width is subtracted from that, matching
                        // Icon_PropertyChanged. X 900 and width 40 give 940 - 40 -
                        // SearchDialogWidth.
                        this.pdfViewer.SearchDialog.Margin = new Thickness(
                            currentToolbarIconPosition - e.NewToolbarItem.View.Width - ToolbarConstants.SearchDialogWidth,
                            ToolbarConstants.TopToolbarDesktopHeight,
                            0,
                            0
                        );
                    }
                }
            }
            else if (toolbarItemName.Equals(nextPageText))
            {
                // Overlays are closed before the page changes; the command runs with true.
                this.pdfViewer?.CloseOverlayToolbar();
                this.pdfViewer?.GoToNextPageCommand?.Execute(true);
            }
            else if (toolbarItemName.Equals(previousPageText))
            {
                this.pdfViewer?.CloseOverlayToolbar();
                this.pdfViewer?.GoToPreviousPageCommand?.Execute(true);
            }
            else if (this.pdfViewer != null && toolbarItemName.Equals(outlineText))
            {
                // Hides whichever secondary toolbar exists and collapses row 1 of the toolbar
                // grid, then toggles the outline. It returns so the final IsOutlineViewVisible =
                // false does not undo the toggle.
                this.pdfViewer.AnnotationMode = AnnotationMode.None;
                this.pdfViewer.CloseOverlayToolbar();
                if (this.pdfViewer.SecondaryToolbarGridViewDesktop != null && this.pdfViewer.AnnotationsToolbarViewDesktop != null)
                {
                    this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = false;
                    if (this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                    {
                        this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                    }
                }

                if (this.pdfViewer.SecondaryToolbarGridViewDesktop != null && this.pdfViewer.RedactionToolbarViewDesktop != null)
                {
                    this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = false;
                    if (this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar != null)
                    {
                        this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                    }
                }

                // Row 1 of ToolbarGridView holds the secondary grid; height 0 collapses it.
                if (this.pdfViewer.ToolbarGridView?.RowDefinitions[1] != null)
                {
                    this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                }

                this.pdfViewer.IsOutlineViewVisible = !this.pdfViewer.IsOutlineViewVisible;
                return;
            }
            else if (this.pdfViewer != null && toolbarItemName.Equals(redactionText))
            {
                // Builds the shared secondary grid on demand, hidden, in row 1 of the toolbar
                // grid. The annotations branch puts its toolbar into the same grid.
                if (this.pdfViewer.SecondaryToolbarGridViewDesktop == null)
                {
                    this.pdfViewer.SecondaryToolbarGridViewDesktop = new Microsoft.Maui.Controls.Grid()
                    {
                        ZIndex = 1,
                        IsVisible = false,
                    };

                    Microsoft.Maui.Controls.Grid.SetRow(this.pdfViewer.SecondaryToolbarGridViewDesktop, 1);
                    this.pdfViewer.ToolbarGridView?.Children.Add(this.pdfViewer.SecondaryToolbarGridViewDesktop);
                }

                // The redaction toolbar is created once, registered in Toolbars and marked
                // IsAddedInView. Its scrollable toolbar and a 1-unit bottom separator are added to
                // the secondary grid.
                if (this.pdfViewer.RedactionToolbarViewDesktop == null)
                {
                    this.pdfViewer.RedactionToolbarViewDesktop = new RedactionToolbarViewDesktop(this.pdfViewer);
                    this.pdfViewer.Toolbars?.Add(this.pdfViewer.RedactionToolbarViewDesktop);
                    this.pdfViewer.RedactionToolbarViewDesktop.IsAddedInView = true;

                    Microsoft.Maui.Controls.BoxView separator = new Microsoft.Maui.Controls.BoxView()
                    {
                        HeightRequest = 1,
                        Color = (this.pdfViewer.ToolbarBorderColor),
                        VerticalOptions = LayoutOptions.End,
                        ZIndex = 1
                    };

                    this.pdfViewer.RedactionToolbarViewDesktop.SetLiquidGlassEffect(this.pdfViewer.EnableLiquidGlassEffect);
                    if (this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar != null)
                    {
                        this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.VerticalOptions = LayoutOptions.End;
                        this.pdfViewer.SecondaryToolbarGridViewDesktop.Children.Add(this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar);
                    }

                    this.pdfViewer.SecondaryToolbarGridViewDesktop.Children.Add(separator);
                }

                // Toggle. When the grid and redaction toolbar are both showing, redaction is
                // closed: annotation mode cleared, previousToolbar hidden, the redaction manager
                // reset, the mark buttons cleared in Rect mode, then both hidden. Otherwise, when
                // the redaction toolbar view is visible, annotations are hidden first and
                // redaction is shown with its icon painted pressed.
                if (this.pdfViewer.RedactionToolbarViewDesktop?.ScrollableToolbar != null)
                {
                    if (this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible && this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible)
                    {
                        this.pdfViewer.AnnotationMode = AnnotationMode.None;
                        if (pdfViewer.previousToolbar != null)
                        {
                            pdfViewer.previousToolbar.IsVisible = false;
                        }

                        this.pdfViewer.ResetRedactionManager();
                        if (this.pdfViewer.RedactionMode == RedactionMode.Rect)
                        {
                            if (this.pdfViewer.RedactionToolbarViewDesktop.AreaMarkButton != null)
                            {
                                this.pdfViewer.RedactionToolbarViewDesktop.AreaMarkButton.Background = Colors.Transparent;
                            }

                            if (this.pdfViewer.RedactionToolbarViewDesktop.TextMarkButton != null)
                            {
                                this.pdfViewer.RedactionToolbarViewDesktop.TextMarkButton.Background = Colors.Transparent;
                            }
                        }

                        this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = false;
                        this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                    }
                    else if (this.pdfViewer.RedactionToolbarViewDesktop.IsVisible)
                    {
                        this.pdfViewer.AnnotationMode = AnnotationMode.None;
                        this.pdfViewer.CloseOverlayToolbar();
                        // If annotations were open, row 1 is set to 0 here so the toggle below
                        // flips it back to 56 for redaction instead of closing it.
                        if (this.pdfViewer.AnnotationsToolbarViewDesktop != null && this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null &&
                        this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible)
                        {
                            this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                            if (pdfViewer.previousToolbar != null)
                            {
                                pdfViewer.previousToolbar.IsVisible = false;
                            }

                            if(this.pdfViewer.ToolbarGridView is not null)
                            {
                                this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height=new GridLength(0);
                            }
                        }

                        if (this.pdfViewer.AnnotationsToolbarViewDesktop?.ScrollableToolbar != null)
                        {
                            this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                        }

                        this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = true;
                        this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                        if (this.RedactionIcon != null)
                        {
                            this.RedactionIcon.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                        }
                    }

                    // Row 1 height flips between 0 and 56: it opens when redaction is shown and
                    // closes when redaction is hidden, provided the height matched the toolbar's
                    // visibility beforehand.
                    if (this.pdfViewer.ToolbarGridView?.RowDefinitions[1] != null && this.pdfViewer.RedactionToolbarViewDesktop != null && this.pdfViewer.RedactionToolbarViewDesktop.IsVisible)
                    {
                        if (this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height.Value == 0)
                        {
                            this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                        }
                        else
                        {
                            this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                        }
                    }
                }

                // Delete is enabled only when a redaction mark is selected, and Apply only when at
                // least one mark exists. Three marks with none selected enable Apply and disable
                // Delete.
                if (this.pdfViewer.RedactionToolbarViewDesktop != null)
                {
                    if (this.pdfViewer.RedactionToolbarViewDesktop.DeleteButton != null)
                    {
                        if (this.pdfViewer.SelectedRedactionMark != null)
                        {
                            this.pdfViewer.RedactionToolbarViewDesktop.DeleteButton.IsEnabled = true;
                        }
                        else
                        {
                            this.pdfViewer.RedactionToolbarViewDesktop.DeleteButton.IsEnabled = false;
                        }
                    }

                    if (this.pdfViewer.RedactionToolbarViewDesktop.ApplyButton != null)
                    {
                        if (this.pdfViewer.RedactionMarks != null && this.pdfViewer.RedactionMarks.Count > 0)
                        {
                            this.pdfViewer.RedactionToolbarViewDesktop.ApplyButton.IsEnabled = true;
                        }
                        else
                        {
                            this.pdfViewer.RedactionToolbarViewDesktop.ApplyButton.IsEnabled = false;
                        }
                    }
                }

                // Overlays are closed after each redaction tap, whichever way the toggle went.
                this.pdfViewer.CloseOverlayToolbar();
            }
            else if (this.pdfViewer != null && toolbarItemName.Equals(commentsText))
            {
                // Toggles the comments panel and returns, so an open outline is not closed by this
                // tap.
                this.pdfViewer.IsCommentsPanelVisible = !this.pdfViewer.IsCommentsPanelVisible;
                this.pdfViewer.AnnotationMode = AnnotationMode.None;
                this.pdfViewer.CloseOverlayToolbar();
                return;
            }
            else if (this.pdfViewer != null && toolbarItemName.Equals(annotationsText))
            {
                // Builds the secondary grid and the annotations toolbar together, only when
                // neither exists; both start hidden so the toggle below opens them.
                if (this.pdfViewer.SecondaryToolbarGridViewDesktop == null && this.pdfViewer.AnnotationsToolbarViewDesktop == null)
                {
                    this.pdfViewer.SecondaryToolbarGridViewDesktop = new Microsoft.Maui.Controls.Grid()
                    {
                        ZIndex = 1,
                    };

                    this.pdfViewer.AnnotationsToolbarViewDesktop = new AnnotationsToolbarViewDesktop(this.pdfViewer, "AnnotationsToolbar");
                    this.pdfViewer.Toolbars?.Add(this.pdfViewer.AnnotationsToolbarViewDesktop);
                    this.pdfViewer.AnnotationsToolbarViewDesktop.IsAddedInView = true;

                    if (this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                    {
                        this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.VerticalOptions = LayoutOptions.End;
                    }

                    Microsoft.Maui.Controls.BoxView separator = new Microsoft.Maui.Controls.BoxView()
                    {
                        HeightRequest = 1,
                        Color = this.pdfViewer.ToolbarBorderColor,
                        VerticalOptions = LayoutOptions.End,
                        ZIndex = 1
                    };

                    // The separator is added after the toolbar and drawn at its bottom edge with
                    // ZIndex 1.
                    this.pdfViewer.SecondaryToolbarGridViewDesktop.Children.Add(this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar);
                    this.pdfViewer.SecondaryToolbarGridViewDesktop.Children.Add(separator);
                    Microsoft.Maui.Controls.Grid.SetRow(this.pdfViewer.SecondaryToolbarGridViewDesktop, 1);
                    this.pdfViewer.ToolbarGridView?.Children.Add(this.pdfViewer.SecondaryToolbarGridViewDesktop);
                    this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = false;
                    if (this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                    {
                        this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                    }
                }

                if (this.pdfViewer.SecondaryToolbarGridViewDesktop != null && this.pdfViewer.AnnotationsToolbarViewDesktop != null)
                {
                    // When both are showing, annotations close: annotation mode cleared, grid and
                    // toolbar hidden, previousToolbar hidden.
                    if (this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible && this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null &&
                        this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible)

                    {
                        this.pdfViewer.AnnotationMode = AnnotationMode.None;
                        this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = false;
                        this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                        if (pdfViewer.previousToolbar != null)
                        {
                            pdfViewer.previousToolbar.IsVisible = false;
                        }
                    }
                    else if (this.pdfViewer.AnnotationsToolbarViewDesktop.IsVisible)

                    {
                        // An open redaction toolbar is closed first: its manager reset, mark
                        // buttons cleared in Rect mode, and row 1 set to 0, so the row toggle
                        // below reopens row 1 for annotations.
                        if (this.pdfViewer.RedactionToolbarViewDesktop != null && this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar != null &&
                         this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible)
                        {
                            this.pdfViewer.ResetRedactionManager();
                            if (this.pdfViewer.RedactionMode == RedactionMode.Rect)
                            {
                                if (this.pdfViewer.RedactionToolbarViewDesktop.AreaMarkButton != null)
                                {
                                    this.pdfViewer.RedactionToolbarViewDesktop.AreaMarkButton.Background = Colors.Transparent;
                                }

                                if (this.pdfViewer.RedactionToolbarViewDesktop.TextMarkButton != null)
                                {
                                    this.pdfViewer.RedactionToolbarViewDesktop.TextMarkButton.Background = Colors.Transparent;
                                }
                            }
                            this.pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                            if (this.pdfViewer.ToolbarGridView != null)
                            {
                                this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                            }
                        }
                        if (this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                        {
                            this.pdfViewer.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                        }
                        this.pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = true;
                        this.pdfViewer.AnnotationMode = AnnotationMode.None;
                        if (this.AnnotationIcon != null)
                        {
                            this.AnnotationIcon.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                        }
                    }
                }

                // Same 0 and 56 row flip as the redaction branch, which relies on the row height
                // matching the annotations toolbar's visibility.
                if (this.pdfViewer.ToolbarGridView?.RowDefinitions[1] != null && this.pdfViewer.AnnotationsToolbarViewDesktop != null && this.pdfViewer.AnnotationsToolbarViewDesktop.IsVisible)
                {
                    if (this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height.Value == 0)
                    {
                        this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                    }
                    else
                    {
                        this.pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                    }
                }

                this.pdfViewer.CloseOverlayToolbar();
            }

            if (this.pdfViewer != null)
            {
                // Every tap that reaches this point closes the outline view.
                this.pdfViewer.IsOutlineViewVisible = false;
            }
            // Focus returns to the viewer after each handled tap.
            this.pdfViewer?.Focus();
        }

        /// <summary>
        /// Raised by the view mode layout when its liquid glass setting changes. Enabled makes the
        /// background transparent with glass padding; disabled restores
        /// StampContextMenuBackgroundColor and normal padding.
        /// </summary>
        private void OnViewModeOptionsLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                if (this.pdfViewer != null && this.pdfViewer.ViewModeOptionsLayout != null)
                {
                    this.pdfViewer.ViewModeOptionsLayout.Background = Colors.Transparent;
                    this.pdfViewer.ViewModeOptionsLayout.Padding = LiquidGlassConstants.DropDownLiquidGlassPadding;
                }
            }
            else
            {
                if (this.pdfViewer != null && this.pdfViewer.ViewModeOptionsLayout != null)
                {
                    this.pdfViewer.ViewModeOptionsLayout.Background = this.pdfViewer.StampContextMenuBackgroundColor;
                    this.pdfViewer.ViewModeOptionsLayout.Padding = LiquidGlassConstants.DropDownNormalPadding;
                }
            }
        }

        /// <summary>
        /// Same as the view mode handler, and it also switches the width between
        /// DesktopDropDownWidth for glass and ListViewWidthDesktop otherwise.
        /// </summary>
        private void OnPageSizeListViewLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                if (this.pdfViewer != null && this.pdfViewer.PageSizeListViewLayout != null)
                {
                    this.pdfViewer.PageSizeListViewLayout.Background =Colors.Transparent;
                    this.pdfViewer.PageSizeListViewLayout.Padding = LiquidGlassConstants.DropDownLiquidGlassPadding;
                    this.pdfViewer.PageSizeListViewLayout.WidthRequest = LiquidGlassConstants.DesktopDropDownWidth;
                }
            }
            else
            {
                if (this.pdfViewer != null && this.pdfViewer.PageSizeListViewLayout != null)
                {
                    this.pdfViewer.PageSizeListViewLayout.Background = this.pdfViewer.PageSizeListViewBackgroundColor;
                    this.pdfViewer.PageSizeListViewLayout.Padding = LiquidGlassConstants.DropDownNormalPadding;
                    this.pdfViewer.PageSizeListViewLayout.WidthRequest = ToolbarConstants.ListViewWidthDesktop;
                }
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// This method change the visibility of the primary toolbar.
        /// </summary>
        /// <param name="isVisible">Defines the visibility status.</param>
        internal sealed override void ChangeVisibility(bool isVisible)
        {
            // While the viewer's ShowToolbars is false, visibility requests are ignored and the
            // toolbar row keeps its current height.
            if (this.pdfViewer != null && !this.pdfViewer.ShowToolbars)
            {
                return;
            }
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.IsVisible = isVisible;
            }
            if (this.pdfViewer?.ToolbarGridView != null )
            {
                // Row 0 of the toolbar grid holds this toolbar: 56 shows it and 0 collapses it, in
                // step with the SfToolbar's IsVisible.
                if (isVisible)
                {
                    this.pdfViewer.ToolbarGridView.RowDefinitions[0].Height = new GridLength(56);
                }
                else
                {
                    this.pdfViewer.ToolbarGridView.RowDefinitions[0].Height = new GridLength(0);
                }
            }
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Sets the liquid glass effect for the primary toolbar.
        /// </summary>
        /// <param name="isFrost">The boolean value that represents the liquid glass effect.</param>
        internal void SetLiquidGlassEffect(bool isFrost)
        {
            // With the glass effect on, the background is transparent; with it off, the background
            // returns to ToolbarDesktopBackgroundColor.
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.EnableLiquidGlassEffect = isFrost;
                if (isFrost)
                {
                    this.ScrollableToolbar.Background = Colors.Transparent;
                }
                else
                {
                    this.ScrollableToolbar.Background = this.pdfViewer?.ToolbarDesktopBackgroundColor;
                }
            }
        }
        #endregion
    }
}
