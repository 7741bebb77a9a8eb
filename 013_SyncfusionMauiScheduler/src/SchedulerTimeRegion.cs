using System;

using System.Collections.Generic;



using Microsoft.Maui;

using Microsoft.Maui.Controls;

using Microsoft.Maui.Controls.Shapes;

using Microsoft.Maui.Graphics;

using Microsoft.Maui.Devices;

using Syncfusion.Maui.Themes;



namespace Syncfusion.Maui.Scheduler

{
    /// <summary>

    /// Defines a region that highlights a particular time range in the scheduler.

    /// </summary>

    public class SchedulerTimeRegion : SchedulerRegionBase, IThemeElement

    {

        /// <summary>

        /// Identifies the <see cref = "Background" /> bindable property. 

        /// This is a bindable property.

        /// </summary>

        /// <value>

        /// The default value is a <see cref="SolidColorBrush" /> of color #1C1B1F with an alpha of 0.04.

        /// This property can be set to any value of <see cref="Brush" /> type. 

        /// <see cref="Brush" /> is used to paint the region of <see cref="SchedulerTimeRegion"/>. Individual regions can have different Background. 

        /// </value>

        /// <remarks>

        /// The following code example demonstrates how to set the property.

        /// <code>

        /// Globals:

        /// xmlns:scheduler="clr-namespace:Syncfusion.Maui.Scheduler;assembly=Syncfusion.Maui.Scheduler"

        /// <scheduler:SfScheduler.TimeRegions> 

        /// <Binding Path="TimeRegions"/> 

        /// </scheduler:SfScheduler.TimeRegions> 

        /// public ObservableCollection&lt;SchedulerTimeRegion&gt; TimeRegions {get;set;}  

        /// TimeRegions = this.GetTimeRegions();

        /// private ObservableCollection&lt;SchedulerTimeRegion&gt; GetTimeRegions()

        /// {

        ///     ObservableCollection&lt;SchedulerTimeRegion&gt; regions = new ObservableCollection&lt;SchedulerTimeRegion&gt;();

        ///     regions.Add(new SchedulerTimeRegion() { StartTime = new DateTime(2020, 12, 24, 12, 0, 0), EndTime = new DateTime(2020, 12, 24, 14, 0, 0), Text = "Launch Meeting", RecurrenceRule = "FREQ=WEEKLY;BYDAY=TH;INTERVAL=2", Background = new SolidColorBrush(Colors.Blue) });

        ///     regions.Add(new SchedulerTimeRegion() { StartTime = new DateTime(2020, 11, 13, 12, 0, 0), EndTime = new DateTime(2020, 11, 13, 14, 0, 0), Text = "Launch Meeting", RecurrenceRule = "FREQ=WEEKLY;BYDAY=WE;INTERVAL=2"});    

        ///     return regions;    

        ///     }

        /// </code>

        /// </remarks>  

        public static readonly BindableProperty BackgroundProperty =

           BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerTimeRegion), null, BindingMode.TwoWay, null, OnBackgroundChanged, null, null, (BindableObject bindable) =>
               new SolidColorBrush(Color.FromArgb("#1C1B1F").WithAlpha(0.04f)));




        /// <summary>

        /// Identifies the <see cref = "TextStyle" /> bindable property. 

        /// This is a bindable property.

        /// </summary>

        /// <value>

        /// The default value is a <see cref="SchedulerTextStyle" />

        /// This property can be set to any value of <see cref="SchedulerTextStyle" />. <see cref="SchedulerTextStyle" /> is used to obtain the color of the text label on <see cref="SchedulerTimeRegion"/>.

        /// Individual Regions can have different TextStyle.

        /// </value>

        /// <remarks>

        /// The following code example demonstrates how to set the property.

        /// <code>

        /// Globals:

        /// xmlns:scheduler="clr-namespace:Syncfusion.Maui.Scheduler;assembly=Syncfusion.Maui.Scheduler"

        /// <scheduler:SfScheduler.TimeRegions> 

        /// <Binding Path="TimeRegions"/> 

        /// </scheduler:SfScheduler.TimeRegions> 

        /// public ObservableCollection&lt;SchedulerTimeRegion&gt; TimeRegions {get;set;} 

        /// TimeRegions = this.GetTimeRegions();

        /// private ObservableCollection&lt;SchedulerTimeRegion&gt; GetTimeRegions()

        /// {

        ///     ObservableCollection&lt;SchedulerTimeRegion&gt; regions = new ObservableCollection&lt;SchedulerTimeRegion&gt;();

        ///     regions.Add(new SchedulerTimeRegion() { StartTime = new DateTime(2020, 12, 24, 12, 0, 0), EndTime = new DateTime(2020, 12, 24, 14, 0, 0), Text = "Launch Meeting", RecurrenceRule = "FREQ=WEEKLY;BYDAY=TH;INTERVAL=2", TextStyle = new SchedulerTextStyle() {FontAttributes= FontAttributes.Italic,FontSize  = 20 }});

        ///     regions.Add(new SchedulerTimeRegion() { StartTime = new DateTime(2020, 11, 13, 12, 0, 0), EndTime = new DateTime(2020, 11, 13, 14, 0, 0), Text = "Launch Meeting", RecurrenceRule = "FREQ=WEEKLY;BYDAY=WE;INTERVAL=2"});

        ///     return regions;

        /// }

        /// </code>

        /// </remarks>

        public static readonly BindableProperty TextStyleProperty =

         BindableProperty.Create(nameof(TextStyle), typeof(SchedulerTextStyle), typeof(SchedulerTimeRegion), null, BindingMode.TwoWay, null, OnTextStyleChanged, null, null,

             (BindableObject bindable) =>  new SchedulerTextStyle() { TextColor = Color.FromArgb("#1C1B1F").WithAlpha(0.38f), FontSize = 14 });



        /// <summary>

        /// Initializes a new instance of the <see cref="SchedulerTimeRegion" /> class.

        /// </summary>

        public SchedulerTimeRegion()

        {

            // Theme resources are initialised first so theme-driven values are in place before the
            // instance properties below are assigned.
            Syncfusion.Maui.Themes.ThemeElement.InitializeThemeResources(this, "SfSchedulerTheme");

            // Reading TextStyle here runs the default value creator, which builds a fresh
            // SchedulerTextStyle per region; no property-changed callback fires for a default
            // value, so the parent link must be set by hand.
            this.TextStyle.Parent = this;

            // Regions accept taps by default; setting this false stops tap interaction on the
            // region.
            this.EnablePointerInteraction = true;

            // Text starts empty rather than null so drawing code can read it without a null check.
            this.Text = string.Empty;

            // Start and end times are interpreted in the local zone unless a caller assigns
            // another TimeZone.
            this.TimeZone = TimeZoneInfo.Local;

        }



        /// <summary>

        /// Gets or sets the time region text.

        /// </summary>

        /// <value>

        /// The default value is <b inheritdoc="cref:System.String.Empty">String.Empty</b>

        /// </value>

        /// <remarks>

        /// The following code example demonstrates how to set the <c>Text</c> property.

        /// <code>

        /// this.scheduler.TimeRegions = new ObservableCollection&lt;SchedulerTimeRegion&gt;

        /// {

        ///     new SchedulerTimeRegion()

        ///     {

        ///         StartTime = new System.DateTime(2020, 12, 24, 12, 0, 0),

        ///         EndTime = new System.DateTime(2020, 12, 24, 14, 0, 0),

        ///         Text = "Launch Meeting",

        ///         RecurrenceRule = "FREQ=WEEKLY;BYDAY=TH;INTERVAL=2",

        ///     },

        /// };

        /// </code>

        /// </remarks>


        public string Text { get; set; }



        /// <summary>

        /// Gets or sets the time zone information of the time region. This property is used to find the time zone offset to set the time region start and end time.

        /// The default value is the <see cref="TimeZoneInfo.Local"/>.

        /// </summary>

        /// <value>

        /// The default value is <b inheritdoc="TimeZoneInfo.Local"/>.

        /// </value>

        /// <remarks>

        /// Use the <c>TimeZone</c> property to find the time zone offset to set the time region start and end time.

        /// The following code example demonstrates how to set the <c>TimeZone</c> property.

        /// <code>

        /// <![CDATA[

        /// this.scheduler.TimeRegions = new ObservableCollection<SchedulerTimeRegion>()

        /// {

        ///     // Display the next 3 days as blockout range for Tokyo timezone.

        ///     new SchedulerTimeRegion()

        ///     {

        ///         StartTime = DateTime.Today,

        ///         EndTime = DateTime.Today.AddDays(3),

        ///         TimeZone = TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time")

        ///     }

        /// };

        /// ]]>

        /// </code>

        /// </remarks>

        public TimeZoneInfo TimeZone { get; set; }



        /// <summary>

        /// Gets or sets a value indicating whether pointer interaction should be enabled for this instance of the <see cref="SchedulerTimeRegion"/>.

        /// </summary>

        /// <value>

        /// A <see cref="bool"/> value, the default is true.

        /// </value>

        /// <remarks>

        /// The default value is <c>True</c>. When setting to <c>False</c>, the region will not allow users to tap on time region in Scheduler and fires the appropriate events.

        /// </remarks>

        public bool EnablePointerInteraction { get; set; }



        /// <summary>

        /// Gets or sets the value that indicates the <see cref = "Background" /> of the scheduler time region.

        /// This is a bindable property.

        /// </summary>

        /// <value>

        /// The default value is a <see cref="SolidColorBrush" /> of color #1C1B1F with an alpha of 0.04. It can be set as <see cref="Brush" /> value

        /// </value>

        /// <remarks>

        /// <para>

        /// <see cref = "Background" /> is used to Background the time region of <see cref="SchedulerTimeRegion" /> and its individual time regions can have different Background.

        /// </para> 

        /// <para>

        /// The following code example demonstrates how to set the <c>Background</c> property.

        /// <code><![CDATA[

        /// this.scheduler.TimeRegions = new System.Collections.ObjectModel.ObservableCollection<SchedulerTimeRegion>

        /// {          

        ///     new SchedulerTimeRegion()

        ///     {

        ///         StartTime = new DateTime(2020, 12, 24, 12, 0, 0),

        ///         EndTime = new DateTime(2020, 12, 24, 14, 0, 0),

        ///         Text = "Launch Meeting",

        ///         RecurrenceRule = "FREQ=WEEKLY;BYDAY=TH;INTERVAL=2",

        ///         Background = new SolidColorBrush(Colors.Blue)

        ///     }

        /// };

        /// ]]></code>

        /// </para>

        /// </remarks>


        public Brush Background

        {

            // A per-instance default brush comes from the default value creator: #1C1B1F at alpha
            // 0.04, so each region gets its own brush instance.
            get { return (Brush)GetValue(BackgroundProperty); }

            set { SetValue(BackgroundProperty, value); }

        }



        /// <summary>

        /// Gets or sets the value that indicates the <see cref="SchedulerTextStyle"/>, which customize the appearance of text displayed on the scheduler.

        /// This is a bindable property.

        /// </summary>

        /// <value>

        /// Returns the <see cref="SchedulerTextStyle"/>. The default value as follows.

        /// FontSize = 14<br />

        /// TextColor = #1C1B1F with an alpha of 0.38<br />

        /// </value>

        /// <remarks>

        /// The following code example demonstrates how to assign <c>SchedulerTextStyle</c> to the <c>TextStyle</c> property.

        /// <code><![CDATA[

        /// this.scheduler.TimeRegions = new System.Collections.ObjectModel.ObservableCollection<SchedulerTimeRegion> 

        /// {

        ///     new SchedulerTimeRegion()

        ///     {

        ///         StartTime = new DateTime(2020, 12, 24, 12, 0, 0),

        ///         EndTime = new DateTime(2020, 12, 24, 14, 0, 0),

        ///         Text = "Launch Meeting",

        ///         RecurrenceRule = "FREQ=WEEKLY;BYDAY=TH;INTERVAL=2",

        ///         TextStyle = new SchedulerTextStyle()

        ///                     {

        ///                         FontAttributes= FontAttributes.Italic,

        ///                         FontSize  = 20

        ///                     }

        ///      }

        /// };

        /// ]]></code>

        /// </remarks>

        public SchedulerTextStyle TextStyle

        {

            // The default style is created per instance with #1C1B1F at alpha 0.38 and font size
            // 14, and is parented in the constructor.
            get { return (SchedulerTextStyle)GetValue(TextStyleProperty); }

            set { SetValue(TextStyleProperty, value); }

        }



        /// <summary>
        /// Start time after conversion with TimeZone, kept apart from StartTime so the user value
        /// is never overwritten.
        /// </summary>
        internal DateTime ActualStartTime { get; set; }



        /// <summary>
        /// End time after conversion with TimeZone, paired with ActualStartTime.
        /// </summary>
        internal DateTime ActualEndTime { get; set; }



        /// <summary>
        /// Exception dates after the same conversion; null when none have been computed.
        /// </summary>
        internal List<DateTime>? ActualRecurrenceExceptionDates { get; set; }



        /// <summary>
        /// The old value is forwarded so listeners can compare or detach from the previous brush.
        /// </summary>
        private static void OnBackgroundChanged(BindableObject bindable, object oldValue, object newValue)

        {

            (bindable as SchedulerTimeRegion)?.RaisePropertyChanged(nameof(Background), oldValue);

        }



        /// <summary>
        /// Keeps the parent link of the text style in step with the region that owns it, so
        /// inherited values and binding context flow from the region.
        /// </summary>
        private static void OnTextStyleChanged(BindableObject bindable, object oldValue, object newValue)

        {

            // The outgoing style is detached first so a style moved to another region does not
            // keep this region as its parent.
            if (oldValue != null)

            {

                ((Element)oldValue).Parent = null;

            }



            // A null new value leaves the region without a text style; only a non-null style is
            // parented.
            if (newValue != null)

            {

                ((Element)newValue).Parent = (bindable as SchedulerTimeRegion)!;

            }



            (bindable as SchedulerTimeRegion)?.RaisePropertyChanged(nameof(TextStyle), oldValue);

        }



        /// <summary>
        /// Theme changes need no extra handling here; theme resources are applied at construction.
        /// </summary>
        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)

        {

        }



        /// <summary>
        /// Common theme changes are likewise ignored by the region itself.
        /// </summary>
        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)

        {

        }

    }

}
