using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// XAML View for PELTAVIA Book Gallery Manager
/// </summary>
public partial class PELTAVIASocialBookManager : ContentPage, IQueryAttributable
{
    private ShellShareData? _shellsharedata;

    /// <summary>
    /// Guard that ensures the result is delivered exactly once, whether or not
    /// the modal finished normally or was cancelled.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs =
        new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Awaiting this task blocks until the modal is dismissed.
    /// Result is <c>true</c> if the user did successfully create/update, <c>false</c> if they cancelled/backed out.
    /// </summary>
    public Task<bool> ResultTask => _resultTcs.Task;

    /// <summary>
    /// Manage the Back Button behavior
    /// </summary>
    public bool BackButtonPressed()
    {
        // True is returned either way, so the back press is always marked as handled and the view
        // model decides what happens.
        if (this.BindingContext is PELTAVIASocialBookManagerViewModel viewmodel)
        {
            viewmodel.BackButtonPressed();
            return true;
        }
        return true;
    }

public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (BindingContext is PELTAVIASocialBookManagerViewModel viewmodel)
            {
                viewmodel.ApplyQueryAttributes(query);
            }
        }
        catch (Exception e)
        {
            System.Diagnostics.Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + e.Message);
        }
    }

    /// <summary>
    /// Default constructor
    /// </summary>
    public PELTAVIASocialBookManager()
    {
        InitializeComponent();
        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    /// <summary>
    /// Constructor with ViewModel
    /// </summary>
    public PELTAVIASocialBookManager(PELTAVIASocialBookManagerViewModel viewmodel)
    {
        InitializeComponent();
        this.BindingContext = viewmodel;

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    /// <summary>
    /// Handles page Unloaded event
    /// </summary>
    void _Unloaded(object? sender, EventArgs e)
    {
        // The token has to match the one used in _Loaded, so the binding context must not change
        // while the page is loaded.
        WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, this.BindingContext.GetHashCode().ToString() ?? "");
    }

    /// <summary>
    /// Handles page Loaded event
    /// </summary>
    void _Loaded(object? sender, EventArgs e)
    {
        // Unregistering first keeps a second Loaded event from registering this page twice under
        // the same token. The token comes from the binding context's hash code, so only messages
        // sent with that context's token reach this page.
        WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, this.BindingContext.GetHashCode().ToString() ?? "");
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext.GetHashCode().ToString() ?? "", OnViewAction);

        if (BindingContext is PELTAVIASocialBookManagerViewModel viewmodel)
        {
            // The dispatch puts the size read after the current layout pass; read straight away,
            // Width and Height can still be -1.
            this.Dispatcher.Dispatch(() =>
            {
                viewmodel.CollectionViewWidth = this.collectionMainView.Width;
                viewmodel.CollectionViewHeight = this.collectionMainView.Height;
            });
        }
    }

    /// <summary>
    /// Event handler for view actions
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    // Delivers true to the awaiting caller
                    _resultTcs.TrySetResult(true);
                    // The result is set before the pop, so the caller gets it even if the pop
                    // throws.
                    await Navigation.PopModalAsync();
                }
                catch (Exception) { }
                break;

            case "ExitPage":
                try
                {
                    // Delivers false: user cancelled
                    _resultTcs.TrySetResult(false);
                    await Navigation.PopModalAsync();
                }
                catch (Exception) { }
                break;
        }
    }

    /// <summary>
    /// Handles collection view scroll event
    /// </summary>
    private void collectionMainView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        if (BindingContext is PELTAVIASocialBookManagerViewModel viewmodel)
        {
            // The scroll data is passed on later through the dispatcher, not handled inside the
            // scroll callback.
            this.Dispatcher.Dispatch(() =>
            {
                viewmodel.ScrolledEvent(e);
            });
        }
    }
}
