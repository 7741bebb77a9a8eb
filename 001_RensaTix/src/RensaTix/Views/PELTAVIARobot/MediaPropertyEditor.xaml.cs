/*
 * Shows a media property editor as a popup that returns true when saved and false when exited.
 * Opening it subscribes to view action messages on a channel keyed by its view model's hash code,
 * and closing it unsubscribes, so commands only reach it while it is open.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.Shapes;
using Plugin.Maui.Audio;
namespace RensaTix.Views.PELTAVIARobot;

public partial class MediaPropertyEditor : Popup<bool>
{
    public MediaPropertyEditor(MediaPropertyEditorViewModel viewmodel)
	{
		InitializeComponent();

		BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
	}
    /// <summary>
    /// popup 이 open되었을때 메세지리시버를 등록한다.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing any earlier subscription first keeps a second open from registering the same
        // token twice, which the messenger would reject.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The view model must send its messages with this same hash-code token, or the popup never
        // receives them.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString()??"", OnViewAction);
    }
    /// <summary>
    /// popup 이 close되었을때 메세지리시버를 해제한다.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
    /// <summary>
    /// 메세지 리시버
    /// </summary>
    /// <param name="recipient"></param>
    /// <param name="message"></param>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Any command parameter other than Save or ExitPage is ignored.
        switch (message.Value.CommandParam)
        {

            case "Save":
                try
                {
                    // 취소Task설정 5초
                    CancellationTokenSource source = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, source.Token);
                }
                catch (Exception ex)
                {
                    // A failed or timed-out close is only traced, so the popup may stay open.
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
            case "ExitPage":
                try
                {
                    // 취소Task설정 5초
                    CancellationTokenSource source = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, source.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
        }
    }
}
