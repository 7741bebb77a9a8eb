namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of a web page block: the address, read for its title, description and cover. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXWebpageBlockEditorView : ContentView
{
    public SELVIMEXWebpageBlockEditorView()
    {
        InitializeComponent();
    }
}
