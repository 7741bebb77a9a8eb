/*
 * Manages a list of SelviMex covers and the posting records under a selected SelviMex item, as one
 * part of the SelviMexManagerViewModel class. The menu command selects the matching cover in
 * Contentltems and deselects the rest. Render then rebuilds the tag and authorisation label lists
 * from the selected covers and refills the access combo box from data held by
 * PELTAVIAHomeViewModel.Instance. Commands that call SelviMexService first check for internet
 * access, then create, modify, query or delete ObroLixPostingDataEntity records, and most report
 * exceptions in an alert. JSON content comes from a localized string when one exists, otherwise
 * from an embedded resource, and a command can cancel a shared background cancellation source.
 */
using PELTAVIAAgent.PELTAVIAData;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Helpers;
using RensaTix.Helpers;
using System.Text.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Networking;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Toolkit.EffectsView;
using Syncfusion.Maui.Toolkit.SegmentedControl;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics.Arm;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks.Dataflow;
using static Azure.Core.HttpHeader;
using static System.Net.Mime.MediaTypeNames;

namespace RensaTix.ViewModel
{
    public partial class SelviMexManagerViewModel : ObservableObject
    {
        public partial class BindingSelviMexViewModel
            : BindingObroLixViewModel
        {
            public List<SelviMexChapterViewModel> Chapters { get; set; }
            /// <summary>
            /// The toolkit source generator supplies the body of this partial property and raises a
            /// change notification when the value changes.
            /// </summary>
            [ObservableProperty]
            public partial SelviMexTypeViewModel CurrentSelectedSelviMexTypeViewModel { get; set; }

        }

        public bool _canBoothUpdtate = false;

        /// <summary>
        /// Plain auto-property, so assigning it raises no change notification for bound views.
        /// </summary>
        public bool IsDetailCreateMode { get; set; } = false;

        /// <summary>
        /// The public backing field can be written directly, which bypasses the notification that
        /// the property setter raises.
        /// </summary>
        public bool isSheetSelviMexItemMenuOpen;
        /// <summary>
        /// Unlike SetProperty, this setter raises PropertyChanged on every assignment, even when
        /// the new value equals the old one.
        /// </summary>
        public bool IsSheetSelviMexItemMenuOpen
        {
            get
            {
                return isSheetSelviMexItemMenuOpen;
            }
            set
            {
                isSheetSelviMexItemMenuOpen = value;
                OnPropertyChanged(nameof(IsSheetSelviMexItemMenuOpen));
            }
        }

        /// <summary>
        /// These key strings are plain auto-properties: their defaults hold until they are
        /// assigned, and changes raise no notification.
        /// </summary>
        public string SelectedBookItemKeyId { get; set; } = "Profile";
        public string SelectedBookItemKeyId2 { get; set; } = "100";
        public string SelectedPostKeyId { get; set; } = "Profile";
        public string SelectedKeyId { get; set; } = "Profile";   
        public string SelectedKeyId2 { get; set; } = "100";
               
        public bool isSheetSelviMexMenuVisible;
        /// <summary>
        /// The long-press and more-menu paths of OpenObroLixMenu set this to true to show the cover
        /// menu sheet.
        /// </summary>
        public bool IsSheetSelviMexMenuVisible
        {
            get
            {
                return isSheetSelviMexMenuVisible;
            }
            set
            {
                isSheetSelviMexMenuVisible = value;
                OnPropertyChanged(nameof(IsSheetSelviMexMenuVisible));
            }
        }


        /// <summary>
        /// Rebuilds TagItems from scratch each time it runs, and it reads only the current
        /// IsSelected flags, so it must run after selection changes. Render calls it for that
        /// reason. String.Join treats a null Tags value as an empty piece.
        /// </summary>
        void ReadTagItems()
        {
            TagItems.Clear();
            // Only covers that are currently selected contribute tags. Their Tags strings are
            // joined with commas before being split on commas.
            var LocList = Contentltems.Where(x => x.IsSelected).ToList().ConvertAll(x => x.Entity.Tags);
            // Distinct compares the untrimmed pieces; trimming is applied only to each label's
            // text. With nothing selected, Join gives "" and Split yields one empty entry, so a
            // single blank label is added.
            var SelectedItems = String.Join(",", LocList).Split(",").Distinct().ToList();

            // Worked example: selected covers with Tags "a, b" and "b,c" join to "a, b,b,c" and
            // split into "a", " b", "b", "c". Distinct keeps " b" and "b" as separate entries, so
            // four labels are added: "a", "b", "b", "c".
            foreach (var item in SelectedItems)
            {
                TagItems.Add(new Label() { Text = item.Trim() });
            }
        }


