/*
 * Empty SfContentView subtype that adds no members or behavior.
 */
using Syncfusion.Maui.Core;
namespace Syncfusion.Maui.TreeView
{
    internal sealed class GlassContentView : SfContentView
    {
        public GlassContentView()
        {
        }
    }
}
