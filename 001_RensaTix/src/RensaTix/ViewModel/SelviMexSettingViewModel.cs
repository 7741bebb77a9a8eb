/*
 * Backs the story setting popup. The constructor picks the chip that matches the story's stored
 * access level, or the first chip when none matches, and wires two commands. NavigateCommand
 * dispatches the popup's string actions. AuthModeSelectionChangedCommand writes a newly picked
 * mode to the story and saves it, and it puts the old level back if the save fails.
 * MakeObroLixCode buys an index code through the fuel entity, the indexing agent and the table
 * store. Both save paths set _isChanged, which decides whether ExitPage reports Save or ExitPage
 * to the page over a messenger token built from this instance's hash code.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Extensions;
using DravaRen.Data;
using DravaRen.Helpers;
using PELTAVIAAgent.PELTAVIAData;
using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// One sharing mode of a story (SelviMexDataEntity.AccessLevel) as the setting popup's chips show it.
    /// </summary>
    public class SelviMexAuthModeItem
    {
        /// <summary>
        /// Kind holds the value compared with and stored in SelviMexDataEntity.AccessLevel, and
        /// Text is the chip's label.
        /// </summary>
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
        /// <summary>
        /// Holds the same object given to the base constructor and assigned to Entity, so the
        /// AccessLevel and code edits made here are exactly what the save calls write.
        /// </summary>
        readonly SelviMexDataEntity _entity;
        readonly LocalizationResourceManager.Maui.LocalizationResourceManager _resourceManager = LocalizationResourceManager.Maui.LocalizationResourceManager.Instance;
        /// <summary>
        /// Set only after a save succeeds, which turns the ExitPage action into Save so the caller
        /// knows to refresh its card.
        /// </summary>
        bool _isChanged;

        /// <summary>
        /// The four modes in chip order. Index 0 is the fallback shown when the stored access level
        /// matches none of these kinds.
        /// </summary>
        public ObservableCollection<SelviMexAuthModeItem> AuthModeList { get; } = new()
        {
            new SelviMexAuthModeItem { Kind = "PrivateAuth", Text = "나만" },
            new SelviMexAuthModeItem { Kind = "MemberShareAuth", Text = "선택친구만" },
            new SelviMexAuthModeItem { Kind = "AllMemberShareAuth", Text = "친구모두" },
            new SelviMexAuthModeItem { Kind = "PublicShareAuth", Text = "공개" },
        };

        [ObservableProperty]
        private SelviMexAuthModeItem _selectedAuthMode;

        /// <summary>
        /// The story's row key is shared while it has no objet code, and its objet code once one is
        /// assigned. The share action appends the current UI culture's name as a locale parameter.
        /// </summary>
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
            // A null or unknown AccessLevel shows the first chip but leaves the entity's value as
            // it is until the user actually picks a mode.
            SelectedAuthMode = AuthModeList.FirstOrDefault(e => e.Kind == entity.AccessLevel) ?? AuthModeList[0];

            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Opened":
                        // Runs the inherited LoadedCommand, when one is set, once the popup
                        // reports that it has opened.
                        LoadedCommand?.Execute(null);
                        break;
                    case "ShareSelviMex":
                        await Share.Default.RequestAsync(new ShareTextRequest
                        {
                            Uri = $"{ObroLixQRCode}&locale={_resourceManager.CurrentCulture.Name}",
                            Title = "스토리북 공유하기"
                        });
                        break;
                    case "MakeObroLixCode":
                        await MakeObroLixCode();
                        break;
                    case "ExitPage":
                        // The page listens on this instance's hash-code token. It receives Save
                        // when a mode or code was stored while the popup was open, otherwise
                        // ExitPage.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = _isChanged ? "Save" : "ExitPage" }), this.GetHashCode().ToString());
                        break;
                }
                System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
            });

            AuthModeSelectionChangedCommand = new Command<object>(async (args) =>
            {
                // The command argument is not used, and the picked chip is read from
                // SelectedAuthMode.
                if (SelectedAuthMode is not SelviMexAuthModeItem mode)
                    return;
                // Picking the mode that is already stored writes nothing, and this includes the
                // initial selection set in the constructor.
                if (mode.Kind == _entity.AccessLevel)
                    return;
                var previous = _entity.AccessLevel;
                // The level is set on the entity before the save so the save stores it. On failure
                // the previous value goes back, so the entity keeps matching the store.
                _entity.AccessLevel = mode.Kind;
                if (await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(_entity))
                {
                    _isChanged = true;
                    // Recomputed from the saved entity so the cover card's access text shows the
                    // new mode.
                    AccessControlText = AppUtilityHelper.GetObroLixAccessControl(_entity);
                }
                else
                {
                    _entity.AccessLevel = previous;
                }
            });
        }

        /// <summary>
        /// Gives the story an index code as the story tab's index-code entry does: asked first, 1000 of the user's
        /// fuel (topped up in the fuel popup when short), the agent's new index paid for by a credit row and the
        /// user's credit, any other story holding the code losing it, the code stored on the story and the index
        /// pointing to it; the popup then shows the code.
        /// </summary>
        async Task MakeObroLixCode()
        {
            // The cost in fuel units. It is taken from the fuel entity, recorded as the credit
            // row's Amount, and subtracted from the user's credit amount.
            var mileagerequirements = 1000d;
            var userentity = GlobalParameters.Instance.UserEntity;
            // Returns at once when the story already has a code, nobody is signed in, or the user
            // declines the confirmation.
            if (!string.IsNullOrEmpty(_entity.ObroLixCode) || userentity is null
                || !await Shell.Current.DisplayAlertAsync("알림", "엑시북에 인덱스 코드를 생성하시겠습니까?", "예", "아니오"))
                return;
            var userfuelentity = GlobalParameters.Instance.ObroLixFuelDataEntity;
            // For example, a CurrentLevel of 600 is below 1000, so the fuel popup opens. After a
            // top-up to 1600 the purchase goes ahead and leaves 600.
            if (userfuelentity.CurrentLevel < mileagerequirements)
            {
                var result = await Shell.Current.ShowPopupAsync<bool>(new RensaTixFuelManagerPopup(new RensaTixFuelManagerViewModel(GlobalParameters.Instance.ObroLixEntity, userfuelentity)));
                if (result.WasDismissedByTappingOutsideOfPopup || !result.Result)
                    return;
                // Read again from GlobalParameters so that a top-up made in the popup is seen
                // before the level is checked a second time.
                userfuelentity = GlobalParameters.Instance.ObroLixFuelDataEntity;
                if (userfuelentity?.CurrentLevel < mileagerequirements)
                {
                    await Shell.Current.DisplayAlertAsync("알림", "현재 사용가능한 연료가 부족합니다. 충전해 주세요.", "확인");
                    return;
                }
            }
            if (userfuelentity != null)
            {
                userfuelentity.CurrentLevel -= mileagerequirements;
                await ObroLixServiceManager.Instance.SaveObroLixFuelDataEntityAsync(userfuelentity);
            }

            var request = new DataItem { Guid = System.Guid.NewGuid().ToString().ToUpper(), Name = "CreateObroLixIndex", Properties = new Properties(), Items = new List<DataItem>() };
            request.Properties.Set("ObroLixKind", "SelviMex");
            request.Properties.Set("SelviMexEntity", _entity.RowKey);
            request.Properties.Set("UserEntity", userentity.RowKey);
            var resultfromserver = await PELTAVIAAgentManager.GetObroLixIndexing(request);
            // A missing or non-OK reply shows a toast and stops. An OK reply whose message is not
            // Complete stops without a message.
            if (resultfromserver is null || resultfromserver.Status != "OK" || resultfromserver.Data is null)
            {
                SystemMessageHelper.ToastMessage("인덱스 코드가 발급되지 않았습니다.");
                return;
            }
            if (resultfromserver.Message != "Complete")
                return;

            // The agent's reply carries the Guid of the new index row. That row is marked paid and
            // assigned, and it points to the credit row through PaymentGuid while the credit row
            // points back through LinkGuid.
            var resultindex = await ObroLixServiceManager.Instance.GetObroLixIndexingDataEntityAsync(resultfromserver.Data.Guid);
            var creditentity = new PELTAVIACreditItemDataEntity(System.Guid.NewGuid().ToString().ToUpper(), userentity.RowKey)
            {
                Kind = "Consume",
                LinkGuid = resultindex.RowKey,
                Amount = mileagerequirements,
                Status = "Paid",
            };
            resultindex.PaymentTimeStamp = DateTimeOffset.UtcNow;
            resultindex.PaymentStatus = "Paid";
            resultindex.Version = "1.0";
            resultindex.PaymentGuid = creditentity.RowKey;
            resultindex.Status = "Assign";
            if (!await ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(resultindex))
                return;
            // The credit amount is lowered in memory and reaches the store only with the user
            // row's save. The steps stop at the first save that fails.
            userentity.PELTAVIACreditAmount -= mileagerequirements;
            if (!await ObroLixServiceManager.Instance.SavePELTAVIACreditItemDataEntityAsync(creditentity)
                || !await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(userentity))
                return;
            // Any story already holding this class code and code has both cleared and saved before
            // the code is given to this story.
            foreach (var item in await ObroLixServiceManager.Instance.GetSelviMexDataEntityByObroLixIndexingCodeAsync(resultindex.ObroLixClassCode, resultindex.ObroLixCode))
            {
                item.ObroLixClassCode = string.Empty;
                item.ObroLixCode = string.Empty;
                await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(item);
            }
            _entity.ObroLixClassCode = resultindex.ObroLixClassCode;
            _entity.ObroLixCode = resultindex.ObroLixCode;
            // Only after the story itself is saved is the index row pointed back to it, and only
            // then do the popup's code properties and _isChanged update.
            if (await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(_entity))
            {
                resultindex.ObroLixGuid = _entity.RowKey;
                resultindex.ObroLixKind = "SelviMex";
                await ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(resultindex);
                ObroLixClassCode = _entity.ObroLixClassCode;
                ObroLixCode = _entity.ObroLixCode;
                _isChanged = true;
            }
        }
    }
}
