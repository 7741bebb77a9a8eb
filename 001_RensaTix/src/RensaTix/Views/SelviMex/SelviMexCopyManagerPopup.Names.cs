using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.SelviMex;

// The named views the copy popup's InitializeComponent (SelviMexCopyManagerPopup.Layout.cs,
// the popup's built form) sets.
public partial class SelviMexCopyManagerPopup : Popup<bool>
{
    SelviMexCopyManagerPopup axiBookCopyManagerPopup;
    Image coverImageControl;
    Grid obrolixcode;
    CollectionView collabAXIuserListView;
}
