

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Code-behind for the XAML dictionary; consumers merge or instantiate it to get the feed
        /// resources.
        /// </summary>
        public SelviMexResourceDictionary()
        {
            // Loads the XAML-defined resources; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
