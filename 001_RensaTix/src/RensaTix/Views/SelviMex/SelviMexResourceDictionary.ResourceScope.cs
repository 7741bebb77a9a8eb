/*
 * Gives the nested ResourceEntry class, inside ResourceScope within a MAUI resource dictionary, a
 * public parameterless constructor.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    private sealed partial class ResourceScope
    {
        internal sealed partial class ResourceEntry
        {
            /// <summary>
            /// The body is empty, so constructing an entry does no setup of its own.
            /// </summary>
            public ResourceEntry()
            {
            }
        }
    }
}
