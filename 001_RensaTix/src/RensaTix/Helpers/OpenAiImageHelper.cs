using System.Net.Http.Json;
using System.Text.Json;
using RensaTix.Services;

namespace RensaTix.Helpers;

/// <summary>
/// Image generation through the image service at the endpoint MauiProgram gives: the prompt is posted
/// to "images/generations" and the first image of the answer (base64) is returned with its prompt.
/// </summary>
public class OpenAiImageHelper : IAIImageGeneratorService
{
    private readonly HttpClient _httpClient;

    public OpenAiImageHelper(HttpClient httpClient, string endpoint)
    {
        _httpClient = httpClient;
        _httpClient.BaseAddress = new Uri(endpoint);
    }

    public async Task<AIImageResult> GenerateImageAsync(string prompt, string size = "1024x1024", string quality = "standard")
    {
        using var response = await _httpClient.PostAsJsonAsync("images/generations",
            new { prompt, size, quality, n = 1, response_format = "b64_json" });
        response.EnsureSuccessStatusCode();
        using var doc = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        var image = doc.RootElement.GetProperty("data")[0];
        return new AIImageResult
        {
            ImageBytes = Convert.FromBase64String(image.GetProperty("b64_json").GetString() ?? string.Empty),
            RevisedPrompt = image.TryGetProperty("revised_prompt", out var revised) ? revised.GetString() : prompt,
            Size = size,
            Quality = quality
        };
    }
}
