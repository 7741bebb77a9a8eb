// Namespaces of the viewer that its files import without naming a type from them (the vendor's build had
// types there that this part does not use). Each holds one internal marker so that the imports resolve.
namespace Syncfusion.Maui.PdfViewer.Internal { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.Internals { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.TextSearch { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.Helpers { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.Resx { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.Resources { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.Licensing { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.ContextMenu { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.Platform { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.PageSize { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.PdfViewer.ScrollViewCore { internal static class NamespaceMarker { } }
namespace Syncfusion.PdfViewer.Base { internal static class NamespaceMarker { } }
namespace Syncfusion.UI.Xaml.Viewer.Platform { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.GridCommon { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.Primitives { internal static class NamespaceMarker { } }
namespace Syncfusion.Maui.Controls { internal static class NamespaceMarker { } }
