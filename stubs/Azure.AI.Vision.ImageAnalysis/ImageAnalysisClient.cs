// Stand-in for the Azure.AI.Vision.ImageAnalysis package (an OCR service: plain stand-in; with no service reachable, the analysis reads no text).
namespace Azure.AI.Vision.ImageAnalysis;

[Flags]
public enum VisualFeatures
{
    None = 0,
    Tags = 1,
    Caption = 2,
    DenseCaptions = 4,
    Objects = 8,
    Read = 16,
    SmartCrops = 32,
    People = 64
}

public partial class ImageAnalysisClient
{
    public ImageAnalysisClient(Uri endpoint, AzureKeyCredential credential)
    {
        Endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
        ArgumentNullException.ThrowIfNull(credential);
    }

    public Uri Endpoint { get; }

    public virtual Response<ImageAnalysisResult> Analyze(BinaryData imageData, VisualFeatures visualFeatures, ImageAnalysisOptions options = default, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(imageData);
        cancellationToken.ThrowIfCancellationRequested();
        // No request is sent: every call gives a read result with no blocks, whatever the features
        // and options. The real client sends the image to the service endpoint and returns the
        // text it finds.
        return Response.FromValue(new ImageAnalysisResult(new ReadResult(new List<DetectedTextBlock>())), null);
    }

    public virtual Task<Response<ImageAnalysisResult>> AnalyzeAsync(BinaryData imageData, VisualFeatures visualFeatures, ImageAnalysisOptions options = default, CancellationToken cancellationToken = default)
        => Task.FromResult(Analyze(imageData, visualFeatures, options, cancellationToken));
}

public partial struct ImageAnalysisOptions
{
    public string Language { get; set; }
}

public partial class ImageAnalysisResult
{
    internal ImageAnalysisResult(ReadResult read) => Read = read;
    public ReadResult Read { get; }
}

public partial class ReadResult
{
    internal ReadResult(IReadOnlyList<DetectedTextBlock> blocks) => Blocks = blocks;
    public IReadOnlyList<DetectedTextBlock> Blocks { get; }
}

public partial class DetectedTextBlock
{
    internal DetectedTextBlock(IReadOnlyList<DetectedTextLine> lines) => Lines = lines;
    public IReadOnlyList<DetectedTextLine> Lines { get; }
}

public partial class DetectedTextLine
{
    internal DetectedTextLine(string text, IReadOnlyList<DetectedTextWord> words)
    {
        Text = text;
        Words = words;
    }
    public string Text { get; }
    public IReadOnlyList<DetectedTextWord> Words { get; }
}

public partial class DetectedTextWord
{
    internal DetectedTextWord(string text) => Text = text;
    public string Text { get; }
}
