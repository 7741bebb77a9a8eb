/*
 * Part of a popup that resolves with a bool. The constructor sets the binding context, fills the
 * layout and hides the upload progress and busy views. Each time the popup gets a parent, it
 * creates an edit view model from the list view model's current item if none is active, wires its
 * close and back-navigation callbacks, and sets the switch from that item's class code.
 */
using CommunityToolkit.Maui.ApplicationModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using FFImageLoading.Maui;
using RensaTix.Controls;
using RensaTix.Helpers;
using RensaTix.Models;
using Syncfusion.Maui.Buttons;
using System.Threading.Tasks;

namespace RensaTix.Views.PELTAVIARobot;

public partial class PELTAVIARobotManager : Popup<bool>
{
	private PELTAVIARobotViewModel? _viewModel;
    private PELTAVIARobotListViewModel? listVM;
    private PELTAVIARobotEditViewModel? editVM;
	
	protected override void OnHandlerChanged()
    {
        
        base.OnHandlerChanged();
    }

    protected override void OnParentSet()
    {
        // A new edit view model is built only when there is none or the old one is closing, and
        // only if a list view model exists.
        if ((editVM is null || editVM.IsClosing) && listVM is not null)
        {
            editVM = new PELTAVIARobotEditViewModel(listVM.CurrentObroLixViewModel);
            editVM.CloseAction = () => CloseAsync();
            editVM.NavigateAction = () => { listVM._currentViewState = PELTAVIARobotViewType.UserList; listVM._loadingList = true; listVM.Back(); };
            BindingContext = listVM;
            _ = configSwitch();
           
        }
        // This also matches an edit view model created just above.
        if (editVM is not null && !editVM.IsClosing)
        {
            _ = configSwitch();
        }
        
        base.OnParentSet();
    }

    private async Task configSwitch()
    {
        if (editVM is not null && !editVM.IsClosing)
        {
            // The switch is on unless the item's class code is exactly "Y". For example, a null
            // item, a null code or "N" turn it on, and "Y" turns it off.
            sfSwitch.IsOn = listVM?.CurrentObroLixViewModel.ObroLixItem is null || listVM.CurrentObroLixViewModel.ObroLixItem.ObroLixClassCode is null || listVM.CurrentObroLixViewModel.ObroLixItem.ObroLixClassCode != "Y";
        }
    }
    /// <summary>
    /// The binding context is set before InitializeComponent. Without a view model it is explicitly
    /// null.
    /// </summary>
    public PELTAVIARobotManager(PELTAVIARobotViewModel? viewModel = null)
    {
        if (viewModel != null)
        {
            _viewModel = viewModel;
            BindingContext = viewModel;
        }
        else
        {
            BindingContext = null;
        }
        
        
       
        InitializeComponent();

		HorizontalOptions = LayoutOptions.Fill;
		VerticalOptions = LayoutOptions.Fill;
        uploadprogGrid.IsVisible = false;
        busyIndicator.IsVisible = false;
        
    }
    /// <summary>
    /// Starts as true when the popup is built.
    /// </summary>
    public bool IsOpen { get; set; } = true;

}
