/*
 * Content view whose layout comes from its paired XAML markup.
 */
using Syncfusion.Maui.Core;
using RensaTix.Controls;

namespace RensaTix.Views.Common;

public partial class CommonWebUrlEditView : ContentView
{
	public CommonWebUrlEditView()
	{
		// Builds the XAML elements; named controls stay null until this runs.
		InitializeComponent();
	}
}
