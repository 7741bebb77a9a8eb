namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of an HTML text block: the HTML text. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXHTMLBlockEditorView : ContentView
{
    public SELVIMEXHTMLBlockEditorView()
    {
        InitializeComponent();
    }
}
