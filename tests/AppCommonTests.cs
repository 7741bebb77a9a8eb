using System;
using System.IO;
using System.Threading.Tasks;
using DravaRen.Helpers;
using RensaTix.Helpers;
using SkiaSharp;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The app's common helpers: image resizing for uploads (SkiaSharp) and file kinds in the file box.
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
}
