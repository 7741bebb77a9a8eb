/*
 * Handles a long press on a video list entry by pointing that selected entry's command at the
 * more-menu command.
 */
using RensaTix.Common;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using RTLayout.Maui;

namespace RensaTix.Views.SelviMexEditor;

public partial class YoutubeVideoSelector : ContentPage
{
    void VideoListLongPressCommandExec(CommandParamData data)
    {
        // A long press acts only on entries already in SelectedItems; an index of -1 ends the
        // handler without changes.
        var selectedIndex = VideoList.SelectedItems.IndexOf(data);
        if (selectedIndex < 0)
            return;
        YoutubeInfoViewItemViewModel selectedData = VideoList.SelectedItems[selectedIndex] as YoutubeInfoViewItemViewModel;

        // Later invocations of this entry run the more-menu command, with the pressed data as its
        // parameter.
        selectedData.Command = VideoListMoreMenuCommand;      
        selectedData.LongPressCommandParam = data;
        selectedData.IsSelected = true;        
    }
}
