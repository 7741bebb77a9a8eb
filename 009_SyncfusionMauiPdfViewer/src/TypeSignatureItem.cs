using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a signature item based on a text (type) element.
    /// </summary>
    internal sealed class TypeSignatureItem : SignatureItem
    {
        /// <summary>
        /// Gets the text of the signature.
        /// </summary>
        internal string Text { get; }

        /// <summary>
        /// Gets the font family of the signature text.
        /// </summary>
        internal string FontFamily { get; }

        /// <summary>
        /// Gets the text color of the signature.
        /// </summary>
        internal Color TextColor { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeSignatureItem"/> class.
        /// </summary>
        /// <param name="element">The label element representing the signature text.</param>
        internal TypeSignatureItem(Label element) : base(element)
        {
            // Text, font and colour are read once here into get-only properties, so later edits to
            // the label do not change them.
            Text = element.Text;
            FontFamily = element.FontFamily;
            TextColor = element.TextColor;
            // View is the same label the values were read from.
            View = element;
        }
    }
}
