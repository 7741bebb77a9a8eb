/*
 * Holds the state behind a chat manager page that can show one cached chat panel for an object
 * entity or a book entity. ApplyQueryAttributes takes a ShellShareData from the query under the
 * key "CurrentShellShareData", keeps it in a field, and on the main thread picks or builds the
 * panel and sets the title, label and mode flags from its Kind. NavigateCommand later reads the
 * same stored data to leave the page or to open the matching detail route, passing a new
 * ShellShareData under that same key. Panels are cached per RowKey, so reopening an entity reuses
 * its panel.
 */
using RensaTix.Views.PELTAVIATalk;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.ProgressBar;
using System.Diagnostics;
using System.Windows.Input;

namespace RensaTix.ViewModel;

public partial class ObroLixChattingManagerViewModel : ObservableObject
{
    #region Property

    /// <summary>
    /// The CommunityToolkit source generator turns each of these fields into a public property that
    /// raises change notifications, and bindings use those properties.
    /// </summary>
    [ObservableProperty]
    private bool _isBusy;
    [ObservableProperty]
    private string _titleText;
    [ObservableProperty]
    private string _goToObjetText;
    [ObservableProperty]
    private bool _isSelviMex;
    [ObservableProperty]
    private bool _isSelviMexEdit;
    [ObservableProperty]
    private bool _isObroLix;
    /// <summary>
    /// Set only through GetObroLixManagerView, so it always refers to a panel that is also held in
    /// _activeObroLixManagerViewList.
    /// </summary>
    [ObservableProperty]
    private ObroLixChattingManagerViewPanel? _currentObroLixChattingManagerViewPanel;

    #endregion

    #region Data Binding

