using System.Text.Json;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Media;

using Newtonsoft.Json;
using CommunityToolkit.Mvvm.Input;

using RensaTix.ViewModel;
namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary : ResourceDictionary
{
}
