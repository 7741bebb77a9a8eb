using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Syncfusion.Maui.TreeView;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// What the node views need from the control that owns them: its settings, and the calls that
    /// report node changes back to it.
    /// </summary>
    internal interface ITreeCollectionView
    {
        object ItemsSource { get; }

        string ChildPropertyName { get; }

        HierarchyPropertyDescriptors HierarchyPropertyDescriptors { get; }

        TreeNodeCheckBoxMode CheckBoxMode { get; }

        TreeViewNotificationSubscriptionMode NotificationSubscriptionMode { get; }

        TreeNodePopulationMode NodePopulationMode { get; }

        TreeViewAutoExpandMode AutoExpandMode { get; }

        ICommand LoadOnDemandCommand { get; }

        void RaiseNodeCheckedEvent(TreeViewNode node);

        void Node_PropertyChanged(TreeViewNode node, PropertyChangeNotificationSource notificationSource, PropertyChangedEventArgs e);

        void Node_CollectionChanged(TreeViewNode node, int count, NotifyCollectionChangedEventArgs e);

        void ChildItemsSourceChanged(TreeViewNode node, int oldStartingIndex, int newStartingIndex, PropertyChangedEventArgs e);
    }
}
