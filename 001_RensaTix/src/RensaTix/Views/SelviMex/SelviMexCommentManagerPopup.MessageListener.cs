/*
 * Resets the comment view model's chat input height to zero on the main thread when a page message
 * reports that the soft keyboard was hidden.
 */
using CommunityToolkit.Maui.Views;
using RensaTix.Services;
using Microsoft.Maui.Controls;
using RensaTix.ViewModel;
using Syncfusion.Maui.Core.Carousel;
using Microsoft.Maui;

namespace RensaTix.Views.SelviMex;



public partial class SelviMexCommentManagerPopup : Popup<bool>
{
  
    void SelviMexPageMessageListener(object r, MessageData m)
    {
        // Posting to the main thread lets the handler touch the binding context whatever thread
        // raised the message.
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            System.Diagnostics.Trace.WriteLine(this.GetType().Name + " = " + m.Command);
         
            if (m.Command == "UpdateSoftKeybordEvent")
            {
                // The cast gives null for any other payload type, which is then ignored.
                var keyboardEvent = m.Data as KeyboardVisibilityChangedEventArgs;
                if (keyboardEvent is not null)
                {
                    Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // A visible keyboard leaves the height unchanged, and a non-matching
                        // binding context skips the assignment.
                        if (!keyboardEvent.IsVisible)
                        {
                            (this.BindingContext as SelviMexCommentViewModel)?.ChatSendInputModeHeight = 0;
                        }
                    });
                }
                      

                
            }



        });
    }
}
