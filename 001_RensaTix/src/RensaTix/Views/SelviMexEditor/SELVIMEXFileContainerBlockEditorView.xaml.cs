/*
 * A MAUI content view whose constructor only builds its visual tree from the XAML markup.
 */
namespace RensaTix.Views.SelviMexEditor;
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.Services;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Graphics;

public partial class SELVIMEXFileContainerBlockEditorView : ContentView
{
    public SELVIMEXFileContainerBlockEditorView()
    {
        // Applies the XAML-defined layout; without this call the view would show no content.
        InitializeComponent();
    }
}
