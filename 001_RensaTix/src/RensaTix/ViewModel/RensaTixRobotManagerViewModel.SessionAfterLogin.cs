/*
 * After login, loads fuel info and the robot session, then fetches the agent robot record whose
 * PartitionKey equals the logged-in entity's RowKey, marks it Active with the current UTC time,
 * and saves it back to table storage.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

public partial class RensaTixRobotManagerViewModel : ObservableObject
{
    private async void LoadRobotSessionAfterLogin()
    {
        if (_isLoggedIn)
        {
            await Task.Delay(500);
            await LoadPELTAVIAFuelInfo();

            // The robot load is skipped while no entity is held, but the agent record lookup below
            // still runs.
            if (_obrolixentity != null)
            {
                await LoadRensaTixRobot(_obrolixentity);
            }

            // Once an agent record is cached, later calls skip the fetch, so its status and access
            // time are not refreshed again.
            if (GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity == null)
            {
                await Task.Delay(100);
                GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixAgentRobotDataEntity>(e => e.PartitionKey == GlobalParameters.Instance.ObroLixEntity.RowKey);

                GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity.DesktopPlatformStatus = "Active";
                GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity.LastDesktopAccessTimeStamp = DateTimeOffset.UtcNow;
                await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity);
            }
        }
    }
}
