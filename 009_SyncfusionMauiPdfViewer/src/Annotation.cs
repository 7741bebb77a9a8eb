using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the event arguments used when an annotation event occurs in the PDF viewer.
    /// </summary>
    public sealed class AnnotationEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets the annotation associated with this event.
        /// </summary>
        public Annotation? Annotation { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationEventArgs"/> class.
        /// </summary>
        /// <param name="annotation">The associated annotation</param>
        internal AnnotationEventArgs(Annotation? annotation)
        {
            // May be null: the shape canvas passes null for shape types it does not map.
            this.Annotation = annotation;
        }
    }

    /// <summary>
    /// Provides data⁠ for the<see cref="Annotation.PropertyChanged"/> event.
    /// </summary>
    internal sealed class AnnotationPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Gets the value before the property was changed.
        /// </summary>
        internal object? OldValue { get; }
        /// <summary>
        /// Gets the updated value of the property.
        /// </summary>
        internal object? NewValue { get; }

        /// <summary>
        /// Initializes a new instance of the<see cref="AnnotationPropertyChangedEventArgs" /> class⁠.
        /// </summary>
        /// <param name="propertyName">Name of the property whose value is changed.</param>
        /// <param name="oldValue">Old value of the property.</param>
        /// <param name="newValue">New value of the property.</param>
        public AnnotationPropertyChangedEventArgs(string propertyName, object? oldValue, object? newValue) : base(propertyName)
        {
            // Both values are null when OnPropertyChanged is called without them, as it is for
            // Text, View and MarkAnnotationViewDirty.
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    /// <summary>
    /// Provides data⁠ for the<see cref="Annotation.PropertyChanging"/> event.
    /// </summary>
    internal sealed class AnnotationPropertyChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether to cancel the property change.
        /// </summary>
        internal bool CancelChange { get; set; }
        /// <summary>
        /// Gets the name of the property that was changed.
        /// </summary>
        internal string PropertyName { get; }
        /// <summary>
        /// Initializes a new instance of the<see cref="AnnotationPropertyChangingEventArgs" /> class⁠.
        /// </summary>
        /// <param name="propertyName">The name of the property that is changed.</param>
        internal AnnotationPropertyChangingEventArgs(string propertyName)
        {
            // Handlers veto a change by setting CancelChange. The cancellable setters check it
            // before storing.
            PropertyName = propertyName;
        }
    }

    /// <summary>
    /// Represents an annotation that can be added to a PDF page in the PDF viewer.
    /// </summary>
    public class Annotation : INotifyPropertyChanged
    {
        #region Fields
        private RectF boundingBox = RectF.Zero;
        private RectF intermediateBounds = RectF.Zero;
        private string name;
        private string text;
        private string dateTime = string.Empty;
        private bool isLocked;
        private bool markAnnotationViewDirty;
        private Stream? stream;
        private Microsoft.Maui.Controls.View? view;
        private Color color = Colors.Transparent;
        private Color fillColor = Colors.Transparent;
        /// <summary>
        /// Starts at -1 until Opacity or SetOpacity assigns a value. Both canvases call SetOpacity
        /// on every annotation they create.
        /// </summary>
        private float opacity = -1;
        private string? customData;
        private bool hidden;
        /// <summary>
        /// Defaults to local creation time. isModifiedDateExplicitlySet records whether a date was
        /// ever assigned.
        /// </summary>
        private DateTime modifiedDate = System.DateTime.Now;
        private ObservableCollection<Comment> comments = new ObservableCollection<Comment>();
        /// <summary>
        /// Set by both the ModifiedDate setter and SetModifiedDate, and never cleared in this
        /// class.
        /// </summary>
        internal bool isModifiedDateExplicitlySet = false;
        private bool flattenOnSave;
        private string subject;
        #endregion

        #region Constructors

        #endregion

        #region Events

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Event raised when the value of an annotation property is changing.
        /// </summary>
        internal event EventHandler<AnnotationPropertyChangingEventArgs>? PropertyChanging;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the custom data of the annotation
        /// </summary>
        public string? CustomData
        {
            get { return customData; }
            set
            {
                // Changes are stored without PropertyChanging or PropertyChanged, so they cannot
                // be vetoed or observed.
                if (customData != value)
                {
                    customData = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the precise timestamp when the annotation was added.
        /// </summary>
        internal string DateTime
        {
            get
            {
                return this.dateTime;
            }

            set
            {
                // The setter order is kept throughout this class. Equal values are skipped, so
                // no-op assignments raise nothing. PropertyChanging handlers may then cancel. Only
                // after that is the value stored and PropertyChanged raised with the old and new
                // values.
                if (this.dateTime != value && !OnPropertyChanging(nameof(DateTime)))
                {
                    var oldValue = this.dateTime;
                    this.dateTime = value;
                    OnPropertyChanged(nameof(DateTime), oldValue, this.dateTime);
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the annotation within the PDF viewer.
        /// </summary>
        internal RectF BoundingBox
        {
            get
            {
                return this.boundingBox;
            }

            set
            {
                if (this.boundingBox != value && !OnPropertyChanging(nameof(BoundingBox)))
                {
                    var oldValue = this.boundingBox;
                    this.boundingBox = value;
                    OnPropertyChanged(nameof(BoundingBox), oldValue, this.boundingBox);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text of the annotation.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                if (text != value && !OnPropertyChanging(nameof(Text)))
                {
                    var oldValue = text;
                    text = value;
                    OnPropertyChanged(nameof(Text), oldValue, text);
                }
            }
        }

        /// <summary>
        /// Gets or sets the date and time of the last modification of the annotation.
        /// </summary>
        public DateTime ModifiedDate
        {
            get
            {
                return modifiedDate;
            }
            set
            {
                if (modifiedDate != value && !OnPropertyChanging(nameof(ModifiedDate)))
                {
                    var oldValue = ModifiedDate;
                    modifiedDate = value;
                    // The flag is set before notifying, so PropertyChanged handlers already see it
                    // as true.
                    isModifiedDateExplicitlySet = true;
                    OnPropertyChanged(nameof(ModifiedDate), oldValue, modifiedDate);
                }
            }
        }

        /// <summary>
        /// Gets the comments of the annotation.
        /// </summary>
        public ObservableCollection<Comment> Comments => comments;

        /// <summary>
        /// Gets the name of the annotation.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the annotation should be flattened when saved.
        /// </summary>
        /// <value>
        /// true if the annotation should be flattened on save; otherwise, false.
        /// </value>
        public bool FlattenOnSave
        {
            get
            {
                return this.flattenOnSave;
            }
        }

        /// <summary>
        /// Gets or sets the order of the annotation
        /// </summary>
        internal int ZOrder { get; set; } = -1;

        /// <summary>
        /// Gets or sets a value indicating whether to re-draw the annotation view.
        /// </summary>
        internal bool MarkAnnotationViewDirty
        {
            get
            {
                return this.markAnnotationViewDirty;
            }

            set
            {
                // Not cancellable: PropertyChanging is never raised for this property.
                if (markAnnotationViewDirty != value)
                {
                    markAnnotationViewDirty = value;
                    OnPropertyChanged(nameof(MarkAnnotationViewDirty));
                }
            }
        }

        /// <summary>
        /// Gets the stream of the bitmap added as annotation.
        /// </summary>
#nullable disable
        internal System.IO.Stream Stream
        {
            get
            {
                return this.stream;
            }

            set
            {
                // Assignments raise no events.
                if (stream != value)
                {
                    stream = value;
                }
            }
        }

        /// <summary>
        /// Gets the native UI element of the annotation.
        /// </summary>
        internal Microsoft.Maui.Controls.View View
        {
            get
            {
                return view;
            }

            set
            {
                // Notifies but is not cancellable, and carries no old or new value.
                if (view != value)
                {
                    view = value;
                    OnPropertyChanged(nameof(View));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the annotation is selected.
        /// </summary>
        internal bool IsSelected { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// The Set* methods write fields directly and bypass both PropertyChanging and
        /// PropertyChanged. The canvases use them to configure new annotations before reporting
        /// them.
        /// </summary>
        internal void SetMarkAnnotationViewDirty(bool value)
        {
            markAnnotationViewDirty = value;
        }

        internal void SetBounds(RectF bounds)
        {
            boundingBox = bounds;
        }

        internal void SetName(string value)
        {
            name = value;
        }

        internal void SetColor(Color value)
        {
            color = value;
        }

        internal void SetFillColor(Color value)
        {
            fillColor = value;
        }

        internal void SetOpacity(float opacity)
        {
            this.opacity = opacity;
        }

        internal void SetIsLocked(bool value)
        {
            isLocked = value;
        }

        internal void SetModifiedDate(DateTime value)
        {
            modifiedDate = value;
            isModifiedDateExplicitlySet = true;
        }

        internal void SetPdfText(string? value)
        {
            // A null value is stored as is, so Text can then return null.
            text = value!;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the page number of the annotation.
        /// </summary>
        public int PageNumber { get; internal set; }

        /// <summary>
        /// Gets or sets the author of the annotation.
        /// </summary>
        public string? Author { get; set; }

        /// <summary>
        /// Gets the subject of the annotation.
        /// </summary>
        public string Subject
        {
            get { return subject; }
        }

        /// <summary>
        /// Gets or sets the stroke color of the annotation.
        /// </summary>
        public Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                if (this.color != value && !OnPropertyChanging(nameof(Color)))
                {
                    var oldValue = this.color;
                    this.color = value;
                    OnPropertyChanged(nameof(Color), oldValue, this.color);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill color of the annotation.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return this.fillColor;
            }
            set
            {
                if (this.fillColor != value && !OnPropertyChanging(nameof(FillColor)))
                {
                    var oldValue = this.fillColor;
                    this.fillColor = value;
                    OnPropertyChanged(nameof(FillColor), oldValue, this.fillColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the annotation.
        /// </summary>
        public float Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                if (opacity != value && !OnPropertyChanging(nameof(Opacity)))
                {
                    var oldValue = opacity;
                    opacity = value;
                    OnPropertyChanged(nameof(Opacity), oldValue, opacity);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the annotation is locked.
        /// </summary>
        public bool IsLocked
        {
            // Changed only through SetIsLocked. CanEdit combines it with the global and per-type
            // locks.
            get
            {
                return isLocked;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is hidden.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return hidden;
            }
            set
            {
                if (hidden != value && !OnPropertyChanging(nameof(Hidden)))
                {
                    var oldValue = hidden;
                    hidden = value;
                    OnPropertyChanged(nameof(Hidden), oldValue, hidden);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raise <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the property whose value is changed.</param>
        /// <param name="oldValue">The previous value of the property.</param>
        /// <param name="newValue">The current value of the property.</param>
        internal void OnPropertyChanged(string propertyName, object? oldValue = null, object? newValue = null)
        {
            // Always raises AnnotationPropertyChangedEventArgs, so handlers can cast the args to
            // read OldValue and NewValue.
            var args = new AnnotationPropertyChangedEventArgs(propertyName, oldValue, newValue);
            PropertyChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Raise <see cref="PropertyChanging"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the property whose value is changed.</param>
        internal bool OnPropertyChanging(string propertyName)
        {
            // Returns true only when a handler cancelled. With no handlers it returns false and
            // the change proceeds.
            AnnotationPropertyChangingEventArgs args = new AnnotationPropertyChangingEventArgs(propertyName);
            PropertyChanging?.Invoke(this, args);
            return args.CancelChange;
        }
        #endregion
    }
}
