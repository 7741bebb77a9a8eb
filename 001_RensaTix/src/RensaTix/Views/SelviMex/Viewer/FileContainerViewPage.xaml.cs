/*
 * Hosts a viewer view model as a modal page and reports through ResultTask how the page was
 * closed. While loaded, it listens for view-action messages sent on a channel keyed by the view
 * model's hash code. A "Save" message completes the task with true and an "ExitPage" message
 * completes it with false, and either one then pops the modal.
 */
using System.Threading.Tasks;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Toolkit.BottomSheet;

namespace RensaTix.Views.SelviMex.Viewer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileContainerViewPage : ContentPage, IDisposable
    {
        /// <summary>
        /// RunContinuationsAsynchronously stops code awaiting ResultTask from running inline inside
        /// TrySetResult, ahead of the PopModalAsync call.
        /// </summary>
        private readonly TaskCompletionSource<bool> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public Task<bool> ResultTask => _resultTcs.Task;
        public FileContainerViewPage(SelviMexFileViewerViewModel viewmodel)
        {
            InitializeComponent();
            BindingContext = viewmodel;
            Loaded += _Loaded;
            Unloaded += _Unloaded;
        }

        public void Dispose()
        {
            GC.Collect();
        }
        private void _Unloaded(object? sender, EventArgs e)
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }
        private void _Loaded(object? sender, EventArgs e)
        {
            // Clearing registrations first avoids a duplicate registration for this recipient and
            // token when Loaded fires more than once.
            WeakReferenceMessenger.Default.UnregisterAll(this);
            // The token is the view model's hash code as a string, so only senders that use the
            // same string reach this page.
            WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString(), (object recipient, ViewActionMessage message) =>
           {
               OnViewAction(recipient, message);
           });
        }
        private async void OnViewAction(object recipient, ViewActionMessage message)
        {
            switch (message.Value.CommandParam)
            {                
                case "Save":
                    {
                        // TrySetResult lets only the first Save or ExitPage set the result, and
                        // later messages leave it unchanged.
                        try
                        {
                            // Set result and dismiss modal
                            _resultTcs.TrySetResult(true);                            
                            await Navigation.PopModalAsync();
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    }
                case "ExitPage":
                    {
                        try
                        {
                            // Set result and dismiss modal
                            _resultTcs.TrySetResult(false);
                            await Navigation.PopModalAsync();
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    }

                // Any other CommandParam is ignored.
                default:
                    {
                        break;
                    }
            }            
        }
    }
}
