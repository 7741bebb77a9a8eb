// Stand-in for the X.Web.MetaExtractor namespace the app imports and calls nothing from: it needs a type to exist.
namespace X.Web.MetaExtractor { internal static class NamespaceAnchor { } }
