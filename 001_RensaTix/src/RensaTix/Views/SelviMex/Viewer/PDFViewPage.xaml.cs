/*
 * Modal page that shows a PDF through its view model and reports to its opener whether the user
 * saved or left. While loaded, it listens on the default weak messenger for ViewActionMessage on a
 * token made from the view model's hash code. "Save" completes ResultTask with true and "ExitPage"
 * with false, then the page pops itself.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.SelviMex.Viewer;

public partial class PDFViewPage: ContentPage, IDisposable
{
    /// <summary>
    /// Continuations run asynchronously, so awaiting code does not run inline before the pop.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
    

    public Task<bool> ResultTask => _resultTcs.Task;

    public PDFViewPage(SelviMexPDFViewerViewModel viewmodel) 
    {
		InitializeComponent();        
		BindingContext = viewmodel;        
        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }

    void _Unloaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    void _Loaded(object? sender, EventArgs e)
    {
        // Clears any earlier registration, so a repeated Loaded does not register twice for the
        // same token.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<ViewActionMessage,string>(this, BindingContext.GetHashCode().ToString(), OnViewAction);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":                
                try
                {
                    // The result is set before popping, so ResultTask completes even if the pop
                    // throws. TrySetResult ignores any later message.
                    _resultTcs.TrySetResult(true);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                { }
                break;
            case "ExitPage":
                try
                {
                    _resultTcs.TrySetResult(false);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                { }
                break;
        }
    }

    public void Dispose()
    {
    }
}
