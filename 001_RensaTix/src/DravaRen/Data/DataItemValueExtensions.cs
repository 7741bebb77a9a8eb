using DravaRen.Helpers;

namespace DravaRen.Data;

/// <summary>
/// A data item's property values read in the item's own form (item.GetDataItemStringValue(...)),
/// as AXIUIUtility reads them.
/// </summary>
public static class DataItemValueExtensions
{
    public static string GetDataItemStringValue(this DataItem data, string propoerty)
        => AXIUIUtility.GetDataItemStringValue(data, propoerty);

    public static Color GetDataItemColorValue(this DataItem data, string propoerty, Color dvalue)
        => AXIUIUtility.GetDataItemColorValue(data, propoerty, dvalue);

    public static int GetDataItemIntValue(this DataItem data, string propoerty, int dvalue)
        => AXIUIUtility.GetDataItemIntValue(data, propoerty, dvalue);
}
