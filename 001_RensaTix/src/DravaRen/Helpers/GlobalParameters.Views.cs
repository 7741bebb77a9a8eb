using System.Collections.Generic;
using System.Linq;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIATalk;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace DravaRen.Helpers;

/// <summary>
/// The open objet panels, one per objet, kept by objet RowKey so that an objet opened again gets
/// its panel back.
/// </summary>
public partial class GlobalParameters
{
    readonly Dictionary<string, ObroLixManagerViewPanel> _activeObroLixManagerViewList = new Dictionary<string, ObroLixManagerViewPanel>();

    /// <summary>
    /// The live dictionary of open panels.
    /// </summary>
    public Dictionary<string, ObroLixManagerViewPanel> GetActiveObroLixManagerViewlList()
    {
        return _activeObroLixManagerViewList;
    }

    /// <summary>
    /// The open panel of the objet (its visibility refreshed), or a new panel with a new chat
    /// view model, recorded under the objet's RowKey.
    /// </summary>
    public ObroLixManagerViewPanel GetObroLixManagerView(ObroLixDataEntity entity)
    {
        if (_activeObroLixManagerViewList.TryGetValue(entity.RowKey, out var managerview))
        {
            managerview.UpdateVisible();
            return managerview;
        }

        managerview = new ObroLixManagerViewPanel(new RensaTixChatViewModel(entity, false));
        _activeObroLixManagerViewList.Add(entity.RowKey, managerview);
        return managerview;
    }
}
