using Microsoft.Maui.Controls;
#nullable disable

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    private sealed partial class VideoShortStoryBlockTemplate
    {
        /// <summary>
        /// Does nothing, so constructing a VideoShortStoryBlockTemplate has no side effects.
        /// </summary>
        public VideoShortStoryBlockTemplate()
        {
        }
    }
}
