using System.Windows.Input;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// The fuel popup's model on an objet's fuel record: the gauge shows the record's level as a share
/// of its capacity (0-100) and the texts its level and capacity. "FillObroLixFuel" fills the record
/// to capacity; "Apply" saves the record and makes it the current one before the page is told to
/// close ("Save"). The rest is the ObroLix fuel model's.
/// </summary>
public partial class RensaTixFuelManagerViewModel : ObroLixFuelManagerViewModel
{
    readonly ObroLixDataEntity _obrolixEntity;
    readonly ObroLixFuelDataEntity _fuelEntity;

    public RensaTixFuelManagerViewModel(ObroLixDataEntity obrolixentity, ObroLixFuelDataEntity fuelentity)
    {
        _obrolixEntity = obrolixentity;
        _fuelEntity = fuelentity;
        ShowFuelLevel();

        ICommand fuelCommand = NavigateCommand;
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "FillObroLixFuel":
                    if (_fuelEntity is not null)
                    {
                        _fuelEntity.CurrentLevel = _fuelEntity.Capacity;
                        ShowFuelLevel();
                        return;
                    }
                    break;
                case "Apply":
                    if (_fuelEntity is not null)
                    {
                        await ObroLixServiceManager.Instance.SaveObroLixFuelDataEntityAsync(_fuelEntity);
                        GlobalParameters.Instance.ObroLixFuelDataEntity = _fuelEntity;
                    }
                    break;
            }
            fuelCommand.Execute(param);
        });
    }

    void ShowFuelLevel()
    {
        if (_fuelEntity is null)
            return;
        PELTAVIAFuelGauge = _fuelEntity.Capacity > 0 ? Math.Clamp(_fuelEntity.CurrentLevel / _fuelEntity.Capacity * 100, 0, 100) : 0;
        CurrentFuelLevelText = $"{_fuelEntity.CurrentLevel:0}";
        FuelCapacityText = $"{_fuelEntity.Capacity:0}";
    }
}
