/*
 * Handles commands raised by items in the main page's item list and rebuilds the filtered list
 * that the page shows. HandleObjetItemCommand runs on the main thread. It marks items in
 * MyObjetItems as selected, then either sets the menu flags and the selected code, or builds a
 * ShellShareData and passes it to ApplyQueryAttributes. ChipSelectionChangedAsync turns the chosen
 * chip into three flags, one per item kind, and calls UpdateFilteredData. UpdateFilteredData
 * copies the items whose kind is switched on from MyObjetItems into FilteredMyObjetItems. Both
 * paths share MyObjetItems, the checked flags and the menu visibility and friend-action
 * properties.
 */
using Azure;
using Azure.Data.Tables;
using RensaTix.Helpers;
using RensaTix.Model;
using RensaTix.Services;
using RensaTix.Views.PELTAVIATalk;
using CommunityToolkit.Maui.ApplicationModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.ApplicationModel;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.TableDataEntity;
using Plugin.Maui.Audio;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.Toolkit.BottomSheet;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace RensaTix.ViewModel
{
    public partial class ObroLixMainPageViewModel : ObservableObject
    {
        /// <summary>
        /// A param that is not a CommandParamData, or a CommandParam that matches no case, does
        /// nothing. All work is queued with BeginInvokeOnMainThread, so the caller returns before
        /// any selection or menu property changes, and item and property updates happen on the UI
        /// thread.
        /// </summary>
        private void HandleObjetItemCommand(object param)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (param is CommandParamData data)
                {
                    switch (data.CommandParam)
                    {
                        case "LongPressSelect":
                            // Keeps at most one item selected. If no Guid matches, nothing is
                            // selected, SelectedObroLixCode becomes null, and the menu still
                            // opens.
                            foreach (ObroLixViewModel item in MyObjetItems)
                            {
                                item.IsSelected = item.Guid == data.Guid;
                            }
                            // The long press opens the general menu but leaves
                            // IsObroLixUserItemMenuVisible, CanMakeFriend and CanCancelMakeFriend
                            // as they were, unlike MoreMenuSelect.
                            IsObroLixMenuVisible = true;
                            // If more than one item carries the same Guid, all of them are marked
                            // and the first one's code is used.
                            SelectedObroLixCode = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault()?.ObroLixCode;
                            // The kind is always "Objet", whatever the selected item's Kind is.
                            SelectedObroLixKind = "Objet";
                            break;

                        case "Select":
                            {
                                // A pending friend's item is selected here for the friend menu; an
                                // opened item is selected by ApplyQueryAttributes.
                                ObroLixViewModel selected = MyObjetItems.Where(s => s.Guid == data.Guid).FirstOrDefault();
                                if (selected == null)
                                    break;

                                // A friends item whose Status is anything but "Accepted" opens the
                                // friend menu instead of the detail view. This includes a null
                                // ObroLixFriendEntity.
                                if (selected.Kind == "FriendsObjet")
                                {
                                    string status = selected.ObroLixFriendEntity?.Status;
                                    if (status != "Accepted")
                                    {
                                        foreach (ObroLixViewModel item in MyObjetItems)
                                        {
                                            item.IsSelected = item.Guid == data.Guid;
                                        }
                                        IsObroLixMenuVisible = true;
                                        IsObroLixUserItemMenuVisible = true;
                                        // An Ack other than "Request" or "Allow", including null,
                                        // leaves CanCancelMakeFriend and CanMakeFriend at the
                                        // values from the previous selection.
                                        switch (selected.ObroLixFriendEntity?.Ack)
                                        {
                                            case "Request":
                                                CanCancelMakeFriend = true;
                                                // Status is already known not to be "Accepted" on
                                                // this path, so CanMakeFriend is always true here.
                                                // For example, Ack "Request" with Status "Pending"
                                                // gives cancel true and make true.
                                                CanMakeFriend = selected.ObroLixFriendEntity?.Status != "Accepted";
                                                break;
                                            case "Allow":
                                                CanCancelMakeFriend = false;
                                                CanMakeFriend = selected.ObroLixFriendEntity?.Status != "Accepted";
                                                break;
                                        }
                                        // The return leaves the queued lambda and skips the detail
                                        // step below. SelectedObroLixCode is not updated on this
                                        // path.
                                        return;
                                    }
                                }

                                Trace.WriteLine("data =" + selected.Guid + " CommandParam = " + data.CommandParam);
                                // The share data is keyed by the entity's RowKey, not the view
                                // model's Guid, and selected.Entity is dereferenced here, so a
                                // null entity throws inside the main-thread callback.
                                ShellShareData shellData = new ShellShareData() { Guid = selected.Entity.RowKey, Kind = "ObroLix", Data = selected.Entity };
                                Microsoft.Maui.Controls.ShellNavigationQueryParameters parameters = new Microsoft.Maui.Controls.ShellNavigationQueryParameters();
                                parameters.Add("CurrentShellShareData", shellData);
                                // ApplyQueryAttributes is called directly with the same
                                // "CurrentShellShareData" key that Shell navigation would supply,
                                // so the view model acts as if it had been navigated to with this
                                // item.
                                ApplyQueryAttributes(parameters);
                                Trace.WriteLine("//RensaTix data =" + selected.Guid + " shelldata = " + shellData.ToString());
                                break;
                            }

                        // This case clears every other selection first. Unlike Select, it opens
                        // the friend menu for a friends item whatever its Status is, and it hides
                        // that menu for any other kind.
                        case "MoreMenuSelect":
                            {
                                foreach (ObroLixViewModel item in MyObjetItems)
                                {
                                    item.IsSelected = item.Guid == data.Guid;
                                }

                                ObroLixViewModel selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
                                if (selected == null)
                                    break;

                                if (selected.Kind == "FriendsObjet")
                                {
                                    IsObroLixUserItemMenuVisible = true;
                                    switch (selected.ObroLixFriendEntity?.Ack)
                                    {
                                        case "Request":
                                            CanCancelMakeFriend = true;
                                            // Here Status can be "Accepted". For example, Ack
                                            // "Request" with Status "Accepted" gives
                                            // CanCancelMakeFriend true and CanMakeFriend false.
                                            CanMakeFriend = selected.ObroLixFriendEntity?.Status != "Accepted";
                                            break;
                                        case "Allow":
                                            CanCancelMakeFriend = false;
                                            CanMakeFriend = selected.ObroLixFriendEntity?.Status != "Accepted";
                                            break;
                                    }
                                }
                                else
                                {
                                    IsObroLixUserItemMenuVisible = false;
                                }

                                IsObroLixMenuVisible = true;
                                SelectedObroLixCode = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault()?.ObroLixCode;
                                SelectedObroLixKind = "Objet";
                                break;
                            }

                        // This opens the code menu through IsObroLixCodeMenuVisible and does not
                        // touch IsObroLixMenuVisible or the friend-action flags.
                        case "ObroLixCodeMenuSelect":
                            foreach (ObroLixViewModel item in MyObjetItems)
                            {
                                item.IsSelected = item.Guid == data.Guid;
                            }
                            IsObroLixCodeMenuVisible = true;
                            SelectedObroLixCode = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault()?.ObroLixCode;
                            SelectedObroLixKind = "Objet";
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Only the newly added chip is read. A plain deselection has no AddedItem, so the StyleId
        /// is null, no case matches and the filters stay as they were. The method awaits nothing,
        /// so it completes synchronously.
        /// </summary>
        public async Task ChipSelectionChangedAsync(Syncfusion.Maui.Core.Chips.SelectionChangedEventArgs e)
        {
            switch ((e.AddedItem as Syncfusion.Maui.Core.SfChip)?.StyleId)
            {
                // Turning all three flags on shows every item whose Kind is one of the three known
                // kinds.
                case "allObjetChip":
                    MyObroLixChecked = true;
                    FavorLinkObroLixChecked = true;
                    FriendsObroLixChecked = true;
                    UpdateFilteredData();
                    break;
                case "myObjetChip":
                    MyObroLixChecked = true;
                    FavorLinkObroLixChecked = false;
                    FriendsObroLixChecked = false;
                    UpdateFilteredData();
                    break;
                case "friendsObjetChip":
                    MyObroLixChecked = false;
                    FavorLinkObroLixChecked = false;
                    FriendsObroLixChecked = true;
                    UpdateFilteredData();
                    break;
                // This StyleId selects the "LinkedObjet" kind through FavorLinkObroLixChecked.
                case "BookMarkObjet":
                    MyObroLixChecked = false;
                    FavorLinkObroLixChecked = true;
                    FriendsObroLixChecked = false;
                    UpdateFilteredData();
                    break;
            }
        }

        /// <summary>
        /// The method rebuilds FilteredMyObjetItems in the order of MyObjetItems. Items whose Kind
        /// is not "MyObjet", "FriendsObjet" or "LinkedObjet" are never shown. For example, with
        /// items A (MyObjet), B (FriendsObjet) and C (LinkedObjet), choosing friendsObjetChip
        /// leaves only B. Because the method is async void, errors are caught inside it rather than
        /// returned to the caller.
        /// </summary>
        public async void UpdateFilteredData()
        {
            try
            {
                // Clearing first makes the result depend only on the current flags and
                // MyObjetItems, not on the previous filter.
                FilteredMyObjetItems.Clear();
                Trace.WriteLine($"UpdateFilteredData MyObroLixChecked={MyObroLixChecked} FavorLinkObroLixChecked={FavorLinkObroLixChecked} MyObjetItems.Count()={MyObjetItems.Count()}");

                foreach (ObroLixViewModel item in MyObjetItems)
                {
                    switch (item.Kind)
                    {
                        case "MyObjet":
                            if (MyObroLixChecked)
                            {
                                // The Guid check keeps at most one entry per Guid, so only the
                                // first item with a given Guid is added. The check scans the list
                                // once for each item, so the rebuild grows with the square of the
                                // item count.
                                if (FilteredMyObjetItems.FirstOrDefault(s => s.Guid == item.Guid) == null)
                                {
                                    FilteredMyObjetItems.Add(item);
                                    Trace.WriteLine($"FilteredMyObjetItems.Count()={FilteredMyObjetItems.Count()}");
                                }
                            }
                            else
                            {
                                FilteredMyObjetItems.Remove(item);
                            }
                            break;

                        case "FriendsObjet":
                            if (FriendsObroLixChecked)
                            {
                                if (FilteredMyObjetItems.FirstOrDefault(s => s.Guid == item.Guid) == null)
                                {
                                    FilteredMyObjetItems.Add(item);
                                    Trace.WriteLine($"FilteredMyObjetItems.Count()={FilteredMyObjetItems.Count()}");
                                }
                            }
                            else
                            {
                                FilteredMyObjetItems.Remove(item);
                            }
                            break;

                        case "LinkedObjet":
                            if (FavorLinkObroLixChecked)
                            {
                                if (FilteredMyObjetItems.FirstOrDefault(s => s.Guid == item.Guid) == null)
                                {
                                    FilteredMyObjetItems.Add(item);
                                }
                            }
                            else
                            {
                                FilteredMyObjetItems.Remove(item);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a failure part way through can leave
                // FilteredMyObjetItems only partly rebuilt.
                LogHelper.CreateLogWithException("ObroLixMainPageViewModel", "UpdateFilteredData", ex);
            }
        }
    }
}
