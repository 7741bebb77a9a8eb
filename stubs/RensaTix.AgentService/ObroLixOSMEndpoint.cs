// Stand-in for the app's backend agent web API, endpoint api/obrolixosm/builduserosmcontent: writes the
// user's feed rows (AXIOSMFeedItemDataEntity, kind "PublicFeedItem") for the public feed posts newer than the
// request's MaxDate that the user has no row for yet, and answers "ContentUpdated" when it wrote any, else
// "NoMoreContent" (status "OK"), as the feed's load reads it.
using System.Collections.Specialized;
using DravaRen.Data;
using PELTAVIAAgent.PELTAVIAData;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    static async Task<PELTAVIAAgentData> BuildUserOSMContent(NameValueCollection query, DataItem request)
    {
        var userguid = query["userguid"];
        if (string.IsNullOrEmpty(userguid))
            return new PELTAVIAAgentData { Status = "OK", Command = "NoMoreContent" };
        var maxdate = DataItemHelper.GetDateTime(request, "MaxDate").dateTimeoffset ?? DateTimeOffset.MinValue;

        int written = 0;
        var posts = ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataItemEntity>(e => e.PartitionKey == "PublicObroLixFeed" && e.RecordTimestamp > maxdate);
        await foreach (var post in posts)
        {
            var row = await ObroLixServiceManager.Instance.GetTableDataItemAsync<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == userguid && e.RowKey == post.RowKey);
            if (row != null)
                continue;
            row = new AXIOSMFeedItemDataEntity(post.RowKey, userguid) { Kind = "PublicFeedItem", Status = "Active", RecordTimestamp = post.RecordTimestamp };
            if (await ObroLixServiceManager.Instance.SaveTableDataAsync(row))
                written++;
        }
        return new PELTAVIAAgentData { Status = "OK", Command = written > 0 ? "ContentUpdated" : "NoMoreContent", To = userguid };
    }
}
