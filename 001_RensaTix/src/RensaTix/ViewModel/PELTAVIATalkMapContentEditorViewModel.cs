using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Devices.Sensors;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// A place picked on the chat's map: its address and position.
    /// </summary>
    public class PELTAVIATalkGPSDataResult
    {
        public string? TitleText { get; set; }
        public string? Address { get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// The chat's map page: the place being shown or picked (address and last location). Its commands are
    /// passed to the page (token: this view model's hash code), which drives the map.
    /// </summary>
    public partial class PELTAVIATalkMapContentEditorViewModel : ObservableObject
    {
        [ObservableProperty]
        private string? _titleText;

        [ObservableProperty]
        private string? _currentAddress;

        [ObservableProperty]
        private bool _isBusy;

        public Location? LastLocation { get; set; }

        public bool IsLastLocationUpdated { get; set; }

        protected void SendToPage(string command, object? data = null) =>
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = command, Data = data }), GetHashCode().ToString());

        [RelayCommand]
        protected virtual void Navigate(string param)
        {
            switch (param)
            {
                case "SaveLocation":
                    SendToPage("Save", LastLocation is null ? null : new PELTAVIATalkGPSDataResult
                    {
                        TitleText = TitleText,
                        Address = CurrentAddress,
                        lat = LastLocation.Latitude,
                        lng = LastLocation.Longitude,
                    });
                    break;
                default:
                    SendToPage(param);
                    break;
            }
        }
    }
}
