using Azure.Storage.Blobs.Models;
using RensaTix.Helpers;
using RensaTix.Views.SelviMex;
using VelleRio;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Diagnostics;
using DravaRen.Helpers;
using System.Text.Json;
using DravaRen.Data;
using RensaTix.Views.PELTAVIATalk;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.TabView;
using DravaRen.Controls;
using Syncfusion.Maui.CollectionView;
using Microsoft.Maui.Graphics;

namespace RensaTix.ViewModel
{
	public partial class SelviMexContentViewModel : ObservableObject, IDisposable
	{
		#region Namespace plublic variants

		// 이 스트링값들은 외부에서 CommandParam에 넣어서 외부 화면에서 SelviMex으로 이동시키는 인터페이스별 정의된 Constraint 예약어 이다
		public const string ReserverdWord_FromRensaTix = "WriteCompleteFromRensaTix";
		public const string ReserverdWord_FromBizCard = "WriteCompleteFromBizCard";
		public const string ReserverdWord_AddRensaTixItemData = "AddRensaTixItemData";

        #if ANDROID || IOS || MACCATALYST
            int mascotSize = 40;
        #else
            int mascotSize = 60;
        #endif            
		#endregion
		//
		public event EventHandler? GetItemViewEvent;
		public SelviMexContentViewModel() : base()
		{
            System.Diagnostics.Trace.WriteLine($"SelviMexContentViewModel -> created {this.GetHashCode()}, RensaTix.Helpers.SelviMexHelper.Current -> {SelviMexHelper.Current?.GetHashCode()}");
			this.Title = "SELVIMEX";

			// 데이터가 unhandleReceived되어 들어오고, 만약 해당 정보가 SelviMex page가 아닌 다른 화면에 있었던 경우에는 PageAppearing이 날뒤 ItemInvoke시 한다.
			// 2. unhandledreceive된 이벤트를 수신하여,.
			WeakReferenceMessenger.Default.Register<ReceiveMessageRequest>(this, async (recipient, m) =>
			{
				switch (m?.Command)
				{
					// from others to SelviMexContentPage
					case ReserverdWord_FromRensaTix:
						ReloadIt = true;
						break;

					//from RensaTix or others add Command = ReserverdWord_AddRensaTixItemData
					//to SelviMex
					case ReserverdWord_AddRensaTixItemData:
						if (m.Data is PELTAVIATalkViewItemViewModel chatData)
						{
							System.Diagnostics.Trace.WriteLine($"MessageData = {GetType().Name} = {m.Command} -{chatData.DataExtKind}");

							switch (chatData.DataKind)
							{
								case "Text":
									var textdata = chatData.Data?.Properties.Get("ChatMessageText") as string;
									var modeldata = chatData.Data?.Properties.Get("ChatModel") as string;
									if (await AddSelviMexItemData("Text", modeldata, textdata, null, null, chatData.Data))
										SystemMessageHelper.ToastMessage($"현재 SelviMex에 저장되었습니다.", ToastDuration.Long);
									else
										SystemMessageHelper.ToastMessage($"오류로 인해, 저장되지 않았습니다.", ToastDuration.Long);
									break;
								case "MapData":
									{
										var mapimage = chatData.Data?.Properties.Get("CoverImage") as string;
										var maptitle = chatData.Data?.Properties.Get("MapTitle") as string;
										var mapaddress = chatData.Data?.Properties.Get("MapAddress") as string;
										var lat = chatData.Data?.Properties.Get("Lat") as string;
										var lng = chatData.Data?.Properties.Get("Lng") as string;

										// fileName을 guid to string 으로 만든다.
										Guid fileguid = Guid.NewGuid();
										var fileName = $"{fileguid.ToString()}{Path.GetExtension(mapimage)}";

										if (await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, mapimage, fileName)
											&& await AddSelviMexItemData("MapContainer", null, null, fileName, null, chatData.Data))
											SystemMessageHelper.ToastMessage($"현재 SelviMex에 저장되었습니다.", ToastDuration.Long);
										else
											SystemMessageHelper.ToastMessage($"오류로 인해, 저장되지 않았습니다.", ToastDuration.Long);
										fileName = null;
									}
									break;
								case "UrlData":
									{
										var coverimage = chatData.Data?.Properties.Get("CoverImage") as string;
										Guid fileguid = Guid.NewGuid();
										var fileName = $"{fileguid.ToString()}{Path.GetExtension(coverimage)}";
										if (await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, coverimage, fileName)
											&& await AddSelviMexItemData("Webpage", null, null, fileName, null, chatData.Data))
											SystemMessageHelper.ToastMessage($"현재 SelviMex에 저장되었습니다.", ToastDuration.Long);
										else
											SystemMessageHelper.ToastMessage($"오류로 인해, 저장되지 않았습니다.", ToastDuration.Long);
										fileName = null;
									}
									break;
								case "FileData":
									{
										// data form = SELVIMEX
										// DataKind = FileData
										// DataExtKind = Images or File
										// Source = cover image file source
										// CoverImageData
										var extkind = chatData.DataExtKind;
										switch (extkind)
										{
											case "File":
												break;
											case "VideoFile":
												{
													List<CopyBlobData> attachments = new List<CopyBlobData>();
													foreach (var item in chatData.Data.Items)
													{
														var fileData = item.Properties.Get("FileData") as string;
														var fileName = item.Properties.Get("FileDataFileName") as string;
														var fileSize = item.Properties.Get("FileSize") as string;
														var coverImageData = item.Properties.Get("CoverImageData") as string;

														if (item.Name == "FileDataItem")
														{
															// fileName을 guid to string 으로 만든다.
															Guid fileguid = Guid.NewGuid();
															var filenametosave = $"{fileguid.ToString()}{Path.GetExtension(fileData)}";
															bool copyfile = await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, fileData, filenametosave);

															Guid coverfileguid = Guid.NewGuid();
															var coverimagefilenametosave = $"{coverfileguid.ToString()}{Path.GetExtension(coverImageData)}";
															bool copycoverfile = await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, coverImageData, coverimagefilenametosave);

															if (copyfile && copycoverfile)
															{
																System.Diagnostics.Trace.WriteLine($" Copy complete {coverImageData} or {fileName} to SelviMexDataContainer");
																attachments.Add(new CopyBlobData() {	CoverImage = coverimagefilenametosave, Source = filenametosave, Size = fileSize});
															}
															else
															{
																System.Diagnostics.Trace.WriteLine($"Failed to copy blob file {fileName} or {coverImageData} to SelviMexDataContainer");
															}
															filenametosave = null;
															coverimagefilenametosave = null;
														}
														fileData = null;
														fileName = null;
														fileSize = null;
														coverImageData = null;
													}
													//					
													if (attachments.Count > 0)
													{
														if (await AddSelviMexItemData("Video", null, null, null, attachments, null))
														{
															{
																SystemMessageHelper.ToastMessage($"현재 SelviMex에 저장되었습니다.", ToastDuration.Long);
															}
														}
														else
														{
															SystemMessageHelper.ToastMessage($"오류로 인해, 저장되지 않았습니다.", ToastDuration.Long);
														}
													}
													attachments = null;
												}
												break;
											case "Images":
											default:
												{
													List<CopyBlobData> attachments = new List<CopyBlobData>();
													foreach (var item in chatData.Data.Items)
													{
														var imageData = item.Properties.Get("ImageData") as string;
														var imageDataFileName = item.Properties.Get("ImageDataFileName") as string;
														var fileSize = item.Properties.Get("FileSize") as string;
														var coverImageData = item.Properties.Get("CoverImageData") as string;

														if (item.Name == "ImageDataItem")
														{
															// fileName을 guid to string 으로 만든다.
															Guid imageguid = Guid.NewGuid();
															var imagefilenametosave = $"{imageguid.ToString().ToUpper()}{Path.GetExtension(imageData)}";
															bool copyimagefile = await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, imageData, imagefilenametosave);

															Guid coverfileguid = Guid.NewGuid();
															var coverimagefilenametosave = $"{coverfileguid.ToString().ToUpper()}{Path.GetExtension(coverImageData)}";
															bool copycoverfile = await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, coverImageData, coverimagefilenametosave);

															if (copyimagefile && copycoverfile)
															{
																System.Diagnostics.Trace.WriteLine($" Copy complete {coverImageData} or {imageDataFileName} to SelviMexDataContainer");
																attachments.Add(new CopyBlobData() { CoverImage = coverimagefilenametosave, Source = imagefilenametosave, Size = fileSize });
															}
															else
															{
																System.Diagnostics.Trace.WriteLine($"Failed to copy blob file {imageDataFileName} or {coverImageData} to SelviMexDataContainer");
															}
															imagefilenametosave = null;
															coverimagefilenametosave = null;
														}
														imageData = null;
														imageDataFileName = null;
														fileSize = null;
														coverImageData = null;
													}

													//					
													if (attachments.Count > 0)
													{
														if (await AddSelviMexItemData("ImageList", null, null, null, attachments, null))
														{
															{
																SystemMessageHelper.ToastMessage($"현재 SelviMex에 저장되었습니다.", ToastDuration.Long);
															}
														}
														else
														{
															SystemMessageHelper.ToastMessage($"오류로 인해, 저장되지 않았습니다.", ToastDuration.Long);
														}
													}
													attachments = null;
												}
												break;
										}
									}
									break;
							}
						}
						break;
				}
			});
			//
		}
		#region VM Action ( ItemTappedCommand)
		public async Task<SelviMexContentEditorViewModel.ContentUpdateResult> SaveContentAsync()
		{
			var viewmodel = new SelviMexContentEditorViewModel(this);
			return await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
			{
				return await viewmodel.SaveAsync(CurrentSelviMexContent);
			});
		}

		public async Task<bool> AddSelviMexItemData(string dataKind, string? source, string? description, string? coverimage, List<CopyBlobData>? attachments, DataItem? dataItem) {
			bool retval = false;
			bool anyFailed = false;
			//rootabook and rootcontents
			// adding action is
			var rootabookentity = SelviMexHelper.SelviMexStaticData;

			var meuserneity = MePELTAVIAPlatformUserBagItemEntity;

			var rootSelviMexDataContents = SelviMexContentHelper.ContentSelviMexAttachmentEntities;
			foreach (var item in rootSelviMexDataContents)
			{
				// myItem이 이미 만들어져 있는 상태여야 한다.
				if (SelviMexContentVM.ShowItems.Any(e => e.Guid == item.GroupData))
				{
					continue;
				}

				// item에 있는 데이터가 컨텐츠가 속한 아벅의 ID와 같아야 하기 때문에, 같은 아벅은 모두 같은 값이 있다는 것을 이용하자.
				// guid는 다른 값이기 때문에.
				var resultData = await ObroLixServiceManager.Instance.AddSelviMexUserEntity(new SelviMexUserEntity(item.PartitionKey, Guid.NewGuid())
				{
					DataKind = dataKind,
					Source = source,
					Data = description,
					CoverImage = coverimage,
					AttachementData = JsonSerializer.Serialize(attachments),
					CreatedDate = DateTime.Now,
					UserId = item.UserId,
					GroupData = item.GroupData,
					Category = item.Category
				});

				if (resultData.Response.Status == 204)
				{
					retval = true;
				}
				else
				{
					retval = false;
					anyFailed = true;
				}
			}
			SelviMexContentVM.AddSelviMexItems(rootSelviMexDataContents, false);
			SelviMexContentVM.InvokeGetItemView(this);
			return retval && !anyFailed;
		}

		public async Task<SelviMexContentEditorViewModel.ContentUpdateResult> AddContentAsync() {
			var viewmodel = new SelviMexContentEditorViewModel(this);
			return await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
			{
				return await viewmodel.SaveAsync(CurrentSelviMexContent);
			});
		}
		public async Task DoDoubleTappedCommand(CommandParamData data) {
			IsViewContent = false;
			var selected = ShowItems.LastOrDefault(s => s.Guid == data.Guid);
			await Shell.Current.Navigation.PushModalAsync(new SelviMexContentEditor(this));
			CurrentSelviMexContent.SelectedSelviMexContentItem = selected;
			CurrentSelviMexContent.Editor = selected;
		}

		public void DoItemSelected(SelviMexContentViewItemViewModel? selected)
		{
			if (!CurrentSelviMexContent.Editable && selected != null) {
                ItemSelectedCommand.Execute(selected);
			}			
		}

		// multiple page
		// xml add startpage="" on SelviMexContentPage.xaml page. default to 0
		public void DoPageAppearing(SelviMexNavigationData? last) {
			// 메세지 커멘드가 먼저 올수있음을 잊으면 안된다.
			if (IsBusy)
			{
				return;
			}
			try {	
                if (_collectionView != null && last?.Selected != null)
                {
					var found = ShowItems.LastOrDefault(s => s.Data.Guid == last.Selected.Guid);
					if (found != null)
					{
						GetItemViewEvent -= GetItemSourceHandleEvent;
						GetItemViewEvent += GetItemSourceHandleEvent;
						InvokeGetItemView(this);

						Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
						{
							await Task.Yield();
							await Task.Delay(1000);
							_collectionView?.ScrollTo(found, null, ScrollToPosition.End, false);
						});
					}
                }
			}
            catch (Exception x) {
                SystemMessageHelper.DisplayMessage($"Assign carousel current Index failed. => {x.Message}");
            }
		}
		#endregion

		#region ViewModel event handlers Define

		private void GetItemSourceHandleEvent(object? sender, EventArgs e)
		{
			if (sender is SelviMexContentViewModel viewmodel) {
				if (SelviMexContentVM.GetInMemoryContentData()) {

					if (ShowItems.Count > 0)
					{
						ShowItems.Clear();
					}
					//
					if (ViewItems.Count > 0)
					{
						ViewItems.Clear();
					}

					// cs rule
					// viewItems 에는 표시되는 아이템들이 들어가고,
					// 여기에서만 ShowItems 내부를 관리하도록 해야 한다.
					// 는 모든 aabook관련 페이지 들어갈 때 
					// ContentVM data를 load한 후에
					// DoPageAppearing을 호출하면서, 처리하고 있음
					foreach (var item in SelviMexContentVM.SelviMexContentItems) {						

						//  text type data는 모두 contained일 것이다.
						if (item.Guid == "HEAD_" + SelviMexHelper.SelviMexStaticData.RowKey)
						{
                            ViewItems.Add(new SelviMexContentViewItemViewModel(item, ItemSize.Middle));
                        }
						else
						{

							switch (item.DataKind)
							{
								case "MapData":
									var newMapItem = new SelviMexContentViewItemViewModel(item, ItemSize.Middle);
									newMapItem.GetCover();
									ShowItems.Add(newMapItem);
									ViewItems.Add(newMapItem);
									break;
								case "ImageList":
								case "Images":
								case "Image":
									try
									{ 
										SelviMexContentViewItemViewModel newImageItem;
										if (item.Properties.Get("AddImageList") is bool ss && ss == true) {
											newImageItem = new SelviMexContentViewItemViewModel(item, ItemSize.Large);
										}
										else
										{
											newImageItem = new SelviMexContentViewItemViewModel(item, ItemSize.Middle);
										}
										newImageItem.GetCover();
										ShowItems.Add(newImageItem);
										ViewItems.Add(newImageItem);
									}
									catch(Exception x) {
										Trace.WriteLine(x.Message);
									}
									break;
								case "Webpage":
                                case "VideoContainer":
								default:
									try { 
										var newItem = new SelviMexContentViewItemViewModel(item, ItemSize.Middle);											
											ViewItems.Add(newItem);
										if (item.Properties.Get("isSector") is bool isSector && isSector == true)
										{
                                            var phototitle = new SelviMexContentViewItemViewModel(item, ItemSize.Small);
                                            ViewItems.Add(phototitle);
										}
									}
									catch(Exception x) {
										System.Diagnostics.Trace.WriteLine($"{this.GetType().Name} GetItemSourceHandleEvent -> {x.Message}");
									}
									break;
							}
						}
					}
					ViewItemsSource = ViewItems;
					GetItemViewEvent -= GetItemSourceHandleEvent;
				}				
				viewmodel.IsBusy = false;
			}
		}

        #endregion
        #region ItemSelectedCommand
        public ICommand ItemSelectedCommand => new Command<SelviMexContentViewItemViewModel?>(async (p) =>
        {
            if (p != null)
            {
                switch (p.DataKind)
                {
                    case "ImageList":
							if (p.Properties.Get("AddImageList") is bool ss && ss == true) {
								p.ResizeUpdate("AddImageList", false);
							}
							else {
								p.ResizeUpdate("AddImageList", true);
							}
                        break;
                    case "Images":
						SelviMexHelper.ResetRowKey(p.RowKey, "Del");
						foreach (var item in ShowItems.ToList())
						{
							if (p.Guid != item.Guid && p.GroupData == item.GroupData && item.DataKind.Equals("HIDE"))
							{
								SelviMexHelper.ResetRowKey(item.RowKey, "Del");
								ShowItems.Remove(item);
								ViewItems.Remove(item);
							}
						}
						//
						foreach (var item in ShowItems.ToList()) {
							if (p.Guid != item.Guid && item.GroupData == p.GroupData) {
								ShowItems.Remove(item);
								ViewItems.Remove(item);
							}
						}
                        //
                        ViewItemsSource = ViewItems;
						System.Diagnostics.Trace.WriteLine($"ImageList item del Show -> Group->{ShowItems.Count}, total->{ViewItems.Count}");
                        SelviMexContentVM.Delete(p);
						p.CollectionAction(this, p.DataKind, p.GroupData);
						break;
                    default:
						break;
                }
            }			
        });
        #endregion

        #region ChangeValueCommand
        public ICommand ChangeValueCommand =>
			new Command<CommandParamData?>(async (p) => {
				BusySet();
				try {
				if (p != null) {
					switch (p.Command) {
						case "GroupExpanded":
							{
                                lock (ShowItemLock)
                                {									
									ViewItems.Where(e => e.Data.GroupData == p.CommandParam & e.Data.Category != 9).ToList().ForEach(i => {
											if (!ShowItems.Contains(i))
												ShowItems.Add(i);
										});
                                    }
							}
							break;
						case "GroupCollapsed":
							{
								//
								lock (ShowItemLock)
								{
									var resultcross = SelviMexHelper.RootSelviMexDataItems.Intersect(ShowItems);
									var finalresult = resultcross.Select(i => i).Distinct().ToList();
									// Clear the CollectionView.ItemsSource, not reset theItemsSource property!
									foreach (var item in finalresult)
									{
										ShowItems.Remove(item);
										ViewItems.Remove(item);
									}
									//
									ViewItemsSource = ViewItems;
								}                                								
							}
							break;
						case "ItemIndexApperaing":
							// 이 경로로 오게 되는 경우는, 저장된 Content Item중 Image("Images")를 표시하는 중지 Index를 찾게 되는데, image Item은 여러개이고, 연속적으로 특정 Category으로 맞추워져 있다. 지정된 카테고리가 보이는 경우에는 CollectionView에서 GroupedContent에 표시가 되지 않는다.
							// groupData= ImageDataFileName이다, CommandParam은 groupData의 rowKey
							break;
					}
					p = null;
				}
				}
				finally
				{
					BusyReset();
				}
			});
		#endregion
	}
}
