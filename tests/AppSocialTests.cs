using System;
using System.Windows.Input;
using DravaRen.Data;
using Microsoft.Maui.Controls;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIATalk;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The chat list: each message bubble (over its DataItem) picks its template by kind, peers on the left.
/// </summary>
public class AppSocialTests
{
    static readonly ICommand NoCommand = new Command(() => { });

    static PELTAVIATalkDataItemDataTemplateSelector Selector() => new()
    {
        GenericTextTalkItem = new DataTemplate(() => new Label()),
        TimestampTalkItem = new DataTemplate(() => new Label()),
        ImageListDataTalkItem = new DataTemplate(() => new Grid()),
        VideoDataTalkItem = new DataTemplate(() => new Grid()),
        FileDataTalkItem = new DataTemplate(() => new Grid()),
    };

    static PELTAVIATalkViewItemViewModel Message(string kind, string? extKind, bool peer)
    {
        var data = new DataItem();
        data.Properties.Set("DataKind", kind);
        if (extKind != null)
            data.Properties.Set("DataExtKind", extKind);
        data.Properties.Set("TimeStamp", DateTimeOffset.UtcNow.ToString("o"));
        return new PELTAVIATalkViewItemViewModel(data, NoCommand, new UserInfo { Guid = "u1" }, peer, false);
    }

    [Fact]
    public void ChatBubble_PicksItsTemplateByKind_AndPeersSitLeft()
    {
        var selector = Selector();
        var view = new CollectionView();

        Assert.Same(selector.ImageListDataTalkItem, selector.SelectTemplate(Message("FileData", "Images", true), view));
        Assert.Same(selector.VideoDataTalkItem, selector.SelectTemplate(Message("FileData", "VideoFile", false), view));
        Assert.Same(selector.GenericTextTalkItem, selector.SelectTemplate(Message("Text", null, false), view));
        Assert.Same(selector.TimestampTalkItem,
            selector.SelectTemplate(new PELTAVIATalkViewItemViewModel("TimeStamp", DateTimeOffset.UtcNow, NoCommand), view));

        var peer = Message("Text", null, true);
        Assert.Equal(LayoutOptions.Start, peer.HorMode);
        Assert.Equal("u1", peer.UserID);
        Assert.Equal("Select", peer.MenuCommandParamData.CommandParam);
        Assert.Equal(peer.Guid, peer.MenuCommandParamData.Guid);
    }
}
