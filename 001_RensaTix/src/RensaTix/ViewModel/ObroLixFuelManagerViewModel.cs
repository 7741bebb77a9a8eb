using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Input;
namespace RensaTix.ViewModel;

/// <summary>
/// View model of ObroLixFuelManager: the fuel gauge (0-100) and its two texts. "FillObroLixFuel"
/// fills the gauge; "Apply" and "ExitPage" go to the page as ViewActionMessage ("Save" / "ExitPage"),
/// with this instance's hash code as the token.
/// </summary>
public partial class ObroLixFuelManagerViewModel : ObservableObject
{
    const double FuelCapacity = 100;

    [ObservableProperty]
    private double _pELTAVIAFuelGauge;

    [ObservableProperty]
    private string _currentFuelLevelText;

    [ObservableProperty]
    private string _fuelCapacityText = $"{FuelCapacity:0}";

    public ICommand NavigateCommand { get; set; }

    public ObroLixFuelManagerViewModel()
    {
        UpdateFuelLevelText();
        NavigateCommand = new Command<string>((string param) =>
        {
            switch (param)
            {
                case "FillObroLixFuel":
                    PELTAVIAFuelGauge = FuelCapacity;
                    UpdateFuelLevelText();
                    break;
                case "Apply":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        });
    }

    void UpdateFuelLevelText() => CurrentFuelLevelText = $"{PELTAVIAFuelGauge:0}";
}
