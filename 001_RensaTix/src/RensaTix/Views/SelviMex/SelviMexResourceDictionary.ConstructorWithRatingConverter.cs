/*
 * Builds the resource dictionary, setting its element width, ellipse thickness and rating colour
 * converter.
 */
namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexResourceDictionary : ResourceDictionary
{
	public SelviMexResourceDictionary()
	{
        // Pixel width over density gives device-independent units: 1080 pixels at density 3 yields
        // 360.
        elementWidth = DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        ellipseThickness = 2;

        converter_RatingLevelToActvieColor = new RatingLevelToActvieColorConverter();
    }
}
