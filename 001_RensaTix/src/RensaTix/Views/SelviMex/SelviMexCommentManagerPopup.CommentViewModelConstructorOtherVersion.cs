/*
 * Builds the comment manager popup, which yields a bool result, and binds its XAML to the given
 * comment view model.
 */
using RensaTix.ViewModels;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Storage;
using Syncfusion.Maui.Core.Internals;
using CommunityToolkit.Maui.Extensions;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexCommentManagerPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
    private VMSelviMexComment VM;
    MVMObroLixCodeValue? SelectedObject = null;

    public SelviMexCommentManagerPopup(VMSelviMexComment vm)
    {
        InitializeComponent();
        VM = vm;
        // Set after InitializeComponent so the loaded XAML elements inherit this view model.
        BindingContext = VM;
    }
}
