/*
 * Property-change hooks that keep derived UI state in step. Caption or abstract flags switch on
 * the description section, and visibility drives video playback. Image and feed positions update a
 * "position/total" indicator and the desktop previous/next buttons on the main thread. Feed
 * handlers do nothing until _isLoaded is set. Selecting a feed item starts its video and stops the
 * other video-mode items.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json.Linq;

using RensaTix.Models;
using RensaTix.ViewModel;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexContentViewItemViewModel : ObservableObject, IDisposable
{

    #region body

    partial void OnHasCaptionTextChanged(bool oldValue, bool newValue)
    {
        // Setting the flag only turns the description section on; clearing it never turns the
        // section off.
        if (HasCaptionText == true)
        {
            HasDescriptionSection = true;
        }
    }

    partial void OnHasAbstractTextChanged(bool oldValue, bool newValue)
    {
        if(HasAbstractText == true)
        {
            HasDescriptionSection = true;
        }
    }

    #endregion body


    #region footer
    #endregion footer

    partial void OnIsVisibleOnChanging(bool value)
    {
       
    }
    partial void OnIsVisibleOnChanged(bool value)
    {
        // IsVideoPlay follows IsVisibleOn, and that assignment runs OnIsVideoPlayChanged, which
        // calls SetVideoPlayState.
        if (IsVisibleOn)
        {
            this.IsVideoPlay = true;
        }
        else
        {
            this.IsVideoPlay = false;
        }
    }


    partial void OnIsShortVideoStoryChanging(bool value)
    {
       
    }
    partial void OnIsShortVideoStoryChanged(bool value)
    {

    }

    partial void OnIsVideoPlayChanging(bool value)
    {
       
    }

    partial void OnIsVideoPlayChanged(bool value)
    {
        SetVideoPlayState();
    }

    partial void OnVideoSourceChanging(string value)
    {

    }
    partial void OnVideoSourceChanged(string value)
    {

    }


    partial void OnImageListPositionChanged( int value)
    {
        // The indicator is 1-based: position 2 in a list of 5 gives "3/5". A null or single-item
        // list leaves the text unchanged.
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (ImageListViewDetails?.Count > 1)
            {
                ImageListItemIndicatorText = $"{ImageListPosition + 1}/{ImageListViewDetails.Count}";
            }
        });
    }

    [ObservableProperty]
    public Action<int> imageListIndexChangedCallback;

    #region Editor Propety
    partial void OnChapterIndexChanged(int value)
    {
        // ChapterIndexText holds the decimal form of the index, so 3 becomes "3".
        this.ChapterIndexText = value.ToString() ?? "";
    }

    #endregion

    partial void OnFeedPositionChanged(int value)
    {
        // Position changes that arrive before loading finishes are ignored, so no indicator or
        // button state is set.
        if (_isLoaded == false)
        {
            return;
        }

        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
                if (PELTAVIASocialFeedDataItemList?.Count > 1)
                {
                    FeedItemIndicatorText = $"{FeedPosition + 1}/{PELTAVIASocialFeedDataItemList.Count}";
                }

                // Buttons change only in desktop mode. With a single item, position 0 takes this
                // first branch, so previous is disabled and next is enabled.
                if (FeedPosition == 0)
                {
                    if (this.IsDeskTopMode)
                    {
                        IsPrevButtonEnable = false;
                        IsNextButtonEnable = true;
                    }
                }
                else
                    if (FeedPosition == PELTAVIASocialFeedDataItemList.Count - 1)
                {
                    if (this.IsDeskTopMode)
                    {
                        IsPrevButtonEnable = true;
                        IsNextButtonEnable = false;
                    }
                }
                else
                {
                    if (this.IsDeskTopMode)
                    {
                        IsPrevButtonEnable = true;
                        IsNextButtonEnable = true;
                    }
                }

            });
    }

    [ObservableProperty]
    public Action<int> feedIndexChangedCallback;


    [ObservableProperty]
    public Action<PELTAVIASocialFeedDataItemViewModel> feedChangedCallback;


    partial void OnSelectedSocialFeedItemChanging(PELTAVIASocialFeedDataItemViewModel value)
    {
        _ = PELTAVIASocialFeedDataItemList.IndexOf(value);
    }

    partial void OnSelectedSocialFeedItemChanged(PELTAVIASocialFeedDataItemViewModel value)
    {
        // The new item is captured now, because the lambda below runs later on the main thread.
        var viewmodel = value;
        if (_isLoaded == false)
        {
            return;
        }

        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Yielding pushes the work to a later turn of the main thread.
            await Task.Yield();

            try
            {
                // If the item is not in the list, index is -1, no position matches, and every
                // video-mode item is stopped.
                var index = PELTAVIASocialFeedDataItemList.IndexOf(viewmodel);
                if (index > -1)
                {
                    if (PELTAVIASocialFeedDataItemList?.Count > 1)
                    {
                        FeedItemIndicatorText = $"{index + 1}/{PELTAVIASocialFeedDataItemList.Count}";
                    }
                }

                // n counts every item, including non-video ones, so it stays equal to the list
                // index being compared.
                int n = 0;
                foreach (var item in PELTAVIASocialFeedDataItemList)
                {
                    await Task.Yield();

                    if (item.IsVideoPlayMode == false)
                    {
                        n++;
                        continue;
                    }

                    if (n == index)
                    {
                        if (item.IsVideoPlay == false)
                        {
                            item.IsVideoPlay = true;
                        }
                        // Records the list position of the item left playing.
                        this._lastVisibleIndex = n;
                    }
                    else
                    {
                        item.IsVideoPlay = false;
                    }
                    n++;
                }
            }
            catch (Exception ee)
            {
                // Any exception is written to the trace and not rethrown.
                System.Diagnostics.Trace.WriteLine(ee);
            }
        });

    }
}
