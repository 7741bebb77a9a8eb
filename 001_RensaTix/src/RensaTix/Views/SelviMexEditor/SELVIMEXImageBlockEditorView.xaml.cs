namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of an image block: the images being edited, caption, abstract and layout. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXImageBlockEditorView : ContentView
{
    public SELVIMEXImageBlockEditorView()
    {
        InitializeComponent();
    }
}
