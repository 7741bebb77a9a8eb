/*
 * Sends chat items from the signed-in user, tells peers about them over Web PubSub, fills the
 * header view model for an object, searches nearby objects, and tracks which item is selected in
 * two lists. For each send, the code builds a "TalkData" DataItem holding From, To, DataKind,
 * message text and a UTC timestamp. That item is serialized into the JsonData of a new chat
 * entity, which is then saved. Only after a successful save does the code reload the talk list and
 * call SendChatItemEventToPeer. The push target of that call depends on
 * _currentRensaTixChatViewMode and, in SelviMex mode, on _isEditorMode. The nearby search reads a
 * lat/lng box around a point and drops private objects that the user has no membership in.
 */
using RensaTix.Model;
using RensaTix.Controls;
using RensaTix.Helpers;
using RensaTix.Views.PELTAVIATalk;
using CommunityToolkit.Mvvm.ComponentModel;
using HtmlAgilityPack;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Plugin.Maui.Audio;
using DravaRen.Data;
using DravaRen.Helpers;
using DravaRen.Constants;
using X.Web.MetaExtractor;
using System.Diagnostics;
using YoutubeExplode;
using YoutubeExplode.Videos.ClosedCaptions;
using System;
using Microsoft.Maui.Storage;

namespace RensaTix.ViewModel
{
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Sends a batch of files as one chat item, with the current ChatMessageText as its text.
        /// An empty list returns before anything is built, so nothing is saved, reloaded or sent to
        /// peers.
        /// </summary>
        async Task SendVideoFiles(List<string> fnlist)
        {
            if(fnlist.Count == 0)
            {
                return;
            }
            // With no signed-in user the method does nothing at all, and there is no error or
            // message.
            var signedInUser = GlobalParameters.Instance.UserEntity;
            if(signedInUser != null)
            {
                // The chat entity is built from a new upper-case GUID and the current chat
                // entity's RowKey, so it belongs to the chat that is open. ToObjectKind is "Objet"
                // here, while SendText's text-only branch uses "ObroLix".
                ObroLixChatItemDataEntity talkentity = new ObroLixChatItemDataEntity(
                    System.Guid.NewGuid().ToString().ToUpper(),
                    _axiobjchatentity.RowKey
                    )
                {
                    ToObjectKind = "Objet",
                    To = "RensaTix",
                    FromObjectKind = "PELTAVIAUser",
                    From = signedInUser.RowKey
                };
                // This DataItem gets its own fresh GUID. It is separate from the entity's key,
                // unlike the text-only branch of SendText, which reuses talkentity.RowKey.
                DataItem talkitem = new DataItem()
                {
                    Guid = System.Guid.NewGuid().ToString().ToUpper(),
                    Name = "TalkData",
                    Properties = new Properties(),
                    Items = new List<DataItem>()
                };

                {
                    talkitem.Properties.Set<string>("From", signedInUser.RowKey);
                    // "To" is written as "Objet" here, while both SendText branches write
                    // "CObjet". Code that reads this property sees different values for file items
                    // and text items.
                    talkitem.Properties.Set<string>("To", "Objet");
                    talkitem.Properties.Set<string>("DataKind", DravaRenDataItemDataKindType.Text.ToString());
                    talkitem.Properties.Set<string>("ChatMessageText", ChatMessageText);
                    // DateTime.UtcNow with the "O" format gives round-trip ISO 8601 text ending in
                    // "Z". SendText uses DateTimeOffset, so its stamps end in "+00:00" instead.
                    talkitem.Properties.Set<string>("TimeStamp", System.DateTime.UtcNow.ToString("O"));
                    // The file payload is awaited before serialization. Whatever SendTalkFileData
                    // attaches to talkitem is therefore part of the JSON taken on the next step.
                    await SendTalkFileData(talkitem, fnlist, null, "Files");
                }

                // The JSON is a string snapshot of the item. Any change made to talkitem after
                // this line is not stored.
                talkentity.JsonData = JsonDataController.GetJSONStringFromData(talkitem);
                // A false result skips the reload and the peer event. This method shows no
                // message, so the user is not told that the send failed.
                var result = await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(talkentity);

                if (result)
                {
                    // The local list is reloaded before peers are notified. The sender's own view
                    // therefore holds the new row by the time others are told to fetch it.
                    await LoadPELTAVIATalkData();
                    SendChatItemEventToPeer(talkentity);
                }
            }
        }

