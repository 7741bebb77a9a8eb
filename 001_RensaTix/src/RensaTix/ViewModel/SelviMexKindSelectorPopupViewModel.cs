/*
 * Drives a popup where the user picks a storybook kind and moves through three wizard states:
 * "SelviMexSelect", then "SelviMexCoverImageSelect", then "SelviMexInfoEditorSelect". The view
 * sends string parameters to NavigateCommand. "Opened" fills SelviMexKindltems, and
 * ContentItemCommand keeps exactly one cover selected. "GoNext" and "GoBack" step CurrentState. At
 * the last state, "GoNext" turns the selected cover and the image editor's change list into a
 * BookKindOption. Results reach the view only through WeakReferenceMessenger messages tokened by
 * this instance's hash code, so the receiving view must register with that same token.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Command = Microsoft.Maui.Controls.Command;
using RensaTix.Controls;
using RensaTix.Helpers;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
namespace RensaTix.ViewModel
{
    public partial class SelviMexKindSelectorPopupViewModel : ObservableObject
    {

        /// <summary>
        /// The toolkit's source generator turns each [ObservableProperty] field into a public
        /// property that raises PropertyChanged, which is why the class is partial. The constructor
        /// assigns this one through its generated CurrentImageCollectionEditor property.
        /// </summary>
        [ObservableProperty]
        ImageCollectionEditingViewModel _currentImageCollectionEditor;

        [ObservableProperty]
        bool _isBusy = false;
        [ObservableProperty]
        bool _isItemProgEnable = false;

        [ObservableProperty]
        int _itemProgIndex = 0;

        [ObservableProperty]
        int _itemProgMax = 0;

        [ObservableProperty]
        string _itemProgText = string.Empty;

        [ObservableProperty]
        bool _IsLoaded = false;

        /// <summary>
        /// Plain auto-properties that raise no change event on their own. The "Select" branch of
        /// ContentItemCommand overwrites them with the chosen cover's texts and raises the events
        /// by hand.
        /// </summary>
        public string TitleText { get; set; } = "새로운 스토리북";
        public string DescriptionText { get; set; } = "새로운 스토리북입니다. ";


        /// <summary>
        /// Holds one of the three state names that NavigateCommand switches on. Any other value
        /// makes "GoNext" and "GoBack" do nothing.
        /// </summary>
        string _currentState = "SelviMexSelect";
        bool _canStateChange = true;


        /// <summary>
        /// InitPage runs first because it creates the commands and the empty SelviMexKindltems
        /// collection that later steps use. The editor allows one image, has no title or abstract
        /// input, and starts with an empty change list that GoNext reads later.
        /// </summary>
        public  SelviMexKindSelectorPopupViewModel()
        {
            this.InitPage();
            this.CurrentImageCollectionEditor = new ImageCollectionEditingViewModel()
            {
                DefaultBlobContainer = ObroLixServiceManager.SelviMexDataContainer,
                HasTitleAndAbstractInput = false, 
                ImageSelectionCount = 1,
                ImageEditCollectionDataList = new List<ImageEditCollectionData>()
            };
        }
        /// <summary>
        /// Stays null until "GoNext" is run at the "SelviMexInfoEditorSelect" state with a selected
        /// cover. It is rebuilt on each such run.
        /// </summary>
        public BookKindOption CurrentBookKindOption { get; set; }
       

        public ObservableCollection<SelviMexCoverViewModel> SelviMexKindltems { get; set; }


        public ICommand NavigateCommand { get; set; }

        public ICommand ContentItemCommand { get; set; }
        /// <summary>
        /// Builds both commands and the item collection. Both commands report canExecute as true
        /// for any argument, so the view never disables them.
        /// </summary>
        void InitPage()
        {
            this.NavigateCommand = new Microsoft.Maui.Controls.Command<string>(async (param) =>
            {
                if (param == "Opened")
                {
                    // The short delay runs before loading, and the async lambda leaves the command
                    // call without waiting for the load.
                    await Task.Delay(100);
                    // The load appends four covers to the collection and does not clear it first.
                    await LoadBookKindItems();
                }
                else if (param == "ShowSampleSelviMex")
                {
                    var selected = this.SelviMexKindltems.FirstOrDefault(x => x.IsSelected);
                    if (selected != null && !string.IsNullOrEmpty(selected.ObroLixCode))
                    {
                        // The lookup is by the selected cover's ObroLixCode. Only the story
                        // item is given a code in LoadBookKindItems, so for the other kinds no
                        // lookup is made.
                        var bookItems = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.ObroLixCode == selected.ObroLixCode);
                        // Navigation only happens when the lookup result is a SelviMexDataEntity.
                        // Any other result, including null, ends the branch silently.
                        if (bookItems is SelviMexDataEntity book)
                        {
                            // The call is fire-and-forget, so navigation does not wait on it. A
                            // missing user entity passes null as the last argument.
                            PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", book.RowKey, book.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);

                            var data = new ShellShareData()
                            {
                                Guid = book.RowKey,
                                Kind = $"OpenSelviMex",
                                Data = book,
                            };

                            // The share data travels under the key "CurrentShellShareData", and
                            // the target page must read that same key.
                            var p = new ShellNavigationQueryParameters
                            {
                                { $"CurrentShellShareData",data},
                            };

                            await Shell.Current.GoToAsync($"SelviMexViewrManager", true, p);
                        }
                    }
                }
                else if (param == "GoNext")
                {
                    switch (this.CurrentState)
                    {
                        case "SelviMexSelect":
                            this.CurrentState = "SelviMexCoverImageSelect";
                            break;
                        case "SelviMexCoverImageSelect":
                            this.CurrentState = "SelviMexInfoEditorSelect";
                            break;
                        case "SelviMexInfoEditorSelect":
                            // With no selected cover the whole step is skipped. The state stays at
                            // "SelviMexInfoEditorSelect" and no "Save" message is sent.
                            var selected = this.SelviMexKindltems.FirstOrDefault(x => x.IsSelected);
                            if (selected != null)
                            {
                                this.CurrentBookKindOption = new BookKindOption
                                {
                                    BookOption = selected.Option,
                                    TitleText = this.TitleText,
                                    DescriptionText = this.DescriptionText,
                                    Files = new List<string>()
                                };

                                // Only local files are carried into Files. For example, an
                                // "Update" with UpdateLocaltion "Local" adds UpdatedFile, and an
                                // "Add" with Localtion "Local" adds File. A "Remove" of a "Remote"
                                // file deletes it from its blob container, one awaited call at a
                                // time. Any other action or location is ignored.
                                foreach (var item in this.CurrentImageCollectionEditor.ImageEditCollectionDataList)
                                {

                                    switch (item.Action)
                                    {
                                        case "Update":
                                            if (item.UpdateLocaltion == "Local")
                                                this.CurrentBookKindOption.Files.Add(item.UpdatedFile);
                                            break;
                                        case "Add":
                                            if (item.Localtion == "Local")
                                                this.CurrentBookKindOption.Files.Add(item.File);
                                            break;
                                        case "Remove":
                                            if (item.Localtion == "Remote")
                                                _ = await ObroLixServiceManager.Instance.RemoveFileAtContainer(item.File, item.BlobContainer);
                                            break;

                                    }

                                }
                                // The state is not advanced after saving. The view that receives
                                // this message decides what happens next.
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "Save" }), this.GetHashCode().ToString());
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (param == "GoBack")
                {
                    switch (this.CurrentState)
                    {
                        case "SelviMexCoverImageSelect":
                            this.CurrentState = "SelviMexSelect";
                            break;
                        case "SelviMexInfoEditorSelect":
                            this.CurrentState = "SelviMexCoverImageSelect";
                            break;
                        // The first state has no earlier step, so "GoBack" leaves it unchanged.
                        case "SelviMexSelect":
                            break;
                        default:
                            break;
                    }

                }
                else if (param == "Save")
                {
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "Save" }), this.GetHashCode().ToString());
                }
                else if (param == "ExitPage")
                {

                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "ExitPage" }), this.GetHashCode().ToString());

                }
                // Every parameter is logged, including ones that match no branch.
                Trace.WriteLine($"NavigateCommand = {param}");

            }, (arg) =>
            {
                bool canExecute = true;
                return canExecute;
            });

            this.ContentItemCommand = new Microsoft.Maui.Controls.Command<CommandParamData>( async (param) =>
             {
                 // Matching is by Guid. If no cover has the given Guid, every cover ends up
                 // unselected and the title and description keep their old values.
                 if (param?.CommandParam == "Select")
                 {
                     foreach (var item in this.SelviMexKindltems)
                     {
                         if (param.Guid == item.Guid)
                         {
                             item.IsSelected = true;
                         }
                         else
                         {
                             item.IsSelected = false;
                         }
                     }
                     // Found again after the loop so the texts come from whichever cover the loop
                     // actually marked.
                     var current = this.SelviMexKindltems.FirstOrDefault(x => x.IsSelected == true);
                     if (current != null)
                     {
                         this.TitleText = current.TitleText;
                         this.DescriptionText =current.AbstractText;
                         this.OnPropertyChanged(nameof(TitleText));
                         this.OnPropertyChanged(nameof(DescriptionText));
                     }
                 }
                 Trace.WriteLine($"MDXContentItemCommand = {param?.GetType()}");
             }, (arg) =>
             {
                 bool canExecute = true;
                 return canExecute;
             });

            this.SelviMexKindltems = new ObservableCollection<SelviMexCoverViewModel> ();

        }

        /// <summary>
        /// Builds the four covers in order, awaiting each cover image from the "coverimage" folder
        /// of the SelviMex container in turn. Each cover gets a fresh upper-case Guid, passed to
        /// its constructor and also set on Guid, and the Guid property is what "Select" matches on.
        /// </summary>
        async Task LoadBookKindItems()
        {
            var guidString = Guid.NewGuid().ToString().ToUpper();
            var selvimexKindStoryContent = new SelviMexCoverViewModel(guidString) { Guid = guidString, TitleText = "스토리형식의 스토리북 ", AbstractText = "통상의 블로그 또는 책형식의 스토리북을 생성합니다." };

            selvimexKindStoryContent.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, "CO_selvimexstory.jpg", "coverimage");

            selvimexKindStoryContent.SelviMexKind = "PELTAVIAStoryBook";
            selvimexKindStoryContent.Command = this.ContentItemCommand;
            // The story cover starts selected, so GoNext and ShowSampleSelviMex have a selection
            // even before the user taps one. Its title and description are not copied into
            // TitleText and DescriptionText until "Select" runs.
            selvimexKindStoryContent.IsSelected = true;
            selvimexKindStoryContent.ObroLixCode = "50067606415";
            // Option is what later becomes BookOption. Three covers share SelviMexKind
            // "PELTAVIAStoryBook", and only Option tells them apart.
            selvimexKindStoryContent.Option = "EditPELTAVIAStoryBook";

            SelviMexKindltems.Add(selvimexKindStoryContent);

            guidString = Guid.NewGuid().ToString().ToUpper();
            var selvimexKindSocialFeedContent = new SelviMexCoverViewModel(guidString) { Guid = guidString, TitleText = "소셜미디어 피드형식 스토리북", AbstractText = "소셜미디어  피드형식 스토리북을 생성합니다." };
            selvimexKindSocialFeedContent.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, "CO_selvimexsocialfeed.jpg", "coverimage");
            // This is the only cover whose SelviMexKind differs from the others.
            selvimexKindSocialFeedContent.SelviMexKind = "PELTAVIASoicalStoryBook";
            selvimexKindSocialFeedContent.Command = this.ContentItemCommand;
            selvimexKindSocialFeedContent.Option = "EditAsPELTAVIASoicalStoryBook";


            SelviMexKindltems.Add(selvimexKindSocialFeedContent);

            guidString = Guid.NewGuid().ToString().ToUpper();
            var selvimexKindTimelineContent = new SelviMexCoverViewModel(guidString) { Guid = guidString, TitleText = "타임라인 형식 스토리북", AbstractText = "일기및 일지형식이 스토리북을 생성합니다." }; 
            selvimexKindTimelineContent.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, "CO_selvimextimeline.jpg", "coverimage");


            selvimexKindTimelineContent.SelviMexKind = "PELTAVIAStoryBook";
            selvimexKindTimelineContent.Command = this.ContentItemCommand;
            selvimexKindTimelineContent.Option = "EditAsPELTAVIATimeLineBook";

            SelviMexKindltems.Add(selvimexKindTimelineContent);


            guidString = Guid.NewGuid().ToString().ToUpper();

            var selvimexKindShortMediaContent = new SelviMexCoverViewModel(guidString) { Guid = guidString, TitleText = "간편 쵸츠미디어형식 스토리북", AbstractText = "쵸츠미디어형식형식의 스토리북을 생성합니다."};

            selvimexKindShortMediaContent.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, "CO_selvimexshortmedia.jpg", "coverimage");
            selvimexKindShortMediaContent.SelviMexKind = "PELTAVIAStoryBook";
            selvimexKindShortMediaContent.Command = this.ContentItemCommand;
            selvimexKindShortMediaContent.Option = "EditAsPELTAVIAShortStoryBook";
            SelviMexKindltems.Add(selvimexKindShortMediaContent);
        }
        /// <summary>
        /// The setter raises PropertyChanged even when the value is unchanged, so bindings refresh
        /// on every assignment.
        /// </summary>
        public string CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;
                this.OnPropertyChanged(nameof(CurrentState));
            }
        }



        public bool CanStateChange
        {
            get { return _canStateChange; }
            set
            {
                _canStateChange = value;
                this.OnPropertyChanged(nameof(CanStateChange));
            }
        }
    }

    /// <summary>
    /// Carries the result of the wizard: the chosen Option, the final title and description, and
    /// the local file paths to upload.
    /// </summary>
    public  class BookKindOption
    {
        public string BookOption { get; set; }
        public string TitleText { get; set; }
        public string DescriptionText { get; set; }

        /// <summary>
        /// Defaults to true, and nothing in the wizard sets it.
        /// </summary>
        public bool HasTemplate { get; set; } = true;
        /// <summary>
        /// Has no initializer, so it stays null unless set. The wizard always sets it to a new list
        /// before filling it.
        /// </summary>
        public List<string> Files { get; set; } 

    }
}
