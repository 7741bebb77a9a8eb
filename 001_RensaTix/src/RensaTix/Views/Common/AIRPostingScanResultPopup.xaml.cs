/*
 * Shows a popup bound to a scan-result view model and closes it with a true or false result when
 * that view model signals through a message. Opening registers for ViewActionMessage on a channel
 * keyed by the binding context's hash code, and closing drops that registration. Size changes of
 * the collection view are copied to the view model.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;

namespace RensaTix.Views.Common;

public partial class AIRPostingScanResultPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
    public AIRPostingScanResultPopup()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Only this constructor hooks Opened and Closed; a popup built with the parameterless one
    /// never listens for messages.
    /// </summary>
    public AIRPostingScanResultPopup(AIRPostingScanResultViewModel viewmodel) : this()
    {
        BindingContext = viewmodel;
        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first keeps a repeated Opened from registering twice, which the messenger
        // rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Senders must use the same token: the context's hash code as text, or an empty string
        // when there is no context.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "SelectionComplete":
                try
                {
                    // If closing takes over five seconds the token cancels it, and the exception
                    // is only traced.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(true, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;

            case "ExitPage":
                try
                {
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await this.CloseAsync(false, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
        }
    }

    void obroLixCollectionView_SizeChanged(object sender, EventArgs e)
    {
        var viewmodel = this.BindingContext as AIRPostingScanResultViewModel;
        if (viewmodel != null)
        {
            viewmodel.ViewHeight = obroLixCollectionView.Height;
            viewmodel.ViewWidth = obroLixCollectionView.Width;
        }
    }
}
