namespace DravaRen.Helpers;

/// <summary>
/// A newly drawn indexing code and its two-digit class code.
/// </summary>
public class ObroLixCodeJsonData
{
    public string ObroLixCode { get; set; }
    public string ClassCode { get; set; }
}
