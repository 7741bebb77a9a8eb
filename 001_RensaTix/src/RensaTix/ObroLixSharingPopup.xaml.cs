/*
 * Shows a sharing popup that returns true when the user selects and false when they exit. While it
 * is open, it listens on the weak-reference messenger for view-action messages whose token is the
 * hash code of its binding context. It saves the badge grid as an image and passes the file path
 * to the view model. Opening subscribes, and closing unsubscribes.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Core;
using DravaRen.Helpers;
using RensaTix.ViewModel;

using System.Diagnostics;

namespace RensaTix;

public partial class ObroLixSharingPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
    public ObroLixSharingPopup()
    {
        InitializeComponent();
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    /// <summary>
    /// The binding context set here supplies the messenger token that is computed later, when the
    /// popup opens.
    /// </summary>
    public ObroLixSharingPopup(ObroLixSharingViewModel viewmodel)
	{
		InitializeComponent();
		BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    void Popup_Opened(object sender, EventArgs e)
    {
        // The messenger rejects a second registration of the same recipient, message type and
        // token, so clearing first lets the popup be reopened.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
    }
    void Popup_Closed(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    async void OnViewAction(Object recipient, ViewActionMessage message)
    {
        // Command parameters other than these three are ignored.
        switch (message.Value.CommandParam)
        {
            case "SavePhoto":
                try
                {
                    // On failure the exception is traced and the view model keeps its previous
                    // photo path.
                    string fileName = await Utility.SaveContentViewAsImageAsync(qnBadgeGrid);
                    // The path reaches the view model only when the binding context is a sharing
                    // view model.
                    if (BindingContext is ObroLixSharingViewModel vm)
                    {
                        vm.SetPhotoFilePath(fileName);
                    }
                }
                catch (Exception excp)
                {
                    Trace.WriteLine(excp.Message + excp.InnerException?.Message + " " + excp.StackTrace);
                }
                break;


            case "Select":
                {
                    try
                    {
                        // If closing has not finished within 5 seconds, the token cancels it and
                        // the resulting exception is traced below.
                        var closeCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await this.CloseAsync(true, closeCts.Token);

                    }
                    catch (Exception excp)
                    {
                        Trace.WriteLine(excp.Message + excp.InnerException?.Message + " " + excp.StackTrace);
                    }
                }
                break;

            case "ExitPage":
                {
                    try
                    {
                        var closeCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await this.CloseAsync(false, closeCts.Token);
                    }
                    catch (Exception excp)
                    {
                        Trace.WriteLine(excp.Message + excp.InnerException?.Message + " " + excp.StackTrace);
                    }
                }
                break;
        }
    }
}