    /// <summary>
    /// Written by ApplyQueryAttributes and read by the ExitPage and GotoObroLix commands; while it
    /// is null, ExitPage goes to //MainTab and GotoObroLix does nothing.
    /// </summary>
    private ShellShareData _shellsharedata;
    
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (query != null)
            {
                // A query without this key leaves the stored data, panel and labels unchanged.
                if (query.ContainsKey("CurrentShellShareData") == true)
                {
                    // The as cast gives null when the value is not a ShellShareData, rather than
                    // throwing.
                    _shellsharedata = query["CurrentShellShareData"] as ShellShareData;

                    Trace.WriteLine($"CurrentShellShareData {GetType().Name} = {_shellsharedata.Guid} {_shellsharedata.Kind} {_shellsharedata.Data}");

                    // The bound properties and the panel are assigned on the main thread because
                    // they drive the UI.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if (_shellsharedata != null)
                        {
                            switch (_shellsharedata?.Kind)
                            {
                                case "ObroLix":

                                    // A Data object of another type makes the cast return null, so
                                    // the case sets nothing.
                                    ObroLixDataEntity? obrolixentity = _shellsharedata.Data as ObroLixDataEntity;
                                    if (obrolixentity != null)
                                    {
                                        CurrentObroLixChattingManagerViewPanel = GetObroLixManagerView(obrolixentity);

                                        // The mode flags are only ever set to true here; any other
                                        // Param leaves their earlier value unchanged.
                                        if (_shellsharedata?.Param == "FromChattingManager") IsObroLix = true;

                                        TitleText = obrolixentity.Title;
                                        GoToObjetText = "오브제 보기";
                                    }

                                    break;

                                case "SelviMex":

                                    SelviMexDataEntity? selvimexentity = _shellsharedata.Data as SelviMexDataEntity;
                                    if (selvimexentity != null)
                                    {
                                        // "SelviMex" and "SelviMexEdit" share one panel for the same
                                        // book, since both key on its RowKey.
                                        CurrentObroLixChattingManagerViewPanel = GetObroLixManagerView(selvimexentity);

                                        if (_shellsharedata?.Param == "FromChattingManager") IsSelviMex = true;

                                        TitleText = selvimexentity.TitleText;
                                        GoToObjetText = "스토리북 보기";
                                    }

                                    break;

                                // Builds the panel and title the same way as "SelviMex". Only the
                                // button label and the IsSelviMexEdit flag differ.
                                case "SelviMexEdit":

                                    SelviMexDataEntity? selvimexeditentity = _shellsharedata.Data as SelviMexDataEntity;
                                    if (selvimexeditentity != null)
                                    {
                                        CurrentObroLixChattingManagerViewPanel = GetObroLixManagerView(selvimexeditentity);

                                        if (_shellsharedata?.Param == "FromChattingManager") IsSelviMexEdit = true;

                                        TitleText = selvimexeditentity.TitleText;
                                        GoToObjetText = "스토리북 편집";
                                    }

                                    break;
                            }
                        }
                    });
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions raised inside the main-thread lambda are not thrown from this try block,
            // so they are not logged here.
            Trace.WriteLine(@"RensaTixMainPage ApplyQueryAttributes Exception = " + ex.Message);
        }
    }

    #endregion

    #region Navigate

    /// <summary>
    /// Both commands are public with setters so the view can bind them. InitPage assigns
    /// NavigateCommand when the view model is constructed.
    /// </summary>
    public ICommand NavigateCommand { get; set; }
    public ICommand ChattingItemCommand { get; set; }

    private void InitPage()
    {
        // Command<string> passes the binding's CommandParameter as param. The lifecycle cases are
        // accepted but do nothing.
        NavigateCommand = new Command<string>(async (param) =>
        {
            switch (param)
            {
                case "NavigatedTo":

                    break;
                case "OnAppearing":

                    break;
                case "OnDisappearing":

                    break;
                case "SelectObroLixChatPanel":

                    Trace.WriteLine("ChattingManagerViewModel NavigateCommand : " + param);
                    break;
                case "ExitPage":

                    // Option may hold a return route. For example, an Option of
                    // "//MainTab/SelviMex" sends the user back there, while a null or empty Option
                    // falls back to the root tab.
                    string? shellOption = _shellsharedata?.Option;
                    if (!string.IsNullOrEmpty(shellOption))
                        await Shell.Current.GoToAsync(shellOption, true);
                    else
                        await Shell.Current.GoToAsync($"//MainTab");

                    break;

                case "GotoObroLix":

                    // Routes by the Kind of the data that opened this page. Each branch gives the
                    // target page a fresh ShellShareData whose Guid is the entity's RowKey and
                    // whose Data is the same entity.
                    if (_shellsharedata != null)
                    {
                        switch (_shellsharedata?.Kind)
                        {
                            case "SelviMex":

                                SelviMexDataEntity? selvimexentity = _shellsharedata.Data as SelviMexDataEntity;
                                if (selvimexentity != null)
                                {
                                    // Kind changes from "SelviMex" to "OpenSelviMex" so the book
                                    // page can tell viewing apart from editing.
                                    ShellShareData _shareData = new ShellShareData { Guid = selvimexentity.RowKey, Kind = "OpenSelviMex", Data = selvimexentity };
                                    // Navigated To SelviMexViewPage
                                    var shellParam = new ShellNavigationQueryParameters
                                    {
                                        { "CurrentShellShareData", _shareData },
                                    };

                                    await Shell.Current.GoToAsync($"//MainTab/SelviMex", true, shellParam);
                                }

                                break;

                            case "SelviMexEdit":

                                SelviMexDataEntity? selvimexeditentity = _shellsharedata.Data as SelviMexDataEntity;
                                if (selvimexeditentity != null)
                                {
                                    // Same target route as viewing; only the Kind "EditSelviMex"
                                    // makes the book page open in edit mode.
                                    ShellShareData _shareData = new ShellShareData { Guid = selvimexeditentity.RowKey, Kind = "EditSelviMex", Data = selvimexeditentity };

                                    // Navigated To SelviMexViewPage
                                    var shellParam = new ShellNavigationQueryParameters
                                    {
                                        { "CurrentShellShareData", _shareData },
                                    };

                                    await Shell.Current.GoToAsync($"//MainTab/SelviMex", true, shellParam);
                                }

                                break;

                            case "ObroLix":

                                ObroLixDataEntity? obrolixobjet = _shellsharedata.Data as ObroLixDataEntity;
                                if (obrolixobjet != null)
                                {
                                    // An object keeps the Kind "ObroLix" and goes to the object
                                    // collection tab rather than the book tab.
                                    ShellShareData _shareData = new ShellShareData { Guid = obrolixobjet.RowKey, Kind = "ObroLix", Data = obrolixobjet };
                                    // The parameters are passed under "CurrentShellShareData", the
                                    // same key ApplyQueryAttributes reads, so pages that read it
                                    // the same way find the data there.
                                    var shellParam = new ShellNavigationQueryParameters
                                    {
                                        { "CurrentShellShareData", _shareData },
                                    };

                                    await Shell.Current.GoToAsync($"//MainTab/ObroLixCollection", true, shellParam);
                                }

                                break;
                        }
                    }

                    break;
            }

            // Runs for every parameter, including unknown ones, and only after any awaited
            // navigation has finished.
            Trace.WriteLine($"NavigateCommand = {param}");

        }, (arg) =>
        {
            // The can-execute delegate returns true for every argument, so the command is never
            // disabled.
            var result = true;
            if (arg == "ExitSelviMex")
            {
            }

            return result;
        });
    }

    #endregion

    /// <summary>
    /// Cache of panels keyed by RowKey. Object and book entities share this one dictionary, so an
    /// object and a book with equal RowKeys would get the same panel.
    /// </summary>
    private Dictionary<string, ObroLixChattingManagerViewPanel> _activeObroLixManagerViewList = new Dictionary<string, ObroLixChattingManagerViewPanel>();

    #region Constructor

    /// <summary>
    /// InitPage must run here so that NavigateCommand exists before the view binds to it.
    /// </summary>
    public ObroLixChattingManagerViewModel()
    {
        InitPage();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns the live dictionary rather than a copy, so a caller that adds or removes entries
    /// changes the cache this class uses.
    /// </summary>
    public Dictionary<string, ObroLixChattingManagerViewPanel> GetActiveObroLixManagerViewlList()
    {
        return _activeObroLixManagerViewList;
    }

    /// <summary>
    /// Get-or-create. On a hit it refreshes the cached panel with UpdateVisible and returns it. On
    /// a miss it builds a panel around a new RensaTixChatViewModel(entity, false) and stores it.
    /// For example, two calls for RowKey "A" return the same instance, and only the first call
    /// creates it.
    /// </summary>
    public ObroLixChattingManagerViewPanel GetObroLixManagerView(ObroLixDataEntity entity)
    {
        // A null RowKey makes ContainsKey throw ArgumentNullException. The ContainsKey check also
        // keeps the Add below from meeting a duplicate key.
        if (_activeObroLixManagerViewList.ContainsKey(entity.RowKey) == true)
        {
            // This query finds the same value an indexer lookup would, because the key is already
            // known to exist.
            ObroLixChattingManagerViewPanel? managerview = (from kv in _activeObroLixManagerViewList where kv.Key.Equals(entity.RowKey) select kv.Value).FirstOrDefault();
            managerview.UpdateVisible();
            return managerview;
        }
        else
        {
            ObroLixChattingManagerViewPanel? managerview = new ObroLixChattingManagerViewPanel(new RensaTixChatViewModel(entity, false));
            _activeObroLixManagerViewList?.Add(entity.RowKey, managerview);

            return managerview;
        }
    }

    /// <summary>
    /// Lookup only. Unlike GetObroLixManagerView it never creates a panel or calls UpdateVisible,
    /// and it returns null when RowKey is not cached.
    /// </summary>
    public ObroLixChattingManagerViewPanel GetContainedObroLixManagerView(ObroLixDataEntity entity)
    {
        if (_activeObroLixManagerViewList.ContainsKey(entity.RowKey) == true)
        {
            return (from kv in _activeObroLixManagerViewList where kv.Key.Equals(entity.RowKey) select kv.Value).FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// Book version of the get-or-create above, with the same caching and refresh rules. Its panel
    /// wraps a RensaTixChatViewModel built from the book entity.
    /// </summary>
    public ObroLixChattingManagerViewPanel GetObroLixManagerView(SelviMexDataEntity entity)
    {
        if (_activeObroLixManagerViewList.ContainsKey(entity.RowKey) == true)
        {
            ObroLixChattingManagerViewPanel? managerview = (from kv in _activeObroLixManagerViewList where kv.Key.Equals(entity.RowKey) select kv.Value).FirstOrDefault();
            managerview.UpdateVisible();
            return managerview;
        }
        else
        {
            ObroLixChattingManagerViewPanel? managerview = new ObroLixChattingManagerViewPanel(new RensaTixChatViewModel(entity, false));
            _activeObroLixManagerViewList?.Add(entity.RowKey, managerview);

            return managerview;
        }
    }

    /// <summary>
    /// Lookup only, for books. It returns the cached panel or null, and it never adds to the cache.
    /// </summary>
    public ObroLixChattingManagerViewPanel GetContainedObroLixManagerView(SelviMexDataEntity entity)
    {
        if (_activeObroLixManagerViewList.ContainsKey(entity.RowKey) == true)
        {
            return (from kv in _activeObroLixManagerViewList where kv.Key.Equals(entity.RowKey) select kv.Value).FirstOrDefault();
        }

        return null;
    }

    #endregion
}
