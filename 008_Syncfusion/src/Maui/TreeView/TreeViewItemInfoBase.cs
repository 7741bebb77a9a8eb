using System;
using System.Runtime.CompilerServices;
using Syncfusion.TreeView.Engine;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
#if ANDROID
using View = Android.Views.View;
#endif

#if WINDOWS
using View = Microsoft.UI.Xaml.FrameworkElement;
#endif

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents a common class for storing the item information about tree view item.
    /// </summary>
    public class TreeViewItemInfoBase : ITreeItemView
    {
        #region Fields

        private bool isSelectedItem = false;

        private bool isMouseHover = false;

        private int itemIndex = -1;

        private bool isBorderSelected;

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected item.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected item; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectedItem
        {
            get
            {
                return this.isSelectedItem;
            }

            internal set
            {
                if (value == this.isSelectedItem)
                {
                    return;
                }

                this.Node.IsSelected = this.isSelectedItem = value;

                if(TreeView.ItemsSource == null)
                {
                    TreeNodeView.UpdateTextColor(IsSelectedItem);
                }

                this.Element?.UpdatePropertyChanged("IsSelectedItem");
            }
        }

        /// <summary>
        /// Gets or sets node object.
        /// </summary>
        /// <value>
        /// A <see cref="TreeViewNode"/> that stores the tree view node properties.
        /// </value>         
        public TreeViewNode Node { get; internal set; }

        /// <summary>
        /// Gets or sets a reference to the tree view.
        /// </summary>
        /// <value>
        /// A <see cref="SfTreeView"/> that represents the reference to the tree view.
        /// </value>
        public SfTreeView TreeView { get; internal set; }

        /// <summary>
        /// Gets or sets tree view element visual item.
        /// </summary>
        /// <value>
        /// The element value which is used to load tree view node.
        /// </value>        
        public TreeViewItem Element { get; internal set; }
                
        /// <summary>
        /// Gets or sets a value indicating whether the tree view has to load the tree view node
        /// content view.
        /// </summary>
        /// <value>
        /// A <see cref="bool" /> that indicates either to load the tree view node content view or not.
        /// </value>       
        internal bool NeedToReloadNodeView { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether the tree view has to load the tree view node
        /// expander view.
        /// </summary>
        /// <value>
        /// A <see cref="bool" /> that indicates either to load the tree view node expander view or not.
        /// </value> 
        internal bool NeedToReloadExpanderView { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether the tree view has to load the tree view node
        /// content view.
        /// </summary>
        /// <value>
        /// A <see cref="bool" /> that indicates either to load the tree view node content view or not.
        /// </value> 
        internal bool NeedToReloadContentView { get; set; } = false;

        internal bool IsDirty { get; set; } = false;

        internal bool IsEnsured { get; set; } = false;

        internal TreeViewItemType ItemType { get; set; } = TreeViewItemType.Item;

        /// <summary>
        /// Gets or sets the index of the item displayed in the UI. This is unique.
        /// </summary>
        internal int ItemIndex
        {
            get
            {
                return this.itemIndex;
            }

            set
            {
                if (value == this.itemIndex)
                {
                    return;
                }

                this.itemIndex = value;
                if (this.itemIndex != -1 && this.Element != null)
                {
                    if (this.Element.Opacity == 0 && this.TreeView != null &&
                        this.TreeView.DragAndDropController != null && this.TreeView.DragAndDropController.DraggedNode == this)
                    {
                        this.Element.Opacity = 1;
                    }
                }

                this.UpdateSemanticProperties();
            }
        }

        internal TreeNodeView TreeNodeView { get; set; } = null;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is mouse hover.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is mouse hover; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This is using when TreeView Selection mode is set as None. 
        /// </remarks>
        internal bool IsMouseHover
        {
            get
            {
                return this.isMouseHover;
            }

            set
            {
                if (this.isMouseHover == value)
                {
                    return;
                }

                this.isMouseHover = value;
                this.Element.UpdatePropertyChanged("IsMouseHover");
            }
        }

        internal bool IsBorderSelected
        {
            get
            {
                return this.isBorderSelected;
            }

            set
            {
                if (value == this.isBorderSelected)
                {
                    return;
                }

                this.isBorderSelected = value;
                this.Element?.UpdatePropertyChanged("IsBorderSelected");
            }
        }

        internal AnimationType AnimationType { get; set; } = AnimationType.None;

        #endregion        

        #region Internal methods

        internal void UpdateSemanticProperties()
        {
            if(TreeView.ExpanderTemplate == null && this.TreeNodeView != null)
            {
                var addOnAutomationText = " Item" + ItemIndex.ToString() + " Expander";
                var expanderView = TreeNodeView.ExpanderView;
                SemanticProperties.SetDescription(expanderView, TreeView.SemanticDescription + (addOnAutomationText));

                if (Node.IsExpanded)
                {
                    SemanticProperties.SetHint(expanderView, "  Double tap to Collapse");
                }
                else
                {
                    SemanticProperties.SetHint(expanderView, "  Double tap to expand");
                }

                if (expanderView != null && string.IsNullOrEmpty(expanderView.AutomationId))
                {
                    expanderView.AutomationId = TreeView.AutomationId + addOnAutomationText;
                }
            }
           
            if (TreeView.CheckBoxMode != TreeViewCheckBoxMode.None && TreeNodeView?.CheckBoxView != null)
            {
                var addOnAutomationText = " Item" + ItemIndex.ToString() + " Checkbox";
                var checkBoxView = TreeNodeView.CheckBoxView;
                SemanticProperties.SetDescription(checkBoxView, TreeView.SemanticDescription + (addOnAutomationText));

                if (checkBoxView != null && string.IsNullOrEmpty(checkBoxView.AutomationId))
                {
                    checkBoxView.AutomationId = TreeView.AutomationId + addOnAutomationText;
                }
            }
        }

        internal void InvalidateSelectedItemView()
        {
            if (TreeNodeView == null)
            {
                return;
            }

            if (TreeView.ItemsSource == null)
            {
                TreeNodeView.UpdateTextColor(IsSelectedItem);
            }

            this.Element?.InvalidateDrawable();

            TreeNodeView.ContentView?.InvalidateDrawable();
        }

        internal double GetAutoFitNodeHeight(TreeViewItemInfoBase sizingNode, SfTreeView treeView)
        {
            double nodeHeight = 0;
            if (sizingNode.TreeNodeView == null || sizingNode.TreeNodeView.ContentView == null || sizingNode.TreeView == null)
            {
                return nodeHeight;
            }

            var sfTreeView = sizingNode.TreeView;
            var levelIndent = sizingNode.Node.Level * sfTreeView.Indentation + sfTreeView.ExpanderWidth;
            var contentView = sizingNode.TreeNodeView.ContentView.Content;
            if (contentView != null)
            {
                var constraints = new Size(Math.Round(sizingNode.TreeView.AvailableWidth) - levelIndent, double.PositiveInfinity);
                if (treeView.EnableHorizontalScrolling)
                {
                    constraints.Width = double.PositiveInfinity;
                }

                nodeHeight = contentView.Measure(constraints.Width, constraints.Height).Height;

                return nodeHeight;
            }

            return nodeHeight;
        }
        #endregion
    }
}
