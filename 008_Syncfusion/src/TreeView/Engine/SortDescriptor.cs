using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.TreeView;

namespace Syncfusion.TreeView.Engine
{
    #pragma warning disable CS0612
    /// <summary>
    /// Represents the ItemsSourceSortDescriptor to items source.
    /// </summary>
    public sealed class SortDescriptor : BindableObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SortDescriptor"/> class.
        /// </summary>
        public SortDescriptor()
        {
        }
        #endregion

        #region Properties
        
        /// <summary> 
        /// Gets or sets the PropertyName to sort. 
        /// </summary> 
        /// <value>
        /// It holds the name of the PropertyName. 
        /// </value> 
        /// <remarks>
        /// Property takes the property name, by which the items in ItemsSource is to be sorted.
        /// </remarks>
        /// <example>
        /// The following code example illustrates how to use 'PropertyName' as follows:
        /// <code>
        /// <![CDATA[
        /// <treeView:SfTreeView ItemsSource="{Binding TreeViewItems}">
        ///     <treeView:SfTreeView.SortDescriptors>
        ///         <treeView:SortDescriptor PropertyName="Games"/>
        ///     </treeView:SfTreeView.SortDescriptors>
        /// </treeView:SfTreeView>
        /// ]]>
        /// </code>
        /// </example>
        public string PropertyName
        {
            get
            {
                return (string)GetValue(PropertyNameProperty);
            }

            set
            {
                SetValue(PropertyNameProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="PropertyName" /> bindable property.
        /// </summary>       
        /// <remarks>
        /// This member is an backing store for the <see cref="PropertyName"/> property.
        /// </remarks>
        /// <value>The identifier for the <see cref="SortDescriptor.PropertyName"/> bindable property.</value>
        public static readonly BindableProperty PropertyNameProperty =
            BindableProperty.Create("PropertyName", 
            typeof(string), 
            typeof(SortDescriptor), 
            string.Empty, 
            BindingMode.TwoWay);

        /// <summary> 
        /// Gets or sets the direction of the sort. 
        /// </summary> 
        /// <value>
        ///<see cref="TreeViewSortDirection"/> to set sorting order for its items.
        /// </value> 
        /// <remarks>
        /// Using SortOrder property, we can arrange our content either in ascending or descending order. 
        /// Default order is Ascending.
        /// </remarks>
        /// <example>
        /// The following code example illustrates how to use 'SortOrder' as follows:
        /// <code>
        /// <![CDATA[
        /// <treeView:SfTreeView  ItemsSource="{Binding TreeViewItems}">
        ///     <treeView:SfTreeView.SortDescriptors>
        ///         <treeView:SortDescriptor  PropertyName="Games"  Direction="Descending"/>
        ///     </treeView:SfTreeView.SortDescriptors>
        /// </treeView:SfTreeView>
        /// ]]>
        /// </code>
        /// </example>
        public TreeViewSortDirection Direction
        {
            get
            {
                return (TreeViewSortDirection)GetValue(DirectionProperty);
            }

            set
            {
                SetValue(DirectionProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="Direction" /> bindable property.
        /// </summary>       
        /// <remarks>
        /// This member is an backing store for the <see cref="Direction"/> property.
        /// </remarks>
        /// <value>
        /// The identifier for the <see cref="SortDescriptor.Direction"/> bindable property.
        /// </value>
        public static readonly BindableProperty DirectionProperty =
            BindableProperty.Create("Direction", 
            typeof(TreeViewSortDirection), 
            typeof(SortDescriptor), 
            TreeViewSortDirection.Ascending, 
            BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets custom sorting for the items in items source.
        /// </summary>
        /// <remarks>
        /// The custom sorting comparer is used to provides the custom data sorting from items source. 
        /// This comparer is used to sort two objects. 
        /// </remarks>
        public IComparer<object> Comparer
        {
            get
            {
                return (IComparer<object>)GetValue(ComparerProperty);
            }

            set
            {
                SetValue(ComparerProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="Comparer" /> bindable property.
        /// </summary>    
        /// <remarks>
        /// This member is an backing store for the <see cref="Comparer"/> property.
        /// </remarks>
        /// <value>
        /// The identifier for the <see cref="SortDescriptor.Comparer"/> bindable property.
        /// </value>  
        public static readonly BindableProperty ComparerProperty =
            BindableProperty.Create("Comparer", 
            typeof(IComparer<object>), 
            typeof(SortDescriptor), 
            null, 
            BindingMode.TwoWay);
        
        #endregion
    } 
#pragma warning restore CS0612
}
