/*
 * Hosts a tree of nodes in a scrolling rows panel and keeps its bindable settings, selection and
 * sorting in step with the node view. View points either to a fixed unbound view over the
 * hand-added Nodes or to a nested view built over ItemsSource. RefreshNodeView builds that nested
 * view again whenever a source setting changes. Setting changes lead into RefreshNodeView (rebuild
 * the nodes), RefreshRows (mark the root's row cache dirty, then relayout) or RefreshItems
 * (relayout only). The selection lives in SelectedItems, SelectedItem mirrors its last entry,
 * isInSelectionUpdate stops the two from re-triggering each other, and SyncNodeSelection copies
 * the result onto each node's IsSelected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Shows hierarchical data as an expandable tree. Bound mode builds the nodes from ItemsSource and
    /// the child collections named by ChildPropertyName (or HierarchyPropertyDescriptors); unbound mode
    /// shows the nodes added to <see cref="Nodes"/>.
    /// </summary>
    public partial class SfTreeView : ContentView, ITreeCollectionView
    {
        #region Bindable properties

        /// <summary>
        /// A change to the source, like a change to the other settings that decide which nodes
        /// exist, rebuilds the whole node view through RefreshNodeView.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshNodeView());

        public static readonly BindableProperty ChildPropertyNameProperty =
            BindableProperty.Create(nameof(ChildPropertyName), typeof(string), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshNodeView());

        public static readonly BindableProperty AutoExpandModeProperty =
            BindableProperty.Create(nameof(AutoExpandMode), typeof(TreeViewAutoExpandMode), typeof(SfTreeView), TreeViewAutoExpandMode.None, propertyChanged: (b, o, n) => ((SfTreeView)b).OnAutoExpandModeChanged());

        public static readonly BindableProperty NodePopulationModeProperty =
            BindableProperty.Create(nameof(NodePopulationMode), typeof(TreeNodePopulationMode), typeof(SfTreeView), TreeNodePopulationMode.OnDemand, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshNodeView());

        public static readonly BindableProperty NotificationSubscriptionModeProperty =
            BindableProperty.Create(nameof(NotificationSubscriptionMode), typeof(TreeViewNotificationSubscriptionMode), typeof(SfTreeView), TreeViewNotificationSubscriptionMode.CollectionChange, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshNodeView());

        public static readonly BindableProperty CheckBoxModeProperty =
            BindableProperty.Create(nameof(CheckBoxMode), typeof(TreeNodeCheckBoxMode), typeof(SfTreeView), TreeNodeCheckBoxMode.None, propertyChanged: (b, o, n) => ((SfTreeView)b).OnCheckBoxModeChanged());

        /// <summary>
        /// Replacing the checked collection takes the same path as changing CheckBoxMode and
        /// applies it again to the nodes.
        /// </summary>
        public static readonly BindableProperty CheckedItemsProperty =
            BindableProperty.Create(nameof(CheckedItems), typeof(ObservableCollection<object>), typeof(SfTreeView), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTreeView)b).OnCheckBoxModeChanged());

        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(TreeViewSelectionMode), typeof(SfTreeView), TreeViewSelectionMode.Single, propertyChanged: (b, o, n) => ((SfTreeView)b).OnSelectionModeChanged());

        /// <summary>
        /// An outside write replaces the contents of SelectedItems through OnSelectedItemChanged.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfTreeView), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTreeView)b).OnSelectedItemChanged(n));

        /// <summary>
        /// The default is null, but the constructor assigns a new collection, and that assignment
        /// subscribes to its changes.
        /// </summary>
        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(nameof(SelectedItems), typeof(ObservableCollection<object>), typeof(SfTreeView), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTreeView)b).OnSelectedItemsChanged(o as ObservableCollection<object>, n as ObservableCollection<object>));

        /// <summary>
        /// A new brush only redraws the selected rows.
        /// </summary>
        public static readonly BindableProperty SelectionBackgroundProperty =
            BindableProperty.Create(nameof(SelectionBackground), typeof(Brush), typeof(SfTreeView), new SolidColorBrush(Color.FromArgb("#E8DEF8")), propertyChanged: (b, o, n) => ((SfTreeView)b).LayoutManager?.UpdateSelectedItems());

        /// <summary>
        /// A new template resets the rows' content views rather than only laying them out again.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).LayoutManager?.ResetContentViewItems());

        public static readonly BindableProperty ItemTemplateContextTypeProperty =
            BindableProperty.Create(nameof(ItemTemplateContextType), typeof(ItemTemplateContextType), typeof(SfTreeView), ItemTemplateContextType.Item);

        public static readonly BindableProperty ExpanderTemplateProperty =
            BindableProperty.Create(nameof(ExpanderTemplate), typeof(DataTemplate), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshItems());

        /// <summary>
        /// Row height, indentation, the expander settings and AllowDragging only relayout the
        /// existing rows.
        /// </summary>
        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(SfTreeView), 40d, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshItems());

        public static readonly BindableProperty IndentationProperty =
            BindableProperty.Create(nameof(Indentation), typeof(double), typeof(SfTreeView), 40d, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshItems());

        public static readonly BindableProperty ExpanderWidthProperty =
            BindableProperty.Create(nameof(ExpanderWidth), typeof(double), typeof(SfTreeView), 40d, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshItems());

        public static readonly BindableProperty ExpanderPositionProperty =
            BindableProperty.Create(nameof(ExpanderPosition), typeof(TreeViewExpanderPosition), typeof(SfTreeView), TreeViewExpanderPosition.Start, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshItems());

        /// <summary>
        /// ExpandActionTarget, FullRowSelect, LoadOnDemandCommand, ProgressIndicatorColor and
        /// ItemTemplateContextType have no change callback; SelectionController reads
        /// ExpandActionTarget at each tap.
        /// </summary>
        public static readonly BindableProperty ExpandActionTargetProperty =
            BindableProperty.Create(nameof(ExpandActionTarget), typeof(ExpandActionTarget), typeof(SfTreeView), ExpandActionTarget.Expander);

        public static readonly BindableProperty FullRowSelectProperty =
            BindableProperty.Create(nameof(FullRowSelect), typeof(bool), typeof(SfTreeView), false);

        /// <summary>
        /// Switching the mode is handled in OnNodeSizeModeChanged, which also drops the cached row
        /// heights.
        /// </summary>
        public static readonly BindableProperty NodeSizeModeProperty =
            BindableProperty.Create(nameof(NodeSizeMode), typeof(TreeViewNodeSizeMode), typeof(SfTreeView), TreeViewNodeSizeMode.Fixed, propertyChanged: (b, o, n) => ((SfTreeView)b).OnNodeSizeModeChanged());

        public static readonly BindableProperty EnableHorizontalScrollingProperty =
            BindableProperty.Create(nameof(EnableHorizontalScrolling), typeof(bool), typeof(SfTreeView), false, propertyChanged: (b, o, n) => ((SfTreeView)b).UpdateScrollOrientation());

        /// <summary>
        /// Both empty-view settings reset only the empty-view row.
        /// </summary>
        public static readonly BindableProperty EmptyViewProperty =
            BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshEmptyView());

        public static readonly BindableProperty EmptyViewTemplateProperty =
            BindableProperty.Create(nameof(EmptyViewTemplate), typeof(DataTemplate), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshEmptyView());

        public static readonly BindableProperty LoadOnDemandCommandProperty =
            BindableProperty.Create(nameof(LoadOnDemandCommand), typeof(ICommand), typeof(SfTreeView), null);

        public static readonly BindableProperty AllowDraggingProperty =
            BindableProperty.Create(nameof(AllowDragging), typeof(bool), typeof(SfTreeView), false, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshItems());

        public static readonly BindableProperty ProgressIndicatorColorProperty =
            BindableProperty.Create(nameof(ProgressIndicatorColor), typeof(Color), typeof(SfTreeView), Color.FromArgb("#6750A4"));

        public static readonly BindableProperty HierarchyPropertyDescriptorsProperty =
            BindableProperty.Create(nameof(HierarchyPropertyDescriptors), typeof(HierarchyPropertyDescriptors), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).RefreshNodeView());

        #endregion

        /// <summary>
        /// The hand-added root nodes; they and the unbound view over them live as long as the
        /// control, so nodes added before ItemsSource was set come back when it is cleared.
        /// </summary>
        private readonly TreeViewNodeCollection unboundNodes;
        private readonly TreeUnboundCollectionView unboundView;
        private readonly ScrollView scrollView;
        /// <summary>
        /// The view built over ItemsSource; it is disposed and replaced on every rebuild and is
        /// null in unbound mode.
        /// </summary>
        private TreeCollectionView boundView;
        /// <summary>
        /// True while this class writes SelectedItems or SelectedItem itself, so their change
        /// handlers skip their own work.
        /// </summary>
        private bool isInSelectionUpdate;
        /// <summary>
        /// Size of the rows panel measured in MeasureOverride when the scroll view has no handler;
        /// ArrangeOverride uses its height.
        /// </summary>
        private Size rowsPanelSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="SfTreeView"/> class.
        /// </summary>
        public SfTreeView()
        {
            this.unboundNodes = new TreeViewNodeCollection();
            this.unboundView = new TreeUnboundCollectionView(this.unboundNodes, this);
            // The root node wraps the same collection, so hand-added nodes become the root rows.
            this.unboundView.RootNode = new TopLevelNode(this.unboundNodes);
            this.View = this.unboundView;
            this.SortDescriptors = new ObservableCollection<SortDescriptor>();
            // Subscribed before any data is shown, so later changes to the descriptors re-sort
            // whichever view is current.
            this.SortDescriptors.CollectionChanged += this.OnSortDescriptorsChanged;
            // Setting SelectedItems runs the selection handlers while LayoutManager is still null,
            // so their calls to the layout manager must stay null-conditional.
            this.SelectedItems = new ObservableCollection<object>();
            this.ItemGenerator = new TreeViewItemGenerator(this);
            this.SelectionController = new SelectionController(this);
            this.DragAndDropController = new DragAndDropController(this);
            this.TreeNodeContainer = new TreeNodeContainer(this);
            this.LayoutManager = new TreeViewLinearLayout(this);
            // The rows panel is the scroll view's content; scrolling is vertical until
            // EnableHorizontalScrolling is set.
            this.scrollView = new ScrollView { Content = this.TreeNodeContainer, Orientation = ScrollOrientation.Vertical };
            this.scrollView.Scrolled += this.OnScrolled;
            this.Content = this.scrollView;
        }

        #region Events

        /// <summary>Occurs before a tap changes the selection; cancel to keep it.</summary>
        public event EventHandler<ItemSelectionChangingEventArgs> SelectionChanging;

        /// <summary>Occurs after a tap changed the selection.</summary>
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        /// <summary>Occurs when a node is tapped.</summary>
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>Occurs when a node is double tapped.</summary>
        public event EventHandler<ItemDoubleTappedEventArgs> ItemDoubleTapped;

        /// <summary>Occurs when a node is long pressed.</summary>
        public event EventHandler<ItemLongPressEventArgs> ItemLongPress;

        /// <summary>Occurs at each stage of dragging a node; cancel to stop it.</summary>
        public event EventHandler<ItemDraggingEventArgs> ItemDragging;

        /// <summary>Occurs before a node is expanded from the UI or <see cref="ExpandNode"/>.</summary>
        public event EventHandler<NodeExpandingCollapsingEventArgs> NodeExpanding;

        /// <summary>Occurs after a node was expanded from the UI or <see cref="ExpandNode"/>.</summary>
        public event EventHandler<NodeExpandedCollapsedEventArgs> NodeExpanded;

        /// <summary>Occurs before a node is collapsed from the UI or <see cref="CollapseNode"/>.</summary>
        public event EventHandler<NodeExpandingCollapsingEventArgs> NodeCollapsing;

        /// <summary>Occurs after a node was collapsed from the UI or <see cref="CollapseNode"/>.</summary>
        public event EventHandler<NodeExpandedCollapsedEventArgs> NodeCollapsed;

        /// <summary>Occurs when the check state of a node changes.</summary>
        public event EventHandler<NodeCheckedEventArgs> NodeChecked;

        /// <summary>Occurs when the height of a row is needed.</summary>
        public event EventHandler<QueryNodeSizeEventArgs> QueryNodeSize;

        #endregion

        #region Properties

        /// <summary>Gets or sets the data shown (bound mode); null shows <see cref="Nodes"/>.</summary>
        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>Gets or sets the name of the property of each data item that holds its children.</summary>
        public string ChildPropertyName
        {
            get { return (string)GetValue(ChildPropertyNameProperty); }
            set { SetValue(ChildPropertyNameProperty, value); }
        }

        /// <summary>Gets or sets the child property names per data item type.</summary>
        public HierarchyPropertyDescriptors HierarchyPropertyDescriptors
        {
            get { return (HierarchyPropertyDescriptors)GetValue(HierarchyPropertyDescriptorsProperty); }
            set { SetValue(HierarchyPropertyDescriptorsProperty, value); }
        }

        public TreeViewAutoExpandMode AutoExpandMode
        {
            get { return (TreeViewAutoExpandMode)GetValue(AutoExpandModeProperty); }
            set { SetValue(AutoExpandModeProperty, value); }
        }

        public TreeNodePopulationMode NodePopulationMode
        {
            get { return (TreeNodePopulationMode)GetValue(NodePopulationModeProperty); }
            set { SetValue(NodePopulationModeProperty, value); }
        }

        public TreeViewNotificationSubscriptionMode NotificationSubscriptionMode
        {
            get { return (TreeViewNotificationSubscriptionMode)GetValue(NotificationSubscriptionModeProperty); }
            set { SetValue(NotificationSubscriptionModeProperty, value); }
        }

        public TreeNodeCheckBoxMode CheckBoxMode
        {
            get { return (TreeNodeCheckBoxMode)GetValue(CheckBoxModeProperty); }
            set { SetValue(CheckBoxModeProperty, value); }
        }

        /// <summary>Gets or sets the checked data items (bound mode).</summary>
        public ObservableCollection<object> CheckedItems
        {
            get { return (ObservableCollection<object>)GetValue(CheckedItemsProperty); }
            set { SetValue(CheckedItemsProperty, value); }
        }

        public TreeViewSelectionMode SelectionMode
        {
            get { return (TreeViewSelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        /// <summary>Gets or sets the selected data item (bound mode) or node (unbound mode).</summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>Gets or sets the selected data items (bound mode) or nodes (unbound mode).</summary>
        public ObservableCollection<object> SelectedItems
        {
            get { return (ObservableCollection<object>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public Brush SelectionBackground
        {
            get { return (Brush)GetValue(SelectionBackgroundProperty); }
            set { SetValue(SelectionBackgroundProperty, value); }
        }

        /// <summary>Gets or sets the template of a node's content; it is bound to the node.</summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public ItemTemplateContextType ItemTemplateContextType
        {
            get { return (ItemTemplateContextType)GetValue(ItemTemplateContextTypeProperty); }
            set { SetValue(ItemTemplateContextTypeProperty, value); }
        }

        public DataTemplate ExpanderTemplate
        {
            get { return (DataTemplate)GetValue(ExpanderTemplateProperty); }
            set { SetValue(ExpanderTemplateProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public double Indentation
        {
            get { return (double)GetValue(IndentationProperty); }
            set { SetValue(IndentationProperty, value); }
        }

        public double ExpanderWidth
        {
            get { return (double)GetValue(ExpanderWidthProperty); }
            set { SetValue(ExpanderWidthProperty, value); }
        }

        public TreeViewExpanderPosition ExpanderPosition
        {
            get { return (TreeViewExpanderPosition)GetValue(ExpanderPositionProperty); }
            set { SetValue(ExpanderPositionProperty, value); }
        }

        public ExpandActionTarget ExpandActionTarget
        {
            get { return (ExpandActionTarget)GetValue(ExpandActionTargetProperty); }
            set { SetValue(ExpandActionTargetProperty, value); }
        }

        public bool FullRowSelect
        {
            get { return (bool)GetValue(FullRowSelectProperty); }
            set { SetValue(FullRowSelectProperty, value); }
        }

        public TreeViewNodeSizeMode NodeSizeMode
        {
            get { return (TreeViewNodeSizeMode)GetValue(NodeSizeModeProperty); }
            set { SetValue(NodeSizeModeProperty, value); }
        }

        public bool EnableHorizontalScrolling
        {
            get { return (bool)GetValue(EnableHorizontalScrollingProperty); }
            set { SetValue(EnableHorizontalScrollingProperty, value); }
        }

        public object EmptyView
        {
            get { return GetValue(EmptyViewProperty); }
            set { SetValue(EmptyViewProperty, value); }
        }

        public DataTemplate EmptyViewTemplate
        {
            get { return (DataTemplate)GetValue(EmptyViewTemplateProperty); }
            set { SetValue(EmptyViewTemplateProperty, value); }
        }

        /// <summary>Gets or sets the command that loads a node's children when it is expanded.</summary>
        public ICommand LoadOnDemandCommand
        {
            get { return (ICommand)GetValue(LoadOnDemandCommandProperty); }
            set { SetValue(LoadOnDemandCommandProperty, value); }
        }

        public bool AllowDragging
        {
            get { return (bool)GetValue(AllowDraggingProperty); }
            set { SetValue(AllowDraggingProperty, value); }
        }

        public Color ProgressIndicatorColor
        {
            get { return (Color)GetValue(ProgressIndicatorColorProperty); }
            set { SetValue(ProgressIndicatorColorProperty, value); }
        }

        /// <summary>Gets the sort descriptors applied to the nodes of each level.</summary>
        public ObservableCollection<SortDescriptor> SortDescriptors { get; }

        /// <summary>Gets the root nodes: built from ItemsSource in bound mode, added by hand otherwise.</summary>
        public TreeViewNodeCollection Nodes
        {
            get { return this.View?.Nodes; }
        }

        /// <summary>
        /// Only RefreshNodeView switches it after the constructor has set it to the unbound view.
        /// </summary>
        internal TreeCollectionView View { get; private set; }

        internal TreeNodeContainer TreeNodeContainer { get; }

        internal LayoutBase LayoutManager { get; }

        internal TreeViewItemGenerator ItemGenerator { get; }

        internal SelectionController SelectionController { get; }

        internal DragAndDropController DragAndDropController { get; }

        /// <summary>
        /// The width the drag view is measured against.
        /// </summary>
        internal double AvailableWidth { get; set; }

        /// <summary>
        /// Updated in OnSizeAllocated; a change remeasures the rows panel.
        /// </summary>
        internal double ViewportHeight { get; private set; }

        internal bool IsRTL => this.FlowDirection == FlowDirection.RightToLeft;

        internal string SemanticDescription => SemanticProperties.GetDescription(this);

        #endregion

        #region Public methods

        /// <summary>Expands every node.</summary>
        public void ExpandAll()
        {
            // Passes the same -1 that AllNodesExpanded passes; unlike ExpandNode, no NodeExpanding
            // or NodeExpanded events are raised.
            this.View?.ExpandNodes(-1);
            this.RefreshRows();
        }

        /// <summary>Collapses every node.</summary>
        public void CollapseAll()
        {
            // Like ExpandAll, this raises no collapsing or collapsed events.
            this.View?.CollapseNodes(-1);
            this.RefreshRows();
        }

        /// <summary>Expands the node, raising NodeExpanding (which may cancel it) and NodeExpanded.</summary>
        public void ExpandNode(TreeViewNode node)
        {
            // A node that is already expanded returns early, so its events are not raised twice.
            if (node == null || node.IsExpanded || this.View == null)
                return;
            var expanding = new NodeExpandingCollapsingEventArgs { Node = node };
            this.NodeExpanding?.Invoke(this, expanding);
            // A cancelled expand leaves the node and the rows as they were and raises no
            // NodeExpanded.
            if (expanding.Cancel)
                return;
            this.View.ExpandNode(node, node.Level);
            // The rows are recounted before NodeExpanded is raised, so handlers see the new row
            // layout.
            this.RefreshRows();
            this.NodeExpanded?.Invoke(this, new NodeExpandedCollapsedEventArgs { Node = node });
        }

        /// <summary>Collapses the node, raising NodeCollapsing (which may cancel it) and NodeCollapsed.</summary>
        public void CollapseNode(TreeViewNode node)
        {
            if (node == null || !node.IsExpanded || this.View == null)
                return;
            var collapsing = new NodeExpandingCollapsingEventArgs { Node = node };
            this.NodeCollapsing?.Invoke(this, collapsing);
            if (collapsing.Cancel)
                return;
            this.View.CollapseNode(node, node.Level);
            this.RefreshRows();
            this.NodeCollapsed?.Invoke(this, new NodeExpandedCollapsedEventArgs { Node = node });
        }

        /// <summary>Rebuilds the nodes from ItemsSource.</summary>
        public void RefreshView()
        {
            // Takes the same path as a change of ItemsSource: the old bound view is disposed and a
            // new one is built.
            this.RefreshNodeView();
        }

        #endregion

        #region ITreeCollectionView

        void ITreeCollectionView.RaiseNodeCheckedEvent(TreeViewNode node)
        {
            // Recursive updates change other nodes with notifications suspended, so all rows are refreshed.
            this.LayoutManager?.RefreshTreeViewItems();
            this.NodeChecked?.Invoke(this, new NodeCheckedEventArgs { Node = node });
        }

        void ITreeCollectionView.Node_PropertyChanged(TreeViewNode node, PropertyChangeNotificationSource notificationSource, PropertyChangedEventArgs e)
        {
            // IsSelected is skipped because SyncNodeSelection sets it on every node and then
            // redraws the selected rows once.
            if (notificationSource != PropertyChangeNotificationSource.TreeViewNodeProperty || e.PropertyName == nameof(TreeViewNode.IsSelected))
                return;
            // Expanding changes which rows exist, so the row cache is reset; any other node
            // property only redraws that node's row.
            if (e.PropertyName == nameof(TreeViewNode.IsExpanded))
                this.RefreshRows();
            else
                this.LayoutManager?.RefreshTreeViewItem(node);
        }

        void ITreeCollectionView.Node_CollectionChanged(TreeViewNode node, int count, NotifyCollectionChangedEventArgs e)
        {
            var rootNode = this.View?.RootNode;
            if (rootNode != null)
            {
                // The cached rows are marked stale first, then the action and start indices of the
                // change go to the layout manager so it can adjust the rows.
                rootNode.ResetCache = true;
                rootNode.SetDirty();
            }

            this.LayoutManager?.ProcessCollectionChanged(e.Action, e.OldStartingIndex, e.NewStartingIndex);
        }

        void ITreeCollectionView.ChildItemsSourceChanged(TreeViewNode node, int oldStartingIndex, int newStartingIndex, PropertyChangedEventArgs e)
        {
            // Any change to a child source recounts all rows, whatever the indices.
            this.RefreshRows();
        }

        #endregion

        #region Internal methods

        /// <summary>Expands a collapsed node or collapses an expanded one.</summary>
        internal void ToggleNode(TreeViewNode node)
        {
            // node must not be null, because its IsExpanded is read directly.
            if (node.IsExpanded)
                this.CollapseNode(node);
            else
                this.ExpandNode(node);
        }

        internal bool CanQueryNodeSize()
        {
            // True only when at least one QueryNodeSize handler is attached.
            return this.QueryNodeSize != null;
        }

        internal void RaiseQueryNodeSize(QueryNodeSizeEventArgs e)
        {
            this.QueryNodeSize?.Invoke(this, e);
        }

        internal bool RaiseItemTapped(TreeViewNode node, Point position)
        {
            var e = new ItemTappedEventArgs { Node = node, Position = position };
            this.ItemTapped?.Invoke(this, e);
            // True when a handler set Handled, which makes SelectionController skip the toggle and
            // the selection.
            return e.Handled;
        }

        internal void RaiseItemDoubleTapped(TreeViewNode node, Point position)
        {
            this.ItemDoubleTapped?.Invoke(this, new ItemDoubleTappedEventArgs { Node = node, Position = position });
        }

        internal bool RaiseItemLongPress(TreeViewNode node, Point position)
        {
            var e = new ItemLongPressEventArgs { Node = node, Position = position };
            this.ItemLongPress?.Invoke(this, e);
            return e.Handled;
        }

        internal bool RaiseItemDragging(DragAction action, Point position, DropPosition? dropPosition, TreeViewNode dragged, TreeViewNode target)
        {
            // DraggingNodes always holds exactly the one dragged node; dropPosition is null at
            // Start.
            var e = new ItemDraggingEventArgs
            {
                Action = action,
                Position = position,
                DropPosition = dropPosition,
                DraggingNodes = new List<TreeViewNode> { dragged },
                TargetNode = target,
            };
            this.ItemDragging?.Invoke(this, e);
            // A cancel at Start or Drop stops the drag or the move; DragAndDropController ignores
            // it at the Dragging stage.
            return e.Cancel;
        }

        internal bool RaiseSelectionChanging(ItemSelectionChangingEventArgs e)
        {
            this.SelectionChanging?.Invoke(this, e);
            return e.Cancel;
        }

        internal void RaiseSelectionChanged(ItemSelectionChangedEventArgs e)
        {
            this.SelectionChanged?.Invoke(this, e);
        }

        /// <summary>Gets what the selection holds for a node: its data item when bound, else the node.</summary>
        internal object GetSelectionItem(TreeViewNode node)
        {
            // Chosen by whether ItemsSource is null, so SelectedItems holds data items in bound
            // mode and nodes otherwise; entries stay as they are when the mode switches.
            return this.ItemsSource != null ? node.Content : node;
        }

        /// <summary>Applies a selection change to SelectedItems, SelectedItem and the nodes.</summary>
        internal void ApplySelection(IList<object> added, IList<object> removed)
        {
            // The flag makes the SelectedItems collection handler and the SelectedItem handler
            // return early, so the node sync below runs once.
            this.isInSelectionUpdate = true;
            // Removals come first. Example: in Single mode with [A] selected, a tap on B removes A
            // and adds B, which leaves [B] and makes SelectedItem B.
            foreach (var item in removed)
                this.SelectedItems.Remove(item);
            foreach (var item in added)
                this.SelectedItems.Add(item);
            // SelectedItem becomes the last entry, or null when the list is empty.
            this.SelectedItem = this.SelectedItems.LastOrDefault();
            this.isInSelectionUpdate = false;
            this.SyncNodeSelection();
        }

        internal void ApplySortingForChildNodes(TreeViewNode node)
        {
            // Children are sorted only when descriptors exist; with none their order is left as it
            // is.
            if (this.SortDescriptors.Count > 0 && node?.ChildNodes != null)
                node.ChildNodes.Sort(this.SortDescriptors, this.View, false);
        }

        internal void ApplySortingFoVisibleNodes(TopLevelNode rootNode)
        {
            if (this.SortDescriptors.Count == 0 || rootNode?.RootNodes == null)
                return;
            // After the roots are sorted, the row cache is reset and the rows are redrawn so the
            // new order shows.
            rootNode.RootNodes.Sort(this.SortDescriptors, this.View, true);
            rootNode.ResetCache = true;
            rootNode.SetDirty();
            this.LayoutManager?.RefreshTreeViewItems();
        }

        /// <summary>Scrolls so that the row is shown at the given position.</summary>
        internal void BringIntoView(int rowIndex, ScrollToPosition position, bool disableAnimation, bool canScrollToNode)
        {
            var scrollRows = this.TreeNodeContainer.ScrollRows;
            // A row index outside the rows is ignored.
            if (rowIndex < 0 || rowIndex >= scrollRows.LineCount)
                return;
            double origin = scrollRows.LineSizes.GetOrigin(rowIndex);
            double size = scrollRows.LineSizes[rowIndex];
            double viewSize = scrollRows.ViewSize > 0 ? scrollRows.ViewSize : 0;
            // Example: origin 400, size 40, view 300 gives Start 400, Center 400 - (300 - 40) / 2
            // = 270 and End 400 + 40 - 300 = 140; other positions use the offset that ScrollRows
            // computes to show the row.
            double offset = position switch
            {
                ScrollToPosition.Start => origin,
                ScrollToPosition.Center => origin - ((viewSize - size) / 2),
                ScrollToPosition.End => origin + size - viewSize,
                _ => scrollRows.GetScrollOffsetToShow(rowIndex),
            };
            // Clamped to 0 through TotalExtent - viewSize: with TotalExtent 500 the Start offset
            // 400 becomes 200, and a negative End offset becomes 0.
            offset = Math.Max(0, Math.Min(offset, Math.Max(0, scrollRows.TotalExtent - viewSize)));
            scrollRows.ScrollOffset = offset;
            this.LayoutManager.ScrollIndex = -1;
            // Only a scroll view with a platform handler can scroll; without one, only ScrollRows
            // takes the offset.
            if (this.scrollView.Handler != null)
                this.scrollView.ScrollToAsync(0, offset, !disableAnimation);
            // The rows panel is remeasured so the rows for the new offset are laid out.
            this.TreeNodeContainer.InvalidateMeasure();
        }

        #endregion

        #region Overrides

        protected override Size MeasureOverride(double widthConstraint, double heightConstraint)
        {
            var size = base.MeasureOverride(widthConstraint, heightConstraint);
            if (this.scrollView.Handler == null)
            {
                // With no platform scroll view (no handler), nothing lays out the rows panel, so the
                // tree measures it in the scroll view's place: full width, unlimited height.
                this.rowsPanelSize = ((ICrossPlatformLayout)this.TreeNodeContainer).CrossPlatformMeasure(widthConstraint, double.PositiveInfinity);
            }

            return size;
        }

        protected override Size ArrangeOverride(Rect bounds)
        {
            var size = base.ArrangeOverride(bounds);
            if (this.scrollView.Handler == null)
            {
                ((ICrossPlatformLayout)this.TreeNodeContainer).CrossPlatformArrange(new Rect(0, 0, bounds.Width, this.rowsPanelSize.Height));
            }

            return size;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Only a height change invalidates the rows panel; a width change alone does not.
            if (this.ViewportHeight != height)
            {
                this.ViewportHeight = height;
                this.TreeNodeContainer.InvalidateMeasure();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the node view: the nested view over ItemsSource when set, otherwise the hand-made
        /// nodes. The selection and sorting are applied to the new nodes.
        /// </summary>
        private void RefreshNodeView()
        {
            if (this.boundView != null)
            {
                // The previous bound view is disposed before anything else, also when switching
                // back to unbound mode.
                this.boundView.Dispose();
                this.boundView = null;
            }

            // A null or non-enumerable ItemsSource falls back to the hand-made nodes.
            if (this.ItemsSource is IEnumerable source)
            {
                var view = new TreeNestedCollectionView(source, this);
                this.boundView = view;
                // Checked items are applied to the new view before its root node is created and
                // before it becomes View.
                view.SetCheckedItems(this.CheckedItems);
                var nodes = view.Nodes;
                view.RootNode = new TopLevelNode(nodes);
                this.View = view;
            }
            else
            {
                this.View = this.unboundView;
            }

            // SortDescriptors and SelectedItems outlive the view, so they are applied again to the
            // new nodes; then every row is reset and the rows are recounted.
            this.ApplySortingFoVisibleNodes(this.View.RootNode);
            this.SyncNodeSelection();
            this.LayoutManager?.ResetTreeViewItems();
            this.RefreshRows();
        }

        private void OnAutoExpandModeChanged()
        {
            // AllNodesExpanded passes -1 and RootNodesExpanded passes 0 to ExpandNodes; None
            // neither expands nor collapses and only refreshes the rows.
            if (this.AutoExpandMode == TreeViewAutoExpandMode.AllNodesExpanded)
                this.View?.ExpandNodes(-1);
            else if (this.AutoExpandMode == TreeViewAutoExpandMode.RootNodesExpanded)
                this.View?.ExpandNodes(0);
            this.RefreshRows();
        }

        private void OnCheckBoxModeChanged()
        {
            // Both CheckBoxMode and CheckedItems changes push CheckedItems onto the current view's
            // nodes and then redraw the rows.
            this.View?.SetCheckedItems(this.CheckedItems, true);
            this.RefreshItems();
        }

        private void OnNodeSizeModeChanged()
        {
            // Dynamic listens for measure changes of the rows, and Fixed stops listening.
            if (this.NodeSizeMode == TreeViewNodeSizeMode.Dynamic)
                this.LayoutManager.WireMeasureInvalidateEvent();
            else
                this.LayoutManager.UnWireMeasureInvalidateEvent();
            // Cached row heights are dropped so every row is sized again under the new mode.
            this.TreeNodeContainer.ScrollRows.LineSizes.ResetSizes();
            this.RefreshItems();
        }

        private void OnSelectionModeChanged()
        {
            // None clears the whole selection; Single modes keep only the last entry, so [A, B, C]
            // becomes [C], which matches SelectedItem. No selection events are raised here, and
            // multiple-selection modes keep what they have.
            if (this.SelectionMode == TreeViewSelectionMode.None)
                this.ApplySelection(new List<object>(), this.SelectedItems.ToList());
            else if ((this.SelectionMode == TreeViewSelectionMode.Single || this.SelectionMode == TreeViewSelectionMode.SingleDeselect) && this.SelectedItems.Count > 1)
                this.ApplySelection(new List<object>(), this.SelectedItems.Take(this.SelectedItems.Count - 1).ToList());
        }

        private void OnSelectedItemChanged(object newValue)
        {
            // Writes made by this class are skipped; otherwise SelectedItems becomes just the new
            // value, or empty when the value is null or SelectionMode is None.
            if (this.isInSelectionUpdate || this.SelectedItems == null)
                return;
            this.isInSelectionUpdate = true;
            this.SelectedItems.Clear();
            if (newValue != null && this.SelectionMode != TreeViewSelectionMode.None)
                this.SelectedItems.Add(newValue);
            this.isInSelectionUpdate = false;
            this.SyncNodeSelection();
        }

        private void OnSelectedItemsChanged(ObservableCollection<object> oldItems, ObservableCollection<object> newItems)
        {
            // The handler moves from the old collection to the new one, then runs once so
            // SelectedItem and the nodes match the new collection.
            if (oldItems != null)
                oldItems.CollectionChanged -= this.OnSelectedItemsCollectionChanged;
            if (newItems != null)
                newItems.CollectionChanged += this.OnSelectedItemsCollectionChanged;
            this.OnSelectedItemsCollectionChanged(newItems, null);
        }

        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.isInSelectionUpdate)
                return;
            this.isInSelectionUpdate = true;
            // After any outside change to the collection, SelectedItem becomes its last entry, or
            // null if the collection is empty or null.
            this.SelectedItem = this.SelectedItems?.LastOrDefault();
            this.isInSelectionUpdate = false;
            this.SyncNodeSelection();
        }

        /// <summary>Marks as selected exactly the nodes whose item is in SelectedItems.</summary>
        private void SyncNodeSelection()
        {
            var nodes = this.View?.Nodes;
            if (nodes == null)
                return;
            var selected = this.SelectedItems;
            // Walks every node, collapsed children included, and then redraws the selected rows
            // once.
            this.SyncNodeSelection(nodes, selected);
            this.LayoutManager?.UpdateSelectedItems();
        }

        private void SyncNodeSelection(TreeViewNodeCollection nodes, IList<object> selected)
        {
            foreach (var node in nodes)
            {
                // A node is selected exactly when its selection item is in the list, and a null
                // list unselects every node; the cost grows with the number of nodes times the
                // number of selected items.
                node.IsSelected = selected != null && selected.Contains(this.GetSelectionItem(node));
                this.SyncNodeSelection(node.ChildNodes, selected);
            }
        }

        private void OnSortDescriptorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var rootNode = this.View?.RootNode;
            if (rootNode?.RootNodes == null)
                return;
            // Removing every descriptor restores the unsorted order and recounts the rows; any
            // other change sorts the roots again.
            if (this.SortDescriptors.Count == 0)
            {
                rootNode.RootNodes.ClearSort();
                rootNode.ResetCache = true;
                rootNode.SetDirty();
                this.RefreshRows();
            }
            else
            {
                this.ApplySortingFoVisibleNodes(rootNode);
            }
        }

        private void RefreshEmptyView()
        {
            // Only the empty-view row is reset, then the rows are recounted.
            this.LayoutManager?.ResetTreeViewItems(TreeViewItemType.EmptyView, true);
            this.RefreshRows();
        }

        private void UpdateScrollOrientation()
        {
            // Both adds sideways scrolling; Vertical is the default.
            this.scrollView.Orientation = this.EnableHorizontalScrolling ? ScrollOrientation.Both : ScrollOrientation.Vertical;
        }

        /// <summary>The rows shown changed (expand, collapse, add, remove): recount and relayout them.</summary>
        private void RefreshRows()
        {
            var rootNode = this.View?.RootNode;
            if (rootNode != null)
            {
                // The root's row cache is marked for rebuilding before the layout manager reads
                // the rows.
                rootNode.ResetCache = true;
                rootNode.SetDirty();
            }

            this.LayoutManager?.RefreshTreeViewItems();
        }

        /// <summary>A setting of the rows changed: refresh every row.</summary>
        private void RefreshItems()
        {
            // Keeps the row count; used when only the look or size of the rows changes.
            this.LayoutManager?.RefreshTreeViewItems();
        }

        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            // Only the vertical offset is copied; the rows panel is remeasured to show the rows
            // for it.
            this.TreeNodeContainer.ScrollRows.ScrollOffset = e.ScrollY;
            this.TreeNodeContainer.InvalidateMeasure();
        }

        #endregion
    }
}
