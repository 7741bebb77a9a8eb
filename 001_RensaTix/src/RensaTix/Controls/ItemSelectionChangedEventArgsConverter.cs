using CommunityToolkit.Maui.Converters;
using Syncfusion.Maui.TreeView;
using System.Globalization;

namespace RensaTix.Controls;
/// <summary>
/// Passes the tree view's selection event args through unchanged as a command parameter; null maps
/// to null.
/// </summary>
public class ItemSelectionChangedEventArgsConverter : BaseConverterOneWay<ItemSelectionChangedEventArgs, object>
{
    public override object DefaultConvertReturnValue { get; set; } = null;

    public override object ConvertFrom(ItemSelectionChangedEventArgs value, CultureInfo culture = null)
        => value is null ? null : value;
}
