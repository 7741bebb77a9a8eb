using System.IO;
using System.Linq;

namespace DravaRen.Helpers
{
    public partial class SelviMexHelper
    {
        /// <summary>
        /// Whether a property value names a blob: a bare file name (with an extension, at most 255
        /// characters, no path, no invalid characters). The same rule as the blob clean-up of the
        /// storage manager.
        /// </summary>
        static bool IsValidFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName.Length > 255 || string.IsNullOrEmpty(Path.GetExtension(fileName)))
                return false;

            var invalidChars = Path.GetInvalidFileNameChars();
            return !(fileName.Any(ch => invalidChars.Contains(ch))
                || fileName.Contains(Path.DirectorySeparatorChar)
                || fileName.Contains(Path.AltDirectorySeparatorChar)
                || fileName.Contains(".."));
        }
    }
}
