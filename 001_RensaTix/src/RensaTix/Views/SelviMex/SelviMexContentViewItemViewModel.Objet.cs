namespace RensaTix.Views.SelviMex
{
    /// <summary>
    /// The objet a social feed item was posted from: the objet, its item, the feed link row and the
    /// link's item (set by the social feed when it builds the item; sent with a report).
    /// </summary>
    public partial class SelviMexContentViewItemViewModel
    {
        public string ObjetGuid { get; set; }
        public string ObjetItemGuid { get; set; }
        public string ObjetLinkGuid { get; set; }
        public string ObjetLinkItemGuid { get; set; }
    }
}
