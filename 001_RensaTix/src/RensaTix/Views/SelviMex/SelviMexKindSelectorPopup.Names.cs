using CommunityToolkit.Maui.Views;
using RensaTix.Views.Common;

namespace RensaTix.Views.SelviMex;

// The named views the kind selector's InitializeComponent (SelviMexKindSelectorPopup.Layout.cs, the
// popup's view built in code) sets.
public partial class SelviMexKindSelectorPopup : Popup<bool>
{
    SelviMexKindSelectorPopup selviMexKindSelectorPopup;
    CollectionView selviMexList;
    ImageCollectionEditor imageEdit;
    Editor titleTextEditor;
    Editor descriptionTextEditor;
    Grid containerGrid;
}
