/*
 * Declares a private sealed helper type nested in the page, with an empty parameterless
 * constructor.
 */
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Syncfusion.Maui.Buttons;

namespace RensaTix;

public partial class ObroLixSocialFeedManager : ContentPage
{
    private sealed partial class FeedHelper
    {
        public FeedHelper() { }
    }
}
