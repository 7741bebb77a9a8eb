namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of a story's title section: cover image, title and abstract. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXGenericTitleBlockEditorView : ContentView
{
    public SELVIMEXGenericTitleBlockEditorView()
    {
        InitializeComponent();
    }
}