        /// <summary>
        /// Chooses one of two item shapes, depending on whether the text contains a website URL.
        /// Any exception in either branch ends up in the catch below.
        /// </summary>
        async Task SendText(string text)
        {
            try
            {
                var signedInUser = GlobalParameters.Instance.UserEntity;
                if(signedInUser != null)
                {
                    string message = text;
                    // Only the first extracted URL is kept, under "Url". For example, "see a.com
                    // and b.com" stores the first link in "Url" and the whole sentence in
                    // ChatMessageText.
                    var urls = UrlExtractor.ExtractWebsiteUrls(message, true);
                    if (urls != null && urls.Count > 0)
                    {
                        // The URL item is addressed with ToObjectKind "Objet" and has no Kind set.
                        // The text-only branch differs in both.
                        ObroLixChatItemDataEntity talkentity = new ObroLixChatItemDataEntity(
                                                   System.Guid.NewGuid().ToString().ToUpper(),
                                                   _axiobjchatentity.RowKey)
                        {
                            ToObjectKind = "Objet",
                            To = "RensaTix",
                            FromObjectKind = "PELTAVIAUser",
                            From = signedInUser.RowKey
                        };
                        // As in SendVideoFiles, this DataItem's Guid is a fresh GUID and not the
                        // entity's RowKey.
                        DataItem talkitem = new DataItem()
                        {
                            Guid = System.Guid.NewGuid().ToString().ToUpper(),
                            Name = "TalkData",
                            Properties = new Properties(),
                            Items = new List<DataItem>()
                        };
                        talkitem.Properties.Set<string>("From", signedInUser.RowKey);
                        talkitem.Properties.Set<string>("To", "CObjet");
                        // "DIR" = "UToO" marks the direction of the message. The same value is
                        // written into every peer event in this file.
                        talkitem.Properties.Set<string>("DIR", "UToO");
                        talkitem.Properties.Set<string>("DataKind", "UrlData");
                        talkitem.Properties.Set<string>("Url", urls.First());
                        talkitem.Properties.Set<string>("ChatMessageText", message);
                        // DateTimeOffset.UtcNow with "O" gives ISO 8601 text with a "+00:00"
                        // offset. SendVideoFiles writes "Z" stamps for the same property.
                        talkitem.Properties.Set<string>("TimeStamp", System.DateTimeOffset.UtcNow.ToString("O"));
                        // Only URL items get a "Status" property, set to "ReadyToComplete". File
                        // items and plain-text items have none.
                        talkitem.Properties.Set<string>("Status", "ReadyToComplete");
                        talkentity.JsonData = JsonDataController.GetJSONStringFromData(talkitem);
                        var result = await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(talkentity);

                        if (result)
                        {
                            await LoadPELTAVIATalkData();
                            SendChatItemEventToPeer(talkentity);
                        }
                    }
                    else
                    {
                        // The plain-text entity is addressed with ToObjectKind "ObroLix" and
                        // tagged with Kind "SelviMexEdit". These are the only sends in this file
                        // that set Kind.
                        ObroLixChatItemDataEntity talkentity = new ObroLixChatItemDataEntity(
                                                    System.Guid.NewGuid().ToString().ToUpper(),
                                                    _axiobjchatentity.RowKey)
                        {
                            ToObjectKind = "ObroLix",
                            To = "RensaTix",
                            FromObjectKind = "PELTAVIAUser",
                            From = signedInUser.RowKey,
                            Kind = "SelviMexEdit"
                        };
                        // Here the item's Guid reuses talkentity.RowKey. The stored item, the
                        // table row and the peer event built from talkentity.RowKey therefore all
                        // carry one id.
                        DataItem talkitem = new DataItem()
                        {
                            Guid = talkentity.RowKey,
                            Name = "TalkData",
                            Properties = new Properties(),
                            Items = new List<DataItem>()
                        };
                        talkitem.Properties.Set<string>("From", signedInUser.RowKey);
                        talkitem.Properties.Set<string>("To", "CObjet");
                        talkitem.Properties.Set<string>("DIR", "UToO");
                        talkitem.Properties.Set<string>("DataKind", DravaRenDataItemDataKindType.Text.ToString());
                        talkitem.Properties.Set<string>("ChatMessageText", message);
                        talkitem.Properties.Set<string>("TimeStamp", System.DateTimeOffset.UtcNow.ToString("O"));
                        talkentity.JsonData = JsonDataController.GetJSONStringFromData(talkitem);
                        var result = await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(talkentity);

                        if (result)
                        {
                            // Reload first, then notify, for the same ordering reason as in
                            // SendVideoFiles.
                            await LoadPELTAVIATalkData();
                            
                            SendChatItemEventToPeer(talkentity);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The alert shows the type name, the message, the inner message (if there is one)
                // and the stack trace. The exception is not rethrown, so the caller sees a normal
                // completion.
                await Shell.Current.DisplayAlert("Error", $"{GetType().Name} SendText : {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}", "OK");

            }
        }

        /// <summary>
        /// Builds CurrentObroLixViewModel from an object entity, then loads its cover image
        /// asynchronously afterwards.
        /// </summary>
        async Task LoadObroLixData(ObroLixDataEntity _entity)
        {
            var signedInUser = GlobalParameters.Instance.UserEntity;
            
            var badge = "obrolixbadge.png";
            if (_entity.CertificationKey=="Certificated")
            {
                badge = "obrolixbadge.png";
            }
            if(_entity.PartitionKey == "PELTAVIASignageRobot" && _entity.LicenseStatus=="Assigned")
            {
                badge = "licensed.png";
            }
            badge = "licensed.png";
            // The header view model takes its text fields straight from the entity. Date is
            // formatted by DateTimeFormat.EasyFormat with the stored timestamp treated as UTC.
            CurrentObroLixViewModel = new ObroLixViewModel(_entity, true)
            {
                ObjetNameText = _entity.ObjetName,
                TitleText = _entity.Title,
                DescriptionText = _entity.Description,
                Date = DateTimeFormat.EasyFormat(_entity.RegitserationTimeStamp, DateTimeKind.Utc),
                ObroLixCode = _entity.ObroLixCode,
                ObroLixClassCode=_entity.ObroLixClassCode,
                ObroLixBadgeIcon= badge,
                Entity = _entity,
            };
            // These values are copied onto this view model as well, so commands here can read the
            // codes without going through CurrentObroLixViewModel.
            this.ObroLixCode = _entity.ObroLixCode;
            // The cover image is fetched after the header already exists. The UI can therefore
            // show the texts before the image arrives.
            this.ObroLixClassCode = _entity.ObroLixClassCode;
            // The header is there at once; its cover (this header's, read before the await) once it is loaded.
            CurrentObroLixViewModel.CoverImage = await SCUtility.Instance.GetObroLixCoverImageAsync(_entity);
           
        }


        /// <summary>
        /// Sends a peer event for a chat entity. The event's id is talkentity.RowKey, which matches
        /// the saved row's key.
        /// </summary>
        public void SendChatItemEventToPeer(ObroLixChatItemDataEntity talkentity,
            string? kind=null
            )
        {

            // Sends a "RensaTixSend" event for a saved chat entity. The Web PubSub target depends
            // on the view mode. In my-chat mode the event goes to the user's own key. In object
            // mode it goes to the object's key. In book mode it goes to the book's key, or to the
            // key plus ".Edit" when in editor mode. Any other mode sends nothing.
            switch(_currentRensaTixChatViewMode)
            {
                case RensaTixChatViewMode.MyRensaTixChatViewMode:
                    {
                        // Each case builds a new "ObroLixEvent" DataItem. Only the "To" property
                        // and the PubSub target differ between the cases.
                        var olddata = DataItemUtility.NewDataItem(talkentity.RowKey, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", ObroLixEventCommand.RensaTixSend.ToString());
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        // In my-chat mode the event's "To" property is still the current object's
                        // RowKey, even though the message goes to the user's own key below.
                        olddata.Properties.Set<string>("To", _currentObroLixDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        // "From" is always the session user's RowKey, and "FromObjetKind" is the
                        // name of CommObjectType.RensaTix.
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);

                        var senddata =  JsonDataController.GetJSONStringFromData(olddata);
                        {
                            var signedInUser = GlobalParameters.Instance.UserEntity;
                            if (signedInUser != null)
                            {
                                // An empty string is used when the user's RowKey is null. The send
                                // is not skipped in that case.
                                RensaTixWebPubSubManager.Instance.SendTo(signedInUser.RowKey ?? "", senddata);
                            }
                        }
                    }
                    break;
                case RensaTixChatViewMode.ObroLixChatViewMode:
                    {
                        var olddata = DataItemUtility.NewDataItem(talkentity.RowKey, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", ObroLixEventCommand.RensaTixSend.ToString());
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        olddata.Properties.Set<string>("To", _currentObroLixDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);
                        // In object mode the event is both addressed and sent to the current
                        // object's RowKey.
                        RensaTixWebPubSubManager.Instance.SendTo(_currentObroLixDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(olddata));
                    }
                    break;
                case RensaTixChatViewMode.SelviMexChatViewMode:
                    {
                        var olddata = DataItemUtility.NewDataItem(talkentity.RowKey, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", ObroLixEventCommand.RensaTixSend.ToString());
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        olddata.Properties.Set<string>("To", _currentSelviMexDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);
                        // The ?? operator binds tighter than ?:, so the fallback to "" applies
                        // only outside editor mode. In editor mode a key "K1" becomes the target
                        // "K1.Edit", and a null key becomes ".Edit".
                        RensaTixWebPubSubManager.Instance.SendTo(_isEditorMode? _currentSelviMexDataEntity.RowKey+".Edit" :_currentSelviMexDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(olddata));
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same routing as the entity overload. Here the event id comes from newdata.Guid, for
        /// items that are sent without a saved chat entity.
        /// </summary>
        public void SendChatItemEventToPeer(DataItem newdata, 
            string? kind = null)
        {
            switch (_currentRensaTixChatViewMode)
            {
                case RensaTixChatViewMode.MyRensaTixChatViewMode:
                    {
                        // The event reuses the item's Guid, so peers can find the matching item by
                        // that id.
                        var olddata = DataItemUtility.NewDataItem(newdata.Guid, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", ObroLixEventCommand.RensaTixSend.ToString());
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        olddata.Properties.Set<string>("To", _currentObroLixDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);

                        var senddata = JsonDataController.GetJSONStringFromData(olddata);
                        {
                            var signedInUser = GlobalParameters.Instance.UserEntity;
                            if (signedInUser != null)
                            {
                                // My-chat mode goes to the signed-in user's own key, as in the
                                // entity overload.
                                RensaTixWebPubSubManager.Instance.SendTo(signedInUser.RowKey ?? "", senddata);
                            }
                        }
                    }
                    break;
                case RensaTixChatViewMode.ObroLixChatViewMode:
                    {
                        var olddata = DataItemUtility.NewDataItem(newdata.Guid, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", ObroLixEventCommand.RensaTixSend.ToString());
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        olddata.Properties.Set<string>("To", _currentObroLixDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);
                        RensaTixWebPubSubManager.Instance.SendTo(_currentObroLixDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(olddata));
                    }
                    break;
                case RensaTixChatViewMode.SelviMexChatViewMode:
                    {
                        var olddata = DataItemUtility.NewDataItem(newdata.Guid, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", ObroLixEventCommand.RensaTixSend.ToString());
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        olddata.Properties.Set<string>("To", _currentSelviMexDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);
                        // The same precedence rule as in the other overload applies: the ".Edit"
                        // suffix is added only in editor mode.
                        RensaTixWebPubSubManager.Instance.SendTo(_isEditorMode ? _currentSelviMexDataEntity.RowKey + ".Edit" : _currentSelviMexDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(olddata));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends an arbitrary command in place of RensaTixSend. The routing per view mode is the
        /// same as in SendChatItemEventToPeer.
        /// </summary>
        public void SendChatItemCommandEventToPeer(DataItem newdata,
            string command, string? commandoption = null 
            )
        {
            switch (_currentRensaTixChatViewMode)
            {
                case RensaTixChatViewMode.MyRensaTixChatViewMode:
                    {
                        var olddata = DataItemUtility.NewDataItem(newdata.Guid, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", command);
                        // A null or empty commandoption leaves the "CommandOption" property out of
                        // the event entirely. It is not sent as an empty value.
                        if(!string.IsNullOrEmpty(commandoption))
                        {
                            olddata.Properties.Set<string>("CommandOption", commandoption);
                        }
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        olddata.Properties.Set<string>("To", _currentObroLixDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);

                        var senddata = JsonDataController.GetJSONStringFromData(olddata);
                        {
                            var signedInUser = GlobalParameters.Instance.UserEntity;
                            if (signedInUser != null)
                            {
                                // As in the other send methods, the my-chat case delivers to the
                                // signed-in user's key and skips the send when no user is signed
                                // in.
                                RensaTixWebPubSubManager.Instance.SendTo(signedInUser.RowKey ?? "", senddata);
                            }
                        }
                    }
                    break;
                case RensaTixChatViewMode.ObroLixChatViewMode:
                    {
                        var olddata = DataItemUtility.NewDataItem(newdata.Guid, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", command);
                        if (!string.IsNullOrEmpty(commandoption))
                        {
                            olddata.Properties.Set<string>("CommandOption", commandoption);
                        }
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        olddata.Properties.Set<string>("To", _currentObroLixDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);
                        // In object mode the command goes to the current object's key.
                        RensaTixWebPubSubManager.Instance.SendTo(_currentObroLixDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(olddata));
                    }
                    break;
                case RensaTixChatViewMode.SelviMexChatViewMode:
                    {
                        var olddata = DataItemUtility.NewDataItem(newdata.Guid, "ObroLixEvent");
                        olddata.Properties.Set<string>("Command", command);
                        if (!string.IsNullOrEmpty(commandoption))
                        {
                            olddata.Properties.Set<string>("CommandOption", commandoption);
                        }
                        olddata.Properties.Set<string>("DIR", "UToO");
                        olddata.Properties.Set<string>("ToObjetKind", CommObjectType.CObjet.ToString());
                        olddata.Properties.Set<string>("To", _currentSelviMexDataEntity.RowKey);
                        PELTAVIAPlatformUserSignInItemEntity sessionuser = GlobalParameters.Instance.UserEntity;
                        olddata.Properties.Set<string>("FromObjetKind", nameof(DravaRen.Constants.CommObjectType.RensaTix));
                        olddata.Properties.Set<string>("From", sessionuser.RowKey);
                        // In SelviMex mode the target is the book key, with ".Edit" appended in
                        // editor mode.
                        RensaTixWebPubSubManager.Instance.SendTo(_isEditorMode ? _currentSelviMexDataEntity.RowKey + ".Edit" : _currentSelviMexDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(olddata));
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Appends nearby active objects to the caller's founditems list. The list is not cleared
        /// first, so repeated calls add to the earlier results.
        /// </summary>
        async Task LoadObjet(List<AIRPostingObjetSearchResult> founditems,Microsoft.Maui.Devices.Sensors.Location location)
        {
            var signedInUser = GlobalParameters.Instance.UserEntity;

            var center = location;
            // The box corners are the centre offset by -500 and +500 on both axes. The query then
            // compares each object's centre against these lat/lng bounds.
            var start = RensaTix.Helpers.GeoDestination.OffsetByMeters(center, -500, -500);
            var end = RensaTix.Helpers.GeoDestination.OffsetByMeters(center, 500, 500);
            var endlocationlat = end.Latitude;
            var startlocationlat = start.Latitude;
            var endlocationlng = end.Longitude;
            var startlocationlng = start.Longitude;

            // Only objects whose GCStatus is "Active" or "ActiveBound" and whose centre lies
            // inside the box are read. All of them are fetched into a list before any access
            // checks run.
            var result =  (await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixDataEntity>(
                                t => (t.GCStatus == "Active" || t.GCStatus == "ActiveBound") && t.CenterLat.Value >= startlocationlat && t.CenterLat.Value <= endlocationlat && t.CenterLng.Value >= startlocationlng && t.CenterLng.Value <= endlocationlng
                                ).ToListAsync());
            // Each object is checked for access, measured against the search point, and added to
            // the list. The order is whatever the query returned, and nothing is sorted here.
            foreach (var ss in result)
            {
                // A private object needs a user entity linking it to the signed-in user as
                // "PELTAVIAPlatformUser". Without one, the loop skips to the next object, so that
                // object never appears in the list.
                switch (ss.AccessControl)
                {
                    case "Private":
                        {
                            // With no signed-in user, userentity stays null, so every private
                            // object is left out.
                            var userentity = signedInUser == null ? null : await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(ss.RowKey, signedInUser.RowKey, "PELTAVIAPlatformUser");

                            if (userentity == null)
                            {
                                // Inside the switch, continue moves on to the next object in the
                                // foreach, so the skipped object never reaches the Add below.
                                continue;
                            }
                        }
                        break;
                    case "Public":
                    default:
                        break;
                }
                // The distance is measured from the search point, not from a box corner. If the
                // offsets are in metres, an object in a corner of the box lies about 707 m away
                // (500·√2), so Distance can exceed 500.
                var distance = RensaTix.Helpers.LocationService.GetDistanceMeters(
                    new Location(location.Latitude, location.Longitude),
                    new Location(ss.CenterLat.Value, ss.CenterLng.Value));

                // Each result uses the object's RowKey as Guid and is tagged Kind "ObroLix" with
                // PostingKind "ObroLixPosition".
                founditems.Add(new AIRPostingObjetSearchResult()
                {
                    Latitude = ss.CenterLat.Value,
                    Longitude = ss.CenterLng.Value,
                    CurrentObroLixDataEntity = ss,
                    PostingKind = "ObroLixPosition",
                    Kind = "ObroLix",
                    Status = "Active",
                    Guid = ss.RowKey,
                    Distance = distance.Value,
                });
            }
        }

        /// <summary>
        /// Marks the talk item whose Guid matches as selected and clears IsSelected on every other
        /// item. The matching item is returned, and the marking is a side effect of the lookup.
        /// </summary>
        PELTAVIATalkViewItemViewModel? GetSelectedTalkViewItem(string guid)
        {
            PELTAVIATalkViewItemViewModel? selecteditem = null;
            // A null list returns null and changes nothing.
            if (TalkDataItemViewList != null)
            {
                foreach (var item in TalkDataItemViewList)
                {
                    // string.Equals compares ordinally and is case-sensitive. A null or unmatched
                    // guid clears every item and returns null.
                    if (string.Equals(item.Guid, guid))
                    {
                        item.IsSelected = true;
                        // If several items share the guid, all of them are marked selected and the
                        // last one found is returned.
                        selecteditem = item;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }
            return selecteditem;
        }


        /// <summary>
        /// Uses the same selection rule as for talk items, applied to ObroLixItems.
        /// </summary>
        SelviMexCoverViewModel? GetSelectedSelviMexItem(string guid)
        {
            // The same selection walk as above, over ObroLixItems. The items there are
            // SelviMexCoverViewModel instances.
            SelviMexCoverViewModel? selecteditem = null;
            if (ObroLixItems != null)
            {
                foreach (var item in ObroLixItems)
                {
                    // The comparison is ordinal and case-sensitive. With no match, everything is
                    // deselected and null is returned.
                    if (string.Equals(item.Guid, guid))
                    {
                        item.IsSelected = true;
                        // With duplicate guids, every matching item is marked selected and the
                        // last match is returned.
                        selecteditem = item;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }
            return selecteditem;
        }
    }
}
