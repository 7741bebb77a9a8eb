// Stand-in for CommunityToolkit.Maui namespaces the app imports but calls nothing from: each needs a type to exist.
namespace CommunityToolkit.Maui.Animations { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.ApplicationModel { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Camera { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Media { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Storage { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Views.Options { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Core.Behaviors { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Core.Extensions { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Core.Primitives { internal static class NamespaceAnchor { } }
namespace CommunityToolkit.Maui.Core.Views { internal static class NamespaceAnchor { } }
