// Stand-in for the Plugin.Maui.MarkdownView namespaces the app imports and calls nothing from: each needs a type to exist.
namespace Plugin.Maui.MarkdownView { internal static class NamespaceAnchor { } }
namespace Plugin.Maui.MarkdownView.ViewSuppliers { internal static class NamespaceAnchor { } }
