/*
 * A modal page that completes a task with a result when a view-action message aimed at its binding
 * context arrives. While loaded it listens on the shared messenger, using the binding context's
 * hash code as the channel token. "Save" yields status OK and "ExitPage" yields Cancel, and either
 * one pops the page off the modal stack. Callers push the page and await ResultTask.
 */
namespace RensaTix.Views.Common;

using CommunityToolkit.Mvvm.Messaging;
using HtmlAgilityPack;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Toolkit.BottomSheet;
using System;
using System.Threading.Tasks;

/// <summary>
/// Content page that closes itself and reports a result
/// when the message from the ViewModel is received.
/// </summary>
public partial class FileBoxManager : ContentPage
{

    /// <summary>
    /// Continuations run asynchronously, so an awaiting caller does not resume inside the message
    /// handler before the pop starts.
    /// </summary>
    private readonly TaskCompletionSource<CommonReturnResult> _resultTcs
       = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public Task<CommonReturnResult> ResultTask => _resultTcs.Task;

    public FileBoxManager()
    {
        InitializeComponent();

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;

    }

    private void _Loaded(object sender, EventArgs e)
    {
        // Clearing first stops a repeated Loaded from registering twice for the same message type
        // and token, which the messenger would reject.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            BindingContext?.GetHashCode().ToString() ?? "",
            OnViewAction);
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

                try
                {
                    var result = new CommonReturnResult
                    {
                        Status = "OK",
                        Command = "Save"
                    };

                    // TrySetResult ignores any later completion, so the first command received
                    // decides the result. Errors from the pop are swallowed.
                    _resultTcs.TrySetResult(result);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }

                break;

            case "ExitPage":

                try
                {
                    var result = new CommonReturnResult
                    {
                        Status = "Cancel",
                        Command = "ExitPage"
                    };

                    _resultTcs.TrySetResult(result);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }


                break;

        }
    }





}
