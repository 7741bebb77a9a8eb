/*
 * Gives a SelviMexContentEditorViewModel binding context a reference to this view's image editor,
 * both when the view loads and when the binding context changes, and hides two toolbar items on
 * load.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using RensaTix.Controls;
using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

public partial class CommonImageEditView : ContentView
{
    public CommonImageEditView()
    {
        InitializeComponent();

        this.Loaded += (_, _) =>
        {
            this.imageEditor.SetToolbarItemVisibility("Browse", false);
          this.imageEditor.SetToolbarItemVisibility("Save", false);

            // A null context or one of any other type leaves the editor unassigned.
            var vm = this.BindingContext as SelviMexContentEditorViewModel;
            if (vm != null)
            {
                vm.ImageEditor = imageEditor;
            }
        };

        // Handles a binding context that is set or replaced after the view has loaded.
        this.BindingContextChanged += (_, _) =>
        {
            var vm = this.BindingContext as SelviMexContentEditorViewModel;
            if (vm != null)
            {
                vm.ImageEditor = this.imageEditor;

            }
        };
        
    }
}
