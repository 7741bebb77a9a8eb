using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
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
    public partial class SelviMexHistoryManagerViewModel : ObservableObject
    {
        public ObservableCollection<SelviMexHistoryItemViewModel> SelviMexHistoryltems { get; } = new();

        public SelviMexHistoryItemViewModel CurrentSelviMexHistoryItemViewModel { get; private set; }

        public ICommand NavigateCommand { get; }

        public ICommand ItemCommand { get; }

        public SelviMexHistoryManagerViewModel()
        {
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Opened":
                        await LoadHistory();
                        break;
                    case "Save":
                    case "ExitPage":
                        SendViewAction(param);
                        break;
                }
            });
            ItemCommand = new Command<CommandParamData>((param) =>
            {
                var selected = SelviMexHistoryltems.FirstOrDefault(item => item.Guid == param?.Guid);
                if (selected == null)
                    return;
                foreach (var item in SelviMexHistoryltems)
                    item.IsSelected = item == selected;
                CurrentSelviMexHistoryItemViewModel = selected;
                if (param.CommandParam == "Select")
                    SendViewAction("Save");
            });
        }

        void SendViewAction(string action)
        {
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = action }), this.GetHashCode().ToString());
        }

        async Task LoadHistory()
        {
            SelviMexHistoryltems.Clear();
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
                vm.TimeStamp = item.GetString("LastAccessDate") ?? string.Empty;
                SelviMexHistoryltems.Add(vm);
                vm.LoadedCommand?.Execute(null);
            }
        }
    }
}
