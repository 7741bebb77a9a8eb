/*
 * Code-behind view whose constructor only loads its XAML-declared layout.
 */
using RensaTix.Services;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexFormatedTextEditorView : ContentView
{
	public SelviMexFormatedTextEditorView()
	{
		InitializeComponent();
	}
}
