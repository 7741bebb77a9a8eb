// Stand-in for the app's backend agent web API, endpoint api/selvimex/createselvimex: creates the story
// asked for in the query the way the app itself creates one (SelviMexHelper.CreateSelviMexAsync: the
// document blob, the SelviMexDataEntity under the user's partition, its rows and language rows) and answers
// "CreateComplete" with the new story's row key in Data, as the story tab's caller reads it.
using System.Collections.Specialized;
using System.Globalization;
using DravaRen.Helpers;
using Microsoft.Maui.Storage;
using PELTAVIAAgent.PELTAVIAData;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    static async Task<PELTAVIAAgentData> CreateSelviMex(NameValueCollection query)
    {
        var userguid = query["userguid"];
        var answer = new PELTAVIAAgentData { Command = "CreateSelviMex", To = userguid, PELTAVIADataKind = "SelviMex" };
        if (string.IsNullOrEmpty(userguid))
        {
            answer.Status = "CreateFailed";
            return answer;
        }
        // The language rows take the request's locale.
        try { CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(query["locale"] ?? ""); }
        catch (CultureNotFoundException) { }

        // The cover the app uploaded to the work-load container becomes the story's cover file.
        List<string> files = null;
        var coverimage = query["coverimage"];
        if (!string.IsNullOrEmpty(coverimage))
        {
            var local = Path.Combine(FileSystem.CacheDirectory, "agent-" + coverimage);
            if (await ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(local, coverimage, ObroLixServiceManager.WorkLoadDataContainer, null))
                files = [local];
        }

        var user = new PELTAVIAPlatformUserSignInItemEntity(userguid, "PELTAVIAPlatformUser");
        var book = await SelviMexHelper.Instance.CreateSelviMexAsync(user, query["selvimexkind"], query["selvimexoption"],
            query["titletext"], query["abstracttext"], files);
        answer.Status = book != null ? "CreateComplete" : "CreateFailed";
        answer.Data = book?.RowKey;
        answer.PELTAVIADataGuid = book?.RowKey;
        return answer;
    }
}
