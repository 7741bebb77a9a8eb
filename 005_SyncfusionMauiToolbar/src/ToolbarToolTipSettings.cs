using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;
using System;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Collection of support styling options in ToolbarToolTipSettings.
    /// </summary>
    public sealed class ToolbarToolTipSettings : Element, IThemeElement
    {
        #region BindableProperties

        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(ToolbarToolTipSettings), null, BindingMode.OneWay, 
            defaultValueCreator: (bindable) =>
            {
                // A new brush is created per instance, so changing one settings object does not
                // affect the default of another.
                return new SolidColorBrush(Color.FromRgba("#1C1B1F"));
            });
        
        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(ToolbarTextStyle), typeof(ToolbarToolTipSettings), null, BindingMode.OneWay, propertyChanged:OnTextStylePropertyChanged,
            defaultValueCreator: (bindable) =>
            {
                // Each settings object gets its own white-text style; OnTextStylePropertyChanged
                // parents it to the owner.
                return new ToolbarTextStyle()
                {
                    TextColor = Colors.White 
                };
            });
        

        /// <summary>
        /// Identifies the <see cref="ToolTipPosition"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ToolTipPositionProperty = BindableProperty.Create(nameof(ToolTipPosition), typeof(ToolbarRelativePosition), typeof(ToolbarToolTipSettings), ToolbarRelativePosition.Auto, BindingMode.Default);

        #endregion

        #region Constructor

        public ToolbarToolTipSettings() 
        {
            // Loads theme resources before the TextStyle default is read.
            ThemeElement.InitializeThemeResources(this, "SfToolbarTheme");
            // Reading TextStyle creates the default style, and the default creator does not fire
            // the change callback, so the parent is set by hand here.
            TextStyle.Parent = this;
        }

        #endregion
        #region Interface Members

        void IThemeElement.OnControlThemeChanged(string oldValue, string newValue)
        {
            
        }

        void IThemeElement.OnCommonThemeChanged(string oldValue, string newValue)
        {
           
        }

        #endregion
        #region Properties

        #region background

        /// <summary>
        /// Gets or sets the value to set background color.
        /// </summary>
        /// <value> The <see cref="Brush"/> which indicates type of Background.</value>
        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }
        #endregion
        
        #region TextStyle

        /// <summary>
        /// Gets or sets the value of the text style.
        /// </summary>
        /// <value>Type of <see cref="ToolbarTextStyle"/> </value>
        public ToolbarTextStyle TextStyle
        {
            get { return (ToolbarTextStyle)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }
        /// <summary>
        /// Keeps the Parent link on a single owner: the replaced style is detached and the new one
        /// attached, so inherited context follows the active style.
        /// </summary>
        private static void OnTextStylePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue != null)
            {
                (oldValue as Element)!.Parent = null;
            }

            if (newValue != null)
            {
                (newValue as Element)!.Parent = (bindable as ToolbarToolTipSettings);
            }
        }

        #endregion

        #region ToolTipPosition

        /// <summary>
        /// Gets or sets the value to control the tool tip position.
        /// </summary>
        /// <value>Type of <see cref="ToolbarRelativePosition"/> </value>
        public ToolbarRelativePosition ToolTipPosition
        {
            get { return (ToolbarRelativePosition)GetValue(ToolTipPositionProperty); }
            set { SetValue(ToolTipPositionProperty, value); }
        }
        #endregion

        #endregion
    }
}
