// Stand-in for the control vendor's text measuring with a font family, written for the scheduler's callers in this repo.
// The estimate does not depend on the family, so it measures as the size-and-attributes overload does.
namespace Syncfusion.Maui.Graphics.Internals
{
    public static partial class StringExtensions
    {
        /// <summary>Estimated size of the text at the given font size, attributes and family.</summary>
        public static Size Measure(this string text, float fontSize, FontAttributes attributes, string fontFamily)
        {
            return Measure(text, (double)fontSize, attributes);
        }
    }
}