        /// <summary>
        /// Follows the same join, split and distinct steps as ReadTagItems, but over each selected
        /// cover's UserAuthList, and fills PrivateAuthItems. With no cover selected it adds one
        /// blank label. Entries that differ only by surrounding spaces each produce a label.
        /// </summary>
        void ReadPrivateAuthItems()
        {
            PrivateAuthItems.Clear();
            List<string> SelectedItems = Contentltems.Where(x => x.IsSelected).ToList().ConvertAll(x => x.Entity.UserAuthList);
            var list = String.Join(",", SelectedItems).Split(",").Distinct().ToList();

            foreach (var item in list)
            {
                PrivateAuthItems.Add(new Label() { Text = item.Trim() });
            }
        }

        [RelayCommand]
        async Task LoadUserBundle() { }
        [RelayCommand]
        async Task OpenUserBundle() { }
      
        GenericComboBoxAuthItemsViewModel bookAccessItems;
        /// <summary>
        /// SetProperty raises the change notification only when a different instance is assigned.
        /// </summary>
        public GenericComboBoxAuthItemsViewModel BookAccessItems
        {
            get => bookAccessItems;
            set => SetProperty(ref bookAccessItems, value);
        }

        [RelayCommand]
        async Task LoadSelviMexAccessItems()
        {
            try
            {
                // The container is created lazily on the first call and reused afterwards, so
                // views bound to it keep the same instance.
                if(BookAccessItems == null)
                    BookAccessItems = new GenericComboBoxAuthItemsViewModel();

                // The lookup runs in both branches, but only the offline branch reads its Value.
                var selviMexRootContainerEntity = PELTAVIAHomeViewModel.Instance.SelviMexIndexColumnItems.Where(x => x.Key == "Root").FirstOrDefault();
               
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var selviMexsMainCgategoryItems = PELTAVIAHomeViewModel.Instance.SelviMexRootItems.Where(x => x.Category == "Main").ToList();
                    BookAccessItems.ComboBoxItems.Clear();
                    // Online entries carry Kind = RowKey. The offline entries built below leave
                    // Kind unset.
                    foreach (var item in selviMexsMainCgategoryItems)
                    {
                        BookAccessItems.ComboBoxItems.Add(new GenericComboBoxViewModel()
                        {
                            Value = item.DispText,
                            Kind = item.RowKey,
                            Display = false,
                            Selected = false,
                            ObroLixCode = item.ParentRowKey,
                            RowKey = item.RowKey,
                            Data = item,

                        });
                    }
                }
                else
                {

                    // If no "Root" entry exists, selviMexRootContainerEntity is null and this
                    // line throws. The catch then shows the exception message in an alert.
                    var list = PELTAVIAHomeViewModel.Instance.SelviMexIndexColumnItems.Where(x => x.Key == selviMexRootContainerEntity.Value).ToList();
                    BookAccessItems.ComboBoxItems.Clear();
                    foreach (var item in list)
                    {
                        BookAccessItems.ComboBoxItems.Add(new GenericComboBoxViewModel()
                        {
                            Value = item.DispText,
                            Display = false,
                            Selected = false,
                            ObroLixCode = item.ParentRowKey,
                            RowKey = item.RowKey,
                            Data = item,
                        });
                    }
                }
               
                // Nothing above is asynchronous, so the command completes synchronously.
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                await DravaRen.Helpers.SystemMessageHelper.AlertMessage(ex.Message, "ðŸš«Error!");
            }
            finally
            {
                // Clears IsBusy whether the load succeeded or failed. Because Render awaits this
                // method, a Render call also ends with IsBusy false.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Public field rather than property, so assigning it notifies no binding.
        /// </summary>
        public bool LongPressSelectMode = false;

        [RelayCommand]
        async Task OpenObroLixMenu(CommandParamData param)
        {
            switch (param.CommandParam)
            {
                case "LongPressSelect":
                    // The long-press and more-menu paths receive a BindingSelviMexViewModel.
                    // Its Guid is matched against each cover's Entity.RowKey.
                    _selectedSelviMexCoverViewModel = Contentltems.Where(x => x.Entity.RowKey == ((BindingSelviMexViewModel)param.Param).Guid).FirstOrDefault();

                    // The match uses the null-conditional Guid, so when no cover matched the
                    // lookup, every cover is deselected.
                    foreach (var item in Contentltems)
                    {
                        if (_selectedSelviMexCoverViewModel?.Guid == item.Guid)
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }

                    IsSheetSelviMexMenuVisible = true;
                    // Takes the ObroLixCode of the first cover now selected. When nothing matched,
                    // this is null while the menu still opens.
                    SelectedObroLixCode = Contentltems.Where(s => s.IsSelected == true).FirstOrDefault()?.ObroLixCode;
                    // The kind is fixed to "BOOK" on both menu paths, whatever the selected cover
                    // holds.
                    SelectedObroLixKind = "BOOK";

                    break;
                // Repeats the long-press steps exactly: single selection, open the sheet, record
                // code and kind.
                case "MoreMenuSelect":
                    _selectedSelviMexCoverViewModel = Contentltems.Where(x => x.Entity.RowKey == ((BindingSelviMexViewModel)param.Param).Guid).FirstOrDefault();
                    foreach (var item in Contentltems)
                    {
                        if (_selectedSelviMexCoverViewModel?.Guid == item.Guid)
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }
                    IsSheetSelviMexMenuVisible = true;
                    SelectedObroLixCode = Contentltems.Where(s => s.IsSelected == true).FirstOrDefault()?.ObroLixCode;
                    SelectedObroLixKind = "BOOK";

                    break;
                case "Select":
                    // The "Select" path receives a SelviMexCoverViewModel instead and matches
                    // on its Entity.RowKey. A null parameter selects nothing and navigates
                    // nowhere.
                    var selected2 = Contentltems.Where(x => x.Entity.RowKey == ((SelviMexCoverViewModel)param.Param)?.Entity?.RowKey).FirstOrDefault();
                    foreach (var item in Contentltems)
                    {
                        if (selected2?.Guid == item.Guid)
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }
                    // Navigation happens only when a cover matched. The selection loop above has
                    // already run in either case.
                    if (selected2 != null)
                    {
                        // Only BookKind "ShortStory" picks the short-story viewer. Any other
                        // value, null included, goes to the general viewer.
                        if (selected2.Entity.BookKind == "ShortStory")
                        {
                            // The observation event is sent without awaiting it, so navigation
                            // does not wait on the web call. The cover's RowKey fills both id
                            // arguments, and the user argument is null when no user entity is
                            // loaded.
                            Helpers.PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selected2.Entity?.RowKey, selected2.Entity?.RowKey, DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey);
                            var shareData = new ShellShareData() { Guid = selected2.Entity.RowKey, Kind = "OpenSelviMex", Data = selected2.Entity, Option = "//MainTab/SelviMex" };
                            // The target page receives the share data under the key
                            // "CurrentShellShareData", so both sides must use that exact key.
                            ShellNavigationQueryParameters navparam = new ShellNavigationQueryParameters
                            {
                                { "CurrentShellShareData", shareData }
                            };

                            // Relative route with animation enabled. The Option
                            // "//MainTab/SelviMex" travels inside the share data, not in the
                            // route.
                            var ret = Shell.Current.GoToAsync("SelviMexShortStoryViewrManager", true, navparam);
                            await ret;
                        }
                        else
                        {
                            Helpers.PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selected2.Entity?.RowKey, selected2.Entity?.RowKey, DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey);
                            var shareData = new ShellShareData() { Guid = selected2.Entity.RowKey, Kind = "OpenSelviMex", Data = selected2.Entity, Option = "//MainTab/SelviMex" };
                            ShellNavigationQueryParameters navparam = new ShellNavigationQueryParameters
                            {
                                { "CurrentShellShareData", shareData }
                            };

                            var ret = Shell.Current.GoToAsync("SelviMexViewrManager", true, navparam);
                            await ret;
                        }
                    }


                    break;
            }
        }

