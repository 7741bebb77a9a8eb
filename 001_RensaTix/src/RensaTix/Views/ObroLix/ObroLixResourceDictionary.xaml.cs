namespace RensaTix.Views.ObroLix {
    public partial class ObroLixResourceDictionary : ResourceDictionary {
        #region Constructeur
        /// <summary>
        /// Code-behind for a XAML resource dictionary shared by object screens.
        /// </summary>
        public ObroLixResourceDictionary() {
            // Loads the XAML resources; without this call the dictionary stays empty.
            InitializeComponent();

            // The chat item and index entry templates are generated loaders, not XAML.
            var chatViewTemplate = new DataTemplate(this.LoadChatViewTemplate);
            this.Add("ObroLixChatViewTemplate", chatViewTemplate);
            var indexingTemplate = new DataTemplate(this.LoadIndexingTemplate);
            this.Add("ObroLixIndexingTemplate", indexingTemplate);
        }
        #endregion

        /// <summary>
        /// One message of an objet's chat (ObroLixChatViewModel).
        /// </summary>
        private object LoadChatViewTemplate() => new ObjetChatItemTemplate { root = this }.LoadDataTemplate();

        /// <summary>
        /// One entry of an objet's index (ObroLixIndexingViewModel).
        /// </summary>
        private object LoadIndexingTemplate() => new IndexingItemTemplate { root = this }.LoadDataTemplate();
    } 
}
