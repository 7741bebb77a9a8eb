using System.Collections.ObjectModel;
using System.ComponentModel;
using Syncfusion.Maui.Graphics.Internals;

namespace Syncfusion.Maui.Scheduler
{

    /// <summary>
    /// Settings of the view header (the row of day names and dates).
    /// </summary>
    public partial class SchedulerViewHeaderSettings : Element
    {
        /// <summary>
        /// Identifies the <see cref="Height"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(SchedulerViewHeaderSettings), -1d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerViewHeaderSettings)bindable).OnSettingChanged(nameof(Height), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerViewHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerViewHeaderSettings)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="DateFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DateFormatProperty =
            BindableProperty.Create(nameof(DateFormat), typeof(string), typeof(SchedulerViewHeaderSettings), "%d", propertyChanged: (bindable, oldValue, newValue) => ((SchedulerViewHeaderSettings)bindable).OnSettingChanged(nameof(DateFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="DayFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DayFormatProperty =
            BindableProperty.Create(nameof(DayFormat), typeof(string), typeof(SchedulerViewHeaderSettings), "ddd", propertyChanged: (bindable, oldValue, newValue) => ((SchedulerViewHeaderSettings)bindable).OnSettingChanged(nameof(DayFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="DateTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DateTextStyleProperty =
            BindableProperty.Create(nameof(DateTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerViewHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerViewHeaderSettings)bindable).OnSettingChanged(nameof(DateTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="DayTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DayTextStyleProperty =
            BindableProperty.Create(nameof(DayTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerViewHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerViewHeaderSettings)bindable).OnSettingChanged(nameof(DayTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        public double Height
        {
            get { return (double)this.GetValue(HeightProperty); }
            set { this.SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DateFormat.
        /// </summary>
        public string DateFormat
        {
            get { return (string)this.GetValue(DateFormatProperty); }
            set { this.SetValue(DateFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DayFormat.
        /// </summary>
        public string DayFormat
        {
            get { return (string)this.GetValue(DayFormatProperty); }
            set { this.SetValue(DayFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DateTextStyle.
        /// </summary>
        public SchedulerTextStyle DateTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(DateTextStyleProperty); }
            set { this.SetValue(DateTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DayTextStyle.
        /// </summary>
        public SchedulerTextStyle DayTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(DayTextStyleProperty); }
            set { this.SetValue(DayTextStyleProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Style of the week number cells.
    /// </summary>
    public partial class SchedulerWeekNumberStyle : Element
    {
        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerWeekNumberStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerWeekNumberStyle)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(SchedulerWeekNumberStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerWeekNumberStyle)bindable).OnSettingChanged(nameof(TextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextStyle.
        /// </summary>
        public SchedulerTextStyle TextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TextStyleProperty); }
            set { this.SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Settings of the header (title and navigation bar).
    /// </summary>
    public partial class SchedulerHeaderView : Element
    {
        /// <summary>
        /// Identifies the <see cref="Height"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(SchedulerHeaderView), 50d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerHeaderView)bindable).OnSettingChanged(nameof(Height), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerHeaderView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerHeaderView)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="TextFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextFormatProperty =
            BindableProperty.Create(nameof(TextFormat), typeof(string), typeof(SchedulerHeaderView), "MMMM yyyy", propertyChanged: (bindable, oldValue, newValue) => ((SchedulerHeaderView)bindable).OnSettingChanged(nameof(TextFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(SchedulerHeaderView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerHeaderView)bindable).OnSettingChanged(nameof(TextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="HeaderTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SchedulerHeaderView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerHeaderView)bindable).OnSettingChanged(nameof(HeaderTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="EnableLiquidGlassEffect"/> bindable property.
        /// </summary>
        public static readonly BindableProperty EnableLiquidGlassEffectProperty =
            BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SchedulerHeaderView), false, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerHeaderView)bindable).OnSettingChanged(nameof(EnableLiquidGlassEffect), oldValue, newValue));

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        public double Height
        {
            get { return (double)this.GetValue(HeightProperty); }
            set { this.SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextFormat.
        /// </summary>
        public string TextFormat
        {
            get { return (string)this.GetValue(TextFormatProperty); }
            set { this.SetValue(TextFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextStyle.
        /// </summary>
        public SchedulerTextStyle TextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TextStyleProperty); }
            set { this.SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HeaderTemplate.
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)this.GetValue(HeaderTemplateProperty); }
            set { this.SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the EnableLiquidGlassEffect.
        /// </summary>
        public bool EnableLiquidGlassEffect
        {
            get { return (bool)this.GetValue(EnableLiquidGlassEffectProperty); }
            set { this.SetValue(EnableLiquidGlassEffectProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Look of the selected cell.
    /// </summary>
    public partial class SchedulerCellSelectionView : Element
    {
        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerCellSelectionView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerCellSelectionView)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="Stroke"/> bindable property.
        /// </summary>
        public static readonly BindableProperty StrokeProperty =
            BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(SchedulerCellSelectionView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerCellSelectionView)bindable).OnSettingChanged(nameof(Stroke), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="StrokeWidth"/> bindable property.
        /// </summary>
        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(nameof(StrokeWidth), typeof(double), typeof(SchedulerCellSelectionView), 2d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerCellSelectionView)bindable).OnSettingChanged(nameof(StrokeWidth), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="CornerRadius"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SchedulerCellSelectionView), 0d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerCellSelectionView)bindable).OnSettingChanged(nameof(CornerRadius), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="Template"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TemplateProperty =
            BindableProperty.Create(nameof(Template), typeof(DataTemplate), typeof(SchedulerCellSelectionView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerCellSelectionView)bindable).OnSettingChanged(nameof(Template), oldValue, newValue));

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Stroke.
        /// </summary>
        public Brush Stroke
        {
            get { return (Brush)this.GetValue(StrokeProperty); }
            set { this.SetValue(StrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the StrokeWidth.
        /// </summary>
        public double StrokeWidth
        {
            get { return (double)this.GetValue(StrokeWidthProperty); }
            set { this.SetValue(StrokeWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        public double CornerRadius
        {
            get { return (double)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Template.
        /// </summary>
        public DataTemplate Template
        {
            get { return (DataTemplate)this.GetValue(TemplateProperty); }
            set { this.SetValue(TemplateProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Border drawn around appointments.
    /// </summary>
    public partial class SchedulerAppointmentBorderStyle : Element
    {
        /// <summary>
        /// Identifies the <see cref="Stroke"/> bindable property.
        /// </summary>
        public static readonly BindableProperty StrokeProperty =
            BindableProperty.Create(nameof(Stroke), typeof(Color), typeof(SchedulerAppointmentBorderStyle), Colors.Transparent, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAppointmentBorderStyle)bindable).OnSettingChanged(nameof(Stroke), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="StrokeThickness"/> bindable property.
        /// </summary>
        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SchedulerAppointmentBorderStyle), 0d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAppointmentBorderStyle)bindable).OnSettingChanged(nameof(StrokeThickness), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="CornerRadius"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SchedulerAppointmentBorderStyle), 4d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAppointmentBorderStyle)bindable).OnSettingChanged(nameof(CornerRadius), oldValue, newValue));

        /// <summary>
        /// Gets or sets the Stroke.
        /// </summary>
        public Color Stroke
        {
            get { return (Color)this.GetValue(StrokeProperty); }
            set { this.SetValue(StrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the StrokeThickness.
        /// </summary>
        public double StrokeThickness
        {
            get { return (double)this.GetValue(StrokeThicknessProperty); }
            set { this.SetValue(StrokeThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        public double CornerRadius
        {
            get { return (double)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Style of the month cells.
    /// </summary>
    public partial class SchedulerMonthCellStyle : Element
    {
        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="TodayBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TodayBackgroundProperty =
            BindableProperty.Create(nameof(TodayBackground), typeof(Brush), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(TodayBackground), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="LeadingMonthBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LeadingMonthBackgroundProperty =
            BindableProperty.Create(nameof(LeadingMonthBackground), typeof(Brush), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(LeadingMonthBackground), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="TrailingMonthBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TrailingMonthBackgroundProperty =
            BindableProperty.Create(nameof(TrailingMonthBackground), typeof(Brush), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(TrailingMonthBackground), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="NonWorkingDaysBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NonWorkingDaysBackgroundProperty =
            BindableProperty.Create(nameof(NonWorkingDaysBackground), typeof(Brush), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(NonWorkingDaysBackground), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(TextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="LeadingMonthTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty LeadingMonthTextStyleProperty =
            BindableProperty.Create(nameof(LeadingMonthTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(LeadingMonthTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="TrailingMonthTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TrailingMonthTextStyleProperty =
            BindableProperty.Create(nameof(TrailingMonthTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(TrailingMonthTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="NonWorkingDaysTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NonWorkingDaysTextStyleProperty =
            BindableProperty.Create(nameof(NonWorkingDaysTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerMonthCellStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthCellStyle)bindable).OnSettingChanged(nameof(NonWorkingDaysTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TodayBackground.
        /// </summary>
        public Brush TodayBackground
        {
            get { return (Brush)this.GetValue(TodayBackgroundProperty); }
            set { this.SetValue(TodayBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the LeadingMonthBackground.
        /// </summary>
        public Brush LeadingMonthBackground
        {
            get { return (Brush)this.GetValue(LeadingMonthBackgroundProperty); }
            set { this.SetValue(LeadingMonthBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TrailingMonthBackground.
        /// </summary>
        public Brush TrailingMonthBackground
        {
            get { return (Brush)this.GetValue(TrailingMonthBackgroundProperty); }
            set { this.SetValue(TrailingMonthBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NonWorkingDaysBackground.
        /// </summary>
        public Brush NonWorkingDaysBackground
        {
            get { return (Brush)this.GetValue(NonWorkingDaysBackgroundProperty); }
            set { this.SetValue(NonWorkingDaysBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextStyle.
        /// </summary>
        public SchedulerTextStyle TextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TextStyleProperty); }
            set { this.SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the LeadingMonthTextStyle.
        /// </summary>
        public SchedulerTextStyle LeadingMonthTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(LeadingMonthTextStyleProperty); }
            set { this.SetValue(LeadingMonthTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TrailingMonthTextStyle.
        /// </summary>
        public SchedulerTextStyle TrailingMonthTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TrailingMonthTextStyleProperty); }
            set { this.SetValue(TrailingMonthTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NonWorkingDaysTextStyle.
        /// </summary>
        public SchedulerTextStyle NonWorkingDaysTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(NonWorkingDaysTextStyleProperty); }
            set { this.SetValue(NonWorkingDaysTextStyleProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Style of the month inline appointment view.
    /// </summary>
    public partial class MonthInlineViewStyle : Element
    {
        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(MonthInlineViewStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((MonthInlineViewStyle)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="ItemHeight"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(MonthInlineViewStyle), 40d, propertyChanged: (bindable, oldValue, newValue) => ((MonthInlineViewStyle)bindable).OnSettingChanged(nameof(ItemHeight), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeTextFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeTextFormatProperty =
            BindableProperty.Create(nameof(TimeTextFormat), typeof(string), typeof(MonthInlineViewStyle), "hh:mm tt", propertyChanged: (bindable, oldValue, newValue) => ((MonthInlineViewStyle)bindable).OnSettingChanged(nameof(TimeTextFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(MonthInlineViewStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((MonthInlineViewStyle)bindable).OnSettingChanged(nameof(TextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="NoEventsTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NoEventsTextStyleProperty =
            BindableProperty.Create(nameof(NoEventsTextStyle), typeof(SchedulerTextStyle), typeof(MonthInlineViewStyle), null, propertyChanged: (bindable, oldValue, newValue) => ((MonthInlineViewStyle)bindable).OnSettingChanged(nameof(NoEventsTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ItemHeight.
        /// </summary>
        public double ItemHeight
        {
            get { return (double)this.GetValue(ItemHeightProperty); }
            set { this.SetValue(ItemHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeTextFormat.
        /// </summary>
        public string TimeTextFormat
        {
            get { return (string)this.GetValue(TimeTextFormatProperty); }
            set { this.SetValue(TimeTextFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextStyle.
        /// </summary>
        public SchedulerTextStyle TextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TextStyleProperty); }
            set { this.SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NoEventsTextStyle.
        /// </summary>
        public SchedulerTextStyle NoEventsTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(NoEventsTextStyleProperty); }
            set { this.SetValue(NoEventsTextStyleProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Month header of the agenda view.
    /// </summary>
    public partial class SchedulerMonthHeaderSettings : Element
    {
        /// <summary>
        /// Identifies the <see cref="Height"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(SchedulerMonthHeaderSettings), 150d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthHeaderSettings)bindable).OnSettingChanged(nameof(Height), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="DateFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DateFormatProperty =
            BindableProperty.Create(nameof(DateFormat), typeof(string), typeof(SchedulerMonthHeaderSettings), "MMMM yyyy", propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthHeaderSettings)bindable).OnSettingChanged(nameof(DateFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerMonthHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthHeaderSettings)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(SchedulerMonthHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthHeaderSettings)bindable).OnSettingChanged(nameof(TextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        public double Height
        {
            get { return (double)this.GetValue(HeightProperty); }
            set { this.SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DateFormat.
        /// </summary>
        public string DateFormat
        {
            get { return (string)this.GetValue(DateFormatProperty); }
            set { this.SetValue(DateFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextStyle.
        /// </summary>
        public SchedulerTextStyle TextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TextStyleProperty); }
            set { this.SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Week header of the agenda view.
    /// </summary>
    public partial class SchedulerWeekHeaderSettings : Element
    {
        /// <summary>
        /// Identifies the <see cref="Height"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(SchedulerWeekHeaderSettings), 30d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerWeekHeaderSettings)bindable).OnSettingChanged(nameof(Height), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="DateFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DateFormatProperty =
            BindableProperty.Create(nameof(DateFormat), typeof(string), typeof(SchedulerWeekHeaderSettings), "dd MMM", propertyChanged: (bindable, oldValue, newValue) => ((SchedulerWeekHeaderSettings)bindable).OnSettingChanged(nameof(DateFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerWeekHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerWeekHeaderSettings)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(SchedulerWeekHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerWeekHeaderSettings)bindable).OnSettingChanged(nameof(TextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        public double Height
        {
            get { return (double)this.GetValue(HeightProperty); }
            set { this.SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DateFormat.
        /// </summary>
        public string DateFormat
        {
            get { return (string)this.GetValue(DateFormatProperty); }
            set { this.SetValue(DateFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextStyle.
        /// </summary>
        public SchedulerTextStyle TextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TextStyleProperty); }
            set { this.SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Day header of the agenda view.
    /// </summary>
    public partial class SchedulerDayHeaderSettings : Element
    {
        /// <summary>
        /// Identifies the <see cref="DayFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DayFormatProperty =
            BindableProperty.Create(nameof(DayFormat), typeof(string), typeof(SchedulerDayHeaderSettings), "ddd", propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDayHeaderSettings)bindable).OnSettingChanged(nameof(DayFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="Width"/> bindable property.
        /// </summary>
        public static readonly BindableProperty WidthProperty =
            BindableProperty.Create(nameof(Width), typeof(double), typeof(SchedulerDayHeaderSettings), -1d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDayHeaderSettings)bindable).OnSettingChanged(nameof(Width), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerDayHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDayHeaderSettings)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Identifies the <see cref="DateTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DateTextStyleProperty =
            BindableProperty.Create(nameof(DateTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerDayHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDayHeaderSettings)bindable).OnSettingChanged(nameof(DateTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="DayTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DayTextStyleProperty =
            BindableProperty.Create(nameof(DayTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerDayHeaderSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDayHeaderSettings)bindable).OnSettingChanged(nameof(DayTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Gets or sets the DayFormat.
        /// </summary>
        public string DayFormat
        {
            get { return (string)this.GetValue(DayFormatProperty); }
            set { this.SetValue(DayFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        public double Width
        {
            get { return (double)this.GetValue(WidthProperty); }
            set { this.SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DateTextStyle.
        /// </summary>
        public SchedulerTextStyle DateTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(DateTextStyleProperty); }
            set { this.SetValue(DateTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DayTextStyle.
        /// </summary>
        public SchedulerTextStyle DayTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(DayTextStyleProperty); }
            set { this.SetValue(DayTextStyleProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Settings of the agenda view.
    /// </summary>
    public partial class SchedulerAgendaView : Element
    {
        /// <summary>
        /// Identifies the <see cref="MonthHeaderSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MonthHeaderSettingsProperty =
            BindableProperty.Create(nameof(MonthHeaderSettings), typeof(SchedulerMonthHeaderSettings), typeof(SchedulerAgendaView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAgendaView)bindable).OnSettingChanged(nameof(MonthHeaderSettings), oldValue, newValue), defaultValueCreator: bindable => new SchedulerMonthHeaderSettings());

        /// <summary>
        /// Identifies the <see cref="WeekHeaderSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty WeekHeaderSettingsProperty =
            BindableProperty.Create(nameof(WeekHeaderSettings), typeof(SchedulerWeekHeaderSettings), typeof(SchedulerAgendaView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAgendaView)bindable).OnSettingChanged(nameof(WeekHeaderSettings), oldValue, newValue), defaultValueCreator: bindable => new SchedulerWeekHeaderSettings());

        /// <summary>
        /// Identifies the <see cref="DayHeaderSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DayHeaderSettingsProperty =
            BindableProperty.Create(nameof(DayHeaderSettings), typeof(SchedulerDayHeaderSettings), typeof(SchedulerAgendaView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAgendaView)bindable).OnSettingChanged(nameof(DayHeaderSettings), oldValue, newValue), defaultValueCreator: bindable => new SchedulerDayHeaderSettings());

        /// <summary>
        /// Identifies the <see cref="NoEventsTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NoEventsTextStyleProperty =
            BindableProperty.Create(nameof(NoEventsTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerAgendaView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAgendaView)bindable).OnSettingChanged(nameof(NoEventsTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="HideEmptyDays"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HideEmptyDaysProperty =
            BindableProperty.Create(nameof(HideEmptyDays), typeof(bool), typeof(SchedulerAgendaView), false, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAgendaView)bindable).OnSettingChanged(nameof(HideEmptyDays), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentTemplateProperty =
            BindableProperty.Create(nameof(AppointmentTemplate), typeof(DataTemplate), typeof(SchedulerAgendaView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerAgendaView)bindable).OnSettingChanged(nameof(AppointmentTemplate), oldValue, newValue));

        /// <summary>
        /// Gets or sets the MonthHeaderSettings.
        /// </summary>
        public SchedulerMonthHeaderSettings MonthHeaderSettings
        {
            get { return (SchedulerMonthHeaderSettings)this.GetValue(MonthHeaderSettingsProperty); }
            set { this.SetValue(MonthHeaderSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the WeekHeaderSettings.
        /// </summary>
        public SchedulerWeekHeaderSettings WeekHeaderSettings
        {
            get { return (SchedulerWeekHeaderSettings)this.GetValue(WeekHeaderSettingsProperty); }
            set { this.SetValue(WeekHeaderSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DayHeaderSettings.
        /// </summary>
        public SchedulerDayHeaderSettings DayHeaderSettings
        {
            get { return (SchedulerDayHeaderSettings)this.GetValue(DayHeaderSettingsProperty); }
            set { this.SetValue(DayHeaderSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NoEventsTextStyle.
        /// </summary>
        public SchedulerTextStyle NoEventsTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(NoEventsTextStyleProperty); }
            set { this.SetValue(NoEventsTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HideEmptyDays.
        /// </summary>
        public bool HideEmptyDays
        {
            get { return (bool)this.GetValue(HideEmptyDaysProperty); }
            set { this.SetValue(HideEmptyDaysProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentTemplate.
        /// </summary>
        public DataTemplate AppointmentTemplate
        {
            get { return (DataTemplate)this.GetValue(AppointmentTemplateProperty); }
            set { this.SetValue(AppointmentTemplateProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Settings of the appointment tooltip.
    /// </summary>
    public partial class AppointmentToolTipSettings : Element
    {
        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(AppointmentToolTipSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((AppointmentToolTipSettings)bindable).OnSettingChanged(nameof(Background), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Black));

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(AppointmentToolTipSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((AppointmentToolTipSettings)bindable).OnSettingChanged(nameof(TextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="Position"/> bindable property.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(SchedulerToolTipPosition), typeof(AppointmentToolTipSettings), SchedulerToolTipPosition.Auto, propertyChanged: (bindable, oldValue, newValue) => ((AppointmentToolTipSettings)bindable).OnSettingChanged(nameof(Position), oldValue, newValue));

        /// <summary>
        /// Gets or sets the Background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextStyle.
        /// </summary>
        public SchedulerTextStyle TextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TextStyleProperty); }
            set { this.SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Position.
        /// </summary>
        public SchedulerToolTipPosition Position
        {
            get { return (SchedulerToolTipPosition)this.GetValue(PositionProperty); }
            set { this.SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Settings of appointment resizing.
    /// </summary>
    public partial class AppointmentResizeSettings : Element
    {
        /// <summary>
        /// Identifies the <see cref="ResizeBorderStroke"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ResizeBorderStrokeProperty =
            BindableProperty.Create(nameof(ResizeBorderStroke), typeof(Brush), typeof(AppointmentResizeSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((AppointmentResizeSettings)bindable).OnSettingChanged(nameof(ResizeBorderStroke), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Gray));

        /// <summary>
        /// Identifies the <see cref="TimeIndicatorStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeIndicatorStyleProperty =
            BindableProperty.Create(nameof(TimeIndicatorStyle), typeof(SchedulerTextStyle), typeof(AppointmentResizeSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((AppointmentResizeSettings)bindable).OnSettingChanged(nameof(TimeIndicatorStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="AllowResizeScroll"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowResizeScrollProperty =
            BindableProperty.Create(nameof(AllowResizeScroll), typeof(bool), typeof(AppointmentResizeSettings), true, propertyChanged: (bindable, oldValue, newValue) => ((AppointmentResizeSettings)bindable).OnSettingChanged(nameof(AllowResizeScroll), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ShowTimeIndicator"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowTimeIndicatorProperty =
            BindableProperty.Create(nameof(ShowTimeIndicator), typeof(bool), typeof(AppointmentResizeSettings), true, propertyChanged: (bindable, oldValue, newValue) => ((AppointmentResizeSettings)bindable).OnSettingChanged(nameof(ShowTimeIndicator), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeIndicatorTextFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeIndicatorTextFormatProperty =
            BindableProperty.Create(nameof(TimeIndicatorTextFormat), typeof(string), typeof(AppointmentResizeSettings), "hh:mm", propertyChanged: (bindable, oldValue, newValue) => ((AppointmentResizeSettings)bindable).OnSettingChanged(nameof(TimeIndicatorTextFormat), oldValue, newValue));

        /// <summary>
        /// Gets or sets the ResizeBorderStroke.
        /// </summary>
        public Brush ResizeBorderStroke
        {
            get { return (Brush)this.GetValue(ResizeBorderStrokeProperty); }
            set { this.SetValue(ResizeBorderStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeIndicatorStyle.
        /// </summary>
        public SchedulerTextStyle TimeIndicatorStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TimeIndicatorStyleProperty); }
            set { this.SetValue(TimeIndicatorStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllowResizeScroll.
        /// </summary>
        public bool AllowResizeScroll
        {
            get { return (bool)this.GetValue(AllowResizeScrollProperty); }
            set { this.SetValue(AllowResizeScrollProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowTimeIndicator.
        /// </summary>
        public bool ShowTimeIndicator
        {
            get { return (bool)this.GetValue(ShowTimeIndicatorProperty); }
            set { this.SetValue(ShowTimeIndicatorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeIndicatorTextFormat.
        /// </summary>
        public string TimeIndicatorTextFormat
        {
            get { return (string)this.GetValue(TimeIndicatorTextFormatProperty); }
            set { this.SetValue(TimeIndicatorTextFormatProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Settings of appointment drag and drop.
    /// </summary>
    public partial class DragDropSettings : Element
    {
        /// <summary>
        /// Identifies the <see cref="AllowNavigation"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowNavigationProperty =
            BindableProperty.Create(nameof(AllowNavigation), typeof(bool), typeof(DragDropSettings), true, propertyChanged: (bindable, oldValue, newValue) => ((DragDropSettings)bindable).OnSettingChanged(nameof(AllowNavigation), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AllowScroll"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowScrollProperty =
            BindableProperty.Create(nameof(AllowScroll), typeof(bool), typeof(DragDropSettings), true, propertyChanged: (bindable, oldValue, newValue) => ((DragDropSettings)bindable).OnSettingChanged(nameof(AllowScroll), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AutoNavigationDelay"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AutoNavigationDelayProperty =
            BindableProperty.Create(nameof(AutoNavigationDelay), typeof(TimeSpan), typeof(DragDropSettings), TimeSpan.FromSeconds(1), propertyChanged: (bindable, oldValue, newValue) => ((DragDropSettings)bindable).OnSettingChanged(nameof(AutoNavigationDelay), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ShowTimeIndicator"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowTimeIndicatorProperty =
            BindableProperty.Create(nameof(ShowTimeIndicator), typeof(bool), typeof(DragDropSettings), true, propertyChanged: (bindable, oldValue, newValue) => ((DragDropSettings)bindable).OnSettingChanged(nameof(ShowTimeIndicator), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeIndicatorTextFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeIndicatorTextFormatProperty =
            BindableProperty.Create(nameof(TimeIndicatorTextFormat), typeof(string), typeof(DragDropSettings), "hh:mm", propertyChanged: (bindable, oldValue, newValue) => ((DragDropSettings)bindable).OnSettingChanged(nameof(TimeIndicatorTextFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeIndicatorStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeIndicatorStyleProperty =
            BindableProperty.Create(nameof(TimeIndicatorStyle), typeof(SchedulerTextStyle), typeof(DragDropSettings), null, propertyChanged: (bindable, oldValue, newValue) => ((DragDropSettings)bindable).OnSettingChanged(nameof(TimeIndicatorStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Gets or sets the AllowNavigation.
        /// </summary>
        public bool AllowNavigation
        {
            get { return (bool)this.GetValue(AllowNavigationProperty); }
            set { this.SetValue(AllowNavigationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllowScroll.
        /// </summary>
        public bool AllowScroll
        {
            get { return (bool)this.GetValue(AllowScrollProperty); }
            set { this.SetValue(AllowScrollProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AutoNavigationDelay.
        /// </summary>
        public TimeSpan AutoNavigationDelay
        {
            get { return (TimeSpan)this.GetValue(AutoNavigationDelayProperty); }
            set { this.SetValue(AutoNavigationDelayProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowTimeIndicator.
        /// </summary>
        public bool ShowTimeIndicator
        {
            get { return (bool)this.GetValue(ShowTimeIndicatorProperty); }
            set { this.SetValue(ShowTimeIndicatorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeIndicatorTextFormat.
        /// </summary>
        public string TimeIndicatorTextFormat
        {
            get { return (string)this.GetValue(TimeIndicatorTextFormatProperty); }
            set { this.SetValue(TimeIndicatorTextFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeIndicatorStyle.
        /// </summary>
        public SchedulerTextStyle TimeIndicatorStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TimeIndicatorStyleProperty); }
            set { this.SetValue(TimeIndicatorStyleProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Common settings of the time slot views (day, week, work week and timeline views).
    /// </summary>
    public partial class SchedulerTimeSlotView : Element
    {
        /// <summary>
        /// Identifies the <see cref="StartHour"/> bindable property.
        /// </summary>
        public static readonly BindableProperty StartHourProperty =
            BindableProperty.Create(nameof(StartHour), typeof(double), typeof(SchedulerTimeSlotView), 0d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(StartHour), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="EndHour"/> bindable property.
        /// </summary>
        public static readonly BindableProperty EndHourProperty =
            BindableProperty.Create(nameof(EndHour), typeof(double), typeof(SchedulerTimeSlotView), 24d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(EndHour), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeInterval"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeIntervalProperty =
            BindableProperty.Create(nameof(TimeInterval), typeof(TimeSpan), typeof(SchedulerTimeSlotView), TimeSpan.FromMinutes(60), propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(TimeInterval), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeFormat"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeFormatProperty =
            BindableProperty.Create(nameof(TimeFormat), typeof(string), typeof(SchedulerTimeSlotView), "hh:mm tt", propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(TimeFormat), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="NonWorkingDays"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NonWorkingDaysProperty =
            BindableProperty.Create(nameof(NonWorkingDays), typeof(SchedulerWeekDays), typeof(SchedulerTimeSlotView), SchedulerWeekDays.Saturday | SchedulerWeekDays.Sunday, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(NonWorkingDays), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="HideNonWorkingDays"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HideNonWorkingDaysProperty =
            BindableProperty.Create(nameof(HideNonWorkingDays), typeof(bool), typeof(SchedulerTimeSlotView), false, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(HideNonWorkingDays), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ShowCurrentTimeIndicator"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowCurrentTimeIndicatorProperty =
            BindableProperty.Create(nameof(ShowCurrentTimeIndicator), typeof(bool), typeof(SchedulerTimeSlotView), true, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(ShowCurrentTimeIndicator), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="CurrentTimeIndicatorBrush"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CurrentTimeIndicatorBrushProperty =
            BindableProperty.Create(nameof(CurrentTimeIndicatorBrush), typeof(Brush), typeof(SchedulerTimeSlotView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(CurrentTimeIndicatorBrush), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.Red));

        /// <summary>
        /// Identifies the <see cref="MinimumAppointmentDuration"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MinimumAppointmentDurationProperty =
            BindableProperty.Create(nameof(MinimumAppointmentDuration), typeof(TimeSpan), typeof(SchedulerTimeSlotView), TimeSpan.Zero, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(MinimumAppointmentDuration), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="NumberOfVisibleDays"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NumberOfVisibleDaysProperty =
            BindableProperty.Create(nameof(NumberOfVisibleDays), typeof(int), typeof(SchedulerTimeSlotView), -1, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(NumberOfVisibleDays), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeRegions"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeRegionsProperty =
            BindableProperty.Create(nameof(TimeRegions), typeof(ObservableCollection<SchedulerTimeRegion>), typeof(SchedulerTimeSlotView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(TimeRegions), oldValue, newValue), defaultValueCreator: bindable => new ObservableCollection<SchedulerTimeRegion>());

        /// <summary>
        /// Identifies the <see cref="TimeRegionTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeRegionTemplateProperty =
            BindableProperty.Create(nameof(TimeRegionTemplate), typeof(DataTemplate), typeof(SchedulerTimeSlotView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(TimeRegionTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeRulerTextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeRulerTextStyleProperty =
            BindableProperty.Create(nameof(TimeRulerTextStyle), typeof(SchedulerTextStyle), typeof(SchedulerTimeSlotView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(TimeRulerTextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="ViewHeaderSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ViewHeaderSettingsProperty =
            BindableProperty.Create(nameof(ViewHeaderSettings), typeof(SchedulerViewHeaderSettings), typeof(SchedulerTimeSlotView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(ViewHeaderSettings), oldValue, newValue), defaultValueCreator: bindable => new SchedulerViewHeaderSettings());

        /// <summary>
        /// Identifies the <see cref="ViewHeaderTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ViewHeaderTemplateProperty =
            BindableProperty.Create(nameof(ViewHeaderTemplate), typeof(DataTemplate), typeof(SchedulerTimeSlotView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(ViewHeaderTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentTemplateProperty =
            BindableProperty.Create(nameof(AppointmentTemplate), typeof(DataTemplate), typeof(SchedulerTimeSlotView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimeSlotView)bindable).OnSettingChanged(nameof(AppointmentTemplate), oldValue, newValue));

        /// <summary>
        /// Gets or sets the StartHour.
        /// </summary>
        public double StartHour
        {
            get { return (double)this.GetValue(StartHourProperty); }
            set { this.SetValue(StartHourProperty, value); }
        }

        /// <summary>
        /// Gets or sets the EndHour.
        /// </summary>
        public double EndHour
        {
            get { return (double)this.GetValue(EndHourProperty); }
            set { this.SetValue(EndHourProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeInterval.
        /// </summary>
        public TimeSpan TimeInterval
        {
            get { return (TimeSpan)this.GetValue(TimeIntervalProperty); }
            set { this.SetValue(TimeIntervalProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeFormat.
        /// </summary>
        public string TimeFormat
        {
            get { return (string)this.GetValue(TimeFormatProperty); }
            set { this.SetValue(TimeFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NonWorkingDays.
        /// </summary>
        public SchedulerWeekDays NonWorkingDays
        {
            get { return (SchedulerWeekDays)this.GetValue(NonWorkingDaysProperty); }
            set { this.SetValue(NonWorkingDaysProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HideNonWorkingDays.
        /// </summary>
        public bool HideNonWorkingDays
        {
            get { return (bool)this.GetValue(HideNonWorkingDaysProperty); }
            set { this.SetValue(HideNonWorkingDaysProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowCurrentTimeIndicator.
        /// </summary>
        public bool ShowCurrentTimeIndicator
        {
            get { return (bool)this.GetValue(ShowCurrentTimeIndicatorProperty); }
            set { this.SetValue(ShowCurrentTimeIndicatorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CurrentTimeIndicatorBrush.
        /// </summary>
        public Brush CurrentTimeIndicatorBrush
        {
            get { return (Brush)this.GetValue(CurrentTimeIndicatorBrushProperty); }
            set { this.SetValue(CurrentTimeIndicatorBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MinimumAppointmentDuration.
        /// </summary>
        public TimeSpan MinimumAppointmentDuration
        {
            get { return (TimeSpan)this.GetValue(MinimumAppointmentDurationProperty); }
            set { this.SetValue(MinimumAppointmentDurationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NumberOfVisibleDays.
        /// </summary>
        public int NumberOfVisibleDays
        {
            get { return (int)this.GetValue(NumberOfVisibleDaysProperty); }
            set { this.SetValue(NumberOfVisibleDaysProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeRegions.
        /// </summary>
        public ObservableCollection<SchedulerTimeRegion> TimeRegions
        {
            get { return (ObservableCollection<SchedulerTimeRegion>)this.GetValue(TimeRegionsProperty); }
            set { this.SetValue(TimeRegionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeRegionTemplate.
        /// </summary>
        public DataTemplate TimeRegionTemplate
        {
            get { return (DataTemplate)this.GetValue(TimeRegionTemplateProperty); }
            set { this.SetValue(TimeRegionTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeRulerTextStyle.
        /// </summary>
        public SchedulerTextStyle TimeRulerTextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TimeRulerTextStyleProperty); }
            set { this.SetValue(TimeRulerTextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ViewHeaderSettings.
        /// </summary>
        public SchedulerViewHeaderSettings ViewHeaderSettings
        {
            get { return (SchedulerViewHeaderSettings)this.GetValue(ViewHeaderSettingsProperty); }
            set { this.SetValue(ViewHeaderSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ViewHeaderTemplate.
        /// </summary>
        public DataTemplate ViewHeaderTemplate
        {
            get { return (DataTemplate)this.GetValue(ViewHeaderTemplateProperty); }
            set { this.SetValue(ViewHeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentTemplate.
        /// </summary>
        public DataTemplate AppointmentTemplate
        {
            get { return (DataTemplate)this.GetValue(AppointmentTemplateProperty); }
            set { this.SetValue(AppointmentTemplateProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private protected void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Settings of the day, week and work week views.
    /// </summary>
    public partial class SchedulerDaysView : SchedulerTimeSlotView
    {
        /// <summary>
        /// Identifies the <see cref="TimeIntervalHeight"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeIntervalHeightProperty =
            BindableProperty.Create(nameof(TimeIntervalHeight), typeof(double), typeof(SchedulerDaysView), 50d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDaysView)bindable).OnSettingChanged(nameof(TimeIntervalHeight), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeRulerWidth"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeRulerWidthProperty =
            BindableProperty.Create(nameof(TimeRulerWidth), typeof(double), typeof(SchedulerDaysView), 50d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDaysView)bindable).OnSettingChanged(nameof(TimeRulerWidth), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AllDayAppointmentHeight"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllDayAppointmentHeightProperty =
            BindableProperty.Create(nameof(AllDayAppointmentHeight), typeof(double), typeof(SchedulerDaysView), 25d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDaysView)bindable).OnSettingChanged(nameof(AllDayAppointmentHeight), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AllDayAppointmentTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllDayAppointmentTemplateProperty =
            BindableProperty.Create(nameof(AllDayAppointmentTemplate), typeof(DataTemplate), typeof(SchedulerDaysView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDaysView)bindable).OnSettingChanged(nameof(AllDayAppointmentTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="MoreAppointmentsTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MoreAppointmentsTemplateProperty =
            BindableProperty.Create(nameof(MoreAppointmentsTemplate), typeof(DataTemplate), typeof(SchedulerDaysView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDaysView)bindable).OnSettingChanged(nameof(MoreAppointmentsTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AllowSpannedAppointmentsInTimeSlots"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AllowSpannedAppointmentsInTimeSlotsProperty =
            BindableProperty.Create(nameof(AllowSpannedAppointmentsInTimeSlots), typeof(bool), typeof(SchedulerDaysView), false, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerDaysView)bindable).OnSettingChanged(nameof(AllowSpannedAppointmentsInTimeSlots), oldValue, newValue));

        /// <summary>
        /// Gets or sets the TimeIntervalHeight.
        /// </summary>
        public double TimeIntervalHeight
        {
            get { return (double)this.GetValue(TimeIntervalHeightProperty); }
            set { this.SetValue(TimeIntervalHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeRulerWidth.
        /// </summary>
        public double TimeRulerWidth
        {
            get { return (double)this.GetValue(TimeRulerWidthProperty); }
            set { this.SetValue(TimeRulerWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllDayAppointmentHeight.
        /// </summary>
        public double AllDayAppointmentHeight
        {
            get { return (double)this.GetValue(AllDayAppointmentHeightProperty); }
            set { this.SetValue(AllDayAppointmentHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllDayAppointmentTemplate.
        /// </summary>
        public DataTemplate AllDayAppointmentTemplate
        {
            get { return (DataTemplate)this.GetValue(AllDayAppointmentTemplateProperty); }
            set { this.SetValue(AllDayAppointmentTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MoreAppointmentsTemplate.
        /// </summary>
        public DataTemplate MoreAppointmentsTemplate
        {
            get { return (DataTemplate)this.GetValue(MoreAppointmentsTemplateProperty); }
            set { this.SetValue(MoreAppointmentsTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AllowSpannedAppointmentsInTimeSlots.
        /// </summary>
        public bool AllowSpannedAppointmentsInTimeSlots
        {
            get { return (bool)this.GetValue(AllowSpannedAppointmentsInTimeSlotsProperty); }
            set { this.SetValue(AllowSpannedAppointmentsInTimeSlotsProperty, value); }
        }
    }

    /// <summary>
    /// Settings of the timeline views.
    /// </summary>
    public partial class SchedulerTimelineView : SchedulerTimeSlotView
    {
        /// <summary>
        /// Identifies the <see cref="TimeIntervalWidth"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeIntervalWidthProperty =
            BindableProperty.Create(nameof(TimeIntervalWidth), typeof(double), typeof(SchedulerTimelineView), 50d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimelineView)bindable).OnSettingChanged(nameof(TimeIntervalWidth), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TimeRulerHeight"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TimeRulerHeightProperty =
            BindableProperty.Create(nameof(TimeRulerHeight), typeof(double), typeof(SchedulerTimelineView), 40d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimelineView)bindable).OnSettingChanged(nameof(TimeRulerHeight), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ShowMonthTimeRegions"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowMonthTimeRegionsProperty =
            BindableProperty.Create(nameof(ShowMonthTimeRegions), typeof(bool), typeof(SchedulerTimelineView), false, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimelineView)bindable).OnSettingChanged(nameof(ShowMonthTimeRegions), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentHeight"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentHeightProperty =
            BindableProperty.Create(nameof(AppointmentHeight), typeof(double), typeof(SchedulerTimelineView), -1d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerTimelineView)bindable).OnSettingChanged(nameof(AppointmentHeight), oldValue, newValue));

        /// <summary>
        /// Gets or sets the TimeIntervalWidth.
        /// </summary>
        public double TimeIntervalWidth
        {
            get { return (double)this.GetValue(TimeIntervalWidthProperty); }
            set { this.SetValue(TimeIntervalWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TimeRulerHeight.
        /// </summary>
        public double TimeRulerHeight
        {
            get { return (double)this.GetValue(TimeRulerHeightProperty); }
            set { this.SetValue(TimeRulerHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowMonthTimeRegions.
        /// </summary>
        public bool ShowMonthTimeRegions
        {
            get { return (bool)this.GetValue(ShowMonthTimeRegionsProperty); }
            set { this.SetValue(ShowMonthTimeRegionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentHeight.
        /// </summary>
        public double AppointmentHeight
        {
            get { return (double)this.GetValue(AppointmentHeightProperty); }
            set { this.SetValue(AppointmentHeightProperty, value); }
        }
    }

    /// <summary>
    /// Settings of the month view.
    /// </summary>
    public partial class SchedulerMonthView : Element
    {
        /// <summary>
        /// Identifies the <see cref="NumberOfVisibleWeeks"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NumberOfVisibleWeeksProperty =
            BindableProperty.Create(nameof(NumberOfVisibleWeeks), typeof(int), typeof(SchedulerMonthView), 6, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(NumberOfVisibleWeeks), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ShowLeadingAndTrailingDates"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowLeadingAndTrailingDatesProperty =
            BindableProperty.Create(nameof(ShowLeadingAndTrailingDates), typeof(bool), typeof(SchedulerMonthView), true, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(ShowLeadingAndTrailingDates), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentDisplayMode"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentDisplayModeProperty =
            BindableProperty.Create(nameof(AppointmentDisplayMode), typeof(SchedulerMonthAppointmentDisplayMode), typeof(SchedulerMonthView), SchedulerMonthAppointmentDisplayMode.Text, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(AppointmentDisplayMode), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentIndicatorCount"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentIndicatorCountProperty =
            BindableProperty.Create(nameof(AppointmentIndicatorCount), typeof(int), typeof(SchedulerMonthView), 3, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(AppointmentIndicatorCount), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentIndicatorRenderMode"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentIndicatorRenderModeProperty =
            BindableProperty.Create(nameof(AppointmentIndicatorRenderMode), typeof(AppointmentIndicatorRenderMode), typeof(SchedulerMonthView), AppointmentIndicatorRenderMode.Fill, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(AppointmentIndicatorRenderMode), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentIndicatorSize"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentIndicatorSizeProperty =
            BindableProperty.Create(nameof(AppointmentIndicatorSize), typeof(double), typeof(SchedulerMonthView), 6d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(AppointmentIndicatorSize), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentIndicatorStrokeThickness"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentIndicatorStrokeThicknessProperty =
            BindableProperty.Create(nameof(AppointmentIndicatorStrokeThickness), typeof(double), typeof(SchedulerMonthView), 1d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(AppointmentIndicatorStrokeThickness), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="AppointmentTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AppointmentTemplateProperty =
            BindableProperty.Create(nameof(AppointmentTemplate), typeof(DataTemplate), typeof(SchedulerMonthView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(AppointmentTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="CellStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CellStyleProperty =
            BindableProperty.Create(nameof(CellStyle), typeof(SchedulerMonthCellStyle), typeof(SchedulerMonthView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(CellStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerMonthCellStyle());

        /// <summary>
        /// Identifies the <see cref="CellTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CellTemplateProperty =
            BindableProperty.Create(nameof(CellTemplate), typeof(DataTemplate), typeof(SchedulerMonthView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(CellTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="DateHorizontalAlignment"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DateHorizontalAlignmentProperty =
            BindableProperty.Create(nameof(DateHorizontalAlignment), typeof(TextAlignment), typeof(SchedulerMonthView), TextAlignment.Center, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(DateHorizontalAlignment), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="HideNonWorkingDays"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HideNonWorkingDaysProperty =
            BindableProperty.Create(nameof(HideNonWorkingDays), typeof(bool), typeof(SchedulerMonthView), false, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(HideNonWorkingDays), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="NonWorkingDays"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NonWorkingDaysProperty =
            BindableProperty.Create(nameof(NonWorkingDays), typeof(SchedulerMonthWeekDays), typeof(SchedulerMonthView), SchedulerMonthWeekDays.Saturday | SchedulerMonthWeekDays.Sunday, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(NonWorkingDays), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="MonthInlineViewItemTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MonthInlineViewItemTemplateProperty =
            BindableProperty.Create(nameof(MonthInlineViewItemTemplate), typeof(DataTemplate), typeof(SchedulerMonthView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(MonthInlineViewItemTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="MonthInlineViewStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MonthInlineViewStyleProperty =
            BindableProperty.Create(nameof(MonthInlineViewStyle), typeof(MonthInlineViewStyle), typeof(SchedulerMonthView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(MonthInlineViewStyle), oldValue, newValue), defaultValueCreator: bindable => new MonthInlineViewStyle());

        /// <summary>
        /// Identifies the <see cref="NavigationDirection"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NavigationDirectionProperty =
            BindableProperty.Create(nameof(NavigationDirection), typeof(SchedulerMonthNavigationDirection), typeof(SchedulerMonthView), SchedulerMonthNavigationDirection.Horizontal, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(NavigationDirection), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ShowAppointmentsInline"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ShowAppointmentsInlineProperty =
            BindableProperty.Create(nameof(ShowAppointmentsInline), typeof(bool), typeof(SchedulerMonthView), false, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(ShowAppointmentsInline), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ViewHeaderSettings"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ViewHeaderSettingsProperty =
            BindableProperty.Create(nameof(ViewHeaderSettings), typeof(SchedulerViewHeaderSettings), typeof(SchedulerMonthView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(ViewHeaderSettings), oldValue, newValue), defaultValueCreator: bindable => new SchedulerViewHeaderSettings());

        /// <summary>
        /// Identifies the <see cref="ViewHeaderTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ViewHeaderTemplateProperty =
            BindableProperty.Create(nameof(ViewHeaderTemplate), typeof(DataTemplate), typeof(SchedulerMonthView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerMonthView)bindable).OnSettingChanged(nameof(ViewHeaderTemplate), oldValue, newValue));

        /// <summary>
        /// Gets or sets the NumberOfVisibleWeeks.
        /// </summary>
        public int NumberOfVisibleWeeks
        {
            get { return (int)this.GetValue(NumberOfVisibleWeeksProperty); }
            set { this.SetValue(NumberOfVisibleWeeksProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowLeadingAndTrailingDates.
        /// </summary>
        public bool ShowLeadingAndTrailingDates
        {
            get { return (bool)this.GetValue(ShowLeadingAndTrailingDatesProperty); }
            set { this.SetValue(ShowLeadingAndTrailingDatesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentDisplayMode.
        /// </summary>
        public SchedulerMonthAppointmentDisplayMode AppointmentDisplayMode
        {
            get { return (SchedulerMonthAppointmentDisplayMode)this.GetValue(AppointmentDisplayModeProperty); }
            set { this.SetValue(AppointmentDisplayModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentIndicatorCount.
        /// </summary>
        public int AppointmentIndicatorCount
        {
            get { return (int)this.GetValue(AppointmentIndicatorCountProperty); }
            set { this.SetValue(AppointmentIndicatorCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentIndicatorRenderMode.
        /// </summary>
        public AppointmentIndicatorRenderMode AppointmentIndicatorRenderMode
        {
            get { return (AppointmentIndicatorRenderMode)this.GetValue(AppointmentIndicatorRenderModeProperty); }
            set { this.SetValue(AppointmentIndicatorRenderModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentIndicatorSize.
        /// </summary>
        public double AppointmentIndicatorSize
        {
            get { return (double)this.GetValue(AppointmentIndicatorSizeProperty); }
            set { this.SetValue(AppointmentIndicatorSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentIndicatorStrokeThickness.
        /// </summary>
        public double AppointmentIndicatorStrokeThickness
        {
            get { return (double)this.GetValue(AppointmentIndicatorStrokeThicknessProperty); }
            set { this.SetValue(AppointmentIndicatorStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the AppointmentTemplate.
        /// </summary>
        public DataTemplate AppointmentTemplate
        {
            get { return (DataTemplate)this.GetValue(AppointmentTemplateProperty); }
            set { this.SetValue(AppointmentTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CellStyle.
        /// </summary>
        public SchedulerMonthCellStyle CellStyle
        {
            get { return (SchedulerMonthCellStyle)this.GetValue(CellStyleProperty); }
            set { this.SetValue(CellStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CellTemplate.
        /// </summary>
        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)this.GetValue(CellTemplateProperty); }
            set { this.SetValue(CellTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DateHorizontalAlignment.
        /// </summary>
        public TextAlignment DateHorizontalAlignment
        {
            get { return (TextAlignment)this.GetValue(DateHorizontalAlignmentProperty); }
            set { this.SetValue(DateHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HideNonWorkingDays.
        /// </summary>
        public bool HideNonWorkingDays
        {
            get { return (bool)this.GetValue(HideNonWorkingDaysProperty); }
            set { this.SetValue(HideNonWorkingDaysProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NonWorkingDays.
        /// </summary>
        public SchedulerMonthWeekDays NonWorkingDays
        {
            get { return (SchedulerMonthWeekDays)this.GetValue(NonWorkingDaysProperty); }
            set { this.SetValue(NonWorkingDaysProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MonthInlineViewItemTemplate.
        /// </summary>
        public DataTemplate MonthInlineViewItemTemplate
        {
            get { return (DataTemplate)this.GetValue(MonthInlineViewItemTemplateProperty); }
            set { this.SetValue(MonthInlineViewItemTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MonthInlineViewStyle.
        /// </summary>
        public MonthInlineViewStyle MonthInlineViewStyle
        {
            get { return (MonthInlineViewStyle)this.GetValue(MonthInlineViewStyleProperty); }
            set { this.SetValue(MonthInlineViewStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NavigationDirection.
        /// </summary>
        public SchedulerMonthNavigationDirection NavigationDirection
        {
            get { return (SchedulerMonthNavigationDirection)this.GetValue(NavigationDirectionProperty); }
            set { this.SetValue(NavigationDirectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ShowAppointmentsInline.
        /// </summary>
        public bool ShowAppointmentsInline
        {
            get { return (bool)this.GetValue(ShowAppointmentsInlineProperty); }
            set { this.SetValue(ShowAppointmentsInlineProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ViewHeaderSettings.
        /// </summary>
        public SchedulerViewHeaderSettings ViewHeaderSettings
        {
            get { return (SchedulerViewHeaderSettings)this.GetValue(ViewHeaderSettingsProperty); }
            set { this.SetValue(ViewHeaderSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ViewHeaderTemplate.
        /// </summary>
        public DataTemplate ViewHeaderTemplate
        {
            get { return (DataTemplate)this.GetValue(ViewHeaderTemplateProperty); }
            set { this.SetValue(ViewHeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

    /// <summary>
    /// Settings of the resource view.
    /// </summary>
    public partial class SchedulerResourceView : Element
    {
        /// <summary>
        /// Identifies the <see cref="Resources"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ResourcesProperty =
            BindableProperty.Create(nameof(Resources), typeof(object), typeof(SchedulerResourceView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(Resources), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="Mapping"/> bindable property.
        /// </summary>
        public static readonly BindableProperty MappingProperty =
            BindableProperty.Create(nameof(Mapping), typeof(SchedulerResourceMapping), typeof(SchedulerResourceView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(Mapping), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ResourceGroupType"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ResourceGroupTypeProperty =
            BindableProperty.Create(nameof(ResourceGroupType), typeof(SchedulerResourceGroupType), typeof(SchedulerResourceView), SchedulerResourceGroupType.Resource, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(ResourceGroupType), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="ResourceHeaderWidth"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ResourceHeaderWidthProperty =
            BindableProperty.Create(nameof(ResourceHeaderWidth), typeof(double), typeof(SchedulerResourceView), 100d, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(ResourceHeaderWidth), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="VisibleResourceCount"/> bindable property.
        /// </summary>
        public static readonly BindableProperty VisibleResourceCountProperty =
            BindableProperty.Create(nameof(VisibleResourceCount), typeof(int), typeof(SchedulerResourceView), -1, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(VisibleResourceCount), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="SelectedResourceId"/> bindable property.
        /// </summary>
        public static readonly BindableProperty SelectedResourceIdProperty =
            BindableProperty.Create(nameof(SelectedResourceId), typeof(object), typeof(SchedulerResourceView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(SelectedResourceId), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="HeaderTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SchedulerResourceView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(HeaderTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="DrawerResourceTemplate"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DrawerResourceTemplateProperty =
            BindableProperty.Create(nameof(DrawerResourceTemplate), typeof(DataTemplate), typeof(SchedulerResourceView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(DrawerResourceTemplate), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="TextStyle"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextStyleProperty =
            BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(SchedulerResourceView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(TextStyle), oldValue, newValue), defaultValueCreator: bindable => new SchedulerTextStyle());

        /// <summary>
        /// Identifies the <see cref="HamburgerIconColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty HamburgerIconColorProperty =
            BindableProperty.Create(nameof(HamburgerIconColor), typeof(Color), typeof(SchedulerResourceView), Colors.Black, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(HamburgerIconColor), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="DrawerResourceSelectionColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DrawerResourceSelectionColorProperty =
            BindableProperty.Create(nameof(DrawerResourceSelectionColor), typeof(Color), typeof(SchedulerResourceView), Colors.LightGray, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(DrawerResourceSelectionColor), oldValue, newValue));

        /// <summary>
        /// Identifies the <see cref="DrawerBackground"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DrawerBackgroundProperty =
            BindableProperty.Create(nameof(DrawerBackground), typeof(Brush), typeof(SchedulerResourceView), null, propertyChanged: (bindable, oldValue, newValue) => ((SchedulerResourceView)bindable).OnSettingChanged(nameof(DrawerBackground), oldValue, newValue), defaultValueCreator: bindable => new SolidColorBrush(Colors.White));

        /// <summary>
        /// Gets or sets the Resources.
        /// </summary>
        public object Resources
        {
            get { return this.GetValue(ResourcesProperty); }
            set { this.SetValue(ResourcesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Mapping.
        /// </summary>
        public SchedulerResourceMapping Mapping
        {
            get { return (SchedulerResourceMapping)this.GetValue(MappingProperty); }
            set { this.SetValue(MappingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ResourceGroupType.
        /// </summary>
        public SchedulerResourceGroupType ResourceGroupType
        {
            get { return (SchedulerResourceGroupType)this.GetValue(ResourceGroupTypeProperty); }
            set { this.SetValue(ResourceGroupTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ResourceHeaderWidth.
        /// </summary>
        public double ResourceHeaderWidth
        {
            get { return (double)this.GetValue(ResourceHeaderWidthProperty); }
            set { this.SetValue(ResourceHeaderWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the VisibleResourceCount.
        /// </summary>
        public int VisibleResourceCount
        {
            get { return (int)this.GetValue(VisibleResourceCountProperty); }
            set { this.SetValue(VisibleResourceCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SelectedResourceId.
        /// </summary>
        public object SelectedResourceId
        {
            get { return this.GetValue(SelectedResourceIdProperty); }
            set { this.SetValue(SelectedResourceIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HeaderTemplate.
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)this.GetValue(HeaderTemplateProperty); }
            set { this.SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DrawerResourceTemplate.
        /// </summary>
        public DataTemplate DrawerResourceTemplate
        {
            get { return (DataTemplate)this.GetValue(DrawerResourceTemplateProperty); }
            set { this.SetValue(DrawerResourceTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TextStyle.
        /// </summary>
        public SchedulerTextStyle TextStyle
        {
            get { return (SchedulerTextStyle)this.GetValue(TextStyleProperty); }
            set { this.SetValue(TextStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HamburgerIconColor.
        /// </summary>
        public Color HamburgerIconColor
        {
            get { return (Color)this.GetValue(HamburgerIconColorProperty); }
            set { this.SetValue(HamburgerIconColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DrawerResourceSelectionColor.
        /// </summary>
        public Color DrawerResourceSelectionColor
        {
            get { return (Color)this.GetValue(DrawerResourceSelectionColorProperty); }
            set { this.SetValue(DrawerResourceSelectionColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DrawerBackground.
        /// </summary>
        public Brush DrawerBackground
        {
            get { return (Brush)this.GetValue(DrawerBackgroundProperty); }
            set { this.SetValue(DrawerBackgroundProperty, value); }
        }

        /// <summary>
        /// Occurs when a setting changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        /// <summary>
        /// Keeps the element-valued settings parented to this object and reports the change.
        /// </summary>
        private void OnSettingChanged(string propertyName, object oldValue, object newValue)
        {
            if (oldValue is Element oldElement && oldElement.Parent == this)
            {
                oldElement.Parent = null;
            }

            if (newValue is Element newElement)
            {
                newElement.Parent = this;
            }

            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue });
        }
    }

}
