/*
 * Lets a caller await the YouTube search result picked on this modal page. The constructor binds
 * the injected view model and hooks load and unload. On load the page listens for view-action
 * messages on a channel keyed by the view model's hash code, and it stops listening on unload. A
 * "Save" action completes ResultTask with the message data, "ExitPage" completes it with null, and
 * both then close the modal.
 */
#region Namespaces
using System;
using System.Diagnostics;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;
using YoutubeExplode.Search;

using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

#endregion


namespace RensaTix.Views.SelviMexEditor;

public partial class YoutubeVideoSelector : ContentPage, IDisposable
{
    public void Dispose()
    {
        GC.Collect();
    }
    /// <summary>
    /// Asynchronous continuations keep a caller awaiting ResultTask from resuming inside the
    /// message handler before PopModalAsync runs.
    /// </summary>
    private readonly TaskCompletionSource<VideoSearchResult> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public Task<VideoSearchResult> ResultTask => _resultTcs.Task;
    
    public YoutubeVideoSelector(YoutubeVideoSelectorViewModel viewmodel)
    {
        try
        {
            InitializeComponent();
            BindingContext = viewmodel;
            Loaded += _Loaded;
            Unloaded += _Unloaded;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"YoutubeVideoSelector Construtor Exception : {ex.Message}{ex.InnerException?.Message}{ex.StackTrace}");
        }
    }

    
    private void _Unloaded(object sender, EventArgs e)
    {
        // Dropping the subscription here stops messages from reaching the page once it is off
        // screen.
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object sender, EventArgs e)
    {
        // Clearing first prevents a duplicate registration if Loaded fires more than once; the
        // token must match the one the view model sends with.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (BindingContext?.GetHashCode().ToString() ?? ""), OnViewAction);
    }


    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        var value = message.Value;
        var commandParam = value.CommandParam;
        switch (commandParam)
        {
            // TrySetResult keeps only the first completion, so later actions are ignored; data
            // that is not a VideoSearchResult yields null, the same as cancelling.
            case "Save":
                try
                {
                    // Complete the task with the selected value
                    _resultTcs.TrySetResult(value.Data as VideoSearchResult);
                    await Navigation.PopModalAsync();
                }
                catch (Exception) {}
                break;
            
            case "ExitPage":
                try
                {
                    // Cancelled — complete with null
                    _resultTcs.TrySetResult(null);
                    await Navigation.PopModalAsync();
                }
                catch (Exception) {}
                break;
        }
    }
}
