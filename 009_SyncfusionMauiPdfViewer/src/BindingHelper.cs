namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Builds bindings from a property path, with the getter naming the same property for readers of the code.
    /// </summary>
    internal static class BindingHelper
    {
        internal static BindingBase CreateBinding<TSource, TProperty>(
            string path,
            Func<TSource, TProperty> getter,
            Action<TSource, TProperty>? setter = null,
            BindingMode mode = BindingMode.Default,
            IValueConverter? converter = null,
            object? converterParameter = null,
            object? source = null,
            object? fallbackValue = null)
        {
            return new Binding(path, mode, converter, converterParameter, source: source) { FallbackValue = fallbackValue };
        }
    }
}
