using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.ObroLix
{
    public partial class ObroLixResourceDictionary : ResourceDictionary
    {
    }
}
