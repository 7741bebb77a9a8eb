using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a combo box widget view.
    /// </summary>
    internal sealed class ComboBoxWidgetView : FormWidgetView
    {
        /// <summary>
        /// Represents the choice field.
        /// </summary>
        private Label? label;

        /// <summary>
        /// Represents the triangle.
        /// </summary>
        private PathF? trianglePath;

        /// <summary>
        /// Represents the label text.
        /// </summary>
        private string labelText = string.Empty;

        /// <summary>
        /// Represents a value indicating whether the field is in edit mode.
        /// </summary>
        private bool isInEditMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxWidgetView"/> class.
        /// </summary>
        /// <param name="widget">The form widget.</param>
        internal ComboBoxWidgetView(Widget widget) : base(widget)
        {
            this.Initialize();
            this.Widget.PropertyChanged += this.Widget_PropertyChanged;
        }

        void Widget_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            this.BackgroundColor = this.Widget.BackgroundColor;
        }

        /// <summary>
        /// Gets or sets the label
        /// </summary>
        internal string LabelText
        {
            set
            {
                // With no label yet, the value is dropped; Initialize creates the label before
                // setting this.
                if (this.labelText != value && this.label != null)
                {
                    this.labelText = value;
                    this.label.Text = this.labelText;
                    // The list view listens for this name to move its highlight.
                    this.OnPropertyChanged(nameof(this.LabelText));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the field is in edit mode.
        /// </summary>
        internal bool IsInEditMode
        {
            get
            {
                return this.isInEditMode;
            }

            set
            {
                if (this.isInEditMode != value)
                {
                    this.isInEditMode = value;
                    // The list view toggles its visibility on each notification, so this only
                    // fires on a real change.
                    this.OnPropertyChanged(nameof(this.IsInEditMode));
                }
            }
        }

        /// <summary>
        /// Method to initialize the combo box view.
        /// </summary>
        private void Initialize()
        {
            this.label = new Label();
            this.label.LineBreakMode = LineBreakMode.NoWrap;
            // The right margin is wider to leave room for the drop-down arrow, both scaled by the
            // page size.
            this.label.Margin = new Thickness((2 * this.Widget.Field.PageSizeMultiplier), 0, (13 * this.Widget.Field.PageSizeMultiplier), 0);
            this.label.VerticalOptions = LayoutOptions.Center;
            this.label.VerticalTextAlignment = TextAlignment.Center;

            if (this.Widget.Field is ComboBoxFormField comboBoxField)
            {
                this.LabelText = comboBoxField.SelectedItem;
            }

            this.label.BindingContext = this.Widget;

            // No source is given, so the colour binds through the label's BindingContext set
            // above.
            this.label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<Widget, Color>(nameof(Widget.ForegroundColor), widget => widget.ForegroundColor, source: null, fallbackValue: null));

            this.Children.Add(this.label);
        }

        /// <summary>
        /// Occurs when the app is allocated a new size.
        /// </summary>
        /// <param name="width">The new width.</param>
        /// <param name="height">The new height.</param>
        protected sealed override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            this.trianglePath = null;
            if (this.label != null)
            {
                // Text is half the view height, e.g. 12 for a 24-unit field.
                this.label.FontSize = height * 0.5;
            }
        }

        /// <summary>
        /// Method to redraw the field when the property value changed.
        /// </summary>
        /// <param name="propertyName">Represents the name of the property to redraw the choice field view</param>
        internal sealed override void OnFieldPropertyChanged(string propertyName)
        {
            base.OnFieldPropertyChanged(propertyName);
            if (propertyName == nameof(ComboBoxFormField.SelectedItem))
            {
                var field = this.Widget.Field;
                if (field is ComboBoxFormField comboBoxField)
                {
                    // SelectedItem can change off the UI thread, so the label update is
                    // dispatched.
                    DispatcherUtils.Dispatch(this, () =>
                    {
                        this.LabelText = comboBoxField.SelectedItem;
                    });
                }
            }
        }

        /// <summary>
        /// Draw the combo box widget.
        /// </summary>
        /// <param name="canvas">Represents the canvas that draws the object.</param>
        /// <param name="dirtyRect">Represents the area to be drawn.</param>
        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            base.OnDraw(canvas, dirtyRect);
            // The arrow path is built on draw and then reused until the size changes.
            if (this.trianglePath is null)
            {
                float top = (float)(FormConstants.ArrowPoingHeight * this.Widget.Field.PageSizeMultiplier);
                float middle = (float)(FormConstants.DownArrowPoint * this.Widget.Field.PageSizeMultiplier);
                float bottom = (float)((FormConstants.DownArrowPoint + 1) * this.Widget.Field.PageSizeMultiplier);

                // A and B form the flat top edge, B sitting one scaled unit further from the right
                // edge than the arrow's width.
                float pointA_x = (float)(this.Width - bottom - middle);  
                float pointA_y = (float)(this.Height - top) / 2;
                float pointB_x = (float)(this.Width - bottom);             
                float pointB_y = (float)(this.Height - top) / 2;
                float pointC_x = (float)(this.Width - bottom - middle / 2); 
                // The tip depth depends on the view height divided by the minimum field width
                // converted from PDF units.
                float pointC_y = (float)(this.Height - (this.Height - top) / PdfViewerUtils.FromPdfUnit(AnnotationConstants.MinimumFormFieldWidth));

                this.trianglePath = new PathF();
                this.trianglePath.MoveTo(pointA_x, pointA_y);
                this.trianglePath.LineTo(pointB_x, pointB_y);
                this.trianglePath.LineTo(pointC_x, pointC_y);
                this.trianglePath.LineTo(pointA_x, pointA_y);
            }

            this.trianglePath.Close();

            canvas.FillColor = Colors.Black;
            canvas.StrokeLineCap = LineCap.Round;
            canvas.FillPath(this.trianglePath);
        }

        /// <summary>
        /// Performs necessary actions in response to a tap gesture.
        /// </summary>
        /// <param name="point">The tap point.</param>
        internal sealed override void OnTap(Point point)
        {
            base.OnTap(point);
            // Each tap toggles edit mode, opening or closing the list.
            this.IsInEditMode = !this.IsInEditMode;
        }

        /// <summary>
        /// Method to dispose the choiice item view
        /// </summary>
        internal new void Dispose()
        {
            this.Widget.PropertyChanged -= this.Widget_PropertyChanged;
            this.Children.Clear();
            this.Clear();
            base.Dispose();
        }
    }
}
