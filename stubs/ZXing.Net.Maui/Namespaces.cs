// Stand-in for the ZXing.Net.Maui namespace the app imports and calls nothing from: it needs a type to exist.
namespace ZXing.Net.Maui { internal static class NamespaceAnchor { } }
