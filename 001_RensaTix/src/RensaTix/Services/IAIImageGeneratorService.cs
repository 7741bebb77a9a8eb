namespace RensaTix.Services
{
    /// <summary>
    /// Size and quality are plain strings, so their format, like the "1024x1024" default, is not
    /// checked by the compiler.
    /// </summary>
    public interface IAIImageGeneratorService
    {
        /// <summary>
        /// Generates an image using AI based on the provided prompt.
        /// Returns the image as a byte array along with metadata.
        /// </summary>
        /// <param name="prompt">The prompt describing the image to generate</param>
        /// <param name="size">Image size (default: 1024x1024)</param>
        /// <param name="quality">Image quality (default: standard)</param>
        /// <returns>AIImageResult containing image bytes and metadata</returns>
        Task<AIImageResult> GenerateImageAsync(string prompt, string size = "1024x1024", string quality = "standard");
    }
}