        /// <summary>
        /// The order of steps matters. Properties are observed first, the tag and auth label lists
        /// are then rebuilt from the current selection, and the access items are reloaded. Last,
        /// the notification for Contentltems makes bindings re-read the cover list.
        /// </summary>
        async Task Render()
        {
            ObserveProperties();



            ReadTagItems();
            #region
            ReadPrivateAuthItems();
            await LoadSelviMexAccessItems();
            #endregion
            OnPropertyChanged(nameof(Contentltems));
            await Task.CompletedTask;
        }

        async Task RenderPersonalizedRareBookViewModel()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Separate from SelectedSelviMexCoverViewModel below, and as a plain auto-property it
        /// raises no notification.
        /// </summary>
        public SelviMexCoverViewModel SelectedBookCoverViewModel { get; set; }






        /// <summary>
        /// OpenObroLixMenu writes this field directly, so those writes skip the notification that
        /// the property setter raises.
        /// </summary>
        SelviMexCoverViewModel _selectedSelviMexCoverViewModel;
        public SelviMexCoverViewModel SelectedSelviMexCoverViewModel
        {
            get
            {
                return _selectedSelviMexCoverViewModel;
            }
            set
            {
                _selectedSelviMexCoverViewModel = value;
                OnPropertyChanged(nameof(SelectedSelviMexCoverViewModel));
            }
        }



