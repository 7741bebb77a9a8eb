using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Text;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the dropdown view containing different sticky note icons for selection.
    /// </summary>
    /// <remarks>
    /// The StickyNoteIconListView extends the Toolbar class and displays a list of available
    /// sticky note icons (Note, Insert, Comment, Key, Help, Paragraph, NewParagraph) in a
    /// scrollable toolbar layout. Users can select different icons to change the appearance
    /// of sticky note annotations in the PDF document.
    /// </remarks>
    internal sealed class StickyNoteIconListView : Toolbar
    {
        #region Fields

        /// <summary>
        /// Gets or sets the parent CalvaRo instance that contains this icon listview.
        /// </summary>
        private CalvaRo pdfViewer;

        /// <summary>
        /// Gets or sets the reference to the currently selected icon view.
        /// </summary>
        private View iconView;

        /// <summary>
        /// Gets or sets the currently selected toolbar item.
        /// </summary>
        private ToolbarItem selectedToolbarItem;

        /// <summary>
        /// Gets or sets the reference to the current ToolbarItem instance.
        /// </summary>
        private ToolbarItem pdfViewerToolbarItem;

        /// <summary>
        /// Gets or sets the localized string for "Note" icon.
        /// </summary>
        private string noteText = CalvaRoResources.GetLocalizedString("Note") ?? "Note";

        /// <summary>
        /// Gets or sets the localized string for "Insert" icon.
        /// </summary>
        private string insertText = CalvaRoResources.GetLocalizedString("Insert") ?? "Insert";

        /// <summary>
        /// Gets or sets the localized string for "Comment" icon.
        /// </summary>
        private string commentText = CalvaRoResources.GetLocalizedString("Comment") ?? "Comment";

        /// <summary>
        /// Gets or sets the localized string for "Key" icon.
        /// </summary>
        private string keyText = CalvaRoResources.GetLocalizedString("Key") ?? "Key";

        /// <summary>
        /// Gets or sets the localized string for "Help" icon.
        /// </summary>
        private string helpText = CalvaRoResources.GetLocalizedString("Help") ?? "Help";

        /// <summary>
        /// Gets or sets the localized string for "Paragraph" icon.
        /// </summary>
        private string paragraphText = CalvaRoResources.GetLocalizedString("Paragraph") ?? "Paragraph";

        /// <summary>
        /// Gets or sets the localized string for "New Paragraph" icon.
        /// </summary>
        private string newParagraphText = CalvaRoResources.GetLocalizedString("NewParagraph") ?? "New Paragraph";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the StickyNoteIconListView class.
        /// </summary>
        /// <param name="pdfViewer">The parent CalvaRo instance.</param>
        public StickyNoteIconListView(CalvaRo pdfViewer)
        {
            this.pdfViewer = pdfViewer;
            Name = "StickyNoteIconDropDown";
            Items = new ToolbarItemCollection(this);
            ScrollableToolbar = new Syncfusion.Maui.Toolbar.SfToolbar();

            // Configure the hosted toolbar for vertical scrolling
            if (ScrollableToolbar != null)
            {
                // Items are listed top to bottom, so the icons form a vertical dropdown instead of
                // a horizontal strip.
                ScrollableToolbar.Orientation = Syncfusion.Maui.Toolbar.ToolbarOrientation.Vertical;
            }

            // Define all available icons for sticky notes
            var icons = new Dictionary<string, (string Icon, string IconName)>
            {
                { "Note", (ToolbarMaterialFontName.Notes, noteText) },
                { "Insert", (ToolbarMaterialFontName.Insert, insertText) },
                { "Comment", (ToolbarMaterialFontName.Comment, commentText) },
                { "Key", (ToolbarMaterialFontName.Key, keyText) },
                { "Help", (ToolbarMaterialFontName.Help, helpText) },
                { "Paragraph", (ToolbarMaterialFontName.Paragraph, paragraphText) },
                { "NewParagraph", (ToolbarMaterialFontName.NewParagraph, newParagraphText) }
            };

            // Add all icons to the toolbar
            AddItems(icons);

            // Handlers are attached only after AddItems has filled the toolbar; DisposeItem
            // removes the same two handlers.
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.AutomationId = Name;
                ScrollableToolbar.Background = Colors.Transparent;
                // Tapped applies the chosen icon, while ItemTouchInteraction only drives hover and
                // pressed feedback.
                ScrollableToolbar.Tapped += Toolbar_Tapped;
                ScrollableToolbar.ItemTouchInteraction += StickyNoteIcon_Touch;
            }

            // Initialize the selection state
            UpdateSelection();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Updates the selection state of all icons in the dropdown to reflect
        /// the currently selected icon type.
        /// </summary>
        /// <remarks>
        /// This method determines the current icon based on the selected annotation
        /// or the default settings, then applies the selection styling to the
        /// corresponding icon item.
        /// </remarks>
        internal void UpdateSelection()
        {
            // With no viewer or no hosted items nothing can be marked, so the method leaves every
            // item unchanged.
            if (pdfViewer == null || ScrollableToolbar?.Items == null)
            {
                return;
            }

            string currentIcon = "Note";

            // Determine which icon should be selected based on current context
            if (pdfViewer.SelectedAnnotation is StickyNoteAnnotation selectedAnnotation)
            {
                // A selected sticky note takes priority, so the dropdown shows that note's icon
                // rather than the default for new notes.
                currentIcon = selectedAnnotation.Icon.ToString();
            }
            else
            {
                // The enum name is compared with SfToolbarItem.Name, so the dictionary keys in the
                // constructor must match StickyNoteIcon member names exactly.
                currentIcon = pdfViewer.AnnotationSettings.StickyNote.Icon.ToString();
            }

            // Apply styling to all icons
            foreach (Syncfusion.Maui.Toolbar.SfToolbarItem item in ScrollableToolbar.Items.OfType<Syncfusion.Maui.Toolbar.SfToolbarItem>())
            {
                if (item.View is ToolbarButtonIcon view)
                {
                    // Exactly one item gets the selected style and every other icon item is reset,
                    // so a previous highlight never lingers.
                    if (item.Name == currentIcon)
                    {
                        ApplySelectionStyle(view);
                    }
                    else
                    {
                        ApplyUnselectionStyle(view);
                    }
                }
                else if (item.View != null)
                {
                    // An item whose view is not a ToolbarButtonIcon cannot take the selection
                    // style and only has its background cleared.
                    item.View.BackgroundColor = Colors.Transparent;
                }
            }
        }

        private void ApplySelectionStyle(ToolbarButtonIcon view)
        {
            // In liquid glass mode selection is shown by text color instead of background, so both
            // branches must be kept in step with ApplyUnselectionStyle.
            if (pdfViewer?.EnableLiquidGlassEffect == true)
            {
                SetIconTextColor(view, LiquidGlassConstants.DropDownSelectionTextColor);
            }
            else
            {
                view.Background = pdfViewer?.StickyNoteIconListViewPressedColor;
            }
        }

        private void ApplyUnselectionStyle(ToolbarButtonIcon view)
        {
            if (pdfViewer?.EnableLiquidGlassEffect == true)
            {
                // The normal text color is restored here because the selected style changed it in
                // liquid glass mode.
                SetIconTextColor(view, pdfViewer.StickyNoteIconListViewTextColor);
            }
            else
            {
                view.Background = Colors.Transparent;
            }
        }

        /// <summary>
        /// Either label may be missing, so each one is colored on its own.
        /// </summary>
        private void SetIconTextColor(ToolbarButtonIcon view, Color color)
        {
            if (view.IconLabel != null)
            {
                view.IconLabel.TextColor = color;
            }

            if (view.IconNameLabel != null)
            {
                view.IconNameLabel.TextColor = color;
            }
        }

        /// <summary>
        /// Adds toolbar items for each sticky note icon type.
        /// </summary>
        /// <param name="items">Dictionary containing icon name and icon pairs.</param>
        /// <remarks>
        /// This method creates individual toolbar buttons for each available sticky note icon,
        /// sets up their styling, automation properties, and determines which item should be
        /// initially selected based on the current context.
        /// </remarks>
        internal void AddItems(Dictionary<string, (string Icon, string IconName)> items)
        {
            foreach (KeyValuePair<string, (string Icon, string IconName)> item in items)
            {
                // The same view is later wrapped by both an SfToolbarItem and a ToolbarItem, so
                // both collections refer to one visual.
                ToolbarButtonIcon view = new ToolbarButtonIcon(item.Value.Icon, item.Value.IconName, true, ToolbarConstants.StickyNoteIconListView, ToolbarConstants.StickyNoteIconListViewLabelItemsWidthRequest);

                if (view != null && pdfViewer != null)
                {
                    // Apply text styling including RTL support
                    if (view.IconLabel != null && view.IconNameLabel != null)
                    {
                        // In right-to-left layout the icon gets more padding on the right and the
                        // name gets padding on the right, so the name and icon are spaced
                        // correctly after the layout flips.
                        if (pdfViewer.FlowDirection == FlowDirection.RightToLeft)
                        {
                            if (view.IconLabel != null)
                            {
                                view.IconLabel.Padding = new Microsoft.Maui.Thickness(8, 0, 16, 0);
                            }

                            if (view.IconNameLabel != null)
                            {
                                view.IconNameLabel.Padding = new Microsoft.Maui.Thickness(0, 0, 8, 0);
                            }
                        }
                    }

                    if (pdfViewer != null && view.IconLabel != null && view.IconNameLabel != null)
                    {
                        view.IconLabel.TextColor = pdfViewer.StickyNoteIconListViewTextColor;
                        view.IconNameLabel.TextColor = pdfViewer.StickyNoteIconListViewTextColor;
                    }

                    // Set automation properties for testing and accessibility
                    var autoID = Name + item.Key;
                    view.AutomationId = autoID;
                    SemanticProperties.SetDescription(view, autoID);

                    // Add the toolbar item
                    var scrollableToolBar = (this as StickyNoteIconListView).ScrollableToolbar;
                    // Without a hosted toolbar the item is skipped entirely, including the
                    // selection and the Items registration below.
                    if (scrollableToolBar == null)
                    {
                        continue;
                    }

                    var items1 = scrollableToolBar.Items;
                    if (items1 == null)
                    {
                        continue;
                    }

                    // Name is set to the dictionary key, which Toolbar_Tapped and UpdateSelection
                    // later match against icon names.
                    items1.Add(new Syncfusion.Maui.Toolbar.SfToolbarItem
                    {
                        View = view,
                        Alignment = Syncfusion.Maui.Toolbar.ToolbarItemAlignment.Start,
                        Name = item.Key
                    });

                    // Store reference to the toolbar item for selection management
                    pdfViewerToolbarItem = new ToolbarItem(view, item.Key);

                    // Determine initial selection state
                    if (pdfViewer != null && pdfViewer.SelectedAnnotation is StickyNoteAnnotation annotation)
                    {
                        if (annotation.Icon.ToString() == item.Key)
                        {
                            selectedToolbarItem = pdfViewerToolbarItem;
                            iconView = view;
                        }
                    }
                    else if (pdfViewer != null && pdfViewer.AnnotationMode == AnnotationMode.StickyNote)
                    {
                        if (pdfViewer.AnnotationSettings.StickyNote.Icon.ToString() == item.Key)
                        {
                            selectedToolbarItem = pdfViewerToolbarItem;
                            iconView = view;
                        }
                    }
                    // The wrapper is registered in Items so that DisposeItem can later disconnect
                    // its view's handlers.
                    Items?.AddExistingItem(pdfViewerToolbarItem);
                }
            }
        }

        /// <summary>
        /// Handles toolbar item tap events to update the selected sticky note icon.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The toolbar tap event arguments containing the selected item information.</param>
        /// <remarks>
        /// This method is called when a user selects a different sticky note icon from the dropdown.
        /// It updates either the selected annotation (if any) or the default settings for new annotations,
        /// applies visual feedback, and closes the dropdown.
        /// </remarks>
        private void Toolbar_Tapped(object sender, Syncfusion.Maui.Toolbar.ToolbarTappedEventArgs e)
        {
            var name = e.NewToolbarItem?.Name;

            // An item with no name cannot map to an icon, so the tap is ignored and the dropdown
            // stays open.
            if (name == null || pdfViewer == null)
            {
                return;
            }

            // Handle tap event for accessibility
            if (e?.NewToolbarItem?.View != null)
            {
                CalvaRoExtensions.SetAccessibility(e.NewToolbarItem.View, name, "");
            }

            // Update selected annotation if any
            if (pdfViewer.SelectedAnnotation is StickyNoteAnnotation selectedAnnotation)
            {
                // A name outside these cases leaves the icon unchanged, but the highlight still
                // moves and the dropdown still closes.
                switch (name)
                {
                    case "Note":
                        selectedAnnotation.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Note;
                        break;
                    case "Insert":
                        selectedAnnotation.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Insert;
                        break;
                    case "Comment":
                        selectedAnnotation.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Comment;
                        break;
                    case "Key":
                        selectedAnnotation.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Key;
                        break;
                    case "Help":
                        selectedAnnotation.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Help;
                        break;
                    case "Paragraph":
                        selectedAnnotation.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Paragraph;
                        break;
                    case "NewParagraph":
                        selectedAnnotation.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.NewParagraph;
                        break;
                }

                // Update visual selection
                if (e?.NewToolbarItem?.View != null)
                {
                    // Only the previous highlight is cleared before the tapped view takes the
                    // pressed background, so at most one item stays highlighted.
                    if (iconView != null)
                    {
                        iconView.Background = Colors.Transparent;
                    }
                    iconView = e.NewToolbarItem.View;
                    iconView.Background = GetPressedColor();
                }
            }
            else
            {
                // Update default settings for new annotations
                switch (name)
                {
                    case "Note":
                        pdfViewer.AnnotationSettings.StickyNote.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Note;
                        break;
                    case "Insert":
                        pdfViewer.AnnotationSettings.StickyNote.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Insert;
                        break;
                    case "Comment":
                        pdfViewer.AnnotationSettings.StickyNote.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Comment;
                        break;
                    case "Key":
                        pdfViewer.AnnotationSettings.StickyNote.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Key;
                        break;
                    case "Help":
                        pdfViewer.AnnotationSettings.StickyNote.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Help;
                        break;
                    case "Paragraph":
                        pdfViewer.AnnotationSettings.StickyNote.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.Paragraph;
                        break;
                    case "NewParagraph":
                        pdfViewer.AnnotationSettings.StickyNote.Icon = Syncfusion.Maui.PdfViewer.StickyNoteIcon.NewParagraph;
                        break;
                }

                // Update visual selection
                if (e?.NewToolbarItem?.View != null)
                {
                    if (iconView != null)
                    {
                        iconView.Background = Colors.Transparent;
                    }
                    iconView = e.NewToolbarItem.View;
                    iconView.Background = GetPressedColor();
                }
            }

            // Close the dropdown after selection
            if (pdfViewer.StickyNoteIconListViewLayout != null)
            {
                pdfViewer.StickyNoteIconListViewLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Handles pointer touch interactions with toolbar items for hover effects.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The touch interaction event arguments.</param>
        /// <remarks>
        /// This method manages the visual feedback when users hover over or interact with
        /// the sticky note icon items in the dropdown. It applies appropriate highlighting
        /// and removes highlighting when interactions end.
        /// </remarks>
        private void StickyNoteIcon_Touch(object sender, Syncfusion.Maui.Toolbar.ToolbarItemTouchInteractionEventArgs e)
        {
            if (pdfViewer == null)
            {
                return;
            }

            // Clear highlighting for previously selected items that are not being interacted with
            if (iconView != null && (iconView).Equals(e?.ToolbarItem?.View) && iconView.IsEnabled)
            {
                iconView.Background = Color.FromRgba(73, 69, 79, 20);
            }
            else
            {
                if (iconView != null)
                {
                    // Otherwise the tracked view is reset, so only the item under the pointer
                    // keeps hover or pressed styling.
                    if (iconView is Border view)
                    {
                        view.Background = Colors.Transparent;
                        view.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
                    }
                }
            }

            // The tracked view now follows the pointer, so the view last highlighted by a tap can
            // be reset by a later hover on another item.
            iconView = e?.ToolbarItem?.View;
            // Pressed takes priority over hover; disabled items get no pressed or hover styling
            // but are still cleared on Exited.
            if (iconView != null && e != null && e.PointerActions == Syncfusion.Maui.Toolbar.ToolbarItemPointerActions.Pressed && pdfViewer != null && iconView.IsEnabled)
            {
                if (iconView is Border view)
                {
                    view.Background = GetPressedColor();
                    view.StrokeShape = GetRoundRectangle();
                }
            }
            else if (iconView != null && ((e != null && e.PointerActions == Syncfusion.Maui.Toolbar.ToolbarItemPointerActions.Entered) || (e != null && e.PointerActions == Syncfusion.Maui.Toolbar.ToolbarItemPointerActions.Moved)) && pdfViewer != null && iconView.IsEnabled)
            {
                if (iconView is Border view)
                {
                    view.Background = GetHoverColor();
                    view.StrokeShape = GetRoundRectangle();
                }
            }
            else if (iconView != null && e != null && e.PointerActions == Syncfusion.Maui.Toolbar.ToolbarItemPointerActions.Exited)
            {
                if (iconView is Border view)
                {
                    view.Background = Colors.Transparent;
                    view.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
                }
            }
        }

        /// <summary>
        /// Liquid glass items use rounded highlight corners and other items use square ones; Exited
        /// always resets to square.
        /// </summary>
        private RoundRectangle GetRoundRectangle()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = LiquidGlassConstants.DropDownItemCornerRadius };
            }
            else
            {
                return new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 0 };
            }
        }

        private Brush GetPressedColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownPressedColor;
            }
            else
            {
                // A null viewer gives a brush with no color here, since there is no fallback like
                // the one in GetHoverColor.
                return new SolidColorBrush(pdfViewer?.StickyNoteIconListViewPressedColor);
            }
        }

        private Color GetHoverColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownHoverColor;
            }
            else
            {
                return pdfViewer?.StickyNoteIconListViewHoverColor ?? Colors.Transparent;
            }
        }

        /// <summary>
        /// Disposes all resources associated with toolbar items and cleans up the StickyNoteIconListView.
        /// </summary>
        /// <remarks>
        /// This method performs comprehensive cleanup of toolbar items, handlers, and internal references
        /// within the StickyNoteIconListView toolbar container to prevent memory leaks and ensure proper resource release.
        /// </remarks>
        internal void DisposeItem()
        {
            // Handlers are removed first, so no tap or touch event can reach this view while its
            // items are being torn down.
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.Tapped -= Toolbar_Tapped;
                ScrollableToolbar.ItemTouchInteraction -= StickyNoteIcon_Touch;
            }

            // Clean up ScrollableToolbar items and handlers
            if (ScrollableToolbar?.Items != null)
            {
                // Each item's view is disposed and disconnected from its platform handler before
                // the collections are cleared, releasing native resources while the references
                // still exist.
                for (var i = 0; i < ScrollableToolbar.Items.Count; i++)
                {
                    if (ScrollableToolbar.Items[i] is Syncfusion.Maui.Toolbar.SfToolbarItem item && item.View != null)
                    {
                        item.DisposeToolBarItem();
                        item.View?.DisconnectHandlers();
                        item.View = null;
                    }
                }
            }
            ScrollableToolbar?.Items?.Clear();
            ScrollableToolbar?.Children.Clear();
            ScrollableToolbar?.Clear();
            ScrollableToolbar?.Handler?.DisconnectHandler();
            ScrollableToolbar?.Dispose();
            // Setting the toolbars to null makes every later null-checked access in this class
            // skip its work after disposal.
            ScrollableToolbar = null;

            // Clean up FixedToolbar items and handlers
            if (FixedToolbar?.Items != null)
            {
                for (var i = 0; i < FixedToolbar.Items.Count; i++)
                {
                    if (FixedToolbar.Items[i] is Syncfusion.Maui.Toolbar.SfToolbarItem item && item.View != null)
                    {
                        item.DisposeToolBarItem();
                        item.View?.DisconnectHandlers();
                        item.View = null;
                    }
                }
            }
            FixedToolbar?.Items?.Clear();
            FixedToolbar?.Clear();
            FixedToolbar = null;

            // Clean up OverlayToolbar items and handlers
            if (OverlayToolbar?.Items != null)
            {
                for (var i = 0; i < OverlayToolbar.Items.Count; i++)
                {
                    if (OverlayToolbar.Items[i] is Syncfusion.Maui.Toolbar.SfToolbarItem item && item.View != null)
                    {
                        item.DisposeToolBarItem();
                        item.View?.DisconnectHandlers();
                        item.View = null;
                    }
                }
            }
            OverlayToolbar?.Handler?.DisconnectHandler();
            OverlayToolbar?.Items?.Clear();
            OverlayToolbar?.Clear();
            OverlayToolbar = null;

            // Clean up internal references
            FixedToolbarView = null;
            iconView = null;

            // Clean up ToolbarItem collection and handlers
            foreach (ToolbarItem item in Items?.toolbarItems ?? [])
            {
                item.View?.DisconnectHandlers();
            }

            Items?.toolbarItems.Clear();
            Items = null;
            Name = null;
            // Dropping the viewer reference makes UpdateSelection and the event handlers return
            // early if they are reached after disposal.
            pdfViewer = null;
        }
        #endregion

        #region overrides

        /// <summary>
        /// Overrides the visibility change behavior for the StickyNoteIconListView.
        /// </summary>
        /// <param name="isVisible">The visibility state to change to.</param>
        internal override sealed void ChangeVisibility(bool isVisible)
        {
        }

        #endregion
    }
}
