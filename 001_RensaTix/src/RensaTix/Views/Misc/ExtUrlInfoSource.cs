namespace RensaTix.Views.Misc;

/// <summary>
/// One row of the external URL list: its order, the how-to note, the title and the address.
/// </summary>
public class ExtUrlInfoSource
{
    public int Ordinal { get; set; }
    public string HowTo { get; set; }
    public string Title { get; set; }
    public string Url { get; set; }
}
