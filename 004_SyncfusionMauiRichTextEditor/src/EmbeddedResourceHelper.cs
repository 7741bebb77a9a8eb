using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Finds font files embedded in the loaded assemblies.
    /// </summary>
    internal static class EmbeddedResourceHelper
    {
        /// <summary>
        /// Returns a stream of the embedded resource whose name ends with the file name, or null.
        /// </summary>
        internal static Stream GetFontStream(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
                if (resource != null)
                {
                    return assembly.GetManifestResourceStream(resource);
                }
            }

            return null;
        }
    }
}
