namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// The label used for the editor's toolbar and menu icons and texts.
    /// </summary>
    internal class LabelAdv : Label
    {
    }
}
