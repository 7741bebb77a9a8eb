using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Themes;
using ViewExtensions = Syncfusion.Maui.Core.Internals.ViewExtensions;

namespace Syncfusion.Maui.Barcode
{
    /// <summary>
    /// Represents a barcode view that allows you to generate a barcode with the various supported symbology (ie. Codabar, EAN, Code128, QR, etc). 
    /// It renders rich set of barcode customization options like foreground color, text color, human readable text position, padding values, etc.
    /// </summary>
    /// <example>
    /// <code lang="XAML">
    /// <![CDATA[
    ///<barcode:SfBarcodeGenerator Value="{Binding Value}"
    /// Symbology="{Binding EditState}"/>
    /// 
    /// ]]>
    /// </code> 
    /// </example>
    public sealed class SfBarcodeGenerator : View, IContentView, IParentThemeElement, ISafeAreaView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SfBarcodeGenerator" /> class.
        /// </summary>
        public SfBarcodeGenerator()
        {
            // Runs first so license checking covers every instance before any theme or layout work
            // starts.
            LicenseHelper.ValidateLicense(this, false, new LicensingPlatform[] { LicensingPlatform.Android, LicensingPlatform.MacCatalyst, LicensingPlatform.iOS });   
            
            // Theme resources must be loaded before BarcodeGeneratorBackground is read on the next
            // line, so the background starts from the themed value.
            ThemeElement.InitializeThemeResources(this, "SfBarcodeGeneratorTheme");

            // Bind barcode generator background to generator background color property and update when theme changes.
            BackgroundColor = BarcodeGeneratorBackground;

            // Initialize the barcode generator and content grid.
            parentGrid = new Microsoft.Maui.Controls.Grid();
            // The grid fills the control and ignores safe areas so the drawn barcode is not
            // shifted or resized when the keyboard appears.
            parentGrid.SafeAreaEdges = SafeAreaEdges.None; //To Avoid control is subject to keyboard avoidance

            // Add barcode view as child to generator grid.
            BarcodeView = new BarcodeView { Generator = this };
            // Reading Symbology here runs its default value creator, so a new generator always
            // starts with a Code128 instance linked back to this control.
            BarcodeView.Symbology = Symbology;

            // The grid is the only presented content. Layout reaches BarcodeView through
            // IContentView.Content and PresentedContent.
            parentGrid.Children.Add(BarcodeView);
        }
        #endregion

        #region Dependency Property

        /// <summary>
        /// Identifies the <see cref="Value"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(string), typeof(SfBarcodeGenerator), default(string), BindingMode.OneWay, OnValuePropertyValidate, OnValuePropertyChanged);

        /// <summary>
        /// Identifies <see cref="Symbology"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SymbologyProperty =
            BindableProperty.Create(nameof(Symbology), typeof(SymbologyBase), typeof(SfBarcodeGenerator), defaultBindingMode: BindingMode.TwoWay, validateValue: OnSymbologyPropertyValidate, propertyChanged: OnSymbologyTypePropertyChanged, defaultValueCreator: (bindable) => { return GetSymbologyDefaultValue((SfBarcodeGenerator)bindable); });

        /// <summary>
        /// Identifies the <see cref="ForegroundColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ForegroundColorProperty =
           BindableProperty.Create(nameof(ForegroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(SfBarcodeGenerator), Microsoft.Maui.Graphics.Color.FromArgb("#1C1B1F"), BindingMode.OneWay, null, OnInvalidatePropertyChanged);

        /// <summary>
        /// Identifies the <see cref="ShowText"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowTextProperty =
            BindableProperty.Create(nameof(ShowText), typeof(bool), typeof(SfBarcodeGenerator), default(bool), BindingMode.OneWay, null, OnInvalidatePropertyChanged);

        /// <summary>
        /// Identifies the <see cref="TextAlignment"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextAlignmentProperty =
            BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(SfBarcodeGenerator), TextAlignment.Center, BindingMode.OneWay, null, OnInvalidatePropertyChanged);

