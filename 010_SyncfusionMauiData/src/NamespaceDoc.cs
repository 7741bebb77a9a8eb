/*
 * Holds only an empty internal class that declares no members.
 */
namespace Syncfusion.Maui.Data
{
    internal class NamespaceDoc
    {
    }
}
