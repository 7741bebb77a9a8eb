using System.Net;
using DravaRen.Helpers;
using HtmlAgilityPack;

namespace RensaTix.ViewModel;

public partial class PELTAVIAMessageItemViewModel
{
    /// <summary>
    /// The message list calls this after giving the row a changed entity: title, content (stored as
    /// HTML, shown as its text) and date are read from it again.
    /// </summary>
    public void Update()
    {
        if (Entity == null)
            return;
        TitleText = Entity.Title;
        ContentText = Entity.Content + Entity.ContentMore;
        var doc = new HtmlDocument();
        doc.LoadHtml(ContentText);
        ContentToDisplayText = WebUtility.HtmlDecode(doc.DocumentNode.InnerText);
        DateText = DateTimeFormat.EasyFormat(Entity.RegisterationTimeStamp, DateTimeKind.Utc);
    }
}
