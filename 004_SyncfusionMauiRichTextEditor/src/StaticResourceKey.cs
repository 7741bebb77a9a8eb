namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Theme keys the editor's popups read by name.
    /// </summary>
    internal enum StaticResourceKey
    {
        SfRichTextEditorGlassBackground,
        SfRichTextToolbarTableContextTextColor,
        SfRichTextToolbarTableContextIconColor,
        SfRichTextToolbarTableCellHighlightColor,
    }
}
