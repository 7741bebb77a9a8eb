using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// One book of the local reading history: the book's cover card plus its story kind.
    /// </summary>
    public partial class SelviMexHistoryItemViewModel : ObroLixCoverViewModel
    {
        [ObservableProperty]
        private string _selviMexStoryKind = string.Empty;

        public SelviMexHistoryItemViewModel(SelviMexDataEntity entity) : base(entity)
        {
            Entity = entity;
            Guid = entity.RowKey;
            TitleText = entity.TitleText ?? string.Empty;
            AbstractText = entity.AbstractText ?? string.Empty;
            SelviMexStoryKind = entity.BookKind ?? string.Empty;
        }
    }

    /// <summary>
    /// The reading history popup: lists the books of the local history ("SelviMexHistoryCollection",
    /// most recent first); picking one makes it CurrentSelviMexHistoryItemViewModel and closes the popup
    /// with true.
    /// </summary>
    public partial class SelviMexHistoryManagerViewModel : HistoryManagerViewModel<SelviMexHistoryItemViewModel>
    {
        public ObservableCollection<SelviMexHistoryItemViewModel> SelviMexHistoryltems => Items;

        public SelviMexHistoryItemViewModel CurrentSelviMexHistoryItemViewModel => Current;

        protected override async Task LoadHistory()
        {
            Items.Clear();
            DataItem historyitem = LocalStorageController.Instance.GetHistoryDataItem();
            DataItem historysubitem = LocalStorageController.Instance.GetDataItem(historyitem, "SelviMexHistoryCollection");
            foreach (var item in historysubitem.Items.ToList())
            {
                var guid = item.GetString("Block.EntityGuid");
                if (string.IsNullOrEmpty(guid))
                    guid = item.Guid;
                var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == guid);
                if (entity == null)
                    continue;
                var vm = new SelviMexHistoryItemViewModel(entity) { Command = ItemCommand };
                // When it was read; the card's load sets the story's creation date, maybe later (after its cover comes), so it is set back.
                var read = DateTimeOffset.TryParse(item.GetString("LastAccessDate"), out var date) ? DateTimeFormat.SimpleEasyFormat(date) : string.Empty;
                vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(vm.TimeStamp)) vm.TimeStamp = read; };
                vm.TimeStamp = read;
                Items.Add(vm);
                vm.LoadedCommand?.Execute(null);
            }
        }
    }
}
