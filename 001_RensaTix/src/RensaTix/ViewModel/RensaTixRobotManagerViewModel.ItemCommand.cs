/*
 * Opens the chat page for a tapped row in the chat manager, and loads the newest chat record
 * stored after a given time. ChattingItemCommand finds the row in ChattingItemViewModelList by its
 * chat entity's RowKey and makes sure the row has a shell route. It then picks an entity based on
 * the row's EntityKind and wraps it in a ShellShareData whose Option is the manager tab's route.
 * That package is passed to Shell navigation under the key "CurrentShellShareData".
 * GetDravaRenDataItemAsync queries the chat item table by partition and time, then parses the
 * newest match's JSON into a DataItem.
 */
using Azure.Data.Tables;
using CommunityToolkit.Maui.Behaviors;
using RensaTix.Helpers;
using RensaTix.Models;
using Microsoft.Maui.Graphics.Platform;
using VelleRio.CloudService.Azure;
using RestSharp;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.ComponentModel.Design;
using Microsoft.Extensions.Options;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Azure.Core;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Exif.Makernotes;
using System.Diagnostics.Tracing;
using DravaRen.Data;
using DravaRen.Helpers;
using static Azure.Core.HttpHeader;
using Syncfusion.Maui.Buttons;

namespace RensaTix.ViewModel
{
    public partial class RensaTixRobotManagerViewModel : ObservableObject
    {
        /// <summary>
        /// The toolkit generator exposes this method as a bindable command; data is expected to be
        /// the RowKey of the row's chat entity.
        /// </summary>
        [RelayCommand]
        async Task ChattingItemCommand(string data)
        {
            // The match uses CurrentObroLixChatDataEntity, not the entity that later supplies the
            // route. A row with a null chat entity never matches, and with duplicate keys the
            // first row wins. With no match, the method does nothing and shows no alert.
            var selectChattingItem = ChattingItemViewModelList.FirstOrDefault(e => e.CurrentObroLixChatDataEntity?.RowKey == data);

            if (selectChattingItem != null) {
                // A row listed while the load still looks up later rooms has no route yet: it is made here.
                AddChattingRoomShellItem(selectChattingItem);
                try
                {
                    // Any EntityKind other than the four cases falls out of the switch without
                    // navigating, though the trace line below still runs.
                    switch (selectChattingItem.EntityKind)
                    {
                        case "ObroLix":
                            {
                                // Option is the absolute route back to the chat manager tab, and
                                // Param marks where the navigation came from. For a RowKey of
                                // "abc", the target route is "//Chat.abc".
                                ShellShareData mshellsharedata = new ShellShareData()
                                {
                                    Guid = selectChattingItem.CurrentObroLixDataEntity.RowKey,
                                    Kind = "ObroLix",
                                    Data = selectChattingItem.CurrentObroLixDataEntity,
                                    Option = "//MainTab/ChattingManager",
                                    Param = "FromChattingManager"
                                };

                                var navigationParameter = new ShellNavigationQueryParameters
                                {
                                    { "CurrentShellShareData", mshellsharedata }
                                };

                                // The leading "//" makes this an absolute route, so it resolves
                                // only to a shell item registered under exactly "Chat.{RowKey}".
                                // The true argument animates the transition.
                                await Shell.Current.GoToAsync($"//Chat.{selectChattingItem.CurrentObroLixDataEntity?.RowKey}", true, navigationParameter);

                                break;
                            }
                        case "SelviMex":
                            {
                                // Kind stays "ObroLix" for book entries too, so the receiving
                                // page gets the same kind string for every case and has to tell
                                // books apart by Data.
                                ShellShareData mshellsharedata = new ShellShareData()
                                {
                                    Guid = selectChattingItem.CurrentSelviMexDataEntity.RowKey,
                                    Kind = "ObroLix",
                                    Data = selectChattingItem.CurrentSelviMexDataEntity,
                                    Option = "//MainTab/ChattingManager",
                                    Param = "FromChattingManager"
                                };

                                var navigationParameter = new ShellNavigationQueryParameters
                                {
                                    { "CurrentShellShareData", mshellsharedata }
                                };

                                await Shell.Current.GoToAsync($"//Chat.{selectChattingItem.CurrentSelviMexDataEntity?.RowKey}", true, navigationParameter);
                                break;
                            }
                        // Uses the same SelviMex entity as the case above, but appends ".Edit" to
                        // the route, so RowKey "abc" goes to "//Chat.abc.Edit".
                        case "SelviMexEdit":
                            {
                                ShellShareData mshellsharedata = new ShellShareData()
                                {
                                    Guid = selectChattingItem.CurrentSelviMexDataEntity.RowKey,
                                    Kind = "ObroLix",
                                    Data = selectChattingItem.CurrentSelviMexDataEntity,
                                    Option = "//MainTab/ChattingManager",
                                    Param = "FromChattingManager"
                                };

                                var navigationParameter = new ShellNavigationQueryParameters
                                {
                                    { "CurrentShellShareData", mshellsharedata }
                                };

                                await Shell.Current.GoToAsync($"//Chat.{selectChattingItem.CurrentSelviMexDataEntity?.RowKey}.Edit", true, navigationParameter);
                                break;
                            }
                        // This kind reuses the ObroLix entity, package and route, so it behaves
                        // exactly like the "ObroLix" case.
                        case "RensaTix":
                            {
                                ShellShareData mshellsharedata = new ShellShareData()
                                {
                                    Guid = selectChattingItem.CurrentObroLixDataEntity.RowKey,
                                    Kind = "ObroLix",
                                    Data = selectChattingItem.CurrentObroLixDataEntity,
                                    Option = "//MainTab/ChattingManager",
                                    Param = "FromChattingManager"
                                };

                                var navigationParameter = new ShellNavigationQueryParameters
                                {
                                    { "CurrentShellShareData", mshellsharedata }
                                };

                                await Shell.Current.GoToAsync($"//Chat.{selectChattingItem.CurrentObroLixDataEntity?.RowKey}", true, navigationParameter);

                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while building the package (for example a null entity in the
                    // chosen case) or while navigating is logged here. It is then shown in an
                    // alert with its message, inner message and stack trace, and it is not
                    // rethrown.
                    LogHelper.CreateLogWithException("Error", $"{this.GetType().Name} ChattingItemCommand", ex);
                    await Shell.Current.DisplayAlertAsync("Error", $"Error = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}", "OK");
                }
                // Runs after a successful navigation and after a caught error alike.
                Trace.WriteLine($"ChattingItemViewModel Selected : {selectChattingItem.Guid}");
            }
        }

        /// <summary>
        /// Returns the newest chat record for the partition whose registration time is strictly
        /// later than date, or null if there is none.
        /// </summary>
        async Task<DravaRen.Data.DataItem?> GetDravaRenDataItemAsync(string pkey, DateTimeOffset date)
        {
            // Sorting happens in memory after ToListAsync, so every matching row is loaded before
            // the newest is taken. For example, rows at 10:00 and 10:05 with a date of 09:00 both
            // match, and the 10:05 row is returned.
            ObroLixChatItemDataEntity? mq = (from e in await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == pkey && e.RegitserationTimeStamp > date).ToListAsync() orderby e.RegitserationTimeStamp descending select e).FirstOrDefault();

            if (mq is not null)
            {
                // JsonData and JsonExtData are joined in that order into one string before
                // parsing, so the result depends on both parts together.
                DataItem? mdataitem = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DataItem?>($"{mq.JsonData}{mq.JsonExtData}");
               return mdataitem;
            }

            // Reached when no row in the partition is newer than date.
            return null;
        }
    }
}
