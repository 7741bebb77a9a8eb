/*
 * Wraps an application view as an annotation. The constructor moves the view from any previous
 * Layout into this annotation. On every measure and arrange, the view is sized to the annotation's
 * Bounds, while the annotation itself takes all the space it is offered. A geometry change starts
 * that pass again, so the view follows moves and resizes. The saved details add the view and its
 * size to the base cache.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// An annotation showing a view of the application, placed in its box and moved and resized
    /// with it.
    /// </summary>
    internal sealed class CustomAnnotationView : AnnotationViewBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomAnnotationView"/> class.
        /// </summary>
        internal CustomAnnotationView(AnnotationsLayout owner, IImageEditor imageEditor, IToolbarActions toolbarActions, View view, ImageEditorAnnotationSettings settings, IEnumerable<Point> points, object? annotationId = null)
            : base(owner, imageEditor, toolbarActions, settings, annotationId)
        {
            this.CustomView = view;
            this.Points = points.ToList();
            // A view can have only one parent, so it leaves its previous Layout before it is added
            // here.
            if (view.Parent is Layout parent)
            {
                parent.Remove(view);
            }

            this.Children.Add(view);
        }

        public override AnnotationShape AnnotationShape => AnnotationShape.Rectangle;

        internal override ToolbarAction ToolbarAction => ToolbarAction.CustomView;

        /// <summary>
        /// Gets the view shown.
        /// </summary>
        internal View CustomView { get; }

        public override AnnotationCache GetAnnotationDetails()
        {
            var cache = base.GetAnnotationDetails();
            cache.CustomView = this.CustomView;
            // Records the size the view has at the time the details are taken.
            cache.CustomViewSize = this.Bounds.Size;
            return cache;
        }

        protected override ImageEditorAnnotationSettings CloneSettings()
        {
            return ImageHelper.CloneAnnotationSettings(this.Settings);
        }

        protected override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            var bounds = this.Bounds;
            ((Microsoft.Maui.IView)this.CustomView).Measure(bounds.Width, bounds.Height);
            // Takes the full constraint, matching AnnotationsLayout, which arranges each child
            // over its whole size.
            return new Size(widthConstraint, heightConstraint);
        }

        protected override Size ArrangeContent(Rect bounds)
        {
            ((Microsoft.Maui.IView)this.CustomView).Arrange(this.Bounds);
            return bounds.Size;
        }

        protected override void OnGeometryChanged()
        {
            // Starts a new measure and arrange so the view takes its new box.
            this.InvalidateMeasure();
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            // Only the selection is drawn; the view draws itself as a child.
            this.DrawSelection(canvas);
        }
    }
}
