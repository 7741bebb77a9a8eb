/*
 * Tests shared app helpers with xUnit: image resizing, file-kind detection, the number keypad's
 * digit slots, and, through the AppHost Run host, a chat media viewer, the table-of-contents popup
 * and the file box search. Pure helpers are called directly on temporary files. UI tests drive
 * pages by taps and poll with Until, switching GlobalParameters.Instance.UserEntity between users
 * as each step needs. The file box test saves its own user row and, in a finally block, deletes it
 * and puts the earlier signed-in user back.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DravaRen.Helpers;
using RensaTix.Helpers;
using RensaTix.ViewModel;
using SkiaSharp;
using DravaRen.Data;
using RensaTix.Views.Common;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Host.Platform;
using CommunityToolkit.Maui.Extensions;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The app's common helpers: image resizing for uploads (SkiaSharp), file kinds in the file box and
/// the number keypad's digit slots; the file box's search; the media viewer opened from a chat.
/// </summary>
public class AppCommonTests
{
    /// <summary>
    /// Writes a solid-colour PNG of the given size to a new temp file and returns its path, giving
    /// the resize tests a real decodable source.
    /// </summary>
    static string WritePng(int width, int height)
    {
        // The "N" format gives 32 hex digits with no hyphens, so parallel tests never share a
        // file.
        var path = Path.Combine(Path.GetTempPath(), $"appcommon_{Guid.NewGuid():N}.png");
        using var bitmap = new SKBitmap(width, height);
        bitmap.Erase(SKColors.CornflowerBlue);
        using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        File.WriteAllBytes(path, data.ToArray());
        return path;
    }

    [Fact]
    public async Task ResizeImage_ScalesTheLongerSideDownToMaxSize_KeepingTheRatio()
    {
        var source = WritePng(400, 200);
        // The destination folder does not exist yet, so the assertions below also require the
        // resize to create it before writing the file.
        var dest = Path.Combine(Path.GetTempPath(), $"appcommon_{Guid.NewGuid():N}", "small.jpg");

        // Worked case: a 400×200 source with max size 100 has its longer side 400 scaled to 100
        // (factor 0.25), so the height becomes 200 × 0.25 = 50.
        Assert.True(await SelviMex.Helpers.ResizeImage.Convert(source, dest, 100));

        using var codec = SKCodec.Create(dest);
        // The source is PNG, but the output must be encoded as JPEG.
        Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
        Assert.Equal(100, codec.Info.Width);
        Assert.Equal(50, codec.Info.Height);
    }

    [Fact]
    public async Task ResizeImage_ReportsFalse_ForAFileThatIsNoImage()
    {
        var source = Path.Combine(Path.GetTempPath(), $"appcommon_{Guid.NewGuid():N}.png");
        // The file has a .png name but text content, so the name alone cannot pass it off as an
        // image.
        File.WriteAllText(source, "not an image");

        // Undecodable input must make the call return false rather than throw.
        Assert.False(await Utility.ResizeImageAsync(source, source + ".out.png", 100));
    }

    [Fact]
    public void FileBoxItems_ShowFileInfo_ForEverythingButImages()
    {
        // The extension match ignores case: ".JPG" counts as an image.
        Assert.Equal(FileMediaKind.Image, FileTypeHelper.GetFileKind("Photo.JPG"));
        Assert.Equal(FileMediaKind.Document, FileTypeHelper.GetFileKind("report.pdf"));
        // A name with no extension falls back to Unknown instead of failing.
        Assert.Equal(FileMediaKind.Unknown, FileTypeHelper.GetFileKind("README"));
    }

    [Fact]
    public void NumberKeypad_FillsSlotsLeftToRight_AndTrimClearsTheLastDigit()
    {
        var keypad = new NumberInputModeManagerViewModel();

        // Each digit key is sent as "KeyPad" plus the digit through the same navigate command the
        // page binds.
        keypad.NavigateCommand.Execute("KeyPad5");
        keypad.NavigateCommand.Execute("KeyPad0");
        keypad.NavigateCommand.Execute("KeyPad7");
        Assert.Equal("507", keypad.KeyPadInputData);
        // Slots fill from the left, so three digits leave the fourth slot empty.
        Assert.Equal(("5", "0", "7", ""), (keypad.KeyPadData1, keypad.KeyPadData2, keypad.KeyPadData3, keypad.KeyPadData4));

        // TrimKeyEnd drops only the last digit. Here "507" becomes "50" and slot 3 is cleared
        // while slots 1–2 stay.
        keypad.NavigateCommand.Execute("TrimKeyEnd");
        Assert.Equal("50", keypad.KeyPadInputData);
        Assert.Equal("", keypad.KeyPadData3);
    }

    /// <summary>
    /// Twelve digits typed fill the eleven slots; deleting the twelfth keeps all eleven shown, and the next delete
    /// clears the eleventh.
    /// </summary>
    [Fact]
    public void NumberKeypad_TrimPastElevenDigits_KeepsTheSlotsInStepWithTheCode()
    {
        var keypad = new NumberInputModeManagerViewModel();
        // Twelve digits overrun the eleven slots, so the twelfth exists only in KeyPadInputData.
        foreach (var digit in "123456789012")
            keypad.NavigateCommand.Execute("KeyPad" + digit);

        keypad.NavigateCommand.Execute("TrimKeyEnd");
        Assert.Equal("12345678901", keypad.KeyPadInputData);
        // After the first trim the code is 11 digits and its 11th digit, '1', still fills slot 11.
        Assert.Equal("1", keypad.KeyPadData11);
        keypad.NavigateCommand.Execute("TrimKeyEnd");
        Assert.Equal("1234567890", keypad.KeyPadInputData);
        // The second trim leaves 10 digits, so slot 11 must now be empty.
        Assert.Equal("", keypad.KeyPadData11);
    }

    [Fact]
    public void NumberKeypad_Set_KeepsTheWholeCodeButFillsOnlyElevenSlots()
    {
        var keypad = new NumberInputModeManagerViewModel();

        keypad.Set("1234567890123");

        Assert.Equal("1234567890123", keypad.KeyPadInputData);
        Assert.Equal("1", keypad.KeyPadData1);
        // "1234567890123" keeps all 13 characters in the code; slot 11 shows its 11th character,
        // '1'.
        Assert.Equal("1", keypad.KeyPadData11);
        // A null code resets both the code and the slots to empty strings.
        keypad.Set(null);
        Assert.Equal("", keypad.KeyPadInputData);
        Assert.Equal("", keypad.KeyPadData1);
    }

    /// <summary>A picture and a video sent in a room, tapped by the other member, show in the media viewer from the chat folder.</summary>
    [Fact]
    public async Task APictureAndAVideoSentInARoom_TappedByTheOtherMember_ShowInTheMediaViewer()
    {
        await using var room = await AppChattingTests.NewRoom();
        var image = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        var video = Path.ChangeExtension(image, ".mp4");
        // These are fixed bytes; the test compares contents byte for byte, so it does not rely on
        // them forming a viewable file.
        File.WriteAllBytes(image, [0x89, 0x50, 0x4E, 0x47]);
        File.WriteAllBytes(video, [0, 0, 0, 0x18]);
        var host = AppChattingTests.SignedIn("chat-viewer", room.Member);
        var shown = new List<string>();
        Run(host, async shell =>
        {
            var reader = (RensaTixChatViewModel)(await AppChattingTests.EnterFromChatTab(shell, room)).BindingContext;
            await Task.Delay(2000);
            // The second page is built while the creator is signed in, so its view model sends as
            // the creator.
            GlobalParameters.Instance.UserEntity = room.Creator;
            var page = new ObroLixChatManagerPage(room.Objet);
            var sender = (RensaTixChatViewModel)page.BindingContext;
            // Until keeps polling while the lambda yields null and returns the first non-null
            // value. "" is used only as a "ready" signal.
            await Until(() => sender.TitleText == null || sender.IsBusy ? null : "");
            await Task.Delay(2000);
            foreach (var (send, path, kind) in new[] { ("SendImages", image, "Images"), ("SendFiles", video, "VideoFile") })
            {
                await Tap(page, "SendMoreMenu");
                await Tap(page, send);
                await host.Dialogs.Answer(path);
                // The bubble is taken from the reader's list, the member's view of the room, keyed
                // by the kind the send produced.
                var bubble = await Until(() => reader.TalkDataItemViewList.FirstOrDefault(e => e.DataExtKind == kind));
                // The tap is made as the member, who received the file.
                GlobalParameters.Instance.UserEntity = room.Member;
                // A bubble that still needs downloading takes one tap to fetch it. The wait below
                // ends once the download is done, and the next tap then opens the viewer.
                if (bubble.MustDwoanloaded())
                {
                    bubble.ChatItemCommand.Execute(bubble.MenuCommandParamData);
                    await Until(() => bubble.MustDwoanloaded() ? null : "");
                }
                bubble.ChatItemCommand.Execute(bubble.MenuCommandParamData);
                var viewer = (MediaViewerManagerViewModel)(await Until(() => shell.CurrentPage as MediaViewerManager)).BindingContext;
                // An image is recorded as the viewer's only list entry and a video as its file
                // source's path. Both are local paths checked after Run.
                shown.Add(kind == "Images" ? viewer.ImageList.Single() : (viewer.VideoSource as CommunityToolkit.Maui.Views.FileMediaSource)?.Path);
                await Tap(shell.CurrentPage, "ExitPage");
                await Until(() => shell.CurrentPage is MediaViewerManager ? null : "");
                // The creator is signed in again so the next send in the loop comes from the
                // creator.
                GlobalParameters.Instance.UserEntity = room.Creator;
            }
            sender.Dispose();
        });

        Assert.Equal(2, shown.Count);
        Assert.All(shown, s => Assert.True(File.Exists(s), s));
        // Equal bytes show the viewer opened a local copy of exactly what was sent.
        Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(shown[0]));
        Assert.Equal(File.ReadAllBytes(video), File.ReadAllBytes(shown[1]));
    }

    /// <summary>
    /// The story's table of contents, shown and awaited as a caller does: closed by 선택하기 (Apply) and by the back
    /// button (ExitPage), it completes its ResultTask.
    /// </summary>
    [Fact]
    public void TheToCSelector_SavedOrExited_CompletesItsResultTask()
    {
        var closed = new List<bool>();
        Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "appcommon-toc-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            foreach (var button in new[] { "Apply", "ExitPage" })
            {
                var title = DataItemUtility.NewDataItem("TitleSection");
                title.Properties.Set<string>("Title.Text", "story");
                var selector = new SelviMexToCSelector(new SelviMexToCSelectorViewModel(title));
                // The popup task is started before the tap and awaited after it, so the tap is
                // what completes it.
                var shown = shell.ShowPopupAsync<bool>(selector);
                await Tap(selector, button);
                // Apply yields true and ExitPage yields false, giving the expected [true, false].
                closed.Add((await shown).Result);
                // The five-second limit turns a ResultTask that never completes into a test
                // failure instead of a hang.
                await selector.ResultTask.WaitAsync(TimeSpan.FromSeconds(5));
            }
        });

        Assert.Equal([true, false], closed);
    }

    /// <summary>Settings' 파일함: a search narrows the list, and clearing the search box lists every file again.</summary>
    [Fact]
    public async Task TheFileBoxsSearch_ClearedListsEveryFileAgain()
    {
        // A fresh upper-case Guid and code keep this user's row apart from other runs.
        var user = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAPlatformUser") { UserName = "box", ObroLixCode = "BOX-" + Guid.NewGuid() };
        Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        // The current user is kept so the finally block can restore it after the host signs the
        // test user in.
        var signedIn = GlobalParameters.Instance.UserEntity;
        var shown = new List<int>();
        try
        {
            Run(AppChattingTests.SignedIn("filebox", user), async shell =>
            {
                // Waits until the test user is signed in and the robot page is current before
                // seeding the file box.
                await Until(() => GlobalParameters.Instance.UserEntity?.RowKey == user.RowKey ? shell.CurrentPage as RensaTixRobotManager : null);
                var box = LocalStorageController.Instance;
                foreach (var name in new[] { "note.txt", "photo.txt" })
                {
                    var record = DataItemHelper.BuildDefaultDataItem(Guid.NewGuid().ToString().ToUpper(), "FileItem");
                    foreach (var (key, value) in new[] { ("FilePath", Path.Combine(box.FileBoxDataPath, name)), ("FileName", name), ("FileDate", DateTimeOffset.UtcNow.ToString("O")), ("FileSize", "4") })
                        DataItemHelper.SetString(record, key, value);
                    // Both records are inserted at the front of the in-memory list and saved in
                    // one call below, so the page loads them when it opens.
                    box.GetFileBoxDataItem().Items.Insert(0, record);
                }
                box.SaveFileBoxDataItem();
                await Tap(shell.CurrentPage, "GoMenu");
                await Tap(await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTixSettingPage), "OpenFileBox");
                var page = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as FileBoxManager);
                var files = (FileBoxManagerViewModel)page.BindingContext;
                // Both seeded files must be listed before searching, or the counts below would
                // race the load.
                await Until(() => files.FilteredFileBoxItems.Count == 2 ? "" : null);
                var search = page.GetVisualTreeDescendants().OfType<SearchBar>().Single();
                search.Text = "note";
                ((ISearchBarController)search).OnSearchButtonPressed();
                shown.Add(files.FilteredFileBoxItems.Count);
                // Clearing the text is done without pressing search, so the full list must come
                // back from the text change alone: [1, 2].
                search.Text = "";
                shown.Add(files.FilteredFileBoxItems.Count);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            // Runs even when Run throws, so the saved user row does not outlive the test.
            await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        }

        Assert.Equal([1, 2], shown);
    }
}
