using System;
using System.IO;
using System.Threading.Tasks;
using DravaRen.Helpers;
using RensaTix.Helpers;
using RensaTix.ViewModel;
using SkiaSharp;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The app's common helpers: image resizing for uploads (SkiaSharp), file kinds in the file box and
/// the number keypad's digit slots.
/// </summary>
public class AppCommonTests
{
    static string WritePng(int width, int height)
    {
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
        var dest = Path.Combine(Path.GetTempPath(), $"appcommon_{Guid.NewGuid():N}", "small.jpg");

        Assert.True(await SelviMex.Helpers.ResizeImage.Convert(source, dest, 100));

        using var codec = SKCodec.Create(dest);
        Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
        Assert.Equal(100, codec.Info.Width);
        Assert.Equal(50, codec.Info.Height);
    }

    [Fact]
    public async Task ResizeImage_ReportsFalse_ForAFileThatIsNoImage()
    {
        var source = Path.Combine(Path.GetTempPath(), $"appcommon_{Guid.NewGuid():N}.png");
        File.WriteAllText(source, "not an image");

        Assert.False(await Utility.ResizeImageAsync(source, source + ".out.png", 100));
    }

    [Fact]
    public void FileBoxItems_ShowFileInfo_ForEverythingButImages()
    {
        Assert.Equal(FileMediaKind.Image, FileTypeHelper.GetFileKind("Photo.JPG"));
        Assert.Equal(FileMediaKind.Document, FileTypeHelper.GetFileKind("report.pdf"));
        Assert.Equal(FileMediaKind.Unknown, FileTypeHelper.GetFileKind("README"));
    }

    [Fact]
    public void NumberKeypad_FillsSlotsLeftToRight_AndTrimClearsTheLastDigit()
    {
        var keypad = new NumberInputModeManagerViewModel();

        keypad.NavigateCommand.Execute("KeyPad5");
        keypad.NavigateCommand.Execute("KeyPad0");
        keypad.NavigateCommand.Execute("KeyPad7");
        Assert.Equal("507", keypad.KeyPadInputData);
        Assert.Equal(("5", "0", "7", ""), (keypad.KeyPadData1, keypad.KeyPadData2, keypad.KeyPadData3, keypad.KeyPadData4));

        keypad.NavigateCommand.Execute("TrimKeyEnd");
        Assert.Equal("50", keypad.KeyPadInputData);
        Assert.Equal("", keypad.KeyPadData3);
    }

    [Fact]
    public void NumberKeypad_Set_KeepsTheWholeCodeButFillsOnlyElevenSlots()
    {
        var keypad = new NumberInputModeManagerViewModel();

        keypad.Set("1234567890123");

        Assert.Equal("1234567890123", keypad.KeyPadInputData);
        Assert.Equal("1", keypad.KeyPadData1);
        Assert.Equal("1", keypad.KeyPadData11);
        keypad.Set(null);
        Assert.Equal("", keypad.KeyPadInputData);
        Assert.Equal("", keypad.KeyPadData1);
    }
}
