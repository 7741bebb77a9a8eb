/*
 * Dispatches the objet page's menu and sheet actions, picking the case by the string parameter
 * and, for most actions, acting on the first MyObjetItems entry whose IsSelected is true. Each
 * case asks the user through a popup, alert or modal page, then reads or writes friend, collection
 * and objet rows through ObroLixServiceManager. A friendship is stored as two
 * PELTAVIARensaTixObjetFriendDataEntity rows with PartitionKey and RowKey swapped, so adding,
 * accepting or removing a friend touches both rows; when adding, a failed second save deletes the
 * first row again. After a change, a case either edits MyObjetItems directly and calls
 * UpdateFilteredData so FilteredMyObjetItems follows, or reloads everything through
 * LoadObroLixContent. Most cases first set menu visibility flags to false, and any case that
 * returns early skips the trace written at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Web;

using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.ViewModel;
using RensaTix.Views;
using RensaTix.Views.ObroLix;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Xaml;

using Plugin.Maui.Audio;

using PELTAVIAAgent.PELTAVIAData;

using DravaRen.Data;
using DravaRen.Helpers;

using Newtonsoft.Json;


namespace RensaTix.ViewModel
{
	public partial class ObroLixMainPageViewModel : ObservableObject
	{

		/// <summary>
		/// The toolkit source generator turns this async method into an asynchronous
		/// NavigateCommand, so the view binds to that command and passes one of the case labels
		/// below as the command parameter; an unknown label matches no case and only reaches the
		/// trace at the end.
		/// </summary>
		[RelayCommand]
		public async Task Navigate(string param)
		{
			// Each case below is wrapped in its own braces so that several of them can declare
			// locals named selected, popup, result or found without clashing.
			switch (param)
			{
				case "OrderObroLixMarker":
				{
					IsObroLixMenuVisible = false;
					// Only the first selected item is used; if none is selected the case closes
					// the menu and does nothing else.
					var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					if (selected != null)
					{
						var popup = new ObroLixMarkerManagerPopup(new ObroLixMarkerManagerViewModel(selected.Entity));
						// The bool result of the marker popup is not read; the case only waits for
						// the popup to close.
						await Shell.Current.ShowPopupAsync<bool>(popup);
					}
					break;
				}

				case "ProfileClose":
				{
					IsObroLixMenuVisible = false;
					var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					if (selected != null)
					{
						// The user must confirm blocking before anything is written; answering
						// with the cancel button returns and skips the final trace.
						bool answer = await Shell.Current.DisplayAlertAsync("확인", "해당 컨텐츠의 소유자를 차단합니다. 진행할까요?", "차단하기", "취소");
						if (!answer)
							return;

						// Own objets cannot be blocked, and a selected item whose Kind is neither
						// "MyObjet" nor "FriendsObjet" falls through without any message.
						if (selected.Kind == "MyObjet")
						{
							await Shell.Current.DisplayAlertAsync("확인", "내 오브제는 차단할수 없습니다.", "확인");
							return;
						}

						if (selected.Kind == "FriendsObjet")
						{
							string[] columns = { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID", "ObroLixCode", "Timestamp" };
							// The owner is looked up by matching the sign-in entity's RowKey to
							// the objet's PartitionKey, so an objet's PartitionKey holds its
							// owner's user key; only the listed columns are fetched.
							var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == selected.Entity.PartitionKey, columns);
							if (collabUserEntity != null)
							{
								var userentity = GlobalParameters.Instance.UserEntity;
								// The row is keyed (current user, owner), matching the
								// PartitionKey and RowKey the read below filters on, so the
								// constructor takes the partition key first and the row key
								// second.
								var friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(userentity.RowKey, collabUserEntity.RowKey)
								{
									Ack = "Request",
									Status = "Blocked"
								};

								// When the first save succeeds, the same row is read back and
								// Status set to Blocked and saved a second time; if the read finds
								// nothing, the first save stands as written.
								if (await ObroLixServiceManager.Instance.SaveTableDataAsync(friendEntity))
								{
									friendEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == userentity.RowKey && e.RowKey == collabUserEntity.RowKey);
									if (friendEntity != null)
									{
										friendEntity.Status = "Blocked";
										await ObroLixServiceManager.Instance.SaveTableDataAsync(friendEntity);
									}
								}

								// The block is also recorded as a report log whose payload is this
								// data item serialised to JSON, naming the blocked and blocking
								// user keys and where the block happened; a null JSON string is
								// sent as an empty string.
								var blockItem = DravaRen.Data.DataItemHelper.BuildDefaultDataItem();
								blockItem.Name = "BlockUser";
								DravaRen.Data.DataItemHelper.SetString(blockItem, "BlockeduserGuid", collabUserEntity.RowKey);
								DravaRen.Data.DataItemHelper.SetString(blockItem, "BlockinguserGuid", userentity.RowKey);
								DravaRen.Data.DataItemHelper.SetString(blockItem, "Where", "ObjetCollection");

								// The lists are rebuilt only when the log call returns a result,
								// so a failed log leaves the blocked owner's objets on screen
								// until the next reload, while the confirmation alert below still
								// shows.
								var log = await LogHelper.CreateLogWithResult(GlobalParameters.Instance.UserEntity?.RowKey, "Report", "BlockReport", "RensaTix", "ReportSend", JsonDataController.GetJSONStringFromData(blockItem) ?? "");
								if (log != null)
								{
									// Both lists are cleared before the reload, so nothing from
									// the blocked owner is left in either collection; the null
									// argument passes no objet to LoadObroLixContent.
									FilteredMyObjetItems.Clear();
									MyObjetItems.Clear();
									await LoadObroLixContent(null);
								}

								await Shell.Current.DisplayAlertAsync("알림", collabUserEntity.UserName + "님의 오브제(들)이 차단되었습니다.", "확인");
							}
						}
					}
					break;
				}

				case "ReportObroLix":
				{
					// Both the objet menu and the user item menu are hidden at once by the chained
					// assignment.
					IsObroLixMenuVisible = IsObroLixUserItemMenuVisible = false;
					try
					{
						var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
						if (selected != null)
						{
							if (selected.Kind == "MyObjet")
							{
								// Reporting an own objet is refused with a toast and an early
								// return, which also skips the final trace.
								SystemMessageHelper.ToastMessage("내  오브제는 신고할수 없습니다..", ToastDuration.Long, 14);
								return;
							}

							// The report popup works on the whole selected item and, when
							// confirmed, leaves its choice in ReportActionCommand, which decides
							// the follow-up action below.
							var reportViewModel = new ObroLixSocialPostReportViewModel(selected);
							var popup = new ObroLixReportPopup(reportViewModel);
							var result = await Shell.Current.ShowPopupAsync<bool>(popup);
							// Tapping outside the popup counts as a cancel even if a result was
							// set; only an explicit true result goes on.
							if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
							{
								// Any ReportActionCommand other than the two handled values ends
								// the report with no further action.
								switch (reportViewModel.ReportActionCommand)
								{
									case "ProfileClose":
										if (selected.Kind == "FriendsObjet")
										{
											string[] columns = { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID", "ObroLixCode", "Timestamp" };
											var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == selected.Entity.PartitionKey, columns);
											if (collabUserEntity != null)
											{
												var userentity = GlobalParameters.Instance.UserEntity;
												var friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(userentity.RowKey, collabUserEntity.RowKey)
												{
													Ack = "Request",
													Status = "Blocked"
												};

												if (await ObroLixServiceManager.Instance.SaveTableDataAsync(friendEntity))
												{
													friendEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == userentity.RowKey && e.RowKey == collabUserEntity.RowKey);
													if (friendEntity != null)
													{
														friendEntity.Status = "Blocked";
														await ObroLixServiceManager.Instance.SaveTableDataAsync(friendEntity);
													}
												}

												var blockItem = DravaRen.Data.DataItemHelper.BuildDefaultDataItem();
												blockItem.Name = "BlockUser";
												DravaRen.Data.DataItemHelper.SetString(blockItem, "BlockeduserGuid", collabUserEntity.RowKey);
												DravaRen.Data.DataItemHelper.SetString(blockItem, "BlockinguserGuid", userentity.RowKey);
												DravaRen.Data.DataItemHelper.SetString(blockItem, "Where", "ObjetCollection");

												var log = await LogHelper.CreateLogWithResult(GlobalParameters.Instance.UserEntity?.RowKey, "Report", "BlockReport", "RensaTix", "ReportSend", JsonDataController.GetJSONStringFromData(blockItem) ?? "");
												if (log != null)
												{
													FilteredMyObjetItems.Clear();
													MyObjetItems.Clear();
													await LoadObroLixContent(null);
												}

												await Shell.Current.DisplayAlertAsync("알림", collabUserEntity.UserName + "님의 오브제(들)이 차단되었습니다.", "확인");
											}
										}
										break;

									// Removal chosen inside the report popup is not confirmed
									// again here, unlike the RemoveObroLix case further down,
									// which shows its own alert first.
									case "RemoveObroLix":
										switch (selected.Kind)
										{
											case "FriendsObjet":
												if (selected.ObroLixFriendEntity != null)
												{
													// The mirrored row is found by swapping the keys of
													// the selected item's own friend row: its RowKey
													// becomes the PartitionKey and its PartitionKey the
													// RowKey.
													var oppositeEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == selected.ObroLixFriendEntity.RowKey && e.RowKey == selected.ObroLixFriendEntity.PartitionKey);
													if (oppositeEntity != null)
													{
														// The mirrored row is deleted before the user's own
														// row, and the list item is removed only when both
														// deletes succeed; if the first delete fails no
														// message is shown.
														if (await ObroLixServiceManager.Instance.DeleteTableDataAsync(oppositeEntity))
														{
															if (await ObroLixServiceManager.Instance.DeleteTableDataAsync(selected.ObroLixFriendEntity))
															{
																// Removing from MyObjetItems alone is not enough, so
																// UpdateFilteredData is called afterwards to bring
																// FilteredMyObjetItems in line.
																MyObjetItems.Remove(selected);
																SystemMessageHelper.ToastMessage(selected.ObjetOwner + "님은 오브제 친구목록에서 삭제되었습니다.", ToastDuration.Long, 14);
																UpdateFilteredData();
															}
														}
													}
													else
													{
														SystemMessageHelper.ToastMessage(selected.ObjetOwner + "님을 오브제 친구목록에서 삭제하지 못했습니다.. 관리자에게 문의하세요.", ToastDuration.Long, 14);
													}
												}
												break;

											case "LinkedObjet":
												// Subscribers registered on the
												// "RensaTixItemCommand" token are told the objet is
												// going away before its rows are touched; the short
												// delay gives them time to act.
												WeakReferenceMessenger.Default.Send<MessageData, string>(new MessageData { Command = "RemoveObroLix", Data = selected.Entity }, "RensaTixItemCommand");
												await Task.Delay(100);

												// The bookmark's collection row is looked up through
												// the item's TagData, and the item leaves the list
												// whether or not a row was found or deleted.
												var collectionEntity = await ObroLixServiceManager.Instance.GetObroLixMyCollectionDataEntityAsync(selected.TagData);
												if (collectionEntity != null)
													await ObroLixServiceManager.Instance.DeleteObroLixMyCollectionDataEntityAsync(collectionEntity);

												MyObjetItems.Remove(selected);
												UpdateFilteredData();
												break;
										}
										break;
								}
							}
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine($"ReportObroLix Exception = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
						LogHelper.CreateLogWithException("ObroLixMainPageViewModel", "ReportObroLix", ex);
					}
					break;
				}

				case "ShowObroLixCode":
				{
					// Both the objet menu and the code menu are hidden; the sharing popup is built
					// from the selected objet entity.
					IsObroLixMenuVisible = IsObroLixCodeMenuVisible = false;
					var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					if (selected != null)
					{
						var popup = new ObroLixSharingPopup(new ObroLixSharingViewModel(selected.Entity));
						await Shell.Current.ShowPopupAsync<bool>(popup);
					}
					break;
				}

				case "QueryObjetIndex":
				{
					try
					{
						var keypadViewModel = new NumberInputModeManagerViewModel();
						var popup = new NumberInputModeManager(keypadViewModel);
						// The keypad popup collects the objet code, which is read from ObroLixCode
						// on its view model after an explicit confirm.
						var result = await Shell.Current.ShowPopupAsync<bool>(popup);
						if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
						{
							Trace.WriteLine("ObroLixCode =" + keypadViewModel.ObroLixCode);

							try
							{
								string keyPadInputData = keypadViewModel.ObroLixCode;
								// The lookup is by exact ObroLixCode; a missing objet leads to the
								// toast at the end of this block.
								var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(s => s.ObroLixCode == keyPadInputData);
								if (entity != null)
								{
									// An objet already in the list by RowKey is not added again,
									// whatever its Kind.
									if (MyObjetItems.FirstOrDefault(s => s.Entity.RowKey == entity.RowKey) != null)
									{
										SystemMessageHelper.ToastMessage("이미 오브제 콜랙션 리스트에 있습니다.", ToastDuration.Long, 14);
									}
									else if (entity.Kind == "RensaTix")
									{
										// An objet of Kind "RensaTix" is handled as a way to
										// befriend its owner: the owner is looked up by the
										// objet's PartitionKey and a mutual Accepted friendship is
										// written without asking.
										string[] columns = { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" };
										var collabuserentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.PartitionKey, columns);
										if (collabuserentity != null)
										{
											var userentity = GlobalParameters.Instance.UserEntity;
											// The first row is keyed (owner, current user) with
											// Ack "Allow" and the second (current user, owner)
											// with Ack "Request", so each side of the pair says
											// which user asked.
											var friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(collabuserentity.RowKey, userentity.RowKey)
											{
												Ack = "Allow",
												Status = "Accepted"
											};

											// If the first save fails, nothing is rolled back or
											// shown, but the message send and reload below still
											// run.
											if (await ObroLixServiceManager.Instance.SaveTableDataAsync(friendEntity))
											{
												friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(userentity.RowKey, collabuserentity.RowKey)
												{
													Ack = "Request",
													Status = "Accepted"
												};

												if (await ObroLixServiceManager.Instance.SaveTableDataAsync(friendEntity))
													SystemMessageHelper.ToastMessage(collabuserentity.UserName + "님을 오브제 친구로 등록했습니다.", ToastDuration.Long, 14);
												else
												{
													// When the second row cannot be saved, the first one
													// is deleted by key again so no one-sided friendship
													// is left behind.
													await ObroLixServiceManager.Instance.DeleteTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(collabuserentity.RowKey, userentity.RowKey));
													SystemMessageHelper.ToastMessage(collabuserentity.UserName + "님을 오브제 친구로 등록중 문제가 발생했습니다.. 인터넷 연결을 확인하세요.", ToastDuration.Long, 14);
												}
											}

											// A platform message carrying the "MakeRensaTixFriend"
											// command, sender and receiver keys is sent to the
											// owner, and the list is then reloaded with the found
											// objet passed to LoadObroLixContent.
											var messageItem = DataItemUtility.NewDataItem("ObroLixEvent");
											messageItem.Properties.Set<string>("Command", "PELTAVIAMessageSend");
											messageItem.Properties.Set<string>("CommandParam", "MakeRensaTixFriend");
											messageItem.Properties.Set<string>("Kind", "PELTAVIAMessageEvent");
											messageItem.Properties.Set<string>("To", collabuserentity.RowKey);
											messageItem.Properties.Set<string>("From", GlobalParameters.Instance.UserEntity.RowKey);

											await PELTAVIAAgentManager.SendPELTAVIAMessageTo(collabuserentity.RowKey, messageItem);
											await LoadObroLixContent(entity);
										}
									}
									else if (entity.AccessControl != "Public")
									{
										// Objets whose AccessControl is anything but "Public"
										// cannot be added by code; the alert asks the user to
										// request public access from the owner.
										await Shell.Current.DisplayAlertAsync("오브제 권한", "오브제 [" + entity.Title + "]는 공개된 오브제가 아닙니다. 소유자에게 공개형태로 오브제 권한을 변경할것을 요청하세요.", "확인");
									}
									else
									{
										// For a public objet the owner is looked up as well, so a
										// friendship can be offered before the objet is
										// bookmarked.
										string[] columns = { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" };
										var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.PartitionKey, columns);
										if (collabUserEntity != null)
										{
											var userentity = GlobalParameters.Instance.UserEntity;
											// The existing row is the current user's side of the
											// pair: PartitionKey is the current user, RowKey the
											// owner.
											var existingFriend = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.RowKey == collabUserEntity.RowKey && e.PartitionKey == userentity.RowKey);
											if (existingFriend == null)
											{
												// Answering no skips the friendship, yet the objet
												// is still bookmarked below.
												if (await Shell.Current.DisplayAlertAsync("오브제 친구등록", collabUserEntity.UserName + "님을 오브제 친구로 등록하시겠습니까?", "예", "아니오"))
												{
													var friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(collabUserEntity.RowKey, userentity.RowKey)
													{
														Ack = "Allow",
														Status = "Accepted"
													};

													if (await ObroLixServiceManager.Instance.SaveTableDataAsync(friendEntity))
													{
														friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(userentity.RowKey, collabUserEntity.RowKey)
														{
															Ack = "Request",
															Status = "Accepted"
														};

														if (await ObroLixServiceManager.Instance.SaveTableDataAsync(friendEntity))
															SystemMessageHelper.ToastMessage(collabUserEntity.UserName + "님을 오브제 친구로 등록했습니다.", ToastDuration.Long, 14);
														else
														{
															await ObroLixServiceManager.Instance.DeleteTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(collabUserEntity.RowKey, userentity.RowKey));
															SystemMessageHelper.ToastMessage(collabUserEntity.UserName + "님을 오브제 친구로 등록중 문제가 발생했습니다.. 인터넷 연결을 확인하세요.", ToastDuration.Long, 14);
														}
													}
												}
											}
											else if (existingFriend.Status == "Blocked")
											{
												// A blocked owner stops the whole case: the objet is
												// not bookmarked and the method returns before the
												// final trace.
												SystemMessageHelper.ToastMessage(collabUserEntity.UserName + "님은 오브제 친구목록에서 차단된 상태입니다. 차단을 해제해야 오브제 친구로 등록할 수 있습니다.", ToastDuration.Long, 14);
												return;
											}

											// The bookmark is a new collection row with a fresh
											// GUID and the current user's key, pointing at the
											// objet through ItemGuid; it is saved whether the
											// friendship was added, declined or already present.
											var collectionEntity = new ObroLixMyCollectionDataEntity(Guid.NewGuid().ToString(), GlobalParameters.Instance.UserEntity.RowKey)
											{
												Kind = "ObroLix",
												ItemGuid = entity.RowKey
											};

											// The list is reloaded only when the bookmark is
											// saved, passing the objet so LoadObroLixContent can
											// work with it.
											if (await ObroLixServiceManager.Instance.SaveTableDataAsync(collectionEntity))
												await LoadObroLixContent(entity);
										}
									}
								}
								else
								{
									SystemMessageHelper.ToastMessage(keypadViewModel.ObroLixCode + "는 존재하지 않는 오브제 코드입니다.", ToastDuration.Long, 14);
								}
							}
							catch (Exception ex)
							{
								// The inner handler covers the lookups and writes after the keypad
								// closes, so a failure there is logged under the same method name
								// as a failure in showing the keypad.
								Trace.WriteLine($"QueryObjetIndex Exception = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
								LogHelper.CreateLogWithException("ObroLixMainPageViewModel", "QueryObjetIndex", ex);
							}
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine($"QueryObjetIndex Exception = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
						LogHelper.CreateLogWithException("ObroLixMainPageViewModel", "QueryObjetIndex", ex);
					}
					break;
				}

				case "DoObroLixTransaction":
				{
					IsObroLixMenuVisible = false;
					var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					if (selected != null)
					{
						// Only objets whose PartitionKey equals the current user's key can be
						// traded; this reads UserEntity without a null check.
						if (GlobalParameters.Instance.UserEntity.RowKey != selected.Entity.PartitionKey)
						{
							SystemMessageHelper.ToastMessage("본인 소유가 아닌 오브제는 거래할 수 없습니다.", ToastDuration.Long, 14);
							return;
						}

						// The user's own objet of Kind "RensaTix" is excluded from trading even
						// though it passes the ownership check above.
						if (selected.Entity.Kind == "RensaTix")
						{
							SystemMessageHelper.ToastMessage("본인 소유의 챗엑시 로봇 오브제는 거래할 수 없습니다.", ToastDuration.Long, 14);
							return;
						}

						var popup = new ObroLixTransactionManagerPopup(new ObroLixTransactionManagerViewModel(selected.Entity));
						var result = await Shell.Current.ShowPopupAsync<bool>(popup);
						// A confirmed trade removes the objet from the list here without
						// reloading; the popup's view model handles the trade itself.
						if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
						{
							MyObjetItems.Remove(selected);
							UpdateFilteredData();
						}
					}
					break;
				}

				case "SelectReadingObroLixPanel":
				{
					IsSheetObroLixSelectorMenuVisible = false;
					var historyViewModel = new ObroLixHistoryManagerViewModel();
					var popup = new ObroLixHistoryManagerPopup(historyViewModel);
					var result = await Shell.Current.ShowPopupAsync<bool>(popup);
					if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
					{
						// The history popup leaves the chosen entry in
						// CurrentObroLixHistoryItemViewModel, whose Guid is the objet's RowKey
						// used in the lookup.
						var historyItem = historyViewModel.CurrentObroLixHistoryItemViewModel;
						if (historyItem != null)
						{
							var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == historyItem.Guid);
							if (entity != null)
							{
								var shareData = new ShellShareData
								{
									Guid = entity.RowKey,
									Kind = "ObroLix",
									Data = entity
								};

								var query = new ShellNavigationQueryParameters
								{
									{ "CurrentShellShareData", shareData }
								};

								// The query is handed straight to ApplyQueryAttributes instead of
								// to Shell navigation, so the chosen objet goes through the same
								// path as data passed in by a navigation query while the page
								// stays where it is.
								ApplyQueryAttributes(query);
							}
						}
					}
					break;
				}

				case "OnAppearing":
				{
					// A short wait before loading lets the page finish appearing before the list
					// is rebuilt.
					await Task.Delay(100);
					// The page lives with the shell: after a sign-out, the objet opened for the earlier user is forgotten.
					if (_queryUser != GlobalParameters.Instance.UserEntity?.RowKey)
						_queryEntity = null;
					await LoadObroLixContent(_queryEntity);

					try
					{
						// After loading, every item whose objet is held by an active manager view
						// in GlobalParameters is flagged IsActiveStoryChat; entries whose value or
						// entity is null match nothing.
						foreach (var item in GlobalParameters.Instance.GetActiveObroLixManagerViewlList())
						{
							var activeItem = MyObjetItems.FirstOrDefault(s => s.Entity.RowKey == item.Value?.GetObroLixDataEntity()?.RowKey);
							if (activeItem != null)
								activeItem.IsActiveStoryChat = true;
						}
					}
					catch (Exception ex)
					{
						// A failure while marking active chats is only logged, so the content
						// loaded just before stays on screen.
						LogHelper.CreateLogWithException("ObroLixMainPageViewModel", "OnAppearing", ex);
					}
					break;
				}

				case "SaveObroLixPhoto":
				{
					IsObroLixMenuVisible = false;
					var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					if (selected != null)
					{
						var photoManager = new ObroLixPhotoManager(new ObroLixPhotoManagerViewModel(selected.Entity));
						// The photo manager is pushed as a modal page with animation and this case
						// does not wait for it to close.
						await Shell.Current.Navigation.PushModalAsync(photoManager, true);
					}
					break;
				}

				case "SelectObroLixChatPanel":
				{
					IsSheetObroLixSelectorMenuVisible = false;
					var popup = new ObroLixChatManager();
					// The chat manager popup's result is not read.
					await Shell.Current.ShowPopupAsync<bool>(popup);
					break;
				}

				case "ShareObroLix":
				{
					IsObroLixMenuVisible = false;
					var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					if (selected != null)
					{
						// The shared link carries the selected objet's code and the name of the
						// current culture from the localization resource manager as query values.
						await Share.RequestAsync(new ShareTextRequest
						{
							Uri = "http://www.objetshare.example/obrolix?obrolixcode=" + selected.ObroLixCode + "&locale=" + _resourceManager.CurrentCulture.Name,
							Title = "오브제 공유하기"
						});
					}
					break;
				}

				case "GotoRensaTix":
				{
					IsObroLixMenuVisible = false;
					var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					Trace.WriteLine($"data ={selected?.Guid} CommandParam = {selected?.CommandParam}");
					if (selected != null)
					{
						var shareData = new ShellShareData
						{
							Guid = selected.Entity.RowKey,
							Kind = "ObroLix",
							Data = selected.Entity
						};

						var query = new ShellNavigationQueryParameters
						{
							{ "CurrentShellShareData", shareData }
						};

						// The "//" route makes the shell switch to the RensaTix route as an
						// absolute location, passing the selected objet as CurrentShellShareData
						// for the target page to read.
						await Shell.Current.GoToAsync("//RensaTix", true, query);
						Trace.WriteLine("//RensaTix data =" + selected.Guid + " shelldata = " + shareData.ToString());
					}
					break;
				}

				case "RemoveObroLix":
				{
					IsObroLixMenuVisible = false;
					try
					{
						var selected = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
						Trace.WriteLine($"data ={selected?.Guid} CommandParam = {selected?.CommandParam}");
						if (selected != null)
						{
							switch (selected.Kind)
							{
								case "FriendsObjet":
									// The confirmation comes first; if the item has no friend row,
									// nothing happens after the user says yes.
									if (await Shell.Current.DisplayAlertAsync("삭제 확인", "선택한 오브젝트 친구목록을 삭제하시겠습니까?", "예", "아니오") && selected.ObroLixFriendEntity != null)
									{
										// As in the other friend removals, the mirrored row is
										// deleted first and the list entry removed only after both
										// rows are gone.
										var oppositeEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == selected.ObroLixFriendEntity.RowKey && e.RowKey == selected.ObroLixFriendEntity.PartitionKey);
										if (oppositeEntity != null)
										{
											if (await ObroLixServiceManager.Instance.DeleteTableDataAsync(oppositeEntity))
											{
												if (await ObroLixServiceManager.Instance.DeleteTableDataAsync(selected.ObroLixFriendEntity))
												{
													MyObjetItems.Remove(selected);
													SystemMessageHelper.ToastMessage(selected.ObjetOwner + "님은 오브제 친구목록에서 삭제되었습니다.", ToastDuration.Long, 14);
													UpdateFilteredData();
												}
											}
										}
										else
										{
											SystemMessageHelper.ToastMessage(selected.ObjetOwner + "님을 오브제 친구목록에서 삭제하지 못했습니다.. 관리자에게 문의하세요.", ToastDuration.Long, 14);
										}
									}
									break;

								case "LinkedObjet":
									if (await Shell.Current.DisplayAlertAsync("삭제 확인", "선택한 오브제 북마크를 삭제하시겠습니까?", "예", "아니오"))
									{
										// Subscribers are told the objet is going before its
										// bookmark row is removed, with a 100 ms pause in between.
										WeakReferenceMessenger.Default.Send<MessageData, string>(new MessageData { Command = "RemoveObroLix", Data = selected.Entity }, "RensaTixItemCommand");
										await Task.Delay(100);

										var collectionEntity = await ObroLixServiceManager.Instance.GetObroLixMyCollectionDataEntityAsync(selected.TagData);
										if (collectionEntity != null)
											await ObroLixServiceManager.Instance.DeleteObroLixMyCollectionDataEntityAsync(collectionEntity);

										MyObjetItems.Remove(selected);
										UpdateFilteredData();
									}
									break;

								case "MyObjet":
									// The user's own objet of Kind "RensaTix" cannot be deleted,
									// and the case returns before asking.
									if (selected.Entity.Kind == "RensaTix")
									{
										SystemMessageHelper.ToastMessage("내 챗엑시 오브제는 삭제할 수 없습니다.", ToastDuration.Long, 14);
										return;
									}

									if (await Shell.Current.DisplayAlertAsync("삭제 확인", "선택한 오브제를 삭제하시겠습니까?", "예", "아니오"))
									{
										WeakReferenceMessenger.Default.Send<MessageData, string>(new MessageData { Command = "RemoveObroLix", Data = selected.Entity }, "RensaTixItemCommand");
										await Task.Delay(100);

										// An empty CreatorGuid means the objet is deleted
										// outright: cover image blob, every item row in its
										// partition, then the objet row itself.
										if (string.IsNullOrEmpty(selected.Entity.CreatorGuid))
										{
											if (!string.IsNullOrEmpty(selected.Entity.CoverImage))
												await ObroLixServiceManager.Instance.RemoveFileAtContainer(selected.Entity.CoverImage, ObroLixServiceManager.ObroLixDataContainer);

											// Item rows are stored under the objet's RowKey as
											// their PartitionKey, so this streams and deletes each
											// of them one at a time.
											await foreach (var objetItem in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixItemDataEntity>(s => s.PartitionKey == selected.Entity.RowKey))
											{
												await ObroLixServiceManager.Instance.DeleteObroLixItemDataEntityAsync(objetItem);
											}

											await ObroLixServiceManager.Instance.DeleteObroLixDataEntityAsync(selected.Entity);
											// In this branch the list entry is removed whatever
											// the delete calls returned.
											MyObjetItems.Remove(selected);
										}
										else if (GlobalParameters.Instance.UserEntity != null)
										{
											// With a CreatorGuid set and a signed-in user, the
											// items are deleted the same way, but the objet row is
											// then re-created rather than lost.
											await foreach (var objetItem in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixItemDataEntity>(s => s.PartitionKey == selected.Entity.RowKey))
											{
												await ObroLixServiceManager.Instance.DeleteObroLixItemDataEntityAsync(objetItem);
											}

											if (await ObroLixServiceManager.Instance.DeleteObroLixDataEntityAsync(selected.Entity))
											{
												// The objet is saved again under the "PreRegistered"
												// partition with a new registration time and no
												// cover image, so it is detached from the user; the
												// list entry is removed only if that save succeeds.
												selected.Entity.RegitserationTimeStamp = DateTimeOffset.UtcNow;
												selected.Entity.PartitionKey = "PreRegistered";
												selected.Entity.CoverImage = string.Empty;

												if (await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(selected.Entity))
													MyObjetItems.Remove(selected);
											}
										}

										UpdateFilteredData();
									}
									break;
							}
						}
					}
					catch (Exception ex)
					{
						LogHelper.CreateLogWithException("ObroLixMainPageViewModel", "RemoveObroLix", ex);
					}
					break;
				}

				case "EditObroLix":
				{
					IsObroLixMenuVisible = false;
					var selectedItem = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					// Bookmarked objets of Kind "LinkedObjet" cannot be edited from here; other
					// kinds open the property editor as a modal page.
					if (selectedItem != null && selectedItem.Kind != "LinkedObjet")
					{
						var vm = new ObroLixPropertyEditViewModel(selectedItem.Entity, null);
						var popup = new ObroLixPropertyEditManager(vm);
						await Shell.Current.Navigation.PushModalAsync(popup, true);

						// ResultTask completes when the editor closes, so the code after this line
						// runs only after editing ends.
						var result = await popup.ResultTask;
						if (result != null && result.Status == "OK")
						{
							// Display fields are refreshed from selectedItem.Entity after a result
							// with Status "OK", and the cover image is fetched again from the
							// service.
							var entity = selectedItem.Entity;
							if (entity != null)
							{
								selectedItem.CoverImage = await SCUtility.Instance.GetObroLixCoverImageAsync(entity);
								selectedItem.Entity = entity;
								selectedItem.TitleText = entity.Title;
								selectedItem.DescriptionText = entity.Description;
								selectedItem.ObjetNameText = entity.ObjetName;
								// The date shown after an edit is the registration time in local
								// time as a long date string, unlike the easy format used when
								// items are created below.
								selectedItem.Date = entity.RegitserationTimeStamp.ToLocalTime().Date.ToLongDateString();
								selectedItem.ObroLixCode = entity.ObroLixCode;
								selectedItem.ObroLixClassCode = entity.ObroLixClassCode;

								// Update is called last so the item can refresh from the fields
								// just set.
								selectedItem.Update();
							}
						}
					}
					break;
				}

				case "SelectAXObjet":
				{
					// The route "RensaTix" has no leading slashes, so Shell resolves it relative
					// to the current location, and the share data carries only Kind "TEST".
					var shareData = new ShellShareData
					{
						Kind = "TEST"
					};

					var query = new ShellNavigationQueryParameters
					{
						{ "CurrentShellShareData", shareData }
					};

					await Shell.Current.GoToAsync("RensaTix", query);
					break;
				}

				case "RegisterObroLixCommand":
				{
					IsRegisterObroLixMenuVisible = false;
					// The register manager works in "FindObroLix" mode and gets the current list;
					// when it returns OK, the found objet is read from its Entity property.
					var registerViewModel = new ObroLixRegisterManagerViewModel("FindObroLix", MyObjetItems);
					var registerManager = new ObroLixRegisterManager(registerViewModel);
					await Shell.Current.Navigation.PushModalAsync(registerManager, true);

					var result = await registerManager.ResultTask;
					if (result != null && result.Status == "OK")
					{
						var entity = registerViewModel.Entity;
						var item = new ObroLixViewModel(entity, true)
						{
							Guid = entity.RowKey,
							Command = MyObjetCommand,
							Kind = "LinkedObjet",
							TitleText = entity.Title,
							DescriptionText = entity.Description,
							Date = DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp, DateTimeKind.Utc),
							ObroLixCode = entity.ObroLixCode,
							ObroLixClassCode = entity.ObroLixClassCode,
							Entity = entity,
							Option = "Found"
						};

						// Either branch puts the new item first in both lists, so it shows at the
						// top before the reload replaces the lists.
						if (MyObjetItems.Count() > 0)
						{
							MyObjetItems.Insert(0, item);
							FilteredMyObjetItems.Insert(0, item);
						}
						else
						{
							MyObjetItems.Add(item);
							FilteredMyObjetItems.Add(item);
						}

						// The half-second wait comes before the full reload of the list.
						await Task.Delay(500);
						await LoadObroLixContent(null);
					}
					break;
				}

				case "AddObroLixCommand":
				{
					IsRegisterObroLixMenuVisible = false;
					// The same manager in "CreateObroLixCode" mode creates a new objet, which is
					// added as "MyObjet" instead of "LinkedObjet"; this modal page is pushed with
					// the default animation.
					var registerViewModel = new ObroLixRegisterManagerViewModel("CreateObroLixCode", MyObjetItems);
					var registerManager = new ObroLixRegisterManager(registerViewModel);
					await Shell.Current.Navigation.PushModalAsync(registerManager);

					var result = await registerManager.ResultTask;
					Trace.WriteLine("MyObjetItems = " + result?.Status);
					if (result != null && result.Status == "OK")
					{
						var entity = registerViewModel.Entity;
						var item = new ObroLixViewModel(entity, true)
						{
							Guid = entity.RowKey,
							Command = MyObjetCommand,
							Kind = "MyObjet",
							TitleText = entity.Title,
							DescriptionText = entity.Description,
							Date = DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp, DateTimeKind.Utc),
							ObroLixCode = entity.ObroLixCode,
							ObroLixClassCode = entity.ObroLixClassCode,
							Entity = entity,
							Option = "Found"
						};

						if (MyObjetItems.Count() > 0)
						{
							MyObjetItems.Insert(0, item);
							FilteredMyObjetItems.Insert(0, item);
						}
						else
						{
							MyObjetItems.Add(item);
							FilteredMyObjetItems.Add(item);
						}

						Trace.WriteLine($"MyObjetItems.Count()={MyObjetItems.Count()}");
						await Task.Delay(500);
						await LoadObroLixContent(null);
					}
					break;
				}

				// These two cases only open a menu or sheet by setting its visibility flag; the
				// actions chosen there come back as their own commands.
				case "RegisterObroLix":
					IsRegisterObroLixMenuVisible = true;
					break;

				case "GoMenu":
					IsSheetObroLixSelectorMenuVisible = true;
					break;

				case "Search":
				{
					var searchViewModel = new ObroLixSearchManagerViewModel("ObroLix");
					var popup = new ObroLixSearchManagerPopup(searchViewModel);
					var result = await Shell.Current.ShowPopupAsync<bool>(popup);
					if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
					{
						// The search popup leaves the chosen result in
						// CurrentObroLixSearchResultItemViewModel; its Entity is read once the
						// popup is confirmed.
						var entity = searchViewModel.CurrentObroLixSearchResultItemViewModel.Entity;
						if (entity != null)
						{
							// An objet already in the list is not bookmarked again; otherwise a
							// new collection row is saved and the list reloaded only if that save
							// succeeds.
							if (MyObjetItems.FirstOrDefault(x => x.Entity.RowKey == entity.RowKey) != null)
							{
								SystemMessageHelper.ToastMessage("이미 오브재 콜랙션 리스트에 있습니다.", ToastDuration.Long, 14);
							}
							else
							{
								var collectionEntity = new ObroLixMyCollectionDataEntity(Guid.NewGuid().ToString(), GlobalParameters.Instance.UserEntity.RowKey)
								{
									Kind = "ObroLix",
									ItemGuid = entity.RowKey
								};

								if (await ObroLixServiceManager.Instance.SaveTableDataAsync(collectionEntity))
									await LoadObroLixContent(null);
							}
						}
					}
					break;
				}

				case "RegisterRensaTixFriend":
				{
					IsObroLixMenuVisible = IsSheetObroLixSelectorMenuVisible = false;
					IsObroLixUserItemMenuVisible = false;

					var selectorViewModel = new PELTAVIAPlatformUserSelectorViewModel();
					var selector = new PELTAVIAPlatformUserSelector(selectorViewModel);
					// The user selector is shown on Application.Current.MainPage rather than on
					// Shell.Current like the other popups.
					var result = await Application.Current.MainPage.ShowPopupAsync<bool>(selector, new PopupOptions());
					if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
					{
						var selectedUsers = selectorViewModel.SelectedCollabPELTAVIAUserltemsList;
						if (selectedUsers != null && selectedUsers.Count > 0)
						{
							var userentity = GlobalParameters.Instance.UserEntity;
							// Each selected user gets a Pending friendship pair: an "Allow" row
							// keyed (user, current user) and a "Request" row keyed (current user,
							// user).
							foreach (var user in selectedUsers)
							{
								Trace.WriteLine("AddPELTAVIARensaTixFriend : " + user.Guid + " - " + user.UserName);

								// The sign-in entity is read from the selector's Guid, and its
								// RowKey supplies both keys of the pair.
								var collabuserentity = await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(user.Guid);
								var friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(collabuserentity.RowKey, userentity.RowKey)
								{
									Ack = "Allow",
									Status = "Pending"
								};

								if (await ObroLixServiceManager.Instance.SavePELTAVIARensaTixObjetFriendDataEntitysync(friendEntity))
								{
									friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(userentity.RowKey, collabuserentity.RowKey)
									{
										Ack = "Request",
										Status = "Pending"
									};

									if (await ObroLixServiceManager.Instance.SavePELTAVIARensaTixObjetFriendDataEntitysync(friendEntity))
										SystemMessageHelper.ToastMessage(user.UserName + "님을 오브제 친구로 요청했습니다.", ToastDuration.Long, 14);
									else
									{
										// When the second row fails, the first one is deleted
										// again so no one-sided Pending row is left, and the loop
										// goes on with the next user.
										await ObroLixServiceManager.Instance.DeleteTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(collabuserentity.RowKey, userentity.RowKey));
										SystemMessageHelper.ToastMessage(user.UserName + "님을 오브제 친구로 요청했습니다. 인터넷 연결을 확인하세요.", ToastDuration.Long, 14);
									}
								}
							}

							// The list is reloaded once after all selected users are handled, not
							// after each one.
							await LoadObroLixContent(null);
						}
					}
					break;
				}

				case "ConnectFromQR":
				{
					IsObroLixMenuVisible = IsSheetObroLixSelectorMenuVisible = false;
					IsObroLixUserItemMenuVisible = false;

					// The QR reader is a modal page whose ResultTask gives the scanned text, or
					// null when nothing was read.
					var qrCodeReader = new QRCodeReader();
					await Shell.Current.Navigation.PushModalAsync(qrCodeReader, false);

					var qrcode = await qrCodeReader.ResultTask;
					if (qrcode != null)
					{
						await Task.Delay(500);

						try
						{
							// The scanned text must parse as an absolute URI; any other text makes
							// the constructor throw, which the catch below only traces.
							var uri = new Uri(qrcode);
							var queryParams = HttpUtility.ParseQueryString(uri.Query);
							// A "code" query value is preferred, with "obrolixcode" used only when
							// "code" is missing; for a query of ?code=ABCDEFGHIJK&obrolixcode=XYZ
							// the code taken is ABCDEFGHIJK.
							string obrolixcodeparam = queryParams.Get("code") ?? queryParams.Get("obrolixcode");
							// The code must be exactly 11 characters; a shorter or longer code, or
							// an unknown one, ends the case with only the trace below.
							if (!string.IsNullOrEmpty(obrolixcodeparam) && obrolixcodeparam.Length == 11)
							{
								// Only objets of Kind "RensaTix" with that code are matched, and
								// their PartitionKey names the owner to befriend.
								var objetentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.Kind == "RensaTix" && e.ObroLixCode == obrolixcodeparam);
								if (objetentity != null)
								{
									var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == objetentity.PartitionKey);
									if (collabUserEntity != null)
									{
										// The owner counts as already added when any listed item's
										// entity has the owner's key as its PartitionKey, which
										// stops the case and skips the final trace.
										var found = MyObjetItems.FirstOrDefault(s => s.Entity?.PartitionKey == collabUserEntity.RowKey);
										if (found != null)
										{
											SystemMessageHelper.ToastMessage(found.ObjetOwner + "님은 이미 오브제 친구로 등록되어 있습니다.", ToastDuration.Long, 14);
											return;
										}

										var userentity = GlobalParameters.Instance.UserEntity;
										// The pair is written as Accepted straight away, "Allow"
										// on the owner's side and "Request" on the scanner's side.
										var friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(collabUserEntity.RowKey, userentity.RowKey)
										{
											Ack = "Allow",
											Status = "Accepted"
										};

										if (await ObroLixServiceManager.Instance.SavePELTAVIARensaTixObjetFriendDataEntitysync(friendEntity))
										{
											friendEntity = new PELTAVIARensaTixObjetFriendDataEntity(userentity.RowKey, collabUserEntity.RowKey)
											{
												Ack = "Request",
												Status = "Accepted"
											};

											if (await ObroLixServiceManager.Instance.SavePELTAVIARensaTixObjetFriendDataEntitysync(friendEntity))
											{
												// The list is reloaded before the toast so the new
												// friend appears with the success message.
												await LoadObroLixContent(null);
												SystemMessageHelper.ToastMessage(collabUserEntity.UserName + "님을 오브제 친구로 등록했습니다.", ToastDuration.Long, 14);
											}
											else
											{
												// A failed second save deletes the owner's row again
												// so the pair is never left half written.
												await ObroLixServiceManager.Instance.DeleteTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(collabUserEntity.RowKey, userentity.RowKey));
												SystemMessageHelper.ToastMessage(collabUserEntity.UserName + "님을 오브제 친구로 등록중 문제가 발생했습니다.. 인터넷 연결을 확인하세요.", ToastDuration.Long, 14);
											}
										}
									}
									else
									{
										// This toast appears only when the objet was found but its
										// owner's sign-in entity was not.
										SystemMessageHelper.ToastMessage(obrolixcodeparam + "는 유효한 인데스가 아닙니다.", ToastDuration.Long, 14);
									}
								}
							}

							// The parsed code is traced after the whole block, whether or not a
							// friendship was written.
							Trace.WriteLine("QRRecogintion code =" + obrolixcodeparam);
						}
						catch (Exception ex)
						{
							Trace.WriteLine($"QRRecogintion Exception = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
						}
					}
					break;
				}

				case "CancelRequetFriend":
				{
					IsObroLixMenuVisible = false;
					IsObroLixUserItemMenuVisible = false;

					var found = MyObjetItems.Where(s => s.IsSelected).FirstOrDefault();
					// Cancelling a request works only on an item that carries its friend row, and
					// deletes the mirrored row before the user's own row.
					if (found != null && found.ObroLixFriendEntity != null)
					{
						var oppositeEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == found.ObroLixFriendEntity.RowKey && e.RowKey == found.ObroLixFriendEntity.PartitionKey);
						if (oppositeEntity != null)
						{
							if (await ObroLixServiceManager.Instance.DeleteTableDataAsync(oppositeEntity))
							{
								if (await ObroLixServiceManager.Instance.DeleteTableDataAsync(found.ObroLixFriendEntity))
								{
									MyObjetItems.Remove(found);
									SystemMessageHelper.ToastMessage(found.ObjetOwner + "님의 오브제 친구요청을 취소했습니다.", ToastDuration.Long, 14);
									UpdateFilteredData();
								}
							}
						}
						else
						{
							SystemMessageHelper.ToastMessage(found.ObjetOwner + "님을 오브제 친구요청을 취소하지 못했습니다.. 관리자에게 문의하세요.", ToastDuration.Long, 14);
						}
					}
					break;
				}

				case "AllowFriend":
				{
					IsObroLixMenuVisible = false;
					IsObroLixUserItemMenuVisible = false;

					var found = MyObjetItems.FirstOrDefault(e => e.IsSelected);
					if (found != null && found.ObroLixFriendEntity != null)
					{
						// The user's own row is set to Accepted and saved first; the mirrored row,
						// found by swapping keys, is set to Accepted only after that save
						// succeeds.
						found.ObroLixFriendEntity.Status = "Accepted";
						if (await ObroLixServiceManager.Instance.SaveTableDataAsync(found.ObroLixFriendEntity))
						{
							var oppositeEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == found.ObroLixFriendEntity.RowKey && e.RowKey == found.ObroLixFriendEntity.PartitionKey);
							if (oppositeEntity != null)
							{
								oppositeEntity.Status = "Accepted";
								if (await ObroLixServiceManager.Instance.SaveTableDataAsync(oppositeEntity))
								{
									// Since Status was just set to Accepted, this mapping gives
									// the friend label; the other labels only matter if the saved
									// status differs.
									switch (found.ObroLixFriendEntity.Status)
									{
										case "Pending":
											found.StatusText = "친구요청";
											break;
										case "Blocked":
											found.StatusText = "친구차단";
											break;
										case "Accepted":
											found.StatusText = "친구";
											break;
									}

									SystemMessageHelper.ToastMessage(found.ObjetOwner + "님을 오브제 친구로 등록했습니다.", ToastDuration.Long, 14);

									// The other user is the RowKey of the current user's friend
									// row, with an empty string when it is null.
									string targetUserGuid = found.ObroLixFriendEntity.RowKey ?? "";
									var userentity = GlobalParameters.Instance.UserEntity;
									if (userentity != null)
									{
										// Two messages are written, one marked "Sent" under the
										// current user's key and one marked "Received" under the
										// other user's key, both tied to the objet's RowKey and
										// given a time one hour after the current UTC time.
										await PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync("UserMessage", "Sent", "PELTAVIAUser", userentity.RowKey, "오브제 친구허가 메세지", userentity.UserName + "님이 " + found.ObjetOwner + "님을 오브제 친구로 허가했습니다.", "Text", "ObroLix", found.Entity.RowKey, DateTimeOffset.UtcNow.DateTime.AddHours(1), null, null);
										await PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync("UserMessage", "Received", "PELTAVIAUser", targetUserGuid, "오브제 친구허가 메세지", found.ObjetOwner + "님을 오브제 친구로 허가했습니다.", "Text", "ObroLix", found.Entity.RowKey, DateTimeOffset.UtcNow.DateTime.AddHours(1), null, null);
									}
								}
							}
							else
							{
								// This message also appears when the mirrored row is missing,
								// after the user's own row has already been saved as Accepted.
								SystemMessageHelper.ToastMessage(found.ObjetOwner + "님을 오브제 친구로 등록하지 못했습니다. 관리자에게 문의하세요.", ToastDuration.Long, 14);
							}
						}
						else
						{
							SystemMessageHelper.ToastMessage(found.ObjetOwner + "님을 오브제 친구로 등록하지 못했습니다. 인터넷 연결을 확인하세요.", ToastDuration.Long, 14);
						}
					}
					break;
				}

				case "RejectFriend":
				{
					IsObroLixMenuVisible = false;
					IsObroLixUserItemMenuVisible = false;

					var found = MyObjetItems.FirstOrDefault(e => e.IsSelected);
					if (found != null && found.ObroLixFriendEntity != null)
					{
						// Rejecting deletes both rows in the same order as removing a friend, so a
						// rejected user disappears from the list only when both deletes succeed.
						var oppositeEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == found.ObroLixFriendEntity.RowKey && e.RowKey == found.ObroLixFriendEntity.PartitionKey);
						if (oppositeEntity != null)
						{
							if (await ObroLixServiceManager.Instance.DeleteTableDataAsync(oppositeEntity))
							{
								if (await ObroLixServiceManager.Instance.DeleteTableDataAsync(found.ObroLixFriendEntity))
								{
									MyObjetItems.Remove(found);
									SystemMessageHelper.ToastMessage(found.ObjetOwner + "님과의 오브제 친구를 취소했습니다.", ToastDuration.Long, 14);
									UpdateFilteredData();
								}
							}
						}
						else
						{
							SystemMessageHelper.ToastMessage(found.ObjetOwner + "님을 오브제 친구요청을 취소하지 못했습니다.. 관리자에게 문의하세요.", ToastDuration.Long, 14);
						}
					}
					break;
				}

				case "PendingFriend":
				{
					IsObroLixMenuVisible = false;
					IsObroLixUserItemMenuVisible = false;

					var found = MyObjetItems.FirstOrDefault(e => e.IsSelected);
					if (found != null && found.ObroLixFriendEntity != null)
					{
						// Moving back to Pending rewrites both rows of the pair, own row first,
						// and the label below then shows the request state.
						found.ObroLixFriendEntity.Status = "Pending";
						if (await ObroLixServiceManager.Instance.SaveTableDataAsync(found.ObroLixFriendEntity))
						{
							var oppositeEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == found.ObroLixFriendEntity.RowKey && e.RowKey == found.ObroLixFriendEntity.PartitionKey);
							if (oppositeEntity != null)
							{
								oppositeEntity.Status = "Pending";
								if (await ObroLixServiceManager.Instance.SaveTableDataAsync(oppositeEntity))
								{
									switch (found.ObroLixFriendEntity.Status)
									{
										case "Pending":
											found.StatusText = "친구요청";
											break;
										case "Blocked":
											found.StatusText = "친구차단";
											break;
										case "Accepted":
											found.StatusText = "친구";
											break;
									}

									SystemMessageHelper.ToastMessage(found.ObjetOwner + "님과 오브제 친구끊기를 진행했습니다.", ToastDuration.Long, 14);
								}
							}
						}
						else
						{
							SystemMessageHelper.ToastMessage(found.ObjetOwner + "님과 오브제 친구끊기를 진행 못했습니다. 인터넷 연결을 확인하세요.", ToastDuration.Long, 14);
						}
					}
					break;
				}
			}

			// Every case that ends with break reaches this trace; cases that return early leave
			// the method before it.
			Trace.WriteLine(string.Format("NavigateCommand = {0}", param));
		}

    }
}
