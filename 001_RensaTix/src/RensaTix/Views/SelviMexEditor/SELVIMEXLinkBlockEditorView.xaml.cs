/*
 * Code-behind for a XAML content view whose constructor builds the markup-defined controls.
 */
namespace RensaTix.Views.SelviMexEditor;

public partial class SELVIMEXLinkBlockEditorView : ContentView
{
	public SELVIMEXLinkBlockEditorView()
	{
		InitializeComponent();
	}
}
