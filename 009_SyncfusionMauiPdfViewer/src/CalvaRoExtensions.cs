namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Contains the Extension methods related to the <see cref="CalvaRo"/> control.
    /// </summary>
    internal static class CalvaRoExtensions
    {
        /// <summary>
        /// Sets the accessibility related to CalvaRo.
        /// </summary>
        /// <param name="element">An object of a view.</param>
        /// <param name="description">Text of CalvaRo.</param>
        /// <param name="hint">Hint text for CalvaRo description.</param>
        /// <param name="heading">Heading set for CalvaRo.</param>
        /// <returns>The internalized View content.</returns>
        internal static Microsoft.Maui.Controls.View SetAccessibility(this Microsoft.Maui.Controls.View element, string description = "", string hint = "", Microsoft.Maui.SemanticHeadingLevel heading = Microsoft.Maui.SemanticHeadingLevel.None)
        {
            // An explicit description wins; only when it is empty does a text control's own Text
            // become the screen-reader description.
            if (!string.IsNullOrEmpty(description))
            {
                Microsoft.Maui.Controls.SemanticProperties.SetDescription(element, description);
            }
            else
            {
                if (element is Microsoft.Maui.IText textControlText)
                {
                    Microsoft.Maui.Controls.SemanticProperties.SetDescription(element, textControlText.Text);
                }
            }

            // An empty hint leaves any existing hint in place rather than clearing it.
            if (!string.IsNullOrEmpty(hint))
            {
                Microsoft.Maui.Controls.SemanticProperties.SetHint(element, hint);
            }

            // Need to set the semantics properties heading level for toolbar title.
            if (heading != Microsoft.Maui.SemanticHeadingLevel.None)
            {
                // Headings are applied only when asked for, so ordinary views keep their default
                // level.
                Microsoft.Maui.Controls.SemanticProperties.SetHeadingLevel(element, heading);
            }

            return element;
        }

    }
}
