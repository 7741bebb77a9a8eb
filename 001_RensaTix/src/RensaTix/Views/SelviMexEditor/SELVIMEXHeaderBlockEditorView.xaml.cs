namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of a heading block: its text and format. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXHeaderBlockEditorView : ContentView
{
    public SELVIMEXHeaderBlockEditorView()
    {
        InitializeComponent();
    }
}
