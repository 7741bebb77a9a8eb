/*
 * Implements the video service on Mac Catalyst with AVFoundation. It grabs one frame of a local
 * file as a PNG stream and re-encodes a file to MPEG-4 through an export session at the
 * medium-quality preset. The synchronous method blocks on the asynchronous one.
 */
using AVFoundation;
using CoreGraphics;
using CoreMedia;
using Foundation;
using RensaTix.Services;
using System;
using System.Threading.Tasks;

namespace RensaTix.Platforms.MacCatalyst;

public class CompressVideoService : IVideoCompressService
{

    public Stream GenerateThumbnailImageStream(string url, long usecond)
    {
        var nsurl = AVAsset.FromUrl(NSUrl.FromFilename(url));
    
        AVAssetImageGenerator imageGenerator = new AVAssetImageGenerator(nsurl);
        // Applying the track's preferred transform makes rotated recordings come out upright.
        imageGenerator.AppliesPreferredTrackTransform = true;
        // usecond counts microseconds. With a timescale of 1000000, a value of 2500000 asks for
        // the frame at 2.5 seconds.
        CMTime ptime = new CMTime(usecond, 1000000);
        NSError error;
    
        CMTime actTime;
        // The frame may come from near the requested time, and actTime receives the time actually
        // used.
        CGImage image = imageGenerator.CopyCGImageAtTime(ptime, out actTime, out error);
    
            if (image != null)
            {
                UIKit.UIImage uiImage = UIKit.UIImage.FromImage(image);
            NSData data = uiImage.AsPNG();
            
            // This is null if PNG encoding produces no data.
            return data?.AsStream();
            }
        return null;
    }

    // 비디오 압축을 수행하는 동기 메서드입니다.
    public bool CompressVideo(string inputFilePath, string outputFilePath, int width, int height, int bitrate)
    {
        var task = CompressVideoAsync(inputFilePath, outputFilePath, width, height, bitrate);
        task.Wait();
        return task.Result;
    }

    // 비디오 압축을 수행하는 비동기 메서드입니다.
    public async Task<bool> CompressVideoAsync(string inputFilePath, string outputFilePath, int width, int height, int bitrate)
    {
        // Any exception returns false. An export that ends in any status other than Completed,
        // such as failed or cancelled, also returns false.
        try
        {
            // 입력 파일에서 AVAsset 생성
            var asset = AVAsset.FromUrl(NSUrl.FromFilename(inputFilePath));

            // 내보내기 세션 생성
            using var exportSession = new AVAssetExportSession(asset, AVAssetExportSession.PresetMediumQuality)
            {
                OutputUrl = NSUrl.FromFilename(outputFilePath),
                OutputFileType = AVFileType.Mpeg4,
                ShouldOptimizeForNetworkUse = true
            };

            // 내보내기 시작
            await exportSession.ExportTaskAsync();

            // 결과 확인
            return exportSession.Status == AVAssetExportSessionStatus.Completed;
        }
        catch (Exception)
        {
            // 오류 처리
            return false;
        }
    }
}
