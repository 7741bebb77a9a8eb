namespace DravaRen.Data;

/// <summary>
/// The DataItem factory and accessors under the name the view models use; the methods are those
/// of DravaRen.Helpers.AXIUIUtility (NewDataItem, GetDataItemStringValue ...).
/// </summary>
public partial class DataItemUtility : DravaRen.Helpers.AXIUIUtility
{
}
