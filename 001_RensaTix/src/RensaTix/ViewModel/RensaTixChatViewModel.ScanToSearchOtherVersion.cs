/*
 * Runs the scan-to-search flow of the chat view model. It gets a location through a messenger
 * request and shows a scan popup whose view model supplies the search area and the board
 * selection. It then reads the matching postings, filters them by the checked sale or rent booking
 * types, and appends result messages to ChatMessages. The isBusy flag keeps runs from overlapping,
 * and the finally block clears it on every exit path. Popups and the final result message are
 * handled through MainThread, and HistryChatMessage is re-copied from ChatMessages after each
 * change so it mirrors the visible chat.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using RensaTix.Model;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.Toolkit.Chat;
using Azure.Storage.Blobs;

namespace RensaTix.ViewModel
{
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable 
    {
        private async Task ScanToSearch()
        {
            // A second call while a scan is running is ignored, not queued.
            if (isBusy)
            {
                return;
            }

            isBusy = true;
            try
            {

            Location? location = null;
            // The body either breaks with a location or shows the connect popup and returns, so it
            // runs at most once.
            while (true)
            {
                // Send returns the reply from the recipient that handles EnableLocater; a null
                // reply means no location is available.
                location = await WeakReferenceMessenger.Default.Send(new EnableLocater { EnableAreaSearch = true });

                if (location != null)
                {
                    break;
                }
                else
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        // Popups go on the topmost page: the last pushed modal page if there is
                        // one, otherwise the first window's root page.
                        var currentPage = Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation.ModalStack != null && Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation.ModalStack.Count > 0 ?
                    Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation.ModalStack[Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation.ModalStack.Count - 1] :
                    Microsoft.Maui.Controls.Application.Current.Windows[0].Page;

                        await currentPage.ShowPopupAsync(new RensaTix.View.PELTAVIAConnectPopup { });
                        isBusy = false;
                    
                    });
                    // This return leaves the whole method; the finally block clears isBusy as
                    // well.
                    return;
                }
            }

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var currentPage = Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation.ModalStack != null && Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation.ModalStack.Count > 0 ?
                    Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation.ModalStack[Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation.ModalStack.Count - 1] :
                    Microsoft.Maui.Controls.Application.Current.Windows[0].Page;

                // The created view model gets the location and this chat view model. After the
                // popup closes it supplies isOK, the selected web board UID, the search area, the
                // portal objects and the map location used below.
                var vm = RensaTix.RensaTixBroker.WeakReferenceMessenger_Creater<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity>(new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity(), location, this, this.IotMessanger);

                var popup = new RensaTix.View.PELTAVIAScanPopup(vm) { }; 

                SearchMessage msgitm = null;
                if (ChatMessages != null)
                {
                    // Only the first earlier scan result message is hidden while the popup is
                    // open; all of them are removed at the end.
                    msgitm = ChatMessages.FirstOrDefault(a => (a is SearchMessage) && (((SearchMessage)a).MobileViewModel is AIRPostingScanResultViewModel)) as SearchMessage;
                }
                if (msgitm != null)
                {
                    msgitm.IsVisible = false;
                }

                // Raised so the chat view picks up the visibility change before the popup is
                // shown.
                NotifyPropertyChanged("ChatMessages");
                
                await currentPage.ShowPopupAsync(popup);

                // A cancelled or failed scan makes the hidden result message visible again and
                // stops. This return leaves only the lambda; the outer await then completes and
                // the finally block runs.
                if (vm.isOK == false)
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (msgitm != null)
                    {
                        msgitm.IsVisible = true;
                    }
                    NotifyPropertyChanged("ChatMessages");

                });

                    isBusy = false;
                    return;
                }

                var objets = vm.WebPortalObjets;
                var bookPairObjet = RensaTixBroker.GetPairObjetData(objets.Where(a => a.ObjetUIDlt == vm.SearchWeb).ToList());

                List<AIRPostingObjetSearchResult> objetResults = new List<AIRPostingObjetSearchResult>();


                // Postings are searched around the scan area, using the radius and building
                // category from workPlanBuildingData.
                IAsyncEnumerable<ObroLixPostingDataEntity> posSearch = RensaTixBroker.GetObjetPostingDataIdealAsync(vm.SearchArea, workPlanBuildingData.RadiusKM, workPlanBuildingData.Building.BuildingCategory, null, false, true, true);

                bool forSell = false;
                bool forRent = false;

                if (BookingType != null)
                {
                    foreach (var itm1 in BookingType)
                    {
                        // Both the ID and the exact label must match, so an entry with ID 3 and a
                        // different label does not enable the sale filter.
                        if ((itm1.BookingTypeID == 3 && itm1.BookingTypeLabel == "For buy") && (itm1.IsChecked == true))
                        {
                            forSell = true;
                        }

                        if ((itm1.BookingTypeID == 4 && itm1.BookingTypeLabel == "For rent") && (itm1.IsChecked == true))
                        {
                            forRent = true;
                        }
                    }
                }



                List<ObroLixPostingDataEntity> posList = new List<ObroLixPostingDataEntity>();
                // All postings are read into a list first; the availability filter below iterates
                // this list.
                await foreach (var a in posSearch)
                {
                    posList.Add(a);
                }

                List<ObroLixPostingDataEntity> posListAvailable = posList;
                // With neither booking type checked, every posting is kept unfiltered.
                if (forSell == true || forRent == true)
                {
                    posListAvailable = new List<ObroLixPostingDataEntity>();

                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        var bookingVM = Microsoft.Maui.Controls.Application.Current.Windows[0].Page.GetViewModel<ChatBookingProcessViewModel>();

                        foreach (var item in posList)
                        {
                            bool boolRent = false;
                            bool boolSell = false;

                            // Each posting is checked through the first pair-object entry whose
                            // ObjetID is the posting's object or whose paired object is it. A free
                            // slot counts only for a requested type. For example, with forSell
                            // true and forRent false, a free sale check sets boolSell and the
                            // posting is kept whatever the rent check returns, because boolRent
                            // stays false.
                            if ((await bookingVM.GetDateCheck(ObjetPairObjetData.Where(a => a.ObjetID == item.ObjetIDlt || ((a.IsPairObjet == true) && (a.PairedObjetID == item.ObjetIDlt))).FirstOrDefault().ObjetID, forSell, false, "ChatAIR", null, null, BookingFreeCheck.IsBookingAllowed)).IsBook == true)
                            {
                            }
                            else
                            {
                                boolSell = forSell;
                            }

                            if ((await bookingVM.GetDateCheck(ObjetPairObjetData.Where(a => a.ObjetID == item.ObjetIDlt || ((a.IsPairObjet == true) && (a.PairedObjetID == item.ObjetIDlt))).FirstOrDefault().ObjetID, false, true, "ChatAIR", null, null, BookingFreeCheck.IsBookingAllowed)).IsBook == true)
                            {
                            }
                            else
                            {
                                boolRent = forRent;
                            }

                            if (boolSell == true || boolRent == true)
                            {
                                posListAvailable.Add(item);
                            }
                        }
                    });
                }

                // When no posting passes the filter, one completion label is added and the loop
                // below does nothing.
                if (posListAvailable.Count == 0)
                {
                    AILabelMessage airTextView = new AILabelMessage();

                    ChatMessages.Insert(ChatMessages.Count, airTextView);
                    HistryChatMessage = ChatMessages.ToList();

                    airTextView.Message = AppResources.ConnecttionBoardSearchComplete;
                }

                foreach (var post in posListAvailable)
                {
                    var bookingVM = Microsoft.Maui.Controls.Application.Current.Windows[0].Page.GetViewModel<ChatBookingProcessViewModel>();

                    var fdsObjet = objets.Where(a => a.ObjetUID == post.ObjetUIDlt).FirstOrDefault();
                    // Distance is measured from the scan popup's map location to the posting's
                    // coordinates in kilometres and rounded to two decimals, e.g. 3.14159 km
                    // becomes 3.14.
                    var objetresult = new AIRPostingObjetSearchResult { PostingDataItm = post, DistanceKM = Math.Round(vm.MapWrapper.Location.CalculateDistance(new Microsoft.Maui.Devices.Sensors.Location(post.LatitudeDEGInDouble, post.LongitudeDEGInDouble), Microsoft.Maui.Devices.Sensors.DistanceUnits.Kilometers), 2), ObjetItemDataItm = fdsObjet, PostingDataItmView = new ObservableCollection<AIRPostingObjetSearchResultViewModel>() };
                    objetResults.Add(objetresult);

                    AILabelMessage airTextView = new AILabelMessage();

                    ChatMessages.Insert(ChatMessages.Count, airTextView);
                    HistryChatMessage = ChatMessages.ToList();

                    airTextView.Message = "Board found " + fdsObjet?.ObjetName + " - Board UID:" + fdsObjet?.ObjetUIDlt;

                    bool bookingDateValid = true;
                    // Without an end date every posting counts as bookable. With one, a posting is
                    // bookable when any of its objects or paired objects is not already booked.
                    if ((BookingFreeCheck != null) && (BookingFreeCheck.EndDate != null))
                    {
                        bookingDateValid = false;

                        foreach (var elm in ObjetPairObjetData.Where(a => a.ObjetID == post.ObjetIDlt || ((a.IsPairObjet == true) && (a.PairedObjetID == post.ObjetIDlt))))
                        {
                            if ((await bookingVM.GetDateCheck(elm.ObjetID, false, false, "ChatAIR", null, null, BookingFreeCheck.IsBookingAllowed)).IsBook == false)
                            {
                                bookingDateValid = true;
                                break;
                            }
                        }
                    }

                    // The loop stops at the first bookable posting, so later postings get no
                    // messages; each unbookable posting before it adds a not-available notice.
                    if (bookingDateValid == true)
                    {
                        ChatMessages.Insert(ChatMessages.Count, new TextMessage() { Text = "Displaying the available boards corresponding to the AIR connection. Please click on \"Available Stages\" to open the booking board sales and rental page. (Note: “Available Stages” button follow ont the button \"apps\".", Author = ChatAUI.CurrentUser, Tag = "AppResults", DateTimeStamp = DateTimeOffset.Now.LocalDateTime });
                        HistryChatMessage = ChatMessages.ToList();

                        break;
                    }
                    else
                    {
                        ChatMessages.Insert(ChatMessages.Count, new TextMessage() { Text = AppResources.ConnecttionBookDateViaNotAvailable, Author = ChatAUI.CurrentUser, Tag = "AppResults", DateTimeStamp = DateTimeOffset.Now.LocalDateTime });
                        HistryChatMessage = ChatMessages.ToList();
                    }
                }


                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    // Every earlier scan result message, including the one hidden before the
                    // popup, is replaced by one new message at the end of the chat.
                    var msgitmLst = ChatMessages.Where(a => (a is SearchMessage) && (((SearchMessage)a).MobileViewModel is AIRPostingScanResultViewModel)).ToList();
                    foreach (var oldMsgitm in msgitmLst)
                    {
                        ChatMessages.Remove(oldMsgitm);
                    }

                    HistryChatMessage = ChatMessages.ToList();

                    // The new result view model starts with an empty CurrentObject list.
                    var airScanView = new AIRPostingScanResultViewModel() { Text = STag["AIR_Search_Board_Result"], CurrentObject = new List<IgtsObjetUITransactionItem>()};

                    var searchres = new SearchMessage() { Text = STag["AIR_Search_Board_Result"], MobileViewModel = airScanView ,Author = ChatAUI.CurrentUser, Tag = "AppResults", DateTimeStamp = DateTimeOffset.Now.LocalDateTime };
                    ChatMessages.Insert(ChatMessages.Count, searchres);
                    HistryChatMessage = ChatMessages.ToList();

                    HistryChatMessage = ChatMessages.ToList();
                });


                isBusy = false;

            });
            }
            finally
            {
                // Clears the flag on every path, including exceptions thrown by the messenger, the
                // popups or the posting search.
                isBusy = false;
            }

        }
    }
}
