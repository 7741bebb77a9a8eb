using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMexEditor;

/// <summary>
/// Loads XAML-based editing UI for displaying and editing SelviMex text blocks.
/// </summary>
public partial class SELVIMEXTextBlockEditorView : ContentView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SELVIMEXTextBlockEditorView"/> class.
    /// </summary>
    public SELVIMEXTextBlockEditorView()
    {
        // Builds the XAML tree; the inner editor's context binds to CurrentFormattedText, so it
        // follows this view's BindingContext.
        InitializeComponent();
    }
}
