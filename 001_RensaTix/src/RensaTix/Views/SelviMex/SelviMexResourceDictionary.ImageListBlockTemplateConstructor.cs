/*
 * Gives the nested, sealed image list block template a public parameterless constructor.
 */
using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
        private sealed partial class ImageListBlockTemplate
        {
            /// <summary>
            /// The body is empty, so construction runs no extra setup here.
            /// </summary>
            public ImageListBlockTemplate()
            {
            }
        }
    }
}
