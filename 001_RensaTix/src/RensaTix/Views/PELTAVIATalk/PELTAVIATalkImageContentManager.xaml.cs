/*
 * A modal page that listens for view-action messages while loaded and closes itself on a save or
 * exit request. Messages are matched by a token made from the binding context's hash code, so only
 * senders using that token reach it.
 */
using RensaTix.Models;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Toolkit.BottomSheet;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkImageContentManager : ContentPage
{

    public void Dispose()
    {
        GC.Collect();
    }
    public PELTAVIATalkImageContentManager(PELTAVIATalkImageContentManagerViewModel viewmodel)
	{
		InitializeComponent();
		BindingContext = viewmodel;
		Loaded += _Loaded;
		Unloaded += _Unloaded;
	}

    private void _Loaded(object? sender, EventArgs e)
    {
        // Clearing first stops a repeated Loaded event from registering the same token twice,
        // which the messenger rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // With no binding context the token falls back to an empty string.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void _Unloaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                await Navigation.PopModalAsync();
                break;
            case "ExitPage":
                // Unlike Save, ExitPage ignores any exception from popping, such as when no modal
                // page is on the stack.
                try
                {
                    await Navigation.PopModalAsync();
                }
                catch (Exception )
                {
                }
                break;
        }
    }
}
