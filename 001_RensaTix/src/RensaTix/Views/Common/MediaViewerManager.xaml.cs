/*
 * Hosts a media player page whose playback element is handed to a MediaViewerManagerViewModel, to
 * which it also forwards navigation query data and back-button presses. The view model is injected
 * through the constructor and used as the binding context. Page lifecycle events hand the view
 * model the player, pause playback on disappearing, and register or drop a messenger subscription
 * keyed to that view model.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.Common;

public partial class MediaViewerManager : ContentPage, IQueryAttributable
{
    private ShellShareData _shellsharedata;

    /// <summary>
    /// Returns true in both branches, whether or not the binding context is the expected view
    /// model.
    /// </summary>
    public bool BackButtonPressed()
    {
        if(this.BindingContext is MediaViewerManagerViewModel viewmodel)
        {
            viewmodel.BackButtonPressed();
            return true;
        }
        return true;
    }

    /// <summary>
    /// Any exception from the view model's handling is written to the trace and not rethrown.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (this.BindingContext is MediaViewerManagerViewModel viewmodel)
            {
                viewmodel.ApplyQueryAttributes(query);

            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + ex.Message);
        }
    }
    public MediaViewerManager(MediaViewerManagerViewModel viewmodel)
    {
        //***************************************************
        //Builds the page
        //***************************************************
        InitializeComponent();
        this.BindingContext = viewmodel;
        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
        this.Appearing += _Appearing;
        this.Disappearing += _Disappearing;
       

    }
    private void _Disappearing(object sender, EventArgs e)
    {
        if (BindingContext is MediaViewerManagerViewModel viewmodel)
        {
            // The view model's type is checked, but the page's own element is paused directly.
            mediaElement.Pause();
        }
    }
    private void _Appearing(object sender, EventArgs e)
    {
        // Queued on the dispatcher, so the assignment runs after the current event handling
        // completes.
        this.Dispatcher.Dispatch(() => {
            if (BindingContext is MediaViewerManagerViewModel viewmodel)
            {
                viewmodel.CurrentMediaElement = this.mediaElement;
            }
        });
    }

    private void _Unloaded(object? sender, EventArgs? e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object sender, EventArgs e)
    {
        // Clearing first keeps a repeated Loaded from registering a second handler for the same
        // message type and token.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the binding context's hash code as text, or empty when there is no binding
        // context; only messages sent with that token arrive here.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);

        if (BindingContext is MediaViewerManagerViewModel viewmodel)
        {
            viewmodel.CurrentMediaElement = this.mediaElement;
        }

    }
    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        string commandName = message.Value.CommandParam;
        // Chooses the action by the command string carried in the message.
        switch (commandName)
        {
            case "Save":


                break;
            case "ExitPage":
                break;
        }


    }
}
