/*
 * Builds the popup's list from the entities behind the open objet panels. Each item is filled with
 * its owner's name and image and the entity's texts, then gets its cover image. LoadHistory
 * overrides the base class's loading step, and the two properties only expose the base's Items and
 * Current.
 */
using System.Collections.ObjectModel;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The objet reading popup (ObroLixHistoryManagerPopup): lists the objets whose panels are open
    /// (GlobalParameters' active objet panels); picking one makes it CurrentObroLixHistoryItemViewModel
    /// and closes the popup with true.
    /// </summary>
    public partial class ObroLixHistoryManagerViewModel : HistoryManagerViewModel<ObroLixHistoryItemViewModel>
    {
        public ObservableCollection<ObroLixHistoryItemViewModel> ObroLixHistoryltems => Items;

        public ObroLixHistoryItemViewModel CurrentObroLixHistoryItemViewModel => Current;

        protected override async Task LoadHistory()
        {
            // Clearing first makes each call rebuild the list instead of adding items again for
            // panels still open.
            Items.Clear();
            // ToList takes a fixed list of the panels, so the loop does not walk the live values
            // across the awaits below.
            foreach (var panel in GlobalParameters.Instance.GetActiveObroLixManagerViewlList().Values.ToList())
            {
                var entity = panel?.GetObroLixDataEntity();
                // A null panel, or one without an entity, is skipped, so the list can be shorter
                // than the number of open panels.
                if (entity == null)
                    continue;
                var owner = AppUtilityHelper.GetObroLixOwner(entity);
                var vm = new ObroLixHistoryItemViewModel(entity)
                {
                    User = await SCUtility.Instance.GetUserNameByGuidAsync(owner),
                    UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(owner),
                    Command = ItemCommand,
                    Guid = entity.RowKey,
                    TitleText = entity.Title ?? string.Empty,
                    AbstractText = entity.Description ?? string.Empty,
                    TimeStamp = DateTimeFormat.SimpleEasyFormat(entity.RegitserationTimeStamp),
                    ObroLixCode = entity.ObroLixCode,
                    ObroLixClassCode = entity.ObroLixClassCode
                };
                // The item is added before its cover loads, so it shows without a cover until that
                // await ends.
                Items.Add(vm);
                if (!string.IsNullOrEmpty(entity.CoverImage))
                    vm.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, entity.CoverImage, "coverimage");
            }
        }
    }
}
