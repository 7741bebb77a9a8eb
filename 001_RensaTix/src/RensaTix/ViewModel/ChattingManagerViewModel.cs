/*
 * Reloads the chat item list half a second after a login-completed notification, but only when the
 * view model's logged-in flag is set.
 */
using RensaTix.Services;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    public partial class ChattingManagerViewModel : ObservableObject
    {
        /// <summary>
        /// Being async void, its caller cannot await the delayed reload.
        /// </summary>
        private async void ObjectSubscribe_OnLoggedInDone()
        {
            if(_isLoggedIn)
            {
                await Task.Delay(500);
                await LoadChattingItemList();
            }
        }

    }
}
