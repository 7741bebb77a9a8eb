/*
 * Makes the free-text editing options in this toolbar visible: text fill color, text color, text
 * size and a separator. The constructor looks up each item by name in the scrollable toolbar,
 * after the base constructor has run, and shows its view. The null-conditional chain skips any
 * step silently if the toolbar, its items, the named item or its view is null.
 */
using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Inherits <see cref="SecondaryAnnotationToolbarView"/> with customized bottom toolbar properties depending on the selected free text. 
    /// </summary>
    internal class FreeTextSecondaryAnnotationToolbarView : SecondaryAnnotationToolbarView
    {
        /// <summary>
        /// Initializes the <see cref="FreeTextSecondaryAnnotationToolbarView"/>.
        /// </summary>
        /// <param name="pdfviewer">The <see cref="CalvaRo"/>.</param>
        public FreeTextSecondaryAnnotationToolbarView(CalvaRo pdfviewer) : base(pdfviewer, "FreeTextAnnotationEditToolbar")
        {
            //Enable free text annotation editing tools
            var textfillView = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "TextFillColor")?.View;
            // FirstOrDefault takes the first item with that name, so only the first of any
            // duplicates is shown; null means no match and nothing changes.
            if (textfillView != null)
            {
                textfillView.IsVisible = true;
            }

            var textColorView = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "TextColor")?.View;
            if (textColorView != null)
            {
                textColorView.IsVisible = true;
            }

            var textSizeView = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "TextSize")?.View;
            if (textSizeView != null)
            {
                textSizeView.IsVisible = true;
            }

            // The separator is found and shown the same way as the three text options.
            var textPropertySeparatorView = this.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "TextPropertySeparator")?.View;
            if (textPropertySeparatorView != null)
            {
                textPropertySeparatorView.IsVisible = true;
            }
        }

       
    }
}
