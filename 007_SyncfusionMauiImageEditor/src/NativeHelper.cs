/*
 * Turns the editor's layout view into image streams and files on iOS. GetMergedStream renders the
 * view (and an optional base image) into one UIImage and hands it to ConvertImageToStream for JPEG
 * or PNG bytes. SaveImage takes such a stream, picks a location, lets the ImageSaving handler
 * change or cancel the save, and may re-encode through GetMergedStream before writing.
 * ImagePickAsync presents a document picker and awaits a TaskCompletionSource that the picker
 * delegate completes through GetImage. GetCroppedImageStream merges the view and then crops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Foundation;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using UIKit;
using View = Microsoft.Maui.Controls.View;

namespace Syncfusion.Maui.ImageEditor
{
    static class NativeHelper
    {
        /// <summary>
        /// Returns Stream.Null when the merge yields no image; the default quality of -1 falls
        /// outside 0..1, so JPEG uses the encoder's default.
        /// </summary>
        internal static Stream GetMergedStream(UIImage? image, View layoutView, ImageFileType imageType, Size? requiredSize, float compressionQuality = -1)
        {
            var currentImage = ImageEditorHelper.GetMergedImage(image, layoutView, imageType.ToString(), requiredSize);

            if (currentImage is not null)
            {
                return ConvertImageToStream(currentImage, imageType, compressionQuality);
            }

            return Stream.Null;
        }

        /// <summary>
        /// Being async void, callers cannot await it or catch its exceptions; the only completion
        /// signal is the saved event at the end, and a null or Stream.Null input returns without
        /// raising any event.
        /// </summary>
        internal async static void SaveImage(UIImage? image, Stream imageStream, IImageEditor imageEditorInfo, ImageFileType imageFileType, string? filePath, string fileName, View layoutView, Size? requiredSize)
        {
            if (imageStream is not null && imageStream != Stream.Null)
            {
                NSUrl? fileUrl = null;

                var timeStamp = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss");
                fileName = string.IsNullOrEmpty(fileName) ? "EditedImage_" + timeStamp : fileName;
                var fileExtension = ImageHelper.GetImageExtension(imageFileType);

                // The picker runs only when no path was given and the save-picker-opening event
                // returns false; a file at the returned URL is deleted later on cancel or rename,
                // so it is treated as already existing.
                if (filePath is null && !imageEditorInfo.RaiseSavePickerOpening())
                {
                    fileUrl = await ImageSaveService.Instance.GetImageLocationInfo(fileName + "." + fileExtension, imageStream).ConfigureAwait(false);

                    if (fileUrl is not null)
                    {
                        // The user's chosen name and folder replace the defaults, so the saving
                        // event reports them.
                        fileName = Path.GetFileNameWithoutExtension(fileUrl.LastPathComponent);
                        filePath = fileUrl.RemoveLastPathComponent().Path;
                    }
                }

                // A second fallback is needed because a picked name such as ".png" leaves an empty
                // name after the extension is removed.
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

                // The handler may change the name, folder, type or quality, or set Cancel; only
                // the returned args are used from here on.
                savedImageInfo = imageEditorInfo.RaiseImageSaving(savedImageInfo);

                if (savedImageInfo.Cancel)
                {
                    // Cancelling removes the picker's file so no partial save is left behind.
                    if (fileUrl is not null)
                    {
                        NSFileManager.DefaultManager.Remove(fileUrl, out var _);
                    }

                    return;
                }

                // A quality between 0 and 1 set by the handler, or a changed file type, re-encodes
                // the image from the merged view in the chosen type. The new stream overwrites the
                // picker's file in place.
                if ((savedImageInfo.CompressionQuality >= 0 && savedImageInfo.CompressionQuality <= 1) || savedImageInfo.FileType != imageFileType)
                {
                    // When only the type changed, quality stays -1 and ConvertImageToStream falls
                    // back to default encoding.
                    imageStream = GetMergedStream(image, layoutView, savedImageInfo.FileType, requiredSize, savedImageInfo.CompressionQuality);

                    if (fileUrl is not null)
                    {
                        await WriteImageStream(imageStream, fileUrl.Path ?? string.Empty, CancellationToken.None).ConfigureAwait(false);
                    }
                }

                // A direct write happens when no picker file exists or the handler changed the
                // type, folder or name. Example: FileName changed from "a" to "b" with PNG deletes
                // a.png and writes b.png in FilePath.
                if (fileUrl is null || savedImageInfo.FileType != imageFileType || savedImageInfo.FilePath != filePath || savedImageInfo.FileName != fileName)
                {
                    if (fileUrl is not null)
                    {
                        NSFileManager.DefaultManager.Remove(fileUrl, out _);
                    }

                    fileName = savedImageInfo.FileName + "." + ImageHelper.GetImageExtension(savedImageInfo.FileType);
                    filePath = Path.GetFullPath(Path.Combine(savedImageInfo.FilePath, fileName));

                    // imageStream may already have been read, for example by WriteImageStream, so
                    // it is rewound when possible.
                    if (imageStream.CanSeek)
                    {
                        imageStream.Seek(0, SeekOrigin.Begin);
                    }

                    var data = NSData.FromStream(imageStream);
                    if (data != null)
                    {
                        data.Save(filePath, false, out _);
                    }
                }

                // filePath is a folder when the picker's file was kept, but a full file path after
                // a direct write.
                ImageHelper.RaiseImageSavedEvent(filePath, imageEditorInfo);
            }
        }

#pragma warning disable SA1611 // Element parameters should be documented
#pragma warning disable SA1615 // Element return value should be documented

        /// <summary>
        /// Only JPEG uses the quality, and only within 0..1 (for example 0.8); any other type is
        /// encoded as PNG, and a failed encode gives Stream.Null.
        /// </summary>
        internal static Stream ConvertImageToStream(UIImage image, ImageFileType imageFileType, float compressionQuality)
        {
            if (image is null)
            {
                return Stream.Null;
            }

            if (imageFileType == ImageFileType.Jpeg)
            {
                NSData jpgData;

                if (compressionQuality >= 0 && compressionQuality <= 1)
                {
                    jpgData = image.AsJPEG((nfloat)compressionQuality);
                }
                else
                {
                    jpgData = image.AsJPEG();
                }

                if (jpgData != null)
                {
                    return jpgData.AsStream();
                }
            }
            else
            {
                var pngData = image.AsPNG();
                if (pngData != null)
                {
                    return pngData.AsStream();
                }
            }

            return Stream.Null;
        }

        internal static async Task<string> ImagePickAsync()
        {
            var types = new[] { "png", "jpeg", "jpg", "bmp", "PNG", "JPEG", "JPG", "BMP" };
            var taskResult = new TaskCompletionSource<string>();

            using (var documentPicker = new UIDocumentPickerViewController(types, UIDocumentPickerMode.Import))
            {
                documentPicker.Delegate = new ImagePickerDelegate
                {
                    ImageFileHandler = (urls) =>
                    {
                        GetImage(urls, taskResult);
                    }
                };
                var controller = WindowStateManager.Default.GetCurrentUIViewController();
                controller?.PresentViewController(documentPicker, true, null);
                return await taskResult.Task;
            }
        }

        internal static void GetImage(NSUrl[] urls, TaskCompletionSource<string> taskResult)
        {
            // With URLs, the first path completes the task and the later TrySetResult has no
            // effect, so an empty string results only when no URL arrived.
            if (urls is not null && urls.Count() > 0)
            {
                taskResult.TrySetResult(urls[0].Path ?? string.Empty);
            }

            taskResult.TrySetResult(string.Empty);
        }

        internal static async Task WriteImageStream(Stream stream, string filePath, CancellationToken cancellationToken)
        {
            // FileMode.Create truncates an existing file, and the source is rewound so the whole
            // image is copied even if it was read before.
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
                // The view is merged with no base image and cropped at scale 1; a null at any step
                // returns Stream.Null.
                var imageView = new UIImageView(ImageEditorHelper.GetMergedImage(null, layoutView, fileType));
                if (imageView?.Image is not null)
                {
                    var image = ImageEditorHelper.GetCroppedImage(cropRect, renderSize, templateName, fileType, imageView, 1);

                    if (image is not null)
                    {
                        return ImageEditorHelper.GetUIImageStream(image, fileType);
                    }
                }
            }

            return Stream.Null;
        }
#pragma warning restore SA1611 // Element parameters should be documented
#pragma warning restore SA1615 // Element return value should be documented
    }
}
