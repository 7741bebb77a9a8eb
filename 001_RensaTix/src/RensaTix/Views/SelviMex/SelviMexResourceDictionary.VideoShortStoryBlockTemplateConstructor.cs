using Microsoft.Maui.Controls;
#nullable disable

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    private sealed partial class asx
    {
        /// <summary>
        /// Does nothing, so constructing an asx has no side effects.
        /// </summary>
        public asx()
        {
        }
    }
}
