// Usings the part's files rely on without declaring them: the core views (SfView), and the names
// they use for the same types (the sort direction of a SortDescriptor, the tree's check box mode).
global using Syncfusion.Maui.Core;
global using SortDirection = Syncfusion.TreeView.Engine.TreeViewSortDirection;
global using TreeViewCheckBoxMode = Syncfusion.TreeView.Engine.TreeNodeCheckBoxMode;
