namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of a collection section: cover, title, abstract, editing mode, view mode and layout. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXCollectionBlockEditorView : ContentView
{
    public SELVIMEXCollectionBlockEditorView()
    {
        InitializeComponent();
    }
}
