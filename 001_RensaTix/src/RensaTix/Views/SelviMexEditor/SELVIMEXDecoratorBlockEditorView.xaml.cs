namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of a decorator block (a line with a text): the text, the line's width and the text format. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXDecoratorBlockEditorView : ContentView
{
    public SELVIMEXDecoratorBlockEditorView()
    {
        InitializeComponent();
    }
}
