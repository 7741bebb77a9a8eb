// Plain (non-UIKit) version of NativeHelper.cs: images are SkiaSharp bitmaps, files are written with System.IO.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using Syncfusion.Maui.Core.Internals;
using View = Microsoft.Maui.Controls.View;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Platform helpers that turn edited images into streams, save them, crop them and pick image
    /// files.
    /// </summary>
    static class NativeHelper
    {
        /// <summary>
        /// Returns Stream.Null instead of null when no merged image can be produced. A
        /// compressionQuality outside 0..1 means the default JPEG quality is used.
        /// </summary>
        internal static Stream GetMergedStream(SKBitmap? image, View? layoutView, ImageFileType imageType, Size? requiredSize = null, float compressionQuality = -1)
        {
            var currentImage = ImageEditorHelper.GetMergedImage(image, layoutView, imageType.ToString(), requiredSize);

            if (currentImage is not null)
            {
                return ConvertImageToStream(currentImage, imageType, compressionQuality);
            }

            return Stream.Null;
        }

        /// <summary>
        /// Completion is reported only through the ImageSaved event. A null or Stream.Null stream
        /// makes the whole call do nothing.
        /// </summary>
        internal async static Task SaveImage(SKBitmap? image, Stream imageStream, IImageEditor imageEditorInfo, ImageFileType imageFileType, string? filePath, string? fileName, View? layoutView, Size? requiredSize)
        {
            if (imageStream is not null && imageStream != Stream.Null)
            {
                string? pickedFile = null;

                var timeStamp = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss");
                fileName = string.IsNullOrEmpty(fileName) ? "EditedImage_" + timeStamp : fileName;
                var fileExtension = ImageHelper.GetImageExtension(imageFileType);

                // The save picker opens only when no path was given and the SavePickerOpening
                // handler did not cancel it.
                if (filePath is null && !imageEditorInfo.RaiseSavePickerOpening())
                {
                    pickedFile = await ImageSaveService.Instance.GetImageLocationInfo(fileName + "." + fileExtension, imageStream).ConfigureAwait(false);

                    if (pickedFile is not null)
                    {
                        fileName = Path.GetFileNameWithoutExtension(pickedFile);
                        filePath = Path.GetDirectoryName(pickedFile);
                    }
                }

                fileName = string.IsNullOrEmpty(fileName) ? "EditedImage_" + timeStamp : fileName;

                if (filePath is null)
                {
                    filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                }

                var savedImageInfo = new ImageSavingEventArgs();
                savedImageInfo.ImageStream = imageStream;
                savedImageInfo.FileType = imageFileType;
                savedImageInfo.FileName = fileName;
                savedImageInfo.FilePath = filePath;

                savedImageInfo = imageEditorInfo.RaiseImageSaving(savedImageInfo);

                // If the handler cancels the save, the file the picker already created is deleted.
                if (savedImageInfo.Cancel)
                {
                    if (pickedFile is not null)
                    {
                        File.Delete(pickedFile);
                    }

                    return;
                }

                // A quality between 0 and 1 set by the handler, or a changed file type, re-encodes
                // the image in the chosen type.
                if ((savedImageInfo.CompressionQuality >= 0 && savedImageInfo.CompressionQuality <= 1) || savedImageInfo.FileType != imageFileType)
                {
                    imageStream = GetMergedStream(image, layoutView, savedImageInfo.FileType, requiredSize, savedImageInfo.CompressionQuality);

                    if (pickedFile is not null)
                    {
                        await WriteImageStream(imageStream, pickedFile, CancellationToken.None).ConfigureAwait(false);
                    }
                }

                // The stream is written when there is no picker file, or when the handler changed
                // the type, path or name; then the picker's file is removed first.
                if (pickedFile is null || savedImageInfo.FileType != imageFileType || savedImageInfo.FilePath != filePath || savedImageInfo.FileName != fileName)
                {
                    if (pickedFile is not null)
                    {
                        File.Delete(pickedFile);
                    }

                    fileName = savedImageInfo.FileName + "." + ImageHelper.GetImageExtension(savedImageInfo.FileType);
                    filePath = Path.GetFullPath(Path.Combine(savedImageInfo.FilePath, fileName));
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath)!);
                    await WriteImageStream(imageStream, filePath, CancellationToken.None).ConfigureAwait(false);
                }
                else
                {
                    filePath = pickedFile;
                }

                ImageHelper.RaiseImageSavedEvent(filePath, imageEditorInfo);
            }
        }

        internal static Stream ConvertImageToStream(SKBitmap image, ImageFileType imageFileType, float compressionQuality)
        {
            if (image is null)
            {
                return Stream.Null;
            }

            // Jpeg, Jpg and Bmp keep their type; anything else is encoded as PNG.
            return ImageEditorHelper.GetUIImageStream(image, imageFileType.ToString(), compressionQuality);
        }

        /// <summary>
        /// Lets the user pick an image file; an empty path when none was picked or no picker is
        /// available.
        /// </summary>
        internal static async Task<string> ImagePickAsync()
        {
            try
            {
                var result = await FilePicker.Default.PickAsync(new PickOptions { FileTypes = FilePickerFileType.Images });
                return result?.FullPath ?? string.Empty;
            }
            catch (NotImplementedException)
            {
                return string.Empty;
            }
        }

        internal static async Task WriteImageStream(Stream stream, string filePath, CancellationToken cancellationToken)
        {
            await using var fileStream = new FileStream(filePath, FileMode.Create);
            fileStream.SetLength(0);
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            await stream.CopyToAsync(fileStream, cancellationToken).ConfigureAwait(false);
        }

        internal static Stream GetCroppedImageStream(View layoutView, Rect cropRect, Size renderSize, string templateName, string fileType)
        {
            if (layoutView is not null)
            {
                // The merged image is built without a base image, so the crop works on what the
                // view currently renders.
                var merged = ImageEditorHelper.GetMergedImage(null, layoutView, fileType);
                if (merged is not null)
                {
                    var image = ImageEditorHelper.GetCroppedImage(cropRect, renderSize, templateName, merged);

                    if (image is not null)
                    {
                        return ImageEditorHelper.GetUIImageStream(image, fileType);
                    }
                }
            }

            return Stream.Null;
        }
    }
}
