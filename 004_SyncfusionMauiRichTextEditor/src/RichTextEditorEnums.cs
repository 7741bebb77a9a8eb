namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Identifies the items that can be shown in the toolbar of the <see cref="SfRichTextEditor"/>.
    /// </summary>
    public enum RichTextToolbarOptions
    {
        Bold,
        Italic,
        Underline,
        Strikethrough,
        SubScript,
        SuperScript,
        FontFamily,
        FontSize,
        TextColor,
        HighlightColor,
        ParagraphFormat,
        Alignment,
        IncreaseIndent,
        DecreaseIndent,
        BulletList,
        NumberList,
        Hyperlink,
        Image,
        Table,
        CodeBlock,
        Undo,
        Redo,
        Separator,
    }

    /// <summary>
    /// The kind of an editing action kept in the undo history; the page reports it by name.
    /// </summary>
    internal enum ActionType
    {
        TextInsert,
        TextDelete,
        FormatChange,
        ContentReplace,
        PasteOperation,
        MediaInsert,
        MediaDelete,
        TableOperation,
        LinkOperation,
    }

    /// <summary>
    /// Where the toolbar is placed relative to the editing area.
    /// </summary>
    public enum RichTextEditorToolbarPosition
    {
        Top,
        Bottom,
    }

    /// <summary>
    /// The element the Enter key starts; sent to the page by its lower-case name.
    /// </summary>
    internal enum RichTextEditorEnterKeyBehavior
    {
        P,
        Div,
        BR,
    }

    /// <summary>
    /// The paragraph formats the editor can apply.
    /// </summary>
    public enum RichTextEditorParagraphFormat
    {
        Paragraph,
        Heading1,
        Heading2,
        Heading3,
        Heading4,
    }

    /// <summary>
    /// The horizontal alignment of a paragraph.
    /// </summary>
    public enum SfTextAlignment
    {
        Left,
        Center,
        Right,
        Justify,
    }

    /// <summary>
    /// The change made to a table.
    /// </summary>
    public enum TableChangedAction
    {
        Inserted,
        Deleted,
        RowInserted,
        RowDeleted,
        ColumnInserted,
        ColumnDeleted,
    }
}
