using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// XAML creates this dictionary through its public parameterless constructor, for example
        /// when merging it into another dictionary.
        /// </summary>
        public SelviMexResourceDictionary()
        {
        }
    }
}
