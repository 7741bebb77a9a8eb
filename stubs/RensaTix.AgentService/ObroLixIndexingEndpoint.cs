// Stand-in for the app's backend agent web API, endpoint api/obrolixindexing/createobrolixindex: creates an index
// code for the user named in the posted item (ObroLixKind, UserEntity): an ObroLixIndexingDataEntity under the
// user's partition with a free code drawn as the app draws one (MicroPlatformHelper.CreatePELTAVIAIndexing), and
// answers status "OK", message "Complete" with the index's row key as Data.Guid, as the story tab's caller reads
// it (the caller then records the payment and links the index to the story).
using DravaRen.Data;
using DravaRen.Helpers;
using PELTAVIAAgent.PELTAVIAData;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    static async Task<ObroLixAgentResponseData> CreateObroLixIndex(DataItem request)
    {
        string kind = request?.GetString("ObroLixKind"), owner = request?.GetString("UserEntity");
        if (string.IsNullOrEmpty(kind) || string.IsNullOrEmpty(owner))
            return new ObroLixAgentResponseData { Status = "Error", Message = "NoOwner" };
        var code = await MicroPlatformHelper.CreatePELTAVIAIndexing(kind);
        var index = new ObroLixIndexingDataEntity(Guid.NewGuid().ToString().ToUpper(), owner)
        {
            ObroLixKind = kind,
            ObroLixClassCode = code.ClassCode,
            ObroLixCode = code.ObroLixCode,
            Status = "Created",
        };
        if (!await ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(index))
            return new ObroLixAgentResponseData { Status = "Error", Message = "SaveFailed" };
        return new ObroLixAgentResponseData { Status = "OK", Message = "Complete", Data = new DataItem { Guid = index.RowKey, Name = "ObroLixIndex" } };
    }
}
