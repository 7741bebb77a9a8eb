namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// A web view that hosts the editor page.
    /// </summary>
    internal interface IWebEditorView
    {
        /// <summary>Gets the view hosting the page.</summary>
        View PlatformView { get; }

        /// <summary>Loads the editor page into the view.</summary>
        Task LoadHtmlFileAsync();
    }
}
