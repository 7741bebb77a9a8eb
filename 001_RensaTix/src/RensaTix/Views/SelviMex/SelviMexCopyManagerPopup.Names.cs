using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.SelviMex;

// The named views the copy popup's InitializeComponent (Microsoft.Maui.Controls.Xaml.AXIBookCopyManagerPopup.sg.cs,
// the popup's built form under its other name) sets.
public partial class SelviMexCopyManagerPopup : Popup<bool>
{
    SelviMexCopyManagerPopup axiBookCopyManagerPopup;
    Image coverImageControl;
    Grid obrolixcode;
    CollectionView collabAXIuserListView;
}
