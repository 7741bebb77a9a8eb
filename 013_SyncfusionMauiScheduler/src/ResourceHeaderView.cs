/*
 * Lays out and paints the scheduler's resource header, either by drawing resource names,
 * backgrounds and divider lines on a canvas or by hosting one templated view per resource. When
 * SchedulerViewHelper.IsHorizontalResourceViewDesktop holds, cells sit side by side in columns:
 * one per resource, or one per resource for each visible date. Otherwise they stack as rows whose
 * heights come from ResourceHeightInfo, or from a fixed helper height on horizontal mobile.
 * Template views are built in the constructor or the update methods, sized in MeasureContent and
 * ArrangeContent, and detached by RemoveTemplateViews. Scroll offset and total day width are
 * pushed in from outside, and both drawing and the cached accessibility nodes shift by them when
 * virtualization is on.
 */
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;



namespace Syncfusion.Maui.Scheduler
{
#nullable disable
    internal class ResourceHeaderView : SfView
    {
        #region Fields

        /// <summary>
        /// Size the cached semantics nodes were built for; a request at the same size reuses the
        /// cache. Reset to zero by InvalidateSemanticsNode so the next request rebuilds.
        /// </summary>
        private Microsoft.Maui.Graphics.Size semanticsSize = Microsoft.Maui.Graphics.Size.Zero;

        /// <summary>
        /// Supplies the resources, template settings, RTL flag, virtualization flag and row heights
        /// that measure, arrange, draw and semantics all read on every pass.
        /// </summary>
        private ISchedulerViewInfo resourceViewInfo;

        /// <summary>
        /// Receives the node's top and height from ScrollToCore; only vertical position is
        /// forwarded.
        /// </summary>
        private IScrollYPosition scrollTo;

        /// <summary>
        /// Template view for each resource in the stacked-row layouts, keyed by resource; unused in
        /// the horizontal desktop layout.
        /// </summary>
        private Dictionary<SchedulerResource, View> resourceViews;

        /// <summary>
        /// Template views for the horizontal desktop layout in column order; when grouped by date,
        /// a view's index is dateIndex * resourceCount + resourceIndex.
        /// </summary>
        private List<View> resourceItemViews;

        /// <summary>
        /// Cached accessibility nodes; null means the next GetSemanticsNodesCore call must rebuild
        /// them.
        /// </summary>
        private List<SemanticsNode> semanticsNodes;

        /// <summary>
        /// When false, GetSemanticsNodesCore returns null, so this header exposes no semantics
        /// nodes.
        /// </summary>
        private bool isCurrentView;

        /// <summary>
        /// Assigned as OnClick on every semantics node built here.
        /// </summary>
        private Action<SemanticsNode> semanticsNodeClick;

        /// <summary>
        /// Its count is the number of date groups in the horizontal desktop layout that is not
        /// resource-type; null counts as zero.
        /// </summary>
        private List<DateTime> visibleDates;

        /// <summary>
        /// Horizontal scroll position, read only when virtualization is needed to shift drawing and
        /// node bounds left.
        /// </summary>
        private double scrollXOffset = 0;

        /// <summary>
        /// Full scrollable width, used in place of the drawn width when virtualization is needed.
        /// </summary>
        private double totalDayViewWidth = 0;

        /// <summary>
        /// Unshifted node bounds captured when the nodes were built, so each reuse subtracts the
        /// current scroll shift from the same base instead of piling shifts onto already shifted
        /// bounds.
        /// </summary>
        private List<Rect> originalBounds;

        /// <summary>
        /// Set once template views have been requested; UpdateIntialResourceTemplateView builds
        /// only while it is false, and RemoveHandlers clears it in the horizontal desktop layout so
        /// a later initial update builds again.
        /// </summary>
        private bool needToCreatedResourceViewTemplated;

        #endregion

        #region Constructor

        /// <summary>
        /// A template applies when HeaderTemplate is set outside horizontal mobile, or
        /// DrawerResourceTemplate is set on horizontal mobile. In that case the canvas is drawn
        /// below the child views and the views may be built at once; otherwise everything is
        /// painted on the canvas above any content.
        /// </summary>
        public ResourceHeaderView(ISchedulerViewInfo resourceViewInfo, IScrollYPosition scrollTo, Action<SemanticsNode> semanticsNodeClick, bool isCurrentView, List<DateTime> visibleDates = null)
        {
            this.resourceViewInfo = resourceViewInfo;
            this.scrollTo = scrollTo;
            this.isCurrentView = isCurrentView;
            this.visibleDates = visibleDates;
            // The same template test recurs in MeasureContent, ArrangeContent and OnDraw, so all
            // four must agree on which mode is active.
            if ((this.resourceViewInfo.ResourceView.HeaderTemplate != null && !SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo))
                                    || (this.resourceViewInfo.ResourceView.DrawerResourceTemplate != null && SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo)))
            {
                // With templates, the canvas only supplies divider lines, and the template
                // children paint over them.
                this.DrawingOrder = Syncfusion.Maui.Core.DrawingOrder.BelowContent;
                if (ResourceViewHelper.CanShowResourceView(resourceViewInfo))
                {
                    // When the resource view cannot show yet, no views exist until
                    // UpdateResourceTemplateView or UpdateIntialResourceTemplateView is called.
                    CreateResourceTemplateViews();
                }
            }
            else
            {
                this.DrawingOrder = Syncfusion.Maui.Core.DrawingOrder.AboveContent;
            }

