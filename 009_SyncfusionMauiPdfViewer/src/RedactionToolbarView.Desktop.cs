/*
 * Builds the desktop redaction toolbar: text, area and page redaction, properties, apply and
 * delete buttons centred, plus a close button at the end, all placed on an inner scrollable
 * toolbar. Every button is identified by its label string, which serves as dictionary key, item
 * name, tooltip and the value the tap and touch handlers compare against. Tapping switches the
 * viewer's RedactionMode, opens dialogs, deletes the selected mark or hides the toolbar. Button
 * backgrounds are kept in step with the viewer's mode from the tap, touch and visibility handlers.
 * The apply warning dialog is created on first use and reused, and DisposeItem unhooks the tap and
 * touch handlers and tears down the inner toolbar.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Toolbar;
using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Holds the viewer reference and the six action buttons, which the viewer reads back through
    /// its RedactionToolbarViewDesktop reference.
    /// </summary>
    internal sealed class RedactionToolbarViewDesktop : Toolbar
    {
        /// <summary>
        /// Set once in the constructor; every handler treats a null viewer as nothing to do.
        /// </summary>
        CalvaRo? pdfViewer;
        /// <summary>
        /// Stays null until the first Apply tap, which creates and wires it; later taps reuse the
        /// same instance.
        /// </summary>
        RedactionApplyWarningDialog? redactionApplyWarningDialog;
        /// <summary>
        /// Each label falls back to the English literal when the localized lookup returns null. The
        /// labels must all differ, because they are dictionary keys and the only way the handlers
        /// tell buttons apart.
        /// </summary>
        private string textRedactionText = CalvaRoResources.GetLocalizedString("RedactText") ?? "Redact text";
        private string areaRedactionText = CalvaRoResources.GetLocalizedString("RedactArea") ?? "Redact area";
        private string redactPagesText = CalvaRoResources.GetLocalizedString("RedactPages") ?? "Redact pages";
        private string propertiesText = CalvaRoResources.GetLocalizedString("Properties") ?? "Properties";
        private string applyText = CalvaRoResources.GetLocalizedString("Apply") ?? "Apply";
        private string deleteText = CalvaRoResources.GetLocalizedString("Delete") ?? "Delete";

        /// <summary>
        /// Not localized, unlike the other labels; AddItems and the tap handler match the close
        /// button by this exact value.
        /// </summary>
        private string closeText = "Close";

        /// <summary>
        /// The viewer must be non-null, since its background colour and tooltip settings are read
        /// here without a check.
        /// </summary>
        internal RedactionToolbarViewDesktop(CalvaRo e) : base()
        {
            this.pdfViewer = e;
            Name = "RedactionToolbar";
            Items = new ToolbarItemCollection(this);
            // Maps label to (icon glyph, label); AddItems reads Item1 as the glyph and Item2 as
            // the text shown beside it. A duplicate localized label would make the initializer
            // throw.
            var rightItemsCol = new Dictionary<string, (string, string)>
            {
                {textRedactionText, (ToolbarMaterialFontName.TextRedact, textRedactionText)},
                {areaRedactionText, (ToolbarMaterialFontName.AreaRedact, areaRedactionText)},
                { redactPagesText, (ToolbarMaterialFontName.PageRedact, redactPagesText)},
                { propertiesText, (ToolbarMaterialFontName.EditProperties, propertiesText)},
                {applyText, (ToolbarMaterialFontName.CircleCheck, applyText)},
                { deleteText, (ToolbarMaterialFontName.Delete, deleteText)}
            };
            // The existing toolbar is kept when there is one; a new one is created only when it is
            // null, before AddItems adds to its items.
            ScrollableToolbar ??= new Syncfusion.Maui.Toolbar.SfToolbar();
            // Neither flag is set, so all six buttons go into the centre group in this order.
            AddItems(rightItemsCol, false, false);
            var closeCol = new Dictionary<string, (string, string)>
            {
                { closeText, (ToolbarMaterialFontName.Close, closeText) }
            };
            // endView is true, so the close button is aligned to the end, apart from the action
            // group.
            AddItems(closeCol, false, true);
            ScrollableToolbar.AutomationId = Name;
            ScrollableToolbar.Background = pdfViewer.ToolbarDesktopBackgroundColor;
            // Tapped runs the button's action, while ItemTouchInteraction only repaints hover and
            // pressed backgrounds.
            ScrollableToolbar.Tapped += RedactionToolbar_Tapped;
            ScrollableToolbar.ItemTouchInteraction += RedactionToolbar_Touch;
            ScrollableToolbar.PropertyChanged += ScrollableToolbar_PropertyChanged;
            // Tooltip settings are copied only when the viewer has some, so the inner toolbar's
            // own defaults stay otherwise.
            if (e.TooltipSettings != null)
            {
                ScrollableToolbar.ToolTipSettings = e.TooltipSettings;
            }
        }

        /// <summary>
        /// Reacts only to IsVisible changes. It first paints the top toolbar's redaction icon as
        /// pressed when both the secondary grid and the redaction toolbar are visible, and clears
        /// it otherwise. Then, while the toolbar is visible, it re-syncs the mode buttons and the
        /// Apply and Delete enabled state, because marks and selection may have changed while it
        /// was hidden.
        /// </summary>
        private void ScrollableToolbar_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                // Checks the toolbar instance the viewer holds rather than this one, so the
                // highlight follows whatever redaction toolbar the viewer currently shows.
                if (pdfViewer != null && pdfViewer.SecondaryToolbarGridViewDesktop != null && pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible
                    && pdfViewer.RedactionToolbarViewDesktop != null && pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar != null
                    && pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible)
                {
                    if (pdfViewer.TopToolbarDesktop != null && pdfViewer.TopToolbarDesktop.RedactionIcon != null)
                    {
                        pdfViewer.TopToolbarDesktop.RedactionIcon.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                }
                else if (pdfViewer != null && pdfViewer.TopToolbarDesktop != null && pdfViewer.TopToolbarDesktop.RedactionIcon != null)
                {
                    pdfViewer.TopToolbarDesktop.RedactionIcon.Background = Colors.Transparent;
                }
                if (pdfViewer != null && pdfViewer.RedactionToolbarViewDesktop != null && pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar != null
                    && pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible)
                {
                    // Only the button matching the current mode is highlighted. In Text mode the
                    // text button is pressed and the area button transparent; in None mode both
                    // are transparent.
                    if (TextMarkButton != null)
                    {
                        if (pdfViewer.RedactionMode == RedactionMode.Text)
                        {
                            TextMarkButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                        }
                        else
                        {
                            TextMarkButton.Background = Colors.Transparent;
                        }
                    }
                    if (AreaMarkButton != null)
                    {
                        if (pdfViewer.RedactionMode == RedactionMode.Rect)
                        {
                            AreaMarkButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                        }
                        else
                        {
                            AreaMarkButton.Background = Colors.Transparent;
                        }
                    }

                    if (ApplyButton != null)
                    {
                        // Apply is enabled only when there is at least one mark to apply. A null
                        // or empty collection disables it.
                        if (pdfViewer.RedactionMarks != null && pdfViewer.RedactionMarks.Count > 0)
                        {
                            ApplyButton.IsEnabled = true;
                        }
                        else
                        {
                            ApplyButton.IsEnabled = false;
                        }
                    }
                    if (DeleteButton != null)
                    {
                        // Delete acts on the selected mark only, so it is disabled whenever
                        // nothing is selected.
                        if (pdfViewer.SelectedRedactionMark != null)
                        {
                            DeleteButton.IsEnabled = true;
                        }
                        else
                        {
                            DeleteButton.IsEnabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns each (label, glyph) entry into an icon view and adds it twice: as an SfToolbarItem
        /// on the inner toolbar, aligned by the flags, and as a ToolbarItem on this toolbar's own
        /// Items. Start wins when both flags are set, and neither flag means Center.
        /// </summary>
        private void AddItems(Dictionary<string, (string, string)> list, bool startView, bool endView)
        {
            foreach (KeyValuePair<string, (string, string)> item in list)
            {
                ToolbarButtonIcon? toolbarIcon;
                string fontFamily = item.Value.Item1;
                if (item.Key == closeText)
                {
                    // The close button gets the two-argument constructor with a null second
                    // argument, unlike the labelled buttons.
                    toolbarIcon = new ToolbarButtonIcon(item.Value.Item1, null);
                }
                else if (item.Key == textRedactionText)
                {
                    // The numeric argument differs per button: 125 for text and area, 138 for
                    // pages, 114 for properties, 84 for apply and 90 for any other label.
                    toolbarIcon = new ToolbarButtonIcon(fontFamily, item.Value.Item2, 125, new Thickness(8, 0, 0, 0), new Thickness(8, 0, 0, 0));
                    TextMarkButton = toolbarIcon;
                }
                else if (item.Key == areaRedactionText)
                {
                    toolbarIcon = new ToolbarButtonIcon(fontFamily, item.Value.Item2, 125, new Thickness(8, 0, 0, 0), new Thickness(8, 0, 0, 0));
                    AreaMarkButton = toolbarIcon;
                }
                else if (item.Key == redactPagesText)
                {
                    // Keeping the view in a property lets the tap handler clear its pressed
                    // background after the dialog opens.
                    toolbarIcon = new ToolbarButtonIcon(fontFamily, item.Value.Item2, 138, new Thickness(8, 0, 0, 0), new Thickness(8, 0, 0, 0));
                    RedactPagesButton = toolbarIcon;
                }
                else if (item.Key == propertiesText)
                {
                    toolbarIcon = new ToolbarButtonIcon(fontFamily, item.Value.Item2, 114, new Thickness(8, 0, 0, 0), new Thickness(8, 0, 0, 0));
                    PropertiesButton = toolbarIcon;
                }
                else if (item.Key == applyText)
                {
                    toolbarIcon = new ToolbarButtonIcon(fontFamily, item.Value.Item2, 84, new Thickness(8, 0, 0, 0), new Thickness(8, 0, 0, 0));
                    ApplyButton = toolbarIcon;
                }
                else
                {
                    // Reached by delete and by any label not matched above; it takes the 90 value.
                    toolbarIcon = new ToolbarButtonIcon(fontFamily, item.Value.Item2, 90, new Thickness(8, 0, 0, 0), new Thickness(8, 0, 0, 0));
                }
                // Delete has no branch of its own above, so its view is captured here after the
                // fallback branch builds it.
                if (item.Key == deleteText)
                {
                    DeleteButton = toolbarIcon;
                }
                // Every item gets the label as both Name and tooltip, and the handlers rely on
                // that Name to find the button.
                if (startView)
                {
                    var toolbarItem = new SfToolbarItem { View = toolbarIcon, Alignment = ToolbarItemAlignment.Start, Name = item.Key, ToolTipText = item.Key };
                    ScrollableToolbar?.Items?.Add(toolbarItem);
                }
                else if (endView)
                {
                    var toolbarItem = new SfToolbarItem { View = toolbarIcon, Alignment = ToolbarItemAlignment.End, Name = item.Key, ToolTipText = item.Key };
                    ScrollableToolbar?.Items?.Add(toolbarItem);
                }
                else
                {
                    var toolbarItem = new SfToolbarItem { View = toolbarIcon, Alignment = ToolbarItemAlignment.Center, Name = item.Key, ToolTipText = item.Key };
                    ScrollableToolbar?.Items?.Add(toolbarItem);
                }
                if (ScrollableToolbar != null)
                {
                    // Set again on every loop pass; the value does not change, so the repeats are
                    // harmless.
                    ScrollableToolbar.ItemSpacing = 8;
                }
                // Example: with the label "Apply" and Name "RedactionToolbar", the id is
                // "RedactionToolbarApply", which also becomes the semantic description.
                toolbarIcon.AutomationId = Name + item.Key;
                SemanticProperties.SetDescription(toolbarIcon, toolbarIcon.AutomationId);
                this.Items?.AddExistingItem(new ToolbarItem(toolbarIcon, item.Key));
            }
        } 

        #region Toolbar Action
        /// <summary>
        /// Remembers the last view that received a pointer event, so that its background can be
        /// restored when the next event arrives on another item.
        /// </summary>
        View? iconView;
        /// <summary>
        /// Paints hover and pressed feedback. Views that have a Style are never repainted here.
        /// </summary>
        private void RedactionToolbar_Touch(object? sender, ToolbarItemTouchInteractionEventArgs e)
        {
            string? name = e?.ToolbarItem?.Name;
            // Pointer events on the button of the active mode are ignored entirely, so hovering or
            // leaving it cannot overwrite its pressed highlight.
            if (name == areaRedactionText)
            {
                if (pdfViewer?.RedactionMode == RedactionMode.Rect)
                {
                    return;
                }
            }
            else if (name == textRedactionText)
            {
                if (pdfViewer?.RedactionMode == RedactionMode.Text)
                {
                    return;
                }
            }
            // Restores the previous view before tracking the new one: a mode button goes back to
            // pressed or transparent according to the current mode, and any other button goes to
            // transparent.
            if (iconView is not null && iconView is { Style: null })
            {
                if (iconView == AreaMarkButton)
                {
                    if (pdfViewer?.RedactionMode == RedactionMode.Rect)
                    {
                        iconView.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    else
                    {
                        iconView.Background = Colors.Transparent;
                    }
                }
                else if (iconView == TextMarkButton)
                {
                    if (pdfViewer?.RedactionMode == RedactionMode.Text)
                    {
                        iconView.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    else
                    {
                        iconView.Background = Colors.Transparent;
                    }
                }
                else
                {
                    iconView.Background = Colors.Transparent;
                }
            }
            // Replaced on every event, so only one view at a time carries transient feedback.
            iconView = e?.ToolbarItem?.View as View;
            // Disabled views get no pressed or hover colour. A press gets the pressed colour when
            // the viewer exists; the Pressed test in the next branch is reached only when it does
            // not, and then paints nothing.
            if (iconView is not null && iconView.IsEnabled && e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && pdfViewer != null)
            {
                if (iconView is { Style: null })
                {
                    iconView.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                }
            }
            else if (iconView is not null && iconView.IsEnabled && (e != null && e.PointerActions == ToolbarItemPointerActions.Entered || e != null && e.PointerActions == ToolbarItemPointerActions.Pressed))
            {
                if (pdfViewer != null && iconView is { Style: null })
                {
                    iconView.Background = pdfViewer.DesktopToolbarIconIsHoveredColor;
                }
            }
            else if (iconView is not null && e != null && e.PointerActions == ToolbarItemPointerActions.Exited)
            {
                if (iconView is { Style: null })
                {
                    if (e?.ToolbarItem?.Name == areaRedactionText)
                    {
                        if (pdfViewer?.RedactionMode == RedactionMode.Rect)
                        {
                            iconView.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                        }
                        else
                        {
                            iconView.Background = Colors.Transparent;
                        }
                    }
                    else if (e?.ToolbarItem?.Name == textRedactionText)
                    {
                        if (pdfViewer?.RedactionMode == RedactionMode.Text)
                        {
                            iconView.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                        }
                        else
                        {
                            iconView.Background = Colors.Transparent;
                        }
                    }
                    else
                    {
                        iconView.Background = Colors.Transparent;
                    }
                }
            }
            // Focus goes back to the viewer after each pointer event.
            pdfViewer?.FocusPDFViewer();
        }
        /// <summary>
        /// Runs the tapped button's action, matched by item name. Nothing happens when the name or
        /// the viewer is null.
        /// </summary>
        private void RedactionToolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            string? name = e?.NewToolbarItem?.Name;
            if (name == null || pdfViewer == null)
            {
                return;
            }
            if (e?.NewToolbarItem?.View != null && e?.NewToolbarItem?.View is View view)
            {
                // Sets the tapped view's accessibility text to the item name with an empty hint.
                view.SetAccessibility(e!.NewToolbarItem!.Name, string.Empty);
            }
            // Text and area act as a toggle pair. Tapping the active mode sets None; tapping the
            // other switches to it. Example: in Rect mode a tap on text sets Text, highlights text
            // and clears area.
            if (name == textRedactionText)
            {
                if (pdfViewer.RedactionMode == RedactionMode.Text)
                {
                    pdfViewer.RedactionMode = RedactionMode.None;
                }
                else
                {
                    pdfViewer.RedactionMode = RedactionMode.Text;
                }
                if (TextMarkButton != null)
                {
                    if (pdfViewer.RedactionMode == RedactionMode.Text)
                    {
                        TextMarkButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    else
                    {
                        TextMarkButton.Background = Colors.Transparent;
                    }
                }
                if (AreaMarkButton != null)
                {
                    if (pdfViewer.RedactionMode == RedactionMode.Rect)
                    {
                        AreaMarkButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    else
                    {
                        AreaMarkButton.Background = Colors.Transparent;
                    }
                }
            }
            else if (name == areaRedactionText)
            {
                if (pdfViewer.RedactionMode == RedactionMode.Rect)
                {
                    pdfViewer.RedactionMode = RedactionMode.None;
                }
                else
                {
                    pdfViewer.RedactionMode = RedactionMode.Rect;
                }
                if (AreaMarkButton != null)
                {
                    if (pdfViewer.RedactionMode == RedactionMode.Rect)
                    {
                        AreaMarkButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    else
                    {
                        AreaMarkButton.Background = Colors.Transparent;
                    }
                }
                if (TextMarkButton != null)
                {
                    if (pdfViewer.RedactionMode == RedactionMode.Text)
                    {
                        TextMarkButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    else
                    {
                        TextMarkButton.Background = Colors.Transparent;
                    }
                }
            }
            else if (name == redactPagesText)
            {
                // The touch handler painted this button as pressed; since the dialog does not keep
                // any mode, the highlight is cleared right away.
                pdfViewer.ShowRedactionPageDialog();
                if (RedactPagesButton != null)
                {
                    RedactPagesButton.Background = Colors.Transparent;
                }
            }
            else if (name == propertiesText)
            {
                pdfViewer.ShowRedactionDialog();
                if (PropertiesButton != null)
                {
                    PropertiesButton.Background = Colors.Transparent;
                }
            }
            else if (name == applyText)
            {
                // Created once. Its handlers and styling are attached only here, so both dialog
                // handlers can assume the field is set.
                if (pdfViewer != null && redactionApplyWarningDialog == null)
                {
                    redactionApplyWarningDialog = new RedactionApplyWarningDialog();
                    redactionApplyWarningDialog.WarningSettings = new RedactionApplyWarningThemeSettings();
                    redactionApplyWarningDialog.RedactRequested += RedactionApplyWarningDialog_RedactRequested;
                    redactionApplyWarningDialog.CloseRequested += RedactionApplyWarningDialog_CloseRequested;
                    redactionApplyWarningDialog.ApplyStyleForButtons();
                    redactionApplyWarningDialog.SetContent();
                    redactionApplyWarningDialog.SetLiquidGlassEffect(pdfViewer.EnableLiquidGlassEffect);
                }
                if (pdfViewer?.RedactionMarks != null)
                {
                    // The warning is shown only when there is at least one mark; with no marks the
                    // tap just clears the Apply background below.
                    if (pdfViewer?.RedactionMarks.Count > 0)
                    {
                        pdfViewer?.ShowDialog(redactionApplyWarningDialog!);
                    }
                }

                if (ApplyButton != null)
                {
                    ApplyButton.Background = Colors.Transparent;
                }
            }
            else if (name == deleteText)
            {
                // Removes only the selected mark. With nothing selected the tap does nothing.
                if (pdfViewer.SelectedRedactionMark != null)
                {
                    pdfViewer.RemoveRedactionMark(pdfViewer.SelectedRedactionMark);
                }
            }
            else if (name == closeText)
            {
                // Leaves annotation mode, closes the overlay toolbar and resets the redaction
                // manager before the toolbar is hidden.
                pdfViewer.AnnotationMode = AnnotationMode.None;
                pdfViewer.CloseOverlayToolbar(false);
                pdfViewer.ResetRedactionManager();
                // Collapsing row 1 to zero height removes the space the toolbar row held. The row
                // count check keeps a grid with a single row from being indexed out of range.
                if (pdfViewer.ToolbarGridView?.RowDefinitions.Count > 1)
                {
                    pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                }
                if (pdfViewer.SecondaryToolbarGridViewDesktop != null)
                {
                    pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = false;
                }
                if (pdfViewer.RedactionToolbarViewDesktop != null && pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar != null)
                {
                    // Hiding the inner toolbar raises its IsVisible change, so
                    // ScrollableToolbar_PropertyChanged clears the top toolbar's redaction icon.
                    pdfViewer.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                }
                // The mode buttons are cleared only if the reset left the mode at None; otherwise
                // their highlight stays.
                if (pdfViewer.RedactionMode == RedactionMode.None)
                {
                    if (pdfViewer.RedactionToolbarViewDesktop?.AreaMarkButton != null)
                    {
                        pdfViewer.RedactionToolbarViewDesktop.AreaMarkButton.Background = Colors.Transparent;
                    }
                }
                if (pdfViewer.RedactionMode == RedactionMode.None)
                {
                    if (pdfViewer.RedactionToolbarViewDesktop?.TextMarkButton != null)
                    {
                        pdfViewer.RedactionToolbarViewDesktop.TextMarkButton.Background = Colors.Transparent;
                    }
                }
            }
            // Gives focus back to the viewer after any handled tap.
            pdfViewer?.Focus();
        }
        #endregion

        #region View

        /// <summary>
        /// Does nothing once DisposeItem has set ScrollableToolbar to null. The background is
        /// transparent while the effect is on and goes back to the desktop colour when it is off.
        /// The apply dialog follows the same setting only if it has been created.
        /// </summary>
        internal void SetLiquidGlassEffect(bool isEnable)
        {
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.EnableLiquidGlassEffect = isEnable;
                redactionApplyWarningDialog?.SetLiquidGlassEffect(isEnable);
                if (isEnable)
                {
                    ScrollableToolbar.Background = Colors.Transparent;
                }
                else
                {
                    ScrollableToolbar.Background = pdfViewer?.ToolbarDesktopBackgroundColor;
                }
            }
        }

        /// <summary>
        /// Clears the pressed look left on Apply and closes the dialog. The field is non-null here
        /// because this handler is attached only after the dialog is created.
        /// </summary>
        private void RedactionApplyWarningDialog_CloseRequested(object? sender, EventArgs e)
        {
            if (ApplyButton != null)
            {
                ApplyButton.Background = Colors.Transparent;
            }
            pdfViewer?.CloseDialog(redactionApplyWarningDialog!);
        }

        /// <summary>
        /// Async void event handler: the viewer's redaction is awaited, and the mode buttons are
        /// cleared only if the mode is None once it completes.
        /// </summary>
        private async void RedactionApplyWarningDialog_RedactRequested(object? sender, EventArgs e)
        {
            if (pdfViewer != null)
            {
                await pdfViewer.RedactAsync();
                if (pdfViewer.RedactionMode == RedactionMode.None)
                {
                    if (AreaMarkButton != null)
                    {
                        AreaMarkButton.Background = Colors.Transparent;
                    }
                    if (TextMarkButton != null)
                    {
                        TextMarkButton.Background = Colors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Assigned by AddItems from the constructor, so each is null only for a label that was
        /// never added.
        /// </summary>
        internal View? TextMarkButton { get; set; }
        internal View? AreaMarkButton { get; set; }
        internal View? RedactPagesButton { get; set; }
        internal View? PropertiesButton { get; set; }
        internal View? ApplyButton { get; set; }
        internal View? DeleteButton { get; set; }

        /// <summary>
        /// Unhooks the tap and touch handlers and detaches each item's view before clearing and
        /// disposing the inner toolbar. It then nulls ScrollableToolbar, Items and iconView, which
        /// turns later calls to the members that check them for null into no-ops.
        /// </summary>
        internal void DisposeItem()
        {
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.Tapped -= RedactionToolbar_Tapped;
                ScrollableToolbar.ItemTouchInteraction -= RedactionToolbar_Touch;
                if (ScrollableToolbar.Items != null)
                {
                    var toolbarItems = ScrollableToolbar.Items.OfType<SfToolbarItem>();
                    foreach (var toolbarItem in toolbarItems)
                    {
                        toolbarItem.View = null;
                    }
                }
                ScrollableToolbar.Items?.Clear();
                ScrollableToolbar.Children.Clear();
                ScrollableToolbar.Clear();
                ScrollableToolbar.Handler?.DisconnectHandler();
                ScrollableToolbar.Dispose();
                ScrollableToolbar = null;
            }
            Items?.toolbarItems?.Clear();
            Items = null;
            iconView = null;
        }

        /// <summary>
        /// Shows or hides the toolbar unless the viewer has toolbars turned off, in which case
        /// nothing changes.
        /// </summary>
        internal sealed override void ChangeVisibility(bool value)
        {
            if (pdfViewer != null && pdfViewer.ShowToolbars == false)
            {
                return;
            }
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.IsVisible = value;
            }

            // Indexes row definition 1 directly, so ToolbarGridView must have at least two rows
            // when the secondary grid exists.
            if (pdfViewer?.ToolbarGridView != null && pdfViewer.SecondaryToolbarGridViewDesktop != null)
            {
                // When showing, row 1 is resized to 56 only if the secondary grid was hidden;
                // showing it while already visible leaves the height alone. Hiding always sets the
                // height to 0.
                if (value && !pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible)
                {
                    // Add back row height when showing
                    pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                    pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = true;
                }
                else if (!value)
                {
                    // Remove row height when hiding
                    pdfViewer.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                    pdfViewer.SecondaryToolbarGridViewDesktop.IsVisible = false;
                }

                // Runs whenever both grids exist, for showing and for hiding, and passes this
                // toolbar and the new visibility to the viewer.
                pdfViewer.RenderToolbarView(this, value);
            }
        }
        #endregion
    }
}
