/*
 * Handles the commands chosen from a chat item's context menu. Most commands use the first
 * selected item in TalkDataItemViewList. ProcessRensaTixItemMenuCommand hides the menu and
 * dispatches on the command string and the item's DataKind. It can open the item's content, pass
 * it to a storybook, bookmark it, copy its text, clear the selection or ask the view to scroll to
 * it. Books and objects are loaded by row key from the ObroLixServiceManager singleton, and
 * private ones are checked against the signed-in user in GlobalParameters before navigating or
 * saving. Content opens either through Shell routes that carry a ShellShareData under the key
 * "CurrentShellShareData" or as modal pages, and TryGetScan parses the GPS values a scan message
 * carries.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Media;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;

using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using System.Collections.Concurrent;
using Syncfusion.Maui.Buttons;
using Microsoft.Maui.ApplicationModel.Communication;

using Newtonsoft.Json;

using VelleRio.CloudService.Azure.TableDataEntity;
using MetadataExtractor.Util;

using RensaTix.Views.PELTAVIATalk;

namespace RensaTix.ViewModel
{
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable
    {
        async Task ProcessRensaTixItemMenuCommand(string param)
        {
          // The menu is hidden before the first await, so it closes even when a later step returns
          // early, finds nothing selected or throws.
          IsRensaTixItemMenuVisible = false;

          // Commands are matched by exact, case-sensitive string. An unknown command does nothing
          // except the trace at the end.
          if (param == "OpenContent")
          {
              // Only the first selected item is used, even if more are selected. With none
              // selected, this command does nothing.
              PELTAVIATalkViewItemViewModel selected = TalkDataItemViewList.Where(s => s.IsSelected).FirstOrDefault();
              if (selected != null)
              {
                  // A DataKind not listed below falls through with no action.
                  switch( selected.DataKind)
                  {
                      case "Text":
                          // The Operation property picks the text action. A null or unlisted
                          // operation matches no case, and the item does nothing.
                          string operation = selected.Data?.Properties.Get("Operation") as string;
                          Trace.WriteLine("selected.Kind operation=" + operation);
                          switch (operation)
                          {
                              case "GPSScan":                            
                                  // When any scan property is missing or not an invariant-culture
                                  // number, the scan is skipped and the container stays hidden.
                                  if (!TryGetScan(selected.Data, out double latitude, out double longitude, out double range))
                                  {
                                      // This break only leaves the Operation switch. Control then
                                      // reaches the outer break after it, so no scan runs and no
                                      // view state changes.
                                      break;
                                  }
                                  // The address may be null. It is shown as given and not checked.
                                  string address = selected.Data?.Properties.Get("ScanAddress") as string;
                              
                                  Trace.WriteLine($"GPSScan ={latitude}, {longitude} {range} {address}");
                                  // The container flag and CurrentAddress are set before the scan
                                  // is awaited, so the address shows while ScanObroLixsAt
                                  // runs.
                                  IsSelviMexStoryContainerVisible = true;
                                  CurrentAddress = address;

                                  // The scan is centred on the parsed point. The parsed range is
                                  // only traced and is not passed to ScanObroLixsAt. An exception
                                  // from the scan propagates out of this method.
                                  await  ScanObroLixsAt(new Location(latitude, longitude));
                                  break;
                              case "ChatWithRensaTix":
                                  string axiobject_guid = selected.Data?.Properties.Get("ObroLixEntityGuid") as string;
                                  string friend_guid = selected.Data?.Properties.Get("FriendGuid") as string;
                                  // Both the object guid and the friend guid must be non-empty
                                  // before the object is fetched. Only the object is sent to the
                                  // next page.
                                  if (!String.IsNullOrEmpty(axiobject_guid) && !String.IsNullOrEmpty(friend_guid))
                                  {
                                      ObroLixDataEntity enity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetObroLixDataEntityAsync(axiobject_guid);
                                      // A missing object, seen as a null result, ends the action
                                      // without any message.
                                      if(enity != null)
                                      {
                                          ShellShareData shellShareData = new ShellShareData()
                                          {
                                              Guid = enity.RowKey,
                                              Kind = "ChatWithRensaTix",
                                              Data = enity
                                          };
                                          var shellNavigationQueryParameters = new ShellNavigationQueryParameters
                                          {
                                              { "CurrentShellShareData",  shellShareData },
                                          };
                                          // The route starts with "//", so Shell navigates
                                          // absolutely to the ObroLixCollection tab with
                                          // animation, instead of pushing onto the current stack.
                                          await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, shellNavigationQueryParameters);
                                      }
                                  }
                                  break;
                          }
                          break;
                         
                      case "SelviMex":
                          string axiobject_code = selected.Data?.Properties.Get("ObroLixCode") as string;
                          // Reads "ObroLixGuid" first and uses "PELTAVIAObjectGuid" only
                          // when the first key is absent, so both spellings of the key resolve to
                          // the same book row key.
                          string axiobject_guid2 = selected.Data?.Properties.Get("ObroLixGuid") != null ? selected.Data?.Properties.Get("ObroLixGuid") as string : selected.Data?.Properties.Get("PELTAVIAObjectGuid") as string;
                       
                          // The row key may be null when neither key is present. The result is
                          // then expected to be null, and nothing opens.
                          SelviMexDataEntity selvimexentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(axiobject_guid2);
                        
                          if (selvimexentity != null)
                          {
                              // Only "PrivateAuth" is checked. "PublicAuth" and any other or null
                              // value pass with no check.
                              switch( selvimexentity.AccessLevel)
                              {
                                  case "PublicAuth":
                                      break;
                                  case "PrivateAuth":
                              
                                      PELTAVIAPlatformUserSignInItemEntity signedInUser = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                      // The owner is the user whose RowKey equals the book's
                                      // PartitionKey, and the owner skips the role lookup.
                                      if ( selvimexentity.PartitionKey != signedInUser.RowKey)
                                      {
                                          // A member row is looked up with PartitionKey set to the
                                          // book's RowKey and RowKey set to the user's RowKey. Its
                                          // role must be View, Editor or Admin, and a null result
                                          // means no access.
                                          var role = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexUserDataEntity>(e => e.PartitionKey == selvimexentity.RowKey && e.RowKey == signedInUser.RowKey 
                                                                            && (e.Role == "View" || e.Role == "Editor" || e.Role == "Admin"));
                                          if( role == null)
                                          {
                                              DravaRen.Helpers.SystemMessageHelper.ToastMessage("접근 제한 - 비공개 스토리북으로 접근 권한이 없습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14.0);
                                              // Return leaves the whole method, so the closing
                                              // trace does not run on a denied access.
                                              return;
                                          }
                                      }
                                      break;
                              }

                              // The read event is sent without awaiting it, before navigating. The
                              // book RowKey fills both id arguments, and the user key is null if
                              // no one is signed in.
                              RensaTix.Helpers.PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selvimexentity.RowKey, selvimexentity.RowKey,  DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey);
                              // Option holds the chat manager's absolute route, which is passed
                              // along with the book to the viewer.
                              ShellShareData shellShareData = new ShellShareData()
                              {
                                Guid = selvimexentity.RowKey,
                                Kind = "OpenSelviMex",
                                Data = selvimexentity,
                                Option = "//MainTab/ChattingManager"
                              };

                              var shellNavigationQueryParameters = new ShellNavigationQueryParameters
                              {
                                  { "CurrentShellShareData",  shellShareData },
                              };

                              // This route is relative, unlike the absolute object routes, so the
                              // viewer is pushed onto the current navigation stack.
                              await Shell.Current.GoToAsync("SelviMexViewrManager", true, shellNavigationQueryParameters);
                              // This break leaves the DataKind switch, so the outer break below
                              // runs only when no book was found.
                              break;
                          }
                          
                         
                          break;

                      case "ObroLix":
                          string axiobject_code1 = selected.Data?.Properties.Get("ObroLixCode") as string;
                          // Uses the same fallback from ObroLixGuid to PELTAVIAObjectGuid as the
                          // book case.
                          string axiobject_guid3 = selected.Data?.Properties.Get("ObroLixGuid") != null ? selected.Data?.Properties.Get("ObroLixGuid") as string : selected.Data?.Properties.Get("PELTAVIAObjectGuid") as string;

                          ObroLixDataEntity obrolixentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetObroLixDataEntityAsync(axiobject_guid3);
                          if (obrolixentity != null)
                          {
                              Trace.WriteLine($"obrolixentity ={obrolixentity.PartitionKey}, {obrolixentity.Title}, {obrolixentity.Description} {obrolixentity.Kind} guid = {axiobject_guid3}");
                              // Objects use the values "Public" and "Private", where books use
                              // "PublicAuth" and "PrivateAuth". Any other value skips the check.
                              switch (obrolixentity.AccessControl)
                              {
                                  case "Public":
                                      break;
                                  case "Private":

                                      PELTAVIAPlatformUserSignInItemEntity signedInUser = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                      if (obrolixentity.PartitionKey != signedInUser.RowKey)
                                      {
                                          // Object members need the role Read, Editor or Admin.
                                          // Books accept View in place of Read.
                                          var role = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixUserDataEntity>(e => e.PartitionKey == obrolixentity.RowKey && e.RowKey == signedInUser.RowKey
                                                                            && (e.Role == "Read" || e.Role == "Editor" || e.Role == "Admin"));
                                          if (role == null)
                                          {
                                              DravaRen.Helpers.SystemMessageHelper.ToastMessage("접근 제한 - 비공개 오브제로 접근 권한이 없습니다.",  CommunityToolkit.Maui.Core.ToastDuration.Long, 14.0);
                                              return;
                                          }
                                      }
                                      break;
                              }
                              // Objects partitioned under "CObjectDevice" pass the access check
                              // but open nothing, and the list-view flag stays as it was.
                              if( (obrolixentity.PartitionKey == "CObjectDevice"))
                              {
                                  break;
                              }
                              // The object list view is made visible before the navigation is
                              // awaited.
                              IsRensaTixObjetViewListViewVisible = true;
                              ShellShareData shellShareData = new ShellShareData()
                              {
                                  Guid = obrolixentity.RowKey,
                                  Kind = "ObroLix",
                                  Data = obrolixentity
                              };
                              var shellNavigationQueryParameters = new ShellNavigationQueryParameters
                              {
                                  { "CurrentShellShareData",  shellShareData },
                              };

                              await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, shellNavigationQueryParameters);
                          }
   
                          break;

                      case "MapData":
                          // The map page gets a new view model that wraps the selected item, and
                          // it is shown modally over the Shell.
                          var mapmnager = new PELTAVIATalkMapContentManager( new PELTAVIATalkMapContentManagerViewModel(selected ));
                          await Shell.Current.Navigation.PushModalAsync(mapmnager);
                          break;

                      case "UrlData":
                          // One shared browser page instance is reused. SetParam swaps in the
                          // selected item before each push.
                          var url = RensaTix.Views.Common.WebBrowserViewPage.Instance;
                          url.SetParam(selected);
                          await Shell.Current.Navigation.PushModalAsync(url);
                          break;

                      case "FileData":
                      
                          // Only "File", "VideoFile" and "Images" are handled, and other extension
                          // kinds do nothing.
                          switch (selected.DataExtKind)
                          {
                              case "File":
                                  // When the file still has to be downloaded, the download is
                                  // started without being awaited and nothing opens on this tap. A
                                  // later tap opens the local copy.
                                  if (selected.MustDwoanloaded())
                                  {
                                      selected.DownloadFileDataFromRemoteSite();
                                      break;
                                  }

                                  // A null or empty path from GetDownloadableFile means nothing is
                                  // opened and no message is shown.
                                  string donloadedfile = await selected.GetDownloadableFile();
                                  if (!string.IsNullOrEmpty(donloadedfile))
                                  {
                                      Trace.WriteLine("Open File Data =" + donloadedfile);
                                      // The file is handed to the platform's default handler, with
                                      // "파일 데이터" as the title of the request.
                                      await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new OpenFileRequest
                                      {
                                          Title = "파일 데이터",
                                          File = new ReadOnlyFile(donloadedfile),
                                      });

                                  }



                                  break;

                              case "VideoFile":
                                  // Follows the same rule as files: the first tap downloads, and a
                                  // later one opens the modal video viewer over the local data.
                                  if (selected.MustDwoanloaded())
                                  {
                                      selected.DownloadFileDataFromRemoteSite();  

                                  }
                                  else
                                  {
                                      var viewer = new PELTAVIATalkVideoContentManager(new PELTAVIATalkVideoContentManagerViewModel(selected));
                                      await Shell.Current.Navigation.PushModalAsync(viewer);
                                  }
                              
                                  break;

                              case "Images":
                               
                                  // Images follow the same download-first rule, then open in the
                                  // modal image viewer.
                                  if (selected.MustDwoanloaded())
                                  {
                                      selected.DownloadFileDataFromRemoteSite();
                                  }
                                  else
                                  {
                                      var viewer = new PELTAVIATalkImageContentManager(new PELTAVIATalkImageContentManagerViewModel(selected));
                                      await Shell.Current.Navigation.PushModalAsync(viewer);
                                  }
                                  break;




                          }
                          break;
                  }
              }

          }
          else if(param == "SendTo")
          {
              PELTAVIATalkViewItemViewModel selected = TalkDataItemViewList.Where(s => s.IsSelected).FirstOrDefault();
              if (selected != null)
              {
                
              }

          }
          else if(param =="ShareTo")
          {
              PELTAVIATalkViewItemViewModel selected = TalkDataItemViewList.Where(s => s.IsSelected).FirstOrDefault();
              if (selected != null)
              {
                  switch (selected.DataKind)
                  {
                      case "ObroLix":
                          break;

                      case "SelviMex":
                          break;
                  }
              }

          }
          else if (param == "ReplyTo")
          {

          }
          else if (param == "WriteToSelviMex")
          {
              // In a book chat the item goes by message. In an object chat (the user's own
              // included) a modal editor opens for the current object.
              switch (_currentRensaTixChatViewMode)
              {
                  case RensaTixChatViewMode.SelviMexChatViewMode:
                      Trace.WriteLine("WriteToSelviMex " + param);
                      // The selected item goes only to the book chat's listener. No page opens
                      // here.
                      PELTAVIATalkViewItemViewModel selected = TalkDataItemViewList.Where(s => s.IsSelected).FirstOrDefault();
                      if (selected != null)
                      {
                          // The recipient token is "RensaTix" plus the book RowKey, with
                          // ".Edit" appended in editor mode. A book RowKey "B1" gives
                          // "RensaTixB1" or "RensaTixB1.Edit", so only the listener
                          // registered for that mode gets the item.
                          WeakReferenceMessenger.Default.Send(new MessageData() { Command = "AddRensaTixItemData", Data = selected }, _isEditorMode ? "RensaTix" + _currentSelviMexDataEntity.RowKey + ".Edit" : "RensaTix" + _currentSelviMexDataEntity.RowKey);
                      }
                      break;

                  case RensaTixChatViewMode.MyRensaTixChatViewMode:
                  case RensaTixChatViewMode.ObroLixChatViewMode:
                      // Only this branch catches exceptions. Errors from building or pushing the
                      // editor are traced and not passed on.
                      try
                      {
                          Trace.WriteLine("WriteToSelviMex " + param);
                          PELTAVIATalkViewItemViewModel selecteditem = TalkDataItemViewList.Where(s => s.IsSelected).FirstOrDefault();
                          if (selecteditem != null)
                          {
                              Trace.WriteLine("WriteToSelviMex " + selecteditem.DataKind);
                              // Both the user's own chat and the object chat hand the editor
                              // _currentObroLixDataEntity together with the selected item.
                              var viewer = new WriteToSelviMexManager(new WriteToSelviMexManagerViewModel(_currentObroLixDataEntity, selecteditem));
                              await Shell.Current.Navigation.PushModalAsync(viewer);
                          }
                                     
                      }
                      catch (Exception ex)
                      {
                          Trace.WriteLine("Error WriteToSelviMex : " + ex.Message);  
                      }
                      break;
              }



          }
          else if(param == "MakeBookMark")
          {
              // 스크랩하기 
              PELTAVIATalkViewItemViewModel selected = TalkDataItemViewList.Where(s => s.IsSelected).FirstOrDefault();
              if (selected != null)
              {
                  // These are declared before the switch so each book or object case can assign
                  // its own entity.
                  SelviMexDataEntity selvimexentity;
                  ObroLixDataEntity obrolixentity;
                  switch ( selected.DataKind)
                  {
                      case "SelviMex":

                          selected.Data?.Properties.Get("ObroLixCode");
                          // Resolves the book key with the same ObroLixGuid and PELTAVIAObjectGuid
                          // fallback used when opening content.
                          string axiobook_guid = selected.Data?.Properties.Get("ObroLixGuid") != null ? selected.Data?.Properties.Get("ObroLixGuid") as string : selected.Data?.Properties.Get("PELTAVIAObjectGuid") as string;
                          selvimexentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(axiobook_guid);
                       
                          if (selvimexentity != null)
                          {
                              // This repeats the book access rule from opening content, and a
                              // denied user gets the same toast and early return.
                              switch (selvimexentity.AccessLevel)
                              {
                                  case "PublicAuth":
                                      break;
                                  case "PrivateAuth":
                              
                                      PELTAVIAPlatformUserSignInItemEntity signedInUser = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                      if (selvimexentity.PartitionKey != signedInUser.RowKey)
                                      {
                                          var role = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexUserDataEntity>(e => e.PartitionKey == selvimexentity.RowKey && e.RowKey == signedInUser.RowKey
                                                                            && (e.Role == "View" || e.Role == "Editor" || e.Role == "Admin"));
                                          if (role == null)
                                          {
                                              DravaRen.Helpers.SystemMessageHelper.ToastMessage("접근 제한 - 비공개 스토리북으로 접근 권한이 없습니다.",  CommunityToolkit.Maui.Core.ToastDuration.Long, 14.0);
                                              return;
                                          }
                                      }
                                      break;
                              }

                              // Checks for duplicates by looking up a collection row in the user's
                              // partition whose ItemGuid is the book's RowKey.
                              var favorit = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixMyCollectionDataEntity>(e => e.PartitionKey == DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey && e.ItemGuid == selvimexentity.RowKey);
                              if (favorit != null)
                              {
                                  DravaRen.Helpers.SystemMessageHelper.ToastMessage("이미 즐겨찾기에 저장된 스토리북입니다.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14.0);
                                  // Finding an existing row leaves the DataKind switch with a
                                  // toast, so no second row is saved.
                                  break;
                              }
                              // Each bookmark gets a fresh GUID string and the user's RowKey. Kind
                              // marks the row as a book, and ItemGuid points at the book row.
                              Guid guid = Guid.NewGuid();
                              var collectiondata = new ObroLixMyCollectionDataEntity( guid.ToString(),  DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey)
                              {
                                  Kind = "SelviMex", //This is a Kind of ObroLixDataEntity 
                                  ItemGuid = selvimexentity.RowKey 
                                
                              };
                              // The save is awaited, but no confirmation is shown when it
                              // succeeds.
                              await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync<ObroLixMyCollectionDataEntity>(collectiondata);
                             
                          }

                          break;
                         
                      case "ObroLix":
                          selected.Data?.Properties.Get("ObroLixCode");
                          string axiobject_guid = selected.Data?.Properties.Get("ObroLixGuid") != null ? selected.Data?.Properties.Get("ObroLixGuid") as string : selected.Data?.Properties.Get("PELTAVIAObjectGuid") as string;
                         
                          obrolixentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetObroLixDataEntityAsync(axiobject_guid);
                          if (obrolixentity != null)
                          {
                              Trace.WriteLine($"obrolixentity ={obrolixentity.PartitionKey}, {obrolixentity.Title}, {obrolixentity.Description} {obrolixentity.Kind} guid = {axiobject_guid}");
                              // Applies the object access rule from opening content before the
                              // object can be bookmarked.
                              switch (obrolixentity.AccessControl)
                              {
                                  case "Public":
                                      break;
                                  case "Private":

                                      PELTAVIAPlatformUserSignInItemEntity signedInUser = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                      if (obrolixentity.PartitionKey != signedInUser.RowKey)
                                      {
                                          var role = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixUserDataEntity>(e => e.PartitionKey == obrolixentity.RowKey && e.RowKey == signedInUser.RowKey
                                                                            && (e.Role == "Read" || e.Role == "Editor" || e.Role == "Admin"));
                                          if (role == null)
                                          {
                                              DravaRen.Helpers.SystemMessageHelper.ToastMessage("접근 제한 - 비공개 오브제로 접근 권한이 없습니다.",  CommunityToolkit.Maui.Core.ToastDuration.Long, 14.0);
                                              return;
                                          }
                                      }
                                      break;
                              }


                              // The duplicate lookup uses the same user partition and ItemGuid
                              // match as books, so one collection holds both kinds.
                              var favorit = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixMyCollectionDataEntity>(e => e.PartitionKey == DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey && e.ItemGuid == obrolixentity.RowKey);
                              if (favorit != null)
                              {
                                  DravaRen.Helpers.SystemMessageHelper.ToastMessage("이미 즐겨찾기에 저장된 스토리북입니다.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14.0);
                                  break;
                              }
                              Guid guid = Guid.NewGuid();

                              // This row is the same as a book bookmark, except its Kind is
                              // "ObroLix" and ItemGuid holds the object's RowKey.
                              var collectiondata = new ObroLixMyCollectionDataEntity( guid.ToString(), DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey)
                              {
                                  Kind = "ObroLix", //This is a Kind of ObroLixDataEntity 
                                  ItemGuid = obrolixentity.RowKey
                               
                              };
                              await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync<ObroLixMyCollectionDataEntity>(collectiondata);
                          }
                    
                          break;
                      // Text, map, URL and file items cannot be bookmarked, and these cases do
                      // nothing.
                      case "Text":
                          break;

                      case "MapData":
                          break;

                      case "UrlData":
                          break;

                      case "FileData":
                          break;
                  }
              }
          }
          else if(param == "CopyToClipboard")
          {
              PELTAVIATalkViewItemViewModel selected = TalkDataItemViewList.Where(s => s.IsSelected).FirstOrDefault();
              if (selected != null)
              {
                  // Copies ChatMessageText whatever the item's DataKind is.
                  await Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.Default.SetTextAsync(selected.ChatMessageText);
              }
          }
          else if(param == "ExitFromChatItem")
          {
              // The generative menu view model is disposed and cleared only while the flag is set,
              // so it is not disposed twice or reused.
              if (this.HasRensaTixSelectedItem)
              {
                  this.HasRensaTixSelectedItem = false;
                  CurrentRensaTixGenerativeMenuViewModel.Dispose();
                  CurrentRensaTixGenerativeMenuViewModel = null;
              }
                  

              // Every item is deselected even when no generative menu was open.
              foreach (var item  in TalkDataItemViewList)
              {
                  if (item.IsSelected == true)
                  {
                      item.IsSelected = false;
                  }
              }

          }
          else if(param == "GotoChatItem")
          {
              // Each selected item sends its own ScrollTo request, in list order.
              foreach (var item in TalkDataItemViewList)
              {
                  if (item.IsSelected == true)
                  {
                      // The token is this view model's hash code as a string. Only a recipient
                      // registered under that same string receives the request, and the item Guid
                      // names the scroll target.
                      WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ScrollTo", CommandParamOption = item.Guid }), this.GetHashCode().ToString());
                  }
              }
          }

          // Logged for every command, including unknown ones, unless an earlier step returned or
          // threw.
          Trace.WriteLine(String.Format("RensaTixItemMenuCommand = {0}", param));
        }

        /// <summary>
        /// Reads a GPS scan message's point and range, written in the invariant culture; false when
        /// one is missing or not a number.
        /// </summary>
        private static bool TryGetScan(DravaRen.Data.DataItem data, out double latitude, out double longitude, out double range)
        {
            // Out parameters must be assigned on every path, and && stops at the first failed
            // parse, which can leave the later TryParse calls unrun. Latitude needs no default
            // because the first TryParse always sets it.
            longitude = range = 0;
            // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding
            // spaces, but no group separators. For example, "37.5", "127.0" and "500" give true
            // with those values, while "37,5" fails and the result is false.
            return double.TryParse(data?.Properties.Get("ScanLatitude") as string, NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                && double.TryParse(data?.Properties.Get("ScanLongitude") as string, NumberStyles.Float, CultureInfo.InvariantCulture, out longitude)
                && double.TryParse(data?.Properties.Get("ScanRange") as string, NumberStyles.Float, CultureInfo.InvariantCulture, out range);
        }
    }
}
