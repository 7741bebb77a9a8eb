/*
 * A MAUI page hosting a carousel that passes back-button presses, navigation query attributes and
 * scroll events to its SelviMexContentViewModel binding context. On load it registers with the
 * default weak messenger on a channel keyed by the binding context's hash code, then posts the
 * carousel's measured width and height to the view model. On unload it drops that registration.
 * Both constructors log XAML load failures instead of throwing.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexShortMediaContentManager : ContentPage, IQueryAttributable
{
    /// <summary>
    /// Continuations run asynchronously, so code awaiting ResultTask does not resume inline on the
    /// thread that completes it.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs =
        new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

    public bool BackButtonPressed()
    {
        if (BindingContext is SelviMexContentViewModel viewmodel)
        {
            viewmodel.BackButtonPressed();
        }
        // Returns true whatever the binding context is.
        return true;
    }
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {

        try
        {
            if (BindingContext is SelviMexContentViewModel viewmodel)
            {
                viewmodel.ApplyQueryAttributes(query);
            }
        }
        catch (Exception ex)
        {
            // Exceptions from the view model are written to trace output and the app log, and are
            // not rethrown.
            Trace.WriteLine($"{nameof(SelviMexShortMediaContentManager)} ApplyQueryAttributes Exception = {ex}");
            RensaTix.Helpers.LogHelper.CreateLogWithException(
                "Error",
                this.GetType().Name,
                ex);
        }
    }

    public Task<bool> ResultTask => _resultTcs.Task;

    public SelviMexShortMediaContentManager()
	{
        try
        {
            InitializeComponent();
        }
        catch (Exception ex)
        {
            // InitializeComponent 자체가 실패하는 경우
            RensaTix.Helpers.LogHelper.CreateLogWithException(
                "Error",
                this.GetType().Name,
                ex);
        }

        // These handlers are attached even when InitializeComponent has failed.
        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }
    public SelviMexShortMediaContentManager(SelviMexContentViewModel viewmodel)
    {

        try
        {
            InitializeComponent(); // XAML 파싱/리소스 연결

            BindingContext = viewmodel; // viewmodel 바인딩
        }
        catch (Exception ex)
        {
            // InitializeComponent 자체가 실패하는 경우
            RensaTix.Helpers.LogHelper.CreateLogWithException(
                "Error",
                this.GetType().Name,
                ex);
        }

        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }

    void _Unloaded(object? sender, EventArgs e)
    {
        // The token is recomputed from the current BindingContext, so it matches the load-time
        // registration only while the binding context is unchanged.
        WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "");
    }

    void _Loaded(object? sender, EventArgs e)
    {
        // Unregistering first keeps a repeated Loaded event from registering the same recipient
        // and token twice, which the messenger rejects with an exception.
        WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "");
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);

        Dispatcher.Dispatch(async () =>
        {
            if (BindingContext is SelviMexContentViewModel vm)
            {
                vm.CollectionViewWidth = carouselView.Width;
                vm.CollectionViewHeight = carouselView.Height;
            }
        });
    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        var content = message.Value;


    }

    void carouselView_Scrolled(object? sender, ItemsViewScrolledEventArgs e)
    {
        if (BindingContext is SelviMexContentViewModel viewmodel)
        {
            // IsDragging is read when the dispatched action runs, not when the event fired.
            Dispatcher.Dispatch(() => { viewmodel.ScrolledEvent(e, carouselView.IsDragging); });
        }
    }
    void carouselView_SizeChanged(object? sender, EventArgs e)
    {

    }

}
