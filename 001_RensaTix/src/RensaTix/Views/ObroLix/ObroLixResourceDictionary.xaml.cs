namespace RensaTix.Views.ObroLix {
    public partial class ObroLixResourceDictionary : ResourceDictionary {
        #region Constructeur
        /// <summary>
        /// Code-behind for a XAML resource dictionary shared by object screens.
        /// </summary>
        public ObroLixResourceDictionary() {
            // Loads the XAML resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
        #endregion
    } 
}
