/*
 * Loads and shows the chat for one of three view modes (a SelviMex book, an ObroLix objet, or the
 * user's own RensaTix chat), and uploads picked files for it. LoadRensaTixConfig finds or creates
 * the remote chat entity and the user's membership entity for the current mode.
 * GetTargetObroLixChatDataItemGroup picks the matching local message group, which
 * GetObroLixChatDataItemGroup creates on demand. PreLoadPELTAVIATalkData turns that group into
 * view items through the iterator LoadMorePELTAVIATalkViewItemsAsync and queues them in
 * _talkDataItemViewLazyList. UpdateCollectionViewItems then moves them into TalkDataItemViewList
 * twenty at a time from the newest end, with IsPreloading choosing its path and _lastupdateddata
 * and _axiuserentity carrying state between calls.
 */
using static RensaTix.ViewModel.MyRensaTixObjetManagerViewModel;
using RensaTix.Controls;
using RensaTix.Helpers;
using RensaTix.Views;
using RensaTix.Views.PELTAVIATalk;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using DravaRen.Data;
using DravaRen.Helpers;
using Newtonsoft.Json.Linq;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using System.Collections;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics.Arm;
using static System.Net.Mime.MediaTypeNames;
using static System.Runtime.InteropServices.JavaScript.JSType;
using VelleRio.CloudService.Azure.TableDataEntity;
using CommunityToolkit.Mvvm.ComponentModel;
using System;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace RensaTix.ViewModel
{
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Uploads the file at path as blob into container, reporting progress through ItemProgMax,
        /// ItemProgValue and ItemProgText and storing the file's checkMD5 result under the metadata
        /// key contentmd5. Returns true only when the file exists and UploadFileToContainerAsync
        /// reports success. A missing file returns false without touching the progress properties.
        /// </summary>
        private async Task<bool> UploadFileOnSSAzureContainer(string path, string blob, string container, string blobtodelete = null)
        {
            //path is temp file path
            if (System.IO.File.Exists(path))
            {
                // The old blob is removed only after the new one has been uploaded.
                long length = new System.IO.FileInfo(path).Length;
                Trace.WriteLine( $"UploadFileOnSSAzureContainer path = {path} length = {length}");
                // Progress runs on a 0 to 100 scale and is reset before the upload starts, so a
                // previous upload's value does not linger.
                ItemProgMax = 100;
                ItemProgValue = 0;
                ItemProgText = "잠시기다리세요...";
                var md5 = checkMD5(path);               

                var metadata = new Dictionary<string, string>
                {
                    {"contentmd5", md5}
                };
                if (await ObroLixServiceManager.Instance.UploadFileToContainerAsync(path, blob, container, new Progress<long>((finishedBytes) =>
                {
                    ItemProgText = FileSizeFormat.ByteSize(finishedBytes) + " / " + FileSizeFormat.ByteSize(length) + " 전숭중...";
                    // Progress is a percentage of the file length. For example, 512 bytes sent of
                    // 2048 gives 25; an empty file reports 100.
                    ItemProgValue = length > 0 ? finishedBytes * 100 / length : 100;
                })
                , metadata))
                {
                    // Skipped when no old blob is named or when it has the same name as the new
                    // one, since deleting it then would remove the blob just uploaded.
                    if(!string.IsNullOrEmpty(blobtodelete) && blobtodelete != blob)
                    {
                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(blobtodelete, container);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies a picked file into the app's cache directory and returns the copy's path. Returns
        /// null when the pick was canceled (file is null) or when any step throws. The copy keeps
        /// FileName, falling back to the name part of FullPath when FileName is null, and
        /// FileMode.Create overwrites an earlier copy with the same name.
        /// </summary>
        async Task<string> LoadFileAsync(FileResult file)
        {
            try
            {
                if (file == null)
                    return null; // canceled
                var targetFile = Path.Combine(FileSystem.CacheDirectory, file.FileName ?? Path.GetFileName(file.FullPath));
                Stream stream = null;
                    
                stream = await file.OpenReadAsync();
              
                if (stream == null)
                    throw new InvalidOperationException("선택된 파일 스트림을 열 수 없습니다.");

                using (stream)
                {
                    using (var newStream = System.IO.File.Open(targetFile, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        // Rewinds the source so the copy starts at its first byte even if the
                        // stream was read before.
                        stream.Position = 0;
                        await stream.CopyToAsync(newStream);
                        await newStream.FlushAsync();
                    }
                }

                return targetFile;
            }
            catch (Exception)
            {    
            }
            // Any failure ends here and yields null, the same result as a cancel, including the
            // exception thrown for a null stream.
            return null;
        }

        /// <summary>
        /// Returns the local group whose Guid is obrolixguid from the stored ObroLix data tree.
        /// When none exists, it adds an empty group named kind, with new Properties and an empty
        /// Items list.
        /// </summary>
        DataItem GetObroLixChatDataItemGroup(string obrolixguid, string kind)
        {
            DataItem datatmp = LocalStorageController.Instance.GetObroLixDataItem();
            DataItem item = datatmp.GetDataItemByGuid(obrolixguid);
            if (item == null)
            {
                item = new DataItem()
                {
                    Guid = obrolixguid,
                    Name = kind,
                    Properties = new Properties(),
                    Items = new List<DataItem>(),
                };
                 
                datatmp.Items.Add(item);
                // Saving right after the add writes the new group to local storage before it is
                // returned.
                LocalStorageController.Instance.SaveObroLixDataItem();
            }
            return item;
        }

        /// <summary>Held while an objet's room is looked up and, when missing, created.</summary>
        private static readonly SemaphoreSlim _objetRoomLock = new(1, 1);

        /// <summary>
        /// Prepares the chat for the current view mode: sets title, description and icon, finds or
        /// creates the remote chat entity in _axiobjchatentity, and finds or creates the user's
        /// membership in _axiuserentity. An existing membership gets its access timestamps
        /// refreshed. Nothing happens unless the signed-in user entity is a
        /// PELTAVIAPlatformUserSignInItemEntity, and any exception is logged rather than thrown,
        /// which can leave either field null.
        /// </summary>
        private async Task LoadRensaTixConfig()
        {
            if (GlobalParameters.Instance.UserEntity is PELTAVIAPlatformUserSignInItemEntity signedInUser)
            {
                try
                {
                    switch (_currentRensaTixChatViewMode)
                    {
                        case RensaTixChatViewMode.SelviMexChatViewMode:
                            ObjetName = "스토리북 채팅";
                            TitleText = _currentSelviMexDataEntity.TitleText;
                            DescriptionText = _currentSelviMexDataEntity.AbstractText;
                            TitleIcon = "book_3d_67.png";

                            // The chat entity is looked up only while the field is null; once set,
                            // later calls only refresh the membership.
                            if (_axiobjchatentity == null)
                            {
                                // Editor mode uses the book key with ".Edit" appended, so editing
                                // has a chat session separate from reading.
                                // GetTargetObroLixChatDataItemGroup builds the same key, and the
                                // two must stay in step.
                                var rowkey = !_isEditorMode ? _currentSelviMexDataEntity.RowKey??"" : _currentSelviMexDataEntity.RowKey+".Edit";
                                // Chats are found by PartitionKey equal to the content's key. The
                                // lookup is retried once after 100 ms, and a new chat is created
                                // only when both reads return nothing.
                                _axiobjchatentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == rowkey);
                                if (_axiobjchatentity == null)
                                {
                                    await Task.Delay(100);
                                    _axiobjchatentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == rowkey);
                                }
                                if (_axiobjchatentity == null)
                                {
                                    // The new chat gets a fresh upper-case GUID plus the same key
                                    // as the lookup, and ObjetKind records whether it is the
                                    // editing chat.
                                    _axiobjchatentity = new ObroLixChatDataEntity(Guid.NewGuid().ToString().ToUpper(), !_isEditorMode ? _currentSelviMexDataEntity.RowKey??"" : _currentSelviMexDataEntity.RowKey+".Edit")
                                    {
                                        ObjetKind = _isEditorMode ? "SelviMexEdit" : "SelviMex",
                                        ObjetCreatorGuid = signedInUser.RowKey,
                                        GroupName = "SelviMex",
                                    };
                                    await ObroLixServiceManager.Instance.SaveObroLixChatDataEntityAsync(_axiobjchatentity);
                                }

                                if (_axiobjchatentity != null)
                                {
                                    // Membership is keyed by the chat's RowKey and the user's
                                    // RowKey under the kind PELTAVIAUser. A member created here
                                    // starts with Status Online.
                                    _axiuserentity = await ObroLixServiceManager.Instance.GetObroLixChatUserDataEntityAsync(_axiobjchatentity.RowKey, signedInUser.RowKey, "PELTAVIAUser");

                                    if (_axiuserentity == null)
                                    {
                                        _axiuserentity = new ObroLixChatUserDataEntity(signedInUser.RowKey, _axiobjchatentity.RowKey)
                                        {
                                            UserKind = "PELTAVIAUser",
                                            Status = "Online",
                                        };
                                        await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                    }
                                }
                            }
                            else
                            {
                                // The chat is already loaded, so only the membership is fetched.
                                // It is created when missing, or else saved with both access
                                // timestamps set to now.
                                _axiuserentity = await ObroLixServiceManager.Instance.GetObroLixChatUserDataEntityAsync(_axiobjchatentity.RowKey, signedInUser.RowKey, "PELTAVIAUser");
                                if (_axiuserentity == null)
                                {
                                    _axiuserentity = new ObroLixChatUserDataEntity(signedInUser.RowKey, _axiobjchatentity.RowKey)
                                    {
                                        UserKind = "PELTAVIAUser",
                                        Status = "Online",
                                    };
                                    await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                }
                                else
                                {
                                    _axiuserentity.LastAccessTimestamp = DateTimeOffset.UtcNow;
                                    _axiuserentity.LastDesktopAccessTimestamp = DateTimeOffset.UtcNow;
                                    await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                }
                            }
                            break;
                        case RensaTixChatViewMode.ObroLixChatViewMode:
                            // The chat name falls back to a fixed label when the objet has no
                            // ObjetName.
                            ObjetName = string.IsNullOrEmpty(_currentObroLixDataEntity.ObjetName)?("오브제 -  채팅"):(_currentObroLixDataEntity.ObjetName + " - 채팅");
                            TitleText = _currentObroLixDataEntity.Title;
                            DescriptionText = _currentObroLixDataEntity.Description;
                            // Objets whose Kind is RensaTix get the RensaTix icon; every other
                            // kind gets the generic objet icon.
                            if (_currentObroLixDataEntity.Kind == "RensaTix")
                            {
                                TitleIcon = "cataxi_icon.png";
                            }
                            else
                            {
                                TitleIcon = "objet_c_94.png";
                            }

                            var fuel = GlobalParameters.Instance.ObroLixFuelDataEntity;

                            // The gauge is set only when a fuel entity has been loaded; otherwise
                            // it keeps its previous value.
                            if (fuel != null)
                            {
                                PELTAVIAFuelGauge = fuel.CurrentLevel / fuel.Capacity * 100;
                            }

                            if (_axiobjchatentity == null)
                            {
                                // One lookup (and creation) at a time, off the UI thread: the page and the objet's panel
                                // load the same objet.
                                await Task.Run(async () =>
                                {
                                    // The lock is static, so it serializes this lookup across
                                    // every instance of the view model. A second caller waits
                                    // until the first has finished reading or saving the room
                                    // before it reads.
                                    await _objetRoomLock.WaitAsync();
                                    try
                                    {
                                        // The room is found by PartitionKey equal to the objet's
                                        // RowKey, with one retry after 100 ms before a new room is
                                        // created.
                                        _axiobjchatentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == _currentObroLixDataEntity.RowKey);

                                        if (_axiobjchatentity == null)
                                        {
                                            await Task.Delay(100);
                                            _axiobjchatentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == _currentObroLixDataEntity.RowKey);
                                        }

                                        if (_axiobjchatentity == null)
                                        {
                                            Trace.WriteLine(" " + this.GetType().FullName);

                                            // The room's owner: the objet's (a robot's AccessControlOwner), or, a robot having none, the opener.
                                            var owner = AppUtilityHelper.GetObroLixOwner(_currentObroLixDataEntity);
                                            if (string.IsNullOrEmpty(owner))
                                                owner = signedInUser.RowKey;
                                            _axiobjchatentity = new ObroLixChatDataEntity(Guid.NewGuid().ToString().ToUpper(), _currentObroLixDataEntity.RowKey)
                                            {
                                                ObjetKind = "ObroLix",
                                                ObjetCreatorGuid = owner,
                                                GroupName = "ObroLix",
                                            };
                                            await ObroLixServiceManager.Instance.SaveObroLixChatDataEntityAsync(_axiobjchatentity);
                                            // A visitor opened the room first: the objet's owner is a member too, so their rooms list it.
                                            if (owner != signedInUser.RowKey)
                                                await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(new ObroLixChatUserDataEntity(owner, _axiobjchatentity.RowKey)
                                                {
                                                    UserKind = "PELTAVIAUser",
                                                    Status = "Online",
                                                });
                                        }
                                    }
                                    finally
                                    {
                                        // Released in finally so a failed read or save does not
                                        // leave later callers waiting on the lock.
                                        _objetRoomLock.Release();
                                    }
                                });

                                // Membership handling runs after the lock is released and touches
                                // only the signed-in user's entry.
                                if (_axiobjchatentity != null)
                                {
                                    _axiuserentity = await ObroLixServiceManager.Instance.GetObroLixChatUserDataEntityAsync(_axiobjchatentity.RowKey, signedInUser.RowKey, "PELTAVIAUser");

                                    if (_axiuserentity == null)
                                    {
                                        _axiuserentity = new ObroLixChatUserDataEntity(signedInUser.RowKey, _axiobjchatentity.RowKey)
                                        {
                                            UserKind = "PELTAVIAUser",
                                            Status = "Online",
                                        };
                                        await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                    }
                                    else
                                    {
                                        // On this first-load path both the general and the desktop
                                        // access timestamps are refreshed.
                                        _axiuserentity.LastAccessTimestamp = DateTimeOffset.UtcNow;
                                        _axiuserentity.LastDesktopAccessTimestamp = DateTimeOffset.UtcNow;
                                        await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                    }

                                }
                            }
                            else
                            {
                                // With the room already loaded, only LastAccessTimestamp is
                                // refreshed. The first-load path above also sets
                                // LastDesktopAccessTimestamp.
                                _axiuserentity = await ObroLixServiceManager.Instance.GetObroLixChatUserDataEntityAsync(_axiobjchatentity.RowKey, signedInUser.RowKey, "PELTAVIAUser");

                                if (_axiuserentity == null)
                                {
                                    _axiuserentity = new ObroLixChatUserDataEntity(signedInUser.RowKey, _axiobjchatentity.RowKey)
                                    {
                                        UserKind = "PELTAVIAUser",
                                        Status = "Online",
                                    };
                                    await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                }
                                else
                                {
                                    _axiuserentity.LastAccessTimestamp = DateTimeOffset.UtcNow;
                                    await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                }
                            }
                            break;
                        case RensaTixChatViewMode.MyRensaTixChatViewMode:
                            // This mode leaves ObjetName unchanged and always uses the RensaTix
                            // icon.
                            TitleText = _currentObroLixDataEntity.Title;
                            DescriptionText = _currentObroLixDataEntity.Description;
                            TitleIcon = "cataxi_icon.png";
                            var fuelEntity = GlobalParameters.Instance.ObroLixFuelDataEntity;
                            if (fuelEntity != null)
                            {
                                PELTAVIAFuelGauge = fuelEntity.CurrentLevel / fuelEntity.Capacity * 100;
                            }

                            if (_axiobjchatentity == null)
                            {
                                // The user's own chat is found by PartitionKey equal to the user's
                                // RowKey. The lookup is retried once after 100 ms, and a chat of
                                // kind RensaTixRobot is created when both reads miss.
                                _axiobjchatentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == signedInUser.RowKey);

                                if (_axiobjchatentity == null)
                                {
                                    await Task.Delay(100);
                                    _axiobjchatentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == signedInUser.RowKey);
                                }

                                if (_axiobjchatentity == null)
                                {
                                    _axiobjchatentity = new ObroLixChatDataEntity(Guid.NewGuid().ToString().ToUpper(), signedInUser.RowKey)
                                    {
                                        ObjetKind = "RensaTixRobot",
                                        ObjetCreatorGuid = signedInUser.RowKey,
                                        GroupName = "RensaTix",
                                    };
                                    await ObroLixServiceManager.Instance.SaveObroLixChatDataEntityAsync(_axiobjchatentity);
                                }

                                if (_axiobjchatentity != null)
                                {
                                    // In this mode membership is looked up with the user's RowKey
                                    // for both keys rather than the chat's RowKey, under the kind
                                    // "MyRensaTixUser".
                                    _axiuserentity = await ObroLixServiceManager.Instance.GetObroLixChatUserDataEntityAsync(signedInUser.RowKey, signedInUser.RowKey, "MyRensaTixUser");

                                    if (_axiuserentity == null)
                                    {
                                        _axiuserentity = new ObroLixChatUserDataEntity(signedInUser.RowKey, signedInUser.RowKey)
                                        {
                                            UserKind = "MyRensaTixUser",
                                            Status = "Online",
                                        };
                                        await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                    }
                                    else
                                    {
                                        _axiuserentity.LastAccessTimestamp = DateTimeOffset.UtcNow;
                                        await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                    }
                                }
                            }
                            else
                            {
                                if (_axiobjchatentity != null)
                                {
                                    _axiuserentity = await ObroLixServiceManager.Instance.GetObroLixChatUserDataEntityAsync(signedInUser.RowKey, signedInUser.RowKey, "MyRensaTixUser");

                                    if (_axiuserentity == null)
                                    {
                                        _axiuserentity = new ObroLixChatUserDataEntity(signedInUser.RowKey, signedInUser.RowKey)
                                        {
                                            UserKind = "MyRensaTixUser",
                                            Status = "Online",
                                        };
                                        await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                    }
                                    else
                                    {
                                        _axiuserentity.LastAccessTimestamp = DateTimeOffset.UtcNow;
                                        await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    
                }
                catch (Exception ex)
                {
                    // Failures in any mode are logged and swallowed, so the caller carries on with
                    // whatever fields were set before the throw.
                    LogHelper.CreateLogWithException($"Eror", $"LoadRensaTixConfig", ex);
                }
            }
        }

        /// <summary>
        /// The range collection bound to the chat view. UpdateCollectionViewItems fills it from the
        /// front, so it keeps the order of the stored group's items.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<PELTAVIATalkViewItemViewModel> TalkDataItemViewList { get; set; } = new();

        /// <summary>
        /// Lazily yields view items for the messages in data, adding a date separator whenever the
        /// UTC date changes from the previous message. It is a synchronous iterator, so nothing
        /// runs until the sequence is enumerated. Enumerating it advances _lastupdateddata, so a
        /// second enumeration of the same group skips what the first one yielded. With no signed-in
        /// user of the expected type it yields nothing.
        /// </summary>
        IEnumerable<PELTAVIATalkViewItemViewModel> LoadMorePELTAVIATalkViewItemsAsync(DataItem data)
        { 
            if (GlobalParameters.Instance.UserEntity is PELTAVIAPlatformUserSignInItemEntity signedInUser)
            {
                // Starting at MinValue makes the first shown message differ in date, so the list
                // opens with a separator.
                DateTimeOffset curtimestamp = DateTimeOffset.MinValue;
                foreach (DataItem item in data.Items)
                {
                    // Parse throws if TimeStamp is missing or not a date. The exception surfaces
                    // while the sequence is being enumerated, inside the caller's try.
                    var timestamp = DateTimeOffset.Parse(item.Properties.Get("TimeStamp") as string).ToUniversalTime();

                    // A message from before the user joined the room is not shown, as the fetch
                    // reads none: the phone's group of the room may hold it from another user.
                    if (_axiuserentity != null && timestamp < _axiuserentity.RegisterationDate)
                        continue;

                    // Items at or before the last one yielded earlier are skipped but still move
                    // curtimestamp, so the first new message gets a separator only if its date
                    // differs from the last skipped one. If _lastupdateddata is no longer in
                    // data.Items, IndexOf gives -1 and nothing is skipped.
                    if (_lastupdateddata != null)
                    {
                        var index1 = data.Items.IndexOf(item);
                        var index2 = data.Items.IndexOf(_lastupdateddata);

                        if (index1 <= index2)
                        {
                            curtimestamp = timestamp.ToUniversalTime();
                            continue;
                        }   
                    }

                    // Recorded before anything is yielded for this item, so the position holds
                    // even if the consumer stops right after it.
                    _lastupdateddata = item;

                    var from = item.Properties.Get("From") as string;
                    var to = item.Properties.Get("To") as string;

                    // For example, messages at 23:50 and at 00:10 UTC on the next day differ in
                    // Date, so a TimeStamp item is yielded before the second one. Two messages on
                    // the same day share one separator.
                    if (curtimestamp.Date != timestamp.Date)
                    {
                        curtimestamp = timestamp.ToUniversalTime();
                        var timestampitem = new PELTAVIATalkViewItemViewModel("TimeStamp", timestamp, RensaTixItemCommand);
                        // Every item yielded by one view model gets the same MessageID, built from
                        // this view model's hash code.
                        timestampitem.MessageID = "RensaTix" + GetHashCode().ToString();
                        yield return timestampitem;
                    }

                    // The user's own messages pass false as the fourth argument and messages from
                    // anyone else pass true. Both carry the sender's key as UserInfo.Guid.
                    if (signedInUser.RowKey == from)
                    {
                        var talkitem0 = new PELTAVIATalkViewItemViewModel(item, RensaTixItemCommand, new UserInfo() { Guid = from, }, false, false);
                        talkitem0.MessageID = "RensaTix"+GetHashCode().ToString();
                        yield return talkitem0;
                    }
                    else
                    {
                        var talkitem0 = new PELTAVIATalkViewItemViewModel(item, RensaTixItemCommand, new UserInfo() { Guid = from, }, true, false);
                        talkitem0.MessageID = "RensaTix" + GetHashCode().ToString();
                        yield return talkitem0;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the current view mode to its local message group, using the same keys as
        /// LoadRensaTixConfig. Returns null for other modes or when no signed-in user of the
        /// expected type exists.
        /// </summary>
        DataItem GetTargetObroLixChatDataItemGroup()
        {
            if (GlobalParameters.Instance.UserEntity is PELTAVIAPlatformUserSignInItemEntity signedInUser)
            {
                switch (_currentRensaTixChatViewMode)
                {
                    case RensaTixChatViewMode.SelviMexChatViewMode:
                        return GetObroLixChatDataItemGroup(!_isEditorMode ? _currentSelviMexDataEntity.RowKey??"" : _currentSelviMexDataEntity.RowKey+".Edit", _isEditorMode ? "SelviMexEdit" : "SelviMex");
                    case RensaTixChatViewMode.ObroLixChatViewMode:
                        return GetObroLixChatDataItemGroup(_currentObroLixDataEntity.RowKey, "ObroLix");
                    case RensaTixChatViewMode.MyRensaTixChatViewMode:
                        // My-chat groups are keyed by the user's RowKey, matching the partition
                        // used for the chat entity in LoadRensaTixConfig.
                        return GetObroLixChatDataItemGroup(signedInUser.RowKey, "RensaTix");
                    default:
                        break;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Moves up to 20 queued items from the end of _talkDataItemViewLazyList to the front of
        /// TalkDataItemViewList and removes them from the queue, so each call reveals the next
        /// older chunk. Taking them newest first and inserting each at index 0 keeps their order.
        /// With 26 queued items a to z, z down to g are inserted in turn, leaving g to z at the top
        /// and a to f queued for the next call.
        /// </summary>
        public async Task UpdateCollectionViewItems()
        {
            if (IsPreloading)
            {
                // During preload the view keeps its last item in view while the first chunk
                // arrives, then switches back to keeping the scroll offset.
                CurrentItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepLastItemInView;
                if (_talkDataItemViewLazyList.Count > 0)
                {
                    var itemstoprocessingR = _talkDataItemViewLazyList.Reverse().Take(20);
                    if (itemstoprocessingR.Any())
                    {
                        foreach (var item0 in itemstoprocessingR)
                        {
                            var item1 = item0.Value;
                            TalkDataItemViewList.Insert(0, item1);
                            _talkDataItemViewLazyList.Remove(item0);
                        }
                    }
                    CurrentItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset;
                    // The scroll to the last item happens one second after the inserts, and only
                    // in the preload path.
                    await Task.Delay(1000);

                    ((ItemsView)CurrentChatCollectionView)?.ScrollTo(TalkDataItemViewList.LastOrDefault(), position: ScrollToPosition.End, animate: false);
                }
            }
            else
            {
                // Outside preload, a call that arrives while another is still moving items returns
                // at once, so two calls cannot take the same queued items.
                if (_isChattingDataLoad)
                {
                    return;
                }
                _isChattingDataLoad = true;

                CurrentItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset;
                if (_talkDataItemViewLazyList.Count > 0)
                {
                    var itemstoprocessingR = _talkDataItemViewLazyList.Reverse().Take(20);
                    if (itemstoprocessingR.Any())
                    {
                        foreach (var item0 in itemstoprocessingR)
                        {
                            var item1 = item0.Value;
                            TalkDataItemViewList.Insert(0, item1);

                            _talkDataItemViewLazyList.Remove(item0);
                            // Yielding after each insert lets the UI process the change between
                            // items. Meanwhile the _isChattingDataLoad flag keeps other calls out.
                            await Task.Yield();
                        }
                    }
                }
                await Task.Delay(10);
                CurrentItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset;
                _isChattingDataLoad = false;
            }
        }

        /// <summary>
        /// Set by PreLoadPELTAVIATalkData for the first load. It makes UpdateCollectionViewItems
        /// keep the last item in view and scroll to the end.
        /// </summary>
        public bool IsPreloading { get; set; } = false;

        /// <summary>
        /// Builds the first view of the chat when the view list is empty. It gets the local group
        /// for the current mode, queues all of its view items, shows the newest 20 and scrolls to
        /// the end. Exceptions are logged and swallowed, and IsPreloading is cleared in finally.
        /// </summary>
        async Task PreLoadPELTAVIATalkData()
        {
            try
            {
                if (GlobalParameters.Instance.UserEntity is PELTAVIAPlatformUserSignInItemEntity signedInUser)
                {
                    try
                    {
                        if (TalkDataItemViewList.Count > 0)
                        {

                            // A non-empty list means the history is already shown. Returning here
                            // also skips the IsBusy reset at the end of the method.
                            return;
                        }
                        IsPreloading = true;

                        var axiobjchatdata = GetTargetObroLixChatDataItemGroup();

                        if (TalkDataItemViewList.Count == 0)
                        {
                            var items = LoadMorePELTAVIATalkViewItemsAsync(axiobjchatdata);
                            // AddRange enumerates the iterator, so every view item is built here
                            // and _lastupdateddata ends at the last message shown. The Lazy
                            // wrappers only hand back those already built items.
                            _talkDataItemViewLazyList.AddRange(items.Select( item => new Lazy<PELTAVIATalkViewItemViewModel>(()=>item)));
                            await UpdateCollectionViewItems();
                            if (TalkDataItemViewList.Count > 0)
                            {
                                // Both branches wait 500 ms and then scroll to the last item on
                                // the main thread; only WinUI animates the scroll.
                                if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI)
                                {
                                    await Task.Delay(500);
                                    await MainThread.InvokeOnMainThreadAsync(() =>
                                    {
                                        ((ItemsView)CurrentChatCollectionView)?.ScrollTo(TalkDataItemViewList.LastOrDefault(), position: ScrollToPosition.End, animate: true);
                                    });
                                }
                                else
                                {
                                    await Task.Delay(500);
                                    await MainThread.InvokeOnMainThreadAsync(() =>
                                    {
                                        ((ItemsView)CurrentChatCollectionView)?.ScrollTo(TalkDataItemViewList.LastOrDefault(), position: ScrollToPosition.End, animate: false);
                                    });
                                }
                            }
                        }
                        IsPreloading = false;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.CreateLogWithException($"RensaTix", $"LoadPELTAVIATalkData", ex);
                    }
                    finally
                    {
                        IsPreloading = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException($"RensaTix", $"LoadPELTAVIATalkData", ex);
            }
            // Also reached when the user entity is not of the expected type, since that check has
            // no else branch.
            IsBusy = false;
        }

        public ObservableCollection<SelviMexCoverViewModelExt> ObroLixItems { get; set; } = new();

        public ObservableCollection<CollabAXIuserViewModel> ChatFriendItems { get; set; } = new();
    }
}
