/*
 * A MAUI content page whose constructor only builds its visual tree from XAML, with no state or
 * logic of its own.
 */
using RensaTix.Helpers;
using RensaTix.Models;
using HtmlAgilityPack;
using Microsoft.Maui.Layouts;
using System.Diagnostics.Contracts;
using System.Timers;
using System.Reflection.PortableExecutable;
using RensaTix.Services;
using System.Dynamic;
using Microsoft.Maui.Controls.Shapes;
using CommunityToolkit.Maui.Converters;


namespace RensaTix.Views.SelviMex.Viewer;

public partial class TextViewPage : ContentPage
{
	public TextViewPage()
	{
		// Builds the controls declared in the page's XAML; named elements stay null until this
		// runs.
		InitializeComponent();
	}
}
