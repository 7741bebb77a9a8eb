/*
 * Builds the desktop squiggly annotation edit toolbar from the shared annotation toolbar, then
 * changes which items are visible: the squiggly button replaces the text markup button, and the
 * color picker and its separator are shown.
 */
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.VisualBasic;
using Syncfusion.Maui.Toolbar;
using Color = Microsoft.Maui.Graphics.Color;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class SquigglyAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
    {
        public SquigglyAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "SquigglyAnnotationEditToolbar")
        {
            // The swap happens only when both buttons exist, so one is never hidden without the
            // other being shown.
            if (TextMarkupButton != null && SquigglyButton != null)
            {
                TextMarkupButton.IsVisible = false;
                SquigglyButton.IsVisible = true;
            }

            // Ensure separator is visible for color picker
            View? separator = ScrollableToolbar?.Items?
                .OfType<SfToolbarItem>()
                .FirstOrDefault(i => i.Name == "ColorPickerSeparator")
                ?.View;
            if (separator != null)
            {
                separator.IsVisible = true;
            }

            if (ColorPickerButton != null)
            {
                ColorPickerButton.IsVisible = true;
            }
        }
    }
}
