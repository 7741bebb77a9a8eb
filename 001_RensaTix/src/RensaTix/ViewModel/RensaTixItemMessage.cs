namespace RensaTix.ViewModel
{
    /// <summary>
    /// A message about one chat item (remove, scroll to, upload complete ...), carrying the item view model.
    /// </summary>
    public class RensaTixItemMessage
    {
        public string? Command { get; set; }
        public string? CommandParam { get; set; }
        public object? Data { get; set; }
    }
}
