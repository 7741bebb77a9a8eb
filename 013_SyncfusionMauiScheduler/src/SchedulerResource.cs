using System.ComponentModel;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// A resource (person, room ...) that appointments can be assigned to.
    /// </summary>
    public partial class SchedulerResource : Element
    {
        /// <summary>
        /// Identifies the <see cref="Background"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundProperty =
            BindableProperty.Create(nameof(Background), typeof(Brush), typeof(SchedulerResource), null, propertyChanged: (b, o, n) => ((SchedulerResource)b).RaiseSchedulerPropertyChanged(nameof(Background), o));

        private object? id;

        private string name = string.Empty;

        private Brush foreground = Brush.Transparent;

        /// <summary>
        /// Gets or sets the resource id appointments refer to through their resource ids.
        /// </summary>
        public object? Id
        {
            get { return this.id; }
            set { object? old = this.id; this.id = value; this.RaiseSchedulerPropertyChanged(nameof(Id), old); }
        }

        /// <summary>
        /// Gets or sets the resource name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { object old = this.name; this.name = value; this.RaiseSchedulerPropertyChanged(nameof(Name), old); }
        }

        /// <summary>
        /// Gets or sets the resource background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the resource text colour.
        /// </summary>
        public Brush Foreground
        {
            get { return this.foreground; }
            set { object old = this.foreground; this.foreground = value; this.RaiseSchedulerPropertyChanged(nameof(Foreground), old); }
        }

        /// <summary>
        /// Gets the data object the resource was made from.
        /// </summary>
        public object? DataItem { get; internal set; }

        /// <summary>
        /// Occurs when a property changes; carries the old value.
        /// </summary>
        internal event EventHandler<SchedulerPropertyChangedEventArgs>? SchedulerPropertyChanged;

        private void RaiseSchedulerPropertyChanged(string propertyName, object? oldValue)
        {
            this.OnPropertyChanged(propertyName);
            this.SchedulerPropertyChanged?.Invoke(this, new SchedulerPropertyChangedEventArgs(propertyName) { OldValue = oldValue! });
        }
    }
}
