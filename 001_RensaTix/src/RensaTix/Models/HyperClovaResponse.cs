/*
 * Plain classes that System.Text.Json fills from a JSON reply. The top level holds a status (a
 * code and a message) and a result. The result carries the reply message (role and content), a
 * finish reason, created and seed values, and token usage.
 */
using System.Text.Json.Serialization;

namespace RensaTix.Models;


public class HyperClovaResponse
{
    /// <summary>
    /// JsonPropertyName fixes the camel-case JSON key, so renaming a C# property does not change
    /// which key is read.
    /// </summary>
    [JsonPropertyName("status")]
    public Status Status { get; set; }

    [JsonPropertyName("result")]
    public Result Result { get; set; }
}

public class Status
{
    [JsonPropertyName("code")]
    public string Code { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; }
}

public class Result
{
    [JsonPropertyName("message")]
    public Message Message { get; set; }

    [JsonPropertyName("finishReason")]
    public string FinishReason { get; set; }

    [JsonPropertyName("created")]
    public long Created { get; set; }

    [JsonPropertyName("seed")]
    public long Seed { get; set; }

    [JsonPropertyName("usage")]
    public Usage Usage { get; set; }
}

public class Message
{
    [JsonPropertyName("role")]
    public string Role { get; set; }

    [JsonPropertyName("content")]
    public string Content { get; set; }
}

public class Usage
{
    /// <summary>
    /// Token counts are ints, so a JSON number outside the int range makes deserialization throw.
    /// </summary>
    [JsonPropertyName("promptTokens")]
    public int PromptTokens { get; set; }

    [JsonPropertyName("completionTokens")]
    public int CompletionTokens { get; set; }

    [JsonPropertyName("totalTokens")]
    public int TotalTokens { get; set; }
}
