/*
 * Content view whose layout comes from its XAML; the constructor builds it and subscribes handlers
 * to Loaded and Unloaded.
 */
namespace RensaTix.Views.SelviMexEditor;

public partial class SELVIMEXPDFBlockEditorView : ContentView
{
    public SELVIMEXPDFBlockEditorView()
    {
        // Builds the XAML controls before any event handler can run.
        InitializeComponent();
        Loaded += SELVIMEXPDFBlockEditorView_Loaded;
        Unloaded += SELVIMEXPDFBlockEditorView_Unloaded;
    }

    private void SELVIMEXPDFBlockEditorView_Unloaded(object sender, EventArgs e)
    {
    }

    private void SELVIMEXPDFBlockEditorView_Loaded(object sender, EventArgs e)
    {
    }
}
