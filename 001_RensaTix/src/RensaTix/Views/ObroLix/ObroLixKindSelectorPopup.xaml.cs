/*
 * Shows a popup for choosing one of two kinds and returns the outcome as a bool. Bound buttons
 * call NavigateCommand, which records the chosen kind in Command and closes with true, or closes
 * with false on exit. While the popup is open it also listens for view-action messages that close
 * it the same way, registering on Opened and unregistering on Closed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixKindSelectorPopup : Popup<bool>
{
    /// <summary>
    /// Set just before closing with true; exit leaves it unchanged, so it stays empty unless a kind
    /// was chosen.
    /// </summary>
    public string Command { get; set; } = string.Empty;
    public ObroLixKindSelectorPopup()
    {
        InitializeComponent();
        InitPage();
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void InitPage()
    {
        // Each case closes with a five-second cancellation token, and any failure while closing is
        // swallowed so the command never throws.
        NavigateCommand = new Command<string>(async param =>
        {
            switch (param)
            {
                case "SelectObroLix":
                    // Close popup and return true directly (no messaging)
                    try
                    {
                        Command = "SelectObroLix";
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(true, cts.Token);
                    }
                    catch (Exception) { }
                    break;

                case "SelectSelviMex":
                    // Close popup and return true
                    try
                    {
                        Command = "SelectSelviMex";
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(true, cts.Token);
                    }
                    catch (Exception) { }
                    break;

                case "ExitPage":
                    try
                    {
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(false, cts.Token);
                    }
                    catch (Exception) { }
                    break;
            }
        }, arg => true);

        // The popup binds to itself, so NavigateCommand resolves on this instance.
        BindingContext = this;
    }

    public ICommand NavigateCommand { get; set; }

    private void Popup_Opened(object sender, EventArgs e)
    {
        // Clearing earlier registrations first keeps a reopened popup from registering twice.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Only messages sent with this token are received: the hash code of the binding context,
        // which is the popup itself, as a string.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void Popup_Closed(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>
    /// Save closes with true and ExitPage with false, other parameters are ignored, and close
    /// failures are written to the trace.
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                catch (Exception ex) { Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace); }
                break;

            case "ExitPage":
                try
                {
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                }
                catch (Exception ex) { Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace); }
                break;
        }
    }
}
