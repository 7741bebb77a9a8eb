// Stand-in for the app's backend agent web API, endpoint api/obrolixosm/builduserosmcontent: writes the
// user's feed rows (AXIOSMFeedItemDataEntity, kind "PublicFeedItem", carrying the post's author as ObjetGuid and its
// feed as ItemLinkGuid) for the public feed posts newer than the request's MaxDate that the user has no row for yet,
// and answers "ContentUpdated" when the user has any feed row newer than MaxDate, else "NoMoreContent" (status "OK"),
// as the feed's load reads it (it reads the rows only on "ContentUpdated").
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

        var posts = ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataItemEntity>(e => e.PartitionKey == "PublicObroLixFeed" && e.RecordTimestamp > maxdate);
        await foreach (var post in posts)
        {
            var row = await ObroLixServiceManager.Instance.GetTableDataItemAsync<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == userguid && e.RowKey == post.RowKey);
            if (row != null)
                continue;
            row = new AXIOSMFeedItemDataEntity(post.RowKey, userguid)
            {
                Kind = "PublicFeedItem", Status = "Active", RecordTimestamp = post.RecordTimestamp, ObjetGuid = post.Author, ItemLinkGuid = post.PartitionKey,
            };
            await ObroLixServiceManager.Instance.SaveTableDataAsync(row);
        }
        var newer = await ObroLixServiceManager.Instance.GetTableDataItemAsync<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == userguid && e.RecordTimestamp > maxdate);
        return new PELTAVIAAgentData { Status = "OK", Command = newer != null ? "ContentUpdated" : "NoMoreContent", To = userguid };
    }
}
