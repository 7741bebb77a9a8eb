using System;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using Newtonsoft.Json.Linq;
using RensaTix.ViewModel;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The story page: the book (read from its local file when not in memory) is handed to the editor as one JSON file (header without the
/// book/author keys, then its blocks), with the selected block's Guid.
/// </summary>
public class AppContentTests
{
    [Fact]
    public async Task OpenItemPanel_SendsTheBookAsJsonToTheEditorChannel()
    {
        var book = new DataItem { Guid = "ROOT", Name = "TitleSection" };
        book.SetString("Title.Text", "My book");
        book.SetString("SelviMexID", "S-7");
        book.SetString("author", "someone");
        var block = new DataItem { Guid = "B-1", Name = "BlockSection" };
        block.SetString("Block.Text", "hello");
        book.Items.Add(block);
        // Not in memory yet: the page reads the book from its local JSON file.
        var file = Path.Combine(Path.GetTempPath(), $"appcontent_{Guid.NewGuid():N}.json");
        File.WriteAllText(file, JSONDataController.GetJSONStringFromData(book));
        var entity = new SelviMexDataEntity { RowKey = "BOOK1", PartitionKey = "U1", SelviMexID = "S-7", JSONDataFile = file };
        var viewmodel = new SelviMexContentViewModel(entity);

        var row = new SelviMexContentViewItemViewModel("default", "BlockSection", "Text", block, null, "View", "selvimexdata");
        row.IsItemSelected = true;
        viewmodel.SelviMexContentItems.Add(row);

        var received = new TaskCompletionSource<RensaTix.MessageData>();
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<RensaTix.MessageData, string>(recipient, "BOOK1.Edit", (r, m) => received.TrySetResult(m));

        await viewmodel.ExecuteCommandB("OpenSelviMexItemPanel");
        var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal("EditBook", message.Command);
        Assert.Equal("B-1", message.CopyData);
        var sent = Assert.IsType<TextFileTransfer>(message.Data);
        Assert.Equal("S-7.json", sent.FileName);
        var json = JObject.Parse(sent.TextStreamData);
        Assert.Equal("My book", (string?)json["Title.Text"]);
        Assert.Null(json["SelviMexID"]);
        Assert.Null(json["author"]);
        Assert.Equal("hello", (string?)json["Items"]![0]!["Properties"]!["properties"]!["Block.Text"]);

        WeakReferenceMessenger.Default.UnregisterAll(recipient);
    }
}
