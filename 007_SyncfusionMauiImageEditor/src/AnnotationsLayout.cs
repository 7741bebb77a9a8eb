namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Layouts;
    using Syncfusion.Maui.Core.Internals;

    /// <summary>
    /// The layer over the image that holds the shape, pen, text and custom view annotations: it
    /// adds, selects, moves, deletes and restores them and draws pen strokes from touch.
    /// </summary>
    internal sealed class AnnotationsLayout : ImageEditorLayoutBase, IAnnotationLayout, ITouchListener, IDoubleTapGestureListener
    {
        private readonly IImageEditor imageEditorInfo;
        private readonly IToolbarActions toolbarActions;

        /// <summary>
        /// Annotations added since the current edit began; a cancelled edit removes them.
        /// </summary>
        private readonly List<AnnotationViewBase> pendingViews = new List<AnnotationViewBase>();
        private AnnotationViewBase? selectedView;
        private AnnotationViewBase? touchedView;
        private ShapeView? penView;
        private ImageEditorShapeSettings? penSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationsLayout"/> class.
        /// </summary>
        internal AnnotationsLayout(IImageEditor imageEditor, IToolbarActions toolbarActions)
        {
            this.imageEditorInfo = imageEditor;
            this.toolbarActions = toolbarActions;
            this.AddTouchListener(this);
            this.AddGestureListener(this);
        }

        private IEnumerable<AnnotationViewBase> Annotations => this.Children.OfType<AnnotationViewBase>();

        /// <summary>
        /// Adds a shape: from its cache when one is given, else from the settings. A pen starts
        /// drawing mode, in which each stroke becomes an annotation.
        /// </summary>
        internal void AddShape(AnnotationShape shapeType, ImageEditorShapeSettings? settings, AnnotationCache? annotationItem = null)
        {
            if (annotationItem != null)
            {
                var cachedSettings = annotationItem.AnnotationSettings as ImageEditorShapeSettings ?? new ImageEditorShapeSettings();
                this.AddView(new ShapeView(this, this.imageEditorInfo, this.toolbarActions, annotationItem.ShapeType, ImageHelper.CloneShapeSettings(cachedSettings), GetPoints(annotationItem), annotationItem.AnnotationId), annotationItem);
                return;
            }

            this.ClearSelection(false);
            settings = settings == null ? new ImageEditorShapeSettings() : ImageHelper.CloneShapeSettings(settings);
            if (shapeType == AnnotationShape.Pen)
            {
                this.penSettings = settings;
                return;
            }

            IEnumerable<Point> points;
            if (ImageHelper.IsPolyShape(shapeType) && settings.Points != null && settings.Points.Count > 1)
            {
                points = settings.Points.ToList();
            }
            else
            {
                var box = GetBox(settings.Bounds, 0.5, 0.5);
                points = ImageHelper.IsPolyShape(shapeType)
                    ? new[] { new Point(box.Center.X, box.Top), new Point(box.Right, box.Bottom), new Point(box.Left, box.Bottom) }
                    : new[] { new Point(box.Left, box.Top), new Point(box.Right, box.Bottom) };
            }

            var view = new ShapeView(this, this.imageEditorInfo, this.toolbarActions, shapeType, settings, points);
            this.AddNewView(view);
        }

        /// <summary>
        /// Adds a text: from its cache when one is given, else with the text and settings.
        /// </summary>
        internal void AddText(string? textLabel, ImageEditorTextSettings? textSettings, IToolbarActions actions, AnnotationCache? annotationItem = null)
        {
            if (annotationItem != null)
            {
                var cachedSettings = annotationItem.AnnotationSettings as ImageEditorTextSettings ?? new ImageEditorTextSettings();
                this.AddView(new TextView(this, this.imageEditorInfo, actions, annotationItem.Text ?? string.Empty, ImageHelper.CloneTextSettings(cachedSettings), GetPoints(annotationItem), annotationItem.AnnotationId), annotationItem);
                return;
            }

            this.ClearSelection(false);
            var settings = textSettings == null ? new ImageEditorTextSettings() : ImageHelper.CloneTextSettings(textSettings);
            var size = this.GetSize();
            var textSize = TextView.MeasureText(textLabel ?? string.Empty, ImageHelper.GetTextFontSize(settings.TextStyle.FontSize, false));
            var box = GetBox(settings.Bounds, Math.Min(1, textSize.Width / size.Width), Math.Min(1, textSize.Height / size.Height));
            var view = new TextView(this, this.imageEditorInfo, actions, textLabel ?? string.Empty, settings, new[] { box.Location, new Point(box.Right, box.Bottom) });
            this.AddNewView(view);
            if (string.IsNullOrEmpty(textLabel))
            {
                view.EnableEditing(true, true);
            }
        }

        /// <summary>
        /// Adds a view of the application: from its cache when one is given, else with the settings.
        /// </summary>
        internal void AddCustomView(View customView, ImageEditorAnnotationSettings? settings, IToolbarActions actions, AnnotationCache? annotationCache = null)
        {
            if (annotationCache != null)
            {
                var cachedSettings = annotationCache.AnnotationSettings ?? new ImageEditorAnnotationSettings();
                this.AddView(new CustomAnnotationView(this, this.imageEditorInfo, actions, customView, ImageHelper.CloneAnnotationSettings(cachedSettings), GetPoints(annotationCache), annotationCache.AnnotationId), annotationCache);
                return;
            }

            this.ClearSelection(false);
            settings = settings == null ? new ImageEditorAnnotationSettings() : ImageHelper.CloneAnnotationSettings(settings);
            var box = GetBox(settings.Bounds, 0.3, 0.3);
            this.AddNewView(new CustomAnnotationView(this, this.imageEditorInfo, actions, customView, settings, new[] { box.Location, new Point(box.Right, box.Bottom) }));
        }

        /// <summary>
        /// Deletes the annotation of the id, or the selected one. A delete of the user's (no
        /// editor action) can be undone.
        /// </summary>
        internal void DeleteAnnotation(bool isTextbox, object? annotationId, EditorAction? editorAction)
        {
            var view = annotationId == null ? this.selectedView : this.FindView(annotationId);
            if (view == null)
            {
                return;
            }

            if (editorAction == null)
            {
                view.PushRemoveUndoAction();
            }

            if (view == this.selectedView)
            {
                this.ClearSelection(false);
                this.toolbarActions.UpdateShapeSettings(null, null);
            }

            this.pendingViews.Remove(view);
            this.Children.Remove(view);
        }

        /// <summary>
        /// Gets the details of every annotation, lowest first.
        /// </summary>
        internal List<AnnotationCache?> GetAnnotationsDetails()
        {
            return this.Annotations.OrderBy(v => v.ZIndex).Select(v => (AnnotationCache?)v.GetAnnotationDetails()).ToList();
        }

        /// <summary>
        /// Turns or mirrors every annotation with the image.
        /// </summary>
        internal void TransformView(double rotateAngle = 0, ImageFlipDirection? flipDirection = null)
        {
            foreach (var view in this.Annotations)
            {
                view.TransformView(rotateAngle, flipDirection);
            }

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Unselects the selected annotation; when resetting, also ends pen drawing and keeps the
        /// edits made so far.
        /// </summary>
        internal void ClearSelection(bool isResetting = false)
        {
            if (isResetting)
            {
                this.penSettings = null;
                this.pendingViews.Clear();
            }

            if (this.selectedView == null)
            {
                return;
            }

            var view = this.selectedView;
            this.selectedView = null;
            view.EnableEditing(false, false);
            this.imageEditorInfo.RaiseAnnotationUnselectedEvent(new AnnotationUnselectedEventArgs { AnnotationSettings = view.Settings });
        }

        /// <summary>
        /// Cancels the current edit: ends pen drawing and removes the annotations added in it.
        /// </summary>
        /// <returns>Whether anything was removed.</returns>
        internal bool ResetAnnotation()
        {
            this.ClearSelection(false);
            this.penSettings = null;
            bool removed = this.pendingViews.Count > 0;
            foreach (var view in this.pendingViews)
            {
                this.Children.Remove(view);
            }

            this.pendingViews.Clear();
            return removed;
        }

        /// <summary>
        /// Undoes or redoes a change (move, resize, settings, text, z order) of an annotation:
        /// the annotation takes the cached state and the action keeps the state it had, for the
        /// opposite step.
        /// </summary>
        internal void UndoRedoShape(EditorAction arg, bool isUndo)
        {
            var view = arg.AnnotationCache?.AnnotationId == null ? null : this.FindView(arg.AnnotationCache.AnnotationId);
            if (view == null)
            {
                return;
            }

            var current = view.GetAnnotationDetails();
            view.ResetEdit(arg.AnnotationCache!);
            arg.AnnotationCache = current;
        }

        public void ResetPathSelection()
        {
            if (this.selectedView?.AnnotationShape == AnnotationShape.Pen)
            {
                this.ClearSelection(false);
            }
        }

        public int GetCurrentZIndex(View view)
        {
            return view.ZIndex;
        }

        /// <summary>
        /// Moves the selected annotation to the front (or back), one step or all the way.
        /// </summary>
        internal void UpdateZIndex(bool toFront, bool isOneStep)
        {
            var view = this.selectedView;
            if (view == null)
            {
                return;
            }

            var ordered = this.Annotations.OrderBy(v => v.ZIndex).ToList();
            int index = ordered.IndexOf(view);
            int newIndex = isOneStep ? Math.Clamp(index + (toFront ? 1 : -1), 0, ordered.Count - 1) : (toFront ? ordered.Count - 1 : 0);
            if (newIndex == index)
            {
                return;
            }

            var previous = view.GetAnnotationDetails();
            ordered.RemoveAt(index);
            ordered.Insert(newIndex, view);
            for (int i = 0; i < ordered.Count; i++)
            {
                ordered[i].ZIndex = i;
            }

            view.PushChangeAction(previous);
        }

        /// <summary>
        /// Selects the annotation of the id.
        /// </summary>
        internal void SelectAnnotation(object annotationId)
        {
            var view = annotationId == null ? null : this.FindView(annotationId);
            if (view != null && view != this.selectedView)
            {
                this.Select(view, false);
            }
        }

        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            double width = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            double height = double.IsFinite(heightConstraint) ? heightConstraint : 0;
            foreach (Microsoft.Maui.IView child in this.Children)
            {
                child.Measure(width, height);
            }

            return new Size(width, height);
        }

        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            foreach (Microsoft.Maui.IView child in this.Children)
            {
                child.Arrange(new Rect(0, 0, bounds.Width, bounds.Height));
            }

            return bounds.Size;
        }

        protected override ILayoutManager CreateLayoutManager()
        {
            return new ImageEditorLayoutManager(this);
        }

        void ITouchListener.OnTouch(Core.Internals.PointerEventArgs e)
        {
            var size = this.GetSize();
            var relative = new Point(e.TouchPoint.X / size.Width, e.TouchPoint.Y / size.Height);
            if (this.penSettings != null)
            {
                this.DrawPen(e.Action, relative);
                return;
            }

            if (e.Action == PointerActions.Pressed)
            {
                var hit = this.Annotations.OrderByDescending(v => v.ZIndex).FirstOrDefault(v => v.ContainsTouchPoint(e.TouchPoint));
                if (hit != this.selectedView)
                {
                    bool hadSelection = this.selectedView != null;
                    this.ClearSelection(false);
                    if (hit != null)
                    {
                        this.Select(hit, true);
                    }
                    else if (hadSelection)
                    {
                        this.toolbarActions.UpdateShapeSettings(null, null);
                    }
                }

                this.touchedView = hit;
            }

            this.touchedView?.OnTouch(e);
            if (e.Action != PointerActions.Pressed && e.Action != PointerActions.Moved)
            {
                this.touchedView = null;
            }
        }

        void IDoubleTapGestureListener.OnDoubleTap(TapEventArgs e)
        {
            var hit = this.Annotations.OrderByDescending(v => v.ZIndex).FirstOrDefault(v => v.ContainsTouchPoint(e.TapPoint));
            hit?.OnDoubleTap();
        }

        private static IEnumerable<Point> GetPoints(AnnotationCache cache)
        {
            if (cache.PolyShapePoints != null && cache.PolyShapePoints.Count > 0)
            {
                return cache.PolyShapePoints.ToList();
            }

            var rect = cache.RelativeRect ?? new Rect(0.25, 0.25, 0.5, 0.5);
            return new[] { rect.Location, new Point(rect.Right, rect.Bottom) };
        }

        /// <summary>
        /// The relative box of an annotation: the given bounds (fractions of the image, as are the
        /// points of a polygon or polyline), or a box
        /// of the default size in the middle.
        /// </summary>
        private static Rect GetBox(Rect bounds, double defaultWidth, double defaultHeight)
        {
            if (bounds.Width > 0 && bounds.Height > 0)
            {
                return bounds;
            }

            return new Rect((1 - defaultWidth) / 2, (1 - defaultHeight) / 2, defaultWidth, defaultHeight);
        }

        private Size GetSize()
        {
            var size = this.Width > 0 && this.Height > 0 ? new Size(this.Width, this.Height) : this.DesiredSize;
            return new Size(Math.Max(1, size.Width), Math.Max(1, size.Height));
        }

        private AnnotationViewBase? FindView(object annotationId)
        {
            return this.Annotations.FirstOrDefault(v => Equals(v.AnnotationId, annotationId));
        }

        private void AddView(AnnotationViewBase view, AnnotationCache cache)
        {
            view.ZIndex = cache.CurrentZIndex;
            this.Children.Add(view);
        }

        /// <summary>
        /// Adds an annotation of the user's on top, selects it and makes the add undoable.
        /// </summary>
        private void AddNewView(AnnotationViewBase view)
        {
            view.ZIndex = this.Annotations.Any() ? this.Annotations.Max(v => v.ZIndex) + 1 : 0;
            this.Children.Add(view);
            this.pendingViews.Add(view);
            this.toolbarActions.HasUnsavedEdits = true;
            view.PushAddUndoAction();
            this.Select(view, true);
        }

        private void Select(AnnotationViewBase view, bool isUserAction)
        {
            this.selectedView = view;
            view.EnableEditing(true, false);
            view.RaiseAnnotationSelectedEvents(isUserAction);
        }

        /// <summary>
        /// Draws a pen stroke: a press starts a new stroke annotation, moves extend it, the
        /// release makes it undoable.
        /// </summary>
        private void DrawPen(PointerActions action, Point relative)
        {
            if (action == PointerActions.Pressed)
            {
                this.penView = new ShapeView(this, this.imageEditorInfo, this.toolbarActions, AnnotationShape.Pen, ImageHelper.CloneShapeSettings(this.penSettings!), new[] { relative });
                this.penView.ZIndex = this.Annotations.Any() ? this.Annotations.Max(v => v.ZIndex) + 1 : 0;
                this.Children.Add(this.penView);
            }
            else if (action == PointerActions.Moved)
            {
                this.penView?.AddStrokePoint(relative);
            }
            else if (this.penView != null)
            {
                if (this.penView.Points.Count > 1)
                {
                    this.pendingViews.Add(this.penView);
                    this.toolbarActions.HasUnsavedDrawnAnnotations = true;
                    this.penView.PushAddUndoAction();
                }
                else
                {
                    this.Children.Remove(this.penView);
                }

                this.penView = null;
            }
        }
    }
}
