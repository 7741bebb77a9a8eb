using System.ComponentModel;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represent the view that displays the form field.
    /// </summary>
    internal class FormWidgetView : SfView
    {
        #region Field

        /// <summary>
        /// Represents the previous zoom factor in the View.
        /// </summary>
        private double previousZoomFactor;

        /// <summary>
        /// Stores the semantics nodes for accessibility.
        /// </summary>
        private List<SemanticsNode> semanticsNodes;
        
        /// <summary>
        /// Stores the semantics size for accessibility.
        /// </summary>
        private Size semanticsSize;

        /// <summary>
        /// Represents the Viewport Manager.
        /// </summary>
        private ViewportManager? viewportManager;
        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets the widget.
        /// </summary>
        internal Widget Widget { get; }

        private double ZoomFactor 
        {
            get
            {
                if (this.viewportManager == null)
                {
                    // Before a viewport manager is assigned, a fixed default zoom is used for
                    // accessibility bounds.
                    return AnnotationConstants.ZoomFactor;
                }
                return this.viewportManager.ZoomFactor;
            }
        }
       
        #endregion

        /// <summary>
        /// Method to assign ViewportManager to access zoomFactor.
        /// </summary>
        /// <param name="viewportManager">Annotation's viewport manager.</param>
        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            this.viewportManager = viewportManager;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormWidgetView"/> class.
        /// </summary>
        /// <param name="widget">The widget.</param>
        internal FormWidgetView(Widget widget)
        {
            this.semanticsNodes = new List<SemanticsNode>();
            this.semanticsSize = Size.Zero;
            this.Widget = widget;
            this.Widget.Field.PropertyChanged += this.Field_PropertyChanged;
            this.Widget.PropertyChanged += this.Widget_PropertyChanged;

            // A white or fully transparent background gets the default form colour so the field
            // stays visible.
            this.BackgroundColor = this.IsBackColorWhiteOrTransparent() ? FormConstants.DefaultBackgroundColor : this.Widget.BackgroundColor;
            // Read-only fields other than buttons keep their own colour, overriding the default
            // chosen just above.
            if (this.Widget.Field is not ButtonFormField && this.Widget.Field.ReadOnly)
            {
                this.BackgroundColor = widget.BackgroundColor;
            }
            this.DrawingOrder = DrawingOrder.AboveRenderer;
            this.IsVisible = !this.Widget.Field.IsHidden;
            // The field name doubles as the automation id, so widgets of one field share it.
            this.AutomationId = this.Widget.Field.Name;
        }

        /// <summary>
        /// semantics nodes.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>returns list of semantics nodes.</returns>
        protected sealed override List<SemanticsNode> GetSemanticsNodesCore(double width, double height)
        {
            Microsoft.Maui.Graphics.Size currentBounds = new Microsoft.Maui.Graphics.Size(width, height);
            double zoomfactor = this.ZoomFactor;

            // Cached nodes are reused only while both size and zoom are unchanged.
            if (this.semanticsNodes.Count != 0 && this.semanticsSize == currentBounds && this.previousZoomFactor == zoomfactor)
            {
                return this.semanticsNodes;
            }

            // previousZoomFactor is never updated here, so with a non-zero zoom the cache is not
            // reused and nodes are rebuilt on each call.
            this.semanticsSize = currentBounds;

            this.semanticsNodes = new List<SemanticsNode>();
            SemanticsNode semanticsNode =new SemanticsNode()
            {
                Bounds = new Microsoft.Maui.Graphics.Rect(0, 0, width * zoomfactor, height * zoomfactor),
            };

            if (this.Widget is RadioButtonWidget widget)
            {
                // Radio buttons are announced by their value rather than the field name, followed
                // by the short type name.
                semanticsNode.Text = widget.Value + " " + this.Widget.Field.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", "").Replace("FormField","");
            }
            else
            {
                semanticsNode.Text = this.Widget.Field.Name + " " + this.Widget.Field.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", "").Replace("FormField", "");
            }

            this.semanticsNodes.Add(semanticsNode);

            return this.semanticsNodes;
        }

        /// <summary>
        /// Checks where the background color set for the form fields was white or transparent.
        /// </summary>
        /// <returns>Bool value.</returns>
        internal bool IsBackColorWhiteOrTransparent()
        {
            if (this.Widget.Field is ButtonFormField ButtonField)
            {
                // A button with no caption and a non-solid back brush is treated as having its own
                // colour.
                if (string.IsNullOrEmpty(ButtonField.Text) && ButtonField.BackBrush is not PdfSolidBrush)
                {
                    return false;
                }
            }

            // A fully transparent or an opaque white background both count here.
            Color backColor = this.Widget.BackgroundColor;
            return backColor.Alpha == 0 || (backColor.Alpha == 1 && backColor.Red == 1 && backColor.Green == 1 && backColor.Blue == 1);
        }

        void Field_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.PropertyName))
            {
                this.OnFieldPropertyChanged(e.PropertyName);
            }

            // Radio buttons and push buttons keep their background when the read-only state
            // changes.
            if (e.PropertyName == nameof(this.Widget.Field.ReadOnly) && this.Widget.Field is not RadioButtonFormField && this.Widget.Field is not ButtonFormField)
            {
                if (this.Widget.Field.ReadOnly)
                {
                    this.BackgroundColor = this.Widget.BackgroundColor;
                    return;
                }
                this.BackgroundColor = this.IsBackColorWhiteOrTransparent() ? FormConstants.DefaultBackgroundColor : this.Widget.BackgroundColor;
            }
        }

        void Widget_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Every widget change redraws, since border and colours feed OnDraw.
            this.InvalidateDrawable();
            if (this.Widget.Field is not RadioButtonFormField && this.Widget.Field is not ButtonFormField)
            {
                this.BackgroundColor = this.Widget.BackgroundColor;
            }

            if (e.PropertyName == nameof(this.Widget.Field.IsHidden))
            {
                if (this.Widget.Field.IsHidden)
                {
                    this.IsVisible = false;
                }
                else
                {
                    this.IsVisible = true;
                }
            }
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            base.OnDraw(canvas, dirtyRect);
            if (this.Widget is not RadioButtonWidget)
            {
                float borderThickness = (float)(this.Widget.BorderWidth * this.Widget.Field.PageSizeMultiplier);
                // A required field with no border still gets a 1-unit red frame.
                borderThickness = (borderThickness == 0 && this.Widget.Field.IsRequired) ? 1 : borderThickness;
                canvas.StrokeSize = borderThickness;
                canvas.StrokeColor = this.Widget.Field.IsRequired ? Colors.Red : Widget.BorderColor;
                // Insetting by half the stroke keeps the whole border inside the view.
                canvas.DrawRectangle(borderThickness / 2, borderThickness / 2, (float)this.Width - borderThickness, (float)this.Height - borderThickness);
            }
        }

        /// <summary>
        /// Method to redraw the field when the property value changed.
        /// </summary>
        /// <param name="propertyName">Represents the name of the property to redraw the form field view.</param>
        internal virtual void OnFieldPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.Widget.Field.IsHidden))
            {
                if (this.Widget.Field.IsHidden)
                {
                    this.IsVisible = false;
                }
                else
                {
                    this.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Performs necessary actions in response to a tap gesture.
        /// </summary>
        /// <param name="point">The tap point.</param>
        internal virtual void OnTap(Point point)
        {

        }

        #region Dispose
        /// <summary>
        /// Method to dispose the form widget view
        /// </summary>
        internal new void Dispose()
        {
            this.viewportManager = null;
            this.semanticsNodes.Clear();
            // Both the field and the widget handlers are removed.
            this.Widget.Field.PropertyChanged -= this.Field_PropertyChanged;
            this.Widget.PropertyChanged -= this.Widget_PropertyChanged;
        }

        #endregion
    }
}
