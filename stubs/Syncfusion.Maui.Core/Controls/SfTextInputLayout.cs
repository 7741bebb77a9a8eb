// Stand-in for the control vendor's text input layout (SfTextInputLayout, LabelStyle), written from its callers in this repo.
// Built from MAUI's own controls: a bordered container holding the input view, its hint above it,
// optional leading and trailing views, and a helper or error line below.
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Core
{
    // ContainerType, ViewPosition and LabelStyle's properties are declared in TextInputLayout.cs.

    /// <summary>Colour and font of one of the layout's labels.</summary>
    public partial class LabelStyle : Element
    {
        internal void ApplyTo(Label label, Color fallbackColor, double fallbackSize)
        {
            label.TextColor = this.TextColor ?? fallbackColor;
            label.FontSize = this.FontSize > 0 ? this.FontSize : fallbackSize;
            label.FontFamily = this.FontFamily;
            label.FontAttributes = this.FontAttributes;
        }
    }

    /// <summary>
    /// Decorates an input view (Entry, Editor, ...) with a hint, a border or filled container,
    /// helper and error texts, and leading or trailing views.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public partial class SfTextInputLayout : Grid
    {
        static readonly Color DefaultStroke = Color.FromArgb("#79747E");
        static readonly Color DefaultErrorColor = Color.FromArgb("#B3261E");
        static readonly Color DefaultAssistiveColor = Color.FromArgb("#49454F");

        public static readonly BindableProperty ContentProperty = Create(nameof(Content), typeof(View), null, OnContentChanged);
        public static readonly BindableProperty HintProperty = Create(nameof(Hint), typeof(string), null);
        public static readonly BindableProperty ShowHintProperty = Create(nameof(ShowHint), typeof(bool), true);
        public static readonly BindableProperty IsHintAlwaysFloatedProperty = Create(nameof(IsHintAlwaysFloated), typeof(bool), false);
        public static readonly BindableProperty HelperTextProperty = Create(nameof(HelperText), typeof(string), null);
        public static readonly BindableProperty ShowHelperTextProperty = Create(nameof(ShowHelperText), typeof(bool), true);
        public static readonly BindableProperty ErrorTextProperty = Create(nameof(ErrorText), typeof(string), null);
        public static readonly BindableProperty HasErrorProperty = Create(nameof(HasError), typeof(bool), false);
        public static readonly BindableProperty ContainerTypeProperty = Create(nameof(ContainerType), typeof(ContainerType), ContainerType.Filled);
        public static readonly BindableProperty ContainerBackgroundProperty = Create(nameof(ContainerBackground), typeof(Brush), null);
        public static readonly BindableProperty StrokeProperty = Create(nameof(Stroke), typeof(Color), DefaultStroke);
        public static readonly BindableProperty FocusedStrokeThicknessProperty = Create(nameof(FocusedStrokeThickness), typeof(double), 2d);
        public static readonly BindableProperty UnfocusedStrokeThicknessProperty = Create(nameof(UnfocusedStrokeThickness), typeof(double), 1d);
        public static readonly BindableProperty OutlineCornerRadiusProperty = Create(nameof(OutlineCornerRadius), typeof(double), 4d);
        public static readonly BindableProperty ReserveSpaceForAssistiveLabelsProperty = Create(nameof(ReserveSpaceForAssistiveLabels), typeof(bool), true);
        public static readonly BindableProperty InputViewPaddingProperty = Create(nameof(InputViewPadding), typeof(Thickness), new Thickness(-1));
        public static readonly BindableProperty LeadingViewProperty = Create(nameof(LeadingView), typeof(View), null);
        public static readonly BindableProperty TrailingViewProperty = Create(nameof(TrailingView), typeof(View), null);
        public static readonly BindableProperty ShowLeadingViewProperty = Create(nameof(ShowLeadingView), typeof(bool), true);
        public static readonly BindableProperty ShowTrailingViewProperty = Create(nameof(ShowTrailingView), typeof(bool), true);
        public static readonly BindableProperty LeadingViewPositionProperty = Create(nameof(LeadingViewPosition), typeof(ViewPosition), ViewPosition.Inside);
        public static readonly BindableProperty TrailingViewPositionProperty = Create(nameof(TrailingViewPosition), typeof(ViewPosition), ViewPosition.Inside);
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = Create(nameof(EnablePasswordVisibilityToggle), typeof(bool), false);
        public static readonly BindableProperty HintLabelStyleProperty = Create(nameof(HintLabelStyle), typeof(LabelStyle), null);
        public static readonly BindableProperty HelperLabelStyleProperty = Create(nameof(HelperLabelStyle), typeof(LabelStyle), null);
        public static readonly BindableProperty ErrorLabelStyleProperty = Create(nameof(ErrorLabelStyle), typeof(LabelStyle), null);

        readonly Border container = new();
        readonly Grid inner = new();
        readonly Label hintLabel = new() { FontSize = 12, LineBreakMode = LineBreakMode.TailTruncation };
        readonly Label assistiveLabel = new() { FontSize = 12 };
        readonly Button passwordToggle = new() { Text = "👁", Padding = 0, BackgroundColor = Colors.Transparent, TextColor = DefaultAssistiveColor };
        bool isFocused;

        public SfTextInputLayout()
        {
            this.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            this.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            this.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            this.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            this.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

            this.inner.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            this.inner.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            this.inner.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            this.inner.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            this.inner.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            this.inner.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            this.inner.Add(this.hintLabel, 1, 0);
            this.passwordToggle.Clicked += (s, e) =>
            {
                if (this.Content is Entry entry)
                {
                    entry.IsPassword = !entry.IsPassword;
                }
            };

            this.container.Content = this.inner;
            this.Add(this.container, 1, 0);
            this.Add(this.assistiveLabel, 1, 1);
            this.UpdateLayoutParts();
        }

        public View Content { get => (View)this.GetValue(ContentProperty); set => this.SetValue(ContentProperty, value); }

        public string Hint { get => (string)this.GetValue(HintProperty); set => this.SetValue(HintProperty, value); }

        public bool ShowHint { get => (bool)this.GetValue(ShowHintProperty); set => this.SetValue(ShowHintProperty, value); }

        public bool IsHintAlwaysFloated { get => (bool)this.GetValue(IsHintAlwaysFloatedProperty); set => this.SetValue(IsHintAlwaysFloatedProperty, value); }

        public string HelperText { get => (string)this.GetValue(HelperTextProperty); set => this.SetValue(HelperTextProperty, value); }

        public bool ShowHelperText { get => (bool)this.GetValue(ShowHelperTextProperty); set => this.SetValue(ShowHelperTextProperty, value); }

        public string ErrorText { get => (string)this.GetValue(ErrorTextProperty); set => this.SetValue(ErrorTextProperty, value); }

        public bool HasError { get => (bool)this.GetValue(HasErrorProperty); set => this.SetValue(HasErrorProperty, value); }

        public ContainerType ContainerType { get => (ContainerType)this.GetValue(ContainerTypeProperty); set => this.SetValue(ContainerTypeProperty, value); }

        public Brush ContainerBackground { get => (Brush)this.GetValue(ContainerBackgroundProperty); set => this.SetValue(ContainerBackgroundProperty, value); }

        public Color Stroke { get => (Color)this.GetValue(StrokeProperty); set => this.SetValue(StrokeProperty, value); }

        public double FocusedStrokeThickness { get => (double)this.GetValue(FocusedStrokeThicknessProperty); set => this.SetValue(FocusedStrokeThicknessProperty, value); }

        public double UnfocusedStrokeThickness { get => (double)this.GetValue(UnfocusedStrokeThicknessProperty); set => this.SetValue(UnfocusedStrokeThicknessProperty, value); }

        public double OutlineCornerRadius { get => (double)this.GetValue(OutlineCornerRadiusProperty); set => this.SetValue(OutlineCornerRadiusProperty, value); }

        public bool ReserveSpaceForAssistiveLabels { get => (bool)this.GetValue(ReserveSpaceForAssistiveLabelsProperty); set => this.SetValue(ReserveSpaceForAssistiveLabelsProperty, value); }

        public Thickness InputViewPadding { get => (Thickness)this.GetValue(InputViewPaddingProperty); set => this.SetValue(InputViewPaddingProperty, value); }

        public View LeadingView { get => (View)this.GetValue(LeadingViewProperty); set => this.SetValue(LeadingViewProperty, value); }

        public View TrailingView { get => (View)this.GetValue(TrailingViewProperty); set => this.SetValue(TrailingViewProperty, value); }

        public bool ShowLeadingView { get => (bool)this.GetValue(ShowLeadingViewProperty); set => this.SetValue(ShowLeadingViewProperty, value); }

        public bool ShowTrailingView { get => (bool)this.GetValue(ShowTrailingViewProperty); set => this.SetValue(ShowTrailingViewProperty, value); }

        public ViewPosition LeadingViewPosition { get => (ViewPosition)this.GetValue(LeadingViewPositionProperty); set => this.SetValue(LeadingViewPositionProperty, value); }

        public ViewPosition TrailingViewPosition { get => (ViewPosition)this.GetValue(TrailingViewPositionProperty); set => this.SetValue(TrailingViewPositionProperty, value); }

        public bool EnablePasswordVisibilityToggle { get => (bool)this.GetValue(EnablePasswordVisibilityToggleProperty); set => this.SetValue(EnablePasswordVisibilityToggleProperty, value); }

        public LabelStyle HintLabelStyle { get => (LabelStyle)this.GetValue(HintLabelStyleProperty); set => this.SetValue(HintLabelStyleProperty, value); }

        public LabelStyle HelperLabelStyle { get => (LabelStyle)this.GetValue(HelperLabelStyleProperty); set => this.SetValue(HelperLabelStyleProperty, value); }

        public LabelStyle ErrorLabelStyle { get => (LabelStyle)this.GetValue(ErrorLabelStyleProperty); set => this.SetValue(ErrorLabelStyleProperty, value); }

        /// <summary>The hint label as shown (for the current hint, style and state).</summary>
        internal Label HintLabel => this.hintLabel;

        /// <summary>The helper or error label as shown.</summary>
        internal Label AssistiveLabel => this.assistiveLabel;

        static BindableProperty Create(string name, Type type, object defaultValue, BindableProperty.BindingPropertyChangedDelegate changed = null)
        {
            return BindableProperty.Create(name, type, typeof(SfTextInputLayout), defaultValue, propertyChanged: changed ?? OnLayoutPartChanged);
        }

        static void OnLayoutPartChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfTextInputLayout)bindable).UpdateLayoutParts();
        }

        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (SfTextInputLayout)bindable;
            if (oldValue is View oldView)
            {
                oldView.Focused -= layout.OnInputFocusChanged;
                oldView.Unfocused -= layout.OnInputFocusChanged;
                layout.inner.Remove(oldView);
            }

            if (newValue is View newView)
            {
                newView.Focused += layout.OnInputFocusChanged;
                newView.Unfocused += layout.OnInputFocusChanged;
                layout.inner.Add(newView, 1, 1);
            }

            layout.UpdateLayoutParts();
        }

        void OnInputFocusChanged(object sender, FocusEventArgs e)
        {
            this.isFocused = e.IsFocused;
            this.UpdateLayoutParts();
        }

        void PlaceSideView(View view, bool show, ViewPosition position, int insideColumn, int outsideColumn)
        {
            if (view == null)
            {
                return;
            }

            if (view.Parent is Layout parent)
            {
                parent.Remove(view);
            }

            if (!show)
            {
                return;
            }

            if (position == ViewPosition.Outside)
            {
                this.Add(view, outsideColumn, 0);
            }
            else
            {
                this.inner.Add(view, insideColumn, 0);
                Grid.SetRowSpan(view, 2);
            }
        }

        void UpdateLayoutParts()
        {
            // Hint: shown above the input view while there is a hint to show.
            this.hintLabel.Text = this.Hint;
            // The hint is always shown in its own row above the input in this stub, and
            // IsHintAlwaysFloated is stored but never read. In the vendor's layout, a hint that is
            // not floated sits inside the empty input like a placeholder and moves up on focus or
            // once there is text.
            this.hintLabel.IsVisible = this.ShowHint && !string.IsNullOrEmpty(this.Hint);
            Color accent = this.HasError ? DefaultErrorColor : (this.Stroke ?? DefaultStroke);
            (this.HintLabelStyle ?? new LabelStyle()).ApplyTo(this.hintLabel, accent, 12);

            // Helper or error text below the container.
            bool showError = this.HasError && !string.IsNullOrEmpty(this.ErrorText);
            this.assistiveLabel.Text = showError ? this.ErrorText : (this.ShowHelperText ? this.HelperText : null);
            LabelStyle assistiveStyle = showError ? this.ErrorLabelStyle : this.HelperLabelStyle;
            (assistiveStyle ?? new LabelStyle()).ApplyTo(this.assistiveLabel, showError ? DefaultErrorColor : DefaultAssistiveColor, 12);
            this.assistiveLabel.IsVisible = !string.IsNullOrEmpty(this.assistiveLabel.Text) || this.ReserveSpaceForAssistiveLabels;

            // Container: outlined border, filled background with underline, or nothing.
            double thickness = this.isFocused ? this.FocusedStrokeThickness : this.UnfocusedStrokeThickness;
            this.container.Stroke = new SolidColorBrush(accent);
            this.container.StrokeThickness = this.ContainerType == ContainerType.None ? 0 : thickness;
            // The Filled and None containers get a full rectangular stroke in this stub. The
            // vendor's filled container draws only a line along the bottom edge.
            this.container.StrokeShape = this.ContainerType == ContainerType.Outlined
                ? new RoundRectangle { CornerRadius = new CornerRadius(this.OutlineCornerRadius) }
                : new Rectangle();
            this.container.Background = this.ContainerType == ContainerType.Filled
                ? (this.ContainerBackground ?? new SolidColorBrush(Color.FromArgb("#E7E0EC")))
                : (this.ContainerBackground ?? Brush.Transparent);

            Thickness padding = this.InputViewPadding;
            this.inner.Padding = padding.Left < 0 ? new Thickness(12, 4) : padding;

            this.PlaceSideView(this.LeadingView, this.ShowLeadingView, this.LeadingViewPosition, 0, 0);
            this.PlaceSideView(this.TrailingView, this.ShowTrailingView, this.TrailingViewPosition, 2, 2);

            if (this.passwordToggle.Parent is Layout toggleParent)
            {
                toggleParent.Remove(this.passwordToggle);
            }

            if (this.EnablePasswordVisibilityToggle && this.Content is Entry)
            {
                this.inner.Add(this.passwordToggle, 3, 0);
                Grid.SetRowSpan(this.passwordToggle, 2);
            }
        }
    }
}
