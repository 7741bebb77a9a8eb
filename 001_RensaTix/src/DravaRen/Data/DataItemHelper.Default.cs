namespace DravaRen.Data;

public partial class DataItemHelper
{
    /// <summary>A new unnamed item with a fresh guid; callers name it after.</summary>
    public static DataItem BuildDefaultDataItem()
    {
        return BuildDefaultDataItem(Guid.NewGuid().ToString().ToUpper(), string.Empty);
    }
}
