namespace Syncfusion.Maui.Barcode
{
    /// <summary>
    /// Theme resources of the barcode generator: the background colour the generator binds to and
    /// the text colour of its human readable text.
    /// </summary>
    public class SfBarcodeGeneratorStyles : ResourceDictionary
    {
        public SfBarcodeGeneratorStyles()
        {
            Add("SfBarcodeGeneratorTheme", "CommonTheme");
            Add("SfBarcodeGeneratorBackgroundColor", Color.FromArgb("#FFFBFE"));
            Add("SfBarcodeGeneratorTextColor", Color.FromArgb("#1C1B1F"));
        }
    }
}
