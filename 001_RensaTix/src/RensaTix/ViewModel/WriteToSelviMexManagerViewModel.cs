using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Helpers;
using RensaTix.Views.PELTAVIATalk;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// WriteToSelviMexManager's data: the story books registered on the objet (to pick one), the chat
/// item to write and an optional title and description. "WriteToSelviMex" hands the item to the
/// chosen book's story view model (its shown page's, or one made for it), as a book chat's
/// "AddRensaTixItemData" does, and closes the page.
/// </summary>
public partial class WriteToSelviMexManagerViewModel : ObservableObject
{
    readonly ObroLixDataEntity _entity;
    readonly PELTAVIATalkViewItemViewModel _item;
    bool _isLoaded;

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private bool _hasDescriptionMode = true;

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _abstractText;

    public ObservableCollection<ObroLixCoverViewModel> Contentltems { get; } = new ObservableCollection<ObroLixCoverViewModel>();

    public ObservableCollection<PELTAVIATalkViewItemViewModel> TalkDataItemViewList { get; } = new ObservableCollection<PELTAVIATalkViewItemViewModel>();

    public ICommand NavigateCommand { get; set; }

    public ICommand SelviMexItemCommand { get; set; }

    public WriteToSelviMexManagerViewModel(ObroLixDataEntity entity, PELTAVIATalkViewItemViewModel item)
    {
        _entity = entity;
        _item = item;
        if (item != null)
            TalkDataItemViewList.Add(item);

        // A tapped book becomes the only selected one.
        SelviMexItemCommand = new Command<CommandParamData>((param) =>
        {
            foreach (var book in Contentltems)
            {
                book.IsSelected = book.Guid == param?.Guid;
            }
        });

        NavigateCommand = new Command<string>(async (param) =>
        {
            switch (param)
            {
                case "OnAppearing":
                    if (!_isLoaded)
                    {
                        _isLoaded = true;
                        await LoadSelviMexItems();
                    }
                    break;
                case "EditTitleProperty":
                    {
                        string title = await Shell.Current.DisplayPromptAsync("제목", "제목을 입력하세요.", "확인", "취소", initialValue: TitleText ?? "");
                        if (title == null) break;
                        string description = await Shell.Current.DisplayPromptAsync("설명", "설명을 입력하세요.", "확인", "취소", initialValue: AbstractText ?? "");
                        TitleText = title;
                        if (description != null) AbstractText = description;
                    }
                    break;
                case "WriteToSelviMex":
                    {
                        var selected = Contentltems.FirstOrDefault(x => x.IsSelected);
                        if (selected?.Entity == null || _item == null)
                        {
                            SystemMessageHelper.ToastMessage("스토리북을 선택하세요.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                            break;
                        }
                        // The story page the shell holds for the book takes the item; with none, a story view model of the book,
                        // loaded as its page loads it, takes and stores it, and listens no longer. Only that one takes it: a
                        // closed page's view model may still listen on the book's token.
                        var token = "RensaTix" + selected.Entity.RowKey;
                        var story = ShownStory(token);
                        var shown = story != null;
                        if (!shown)
                        {
                            story = new SelviMexContentViewModel(selected.Entity);
                            await story.ExecuteCommandB("NavigatedTo");
                        }
                        await story.AddRensaTixItemData(_item);
                        if (!shown)
                            WeakReferenceMessenger.Default.UnregisterAll(story);
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                    }
                    break;
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
            }
            Trace.WriteLine($"NavigateCommand = {param}");
        });
    }

    /// <summary>
    /// The view model of a story page the shell holds (its sections' pages and stacks, its modal pages) that listens on the token.
    /// </summary>
    static SelviMexContentViewModel ShownStory(string token)
        => Shell.Current is Shell shell ? shell.Items.SelectMany(i => i.Items)
            .SelectMany(s => s.Items.Select(c => ((IShellContentController)c).Page).Concat(s.Stack)).Concat(shell.Navigation.ModalStack)
            .Select(p => p?.BindingContext as SelviMexContentViewModel)
            .FirstOrDefault(vm => vm != null && WeakReferenceMessenger.Default.IsRegistered<MessageData, string>(vm, token)) : null;

    /// <summary>
    /// The objet's active "SelviMex" item rows, each shown by its book's cover.
    /// </summary>
    async Task LoadSelviMexItems()
    {
        if (_entity == null)
            return;

        IsBusy = true;
        try
        {
            Contentltems.Clear();
            var items = await ObroLixServiceManager.Instance.GetObroLixItemDataEntityByObroLixGuidAsync(_entity.RowKey);
            foreach (var item in items ?? new List<ObroLixItemDataEntity>())
            {
                if (item.Kind != "SelviMex" || item.ActiveStatus != "Active")
                    continue;
                var book = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.SelviMexGuid);
                if (book == null)
                    continue;
                Contentltems.Add(new ObroLixCoverViewModel(book)
                {
                    Guid = book.RowKey,
                    Entity = book,
                    TitleText = book.TitleText,
                    AbstractText = book.AbstractText,
                    ObroLixCode = book.ObroLixCode,
                    ObroLixClassCode = book.ObroLixClassCode,
                    TimeStamp = DateTimeFormat.SimpleEasyFormat(book.DocumentCreationTimeStamp),
                    Command = SelviMexItemCommand,
                    CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, book.CoverImage, "coverimage"),
                });
            }
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException(GetType().Name, nameof(LoadSelviMexItems), ex);
        }
        finally
        {
            IsBusy = false;
        }
    }
}