        public ObservableCollection<BindingSelviMexViewModel> SourceItems { get; set; } = new();

        /// <summary>
        /// The central cover list. Its IsSelected flags drive the tag and auth lists,
        /// OpenObroLixMenu searches it by RowKey, and StopGenerateSelviMexObjetCoverViewModel
        /// removes its first entry.
        /// </summary>
        public ObservableCollection<SelviMexCoverViewModel> Contentltems  { get; set; } = new();

      


        /// <summary>
        /// Rebuilt by ReadTagItems, one Label per distinct comma-separated tag piece.
        /// </summary>
        public ObservableCollection<Label> TagItems { get; set; } = new ObservableCollection<Label>();
        public void LoadContent(IEnumerable<BindingSelviMexViewModel> source)
        {
            try
            {
                return;
            }
            catch (Exception ex)
            {

            }

        }

        public ObservableCollection<ObroLixCoverViewModel> CollectionTreeItems { get; set; } = new ObservableCollection<ObroLixCoverViewModel>();

        public ObservableCollection<SelviMexCoverViewModel> Collection1 { get; set; } = new ObservableCollection<SelviMexCoverViewModel>();
        public ObservableCollection<SelviMexCoverViewModel> Collection2 { get; set; } = new ObservableCollection<SelviMexCoverViewModel>();
        public ObservableCollection<SelviMexCoverViewModel> Collection3 { get; set; } = new ObservableCollection<SelviMexCoverViewModel>();
        public ObservableCollection<SelviMexCoverViewModel> Collection4 { get; set; } = new ObservableCollection<SelviMexCoverViewModel>();

        public ObservableCollection<SelviMexCoverViewModel> _FirstSectionSelviMexCoverViewModelList;
        /// <summary>
        /// The setter notifies only when the whole collection is replaced. Adding or removing items
        /// is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<SelviMexCoverViewModel> FirstSectionSelviMexCoverViewModelList
        {
            get
            {
                return _FirstSectionSelviMexCoverViewModelList;
            }
            set
            {
                _FirstSectionSelviMexCoverViewModelList = value;
                OnPropertyChanged(nameof(FirstSectionSelviMexCoverViewModelList));
            }
        }
        public ObservableCollection<ObroLixCoverViewModel> ContentTreeItems { get; set; } = new ObservableCollection<ObroLixCoverViewModel>();



        /// <summary>
        /// Nullable generated property. Saving reads this posting, and both saving and the diagram
        /// editor command may replace it.
        /// </summary>
        [ObservableProperty]
        public partial ObroLixPostingViewModel? CurrentSelectedObroLixPostingViewModel { get; set; }

        [RelayCommand]
        async Task SaveObroLixPostingTypeItems()
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    GenericResultTAsync<ObroLixPostingDataEntity> obroLixPostingUpdateResult = default;

