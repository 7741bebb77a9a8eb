namespace Syncfusion.Maui.ImageEditor
{
    using global::System;
    using global::System.Collections.Generic;
    using global::Microsoft.Maui.Controls;
    using global::Microsoft.Maui.Graphics;
    using global::Syncfusion.Maui.Core.Internals;
    using global::Syncfusion.Maui.Graphics.Internals;
    using global::Syncfusion.Maui.Themes;
    using Toolbar = global::Syncfusion.Maui.Toolbar;
    
    
    /// <summary>
    /// Represents the SfImageEditor styles for the application shell.
    /// </summary>
    public sealed partial class SfImageEditorStyles : ResourceDictionary
    {
        public SfImageEditorStyles()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// Definition for Icon Tool Bar Item.
    /// </summary>
    internal sealed class IconToolBarItem : Syncfusion.Maui.Core.SfView
    {
        //Path F for icon 
        private global::Microsoft.Maui.Graphics.PathF pathF;

        //Text content 
        private string text;

        //Indicates whether the toolbar item is selected 
        private bool isSelected;

        //Indicates the Color of the icon and Text - Color 
        private global::Microsoft.Maui.Graphics.Color iconColor;

        private global::Microsoft.Maui.Graphics.Color textIconRectColor = Microsoft.Maui.Graphics.Colors.Transparent;

        //Indicates whether the cursor is hovered over the toolbar item or not 
        private bool isHovered;

        //Indicator Whether the toolbar item is keyboard pressed.
        private bool isKeyboardPressed;

        private global::Syncfusion.Maui.Core.SfEffectsView effectsView;

        // Indicates whether effect was applied on toolbar item 
        private bool isEffectApplied;

        // Indicates whether ripple animation is running
        private bool isRippleAnimationRunning;

        //Indicates Color for Text under toolbar icon 
        private global::Microsoft.Maui.Graphics.Color textColor;

        // Indicates name of the item 
        private string name;

        // Cached semantic nodes for accessibility support.
        private System.Collections.Generic.List<global::Syncfusion.Maui.Graphics.Internals.SemanticsNode> semanticsNodes;

        //Indicates the text style to the toolbar item
        private ImageEditorTextStyle textStyle;

        /// <summary>
        /// Backing BindableProperty for the <see cref="IconHoverBackground"/> property.
        /// </summary>
        internal static readonly BindableProperty IconHoverBackgroundProperty = BindableProperty.Create(nameof(IconHoverBackground), typeof(Color), typeof(IconToolBarItem), default(Color), defaultValueCreator: (bindable) =>
        {
            return Color.FromArgb("#1449454f");
        }, defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: OnIconPropertyChanged);

        /// <summary>
        /// Always use <see cref="IconHoverBackgroundProperty"/> instead.
        /// </summary>
        internal Color IconHoverBackground => (Color)GetValue(IconHoverBackgroundProperty);

        /// <summary>
        /// Backing BindableProperty for the <see cref="IconSelectionBackground"/> property.
        /// </summary>
        internal static readonly BindableProperty IconSelectionBackgroundProperty = BindableProperty.Create(nameof(IconSelectionBackground), typeof(Color), typeof(IconToolBarItem), default(Color), defaultValueCreator: (bindable) =>
        {
            return Color.FromArgb("#e2dde5");
        }, defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: OnIconPropertyChanged);

        /// <summary>
        /// Always use <see cref="IconSelectionBackgroundProperty"/> instead.
        /// </summary>
        internal Color IconSelectionBackground => (Color)GetValue(IconSelectionBackgroundProperty);

        /// <summary>
        /// Backing BindableProperty for the icon text size.
        /// </summary>
        internal static readonly BindableProperty IconTextSizeProperty = BindableProperty.Create("IconTextSize", typeof(double), typeof(IconToolBarItem), null, defaultValueCreator: (bindable) =>
        {
            return 12d;
        }, defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: OnIconPropertyChanged);

        /// <summary>
        /// Backing BindableProperty for the <see cref="ColorPaletteSelectionColor"/> property.
        /// </summary>
        internal static readonly BindableProperty ColorPaletteSelectionColorProperty = BindableProperty.Create(nameof(ColorPaletteSelectionColor), typeof(Color), typeof(IconToolBarItem), default(Color), defaultValueCreator: (bindable) =>
        {
            return Color.FromArgb("#6750A4");
        }, defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: OnIconPropertyChanged);

        /// <summary>
        /// Always use <see cref="ColorPaletteSelectionColorProperty"/> instead.
        /// </summary>
        internal Color ColorPaletteSelectionColor => (Color)GetValue(ColorPaletteSelectionColorProperty);

        /// <summary>
        /// Initializes a new instance of the <see cref="IconToolBarItem"/> class. 
        /// </summary>
        /// <param name="pathF">The path for icon</param>
        /// <param name="iconColor">The icon color</param>
        /// <param name="textColor">The text color</param>
        /// <param name="name">The name</param>
        /// <param name="text">The text</param>
        /// <param name="textStyle">The text style <see cref="ImageEditorTextStyle"/></param>
        internal IconToolBarItem(global::Microsoft.Maui.Graphics.PathF pathF, global::Microsoft.Maui.Graphics.Color iconColor, global::Microsoft.Maui.Graphics.Color textColor, string name, ImageEditorTextStyle textStyle, string? text = null)
        {
                // Theme resources must be registered before SetDynamicResources binds to their
                // keys.
                ThemeElement.InitializeThemeResources(this, "SfImageEditorTheme");
            SetDynamicResources();
            this.pathF = pathF;
            this.textColor = textColor;
            this.text = text;
            this.iconColor = iconColor;
            this.isSelected = false;
            this.isHovered = false;
            this.name = name;
            // Set the initial Toolbar resources
            this.AutomationId = this.name;
            this.textStyle = textStyle;
            // The item is drawn at 85% scale.
            this.Scale = 0.85;
            // Drawing below content keeps the child effects view's ripple above the drawn icon and
            // text.
            this.DrawingOrder = Core.DrawingOrder.BelowContent;
            this.effectsView = new Core.SfEffectsView();
            // The effects view ignores touches, so input reaches the toolbar. Ripples start only
            // through ApplyEffect.
            this.effectsView.ShouldIgnoreTouches = true;
            this.effectsView.AnimationCompleted += this.OnEffectsViewAnimationCompleted;
            this.effectsView.ClipToBounds = true;
            this.Add(this.effectsView);
            SemanticProperties.SetDescription(this, name);

            if (!string.IsNullOrEmpty(this.text))
            {
                // Falls back to the raw text when no localized string exists.
                string localizedText = SfImageEditorResources.GetLocalizedString(this.text!);
                this.text = string.IsNullOrEmpty(localizedText) ? this.text : localizedText;
            }
            this.IgnoreSafeArea = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the toolbar item is selected
        /// </summary>
        internal bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                if (this.isSelected == value)
                {
                    return;
                }

                this.isSelected = value;
                this.InvalidateDrawable();
            }
        }

        internal bool IsColorIcon { get; set; }

        internal bool IsShapeStroke { get; set; }

        internal bool IsSeparator { get; set; }

        /// <summary>
        /// Gets or sets the icon text color
        /// </summary>
        internal global::Microsoft.Maui.Graphics.Color TextColor
        {
            get
            {
                return this.textColor;
            }

            set
            {
                if (this.textColor == value)
                {
                    return;
                }

                this.textColor = value;
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Gets or sets the text style for the toolbar item
        /// </summary>
        internal ImageEditorTextStyle TextStyle
        {
            get
            {
                return this.textStyle;
            }

            set
            {
                if (this.textStyle == value)
                {
                    return;
                }

                this.textStyle = value;
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Gets or sets the icon color
        /// </summary>
        internal global::Microsoft.Maui.Graphics.Color IconColor
        {
            get
            {
                return this.iconColor;
            }

            set
            {
                if (this.iconColor == value)
                {
                    return;
                }

                this.iconColor = value;
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pointer is hovered with this toolbar item or not 
        /// </summary>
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

        /// <summary>
        /// Gets or sets a value indicating whether the toolbar item is keyboard pressed.
        /// </summary>
        internal bool IsKeyboardPressed
        {
            get
            {
                return this.isKeyboardPressed;
            }

            set
            {
                if (this.isKeyboardPressed == value)
                {
                    return;
                }

                this.isKeyboardPressed = value;
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Method to update the ripple effect on toolbar items
        /// </summary>
        /// <param name="args">To get more details about pointer touch interaction event</param>
        /// <returns>Returns whether to apply ripple effect or not</returns>
        internal IconToolBarItem? ApplyEffect(Toolbar.ToolbarItemTouchInteractionEventArgs args)
        {
            if (this.isEffectApplied && args.PointerActions == Toolbar.ToolbarItemPointerActions.Cancelled)
                this.RemoveEffect();
            else if (args.PointerActions == Toolbar.ToolbarItemPointerActions.Pressed)
            {
                // Apply ripple effect for Toolbar Item
                this.isEffectApplied = true;
                // Set together with isEffectApplied. RemoveEffect clears only the applied flag, so
                // backgrounds stay hidden until the animation completed event clears this one.
                this.isRippleAnimationRunning = true;
                this.effectsView.ApplyEffects(Core.SfEffects.Ripple, Core.RippleStartPosition.Touch);
                return this;
            }
            else if (args.PointerActions != Toolbar.ToolbarItemPointerActions.Released)
                this.RemoveEffect();

            // A Cancel, or any action other than Pressed or Up, clears the effect. Up keeps a
            // ripple started by Pressed, so the item is still returned while the effect stays
            // applied.
            return this.isEffectApplied ? this : null;
        }

        /// <summary>
        /// Method to remove the effect from rows and columns
        /// </summary>
        internal void RemoveEffect()
        {
            if (this.isEffectApplied == false)
                return;

            this.isEffectApplied = false;
            this.effectsView.Reset();
            this.InvalidateDrawable();
        }

        internal void SetSelectedColor(Color color)
        {
            if (this.textIconRectColor == color)
                return;

            this.textIconRectColor = color;
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Draws the content of the SfView using the specified canvas and bounds.
        /// </summary>
        /// <param name="canvas">The canvas on which the SfView should be drawn.</param>
        /// <param name="bounds">The bounds within which the SfView should be drawn.</param>
        protected sealed override void OnDraw(Microsoft.Maui.Graphics.ICanvas canvas, Microsoft.Maui.Graphics.RectF bounds)
        {
            // Zero or negative bounds occur before layout. Drawing is skipped to avoid negative
            // radii and offsets.
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;

            // Hover, selection and focus backgrounds are skipped while a ripple is applied or
            // still animating, so the two never overlap. OnEffectsViewAnimationCompleted redraws
            // them once the ripple ends.
            if (!this.isEffectApplied && !this.isRippleAnimationRunning)
            {
                var hasText = !string.IsNullOrEmpty(this.text);
                // Color palette items show selection with their own ring in DrawIcon, not with the
                // background highlight.
                if (this.IsSelected && !IsColorIcon)
                    ToolbarHelper.DrawSelection(canvas, bounds, hasText, IconSelectionBackground);

                if (this.IsHovered)
                    ToolbarHelper.DrawHover(canvas, bounds, hasText, IconHoverBackground);

                if (this.IsKeyboardPressed)
                    ToolbarHelper.DrawKeyboardFocus(canvas, bounds, hasText, IconHoverBackground, ColorPaletteSelectionColor);
            }

            // After Dispose sets TextStyle to null, nothing is drawn.
            if (TextStyle != null)
            {
                var textFontSize = string.IsNullOrEmpty(text) ? 0 : ImageHelper.GetTextFontSize(TextStyle.FontSize, true);
                this.DrawIcon(canvas, bounds, (float)textFontSize, out var pathYOffset);

                if (!string.IsNullOrEmpty(this.text))
                {
                    this.DrawText(canvas, bounds, (float)textFontSize, pathYOffset);
                }
            }
        }

        /// <summary>
        /// Measures the size of the content within the SfView based on the specified width and height constraints.
        /// </summary>
        /// <param name="widthConstraint">The width constraint.</param>
        /// <param name="heightConstraint">The height constraint.</param>
        /// <returns>The measured size of the content.</returns>
        protected sealed override Microsoft.Maui.Graphics.Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Setting geometry to the effectsView to make ripple start position inside the icon/text.
            if (this.effectsView.Clip == null && string.IsNullOrEmpty(this.text) && widthConstraint > 0 && heightConstraint > 0)
            {
                // Half the width is used for both radii and for the center, which assumes a
                // square, icon-only item. The clip is set once and never recomputed on later
                // measures.
                var radius = widthConstraint / 2;
                this.effectsView.Clip = new Microsoft.Maui.Controls.Shapes.EllipseGeometry
                {
                    Center = new Microsoft.Maui.Graphics.Point(radius, radius),
                    RadiusX = radius,
                    RadiusY = radius
                };
            }

            return base.MeasureContent(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Retrieves the semantics nodes for the SfView, providing accessibility information to assistive technologies using the specified width and height.
        /// </summary>
        /// <param name="widthConstraint">The width constraint.</param>
        /// <param name="heightConstraint">The height constraint.</param>
        /// <returns>A collection of semantics nodes representing the accessibility information of the SfView.</returns>
        protected sealed override List<SemanticsNode>? GetSemanticsNodesCore(double widthConstraint, double heightConstraint)
        {
            // The nodes are built once and then cached. Separators get no node, so they return
            // null or the empty cache. Bounds come from the first constraints and are not
            // refreshed.
            if ((this.semanticsNodes != null && this.semanticsNodes.Count > 0) || this.IsSeparator)
                return this.semanticsNodes;
            
            this.semanticsNodes = new List<SemanticsNode>(1);
                // The item name is localized and "Button" is added, so screen readers announce it
                // as a button.
                var localizedText = ToolbarHelper.GetLocalizedText(this.name);

                var childNode = new SemanticsNode
                {
                    Bounds = new Microsoft.Maui.Graphics.Rect(0, 0, widthConstraint, heightConstraint),
                    Text = $"{localizedText} {ToolbarHelper.GetLocalizedText("Button")}",
                };

            this.semanticsNodes.Add(childNode);
            return this.semanticsNodes;
        }

        /// <summary>
        /// Called when the handler is changed.
        /// </summary>
        protected sealed override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
            if (this.Handler == null)
            {
                // Detaching the handler is treated as end of life. Listeners and child handlers
                // are released, and the drawing fields are cleared, so the item is not reused
                // after this.
                this.Dispose();
            }
        }

        private static void OnIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is IconToolBarItem iconToolBarItem)
                iconToolBarItem.InvalidateDrawable();

        }

        private void DrawIcon(Microsoft.Maui.Graphics.ICanvas canvas, Microsoft.Maui.Graphics.RectF bounds, float textFontSize, out float pathYOffset)
        {
            // Only items named "TextColor" or "TextBackground" show the chosen color bar under
            // their icon. SetSelectedColor sets that color.
            if (name == "TextColor" || name == "TextBackground")
            {
                if (this.textIconRectColor != null)
                    this.DrawColorRect(canvas, bounds);
            }

            canvas.SaveState();
            pathYOffset = 0;

            canvas.FillColor = IconColor;

            if (this.IsSeparator)
            {
                canvas.StrokeColor = this.IconColor;
                canvas.StrokeSize = 1;
                canvas.DrawLine(bounds.Width / 2, bounds.Y, bounds.Width / 2, bounds.Bottom);
            }
            else if (this.pathF != null)
            {
                // The 4 added to the font size is the gap between icon and caption. With no
                // caption the size stays 0, so the icon is centered on its own.
                textFontSize = textFontSize > 0 ? textFontSize + 4 : 0;
                // Horizontal offset moves the path's own center onto the bounds center. It is
                // clamped at zero, so the path is never shifted left.
                var xOffset = Math.Max(0f, bounds.Left + bounds.Center.X - this.pathF.Bounds.Center.X);
                // Vertical offset centers the icon and caption as one block: with bounds 0..48
                // high, path height 20 and font 12 (padded to 16), the offset is 24 - 36/2 = 6.
                // Clamped at zero so a tall block never starts above the bounds.
                pathYOffset = Math.Max(0f, bounds.Top + bounds.Center.Y - (this.pathF.Bounds.Height + textFontSize) / 2f);
                canvas.Translate(xOffset, pathYOffset);
                if (IsShapeStroke)
                {
                    canvas.StrokeSize = 4f;
                    canvas.StrokeColor = IconColor;
                    canvas.DrawPath(this.pathF);
                }
                else
                    canvas.FillPath(this.pathF);
            }
            else if (this.IconColor == Microsoft.Maui.Graphics.Colors.Transparent) //transparent color
            {
                DrawOpacityIcon(canvas, bounds);
            }
            else if (IsSelected)
            {
                canvas.StrokeSize = 5;
                canvas.StrokeColor = ColorPaletteSelectionColor;
                // The selected swatch is a ring with radius width/2 - 8 around an inner fill with
                // radius width/2 - 15. Max(1, ...) keeps the radii positive on very small items.
                canvas.DrawCircle(bounds.Center, Math.Max(1, (bounds.Width / 2) - 8));
                canvas.FillCircle(bounds.Center, Math.Max(1, (bounds.Width / 2) - 15));
            }
            else
            {
                canvas.FillCircle(bounds.Center, Math.Max(1, (bounds.Width / 2) - 10));
            }

            canvas.RestoreState();
        }

        private void DrawColorRect(ICanvas canvas, RectF bounds)
        {
            canvas.SaveState();

            var rectWidth = 20;
            var rectHeight = 4;
            var xOffset = (bounds.Left + bounds.Right - rectWidth) / 2;
            // The bar sits 15 units below the vertical center, under the icon glyph.
            var yOffset = (bounds.Top + bounds.Bottom - rectHeight) / 2 + 15;
            // A fully transparent color, detected either by equality or by zero alpha, is drawn as
            // a checkered bar instead of an invisible rectangle.
            if (textIconRectColor == Colors.Transparent || (textIconRectColor != null && textIconRectColor.Alpha == 0))
            {
                var size = 2.5;
                var maxRectHeight = 5; // As the rect size changes based on size or theme, considering max height as based count for drawing checkered drawable.
                // 20 / 2.5 gives 8 columns, and 5 / 2.5 gives 2 rows, so the checker is 5 tall
                // while the solid bar is only 4.
                var count = (int)(rectWidth / size);
                var maxRow = (int)(maxRectHeight / size); // As the rect size changes based on size or theme, considering max height as based count for drawing checkered drawable.
                var opacityPath = new PathF();
                canvas.StrokeColor = ToolbarHelper.GetOpacityIconColor();
                for (var rowCount = 0; rowCount < maxRow; rowCount++)
                {
                    for (var columnCount = 0; columnCount < count; columnCount++)
                    {
                        // Cells are filled only where row plus column is even, which makes the
                        // alternating checker pattern.
                        if ((rowCount + columnCount) % 2 == 0)
                        {
                            canvas.FillColor = ToolbarHelper.GetOpacityIconColor();
                            var x = (float)(xOffset + (columnCount * size));
                            var y = (float)(yOffset + (rowCount * size));

                            var rectangle = new Rect(x, y, size, size);
                            opacityPath.AppendRectangle(rectangle, false);
                        }
                    }
                }

                canvas.FillPath(opacityPath);
            }
            else
            {
                canvas.FillColor = textIconRectColor;
                canvas.FillRectangle(new RectF(xOffset, yOffset, rectWidth, rectHeight));
            }

            canvas.RestoreState();
        }

        private void DrawOpacityIcon(ICanvas canvas, RectF bounds)
        {
            float radius;
            var rect = 6;
            if (this.IsSelected)
            {
                canvas.StrokeSize = 5;
                canvas.StrokeColor = ColorPaletteSelectionColor;
                canvas.DrawCircle(bounds.Center, Math.Max(1, (bounds.Width / 2) - 8));
                radius = Math.Max(1, (bounds.Width / 2) - 15);
                // Cells are smaller when selected because the inner circle shrinks from width/2 -
                // 10 to width/2 - 15, to leave room for the selection ring.
                rect = 4;
            }
            else
            {
                radius = Math.Max(1, (bounds.Width / 2) - 10);
            }

            var center = bounds.Center.X;
            // Checker cells cover the circle's bounding square. With radius 14 and cell 6 there
            // are 4 cells per row (28 / 6, truncated), and the circular clip trims the corners.
            var count = (int)(2 * radius / rect);
            var maxRow = (int)(2 * radius / rect);
            var path = new PathF();
            // The circle uses center X for both coordinates, which assumes the bounds start at the
            // origin and are square.
            path.AppendCircle(center, center, radius);
            // The clip is not saved or restored inside this method. It relies on the SaveState and
            // RestoreState in DrawIcon around this call.
            canvas.ClipPath(path);
            var opacityPath = new PathF();
            canvas.FillColor = ToolbarHelper.GetOpacityIconColor();
            for (var rowCount = 0; rowCount < maxRow; rowCount++)
            {
                for (var columnCount = 0; columnCount < count; columnCount++)
                {
                    if ((rowCount + columnCount) % 2 == 0)
                    {
                        var x = center - radius + (columnCount * rect);
                        var y = center - radius + (rowCount * rect);
                        var rectangle = new Rect(x, y, rect, rect);
                        opacityPath.AppendRectangle(rectangle, false);
                    }
                }
            }

            canvas.FillPath(opacityPath);
        }

        private void DrawText(Microsoft.Maui.Graphics.ICanvas canvas, Microsoft.Maui.Graphics.RectF bounds, float textFontSize, float pathYOffset)
        {
            if (this.text == null || this.TextStyle == null)
            {
                return;
            }

            canvas.SaveState();

            canvas.FontColor = this.TextColor;
            canvas.FontSize = textFontSize;

            var pathHeight = this.pathF?.Bounds.Height ?? 0;
            // When there is no icon path, the caption starts at the top of the bounds instead of
            // below an icon offset.
            pathYOffset = pathHeight > 0 ? pathYOffset : 0;

            // The caption takes the space under the icon: it starts at the icon's bottom edge and
            // fills the remaining height.
            var textBounds = new RectF(0, pathYOffset + pathHeight, bounds.Width, bounds.Height - (pathYOffset + pathHeight));
            var style = ImageHelper.GetTextStyle(this.TextStyle, textFontSize);
            canvas.DrawText(
                          this.text,
                          textBounds,
                          HorizontalAlignment.Center,
                          VerticalAlignment.Center,
                          style);

            canvas.RestoreState();
        }

        private void OnEffectsViewAnimationCompleted(object? sender, EventArgs e)
        {
            this.isRippleAnimationRunning = false;
            // Redraws only when a hidden background now needs to appear.
            if (IsSelected || IsHovered)
                InvalidateDrawable();
        }

        private void SetDynamicResources()
        {
            this.SetDynamicResource(IconHoverBackgroundProperty, "SfImageEditorHoverToolbarIconBackground");
            this.SetDynamicResource(IconSelectionBackgroundProperty, "SfImageEditorPressedToolbarIconBackground");
            this.SetDynamicResource(IconTextSizeProperty, "SfImageEditorNormalToolbarTextFontSize");
            this.SetDynamicResource(ColorPaletteSelectionColorProperty, "SfImageEditorFocusedColorPaletteColor");
        }

        private void Dispose()
        {
            if (this.effectsView != null)
            {
                this.effectsView.AnimationCompleted -= this.OnEffectsViewAnimationCompleted;
                this.effectsView.RemoveGestureListener(this.effectsView);
                this.effectsView.RemoveTouchListener(this.effectsView);
                foreach (var child in this.Children)
                {
                    if (child.Handler != null && child.Handler.PlatformView != null)
                    {
                        child.Handler.DisconnectHandler();
                    }
                }
            }

            if (this.pathF != null)
            {
                this.pathF = null;
            }

            if (this.semanticsNodes != null)
            {
                this.semanticsNodes.Clear();
            }
            
            if (this.TextStyle != null)
            {
                this.TextStyle = null!;
            }
        }
    }
}
