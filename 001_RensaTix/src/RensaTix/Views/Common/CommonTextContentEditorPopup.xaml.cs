/*
 * Shows a popup over a view model and closes it with a true result when the view model sends a
 * "Save" action and false for "ExitPage". On each open it subscribes to ViewActionMessage using
 * the view model's hash code as the token, and it drops every subscription when the popup closes.
 */
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;
using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

public partial class CommonTextContentEditorPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
	public CommonTextContentEditorPopup(CommonTextContentEditorPopupViewModel viewmodel)
	{
		InitializeComponent();

		BindingContext = viewmodel;

        Closed += Popup_Closed;
        Opened += Popup_Opened;



    }

    /// <summary>
    /// Clearing first stops a popup that is opened again from holding two registrations for the
    /// same token.
    /// </summary>
    private void Popup_Opened(object? sender, EventArgs e)
    {
        // 구독 해지
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // ViewModel의 GetHashCode() 값을 사용하여 구독
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (BindingContext.GetHashCode()).ToString(), OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        // 구독 해지
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }


    /// <summary>
    /// Any other CommandParam value is ignored.
    /// </summary>
    async void OnViewAction(object recipient, ViewActionMessage message)
    {

        if (message.Value.CommandParam == "Save")
        {

            try
            {
                // If closing takes longer than five seconds the token cancels it, and the
                // resulting exception is only traced.
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));

                await CloseAsync(true, cts.Token);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
            }

        }

        else if (message.Value.CommandParam == "ExitPage")
        {

            try
            {
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));

                await CloseAsync(false, cts.Token);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
            }

        }
    }
}
