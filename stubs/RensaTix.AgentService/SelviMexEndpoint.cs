// Stand-in for the app's backend agent web API, endpoints api/selvimex/*: createselvimex creates the story
// asked for in the query the way the app itself creates one (SelviMexHelper.CreateSelviMexAsync: the
// document blob, the SelviMexDataEntity under the user's partition, its rows and language rows) and answers
// "CreateComplete" with the new story's row key in Data, as the story tab's caller reads it; deleteselvimex
// deletes the owner's story with its rows, blobs, comments, collaborators and the collection links to it
// ("DeleteComplete"); copyselvimex copies a story under the target user's partition as the app's own
// SelviMexHelper.CopySelviMexAsync does and writes the copy's document blob from its rows ("CopyComplete" with the
// copy's row key in Data).
using System.Collections.Specialized;
using System.Globalization;
using DravaRen.Data;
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

    static async Task<PELTAVIAAgentData> DeleteSelviMex(NameValueCollection query)
    {
        string guid = query["selvimexguid"], userguid = query["userguid"];
        var answer = new PELTAVIAAgentData { Command = "DeleteSelviMex", To = userguid, PELTAVIADataKind = "SelviMex", PELTAVIADataGuid = guid, Status = "DeleteFailed" };
        var storage = ObroLixServiceManager.Instance;
        // Only the owner's own story: it stands under the owner's partition.
        var book = await storage.GetTableDataItemAsync<SelviMexDataEntity>(e => e.PartitionKey == userguid && e.RowKey == guid);
        if (book == null || !await storage.DeleteSelviMexAllDataItemEntityAsync(book))
            return answer;
        if (!string.IsNullOrEmpty(book.MicroDocumentBloBName))
            await storage.RemoveFileAtContainer(book.MicroDocumentBloBName, ObroLixServiceManager.SelviMexDataContainer);
        await foreach (var comment in storage.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == guid && e.ObjetKind == "SelviMex"))
            await storage.DeleteTableDataAsync(comment);
        await foreach (var member in storage.GetTableDataAsync<SelviMexUserDataEntity>(e => e.PartitionKey == guid))
            await storage.DeleteTableDataAsync(member);
        await foreach (var link in storage.GetTableDataAsync<ObroLixMyCollectionDataEntity>(e => e.Kind == "SelviMex" && e.ItemGuid == guid))
            await storage.DeleteTableDataAsync(link);
        answer.Status = "DeleteComplete";
        return answer;
    }

    static async Task<PELTAVIAAgentData> CopySelviMex(NameValueCollection query)
    {
        string guid = query["selvimexguid"], userguid = query["userguid"];
        var answer = new PELTAVIAAgentData { Command = "CopySelviMex", To = userguid, PELTAVIADataKind = "SelviMex", Status = "CopyFailed" };
        var book = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == guid);
        if (book == null || string.IsNullOrEmpty(userguid))
            return answer;
        var copy = await SelviMexHelper.Instance.CopySelviMexAsync(book, new PELTAVIAPlatformUserSignInItemEntity(userguid, "PELTAVIAPlatformUser"));
        // The app's copy writes the copy's rows but no document under its blob name, which the story page reads the
        // story from: the copy's document is written from its rows, as a story's own save writes it.
        var document = copy == null ? null : await SelviMexHelper.Instance.LoadFromDBAsync(copy);
        if (document == null || !await ObroLixServiceManager.Instance.UploadStringToContainerAsync(JSONDataController.GetJSONStringFromData(document),
                copy.MicroDocumentBloBName, ObroLixServiceManager.SelviMexDataContainer))
            return answer;
        answer.Status = "CopyComplete";
        answer.Data = answer.PELTAVIADataGuid = copy.RowKey;
        return answer;
    }
}
