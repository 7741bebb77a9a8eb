// Stand-in for the MauiIcons namespaces the app imports and calls nothing from: each needs a type to exist.
namespace MauiIcons.Material.Outlined { internal static class NamespaceAnchor { } }
namespace MauiIcons.Fluent { internal static class NamespaceAnchor { } }
