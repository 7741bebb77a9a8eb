namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Generated InitializeComponent loads this dictionary's XAML-defined resources.
        /// </summary>
        public SelviMexResourceDictionary()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
