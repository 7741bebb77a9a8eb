/*
 * Contract for video thumbnail extraction and for compressing a file to a set size and bitrate.
 */
using System.IO;

namespace RensaTix.Services;

public interface IVideoCompressService
{
    Stream GenerateThumbnailImageStream(string url, long usecond);
    bool CompressVideo(string inputFilePath, string outputFilePath, int width, int height, int bitrate);
}
