/*
 * Modal page that reports through ResultTask whether the user chose Save (true) or ExitPage
 * (false), then pops itself. While loaded it listens for ViewActionMessage on the default
 * messenger, using the binding context's hash code as the token, so only messages sent with that
 * token reach it.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Toolkit.Carousel;
using Syncfusion.Maui.Toolkit.Picker;

namespace RensaTix.Views.SelviMex.Viewer;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ImageViewPage : ContentPage, IDisposable
{
    public void Dispose()
    {
        GC.Collect();
    }

    /// <summary>
    /// RunContinuationsAsynchronously keeps callers awaiting ResultTask from running inline inside
    /// TrySetResult, before PopModalAsync starts.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public ImageViewPage(SelviMexImageViewerViewModel viewmodel)
    {
        InitializeComponent();

        this.BindingContext = viewmodel;

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    public Task<bool> ResultTask => _resultTcs.Task;

    private void _Unloaded(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object sender, EventArgs e)
    {
        // Unregistering first avoids a second registration if Loaded fires again for the same
        // page.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext.GetHashCode().ToString(), OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {

        switch (message.Value.CommandParam)
        {
            case "Save":
            {
                try
                {
                    // TrySetResult keeps only the first result, so a later Save or ExitPage
                    // message leaves the awaited value unchanged.
                    _resultTcs.TrySetResult(true);
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {
                }
            }
            break;

            case "ExitPage":
            {
                try
                {
                    _resultTcs.TrySetResult(false);
                    await Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {
                }
            }
            break;
        }
    }

}
