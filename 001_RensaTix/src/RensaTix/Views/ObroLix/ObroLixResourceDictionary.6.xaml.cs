using RensaTix.ViewModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
}
