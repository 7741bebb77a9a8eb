// Stand-in for the control vendor's text measurer, written from the image editor's callers; it uses the core stand-in's text size estimate.
namespace Syncfusion.Maui.Graphics.Internals
{
    /// <summary>Measures texts drawn in a text style.</summary>
    public partial class TextMeasurer
    {
        public static TextMeasurer CreateTextMeasurer()
        {
            return new TextMeasurer();
        }

        /// <summary>Size of the text drawn in the style.</summary>
        public Size MeasureText(string text, ITextElement textElement)
        {
            return text.Measure(textElement);
        }
    }
}