        /// <summary>
        /// Identifies the <see cref="TextSpacing"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextSpacingProperty =
            BindableProperty.Create(nameof(TextSpacing), typeof(double), typeof(SfBarcodeGenerator), 2d, BindingMode.OneWay, null, OnInvalidatePropertyChanged);

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(BarcodeTextStyle), typeof(SfBarcodeGenerator), null, BindingMode.OneWay, null, OnStylePropertyChanged, null, null, (bindable) => { return GetDefaultTextStyle(bindable); });

        /// <summary>
        /// Internal and without a public setter. It is fed by the theme resource key in
        /// OnControlThemeChanged and mirrored into BackgroundColor when it changes.
        /// </summary>
        internal static readonly BindableProperty BarcodeGeneratorBackgroundProperty =
             BindableProperty.Create(nameof(BarcodeGeneratorBackground), typeof(Color), typeof(SfBarcodeGenerator), null, BindingMode.OneWay, null, OnBarcodeGeneratorBackgroundChanged, null, null, (bindable) => { return Microsoft.Maui.Graphics.Color.FromArgb("#FFFBFE"); });


        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the value of the <see cref="Value"/> property.
        /// </summary>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        ///<barcode:SfBarcodeGenerator Value="{Binding Value}"
        /// Symbology="Code128"/>
        /// 
        /// ]]>
        /// </code>
        /// </example>
        public string? Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="Symbology"/> property.
        /// </summary>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        ///<barcode:SfBarcodeGenerator Value="{Binding Value}"
        /// Symbology="{Binding Symbology}"/>
        /// 
        /// ]]>
        /// </code>
        /// </example>
        public SymbologyBase Symbology
        {
            get => (SymbologyBase)GetValue(SymbologyProperty);
            set => SetValue(SymbologyProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="ForegroundColor"/> property.
        /// </summary>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        /// <barcode:SfBarcodeGenerator Value="{Binding Value}"
        /// Symbology="Code128"
        /// ForegroundColor="Red"/>
        /// 
        /// ]]>
        /// </code>
        /// </example>
        public Microsoft.Maui.Graphics.Color? ForegroundColor
        {
            get => (Microsoft.Maui.Graphics.Color)GetValue(ForegroundColorProperty);
            set => SetValue(ForegroundColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="ShowText"/> property.
        /// </summary>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        ///<barcode:SfBarcodeGenerator Value="{Binding Value}"
        /// Symbology="{Binding Symbology}"
        /// TextStyle="{Binding TextStyle}"
        /// ShowText="True"/>
        /// 
        /// ]]>
        /// </code>
        /// </example>
        public bool ShowText
        {
            get => (bool)GetValue(ShowTextProperty);
            set => SetValue(ShowTextProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="TextAlignment"/> property.
        /// </summary>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        ///<barcode:SfBarcodeGenerator Value="{Binding Value}"
        /// Symbology="{Binding Symbology}"
        /// TextStyle="{Binding TextStyle}"
        /// TextAlignment="Start"/>
        /// 
        /// ]]>
        /// </code>
        /// </example>
        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="TextSpacing"/> property.
        /// </summary>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        /// <barcode:SfBarcodeGenerator Value="{Binding Value}"
        /// Symbology="Code128"
        /// TextSpacing="24"/>
        /// 
        /// ]]>
        /// </code>
        /// </example>
        public double TextSpacing
        {
            get => (double)GetValue(TextSpacingProperty);
            set => SetValue(TextSpacingProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="TextStyle"/> property.
        /// </summary>
        /// <example>
        /// <code lang="XAML">
        /// <![CDATA[
        ///<barcode:SfBarcodeGenerator Value="{Binding Value}"
        /// Symbology="{Binding Symbology}"
        /// TextStyle="{Binding TextStyle}"/>
        /// 
        /// ]]>
        /// </code>
        /// </example>
        public BarcodeTextStyle TextStyle
        {
            get => (BarcodeTextStyle)GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }

        internal Microsoft.Maui.Graphics.Color BarcodeGeneratorBackground
        {
            get => (Microsoft.Maui.Graphics.Color)GetValue(BarcodeGeneratorBackgroundProperty);
        }

        #endregion

        #region Property changed
        /// <summary>
        /// Order matters. The old symbology is unlinked first, then the new one (validated against
        /// the current Value before it was stored) is linked and redrawn, so only one symbology
        /// refers to this generator at a time.
        /// </summary>
        private static void OnSymbologyTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfBarcodeGenerator generator)
            {
                //This step help us move from one symbology to another symbology
                if (oldValue is SymbologyBase oldSymbology)
                {
                    oldSymbology.BarcodeGenerator = null;
                }

                if (newValue is SymbologyBase newSymbology)
                {
                    newSymbology.BarcodeGenerator = generator;
                    generator.BarcodeView.Symbology = newSymbology;

                    // AvailableSize stays zero until the first measure. Before that there is
                    // nothing laid out to redraw.
                    if (generator.AvailableSize != Size.Zero)
                    {
                        generator.BarcodeView.InvalidateDrawable();    
                    }
                }
            }
        }

        /// <summary>
        /// A symbology that can't encode the current Value is refused before it is stored, so the generator keeps
        /// its symbology and takes the next. An empty Value is skipped here, while setting Value to empty throws in
        /// OnValuePropertyValidate; changing the symbology never throws for an unset value.
        /// </summary>
        private static bool OnSymbologyPropertyValidate(BindableObject bindable, object newValue)
        {
            if (bindable is SfBarcodeGenerator generator && newValue is SymbologyBase symbology && !string.IsNullOrEmpty(generator.Value))
            {
                symbology.ValidateInput(generator.Value);
            }

            return true;
        }

        private static bool OnValuePropertyValidate(BindableObject bindable, object newValue)
        {
            if (bindable is SfBarcodeGenerator generator)
            {
                // An empty string throws, but null does not match the pattern and passes with no
                // validation, so clearing Value to null only triggers a redraw.
                if (newValue is string value && generator.Symbology != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new ArgumentException("Value can not be null or empty.");
                    }

                    // Any exception from ValidateInput propagates out of the Value setter before the
                    // value is stored, so a refused value leaves the generator as it was.
                    generator.Symbology.ValidateInput(value);
                }
            }

            return true;
        }

        private static void OnValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfBarcodeGenerator generator)
            {
                if (generator.AvailableSize != Size.Zero)
                {
                    generator.BarcodeView.InvalidateDrawable();    
                }
            }
        }

        private static void OnInvalidatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // BarcodeView is null-checked because property-changed callbacks can fire before the
            // constructor has created it.
            if (bindable is SfBarcodeGenerator generator
                && generator.BarcodeView != null
                && generator.AvailableSize != Size.Zero)
            {
                generator.BarcodeView.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Moves the redraw subscription and the parent link from the old style to the new one, so
        /// edits to the old style no longer redraw this control.
        /// </summary>
        private static void OnStylePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfBarcodeGenerator generator)
            {
                if (oldValue is BarcodeTextStyle oldStyle)
                {
                    oldStyle.PropertyChanged -= generator.TextStyle_PropertyChanged;
                    // Clearing Parent detaches the old style from this control's element tree, so
                    // it stops inheriting values from it.
                    oldStyle.Parent = null;
                }

                if (newValue is BarcodeTextStyle style)
                {
                    style.Parent = generator;
                    style.PropertyChanged += generator.TextStyle_PropertyChanged;
                }

                if (generator.AvailableSize != Size.Zero)
                {
                    generator.BarcodeView.InvalidateDrawable();
                }
            }
        }

        /// <summary>
        /// The default style is created per instance and wired the same way OnStylePropertyChanged
        /// wires an assigned style. OnStylePropertyChanged does not run for default values, so the
        /// wiring has to happen here.
        /// </summary>
        private static object GetDefaultTextStyle(BindableObject e)
        {
            var generator = (SfBarcodeGenerator)e;
            var style = new BarcodeTextStyle { Parent = generator };
            style.PropertyChanged += generator.TextStyle_PropertyChanged;
            return style;
        }

        /// <summary>
        /// Any property change on the style, including font and color, triggers a full redraw once
        /// the control has been measured.
        /// </summary>
        private void TextStyle_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (AvailableSize != Size.Zero)
            {
                this.BarcodeView.InvalidateDrawable();
            }
        }

        private static void OnBarcodeGeneratorBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfBarcodeGenerator generator)
            {
                // Pushes the themed color into BackgroundColor, so a theme switch updates the
                // visible background.
                generator.BackgroundColor = generator.BarcodeGeneratorBackground;
            }
        }

        #endregion

        #region Internal Properties

        internal BarcodeView BarcodeView;
        /// <summary>
        /// Stays Size.Zero until CrossPlatformMeasure gets positive bounds. Redraw paths test
        /// against zero to skip work before layout.
        /// </summary>
        internal Microsoft.Maui.Graphics.Size AvailableSize = Microsoft.Maui.Graphics.Size.Zero;

        private Microsoft.Maui.Controls.Grid parentGrid;
        private bool ignoreSafeArea;

        internal bool IgnoreSafeArea
        {
            get { return ignoreSafeArea; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Called when the binding context changed.
        /// </summary>
        protected sealed override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            
            // Flows the binding context to the inner grid, the symbology and the text style, which
            // are not visual children, so bindings set on them resolve against this control's
            // context.
            if (parentGrid != null)
            {
                SetInheritedBindingContext(parentGrid, BindingContext);
            }
            if (Symbology != null)
            {
                SetInheritedBindingContext(Symbology, BindingContext);
            }
            if(TextStyle != null)
            {
                SetInheritedBindingContext(TextStyle, BindingContext);
            }
        }
        #endregion

        #region Methods

        /// <inheritdoc cref="Syncfusion.Maui.Core.Internals.ViewExtensions.GetStreamAsync(View, ImageFileFormat)" />
        public System.Threading.Tasks.Task<System.IO.Stream?> GetStreamAsync(ImageFileFormat imageFileFormat)
        {
            // Exports the rendered control itself through the shared view helper. Output reflects
            // the current layout size.
            return ViewExtensions.GetStreamAsync(this, imageFileFormat);
        }

        /// <inheritdoc cref="Syncfusion.Maui.Core.Internals.ViewExtensions.SaveAsImage(View, string)" />
        public void SaveAsImage(string fileName)
        {
            ViewExtensions.SaveAsImage(this, fileName);
        }
        #endregion

        #region IContentView
        object IContentView.Content => parentGrid;

        IView IContentView.PresentedContent => parentGrid;

        /// <summary>
        /// No padding is applied, so the grid and the barcode view get the full arranged bounds.
        /// </summary>
        Thickness IPadding.Padding => new(0);

        bool ISafeAreaView.IgnoreSafeArea => IgnoreSafeArea;

        Microsoft.Maui.Graphics.Size IContentView.CrossPlatformArrange(Microsoft.Maui.Graphics.Rect bounds)
        {
            this.ArrangeContent(bounds);
            return bounds.Size;
        }

        Microsoft.Maui.Graphics.Size IContentView.CrossPlatformMeasure(double widthConstraint, double heightConstraint)
        {
            // An unbounded constraint, such as inside a StackLayout, falls back to 350. An
            // infinite width with a height of 100 measures as 350 x 100.
            var width = double.IsPositiveInfinity(widthConstraint) ? 350 : widthConstraint;
            var height = double.IsPositiveInfinity(heightConstraint) ? 350 : heightConstraint;

            // A zero or negative size keeps the previous AvailableSize, so a transient zero
            // measure does not reset an already laid-out control.
            if (width > 0 && height > 0)
            {
                AvailableSize = new Microsoft.Maui.Graphics.Size(width, height);
            }

            this.MeasureContent(AvailableSize.Width, AvailableSize.Height);
            // The control always asks for the whole available size and never sizes itself to the
            // barcode content.
            return AvailableSize;
        }
        #endregion

        #region BarcodeGenerator

        private static SymbologyBase? GetSymbologyDefaultValue(SfBarcodeGenerator e)
        {
            // A fresh Code128 per control, linked back to it directly, because the
            // symbology-changed callback does not run for a created default.
            return new Code128() { BarcodeGenerator = e };
        }
        #endregion

        #region IThemeElement Members
        Microsoft.Maui.Controls.ResourceDictionary IParentThemeElement.GetThemeDictionary()
        {
            return new SfBarcodeGeneratorStyles();
        }

        void IThemeElement.OnControlThemeChanged(string oldValue, string newValue)
        {
            // Binds the background to the theme key, so later theme switches flow through
            // OnBarcodeGeneratorBackgroundChanged into BackgroundColor.
            this.SetDynamicResource(BarcodeGeneratorBackgroundProperty, "SfBarcodeGeneratorBackgroundColor");
        }

        void IThemeElement.OnCommonThemeChanged(string oldValue, string newValue)
        {

        }
        #endregion
    }
}
