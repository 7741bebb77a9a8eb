// Stands in for the vendor's DataSource extension helpers (the namespace the app imports).
namespace Syncfusion.Maui.DataSource.Extensions
{
    public static partial class DataSourceExtensions
    {
    }
}
