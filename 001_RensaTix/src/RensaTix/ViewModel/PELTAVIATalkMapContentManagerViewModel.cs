/*
 * Fills the inherited editor state from the bubble's map message: title, address, and a location
 * only when both coordinates parse. Navigate handles the menu toggle and address sharing itself
 * and passes every other command to the base, which forwards it to the page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Devices.Sensors;
using RensaTix.Views.PELTAVIATalk;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The map of a chat bubble's place ("MapData" message: "Latitude"/"Longitude", "MapAddress", "MapTitle").
    /// </summary>
    public partial class PELTAVIATalkMapContentManagerViewModel : PELTAVIATalkMapContentEditorViewModel
    {
        [ObservableProperty]
        private bool _isMainMenuVisible;

        public PELTAVIATalkMapContentManagerViewModel(PELTAVIATalkViewItemViewModel talkItem)
        {
            TitleText = talkItem.MapTitle;
            CurrentAddress = talkItem.MapAddress;
            var props = talkItem.Data?.Properties;
            // Invariant culture makes "37.5" parse the same under any device locale. If either
            // value fails, LastLocation stays null and "SaveLocation" then sends no data.
            if (double.TryParse(props?.Get("Latitude")?.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(props?.Get("Longitude")?.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lng))
                LastLocation = new Location(lat, lng);
        }

        protected override void Navigate(string param)
        {
            if (param == "GoMenu")
                IsMainMenuVisible = !IsMainMenuVisible;
            else if (param == "Share")
            {
                IsMainMenuVisible = false;
                // Navigate is synchronous, so the share request is started and not awaited.
                _ = Share.Default.RequestAsync(new ShareTextRequest { Title = TitleText, Text = CurrentAddress });
            }
            else
                base.Navigate(param);
        }
    }
}
