namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of a book chapter: its title and abstract. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXChapterBlockEditorView : ContentView
{
    public SELVIMEXChapterBlockEditorView()
    {
        InitializeComponent();
    }
}
