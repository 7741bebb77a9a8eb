/*
 * Registers two lookups with WinRT ComWrappersSupport when the module loads. Given a managed type,
 * matched by its name string, they return COM interface entries and a runtime class name. Three
 * ScrollAxis types receive the IDisposable vtable and the name "Windows.Foundation.IClosable".
 * ScrollInfo and Brush receive INotifyPropertyChanged under its Microsoft.UI.Xaml.Data name, and
 * every other type gets null from both lookups.
 */
using System;
using System.Runtime.CompilerServices;

namespace WinRT.Syncfusion_Maui_TreeViewGenericHelpers
{
    internal static class GlobalVtableLookup
    {
#nullable enable
        /// <summary>
        /// As a module initializer, this method runs automatically when the module is loaded, so no
        /// caller has to invoke it.
        /// </summary>
        [ModuleInitializer]
        internal static void InitializeGlobalVtableLookup()
        {
            global::WinRT.ComWrappersSupport.RegisterTypeComInterfaceEntriesLookup(new global::System.Func<global::System.Type, global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]?>(LookupVtableEntries));
            global::WinRT.ComWrappersSupport.RegisterTypeRuntimeClassNameLookup(new global::System.Func<global::System.Type, string?>(LookupRuntimeClassName));
        }
        private static global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]? LookupVtableEntries(global::System.Type type)
        {
            // Type.ToString gives the namespace-qualified name for these non-generic types, so a
            // renamed or moved type would no longer match.
            var type_name = type.ToString();
            if (type_name == "Syncfusion.Maui.GridCommon.ScrollAxis.LineSizeCollection" || type_name == "Syncfusion.Maui.GridCommon.ScrollAxis.LineScrollAxis" || type_name == "Syncfusion.Maui.GridCommon.ScrollAxis.PixelScrollAxis")
            {
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]{
        new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry{IID = ABI.System.IDisposableMethods.IID, Vtable = ABI.System.IDisposableMethods.AbiToProjectionVftablePtr},
        };
            }
            if (type_name == "Syncfusion.Maui.GridCommon.ScrollAxis.ScrollInfo" || type_name == "Microsoft.Maui.Controls.Brush")
            {
                return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry[]{
        new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry{IID = global::ABI.System.ComponentModel.INotifyPropertyChangedMethods.IID, Vtable = global::ABI.System.ComponentModel.INotifyPropertyChangedMethods.AbiToProjectionVftablePtr},
        };
            }
            // Null tells ComWrappersSupport that no entries are registered here for the type.
            return null;
        }
        private static string? LookupRuntimeClassName(global::System.Type type)
        {
            var type_name = type.ToString();
            // These type groups mirror those in LookupVtableEntries; keep the two lists in step so
            // each type's class name matches the interface it is given.
            if (type_name == "Syncfusion.Maui.GridCommon.ScrollAxis.LineSizeCollection" || type_name == "Syncfusion.Maui.GridCommon.ScrollAxis.LineScrollAxis" || type_name == "Syncfusion.Maui.GridCommon.ScrollAxis.PixelScrollAxis")
            {
                return "Windows.Foundation.IClosable";
            }
            if (type_name == "Syncfusion.Maui.GridCommon.ScrollAxis.ScrollInfo" || type_name == "Microsoft.Maui.Controls.Brush")
            {
                return "Microsoft.UI.Xaml.Data.INotifyPropertyChanged";
            }
            return null;
        }
    }
}
