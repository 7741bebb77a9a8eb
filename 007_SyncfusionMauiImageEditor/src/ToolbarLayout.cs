/*
 * Turns an ImageEditorToolbar description into a Grid of SfToolbar views and runs all of their
 * interaction: taps, hover, tooltips, keyboard navigation and the sub-toolbars that open beside a
 * tapped item. Three dictionaries are the shared lookup state used by every path: toolbars (view
 * to description), toolbarItemsDictionary (platform item to description item) and customLayouts
 * (sub-toolbars split at separators). A tap goes from OnToolbarItemTapped to HandleItemTapped,
 * which dispatches by item name to a group handler; that handler calls IToolbarActions on the
 * editor or shows and hides sub-toolbars through ShowToolbar and HideToolbar. Sub-toolbar views
 * are built only the first time they are shown, then placed in grid rows (horizontal) or columns
 * (vertical). SetDependentInterfaces must be called before taps have any effect, because the
 * handlers return early while toolbarActions is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.ImageEditor
{
    internal sealed class ToolbarLayout : Grid, IToolbarLayoutActions, IHeaderToolbarActions
	{
		#region Fields

		/// <summary>
		/// The description this layout was built from. Its Orientation decides whether sizes go to
		/// HeightRequest or WidthRequest and whether sub-toolbars stack in rows or columns, and its
		/// Position decides whether they open before or after their parent.
		/// </summary>
		private ImageEditorToolbar imageEditorToolbar;

		/// <summary>
		/// Every SfToolbar created here (main, group or sub-toolbar) mapped to the description it
		/// renders. GetToolbar searches these keys by Name, so toolbar names act as lookup keys and
		/// the first toolbar with a given name wins.
		/// </summary>
		private Dictionary<SfToolbar, ImageEditorToolbar> toolbars;
		/// <summary>
		/// Every created platform item mapped to its description item. Tap dispatch, enable and
		/// visibility sync and keyboard navigation all translate through it. HandleItemTapped
		/// indexes it directly, so a tapped item that was never registered here would throw.
		/// </summary>
		private Dictionary<SfToolbarItem, ImageEditorToolbarItem> toolbarItemsDictionary;
		/// <summary>
		/// Sub-toolbars whose items were split at separators into several SfToolbars inside a
		/// ToolbarCustomLayout. The key is the first SfToolbar built for the sub-toolbar, which is
		/// not added to the grid itself. Visibility and grid position must therefore be read from
		/// the layout value.
		/// </summary>
		private Dictionary<SfToolbar, ToolbarCustomLayout> customLayouts;

		/// <summary>
		/// Set only through SetDependentInterfaces. While it is null, HandleItemTapped and the
		/// per-group tap handlers return without doing anything.
		/// </summary>
		private IToolbarActions toolbarActions;
		/// <summary>
		/// The other toolbar layout (the header). Enable, zoom and tick calls go to it whenever
		/// this layout does not hold the named item.
		/// </summary>
		private IHeaderToolbarActions headerActions;

		/// <summary>
		/// The item currently shown as selected. ResetSelectedToolbarItem clears its IsSelected and
		/// nulls it. SetAnnotationColor reads its Name to tell whether the text color or the text
		/// background sub-toolbar is open.
		/// </summary>
		private SfToolbarItem toolbarItem;

		/// <summary>
		/// The effect whose slider is open; ImageEffect.None when no effect panel is active.
		/// </summary>
		private ImageEffect selectedEffect;
		/// <summary>
		/// The last slider value for each effect, so switching between effects restores each one's
		/// position. ResetLayout and Reset reseed it with neutral defaults.
		/// </summary>
		private Dictionary<ImageEffect, double> effectValue;
		/// <summary>
		/// Gates OnSliderValueChanged. Effects are pushed to the image only after ApplyEffect has
		/// started an effect session, and SaveEditActions and Reset close that session again.
		/// </summary>
		private bool canApplyEffect;

		/// <summary>
		/// The annotation selected on the image, supplied by UpdateSelectedAnnotation. Property
		/// changes from the toolbar are forwarded to it through UpdateSelectedAnnotationProperty.
		/// </summary>
		private IAnnotationView selectedShape;
		/// <summary>
		/// The settings of the selected annotation. Their type (shape or text) decides which
		/// property toolbars, sliders and swatches are refreshed.
		/// </summary>
		private ImageEditorAnnotationSettings selectedAnnotationSettings;

		private IImageEditor imageEditorInfo;

		/// <summary>
		/// Tracked so the hover state can be cleared when the pointer reaches another item, and on
		/// Reset.
		/// </summary>
		private IconToolBarItem hoveredToolbarItem;
		/// <summary>
		/// Tracked so a ripple on one item is removed before a ripple starts on another.
		/// </summary>
		private IconToolBarItem rippleAppliedItem;

		/// <summary>
		/// The item highlighted by keyboard navigation. HandleEnter taps it, and
		/// SetKeyboardSelectedItem advances from it.
		/// </summary>
		private ImageEditorToolbarItem keyboardItem;
		/// <summary>
		/// False once keyboard focus has moved past the last item back to the editor.
		/// SetKeyboardSelectedItem and HandleEnter do nothing until SetKeyboardFocus, ResetFocus or
		/// a tap sets it again.
		/// </summary>
		private bool hasKeyboardFocus;
        /// <summary>
        /// Spacing along the stacking axis. GetToolbarSize receives it so that the reported height
        /// or width includes the gaps between stacked toolbars.
        /// </summary>
        private double rowColumnSpacing;

        #endregion

        #region Constructor

        /// <summary>
        /// The grid background is the toolbar Stroke while each SfToolbar gets the toolbar
        /// Background. The 0.55 gap on the stacking axis therefore shows the stroke color between
        /// stacked toolbars, and a negative spacing on the other axis makes neighbouring group
        /// toolbars overlap slightly.
        /// </summary>
        internal ToolbarLayout(IImageEditor imageEditor, ImageEditorToolbar imageEditorToolbar)
		{
			hasKeyboardFocus = true;
			SafeAreaEdges = SafeAreaEdges.None;

			imageEditorInfo = imageEditor;
			this.imageEditorToolbar = imageEditorToolbar;

			toolbars = [];
			toolbarItemsDictionary = [];
			customLayouts = [];
			Background = imageEditorInfo.ToolbarSettings.Stroke;
			FlowDirection = imageEditorInfo.IsRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
			// CreateToolbars fills the three dictionaries, so they must be created first.
			// LoadEffectValues seeds effectValue before any effect can be selected.
			CreateToolbars();
			LoadEffectValues();
			IsVisible = imageEditorToolbar.IsVisible;
			// A horizontal toolbar stacks its sub-toolbars in rows, so the row spacing is the one
			// remembered for size calculations; a vertical toolbar stacks them in columns.
			if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
			{
				VerticalOptions = LayoutOptions.Start;
				RowSpacing = 0.55d;
				this.rowColumnSpacing = this.RowSpacing;
				ColumnSpacing = -1;
            }
			else
			{
				HorizontalOptions = LayoutOptions.Start;
				ColumnSpacing = 0.55d;
				this.rowColumnSpacing = this.ColumnSpacing;
				RowSpacing = -2;
            }
		}
		#endregion
		#region IHeaderToolbarActions

		/// <summary>
		/// ShowTickView(true) hides every other item so that only SaveEdit is shown while an edit
		/// is pending; false restores the items. SetHeaderIconsVisibility does nothing in a layout
		/// without a SaveEdit item.
		/// </summary>
		void IHeaderToolbarActions.ShowTickView(bool isVisible)
		{
			SetHeaderIconsVisibility(isVisible);
		}

		/// <summary>
		/// The item is looked up by name, such as Undo or Redo. When no item has that name, the
		/// helper receives null and only the description update is skipped.
		/// </summary>
		void IHeaderToolbarActions.EnableUndoRedo(bool isEnabled, string name)
		{
			var toolbarItem = GetToolbarItem(name);
			SetToolbarItemEnableState(toolbarItem, isEnabled);
		}

		void IHeaderToolbarActions.EnableReset(bool isEnabled)
		{
			var toolbarItem = GetToolbarItem("Reset");
			SetToolbarItemEnableState(toolbarItem, isEnabled);
		}

		/// <summary>
		/// Zoom out is enabled only above 1.0, and zoom in only below MaximumZoomLevel. For
		/// example, with a maximum of 5 and a current level of 1.0, ZoomOut is disabled and ZoomIn
		/// is enabled. Reset is forced on while the view is zoomed past the editor's ZoomLevel;
		/// otherwise it follows whether the undo stack has entries.
		/// </summary>
		void IHeaderToolbarActions.EnableDisableZoomIcons()
		{
			if (toolbarActions == null)
				return;

			var zoomLevel = toolbarActions.GetCurrentZoomLevel();
			var zoomoutItem = GetToolbarItem("ZoomOut");
			var zoominItem = GetToolbarItem("ZoomIn");
			// Both zoom items must exist in this layout; if either is missing, neither item and
			// not Reset is touched.
			if (zoomoutItem == null || zoominItem == null)
				return;
			SetToolbarItemEnableState(zoomoutItem, zoomLevel > 1.0);
			SetToolbarItemEnableState(zoominItem, zoomLevel < imageEditorInfo.MaximumZoomLevel);
			if (zoomLevel > imageEditorInfo.ZoomLevel)
				((IHeaderToolbarActions)this).EnableReset(true);
			else
            {
				var canReset = toolbarActions.GetUndoStackStatus();
				((IHeaderToolbarActions)this).EnableReset(canReset);
			}
		}

		#endregion

		#region IToolbarLayoutActions

		/// <summary>
		/// The IToolbarLayoutActions entry points route to this layout when it holds the named item
		/// and to the header layout otherwise. The editor can therefore call one layout without
		/// knowing which toolbar shows Undo, Redo or Reset.
		/// </summary>
		void IToolbarLayoutActions.EnableReset(bool isEnabled)
		{
			if (((IToolbarLayoutActions)this).ContainsToolbarItem("Reset"))
				((IHeaderToolbarActions)this).EnableReset(isEnabled);
			else
				headerActions?.EnableReset(isEnabled);
		}

		void IToolbarLayoutActions.EnableUndoRedo(bool isEnabled, string name)
		{
			if (((IToolbarLayoutActions)this).ContainsToolbarItem(name))
				((IHeaderToolbarActions)this).EnableUndoRedo(isEnabled, name);
			else
				headerActions?.EnableUndoRedo(isEnabled, name);
		}

		/// <summary>
		/// When the sub-toolbar named Crop is showing, its own sub-toolbars are summed. The main
		/// toolbar's size is added unless they overlay it. For example, a main size of 50 with two
		/// sub-toolbars of 40 gives 130, or 80 when SubToolbarOverlay is true. Otherwise only the
		/// main toolbar's size is returned.
		/// </summary>
		double IToolbarLayoutActions.GetToolbarSize()
		{
			var cropToolbar = GetToolbar("Crop");
			if (cropToolbar != null && cropToolbar.IsVisible)
			{
				var cropToolbarItem = GetImageToolbarItem(null, "Crop");
				if (cropToolbarItem != null && cropToolbarItem.SubToolbars != null)
				{
					double size = 0d;
					foreach (var subItem in cropToolbarItem.SubToolbars)
					{
						size += ToolbarHelper.GetToolbarSize(subItem, false, false, this.rowColumnSpacing);
					}
					if (cropToolbarItem.SubToolbarOverlay == false)
						return ToolbarHelper.GetToolbarSize(imageEditorToolbar, false, false, this.rowColumnSpacing) + size;
					else
						return size;
				}
			}
			return ToolbarHelper.GetToolbarSize(imageEditorToolbar, false, false, this.rowColumnSpacing);
		}

		/// <summary>
		/// Runs after an edit is committed. It clears the unsaved flags, ends the effect session,
		/// hides the tick and clears the selection. Only crop, effect and custom-view edits return
		/// to the main toolbar; other edit types leave their sub-toolbar open.
		/// </summary>
		void IToolbarLayoutActions.SaveEditActions(ToolbarAction? toolbarType)
		{
			if (toolbarActions != null)
			{
				toolbarActions.HasUnsavedDrawnAnnotations = false;
				toolbarActions.HasUnsavedEdits = false;
			}
			canApplyEffect = false;
			headerActions?.ShowTickView(false);
			ResetSelectedToolbarItem();
			if (toolbarType == ToolbarAction.Crop || toolbarType == ToolbarAction.Effect || toolbarType == ToolbarAction.CustomView)
				SetMainToolbarVisibility();
		}

		/// <summary>
		/// Returns the whole layout to its initial state: main toolbar only, no tick, no selected
		/// effect, default effect values and no selection, hover or ripple.
		/// </summary>
		void IToolbarLayoutActions.Reset()
		{
			SetMainToolbarVisibility();
			headerActions?.ShowTickView(false);
			selectedEffect = ImageEffect.None;
			canApplyEffect = false;
			LoadEffectValues();
			ResetSelectedToolbarItem();
			RemoveHover();
			RemoveRippleEffect();
		}

		/// <summary>
		/// Flip and rotate are applied immediately when tapped, so they have no pending state to
		/// cancel. Any other edit clears the tick, the selected item and the editor's selection.
		/// </summary>
		void IToolbarLayoutActions.CancelEditActions(ToolbarAction? toolbarType)
		{
			if (toolbarType == ToolbarAction.Flip || toolbarType == ToolbarAction.Rotate)
				return;
			headerActions?.ShowTickView(false);
			ResetSelectedToolbarItem();
			toolbarActions?.ClearSelection();
		}

		/// <summary>
		/// A linear search over the registered items by name. It returns false when the dictionary
		/// is null or no item matches.
		/// </summary>
		bool IToolbarLayoutActions.ContainsToolbarItem(string name)
		{
			return toolbarItemsDictionary?.Keys.Any(i => i.Name == name) == true;
		}

		/// <summary>
		/// Called when the editor's annotation selection changes. ResetAnnotationSelection must run
		/// before the fields are overwritten, because it uses the previous annotation to find which
		/// property toolbar to clear. Null settings mean nothing is selected: the text color bars
		/// are cleared and the main toolbar comes back. Otherwise the tick is shown and all
		/// toolbars are hidden before the matching property toolbar is opened.
		/// </summary>
		void IToolbarLayoutActions.UpdateSelectedAnnotation(IAnnotationView? annotationView, ImageEditorAnnotationSettings? annotationSettings)
		{
			ResetAnnotationSelection();
			selectedShape = annotationView;
			selectedAnnotationSettings = annotationSettings;
			ResetSelectedToolbarItem();
			if (annotationSettings == null)
			{
				headerActions?.ShowTickView(false);
				SetTextIconRectColor("TextColor");
				SetTextIconRectColor("TextBackground");
				SetMainToolbarVisibility();
				return;
			}
			if (toolbarActions != null)
				toolbarActions.HasUnsavedEdits = true;
			headerActions?.ShowTickView(true);
			HideAllToolbar();
			// Pen annotations share the Pen toolbar and only need their stroke swatch selected.
			// Any other shape opens the sub-toolbars of the item named after the shape (for
			// example Rectangle), then syncs the fill or stroke state, the swatch colors and
			// whether the fill options are shown.
			if (annotationSettings is ImageEditorShapeSettings shapeSettings)
			{
				if (annotationView != null && annotationView.AnnotationShape != Syncfusion.Maui.ImageEditor.AnnotationShape.Pen)
				{
					var toolbarRect = GetToolbarItem(annotationView.AnnotationShape.ToString());
					if (toolbarRect != null)
						ShowToolbar(toolbarRect);
					ChangeFillRectSelection(shapeSettings.IsFilled, shapeSettings.Color);
					ChangeFillRectColor(shapeSettings.Color);
					ShowFilledToolbar();
				}
				else
				{
					SetToolbarVisibility("Pen");
					ChangeStrokeColor(shapeSettings.Color, "PenStrokeColor");
				}
				return;
			}
            // A text annotation opens the Text toolbar and syncs the font family, alignment, bold
            // and italic states, the text color and background swatches and their color bars. It
            // also enables Delete, which is disabled when Text is opened from the main toolbar.
            if (annotationSettings is ImageEditorTextSettings textSettings)
			{
				SetToolbarVisibility("Text");
				FontFamilySelection(textSettings.TextStyle.FontFamily);
				SetTextAlignmentSelection(textSettings.TextAlignment.ToString());
				FontAttributesSelection(textSettings.TextStyle.FontAttributes);
				ChangeStrokeColor(textSettings.TextStyle.TextColor, "TextColor");
				ChangeStrokeColor(ImageHelper.BrushToColorConverter(textSettings.Background), "TextBackground");
				EnableDeleteButton(true);
			}
		}

		/// <summary>
		/// Must be called before user interaction; until then taps and zoom updates are ignored or
		/// routed nowhere.
		/// </summary>
		void IToolbarLayoutActions.SetDependentInterfaces(IToolbarActions toolbarActions, IHeaderToolbarActions headerToolbarActions)
		{
			this.toolbarActions = toolbarActions;
			this.headerActions = headerToolbarActions;
		}

		ImageEditorToolbar IToolbarLayoutActions.GetImageEditorToolbar()
		{
			return imageEditorToolbar;
		}
		
		/// <summary>
		/// When this layout holds either zoom item it updates itself; otherwise the header layout
		/// handles it.
		/// </summary>
		void IToolbarLayoutActions.EnableDisableHeaderZoomIcons()
		{
			if (((IToolbarLayoutActions)this).ContainsToolbarItem("ZoomIn") || ((IToolbarLayoutActions)this).ContainsToolbarItem("ZoomOut"))
				((IHeaderToolbarActions)this).EnableDisableZoomIcons();
			else
				headerActions?.EnableDisableZoomIcons();
		}

		/// <summary>
		/// Moving focus in or out clears the current keyboard highlight, so the next Tab starts
		/// again from the first item.
		/// </summary>
		void IToolbarLayoutActions.SetKeyboardFocus(bool hasKeyboardFocus)
		{
			this.hasKeyboardFocus = hasKeyboardFocus;
			ToolbarHelper.SetIconKeyboardState(keyboardItem, isKeyBoardSelected: false);
			keyboardItem = null;
		}

		/// <summary>
		/// Enter taps the keyboard item through HandleItemTapped, with the selected item passed as
		/// the previous one, as a pointer tap would. It returns false while a text annotation's
		/// editor has focus so Enter reaches the text, and also when the item's view is hidden or
		/// disabled. The description-to-item lookup is a reverse search over the dictionary values.
		/// </summary>
		bool IToolbarLayoutActions.HandleEnter()
		{
			if (!hasKeyboardFocus || keyboardItem == null)
				return false;
			if (selectedShape is TextView textView && textView.Content.IsFocused)
				return false;
			var item = toolbarItemsDictionary?.FirstOrDefault(i => i.Value == keyboardItem).Key;
			if (item?.View == null || !item.View.IsVisible || !item.View.IsEnabled)
				return false;
			HandleItemTapped(item, toolbarItem);
			return true;
		}

		void IToolbarLayoutActions.ResetFocus()
		{
			hasKeyboardFocus = true;
			ToolbarHelper.SetIconKeyboardState(keyboardItem, isKeyBoardSelected: false);
			keyboardItem = null;
		}

		/// <summary>
		/// Moves the keyboard highlight one step: forward, or backward with Shift. Grouped toolbars
		/// are walked as one list across groups; otherwise the visible toolbars are walked in
		/// layout order. When no further item exists, the highlight is dropped, focus is handed
		/// back to the editor and false is returned so the caller can move focus on.
		/// </summary>
		bool IToolbarLayoutActions.SetKeyboardSelectedItem(bool isShiftPressed)
		{
			if (!hasKeyboardFocus)
				return false;
			ImageEditorToolbarItem? tempKeyboardItem = null;
			if (imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Any())
			{
				tempKeyboardItem = GetKeyboardItemFromGroup(isShiftPressed);
			}
			else
			{
				var visibleToolbars = GetVisibleToolbars(isShiftPressed);
				// A highlight left inside a toolbar that has since been hidden is dropped first,
				// so navigation restarts at the first item of the visible toolbars.
				if (keyboardItem != null)
					CheckSelectedKeyboardItemState();
				// Passed by reference: GetFooterKeyboardItem clears it once the current item has
				// been passed. A toolbar after the current one then supplies its first (or last,
				// with Shift) item. For example, if the highlight is on the last item of the main
				// toolbar, the next visible sub-toolbar supplies the next item.
				var currentKeyboardItem = keyboardItem;
				if (visibleToolbars != null)
				{
					foreach (var toolbar in visibleToolbars)
					{
						tempKeyboardItem = GetFooterKeyboardItem(toolbar, ref currentKeyboardItem, isShiftPressed);
						if (tempKeyboardItem != null)
							break;
					}
				}
			}
			// The old highlight is cleared before the new one is drawn, so at most one item shows
			// the keyboard state.
			ToolbarHelper.SetIconKeyboardState(keyboardItem, isKeyBoardSelected: false);

			if (tempKeyboardItem != null)
			{
				keyboardItem = tempKeyboardItem;
				ToolbarHelper.SetIconKeyboardState(keyboardItem, isKeyBoardSelected: true);
				return true;
			}
			imageEditorInfo.SetKeyboardFocus(true);
			hasKeyboardFocus = false;
			return false;
		}

		/// <summary>
		/// Applies one changed ToolbarSettings property to the existing views without rebuilding
		/// them. A null or empty name means the whole settings object changed, so the background,
		/// stroke, icon colors and text colors are all refreshed.
		/// </summary>
		void IToolbarLayoutActions.UpdateToolbarSettingsChange(string? propertyName)
		{
			if (propertyName == "Background")
			{
				UpdateToolbarBackground();
				return;
			}
			else if (propertyName == "IconColor")
			{
				foreach (var item in toolbarItemsDictionary)
				{
					var icon = item.Key.View as IconToolBarItem;
					// Color swatch icons keep their own color and disabled icons keep
					// DisabledColor, so only enabled, non-swatch icons take the new icon color.
					if (icon != null && icon.IsColorIcon == false && icon.IsEnabled)
					{
						icon.IconColor = imageEditorInfo.ToolbarSettings.IconColor;
						icon.InvalidateDrawable();
					}
				}
			}
			else if (propertyName == "TextColor")
			{
				foreach (var item in toolbarItemsDictionary)
				{
					var icon = item.Key.View as IconToolBarItem;
					if (icon != null)
					{
						if (icon.TextStyle != null)
						{
							icon.TextStyle.TextColor = imageEditorInfo.ToolbarSettings.TextStyle.TextColor;
							icon.InvalidateDrawable();
						}
					}
					else
					{
						// Slider items have no TextStyle, so only their label color follows the
						// text color.
						var slider = item.Key.View as SliderToolBarItem;
						if (slider != null)
						{
							slider.TextColor = imageEditorInfo.ToolbarSettings.TextStyle.TextColor;
							slider.InvalidateDrawable();
						}
					}
				}
			}
			else if (propertyName == "FontSize")
			{
				foreach (var item in toolbarItemsDictionary)
				{
					var icon = item.Key.View as IconToolBarItem;
					if (icon != null && icon.TextStyle != null)
					{
						icon.TextStyle.FontSize = imageEditorInfo.ToolbarSettings.TextStyle.FontSize;
						icon.InvalidateDrawable();
					}
				}
			}
			else if (propertyName == "FontAttributes")
			{
				foreach (var item in toolbarItemsDictionary)
				{
					var icon = item.Key.View as IconToolBarItem;
					if (icon != null && icon.TextStyle != null)
					{
						icon.TextStyle.FontAttributes = imageEditorInfo.ToolbarSettings.TextStyle.FontAttributes;
						icon.InvalidateDrawable();
					}
				}
			}
			else if (propertyName == "FontFamily")
			{
				foreach (var item in toolbarItemsDictionary)
				{
					var icon = item.Key.View as IconToolBarItem;
					if (icon != null && icon.TextStyle != null)
					{
						icon.TextStyle.FontFamily = imageEditorInfo.ToolbarSettings.TextStyle.FontFamily;
						icon.InvalidateDrawable();
					}
				}
			}
			else if (propertyName == "DisabledColor")
			{
				foreach (var item in toolbarItemsDictionary)
				{
					var icon = item.Key.View as IconToolBarItem;
					// Only disabled icons are repainted, because enabled ones use IconColor.
					if (icon != null &&  icon.IsEnabled == false)
					{
						icon.IconColor = imageEditorInfo.ToolbarSettings.DisabledColor;
						icon.InvalidateDrawable();
					}
				}
			}
			else if (propertyName == "Stroke")
				Background = imageEditorInfo.ToolbarSettings.Stroke;
			else if (string.IsNullOrEmpty(propertyName))
			{
                Background = imageEditorInfo.ToolbarSettings.Stroke;
                UpdateToolbarBackground();
				foreach (var item in toolbarItemsDictionary)
				{
					var iconItem = item.Key.View as IconToolBarItem;
					if (iconItem != null)
					{
						if (!iconItem.IsColorIcon)
						{
							// An icon's color is chosen from its current enabled state so that
							// disabled items keep the disabled color after a full refresh.
							iconItem.IconColor = iconItem.IsEnabled ? imageEditorInfo.ToolbarSettings.IconColor : imageEditorInfo.ToolbarSettings.DisabledColor;
							iconItem.TextColor = imageEditorInfo.ToolbarSettings.TextStyle.TextColor;
							iconItem.InvalidateDrawable();
						}
					}
					else
					{
						var slider = item.Key.View as SliderToolBarItem;
						if (slider != null)
						{
							slider.TextColor = imageEditorInfo.ToolbarSettings.TextStyle.TextColor;
							slider.InvalidateDrawable();
						}
					}
				}
			}
		}

		#endregion

		#region internal Methods
		/// <summary>
		/// Tears down views in dependency order: first unhook and detach each SfToolbar, then clear
		/// the views held by the descriptions, then disconnect handlers of sibling layouts, custom
		/// layouts and items, and finally empty this grid. Clearing each description's View matters
		/// because CreateToolbarItem reuses an existing View, so a later build creates fresh views
		/// instead of reusing disconnected ones.
		/// </summary>
		internal void Dispose()
		{
		    if (this.toolbars != null)
		    {
		        foreach (KeyValuePair<SfToolbar, ImageEditorToolbar> pair in this.toolbars)
		        {
		            var toolbar = pair.Key;
		            if (toolbar != null)
		            {
		                // Events are removed before the handler is disconnected so that no tap or
		                // touch reaches a toolbar that is being torn down.
		                this.UnWireEvents(toolbar);

		                if (toolbar.Parent is Layout parentLayout)
		                {
		                    parentLayout.Children.Remove(toolbar);
		                }
		                toolbar.Handler?.DisconnectHandler();
		                toolbar.Handler = null;
		            }
		            var editor = pair.Value;
		            if (editor != null)
		            {
		                foreach (var item in editor.ToolbarItems)
		                {
		                    // Group items hold their own child views; disconnecting them and
		                    // clearing View keeps the descriptions from holding platform views
		                    // after this layout is gone.
		                    if (item is ImageEditorToolbarGroupItem group)
		                    {
		                        foreach (var childItem in group.Items)
		                        {
		                            var childToolbarItem = childItem.ToolbarItem;
		                            if (childToolbarItem != null && childToolbarItem.Handler != null && childToolbarItem.Handler.PlatformView != null)
		                                childToolbarItem.Handler.DisconnectHandler();
		                            if (childItem.View is IconToolBarItem childIcon)
		                            {
		                                if (childIcon.Handler != null && childIcon.Handler.PlatformView != null)
		                                    childIcon.Handler.DisconnectHandler();
		                                childItem.View = null;
		                            }
		                        }
		                        group.Items.Clear();
		                    }
		                }
		            }
		        }
		        this.toolbars.Clear();
		    }

		    // Views of items inside sub-toolbars are released by walking the description tree,
		    // including sub-toolbars that were never shown.
		    if (this.imageEditorToolbar != null && this.imageEditorToolbar.ToolbarItems != null)
		    {
		        foreach (var mainToolbarItem in this.imageEditorToolbar.ToolbarItems)
		        {
		            if (mainToolbarItem is ImageEditorToolbarGroupItem group)
		            {
		                foreach (var childItem in group.Items)
		                {
		                    if (childItem != null)
		                    {
                                var item = childItem;
		                        foreach (var subToolbar in item.SubToolbars)
		                        {
		                            if (subToolbar != null)
		                            {
		                                var subToolbarItem = subToolbar;
		                                foreach (var childSubItem in subToolbarItem.ToolbarItems)
		                                {
		                                    if (childSubItem is ImageEditorToolbarItem childsubToolbarItem2)
		                                    {
		                                        childsubToolbarItem2.View = null;
		                                    }
		                                }
		                            }
		                        }
		                    }
		                }
		            }
                    else if (mainToolbarItem is ImageEditorToolbarItem toolBarItem)
                    {
                        foreach (var subToolbar in toolBarItem.SubToolbars)
                        {
                            if (subToolbar != null)
                            {
                                var subToolbarItem = subToolbar;
                                foreach (var childSubItem in subToolbarItem.ToolbarItems)
                                {
                                    if (childSubItem is ImageEditorToolbarItem childsubToolbarItem2)
                                    {
                                        childsubToolbarItem2.View = null;
                                    }
                                }
                            }
                        }
                    }
                }
		    }

            // The header layout's SfToolbars are disconnected as well. Only their handlers are
            // disconnected here; that layout's own dictionaries are left untouched.
            if (this.headerActions != null && 
				this.headerActions is ToolbarLayout headerToolbarLayout)
            {
            	foreach (var item in headerToolbarLayout.Children)
            	{
					if (item is SfToolbar baseToolbar && baseToolbar.Handler != null && baseToolbar.Handler.PlatformView != null)
						baseToolbar.Handler.DisconnectHandler();
            	}
			}

            if (this.toolbarActions != null && 
				this.toolbarActions is ImageEditLayout imageEditLayout)
            {
                foreach (var item in imageEditLayout.Children)
                {
                    if (item is SfToolbar baseToolbar && baseToolbar.Handler != null && baseToolbar.Handler.PlatformView != null)
                        baseToolbar.Handler.DisconnectHandler();
                }
            }

            // Clean up custom layouts
            if (this.customLayouts != null)
            {
                foreach (KeyValuePair<SfToolbar, ToolbarCustomLayout> pair in this.customLayouts)
                {
                    var toolbar = pair.Key;
                    if (toolbar != null)
                    {
                        this.UnWireEvents(toolbar);

                        if (toolbar.Parent is Layout parentLayout)
                        {
                            parentLayout.Children.Remove(toolbar);
                        }
                        toolbar.Handler?.DisconnectHandler();
                        toolbar.Handler = null;
                    }
                    var customLayout = pair.Value;
                    if (customLayout != null && customLayout.Handler != null && customLayout.Handler.PlatformView != null)
                        customLayout.Handler.DisconnectHandler();
                }
                this.customLayouts.Clear();
            }

            // Clean up toolbar items
            if (this.toolbarItemsDictionary != null)
            {
                foreach (KeyValuePair<SfToolbarItem, ImageEditorToolbarItem> pair in this.toolbarItemsDictionary)
                {
                    var iconToolbarItem = pair.Value.View as IconToolBarItem;
                    if (iconToolbarItem != null)
                    {
                        if (iconToolbarItem.Handler != null && iconToolbarItem.Handler.PlatformView != null)
                            iconToolbarItem.Handler.DisconnectHandler();
                        pair.Value.View = null;
                    }
                    var toolbarItem = pair.Key;
                    if (toolbarItem != null && toolbarItem.Handler != null && toolbarItem.Handler.PlatformView != null)
                        toolbarItem.Handler.DisconnectHandler();
                }
                this.toolbarItemsDictionary.Clear();
            }

            // Clean up toolbar item
            if (this.toolbarItem != null)
            {
                if (this.toolbarItem.Handler != null)
                {
                    this.toolbarItem.Handler.DisconnectHandler();
                }
                this.toolbarItem = null;
            }

            // Clear children
            if (this.Children != null)
            {
                this.Children.Clear();
            }
        }

		/// <summary>
		/// Repaints every SfToolbar and every split layout with the toolbar Background. The grid's
		/// own background stays the Stroke color.
		/// </summary>
		void UpdateToolbarBackground()
		{
			foreach (var toolbar in toolbars)
			{
				toolbar.Key.Background = imageEditorInfo.ToolbarSettings.Background;
			}
			foreach (var item in customLayouts)
				item.Value.Background = imageEditorInfo.ToolbarSettings.Background;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Applied to every SfToolbar as it is created; toolbars built earlier are not updated if
		/// the setting changes later.
		/// </summary>
		void ApplyLiquidGlassEffect(SfToolbar toolbar)
		{
			toolbar.EnableLiquidGlassEffect = this.imageEditorInfo.EnableLiquidGlassEffect;
		}

		/// <summary>
		/// Group items produce one toolbar per group. Otherwise a single toolbar named MainToolbar
		/// is added, and SetMainToolbarVisibility only acts when that name exists. Sub-toolbars are
		/// not built here; CreateSubToolbarsItemView builds them when they are first shown.
		/// </summary>
		void CreateToolbars()
		{
			var iconColor = this.imageEditorInfo.ToolbarSettings.IconColor;
			var disabledColor = this.imageEditorInfo.ToolbarSettings.DisabledColor;

			if (this.imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Any())
			{
				var grpItems = this.imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().ToList();
				this.CreateGroupToolbarItems(grpItems, iconColor, disabledColor);
			}
			else
			{
				SfToolbar baseToolbar = new SfToolbar();
				this.ApplyLiquidGlassEffect(baseToolbar);
				baseToolbar.ItemSpacing = 15;
				baseToolbar.DefaultPadding = 0;
				baseToolbar.Name = "MainToolbar";
				baseToolbar.Orientation = ToolbarHelper.GetToolbarItemsOrientation(imageEditorToolbar.Orientation);
				this.Add(baseToolbar);
				this.AddToolbarLayout(baseToolbar, imageEditorToolbar);
				this.CreateToolbarItems(this.imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>().ToList(), iconColor, disabledColor, baseToolbar);
				this.WireEvents(baseToolbar);
			}
		}

		/// <summary>
		/// Each group becomes its own SfToolbar, placed in column i of a horizontal toolbar or row
		/// i of a vertical one, with one grid definition added per group. The group's alignment
		/// then overrides the default alignment CreateToolbarItem gave each item.
		/// </summary>
		void CreateGroupToolbarItems(List<ImageEditorToolbarGroupItem> groupItems, Color iconColor, Color disabledColor)
		{
			for (int i = 0; i < groupItems.Count(); i++)
			{
				var groupItem = groupItems[i];
				SfToolbar baseToolbar = new SfToolbar();
				this.ApplyLiquidGlassEffect(baseToolbar);
				baseToolbar.ItemSpacing = 0;
				baseToolbar.DefaultPadding = 0;
				if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
				{
					this.ColumnDefinitions.Add(new ColumnDefinition());
					this.Add(baseToolbar, i, 0);
				}
				else
				{
					this.RowDefinitions.Add(new RowDefinition());
					this.Add(baseToolbar, 0, i);
				}
				baseToolbar.Orientation = ToolbarHelper.GetToolbarItemsOrientation(imageEditorToolbar.Orientation);
				this.AddToolbarLayout(baseToolbar, imageEditorToolbar);
				this.CreateToolbarItems(groupItem.Items, iconColor, disabledColor, baseToolbar);
				var alignment = ToolbarHelper.GetToolbarAlignment(groupItem.Alignment);
				foreach (var toolBarItem in baseToolbar.Items)
				{
					toolBarItem.Alignment = alignment;
				}
				this.WireEvents(baseToolbar);
			}
		}

		/// <summary>
		/// Builds and registers each item in order, so the toolbar keeps the description's item
		/// order.
		/// </summary>
		void CreateToolbarItems(List<ImageEditorToolbarItem> toolbarItems, Color iconColor, Color disabledColor, SfToolbar toolBarView)
		{
			foreach (var item in toolbarItems)
			{
				CreateToolbarItem(iconColor, disabledColor, toolBarView, item);
			}
		}

		/// <summary>
		/// Builds the view for one sub-toolbar of a tapped item. All shape items share one
		/// ShapeProperty toolbar and all effect items share one EffectsSlider toolbar. Once that
		/// toolbar exists, a later sibling's description is only pointed at it and no new view is
		/// built. Other sub-toolbars get their own toolbar named after the tapped item.
		/// </summary>
		void CreateSubToolbarIteams(Color iconColor, Color disabledColor, ImageEditorToolbarItem imageEditorToolbarItem, ImageEditorToolbar subTollbar)
		{
			if (subTollbar.ToolbarItems == null)
				return;
			if (subTollbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Any())
			{
				var grpItems = subTollbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>().ToList();
				this.CreateGroupToolbarItems(grpItems, iconColor, disabledColor);
			}
			else
			{
				SfToolbar? baseToolbar = null;
				string toolbarName = imageEditorToolbarItem.Name;

				if (imageEditorToolbarItem.Name is "Rectangle" or "Circle" or "Dotted" or "Line" or "Arrow" or "DoubleArrow" or "DottedArrow" or "DottedDoubleArrow" or "Polygon" or "Polyline")
				{
					baseToolbar = GetToolbar("ShapeProperty");
					toolbarName = "ShapeProperty";
				}
				else if (imageEditorToolbarItem.Name is "Brightness" or "Saturation" or "Contrast" or "Exposure" or "Hue" or "Opacity" or "Sharpen" or "Blur")
				{
					baseToolbar = GetToolbar("EffectsSlider");
					toolbarName = "EffectsSlider";
				}
				if (baseToolbar == null)
					baseToolbar = CreateToolbarView(iconColor, disabledColor, subTollbar, toolbarName);
				else
				{
					// Points this description's ToolbarView at the shared toolbar. Because
					// toolbars uses TryAdd, the shared view stays mapped to the first description
					// registered for it.
					AddToolbarLayout(baseToolbar, subTollbar);
					return;
				}
				AddToolbarLayout(baseToolbar, subTollbar);
				// Only these named sub-toolbars, and only when they contain a Separator, are split
				// into a multi-row custom layout. In that case the toolbar built above is kept as
				// the dictionary key but is never added to the grid.
				if (subTollbar.ToolbarItems.Any(x => x.Name == "Separator") && (toolbarName == "Effects" || toolbarName == "ShapeStrokeColor" || toolbarName == "PenStrokeColor" || toolbarName == "TextColor" || toolbarName == "Text"))
					CreateCustomToolbarLayout(subTollbar, baseToolbar);
				else
					Add(baseToolbar);
			}
		}
		/// <summary>
		/// Splits a sub-toolbar's items into several SfToolbars at each Separator and stacks them
		/// in a ToolbarCustomLayout. A separator stays at the end of the first chunk only while
		/// that chunk has fewer than 3 items; otherwise it starts the next chunk. For example, A,
		/// B, Sep, C, D, Sep, E gives [A, B, Sep], [C, D], [Sep, E].
		/// </summary>
		void CreateCustomToolbarLayout(ImageEditorToolbar subToolbar, SfToolbar toolbar)
		{
			var toolbars = new List<SfToolbar>();
			var baseToolbar = new SfToolbar();
			ApplyLiquidGlassEffect(baseToolbar);
			baseToolbar.ItemSpacing = toolbar.ItemSpacing;
			baseToolbar.DefaultPadding = 0;
			toolbars.Add(baseToolbar);
			foreach (var toolbarItem in subToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>())
			{
				if (toolbarItem.ToolbarItem != null)
				{
					if (toolbarItem.Name == "Separator")
					{
						var newBaseToolbar = new SfToolbar();
						ApplyLiquidGlassEffect(newBaseToolbar);
						newBaseToolbar.ItemSpacing = toolbar.ItemSpacing;
						newBaseToolbar.DefaultPadding = 0;
						if (toolbars.Count == 1 && baseToolbar.Items?.Count < 3)
							baseToolbar.Items?.Add(toolbarItem.ToolbarItem);
						else
							newBaseToolbar.Items?.Add(toolbarItem.ToolbarItem);
						baseToolbar = newBaseToolbar;
						toolbars.Add(baseToolbar);
					}
					else
					{
						baseToolbar.Items?.Add(toolbarItem.ToolbarItem);
					}
				}
			}
			// Each chunk copies the source toolbar's orientation and spacing and is centred. In a
			// vertical toolbar the chunks are also top-aligned.
			var isHorizontal = imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal;
			var customLayout = new ToolbarCustomLayout(isHorizontal);
			customLayout.IsVisible = toolbar.IsVisible;
			WireEvents(toolbar);
			var bgColor = imageEditorInfo.ToolbarSettings.Background;
			foreach (var sftoolbar in toolbars)
			{
				sftoolbar.HorizontalOptions = LayoutOptions.Center;
				sftoolbar.VerticalOptions = toolbar.VerticalOptions;
				sftoolbar.Orientation = toolbar.Orientation;
				sftoolbar.Background = bgColor;
				WireEvents(sftoolbar);
				customLayout.Add(sftoolbar);
				if (!isHorizontal)
					sftoolbar.VerticalOptions = LayoutOptions.Start;
			}
			// The layout keeps the height (or width, when vertical) the unsplit sub-toolbar would
			// have had, so switching between split and normal sub-toolbars does not change the
			// toolbar's thickness.
			var originalToolbarSize = ToolbarHelper.GetToolbarSize(subToolbar, isHorizontal);
			if (imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
				customLayout.HeightRequest = originalToolbarSize;
			else
				customLayout.WidthRequest = originalToolbarSize;
			// From here on ShowToolbar places and shows the custom layout rather than the
			// SfToolbar, which is only used as the dictionary key.
			subToolbar.ToolbarView = customLayout;
			customLayout.Background = bgColor;
			this.customLayouts.TryAdd(toolbar, customLayout);
			this.Add(customLayout);
		}
		/// <summary>
		/// Sub-toolbar views start hidden, and SetToolbarViewVisibility also sets the description's
		/// IsVisible to false; ShowToolbar makes them visible later. Events are wired after the
		/// items exist because WireEvents checks for slider items.
		/// </summary>
		SfToolbar CreateToolbarView(Color iconColor, Color disabledColor, ImageEditorToolbar imageEditorToolbar, string name)
		{
			SfToolbar baseToolbar = new SfToolbar();
			this.ApplyLiquidGlassEffect(baseToolbar);
			baseToolbar.Name = name;
			baseToolbar.ItemSpacing = 10;
			baseToolbar.DefaultPadding = 0;
			SetToolbarViewVisibility(baseToolbar, imageEditorToolbar, false);
			baseToolbar.Orientation = ToolbarHelper.GetToolbarItemsOrientation(this.imageEditorToolbar.Orientation);
			CreateToolbarItems(imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>().ToList(), iconColor, disabledColor, baseToolbar);
			WireEvents(baseToolbar);
			return baseToolbar;
		}

		/// <summary>
		/// A View already supplied on the description is reused as is. Otherwise these slider names
		/// get a slider view and every other name gets an icon. If no view results, as when a
		/// second EffectsSlider item is built, the item is skipped entirely and never registered.
		/// </summary>
		void CreateToolbarItem(Color iconColor, Color disabledColor, SfToolbar baseToolbar, ImageEditorToolbarItem item)
		{
			var toolBarItem = new SfToolbarItem();
			if (item.View == null)
			{
				bool isHorizontal = this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal;
				if (item.Name is "EffectsSlider" or "ShapeStrokeThicknessSlider" or "PenStrokeThicknessSlider" or "ShapeStrokeOpacitySlider" or "PenStrokeOpacitySlider" or "TextColorOpacitySlider" or "TextBackgroundOpacitySlider")
				{
					CreateSliderToolbarItem(baseToolbar, item, isHorizontal);
				}
				else
				{
					CreateIconToolbarItem(iconColor, disabledColor, item, isHorizontal);
				}
			}
			if (item.View == null)
				return;
			item.ToolbarItem = toolBarItem;
			toolBarItem.View = item.View;
			toolBarItem.Name = item.Name;
			// Horizontal toolbars centre their items and vertical ones start-align them; group
			// toolbars override this afterwards.
			toolBarItem.Alignment = this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal ? ToolbarItemAlignment.Center : ToolbarItemAlignment.Start;
			item.View.IsEnabled = item.IsEnabled;
			item.View.IsVisible = item.IsVisible;
			toolBarItem.IsEnabled = item.IsEnabled;
			baseToolbar.Items?.Add(toolBarItem);
			// Registration makes the item reachable for taps, keyboard navigation and name
			// lookups; TryAdd ignores an item that is already registered.
			this.toolbarItemsDictionary.TryAdd(toolBarItem, item);
		}

		/// <summary>
		/// Builds the drawn icon for an item. Color and the four opacity items get no path because
		/// they are drawn as color swatches. The width is the icon size, or the text width plus 5
		/// when that is larger. For example, with an icon width of 40, text measuring 52 gives 57
		/// and text measuring 20 gives 40.
		/// </summary>
		void CreateIconToolbarItem(Color iconColor, Color disabledColor, ImageEditorToolbarItem item, bool isHorizontal)
		{
			PathF? pathF = null;
			if (item.Name != "Color" && item.Name != "PenStrokeOpacity" && item.Name != "ShapeStrokeOpacity" && item.Name != "TextColorOpacity" && item.Name != "TextBackgroundOpacity")
				pathF = PathBuilder.Build(ToolbarHelper.GetPathData(item.Name));
			var toolbarText = item.Text;
			var textSettings = imageEditorInfo.ToolbarSettings.TextStyle;
			var color = item.IsEnabled ? iconColor : disabledColor;
			var iconItem = new IconToolBarItem(pathF, color, textSettings.TextColor, item.Name, textSettings, toolbarText);
			if (!string.IsNullOrEmpty(toolbarText) && textSettings != null)
			{
				var additionalMargin = 5;

				var fontSize = (float)ImageHelper.GetTextFontSize(textSettings.FontSize, true);
				var textStyle = ImageHelper.GetTextStyle(textSettings, fontSize);
				var textSize = TextMeasurer.CreateTextMeasurer().MeasureText(toolbarText, textStyle);
				var textSizeWidth = textSize.Width + additionalMargin;
				iconItem.WidthRequest = textSizeWidth < imageEditorInfo.ToolbarSettings.IconSize.Width ? imageEditorInfo.ToolbarSettings.IconSize.Width : textSizeWidth;
			}
			else
				iconItem.WidthRequest = imageEditorInfo.ToolbarSettings.IconSize.Width;
			iconItem.HeightRequest = imageEditorInfo.ToolbarSettings.IconSize.Height;
			// Separators swap their two dimensions in a vertical toolbar so the divider runs
			// across the toolbar. Only the horizontal branch applies the separator color.
			if (item.Name == "Separator")
			{
				iconItem.IsSeparator = true;
				if (isHorizontal)
				{
					iconItem.WidthRequest = ToolbarHelper.GetSeparatorWidth();
					iconItem.HeightRequest = ToolbarHelper.GetSeparatorHeight(imageEditorInfo.ToolbarSettings.IconSize.Height);
					iconItem.IconColor = imageEditorInfo.ToolbarSettings.SeparatorIconColor;
				}
				else
				{
					iconItem.HeightRequest = ToolbarHelper.GetSeparatorWidth();
					iconItem.WidthRequest = ToolbarHelper.GetSeparatorHeight(imageEditorInfo.ToolbarSettings.IconSize.Height);
				}
			}
			// A description color turns the icon into a swatch, which is excluded from IconColor
			// and DisabledColor updates and matched by color in ChangeStrokeColor and
			// SetAnnotationColor.
			if (item.Color != null)
			{
				iconItem.IconColor = item.Color;
				iconItem.IsColorIcon = true;
			}
			// Fill and stroke icons start in the default annotation color; ChangeFillRectColor
			// recolors them as the selection changes.
			if (item.Name is "ShapeFill" or "ShapeStroke")
			{
				iconItem.IconColor = ImageHelper.GetAnnotationDefaultColor();
				if (item.Name == "ShapeStroke")
					iconItem.IsShapeStroke = true;
			}
			// Opacity icons count as swatches but are transparent, which SetAnnotationColor uses
			// to leave them out of color matching.
			if (item.Name is "PenStrokeOpacity" or "ShapeStrokeOpacity" or "TextColorOpacity" or "TextBackgroundOpacity")
			{
				iconItem.IconColor = Colors.Transparent;
				iconItem.IsColorIcon = true;
			}
			item.View = iconItem;
		}

		/// <summary>
		/// Creates a slider item. The effects slider runs from -1 to 1 starting at 0, with deferred
		/// updates every 100 ms so effect rendering is not run on every drag step. A stroke slider
		/// runs from 0.1 to 20 starting at 3. Any other slider is an opacity slider from 0 to 1
		/// starting at 1.
		/// </summary>
		void CreateSliderToolbarItem(SfToolbar toolbar, ImageEditorToolbarItem item, bool isHorizontal)
		{
			SliderToolBarItem sliderView = null;
			if (item.Name == "EffectsSlider")
			{
				var toolbarEffects = GetToolbar("EffectsSlider");
				var sliderToolbarItem = toolbarEffects?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.View is SliderToolBarItem)?.View;
				// Only one effects slider is built. When one already exists, View is set to the
				// still-null local so that CreateToolbarItem skips this item.
				if (sliderToolbarItem is SliderToolBarItem)
				{
					item.View = sliderView;
					return;
				}
				sliderView = new SliderToolBarItem(isHorizontal,
												   this.imageEditorToolbar.Position,
											       this.imageEditorInfo.ToolbarSettings.TextStyle.TextColor,
											       this.imageEditorInfo.IsRTL);
				sliderView.Slider.Minimum = -1;
				sliderView.Slider.Maximum = 1;
				sliderView.Slider.Value = 0;
				sliderView.Slider.EnableDeferredUpdate = true;
				sliderView.Slider.DeferredUpdateDelay = 100;
			}
			else if (item.Name is "ShapeStrokeThicknessSlider" or "PenStrokeThicknessSlider")
			{
				sliderView = new SliderToolBarItem(isHorizontal,
												   this.imageEditorToolbar.Position,
												   this.imageEditorInfo.ToolbarSettings.TextStyle.TextColor,
												   this.imageEditorInfo.IsRTL);
				sliderView.Text = SfImageEditorResources.GetLocalizedString("Stroke");
				sliderView.Slider.Minimum = .1;
				sliderView.Slider.Maximum = 20;
				sliderView.Slider.Value = 3;
			}
			else
			{
				sliderView = new SliderToolBarItem(isHorizontal,
												   this.imageEditorToolbar.Position,
												   this.imageEditorInfo.ToolbarSettings.TextStyle.TextColor,
												   this.imageEditorInfo.IsRTL);
				sliderView.Text = SfImageEditorResources.GetLocalizedString("Opacity");
				sliderView.Slider.Minimum = 0;
				sliderView.Slider.Maximum = 1;
				sliderView.Slider.Value = 1;
			}
			sliderView.Slider.ValueChanged += OnSliderValueChanged;
			// The hosting toolbar takes the parent toolbar's thickness, and the slider is half a
			// unit smaller across it. For example, a parent size of 50 gives a slider height of
			// 49.5 in a horizontal toolbar.
			var parentToolbarSize = ToolbarHelper.GetToolbarSize(imageEditorToolbar, isHorizontal, true);
			var itemSize = ToolbarHelper.GetSliderWidth();
			if (isHorizontal)
			{
				toolbar.HeightRequest = parentToolbarSize;
				sliderView.HeightRequest = parentToolbarSize - .5;
				sliderView.WidthRequest = itemSize;
			}
			else
			{
				toolbar.WidthRequest = parentToolbarSize;
				sliderView.WidthRequest = parentToolbarSize - .5;
				sliderView.Slider.WidthRequest = parentToolbarSize - .5;
				sliderView.HeightRequest = itemSize;
			}

			item.View = sliderView;
		}

		/// <summary>
		/// Sizes a toolbar to its parent's thickness, gives it the toolbar background, points the
		/// description at it and registers it. Toolbars with these names are skipped for sizing,
		/// because a slider item sets its toolbar's size in CreateSliderToolbarItem, which runs
		/// earlier in CreateToolbarView.
		/// </summary>
		void AddToolbarLayout(SfToolbar sfToolbar, ImageEditorToolbar imageEditorToolbar)
		{
			if (sfToolbar.Name != "EffectsSlider" && sfToolbar.Name != "ShapeStrokeThickness" && sfToolbar.Name != "PenStrokeThickness" && sfToolbar.Name != "PenStrokeOpacity" && sfToolbar.Name != "ShapeStrokeOpacity" && sfToolbar.Name != "TextColorOpacity" && sfToolbar.Name != "TextBackgroundOpacity")
			{
				var parentToolbarSize = ToolbarHelper.GetToolbarSize(imageEditorToolbar, true, false);
				if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
					sfToolbar.HeightRequest = parentToolbarSize;
				else
					sfToolbar.WidthRequest = parentToolbarSize;
			}
			// Color toolbars get no item spacing, so their swatches sit edge to edge.
			if (sfToolbar.Name is "ShapeStrokeColor" or "PenStrokeColor" or "TextColor" or "TextBackground")
			{
				sfToolbar.ItemSpacing = 0;
			}
			sfToolbar.Background = this.imageEditorInfo.ToolbarSettings.Background;
			imageEditorToolbar.ToolbarView = sfToolbar;
			this.toolbars.TryAdd(sfToolbar, imageEditorToolbar);
		}

		/// <summary>
		/// Toolbars that hold a slider get no tap or touch handlers; their input arrives through
		/// OnSliderValueChanged instead. UnWireEvents uses the same check so that it mirrors this.
		/// </summary>
		void WireEvents(SfToolbar toolbar)
		{
			if (toolbar.Items != null )
			{
				if (toolbar.Items.OfType<SfToolbarItem>().Any(i => i.View is SliderToolBarItem))
					return;
			}
			toolbar.Tapped += OnToolbarItemTapped;
			toolbar.ItemTouchInteraction += OnToolbarItemTouchInteraction;
		}

		/// <summary>
		/// Returns 0 when no values are loaded or when the selected effect has no entry, as with
		/// ImageEffect.None.
		/// </summary>
		double GetEffectValue()
		{
			if (this.effectValue == null)
				return 0;
			return this.effectValue.GetValueOrDefault(this.selectedEffect);
		}

		/// <summary>
		/// Opacity starts at 1 and the other effects at 0, so each slider opens at the value that
		/// leaves the image unchanged.
		/// </summary>
		void LoadEffectValues()
		{
			this.effectValue = new Dictionary<ImageEffect, double>
			{
				{ ImageEffect.Brightness, 0 },
				{ ImageEffect.Blur, 0 },
				{ ImageEffect.Opacity, 1 },
				{ ImageEffect.Contrast, 0 },
				{ ImageEffect.Saturation, 0 },
				{ ImageEffect.Hue, 0 },
				{ ImageEffect.Exposure, 0 },
				{ ImageEffect.Sharpen, 0 }
			};
		}

		#endregion

		#region Event Handlers

		void OnToolbarItemTapped(object? sender, ToolbarTappedEventArgs args)
		{
			this.HandleItemTapped(args.NewToolbarItem, args.PreviousToolbarItem);
		}

		/// <summary>
		/// Raises ToolbarItemSelected first; if a subscriber handles it, the built-in behaviour is
		/// skipped. haveSubToolBars is whether the description has sub-toolbars. haveSubToolbar is
		/// set by the handlers and tells SetIconSelection whether the item stays selected with a
		/// panel open. isIconSelected is cleared by toggles and swatches, which manage their own
		/// selection state.
		/// </summary>
		void HandleItemTapped(SfToolbarItem? newToolbarItem, SfToolbarItem? previousToolbarItem)
		{
			if (toolbarActions == null)
				return;
			var haveSubToolbar = false;
			bool isIconSelected = true;
			if (newToolbarItem != null)
			{
				var imageEditorToolbarItem = GetImageToolbarItem(newToolbarItem);
				var args = new ToolbarItemSelectedEventArgs() { ToolbarItem = imageEditorToolbarItem };
				if (this.imageEditorInfo.RaiseToolbarItemSelectedEvent(args))
					return;
                bool haveSubToolBars = imageEditorToolbarItem?.SubToolbars?.Count > 0;
				switch (newToolbarItem.Name)
                {
					case "Browse":
					case "ZoomIn":
					case "Undo":
					case "Redo":
					case "Save":
					case "ZoomOut":
					case "Reset":
					case "SaveEdit":
						this.OnHeaderToolbarItemTapped(newToolbarItem, haveSubToolBars, ref haveSubToolbar);
						break;
					case "custom":
					case "circle":
					case "square":
					case "Rotate":
					case "Crop":
					case "16:9":
					case "ellipse":
					case "original":
					case "3:1":
					case "3:2":
					case "4:3":
					case "5:4":
					case "7:5":
					case "FlipHorizontal":
					case "FlipVertical":
						this.OnCropToolbarItemTapped(newToolbarItem, haveSubToolBars, ref haveSubToolbar);
						break;
					case "Circle":
					case "Dotted":
					case "Line":
					case "Polygon":
					case "Shape":
					case "Arrow":
					case "Polyline":
					case "Rectangle":
					case "ShapeFill":
					case "DoubleArrow":
					case "DottedArrow":
					case "ShapeStroke":
					case "DottedDoubleArrow":
					case "ShapeStrokeThickness":
					case "ShapeStrokeColor":
						this.OnShapeToolbarItemTapped(newToolbarItem, haveSubToolBars, ref haveSubToolbar, ref isIconSelected);
						break;
					case "Pen":
					case "PenStrokeColor":
					case "PenStrokeThickness":
						this.OnPenToolbarItemTapped(newToolbarItem, haveSubToolBars, ref haveSubToolbar);
						break;
					// Effects first returns to the main toolbar so that only one effect panel can
					// be open, then toggles its sub-toolbar.
					case "Effects":
						if (haveSubToolBars)
						{
							if (!ToolbarHelper.IsIconSelected(newToolbarItem))
							{
								SetMainToolbarVisibility();
								ShowToolbar(newToolbarItem);
								haveSubToolbar = true;
							}
							else
							{
								this.HideToolbar(newToolbarItem);
								ResetSelectedToolbarItem();
							}
						}
						break;
					case "Blur":
					case "Sharpen":
					case "Opacity":
					case "Contrast":
					case "Exposure":
					case "Hue":
					case "Brightness":
					case "Saturation":
						// The return value keeps the effect icon selected while its slider is
						// shown and releases it when the same effect is tapped again.
						haveSubToolbar = ApplyEffect(newToolbarItem);
						break;
					case "Center":
					case "Italic":
					case "Text":
					case "Bold":
					case "AddText":
					case "Handlee":
					case "Start":
					case "Boogaloo":
					case "End":
					case "FontAttributes":
					case "TextBackground":
					case "PinyonScript":
					case "TextColor":
					case "DefaultText":
					case "FontFamily":
					case "TextAlignment":
					case "KaushanScript":
						this.OnTextToolbarItemTapped(newToolbarItem, haveSubToolBars, ref haveSubToolbar, ref isIconSelected);
						break;
					// Back discards the pending edit and returns to the main toolbar with no tick.
					case "Back":
						toolbarActions.CancelEdit();
						this.SetMainToolbarVisibility();
						toolbarActions.HasUnsavedEdits = false;
						headerActions?.ShowTickView(false);
						break;
					// The text color bars are cleared before the annotation is deleted, so they do
					// not keep the deleted text's colors.
					case "Delete":
						headerActions?.ShowTickView(false);
						SetTextIconRectColor("TextColor");
						SetTextIconRectColor("TextBackground");
						toolbarActions.DeleteAnnotaion();
						SetMainToolbarVisibility();
						break;
					// A Color item with sub-toolbars acts as a panel opener; without them it is a
					// swatch that applies its color to the selected annotation.
					case "Color":
						if (haveSubToolBars)
						{
							ShowSubToolbar(newToolbarItem, out haveSubToolbar);
						}
						else
						{
							SetAnnotationColor(newToolbarItem);
							isIconSelected = false;
						}
						break;
					case "PenStrokeOpacity":
					case "TextColorOpacity":
					case "ShapeStrokeOpacity":
					case "TextBackgroundOpacity":
						OnOpacityIconTapped(newToolbarItem);
						isIconSelected = false;
						break;
					default:
						if (haveSubToolBars)
						{
							if (!ToolbarHelper.IsIconSelected(newToolbarItem))
							{
								ShowToolbar(newToolbarItem);
								haveSubToolbar = true;
							}
							else
							{
								HideToolbar(newToolbarItem);
								ResetSelectedToolbarItem(); 
							}
						}
						break;
				}

				// After any tap, the keyboard highlight moves to the tapped item and focus returns
				// to the editor. The next Tab therefore continues from the tapped item.
				this.ClearKeyboardSelection();
				this.keyboardItem = toolbarItemsDictionary[newToolbarItem];
				imageEditorInfo.SetFocus();

				// Swatches and toggles handled above set their own IsSelected, so the generic
				// selection update is skipped for them.
				if (isIconSelected == false)
					return;
				toolbarItem = newToolbarItem;
				ToolbarHelper.SetIconSelection(newToolbarItem, previousToolbarItem, true, haveSubToolbar);
			}
		}

		void SetTextIconRectColor(string toolbarName)
		{
			var toolbar = GetToolbar("Text");
			if (toolbar == null)
				return;
			var select = toolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == toolbarName);
			if (select != null && select.View is IconToolBarItem icon)
			{
				icon.SetSelectedColor(Colors.Transparent);
			}
		}

		/// <summary>
		/// Header actions run directly unless the item has sub-toolbars, in which case it only
		/// toggles them. Zoom changes by steps of 0.5; for example, from 1.5 ZoomOut asks for 1.0
		/// and ZoomIn asks for 2.0. Clamping to the allowed range is left to ZoomTo.
		/// </summary>
		void OnHeaderToolbarItemTapped(SfToolbarItem? toolbarItem, bool haveSubToolbar, ref bool isToolbarItemSelected)
		{
			if (this.toolbarActions == null)
				return;
			if (haveSubToolbar)
			{
				ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
			}
			else
			{
				switch (toolbarItem.Name)
				{
					case "Browse":
						toolbarActions.ShowImagePicker();
						break;
					case "Undo":
						toolbarActions.Undo();
						break;
					case "Redo":
						toolbarActions.Redo();
						break;
					case "ZoomOut":
						toolbarActions.ZoomTo(toolbarActions.GetCurrentZoomLevel() - 0.5);
						break;
					case "ZoomIn":
						toolbarActions.ZoomTo(toolbarActions.GetCurrentZoomLevel() + 0.5);
						break;
					case "Reset":
						toolbarActions.Reset(false);
						break;
					case "Save":
						toolbarActions.Save();
						break;
					case "SaveEdit":
						toolbarActions.SaveEdit();
						break;
				}
			}
		}

		/// <summary>
		/// Crop toggles its sub-toolbar and asks the editor to measure again, because
		/// GetToolbarSize counts the crop sub-toolbars. Each ratio item calls Crop with its ratio
		/// as a point, for example 16:9 as Point(16, 9). Named shapes go through GetCropType. Crops
		/// show the tick so the user can confirm them, while rotate and flip are applied at once.
		/// </summary>
		void OnCropToolbarItemTapped(SfToolbarItem? toolbarItem, bool haveSubToolbar, ref bool isToolbarItemSelected)
		{
			if (this.toolbarActions == null)
				return;
			switch (toolbarItem.Name)
			{
				case "Crop":
					if (!ToolbarHelper.IsIconSelected(toolbarItem))
					{
						if (haveSubToolbar)
						{
							// Returning to the main toolbar first closes any other open panel, so
							// only the crop panel is showing.
							SetMainToolbarVisibility();
							ShowToolbar(toolbarItem);
						}
						isToolbarItemSelected = true;
					}
					else
					{
						if (haveSubToolbar)
						{
							headerActions?.ShowTickView(false);
							HideToolbar(toolbarItem);
						}
						ResetSelectedToolbarItem();
					}
					imageEditorInfo.InvalidateMeasure();
					break;
				case "custom":
				case "circle":
				case "square":
				case "original":
				case "ellipse":
					if (haveSubToolbar)
					{
						ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.Crop(ToolbarHelper.GetCropType(toolbarItem.Name), null, null);
					this.headerActions?.ShowTickView(true);
					isToolbarItemSelected = true;
					break;
				case "3:1":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.Crop(null, null, new Point(3, 1), false);
					this.headerActions?.ShowTickView(true);
					isToolbarItemSelected = true;
					break;
				case "3:2":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.Crop(null, null, new Point(3, 2), false);
					this.headerActions?.ShowTickView(true);
					isToolbarItemSelected = true;
					break;
				case "4:3":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.Crop(null, null, new Point(4, 3), false);
					this.headerActions?.ShowTickView(true);
					isToolbarItemSelected = true;
					break;
				case "5:4":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.Crop(null, null, new Point(5, 4), false);
					this.headerActions?.ShowTickView(true);
					isToolbarItemSelected = true;
					break;
				case "7:5":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.Crop(null, null, new Point(7, 5), false);
					this.headerActions?.ShowTickView(true);
					isToolbarItemSelected = true;
					break;
				case "16:9":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.Crop(null, null, new Point(16, 9), false);
					this.headerActions?.ShowTickView(true);
					isToolbarItemSelected = true;
					break;
				case "Rotate":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.RotateImage();
					break;
				case "FlipHorizontal":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.FlipImage(ImageFlipDirection.Horizontal);
					break;
				case "FlipVertical":
					if (haveSubToolbar)
					{
						this.ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					toolbarActions.FlipImage(ImageFlipDirection.Vertical);
					break;
			}
		}
		/// <summary>
		/// Shape names add an annotation of that shape. Stroke thickness and color first close
		/// sibling panels opened from the ShapeProperty toolbar, then toggle their own. When
		/// ShapeFill and ShapeStroke have no sub-toolbars, they switch the fill mode of the
		/// selected shape.
		/// </summary>
		void OnShapeToolbarItemTapped(SfToolbarItem? toolbarItem, bool haveSubToolbar, ref bool isToolbarItemSelected, ref bool isIconSelected)
		{
			if (this.toolbarActions == null)
				return;
			switch (toolbarItem.Name)
			{
				case "Shape":
					if (haveSubToolbar)
					{
						if (!ToolbarHelper.IsIconSelected(toolbarItem))
						{
							ShowToolbar(toolbarItem);
							isToolbarItemSelected = true;
						}
						else
							SetMainToolbarVisibility();
					}
					break;
				case "Arrow":
				case "Rectangle":
				case "Circle":
				case "Dotted":
				case "Line":
				case "DoubleArrow":
				case "DottedArrow":
				case "DottedDoubleArrow":
				case "Polygon":
				case "Polyline":
					this.toolbarActions.AddShape(ToolbarHelper.GetAnnotationShape(toolbarItem.Name));
					break;
				case "ShapeStrokeThickness":
					if (haveSubToolbar)
					{
						if (!ToolbarHelper.IsIconSelected(toolbarItem))
						{
							// The slider is set from the selected shape before its panel is shown,
							// so it opens at the shape's current thickness.
							this.HideSubToolbars("ShapeProperty", toolbarItem.Name);
							this.OnStrokeThicknessTapped(toolbarItem.Name);
							ShowToolbar(toolbarItem);
							isToolbarItemSelected = true;
						}
						else
						{
							this.HideToolbar(toolbarItem);
							ResetSelectedToolbarItem();
						}
					} 
					break;
				case "ShapeStrokeColor":
					if (haveSubToolbar)
					{
						if (!ToolbarHelper.IsIconSelected(toolbarItem))
						{
							this.HideSubToolbars("ShapeProperty", toolbarItem.Name);
							this.ShowToolbar(toolbarItem);
							isToolbarItemSelected = true;
						}
						else
						{
							this.HideToolbar(toolbarItem);
							this.ResetSelectedToolbarItem();
						}
					}
					break;
				case "ShapeFill":
				case "ShapeStroke":
					if (haveSubToolbar)
					{
						ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
					} 
					else
					{
						// Fill and stroke are mutually exclusive, and a filled shape disables the
						// stroke thickness item in ChangeFillRectSelection.
						UpdateSelectedAnnotationProperty(ImageEditorShapeSettings.IsFilledProperty.PropertyName, toolbarItem.Name == "ShapeFill" ? true : false);
						ChangeFillRectSelection(toolbarItem.Name == "ShapeFill" ? true : false);
						isIconSelected = false;
					}
					break;
			}
		}
		/// <summary>
		/// Text opens its property panel with Delete disabled, because no annotation is selected
		/// yet. Panel items close their siblings and toggle their own sub-toolbar. Alignment and
		/// font items update the selected annotation and move the selection mark. Bold and Italic
		/// toggle independently.
		/// </summary>
		void OnTextToolbarItemTapped(SfToolbarItem? toolbarItem, bool haveSubToolbar, ref bool isToolbarItemSelected, ref bool isIconSelected)
		{
			if (this.toolbarActions == null)
				return;
			switch (toolbarItem.Name)
			{
				case "Text":
					if (haveSubToolbar)
					{
						if (!ToolbarHelper.IsIconSelected(toolbarItem))
						{
							this.SetMainToolbarVisibility();
							this.ShowToolbar(toolbarItem);
							this.EnableDeleteButton(isEnabled: false);
						}
						else
						{
							this.HideToolbar(toolbarItem);
							this.ResetSelectedToolbarItem();
						}
					}
					break;
				case "AddText":
					if (haveSubToolbar)
					{
						ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					// Starts a new text annotation with empty content.
					toolbarActions.AddText(string.Empty, null);
					break;
				case "FontFamily":
				case "TextAlignment":
				case "FontAttributes":
				case "TextColor":
					if (haveSubToolbar)
					{
						if (!ToolbarHelper.IsIconSelected(toolbarItem))
						{
							this.HideSubToolbars("Text", toolbarItem.Name);
							this.ShowToolbar(toolbarItem);
							isToolbarItemSelected = true;
						}
						else
						{
							this.HideToolbar(toolbarItem);
							this.ResetSelectedToolbarItem();
						}
					}
					break;
				case "TextBackground":
					if (haveSubToolbar)
					{
						this.HideSubToolbars("Text", toolbarItem.Name);
						if (!ToolbarHelper.IsIconSelected(toolbarItem))
						{
							this.ShowToolbar(toolbarItem);
							isToolbarItemSelected = true;
						}
						else
						{
							this.HideToolbar(toolbarItem);
							this.ResetSelectedToolbarItem();
						}
					}
					break;
				case "Start":
					if (haveSubToolbar)
					{
						ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					UpdateSelectedAnnotationProperty(ImageEditorTextSettings.TextAlignmentProperty.PropertyName, TextAlignment.Start);
					SetTextAlignmentSelection(toolbarItem.Name);
					break;
				case "Center":
					if (haveSubToolbar)
					{
						ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					UpdateSelectedAnnotationProperty(ImageEditorTextSettings.TextAlignmentProperty.PropertyName, TextAlignment.Center);
					SetTextAlignmentSelection(toolbarItem.Name);
					break;
				case "End":
					if (haveSubToolbar)
					{
						ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					UpdateSelectedAnnotationProperty(ImageEditorTextSettings.TextAlignmentProperty.PropertyName, TextAlignment.End);
					SetTextAlignmentSelection(toolbarItem.Name);
					break;
				case "Handlee":
				case "KaushanScript":
				case "DefaultText":
				case "PinyonScript":
				case "Boogaloo":
					if (haveSubToolbar)
					{
						ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					UpdateSelectedAnnotationProperty(ImageEditorTextStyle.FontFamilyProperty.PropertyName, toolbarItem.Name);
					FontFamilySelection(toolbarItem.Name);
					break;
				case "Bold":
				case "Italic":
					if (haveSubToolbar)
					{
						ShowSubToolbar(toolbarItem, out isToolbarItemSelected);
						return;
					}
					OnTextFontAttributeTapped(toolbarItem);
					isIconSelected = false;
					break;
			}
		}
		/// <summary>
		/// Pen starts a pen annotation. Its thickness and color items work like the shape ones but
		/// close sibling panels opened from the Pen toolbar.
		/// </summary>
		void OnPenToolbarItemTapped(SfToolbarItem? toolbarItem, bool haveSubToolbar, ref bool isToolbarItemSelected)
		{
			if (this.toolbarActions == null)
				return;
			switch (toolbarItem.Name)
			{
				case "Pen":
					toolbarActions.AddShape(AnnotationShape.Pen);
					break;
				case "PenStrokeThickness":
					if (haveSubToolbar)
					{
						if (!ToolbarHelper.IsIconSelected(toolbarItem))
						{
							this.HideSubToolbars("Pen", toolbarItem.Name);
							this.OnStrokeThicknessTapped(toolbarItem.Name);
							ShowToolbar(toolbarItem);
							isToolbarItemSelected = true;
						}
						else
						{
							this.HideToolbar(toolbarItem);
							this.ResetSelectedToolbarItem();
						}
					}
					break;
				case "PenStrokeColor":
					if (haveSubToolbar)
					{
						if (!ToolbarHelper.IsIconSelected(toolbarItem))
						{
							this.HideSubToolbars("Pen", toolbarItem.Name);
							this.ShowToolbar(toolbarItem);
							isToolbarItemSelected = true;
						}
						else
						{
							this.HideToolbar(toolbarItem);
							this.ResetSelectedToolbarItem();
						}
					}
					break;
			}
		}
		/// <summary>
		/// Toggles the item's sub-toolbar. The out value is true only when the panel was opened, so
		/// the icon stays selected only while its panel is visible.
		/// </summary>
		void ShowSubToolbar(SfToolbarItem? toolbarItem, out bool isToolbarItemSelected)
		{
			if (!ToolbarHelper.IsIconSelected(toolbarItem))
			{
				ShowToolbar(toolbarItem);
				isToolbarItemSelected = true;
			}
			else
			{
				this.HideToolbar(toolbarItem);
				this.ResetSelectedToolbarItem();
				isToolbarItemSelected = false;
			}
		}

		/// <summary>
		/// Opacity icons toggle their own IsSelected and panel. When opened with an annotation
		/// selected, the slider in the toolbar named after the icon starts at the text color's
		/// alpha for TextColorOpacity, and at the settings' Opacity otherwise.
		/// </summary>
		void OnOpacityIconTapped(SfToolbarItem item)
		{
			if (item.View == null || item.View is not IconToolBarItem icon)
				return;
			if (icon.IsSelected)
			{
				icon.IsSelected = false;
				this.HideToolbar(item);
			}
			else
			{
				icon.IsSelected = true;
				this.ShowToolbar(item);
				if (this.selectedAnnotationSettings == null)
					return;
				var slider = ToolbarHelper.GetSliderToolbar(this.GetToolbar(item.Name), null);
				if (slider != null)
				{
					if (item.Name == "TextColorOpacity")
					{
						var opacity = ((ImageEditorTextSettings)this.selectedAnnotationSettings).TextStyle.TextColor.Alpha;
						slider.Slider.Value = opacity;
					}
					else
						slider.Slider.Value = this.selectedAnnotationSettings.Opacity;
				}
			}
		}

		/// <summary>
		/// Toggles only the tapped icon, then combines the state of both. For example, with Bold
		/// already selected, tapping Italic sends Bold | Italic. With neither selected,
		/// GetValueOrDefault sends FontAttributes.None.
		/// </summary>
		void OnTextFontAttributeTapped(SfToolbarItem? item)
		{
			var fontAttributesSfToolbar = GetToolbar("FontAttributes");
			if (fontAttributesSfToolbar == null || fontAttributesSfToolbar.Items == null)
				return;

			FontAttributes? fontAttributes = default;
			foreach (var toolItem in fontAttributesSfToolbar.Items.OfType<SfToolbarItem>())
			{
				if (toolItem.View != null  && toolItem.View is IconToolBarItem child)
				{
					if (toolItem.Name == "Bold")
					{
						child.IsSelected = toolItem.Name == item.Name ? !child.IsSelected : child.IsSelected;
						if (child.IsSelected)
							fontAttributes = FontAttributes.Bold;
					}
					else if (toolItem.Name == "Italic")
					{
						child.IsSelected = toolItem.Name == item.Name ? !child.IsSelected : child.IsSelected;
						if (child.IsSelected)
							fontAttributes = fontAttributes.HasValue ? fontAttributes | FontAttributes.Italic : FontAttributes.Italic;
					}
				}
			}

			UpdateSelectedAnnotationProperty(ImageEditorTextStyle.FontAttributesProperty.PropertyName, fontAttributes.GetValueOrDefault());
		}

		/// <summary>
		/// Sets the slider to the shape's current thickness. Its maximum is 10 for polygons and
		/// polylines and 20 otherwise. The slider belongs to the toolbar named after the tapped
		/// item.
		/// </summary>
		void OnStrokeThicknessTapped(string toolName)
		{
			if (this.selectedAnnotationSettings == null || this.selectedAnnotationSettings is not ImageEditorShapeSettings shapeSettings)
				return;
			var slider = ToolbarHelper.GetSliderToolbar(this.GetToolbar(toolName), null);
			if (slider != null)
			{
				slider.Slider.Value = shapeSettings.StrokeThickness;
				if (this.selectedShape != null && (this.selectedShape.AnnotationShape == Syncfusion.Maui.ImageEditor.AnnotationShape.Polygon ||
					this.selectedShape.AnnotationShape == Syncfusion.Maui.ImageEditor.AnnotationShape.Polyline))
				{
					slider.Slider.Maximum = 10;
				}
				else
				{
					slider.Slider.Maximum = 20;
				}
			}
		}

		/// <summary>
		/// Ensures the effects panel exists, then starts or toggles an effect. Tapping the effect
		/// whose slider is already visible hides it and returns false. Minimum is set to -1 before
		/// the stored value is restored, so a negative value such as a brightness of -0.4 is not
		/// clamped by a minimum of 0 left from blur. Blur, opacity and sharpen then use a minimum
		/// of 0.
		/// </summary>
		bool ApplyEffect(SfToolbarItem? item)
		{
			this.CreateSubToolbarsItemView(item);
			var sliderToolbar = this.GetToolbar("EffectsSlider");
			var slider = ToolbarHelper.GetSliderToolbar(sliderToolbar, null);
			if (sliderToolbar == null || slider == null)
				return false;
			var effect = ToolbarHelper.GetEffect(item.Name);
			headerActions?.ShowTickView(true);
			if (this.toolbarActions != null)
				this.toolbarActions.HasUnsavedEdits = true;
			if (this.selectedEffect == effect && sliderToolbar.IsVisible == true)
			{
				SetToolbarVisibility(sliderToolbar, false);
				this.ResetSelectedToolbarItem();
				return false;
			}
			else
				this.selectedEffect = effect;
			slider.Text = SfImageEditorResources.GetLocalizedString(item.Name);
			slider.Slider.Minimum = -1;
			slider.Slider.Value = this.GetEffectValue();
			this.toolbarActions?.StartEffect();
			this.canApplyEffect = true;
			if (selectedEffect == ImageEffect.Blur ||
				selectedEffect == ImageEffect.Opacity ||
				selectedEffect == ImageEffect.Sharpen)
			{
				slider.Slider.Minimum = 0;
			}
			if (!sliderToolbar.IsVisible)
				ShowToolbar(item);
			return true;
		}

		/// <summary>
		/// Sub-toolbar views are built lazily. A null ToolbarView marks a sub-toolbar that has not
		/// been built yet, so each one is built on its first show.
		/// </summary>
		void CreateSubToolbarsItemView(SfToolbarItem item)
		{
			var toolbarItem = GetImageToolbarItem(item);
			var iconColor = imageEditorInfo.ToolbarSettings.IconColor;
			var disabledColor = imageEditorInfo.ToolbarSettings.DisabledColor;
			if (toolbarItem != null && toolbarItem.SubToolbars != null)
			{
				foreach (var subToolbar in toolbarItem.SubToolbars)
				{
					if (subToolbar.ToolbarView == null)
						CreateSubToolbarIteams(iconColor, disabledColor, toolbarItem, subToolbar);
				}
			}
		}

		void ResetSelectedToolbarItem()
		{
			if (this.toolbarItem != null && this.toolbarItem.View != null)
			{
				if (this.toolbarItem.View is IconToolBarItem iconToolbarItem)
					iconToolbarItem.IsSelected = false;
			}
			this.toolbarItem = null;
		}

		/// <summary>
		/// Fill options are shown only for rectangles, circles and polygons; other shapes can only
		/// be stroked.
		/// </summary>
		void ShowFilledToolbar()
		{
			if (this.selectedShape != null && (this.selectedShape.AnnotationShape == Syncfusion.Maui.ImageEditor.AnnotationShape.Rectangle ||
				this.selectedShape.AnnotationShape == Syncfusion.Maui.ImageEditor.AnnotationShape.Circle ||
				this.selectedShape.AnnotationShape == Syncfusion.Maui.ImageEditor.AnnotationShape.Polygon))
			{

				EnableFilledItem(true);
			}
			else
			{
				EnableFilledItem(false);
			}

		}
		/// <summary>
		/// Acts only when the fill item, the stroke item and the separator all have views, so the
		/// three are always shown or hidden together.
		/// </summary>
		void EnableFilledItem(bool enabled)
		{
			var shapeStrokeColorToolbar = GetToolbar("ShapeStrokeColor");
			if (shapeStrokeColorToolbar == null)
				return;
			var fillItem = shapeStrokeColorToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeFill");
			var strokeItem = shapeStrokeColorToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeStroke");
			var separator = shapeStrokeColorToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "Separator");
			if (fillItem?.View != null && strokeItem?.View != null && separator?.View != null)
			{
				SetToolbarItemVisibility(fillItem, enabled);
				SetToolbarItemVisibility(strokeItem, enabled);
				SetToolbarItemVisibility(separator, enabled);
			}
        }

		/// <summary>
		/// Recolors the fill and stroke icons to the annotation color; the stroke icon is skipped
		/// when the fill icon is missing.
		/// </summary>
		void ChangeFillRectColor(Color iconColor)
		{
			var shapeStrokeColorToolbar = GetToolbar("ShapeStrokeColor");
			if (shapeStrokeColorToolbar == null)
				return;
			var fillItem = shapeStrokeColorToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeFill");
			var strokeItem = shapeStrokeColorToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeStroke");
			if (fillItem == null || fillItem.View == null || fillItem.View is not IconToolBarItem fillIcon)
				return;
			fillIcon.IconColor = iconColor;
			if (strokeItem == null || strokeItem.View == null || strokeItem.View is not IconToolBarItem strokeIcon)
				return;
			strokeIcon.IconColor = iconColor;
		}
		void UpdateTextIconRectColor(Color color, string toolbarName = null)
		{
			var toolbar = GetToolbar("Text");
			if (toolbar == null)
				return;
			var select = toolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == toolbarName);

			if (select != null && select.View is IconToolBarItem icon)
			{
				icon.SetSelectedColor(color);
			}
		}
		/// <summary>
		/// Marks fill or stroke as the chosen mode, enables stroke thickness only for unfilled
		/// shapes, and, when a color is given, selects the matching swatch.
		/// </summary>
		void ChangeFillRectSelection(bool selected, Color? iconColor = null)
		{
			var shapeStrokeColorToolbar = GetToolbar("ShapeStrokeColor");
			if (shapeStrokeColorToolbar == null)
				return;
			var fillItem = shapeStrokeColorToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeFill");
			if (fillItem?.View is IconToolBarItem fillIcon)
				fillIcon.IsSelected = selected;
            var strokeItem = shapeStrokeColorToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(x => x.Name == "ShapeStroke");
            if (strokeItem?.View is IconToolBarItem strokeIcon)
				strokeIcon.IsSelected = !selected;
			EnableStrokeThicknessItem(!selected);
            if (iconColor == null)
				return;
            ChangeStrokeColor(iconColor, "ShapeStrokeColor");
        }

		/// <summary>
		/// Selects the swatch whose color equals the given color after GetColorWithAlpha
		/// normalisation; opacity items are left alone. It then updates the color bar under the
		/// Text toolbar's TextColor or TextBackground icon from the selected text settings. The
		/// background combines the brush color with the settings' Opacity.
		/// </summary>
		void ChangeStrokeColor(Color color, string toolBarName)
		{
			var toolbar = GetToolbar(toolBarName);
			if (toolbar == null || toolbar.Items == null)
				return;
			color = ImageHelper.GetColorWithAlpha(color);
			foreach (var item in toolbar.Items.OfType<SfToolbarItem>())
			{
				if (item.View == null)
					continue;
				if (item.View is IconToolBarItem icon && icon.IsColorIcon)
				{
					if (icon.IconColor.Equals(color) && item.Name.Contains("Opacity") == false)
						icon.IsSelected = true;
					else if (item.Name.Contains("Opacity") == false)
						icon.IsSelected = false;
				}
			}
			var textToolbar = GetToolbar("Text");
			if (textToolbar == null)
				return;
			var select = textToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == toolBarName);
			if (select != null && select.View is IconToolBarItem icon1)
			{
				var textSettings = this.selectedAnnotationSettings as ImageEditorTextSettings;
				if (textSettings != null)
				{
					Color selectedColor = null;
					if (toolBarName == "TextColor")
						selectedColor = textSettings.TextStyle.TextColor;
					else
                    {
						selectedColor = ImageHelper.GetColorWithAlpha(ImageHelper.BrushToColorConverter(textSettings.Background), textSettings.Opacity);
                    }
                    icon1.SetSelectedColor(selectedColor);
				}
			}
		}

		/// <summary>
		/// A null or empty family name selects DefaultText.
		/// </summary>
		void FontFamilySelection(string? name)
		{
			var fontFamilySfToolbar = GetToolbar("FontFamily");
			if (fontFamilySfToolbar == null || fontFamilySfToolbar.Items == null)
				return;

			foreach (var toolItem in fontFamilySfToolbar.Items.OfType<SfToolbarItem>())
			{
				if (toolItem.View != null && toolItem.View is IconToolBarItem child)
				{
					if (toolItem.Name == name || (string.IsNullOrEmpty(name) && toolItem.Name == "DefaultText"))
					{
						child.IsSelected = true;
					}
					else
					{
						child.IsSelected = false;
					}
				}
			}
		}
		void SetTextAlignmentSelection(string? name)
		{
			var textAlignSfToolbar = GetToolbar("TextAlignment");
			if (textAlignSfToolbar == null || textAlignSfToolbar.Items == null)
				return;

			foreach (var toolItem in textAlignSfToolbar.Items.OfType<SfToolbarItem>())
			{
				if (toolItem.View != null && toolItem.View is IconToolBarItem child)
				{
					if (toolItem.Name == name)
					{
						child.IsSelected = true;
					}
					else
					{
						child.IsSelected = false;
					}
				}
			}
		}
		/// <summary>
		/// Each flag is read independently, so Bold | Italic selects both icons and None selects
		/// neither.
		/// </summary>
		void FontAttributesSelection(FontAttributes? fontAttributes = default(FontAttributes))
		{
			var fontAttributesSfToolbar = GetToolbar("FontAttributes");
			if (fontAttributesSfToolbar == null || fontAttributesSfToolbar.Items == null)
				return;

			foreach (var toolItem in fontAttributesSfToolbar.Items.OfType<SfToolbarItem>())
			{
				if (toolItem.View != null && toolItem.View is IconToolBarItem child)
				{
					if (toolItem.Name == "Bold")
					{
						child.IsSelected = (fontAttributes.HasValue && fontAttributes.Value.HasFlag(FontAttributes.Bold)) ? true : false;
					}
					else if (toolItem.Name == "Italic")
					{
						child.IsSelected = (fontAttributes.HasValue && fontAttributes.Value.HasFlag(FontAttributes.Italic)) ? true : false;
					}

				}
			}
		}
		void EnableStrokeThicknessItem(bool enabled)
		{
			var shapeStrokeThicknessToolbarItem = GetToolbarItem("ShapeStrokeThickness");
			if (shapeStrokeThicknessToolbarItem != null)
				SetToolbarItemEnableState(shapeStrokeThicknessToolbarItem, enabled);
		}

		/// <summary>
		/// Applies a tapped swatch to the selected annotation. Shapes update Color and recolor the
		/// fill icons, using the pen or the shape color toolbar. Text uses the open panel's name to
		/// choose between text color and background, and keeps the existing alpha: the settings'
		/// Opacity for the background and the text color's alpha for the color. The swatch
		/// comparison normalises alpha, and transparent opacity icons are excluded.
		/// </summary>
		void SetAnnotationColor(SfToolbarItem? item)
		{
			var imageEditorItem = GetImageToolbarItem(item);
			var selectedColor = imageEditorItem?.Color;
			if (imageEditorItem == null || selectedColor == null)
				return;
			SfToolbar? toolbar = null;
			string propertyName = string.Empty;
			if (selectedAnnotationSettings is ImageEditorShapeSettings shapeSettings)
			{
				if (selectedShape?.AnnotationShape != Syncfusion.Maui.ImageEditor.AnnotationShape.Pen)
					toolbar = GetToolbar("ShapeStrokeColor");
				else
					toolbar = GetToolbar("PenStrokeColor");
				propertyName = ImageEditorShapeSettings.ColorProperty.PropertyName;
				ChangeFillRectColor(selectedColor);
			}
			else if (selectedAnnotationSettings is ImageEditorTextSettings textSettings)
			{
				// Without an open text panel there is no way to tell whether the color or the
				// background is being edited, so nothing is changed.
				if (this.toolbarItem == null)
					return;
				toolbar = GetToolbar(this.toolbarItem.Name);
                double alpha;
                if (this.toolbarItem?.Name == "TextBackground")
				{
					propertyName = ImageEditorTextSettings.BackgroundProperty.PropertyName;
                    alpha = textSettings.Opacity;
                }
				else
				{
					propertyName = ImageEditorTextStyle.TextColorProperty.PropertyName;
                    alpha = textSettings.TextStyle.TextColor.Alpha;
                }
                selectedColor = ImageHelper.GetColorWithAlpha(selectedColor, alpha);
                UpdateTextIconRectColor(selectedColor, this.toolbarItem?.Name);
			}
			this.UpdateSelectedAnnotationProperty(propertyName, selectedColor);
			selectedColor = ImageHelper.GetColorWithAlpha(selectedColor);
			if (toolbar != null && toolbar.Items != null)
			{
				foreach (var toolbarItem in toolbar.Items.OfType<SfToolbarItem>())
				{
					if (toolbarItem.View is IconToolBarItem child && child.IsColorIcon && child.IconColor != Colors.Transparent)
					{
						child.IsSelected = child.IconColor.Equals(selectedColor) ? true : false;
					}
				}
			}
		}
		/// <summary>
		/// Has no effect when no annotation is selected.
		/// </summary>
		void UpdateSelectedAnnotationProperty(string propertyName, object value)
		{
			if (this.selectedShape != null)
				this.selectedShape.UpdateAnnotationSettingsChange(propertyName, value);
		}

		/// <summary>
		/// Identifies the slider by checking which named toolbar contains the sender. Effect values
		/// are always stored but applied only while canApplyEffect is set. The text color opacity
		/// replaces the alpha of the current text color. The text background opacity sets the
		/// annotation's Opacity and recolors the background bar.
		/// </summary>
		void OnSliderValueChanged(object? sender, SliderValueChangedEventArgs e)
		{
			if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("ShapeStrokeThickness"), sender as SfSlider) != null ||
				ToolbarHelper.GetSliderToolbar(this.GetToolbar("PenStrokeThickness"), sender as SfSlider) != null)
				this.UpdateSelectedAnnotationProperty(ImageEditorShapeSettings.StrokeThicknessProperty.PropertyName, e.NewValue);
			else if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("EffectsSlider"), sender as SfSlider) != null)
            {
				if (this.canApplyEffect)
					toolbarActions?.ApplyEffect(this.selectedEffect, e.NewValue);
				if (this.effectValue != null && this.effectValue.ContainsKey(this.selectedEffect))
					this.effectValue[this.selectedEffect] = e.NewValue;
			}
			else if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("ShapeStrokeOpacity"), sender as SfSlider) != null ||
				ToolbarHelper.GetSliderToolbar(this.GetToolbar("PenStrokeOpacity"), sender as SfSlider) != null)
			{
				this.UpdateSelectedAnnotationProperty(ImageEditorAnnotationSettings.OpacityProperty.PropertyName, e.NewValue);
			}
			else if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("TextColorOpacity"), sender as SfSlider) != null)
			{
				if (this.selectedAnnotationSettings is ImageEditorTextSettings textSettings)
				{
					var color = ImageHelper.GetColorWithAlpha(textSettings.TextStyle.TextColor, e.NewValue);
					UpdateSelectedAnnotationProperty(ImageEditorTextStyle.TextColorProperty.PropertyName, color);
					var textToolbar = GetToolbar("Text");
					if (textToolbar == null)
						return;
					var icon = textToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "TextColor")?.View as IconToolBarItem;
					if (icon != null)
						icon.SetSelectedColor(color);
				}
			}
			else if (ToolbarHelper.GetSliderToolbar(this.GetToolbar("TextBackgroundOpacity"), sender as SfSlider) != null)
			{
				this.UpdateSelectedAnnotationProperty(ImageEditorAnnotationSettings.OpacityProperty.PropertyName, e.NewValue);
				var textToolbar = GetToolbar("Text");
				if (textToolbar == null)
					return;
				var icon = textToolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "TextBackground")?.View as IconToolBarItem;
				if (icon != null)
				{
					if (this.selectedAnnotationSettings is ImageEditorTextSettings textSettings)
					{
						var color = ImageHelper.GetColorWithAlpha(ImageHelper.BrushToColorConverter(textSettings.Background), e.NewValue);
						icon.SetSelectedColor(color);
					}
				}
			}
			
		}

		/// <summary>
		/// Hides every toolbar, including the main one, and clears the grid definitions; the caller
		/// then opens the toolbar it needs.
		/// </summary>
		void HideAllToolbar()
		{
			foreach (var toolbar in toolbars.Keys)
			{
				SetToolbarVisibility(toolbar, false);
			}
			ResetLayout();
		}

		/// <summary>
		/// Does nothing for grouped layouts, which have no MainToolbar. Otherwise it shows the main
		/// toolbar with its selections cleared, hides every sub-toolbar and resets the grid and
		/// effect state.
		/// </summary>
		void SetMainToolbarVisibility()
		{
			if (!this.toolbars.Keys.Any(i => i.Name == "MainToolbar"))
				return;
			foreach (var toolbar in toolbars.Keys)
			{
				if (toolbar.Name == "MainToolbar")
				{
					ResetItemSelection(toolbar);
					SetToolbarVisibility(toolbar, true);
				}
				else
				{
					SetToolbarVisibility(toolbar, false);
				}
			}
			ResetLayout();
		}

		/// <summary>
		/// Clearing the definitions leaves the children's row and column values in place;
		/// ShowToolbar and HideToolbar rebuild one definition per visible child. Effect values are
		/// reseeded here too, so leaving the effects panel discards the remembered slider
		/// positions.
		/// </summary>
		void ResetLayout()
		{
			this.RowDefinitions.Clear();
			this.ColumnDefinitions.Clear();
			this.selectedEffect = ImageEffect.None;
			this.LoadEffectValues();
			ResetSelectedToolbarItem();
		}

		/// <summary>
		/// When no toolbar has the name but an item does, making it visible opens that item's
		/// sub-toolbars instead. Hiding by an unknown name does nothing.
		/// </summary>
		void SetToolbarVisibility(string name, bool isVisible = true)
		{
			var toolbar = GetToolbar(name);
			if (toolbar != null)
				SetToolbarVisibility(toolbar, isVisible);
			else
			{
				if (isVisible)
				{
					var toolbarItem = GetToolbarItem(name);
					if (toolbarItem != null)
						ShowToolbar(toolbarItem);
				}
			}
		}

		/// <summary>
		/// For every item of the named toolbar that has sub-toolbars, hides those sub-toolbars
		/// except the one named toolbarName, recursing into nested ones and deselecting opacity
		/// icons. Opening one property panel therefore closes its siblings.
		/// </summary>
		void HideSubToolbars(string excludeToolbarName, string toolbarName)
		{
			var toolbar = GetToolbar(excludeToolbarName);
			if (toolbar == null || toolbar.Items == null)
				return;
			foreach (var toolbarItem in toolbar.Items.OfType<SfToolbarItem>())
			{
				var imageToolbarItem = GetImageToolbarItem(toolbarItem);
				if (imageToolbarItem?.SubToolbars != null && imageToolbarItem.SubToolbars.Count > 0)
				{
					HideSubToolbar(toolbarName, imageToolbarItem);
				}
			}
		}
		/// <summary>
		/// HideToolbar passes an empty name, so every nested sub-toolbar whose name is not empty is
		/// hidden.
		/// </summary>
		void HideSubToolbar(string toolbarName, ImageEditorToolbarItem item)
		{
			foreach (var subToolbar in item.SubToolbars)
			{
				if (subToolbar.Name != toolbarName)
				{
					SetToolbarVisibility(subToolbar.ToolbarView, false);
				}
				if (subToolbar.ToolbarItems != null && subToolbar.ToolbarItems.Count > 0)
				{
					foreach (var subItem in subToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>())
					{
						HideSubToolbar(toolbarName, subItem);
						if (subItem.Name.Contains("Opacity"))
						{
							if (subItem.View is IconToolBarItem view)
								view.IsSelected = false;

						}

					}
				}
			}
		}

		/// <summary>
		/// Opens the tapped item's sub-toolbars beside its toolbar in the grid. With
		/// SubToolbarOverlay the parent is hidden and the sub-toolbars take its slot; otherwise
		/// they start one step after it. At Position Start they follow the parent. At End they take
		/// the first slots, and every visible child is pushed back by their count. The row or
		/// column definitions are then rebuilt to match the visible children.
		/// </summary>
		void ShowToolbar(SfToolbarItem? toolBarItem)
		{
			CreateSubToolbarsItemView(toolBarItem);
			var toolbar = this.toolbars.Keys.FirstOrDefault(t => t.Items != null && t.Items.Contains(toolBarItem));
			int row, column;
			// A split sub-toolbar sits in the grid as its custom layout, so the position must be
			// read from the layout.
			if (toolbar != null && customLayouts.ContainsKey(toolbar))
			{
				row = GetRow((BindableObject)customLayouts[toolbar]);
				column = GetColumn((BindableObject)customLayouts[toolbar]);
			}
			else
			{
				row = GetRow((BindableObject)toolbar);
				column = GetColumn((BindableObject)toolbar);
			}
			var imageToolbarItem = GetImageToolbarItem(toolBarItem);
			if (toolbar == null || imageToolbarItem == null)
				return;
			var visibleChildren = this.Children.Where(c => ((View)c).IsVisible).ToList();
			// For example, a stored row of 2 with only one visible child is treated as row 0.
			if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal && row > 0 && visibleChildren.Count <= row)
			{
				//This condition handles when the toolbar is not added in the layout as a child
				row = 0;
			}
			else if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Vertical && column > 0 && visibleChildren.Count <= column)
			{
				//This condition is handles when the toolbar is not added in the layout as a child
				column = 0;
			}
			int rowIndex = row;
			int colIndex = column;
			if (imageToolbarItem.SubToolbarOverlay)
				SetToolbarVisibility(toolbar, isVisible: false);
			else
			{
				rowIndex = rowIndex + 1;
				colIndex = colIndex + 1;
			}				
			if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
			{
				// Sub-toolbars span every group column, so they stretch under all groups;
				// Math.Max(1, ...) covers definitions that ResetLayout has cleared.
				var columnCount = Math.Max(1, this.ColumnDefinitions.Count);
				if (this.imageEditorToolbar.Position == ToolbarPosition.Start)
				{
					foreach (var item in imageToolbarItem.SubToolbars)
					{
						Grid.SetRow(item.ToolbarView, rowIndex);
						Grid.SetColumn(item.ToolbarView, 0);
						Grid.SetColumnSpan(item.ToolbarView, columnCount);
						rowIndex++;
					}
				}
				else
				{
					// For example, horizontal at End with the main toolbar in row 0 and two
					// non-overlay sub-toolbars: the sub-toolbars take rows 0 and 1 and the main
					// toolbar moves to row 2. The new sub-toolbars are still hidden at this point,
					// so only the views already visible are shifted.
					var index = 0;
					foreach (var item in imageToolbarItem.SubToolbars)
					{
						Grid.SetRow(item.ToolbarView, index);
						Grid.SetColumn(item.ToolbarView, 0);
						Grid.SetColumnSpan(item.ToolbarView, columnCount);
						index++;
					}
					visibleChildren = this.Children.Where(c => ((View)c).IsVisible).ToList();
					foreach (var item in visibleChildren)
					{
						Grid.SetRow((BindableObject)item, Grid.GetRow((BindableObject)item) + index);
					}

				}
			}
			else
			{
				var rowcount = Math.Max(1, this.RowDefinitions.Count);
				if (this.imageEditorToolbar.Position == ToolbarPosition.Start)
				{
					foreach (var item in imageToolbarItem.SubToolbars)
					{
						Grid.SetRow(item.ToolbarView, 0);
						Grid.SetColumn(item.ToolbarView, colIndex);
						Grid.SetRowSpan(item.ToolbarView, rowcount);
						colIndex++;
					}
				}
				else
				{
					var index = 0;
					foreach (var item in imageToolbarItem.SubToolbars)
					{
						Grid.SetRow(item.ToolbarView, 0);
						Grid.SetColumn(item.ToolbarView, index);
						Grid.SetRowSpan(item.ToolbarView, rowcount);
						index++;
					}
					visibleChildren = this.Children.Where(c => ((View)c).IsVisible).ToList();
					foreach (var item in visibleChildren)
					{
						Grid.SetColumn((BindableObject)item, Grid.GetColumn((BindableObject)item) + index);
					}
				}

			}
			foreach (var item in imageToolbarItem.SubToolbars)
			{
				SetToolbarVisibility(item.ToolbarView, true);
			}
			// One definition per visible child, for example 3 rows after the two sub-toolbars in
			// the example above are shown.
			var visibleView = this.Children.Where(c => ((View)c).IsVisible)!.Count();
			if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
			{
				if (visibleView != RowDefinitions.Count)
				{
					RowDefinitions.Clear();
					for (int i = 0; i < visibleView; i++)
					{
						RowDefinitions.Add(new RowDefinition());
					}
				}
			}
			else
			{
				if (visibleView != ColumnDefinitions.Count)
				{
					ColumnDefinitions.Clear();
					for (int i = 0; i < visibleView; i++)
					{
						ColumnDefinitions.Add(new ColumnDefinition());
					}
				}
			}
		}

		/// <summary>
		/// For a split sub-toolbar, toggles the custom layout and keeps the unplaced key toolbar in
		/// step. For SfToolbars, the state is also mirrored onto their description. Other views
		/// only change IsVisible.
		/// </summary>
		void SetToolbarVisibility(View? view, bool isVisible)
		{
			if (view == null)
				return;
			if (this.customLayouts != null && view is SfToolbar toolbar && this.customLayouts.ContainsKey(toolbar))
			{
				this.customLayouts.TryGetValue(toolbar, out var customLayout);
				if (customLayout != null)
				{
					customLayout.IsVisible = isVisible;
					SetToolbarViewVisibility(toolbar, null, isVisible);
				}
			}
			else if (view is SfToolbar sftoolbar)
				SetToolbarViewVisibility(sftoolbar, null, isVisible);
			else
				view.IsVisible = isVisible;
		}

		/// <summary>
		/// The reverse of ShowToolbar: it restores an overlaid parent, hides every nested
		/// sub-toolbar, shifts the remaining visible children back by the sub-toolbar count when
		/// Position is End (never below 0), rebuilds the definitions and deselects the item's icon.
		/// </summary>
		void HideToolbar(SfToolbarItem? item)
		{
			var toolbarItem = item;
			var toolbar = this.toolbars.Keys.FirstOrDefault(t => t.Items != null && t.Items.Contains(toolbarItem));
			int row = GetRow((BindableObject)toolbar);
			int column = GetColumn((BindableObject)toolbar);
			var imageToolbarItem = GetImageToolbarItem(toolbarItem);
			if (toolbar == null || imageToolbarItem == null)
				return;
			var rowIndex = row;
			var colIndex = column;
			if (imageToolbarItem.SubToolbarOverlay)
				SetToolbarVisibility(toolbar, isVisible: true);
			else
			{
				rowIndex = rowIndex - 1;
				colIndex = colIndex - 1;
			}
			foreach (var subToolbar in imageToolbarItem.SubToolbars)
			{
				SetToolbarVisibility(subToolbar.ToolbarView, false);
				if (subToolbar.ToolbarItems != null && subToolbar.ToolbarItems.Count > 0)
				{
					foreach (var subItem in subToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>())
					{
						HideSubToolbar(string.Empty, subItem);
					}
				}
			}
			var length = this.Children.Where(c => ((View)c).IsVisible).ToList();
			if (this.imageEditorToolbar.Position == ToolbarPosition.End)
			{
				foreach (var cView in length)
				{
					if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
						Grid.SetRow((BindableObject)cView, Math.Max(0, Grid.GetRow((BindableObject)cView) - imageToolbarItem.SubToolbars.Count));
					else
						Grid.SetColumn((BindableObject)cView, Math.Max(0, Grid.GetColumn((BindableObject)cView) - imageToolbarItem.SubToolbars.Count));
				}
			}
			if (this.imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal)
			{
				if (length.Count != RowDefinitions.Count)
				{
					RowDefinitions.Clear();
					for (int i = 0; i < length.Count; i++)
					{
						RowDefinitions.Add(new RowDefinition());
					}
				}
			}
			else
			{
				if (length.Count != ColumnDefinitions.Count)
				{
					ColumnDefinitions.Clear();
					for (int i = 0; i < length.Count; i++)
					{
						ColumnDefinitions.Add(new ColumnDefinition());
					}
				}
			}

			if (GetToolbarItem(imageToolbarItem.Name)?.View is IconToolBarItem iconToolbarItem)
				iconToolbarItem.IsSelected = false;
		}
		/// <summary>
		/// Also hides the tooltip and clears the keyboard highlight, so pointer and keyboard
		/// feedback never show at the same time.
		/// </summary>
		void RemoveHover()
		{
			this.imageEditorInfo.HideTooltip();
			if (this.hoveredToolbarItem != null)
			{
				this.hoveredToolbarItem.IsHovered = false;
				this.hoveredToolbarItem = null;
			}
			ToolbarHelper.SetIconKeyboardState(keyboardItem, isKeyBoardSelected: false);
		}

		void RemoveRippleEffect()
		{
			if (this.rippleAppliedItem != null)
			{
				this.rippleAppliedItem.RemoveEffect();
				this.rippleAppliedItem = null;
			}
		}

		/// <summary>
		/// Each touch event first clears the previous hover and tooltip. On an icon, the ripple
		/// moves to it if it is enabled. Enter and move hover it and show its tooltip, while
		/// disabled icons only get the tooltip. Press hovers an enabled icon and exit clears the
		/// hover. Non-icon views such as sliders only show tooltips. Other cases remove the ripple.
		/// </summary>
		void OnToolbarItemTouchInteraction(object? sender, ToolbarItemTouchInteractionEventArgs args)
		{
			this.RemoveHover();
			if (args.ToolbarItem != null && args.ToolbarItem.View != null &&
				args.ToolbarItem.View is IconToolBarItem iconToolbarItem)
			{
				if (this.rippleAppliedItem != null && iconToolbarItem != this.rippleAppliedItem)
				{
					this.rippleAppliedItem.RemoveEffect();
				}
				if (iconToolbarItem.IsEnabled)
					this.rippleAppliedItem = iconToolbarItem.ApplyEffect(args);
				if (args.PointerActions == ToolbarItemPointerActions.Entered || args.PointerActions == ToolbarItemPointerActions.PointerMoved)
				{
					if (iconToolbarItem.IsEnabled)
					{
						iconToolbarItem.IsHovered = true;
						this.hoveredToolbarItem = iconToolbarItem;
					}
					this.ShowTooltip(args.ToolbarItem, args.ToolbarItem.Name);
				}
				else if (args.PointerActions == ToolbarItemPointerActions.Pressed
					&& iconToolbarItem.IsEnabled)
				{
					iconToolbarItem.IsHovered = true;
					this.hoveredToolbarItem = iconToolbarItem;
				}
				else if (args.PointerActions == ToolbarItemPointerActions.Exited)
					iconToolbarItem.IsHovered = false;
				return;
			}
			else if (args.ToolbarItem != null && args.ToolbarItem.View != null)
			{
				if (args.PointerActions == ToolbarItemPointerActions.Entered || args.PointerActions == ToolbarItemPointerActions.PointerMoved)
				{
					ShowTooltip(args.ToolbarItem, args.ToolbarItem.Name);
					return;
				}
			}
			this.RemoveRippleEffect();
		}

		/// <summary>
		/// Positions the tooltip over the icon in this layout's coordinates. At Start it opens
		/// below a horizontal toolbar (against 80% of the icon height) or right of a vertical one;
		/// at End it opens above or to the left. The scroll offset is subtracted when the icon's
		/// toolbar scrolls. The item name is used as text when the helper has none.
		/// </summary>
		void ShowTooltip(SfToolbarItem? toolbarItem, string? toolbarItemName)
		{
			var imageToolbarItem = this.GetImageToolbarItem(toolbarItem);
			if (imageToolbarItem == null || !imageToolbarItem.ShowTooltip || toolbarItem.View == null)
				return;
			View? view = toolbarItem.View;
			double x = 0;
			double y = 0;
			this.GetIconPosition(view, ref x, ref y);
			var text = ToolbarHelper.GetTooltipText(toolbarItemName?? string.Empty);
			if (string.IsNullOrEmpty(text))
				text = toolbarItemName;
			bool isToolbarHorizontal = imageEditorToolbar.Orientation == ToolbarOrientation.Horizontal;
            TooltipPosition position;
			Rect bounds;
            if (imageEditorToolbar.Position == ToolbarPosition.Start)
			{
				bounds = new Rect()
				{
					X = x,
					Y = y,
					Width = view.Width,
					Height = isToolbarHorizontal ? view.Height * 0.8 : view.Height,
				};
				position = isToolbarHorizontal ? TooltipPosition.Bottom : TooltipPosition.Right;
            }
			else
			{
				bounds = new Rect()
				{
					X = x,
					Y = y,
					Width = view.Width,
					Height = view.Height,
				};
				position = isToolbarHorizontal ? TooltipPosition.Top : TooltipPosition.Left;
            }
			if (view.Parent.Parent is ScrollView scrollView)
			{
				if (isToolbarHorizontal)
					bounds.X -= scrollView.ScrollX;
				else
					bounds.Y -= scrollView.ScrollY;
			}
			this.imageEditorInfo.ShowTooltip(text, bounds, position);
		}

		/// <summary>
		/// Adds up X and Y while walking the parent chain, up to and including the first
		/// ToolbarLayout or the root. For example, an icon at X 12 in a toolbar at X 0 inside a
		/// layout at X 0 yields 12. SetParentToScrollView is called on an SfToolbarLayout parent
		/// before positions are read.
		/// </summary>
		void GetIconPosition(View view, ref double x, ref double y)
		{
			if (view.Parent != null)
			{
				if (view.Parent is SfToolbarLayout toolbarLayout)
					toolbarLayout.SetParentToScrollView();
			}
			x += view.X;
			y += view.Y;
			if (view is ToolbarLayout || view?.Parent == null)
				return;
			if (view.Parent is View parent)
			{
				GetIconPosition(parent, ref x, ref y);
			}
		}

		void EnableDeleteButton(bool isEnabled)
		{
			var toolbar = GetToolbar("Text");
			if (toolbar == null)
				return;
			var deleteToolbarItem = toolbar.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "Delete");
			SetToolbarItemEnableState(deleteToolbarItem, isEnabled);
		}

		/// <summary>
		/// Returns the first registered toolbar with that name, or null.
		/// </summary>
		SfToolbar? GetToolbar(string name)
		{
			return this.toolbars.Keys.FirstOrDefault(c => c.Name == name);
		}

		/// <summary>
		/// Looks up by item when one is given, otherwise by name through GetToolbarItem. It returns
		/// null when neither matches.
		/// </summary>
		ImageEditorToolbarItem? GetImageToolbarItem(SfToolbarItem? item, string? name = null)
		{
			if (item != null)
			{
				this.toolbarItemsDictionary.TryGetValue(item, out var itemImageEditor);
				return itemImageEditor;
			}
			else if (!string.IsNullOrEmpty(name))
			{
				item = GetToolbarItem(name);
				if (item != null)
					return GetImageToolbarItem(item);
			}
			return null;
		}

		SfToolbarItem? GetToolbarItem(string name)
		{
			return this.toolbarItemsDictionary.Keys.FirstOrDefault(i => i.Name == name);
		}

		/// <summary>
		/// Only a layout with a SaveEdit item reacts. While the tick is shown, every item is hidden
		/// and then SaveEdit is shown, forcing its description visible first so
		/// SetToolbarItemVisibility does not keep it hidden. Clearing the tick restores the items,
		/// except those whose descriptions are hidden.
		/// </summary>
		void SetHeaderIconsVisibility(bool isTickViewVisible)
		{
			var selectedToolbarItem = GetToolbarItem("SaveEdit");
			if (selectedToolbarItem == null)
				return;
			foreach (var toolbar in toolbars.Keys)
			{
				if (toolbar == null || toolbar.Items == null)
					continue;
				foreach (var item in toolbar.Items.OfType<SfToolbarItem>())
				{
					if (item.View != null)
					{
						if (isTickViewVisible)
							SetToolbarItemVisibility(item, false);
						else
							SetToolbarItemVisibility(item, true);
					}
				}
			}
			if (selectedToolbarItem.View != null)
			{
				if (isTickViewVisible)
				{
					var toolbarItem = GetImageToolbarItem(selectedToolbarItem);
					if (toolbarItem != null && !toolbarItem.IsVisible)
						toolbarItem.IsVisible = true;
				}
				SetToolbarItemVisibility(selectedToolbarItem, isTickViewVisible);
			}
		}

		/// <summary>
		/// Chooses the toolbar to clear from the previous annotation: Pen for pen strokes,
		/// ShapeProperty for other shapes and Text otherwise.
		/// </summary>
		void ResetAnnotationSelection()
		{
			if (selectedShape == null)
				return;
			SfToolbar? toolbar;
			if (this.selectedShape?.AnnotationShape == Syncfusion.Maui.ImageEditor.AnnotationShape.Pen)
				toolbar = this.GetToolbar("Pen");
			else if (this.selectedAnnotationSettings is ImageEditorShapeSettings)
				toolbar = this.GetToolbar("ShapeProperty");
			else
				toolbar = this.GetToolbar("Text");
			if (toolbar == null)
				return;
			this.ResetItemSelection(toolbar);
		}

		/// <summary>
		/// Deselects every icon in the toolbar and, recursively, in all sub-toolbars of its items.
		/// </summary>
		void ResetItemSelection(SfToolbar toolbar)
		{
			if (toolbar == null || toolbar.Items == null)
				return;
			foreach (var item in toolbar.Items.OfType<SfToolbarItem>())
			{
				if (item.View != null && item.View is IconToolBarItem icon)
					icon.IsSelected = false;
				var imageItem = GetImageToolbarItem(item);
				if (imageItem?.SubToolbars != null && imageItem.SubToolbars.Count > 0)
					this.UnSelectSubToolbarItems(imageItem);
			}
		}

		void UnSelectSubToolbarItems(ImageEditorToolbarItem item)
		{
			foreach (var subToolbar in item.SubToolbars)
			{
				foreach (var subItem in subToolbar.ToolbarItems.OfType<ImageEditorToolbarItem>())
				{
					if (subItem.View != null && subItem.View is IconToolBarItem icon)
						icon.IsSelected = false;
					if (subItem.SubToolbars != null && subItem.SubToolbars.Count > 0)
						this.UnSelectSubToolbarItems(subItem);
				}
			}
		}

		/// <summary>
		/// Keeps the icon appearance and the description's IsEnabled in step; keyboard navigation
		/// in GetFirstOrLastItem reads the description.
		/// </summary>
		void SetToolbarItemEnableState(SfToolbarItem? toolbarItem, bool isEnabled)
		{
			ToolbarHelper.ChangeToolbarIconState(toolbarItem, isEnabled, this.imageEditorInfo.ToolbarSettings);
			var item = GetImageToolbarItem(toolbarItem);
			if (item != null)
				item.IsEnabled = isEnabled;
		}

		/// <summary>
		/// An item hidden in its description stays hidden whatever visibility is requested.
		/// </summary>
		void SetToolbarItemVisibility(SfToolbarItem toolbarItem, bool isVisible)
		{
			var item = GetImageToolbarItem(toolbarItem);
			if (toolbarItem.View != null && item != null)
				toolbarItem.View.IsVisible = item.IsVisible ? isVisible : false;
		}
		/// <summary>
		/// Mirrors the state onto the description, looked up through toolbars when not given,
		/// unless its ToolbarView is a ToolbarLayout.
		/// </summary>
		void SetToolbarViewVisibility(SfToolbar toolbarView, ImageEditorToolbar? editorToolbar, bool visibility)
		{
			toolbarView.IsVisible = visibility;
			if (editorToolbar == null && this.toolbars.ContainsKey(toolbarView))
				editorToolbar = this.toolbars[toolbarView];
			if (editorToolbar != null && !(editorToolbar.ToolbarView is ToolbarLayout))
				editorToolbar.IsVisible = visibility;
		}

		/// <summary>
		/// Walks all group items as one list, reversed for Shift, skipping separators and hidden or
		/// disabled views; items without a view count as candidates. With no current highlight it
		/// returns the first candidate, otherwise the one after it. keyboardItemFound carries
		/// across groups, so the last item of one group leads to the first of the next, and null is
		/// returned past the end.
		/// </summary>
		ImageEditorToolbarItem? GetKeyboardItemFromGroup(bool isShiftPressed)
		{
			var toolbarItems = this.imageEditorToolbar.ToolbarItems.OfType<ImageEditorToolbarGroupItem>();
			if (isShiftPressed)
				toolbarItems = toolbarItems.Reverse();
			var keyboardItemFound = false;
			ImageEditorToolbarItem? tempKeyboardItem = null;
			foreach (var item in toolbarItems)
			{
				var groupItems = item.Items.GetRange(0, item.Items.Count);
				if (isShiftPressed)
					groupItems.Reverse();
				foreach (var groupItem in groupItems)
				{
					if (groupItem.Name == "Separator")
						continue;
					if (groupItem.View == null || (groupItem.View.IsVisible == true && groupItem.View.IsEnabled == true))
					{
						if (keyboardItem == null)
						{
							tempKeyboardItem = groupItem;
							break;
						}
						else
						{
							if (keyboardItem == groupItem)
								keyboardItemFound = true;
							else if (keyboardItemFound)
							{
								tempKeyboardItem = groupItem;
								break;
							}
						}
					}
				}
				if (tempKeyboardItem != null)
					break;
			}
			return tempKeyboardItem;
		}

		/// <summary>
		/// Returns the item after currentKeyboardItem when view is that item's toolbar or split
		/// layout, and null for other views. When the current item is passed it is cleared through
		/// the ref, so the next visible toolbar supplies its first item through GetFirstOrLastItem.
		/// With no current item, the view's first or last item is returned.
		/// </summary>
		ImageEditorToolbarItem? GetFooterKeyboardItem(Microsoft.Maui.IView view, ref ImageEditorToolbarItem? currentKeyboardItem, bool isShiftPressed)
		{
			var enableNext = false;
			ImageEditorToolbarItem? tempKeyboardItem = null;
			if (currentKeyboardItem == null)
			{
				tempKeyboardItem = this.GetFirstOrLastItem(view, isShiftPressed, tempKeyboardItem);
			}
			else
			{
				var toolbar = this.toolbars.FirstOrDefault(t => t.Key.Items != null && t.Key.Items.OfType<SfToolbarItem>().Any(i => i.View == this.keyboardItem?.View));
				if (view is SfToolbar currentToolbar)
				{
					if (toolbar.Key != currentToolbar)
						return null;
				}
				else
				{
					var customLayout = view as ToolbarCustomLayout;
					if (customLayout != null)
                    {
                        var toolbarKeyValuePair = this.customLayouts.FirstOrDefault(v => v.Value == customLayout);
                        if (toolbar.Key != toolbarKeyValuePair.Key)
                            return null;
                    }
        		}
				var imageEditorToolbar = toolbar.Value;
				if (imageEditorToolbar != null)
				{
					var toolbarItems = imageEditorToolbar.ToolbarItems.GetRange(0, imageEditorToolbar.ToolbarItems.Count);
					if (isShiftPressed)
						toolbarItems.Reverse();
					foreach (ImageEditorToolbarItem item in toolbarItems)
					{
						if (item.Name == "Separator")
							continue;
						if (item.View == null || (item.View.IsVisible && item.View.IsEnabled))
						{
							if (currentKeyboardItem == item)
							{
								currentKeyboardItem = null;
								enableNext = true;
							}
							else if (enableNext)
							{
								tempKeyboardItem = item;
								break;
							}
						}
					}
				}
			}
			return tempKeyboardItem;
		}

		/// <summary>
		/// Chooses the first visible, enabled item, or the last with Shift, using the description's
		/// flags rather than the view's. A split layout is resolved back to its key toolbar first.
		/// </summary>
		ImageEditorToolbarItem? GetFirstOrLastItem(Microsoft.Maui.IView view, bool isShiftPressed, ImageEditorToolbarItem? tempKeyboardItem)
		{

			if (view is SfToolbar currentToolbar)
			{
				if (this.toolbars.ContainsKey(currentToolbar))
				{
					var editorToolbar = this.toolbars[currentToolbar];
					IImageEditorToolbarItem? toolbarItem;
					if (!isShiftPressed)
						toolbarItem = editorToolbar.ToolbarItems.FirstOrDefault(i => i is ImageEditorToolbarItem && i.IsVisible && i.IsEnabled);
					else
						toolbarItem = editorToolbar.ToolbarItems.LastOrDefault(i => i is ImageEditorToolbarItem && i.IsVisible && i.IsEnabled);
					if (toolbarItem is ImageEditorToolbarItem imageEditorToolbarItem)
						tempKeyboardItem = imageEditorToolbarItem;
				}
			}
			else
			{
				var customLayout = view as ToolbarCustomLayout;
				if (customLayout != null && this.customLayouts.ContainsValue(customLayout))
				{
					var toolbar = this.customLayouts.FirstOrDefault(v => v.Value == customLayout).Key;
					if (toolbar != null && this.toolbars.ContainsKey(toolbar))
					{
						var editorToolbar = this.toolbars[toolbar];
						IImageEditorToolbarItem? toolbarItem;
						if (!isShiftPressed)
							toolbarItem = editorToolbar.ToolbarItems.FirstOrDefault(i => i is ImageEditorToolbarItem && i.IsVisible && i.IsEnabled);
						else
							toolbarItem = editorToolbar.ToolbarItems.LastOrDefault(i => i is ImageEditorToolbarItem && i.IsVisible && i.IsEnabled);
						if (toolbarItem is ImageEditorToolbarItem imageEditorToolbarItem)
							tempKeyboardItem = imageEditorToolbarItem;
					}

				}

			}
			return tempKeyboardItem;
		}

		/// <summary>
		/// The ordering by orientation and Shift is left to ToolbarHelper.
		/// </summary>
		List<View>? GetVisibleToolbars(bool isShiftPressed)
		{
			var visibleChildren = this.Children.Where(c => ((View)c).IsVisible).OfType<View>().ToList();
			return ToolbarHelper.ChangeVisibleChildrenOrder(visibleChildren, isShiftPressed, this.imageEditorToolbar.Orientation);
		}

		/// <summary>
		/// Drops the highlight when its toolbar, or that toolbar's split layout, has been hidden,
		/// so navigation restarts from the visible toolbars.
		/// </summary>
		void CheckSelectedKeyboardItemState()
		{
			var toolbar = this.toolbars.FirstOrDefault(t => t.Key.Items != null && t.Key.Items.OfType<SfToolbarItem>().Any(i => i.View == this.keyboardItem?.View));
			if (toolbar.Key != null)
			{
				if (this.customLayouts.ContainsKey(toolbar.Key))
				{
					if (this.customLayouts[toolbar.Key].IsVisible != true)
					{
						ToolbarHelper.SetIconKeyboardState(this.keyboardItem, isKeyBoardSelected: false);
						this.keyboardItem = null;
					}
				}
				else
				{
					if (toolbar.Key.IsVisible != true)
					{
						ToolbarHelper.SetIconKeyboardState(this.keyboardItem, isKeyBoardSelected: false);
						this.keyboardItem = null;
					}
				}
			}
		}

		/// <summary>
		/// Gives focus back to the editor while keeping the toolbar ready for the next Tab.
		/// </summary>
		void ClearKeyboardSelection()
		{
			imageEditorInfo.SetKeyboardFocus(false);
			hasKeyboardFocus = true;
		}

		/// <summary>
		/// Mirrors WireEvents: toolbars holding a slider were never subscribed, so they are
		/// skipped.
		/// </summary>
		void UnWireEvents(SfToolbar toolbar)
		{
			if (toolbar.Items != null)
			{
				if (toolbar.Items.OfType<SfToolbarItem>().Any(i => i.View is SliderToolBarItem))
					return;
			}
			toolbar.Tapped -= OnToolbarItemTapped;
			toolbar.ItemTouchInteraction -= OnToolbarItemTouchInteraction;
		}
		#endregion

		
	}
}
