namespace RensaTix.Services;

/// <summary>
/// A generated image and what it was made from.
/// </summary>
public class AIImageResult
{
    public byte[] ImageBytes { get; set; }
    public string RevisedPrompt { get; set; }
    public string Size { get; set; }
    public string Quality { get; set; }
}
