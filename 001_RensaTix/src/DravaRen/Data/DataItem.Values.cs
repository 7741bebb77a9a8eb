using System.Globalization;

namespace DravaRen.Data;

public partial class DataItem
{
    /// <summary>The property read as a whole number; missing or unparsable text gives dvalue.</summary>
    public int GetInt(string key, int dvalue = 0) => DataItemHelper.GetInt(this, key, dvalue);

    /// <summary>
    /// The property read as a number, in the current culture that ToString() wrote it in; missing or
    /// unparsable text gives dvalue.
    /// </summary>
    public double GetDouble(string key, double dvalue = 0)
        => double.TryParse(GetString(key), NumberStyles.Float, CultureInfo.CurrentCulture, out var value) ? value : dvalue;
}
