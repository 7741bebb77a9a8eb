using RensaTix.Helpers;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Storage;
using System.Text.Json;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.Common;

public partial class ImageCollectionEditorPopup : Popup<bool>
{
}
