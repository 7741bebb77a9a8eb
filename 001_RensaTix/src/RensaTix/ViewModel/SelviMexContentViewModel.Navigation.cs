namespace RensaTix.ViewModel
{
    public partial class SelviMexContentViewModel
    {
        /// <summary>
        /// A visited place of the back/forward ring: the Guid of the item's stored data and when it
        /// was visited.
        /// </summary>
        public partial class SelviMexNavigationData
        {
            public string Data { get; set; }
            public DateTimeOffset DateTimeData { get; set; }
        }
    }
}
