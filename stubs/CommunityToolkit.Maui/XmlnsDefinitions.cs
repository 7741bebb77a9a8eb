// Stand-in for CommunityToolkit.Maui's XAML namespace: http://schemas.microsoft.com/dotnet/2022/maui/toolkit maps to its CLR namespaces.
[assembly: XmlnsDefinition(CommunityToolkit.Maui.Constants.XamlNamespace, "CommunityToolkit.Maui")]
[assembly: XmlnsDefinition(CommunityToolkit.Maui.Constants.XamlNamespace, "CommunityToolkit.Maui.Alerts")]
[assembly: XmlnsDefinition(CommunityToolkit.Maui.Constants.XamlNamespace, "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition(CommunityToolkit.Maui.Constants.XamlNamespace, "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition(CommunityToolkit.Maui.Constants.XamlNamespace, "CommunityToolkit.Maui.Core")]
[assembly: XmlnsDefinition(CommunityToolkit.Maui.Constants.XamlNamespace, "CommunityToolkit.Maui.Layouts")]
[assembly: XmlnsDefinition(CommunityToolkit.Maui.Constants.XamlNamespace, "CommunityToolkit.Maui.Views")]
[assembly: Microsoft.Maui.Controls.XmlnsPrefix(CommunityToolkit.Maui.Constants.XamlNamespace, "toolkit")]

namespace CommunityToolkit.Maui;

static class Constants
{
    public const string XamlNamespace = "http://schemas.microsoft.com/dotnet/2022/maui/toolkit";
}
