/*
 * Base for the annotation views. Each view keeps its geometry as points relative to the annotation
 * layer and scales them by the layer size whenever it needs bounds, hit tests or handles. On a
 * press, OnTouch picks either a resize handle (only when the view is selected and resizing is
 * allowed) or a drag, and takes a snapshot. Moves then rescale or shift the relative points and
 * call the subclass hooks. On release, a property-change undo entry holding the snapshot is pushed
 * if the points changed. Setting changes, adds, removals and ResetEdit all go through
 * AnnotationCache snapshots made by GetAnnotationDetails, so undo can restore settings, points and
 * z-order together.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Core.Internals;

    /// <summary>
    /// Common part of the annotation views: geometry kept relative to the annotation layer (0..1),
    /// so it follows the image through resizes, rotations and flips; selection, dragging,
    /// resizing and the undo actions of these edits.
    /// </summary>
    internal abstract class AnnotationViewBase : SfView, IAnnotationView
    {
        /// <summary>
        /// Touch distance within which a resize handle is taken.
        /// </summary>
        protected const double HandleSize = 16;

        /// <summary>
        /// Index into the array from GetHandles for the handle being dragged, or -1 when no resize
        /// is in progress.
        /// </summary>
        private int dragHandle = -1;
        private bool isDragging;
        private Point lastPoint;
        /// <summary>
        /// Snapshot taken at press time. On release its points are compared with the current ones
        /// to decide whether an undo entry is needed.
        /// </summary>
        private AnnotationCache? editStartCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationViewBase"/> class.
        /// </summary>
        protected AnnotationViewBase(AnnotationsLayout owner, IImageEditor imageEditor, IToolbarActions toolbarActions, ImageEditorAnnotationSettings settings, object? annotationId)
        {
            this.Owner = owner;
            this.ImageEditorInfo = imageEditor;
            this.ToolbarActions = toolbarActions;
            this.Settings = settings;
            // The id comes from the explicit argument first, then from the settings, and otherwise
            // a new GUID string is used, so AnnotationId is never null.
            this.AnnotationId = annotationId ?? settings.Id ?? Guid.NewGuid().ToString();
            this.DrawingOrder = DrawingOrder.AboveContent;
        }

        public abstract AnnotationShape AnnotationShape { get; }

        public object AnnotationId { get; }

        /// <summary>
        /// Gets or sets the settings the annotation is drawn with.
        /// </summary>
        internal ImageEditorAnnotationSettings Settings { get; set; }

        /// <summary>
        /// Gets or sets the points of the annotation, relative to the layer.
        /// </summary>
        internal List<Point> Points { get; set; } = new List<Point>();

        /// <summary>
        /// Gets a value indicating whether the annotation is selected.
        /// </summary>
        internal bool IsSelected { get; private set; }

        /// <summary>
        /// Gets the undo action kind of this annotation.
        /// </summary>
        internal abstract ToolbarAction ToolbarAction { get; }

        protected AnnotationsLayout Owner { get; }

        protected IImageEditor ImageEditorInfo { get; }

        protected IToolbarActions ToolbarActions { get; }

        /// <summary>
        /// Gets the size of the layer the relative points refer to.
        /// </summary>
        protected Size LayerSize => this.Owner.Width > 0 && this.Owner.Height > 0 ? new Size(this.Owner.Width, this.Owner.Height) : this.Owner.DesiredSize;

        /// <summary>
        /// Gets the bounds of the points, in the layer's coordinates.
        /// </summary>
        internal Rect Bounds
        {
            get
            {
                // Returns early because Min and Max on an empty sequence would throw.
                if (this.Points.Count == 0)
                {
                    return Rect.Zero;
                }

                var size = this.LayerSize;
                double left = this.Points.Min(p => p.X), top = this.Points.Min(p => p.Y);
                double right = this.Points.Max(p => p.X), bottom = this.Points.Max(p => p.Y);
                // Example: points (0.1, 0.2) and (0.5, 0.6) on a 400 by 300 layer give Rect(40,
                // 60, 160, 120).
                return new Rect(left * size.Width, top * size.Height, (right - left) * size.Width, (bottom - top) * size.Height);
            }
        }

        /// <summary>
        /// Gets the points in the layer's coordinates.
        /// </summary>
        protected IEnumerable<Point> AbsolutePoints(IEnumerable<Point> points)
        {
            var size = this.LayerSize;
            // The layer size is read once, here; the points are scaled lazily when the result is
            // enumerated.
            return points.Select(p => new Point(p.X * size.Width, p.Y * size.Height));
        }

        public void UpdateAnnotationSettingsChange(string propertyName, object newValue)
        {
            // The property is looked up by name on the settings type first. Text settings fall
            // back to their TextStyle object, and then the value is set on that object instead.
            BindableObject target = this.Settings;
            var property = FindProperty(this.Settings.GetType(), propertyName);
            if (property == null && this.Settings is ImageEditorTextSettings textSettings)
            {
                target = textSettings.TextStyle;
                property = FindProperty(typeof(ImageEditorTextStyle), propertyName);
            }

            // An unknown property name or an unchanged value returns without pushing any undo
            // entry.
            if (property == null || Equals(target.GetValue(property), newValue))
            {
                return;
            }

            // The snapshot is taken before the value is set, so undo returns to the old value.
            this.PushChangeAction(this.GetAnnotationDetails());
            target.SetValue(property, newValue);
            this.OnSettingsChanged();
            this.InvalidateDrawable();
        }

        public void RaiseAnnotationSelectedEvents(bool isUserAction = true)
        {
            this.ImageEditorInfo.RaiseAnnotationSelectedEvent(new AnnotationSelectedEventArgs { AnnotationSettings = this.Settings });
            // Only user actions push the settings to the toolbar; programmatic selection raises
            // the event alone.
            if (isUserAction)
            {
                this.ToolbarActions.UpdateShapeSettings(this, this.Settings);
            }
        }

        public virtual bool OnTouch(Core.Internals.PointerEventArgs e)
        {
            var point = e.TouchPoint;
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    // GetHandle also returns -1 when the view is not selected, so resizing needs
                    // both AllowResize and selection.
                    this.dragHandle = this.Settings.AllowResize ? this.GetHandle(point) : -1;
                    // A drag starts only when no handle was hit.
                    this.isDragging = this.dragHandle < 0 && this.Settings.AllowDrag;
                    this.lastPoint = point;
                    this.editStartCache = this.GetAnnotationDetails();
                    // Returns true only when this view takes the gesture, so otherwise the press
                    // is not consumed.
                    return this.dragHandle >= 0 || this.isDragging;
                case PointerActions.Moved:
                    var size = this.LayerSize;
                    // Guards the divisions by the layer size below.
                    if (size.Width <= 0 || size.Height <= 0)
                    {
                        return false;
                    }

                    if (this.dragHandle >= 0)
                    {
                        // The touch point is converted to layer-relative coordinates, because
                        // MoveHandle works in relative units.
                        this.MoveHandle(this.dragHandle, new Point(point.X / size.Width, point.Y / size.Height));
                    }
                    else if (this.isDragging)
                    {
                        // The offset since the last point, made relative. Example: moving 40 px on
                        // a 400 px wide layer gives dx = 0.1.
                        double dx = (point.X - this.lastPoint.X) / size.Width, dy = (point.Y - this.lastPoint.Y) / size.Height;
                        this.Points = this.Points.Select(p => new Point(p.X + dx, p.Y + dy)).ToList();
                        this.OnPointsMoved(dx, dy);
                    }
                    else
                    {
                        return false;
                    }

                    // Updated only after a handled move, so the next offset is counted from this
                    // point.
                    this.lastPoint = point;
                    this.ToolbarActions.HasUnsavedEdits = true;
                    this.OnGeometryChanged();
                    this.InvalidateDrawable();
                    return true;
                default:
                    // Every other action, Released, Cancelled and the rest, ends the edit and
                    // resets the drag state.
                    bool wasEditing = this.dragHandle >= 0 || this.isDragging;
                    // Only changes to the points are compared here; an edit that leaves them equal
                    // adds nothing to the undo stack.
                    if (wasEditing && this.editStartCache != null && this.editStartCache.PolyShapePoints != null
                        && !this.editStartCache.PolyShapePoints.SequenceEqual(this.Points))
                    {
                        this.PushChangeAction(this.editStartCache);
                    }

                    this.dragHandle = -1;
                    this.isDragging = false;
                    this.editStartCache = null;
                    return wasEditing;
            }
        }

        public virtual void OnDoubleTap()
        {
        }

        public virtual bool ContainsTouchPoint(Point point)
        {
            // Grown by half the handle size on each side, so touches just outside the shape still
            // count.
            var bounds = this.Bounds.Inflate(HandleSize / 2, HandleSize / 2);
            return bounds.Contains(point);
        }

        public void PushRemoveUndoAction()
        {
            // Snapshot of the current state, marked as a removal, so undo can add the annotation
            // back.
            var cache = this.GetAnnotationDetails();
            cache.CacheAction = AnnotationCacheAction.Remove;
            this.ToolbarActions.PushUndoStack(new EditorAction { Action = this.ToolbarAction, AnnotationCache = cache });
        }

        /// <summary>
        /// Pushes the undo action of an added annotation.
        /// </summary>
        internal void PushAddUndoAction()
        {
            var cache = this.GetAnnotationDetails();
            cache.CacheAction = AnnotationCacheAction.Add;
            this.ToolbarActions.PushUndoStack(new EditorAction { Action = this.ToolbarAction, AnnotationCache = cache });
        }

        /// <summary>
        /// Turns the relative points with the image: a positive angle turns a quarter clockwise,
        /// a negative one a quarter back; a flip mirrors them.
        /// </summary>
        public virtual void TransformView(double rotateAngle = 0, ImageFlipDirection? flipDirection = null)
        {
            // Each call applies only one quarter turn or one flip; see TransformPoint for the
            // order.
            this.Points = this.Points.Select(p => TransformPoint(p, rotateAngle, flipDirection)).ToList();
            this.InvalidateDrawable();
        }

        public virtual void EnableEditing(bool isDragEnabled, bool isEditing, bool isSingleEditTextMode = false, bool isUpdatePath = false)
        {
            // The base class uses only isDragEnabled, and redraws only when the selection state
            // actually changes.
            if (this.IsSelected != isDragEnabled)
            {
                this.IsSelected = isDragEnabled;
                this.InvalidateDrawable();
            }
        }

        public virtual AnnotationCache GetAnnotationDetails()
        {
            var bounds = this.Bounds;
            var size = this.LayerSize;
            return new AnnotationCache
            {
                AnnotationId = this.AnnotationId,
                ShapeType = this.AnnotationShape,
                AnnotationSettings = this.CloneSettings(),
                RelativeRect = size.Width > 0 && size.Height > 0 ? new Rect(bounds.X / size.Width, bounds.Y / size.Height, bounds.Width / size.Width, bounds.Height / size.Height) : null,
                PolyShapePoints = new PointCollection(this.Points.ToArray()),
                Rotation = this.Settings.RotationAngle,
                OldViewSize = size,
                OldZIndex = this.ZIndex,
                CurrentZIndex = this.ZIndex,
                CacheAction = AnnotationCacheAction.PropertyChange,
            };
        }

        public virtual bool ResetEdit(AnnotationCache cache)
        {
            // Null settings or points in the cache leave the current ones as they are; the z-index
            // is always restored.
            if (cache.AnnotationSettings != null)
            {
                this.Settings = cache.AnnotationSettings;
                this.OnSettingsChanged();
            }

            if (cache.PolyShapePoints != null)
            {
                this.Points = cache.PolyShapePoints.ToList();
            }

            this.ZIndex = cache.CurrentZIndex;
            this.OnGeometryChanged();
            this.InvalidateDrawable();
            return true;
        }

        /// <summary>
        /// Pushes a property change whose undo goes back to the given state.
        /// </summary>
        internal void PushChangeAction(AnnotationCache previous)
        {
            // Overwrites the action of the given cache, whatever it was before.
            previous.CacheAction = AnnotationCacheAction.PropertyChange;
            this.ToolbarActions.PushUndoStack(new EditorAction { Action = this.ToolbarAction, AnnotationCache = previous });
        }

        protected static Point TransformPoint(Point point, double rotateAngle, ImageFlipDirection? flipDirection)
        {
            // A flip is checked before rotation. Examples for (0.2, 0.3): a horizontal flip gives
            // (0.8, 0.3), a positive angle gives (0.7, 0.2), and a negative angle gives (0.3,
            // 0.8).
            if (flipDirection == ImageFlipDirection.Horizontal)
            {
                return new Point(1 - point.X, point.Y);
            }

            if (flipDirection == ImageFlipDirection.Vertical)
            {
                return new Point(point.X, 1 - point.Y);
            }

            if (rotateAngle > 0)
            {
                return new Point(1 - point.Y, point.X);
            }

            return rotateAngle < 0 ? new Point(point.Y, 1 - point.X) : point;
        }

        /// <summary>
        /// The copy of the settings kept in undo actions and caches.
        /// </summary>
        protected abstract ImageEditorAnnotationSettings CloneSettings();

        /// <summary>
        /// Called after the settings changed.
        /// </summary>
        protected virtual void OnSettingsChanged()
        {
        }

        /// <summary>
        /// Called after the points moved or were resized.
        /// </summary>
        protected virtual void OnGeometryChanged()
        {
        }

        /// <summary>
        /// Called after a drag moved every point by the relative offset.
        /// </summary>
        protected virtual void OnPointsMoved(double dx, double dy)
        {
        }

        /// <summary>
        /// Gets the resize handles, in the layer's coordinates: by default the corners of the
        /// bounds.
        /// </summary>
        protected virtual Point[] GetHandles()
        {
            var b = this.Bounds;
            // Order is top-left, top-right, bottom-right, bottom-left, so handles 0 to 3.
            // MoveHandle relies on this numbering.
            return new[] { new Point(b.Left, b.Top), new Point(b.Right, b.Top), new Point(b.Right, b.Bottom), new Point(b.Left, b.Bottom) };
        }

        /// <summary>
        /// Moves the handle to the relative point: by default the corner of the bounds, the
        /// opposite corner staying, every point scaled along.
        /// </summary>
        protected virtual void MoveHandle(int handle, Point point)
        {
            var size = this.LayerSize;
            var b = this.Bounds;
            // The current bounds, converted back to relative units to match the target point.
            var oldBox = new Rect(b.X / size.Width, b.Y / size.Height, b.Width / size.Width, b.Height / size.Height);
            // The corner opposite the dragged handle stays fixed: handles 0 and 3 keep the right
            // edge, and handles 0 and 1 keep the bottom edge.
            double fixedX = handle is 0 or 3 ? oldBox.Right : oldBox.Left;
            double fixedY = handle is 0 or 1 ? oldBox.Bottom : oldBox.Top;
            double movingX = handle is 0 or 3 ? oldBox.Left : oldBox.Right;
            double movingY = handle is 0 or 1 ? oldBox.Top : oldBox.Bottom;
            // Example: handle 2 with the box from x = 0.2 to 0.4 and a target x of 0.5 gives
            // scaleX = (0.5 - 0.2) / (0.4 - 0.2) = 1.5. A zero-width box keeps a scale of 1.
            double scaleX = movingX == fixedX ? 1 : (point.X - fixedX) / (movingX - fixedX);
            double scaleY = movingY == fixedY ? 1 : (point.Y - fixedY) / (movingY - fixedY);
            // Rejects a scale of 0.05 or less. This stops shrinking below 5 percent and any drag
            // past the fixed corner, which would give a negative scale.
            if (scaleX <= 0.05 || scaleY <= 0.05)
            {
                return;
            }

            this.Points = this.Points.Select(p => new Point(fixedX + ((p.X - fixedX) * scaleX), fixedY + ((p.Y - fixedY) * scaleY))).ToList();
        }

        /// <summary>
        /// Draws the selection frame and handles.
        /// </summary>
        protected void DrawSelection(ICanvas canvas)
        {
            if (!this.IsSelected)
            {
                return;
            }

            canvas.SaveState();
            canvas.StrokeColor = Color.FromArgb("#0078D4");
            canvas.StrokeSize = 1;
            canvas.StrokeDashPattern = new float[] { 3, 3 };
            // The dashed frame is drawn 4 px outside the bounds.
            canvas.DrawRoundedRectangle((RectF)this.Bounds.Inflate(4, 4), ImageHelper.GetHightlightCornerRadius());
            canvas.StrokeDashPattern = null;
            canvas.FillColor = Colors.White;
            // Handles are drawn only when resizing is allowed, matching the check in OnTouch.
            if (this.Settings.AllowResize)
            {
                foreach (var handle in this.GetHandles())
                {
                    canvas.FillCircle((PointF)handle, 5f);
                    canvas.DrawCircle((PointF)handle, 5f);
                }
            }

            canvas.RestoreState();
        }

        private int GetHandle(Point point)
        {
            if (!this.IsSelected)
            {
                return -1;
            }

            var handles = this.GetHandles();
            for (int i = 0; i < handles.Length; i++)
            {
                // The first handle within HandleSize of the touch wins, in GetHandles order.
                if (handles[i].Distance(point) <= HandleSize)
                {
                    return i;
                }
            }

            return -1;
        }

        private static BindableProperty? FindProperty(Type type, string propertyName)
        {
            // Resolves a name such as "Opacity" to the public static field "OpacityProperty";
            // FlattenHierarchy lets inherited static fields be found. Returns null if no field
            // exists or if it does not hold a BindableProperty.
            return type.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
        }
    }
}
