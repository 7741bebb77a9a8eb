namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Editor of a YouTube video block: the video (searched or typed), its title, description and cover. Every field binds to the story editor's view model
/// (its BindingContext); the buttons send their parameter through NavigateCommand.
/// </summary>
public partial class SELVIMEXYoutubeBlockEditorView : ContentView
{
    public SELVIMEXYoutubeBlockEditorView()
    {
        InitializeComponent();
    }
}
