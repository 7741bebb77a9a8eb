/*
 * Hosts a chat popup that its view model drives through messenger messages and whose outcome is
 * reported through ResultTask. Each time the popup opens it registers two listeners: view-model
 * commands on a channel keyed by the view model's hash code, and app-wide messages on the
 * "GlobalMessage" channel. Both are removed on close or by ReleaseManagedResources. View-model
 * commands move focus and the keyboard, scroll the chat list, or finish the popup. The caller
 * awaits ResultTask, which completes with true for "Save" and false for "ExitPage".
 */
using RensaTix.Helpers;
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using HtmlAgilityPack;
using System.Diagnostics;
using X.Web.MetaExtractor;
using static System.Net.Mime.MediaTypeNames;

namespace RensaTix.Views.PELTAVIATalk;

public partial class SelviMexChatManagerPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
    /// <summary>
    /// RunContinuationsAsynchronously keeps code awaiting ResultTask from running inline inside the
    /// message handler that completes it, before CloseAsync is reached.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    public Task<bool> ResultTask => _resultTcs.Task;
    public SelviMexChatManagerPopup(RensaTixChatViewModel viewmodel)
    {
        // A failure here is only logged, so the Opened and Closed handlers below are still
        // attached even if the view model was not set.
        try
        {
            InitializeComponent();
			
            BindingContext = viewmodel;
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", this.GetType().Name, ex);
        }
        // закрытие попапа
		Closed += Popup_Closed;
		// отрытие попапа
		Opened += Popup_Opened;
    }
	private void Popup_Closed(object sender, EventArgs e)
	{
        // Исключаем слушателя указанного типа
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
	private void Popup_Opened(object sender, EventArgs e)
	{
        // Исключаем слушателя указанного типа
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Слушатель сообщений вью-модели
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", (object? recipient, ViewActionMessage? message) => OnViewAction(recipient, message));
        // Слушатель глобальных сообщений
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", (object? recipient, MessageData? m) => OnGlobalMessageAction(recipient, m));
    }
	private async void OnGlobalMessageAction(object recipient, MessageData m)
	{
		// Messages may arrive on any thread, so the switch runs on the main thread because it
		// touches the bound view model.
		MainThread.BeginInvokeOnMainThread(async () =>
		{
            Trace.WriteLine($"{this.GetType().Name} = {m.Command}");
			switch (m.Command)
			{
				case "UpdateSoftKeybordEvent":
                    var evetdata = m.Data as KeyboardVisibilityChangedEventArgs;
                    if (evetdata != null)
                    {   // Обновление высоты панели ввода при скрытии клавиатуры
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (BindingContext is RensaTixChatViewModel viewModel && viewModel != null)
                            {
                                // Only the hide event is handled: IsVisible false sets
                                // ChatSendInputModeHeight to 0, while a show event leaves the
                                // height unchanged.
                                if (!evetdata.IsVisible)
                                {
                                    viewModel.ChatSendInputModeHeight = 0;
                                }
                            }
                        });
                    }
                    break;
				default:
					break;
			}
        });
	}
	
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        CommandParamData? msg = message.Value;
        Trace.WriteLine($"{this.GetType().Name} - OnViewAction CommandParam={msg.CommandParam}, CommandSubParam={msg.CommandSubParam}, CommandParamOption={msg.CommandParamOption}");
        switch (msg.CommandParam)
        {
            case "ClearInputMode":
                {
                    // Убрать выделение текста в Editor прерадить фокус
                    if (editMessage.IsFocused)
                        editMessage.Unfocus();
                    // Скрыть клавиша
                    if (KeyboardExtensions.IsSoftKeyboardShowing(editMessage))
                        await KeyboardExtensions.HideKeyboardAsync(editMessage);
                    break;
                }
            case "ScrollTo":
                {
                    try
                    {
                        // CommandParamOption carries the Guid of the chat item to bring into view,
                        // and an unknown Guid scrolls nothing.
                        if ((BindingContext is RensaTixChatViewModel viewModel && viewModel != null) && !string.IsNullOrEmpty(msg.CommandParamOption))
                        {
                            var item = viewModel.TalkDataItemViewList
                                .FirstOrDefault(x => x.Guid == msg.CommandParamOption);
                            if (item != null)
                            {
                                Trace.WriteLine($"{this.GetType().Name} - ScrollTo CommandParam={item.Guid}");
                                // Scrolling is animated only when CommandSubParam is exactly
                                // "Animated"; any other value jumps straight to the item.
                                obrolixChatPanel.ScrollTo(item, null, ScrollToPosition.MakeVisible, msg.CommandSubParam == "Animated" ? true : false);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.CreateLogWithException("Error", this.GetType().Name, ex);
                    }
                    break;
                }
            case "ScrollToEnd":
                {
                    if (BindingContext is RensaTixChatViewModel viewModel && viewModel != null)
                    {
                        // Brings the last item of TalkDataItemViewList into view, aligned with the
                        // end of the list.
                        obrolixChatPanel.ScrollTo(viewModel.TalkDataItemViewList.LastOrDefault(), null, ScrollToPosition.End, msg.CommandSubParam == "Animated" ? true : false);
                    }
                    break;
                }
            case "Save":
                {
                    // TrySetResult lets only the first of Save or ExitPage decide ResultTask, and
                    // a later one leaves it unchanged. The popup's own result is false in both
                    // cases, so callers read the outcome from ResultTask.
                    try
                    {
                        // Передаём результат в основную вью-модель
                        _resultTcs.TrySetResult(true);
                        // The token cancels the close after five seconds. That cancellation, like
                        // any other failure here, is caught and ignored, and by then ResultTask is
                        // already set.
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5)); // тайм‑аут 5 секунд
                        await CloseAsync(false, cts.Token);
                    }
                    catch (Exception ex)
                    {
                    }
                    break;
                }
            case "ExitPage":
                {
                    try
                    {
                        // Передаём результат в основную вью-модель
                        _resultTcs.TrySetResult(false);
                        // Same sequence as Save, but ResultTask completes with false.
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5)); // тайм‑аут 5 секунд
                        await CloseAsync(false, cts.Token);
                    }
                    catch (Exception ex)
                    {
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Called by the story page when it lets the popup go: drops the popup's messenger
    /// registrations and event handlers and its view model (the page disposes the view model).
    /// </summary>
    public void ReleaseManagedResources()
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Detaching Opened stops a later open from registering the listeners again.
        Closed -= Popup_Closed;
        Opened -= Popup_Opened;
        BindingContext = null;
    }
}
