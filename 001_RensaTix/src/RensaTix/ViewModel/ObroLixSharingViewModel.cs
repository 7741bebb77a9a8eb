/*
 * Backs a page that shows one entity's sharing code, a QR text and a badge view, and saves a
 * captured photo to the device album. The constructor keeps the entity and the localization
 * manager, then InitPage builds NavigateCommand, which acts on strings sent from the view. The
 * "Opened" command splits the code and builds the display view model on the dispatcher.
 * "PrintBadge" and "ExitPage" only send messages to the view, addressed by this instance's hash
 * code. SetPhotoFilePath stores the path, saves the file, waits for the alert to be dismissed, and
 * then sends "ExitPage".
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    public partial class ObroLixSharingViewModel : ObservableObject
    {
        /// <summary>
        /// Its CurrentCulture.Name becomes the locale parameter of the QR text built in the
        /// "Opened" case.
        /// </summary>
        private readonly ILocalizationResourceManager _resourceManager;
        /// <summary>
        /// Holds the entity shown on the page; it is only assigned in the constructor.
        /// </summary>
        private readonly ObroLixDataEntity _entity;

        [ObservableProperty]
        bool isBusy;

        [ObservableProperty]
        string photoFilePath;
        [ObservableProperty]
        ObroLixViewModel currentObroLixViewModel;

        [ObservableProperty]
        string obroLixCode;
        [ObservableProperty]
        string obroLixCodeGroupCode;
        [ObservableProperty]
        string obroLixCodeHeadCode;
        [ObservableProperty]
        string obroLixCodeTailCode;
        /// <summary>
        /// Default QR text, replaced on "Opened" only when the code is exactly 11 characters long.
        /// </summary>
        [ObservableProperty]
        string obroLixCodeQRCodeText = "https://www.objet.example/objet";
        public ObroLixSharingViewModel(ObroLixDataEntity entity)
        {
            _resourceManager = Microsoft.Maui.IPlatformApplication.Current.Services.GetService<ILocalizationResourceManager>();
            _entity = entity;
            // NavigateCommand is assigned only by InitPage, so it stays null until this call.
            InitPage();
        }
        public void SetPhotoFilePath(string path)
        {
            // Set this first, because SavePhotoToSelectedFolderAsync saves PhotoFilePath and only
            // uses its argument for the existence check.
            this.PhotoFilePath = path;
            // The work is queued on the main thread because it shows alerts, so this method
            // returns before the save finishes.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await SavePhotoToSelectedFolderAsync(path);
                // Sent after the alert is dismissed, and also after an early return for a missing
                // file, so the page exits in every case.
                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData
                {
                    CommandParam = "ExitPage"
                }), this.GetHashCode().ToString());
            });
        }
        public async Task SavePhotoToSelectedFolderAsync(string sourceImagePath)
        {
            // A null, empty or missing path returns with no alert.
            if (string.IsNullOrEmpty(sourceImagePath) || !File.Exists(sourceImagePath))
            {
                return;
            }
            // Save captured photo to album (shows in Poto app)
            var saveOk = await Utility.SaveImageToAlbumAsync(this.PhotoFilePath);
            if (!saveOk)
            {
                await Shell.Current.DisplayAlert("알림", "이미지 저장에 실패했습니다.", "OK");
            }
            else
            {
                await Shell.Current.DisplayAlert("알림", "앱범 폴더에 저장되었습니다. 프린터로 해당 앨범에서 찾아 인쇄할수 있습니다.", "OK");
            }
        }
        public ICommand NavigateCommand { get; set; }
        private void InitPage()
        {
            // Unknown strings and the lifecycle strings fall through and do nothing.
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Opened":
                        // The dispatched lambda is not awaited, so the command returns before
                        // these properties are set.
                        Shell.Current.Dispatcher.Dispatch(async () =>
                        {
                            ObroLixCode = _entity.ObroLixCode;
                            // For example, "ABC1234WXYZ" gives group "ABC", head "1234" and tail
                            // "WXYZ"; any other length leaves the three parts and the QR text
                            // unchanged.
                            if (!string.IsNullOrEmpty(ObroLixCode) && ObroLixCode.Length == 11)
                            {
                                ObroLixCodeGroupCode = ObroLixCode.Substring(0, 3);
                                ObroLixCodeHeadCode = ObroLixCode.Substring(3, 4);
                                ObroLixCodeTailCode = ObroLixCode.Substring(7, 4);
                                ObroLixCodeQRCodeText = $"http://www.objet.example/objet?obrolixcode={ObroLixCode}&locale={_resourceManager.CurrentCulture.Name}";
                            }
                            // A new view model is built on each "Opened", with its fields copied
                            // straight from the entity.
                            CurrentObroLixViewModel = new ObroLixViewModel(_entity, true)
                            {
                                Kind = "MyObjet",
                                Guid = _entity.RowKey,
                                TitleText = _entity.Title,
                                DescriptionText = _entity.Description,
                                ObjetNameText = _entity.ObjetName,
                                Date = DateTimeFormat.EasyFormat(_entity.RegitserationTimeStamp),
                                ObroLixCode = _entity.ObroLixCode,
                                ObroLixClassCode = _entity.ObroLixClassCode,
                                AccessControlText = AppUtilityHelper.GetObroLixAccessControl(_entity),
                            };
                        });
                        break;
                    case "PrintBadge":
                        // The token is this instance's hash code, so only a recipient registered
                        // under the same token gets the message.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData
                        {
                            CommandParam = "SavePhoto"
                        }), this.GetHashCode().ToString());
                        break;
                    case "ExitPage":
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData
                        {
                            CommandParam = "ExitPage"
                        }), this.GetHashCode().ToString());
                        break;
                    case "OnAppearing":
                        break;
                    case "OnDisappearing":
                        break;
                    default:
                        break;
                }
            }, (arg) =>
            {
                // Can-execute always returns true, so the command is never disabled.
                return true;
            });
        }
    }
}
