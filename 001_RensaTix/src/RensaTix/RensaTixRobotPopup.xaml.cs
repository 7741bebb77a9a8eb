/*
 * Shows a popup bound to a robot view model that yields a bool result, and takes its commands as
 * view action messages from the weak reference messenger rather than direct calls. On open it
 * registers under a token made from the binding context's hash code string, so only messages sent
 * with that token reach it, and on close it unregisters. "SavePhoto" renders the badge grid to an
 * image file and hands the path to the view model, while "Select" and "ExitPage" close the popup
 * with true or false.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;

namespace RensaTix;

public partial class RensaTixRobotPopup : Popup<bool>
{
    public RensaTixRobotPopup()
	{
		this.InitializeComponent();
        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }

    public RensaTixRobotPopup(ViewModel.RensaTixRobotViewModel viewmodel)
    {
        this.InitializeComponent();
        this.BindingContext = viewmodel;
        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first keeps a repeated open from registering the same recipient and token
        // twice, which the messenger rejects with an exception.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        // Stops a closed popup from still handling messages sent with its view model's token.
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>
    /// Each case catches its own exceptions and only traces them, since an async void handler has
    /// no caller to receive them.
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "SavePhoto":
                {
                    try
                    {
                        string photoFilePath = await Utility.SaveContentViewAsImageAsync(qnBadgeGrid);
                        if (BindingContext is ViewModel.RensaTixRobotViewModel viewmodel)
                        {
                            // The path reaches the view model only when the binding context is the
                            // robot view model type; otherwise the saved image is left
                            // unreferenced.
                            viewmodel.SetPhotoFilePath(photoFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                    }
                }
                break;
            case "Select":
                {
                    try
                    {
                        // The five-second token bounds the close; a timeout cancellation falls
                        // into the catch and is only traced.
                        var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(true, tokenSource.Token);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                    }
                }
                break;
            case "ExitPage":
                {
                    try
                    {
                        var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        // Closing with false gives the caller a result distinct from the true
                        // returned by "Select".
                        await CloseAsync(false, tokenSource.Token);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                    }
                }
                break;
        }
    }
}
