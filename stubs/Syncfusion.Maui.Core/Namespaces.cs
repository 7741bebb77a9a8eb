// Stand-in for namespaces of the control vendor's core that callers in this repo import without naming a type from them.
// Each holds one internal marker so that the namespace exists for those imports.
namespace Syncfusion.Maui.Core.Carousel
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Core.Utils
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Core.SubViews
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Core.StateManagement
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Core.Primitives
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Core.Platform
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Core.Helpers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Graphics.Internal
{
    internal static class NamespaceMarker
    {
    }
}
