namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of a video block: the video file (picked or recorded), caption, abstract, autoplay and layout. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXVideoBlockEditorView : ContentView
{
    public SELVIMEXVideoBlockEditorView()
    {
        InitializeComponent();
    }
}
