/*
 * Command handlers for a content view model that shows a book as nested sections. The bound relay
 * command ExecuteCommandB takes a string and calls one private handler. Navigation keeps a stack
 * of parent and selected-section pairs so a step back can restore the parent and reselect the
 * child. Reorder handlers move an item first in the section data through SelviMexUtility and, only
 * if that succeeds, in SelviMexContentItems, then save and refresh the table of contents. The
 * handlers share CurrentSelviMexContent (the section shown), SavedSelviMexContent (the root),
 * _currentSelviMexDataEntity and SelviMexContentItems, and most reload paths clear the collection
 * before calling LoadCurrentSelviMex.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.Unicode;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using RensaTix.Views.SelviMex;
using Azure.Storage.Sas;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using VelleRio.CloudService.Azure.TableDataEntity;
using RensaTix.Helpers;
using System.Security.Cryptography;
using System.Diagnostics.Metrics;
using DravaRen.Helpers;
using Syncfusion.Licensing;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using RensaTix.Model;
using VelleRio.CloudService.Azure.CloudServices;
using Newtonsoft.Json;
using HtmlAgilityPack;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using X.Web.MetaExtractor;
using System.Text.Json;

namespace RensaTix.ViewModel;

public partial class SelviMexContentViewModel : ObservableObject, IDisposable
{
  /// <summary>
  /// Runs for both "NavigatedTo" and "OnAppearing". The first branch loads the book once per view
  /// model, and the second reloads from the root whenever ReloadIt has been set.
  /// </summary>
  private async Task NavigatedTo()
  {
    Trace.WriteLine($"SelviMexContentViewModel NavigatedTo ={ReloadIt} _isDataLoaded={_isDataLoaded}.");
    if (!_isDataLoaded)
    {
      // The flag is set before the awaits, so an appearing event that arrives during the 500 ms
      // wait finds it already true and does not start a second first load.
      _isDataLoaded = true;
      await Task.Yield();
      await Task.Delay(500);
      await LoadCurrentSelviMex(true);
      // HasToCData is raised only after LoadCurrentSelviMex has finished, in both branches.
      HasToCData = true;
    }
    if (ReloadIt == true)
    {
      // ReloadIt is cleared before the awaits, so one request leads to one reload even if this
      // handler runs again during the delay.
      ReloadIt = false;
      await Task.Yield();
      await Task.Delay(500);
      // CurrentSelviMexContent is reset so LoadCurrentSelviMex starts again from the book itself,
      // not from the section that was last shown.
      CurrentSelviMexContent = null;
      SelviMexContentItems.Clear();
      await LoadCurrentSelviMex(true);
      HasToCData = true;
    }
  }
  /// <summary>
  /// Stops playback on every listed item by clearing IsVideoPlay, and keeps the items themselves.
  /// OnDisappearing below does the same, so either event stops videos.
  /// </summary>
  private void NavigatedFrom()
  {
    if (SelviMexContentItems != null)
    {
      foreach (var bci in SelviMexContentItems)
      {
        bci.IsVideoPlay = false;
      }
    }
    Trace.WriteLine("SelviMexContentViewModel NavigatedFrom released.");
  }
  private void OnDisappearing()
  {
    if (SelviMexContentItems != null)
    {
      foreach (var bci in SelviMexContentItems)
      {
        bci.IsVideoPlay = false;
      }
    }
    Trace.WriteLine("SelviMexContentViewModel OnDisappearing released.");
  }
  private async Task EditSelviMexCollabUsers()
  {
    // The popup's view model is built over the current data entity, and the popup's bool result is
    // awaited but not read.
    var popup = new RensaTix.Views.Common.SelviMexCollabUsersManager(new SelviMexCollabUsersManagerViewModel(_currentSelviMexDataEntity));
    await Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopupAsync<bool>(popup);
  }
  private async Task SaveOnDBSelectedMDXItem()
  {
    // IsBusy is set to false only after SaveOnDB returns. The call is given SavedSelviMexContent,
    // the root, and not CurrentSelviMexContent, the section shown.
    IsBusy = true;
    {
      var stopwatch = new Stopwatch();
      stopwatch.Start();
      await SaveOnDB(_currentSelviMexDataEntity, SavedSelviMexContent);
      IsBusy = false;
      Trace.WriteLine($"SaveOnDBSelectedMDXItem - Time taken to load items: {stopwatch.ElapsedMilliseconds} ms");
    }
  }

  /// <summary>
  /// This handler and the other Add...MDXItem handlers differ only in the kind string they pass to
  /// AddSelviMexItemData, for example "Decorator" here and "ImageList" for images.
  /// </summary>
  private async Task AddDecordatorDataMDXItem()
  {
    await AddSelviMexItemData("Decorator");
  }

  private async Task AddDocLinkMDXItem()
  {
    await AddSelviMexItemData("SelviMexLink");
  }

  private async Task ShareMicroDocX()
  {
    // The shared link carries the document's MicroDocumentGuid and CurrentLocale as query values.
    string content = $"https://www.storyshelf.example/microbook?guid={_currentSelviMexDataEntity.MicroDocumentGuid}&locale={CurrentLocale}";
    Microsoft.Maui.ApplicationModel.DataTransfer.ShareTextRequest request = new()
    {
      Uri = content,
      Title = "AI Book 공유하기"
    };
    await Microsoft.Maui.ApplicationModel.DataTransfer.Share.RequestAsync(request);
  }
  /// <summary>
  /// Closes both the item edit menu and the table-of-contents panel.
  /// </summary>
  private void CloseToCTree()
  {
    IsBookItemEditMenuOpen = false;
    IsToCOpen = false;
  }
  /// <summary>
  /// Descends into the first item named "BookChapterSection", and does nothing if there is none.
  /// The parent and the selected data are pushed before CurrentSelviMexContent is replaced, so
  /// GoBackward can return to the parent.
  /// </summary>
  private async Task GoForward()
  {
    var found = SelviMexContentItems.FirstOrDefault(ai => ai.Name == "BookChapterSection");
    if (found != null)
    {
      if (_navigationContentsList == null)
      {
        _navigationContentsList = new Stack<SelviMexNavigationData>();
      }
      _navigationContentsList.Push(new SelviMexNavigationData { Parent = CurrentSelviMexContent, Selected = found.Data });
      CurrentSelviMexContent = found.Data;
      SelviMexContentItems.Clear();
      await LoadCurrentSelviMex(false);
      Trace.WriteLine("GoForward...");
      // The forward button is turned off right after the descent, before UpdateNavigatorButtons
      // runs.
      IsGoForwardButtonEnable = false;
      UpdateNavigatorButtons();
    }
  }

  /// <summary>
  /// Reverses one GoForward step. For example, after a step from root R into chapter C, the stack
  /// holds {Parent=R, Selected=C}, so R is reloaded and the item whose Data == C is selected again.
  /// </summary>
  private async Task GoBackward()
  {
    if (_navigationContentsList == null)
    {
      return;
    }
    // Pop returns the newest entry; it throws on an empty stack rather than returning null.
    var last = _navigationContentsList.Pop();
    if (last == null)
    {
      return;
    }
    CurrentSelviMexContent = last.Parent;
    SelviMexContentItems.Clear();
    await LoadCurrentSelviMex(false);
    // The match uses == on Data. If no reloaded item matches, nothing is selected and
    // UpdateNavigatorButtons is not called.
    var found = SelviMexContentItems.FirstOrDefault(ai => ai.Data == last.Selected);
    if (found != null)
    {
      await SelectSelviMexItem(found);
      UpdateNavigatorButtons();
    }
  }
  /// <summary>
  /// Empties the whole navigation stack and reloads the root section, so earlier forward steps
  /// cannot be walked back afterwards.
  /// </summary>
  private async Task GoHome()
  {
    _navigationContentsList.Clear();
    // SavedSelviMexContent is the root the user returns to. Each load replaces only
    // CurrentSelviMexContent.
    CurrentSelviMexContent = SavedSelviMexContent;
    SelviMexContentItems.Clear();
    await LoadCurrentSelviMex(false);
    {
      Trace.WriteLine("GoHome...");
    }
    // All three navigator buttons are turned off before UpdateNavigatorButtons runs.
    IsHomeButtonEnable = false;
    IsGoBackButtonEnable = false;
    IsGoForwardButtonEnable = false;
    UpdateNavigatorButtons();
  }
  /// <summary>
  /// Moves the selected item to index 1. Index 0 never moves and never receives an item, so only
  /// items at index 2 or later qualify, and IndexOf's -1 for a missing item is excluded too. For
  /// example, [h, a, b, c] with c selected becomes [h, c, a, b].
  /// </summary>
  private async Task MoveFirst()
  {
    var dst = GetCurrentSelectedSelviMexIemViewModel();
    if (dst != null)
    {
      if (dst != null)
      {
        var index = SelviMexContentItems.IndexOf(dst);
        if (index > 1 && index <= SelviMexContentItems.Count - 1)
        {
          // The section data is reordered first, and the collection moves only if that succeeds,
          // so the data and the view stay in the same order.
          if (SelviMexUtility.MoveFirstDocumentViewItem(GetViewSection(CurrentSelviMexContent), dst.Data))
          {
            SelviMexContentItems.Move(index, 1);
          }
          else
          {
            return;
          }
        }
        else
        {
          return;
        }

        // Once an item has moved, the content is saved, the table of contents is rebuilt and the
        // chapter indexes are renumbered, but only when a data entity is loaded.
        if (_currentSelviMexDataEntity != null)
        {
          await SaveSelviMexContent(_currentSelviMexDataEntity);
          await UpdateToCList();
          UpdateChatperIndex();
        }
      }
    }
  }

  /// <summary>
  /// Moves the selected item up one place. The range is the same as in MoveFirst, so the target
  /// index - 1 is never below 1. For example, an item at index 2 goes to index 1.
  /// </summary>
  private async Task MoveForward()
  {
    var dst = GetCurrentSelectedSelviMexIemViewModel();
    if (dst != null)
    {
      if (dst != null)
      {
        var index = SelviMexContentItems.IndexOf(dst);
        if (index > 1 && index <= SelviMexContentItems.Count - 1)
        {
          if (SelviMexUtility.MoveForwardDocumentViewItem(GetViewSection(CurrentSelviMexContent), dst.Data))
          {
            SelviMexContentItems.Move(index, index - 1);
          }
          else
          {
            return;
          }
        }
        else
        {
          return;
        }

        if (_currentSelviMexDataEntity != null)
        {
          await SaveSelviMexContent(_currentSelviMexDataEntity);
          await UpdateToCList();
          UpdateChatperIndex();
        }
      }
    }
  }

  /// <summary>
  /// Moves the selected item down one place. Index 0 is excluded, and so is the last item, which
  /// has nowhere to go. For example, [h, a, b, c] with a at index 1 becomes [h, b, a, c].
  /// </summary>
  private async Task MoveBackward()
  {
    var dst = GetCurrentSelectedSelviMexIemViewModel();
    if (dst != null)
    {
      if (dst != null)
      {
        var index = SelviMexContentItems.IndexOf(dst);
        if (index >= 1 && index < SelviMexContentItems.Count - 1)
        {
          if (SelviMexUtility.MoveBackwardDocumentViewItem(GetViewSection(CurrentSelviMexContent), dst.Data))
          {
            SelviMexContentItems.Move(index, index + 1);
          }
          else
          {
            return;
          }
        }
        else
        {
          return;
        }

        if (_currentSelviMexDataEntity != null)
        {
          await SaveSelviMexContent(_currentSelviMexDataEntity);
          await UpdateToCList();
          UpdateChatperIndex();
        }
      }
    }
  }

  /// <summary>
  /// Moves the selected item to index Count - 2, so the final slot is never a target here. With
  /// five items [h, a, b, c, z], only indexes 1 and 2 qualify, and a goes to index 3: [h, b, c, a,
  /// z].
  /// </summary>
  private async Task MoveLast()
  {
    var dst = GetCurrentSelectedSelviMexIemViewModel();
    if (dst != null)
    {
      if (dst != null)
      {
        var index = SelviMexContentItems.IndexOf(dst);
        if (index >= 1 && index < SelviMexContentItems.Count - 2)
        {
          if (SelviMexUtility.MoveLastDocumentViewItem(GetViewSection(CurrentSelviMexContent), dst.Data))
          {
            SelviMexContentItems.Move(index, SelviMexContentItems.Count - 2);
          }
          else
          {
            return;
          }
        }
        else
        {
          return;
        }

        // Unlike the other three move handlers, this one saves and rebuilds the table of contents
        // but does not call UpdateChatperIndex.
        if (_currentSelviMexDataEntity != null)
        {
          await SaveSelviMexContent(_currentSelviMexDataEntity);
          await UpdateToCList();
        }
      }
    }
  }
  // Rows inside an opened collection are saved under the collection's Guid (SaveOnDBNextAsync).
  private string RowPartitionKey => CurrentSelviMexContent?.Name is "CollectionSection" or "InnerDocSection" ? CurrentSelviMexContent.Guid : _currentSelviMexDataEntity?.RowKey;
  /// <summary>
  /// Called with this, so viewmodel and the current instance are the same object. It edits the item
  /// flagged IsSelected in a quick editor popup, then runs the update only if the popup was not
  /// dismissed by a tap outside and returned true.
  /// </summary>
  private async Task EditTitleContent(SelviMexContentViewModel viewmodel)
  {
    var selected = SelviMexContentItems.FirstOrDefault(item => item.IsSelected == true);
    if (selected != null)
    {
      SelviMexContentEditorViewModel newa = new SelviMexContentEditorViewModel(viewmodel._currentSelviMex, selected);
      newa.IsAdvancedEditComponetVisible = true;
      newa.IsAdvancedEditComponetEnable = true;
      newa.CurrentSelviMexDataEntity = viewmodel._currentSelviMexDataEntity;
      // The editor's partition key comes from RowPartitionKey: the open section's Guid inside a
      // collection or inner document, and otherwise the entity's RowKey.
      newa.CurrentPartitionKey = viewmodel.RowPartitionKey;
      var popup = new SelviMexQuickContentEditorPopup(newa);
      var result = await Microsoft.Maui.Controls.Shell.Current.ShowPopupAsync<bool>(popup);

      if (!result.WasDismissedByTappingOutsideOfPopup)
      {
        if (result.Result == true)
        {
          // While an edit is pending, its editor stays in ContentEditItems so the edit view is
          // shown. It is removed again after the update, and the view is hidden once the list is
          // empty.
          viewmodel.ContentEditItems.Add(newa);
          if (viewmodel.ContentEditItems.Count > 0)
          {
            viewmodel.IsContentEditViewEnable = true;
          }
          await Task.Delay(500);
          selected.IsUpdating = true;
          // UpdateBookContent runs through MainTaskQueueHelper's queue. The awaited tuple reports
          // success, a status of "Add" or "Edit", and the new data item for "Add".
          var updateResult = await MainTaskQueueHelper.Instance.Enqueue(() =>
          {
            return newa.UpdateBookContent();
          });
          if (updateResult.result == true)
          {
            switch (updateResult.status)
            {
              case "Add":
                await viewmodel.AppendSelviMexItemData(updateResult.newdataitem);
                break;
              case "Edit":
                {
                  if (viewmodel._currentSelviMexDataEntity != null)
                  {
                    await viewmodel.SaveSelviMexContent(viewmodel._currentSelviMexDataEntity);
                    await viewmodel.UpdateToCList();
                  }

                  // After an edit, block sections are refreshed by their Kind and the three named
                  // section types by their Name. Items of any other name are saved but not
                  // refreshed here.
                  switch (selected.Name)
                  {
                    case "TitleSection":
                      selected.UpdateItem(selected.Name);
                      break;
                    case "CollectionSection":
                      selected.UpdateItem(selected.Name);
                      break;
                    case "InnerDocSection":
                      selected.UpdateItem(selected.Name);
                      break;
                    case "BlockSection":
                      selected.UpdateItem(selected.Kind);
                      break;
                  }
                }
                break;
            }
            SystemMessageHelper.ToastMessage("정상적으로 저장되었습니다.");
          }
          else
          {
            SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
          }
          // IsUpdating is cleared on both the success path and the failure path.
          selected.IsUpdating = false;
          viewmodel.ContentEditItems.Remove(newa);
          if (viewmodel.ContentEditItems.Count == 0)
          {
            viewmodel.IsContentEditViewEnable = false;
          }
        }
      }
    }
  }

  private async Task AddImageMDXItem()
  {
    await AddSelviMexItemData("ImageList");
  }

  private async Task AddTextMDXItem()
  {
    await AddSelviMexItemData("Text");
  }
  private async Task AddVideoMDXItem()
  {
    await AddSelviMexItemData("Video");
  }
  private async Task AddHeaderTextMDXItem()
  {
    await AddSelviMexItemData("HeaderText");
  }
  private async Task AddFileBoxContent()
  {
    await AddSelviMexItemData("FileBoxContent");
  }
  private async Task AddHTMLContent()
  {
    await AddSelviMexItemData("HTMLText");
  }
  private async Task AddWebsiteMDXItem()
  {
    await AddSelviMexItemData("Webpage");
  }

  private async Task AddYoutubeMDXItem()
  {
    await AddSelviMexItemData("YoutubeVideo");
  }

  private async Task AddPDFMDXItem()
  {
    await AddSelviMexItemData("PDFDocument");
  }

  private async Task AddFilesMDXItem()
  {
    await AddSelviMexItemData("FileContainer");
  }
  private async Task AddMapDataMDXItem()
  {
    await AddSelviMexItemData("MapContainer");
  }

  private async Task AddInnerDocMDXItem()
  {
    await AddSelviMexItemData("Collection");
  }

  /// <summary>
  /// Each listed kind opens the component editor with no existing item. Any other _currentSelviMex
  /// value does nothing.
  /// </summary>
  private async Task AddMDXItem()
  {
    switch (_currentSelviMex)
    {
      case SelviMexKindEnum.SelviMex:
        await EditBookComponent(null);
        break;
      case SelviMexKindEnum.SelviMexItem:
        await EditBookComponent(null);
        break;
      case SelviMexKindEnum.SelviMexChapter:
        await EditBookComponent(null);
        break;
      case SelviMexKindEnum.SelviMexBlock:
        await EditBookComponent(null);
        break;
    }
  }

  /// <summary>
  /// Deletion, the table-of-contents rebuild and the chapter renumbering run only after the user
  /// confirms the dialog.
  /// </summary>
  private async Task DeleteSelectedMDXItem()
  {
    var answer = await Shell.Current.DisplayAlertAsync("확인", "삭제할까요? *삭제된 컨텐츠는 복구되지 않습니다.", "예", "아니요");
    if (answer == true)
    {
      IsSelectedItemEditMenuOpen = false;
      await RemoveSelecteSelviMexItem();
      await UpdateToCList();
      UpdateChatperIndex();
      SystemMessageHelper.ToastMessage("삭제되었습니다.");
    }
  }

  /// <summary>
  /// In editor mode, a selected chapter opens in the viewer manager route: TimeLine chapters with
  /// Kind "OpenSelviMex" and others with "EditSelviMex". Any other selected item opens the
  /// component editor.
  /// </summary>
  private async Task OpenSelviMexItemPanel()
  {
    IsSelectedItemEditMenuOpen = false;
    if (IsEditorMode == true)
    {
      var selected = SelviMexContentItems.FirstOrDefault(item => item.IsSelected == true);
      if (selected != null)
      {
        if (selected.Name == "BookChapterSection")
        {
          if (selected.CurrentBookChapterEntity.BookKind == "TimeLine")
          {
            // Option is the return route. It is "//" plus the chapter key when Param is "Link",
            // otherwise "//SelviMexContentManager".
            var ssdata = new ShellShareData { Guid = selected.CurrentBookChapterEntity?.RowKey, Kind = "OpenSelviMex", Param = "Link", Data = selected.CurrentBookChapterEntity, Option = Param == "Link" ? "//" + selected.CurrentBookChapterEntity?.RowKey : "//SelviMexContentManager" };
            var navigationParameter = new ShellNavigationQueryParameters { { "CurrentShellShareData", ssdata } };
            await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
          }
          else
          {
            // In these initializers the unqualified Param is this view model's Param, not the
            // "Link" just assigned to the new ShellShareData, so the return route depends on how
            // this page was opened.
            var ssdata = new ShellShareData { Guid = selected.CurrentBookChapterEntity?.RowKey, Kind = "EditSelviMex", Param = "Link", Data = selected.CurrentBookChapterEntity, Option = Param == "Link" ? "//" + selected.CurrentBookChapterEntity?.RowKey : "//SelviMexContentManager" };
            var navigationParameter = new ShellNavigationQueryParameters { { "CurrentShellShareData", ssdata } };
            await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
          }
        }
        else
        {
          await EditBookComponent(selected);
        }
      }
    }
    else
    {
      // Outside editor mode, the selection comes from GetCurrentSelectedSelviMexIemViewModel
      // instead of the IsSelected flag.
      var selected = GetCurrentSelectedSelviMexIemViewModel();
      if (selected != null)
      {
        await EditBookComponent(selected);
      }
    }
  }

  /// <summary>
  /// Opens the chat page for the current entity. The Shell item for its route is added only if it
  /// is missing, and only then does the pub/sub group get connected. For RowKey "abc", editor mode
  /// uses route and group "Chat.abc.Edit" and "abc.Edit", while read mode uses "Chat.abc" and
  /// "abc".
  /// </summary>
  private async Task OpenRensaTix()
  {
    if (_isEditorMode)
    {
      if (Shell.Current.Items.FirstOrDefault(item => item.Route == "Chat." + _currentSelviMexDataEntity.RowKey + ".Edit") == null)
      {
        var chatContent = new RensaTix.Views.Common.SelviMexEditView(new SelviMexEditViewModel(_currentSelviMexDataEntity), new DataTemplate(() => new ObroLixChatManagerPage(_currentSelviMexDataEntity, true)));
        Shell.Current.Items.Add(chatContent);
        // A 100 ms wait follows adding the Shell item, before the group check and the navigation
        // to its route.
        await Task.Delay(100);
        if (!RensaTixWebPubSubManager.Instance.IsGroupConnected(_currentSelviMexDataEntity.RowKey + ".Edit"))
        {
          RensaTixWebPubSubManager.Instance.Connect(_currentSelviMexDataEntity.RowKey + ".Edit");
        }
      }
      // The chat page returns to "//MainTab" no matter where it was opened from.
      var backRoute = "//MainTab";
      var ssdata = new ShellShareData { Guid = _currentSelviMexDataEntity.RowKey, Kind = "ObroLix", Data = _currentSelviMexDataEntity, Option = backRoute };
      var navigationParameter = new ShellNavigationQueryParameters { { "CurrentShellShareData", ssdata } };
      await Shell.Current.GoToAsync("//Chat." + _currentSelviMexDataEntity?.RowKey + ".Edit", true, navigationParameter);
    }
    else
    {
      if (Shell.Current.Items.FirstOrDefault(item => item.Route == "Chat." + _currentSelviMexDataEntity.RowKey) == null)
      {
        var chatContent = new RensaTix.Views.Common.SelviMexEditReadView(new SelviMexEditViewModel(_currentSelviMexDataEntity), new DataTemplate(() => new ObroLixChatManagerPage(_currentSelviMexDataEntity, false)));
        Shell.Current.Items.Add(chatContent);
        await Task.Delay(100);
        if (!RensaTixWebPubSubManager.Instance.IsGroupConnected(_currentSelviMexDataEntity.RowKey ?? ""))
        {
          RensaTixWebPubSubManager.Instance.Connect(_currentSelviMexDataEntity.RowKey ?? "");
        }
      }
      var backRoute = "//MainTab";
      var ssdata = new ShellShareData { Guid = _currentSelviMexDataEntity.RowKey, Kind = "ObroLix", Data = _currentSelviMexDataEntity, Option = backRoute };
      var navigationParameter = new ShellNavigationQueryParameters { { "CurrentShellShareData", ssdata } };
      await Shell.Current.GoToAsync("//Chat." + _currentSelviMexDataEntity?.RowKey, true, navigationParameter);
    }
  }

  private async Task OpenMDXInfo()
  {
  }

  /// <summary>
  /// Reloads the section shown in place and leaves the navigation stack as it is.
  /// </summary>
  private async Task Refresh()
  {
    SelviMexContentItems.Clear();
    await LoadCurrentSelviMex(false);
    UpdateNavigatorButtons();
  }

  private void GoMenu()
  {
    IsToCOpen = true;
  }

  private async Task GotoMenu()
  {
    var popup = new RensaTix.Views.SelviMex.SelviMexSettingPopup(new SelviMexSettingViewModel(_currentSelviMexDataEntity));
    await Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopupAsync<bool>(popup);
  }

  /// <summary>
  /// Opens the reading-history popup. On confirmation it fetches the chosen book by Guid, sends a
  /// read event without awaiting it and opens the book in the viewer manager. Nothing happens if
  /// the popup is dismissed or the book is not found.
  /// </summary>
  private async Task SelectReadingSelviMexPanel()
  {
    SelviMexHistoryManagerViewModel vm = new SelviMexHistoryManagerViewModel();
    var popup = new RensaTix.Views.SelviMex.SelviMexHistoryManagerPopup(vm);
    var result = await Shell.Current.ShowPopupAsync<bool>(popup);
    if (!result.WasDismissedByTappingOutsideOfPopup)
    {
      if (result.Result == true)
      {
        var selected = vm.CurrentSelviMexHistoryItemViewModel;
        if (selected != null)
        {
          var theentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == selected.Guid);
          if (theentity != null)
          {
            PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", theentity?.RowKey, theentity?.RowKey, DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey);
            var ssdata = new ShellShareData { Guid = theentity?.RowKey, Kind = "OpenSelviMex", Data = theentity };
            var navigationParameter = new ShellNavigationQueryParameters { { "CurrentShellShareData", ssdata } };
            await Shell.Current.GoToAsync("SelviMexViewrManager", true, navigationParameter);
          }
        }
      }
    }
  }

  /// <summary>
  /// The toolkit generates ExecuteCommandBCommand from this method, and its string parameter picks
  /// the handler. "EditComment" and unknown strings do nothing.
  /// </summary>
  [RelayCommand]
  public async Task ExecuteCommandB(string param)
  {
    switch (param)
    {
      case "SelectReadingSelviMexPanel":
        await SelectReadingSelviMexPanel();
        break;
      case "EditComment":
        break;
      case "MoveFirst":
        await MoveFirst();
        break;
      case "MoveForward":
        await MoveForward();
        break;
      case "MoveBackward":
        await MoveBackward();
        break;
      case "MoveLast":
        await MoveLast();
        break;
      case "NavigatedTo":
      case "OnAppearing":
        await NavigatedTo();
        break;
      case "NavigatedFrom":
        NavigatedFrom();
        break;
      case "OnDisappearing":
        OnDisappearing();
        break;
      case "EditSelviMexCollabUsers":
        await EditSelviMexCollabUsers();
        break;
      case "SaveOnDBSelectedMDXItem":
        await SaveOnDBSelectedMDXItem();
        break;
      case "OpenSelviMexItemPanel":
        await OpenSelviMexItemPanel();
        break;
      case "OpenRensaTix":
        await OpenRensaTix();
        break;
      case "AddDecordatorDataMDXItem":
        await AddDecordatorDataMDXItem();
        break;
      case "AddDocLinkMDXItem":
        await AddDocLinkMDXItem();
        break;
      case "ShareMicroDocX":
        await ShareMicroDocX();
        break;
      // Before switching modes, write access is checked on the root book for a ChapterBook and on
      // the entity itself otherwise. PublicAuth and OpenServiceData need no check. Under
      // PrivateAuth, a refused user gets a toast, and the handler returns before the mode changes.
      case "ChangeEditorMode":
        {
          if(_currentSelviMexDataEntity !=null)
          {
            if (_currentSelviMexDataEntity.BookType == "ChapterBook")
            {
              var rootabookentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == _currentSelviMexDataEntity.BookRootGuid);
              if (rootabookentity?.AccessLevel == "PublicAuth")
              {

              }
              else if (rootabookentity?.AccessLevel == "PrivateAuth")
              {
                var signedInUser = GlobalParameters.Instance.UserEntity;
                // The owner is the user whose RowKey equals the book's PartitionKey and needs no
                // membership row. Anyone else needs a row with role Editor or Admin, or the
                // toggle is refused.
                if (rootabookentity.PartitionKey != signedInUser.RowKey)
                {
                  var memberentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexUserDataEntity>(e => e.PartitionKey == rootabookentity.RowKey && e.RowKey == signedInUser.RowKey && (e.Role == "Editor" || e.Role == "Admin"));
                  if (memberentity == null)
                  {
                    SystemMessageHelper.ToastMessage("편집 제한 - 관리되는 스토리북으로 편집 또는 관리 권한이 없습니다.");
                    return;
                  }
                }
              }
            }
            else 
            {
              switch (_currentSelviMexDataEntity.AccessLevel)
              {
                case "PublicAuth":
                  break;
                case "PrivateAuth":
                  {
                    var signedInUser = GlobalParameters.Instance.UserEntity;
                    if (_currentSelviMexDataEntity.PartitionKey != signedInUser.RowKey)
                    {
                      var memberentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexUserDataEntity>(e => e.PartitionKey == _currentSelviMexDataEntity.RowKey && e.RowKey == signedInUser.RowKey && (e.Role == "Editor" || e.Role == "Admin"));
                      if (memberentity == null)
                      {
                        SystemMessageHelper.ToastMessage("편집 제한 - 관리되는 스토리북으로 편집 또는 관리 권한이 없습니다.");
                        return;
                      }
                    }
                  }
                  break;
                case "OpenServiceData":
                  break;
              }
            }

          }

          // Editor mode and chat enablement always switch together.
          if (IsEditorMode == true)
          {
            EnableSelviMexChat = false;
            IsEditorMode = false;
          }
          else
          {
            EnableSelviMexChat = true;
            IsEditorMode = true;
          }
          // Every current item is disposed before the collection is cleared, because
          // LoadCurrentSelviMex rebuilds all items for the new mode.
          foreach (var item in SelviMexContentItems)
          {
            item?.Dispose();
          }
          SelviMexContentItems.Clear();
          await Task.Delay(100);
          // The written chat items come from the chat of the mode now shown.
          if (_currentSelviMexDataEntity != null)
            RegisterRensaTixItemData();
          await LoadCurrentSelviMex(true);
          HasToCData = true;
        }
        break;
      case "CloseToCTree":
        CloseToCTree();
        break;
      case "AddMDXItem":
        await AddMDXItem();
        break;
      case "AddInnerDocMDXItem":
        await AddInnerDocMDXItem();
        break;
      case "AddImageMDXItem":
        await AddImageMDXItem();
        break;
      case "AddTextMDXItem":
        await AddTextMDXItem();
        break;
      case "AddVideoMDXItem":
        await AddVideoMDXItem();
        break;
      case "AddHeaderTextMDXItem":
        await AddHeaderTextMDXItem();
        break;
      case "AddFileBoxContent":
        await AddFileBoxContent();
        break;
      case "AddHTMLContent":
        await AddHTMLContent();
        break;
      case "AddWebsiteMDXItem":
        await AddWebsiteMDXItem();
        break;
      case "AddYoutubeMDXItem":
        await AddYoutubeMDXItem();
        break;
      case "AddPDFMDXItem":
        await AddPDFMDXItem();
        break;
      case "AddFilesMDXItem":
        await AddFilesMDXItem();
        break;
      case "AddMapDataMDXItem":
        await AddMapDataMDXItem();
        break;
      case "DeleteSelectedMDXItem":
        await DeleteSelectedMDXItem();
        break;
      case "EditTitleContent":
        await EditTitleContent(this);
        break;
      case "GoForward":
        await GoForward();
        break;
      case "GoBackward":
        await GoBackward();
        break;
      case "GoHome":
        await GoHome();
        break;
      case "OpenMDXInfo":
        await OpenMDXInfo();
        break;
      case "Refresh":
        await Refresh();
        break;
      // "GoToC" opens the table-of-contents panel through GoMenu, while "GoMenu" opens the
      // settings popup through GotoMenu.
      case "GoToC":
        GoMenu();
        break;
      case "GoMenu":
        await GotoMenu();
        break;
      case "ExitPage":
        {
          // Disposes this view model before leaving, so it should not be reused after "ExitPage".
          // Goes back to the route the page was opened from (its share data's Option), or else one page back.
          Dispose();
          Trace.WriteLine("ExitPage...");
          await Shell.Current.GoToAsync(string.IsNullOrEmpty(_shellsharedata?.Option) ? ".." : _shellsharedata.Option);
        }
        break;
      default:
        break;
    }
  }
}
