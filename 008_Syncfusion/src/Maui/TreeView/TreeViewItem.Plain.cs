using Syncfusion.Maui.Core;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents an individual item of a <see cref="SfTreeView"/> control that contains the
    /// indentation, expander and content. (Plain MAUI form of TreeViewItem.cs, whose touch handling
    /// and drawing go through UIKit: here selection and hover are shown through the background, and
    /// dragging goes through a pan gesture.)
    /// </summary>
    public partial class TreeViewItem : SfContentView
    {
        private PanGestureRecognizer panGesture;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItem"/> class.
        /// </summary>
        public TreeViewItem()
        {
        }

        /// <summary>
        /// Gets the information of the row the item shows.
        /// </summary>
        public TreeViewItemInfoBase TreeViewItemInfo { get; internal set; } = null!;

        internal void AddChild(View? view)
        {
            if (view is not null)
            {
                this.Content = view;
            }
        }

        internal void SetItemVisibility(bool isVisible)
        {
            if (IsVisible != isVisible)
            {
                IsVisible = isVisible;
            }
        }

        internal bool CheckItemVisibility()
        {
            return IsVisible;
        }

        internal void UpdatePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Turns the pan gesture that drags the row on or off.
        /// </summary>
        internal void UpdateDragGesture(bool allowDragging)
        {
            if (allowDragging && this.panGesture == null)
            {
                this.panGesture = new PanGestureRecognizer();
                this.panGesture.PanUpdated += this.OnPanUpdated;
                this.GestureRecognizers.Add(this.panGesture);
            }
            else if (!allowDragging && this.panGesture != null)
            {
                this.panGesture.PanUpdated -= this.OnPanUpdated;
                this.GestureRecognizers.Remove(this.panGesture);
                this.panGesture = null;
            }
        }

        protected sealed override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            if (this.Content == null)
            {
                return new Size(widthConstraint, 0);
            }

            double indent = this.GetIndent();
            double width = double.IsInfinity(widthConstraint) ? widthConstraint : Math.Max(0, widthConstraint - indent);
            var size = ((IView)this.Content).Measure(width, heightConstraint);
            return new Size(double.IsInfinity(widthConstraint) ? size.Width + indent : widthConstraint, size.Height);
        }

        protected sealed override Size ArrangeContent(Rect bounds)
        {
            if (this.Content != null)
            {
                double indent = this.GetIndent();
                ((IView)this.Content).Arrange(new Rect(indent, 0, Math.Max(0, bounds.Width - indent), bounds.Height));
            }

            return bounds.Size;
        }

        protected sealed override void OnPropertyChanged(string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "IsSelectedItem" || propertyName == "IsBorderSelected" || propertyName == "IsMouseHover")
            {
                this.UpdateBackground();
            }
        }

        /// <summary>
        /// Selected rows take the tree's selection background; others are transparent.
        /// </summary>
        internal void UpdateBackground()
        {
            var info = this.TreeViewItemInfo;
            if (info?.TreeView == null || info.ItemType == TreeViewItemType.EmptyView)
            {
                return;
            }

            this.Background = info.IsSelectedItem ? info.TreeView.SelectionBackground : Brush.Transparent;
        }

        /// <summary>
        /// Indentation of the row: its level times the tree's indentation. A node under filtered-out
        /// parents is indented one level past its nearest shown ancestor.
        /// </summary>
        private double GetIndent()
        {
            var node = this.TreeViewItemInfo?.Node;
            var treeView = this.TreeViewItemInfo?.TreeView;
            if (node == null || treeView == null)
            {
                return 0;
            }

            if (node.ParentNode != null && node.ParentNode.IsFilteredOut)
            {
                var parent = node.ParentNode;
                while (parent != null && parent.IsFilteredOut)
                {
                    parent = parent.ParentNode;
                }

                return parent == null ? 0 : (parent.Level + 1) * treeView.Indentation;
            }

            return node.Level * treeView.Indentation;
        }

        private void OnPanUpdated(object? sender, PanUpdatedEventArgs e)
        {
            var info = this.TreeViewItemInfo;
            var dragAndDrop = info?.TreeView?.DragAndDropController;
            if (dragAndDrop == null || info!.ItemType == TreeViewItemType.EmptyView || !info.TreeView.AllowDragging || info.TreeView.LoadOnDemandCommand != null)
            {
                return;
            }

            // The pan reports the distance moved from where it began; the point inside the tree's
            // rows is the row's top plus that distance.
            var point = new Point(this.X + e.TotalX, this.Y + (this.Height / 2) + e.TotalY);
            if (e.StatusType == GestureStatus.Started)
            {
                dragAndDrop.HandleTouchInteraction(info, GestureStatus.Started, point, point);
            }
            else if (e.StatusType == GestureStatus.Running)
            {
                dragAndDrop.HandleTouchInteraction(info, GestureStatus.Running, point, point);
            }
            else
            {
                dragAndDrop.HandleTouchInteraction(info, e.StatusType, Point.Zero, Point.Zero);
            }
        }
    }
}
