/*
 * Lays out one group of toolbar item views in a single row or column, following the owning
 * toolbar's orientation, spacing, right-to-left flag and corner radius. The group keeps the
 * caller's item order in OrderedItems with an index lookup, and takes its alignment from the first
 * non-null item there. Measuring sums the visible children along the main axis, plus spacing and a
 * fixed edge padding at each end. Arranging reuses each child's DesiredSize from that pass and
 * places children from an alignment-derived start offset. Touch and long-press input is forwarded
 * to the toolbar's layout together with this group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.Toolbar
{
    internal sealed class ToolbarGroupLayout : SfView, ITouchListener, ILongPressGestureListener, IGestureListener
    {
        /// <summary>
        /// Copied from the toolbar at construction; when true, horizontal arrangement starts at the
        /// right and moves leftward.
        /// </summary>
        internal bool IsRTL;
        internal readonly List<BaseToolbarItem> OrderedItems = new List<BaseToolbarItem>();
        /// <summary>
        /// Maps each non-null item to its position in OrderedItems; for a duplicate item the last
        /// position wins.
        /// </summary>
        private readonly Dictionary<BaseToolbarItem, int> itemOrderLookup = new Dictionary<BaseToolbarItem, int>();
        /// <summary>
        /// Reused by measure and arrange so each pass refills one list instead of allocating; its
        /// contents are only valid until the next GetVisibleChildren call.
        /// </summary>
        private readonly List<View> visibleChildrenBuffer = new List<View>();
        private readonly IToolbarView toolbar;

        internal ToolbarItemAlignment GroupAlignment { get; set; } = ToolbarItemAlignment.Center;

        internal double NextGroupGap { get; set; } = double.NaN;

        internal ToolbarGroupLayout(IToolbarView p_Toolbar)
        {
            this.toolbar = p_Toolbar;
            this.IsRTL = p_Toolbar.IsRTL;
            this.AddTouchListener(this);
            this.AddGestureListener(this);
            this.IsLiquidGlassEffectEnabled = toolbar.EnableLiquidGlassEffect;
            this.LiquidGlassCornerRadius = 0;
            this.IgnoreSafeArea = true;
            this.DrawingOrder = DrawingOrder.AboveNativeView;
        }

        internal int ChildrenCount => this.Children.Count;

        /// <summary>
        /// Only View children with IsVisible count, so an empty group or one whose children are all
        /// hidden reports false.
        /// </summary>
        internal bool HasVisibleChildren
        {
            get
            {
                for (var i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is View view && view.IsVisible)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        internal int SequenceIndex { get; set; }

        void ITouchListener.OnTouch(PointerEventArgs e)
        {
            // With no toolbar layout to forward to, the touch is dropped.
            if (toolbar.ToolbarLayout is null)
            {
                return;
            }

            toolbar.ToolbarLayout.HandleTouch(e, this);
        }

        void ILongPressGestureListener.OnLongPress(LongPressEventArgs e)
        {
            if (toolbar.ToolbarLayout is null)
            {
                return;
            }

            toolbar.ToolbarLayout.HandleLongPress(e, this);
        }

        /// <summary>
        /// Null entries are kept in OrderedItems so positions still match the input list, but they
        /// get no lookup entry. Alignment is recomputed at the end because it depends on the first
        /// non-null item.
        /// </summary>
        internal void SetOrderedItems(IList<BaseToolbarItem> orderedItems)
        {
            this.OrderedItems.Clear();
            this.itemOrderLookup.Clear();

            for (var i = 0; i < orderedItems.Count; i++)
            {
                var item = orderedItems[i];
                this.OrderedItems.Add(item);
                if (item is not null)
                {
                    this.itemOrderLookup[item] = i;
                }
            }

            this.RefreshAlignment();
        }

        internal int GetOrderIndex(BaseToolbarItem item)
        {
            // Returns -1 for an item not in the last list passed to SetOrderedItems, including
            // every item before that method has been called.
            return this.itemOrderLookup.TryGetValue(item, out var order) ? order : -1;
        }

        internal IEnumerable<View> GetGroupChildren()
        {
            foreach (var child in this.Children)
            {
                if (child is View view)
                {
                    yield return view;
                }
            }
        }

        internal bool ContainsChild(View child)
        {
            return this.Children.Contains(child);
        }

        internal bool RemoveChild(View child)
        {
            if (this.Children.Contains(child))
            {
                this.Children.Remove(child);
                return true;
            }

            return false;
        }

        internal void InsertChildAt(int insertIndex, View child)
        {
            // Any index outside 0..Count-1, including Count itself or a negative value, appends
            // the child at the end.
            if (insertIndex >= 0 && insertIndex < this.Children.Count)
            {
                this.Children.Insert(insertIndex, child);
            }
            else
            {
                this.Children.Add(child);
            }
        }

        internal int IndexOfChild(View child)
        {
            return this.Children.IndexOf(child);
        }

        internal void RefreshAlignment()
        {
            this.GroupAlignment = this.ResolveGroupAlignment();
        }

        internal void Dispose()
        {
            this.RemoveTouchListener(this);
            this.RemoveGestureListener(this);
            this.OrderedItems.Clear();
            this.itemOrderLookup.Clear();
            this.visibleChildrenBuffer.Clear();

            // Iterating a copy lets children be removed without changing the collection being
            // enumerated; the final Clear then drops any non-View children left behind.
            foreach (var child in this.Children.ToList())
            {
                if (child is View view)
                {
                    this.Children.Remove(view);
                }
            }

            this.Children.Clear();
        }

        protected sealed override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Main-axis length accumulates in totalLength and the cross-axis size is the largest
            // child. For example, horizontal children 40, 50 and 30 wide with spacing 4 give 120 +
            // 4*2 + 8*2 = 144.
            double totalLength = 0;
            double crossAxisLength = 0;
            // Negative toolbar spacing is treated as zero.
            var itemSpacing = Math.Max(0, this.toolbar.ItemSpacing);
            var horizontal = this.toolbar.Orientation == ToolbarOrientation.Horizontal;
            var visibleChildren = this.GetVisibleChildren(this.visibleChildrenBuffer);

            for (var i = 0; i < visibleChildren.Count; i++)
            {
                var child = visibleChildren[i];
                if (horizontal)
                {
                    // A child's own non-negative WidthRequest replaces the available width as its
                    // constraint; an unset (negative) request falls back to the group's
                    // constraint.
                    var childWidthConstraint = child.WidthRequest >= 0 ? child.WidthRequest : widthConstraint;
                    var measuredItem = child.Measure(childWidthConstraint, heightConstraint);
                    totalLength += measuredItem.Width;
                    crossAxisLength = Math.Max(crossAxisLength, measuredItem.Height);
                }
                else
                {
                    var childHeightConstraint = child.HeightRequest >= 0 ? child.HeightRequest : heightConstraint;
                    var measuredItem = child.Measure(widthConstraint, childHeightConstraint);
                    totalLength += measuredItem.Height;
                    crossAxisLength = Math.Max(crossAxisLength, measuredItem.Width);
                }
            }

            if (visibleChildren.Count > 1)
            {
                // Spacing only goes between items, so n visible children add n-1 gaps and a single
                // child adds none.
                totalLength += itemSpacing * (visibleChildren.Count - 1);
            }

            double edgePadding = GetGroupEdgePadding();
            totalLength += edgePadding * 2;

            return horizontal
                ? new Size(totalLength, crossAxisLength)
                : new Size(crossAxisLength, totalLength);
        }

        protected sealed override Size ArrangeContent(Rect bounds)
        {
            var itemSpacing = Math.Max(0, this.toolbar.ItemSpacing);
            var horizontal = this.toolbar.Orientation == ToolbarOrientation.Horizontal;
            var visibleChildren = this.GetVisibleChildren(this.visibleChildrenBuffer);

            var groupEdgePadding = GetGroupEdgePadding();
            // The edge padding is taken off both ends of the main axis before positioning, clamped
            // so the content length never goes negative.
            var contentBounds = bounds;
            if (horizontal)
            {
                contentBounds = new Rect(bounds.X + groupEdgePadding, bounds.Y, Math.Max(0, bounds.Width - (groupEdgePadding * 2)), bounds.Height);
            }
            else
            {
                contentBounds = new Rect(bounds.X, bounds.Y + groupEdgePadding, bounds.Width, Math.Max(0, bounds.Height - (groupEdgePadding * 2)));
            }

            double totalLength = 0;
            for (var i = 0; i < visibleChildren.Count; i++)
            {
                var child = visibleChildren[i];
                // Uses DesiredSize from the last measure pass, so measure must run before arrange
                // for these lengths to be current.
                totalLength += horizontal ? child.DesiredSize.Width : child.DesiredSize.Height;
            }

            if (visibleChildren.Count > 1)
            {
                totalLength += itemSpacing * (visibleChildren.Count - 1);
            }

            var start = this.CalculateStartOffset(contentBounds, totalLength);

            if (horizontal)
            {
                this.ArrangeHorizontal(contentBounds, start, itemSpacing, visibleChildren);
            }
            else
            {
                ArrangeVertical(contentBounds, start, itemSpacing, visibleChildren);
            }

            // The group reports that it used the full bounds it was given, whatever the children's
            // total.
            return bounds.Size;
        }

        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.SaveState();
            // The rounded clip is set as the view's Clip property, sized to the dirty rectangle,
            // rather than drawn on the canvas.
            this.ClipToolbar(dirtyRect);
            canvas.RestoreState();
        }

        private static double GetGroupEdgePadding()
        {
            return 8;
        }

        private static void ArrangeVertical(Rect bounds, double start, double itemSpacing, List<View> visibleChildren)
        {
            var top = start;
            var first = true;
            for (var i = 0; i < visibleChildren.Count; i++)
            {
                var child = visibleChildren[i];
                if (!first)
                {
                    top += itemSpacing;
                }

                var height = child.DesiredSize.Height;
                // Each child spans the full cross-axis width; only its height comes from its
                // desired size.
                child.Arrange(new Rect(bounds.X, top, bounds.Width, height));
                top += height;
                first = false;
            }
        }

        private void ArrangeHorizontal(Rect bounds, double start, double itemSpacing, List<View> visibleChildren)
        {
            var boundsLeft = bounds.X;
            var boundsRight = bounds.X + bounds.Width;

            // The cursor starts at the aligned offset but is clamped into the content bounds: in
            // left-to-right it never starts left of the left edge, and in right-to-left never
            // right of the right edge.
            var cursor = this.IsRTL ? Math.Min(start, boundsRight) : Math.Max(start, boundsLeft);
            var first = true;
            if (this.IsRTL)
            {
                for (var i = 0; i < visibleChildren.Count; i++)
                {
                    var child = visibleChildren[i];
                    if (!first)
                    {
                        cursor -= itemSpacing;
                    }

                    var width = child.DesiredSize.Width;
                    // In right-to-left the cursor marks a child's right edge, so the width is
                    // subtracted before arranging and the first visible child ends up rightmost.
                    cursor -= width;
                    child.Arrange(new Rect(cursor, bounds.Y, width, bounds.Height));
                    first = false;
                }

                return;
            }

            for (var i = 0; i < visibleChildren.Count; i++)
            {
                var child = visibleChildren[i];
                if (!first)
                {
                    cursor += itemSpacing;
                }

                var width = child.DesiredSize.Width;
                child.Arrange(new Rect(cursor, bounds.Y, width, bounds.Height));
                cursor += width;
                first = false;
            }
        }

        private void ClipToolbar(RectF dirtyRect)
        {
            var clipRect = new RectF(0, 0, dirtyRect.Width, dirtyRect.Height);
            var cornerRadius = toolbar.CornerRadius;
            var geometry = new Microsoft.Maui.Controls.Shapes.RoundRectangleGeometry(cornerRadius, clipRect);
            Microsoft.Maui.Controls.Shapes.RoundRectangleGeometry? lastGeometry = null;

            if (this.Clip != null && this.Clip is Microsoft.Maui.Controls.Shapes.RoundRectangleGeometry roundRectangleGeometry)
            {
                lastGeometry = roundRectangleGeometry;
            }

            // Clip is only reassigned when the radius or rectangle differs from the current
            // rounded clip, so repeated draws at the same size leave it untouched.
            if (lastGeometry == null || lastGeometry.CornerRadius != geometry.CornerRadius || lastGeometry.Rect != geometry.Rect)
            {
                this.Clip = geometry;
            }
        }

        private ToolbarItemAlignment ResolveGroupAlignment()
        {
            // Only the first non-null item decides; an empty list or one holding only nulls yields
            // Center.
            for (var i = 0; i < this.OrderedItems.Count; i++)
            {
                var item = this.OrderedItems[i];
                if (item is not null)
                {
                    return item.Alignment;
                }
            }

            return ToolbarItemAlignment.Center;
        }

        private double CalculateStartOffset(Rect bounds, double childrenLength)
        {
            var boundsLeft = bounds.X;
            var boundsRight = bounds.X + bounds.Width;
            if (this.toolbar.Orientation == ToolbarOrientation.Horizontal)
            {
                if (this.GroupAlignment == ToolbarItemAlignment.Center)
                {
                    // Centering example: content X 8, width 200 and children 100 give a start of 8
                    // + 50 = 58; in right-to-left the returned 158 is the right edge the cursor
                    // walks back from to 58. Children longer than the bounds are not centered
                    // because the offset is clamped at zero.
                    var start = boundsLeft + Math.Max(0, (bounds.Width - childrenLength) * 0.5);
                    return this.IsRTL ? start + childrenLength : start;
                }

                if (this.GroupAlignment == ToolbarItemAlignment.End)
                {
                    // For End in right-to-left the returned value is the right edge of a block
                    // sitting against the left bound; in left-to-right it is the left edge of a
                    // block against the right bound.
                    return this.IsRTL ? boundsLeft + childrenLength : boundsRight - childrenLength;
                }

                // Start alignment, or any value other than Center and End, begins at the leading
                // edge for the reading direction.
                return this.IsRTL ? boundsRight : boundsLeft;
            }

            if (this.GroupAlignment == ToolbarItemAlignment.Center)
            {
                return bounds.Y + Math.Max(0, (bounds.Height - childrenLength) * 0.5);
            }

            if (this.GroupAlignment == ToolbarItemAlignment.End)
            {
                // Vertical arrangement has no right-to-left case; End places the block so that it
                // finishes at the content bottom.
                return bounds.Bottom - childrenLength;
            }

            return bounds.Y;
        }

        private List<View> GetVisibleChildren(List<View> visibleChildren)
        {
            visibleChildren.Clear();
            for (var i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is View view && view.IsVisible)
                {
                    visibleChildren.Add(view);
                }
            }

            return visibleChildren;
        }
    }
}
