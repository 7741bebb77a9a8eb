using DravaRen.Data;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// Turns stored story data into the form the story page shows.
    /// </summary>
    public static class Mapper
    {
        /// <summary>
        /// The book's root as the page's content: the data item built from the book's rows, with
        /// its property and item lists present (empty when the rows had none).
        /// </summary>
        public static DataItem BuildSelviMexContentVM(DataItem data)
        {
            if (data == null)
            {
                return null;
            }
            data.Properties ??= new Properties();
            data.Items ??= new List<DataItem>();
            return data;
        }
    }
}
