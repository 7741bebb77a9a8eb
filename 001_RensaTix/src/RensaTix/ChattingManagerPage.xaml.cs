/*
 * Page that passes Shell navigation query values to its ChattingManagerViewModel and listens for
 * app-wide commands sent under the "GlobalMessage" token; a "LoadChattingManager" command makes
 * the view model reload its chat items.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;

namespace RensaTix;

public partial class ChattingManagerPage : ContentPage, IQueryAttributable
{
    private ShellShareData _shellsharedata=null;

    /// <summary>
    /// Forwards the query only when BindingContext is a ChattingManagerViewModel; otherwise nothing
    /// happens, and exceptions are traced instead of thrown.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            ChattingManagerViewModel _Model = this.BindingContext as ChattingManagerViewModel;

            if (_Model != null)
            {
                _Model.ApplyQueryAttributes(query);
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine("ChattingManagerPage ApplyQueryAttributes Exception = " + ex.Message);
        }
    }

    public ChattingManagerPage()
    {
        this.InitializeComponent();

        // The messenger holds this page weakly, so registration alone does not keep it alive.
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", OnGlobalMessageAction);

        Loaded += (s, e) =>
        {
            // Safe-area edges are applied after load, then the page is remeasured so layout picks
            // them up.
            this.Dispatcher.Dispatch(async () =>
            {
                this.SafeAreaEdges = new SafeAreaEdges(SafeAreaRegions.All);
                this.InvalidateMeasure();
            });
        };
        Unloaded += (s, e) =>
        {

        };
    }

    private async void OnGlobalMessageAction(object recipient, MessageData m)
    {
        // Handling moves to the main thread, where BindingContext is read.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            Trace.WriteLine(this.GetType().Name + " = " + m.Command);

            switch(m.Command)
            {
                case "LoginComplete":

                break;

                case "SilentLoginComplete":

                break;

                case "LoadChattingManager":

                await Task.Delay(100);

                ChattingManagerViewModel _chattingManagerViewModel = this.BindingContext as ChattingManagerViewModel;
                
                if (_chattingManagerViewModel != null)
                {
                    _chattingManagerViewModel.LoadChattingItems();
                }

                break;
            }
        });
    }
}
