using DravaRen.Data;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// What the story page reads from any of its item rows: whether the row is selected and the
    /// data item it shows.
    /// </summary>
    public interface SelviMexContentCommonViewModel
    {
        bool IsItemSelected { get; }
        DataItem RefDataItem { get; }
    }
}

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexContentViewItemViewModel : RensaTix.ViewModel.SelviMexContentCommonViewModel
    {
        /// <summary>
        /// One property as a JSON member ("key": value), the value in the app's JSON format.
        /// </summary>
        public static string ExtractJsonNode(DataItemProperty property)
        {
            return Newtonsoft.Json.JsonConvert.ToString(property.Key) + ": " + JSONDataController.GetJSONStringFromData(property.Value);
        }
    }
}
