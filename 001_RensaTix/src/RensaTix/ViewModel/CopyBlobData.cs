namespace RensaTix.ViewModel
{
    /// <summary>A file copied into the story's container: its blob, its cover image blob and its size (bytes, as text).</summary>
    public class CopyBlobData
    {
        public string Source { get; set; }
        public string CoverImage { get; set; }
        public string Size { get; set; }
    }
}
