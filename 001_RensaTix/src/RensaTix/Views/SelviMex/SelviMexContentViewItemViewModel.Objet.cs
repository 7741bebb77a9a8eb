namespace RensaTix.Views.SelviMex
{
    // The objet link a feed post carries (set by the social feed, read by the report page).
    public partial class SelviMexContentViewItemViewModel
    {
        public string? ObjetGuid { get; set; }

        public string? ObjetItemGuid { get; set; }

        public string? ObjetLinkGuid { get; set; }

        public string? ObjetLinkItemGuid { get; set; }
    }
}
