// Stands for the data-source extension methods of the vendor's data library: the ForEach the app calls.
namespace Syncfusion.Maui.DataSource.Extensions
{
    public static partial class DataSourceExtensions
    {
        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
