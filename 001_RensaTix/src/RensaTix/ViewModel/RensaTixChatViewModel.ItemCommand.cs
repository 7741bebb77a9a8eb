/*
 * Handles commands raised on chat talk items. A CommandParamData names the item by Guid and
 * carries a command string; the item is looked up, input mode is cleared, and the work is then
 * chosen by the command and by the item's DataKind or DataName. Many branches end the same way:
 * they set HasRensaTixSelectedItem, dispose the previous CurrentRensaTixGenerativeMenuViewModel
 * and build a new one for the item. The Select command also opens views specific to the item: GPS
 * scans, SelviMex and ObroLix entries after an access check, map and browser modals, and file
 * launch or the media viewer through Shell navigation. State shared across these branches is the
 * menu view model, the selection and menu-visibility flags, CurrentAddress and
 * IsSelviMexStoryContainerVisible.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices.JavaScript;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Data;
using DravaRen.Helpers;
using Newtonsoft.Json;
using VelleRio.CloudService.Azure.TableDataEntity;
using RestSharp;

namespace RensaTix.ViewModel
{
	public partial class RensaTixChatViewModel : ObservableObject, IDisposable
	{
		/// <summary>
		/// A param that is not a CommandParamData, or whose Guid matches no talk item, makes the
		/// whole call a no-op, and input mode is then left untouched.
		/// </summary>
		private async Task ProcessRensaTixItemCommand(object param)
		{
			if (param is CommandParamData cp)
			{
				var selected = GetSelectedTalkViewItem(cp.Guid);
				if (selected != null)
				{
					// Input mode is cleared for every item that is found, before the command is
					// dispatched, even for commands that go on to do nothing.
					ClearInputMode();
					switch (cp.CommandParam)
					{
						case "UpdateAndSave":
							break;
						case "Share":
							// Share builds the menu view model for Text, SelviMex and ObroLix
							// items but, unlike LongPressSelect, never sets
							// IsRensaTixItemMenuVisible.
							if (selected != null)
							{
								switch (selected.DataKind)
								{
									case "Text":
									case "SelviMex":
									case "ObroLix":
										HasRensaTixSelectedItem = true;
										// The previous menu view model is disposed before its
										// reference is overwritten; without this step the old
										// instance would be dropped while still undisposed.
										if (CurrentRensaTixGenerativeMenuViewModel != null)
										{
											CurrentRensaTixGenerativeMenuViewModel.Dispose();
										}
										CurrentRensaTixGenerativeMenuViewModel = new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
										break;
									case "FileData":
										break;
								}
							}
							break;
						case "LongPressSelect":
							if (selected != null)
							{
								// Timestamp, exit-group and add-member event rows get no menu on
								// long press; any other DataName gets a fresh menu view model and
								// makes the item menu visible.
								switch (selected.DataName)
								{
									case "TalkDataTimestamp":
									case "TalkDataExitGroupEvent":
									case "TalkDataAddMemberEvent":
										break;
									default:
										HasRensaTixSelectedItem = true;
										CurrentRensaTixGenerativeMenuViewModel?.Dispose();
										CurrentRensaTixGenerativeMenuViewModel = new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
										IsRensaTixItemMenuVisible = true;
										break;
								}
							}
							break;
						case "MenuPressed":
							switch(cp.CommandSubParam)
							{
								case "DoPostingAIBook":
									var bus = selected.Data;
									if (bus == null)
									{
										break;
									}
									var busKind = bus.Properties.Get("DataKind");
									break;
							}
							break;
						case "Select":
							System.Diagnostics.Trace.WriteLine("selected.Kind =" + selected.Kind);
							// Select dispatches on DataKind; a kind with no case here does
							// nothing, and the call ends by clearing the local reference.
							switch (selected.DataKind)
							{
								case "Text":
									// Operation is taken only as a string, so a non-string value
									// gives null, no operation case matches, and only the menu is
									// rebuilt.
									var operation = selected.Data?.Properties.Get("Operation") as String;
									System.Diagnostics.Trace.WriteLine("selected.Kind operation=" + operation);
									switch (operation)
									{
										case "GPSScan":
											// When any scan value is missing or not an invariant-culture
											// number, the scan is skipped and the menu is still shown.
											if (!TryGetScan(selected.Data, out double latitude, out double longitude, out double range))
											{
												break;
											}
											string address= selected.Data?.Properties.Get("ScanAddress") as String;
											System.Diagnostics.Trace.WriteLine(
								$"GPSScan ={latitude}, {longitude} {range} {address}");
											// The container flag and CurrentAddress are set before
											// the scan is awaited, so both are already updated
											// while ScanObroLixsAt runs; the address may be null
											// if ScanAddress is missing.
											IsSelviMexStoryContainerVisible = true;
											CurrentAddress = address;
											// The Location is built from latitude and longitude
											// only; range is read by TryGetScan but used here only
											// in the trace line.
											await ScanObroLixsAt(
												new Microsoft.Maui.Devices.Sensors.Location(
													latitude, longitude));
											break;
										case "ChatWithRensaTix":
											var objetGuid = selected.Data?.Properties.Get("ObroLixEntityGuid") as String;
											var friendGuid = selected.Data?.Properties.Get("FriendGuid") as string;
											// The entity is fetched only when both
											// ObroLixEntityGuid and FriendGuid are non-empty
											// strings.
											if (!String.IsNullOrEmpty(objetGuid)
											    && !String.IsNullOrEmpty(friendGuid))
											{
												var entity = await VelleRio.CloudService.Azure.CloudServices
													.ObroLixServiceManager.Instance
													.GetObroLixDataEntityAsync(objetGuid);
											}
											break;
									}
									// After the operation switch, every Text item gets the
									// selected flag and a new menu view model, including items
									// whose scan was skipped.
									HasRensaTixSelectedItem = true;
									if (CurrentRensaTixGenerativeMenuViewModel != null)
									{
										CurrentRensaTixGenerativeMenuViewModel.Dispose();
									}
									CurrentRensaTixGenerativeMenuViewModel = new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
									break;
								case "MessageData":
									var kind = selected.Data?.Properties.Get("MessageKind") as String;
									var dataKind = selected.Data?.Properties.Get("DataMessageKind");
									var operation1 = selected.Data?.Properties.Get("Operation") as String;
									System.Diagnostics.Trace.WriteLine("selected.Kind operation=" + operation1);
									// Every MessageKind, listed or not, reaches the same default
									// code, so the labels above do not change the outcome; only a
									// DataMessage whose Operation is GPSScan and whose values
									// parse starts a scan.
									switch (kind)
									{
										case "Erroressage":
										case "WnarrningMessage":
										case "InfoMessage":
										case "ADMessage":
										case "AlaramMessage":
										default:
											if (kind== "DataMessage")
											{
												// This has the same parse rules as the Text GPSScan
												// branch: a missing or malformed value skips the scan.
												if (operation1 == "GPSScan"
												    && TryGetScan(selected.Data, out var latitude, out var longitude, out var range))
												{
													
													var address= selected.Data?.Properties.Get("ScanAddress") as String;
													IsSelviMexStoryContainerVisible = true;
													CurrentAddress = address;
													await ScanObroLixsAt(
														new Microsoft.Maui.Devices.Sensors.Location(
															latitude, longitude));
												}
											}
											break;
									}
								
									// The menu is rebuilt for every MessageData item, whether or
									// not a scan ran.
									HasRensaTixSelectedItem = true;
									if (CurrentRensaTixGenerativeMenuViewModel != null)
									{
										CurrentRensaTixGenerativeMenuViewModel.Dispose();
									}

									CurrentRensaTixGenerativeMenuViewModel = new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
									break;
								case "AudioData":
									// PlayAndStopAduio is called on the item before the selection
									// flag and the menu are updated.
									selected.PlayAndStopAduio();
									HasRensaTixSelectedItem = true;
									if (CurrentRensaTixGenerativeMenuViewModel != null)
									{
										CurrentRensaTixGenerativeMenuViewModel.Dispose();
									}
									CurrentRensaTixGenerativeMenuViewModel = new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
									break;
								case "SelviMex":
									var code = selected.Data?.Properties.Get("ObroLixCode");
									// The guid is read from ObroLixGuid and falls back to the
									// PELTAVIAObjectGuid spelling, so items stored with either key
									// resolve.
									var guid = selected.Data?.Properties.Get("ObroLixGuid") != null ?
											selected.Data?.Properties.Get("ObroLixGuid") as String
											: selected.Data?.Properties.Get("PELTAVIAObjectGuid") as String;
									// If the lookup returns null, nothing is opened; this branch
									// never sets the selection flag or builds a menu, in either
									// outcome.
									var selvimexentity=
										await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(guid);
									if (selvimexentity != null)
									{
										// PublicAuth and any AccessLevel not listed pass straight
										// through. PrivateAuth lets the owner pass, meaning entity
										// PartitionKey equals the user's RowKey. Anyone else needs
										// a SelviMexUserDataEntity whose PartitionKey is the
										// entity RowKey, whose RowKey is the user's RowKey and
										// whose Role is View, Editor or Admin.
										switch (selvimexentity.AccessLevel)
										{
											case "PublicAuth":
												break;
											case "PrivateAuth":
												// UserEntity is dereferenced without a null check
												// here, so opening a private entry that the user
												// does not own assumes a user is signed in.
												var signedInUser = GlobalParameters.Instance.UserEntity;
												if (selvimexentity.PartitionKey != signedInUser.RowKey)
												{
													var role = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexUserDataEntity>(e =>
														e.PartitionKey == selvimexentity.RowKey && e.RowKey == signedInUser.RowKey
														                                       && (e.Role=="View"|| e.Role=="Editor"
														                                                                   || e.Role=="Admin"));
													if (role == null)
													{	
														SystemMessageHelper.ToastMessage("접근 제한 - 비공개 스토리북으로 접근 권한이 없습니다.",
															ToastDuration.Long, 14);
														// On a denied access a long toast is shown and the
														// method returns at once, so no read event is sent
														// and no navigation happens.
														return;
													}
												}
												break;
										}
										
										// The read event is sent without awaiting and gets the
										// entity RowKey in two argument positions; the user key is
										// passed through ?. and can be null.
										RensaTix.Helpers.PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent",
											selvimexentity.RowKey,selvimexentity.RowKey,GlobalParameters.Instance.UserEntity?.RowKey);
										// The entity travels to the target page inside a
										// ShellShareData under the query key
										// CurrentShellShareData; Option holds a route string
										// handed to that page.
										ShellShareData sd = new ShellShareData{ Guid = selvimexentity.RowKey, Kind = "OpenSelviMex", Data = selvimexentity, Option = "//MainTab/ChattingManager" };
										ShellNavigationQueryParameters applicationNavigationQueryParameters = new ShellNavigationQueryParameters();
										applicationNavigationQueryParameters.Add("CurrentShellShareData", sd);
										await Shell.Current.GoToAsync("SelviMexViewrManager",
											true, applicationNavigationQueryParameters);
										
									}
									break;
								case "ObroLix":
									var code1 = selected.Data?.Properties.Get("ObroLixCode");
									var guid1 = selected.Data?.Properties.Get("ObroLixGuid") != null ?
											selected.Data?.Properties.Get("ObroLixGuid") as String
											: selected.Data?.Properties.Get("PELTAVIAObjectGuid") as String;
									var obrolixentity =
										await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetObroLixDataEntityAsync(guid1);
									if (obrolixentity != null)
									{
										System.Diagnostics.Trace.WriteLine(
											$"obrolixentity ={obrolixentity.PartitionKey}, {obrolixentity.Title}, {obrolixentity.Description} {obrolixentity.Kind} guid = {guid1}");
										// The ObroLix check mirrors the SelviMex one, but it uses
										// Public and Private values and accepts Read instead of
										// View as the lowest granted role.
										switch (obrolixentity.AccessControl)
										{
											case "Public":
												break;
											case "Private":
												var signedInUser = GlobalParameters.Instance.UserEntity;
												if (obrolixentity.PartitionKey != signedInUser.RowKey)
												{
													var role = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixUserDataEntity>(e =>
														e.PartitionKey == obrolixentity.RowKey && e.RowKey == signedInUser.RowKey
														                                        && (e.Role=="Read"|| e.Role=="Editor"
														                                                                   || e.Role=="Admin"));
													if (role == null)
													{	
														SystemMessageHelper.ToastMessage("접근 제한 - 비공개 오브제로 접근 권한이 없습니다.",
															ToastDuration.Long, 14);
														return;
													}
												}
												break;
										}
										// An entry whose PartitionKey is CObjectDevice passes the
										// access check but causes no navigation; this branch also
										// builds no menu.
										if (obrolixentity.PartitionKey != "CObjectDevice")
										{
											ShellShareData sd = new ShellShareData { Guid = obrolixentity.RowKey, Kind = "ObroLix", Data = obrolixentity,Option="//RensaTix"};
											ShellNavigationQueryParameters applicationNavigationQueryParameters = new ShellNavigationQueryParameters();
											applicationNavigationQueryParameters.Add("CurrentShellShareData", sd);
											await Shell.Current.GoToAsync("//MainTab/ObroLixCollection",
												true, applicationNavigationQueryParameters);
											
										}
									}
									break;
								case "MapData":
									// The map modal is given a view model wrapping the item; the
									// menu view model is built only after the push call returns.
									RensaTix.Views.PELTAVIATalk.PELTAVIATalkMapContentManager itWindowMap =
										new RensaTix.Views.PELTAVIATalk.PELTAVIATalkMapContentManager(
											new PELTAVIATalkMapContentManagerViewModel(selected));
									await Shell.Current.Navigation.PushModalAsync(itWindowMap);
									HasRensaTixSelectedItem = true;
									if (CurrentRensaTixGenerativeMenuViewModel != null)
									{
										CurrentRensaTixGenerativeMenuViewModel.Dispose();
									}
									CurrentRensaTixGenerativeMenuViewModel =
										new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
									break;
								case "UrlData":
									// The shared Instance page is reused for every URL item and
									// receives the current item through SetParam before it is
									// pushed.
									RensaTix.Views.Common.WebBrowserViewPage itDialog =RensaTix.Views.Common.WebBrowserViewPage.Instance;
									itDialog.SetParam(selected);
									await Shell.Current.Navigation.PushModalAsync(itDialog);
									HasRensaTixSelectedItem = true;
									if (CurrentRensaTixGenerativeMenuViewModel != null)
									{
										CurrentRensaTixGenerativeMenuViewModel.Dispose();
									}
									CurrentRensaTixGenerativeMenuViewModel =
										new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
									break;
								case "FileData":
									// The three file kinds follow one rule. An item that still
									// must be downloaded only starts
									// DownloadFileDataFromRemoteSite, called without await, and
									// gets no menu. A local item is opened and then gets the
									// selection flag and a new menu.
									var fileextkind = selected.DataExtKind;
									switch (fileextkind)
									{
										case "File":
											if (selected.MustDwoanloaded())
											{
												selected.DownloadFileDataFromRemoteSite();
											}
											else
											{
												var file =await selected.GetDownloadableFile();
												// A null or empty path skips the launcher, but the
												// menu is still rebuilt below.
												if (!String.IsNullOrEmpty(file))
												{
													System.Diagnostics.Trace.WriteLine("Open File Data =" + file);
													await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Microsoft.Maui.ApplicationModel.OpenFileRequest
													{
														Title = "파일 데이터",
														File = new Microsoft.Maui.Storage.ReadOnlyFile(file)
													});
												}
												HasRensaTixSelectedItem = true;
												if (CurrentRensaTixGenerativeMenuViewModel != null)
												{
													CurrentRensaTixGenerativeMenuViewModel.Dispose();
												}
												CurrentRensaTixGenerativeMenuViewModel =
													new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
											}
											break;
										case "VideoFile":
											if (selected.MustDwoanloaded())
											{
												selected.DownloadFileDataFromRemoteSite();
											}
											else
											{
												// Video and image items both go to
												// MediaViewerManager and differ only in Kind,
												// OpenVideo or OpenImageList; the item's Data is
												// passed as both SelectedData and Data.
												ShellShareData sd = new ShellShareData { Guid = selected.Guid, Kind = "OpenVideo",Param="FomChatting", SelectedData=selected.Data, Data=selected.Data, Option = "//MainTab/SelviMex" };
												ShellNavigationQueryParameters applicationNavigationQueryParameters = new ShellNavigationQueryParameters();
												applicationNavigationQueryParameters.Add("CurrentShellShareData", sd);
												await Shell.Current.GoToAsync("MediaViewerManager",
													true, applicationNavigationQueryParameters);	
												HasRensaTixSelectedItem = true;
												if (CurrentRensaTixGenerativeMenuViewModel != null)
												{
													CurrentRensaTixGenerativeMenuViewModel.Dispose();
												}
												CurrentRensaTixGenerativeMenuViewModel =
													new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
											}
											break;
										case "Images":
											if (selected.MustDwoanloaded())
											{
												selected.DownloadFileDataFromRemoteSite();
											}
											else
											{
												ShellShareData sd = new ShellShareData { Guid = selected.Guid, Kind = "OpenImageList",Param="FomChatting", SelectedData=selected.Data, Data=selected.Data, Option = "//MainTab/SelviMex" };
												ShellNavigationQueryParameters applicationNavigationQueryParameters = new ShellNavigationQueryParameters();
												applicationNavigationQueryParameters.Add("CurrentShellShareData", sd);
												await Shell.Current.GoToAsync("MediaViewerManager",
													true, applicationNavigationQueryParameters);	
												HasRensaTixSelectedItem = true;
												if (CurrentRensaTixGenerativeMenuViewModel != null)
												{
													CurrentRensaTixGenerativeMenuViewModel.Dispose();
												}
												CurrentRensaTixGenerativeMenuViewModel =
													new RensaTixGenerativeMenuViewModel(selected, RensaTixItemMenuCommand);
											}
											break;
											
									}
									break;
							}
							// Only the local reference is cleared here; this runs after every
							// Select case except the access-denied returns.
							selected = null;
							break;
					}
				}
			}
		}
	}
}
