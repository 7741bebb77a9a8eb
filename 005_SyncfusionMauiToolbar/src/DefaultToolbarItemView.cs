using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Default view for individual toolbar item in the <see cref="SfToolbarLayout"/>.
    /// </summary>
    internal sealed class DefaultToolbarItemView : SfView, IKeyboardListener
    {
        internal SfEffectsView? EffectsView;
        readonly SfToolbarItem toolbarItem; // To store the toolbar item of the default item view.
        readonly FontImageSource? icon; //To store the icon to show in the item view.
        ToolbarIconLabel? imageFont; //To store the icon view to show in the item view along with text.
        IToolbarView? toolbar; //To store the instance of the parent toolbar.
        bool isMouseOver;
        bool isSelected; // True if item is in selection state.
        bool isHovered; // True if item is in hover state.

        //Initializes a new instance of the DefaultToolbarItemView class
        internal DefaultToolbarItemView(SfToolbarItem toolbarItem, IToolbarView toolbar)
        {
            this.toolbar = toolbar;
            this.toolbarItem = toolbarItem;
            this.icon = toolbarItem.Icon;
            this.DrawingOrder = DrawingOrder.BelowContent;
            this.isSelected = false;
            this.IsHovered = false;
            this.IsEnabled = toolbarItem.IsEnabled;
            if (this.toolbar.Orientation == ToolbarOrientation.Horizontal)
            {
                this.VerticalOptions = LayoutOptions.Center;
            }
            else
            {
                this.HorizontalOptions = LayoutOptions.Center;
            }
            this.InitializeIconView();
            this.InitializeEffectsView(); // To initialize the effect view for the item view.
            this.IgnoreSafeArea = true;
            // Adding keyboardlistener so we can have focus for specific views.
            this.AddKeyboardListener(this);
        }

        bool IKeyboardListener.CanBecomeFirstResponder
        {
            get { return true; }
        }

        internal bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                this.InvalidateDrawable();
            }
        }

        internal bool IsHovered
        {
            get
            {
                return isHovered;
            }

            set
            {
                if (isHovered == value)
                {
                    return;
                }

                isHovered = value;
                this.InvalidateDrawable();
            }
        }

        // Added Key down and Key up events to provide keyboard support
        void IKeyboardListener.OnKeyDown(KeyEventArgs e)
        {
            // Only Return activates the item; other keys are ignored and OnKeyUp does nothing.
            if (e.Key == KeyboardKey.Return)
            {
                OnEnterKeyClicked();
            }
        }

        // Added keyboard support and to call invokeTapped event when we tap EnterKey
        void IKeyboardListener.OnKeyUp(KeyEventArgs e)
        {
        }

        // To clear selected item in selection mode
        internal void ClearSelection()
        {
            this.RemoveEffects();
            // The backing field is set directly so this clear does not trigger a second redraw;
            // the redraw below covers it.
            this.isHovered = false;
            this.IsSelected = false;
            // IsSelected only invalidates when its value changes, so this call forces a redraw
            // even when nothing changed, for example after the effects reset.
            this.InvalidateDrawable();
        }

        // To update the text and icon position based on text position.
        internal void UpdateTextAndIconPosition()
        {
            if (toolbarItem.TextPosition == ToolbarItemTextPosition.Right || toolbarItem.TextPosition == ToolbarItemTextPosition.Left)
            {
                this.InvalidateMeasure();
                this.InvalidateDrawable();
            }
        }

        // To update selected item in selection mode
        internal void UpdateSelection()
        {
            this.RemoveEffects();
            // Selection drops hover without a redraw of its own; selection is drawn in preference
            // to hover anyway.
            this.isHovered = false;
            this.IsSelected = true;
            this.InvalidateDrawable();
        }

        internal void ClearHover()
        {
            this.RemoveEffects();
            this.IsHovered = false;
            this.InvalidateDrawable();
        }

        internal void UpdateHover()
        {
            this.IsHovered = true;
            this.InvalidateDrawable();
        }

        // To update icon view color based on item state.
        internal void UpdateIconViewColor()
        {
            if (this.icon != null && imageFont != null)
            {
                var icon = this.icon;
                if (icon != null && imageFont != null)
                {
                    // Disabled wins over selected and hovered, so a disabled item always shows
                    // DisabledTextColor on its icon.
                    if (!toolbarItem.IsEnabled)
                    {
                        // To update the text and icon color when disabled in item template
                        imageFont.TextColor = toolbarItem.DisabledTextColor;
                    }
                    else if (icon.Color == null || (icon.Color != null && icon.Color.Equals(null)))
                    {
                        if (IsSelected)
                        {
                            // When the item has no state-specific colour, the icon's own colour is
                            // used, which here is itself null or null-equivalent.
                            imageFont.TextColor = toolbarItem.ItemSelectionIconColor == null ? icon.Color : toolbarItem.ItemSelectionIconColor;
                        }
                        else if (IsHovered)
                        {
                            imageFont.TextColor = toolbarItem.ItemHoverIconColor == null ? icon.Color : toolbarItem.ItemHoverIconColor;
                        }
                        else
                        {
                            imageFont.TextColor = toolbarItem.IconColor == null ? icon.Color : toolbarItem.IconColor;
                        }
                    }
                    else
                    {
                        imageFont.TextColor = icon.Color;
                    }
                }
            }
        }

        // To dispose the created objects.
        internal void Dispose()
        {
            // Removal only happens while the effects view is still a child; a view already
            // detached keeps its event subscription and field.
            if (this.EffectsView != null && Children.Contains(this.EffectsView))
            {
                this.Remove(this.EffectsView);
                if (this.EffectsView.Handler != null && this.EffectsView.Handler.PlatformView != null)
                {
                    // To disconnect the handler when the platform view is detached.
                    this.EffectsView.Handler.DisconnectHandler();
                }
                // Unsubscribing keeps a completed animation from calling back into a disposed
                // view.
                this.EffectsView.AnimationCompleted -= this.EffectsView_AnimationCompleted;
                this.EffectsView = null;
            }

            if (this.imageFont != null && this.Children.Contains(this.imageFont))
            {
                this.Remove(this.imageFont);
                if (this.imageFont.Handler != null && this.imageFont.Handler.PlatformView != null)
                {
                    // To disconnect the handler when the platform view is detached.
                    this.imageFont.Handler.DisconnectHandler();
                }
                this.imageFont = null;
            }

            if (toolbar != null)
            {
                // Clearing the toolbar reference makes OnEnterKeyClicked a no-op for any later key
                // or screen-reader activation.
                this.toolbar = null;
            }

            // Removing KeyboardListener
            this.RemoveKeyboardListener(this);
        }

        // To update the SfEffectsView if removed from parent for default item view.
        internal void UpdateEffectsView()
        {
            // Resets any running effect before a new effects view is created and added; the old
            // instance is not removed here.
            RemoveEffects();
            InitializeEffectsView();
        }
        #region The Overridden Methods

        //Performs the measurement for the DefaultToolbarItemView.
        protected sealed override Microsoft.Maui.Graphics.Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // The view always reports the item's configured size and ignores the constraints
            // passed in, so the toolbar decides the slot size.
            var width = this.toolbarItem.Size.Width;
            var height = this.toolbarItem.Size.Height;
            foreach (var child in this.Children) //To measure the children of the default item view.
            {
                if (child is Label)
                {
                    // To measure the text based on text position.
                    child.Measure(toolbarItem.IconSize, toolbarItem.IconSize);
                }
                else
                {
                    child.Measure(width, height);
                }
            }

            return new Microsoft.Maui.Graphics.Size(width, height);
        }

        //Performs the arrangement for the DefaultToolbarItemView content.
        protected sealed override Microsoft.Maui.Graphics.Size ArrangeContent(Microsoft.Maui.Graphics.Rect bounds)
        {
            foreach (var child in Children) //To arrange the children of the default item view.
            {
                if (child is Label)
                {
                    this.ArrangeContentItems(bounds, child);
                }
                else
                {
                    child.Arrange(bounds);
                }
            }
            return bounds.Size;
        }

        //Performs the onDraw implementation for the DefaultToolbarItemView.
        protected sealed override void OnDraw(ICanvas canvas, RectF bounds)
        {
            // Order matters: the selection or hover background is painted first so the caption
            // drawn next sits on top of it.
            this.UpdateEffects(canvas, bounds, toolbarItem); //To update the SfEffectsView interactions to the item view
            DrawTextWithIcon(canvas, bounds); //To draw the text and hover and selection effects
            // The icon colour is refreshed on every draw, so a state change only needs
            // InvalidateDrawable to also recolour the icon label.
            this.UpdateIconViewColor(); //To update the icon view color based on item state
        }
        // Accessbility Support. To update AutomationProperties for item view
        protected sealed override List<SemanticsNode> GetSemanticsNodesCore(double width, double height)
        {
            SemanticsNode semanticsNode = new SemanticsNode
            {
                Id = 0,
                Bounds = new Microsoft.Maui.Graphics.Rect(0, 0, width, height),
                IsTouchEnabled = true,
            };

            if (toolbarItem.IsEnabled)
            {
                semanticsNode.OnClick = this.OnSemanticsNodeClick;
            }

            // Name is the spoken label when Text is null or empty; disabled items announce only
            // "Disabled" and get no click handler.
            var text = string.IsNullOrEmpty(toolbarItem.Text) ? toolbarItem.Name : toolbarItem.Text;

            if (!toolbarItem.IsEnabled)
            {
                semanticsNode.Text = "Disabled";
            }
            else
            {
                semanticsNode.Text = text;
            }

            // A single node covers the whole item, so the icon label is hidden from the
            // accessibility tree to avoid a duplicate announcement.
            return [semanticsNode];
        }

        private void ArrangeContentItems(Microsoft.Maui.Graphics.Rect bounds, IView child)
        {
            if (!string.IsNullOrEmpty(toolbarItem.Text))
            {
                var size = ToolbarViewHelper.GetTextSize(toolbarItem.Text, toolbarItem.TextStyle);
                double startPoint;
                double textWidth;
                double yPosition;
                double height;

                if (ToolbarViewHelper.IsTextPositionTopOrBottom(toolbarItem))
                {
                    // Arranged Image Icon and text vertcally
                    var remainingHeight = (toolbarItem.Size.Height - (toolbarItem.IconSize + size.Height)) > 0 ?
                    (toolbarItem.Size.Height - (toolbarItem.IconSize + size.Height)) : 0;
                    double margin = remainingHeight > 0 ? remainingHeight / 2 : 0;
                    textWidth = child.DesiredSize.Height < toolbarItem.Size.Height ? child.DesiredSize.Height : toolbarItem.Size.Height;
                    height = textWidth;
                    // With the caption at the bottom, the icon sits at the top margin; otherwise
                    // it is pushed to the lower end of the box. The startPoint assignment only
                    // feeds the conditional and is not read later.
                    yPosition = toolbarItem.TextPosition == ToolbarItemTextPosition.Bottom ? startPoint = margin : bounds.Height - (height + margin);
                    child.Arrange(new Microsoft.Maui.Graphics.Rect(0, yPosition, bounds.Width, height));
                }
                else
                {
                    // Measured and Arranged Image Icon and text horizontally
                    var isRTL = this.toolbar?.IsRTL ?? false;
                    // The 8 is the gap between icon and caption. Example: item width 100, icon 24,
                    // caption 40 leaves 100 - (24 + 8 + 40) = 28, so margin is 14 on each side; a
                    // negative remainder is clamped to 0.
                    var remainingWidth = (toolbarItem.Size.Width - (toolbarItem.IconSize + 8 + size.Width)) > 0 ?
                    (toolbarItem.Size.Width - (toolbarItem.IconSize + 8 + size.Width)) : 0;
                    double margin = remainingWidth > 0 ? remainingWidth / 2 : 0;
                    textWidth = child.DesiredSize.Width < toolbarItem.Size.Width ? child.DesiredSize.Width : toolbarItem.Size.Width;
                    double width = bounds.Width - textWidth - remainingWidth;
                    // The sides swap only when RTL is on and the direct parent is an
                    // SfToolbarLayout, so a view hosted elsewhere keeps left-to-right placement.
                    double xPosition = isRTL && this.Parent is SfToolbarLayout ? (toolbarItem.TextPosition == ToolbarItemTextPosition.Right ? startPoint = bounds.Width - (width + margin) : startPoint = margin) :
                        (toolbarItem.TextPosition == ToolbarItemTextPosition.Right ? startPoint = margin : startPoint = bounds.Width - (width + margin));
                    child.Arrange(new Microsoft.Maui.Graphics.Rect(xPosition, 0, width, bounds.Height));
                }
            }
            else
            {
                child.Arrange(new Microsoft.Maui.Graphics.Rect(0, 0, bounds.Width, bounds.Height));
            }
        }

        #endregion

        private void InitializeIconView()
        {
            if (this.icon == null)
            {
                return;
            }
            Microsoft.Maui.Controls.FontImageSource? imgsource;
            if (this.icon is Microsoft.Maui.Controls.FontImageSource)
            {
                imgsource = this.icon;
            }
                
            else
            {
                imgsource = null;
            }

            //Initialize the icon view
            if (imgsource != null)
            {
                this.imageFont = new ToolbarIconLabel
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                };

                // To restrict Accessbility for icon font
                AutomationProperties.SetIsInAccessibleTree(this.imageFont, false);
                this.imageFont.FontSize = toolbarItem.IconSize;
                this.imageFont.FontFamily = imgsource.FontFamily;
                this.imageFont.FontAutoScalingEnabled = imgsource.FontAutoScalingEnabled;
                this.imageFont.Text = imgsource.Glyph;
                if (!toolbarItem.IsEnabled)
                {
                    imageFont.TextColor = toolbarItem.DisabledTextColor;
                }
                else if (IsSelected)
                {
                    this.imageFont.TextColor = toolbarItem.ItemSelectionIconColor == null ? imgsource.Color : toolbarItem.ItemSelectionIconColor;
                }
                else if (imgsource.Color == null || (imgsource.Color != null && imgsource.Color.Equals(null)))
                {
                    imageFont.TextColor = toolbarItem.IconColor == null ? imgsource.Color : toolbarItem.IconColor;
                }
                else
                {
                    imageFont.TextColor = imgsource.Color;
                }
                this.Add(this.imageFont);
            }
        }

        //Initializes the effects view
        private void InitializeEffectsView()
        {
            this.EffectsView = new SfEffectsView();
            // The effects view ignores touches so input reaches this item view; it is only used
            // for drawing the effect.
            this.EffectsView.ShouldIgnoreTouches = true;
            this.EffectsView.ClipToBounds = true;
            double borderRadius = this.toolbar != null ? ToolbarViewHelper.GetSelectionCornerRadius(this.toolbar.SelectionCornerRadius) : 0;
            // The clip matches the item size and the toolbar's selection corner radius, so ripples
            // stay inside the rounded highlight.
            this.EffectsView.Clip = new RoundRectangleGeometry { CornerRadius = new CornerRadius(borderRadius), Rect = new Microsoft.Maui.Graphics.Rect(0, 0, this.toolbarItem.Size.Width, this.toolbarItem.Size.Height) };
            this.EffectsView.AnimationCompleted += this.EffectsView_AnimationCompleted;
            this.Add(this.EffectsView);
        }

        //Resetting the effect view when completing the effect animation
        private void EffectsView_AnimationCompleted(object? sender, EventArgs e)
        {
            this.EffectsView?.Reset();

            //On Effect animation completion we need to draw the effect view interactions
            if (this.IsSelected || this.IsHovered)
            {
                this.InvalidateDrawable();
            }
        }

        // To draw the text position with icon.
        private void DrawTextWithIcon(ICanvas canvas, RectF bounds)
        {
            // With no caption nothing is drawn, and the icon label alone fills the item.
            if (string.IsNullOrEmpty(toolbarItem.Text))
            {
                return;
            }

            // SaveState is paired with RestoreState at the end, so antialiasing and text settings
            // do not leak into later drawing on the shared canvas.
            canvas.SaveState();
            canvas.Antialias = true;
            Microsoft.Maui.Graphics.Rect textBounds;
            var size = ToolbarViewHelper.GetTextSize(toolbarItem.Text, toolbarItem.TextStyle);

            // Need to calculate the text bound based on text position
            if (this.icon != null && imageFont != null)
            {
                if (ToolbarViewHelper.IsTextPositionTopOrBottom(toolbarItem))
                {
                    // Calculated text bounds based on size and position for text position top/bottom 
                    var remainingHeight = (toolbarItem.Size.Height - (toolbarItem.IconSize + size.Height)) > 0 ?
                        (toolbarItem.Size.Height - (toolbarItem.IconSize + size.Height)) : 0;
                    float margin = remainingHeight > 0 ? (float)(remainingHeight) / 2 : 0;
                    double textWidth = this.imageFont.DesiredSize.Width < toolbarItem.Size.Width ? this.imageFont.DesiredSize.Width : toolbarItem.Size.Width;
                    // The icon's desired width is subtracted from the height here, so for a
                    // non-square icon the caption band differs from the icon's actual height.
                    float height = (bounds.Height - (float)textWidth) - (float)remainingHeight;
                    float yPosition = toolbarItem.TextPosition == ToolbarItemTextPosition.Bottom ? (float)(this.imageFont.DesiredSize.Height + margin) : (0 + margin);
                    textBounds = new RectF(0, yPosition, bounds.Width, height);
                }
                else
                {
                    // Calculated text bounds based on size and position for text position left/right 
                    var isRTL = this.toolbar?.IsRTL ?? false;
                    var remainingWidth = (toolbarItem.Size.Width - (toolbarItem.IconSize + 8 + size.Width)) > 0 ?
                   (toolbarItem.Size.Width - (toolbarItem.IconSize + 8 + size.Width)) : 0;
                    float margin = remainingWidth > 0 ? (float)(remainingWidth) / 2 : 0;
                    double textWidth = this.imageFont.DesiredSize.Width < toolbarItem.Size.Width ? this.imageFont.DesiredSize.Width : toolbarItem.Size.Width;
                    float width = bounds.Width - (float)textWidth - (float)remainingWidth;
                    // Caption bounds mirror the icon placement: with text on the right the caption
                    // starts after the icon's desired width plus margin, and RTL swaps that.
                    // Unlike arrangement, this branch does not check the parent type.
                    float xPosition = isRTL ? (toolbarItem.TextPosition == ToolbarItemTextPosition.Right ? (0 + margin) : (float)(this.imageFont.DesiredSize.Width + margin)) :
                        (toolbarItem.TextPosition == ToolbarItemTextPosition.Right ? (float)(this.imageFont.DesiredSize.Width + margin) : (0 + margin));
                    textBounds = new RectF(xPosition, 0, width, bounds.Height);
                }
            }
            else
            {
                textBounds = new RectF(0, 0, bounds.Width, bounds.Height);
            }

            // Text Trimming is not added to text when we have item.text
            var trimmedText = ToolbarViewHelper.TrimText(toolbarItem.Text, textBounds.Width, toolbarItem.TextStyle);
            var textStyle = UpdateTextColor(toolbarItem.TextStyle);
            ToolbarViewHelper.DrawText(canvas, trimmedText, textStyle, textBounds, Microsoft.Maui.Graphics.HorizontalAlignment.Center, Microsoft.Maui.Graphics.VerticalAlignment.Center);
            canvas.RestoreState();
        }

        //To handle the selection, hover and normal state effect
        private void UpdateEffects(ICanvas canvas, RectF bounds, SfToolbarItem item)
        {
            // Disabled Item should not have an press or hovered effect
            if (!this.IsEnabled)
            {
                return;
            }
            double cornerRadius = this.toolbar != null ? ToolbarViewHelper.GetSelectionCornerRadius(this.toolbar.SelectionCornerRadius) : 0;
            if (IsSelected)
            {
                ToolbarViewHelper.DrawSelection(canvas, bounds, item, cornerRadius);
            }
            else if (isHovered)
            {
                ToolbarViewHelper.DrawHover(canvas, bounds, item, cornerRadius);
            }
        }

        private void RemoveEffects()
        {
            if (this.EffectsView == null)
            {
                return;
            }

            this.EffectsView.Reset();
        }

        // Accessbility Support. To handle the tap for item view while clicking Enter key using screen reader
        private void OnSemanticsNodeClick(SemanticsNode node)
        {
            this.OnEnterKeyClicked();
        }

        // To update item selection and invoke the tapped event while performing the Enter key.
        private void OnEnterKeyClicked()
        {
            if (toolbarItem != null && toolbar != null)
            {
                // Need to find the previous selected item and invoke tapped event
                var previousSelectedItem = toolbar.GetPreviousSelectedItem();
                toolbar.InvokeTappedEvent(toolbarItem, previousSelectedItem);

                // Need to update the selection when we do pointer tap
                ToolbarHelper.UpdateToolbarSelection(toolbar, toolbarItem);

                // When the current toolbar item has an overlay toolbar, make it visible.
                if (toolbarItem.OverlayToolbar != null)
                {
                    // The overlay toolbar is only shown here; nothing in this view hides it again.
                    toolbarItem.OverlayToolbar.IsVisible = true;
                }
            }
        }
        //To update the text color based on parent item template
        private ToolbarTextStyle UpdateTextColor(ToolbarTextStyle toolbarTextStyle)
        {
            if (IsSelected)
            {
                // A new style is built because the shared item style would otherwise be changed
                // for every other use of it.
                return new ToolbarTextStyle
                {
                    TextColor = toolbarItem.ItemSelectionTextColor,
                    FontFamily = toolbarTextStyle.FontFamily,
                    FontSize = toolbarTextStyle.FontSize,
                    FontAutoScalingEnabled = toolbarTextStyle.FontAutoScalingEnabled,
                    FontAttributes = toolbarTextStyle.FontAttributes
                };
            }
            else if (toolbarItem.IsEnabled)
            {
                return toolbarTextStyle;
            }
            else
            {
                // Need to update the disabled text color when disabled text color is not set with text style
                return new ToolbarTextStyle
                {
                    TextColor = toolbarItem.DisabledTextColor,
                    FontFamily = toolbarTextStyle.FontFamily,
                    FontSize = toolbarTextStyle.FontSize,
                    FontAutoScalingEnabled = toolbarTextStyle.FontAutoScalingEnabled,
                    FontAttributes = toolbarTextStyle.FontAttributes
                };
            }
        }
    }

    //It represents the toolbar icon label in default item view
    internal sealed class ToolbarIconLabel : Label
    {

        #region Constructor

        // We need a seperate child view to resize or measure the child view before toolbaritem have size.
        public ToolbarIconLabel()
        {
        }

        #endregion
    }
}
