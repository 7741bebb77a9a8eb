using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// One sharing mode of a story (SelviMexDataEntity.AccessLevel) as the setting popup's chips show it.
    /// </summary>
    public class SelviMexAuthModeItem
    {
        public string Kind { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// The story setting popup (SelviMexSettingPopup): the story's cover card, its objet code and its
    /// sharing mode. Picking another mode saves the story; the popup closes with true when something
    /// was saved, so the caller refreshes its card.
    /// </summary>
    public partial class SelviMexSettingViewModel : ObroLixCoverViewModel
    {
        readonly SelviMexDataEntity _entity;
        readonly LocalizationResourceManager.Maui.LocalizationResourceManager _resourceManager = LocalizationResourceManager.Maui.LocalizationResourceManager.Instance;
        bool _isChanged;

        public ObservableCollection<SelviMexAuthModeItem> AuthModeList { get; } = new()
        {
            new SelviMexAuthModeItem { Kind = "PrivateAuth", Text = "나만" },
            new SelviMexAuthModeItem { Kind = "MemberShareAuth", Text = "선택친구만" },
            new SelviMexAuthModeItem { Kind = "AllMemberShareAuth", Text = "친구모두" },
            new SelviMexAuthModeItem { Kind = "PublicShareAuth", Text = "공개" },
        };

        [ObservableProperty]
        private SelviMexAuthModeItem _selectedAuthMode;

        public string ObroLixQRCode => string.IsNullOrEmpty(_entity.ObroLixCode)
            ? $"http://www.storybook.example/book?guid={_entity.RowKey}"
            : $"http://www.storybook.example/book?selvimexcode={_entity.ObroLixCode}";

        public ICommand NavigateCommand { get; }

        public ICommand AuthModeSelectionChangedCommand { get; }

        public SelviMexSettingViewModel(SelviMexDataEntity entity) : base(entity)
        {
            _entity = entity;
            Entity = entity;
            Guid = entity.RowKey;
            SelviMexClass = "SelviMex";
            SelectedAuthMode = AuthModeList.FirstOrDefault(e => e.Kind == entity.AccessLevel) ?? AuthModeList[0];

            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Opened":
                        LoadedCommand?.Execute(null);
                        break;
                    case "ShareSelviMex":
                        await Share.Default.RequestAsync(new ShareTextRequest
                        {
                            Uri = $"{ObroLixQRCode}&locale={_resourceManager.CurrentCulture.Name}",
                            Title = "스토리북 공유하기"
                        });
                        break;
                    case "ExitPage":
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = _isChanged ? "Save" : "ExitPage" }), this.GetHashCode().ToString());
                        break;
                }
                System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
            });

            AuthModeSelectionChangedCommand = new Command<object>(async (args) =>
            {
                if (SelectedAuthMode is not SelviMexAuthModeItem mode)
                    return;
                if (mode.Kind == _entity.AccessLevel)
                    return;
                var previous = _entity.AccessLevel;
                _entity.AccessLevel = mode.Kind;
                if (await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(_entity))
                {
                    _isChanged = true;
                    AccessControlText = AppUtilityHelper.GetObroLixAccessControl(_entity);
                }
                else
                {
                    _entity.AccessLevel = previous;
                }
            });
        }
    }
}
