/*
 * Classifies a file name by looking up its last extension in a fixed table that ignores case.
 * Names whose extension is missing or not listed come back as Unknown.
 */
namespace RensaTix.Helpers
{
    /// <summary>
    /// The media kind of a file, told by its name's extension; names without a known extension
    /// are Unknown.
    /// </summary>
    public static class FileTypeHelper
    {
        /// <summary>
        /// The comparer ignores case, so ".JPG" and ".Jpg" both find the ".jpg" entry. Each
        /// extension maps to exactly one kind.
        /// </summary>
        static readonly Dictionary<string, FileMediaKind> _kinds = new(StringComparer.OrdinalIgnoreCase)
        {
            [".jpg"] = FileMediaKind.Image, [".jpeg"] = FileMediaKind.Image, [".png"] = FileMediaKind.Image,
            [".gif"] = FileMediaKind.Image, [".bmp"] = FileMediaKind.Image, [".webp"] = FileMediaKind.Image,
            [".heic"] = FileMediaKind.Image,
            [".mp4"] = FileMediaKind.Video, [".mov"] = FileMediaKind.Video, [".m4v"] = FileMediaKind.Video,
            [".avi"] = FileMediaKind.Video, [".mkv"] = FileMediaKind.Video, [".webm"] = FileMediaKind.Video,
            [".mp3"] = FileMediaKind.Audio, [".m4a"] = FileMediaKind.Audio, [".wav"] = FileMediaKind.Audio,
            [".aac"] = FileMediaKind.Audio, [".ogg"] = FileMediaKind.Audio,
            [".pdf"] = FileMediaKind.Document, [".doc"] = FileMediaKind.Document, [".docx"] = FileMediaKind.Document,
            [".xls"] = FileMediaKind.Document, [".xlsx"] = FileMediaKind.Document, [".ppt"] = FileMediaKind.Document,
            [".pptx"] = FileMediaKind.Document, [".txt"] = FileMediaKind.Document, [".hwp"] = FileMediaKind.Document,
            [".md"] = FileMediaKind.Document,
            [".zip"] = FileMediaKind.Archive, [".7z"] = FileMediaKind.Archive, [".rar"] = FileMediaKind.Archive,
            [".tar"] = FileMediaKind.Archive, [".gz"] = FileMediaKind.Archive,
            [".cs"] = FileMediaKind.Code, [".js"] = FileMediaKind.Code, [".py"] = FileMediaKind.Code,
            [".json"] = FileMediaKind.Code, [".xml"] = FileMediaKind.Code, [".html"] = FileMediaKind.Code,
        };

        public static FileMediaKind GetFileKind(string fileName)
        {
            // Path.GetExtension keeps the leading dot and returns only the last extension. For
            // example, "archive.tar.gz" gives ".gz", which maps to Archive. A null name becomes
            // empty, and a name without an extension yields "", which is not a key and so gives
            // Unknown.
            var extension = Path.GetExtension(fileName ?? string.Empty);
            return _kinds.TryGetValue(extension, out var kind) ? kind : FileMediaKind.Unknown;
        }
    }
}
