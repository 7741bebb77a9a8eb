// Stand-in for the Azure.Communication.PhoneNumbers namespace the app imports and calls nothing from: it needs a type to exist.
namespace Azure.Communication.PhoneNumbers { internal static class NamespaceAnchor { } }
