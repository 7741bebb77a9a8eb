namespace DravaRen.Helpers;

/// <summary>
/// The platform's metadata categories (e.g. "ObroLixClass"): each category's keyed entries with the
/// names shown for them.
/// </summary>
public partial class GlobalParameters
{
    public Dictionary<string, List<MetaDataCategoryItem>> PELTAVIAMetaDataCategoryItems { get; } = new()
    {
        ["ObroLixClass"] = new List<MetaDataCategoryItem>(),
    };
}

/// <summary>One metadata entry: its key and the name shown for it.</summary>
public class MetaDataCategoryItem
{
    public string Key { get; set; }
    public string Value { get; set; }
}
