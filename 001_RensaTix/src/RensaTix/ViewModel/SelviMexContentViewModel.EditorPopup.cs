/*
 * Opens a content editor popup for the current book kind and, once the user confirms, saves the
 * new or changed item and refreshes what is shown. Which popup opens, and the advanced-edit flags
 * it gets, depend on _currentSelviMex and IsEditorMode. Every branch then runs the same sequence:
 * list the editor view model in ContentEditItems, mark the selected item as updating, run
 * SaveAddContent through MainTaskQueueHelper, and act on the status it returns. An "Add" status
 * appends the new data item. An "Edit" status saves the whole data entity again, calls
 * UpdateToCList and refreshes the selected item. ContentEditItems and IsContentEditViewEnable are
 * shared with the rest of the partial class, and UpdateChatperIndex runs at the end of every call.
 */
using RensaTix.Helpers;
using RensaTix.Model;
using RensaTix.Views;
using RensaTix.Views.SelviMex;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Helpers;
using Newtonsoft.Json.Linq;
using Plugin.Maui.Audio;
using System.Security.AccessControl;
using System.IO.Compression;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace RensaTix.ViewModel;

public partial class SelviMexContentViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// CommunityToolkit.Mvvm generates AddSelviMexItemCommand from this method. selected is the
    /// item the editor opens on and may be null, in which case the IsUpdating marks are skipped.
    /// Whether the save adds or edits is decided by the status SaveAddContent returns, not by this
    /// method. A book kind with no case below opens no popup but still reaches UpdateChatperIndex.
    /// </summary>
    [RelayCommand]
    async Task AddSelviMexItem(SelviMexContentViewItemViewModel? selected)
    {
        // The cases differ only in the popup type, the advanced-edit flags and how an edited item
        // is refreshed. NovelBook opens an editor only in editor mode, WebBook opens one in both
        // modes, and LightNovelBook and TreatiseBook share a case.
        switch (_currentSelviMex)
        {
            case SelviMexKindEnum.NovelBook:
                // Outside editor mode a NovelBook gets no popup, and control goes straight to
                // UpdateChatperIndex.
                if (IsEditorMode == true)
                {
                    // NovelBook in editor mode is the only path where the advanced edit component
                    // is both visible and enabled. The current data entity is passed to the editor
                    // together with the kind and the selected item.
                    SelviMexContentEditorViewModel viewmodel = new SelviMexContentEditorViewModel(_currentSelviMex, selected)
                    {
                        IsAdvancedEditComponetVisible = true,
                        IsAdvancedEditComponetEnable = true,
                        CurrentSelviMexDataEntity = _currentSelviMexDataEntity
                    };

                    SelviMexQuickContentEditorPopup popup = new SelviMexQuickContentEditorPopup(viewmodel);
                    // The result counts only when the popup was closed from inside with true. A
                    // tap outside, or a false result, ends the branch with nothing saved and
                    // nothing added to ContentEditItems.
                    IPopupResult<bool> result = await Shell.Current.ShowPopupAsync<bool>(popup);
                    if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result == true)
                    {
                        // The editor view model stays in ContentEditItems for the whole save and
                        // is removed again after it, whatever the outcome. The item was just
                        // added, so the count is at least 1 here and IsContentEditViewEnable is
                        // switched on.
                        ContentEditItems.Add(viewmodel);
                        if (ContentEditItems.Count > 0)
                        {
                            IsContentEditViewEnable = true;
                        }
                        // The 500 ms pause falls after the edit view is enabled and before
                        // IsUpdating is set and the save is queued.
                        await Task.Delay(500);
                        if (selected != null)
                            selected.IsUpdating = true;
                        // The save is handed to MainTaskQueueHelper.Instance as a job, and this
                        // method awaits its ContentUpdateResult. That result carries a success
                        // flag (result), a status string and, for additions, newdataitem.
                        var data  = await MainTaskQueueHelper.Instance.Enqueue<SelviMexContentEditorViewModel.ContentUpdateResult>(async() =>
                        {
                            return await viewmodel.SaveAddContent();
                        });
                        // A failed save shows the failure toast and still runs the cleanup below,
                        // so IsUpdating and ContentEditItems are reset whether result is true or
                        // false.
                        if (data.result == true)
                        {
                            // Only "Add" and "Edit" are handled. Any other status with result true
                            // shows no toast and goes straight to cleanup.
                            switch (data.status)
                            {
                                case "Add":
                                    // The returned newdataitem is appended through
                                    // AppendSelviMexItemData. No success toast is shown on this
                                    // path.
                                    await AppendSelviMexItemData(data.newdataitem);
                                    break;
                                case "Edit":
                                    if (_currentSelviMexDataEntity != null)
                                    {
                                        // An edit saves the whole data entity again with
                                        // SaveSelviMexContent(entity, null, true) and then calls
                                        // UpdateToCList. If there is no current entity both calls
                                        // are skipped, but the selected item is still refreshed
                                        // and the success toast still appears.
                                        await SaveSelviMexContent(_currentSelviMexDataEntity, null, true);
                                        await UpdateToCList();
                                    }

                                    // The selected item is refreshed according to its Name. A
                                    // TitleSection is updated in place with UpdateItem, while
                                    // collection, inner-document and block sections reload through
                                    // LoadDataAsync. A Name outside these four gets no refresh.
                                    if (selected.Name == "TitleSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if(selected.Name == "CollectionSection" || selected.Name == "InnerDocSection")
                                    {
                                        // Collection and inner-document sections reload their data
                                        // only while the item is still in
                                        // SelviMexContentItems, so an item removed during the
                                        // save is not reloaded.
                                        if(SelviMexContentItems.IndexOf(selected) >= 0)
                                        {
                                            await selected.LoadDataAsync();
                                        }
                                    }
                                    else if(selected.Name == "BlockSection")
                                    {
                                        // Video and ImageList blocks take the same path as every
                                        // other block kind: they reload with LoadDataAsync only if
                                        // the item is still in SelviMexContentItems.
                                        if(selected.Kind == "Video" || selected.Kind == "ImageList")
                                        {
                                            if(SelviMexContentItems.IndexOf(selected) >= 0)
                                            {
                                                await selected.LoadDataAsync();
                                            }
                                        }
                                        else
                                        {
                                            if (SelviMexContentItems.IndexOf(selected) >= 0)
                                            {
                                                await selected.LoadDataAsync();
                                             }
                                        }
                                    }
                                    // The success toast is shown only on the edit path, and it
                                    // appears even when the section Name matched none of the cases
                                    // above.
                                    SystemMessageHelper.ToastMessage("정상적으로 저장되었습니다.");
                                    break;
                            }
                        }
                        else
                        {
                            // When result is false only this toast is shown; the item list and the
                            // data entity are left untouched by this method.
                            SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
                        }

                        // Cleanup clears the busy flag on the selected item and removes the editor
                        // view model. IsContentEditViewEnable turns off only when ContentEditItems
                        // is empty, so it stays on while any other entry is still listed.
                        if (selected != null)
                            selected.IsUpdating = false;
                        ContentEditItems.Remove(viewmodel);
                        if (ContentEditItems.Count == 0)
                        {
                            IsContentEditViewEnable = false;
                        }
                    }
                }
                break;

            // WebBook always opens the quick editor with the advanced component hidden and
            // disabled. The editor-mode and non-editor-mode paths below run the same steps.
            case SelviMexKindEnum.WebBook:
                if (IsEditorMode == true)
                {
                    SelviMexContentEditorViewModel viewmodel = new SelviMexContentEditorViewModel(_currentSelviMex, selected)
                    {
                        IsAdvancedEditComponetVisible = false,
                        IsAdvancedEditComponetEnable = false,
                        CurrentSelviMexDataEntity = _currentSelviMexDataEntity
                    };

                    SelviMexQuickContentEditorPopup popup = new SelviMexQuickContentEditorPopup(viewmodel);
                    IPopupResult<bool> result = await Shell.Current.ShowPopupAsync<bool>(popup);
                    if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result == true)
                    {
                        ContentEditItems.Add(viewmodel);
                        if (ContentEditItems.Count > 0)
                        {
                            IsContentEditViewEnable = true;
                        }
                        // This is the same half-second pause between enabling the edit view and
                        // queuing the save that the NovelBook case uses.
                        await Task.Delay(500);
                        if (selected != null)
                            selected.IsUpdating = true;
                        // The save runs on the shared queue exactly as in the NovelBook case, and
                        // its status picks the follow-up below.
                        var data = await MainTaskQueueHelper.Instance.Enqueue<SelviMexContentEditorViewModel.ContentUpdateResult>(async () =>
                        {
                            return await viewmodel.SaveAddContent();
                        });
                        if (data.result == true)
                        {
                            switch (data.status)
                            {
                                case "Add":
                                    await AppendSelviMexItemData(data.newdataitem);
                                    break;
                                case "Edit":
                                    if (_currentSelviMexDataEntity != null)
                                    {
                                        await SaveSelviMexContent(_currentSelviMexDataEntity, null, true);
                                        await UpdateToCList();
                                    }

                                    // Unlike the NovelBook case, every edited section is refreshed
                                    // in place with UpdateItem, with no reload and no check that
                                    // the item is still in SelviMexContentItems. A BlockSection
                                    // passes its Kind instead of its Name.
                                    if (selected.Name == "TitleSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if (selected.Name == "CollectionSection" || selected.Name == "InnerDocSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if (selected.Name == "BlockSection")
                                    {
                                        // For a BlockSection, Kind rather than Name is the value
                                        // handed to UpdateItem.
                                        selected.UpdateItem(selected.Kind);
                                    }

                                    SystemMessageHelper.ToastMessage("정상적으로 저장되었습니다.");
                                    break;
                            }
                        }
                        else
                        {
                            SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
                        }

                        // The cleanup matches the NovelBook case: the busy flag is cleared, the
                        // editor is removed, and the edit view turns off once no entries remain.
                        if (selected != null)
                            selected.IsUpdating = false;
                        ContentEditItems.Remove(viewmodel);
                        if (ContentEditItems.Count == 0)
                        {
                            IsContentEditViewEnable = false;
                        }
                    }
                }
                else
                {
                    // Outside editor mode a WebBook item can still be added or edited, through the
                    // same popup, flags and save sequence as in editor mode.
                    SelviMexContentEditorViewModel viewmodel = new SelviMexContentEditorViewModel(_currentSelviMex, selected)
                    {
                        IsAdvancedEditComponetVisible = false,
                        IsAdvancedEditComponetEnable = false,
                        CurrentSelviMexDataEntity = _currentSelviMexDataEntity
                    };
                    SelviMexQuickContentEditorPopup popup = new SelviMexQuickContentEditorPopup(viewmodel);
                    IPopupResult<bool> result = await Shell.Current.ShowPopupAsync<bool>(popup);
                    // As in the other paths, only a confirmed close lets the save continue; a
                    // dismissed popup leaves everything unchanged.
                    if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result == true)
                    {
                        ContentEditItems.Add(viewmodel);
                        if (ContentEditItems.Count > 0)
                        {
                            IsContentEditViewEnable = true;
                        }
                        await Task.Delay(500);
                        if (selected != null)
                            selected.IsUpdating = true;
                        // The save is queued and awaited in the same way, so an add or an edit
                        // made outside editor mode is stored just like one made in editor mode.
                        var data = await MainTaskQueueHelper.Instance.Enqueue<SelviMexContentEditorViewModel.ContentUpdateResult>(async () =>
                        {
                            return await viewmodel.SaveAddContent();
                        });
                        if (data.result == true)
                        {
                            switch (data.status)
                            {
                                case "Add":
                                    await AppendSelviMexItemData(data.newdataitem);
                                    break;
                                case "Edit":
                                    if (_currentSelviMexDataEntity != null)
                                    {
                                        await SaveSelviMexContent(_currentSelviMexDataEntity, null, true);
                                        await UpdateToCList();
                                    }

                                    // Edited items are refreshed in place here too, with
                                    // UpdateItem taking the Name, or the Kind for a BlockSection.
                                    if (selected.Name == "TitleSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if (selected.Name == "CollectionSection" || selected.Name == "InnerDocSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if (selected.Name == "BlockSection")
                                    {
                                        selected.UpdateItem(selected.Kind);
                                    }

                                    SystemMessageHelper.ToastMessage("정상적으로 저장되었습니다.");
                                    break;
                            }
                        }
                        else
                        {
                            SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
                        }

                        if (selected != null)
                            selected.IsUpdating = false;
                        ContentEditItems.Remove(viewmodel);
                        if (ContentEditItems.Count == 0)
                        {
                            IsContentEditViewEnable = false;
                        }
                    }
                }
                break;

            // LightNovelBook and TreatiseBook share this case and use
            // SelviMexObjetSocialContentEditorPopup instead of the quick editor popup.
            case SelviMexKindEnum.LightNovelBook:
            case SelviMexKindEnum.TreatiseBook:
                if (IsEditorMode == true)
                {
                    // In editor mode the advanced component is shown but not enabled; outside
                    // editor mode it is hidden as well.
                    SelviMexContentEditorViewModel viewmodel = new SelviMexContentEditorViewModel(_currentSelviMex, selected)
                    {
                        IsAdvancedEditComponetVisible = true,
                        IsAdvancedEditComponetEnable = false,
                        IsTimelineEditingMode = _currentSelviMex == SelviMexKindEnum.TimelineBook,
                        CurrentSelviMexDataEntity = _currentSelviMexDataEntity
                    };
                    SelviMexObjetSocialContentEditorPopup popup = new SelviMexObjetSocialContentEditorPopup(viewmodel);
                    IPopupResult<bool> result = await Shell.Current.ShowPopupAsync<bool>(popup);
                    // Only a popup closed from inside with true goes on to list the editor and
                    // save it.
                    if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result == true)
                    {
                        ContentEditItems.Add(viewmodel);
                        if (ContentEditItems.Count > 0)
                        {
                            IsContentEditViewEnable = true;
                        }
                        await Task.Delay(500);
                        if (selected != null)
                            selected.IsUpdating = true;
                        // The save is queued on MainTaskQueueHelper and awaited, exactly as for
                        // the other book kinds.
                        var data = await MainTaskQueueHelper.Instance.Enqueue<SelviMexContentEditorViewModel.ContentUpdateResult>(async () =>
                        {
                            return await viewmodel.SaveAddContent();
                        });
                        if (data.result == true)
                        {
                            switch (data.status)
                            {
                                case "Add":
                                    await AppendSelviMexItemData(data.newdataitem);
                                    break;
                                case "Edit":
                                    if (_currentSelviMexDataEntity != null)
                                    {
                                        await SaveSelviMexContent(_currentSelviMexDataEntity, null, true);
                                        await UpdateToCList();
                                    }

                                    // Edited sections are refreshed in place with UpdateItem, as
                                    // in the WebBook case, with no reload and no check against
                                    // SelviMexContentItems.
                                    if (selected.Name == "TitleSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if (selected.Name == "CollectionSection" || selected.Name == "InnerDocSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if (selected.Name == "BlockSection")
                                    {
                                        selected.UpdateItem(selected.Kind);
                                    }

                                    SystemMessageHelper.ToastMessage("정상적으로 저장되었습니다.");
                                    break;
                            }
                        }
                        else
                        {
                            SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
                        }

                        // The cleanup runs after success and after failure, so the selected item
                        // never stays marked as updating once the save has returned.
                        if (selected != null)
                            selected.IsUpdating = false;
                        ContentEditItems.Remove(viewmodel);
                        if (ContentEditItems.Count == 0)
                        {
                            IsContentEditViewEnable = false;
                        }
                    }
                }
                else
                {
                    // Outside editor mode the same popup opens, with the advanced component both
                    // hidden and disabled.
                    SelviMexContentEditorViewModel viewmodel = new SelviMexContentEditorViewModel(_currentSelviMex, selected)
                    {
                        IsAdvancedEditComponetVisible = false,
                        IsAdvancedEditComponetEnable = false,
                        IsTimelineEditingMode = _currentSelviMex == SelviMexKindEnum.TimelineBook,
                        CurrentSelviMexDataEntity = _currentSelviMexDataEntity
                    };
                    SelviMexObjetSocialContentEditorPopup popup = new SelviMexObjetSocialContentEditorPopup(viewmodel);
                    IPopupResult<bool> result = await Shell.Current.ShowPopupAsync<bool>(popup);
                    // A tap outside, or a false result, skips the save and leaves ContentEditItems
                    // unchanged.
                    if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result == true)
                    {
                        ContentEditItems.Add(viewmodel);
                        if (ContentEditItems.Count > 0)
                        {
                            IsContentEditViewEnable = true;
                        }
                        await Task.Delay(500);
                        if (selected != null)
                            selected.IsUpdating = true;
                        // The returned status decides the follow-up: an append for "Add", or a
                        // save of the entity and a refresh of the item for "Edit".
                        var data = await MainTaskQueueHelper.Instance.Enqueue<SelviMexContentEditorViewModel.ContentUpdateResult>(async () =>
                        {
                            return await viewmodel.SaveAddContent();
                        });
                        if (data.result == true)
                        {
                            switch (data.status)
                            {
                                case "Add":
                                    await AppendSelviMexItemData(data.newdataitem);
                                    break;
                                case "Edit":
                                    if (_currentSelviMexDataEntity != null)
                                    {
                                        await SaveSelviMexContent(_currentSelviMexDataEntity, null, true);
                                        await UpdateToCList();
                                    }

                                    // The refresh rules match the WebBook case: UpdateItem
                                    // receives the Name, or the Kind for a BlockSection.
                                    if (selected.Name == "TitleSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if (selected.Name == "CollectionSection" || selected.Name == "InnerDocSection")
                                    {
                                        selected.UpdateItem(selected.Name);
                                    }
                                    else if (selected.Name == "BlockSection")
                                    {
                                        selected.UpdateItem(selected.Kind);
                                    }

                                    SystemMessageHelper.ToastMessage("정상적으로 저장되었습니다.");
                                    break;
                            }
                        }
                        else
                        {
                            SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
                        }

                        // ContentEditItems is emptied of this editor, and IsContentEditViewEnable
                        // is reset only when no entries remain.
                        if (selected != null)
                            selected.IsUpdating = false;
                        ContentEditItems.Remove(viewmodel);
                        if (ContentEditItems.Count == 0)
                        {
                            IsContentEditViewEnable = false;
                        }
                    }
                }
                break;
        }
        // Runs after every path, including a cancelled popup, a book kind with no case, editor
        // mode being off for a NovelBook, and a failed save.
        UpdateChatperIndex();
    }

}
