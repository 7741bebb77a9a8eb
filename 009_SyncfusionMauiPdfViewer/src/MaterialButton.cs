/*
 * Builds a button whose text, background and border follow its pointer and enabled state. Press,
 * release, pointer enter and exit, and IsEnabled changes set two flags and call ApplyState, which
 * picks one state's values in the order disabled, pressed, hovered, normal and writes them to the
 * base Button. Every styling setter also calls ApplyState, so a change shows at once in whatever
 * state the button is in. Hover, pressed and disabled values left unset fall back to the normal
 * ones through their getters.
 */
namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// A button styled by state: normal, hovered, pressed and disabled each have their own text, background
    /// and border colours, border thickness and corner radius. The dialogs and toolbars set these per theme.
    /// </summary>
    internal class MaterialButton : Button
    {
        private Color normalTextColor = Colors.Black;
        /// <summary>
        /// Null until set, so HoverTextColor returns the normal text colour; the pressed text and
        /// hover, pressed and disabled border colours fall back the same way.
        /// </summary>
        private Color hoverTextColor;
        private Color pressedTextColor;
        private Color disabledTextColor = Color.FromRgba(28, 27, 31, 97);
        private Color normalBackgroundColor = Colors.Transparent;
        private Color hoverBackgroundColor = Color.FromRgba(73, 69, 79, 20);
        private Color pressedBackgroundColor = Color.FromRgba(73, 69, 79, 31);
        private Color disabledBackgroundColor = Colors.Transparent;
        private Color normalBorderColor = Colors.Transparent;
        private Color hoverBorderColor;
        private Color pressedBorderColor;
        private Color disabledBorderColor;
        private double normalBorderThickness;
        /// <summary>
        /// A negative thickness means unset: the Hover, Pressed and Disabled getters then return
        /// normalBorderThickness, so -1 with a normal thickness of 2 draws 2.
        /// </summary>
        private double hoverBorderThickness = -1;
        private double pressedBorderThickness = -1;
        private double disabledBorderThickness = -1;
        private double normalFontSize = 14;
        private double normalCornerRadius = 20;
        private bool isHovered;
        private bool isPressed;

        internal MaterialButton()
        {
            this.BackgroundColor = Colors.Transparent;
            this.BorderWidth = 0;
            // Pressed and Released only toggle the pressed flag; the hover flag is left alone, so
            // a release under the pointer returns to the hovered look.
            this.Pressed += (s, e) => { this.isPressed = true; this.ApplyState(); };
            this.Released += (s, e) => { this.isPressed = false; this.ApplyState(); };
            var pointer = new PointerGestureRecognizer();
            pointer.PointerEntered += (s, e) => { this.isHovered = true; this.ApplyState(); };
            // Leaving also clears the pressed flag, so a press dragged off the button does not
            // keep the pressed look after the pointer is gone.
            pointer.PointerExited += (s, e) => { this.isHovered = false; this.isPressed = false; this.ApplyState(); };
            this.GestureRecognizers.Add(pointer);
            // Enabling or disabling changes no pointer flag, so the look is applied again here to
            // switch to or from the disabled values.
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(this.IsEnabled))
                {
                    this.ApplyState();
                }
            };
            // Writes the normal values before any event fires, so the base Button starts in the
            // normal look.
            this.ApplyState();
        }

        internal Color NormalTextColor { get => this.normalTextColor; set { this.normalTextColor = value; this.ApplyState(); } }

        internal Color HoverTextColor { get => this.hoverTextColor ?? this.normalTextColor; set { this.hoverTextColor = value; this.ApplyState(); } }

        internal Color PressedTextColor { get => this.pressedTextColor ?? this.normalTextColor; set { this.pressedTextColor = value; this.ApplyState(); } }

        internal Color DisabledTextColor { get => this.disabledTextColor; set { this.disabledTextColor = value; this.ApplyState(); } }

        internal Color NormalBackgroundColor { get => this.normalBackgroundColor; set { this.normalBackgroundColor = value; this.ApplyState(); } }

        internal Color HoverBackgroundColor { get => this.hoverBackgroundColor; set { this.hoverBackgroundColor = value; this.ApplyState(); } }

        internal Color PressedBackgroundColor { get => this.pressedBackgroundColor; set { this.pressedBackgroundColor = value; this.ApplyState(); } }

        internal Color DisabledBackgroundColor { get => this.disabledBackgroundColor; set { this.disabledBackgroundColor = value; this.ApplyState(); } }

        internal Color NormalBorderColor { get => this.normalBorderColor; set { this.normalBorderColor = value; this.ApplyState(); } }

        internal Color HoverBorderColor { get => this.hoverBorderColor ?? this.normalBorderColor; set { this.hoverBorderColor = value; this.ApplyState(); } }

        internal Color PressedBorderColor { get => this.pressedBorderColor ?? this.normalBorderColor; set { this.pressedBorderColor = value; this.ApplyState(); } }

        internal Color DisabledBorderColor { get => this.disabledBorderColor ?? this.normalBorderColor; set { this.disabledBorderColor = value; this.ApplyState(); } }

        internal double NormalBorderThickness { get => this.normalBorderThickness; set { this.normalBorderThickness = value; this.ApplyState(); } }

        /// <summary>
        /// Zero is a valid override here, because only negative values fall back; setting 0 gives a
        /// hovered button no border even when the normal thickness is 1.
        /// </summary>
        internal double HoverBorderThickness { get => this.hoverBorderThickness < 0 ? this.normalBorderThickness : this.hoverBorderThickness; set { this.hoverBorderThickness = value; this.ApplyState(); } }

        internal double PressedBorderThickness { get => this.pressedBorderThickness < 0 ? this.normalBorderThickness : this.pressedBorderThickness; set { this.pressedBorderThickness = value; this.ApplyState(); } }

        internal double DisabledBorderThickness { get => this.disabledBorderThickness < 0 ? this.normalBorderThickness : this.disabledBorderThickness; set { this.disabledBorderThickness = value; this.ApplyState(); } }

        /// <summary>
        /// Writes straight to FontSize without ApplyState, because the font size is the same in
        /// every state.
        /// </summary>
        internal double NormalFontSize { get => this.normalFontSize; set { this.normalFontSize = value; this.FontSize = value; } }

        /// <summary>
        /// CornerRadius takes an int, so the value is truncated: 20.7 becomes 20.
        /// </summary>
        internal double NormalCornerRadius { get => this.normalCornerRadius; set { this.normalCornerRadius = value; this.CornerRadius = (int)value; } }

        /// <summary>
        /// Whether a press shows the ripple colour (<see cref="ButtonRippleBackground"/>) instead of the pressed background.
        /// </summary>
        internal bool IsEnableRippleEffect { get; set; }

        /// <summary>
        /// Used only when IsEnableRippleEffect is true and this is not null; otherwise a press
        /// shows only PressedBackgroundColor.
        /// </summary>
        internal Brush? ButtonRippleBackground { get; set; }

        /// <summary>
        /// Puts the button back to its normal look when the view holding it goes away while hovered or pressed.
        /// </summary>
        /// <summary>
        /// Whether the button takes the glass-style theme's primary colours.
        /// </summary>
        internal bool EnableLiquidGlassEffect
        {
            get => this.enableLiquidGlassEffect;
            set
            {
                this.enableLiquidGlassEffect = value;
                // Setting false leaves the normal colours as they are; setting true sets them
                // through their setters, which apply them at once.
                if (value)
                {
                    this.NormalBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                    this.NormalTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                }
            }
        }

        private bool enableLiquidGlassEffect;

        /// <summary>
        /// Releases the button when the dialog holding it is disposed: it stops tracking the pointer and leaves its handler.
        /// </summary>
        internal void Dispose()
        {
            // Clearing the recognizers drops the pointer enter and exit handlers, so hover no
            // longer changes the look.
            this.GestureRecognizers.Clear();
            this.Handler?.DisconnectHandler();
        }

        internal void ResetStyleOnDisappearing()
        {
            // With both flags cleared, ApplyState shows the normal look, or the disabled look if
            // the button is disabled.
            this.isHovered = false;
            this.isPressed = false;
            this.ApplyState();
        }

        private void ApplyState()
        {
            // Cleared first so that a ripple brush set by an earlier press does not stay over the
            // background colour in the states that follow.
            this.Background = null;
            // Disabled wins over every other flag: a disabled button that is hovered or pressed
            // still shows the disabled values.
            if (!this.IsEnabled)
            {
                this.TextColor = this.DisabledTextColor;
                this.BackgroundColor = this.DisabledBackgroundColor;
                this.BorderColor = this.DisabledBorderColor;
                this.BorderWidth = this.DisabledBorderThickness;
            }
            else if (this.isPressed)
            {
                this.TextColor = this.PressedTextColor;
                this.BackgroundColor = this.PressedBackgroundColor;
                // The ripple brush is laid over the pressed background colour, which is still set
                // just above.
                this.Background = this.IsEnableRippleEffect && this.ButtonRippleBackground != null ? this.ButtonRippleBackground : null;
                this.BorderColor = this.PressedBorderColor;
                this.BorderWidth = this.PressedBorderThickness;
            }
            else if (this.isHovered)
            {
                this.TextColor = this.HoverTextColor;
                this.BackgroundColor = this.HoverBackgroundColor;
                this.BorderColor = this.HoverBorderColor;
                this.BorderWidth = this.HoverBorderThickness;
            }
            else
            {
                this.TextColor = this.NormalTextColor;
                this.BackgroundColor = this.NormalBackgroundColor;
                this.BorderColor = this.NormalBorderColor;
                this.BorderWidth = this.NormalBorderThickness;
            }
        }
    }
}
