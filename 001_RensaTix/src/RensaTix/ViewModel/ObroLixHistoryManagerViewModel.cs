using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The objet reading popup (ObroLixHistoryManagerPopup): lists the objets whose panels are open
    /// (GlobalParameters' active objet panels); picking one makes it CurrentObroLixHistoryItemViewModel
    /// and closes the popup with true.
    /// </summary>
    public partial class ObroLixHistoryManagerViewModel : ObservableObject
    {
        public ObservableCollection<ObroLixHistoryItemViewModel> ObroLixHistoryltems { get; } = new();

        public ObroLixHistoryItemViewModel CurrentObroLixHistoryItemViewModel { get; private set; }

        public ICommand NavigateCommand { get; }

        public ICommand ItemCommand { get; }

        public ObroLixHistoryManagerViewModel()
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
                var selected = ObroLixHistoryltems.FirstOrDefault(item => item.Guid == param?.Guid);
                if (selected == null)
                    return;
                foreach (var item in ObroLixHistoryltems)
                    item.IsSelected = item == selected;
                CurrentObroLixHistoryItemViewModel = selected;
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
            ObroLixHistoryltems.Clear();
            foreach (var panel in GlobalParameters.Instance.GetActiveObroLixManagerViewlList().Values.ToList())
            {
                var entity = panel?.GetObroLixDataEntity();
                if (entity == null)
                    continue;
                var vm = new ObroLixHistoryItemViewModel(entity)
                {
                    Command = ItemCommand,
                    Guid = entity.RowKey,
                    TitleText = entity.ObjetName ?? string.Empty,
                    AbstractText = entity.Description ?? string.Empty,
                    TimeStamp = DateTimeFormat.SimpleEasyFormat(entity.RegitserationTimeStamp),
                    ObroLixCode = entity.ObroLixCode,
                    ObroLixClassCode = entity.ObroLixClassCode
                };
                ObroLixHistoryltems.Add(vm);
                if (!string.IsNullOrEmpty(entity.CoverImage))
                    vm.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, entity.CoverImage, "coverimage");
            }
        }
    }
}
