/*
 * Implements one row of the tree view on iOS: it receives native gestures and pointer events, then
 * routes them to the node view, the selection controller or the drag-and-drop controller. It also
 * lays out the row's content after an indentation and paints selection, the focus border, drop
 * indicators, hover and ripple in OnDraw. ShouldHandleTap runs on the native touch first and sets
 * canProcessTouch and IsExpanderView; the following tap, double-tap, right-tap or long-press
 * callback reads that flag and resets it. OnTouch records the press and raw points that
 * OnLongPress later passes to the drag controller. UpdateBounds must run before the hover and
 * ripple code uses rippleRect.
 */
using System;
using System.Linq;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.TreeView.Engine;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Devices;
using Graphics = Microsoft.Maui.Graphics;
using TapEventArgs = Syncfusion.Maui.Core.Internals.TapEventArgs;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;
using LongPressEventArgs = Syncfusion.Maui.Core.Internals.LongPressEventArgs;
using UIKit;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents an individual item of a <see cref="SfTreeView"/> control that contains the indentation, expander and content.
    /// </summary>
    public partial class TreeViewItem : SfContentView,ITouchListener, ITapGestureListener, IGestureListener, IRightTapGestureListener, IDoubleTapGestureListener, ILongPressGestureListener, INotifyMeasureInvalidated
    {
        #region Fields

        /// <summary>
        /// Set to false by ShouldHandleTap when the native touch lands on an inner control such as
        /// a text input, an effects view or the expander. The next gesture callback that reads it
        /// resets it to true and returns, so one false value suppresses exactly one gesture
        /// callback.
        /// </summary>
        bool canProcessTouch = true;

        /// <summary>
        /// Local press position stored by ProcessDragDropInteraction on Pressed; OnLongPress passes
        /// it to the drag controller as the start point of a drag.
        /// </summary>
        double downX, downY;
       
        /// <summary>
        /// Set together with canProcessTouch = false when the touch hits an ExpanderView. OnTap
        /// clears it and returns when it reaches this check. While it is true, OnTouch clears hover
        /// and OnDraw skips hover and ripple painting.
        /// </summary>
        internal bool IsExpanderView;
       
        /// <summary>
        /// While true, OnTap and OnRightTap return without doing anything.
        /// </summary>
        internal bool IsHoldingTriggered;

        /// <summary>
        /// Draws the ripple. Its RippleBoundsCollection is filled on press in OnTouch and emptied
        /// when the animation completes.
        /// </summary>
        internal EffectsRenderer? EffectsRenderer;

        internal IDispatcherTimer? LongPressTimer;

        /// <summary>
        /// Reported to the touch system through ITouchListener.IsTouchHandled.
        /// </summary>
        internal bool IsInDragging;
        /// <summary>
        /// Computed by UpdateBounds. In non-full-row mode, its size is used for ripple bounds and
        /// the whole rectangle is used as the hover fill area.
        /// </summary>
        RectF rippleRect;
        /// <summary>
        /// Cached lazily by IsLongPressInBeganState and cleared once the native gesture ends,
        /// cancels or fails.
        /// </summary>
        UILongPressGestureRecognizer? uILongPressGestureRecognizer;

        /// <summary>
        /// Latest pointer position converted by GetRawPoints against the native view. It is
        /// refreshed on every pointer event while dragging is allowed and passed to the drag
        /// controller.
        /// </summary>
        internal Graphics.Point RawPoints = new Graphics.Point(0, 0);
        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItem"/> class.
        /// </summary>
        public TreeViewItem()
        {
            // Registering this item as its own gesture and touch listener makes the interface
            // callbacks below receive its input.
            this.AddGestureListener(this);
            this.AddTouchListener(this);
            EffectsRenderer=new EffectsRenderer(this);
            // Clearing the bounds on completion means each new press starts with an empty ripple
            // list.
            EffectsRenderer.AnimationCompleted += EffectsRenderer_AnimationCompleted;
            // Uses the AboveContent drawing order for the fills and lines painted in OnDraw.
            this.DrawingOrder = DrawingOrder.AboveContent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets an instance of the <see cref="TreeViewItemInfo"/> class.
        /// </summary>
        public TreeViewItemInfoBase TreeViewItemInfo { get; internal set; } = null!;

        #endregion

        #region Internal Properties
        bool IGestureListener.IsRequiredSingleTapGestureRecognizerToFail
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reports the touch as handled only while a drag is in progress; otherwise it returns
        /// false.
        /// </summary>
        bool ITouchListener.IsTouchHandled
        {
            get
            {
                if (IsInDragging)
                {
                    return true;
                }
                return false;
            }
        }
        #region Interface

        /// <summary>
        /// Sets size measurement changed for dynamic size mode
        /// </summary>
        void INotifyMeasureInvalidated.MeasureInvaidated()
        {
            // The item info is marked dirty only after it has been ensured and the tree view has a
            // layout manager. Measure changes before that point are ignored.
            if (this.Content != null && this.TreeViewItemInfo != null && this.TreeViewItemInfo.TreeView.LayoutManager != null
             && this.TreeViewItemInfo.IsEnsured)
            {
                this.TreeViewItemInfo.IsDirty = true;
            }
        }

        #endregion
        #region Touch

        /// <summary>
        /// Raises when item node tap occur
        /// </summary>
        /// <param name="e">event args</param>
        public void OnTap(TapEventArgs e)
        {
            // Rows of the EmptyView type take no gestures.
            if (this.TreeViewItemInfo != null && this.TreeViewItemInfo.ItemType == TreeViewItemType.EmptyView)
            {
                return;
            }
        
            // While the expander shows a ProgressIndicator, taps are dropped.
            if ((this.TreeViewItemInfo?.TreeNodeView?.ExpanderView?.Content is ProgressIndicator))
            {
                return;
            }
            // Consumes a suppression that ShouldHandleTap set for this touch.
            if (canProcessTouch == false)
            {
                canProcessTouch = true;
                return;
            }
            // The tree view is focused for every tap that gets past the suppression checks, before
            // the expander and holding checks run.
            this.TreeViewItemInfo?.TreeView?.Focus();
            TreeNodeView? treeNodeView = this.TreeViewItemInfo?.TreeNodeView;
            // A tap on the expander is consumed here, so it does not also select the row.
            if (IsExpanderView)
            {
                IsExpanderView = false;
                return;
            }
            if (IsHoldingTriggered)
            {
                return;
            }
            // Without full-row selection, only taps whose x falls inside the content area reach
            // the node view. With full-row selection, any tap on the row goes to the selection
            // controller.
            if (!(this.TreeViewItemInfo!.TreeView.FullRowSelect))
            {
                if (IsTouchInContentView(e.TapPoint))
                {
                    if (treeNodeView is not null)
                        treeNodeView.ProcessTreeViewTouchEvents(false, TreeViewTouchGesture.Tap, e);
                }

            }
            else
            {
                ProcessTreeViewTouchEvents(TreeViewTouchGesture.Tap, e);

            }
        }

        /// <summary>
        /// Raises when node item right tap occur
        /// </summary>
        /// <param name="e">event args</param>
        public void OnRightTap(RightTapEventArgs e)
        {
            if (this.TreeViewItemInfo != null && this.TreeViewItemInfo.ItemType == TreeViewItemType.EmptyView)
            {
                return;
            }
            // Consumes a pending suppression in the same way as OnTap.
            if (canProcessTouch == false)
            {
                canProcessTouch = true;
                return;
            }

            if (IsHoldingTriggered)
            {
                return;
            }

            // Needs a handler, because the tap point is converted against the native view before
            // ItemRightTapped is raised with the node.
            var rawPoints = new Graphics.Point(e.TapPoint.X, e.TapPoint.Y);

            if (this.Handler is not null && this.TreeViewItemInfo is not null && this.TreeViewItemInfo.TreeView is not null)
            {
                var points = this.GetRawPoints(rawPoints, this.Handler.PlatformView!);
                this.TreeViewItemInfo.TreeView.RaiseItemRightTapped(this.TreeViewItemInfo.Node, points);
            }
        }

        /// <summary>
        /// Raises when item node double tap occur
        /// </summary>
        /// <param name="e">event args</param>
        public void OnDoubleTap(TapEventArgs e)
        {
            if (this.TreeViewItemInfo != null && this.TreeViewItemInfo.ItemType == TreeViewItemType.EmptyView)
            {
                return;
            }
            // Double taps skip the focus, expander and holding checks that OnTap applies, but
            // follow the same routing.
            if (canProcessTouch == false)
            {
                canProcessTouch = true;
                return;
            }

            TreeNodeView? treeNodeView = this.TreeViewItemInfo?.TreeNodeView;
            // Routing matches OnTap: a content-area hit test in non-full-row mode, whole-row
            // handling otherwise.
            if (!(this.TreeViewItemInfo!.TreeView.FullRowSelect))
            {
                if (IsTouchInContentView(e.TapPoint))
                {
                    if (treeNodeView is not null)
                        treeNodeView.ProcessTreeViewTouchEvents(false, TreeViewTouchGesture.DoubleTap, e);
                }
            }
            else
            {
                ProcessTreeViewTouchEvents(TreeViewTouchGesture.DoubleTap, e);
            }
        }

        /// <summary>
        /// Raises when item node long press occur
        /// </summary>
        /// <param name="e">event args</param>
        public void OnLongPress(LongPressEventArgs e)
        {
            if (this.TreeViewItemInfo != null && this.TreeViewItemInfo.ItemType == TreeViewItemType.EmptyView)
            {
                return;
            }
            TreeViewItemInfoBase? item = this.TreeViewItemInfo;
            SfTreeView? treeView = item?.TreeView;
            // Acts only while the native long-press recognizer is in the Began state, so later
            // callbacks of the same press do not restart a drag or a selection. A pending
            // suppression is consumed here as well.
            if (!(IsLongPressInBeganState(this)) || canProcessTouch == false)
            {
                if (canProcessTouch == false)
                {
                    canProcessTouch = true;
                }
                return;
            }

            // Starts a drag only when dragging is allowed, a controller exists and no
            // LoadOnDemandCommand is set. The press point and raw point stored by OnTouch are used
            // as the start points.
            if (treeView is not null && treeView.AllowDragging && treeView.DragAndDropController is not null && treeView.LoadOnDemandCommand is null)
            {
                treeView.DragAndDropController.HandleTouchInteraction(item!, Microsoft.Maui.GestureStatus.Started, new Graphics.Point(downX, downY), new Graphics.Point(RawPoints.X, RawPoints.Y));
            }
            // In non-full-row mode, a long press outside the content can still start a drag above,
            // but it does not reach the selection controller.
            if (!(this.TreeViewItemInfo!.TreeView.FullRowSelect))
            {
                if (!IsTouchInContentView(new Graphics.Point(e.TouchPoint.X, e.TouchPoint.Y)))
                {
                    return;
                }
            }
            treeView!.SelectionController?.HandleTouchInteraction(TreeViewTouchGesture.LongPress, item!, new Graphics.Point(e.TouchPoint.X, e.TouchPoint.Y), false);

        }

        /// <summary>
        /// Handles raw pointer events: drag tracking, Android focus, hover state and ripple bounds.
        /// </summary>
        public void OnTouch(PointerEventArgs e)
        {
            if (this.TreeViewItemInfo != null && this.TreeViewItemInfo.ItemType == TreeViewItemType.EmptyView)
            {
                return;
            }
            TreeViewItemInfoBase? item = this.TreeViewItemInfo;
            SfTreeView? treeView = item?.TreeView;

            // Drag tracking runs before the ExpandActionTarget check, so dragging still works when
            // that target is None.
            if (item != null && treeView is not null && treeView.AllowDragging && treeView.LoadOnDemandCommand is null)
            {
                ProcessDragDropInteraction(e);
            }

            // When ExpandActionTarget is None, the hover and ripple handling below is skipped
            // entirely.
            if (treeView!.ExpandActionTarget == Syncfusion.TreeView.Engine.ExpandActionTarget.None)
            {
                return;
            }
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // On Android only, a press focuses the tree view if selection is enabled and the
                // tree view is not already focused.
                if (treeView.SelectionMode != Syncfusion.Maui.TreeView.TreeViewSelectionMode.None && e.Action == PointerActions.Pressed && !treeView.IsFocused)
                {
                    treeView.Focus();
                }
            }
            if (!IsExpanderView)
            {
                // && binds tighter than ||, so Entered sets hover on every platform, while Moved
                // sets hover only on WinUI and MacCatalyst.
                if (e.Action == PointerActions.Entered || e.Action == PointerActions.Moved && (DeviceInfo.Platform == DevicePlatform.WinUI || DeviceInfo.Platform == DevicePlatform.MacCatalyst))
                {
                    item!.IsMouseHover = true;
                }
                else if (e.Action == PointerActions.Exited)
                {
                    item!.IsMouseHover = false;
                }
                else if (e.Action == PointerActions.Pressed)
                {
                    // Each press rebuilds the ripple bounds. Full-row mode uses the whole item.
                    // Otherwise a rectangle at the origin with rippleRect's size is used, but only
                    // if the press is inside the content; outside it the list stays empty and no
                    // ripple is drawn.
                    if (EffectsRenderer != null)
                    {
                        EffectsRenderer.RippleBoundsCollection.Clear();

                        if (treeView.FullRowSelect)
                        {
                            EffectsRenderer.RippleBoundsCollection.Add(new RectF(0, 0, (float)this.Bounds.Width, (float)this.Bounds.Height));
                        }
                        else
                        {
                            if (IsTouchInContentView(e.TouchPoint))
                            {
                                EffectsRenderer.RippleBoundsCollection.Add(new RectF(0, 0, rippleRect.Width, rippleRect.Height));
                            }
                        }
                    }
                }
                else if (e.Action == PointerActions.Cancelled)
                {

                }
                else if (e.Action == PointerActions.Released)
                {
                    // Releasing clears hover, so a touch on a device without a mouse leaves no
                    // hover fill behind.
                    item!.IsMouseHover = false;
                }

            }
            else
            {
                // Touches that ShouldHandleTap assigned to the expander never show hover.
                item!.IsMouseHover = false;
            }
        }

        /// <summary>
        /// Receives the native UITouch before the gesture callbacks and decides, through
        /// canProcessTouch and IsExpanderView, whether the next callback should act.
        /// </summary>
        void ITapGestureListener.ShouldHandleTap(object e)
        {
            if (e == null)
            {
                return;
            }

            if (e is UITouch uITouch)
            {
                var platformView = uITouch.View;
                // Touches on a LayoutViewExt or NativePlatformGraphicsView are judged by input
                // transparency first, then by the kind of view or drawable they hold.
                if (platformView is Syncfusion.Maui.Core.Platform.LayoutViewExt || platformView is Syncfusion.Maui.Core.Platform.NativePlatformGraphicsView)
                {
                    var isInputTransparent = false;
                    if (platformView is MauiView view)
                    {
                        isInputTransparent = (view.View?.Parent as View)?.InputTransparent ?? false;
                    }
                    else if (platformView is PlatformGraphicsView view1)
                    {
                        isInputTransparent = (view1.Drawable as View)?.InputTransparent ?? false;
                    }
                    // If the owning MAUI view is input transparent, processing is enabled and the
                    // type checks below are skipped.
                    if (isInputTransparent)
                    {
                        canProcessTouch = isInputTransparent;
                        return;
                    }
                    // A layout whose drawable is an SfEffectsView suppresses the gesture. A layout
                    // hosting an ExpanderView suppresses it and marks the touch as an expander
                    // touch.
                    if (platformView is Syncfusion.Maui.Core.Platform.LayoutViewExt layoutView)
                    {
                        canProcessTouch = !(layoutView.Drawable is Syncfusion.Maui.Core.SfEffectsView);
                        if (layoutView.View is ExpanderView)
                        {
                            canProcessTouch = false;
                            IsExpanderView = true;
                        }
                    }
                    // This check runs after the LayoutViewExt check, so for a view matching both
                    // types this result is the one kept.
                    if (platformView is Syncfusion.Maui.Core.Platform.NativePlatformGraphicsView nativeLayoutView)
                    {

                        canProcessTouch = !(nativeLayoutView.Drawable is Syncfusion.Maui.Core.SfView);
                    }

                }
                else if (platformView is MauiTextField || platformView is MauiTextView || platformView is UITextField)
                {
                    // Touches on text inputs never act on the row.
                    canProcessTouch = false;
                }
                else if (uITouch != null)
                {
                    // Any recognizer other than UITapGestureExt on the touch suppresses the
                    // gesture. For example, [UITapGestureExt] gives true, while [UITapGestureExt,
                    // a pan recognizer] gives false.
                    if (uITouch.GestureRecognizers != null)
                    {
                        foreach (var item in uITouch.GestureRecognizers)
                        {
                            if (!(item is Syncfusion.Maui.Core.Internals.GestureDetector.UITapGestureExt))
                            {
                                canProcessTouch = false;
                                return;
                            }
                        }
                    }
                    canProcessTouch = true;
                }
            }
        }
        #endregion
        #endregion

        #region Internal methods
        internal void AddChild(View? e)
        {
            // A null view is ignored and the current content is kept.
            if (e is not null)
            {
                this.Content = e;
            }
        }

        internal void SetItemVisibility(bool e)
        {
            // IsVisible is written only when the requested value differs.
            if (IsVisible != e)
            {
                IsVisible = e;
            }
        }

        internal bool CheckItemVisibility()
        {
            return IsVisible;
        }

        /// <summary>
        /// Method to draw selection for the TreeViewItem.
        /// </summary>
        /// <param name="canvas">Graphics.Canvas instance.</param>
        internal void RenderSelection(Graphics.ICanvas canvas, Graphics.RectF rectF)
        {
            // Assumes TreeViewItemInfo is set; selection is painted only for a selected item of an
            // attached tree view.
            TreeViewItemInfoBase item = TreeViewItemInfo;
            SfTreeView? treeView = item.TreeView;

            if (treeView is not null && item.IsSelectedItem)
            {
                Paint selectionBackground = treeView.SelectionBackground;

                RectF bounds = rectF;

                // With key focus on a bordered item, the fill is inset by half the focus thickness
                // on each side. For example, thickness 2 on 200x40 gives (1,1,198,38), so the fill
                // sits inside the ring that RenderItemBorder strokes along rectF.
                if (item.IsBorderSelected && treeView.SelectionController.IsInKeyFocus)
                {
                    float totalRingThickness = (float)treeView.FocusBorderThickness;
                    float spacing = (float)(treeView.FocusBorderThickness / 2);

                    bounds = new RectF(spacing, spacing, rectF.Width - totalRingThickness, rectF.Height - totalRingThickness);
                }


                DragAndDropController? dragAndDrop = treeView.DragAndDropController;
                bool isInDraggingContent = false;
                bool canFillBackground = false;
                if (dragAndDrop is not null)
                {
                    // True when this item is the current drop target of an active drag.
                    isInDraggingContent = dragAndDrop.IsInDragging && dragAndDrop.TargetNode == item;
                    // Above, below and no drop position still allow the selection fill; only
                    // DropAsChild on the target suppresses it, and there the dashed child
                    // indicator is drawn instead.
                    canFillBackground = dragAndDrop.ItemDropPosition == DropPosition.DropBelow || dragAndDrop.ItemDropPosition == DropPosition.DropAbove || dragAndDrop.ItemDropPosition == DropPosition.None;
                }

                // Apply only when the node is not in dragging content movement, or else only background will be selected.
                if (!isInDraggingContent || canFillBackground)
                {
                    canvas.SetFillPaint(selectionBackground, bounds);

                    // The liquid glass setting on iOS 26 or later draws rounded corners with
                    // LiquidGlassCornerRadius; otherwise a plain rectangle is used.
                    if (treeView.EnableLiquidGlassEffect && UIDevice.CurrentDevice.CheckSystemVersion(26, 0))
                    {
                        canvas.FillRoundedRectangle(bounds, treeView.LiquidGlassCornerRadius);
                    }
                    else
                    {
                        canvas.FillRectangle(bounds);
                    }
                }

                // Apply only when the node is in dragging content movement, or else only background will be selected.
                if (dragAndDrop != null && dragAndDrop.ItemDropPosition != DropPosition.DropAsChild && dragAndDrop.ItemDropPosition != DropPosition.None && isInDraggingContent && !treeView.FullRowSelect)
                {
                    // Passing true makes the drop line start at 0 instead of at the content's x,
                    // because the selection fill already spans the row.
                    DrawDropIndicator(canvas, rectF, true);
                }
            }
        }

        /// <summary>
        /// Paints only on the drop target of an active drag. The drop position chooses between a
        /// dashed child box, a line at the top and a line at the bottom.
        /// </summary>
        internal void DrawDropIndicator(Graphics.ICanvas canvas, RectF rectF, bool isSelected = false)
        {
            if (this.TreeViewItemInfo is not null && this.TreeViewItemInfo.TreeView is not null && this.TreeViewItemInfo.TreeView!.DragAndDropController is not null)
            {
                DragAndDropController? dragAndDrop = TreeViewItemInfo!.TreeView!.DragAndDropController;
                TreeNodeView? treeViewItemView = this.TreeViewItemInfo.TreeNodeView;
                SfTreeView? treeView = this.TreeViewItemInfo.TreeView;
                if (this.TreeViewItemInfo == dragAndDrop.TargetNode && dragAndDrop.IsInDragging)
                {
                    canvas.ResetStroke();

                    // The child drop box is inset by one unit and its width also shrinks by
                    // rectF.X. For example, (0,0,200,40) gives (1,1,198,38), which is filled with
                    // TargetNodeBackgroundColor and stroked with a 2-on, 2-off dash.
                    if (dragAndDrop.ItemDropPosition == DropPosition.DropAsChild && this.TreeViewItemInfo.Node is not null && this.TreeViewItemInfo.Node.ChildNodes is not null)
                    {
                        Paint paint = treeView!.TargetNodeBackgroundColor;
                        Rect rect = new Rect(rectF.X + 1, 1, rectF.Width - 2 - rectF.X, rectF.Height - 2);
                        canvas.SetFillPaint(paint, rect);
                        canvas.StrokeColor = treeView.DrawLineColor;
                        canvas.StrokeSize = 2;
                        canvas.StrokeDashPattern = new float[] { 2, 2 };
                        if (this.TreeViewItemInfo.TreeView is not null && this.TreeViewItemInfo.TreeView.EnableLiquidGlassEffect && UIDevice.CurrentDevice.CheckSystemVersion(26, 0))
                        {
                            canvas.FillRoundedRectangle(rect, treeView.LiquidGlassCornerRadius);
                            canvas.DrawRoundedRectangle(rect, treeView.LiquidGlassCornerRadius);
                        }
                        else
                        {
                            canvas.FillRectangle(rect);
                            canvas.DrawRectangle(rect);
                        }
                    }
                    else if (dragAndDrop.ItemDropPosition == DropPosition.DropAbove)
                    {
                        canvas.StrokeColor = treeView!.DrawLineColor;
                        canvas.StrokeSize = 2;
                        if (treeViewItemView is not null && treeViewItemView.ContentView is not null)
                        {
                            // When not selected, the line starts where the content starts (node
                            // view X plus content view X). RTL mirrors it: with width 300 and
                            // offset 40, LTR draws 40→300 and RTL draws 0→260.
                            double offset = isSelected ? 0 : treeViewItemView.X + treeViewItemView.ContentView.X;
                            double start = treeView.IsRTL ? 0 : offset;
                            double end = (treeView.IsRTL) ? rectF.Width - offset : rectF.Width;

                            canvas.DrawLine(new PointF((float)start, 1), new PointF((float)end, 1));
                        }
                    }
                    else if (dragAndDrop.ItemDropPosition == DropPosition.DropBelow)
                    {
                        canvas.StrokeColor = treeView!.DrawLineColor;
                        canvas.StrokeSize = 2;

                        if (treeViewItemView is not null && treeViewItemView.ContentView is not null)
                        {
                            // Same span rules as DropAbove, but the line is drawn one unit above
                            // the bottom edge.
                            double offset = isSelected ? 0 : treeViewItemView.X + treeViewItemView.ContentView.X;
                            double start = treeView.IsRTL ? 0 : offset;
                            double end = (treeView.IsRTL) ? rectF.Width - offset : rectF.Width;

                            canvas.DrawLine(new PointF((float)start, rectF.Height - 1), new PointF((float)end, rectF.Height - 1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets other classes trigger OnPropertyChanged, where the selection, border and hover
        /// names cause redraws.
        /// </summary>
        internal void UpdatePropertyChanged(string p)
        {
            OnPropertyChanged(p);
        }
        
        /// <summary>
        /// Method to draw border selection for the TreeViewItem.
        /// </summary>
        /// <param name="canvas">Graphics.Canvas instance.</param>
        internal void RenderItemBorder(Graphics.ICanvas canvas, Graphics.RectF rectF)
        {
            TreeViewItemInfoBase? item = TreeViewItemInfo;
            SfTreeView? treeView = item?.TreeView;

            if (item is null || treeView is null)
            {
                return;
            }

            // Both flags reduce to IsBorderSelected; the ring is drawn only when key focus is also
            // active.
            bool FullRowSelected = this is not null && item.IsBorderSelected;
            bool IsKeyFocus = treeView.SelectionController.IsInKeyFocus;
            

            if (item!.IsBorderSelected && FullRowSelected && IsKeyFocus)
            {
                canvas.StrokeColor = treeView.FocusBorderColor;
                // The stroke is centred on rectF's edge, which is why RenderSelection insets its
                // fill by half this thickness.
                canvas.StrokeSize = (float)treeView.FocusBorderThickness;
                if (item.TreeView is not null && item.TreeView.EnableLiquidGlassEffect && UIDevice.CurrentDevice.CheckSystemVersion(26, 0))
                {
                    canvas.DrawRoundedRectangle(rectF, item.TreeView.LiquidGlassCornerRadius);
                }
                else
                {
                    canvas.DrawRectangle(rectF);
                }
            }
        }

        internal void UpdateBounds(RectF contentViewBounds)
        {
            // Assumes TreeViewItemInfo, its tree view and its node view are set.
            SfTreeView? treeView = TreeViewItemInfo.TreeView;
            TreeNodeView? treeNodeView = TreeViewItemInfo?.TreeNodeView;
            TreeViewExpanderPosition position = treeView.ExpanderPosition;
            if (treeView.IsRTL)
            {
                // In RTL, Start and End swap, so the ripple origin follows the mirrored expander.
                position = (position == TreeViewExpanderPosition.Start) ? TreeViewExpanderPosition.End : TreeViewExpanderPosition.Start;
            }
            if (position == TreeViewExpanderPosition.Start)
            {
                // With the expander at the start, the rectangle is shifted past it. For example, a
                // node view at x 0 with ExpanderWidth 40 gives a rippleRect at x 40 with the
                // content's size.
                rippleRect = new RectF((float)(treeNodeView.Bounds.X + treeView.ExpanderWidth), (float)treeNodeView.Bounds.Y, contentViewBounds.Width, contentViewBounds.Height);
            }
            else
            {
                rippleRect = new RectF((float)treeNodeView.Bounds.X, (float)treeNodeView.Bounds.Y, contentViewBounds.Width, contentViewBounds.Height);
            }
        }
        #endregion
        #region Methods
        internal bool IsLongPressInBeganState(View sender)
        {
            // Requires a handler. The first UILongPressGestureRecognizer on the native
            // LayoutViewExt is cached and reused until its gesture finishes.
            var layoutView = sender.Handler!.PlatformView as Syncfusion.Maui.Core.Platform.LayoutViewExt;
            if (uILongPressGestureRecognizer is null && layoutView is not null && layoutView.GestureRecognizers is not null && layoutView.GestureRecognizers.Any())
            {
                uILongPressGestureRecognizer = (UILongPressGestureRecognizer)layoutView.GestureRecognizers!.FirstOrDefault(x => x is UILongPressGestureRecognizer)!;
            }

            if (uILongPressGestureRecognizer is not null)
            {
                if (uILongPressGestureRecognizer.State == UIGestureRecognizerState.Began)
                {
                    return true;
                }
                else if (uILongPressGestureRecognizer.State == UIGestureRecognizerState.Ended || uILongPressGestureRecognizer.State == UIGestureRecognizerState.Cancelled || uILongPressGestureRecognizer.State == UIGestureRecognizerState.Failed)
                {
                    // Dropping the cache on Ended, Cancelled or Failed makes the next call look up
                    // the recognizer again.
                    uILongPressGestureRecognizer = null;
                }
                return false;
            }
            // Without a native long-press recognizer, a long press is never treated as begun.
            return false;
        }
        #endregion

        #region override methods

        protected sealed override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Height is always the constraint height; only the width comes from the content
            // measure plus indentation. For example, 300x40 with an indent of 80 and content
            // measuring 200 wide returns 280x40.
            Size measuredSize = new(widthConstraint, heightConstraint);
            measuredSize.Width = OnLayoutView(measuredSize, true).Width;
            return measuredSize;
        }

        protected sealed override Size ArrangeContent(Graphics.Rect bounds)
        {
            // Returns the given bounds size unchanged while the content is arranged after the
            // indent.
            Size measuredSize = new(bounds.Width, bounds.Height);
            OnLayoutView(measuredSize, false);
            return measuredSize;
        }

        protected sealed override void OnDraw(Graphics.ICanvas canvas, Graphics.RectF dirtyRect)
        {
            if (TreeViewItemInfo is not null && TreeViewItemInfo.TreeView is not null)
            {
                SfTreeView treeView = TreeViewItemInfo.TreeView;

                // Selection and the focus border are painted by the row only in full-row mode.
                // After them come drop indicators, then hover and ripple unless the touch belongs
                // to the expander.
                if (TreeViewItemInfo.TreeView.FullRowSelect)
                {
                    if (TreeViewItemInfo.IsSelectedItem)
                    {
                        RenderSelection(canvas, dirtyRect);
                    }
                    if (TreeViewItemInfo.IsBorderSelected)
                    {
                        RenderItemBorder(canvas, dirtyRect);
                    }
                }
                
                DragAndDropController? dragAndDrop = treeView.DragAndDropController;

                if (dragAndDrop is not null && dragAndDrop.IsInDragging)
                {
                    DrawDropIndicator(canvas, dirtyRect);
                }

                if (IsExpanderView)
                {
                    return;
                }

                RenderEffects(canvas, dirtyRect); 
            }
        }

        protected sealed override void OnPropertyChanged(string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Selection changes also invalidate the node's content view, so its own drawing is
            // refreshed along with the row.
            if (propertyName == "IsSelectedItem" || propertyName == "IsBorderSelected")
            {
                this.InvalidateDrawable();
                if (TreeViewItemInfo is not null && TreeViewItemInfo.TreeNodeView is not null && TreeViewItemInfo.TreeNodeView.ContentView is not null)
                {
                    TreeViewItemInfo.TreeNodeView.ContentView.InvalidateDrawable();
                }
            }
            else if (propertyName == "IsMouseHover")
            {
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Handles dynamic measurement service.
        /// </summary>
        protected sealed override void OnChildAdded(Element? child)
        {
            if (DeviceInfo.Platform == DevicePlatform.WinUI && TreeViewItemInfo is not null && TreeViewItemInfo.TreeView is not null && TreeViewItemInfo.TreeView.NodeSizeMode == TreeViewNodeSizeMode.Dynamic)
            {
#pragma warning disable
                (child as TreeNodeView)?.HookDescendantMeasureInvalidated(child);
#pragma warning restore
            }
            base.OnChildAdded(child);
        }

        /// <summary>
        /// Handles dynamic measurement service.
        /// </summary>
        protected sealed override void OnChildRemoved(Element? child, int oldLogicalIndex)
        {
            if (DeviceInfo.Platform == DevicePlatform.WinUI && TreeViewItemInfo is not null && TreeViewItemInfo.TreeView is not null && TreeViewItemInfo.TreeView.NodeSizeMode == TreeViewNodeSizeMode.Dynamic)
            {
#pragma warning disable
                (child as TreeNodeView)?.UnHookDescendantMeasureInvalidated(child);
#pragma warning restore
            }
            base.OnChildRemoved(child, oldLogicalIndex);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Indents a node by the nearest unfiltered ancestor's level plus one. For example, with
        /// Indentation 20, a level-3 node whose level-2 parent is filtered and whose level-1
        /// grandparent is not gets (1+1)*20 = 40 instead of 60; if every ancestor is filtered, it
        /// gets 0.
        /// </summary>
        private double CalculateFilteredChildIndentation(TreeViewNode? node)
        {
            // Returns 0 when there is no node or tree view.
            if (node == null || this.TreeViewItemInfo?.TreeView == null)
                return 0;

            // If parent is null, use simple calculation
            if (node.ParentNode == null)
            {
                // A root node is indented by its level times Indentation.
                return node.Level * this.TreeViewItemInfo.TreeView.Indentation;
            }

            // Find the nearest non-filtered ancestor by looking up the chain
            TreeViewNode? currentParent = node.ParentNode;
            int effectiveParentLevel = 0;

            // Traverse up from immediate parent until we find a non-filtered ancestor
            while (currentParent != null && currentParent.IsFilteredOut)
            {
                // Filtered node - skip it completely (no indentation for filtered nodes themselves)
                currentParent = currentParent.ParentNode;
            }

            // If we found a non-filtered parent, use its level, otherwise (all ancestors are filtered) use level 0
            if (currentParent != null)
            {
                effectiveParentLevel = currentParent.Level + 1;
            }

            // Apply indentation based on effective parent's level
            return effectiveParentLevel * this.TreeViewItemInfo.TreeView.Indentation;
        }

        Size OnLayoutView(Size measuredSize, bool isMeasuring)
        {
            // A zero width or height returns Size.Zero, so measuring under such a constraint
            // reports zero width.
            if (measuredSize.Height == 0 || measuredSize.Width == 0)
            {
                return Size.Zero;
            }

            SfTreeView? treeview = this.TreeViewItemInfo?.TreeView;
            double indent = 0;
            if(this.TreeViewItemInfo != null && this.TreeViewItemInfo.Node != null)
            {
                TreeViewNode? parentNode = this.TreeViewItemInfo.Node.ParentNode;

                // Handle filtered nodes properly - when a child node is filtered out, 
                // we should use the actual parent's level, not just level - 1
                if (parentNode != null && parentNode.IsFilteredOut)
                {
                    // Child of filtered node - find the actual visible parent
                    indent = CalculateFilteredChildIndentation(this.TreeViewItemInfo.Node);
                }
                else
                {
                    // Normal case: level times Indentation. For example, level 2 with Indentation
                    // 40 gives 80.
                    indent = this.TreeViewItemInfo.Node.Level * treeview!.Indentation;
                }
            }           
                      
            var indetionPosition = treeview!.ExpanderPosition;

            // Measuring gives the content the width left after the indent and adds the indent
            // back. Arranging places the content at x = indent with the remaining width.
            if (isMeasuring)
            {
                // The width is clamped at 0 when the indent exceeds the space. For example, 300
                // available with an indent of 80 measures the content in 220.
                measuredSize.Width = measuredSize.Width - indent > 0 ? measuredSize.Width - indent : 0;
                measuredSize = ((IView)Content).Measure(measuredSize.Width, measuredSize.Height);
                measuredSize.Width += indent;
                return measuredSize;
            }
            else
            {
                ((IView)this.Content).Arrange(new Rect(indent, 0, measuredSize.Width - indent, measuredSize.Height));
                return measuredSize;
            }
        }

        /// <summary>
        /// Only full-row mode forwards the gesture; the tap point goes to the selection controller
        /// in item coordinates.
        /// </summary>
        void ProcessTreeViewTouchEvents(TreeViewTouchGesture gesture, Syncfusion.Maui.Core.Internals.TapEventArgs tapEventArgs)
        {
            if (TreeViewItemInfo == null || !TreeViewItemInfo.TreeView.FullRowSelect)
                return;

            var treeView = TreeViewItemInfo.TreeView;
            var touchPoint = new Microsoft.Maui.Graphics.Point(tapEventArgs.TapPoint.X, tapEventArgs.TapPoint.Y);

            if (treeView == null)
                return;

            treeView.SelectionController?.HandleTouchInteraction(gesture, TreeViewItemInfo, touchPoint, false);
        }

        /// <summary>
        /// Tests only the horizontal position. The content view's native origin is converted into
        /// this item's native coordinates, and the tap must lie between that x and x plus the
        /// content width. For example, with origin 60 and width 150, a tap at 100 is inside, while
        /// taps at 250 or 30 are not.
        /// </summary>
        private bool IsTouchInContentView(Graphics.Point tapLocation)
        {
            var treeView = this.TreeViewItemInfo?.TreeView;
            var treeNodeView = this.TreeViewItemInfo?.TreeNodeView;
            var contentview = treeNodeView?.ContentView;

            var treeViewItemView = Microsoft.Maui.Platform.ElementExtensions.ToPlatform(this, this.Handler?.MauiContext);
            var contentPresenter = Microsoft.Maui.Platform.ElementExtensions.ToPlatform(contentview, contentview?.Handler?.MauiContext);

            double[]? contentViewTouchLocation = new double[2];

            // Requires the content view to have a native view, since the result is dereferenced
            // without a null check.
            var content = contentPresenter!.ConvertPointToView(new CoreGraphics.CGPoint(0,0), treeViewItemView);
            contentViewTouchLocation[0] = (double)content.X;
            contentViewTouchLocation[1] = (double)content.Y;
            if (tapLocation.X >= contentViewTouchLocation[0])
            {
                var x = tapLocation.X - contentViewTouchLocation[0];
                if (x <= contentview?.Bounds.Width)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        void EffectsRenderer_AnimationCompleted(object? sender, EventArgs e)
        {
            if (this.EffectsRenderer != null)
            {
                // Empties the ripple list once the animation finishes, ready for the next press.
                this.EffectsRenderer.RippleBoundsCollection.Clear();
            }
        }

#region Effect
        /// <summary>
        /// Paints the hover fill, then either draws the ripple here in full-row mode or asks the
        /// content view to redraw.
        /// </summary>
        void RenderEffects(Graphics.ICanvas canvas, Graphics.RectF rectF)
        {
            TreeViewItemInfoBase? item = TreeViewItemInfo;
            SfTreeView? treeView = item?.TreeView;
            TreeNodeView? treeNodeView = item?.TreeNodeView;
            ContentView? contentView = treeNodeView?.ContentView;

            // Hover is painted only for unselected items, over the whole row in full-row mode or
            // over rippleRect otherwise.
            if (item!.IsMouseHover && !item.IsSelectedItem)
            {
                Paint? background = treeView!.PointOverColor;
                rectF = treeView.FullRowSelect ? rectF : rippleRect;
                canvas.SetFillPaint(background, rectF);
                if (treeView.EnableLiquidGlassEffect && UIDevice.CurrentDevice.CheckSystemVersion(26, 0))
                {
                    canvas.FillRoundedRectangle(rectF, treeView.LiquidGlassCornerRadius);
                }
                else
                {
                    canvas.FillRectangle(rectF);
                }
            }

            if (this.EffectsRenderer != null && treeView != null)
            {
                // Duration and colour are copied from the tree view on every draw, so changes made
                // between draws take effect on the next ripple.
                EffectsRenderer.RippleAnimationDuration = treeView.RippleAnimationDuration;
                EffectsRenderer.RippleColorBrush = treeView.RippleColor;

                if (treeView.FullRowSelect)
                {
                    EffectsRenderer.ControlWidth = rectF.Width;
                    this.EffectsRenderer.DrawEffects(canvas, false);
                }
                else
                {
                    // In non-full-row mode, the ripple is not drawn on the row; the node's content
                    // view is invalidated instead.
                    if (contentView is not null)
                    {
                        contentView.InvalidateDrawable();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Tracks a drag across pointer events. Pressed only records the local point, Moved reports
        /// Running with local and raw points, and Released or Cancelled reports Completed with zero
        /// points; the drag itself is started by OnLongPress.
        /// </summary>
        private void ProcessDragDropInteraction(Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {

            if (TreeViewItemInfo == null || TreeViewItemInfo.TreeView == null)
            {
                return;
            }

            if (e.Action == PointerActions.Pressed)
            {
                downX = e.TouchPoint.X;
                downY = e.TouchPoint.Y;
            }

            if (this.Handler is not null)
            {
                // The raw point is refreshed on every event, so OnLongPress sees the latest
                // position.
                RawPoints = this.GetRawPoints(e.TouchPoint, this.Handler.PlatformView!);
            }
            DragAndDropController? dragAndDrop = TreeViewItemInfo.TreeView.DragAndDropController;

            if (dragAndDrop != null)
            {
                if (e.Action == PointerActions.Moved)
                {
                    var currentpoint = new Graphics.Point(RawPoints.X, RawPoints.Y);
                    var currentLocalpoint = new Graphics.Point(e.TouchPoint.X, e.TouchPoint.Y);

                    dragAndDrop.HandleTouchInteraction(TreeViewItemInfo, Microsoft.Maui.GestureStatus.Running, currentLocalpoint, currentpoint);
                }
                else if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled)
                {
                    dragAndDrop.HandleTouchInteraction(TreeViewItemInfo, Microsoft.Maui.GestureStatus.Completed, Graphics.Point.Zero, Graphics.Point.Zero);
                }
            }
        }
        #endregion
    }
}
