/*
 * Routes broadcast messages and loads objet data for this objet panel view model.
 * RensaTixMessengerRegistration subscribes the instance to RensaTixMessage and dispatches each
 * message by its item name and Command fields. For a robot connection acknowledgement addressed to
 * the objet now shown, it updates the robot icon and sends a completion reply through the web
 * pub/sub manager. LoadObroLixData builds CurrentObroLixViewModel from an entity. The message
 * handler reads _currentObroLixDataEntity and CurrentObroLixViewModel, state it shares with the
 * rest of the class. Both paths catch and log exceptions instead of letting them escape.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using CommunityToolkit.Maui.Core.Extensions;
using System.Runtime.CompilerServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Core;

namespace RensaTix.ViewModel
{
    public partial class ObroLixManagerViewPanelViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Contains no await, so registration completes before the method returns; because it is
        /// async void, callers cannot await it or observe its errors.
        /// </summary>
        public async void RensaTixMessengerRegistration()
        {

            // Removing any earlier registration first lets this method be called more than once.
            // Registering the same recipient for the same message type twice would make the
            // messenger throw.
            WeakReferenceMessenger.Default.Unregister<RensaTixMessage>(this);
            WeakReferenceMessenger.Default.Register<RensaTixMessage>(this, async (r, m) =>
            {
                try
                {
                    DataItem item = m.Value;
                    // A null item gives a null name, which matches no case, so the message is
                    // ignored.
                    switch (item?.Name)
                    {
                        case "ObroLixEvent":

                            string? command = DataItemHelper.GetString(item, "Command");
                            string? commandParam = DataItemHelper.GetString(item, "CommandParam");
                            string? commandOption = DataItemHelper.GetString(item, "CommandOption");
                            string? to = DataItemHelper.GetString(item, "To");
                            string? from = DataItemHelper.GetString(item, "From");

                            switch (command)
                            {
                                // The guard means robot-control commands act only when the
                                // message's To equals the RowKey of the objet currently held.
                                // Messages for other objets match no case and are dropped.
                                case "PELTAVIARobotControl" when _currentObroLixDataEntity.RowKey == to:
                                {
                                    switch (commandParam)
                                    {
                                        case "ConnectionAck":
                                        {
                                            // The icon update and connection check need a loaded
                                            // panel. The reply below is sent even when
                                            // CurrentObroLixViewModel is null.
                                            if (CurrentObroLixViewModel != null)
                                            {
                                                CurrentObroLixViewModel.IconPELTAVIARobotConnect =
                                                    "robotcon_r_100.png";
                                                PELTAVIARobotConnectionCheck();
                                            }

                                            // The reply is built and sent on a thread-pool task,
                                            // so the messenger callback returns without waiting on
                                            // the network send. FireAndForgetSafeAsync lets the
                                            // task run without being awaited.
                                            Task.Run(async () =>
                                            {
                                                DataItem aItem = DataItemUtility.NewDataItem(
                                                    Guid.NewGuid().ToString().ToUpper(), "ObroLixEvent");
                                                aItem.Properties.Set("Command", "PELTAVIARobotControl");
                                                aItem.Properties.Set("CommandParam", "ConnectionAckComplete");
                                                aItem.Properties.Set("ToObjetKind", "CObjet");
                                                // The reply goes back to the objet that sent
                                                // ConnectionAck, with this user's RowKey as sender.
                                                // ConnectionAck followed by ConnectionAckComplete
                                                // forms the handshake pair.
                                                aItem.Properties.Set("To",
                                                    _currentObroLixDataEntity.RowKey);

                                                var userEntity = GlobalParameters.Instance.UserEntity;

                                                aItem.Properties.Set("FromObjetKind", "RensaTix");
                                                aItem.Properties.Set("From", userEntity.RowKey);
                                                // Locale is null when no resource manager is set.
                                                aItem.Properties.Set("Locale",
                                                    _resourceManager?.CurrentCulture.Name);

                                                // The item is serialized to JSON and addressed by
                                                // the objet's RowKey. An empty target string is
                                                // passed if RowKey is null.
                                                RensaTixWebPubSubManager.Instance.SendTo(
                                                    _currentObroLixDataEntity.RowKey ?? "",
                                                    JsonDataController.GetJSONStringFromData(aItem));
                                            }).FireAndForgetSafeAsync();
                                        }
                                            break;
                                        case "ConnectionAckComplete":
                                            break;
                                        case "RemoveLIcense":

                                            MainThread.BeginInvokeOnMainThread(async () =>
                                            {

                                            });


                                            break;
                                    }
                                }
                                    break;
                                
                                case "ObroLixSend":
                                {
                                }
                                    break;

                                case "RensaTixSend":
                                {
                                }
                                    break;
                     
                                case "RemoveRensaTixItem":
                                {
                                }
                                    break;
                            }

                            break;

                        case "PELTAVIACuratorResponse":
                        {
                            string? response = DataItemUtility.GetDataItemStringValue(item, "Response");
                            // The "Staus" key is read first, and "Status" is read only when that
                            // value is null or empty. Either key therefore selects the same status
                            // case.
                            string? status = DataItemUtility.GetDataItemStringValue(item, "Staus");
                            if (string.IsNullOrEmpty(status))
                                status = DataItemUtility.GetDataItemStringValue(item, "Status");
                    
                            switch (response)
                            {
                                case "ContentDepoly":
                                {
                                    switch (status)
                                    {
                                        case "Start":
                                        {
                                   
                                        }
                                            break;
                                        case "Complete":
                                        {
                                      
                                        }
                                            break;
                                    }
                                }
                                    break;
                            }
                
                        }
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // Any exception thrown inside the handler, including one from a case guard, is
                    // written to trace and to the app log. It does not propagate back into the
                    // messenger.
                    Trace.WriteLine("Opened Exception =" + exception.Message);
                    LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "Opened", exception);
                }
            });
        }

        /// <summary>
        /// Loads one objet into CurrentObroLixViewModel and the page's code fields, then turns off
        /// the loading shimmer.
        /// </summary>
        public async Task LoadObroLixData(ObroLixDataEntity entity)
        {
            // A call arriving while another load is running returns at once and its entity is not
            // loaded. The finally block clears the flag, even after an exception, so later loads
            // can proceed.
            if(_isContentLoading)
                return;
            _isContentLoading = true;
            
            try
            {
            var currentUser = GlobalParameters.Instance.UserEntity;
            string? userimage = "obrolixbadge.png";
            if (entity.CertificationKey == "Certificated")
                userimage = "obrolixbadge.png";

            if (entity.PartitionKey == "PELTAVIASignageRobot" && entity.LicenseStatus == "Assigned")
                userimage = "licensed.png";
            
            
            // The final badge comes from this assignment and the RensaTix check below.
            userimage = "licensed.png";

            // RensaTix objets always show the RensaTix icon as their badge.
            if (entity.Kind == "RensaTix")
            {
                userimage = "cataxi_icon.png";
            }

                string ObjetKindIcon = "";
                string ObjetKindText = "";

                // Only RensaTix gets its own kind icon. Every other kind, including a null or
                // unknown one through default, uses the objet icon and differs only in display
                // text.
                switch (entity.Kind)
                {
                    case "RensaTix":
                        ObjetKindIcon = "cataxi_icon.png";
                        ObjetKindText = "챗엑시";
                        break;
                    case "MemberObjet":
                        ObjetKindIcon = "objet_c_94.png";
                        ObjetKindText = "멥버오브제";
                        break;
                    case "ManagedObjet":
                        ObjetKindIcon = "objet_c_94.png";
                        ObjetKindText = "관리형오브제";
                        break;
                    default:
                        ObjetKindIcon = "objet_c_94.png";
                        ObjetKindText = "오브제";
                        break;
                }

                // A new view model replaces the previous one rather than updating it. Date treats
                // the registration timestamp as UTC. A null result from FormattedCount becomes
                // empty text for the follower and following counts.
                CurrentObroLixViewModel = new ObroLixViewModel(entity, true)
                {
                    Guid = entity.RowKey,
                    ObjetNameText = entity.ObjetName,
                    TitleText = entity.Title,
                    DescriptionText = entity.Description,
                    Date = DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp, DateTimeKind.Utc),
                    ObroLixCode = entity.ObroLixCode,
                    ObroLixClassCode = entity.ObroLixClassCode,
                    ObroLixBadgeIcon = userimage,
                    Entity = entity,
                    AccessControlText = AppUtilityHelper.GetObroLixAccessControl(entity),
                    AccessControlIcon = AppUtilityHelper.GetObroLixAccessControlIcon(entity),
                    FollowerText = Utility.FormattedCount(entity.FollowerCount) ?? "",
                    FollowingText = Utility.FormattedCount(entity.FollowingCount) ?? "",
                    ObjetKindIcon = ObjetKindIcon,
                    ObjetKindText = ObjetKindText
                };


                 // The page-level code fields mirror the entity, so they match the new view model.
                 ObroLixCode = entity.ObroLixCode;
                 ObroLixClassCode = entity.ObroLixClassCode;

                 // The shimmer turns off before the cover image is fetched, so the text fields
                 // show while the image loads. If anything above throws, this line is skipped and
                 // the shimmer stays on.
                 IsMainViewSimmerActive = false;
                 // This await is still inside the guarded section. No other load can replace
                 // CurrentObroLixViewModel before the image is assigned to it.
                 CurrentObroLixViewModel.CoverImage = await SCUtility.Instance.GetObroLixCoverImageAsync(entity);
            }
            catch (Exception exception)
            {
                Trace.WriteLine("Opened Exception =" + exception.Message);
                // Failures are logged under the LoadObroLixData tag. CurrentObroLixViewModel keeps
                // whatever state it reached before the exception.
                LogHelper.CreateLogWithException("LoadObroLixData", "Opened", exception);
            }
            finally
            {
                _isContentLoading = false;
            }
            
        }
    }
}
