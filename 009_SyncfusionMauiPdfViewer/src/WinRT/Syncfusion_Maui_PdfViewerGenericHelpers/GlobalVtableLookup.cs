/*
 * A module initializer registers two type lookups with the WinRT ComWrappers support. One maps a
 * .NET type to the COM interface entries (IID plus vtable) it exposes, and the other maps it to
 * the runtime class name reported for it. Both lookups match Type.ToString() against fixed full
 * names and return null for any other type. The types grouped in one lookup line up with the
 * groups in the other, so a type added to one table needs its matching entry in the other.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static System.Linq.Enumerable;

namespace WinRT.Syncfusion_Maui_PdfViewerGenericHelpers;

static class GlobalVtableLookup
{
    /// <summary>
    /// Runs once when the module loads, before other code in it, so both lookups are registered
    /// before any listed type is handed across.
    /// </summary>
    [ModuleInitializer]
    internal static void InitializeGlobalVtableLookup()
    {
        ComWrappersSupport.RegisterTypeComInterfaceEntriesLookup(LookupVtableEntries);
        ComWrappersSupport.RegisterTypeRuntimeClassNameLookup(LookupRuntimeClassName);
    }

    private static ComWrappers.ComInterfaceEntry[]? LookupVtableEntries(global::System.Type type)
    {
        // ToString gives the full name, and for generics it includes the bracketed type argument,
        // as in ReadOnlyCollection`1[Microsoft.Maui.IView]; the same collection over another
        // element type matches no branch.
        string name = type.ToString();

        if (name == "Microsoft.Maui.Controls.HorizontalStackLayout" ||
            name == "Syncfusion.Maui.Core.Annotations.InteractiveGraphicsView" ||
            name == "Microsoft.Maui.Controls.Grid" ||
            name == "Microsoft.Maui.Controls.VerticalStackLayout" ||
            name == "Microsoft.Maui.Controls.StackLayout" ||
            name == "Syncfusion.Maui.Core.SfTextInputLayout" ||
            name == "Syncfusion.Maui.Core.Annotations.InkDrawableView")
        {
            // These view and layout types expose INotifyPropertyChanged first and IEnumerable
            // second.
            return
            [
                new() { IID = ABI.System.ComponentModel.INotifyPropertyChangedMethods.IID, Vtable = ABI.System.ComponentModel.INotifyPropertyChangedMethods.AbiToProjectionVftablePtr },
                new() { IID = ABI.System.Collections.IEnumerableMethods.IID, Vtable = ABI.System.Collections.IEnumerableMethods.AbiToProjectionVftablePtr },
            ];
        }

        if (name == "System.Collections.Specialized.SingleItemReadOnlyList" ||
            name == "System.Collections.Specialized.ReadOnlyList" ||
            name == "System.Collections.ObjectModel.ReadOnlyCollection`1[Microsoft.Maui.IView]")
        {
            // The read-only list types expose IList plus IEnumerable; their runtime class name is
            // IBindableVector.
            return
            [
                new() { IID = ABI.System.Collections.IListMethods.IID, Vtable = ABI.System.Collections.IListMethods.AbiToProjectionVftablePtr },
                new() { IID = ABI.System.Collections.IEnumerableMethods.IID, Vtable = ABI.System.Collections.IEnumerableMethods.AbiToProjectionVftablePtr },
            ];
        }

        if (name == "Syncfusion.Maui.Core.Annotations.InkEraserView" ||
            name == "Syncfusion.Maui.TabView.SfTabView" ||
            name == "Microsoft.Maui.Controls.Border" ||
            name == "Microsoft.Maui.Controls.SolidColorBrush" ||
            name == "Microsoft.Maui.Controls.LinearGradientBrush")
        {
            // These types expose only INotifyPropertyChanged.
            return
            [
                new() { IID = ABI.System.ComponentModel.INotifyPropertyChangedMethods.IID, Vtable = ABI.System.ComponentModel.INotifyPropertyChangedMethods.AbiToProjectionVftablePtr },
            ];
        }

        if (name == "System.IO.MemoryStream" ||
            name == "System.IO.Stream")
        {
            // Both stream types expose IDisposable, reported under the name IClosable.
            return
            [
                new() { IID = ABI.System.IDisposableMethods.IID, Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr },
            ];
        }

        if (name == "Microsoft.Maui.Controls.Command")
        {
            return
            [
                new() { IID = ABI.System.Windows.Input.ICommandMethods.IID, Vtable = ABI.System.Windows.Input.ICommandMethods.AbiToProjectionVftablePtr },
            ];
        }

        // An unlisted type yields no interface entries from this lookup.
        return null;
    }

    private static string? LookupRuntimeClassName(global::System.Type type)
    {
        string name = type.ToString();

        // This group combines the first and third groups of the vtable lookup, since both begin
        // with INotifyPropertyChanged.
        if (name == "Microsoft.Maui.Controls.HorizontalStackLayout" ||
            name == "Syncfusion.Maui.Core.Annotations.InteractiveGraphicsView" ||
            name == "Syncfusion.Maui.Core.Annotations.InkEraserView" ||
            name == "Microsoft.Maui.Controls.Grid" ||
            name == "Syncfusion.Maui.TabView.SfTabView" ||
            name == "Microsoft.Maui.Controls.VerticalStackLayout" ||
            name == "Microsoft.Maui.Controls.StackLayout" ||
            name == "Microsoft.Maui.Controls.Border" ||
            name == "Syncfusion.Maui.Core.SfTextInputLayout" ||
            name == "Microsoft.Maui.Controls.SolidColorBrush" ||
            name == "Microsoft.Maui.Controls.LinearGradientBrush" ||
            name == "Syncfusion.Maui.Core.Annotations.InkDrawableView")
        {
            return "Microsoft.UI.Xaml.Data.INotifyPropertyChanged";
        }

        if (name == "System.Collections.Specialized.SingleItemReadOnlyList" ||
            name == "System.Collections.Specialized.ReadOnlyList" ||
            name == "System.Collections.ObjectModel.ReadOnlyCollection`1[Microsoft.Maui.IView]")
        {
            return "Microsoft.UI.Xaml.Interop.IBindableVector";
        }

        if (name == "System.IO.MemoryStream" ||
            name == "System.IO.Stream")
        {
            return "Windows.Foundation.IClosable";
        }

        if (name == "Microsoft.Maui.Controls.Command")
        {
            return "Microsoft.UI.Xaml.Input.ICommand";
        }

        // An unlisted type yields no runtime class name from this lookup.
        return null;
    }
}
