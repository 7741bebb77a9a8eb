/*
 * Runs an overlay toolbar inside a parent SfToolbar. It reserves a 56-unit strip for a back icon
 * that returns to the main toolbar, and a divider separates that strip from the items.
 * CreateBackIcon builds the icon once the handler attaches and stores it both here and on the
 * parent. MeasureContent and ArrangeContent share one split of the area along the parent's
 * orientation, and OnDraw paints the divider at the matching edge. Pointer events passed to
 * OnTouchInteraction arm a press, fire the back action and show or hide a hover tooltip hosted in
 * a popup. When the handler goes away, the popup, tooltip, label and item views are torn down.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Popup;
using Microsoft.Maui.Controls;
using VisualElement = Microsoft.Maui.Controls.VisualElement;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Represents a toolbar designed for overlay functionality in a .NET MAUI application.
    /// </summary>
    /// <remarks>
    /// Use the <see cref="SfOverlayToolbar"/> to create overlay toolbars with customizable back buttons and content layouts.
    /// Example:
    /// <code>
    /// &lt;toolbar:SfOverlayToolbar BackIconAlignment="End"
    ///                             BackIconTemplate="{StaticResource OverlayBackIconTemplate}"
    ///                             BackIconToolTipText="Back" 
    ///                             IconSize="{OnPlatform Android=24, iOS=25, MacCatalyst=25, Default=32}"
    ///                             ItemsAlignment="Center" 
    ///                             ItemsSource="{Binding Items}" 
    ///                             OverflowMode="CenterAligned" 
    ///                             SelectionCornerRadius="15"
    ///                             ShowSelection="True" 
    ///                             Spacing="5" Margin="5"
    ///                             ItemTapped="OnContextToolbarItemTapped"&gt;
    ///                     &lt;toolbar:SfOverlayToolbar.BackIcon&gt;
    ///                         &lt;core:SfIconButton Source="EFA_0x31"/&gt;
    ///                     &lt;/toolbar:SfOverlayToolbar.BackIcon&gt;
    /// &lt;/toolbar:SfOverlayToolbar&gt;
    /// </code>
    /// </remarks>
    public sealed class SfOverlayToolbar : ToolBarBase
    {
#region Bindable Properties

        /// <summary>
        /// The property backing the <see cref="BackIconColor"/> property.
        /// </summary>
        public static readonly BindableProperty BackIconColorProperty =
            BindableProperty.Create(nameof(BackIconColor), typeof(Color), typeof(SfOverlayToolbar), defaultValueCreator: bindable =>
            {
                // A fresh Color is produced per instance. It applies until the dynamic resource
                // bound in the constructor supplies a value.
                return Color.FromArgb("#49454F")!;
            },
            propertyChanged: OnBackIconColorChanged,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The property backing the <see cref="BackIconAlignment"/> property.
        /// </summary>
        public static readonly BindableProperty BackIconAlignmentProperty =
            BindableProperty.Create(nameof(BackIconAlignment), typeof(OverlayToolbarBackIconPosition), typeof(SfToolbar), OverlayToolbarBackIconPosition.Start,
            propertyChanged: OnOverlayBackButtonPositionChanged, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The property backing the <see cref="BackIconTemplate"/> property.
        /// </summary>
        public static readonly BindableProperty BackIconTemplateProperty =
            BindableProperty.Create(nameof(BackIconTemplate), typeof(DataTemplate), typeof(SfOverlayToolbar), null, propertyChanged: OnOverlayBackIconTemplateChanged, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The property backing the <see cref="BackIconToolTipText"/> property.
        /// </summary>
        public static readonly BindableProperty BackIconToolTipTextProperty =
            BindableProperty.Create(nameof(BackIconToolTipText), typeof(string), typeof(SfOverlayToolbar), string.Empty);
#endregion

        #region Constructor

        /// <summary>
        /// Length of the divider drawn across the toolbar's cross axis. OnDraw centres it with
        /// padding = (cross size - 28) / 2, so a 48-high horizontal toolbar gets 10 units of
        /// padding above and below a 28-unit line.
        /// </summary>
        private const int SeparatorSize = 28;
        /// <summary>
        /// Strip reserved for the back icon along the main axis, both by MeasureContent and
        /// ArrangeContent. OnDraw also uses it to offset the divider when the icon sits at the end.
        /// </summary>
        private const int BackButtonAreaSize = 56;

        /// <summary>
        /// The popup hosts the tooltip, which hosts the label. All three are nulled when the
        /// handler detaches, which is why UpdatePopup null-checks them.
        /// </summary>
        SfPopup popup;
        SfTooltip tooltip;
        Label? tooltipView;
        /// <summary>
        /// Set while the tooltip is showing, so repeated in-bounds moves do not re-show it; cleared
        /// whenever the tooltip is hidden.
        /// </summary>
        internal bool IsTooltipOpen;
        /// <summary>
        /// Armed by a press inside the back icon and cleared only when the back action fires, so
        /// one press yields at most one action.
        /// </summary>
        bool isPressed;
        /// <summary>
        /// Items whose generated views are disposed and removed on handler detach; also passed to
        /// the template view factory in CreateBackIcon.
        /// </summary>
        internal IList<BaseToolbarItem> MainToolbarItems;
        /// <summary>
        /// Holds the default back icon's view so UpdateLiquidGlassEffect can toggle its glass
        /// settings. The template branch of CreateBackIcon uses a local of the same name, so this
        /// field stays unset there.
        /// </summary>
        SfIconView? backIconView;
        /// <summary>
        /// Initializes a new instance of the <see cref="SfOverlayToolbar"/> class.
        /// </summary>
        public SfOverlayToolbar()
        {
            popup = new SfPopup();
            tooltip = new SfTooltip();
            // Order matters: the label is built first, the tooltip wraps the label, and the popup
            // wraps the tooltip. Each helper returns the instance to keep.
            tooltipView = ToolbarHelper.InitializeToolTipView(tooltipView, this);

            tooltip = ToolbarHelper.InitializeTooltip(tooltip, tooltipView, this);
            popup = ToolbarHelper.InitializePopup(popup, tooltip, this);
            // At construction the template still holds its null default, so the toolbar's own
            // drawing (the divider from OnDraw) is ordered above its content.
            if (BackIconTemplate == null)
                DrawingOrder = DrawingOrder.AboveContent;
            // Binds the back icon colour to a theme resource key; each change flows through
            // OnBackIconColorChanged.
            SetDynamicResource(BackIconColorProperty, "SfToolbarBackIconColor");
            this.IgnoreSafeArea = true;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the back icon color.
        /// </summary>
        public Color BackIconColor
        {
            get { return (Color)GetValue(BackIconColorProperty); }
            set { SetValue(BackIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the position of the back icon.
        /// </summary>
        public OverlayToolbarBackIconPosition BackIconAlignment
        {
            get { return (OverlayToolbarBackIconPosition)GetValue(BackIconAlignmentProperty); }
            set { SetValue(BackIconAlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the template used for the back icon.
        /// </summary>
        public DataTemplate BackIconTemplate
        {
            get { return (DataTemplate)GetValue(BackIconTemplateProperty); }
            set { SetValue(BackIconTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that holds the text to be displayed in the tooltip of the back icon.
        /// </summary>
        /// <value>
        /// Represents the text to be shown in the tooltip of the back icon button. The default value is empty.
        /// </value>
        public string BackIconToolTipText
        {
            get { return (string)GetValue(BackIconToolTipTextProperty); }
            set { SetValue(BackIconToolTipTextProperty, value); }
        }

        #endregion

#region Internal Methods
        /// <summary>
        /// Handles touch interactions for the toolbar.
        /// </summary>
        /// <param name="c">Provides data for touch actions.</param>
        internal void OnTouchInteraction(PointerEventArgs c)
        {
            // Without a back icon there is nothing to hit-test, so all input, including hover
            // tooltips, is ignored.
            if (BackIcon == null)
                return;

            // Bounds come from ArrangeContent, which lays out left to right, so in RTL the x is
            // mirrored. On a 300-wide toolbar, a touch at 20 is tested as 280.
            Point touchPoint = new Point(c.TouchPoint.X, c.TouchPoint.Y);
            if (((IToolbarView)this).IsRTL)
                touchPoint.X = this.Width - touchPoint.X;
            bool isInBackIconBounds = BackIcon.Bounds.Contains(touchPoint);

            // Only a press inside the icon arms isPressed; a press elsewhere leaves the previous
            // state untouched.
            if (c.Action == PointerActions.Pressed && isInBackIconBounds)
            {
                isPressed = true;
            }
            // Mouse hover drives the tooltip: moves inside the icon show it, and moves outside
            // hide it.
            if (c.PointerDeviceType == PointerDeviceType.Mouse)
            {
                if (c.Action == PointerActions.Moved || c.Action == PointerActions.PointerMoved)
                {
                    UpdatePopup(isInBackIconBounds);
                }
            }
            if (c.Action == PointerActions.PointerMoved || c.Action == PointerActions.Entered || c.Action == PointerActions.Exited)
            {
                // The back action is raised when an Exited event arrives inside the icon after an
                // armed press; isPressed is then reset.
                if ((c.Action == PointerActions.Exited) && isPressed && isInBackIconBounds)
                {
                    OnBackIconTapped();
                    isPressed = false;
                }
                // Entered and Exited close the tooltip; a pointer move leaves it to the
                // mouse-move branch above.
                if (c.Action != PointerActions.PointerMoved)
                    UpdatePopup(false);
            }
        }

        /// <summary>
        /// Updates the popup display.
        /// </summary>
        /// <param name="isInBackIconBounds">Determines if the pointer is within the back icon bounds.</param>
        internal void UpdatePopup(bool isInBackIconBounds)
        {
            // Leaving the icon hides the tooltip and closes the popup. The flag is cleared so the
            // next hover inside can show it again.
            if (tooltip != null && popup != null && !isInBackIconBounds)
            {
                tooltip.Hide(false);
                popup.IsOpen = false;
                IsTooltipOpen = false;
            }
            else if (popup != null && !IsTooltipOpen && tooltipView != null && tooltip != null && ToolbarLayout != null && BackIcon != null && !string.IsNullOrEmpty(BackIconToolTipText))
            {
                // Style is copied from ToolTipSettings on every show, so settings changed while
                // hidden take effect the next time it opens.
                tooltip.Position = ToolbarHelper.GetTooltipPosition(this);
                tooltip.Background = this.ToolTipSettings.Background;
                tooltipView.TextColor = this.ToolTipSettings.TextStyle.TextColor;
                tooltipView.FontSize = this.ToolTipSettings.TextStyle.FontSize;
                tooltipView.FontFamily = this.ToolTipSettings.TextStyle.FontFamily;
                tooltipView.FontAttributes = this.ToolTipSettings.TextStyle.FontAttributes;
                tooltipView.FontAutoScalingEnabled = this.ToolTipSettings.TextStyle.FontAutoScalingEnabled;
                string str = BackIconToolTipText;
                tooltipView.Text = str;
                // Uses the back icon as the anchor, with the position computed just above.
                ToolbarHelper.ShowTooltip(str, tooltip, popup, BackIcon, this, false, 0);
                IsTooltipOpen = true;
            }
        }

        /// <summary>
        /// Pushes the toolbar's liquid glass flag to the default back icon and to the items layout,
        /// then redraws and remeasures. A template-based back icon is untouched because
        /// backIconView is only set for the default icon.
        /// </summary>
        internal void UpdateLiquidGlassEffect()
        {
            bool isEnabled = ((IToolbarView)this).EnableLiquidGlassEffect;

            if (backIconView != null)
            {
                backIconView.IsLiquidGlassEffectEnabled = isEnabled;
                backIconView.IsLiquidGlassInteractionEnabled = isEnabled;
                // With glass on, the icon draws below its content; with glass off, it draws above.
                backIconView.DrawingOrder = isEnabled ? DrawingOrder.BelowContent : DrawingOrder.AboveContent;
                backIconView.LiquidGlassCornerRadius = 20;
            }

            if (ToolbarLayout != null)
            {
                // The layout's flag is written only while it is already set, so this can clear it
                // but never set it. Grouping state is updated either way.
                if (ToolbarLayout.IsLiquidGlassEffectEnabled)
                {
                    ToolbarLayout.IsLiquidGlassEffectEnabled = isEnabled;
                }
                ToolbarLayout.UpdateGroupingState(isEnabled);
            }

            InvalidateDrawable();
            InvalidateMeasure();
        }

#endregion

        #region Protected Methods

        /// <summary>
        /// Handles the drawing operation for the component.
        /// </summary>
        /// <param name="canvas">The canvas to draw the content on.</param>
        /// <param name="dirtyRect">The dirty region.</param>
        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // The divider is painted only for the default back icon. It is skipped when a template
            // supplies the icon or when the glass effect is on.
            if (BackIcon == null || BackIconTemplate != null)
                return;
            if (((IToolbarView)this).EnableLiquidGlassEffect)
                return;
            canvas.SaveState();

            SfToolbar? parentToolbar = Parent as SfToolbar;
            // Orientation comes from the parent; without an SfToolbar parent, the toolbar is
            // treated as vertical.
            bool isHorizontal = parentToolbar != null && parentToolbar.Orientation == ToolbarOrientation.Horizontal;

            // Centres the 28-unit divider across the cross axis and clamps padding at 0. For
            // example, a 20-high toolbar gives -4, which becomes 0 so the line spans the full 20.
            var padding = ((isHorizontal ? dirtyRect.Height : dirtyRect.Width) - SeparatorSize) / 2;
            padding = padding < 0 ? 0 : padding;

            // The divider is a filled rectangle one stroke thick, coloured with DividedLineStroke.
            canvas.FillColor = DividedLineStroke;
            float strokeThickness = (float)DividedLineStrokeThickness;
            if (isHorizontal)
            {
                bool isRTL = ((IToolbarView)this).IsRTL;
                if (BackIconAlignment == OverlayToolbarBackIconPosition.Start)
                {
                    // Icon at start: the line sits at the left edge in LTR, or at width -
                    // thickness in RTL, matching the mirrored hit testing.
                    canvas.FillRectangle(isRTL ? (dirtyRect.Width - strokeThickness) : dirtyRect.X, dirtyRect.Y + padding, strokeThickness, dirtyRect.Height - 2 * padding);
                }
                else
                {
                    // Icon at end: the line sits just before the 56-unit strip. With width 300 and
                    // thickness 1, LTR draws at x 243 and RTL at x 56.
                    canvas.FillRectangle(isRTL ? (dirtyRect.X + BackButtonAreaSize) : (dirtyRect.Width - BackButtonAreaSize - strokeThickness), dirtyRect.Y + padding, strokeThickness, dirtyRect.Height - 2 * padding);
                }
            }
            else
            {
                if (BackIconAlignment == OverlayToolbarBackIconPosition.Start)
                {
                    // Vertical with the icon at the start: a horizontal line along the top edge,
                    // inset by the padding on both sides.
                    canvas.FillRectangle(dirtyRect.X + padding, dirtyRect.Y, dirtyRect.Width - 2 * padding, strokeThickness);
                }
                else
                {
                    // Vertical with the icon at the end: the line sits 56 + thickness above the
                    // bottom, just over the icon strip.
                    canvas.FillRectangle(dirtyRect.X + padding, dirtyRect.Height - BackButtonAreaSize - strokeThickness, dirtyRect.Width - 2 * padding, strokeThickness);
                }
            }
            canvas.RestoreState();
        }

        /// <summary>
        /// Handles property changes for the component.
        /// </summary>
        /// <param name="name">Provides data for property changes.</param>
        protected sealed override void OnPropertyChanged(string? name = null)
        {
            // A flow direction change mirrors where OnDraw places the divider, so the canvas must
            // be redrawn.
            if (name == "FlowDirection")
            {
                InvalidateDrawable();
            }
            base.OnPropertyChanged(name);
        }

        /// <summary>
        /// Handles changes in the handler for the component.
        /// </summary>
        protected sealed override void OnHandlerChanged()
        {
            // Without an SfToolbar parent, nothing here runs, including the base handler logic.
            if (Parent is not SfToolbar)
                return;

            base.OnHandlerChanged();
            // Called on both attach and detach. For the default icon it returns early once an icon
            // exists; a template icon is rebuilt each time.
            CreateBackIcon();

            // A null handler means the control is detaching, so pointer hooks, the popup, the
            // tooltip, the label and item views are released.
            if (Handler == null)
            {
                this.RemoveTouchListener(this);
                if (popup != null)
                {
                    popup!.IsOpen = false;
                    // Swaps in a template that yields null, so the popup drops its tooltip content
                    // before the reference is cleared.
                    popup!.ContentTemplate = new DataTemplate(() => { return null!; });
                    popup = null!;
                }

                if (tooltip != null)
                {
                    tooltip!.Hide(false);
                    tooltip = null!;
                }

                if (tooltipView != null)
                {
                    ((IElementHandler)tooltipView!.Handler!)?.DisconnectHandler();
                    tooltipView = null;
                }

                if (MainToolbarItems != null)
                {
                    // Disposes and removes the generated item views before dropping the list.
                    RemoveLayoutChildren(MainToolbarItems);
                    MainToolbarItems = null!;
                }
            }
        }

        /// <summary>
        /// Handles the measurement operation for the content.
        /// </summary>
        /// <param name="widthConstraint">The width constraint.</param>
        /// <param name="heightConstraint">The height constraint.</param>
        /// <returns>The measured size.</returns>
        protected sealed override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Only the scroll view and the items layout are measured to fit the area beside the
            // back icon, and the full constraint size is always reported.
            var width = widthConstraint;
            var height = heightConstraint;
            // A visible back icon takes 56 units plus the divider thickness off the main axis. For
            // example, width 400 with thickness 1 leaves 343 for the items.
            if (BackIcon != null && BackIcon.IsVisible)
            {
                SfToolbar? parentToolbar = Parent as SfToolbar;
                if (parentToolbar != null && parentToolbar.Orientation == ToolbarOrientation.Horizontal)
                    width = widthConstraint - BackButtonAreaSize - DividedLineStrokeThickness;
                else
                    height = heightConstraint - BackButtonAreaSize - DividedLineStrokeThickness;
            }
            foreach (var child in Children)
        {
            if (child is not null && ((VisualElement)child!).IsVisible && child != BackIcon)
        {
            // The scroll view and the items layout get the reduced size; any other visible child
            // is measured against the full constraints.
            if (child is SfInteractiveScrollView || child is SfToolbarLayout)
            {
                child.Measure(width, height);
            }
            else
            {
                child.Measure(widthConstraint, heightConstraint);
            }
        }
    }
            // The reported size ignores what children asked for and matches the constraints
            // exactly.
            return new Size(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Handles the arrangement of the content.
        /// </summary>
        /// <param name="bounds">The bounds within which to arrange the content.</param>
        /// <returns>The arranged size.</returns>
        protected sealed override Size ArrangeContent(Rect bounds)
        {
            // Splits the bounds into the back icon strip and a remaining rectangle for the items.
            // The divider's thickness is left between them to match the gap MeasureContent
            // reserved.
            var strokeThickness = DividedLineStrokeThickness;
            bool isHorizontal;
            SfToolbar? parentToolbar = Parent as SfToolbar;
            isHorizontal = parentToolbar != null && parentToolbar.Orientation == ToolbarOrientation.Horizontal;
            if (BackIcon != null && BackIcon.IsVisible)
            {
                Rect backIconRect, remainingRect;
                if (isHorizontal)
                {
                    // Horizontal with the icon at the start: the icon takes the first 56 units of
                    // width.
                    if (BackIconAlignment == OverlayToolbarBackIconPosition.Start)
                    {
                        backIconRect = new Rect(bounds.X, bounds.Y, BackButtonAreaSize, bounds.Height);
                        var newx = bounds.X + strokeThickness;
                        remainingRect = new Rect(newx, bounds.Y, bounds.Width - BackButtonAreaSize - strokeThickness, bounds.Height);
                    }
                    else
                    {
                        // Horizontal with the icon at the end: the items get width - 56 -
                        // thickness from the left and the icon the last 56. For width 300 and
                        // thickness 1, the items span 0–243, leaving x 243 for the divider OnDraw
                        // paints, and the icon starts at 244.
                        var width = bounds.Width - BackButtonAreaSize - strokeThickness;
                        remainingRect = new Rect(bounds.X, bounds.Y, width, bounds.Height);
                        backIconRect = new Rect(bounds.X + bounds.Width - BackButtonAreaSize, bounds.Y, BackButtonAreaSize, bounds.Height);
                    }
                }
                else
                {
                    // Vertical: the same split applied to height, with the icon strip at the top
                    // or bottom.
                    if (BackIconAlignment == OverlayToolbarBackIconPosition.Start)
                    {
                        backIconRect = new Rect(bounds.X, bounds.Y, bounds.Width, BackButtonAreaSize);
                        var newy = bounds.Y + strokeThickness;
                        remainingRect = new Rect(bounds.X, newy, bounds.Width, bounds.Height - strokeThickness - BackButtonAreaSize);
                    }
                    else
                    {
                        var height = bounds.Height - strokeThickness - BackButtonAreaSize;
                        remainingRect = new Rect(bounds.X, bounds.Y, bounds.Width, height);
                        backIconRect = new Rect(bounds.X, bounds.Y + bounds.Height - BackButtonAreaSize, bounds.Width, BackButtonAreaSize);
                    }
                }
                // The icon gets its full strip; the ToolbarIconButton's 40 or 56 size request sits
                // inside it.
                BackIcon.Arrange(backIconRect);
                foreach (var child in Children)
                {
                    if (child is not null && ((VisualElement)child!).IsVisible && child != BackIcon)
                {
                    // Only the scroll view and the items layout go into the remaining area. Other
                    // visible children still receive the whole bounds.
                    if (child is SfInteractiveScrollView || child is SfToolbarLayout)
                    {
                        child.Arrange(remainingRect);
                    }
                    else
                    {
                        child.Arrange(bounds);
                    }
                }
            }
        }
            else
            {
                // With no visible back icon, nothing is reserved and every visible child fills the
                // bounds.
                foreach (var child in Children)
                {
                    if (child is not null && ((VisualElement)child!).IsVisible)
                    {
                        child.Arrange(bounds);
                    }
                }
        }
            return bounds.Size;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Recolours the back icon only when it is an SfIconButton and the new value is a Color;
        /// otherwise the change is ignored.
        /// </summary>
        private static void OnBackIconColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var toolbar = bindable as SfOverlayToolbar;
            if (toolbar == null)
                return;

            var backButton = toolbar.BackIcon as SfIconButton;
            if (backButton != null)
            {
                if (backButton != null)
                {
                    if (newValue is Color color)
                    {
                        backButton.UpdateIconColor(color);
                    }
                }
            }
        }

        /// <summary>
        /// Moving the icon changes the split and the divider position. The parent and this toolbar
        /// are remeasured, and the divider is redrawn.
        /// </summary>
        private static void OnOverlayBackButtonPositionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var toolbar = bindable as SfOverlayToolbar;
            if (toolbar == null)
                return;
            toolbar.TriggerInvalidateMeasure();
        }

        /// <summary>
        /// A new template invalidates the current icon. It is removed from the children of both
        /// this toolbar and the parent, and cleared on both, so CreateBackIcon builds afresh
        /// instead of returning early.
        /// </summary>
        private static void OnOverlayBackIconTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var toolbar = bindable as SfOverlayToolbar;
            if (toolbar == null)
                return;

            if (toolbar.BackIcon != null)
            {
                toolbar.Children.Remove(toolbar.BackIcon);
                toolbar.BackIcon = null;

                SfToolbar? parentToolbar = toolbar.Parent as SfToolbar;
                if (parentToolbar != null && parentToolbar.BackIcon != null)
                {
                    parentToolbar.Children.Remove(parentToolbar.BackIcon);
                    parentToolbar.BackIcon = null;
                }
            }

            toolbar.CreateBackIcon();
            toolbar.TriggerInvalidateMeasure();
        }

        /// <summary>
        /// The parent is remeasured as well, since it holds a reference to the same back icon. This
        /// toolbar's drawable is invalidated so the divider follows the new layout.
        /// </summary>
        private void TriggerInvalidateMeasure()
        {
            SfToolbar? parentToolbar = Parent as SfToolbar;
            if (parentToolbar != null)
            {
                parentToolbar.InvalidateMeasure();
            }
            InvalidateMeasure();
            InvalidateDrawable();
        }

        /// <summary>
        /// Nothing is built until an SfToolbar parent exists. The resulting icon is assigned both
        /// to this toolbar and to the parent.
        /// </summary>
        private void CreateBackIcon()
        {
            SfToolbar? parentToolbar = Parent as SfToolbar;
            if (parentToolbar == null)
                return;
            bool isHorizontal = parentToolbar!.Orientation == ToolbarOrientation.Horizontal;
            if (BackIconTemplate == null)
            {
                if (BackIcon != null)
                {
                    return;
                }
                var color = BackIconColor;

                // The colour is read once here; later changes arrive through
                // OnBackIconColorChanged.
                var backButtonTextStyle = new TextStyle() { TextColor = color!, FontSize = 24 };
                // The icon direction follows the parent's orientation: Forward when horizontal and
                // Upward when vertical.
                var iconType = isHorizontal ? SfIcon.Forward : SfIcon.Upward;
                // An accessibility node whose click invokes the same back action as the pointer
                // path.
                SemanticsNode backwardButtonNode = new SemanticsNode()
                {
                    Id = 0,
                    Text = "Backward",
                    IsTouchEnabled = true,
                    OnClick = backwardButtonNode => OnBackIconTapped()
                };
                SfIconView backIcon = new SfIconView(iconType, backButtonTextStyle, string.Empty, color!, color!, isRtl: false, isRTLIcon: false, null, false, backwardButtonNode);
                backIcon.SelectionCornerRadius = 24;

                if (((IToolbarView)this).EnableLiquidGlassEffect)
                {
                    backIcon.IsLiquidGlassEffectEnabled = true;
                    backIcon.IsLiquidGlassInteractionEnabled = true;
                    backIcon.LiquidGlassCornerRadius = 20;
                    backIcon.DrawingOrder = DrawingOrder.BelowContent;
                }

                backIconView = backIcon;
                // Wraps the icon view in a 40×40 button, which fits inside the 56-unit strip
                // reserved for it.
                var backIconView1 = new ToolbarIconButton(backIcon, "OverlayButton", this, true, true, true);

                backIconView1.WidthRequest = 40;
                backIconView1.HeightRequest = 40;
                BackIcon = backIconView1;
                parentToolbar.BackIcon = backIconView1;
            }
            else
            {
                View getView = ToolbarHelper.CreateTemplateView(BackIconTemplate, MainToolbarItems);
                // Clamps the template view's size requests to 56, the strip size, before wrapping
                // it in a 56×56 button.
                if (getView.WidthRequest > 56)
                    getView.WidthRequest = 56;

                if (getView.HeightRequest > 56)
                    getView.HeightRequest = 56;

                var backIconView = new ToolbarIconButton(getView, "OverlayButton", this, true, true, true);
                backIconView.WidthRequest = 56;
                backIconView.HeightRequest = 56;
                BackIcon = backIconView;
                parentToolbar.BackIcon = backIconView;
            }
        }

        private void OnBackIconTapped()
        {
            // Hands control back to the main toolbar's items through the helper.
            ToolbarHelper.ReturnMainToolbarVisibility(this);
        }

        /// <summary>
        /// For each toolbar item, disposes the item, its generated view and its more-item view.
        /// Separators have their default view disposed. Views are removed from Children and their
        /// platform handlers disconnected when present. Other item types are skipped.
        /// </summary>
        private void RemoveLayoutChildren(IEnumerable<BaseToolbarItem> items)
        {
            foreach (var item in items)
            {
                if (item is SfToolbarItem toolbarItem)
                {
                    toolbarItem.DisposeToolBarItem();
                    // A user-supplied view that is still a child has its platform handler
                    // disconnected, and the item's reference is cleared.
                    if (toolbarItem.View != null && Children.Contains(toolbarItem.View))
                    {
                        if (toolbarItem.View.Handler != null && toolbarItem.View.Handler!.PlatformView != null)
                        {
                            toolbarItem.View.Handler!.DisconnectHandler();
                        }
                        toolbarItem.View = null!;
                    }
                    else
                    {
                        // Otherwise the view generated for the item is looked up, then disposed
                        // according to its type, removed and disconnected in that order.
                        var view = ToolbarHelper.GetView(toolbarItem);
                        if (view != null && Children.Contains(view))
                        {
                            if (view is CustomToolbarItemView customView)
                                customView.Dispose();
                            else if (view is DefaultToolbarItemView defaultView)
                                defaultView.Dispose();
                            Remove(view);
                            if (view.Handler != null && view.Handler!.PlatformView != null)
                            {
                                view.Handler!.DisconnectHandler();
                            }
                            view = null!;
                        }
                    }

                    // The item's view in the overflow menu is released the same way when it is a
                    // child here.
                    var moreItemView = toolbarItem.MoreItemView;
                    if (moreItemView != null)
                    {
                        if (Children.Contains(moreItemView))
                        {
                            if (moreItemView is MoreItemView moreView)
                                moreView.Dispose();
                            Remove(moreItemView);
                            if (moreItemView.Handler != null && moreItemView.Handler!.PlatformView != null)
                            {
                                moreItemView.Handler!.DisconnectHandler();
                            }
                        }

                        // The reference is cleared even when that view was never a child of this
                        // toolbar.
                        if (toolbarItem.MoreItemView != null)
                            toolbarItem.MoreItemView = null!;
                    }
                }
                else if (item is SeparatorToolbarItem SeparatorToolbarItem)
                {
                    // Separators only own a default view, which is disposed, removed and
                    // disconnected before the reference is cleared.
                    var defaultView = SeparatorToolbarItem.DefaultView;
                    if (defaultView != null && Children.Contains(defaultView))
                    {
                        if (defaultView is SeparatorView separatorView)
                            separatorView.Dispose();
                        Remove(defaultView);

                        if (defaultView.Handler != null && defaultView.Handler!.PlatformView != null)
                        {
                            defaultView.Handler!.DisconnectHandler();
                        }
                    }

                    if (SeparatorToolbarItem.DefaultView != null)
                        SeparatorToolbarItem.DefaultView = null;
                }
            }
        }

#endregion
    }
}
