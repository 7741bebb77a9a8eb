/*
 * Builds and refreshes the visual for a single tree node in a grid: an expander area and a content
 * area that always exist, plus a check box added or removed to match the tree's check box mode.
 * UpdateColumns orders the grid columns from the expander position and whether a check box is
 * present; UpdateContent rebuilds the content from the item template only on first use or a reload
 * request, then rebinds to the node and refreshes the expander and check state. Taps go back to
 * the tree: the expander toggles the node, content taps reach the selection controller, and check
 * box changes write the node's IsChecked.
 */
using Syncfusion.Maui.Core;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// The view of one node inside its <see cref="TreeViewItem"/>: the expander, the check box (when
    /// the tree shows them) and the content made from the item template.
    /// </summary>
    internal sealed class TreeNodeView : Grid
    {
        /// <summary>
        /// Supplies the node and the owning tree view; every refresh reads the current node through
        /// it instead of caching it.
        /// </summary>
        private readonly TreeViewItemInfoBase itemInfo;
        /// <summary>
        /// Non-null only while the built-in glyph label is the expander content; UpdateExpander
        /// uses it to tell whether template content must replace it.
        /// </summary>
        private SfExpanderViewLabel expanderLabel;
        /// <summary>
        /// Set only when there is no item template; UpdateTextColor recolours only this label, so
        /// template content keeps its own colours.
        /// </summary>
        private SfTreeViewItemLabel defaultLabel;

        internal TreeNodeView(TreeViewItemInfoBase itemInfo)
        {
            this.itemInfo = itemInfo;
            this.ColumnSpacing = 0;
            this.ExpanderView = new ExpanderView();
            var expanderTap = new TapGestureRecognizer();
            expanderTap.Tapped += (s, e) => this.OnExpanderTapped();
            this.ExpanderView.GestureRecognizers.Add(expanderTap);
            this.ContentView = new TreeNodeContentView();
            // A single-tap and a double-tap recognizer both sit on the content, each forwarding
            // its gesture kind to the selection controller.
            var contentTap = new TapGestureRecognizer { Command = new Command(() => this.OnContentTapped(TreeViewTouchGesture.Tap)) };
            var contentDoubleTap = new TapGestureRecognizer { NumberOfTapsRequired = 2, Command = new Command(() => this.OnContentTapped(TreeViewTouchGesture.DoubleTap)) };
            this.ContentView.GestureRecognizers.Add(contentTap);
            this.ContentView.GestureRecognizers.Add(contentDoubleTap);
            this.Children.Add(this.ExpanderView);
            this.Children.Add(this.ContentView);
            // UpdateColumns runs first so the check box already exists when UpdateContent sets its
            // state.
            this.UpdateColumns();
            this.UpdateContent();
        }

        internal ExpanderView ExpanderView { get; }

        internal TreeViewCheckbox CheckBoxView { get; private set; }

        internal TreeNodeContentView ContentView { get; }

        private SfTreeView TreeView => this.itemInfo.TreeView;

        /// <summary>
        /// Lays out the columns: expander (start or end, mirrored in right-to-left), check box and content.
        /// </summary>
        internal void UpdateColumns()
        {
            var treeView = this.TreeView;
            bool showCheckBox = treeView.CheckBoxMode != TreeNodeCheckBoxMode.None;
            // Creates or removes the check box to match the mode; the handler is detached before
            // removal so a discarded box no longer writes to the node.
            if (showCheckBox && this.CheckBoxView == null)
            {
                this.CheckBoxView = new TreeViewCheckbox { VerticalOptions = LayoutOptions.Center };
                this.CheckBoxView.StateChanged += this.OnCheckBoxStateChanged;
                this.Children.Add(this.CheckBoxView);
            }
            else if (!showCheckBox && this.CheckBoxView != null)
            {
                this.CheckBoxView.StateChanged -= this.OnCheckBoxStateChanged;
                this.Children.Remove(this.CheckBoxView);
                this.CheckBoxView = null;
            }

            // Columns are rebuilt from scratch. Example: expander at start with a check box gives
            // expander (ExpanderWidth) in 0, check box (Auto) in 1, content (Star) in 2; expander
            // at end with a check box gives check box 0, content 1, expander 2.
            this.ColumnDefinitions.Clear();
            bool expanderAtStart = treeView.ExpanderPosition == TreeViewExpanderPosition.Start;
            int column = 0;
            if (expanderAtStart)
            {
                this.ColumnDefinitions.Add(new ColumnDefinition(treeView.ExpanderWidth));
                Grid.SetColumn(this.ExpanderView, column++);
            }

            if (this.CheckBoxView != null)
            {
                this.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                Grid.SetColumn(this.CheckBoxView, column++);
            }

            this.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            Grid.SetColumn(this.ContentView, column++);
            if (!expanderAtStart)
            {
                this.ColumnDefinitions.Add(new ColumnDefinition(treeView.ExpanderWidth));
                Grid.SetColumn(this.ExpanderView, column);
            }
        }

        /// <summary>
        /// Shows the row's node: the template content bound to the node (or a label with the content's
        /// text), the expander state and the check state.
        /// </summary>
        internal void UpdateContent()
        {
            var treeView = this.TreeView;
            var node = this.itemInfo.Node;
            // Template content is created only on first use or after a reload request, and the
            // flag is cleared afterwards, so ordinary rebinds reuse the existing view.
            if (this.itemInfo.NeedToReloadNodeView || this.ContentView.Content == null)
            {
                var template = treeView.ItemTemplate;
                // A selector picks a template per node, with the tree view passed as the
                // container.
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(node, treeView);
                }

                if (template != null)
                {
                    this.ContentView.Content = template.CreateContent() as View;
                    this.defaultLabel = null;
                }
                else
                {
                    // Without a template, a label binds its text to Content; its binding source is
                    // the node set as the content's BindingContext below.
                    this.defaultLabel = new SfTreeViewItemLabel { VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
                    this.defaultLabel.SetBinding(Label.TextProperty, nameof(TreeViewNode.Content));
                    this.ContentView.Content = this.defaultLabel;
                }

                this.itemInfo.NeedToReloadNodeView = false;
            }

            this.ContentView.BindingContext = node;
            this.UpdateExpander();
            if (this.CheckBoxView != null && node != null)
            {
                // Three-state display is allowed only in Recursive mode, where the node's
                // IsChecked may be null (indeterminate).
                this.CheckBoxView.IsThreeState = treeView.CheckBoxMode == TreeNodeCheckBoxMode.Recursive;
                this.CheckBoxView.IsChecked = node.IsChecked;
            }
        }

        /// <summary>
        /// Shows the expander glyph (or the expander template) for nodes that have children.
        /// </summary>
        internal void UpdateExpander()
        {
            var node = this.itemInfo.Node;
            var treeView = this.TreeView;
            // Either the HasChildNodes flag or a non-empty ChildNodes collection is enough to
            // count as having children.
            bool hasChildren = node != null && (node.HasChildNodes || node.ChildNodes.Count > 0);
            if (treeView.ExpanderTemplate != null)
            {
                // Template content replaces the built-in label when switching to a template;
                // otherwise it is created once and reused.
                if (this.ExpanderView.Content == null || this.expanderLabel != null)
                {
                    this.ExpanderView.Content = treeView.ExpanderTemplate.CreateContent() as View;
                    this.expanderLabel = null;
                }

                this.ExpanderView.BindingContext = node;
                // With a template the expander hides for leaf nodes, whereas the built-in label
                // path below stays visible with empty text.
                this.ExpanderView.IsVisible = hasChildren;
                return;
            }

            if (this.expanderLabel == null)
            {
                this.expanderLabel = new SfExpanderViewLabel { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                this.ExpanderView.Content = this.expanderLabel;
            }

            // Leaves get empty text; expanded nodes get one glyph, and collapsed nodes a glyph
            // chosen by IsRTL.
            this.expanderLabel.Text = !hasChildren ? string.Empty : (node.IsExpanded ? "\u25BE" : (treeView.IsRTL ? "\u25C2" : "\u25B8"));
            this.ExpanderView.IsVisible = true;
        }

        /// <summary>
        /// Shows the text of the default label in the selected or normal colour (unbound mode).
        /// </summary>
        internal void UpdateTextColor(bool isSelected)
        {
            if (this.defaultLabel != null)
            {
                // When not selected the label returns to its own ContentForegroundColor rather
                // than a theme value.
                this.defaultLabel.TextColor = isSelected ? SfTreeViewThemeResource.SfTreeViewSelectedTreeViewItemTextColor : this.defaultLabel.ContentForegroundColor;
            }
        }

        private void OnExpanderTapped()
        {
            var node = this.itemInfo.Node;
            // Expander taps do nothing for a missing node or when ExpandActionTarget is None.
            if (node == null || this.TreeView.ExpandActionTarget == ExpandActionTarget.None)
            {
                return;
            }

            this.TreeView.ToggleNode(node);
        }

        private void OnContentTapped(TreeViewTouchGesture gesture)
        {
            // Without a selection controller the tap is dropped; Point.Zero is passed as the touch
            // position.
            this.TreeView.SelectionController?.HandleTouchInteraction(gesture, this.itemInfo, Point.Zero, false);
        }

        private void OnCheckBoxStateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
        {
            var node = this.itemInfo.Node;
            // The comparison skips the write when the box only reflects the node's current value,
            // as after UpdateContent sets IsChecked from the node.
            if (node != null && node.IsChecked != e.IsChecked)
            {
                // An indeterminate state is reached only through the children, so a tap on an
                // indeterminate box checks it.
                node.IsChecked = e.IsChecked ?? true;
            }
        }
    }

    /// <summary>
    /// The expander area of a node view.
    /// </summary>
    internal sealed class ExpanderView : SfContentView
    {
    }

    /// <summary>
    /// The content area of a node view; hosts the item template's content.
    /// </summary>
    internal sealed class TreeNodeContentView : SfContentView
    {
    }
}
