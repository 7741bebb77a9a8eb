// Stand-in for the app's backend agent web API, endpoint api/axiplatform/deleteaccount: deletes the account of the
// user named in the query (guid, the sign-in row's key) when its certiid is that row's CertificationID: the user's
// sign-in row goes (so the account can sign in no more) and the answer's Status is "OK", as the user-info editor's
// caller reads it; no such row answers "Error".
using System.Collections.Specialized;
using PELTAVIAAgent.PELTAVIAData;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.AgentService;

public sealed partial class AgentServer
{
    static async Task<PELTAVIAAgentData> DeleteAccount(NameValueCollection query)
    {
        string guid = query["guid"], certiid = query["certiid"];
        var answer = new PELTAVIAAgentData { Command = "DeleteAccount", To = guid, Status = "Error" };
        var storage = ObroLixServiceManager.Instance;
        var user = string.IsNullOrEmpty(guid) ? null : await storage.GetPELTAVIAPlatformUserSignInItemEntityAsync(guid);
        // A query carries no null: a row without a CertificationID matches an empty or missing certiid.
        if (user == null || (user.CertificationID ?? "") != (certiid ?? "") || !await storage.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user))
            return answer;
        answer.Status = "OK";
        return answer;
    }
}
