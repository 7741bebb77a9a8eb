namespace RensaTix.Views.SelviMex;

/// <summary>An image of an image-list block: how it is fitted, its caption and its description.</summary>
public partial class SImageDetailsViewItem : IDisposable
{
    public Aspect ImageAspect { get; set; } = Aspect.AspectFill;
    public string CaptionText { get; set; }
    public string AbstractText { get; set; }

    /// <summary>Lets the image go.</summary>
    public void Dispose()
    {
        PhotoImage = null;
    }
}
