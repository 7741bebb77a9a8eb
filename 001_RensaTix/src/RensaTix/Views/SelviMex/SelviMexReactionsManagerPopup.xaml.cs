/*
 * Shows a popup that reports a bool result, driven by ViewActionMessage commands sent through the
 * default WeakReferenceMessenger. The popup listens only between its Opened and Closed events: it
 * registers for messages when opened and drops all registrations when closed. A "Save" command
 * closes it with true and an "ExitPage" command closes it with false.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Views;
using RensaTix.ViewModel;
using System.Diagnostics;
using System;
using System.CodeDom.Compiler;
using System.Threading;

using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;

using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexReactionsManagerPopup : Popup<bool>
{
    public SelviMexReactionsManagerPopup(SelviMexReactionViewModel videmodel)
    {
        InitializeComponent();
        BindingContext = videmodel;

        // The handlers are wired here, but message registration waits for Opened, so commands sent
        // before the popup is shown are not received.
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }
    void Popup_Opened(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.Register<ViewActionMessage>(this, OnViewAction);

        Dispatcher.Dispatch(async () =>
        {

        });
    }
    void Popup_Closed(object sender, EventArgs e)
    {
        // Removes every registration held by this instance, so a closed popup no longer reacts to
        // later messages.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        MainThread.BeginInvokeOnMainThread(() =>
        {

        });
    }
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Only "Save" and "ExitPage" act; any other CommandParam value falls through and does
        // nothing.
        switch (message.Value.CommandParam)
        {
            case "Save":
                {
                    try
                    {
                        // If the close does not finish within 5 seconds, the token cancels it and
                        // the resulting exception is logged by the catch below.
                        var closeCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await this.CloseAsync(result: true, closeCts.Token); //async call with timeout
                        return;
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                    }

                    break;
                }
            case "ExitPage":
                {
                    try
                    {
                        var closeCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        // Follows the same path as Save, but the popup's result is false.
                        await this.CloseAsync(result: false, closeCts.Token); //async call with timeout
                        return;
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                    }

                    break;
                }
        }
    }
}
