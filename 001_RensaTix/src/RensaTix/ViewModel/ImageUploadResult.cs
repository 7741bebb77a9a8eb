namespace RensaTix.ViewModel
{
    /// <summary>
    /// The outcome of uploading the story editor's selected images: a status ("Success", "Cancel",
    /// "AlreadyUploading", "ImageNotFound") and, on success, the uploaded contents.
    /// </summary>
    public record ImageUploadResult(string Status, List<UploadContentData> Contents);
}

namespace RensaTix.ViewModel
{
    /// <summary>
    /// One image of an upload: what happens to it ("View", "Update", "Add"), its texts, the blob
    /// names its content and cover were uploaded under, and the local file it came from.
    /// </summary>
    public class UploadContentData
    {
        public string Action { get; set; }
        public string ContentType { get; set; }
        public string TitleText { get; set; }
        public string DescriptionText { get; set; }
        public string CoverImageBlob { get; set; }
        public string ContentBlob { get; set; }
        public string OrgLocalFilePath { get; set; }
        public DravaRen.Data.DataItem Data { get; set; }
    }
}
