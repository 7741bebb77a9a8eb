// Stand-in for vendor namespaces that the app imports without naming a type from them.
// Each holds one internal marker so that the namespace exists for those imports.
namespace Syncfusion.Maui.Toolkit.Carousel
{
    /// <summary>
    /// These namespaces hold no public type here, so an import of one compiles but brings in no
    /// control. The vendor's namespaces of the same names hold the controls themselves, such as
    /// SfCarousel and SfTextInputLayout.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.TextInputLayout
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.SegmentedControl
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.PullToRefresh
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Picker
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Chat
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Switch
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Primitives
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.PopupLayout
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Popup
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Graphics.Internals
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Expander
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.ExpandableView
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Chips
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Buttons
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Border
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.BadgeView
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Toolkit.Accordion
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.NavigationDrawer
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Rotator
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.Shimmer
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Maui.CollectionView
{
    internal static class NamespaceMarker
    {
    }
}
