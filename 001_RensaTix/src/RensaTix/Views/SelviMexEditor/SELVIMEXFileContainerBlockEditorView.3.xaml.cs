namespace RensaTix.Views.SelviMexEditor;

using Microsoft.Maui.Controls;

public partial class SELVIMEXFileContainerBlockEditorView : ContentView
{
//    public SELVIMEXFileContainerBlockEditorView()
//    {
//        // Loads the XAML layout; named controls stay null until this runs.
//        InitializeComponent();
//    }

}
