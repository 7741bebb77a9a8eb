using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Settings for customizing the appearance of the RichTextEditor toolbar.
    /// </summary>
    public class RichTextEditorToolbarSettings : Element, IThemeElement
    {
        #region Fields

        /// <summary>
        /// Owner editor that receives refresh requests. It is written only through the
        /// RichTextEditor setter, which ignores null, so once set it stays until another non-null
        /// editor replaces it.
        /// </summary>
        private SfRichTextEditor? _richTextEditor;

        #endregion

        #region Properties

        /// <summary>
        /// Using this ICollorProperty,we can set the background color of the toolbar.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor),
                                             typeof(Color), typeof(RichTextEditorToolbarSettings),
                                             defaultValueCreator: bindable => Color.FromRgba("#F7F2FB"),
                                             defaultBindingMode: BindingMode.OneWay,
                                             propertyChanged: OnBackgroundColorChanged);

        /// <summary>
        /// Using this ICollorProperty,we can set the text color of the toolbar.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor),
                                             typeof(Color), typeof(RichTextEditorToolbarSettings),
                                             defaultValueCreator: bindable => Color.FromRgba("#49454F"),
                                             defaultBindingMode: BindingMode.OneWay,
                                             propertyChanged: OnTextColorChanged);

        /// <summary>
        /// Specifies the scroll button displayed in the rich text editor toolbar is visible or not.
        /// </summary>
        public static readonly BindableProperty IsScrollButtonVisibleProperty = BindableProperty.Create(nameof(IsScrollButtonVisible),
                                             typeof(bool), typeof(RichTextEditorToolbarSettings), defaultValue: false,
                                             defaultBindingMode: BindingMode.OneWay,
                                             propertyChanged: IsScrollButtonVisiblePropertyChanged);

        /// <summary>
        /// Identifies the <see cref="ForwardIconColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ForwardIconColorProperty =
            BindableProperty.Create(nameof(ForwardIconColor), typeof(Color), typeof(RichTextEditorToolbarSettings),
            defaultValueCreator: bindable => Color.FromArgb("#49454F"),
            defaultBindingMode: BindingMode.OneWay, propertyChanged: OnForwardIconColorChanged);

        /// <summary>
        /// Identifies the <see cref="ForwardIconBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ForwardIconBackgroundProperty =
            BindableProperty.Create(nameof(ForwardIconBackground), typeof(Brush), typeof(RichTextEditorToolbarSettings),
            defaultValueCreator: bindable => Brush.Transparent,
            defaultBindingMode: BindingMode.OneWay, propertyChanged: OnForwardIconBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="BackwardIconColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackwardIconColorProperty =
            BindableProperty.Create(nameof(BackwardIconColor), typeof(Color), typeof(RichTextEditorToolbarSettings),
            defaultValueCreator: bindable => Color.FromArgb("#49454F"),
            defaultBindingMode: BindingMode.OneWay, propertyChanged: OnBackwardIconColorChanged);

        /// <summary>
        /// Identifies the <see cref="BackwardIconBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackwardIconBackgroundProperty =
            BindableProperty.Create(nameof(BackwardIconBackground), typeof(Brush), typeof(RichTextEditorToolbarSettings),
            defaultValueCreator: bindable => Brush.Transparent,
            defaultBindingMode: BindingMode.OneWay, propertyChanged: OnBackwardIconBackgroundChanged);

        /// <summary>
        /// Identifies the <see cref="SeparatorColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SeparatorColorProperty =
            BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(RichTextEditorToolbarSettings),
            defaultValueCreator: bindable => Color.FromRgba("#CAC4D0"),
            defaultBindingMode: BindingMode.OneWay, propertyChanged: OnSeparatorColorChanged);

        /// <summary>
        /// Identifies the <see cref="SeparatorThickness"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SeparatorThicknessProperty =
            BindableProperty.Create(nameof(SeparatorThickness), typeof(double), typeof(RichTextEditorToolbarSettings), 1.0, defaultBindingMode: BindingMode.Default,
            propertyChanged: OnSeparatorThicknessChanged);

        /// <summary>
        /// Identifies the <see cref="SelectionColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectionColorProperty =
           BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(RichTextEditorToolbarSettings),
           defaultValueCreator: bindable => Color.FromRgba("#1C1B1F"),
           defaultBindingMode: BindingMode.OneWay, propertyChanged: OnSelectionColorPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="HoverIconColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty HoverIconColorProperty =
           BindableProperty.Create("HoverIconColor", typeof(Color), typeof(RichTextEditorToolbarSettings),
           defaultValueCreator: bindable => Color.FromRgba("#1C1B1F1A"),
           defaultBindingMode: BindingMode.OneWay, propertyChanged: OnHoverIconColorPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="DisabledIconColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty DisabledIconColorProperty =
           BindableProperty.Create("DisabledIconColor", typeof(Color), typeof(RichTextEditorToolbarSettings),
           defaultValueCreator: bindable => Color.FromRgba("#49454F"),
           defaultBindingMode: BindingMode.OneWay, propertyChanged: OnDisabledIconColorPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="ButtonSeparatorColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty ButtonSeparatorColorProperty =
           BindableProperty.Create(nameof(ButtonSeparatorColor), typeof(Color), typeof(RichTextEditorToolbarSettings),
           defaultValueCreator: bindable => Color.FromRgba("#CAC4D0"),
           defaultBindingMode: BindingMode.OneWay, propertyChanged: OnButtonSeparatorColorPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="CloseIconColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty CloseIconColorProperty =
          BindableProperty.Create(nameof(CloseIconColor), typeof(Color), typeof(RichTextEditorToolbarSettings),
          defaultValueCreator: bindable => Color.FromRgba("#49454F"),
          defaultBindingMode: BindingMode.OneWay, propertyChanged: OnCloseIconColorPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="TableContextIconColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty TableContextIconColorProperty =
          BindableProperty.Create(nameof(TableContextIconColor), typeof(Color), typeof(RichTextEditorToolbarSettings),
          defaultValueCreator: bindable => Color.FromRgba("#49454F"),
          defaultBindingMode: BindingMode.OneWay, propertyChanged: OnTableContextIconColorPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="TableContextTextColor"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty TableContextTextColorProperty =
          BindableProperty.Create(nameof(TableContextTextColor), typeof(Color), typeof(RichTextEditorToolbarSettings),
          defaultValueCreator: bindable => Color.FromRgba("#49454F"),
          defaultBindingMode: BindingMode.OneWay, propertyChanged: OnTableContextTextColorPropertyChanged);

        /// <summary>
        /// Identifies the <see cref="HoverBackground"/> bindable property.
        /// </summary>
        internal static readonly BindableProperty HoverBackgroundProperty =
           BindableProperty.Create("HoverBackground", typeof(Color), typeof(RichTextEditorToolbarSettings),
           defaultValueCreator: bindable => Color.FromRgba("#1C1B1F1A"),
           defaultBindingMode: BindingMode.OneWay, propertyChanged: OnHoverBackgroundPropertyChanged);

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextEditorToolbarSettings"/> class.
        /// </summary>
        public RichTextEditorToolbarSettings()
        {
            // Initialize theme resources using the SfRichTextEditorTheme HashMap
            ThemeElement.InitializeThemeResources(this, "SfRichTextEditorTheme");

            // Initialize color properties using theme resources with SetDynamicResource
            this.SetDynamicResource(TextColorProperty, "SfRichTextToolbarItemNormalTextColor");
            // The theme keys resolve only after InitializeThemeResources above has run for
            // "SfRichTextEditorTheme". Each dynamic resource overrides the property's
            // default-value creator while the key resolves, and assigning the property directly
            // replaces the theme link for that property. IsScrollButtonVisible and
            // SeparatorThickness get no theme key, so they keep their declared defaults (false and
            // 1.0) unless set.
            this.SetDynamicResource(BackgroundColorProperty, "SfRichTextToolbarItemNormalBackground");
            this.SetDynamicResource(ForwardIconColorProperty, "SfRichTextToolbarForwardButtonIconColor");
            this.SetDynamicResource(ForwardIconBackgroundProperty, "SfRichTextToolbarForwardButtonBackground");
            this.SetDynamicResource(BackwardIconColorProperty, "SfRichTextToolbarBackwardButtonIconColor");
            this.SetDynamicResource(BackwardIconBackgroundProperty, "SfRichTextToolbarBackwardButtonBackground");
            this.SetDynamicResource(SeparatorColorProperty, "SfRichTextToolbarSeparatorStroke");
            // SelectionColor, HoverIconColor, DisabledIconColor and HoverBackground are themed
            // like the rest, so a theme switch updates them without any code in the theme
            // callbacks below.
            this.SetDynamicResource(SelectionColorProperty, "SfRichTextToolbarItemSelectionIconColor");
            this.SetDynamicResource(HoverIconColorProperty, "SfRichTextToolbarItemHoverIconColor");
            this.SetDynamicResource(DisabledIconColorProperty, "SfRichTextToolbarItemDisabledIconColor");
            this.SetDynamicResource(CloseIconColorProperty, "SfRichTextToolbarCloseIconColor");
            this.SetDynamicResource(TableContextIconColorProperty, "SfRichTextToolbarTableContextIconColor");
            this.SetDynamicResource(TableContextTextColorProperty, "SfRichTextToolbarTableContextTextColor");
            this.SetDynamicResource(HoverBackgroundProperty, "SfRichTextToolbarItemHoverBackground");
            // Each resource assignment here can fire its property-changed handler. This runs in
            // the constructor, before a parent is set, so InvalidateToolBar does nothing at this
            // point.
            this.SetDynamicResource(ButtonSeparatorColorProperty, "SfRichTextToolbarButtonSeparatorColor");
        }
        /// <summary>
        /// Handles theme changes for this rich text editor toolbar settings.
        /// </summary>
        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Both theme hooks are empty because theme changes reach these settings through the
        /// dynamic resources set in the constructor.
        /// </summary>
        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the color of the text in the rich text editor toolbar items.
        /// </summary>
        /// <value>
        /// The color of the text.
        /// </value>
        /// <remarks>
        /// This property uses a one-way binding mode.
        /// </remarks>
        /// <example>
        /// The following example demonstrates how to set the TextColor property.
        /// <code language="xaml">
        /// <![CDATA[
        /// <richTextEditor:SfRichTextEditor.ToolbarSettings>
        ///     <richTextEditor:RichTextEditorToolbarSettings TextColor="Black" />
        /// </richTextEditor:SfRichTextEditor.ToolbarSettings>
        /// ]]>
        /// </code>
        /// The following example demonstrates how to access, set and reset the TextColor property.
        /// <code lang="C#">
        /// <![CDATA[
        /// RichTextEditorToolbarSettings toolbarSettings = new RichTextEditorToolbarSettings();
        /// toolbarSettings.TextColor = Colors.Black;
        /// ]]>
        /// </code>
        /// </example>
        public Color TextColor
        {
            get
            {
                // The cast relies on the property always holding a Color. The default creator and
                // the theme resource both supply one.
                return (Color)GetValue(TextColorProperty);
            }

            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the background color of the toolbar.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return (Color)GetValue(BackgroundColorProperty);

            }
            set
            {
                SetValue(BackgroundColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scroll button on the rich text editor toolbar is visible.
        /// </summary>
        public bool IsScrollButtonVisible
        {
            get { return (bool)GetValue(IsScrollButtonVisibleProperty); }
            set { SetValue(IsScrollButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon color of the forward button in the rich text editor toolbar.
        /// </summary>
        /// <value>
        /// The color of the forward button icon.
        /// </value>
        public Color ForwardIconColor
        {
            get
            {
                return (Color)GetValue(ForwardIconColorProperty);
            }
            set
            {
                SetValue(ForwardIconColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the background brush of the forward button in the rich text editor toolbar.
        /// </summary>
        /// <value>
        /// The brush used to paint the background of the forward button.
        /// </value>
        public Brush ForwardIconBackground
        {
            get
            {
                return (Brush)GetValue(ForwardIconBackgroundProperty);
            }
            set
            {
                SetValue(ForwardIconBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the icon color of the backward button in the rich text editor toolbar.
        /// </summary>
        /// <value>
        /// The color of the backward button icon.
        /// </value>
        public Color BackwardIconColor
        {
            get
            {
                return (Color)GetValue(BackwardIconColorProperty);
            }
            set
            {
                SetValue(BackwardIconColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the background brush of the backward button in the rich text editor toolbar.
        /// </summary>
        /// <value>
        /// The brush used to paint the background of the backward button.
        /// </value>
        public Brush BackwardIconBackground
        {
            get
            {
                return (Brush)GetValue(BackwardIconBackgroundProperty);
            }
            set
            {
                SetValue(BackwardIconBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the separator line in the rich text editor toolbar.
        /// </summary>
        /// <value>
        /// The color of the separator line.
        /// </value>
        public Color SeparatorColor
        {
            get
            {
                return (Color)GetValue(SeparatorColorProperty);
            }
            set
            {
                SetValue(SeparatorColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the separator line in the rich text editor toolbar.
        /// </summary>
        /// <value>
        /// The thickness of the separator line (default: 1.0).
        /// </value>
        public double SeparatorThickness
        {
            get
            {
                return (double)GetValue(SeparatorThicknessProperty);
            }
            set
            {
                SetValue(SeparatorThicknessProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the selected toolbar item.
        /// </summary>
        /// <value>
        /// The color to be applied when a toolbar item is selected.
        /// </value>
        /// <example>
        /// The following example demonstrates how to set the SelectionColor property.
        /// <code language="xaml">
        /// <![CDATA[
        /// <richTextEditor:SfRichTextEditor.ToolbarSettings>
        ///     <richTextEditor:RichTextEditorToolbarSettings
        ///         SelectionColor="#1C1B1F1A"
        ///         ButtonSeparatorColor="#CAC4D0" />
        /// </richTextEditor:SfRichTextEditor.ToolbarSettings>
        /// ]]>
        /// </code>
        /// The following example demonstrates how to access and set the SelectionColor property.
        /// <code lang="C#">
        /// RichTextEditorToolbarSettings toolbarSettings = new RichTextEditorToolbarSettings();
        /// toolbarSettings.SelectionColor = Color.FromRgb(30, 30, 30);
        /// toolbarSettings.ButtonSeparatorColor = Color.FromRgb(220, 220, 220);
        /// </code>
        /// </example>
        public Color SelectionColor
        {
            get
            {
                return (Color)GetValue(SelectionColorProperty);
            }
            set
            {
                SetValue(SelectionColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the icon color of toolbar items when hovered.
        /// </summary>
        internal Color HoverIconColor
        {
            get
            {
                return (Color)GetValue(HoverIconColorProperty);
            }
            set
            {
                SetValue(HoverIconColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the icon color of toolbar items when disabled.
        /// </summary>
        internal Color DisabledIconColor
        {
            get
            {
                return (Color)GetValue(DisabledIconColorProperty);
            }
            set
            {
                SetValue(DisabledIconColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the background color of toolbar items when hovered.
        /// </summary>
        internal Color HoverBackground
        {
            get
            {
                return (Color)GetValue(HoverBackgroundProperty);
            }
            set
            {
                SetValue(HoverBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the color used for button separator lines in the toolbar.
        /// This color is applied to separator lines between toolbar button groups.
        /// </summary>
        public Color ButtonSeparatorColor
        {
            get
            {
                return (Color)GetValue(ButtonSeparatorColorProperty);
            }
            set
            {
                SetValue(ButtonSeparatorColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the icon color of the close button in the rich text editor toolbar.
        /// </summary>
        internal Color CloseIconColor
        {
            get
            {
                return (Color)GetValue(CloseIconColorProperty);
            }
            set
            {
                SetValue(CloseIconColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the icon color of the table context menu in the rich text editor toolbar.
        /// </summary>
        internal Color TableContextIconColor
        {
            get
            {
                return (Color)GetValue(TableContextIconColorProperty);
            }
            set
            {
                SetValue(TableContextIconColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the text color of the table context menu in the rich text editor toolbar.
        /// </summary>
        internal Color TableContextTextColor
        {
            get
            {
                return (Color)GetValue(TableContextTextColorProperty);
            }
            set
            {
                SetValue(TableContextTextColorProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when ForwardIconColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnForwardIconColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Every handler in this class does the same thing: it checks the type and asks the
            // owner to redraw. Before an owner is attached, the call is a no-op and the new value
            // is only stored.
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when ForwardIconBackground property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnForwardIconBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when BackwardIconColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnBackwardIconColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when BackwardIconBackground property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnBackwardIconBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when SeparatorColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnSeparatorColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when SeparatorThickness property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnSeparatorThicknessChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Any double is passed through here unchanged. Negative or zero thickness is not
            // clamped in this class.
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when BackgroundColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnBackgroundColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when TextColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// A visibility change is handled like a colour change, by a full toolbar appearance
        /// refresh.
        /// </summary>
        static void IsScrollButtonVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }


        /// <summary>
        /// Refreshes the RichTextEditor toolbar when SelectionColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnSelectionColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when HoverIconColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnHoverIconColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when DisabledIconColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnDisabledIconColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when ButtonSeparatorColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnButtonSeparatorColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when CloseIconColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnCloseIconColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when TableContextIconColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnTableContextIconColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when TableContextTextColor property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnTableContextTextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Refreshes the RichTextEditor toolbar when HoverBackground property changes.
        /// </summary>
        /// <param name="bindable">The bindable object.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        static void OnHoverBackgroundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is RichTextEditorToolbarSettings settings)
            {
                settings.InvalidateToolBar();
            }
        }

        /// <summary>
        /// Gets or sets the RichTextEditor instance that owns these toolbar settings.
        /// </summary>
        internal SfRichTextEditor? RichTextEditor
        {
            get { return _richTextEditor; }
            set
            {
                // A null value is ignored, so clearing the parent does not detach the settings
                // from the editor it last belonged to.
                if (value != null)
                {
                    _richTextEditor = value;
                }
            }
        }

        /// <summary>
        /// Called when the parent is set.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            // A parent of any other type leaves the current owner unchanged.
            if (Parent != null && Parent is SfRichTextEditor)
            {
                RichTextEditor = Parent as SfRichTextEditor;
            }
        }

        /// <summary>
        /// Invalidates the toolbar by triggering an appearance refresh.
        /// </summary>
        private void InvalidateToolBar()
        {
            // With no owner, nothing is redrawn. The editor applies the stored values only when
            // UpdateToolbarAppearance runs on it.
            RichTextEditor?.UpdateToolbarAppearance();
        }
    }
}
