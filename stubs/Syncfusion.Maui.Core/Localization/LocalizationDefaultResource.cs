// Stand-in for the control vendor's localization accessor: the overload the PDF viewer registers its resources with.
namespace Syncfusion.Maui.Core.Localization
{
    using System.Reflection;
    using System.Runtime.CompilerServices;

    public partial class LocalizationResourceAccessor
    {
        /// <summary>Sets the calling control assembly's own resources of that base name.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeDefaultResource(string baseName)
        {
            Assembly caller = Assembly.GetCallingAssembly();
            InitializeDefaultResource(baseName, caller.GetTypes().Length > 0 ? caller.GetTypes()[0] : null);
        }
    }
}
