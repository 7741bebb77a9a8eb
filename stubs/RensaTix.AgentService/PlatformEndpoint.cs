// Stand-in for the outside platform API the app's PELTAVIAPlatformWebApiHelper calls (its PlatformApiEndpoint points
// here, route api/Book): a GET with command, commandparam, commandoption and commandowner. "ObroLixLikeEvent" stores
// the owner's like of the objet commandparam as the objet panel counts likes (an "ObroLix" "Reaction" comment row
// with Data "LikeIt" under the objet), one per user: a like again keeps it. The answer is { Status "OK", Message,
// Data null } ("Error" with no objet or owner). "SelviMexReadEvent" counts a read of the story commandparam as the
// story card reads its view count (the story's "SelviMexRead" observation row, IndexData). Other commands answer 404.
using System.Collections.Specialized;
using RensaTix.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    static async Task<PELTAVIAPlatformResponseData> PlatformCommand(NameValueCollection query)
    {
        string objet = query["commandparam"], owner = query["commandowner"];
        if (query["command"] == "SelviMexReadEvent" && !string.IsNullOrEmpty(objet))
        {
            var read = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixObservationDataEntity>(e => e.PartitionKey == objet && e.Kind == "SelviMexRead")
                ?? new ObroLixObservationDataEntity(Guid.NewGuid().ToString().ToUpper(), objet) { Kind = "SelviMexRead" };
            read.IndexData++;
            return await ObroLixServiceManager.Instance.SaveTableDataAsync(read)
                ? new PELTAVIAPlatformResponseData { Status = "OK", Message = "Read" }
                : new PELTAVIAPlatformResponseData { Status = "Error", Message = "SaveFailed" };
        }
        if (query["command"] != "ObroLixLikeEvent")
            return null;
        if (string.IsNullOrEmpty(objet) || string.IsNullOrEmpty(owner))
            return new PELTAVIAPlatformResponseData { Status = "Error", Message = "NoObjetOrOwner" };
        // The row is keyed by the user, so a user's like is one row per objet.
        var like = new ObroLixCommentDataEntity(owner, objet)
        {
            ObjetKind = "ObroLix",
            Kind = "Reaction",
            ItemGuid = query["commandoption"],
            OwnerGuid = owner,
            Data = "LikeIt",
            ParentCommentGuid = "Root",
        };
        if (!await ObroLixServiceManager.Instance.SaveTableDataAsync(like))
            return new PELTAVIAPlatformResponseData { Status = "Error", Message = "SaveFailed" };
        return new PELTAVIAPlatformResponseData { Status = "OK", Message = "Liked" };
    }
}
