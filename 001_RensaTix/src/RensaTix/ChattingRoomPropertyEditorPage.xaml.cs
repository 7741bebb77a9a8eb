/*
 * Code-behind for a content page that only builds its XAML-defined components.
 */
using CommunityToolkit.Maui.Views;

namespace RensaTix
{
    public partial class ChattingRoomPropertyEditorPage : ContentPage
    {

        public ChattingRoomPropertyEditorPage()
        {
            InitializeComponent();
        }
    }
}
