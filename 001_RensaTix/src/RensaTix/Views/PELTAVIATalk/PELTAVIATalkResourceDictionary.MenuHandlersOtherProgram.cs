/*
 * Opens the graph view for a conversation item when its chart menu button is tapped. It reads the
 * item's view model from the button, stops speech playback, packs the question and asker into a
 * session access object with a new group id, and passes it to the route as escaped JSON.
 */
using CommunityToolkit.Maui.Media;
using System.Reflection.PortableExecutable;
using System.Security;
using System.Text.Json;
using LandariaUtilidades;
using YoutubeExplode.Video;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
    bool ValideConversationID()
    {
        return true;
    }

    void MenuGraficos_Clicked(object? sender, System.EventArgs e)
    {
        // Senders that are not image buttons are ignored.
        if (sender is ImageButton btn)
        {
            try
            {
                // Busca la conversación asociada a este botón
                if (btn.BindingContext is not PELTAVIATalkViewItemViewModel conversation)
                {
                    _ = App.Current.MainPage.DisplayAlert(
                        "MenuGraficos_Clicked",
                        "No se encontró la conversación asociada al botón.",
                        "Ok");
                    return;
                }

                // Clears the page's played flag before stopping speech.
                _mpPage.reproducido = false;
                StopSpeach();

                // A new GUID in "n" format (32 hex digits, no hyphens) gives each navigation its
                // own group; a null message becomes an empty question.
                var access = new WebPubSubHelper.GroupSessionAccess
                {
                    GroupId = Guid.NewGuid().ToString("n"),
                    Question = conversation.ChatMessageText?? "",
                    Questioner = conversation.UserName,
                    QuestionerCode = conversation.ObroLixCode,
                    CustomerNumber = AppSettings.GridValue
                };

                // Serializa SOLO ese access y navega
                _ = Shell.Current.GoToAsync("PELTAVIAVizGraphView?message=" + Uri.EscapeDataString(JsonSerializer.Serialize(access)));
            }
            catch (Exception ex)
            {
                // Errors are shown in an alert that is not awaited.
                _ = App.Current.MainPage.DisplayAlert(
                    "MenuGraficos_Clicked",
                    ex.Message,
                    "Ok");
            }
        }
    }

    async void MenuClient_Clicked(System.Object sender, System.EventArgs e)
    {

    }
}