            this.semanticsNodeClick = semanticsNodeClick;
        }
        #endregion


        #region Methods

        /// <summary>
        /// Detaches every template view and empties whichever collection the current layout uses,
        /// returning early if it was never created. In the horizontal desktop layout it passes true
        /// so handlers are disconnected even without a selector, and it clears the build flag; in
        /// stacked layouts RemoveTemplateViews always disconnects handlers.
        /// </summary>
        internal void RemoveHandlers()
        {
            
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo))
            {
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo))
                {
                    this.needToCreatedResourceViewTemplated = false;
                }

                if (this.resourceItemViews == null)
                {
                    return;
                }

                this.RemoveTemplateViews(true);
                this.resourceItemViews.Clear();
            }
            else
            {
                if (this.resourceViews == null)
                {
                    return;
                }

                this.RemoveTemplateViews();
                this.resourceViews.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the template views on every call, but only when HeaderTemplate is set and
        /// virtualization is off; DrawerResourceTemplate is not checked here.
        /// </summary>
        internal void UpdateResourceTemplateView()
        {
            if (this.resourceViewInfo.ResourceView.HeaderTemplate != null
            && (!(this.resourceViewInfo.IsVirtualizationNeeded)))
            {
                if (!this.needToCreatedResourceViewTemplated)
                {
                    this.needToCreatedResourceViewTemplated = true;
                }

                this.CreateResourceTemplateViews();
            }
        }

        /// <summary>
        /// Builds the template views only on the first call after construction or after
        /// RemoveHandlers has cleared the flag; virtualization is not checked here.
        /// </summary>
        internal void UpdateIntialResourceTemplateView()
        {
            if (this.resourceViewInfo.ResourceView.HeaderTemplate != null
            && (!this.needToCreatedResourceViewTemplated))
            {
                if (!this.needToCreatedResourceViewTemplated)
                {
                    this.needToCreatedResourceViewTemplated = true;
                }

                this.CreateResourceTemplateViews();
            }
        }

        /// <summary>
        /// Stores the list only. Template views, layout and drawing pick up the new count the next
        /// time they run, and nothing is invalidated here.
        /// </summary>
        internal void UpdateVisibleDatesChange(List<DateTime> visibleDates)
        {
            this.visibleDates = visibleDates;
        }

        /// <summary>
        /// A collection change rebuilds the template views when HeaderTemplate is set and
        /// virtualization is off. Measure and arrange then run directly at the current Width and
        /// Height, followed by a redraw, rather than waiting for a parent layout pass.
        /// </summary>
        internal void InvalidateViewMeasure(bool isCollectionChanged)
        {
            if (isCollectionChanged
            && (this.resourceViewInfo.ResourceView.HeaderTemplate != null && !this.resourceViewInfo.IsVirtualizationNeeded))
            {
                this.CreateResourceTemplateViews();
            }

            this.MeasureContent(this.Width, this.Height);
            this.ArrangeContent(new Rect(0, 0, this.Width, this.Height));
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Only stores the offset; OnDraw and cached semantics apply it on their next run, and no
        /// redraw is requested here.
        /// </summary>
        internal void UpdateScrollOffset(double hOffset)
        {
            this.scrollXOffset = hOffset;
        }

        /// <summary>
        /// Only stores the width; it replaces the drawn width in OnDraw and semantics when
        /// virtualization is needed.
        /// </summary>
        internal void UpdateTotalDayViewWidth(double width)
        {
            this.totalDayViewWidth = width;
        }

        /// <summary>
        /// Drops the cached nodes and their size so the next GetSemanticsNodesCore call builds
        /// fresh ones. originalBounds is left as is and is overwritten on that rebuild when
        /// virtualizing.
        /// </summary>
        internal void InvalidateSemanticsNode(bool isCurrentView)
        {
            this.semanticsSize = Microsoft.Maui.Graphics.Size.Zero;
            this.semanticsNodes?.Clear();
            this.semanticsNodes = null;
            this.isCurrentView = isCurrentView;
            this.InvalidateSemantics();
        }

        /// <summary>
        /// Always reports the given constraints as the size; this method only sizes the children.
        /// An infinite width constraint is treated as 0, so every child then gets zero width.
        /// </summary>
        protected override Microsoft.Maui.Graphics.Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            base.MeasureContent(widthConstraint, heightConstraint);

            var resourceWidth = double.IsFinite(widthConstraint) ? widthConstraint : 0;

            if ((this.resourceViewInfo.ResourceView.HeaderTemplate != null && !SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo))
                || (this.resourceViewInfo.ResourceView.DrawerResourceTemplate != null && SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo)))
            {
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo) && this.resourceItemViews != null && this.resourceItemViews.Count > 0)
                {
                    // Under virtualization the template children are not measured at all.
                    if (this.resourceViewInfo.IsVirtualizationNeeded)
                    {
                        return new Microsoft.Maui.Graphics.Size(widthConstraint, heightConstraint);
                    }

                    // Cell width is the available width split across resources: 600 wide with 3
                    // resources gives 200.
                    double resourceCellWidth = resourceWidth > 0 ? resourceWidth / this.resourceViewInfo.SchedulerResources?.Count ?? 1 : 0;
                    if (SchedulerViewHelper.IsResourceType(this.resourceViewInfo))
                    {
                        foreach (View resourceTemplateView in this.resourceItemViews)
                        {
                            resourceTemplateView.Measure(resourceCellWidth, heightConstraint);
                        }
                    }
                    else
                    {
                        // Date grouping splits each resource cell again by the number of visible
                        // dates: 600 wide, 3 resources and 2 dates gives 100 for each of the six
                        // views.
                        int count = this.visibleDates != null ? this.visibleDates.Count : 0;
                        resourceCellWidth /= count;
                        foreach (View resourceTemplateView in this.resourceItemViews)
                        {
                            resourceTemplateView.Measure(resourceCellWidth, heightConstraint);
                        }
                    }
                }
                else
                {
                    if (this.resourceViews != null && this.resourceViews.Count > 0)
                    {
                        foreach (var schedulerResource in this.resourceViews)
                        {
                            // Horizontal mobile rows use the fixed helper height; other rows use
                            // the resource's entry in ResourceHeightInfo, or 0 when it is absent.
                            double resourceHeight = SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo) ? ResourceViewHelper.GetResourceHeight() : this.GetAutoRowHeight(schedulerResource.Key);
                            schedulerResource.Value.Measure(resourceWidth, resourceHeight);
                        }
                    }
                }
            }

            return new Microsoft.Maui.Graphics.Size(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Records each child's position as AbsoluteLayout layout bounds, using the same cell
        /// widths as MeasureContent, and then lets the base arrange with those bounds.
        /// </summary>
        protected override Microsoft.Maui.Graphics.Size ArrangeContent(Rect bounds)
        {
           
            if ((this.resourceViewInfo.ResourceView.HeaderTemplate != null && !SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo))
                || (this.resourceViewInfo.ResourceView.DrawerResourceTemplate != null && SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo)))
            {
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo) && this.resourceItemViews != null && this.resourceItemViews.Count > 0)
                {
                    if (this.resourceViewInfo.IsVirtualizationNeeded)
                    {
                        return base.ArrangeContent(bounds);
                    }

                    double left = 0;
                    // In RTL the first cell starts at the right edge and each next cell steps
                    // left: 600 wide with 3 resources places cells at 400, 200 and 0.
                    bool isRTL = this.resourceViewInfo.IsRTLLayout;
                    double resourceCellWidth = bounds.Width > 0 ? bounds.Width / this.resourceViewInfo.SchedulerResources?.Count ?? 1 : 0;

                    if (SchedulerViewHelper.IsResourceType(this.resourceViewInfo))
                    {
                        left = isRTL ? bounds.Width - resourceCellWidth : 0;
                        foreach (View resourceView in this.resourceItemViews)
                        {
                            AbsoluteLayout.SetLayoutBounds(resourceView, new Rect(left, 0, resourceCellWidth, bounds.Height));
                            left = isRTL ? left - resourceCellWidth : left + resourceCellWidth;
                        }
                    }
                    else
                    {
                        var count = this.visibleDates != null ? this.visibleDates.Count : 0;
                        resourceCellWidth /= count;
                        left = isRTL ? bounds.Width - resourceCellWidth : 0;
                        foreach (View resourceView in this.resourceItemViews)
                        {
                            AbsoluteLayout.SetLayoutBounds(resourceView, new Rect(left, 0, resourceCellWidth, bounds.Height));
                            left = isRTL ? left - resourceCellWidth : left + resourceCellWidth;
                        }
                    }
                }
                else
                {
                    if (this.resourceViews != null && this.resourceViews.Count > 0)
                    {
                        // Rows stack from the top in the dictionary's enumeration order, each
                        // spanning the full width with the same height used in measuring.
                        var top = 0d;
                        foreach (var resourceView in this.resourceViews)
                        {
                            double resourceHeight = SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo) ? ResourceViewHelper.GetResourceHeight() : this.GetAutoRowHeight(resourceView.Key);
                            AbsoluteLayout.SetLayoutBounds(resourceView.Value, new Rect(0, top, bounds.Width, resourceHeight));
                            top += resourceHeight;
                        }
                    }
                }
            }

            return base.ArrangeContent(bounds);
        }

        /// <summary>
        /// Paints the header in one of two modes. With templates it draws only divider lines;
        /// without them it also paints resource names, backgrounds and month-view edge lines.
        /// Stroke state is saved up front and restored at the end.
        /// </summary>
        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (this.resourceViewInfo.SchedulerResources == null || this.resourceViewInfo.ResourceView == null)
            {
                return;
            }

            canvas.SaveState();
            canvas.StrokeSize = 1;
           
            Microsoft.Maui.Graphics.Color strokeColor = SchedulerViewHelper.BrushToColorConverter(this.resourceViewInfo.CellBorderBrush);
            canvas.StrokeColor = strokeColor;
            var isRTL = this.resourceViewInfo.IsRTLLayout;
            double top = 0;
            double left = 0;
            // When virtualized, drawing shifts left by the scroll offset minus a third of the
            // visible width, clamped at 0. With a width of 900 and a scroll of 1000 the shift is
            // 700; with a scroll of 200 it is 0.
            float totalSpaceWidth = dirtyRect.Width / 3;
            float resourceCanvasOffset = this.resourceViewInfo.IsVirtualizationNeeded ? (scrollXOffset - totalSpaceWidth) < 0 ? 0 : (float)scrollXOffset - totalSpaceWidth : 0;
            // When virtualized, columns are laid out across the whole scrollable day width, not
            // just the visible rectangle.
            float totalWidth = this.resourceViewInfo.IsVirtualizationNeeded ? (float)totalDayViewWidth : dirtyRect.Width;
            if ((this.resourceViewInfo.ResourceView.HeaderTemplate != null && !SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo))
                || (this.resourceViewInfo.ResourceView.DrawerResourceTemplate != null && SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo)))
            {
                // Template mode. In the horizontal desktop layout it draws a vertical line per
                // cell. In stacked desktop rows it draws a horizontal line under each row at the
                // running height. On horizontal mobile it draws nothing, since the drawer template
                // views cover the content.
                if (this.resourceViewInfo.SchedulerResources != null)
                {
                    double resourceCellWidth = totalWidth / this.resourceViewInfo.SchedulerResources.Count;
                    if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo))
                    {
                        if (SchedulerViewHelper.IsResourceType(this.resourceViewInfo))
                        {
                            left = isRTL ? totalWidth - resourceCellWidth : 0;
                            left -= resourceCanvasOffset;

                            foreach (SchedulerResource resource in this.resourceViewInfo!.SchedulerResources)
                            {
                                // DrawResourceViewLine returns the left edge of the next cell,
                                // moving right or, in RTL, left.
                                left = ResourceViewHelper.DrawResourceViewLine(canvas, dirtyRect, left, resourceCellWidth, this.resourceViewInfo.CellBorderBrush, isRTL);
                            }
                        }
                        else
                        {
                            int count = this.visibleDates != null ? this.visibleDates.Count : 0;
                            // Date grouping draws resourceCount lines for each visible date, each
                            // cell a further fraction of the resource width.
                            resourceCellWidth /= count;
                            left = isRTL ? totalWidth - resourceCellWidth : 0;
                            left -= resourceCanvasOffset;
                            for (int i = 0; i < count; i++)
                            {
                                foreach (SchedulerResource resource in this.resourceViewInfo!.SchedulerResources)
                                {
                                    left = ResourceViewHelper.DrawResourceViewLine(canvas, dirtyRect, left, resourceCellWidth, this.resourceViewInfo.CellBorderBrush, isRTL);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo))
                        {
                            foreach (SchedulerResource resource in this.resourceViewInfo.SchedulerResources)
                            {
                                double resourceHeight = this.GetAutoRowHeight(resource);
                                top += resourceHeight;
                                canvas.DrawLine(new Microsoft.Maui.Graphics.Point(0, top), new Microsoft.Maui.Graphics.Point(dirtyRect.Width, top));
                            }
                        }
                    }
                }
            }
            else
            {
                // Copies the configured text style into a new object, so the per-resource text
                // colors assigned below change only this copy.
                var resourceTextStyle = new SchedulerTextStyle()
                {
                    TextColor = this.resourceViewInfo.ResourceView.TextStyle.TextColor,
                    FontSize = this.resourceViewInfo.ResourceView.TextStyle.FontSize,
                    FontFamily = this.resourceViewInfo.ResourceView.TextStyle.FontFamily,
                    FontAttributes = this.resourceViewInfo.ResourceView.TextStyle.FontAttributes,
                    FontAutoScalingEnabled = this.resourceViewInfo.ResourceView.TextStyle.FontAutoScalingEnabled
                };
                if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo))
                {
                    // Cells divide the total width per resource: 1200 wide with 3 resources gives
                    // 400 each, or 200 each when split across 2 visible dates.
                    double resourceCellWidth = totalWidth / this.resourceViewInfo.SchedulerResources.Count;
                    if (SchedulerViewHelper.IsResourceType(this.resourceViewInfo))
                    {
                        left = isRTL ? totalWidth - resourceCellWidth : 0;
                        left -= resourceCanvasOffset;
                        // In month view, the first resource cell adds one extra full-height edge
                        // line, drawn only once.
                        bool isStrokeSizeNeed = true;
                        foreach (SchedulerResource resource in this.resourceViewInfo!.SchedulerResources)
                        {
                            ResourceViewHelper.DrawResourceView(canvas, dirtyRect, left, resourceTextStyle, resourceCellWidth, resource);
                            left = ResourceViewHelper.DrawResourceViewLine(canvas, dirtyRect, left, resourceCellWidth, this.resourceViewInfo.CellBorderBrush, isRTL);
                            if (isStrokeSizeNeed && this.resourceViewInfo.View == SchedulerView.Month)
                            {
                                canvas.SaveState();
                                isStrokeSizeNeed = false;
                                int isMonthView = 1;
                                // ypos serves as the x coordinate of that line: 0 by default, or
                                // the right edge for horizontal navigation in RTL. Vertical
                                // navigation keeps it at 0 and thins the stroke to 0.2.
                                float ypos = 0;
                                if (this.resourceViewInfo.NavigationDirection == SchedulerMonthNavigationDirection.Vertical)
                                {
                                    canvas.StrokeSize = 0.2f;
                                }
                                else
                                {
                                    ypos = isRTL ? (float)totalWidth : 0;
                                }

                                if (isMonthView != 0)
                                {
                                    canvas.StrokeColor = SchedulerViewHelper.BrushToColorConverter(this.resourceViewInfo.CellBorderBrush);
                                    canvas.DrawLine(new Microsoft.Maui.Graphics.Point(ypos, 0), new Microsoft.Maui.Graphics.Point(ypos, dirtyRect.Height));
                                }

                                // Restoring here undoes the thin stroke, so later cell lines keep
                                // the 1-unit width.
                                canvas.RestoreState();
                            }
                        }
                    }
                    else
                    {
                        int count = this.visibleDates != null ? this.visibleDates.Count : 0;
                        resourceCellWidth /= count;
                        left = isRTL ? totalWidth - resourceCellWidth : 0;
                        left -= resourceCanvasOffset;
                        // Draws each date group in turn, repeating every resource's name and
                        // divider inside it, so columns follow the same date-major order as the
                        // template views.
                        for (int i = 0; i < count; i++)
                        {
                            foreach (SchedulerResource resource in this.resourceViewInfo!.SchedulerResources)
                            {
                                ResourceViewHelper.DrawResourceView(canvas, dirtyRect, left, resourceTextStyle, resourceCellWidth, resource);
                                left = ResourceViewHelper.DrawResourceViewLine(canvas, dirtyRect, left, resourceCellWidth, this.resourceViewInfo.CellBorderBrush, isRTL);
                            }
                        }
                    }
                }
                else
                {
                    // Stacked rows need the height table; without it no rows are drawn.
                    if (this.resourceViewInfo.ResourceHeightInfo == null)
                    {
                        return;
                    }

                    // Horizontal mobile rows use a fixed height, a 3-unit top offset, 16 units of
                    // left padding and left-aligned text, with no background or divider. Other
                    // rows take their height from ResourceHeightInfo, are filled with the resource
                    // background and show centered text.
                    bool isAutoRowHeightResource = SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo);
                    int defaultHeaderHeight = 3;
                    top = isAutoRowHeightResource ? defaultHeaderHeight : 0;
                    double defaultResourceHeight = isAutoRowHeightResource ? ResourceViewHelper.GetResourceHeight() : 0;
                    double cellLeftPadding = isAutoRowHeightResource ? 16 : 0;
                    foreach (SchedulerResource resource in this.resourceViewInfo!.SchedulerResources)
                    {
                        double resourceHeight = isAutoRowHeightResource ? defaultResourceHeight : this.resourceViewInfo.ResourceHeightInfo[resource.Id];
                        Rect rectF = new Rect(cellLeftPadding, top, dirtyRect.Width, resourceHeight);
                        rectF.X = cellLeftPadding;
                        if (!isAutoRowHeightResource)
                        {
                            canvas.FillColor = SchedulerViewHelper.BrushToColorConverter(resource.Background);
                            canvas.FillRectangle(rectF);
                            // A transparent foreground takes the resource view's text color, so a
                            // color set for one resource does not carry over to the next.
                            resourceTextStyle.TextColor = (resource.Foreground != Brush.Transparent) ? SchedulerViewHelper.BrushToColorConverter(resource.Foreground) : this.resourceViewInfo.ResourceView.TextStyle.TextColor;
                            canvas.DrawText(resource.Name, rectF, Microsoft.Maui.Graphics.HorizontalAlignment.Center, Microsoft.Maui.Graphics.VerticalAlignment.Center, resourceTextStyle);
                        }
                        else
                        {
                            canvas.DrawText(resource.Name, rectF, Microsoft.Maui.Graphics.HorizontalAlignment.Left, Microsoft.Maui.Graphics.VerticalAlignment.Center, resourceTextStyle);
                        }

                        // The running top gives each row's start and the y of the divider drawn
                        // under it.
                        top += resourceHeight;
                        if (!isAutoRowHeightResource)
                        {
                            canvas.StrokeColor = strokeColor;
                            canvas.DrawLine(new Microsoft.Maui.Graphics.Point(0, top), new Microsoft.Maui.Graphics.Point(dirtyRect.Width, top));
                        }
                    }
                }
            }
            
            canvas.RestoreState();
        }

        /// <summary>
        /// Returns nothing unless this header belongs to the current view. A cached list is reused
        /// while the size is unchanged. Otherwise one node is built per drawn cell, with ids
        /// counting from 0 in drawing order and each node's click routed to semanticsNodeClick.
        /// </summary>
        protected override List<SemanticsNode> GetSemanticsNodesCore(double width, double height)
        {
            if (!this.isCurrentView)
            {
                return null;
            }
          
            var newSize = new Microsoft.Maui.Graphics.Size(width, height);

            if (this.semanticsNodes != null && this.semanticsSize == newSize)
            {
                // When virtualized, each cached node is rebuilt from its unshifted bounds minus
                // the same clamped shift OnDraw uses: width 900 and scroll 1000 move every node
                // 700 to the left.
                if (this.resourceViewInfo.IsVirtualizationNeeded && this.originalBounds != null)
                {
                    var count = this.semanticsNodes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var bounds = this.originalBounds[i];
                        bounds.X -= (this.resourceViewInfo.IsVirtualizationNeeded ? ((scrollXOffset - width / 3) < 0 ? 0 : (float)scrollXOffset - width / 3) : 0);
                        this.semanticsNodes[i].Bounds = bounds;
                    }
                }

                return this.semanticsNodes;
            }

            // The size check comes first, so a cached list still wins. With HeaderTemplate set, no
            // nodes are built and the current list, possibly null, is returned.
            if (this.resourceViewInfo.SchedulerResources == null || this.resourceViewInfo.ResourceView == null || this.resourceViewInfo.ResourceView.HeaderTemplate != null)
            {
                return this.semanticsNodes;
            }

            // Recording the size before building means a later request at this size reuses
            // whatever list results, even an empty one.
            this.semanticsSize = newSize;

            this.semanticsNodes = new List<SemanticsNode>();
            double top = 0;
            int id = 0;
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo))
            {
                // When virtualized, node columns span the full day width to match the drawn
                // columns; their bounds are stored unshifted.
                width = this.resourceViewInfo.IsVirtualizationNeeded ? this.totalDayViewWidth : width;
                var isRTL = this.resourceViewInfo.IsRTLLayout;
                double resourceCellWidth = width / this.resourceViewInfo.SchedulerResources.Count;
                if (SchedulerViewHelper.IsResourceType(this.resourceViewInfo))
                {
                    // RTL nodes start at the right edge and step left, mirroring the order in
                    // which OnDraw paints the cells.
                    double left = isRTL ? width - resourceCellWidth : 0;

                    foreach (SchedulerResource resource in this.resourceViewInfo!.SchedulerResources)
                    {
                        Rect bounds = new Rect(left, 0, resourceCellWidth, height);
                        SemanticsNode node = new SemanticsNode()
                        {
                            Id = id,
                            Bounds = bounds,
                            Text = resource.Name,
                            IsTouchEnabled = true,
                            OnClick = semanticsNodeClick
                        };

                        this.semanticsNodes.Add(node);
                        id++;
                        left += isRTL ? -resourceCellWidth : resourceCellWidth;
                    }
                }
                else
                {
                    int count = this.visibleDates != null ? this.visibleDates.Count : 0;
                    // Date grouping builds resourceCount nodes for each visible date, giving dates
                    // × resources nodes in date-major order.
                    resourceCellWidth /= count;
                    double left = isRTL ? width - resourceCellWidth : 0;
                    for (int i = 0; i < count; i++)
                    {
                        foreach (SchedulerResource resource in this.resourceViewInfo!.SchedulerResources)
                        {
                            Rect bounds = new Rect(left, 0, resourceCellWidth, height);
                            SemanticsNode node = new SemanticsNode()
                            {
                                Id = id,
                                Bounds = bounds,
                                Text = resource.Name,
                                IsTouchEnabled = true,
                                OnClick = semanticsNodeClick
                            };

                            this.semanticsNodes.Add(node);
                            id++;
                            left += isRTL ? -resourceCellWidth : resourceCellWidth;
                        }
                    }
                }
            }
            else
            {
                // Without the height table, an empty list is returned and cached for this size.
                if (this.resourceViewInfo.ResourceHeightInfo == null)
                {
                    return this.semanticsNodes;
                }

                // Horizontal mobile nodes use the fixed row height; other rows use their
                // ResourceHeightInfo entry, stacked from a top of 0.
                bool isAutoRowHeightResource = SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo);
                double defaultResourceHeight = isAutoRowHeightResource ? ResourceViewHelper.GetResourceHeight() : 0;
               
                foreach (SchedulerResource resource in this.resourceViewInfo!.SchedulerResources)
                {
                    double resourceHeight = isAutoRowHeightResource ? defaultResourceHeight : this.resourceViewInfo.ResourceHeightInfo[resource.Id];
                    Rect bounds = new Rect(0, top, width, resourceHeight);
                    SemanticsNode node = new SemanticsNode()
                    {
                        Id = id,
                        Bounds = bounds,
                        Text = resource.Name,
                        IsTouchEnabled = true,
                        OnClick = semanticsNodeClick
                    };

                    this.semanticsNodes.Add(node);
                    id++;
                    top += resourceHeight;
                }
            }

            // Keeps copies of the unshifted bounds so later cache hits can reapply the current
            // scroll shift.
            if (this.resourceViewInfo.IsVirtualizationNeeded && this.semanticsNodes != null)
            {
                this.originalBounds = this.semanticsNodes.Select(node => node.Bounds).ToList();
            }

            return this.semanticsNodes;
        }

        /// <summary>
        /// Scrolls only vertically, to bring the node's top and height into view.
        /// </summary>
        protected override void ScrollToCore(SemanticsNode node)
        {
            this.scrollTo.ScrollTo(node.Bounds.Top, node.Bounds.Height);
        }

        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
        }

        /// <summary>
        /// Builds one template view per cell. Horizontal mobile uses DrawerResourceTemplate and
        /// other layouts use HeaderTemplate; if that template is a DataTemplateSelector, a template
        /// is chosen for each resource. Existing views are first detached and kept in
        /// tempTemplateCache so they can be reused by index, and then the collection is emptied.
        /// </summary>
        private void CreateResourceTemplateViews()
        {
            if (this.resourceViewInfo.SchedulerResources == null || this.resourceViewInfo.ResourceView == null)
            {
                return;
            }

            DataTemplateSelector? templateSelector = null;
            DataTemplate? template = this.resourceViewInfo.ResourceView.HeaderTemplate;

            if (SchedulerViewHelper.IsHorizontalResourceViewMobile(this.resourceViewInfo))
            {
                if (this.resourceViewInfo.ResourceView.DrawerResourceTemplate is DataTemplateSelector selector)
                {
                    templateSelector = selector;
                }

                template = this.resourceViewInfo.ResourceView.DrawerResourceTemplate;
            }
            else
            {
                if (this.resourceViewInfo.ResourceView.HeaderTemplate is DataTemplateSelector headerTemplateSelector)
                {
                    templateSelector = headerTemplateSelector;
                }
            }

            List<View>? tempTemplateCache = null;
            int resourceCount = this.resourceViewInfo.SchedulerResources.Count;
            bool isResourceHorizontalViewDesktop = SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo);
            if (isResourceHorizontalViewDesktop)
            {
                if (this.resourceItemViews == null)
                {
                    this.resourceItemViews = new List<View>();
                }
                else
                {
                    // Detached without passing true, so in this layout handlers stay connected
                    // unless HeaderTemplate is a selector.
                    this.RemoveTemplateViews();
                    tempTemplateCache = this.resourceItemViews.ToList<View>();
                    this.resourceItemViews.Clear();
                }
            }
            else
            {
                if (this.resourceViews == null)
                {
                    this.resourceViews = new Dictionary<SchedulerResource, View>();
                }
                else if (this.resourceViews.Count > 0)
                {
                    this.RemoveTemplateViews();
                    tempTemplateCache = this.resourceViews.Values.ToList<View>();
                    this.resourceViews.Clear();
                }
            }

            // Date grouping creates resourceCount views for each visible date. The cache index is
            // j + resourceCount * i, so with 3 resources, date 1 and resource 2 the view reuses
            // cache slot 5.
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo) && !SchedulerViewHelper.IsResourceType(this.resourceViewInfo))
            {
                int length = visibleDates?.Count ?? 0;
                for (int i = 0; i < length; i++)
                {
                    for (int j = 0; j < resourceCount; j++)
                    {
                        SchedulerResource resource = this.resourceViewInfo.SchedulerResources[j];
                        this.CreateResourceTemplateView(templateSelector, template, tempTemplateCache, j, isResourceHorizontalViewDesktop, resource, resourceCount * i);
                    }
                }
            }
            else
            {
               // Without a template, no views are created in this branch.
               if(template != null)
                {
                    for (int i = 0; i < resourceCount; i++)
                    {
                        SchedulerResource resource = this.resourceViewInfo.SchedulerResources[i];
                        this.CreateResourceTemplateView(templateSelector, template, tempTemplateCache, i, isResourceHorizontalViewDesktop, resource);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a view for one cell from one of three sources. A selector always gives a fresh
        /// view from its chosen template and ignores the cache. Otherwise a cached view at the
        /// combined index is reused, with its BindingContext and FlowDirection rebound. Otherwise a
        /// new view is created from the template. The view is then added to the collection matching
        /// the layout and as a child, and the template that was used is returned.
        /// </summary>
        private DataTemplate? CreateResourceTemplateView(DataTemplateSelector? templateSelector, DataTemplate? template, List<View>? tempTemplateCache, int resourceIndex, bool isResourceHorizontalViewDesktop, SchedulerResource resourceObject, int resourceColumnIndex = 0)
        {
            View? resourceView;
            if (templateSelector != null)
            {
                template = templateSelector.SelectTemplate(resourceObject, null);
                resourceView = SchedulerViewHelper.CreateTemplateView(template, resourceObject, this.resourceViewInfo.IsRTLLayout);
            }
            else if (tempTemplateCache != null && tempTemplateCache.Count > resourceIndex + resourceColumnIndex)
            {
                // A reused view keeps its visual tree, so only the data and the direction are
                // refreshed here.
                resourceView = tempTemplateCache.ElementAt<View>(resourceIndex + resourceColumnIndex);
                resourceView.BindingContext = resourceObject;
                resourceView.FlowDirection = this.resourceViewInfo.IsRTLLayout ? Microsoft.Maui.FlowDirection.RightToLeft : Microsoft.Maui.FlowDirection.LeftToRight;
            }
            else
            {
                resourceView = SchedulerViewHelper.CreateTemplateView(template, resourceObject, this.resourceViewInfo.IsRTLLayout);
            }

            if (isResourceHorizontalViewDesktop)
            {
                if (resourceView != null)
                {
                    this.resourceItemViews?.Add(resourceView);
                    this.Add(resourceView);
                }
            }
            else
            {
                if (resourceView != null)
                {
                    // Dictionary.Add throws if the same resource appears twice in
                    // SchedulerResources.
                    this.resourceViews?.Add(resourceObject, resourceView);
                    this.Add(resourceView);
                }
            }

            return template;
        }

        /// <summary>
        /// Returns the resource's height from ResourceHeightInfo, or 0 when the table is missing or
        /// has no entry for its Id.
        /// </summary>
        private double GetAutoRowHeight(SchedulerResource resource)
        {
            if (this.resourceViewInfo.ResourceHeightInfo != null && this.resourceViewInfo.ResourceHeightInfo.ContainsKey(resource.Id))
            {
                return this.resourceViewInfo.ResourceHeightInfo[resource.Id];
            }

            return 0;
        }
        /// <summary>
        /// Removes the current template views from this view's children without clearing the
        /// collections, which callers do afterwards. Stacked-row views always have their connected
        /// handlers disconnected. Horizontal desktop views are disconnected only when
        /// HeaderTemplate is a selector or isRemoveHandler is true; otherwise they are only removed
        /// and keep their handlers, ready to be reused from the cache.
        /// </summary>
        private void RemoveTemplateViews(bool isRemoveHandler = false)
        {
            if (SchedulerViewHelper.IsHorizontalResourceViewDesktop(this.resourceViewInfo))
            {
                if (this.resourceItemViews == null)
                {
                    return;
                }

                if (this.resourceViewInfo.ResourceView.HeaderTemplate is DataTemplateSelector || isRemoveHandler)
                {
                    foreach (View resourceView in this.resourceItemViews)
                    {
                        this.Remove(resourceView);
                        // DisconnectHandler is called only on views whose handler has a platform
                        // view.
                        if (resourceView.Handler != null && resourceView.Handler.PlatformView != null)
                        {
                            resourceView.Handler.DisconnectHandler();
                        }
                    }
                }
                else
                {
                    foreach (View resourceView in this.resourceItemViews)
                    {
                        this.Remove(resourceView);
                    }
                }
            }
            else
            {
                if (this.resourceViews == null)
                {
                    return;
                }

                foreach (KeyValuePair<SchedulerResource, View> resourceView in this.resourceViews)
                {
                    this.Remove(resourceView.Value);

                    if (resourceView.Value.Handler != null && resourceView.Value.Handler.PlatformView != null)
                    {
                        resourceView.Value.Handler.DisconnectHandler();
                    }
                }
            }
        }
        #endregion
    }

}