                    var saveEntity = new ObroLixPostingDataEntity()
                    {
                        ObroLixCode = CurrentSelectedSelviMexViewModel.Entity.RowKey,
                        ObroLixClassCode = CurrentSelectedSelviMexViewModel.Entity.ObroLixClassCode,
                        ObroLixKind = CurrentSelectedSelviMexViewModel.Entity.ObroLixKind,
                        ObroLixType = CurrentSelectedSelviMexViewModel.Entity.ObroLixType,
                        ObroLixPartNo = CurrentSelectedObroLixPostingViewModel.Entity?.ObroLixPartNo ?? 0,
                        StoryAxisType = CurrentSelectedObroLixPostingViewModel.StoryAxisType,
                        UserAlias = GlobalParameters.Instance.UserEntity.UserName,
                        UserCode = GlobalParameters.Instance.UserEntity.RowKey,
                        TitleText = CurrentSelectedObroLixPostingViewModel.DialogTextItems.FirstOrDefault()?.Value,
                        DocumentCode = CurrentSelectedObroLixPostingViewModel.DialogTextItems.FirstOrDefault()?.DialogCode,
                        DialogItemPropertiesDict = this.TransFormToDocuemntToDao(),
                        DialogItems = PropertiesDictionaryToStringConverter.ConvertPropertiesDictToList(CurrentSelectedObroLixPostingViewModel.DialogItemPropertiesDict),
                        DialogTextItems = PropertiesDictionaryToStringConverter.ConvertPropertiesDictToList(CurrentSelectedObroLixPostingViewModel.DialogTextItemPropertiesDict),
                    };
                    if (saveEntity.ObroLixPartNo == 0)
                    {
                        obroLixPostingUpdateResult = await this.SelviMexService.CreateSelviMexObroLixPostingDataEntity(CurrentSelectedSelviMexViewModel.Entity.RowKey, saveEntity);
                        // The service's returned RowKey is parsed as the part number. For example,
                        // RowKey "7" gives ObroLixPartNo 7. A non-numeric key throws
                        // FormatException, which the catch shows in an alert.
                        saveEntity.ObroLixPartNo = int.Parse(obroLixPostingUpdateResult.UpdateEntity.RowKey);
                        // Assigning the generated property raises its own notification. The early
                        // return below skips the explicit notification at the end, but the finally
                        // block still clears IsBusy.
                        CurrentSelectedObroLixPostingViewModel = new ObroLixPostingViewModel(saveEntity);
                        return;
                    }
                    {
                        if (obroLixPostingUpdateResult == null)
                        {
                            // Existing postings are updated under the parent SelviMex entity's
                            // RowKey.
                            obroLixPostingUpdateResult = await this.SelviMexService.UpdateSelviMexObroLixPostingItem(CurrentSelectedSelviMexViewModel.Entity.RowKey, saveEntity);
                        }
                        else
                        {
                            var DataEntity = obroLixPostingUpdateResult.UpdateEntity;
                            var CloudTableName = GetEntityNameFromDataEntityName(DataEntity.GetType().Name.ToString());
                            var result = await SelviMexService.ModfiyEntities(CloudTableName, DataEntity, DataEntity.PartitionKey, DataEntity.RowKey, null, null, true, true);
                        }
                    }
                }
                else
                {
                    // Offline, nothing is sent and only a toast is shown.
                    DravaRen.Helpers.SystemMessageHelper.ToastMessage("Please check your network status", ToastDuration.Long);
                }
            }
            catch (Exception ex)
            {
                await DravaRen.Helpers.SystemMessageHelper.AlertMessage(ex.Message, "ðŸš«Error!");

            }
            finally { IsBusy = false; }
            await Task.CompletedTask;
            // Reached after a successful update, after an offline toast and after a caught
            // exception, but not after creation, which returned earlier.
            OnPropertyChanged(nameof(CurrentSelectedObroLixPostingViewModel));
        }

        [RelayCommand]
        async Task RemoveSelviMexPostingItem(ObroLixPostingViewModel param)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    GenericResultTAsync<ObroLixPostingDataEntity> obroLixRemovePostingUpdateResult = default;
                    var DataEntity = param.Entity;
                    // GetEntityNameFromDataEntityName maps the data-entity type name, here the
                    // runtime type of param.Entity, to the table name the service expects.
                    var CloudTableName = GetEntityNameFromDataEntityName(DataEntity.GetType().Name.ToString());

                    {
                        var result = await SelviMexService.ModfiyEntities(CloudTableName, DataEntity, DataEntity.PartitionKey, DataEntity.RowKey, null, null, true, true);

                        if (result != null)
                        {
                            obroLixRemovePostingUpdateResult = new GenericResultTAsync<ObroLixPostingDataEntity>() { ResultResponse = VelleRio.MessageTableServiceLibrary.AzureStorageTableService.ResultResponse.Success, UpdateEntity = result };

                        }
                    }
                }
                else
                {
                    DravaRen.Helpers.SystemMessageHelper.ToastMessage("Please check your network status", ToastDuration.Long);
                }

            }
            catch (Exception ex)
            {
                await DravaRen.Helpers.SystemMessageHelper.AlertMessage(ex.Message, "ðŸš«Error!");

            }
            finally { IsBusy = false; }
            await Task.CompletedTask;
        } 
        [RelayCommand]
        async Task UpdateExecuteSelviMexPostingItems(ObroLixPostingViewModel param)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    GenericResultTAsync<ObroLixPostingDataEntity> obroLixPostingModifyResult = default;
                    var DataEntity = param.Entity;
                    var CloudTableName = GetEntityNameFromDataEntityName(DataEntity.GetType().Name.ToString());


                      var result = await SelviMexService.ModfiyEntities(CloudTableName, DataEntity, DataEntity.PartitionKey, DataEntity.RowKey, null, null, true, true);

                        if (result != null)
                        {
                            obroLixPostingModifyResult = new GenericResultTAsync<ObroLixPostingDataEntity>() { ResultResponse = VelleRio.MessageTableServiceLibrary.AzureStorageTableService.ResultResponse.Success, UpdateEntity = result };

                    }
                    await Task.CompletedTask;

                }
                else
                {
                    DravaRen.Helpers.SystemMessageHelper.ToastMessage("Please check your network status", ToastDuration.Long);
                }
            }
            catch (Exception ex)
            {
                await DravaRen.Helpers.SystemMessageHelper.AlertMessage(ex.Message, "ðŸš«Error!");

            }
            finally { IsBusy = false; }

        }
        /// <summary>
        /// Has no try/catch, so service or cast exceptions reach the caller.
        /// DeleteSelviMexPostingItems awaits it inside its own try, so failures there still end in
        /// that command's alert.
        /// </summary>
        public async Task LoadSelviMexPostingItems(BindingSelviMexViewModel parentEntity)
        {
            // This local shadows the CurrentSelectedSelviMexViewModel property. Every change below
            // lands on the argument, not necessarily on the property.
            var CurrentSelectedSelviMexViewModel = (BindingSelviMexViewModel)parentEntity;

            // A fresh posting view model replaces the old one before the query. An offline call
            // therefore leaves the argument with an empty result list.
            CurrentSelectedSelviMexViewModel.CurrentSelectedObroLixPostingViewModel = new ObroLixPostingViewModel();

            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                // Goes through the shared SelviMexManagerViewModel.Instance service rather than
                // this instance's field.
                var postingList = await SelviMexManagerViewModel.Instance.SelviMexService.QuerySelviMexObroLixPostingItemsAsync(CurrentSelectedSelviMexViewModel.Entity.RowKey);
                CurrentSelectedSelviMexViewModel.CurrentSelectedObroLixPostingViewModel.Results.Clear();
                foreach (var item in postingList)
                {
                    CurrentSelectedSelviMexViewModel.CurrentSelectedObroLixPostingViewModel.Results.Add(item);
                }
            }
            else
            {
                DravaRen.Helpers.SystemMessageHelper.ToastMessage("Please check your network status");
            }
            // nameof on the local yields the property's name, so listeners of
            // CurrentSelectedSelviMexViewModel are told to refresh.
            OnPropertyChanged(nameof(CurrentSelectedSelviMexViewModel));

        }
        [RelayCommand]
        async Task DeleteSelviMexPostingItems(ObroLixSelectedCommandParamData commandData)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    // Declining the confirmation returns early. The finally block still clears
                    // IsBusy.
                    if (await DravaRen.Helpers.SystemMessageHelper.ConfirmMessage("Confirmation", $"Are you sure you want to Delete this data?") == false)
                        return;

                    // The command data must carry an ObroLixPostingViewModel in ObjetData,
                    // otherwise the cast throws and the catch shows the alert.
                    var param = (ObroLixPostingViewModel)commandData.ObjetData;
                    // The steps run in order: delete on the server under the singleton's current
                    // SelviMex RowKey, drop the item from the local Results, then reload the
                    // postings from the server.
                    await SelviMexManagerViewModel.Instance.SelviMexService.RemoveSelviMexObroLixPostingItem(SelviMexManagerViewModel.Instance.CurrentSelectedSelviMexViewModel?.Entity.RowKey, param.Entity);
                    SelviMexManagerViewModel.Instance.CurrentSelectedSelviMexViewModel.Results.Remove(param);
                    await LoadSelviMexPostingItems(SelviMexManagerViewModel.Instance.CurrentSelectedSelviMexViewModel);


                }
                else
                {
                    DravaRen.Helpers.SystemMessageHelper.ToastMessage("Please check your network status", ToastDuration.Long);
                }

            }
            catch (Exception ex)
            {
                await DravaRen.Helpers.SystemMessageHelper.AlertMessage(ex.Message, "ðŸš«Error!");

            }
            finally { IsBusy = false; }
            await Task.CompletedTask;
        }

        [RelayCommand]
        async Task UpdateSelviMexPostingItems(ObroLixPostingDataEntity param)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                }
                else
                {
                    DravaRen.Helpers.SystemMessageHelper.ToastMessage("Please check your network status", ToastDuration.Long);
                }
            }
            catch (Exception ex)
            {
                await DravaRen.Helpers.SystemMessageHelper.AlertMessage(ex.Message, "ðŸš«Error!");

            }
            finally { IsBusy = false; }
            await Task.CompletedTask;
        }
        [RelayCommand]
        async Task EditPELTAVIADiagramDesignItems(ObroLixPostingViewModel? param)
        {
            try
            {
                if (param is null)
                {
                    if (CurrentSelectedObroLixPostingViewModel is null)
                        CurrentSelectedObroLixPostingViewModel = new ObroLixPostingViewModel
                        {


                            ObroLixKind = CurrentSelectedSelviMexViewModel.ObroLixKind,
                            ObroLixType = CurrentSelectedSelviMexViewModel.ObroLixType,
                            ObroLixClassCode = CurrentSelectedSelviMexViewModel.ObroLixClassCode,
                            ObroLixCode = CurrentSelectedSelviMexViewModel.ObroLixCode,

                        };
                    // Clearing the chips first keeps repeated opens from adding duplicate chips.
                    CurrentSelectedObroLixPostingViewModel.CurrentSelectedObroLixPostingViewModel.Entity.ChipItems.Clear();

                    {

                        var list = CurrentSelectedSelviMexViewModel.ArmObjetAccessRightItems.ToList();
                        foreach (var c in list)
                        {

                            // The access Value is split on "@" and its first part is used as the
                            // class code. For example, "C1@x" gives "C1", and a Value without "@"
                            // is used whole.
                            var obroLixClassCode = c.Value.Split("@");
                            // An unknown class code gives null, which appears as empty text in the
                            // chip title.
                            var className = GlobalParameters.Instance.PELTAVIAMetaDataCategoryItems["ObroLixClass"].Where(x => x.Key == obroLixClassCode[0]).FirstOrDefault()?.Value;
                            // The group name comes from PolicyItems, matched on the access entry's
                            // Kind.
                            var groupName = PolicyItems.Where(x => x.Key == c.Kind).FirstOrDefault()?.Value;
                            // The type name stays empty, so a title with group "G" and class "K"
                            // reads "G K " with a trailing space.
                            var obroLixTypeName = "";
                            CurrentSelectedObroLixPostingViewModel.CurrentSelectedObroLixPostingViewModel.Entity.ChipItems.Add(new CommonChipViewModel()
                            {
                                CchipCommand = RemoveChipItemCommand,
                                ParentParam = new CommandParamData() { CommandParam = "SelviMexContent", ParamIndex = 1, ParamObject = CurrentSelectedObroLixPostingViewModel.CurrentSelectedObroLixPostingViewModel.Entity },

                                Key = c.Value,
                                CchipTitle = $"{groupName} {className} {obroLixTypeName}",
                                CchipImage = OwnerTypeItems.Where(x => x.Key == c.Kind).FirstOrDefault()?.Image,

                            });



                        }
                    }


                    // A new posting starts with no dialog text items, so saving it yields a null
                    // TitleText and DocumentCode.
                    CurrentSelectedObroLixPostingViewModel.DialogTextItems.Clear();

                    await LoadSelviMexDiagramDesignEditor("SelviMexDiagram");
                }
                else
                {
                    CurrentSelectedObroLixPostingViewModel = param;
                    await LoadSelviMexDiagramDesignEditor("SelviMexDiagram");

                }

                // Returning inside try still runs the finally block. The await after it runs only
                // after an exception has been caught.
                return;
            }
            catch (Exception ex)
            {
                await DravaRen.Helpers.SystemMessageHelper.AlertMessage(ex.Message, "ðŸš«Error!");
            }
            finally { IsBusy = false; }
            await Task.CompletedTask;

        }

        public bool isRefreshCurrentSelviMexProcessBusy;
        public bool IsRefreshCurrentSelviMexProcessBusy
        {
            get
            {
                return isRefreshCurrentSelviMexProcessBusy;
            }
            set
            {
                isRefreshCurrentSelviMexProcessBusy = value;
                OnPropertyChanged(nameof(IsRefreshCurrentSelviMexProcessBusy));
            }
        }

        /// <summary>
        /// Field initializers run during construction. If the localized lookup returns null and no
        /// embedded resource matches, GetEmbeddedJson throws FileNotFoundException while the object
        /// is being built.
        /// </summary>
        string authorListJson = LocalizationResourceManager.Maui.LocalizationResourceManager.Instance["AuthorListJson"]
                                ?? GetEmbeddedJson("Personalized_Rare_Book_en");


        /// <summary>
        /// Uses the same embedded fallback variant as authorListJson, so both fields hold the same
        /// text when both localized entries are missing.
        /// </summary>
        string rareListJson = LocalizationResourceManager.Maui.LocalizationResourceManager.Instance["RareListJson"]
                              ?? GetEmbeddedJson("Personalized_Rare_Book_en");

        /// <summary>
        /// Stops the JIT from inlining this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string LoadAssetOrEmbedded(string lang,string directory)
        {
            const string defaultLang = "en";

            // 1) Try asset for requested language
            try
            {
                // The async open is awaited by blocking on its awaiter, so this method runs
                // synchronously. The path is directory + language + ".json", for example "Books/"
                // + "fr" gives "Books/fr.json".
                using var stream = FileSystem.OpenAppPackageFileAsync($"{directory}{lang}.json").GetAwaiter().GetResult();
                // GetResult rethrows the original exception instead of wrapping it in
                // AggregateException, so a missing asset reaches the FileNotFoundException handler
                // below.
                using var reader = new StreamReader(stream);
                return reader.ReadToEnd();
            }
            catch (FileNotFoundException)
            {
                // 2) Fallback to asset default language
                try
                {
                    // Result wraps failures in AggregateException, which the bare catch below
                    // handles along with any other error.
                    using var stream = FileSystem.OpenAppPackageFileAsync($"{directory}{defaultLang}.json").Result;
                    using var reader = new StreamReader(stream);
                    return reader.ReadToEnd();
                }
                catch
                {
                    // 3) Final fallback: embedded resource
                    return GetEmbeddedJson("Personalized_Rare_Book_en");
                }
            }
            catch
            {
                // Any other read error -> embedded fallback
                return GetEmbeddedJson("Personalized_Rare_Book_en");
            }
        }

        /// <summary>
        /// Splits the variant on '_' and looks for a manifest resource whose name ends with folder
        /// + token + ".json". For example, "Personalized_Rare_Book_en" yields the tokens
        /// Personalized, Rare, Book and en. Folders are tried in the listed order, and within each
        /// folder the tokens are tried in order, so the first match wins.
        /// </summary>
        private static string GetEmbeddedJson(string variant, string? optionalDir = null)
        {
            var candidates = variant.Split('_', StringSplitOptions.RemoveEmptyEntries);

            var asm = typeof(SelviMexManagerViewModel).Assembly;

            // Prefer one of the allowed folder tokens; include empty/null to allow flat
            var preferredDirs = new[]
            {
                optionalDir ?? "",
                "Plugin", "Resources", "Assets", "Base", ""
            };

            // With optionalDir null, the first pass uses an empty folder. The suffix is then just
            // token + ".json", which matches a resource in any folder.
            foreach (var dir in preferredDirs)
            {
                foreach (var token in candidates)
                {
                    // Surrounding dots are trimmed from the folder, so ".Resources." and
                    // "Resources" both give the suffix "Resources.Book.json" for the token Book.
                    var suffix = $"{(string.IsNullOrEmpty(dir) ? "" : dir.Trim('.') + ".")}{token}.json";

                    var resName = asm.GetManifestResourceNames()
                                     .FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
                    if (resName == null) continue;

                    // The name comes from GetManifestResourceNames of the same assembly, so the
                    // stream lookup refers to an existing resource.
                    using var stream = asm.GetManifestResourceStream(resName);
                    using var reader = new StreamReader(stream!);
                    return reader.ReadToEnd();
                }
            }

            // Lists every token tried, for example "Personalized, Rare, Book, en".
            throw new FileNotFoundException($"Embedded JSON not found for any of: {string.Join(", ", candidates)}");
        }


        /// <summary>
        /// StopGenerateSelviMexObjetCoverViewModel cancels and disposes this source when it is set.
        /// </summary>
        protected CancellationTokenSource _cancelTokenSource;
        protected CancellationTokenSource _cancelTokenSource2;
        public bool isBackGroundProcessBusy = false;
        public bool IsBackGroundProcessBusy
        {
            get
            {
                return isBackGroundProcessBusy;
            }
            set
            {
                isBackGroundProcessBusy = value;
                OnPropertyChanged(nameof(IsBackGroundProcessBusy));
            }
        }

        [RelayCommand]
        async Task StopGenerateSelviMexObjetCoverViewModel()
        {
            try
            {
                if (_cancelTokenSource != null)
                {
                    _cancelTokenSource.Cancel();
                    _cancelTokenSource.Dispose();
                    DravaRen.Helpers.SystemMessageHelper.ToastMessage("Background process has been cancelled", ToastDuration.Long, 14);
                    // Removes the cover at index 0. On an empty list this throws
                    // ArgumentOutOfRangeException, which the empty catch absorbs.
                    Contentltems.RemoveAt(0);
                }
                IsBackGroundProcessBusy = false;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBackGroundProcessBusy = false;
            }

            await Task.CompletedTask;
        }
    }



}
