/*
 * Collects posting options for one ObroLixItemDataEntity in a popup and saves them; the popup
 * closes with true only when the save succeeds. The popup binds to itself: NavigateCommand handles
 * a string parameter naming an action, MDXContentItemCommand handles a tapped range chip, and the
 * combo box selection handler switches which option panels are shown. Date edits go through one
 * shared picker. currentdatetimeeditmode records whether the picker is editing the start or the
 * end, so a Select case must run before ApplyDateTimeSetup. "Apply" copies the dates, mode, count
 * and status onto the entity and saves it through ObroLixServiceManager.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Diagnostics;

using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;


namespace RensaTix.Views.SelviMex;

using RensaTix.Services;
using RensaTix.ViewModel;
using System.Collections.ObjectModel;
using System.Threading;
using VelleRio.CloudService.Azure.TableDataEntity;

public partial class SelviMexPostingOptionPopup : Popup<bool>
{
    /// <summary>
    /// The display strings are built from the clock when the popup is constructed. They are rebuilt
    /// only when a picker value is applied or a range chip is tapped.
    /// </summary>
    public string ActiveStartDateText { get; set; } = $"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLongTimeString()}";
    public string ActiveEndDateText { get; set; } = $"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLongTimeString()}";



    /// <summary>
    /// These auto-properties raise no change notification on their own, so every writer below calls
    /// OnPropertyChanged by name after assigning them.
    /// </summary>
    public DateTime? ActiveStartDate { get; set; } = DateTime.Now;
    public DateTime? ActiveEndDate { get; set; } = DateTime.Now;
    public DateTime? CurrentDate { get; set; } = DateTime.Now;
    public DateTime? CurrentMinDate { get; set; } = DateTime.Now;
    /// <summary>
    /// Stored on the entity only for the limited modes. The selection handler raises it back to 1
    /// when it is 0.
    /// </summary>
    public int LimitedCount { get; set; } = 1;
    /// <summary>
    /// Decides the status written on Apply: true gives "Active" and false gives "Ready".
    /// </summary>
    public bool IsPostingActive { get; set; } = true;

    /// <summary>
    /// The item being edited. It is set only by the entity constructor, and Apply does nothing
    /// while it is null.
    /// </summary>
    ObroLixItemDataEntity _entity;


    /// <summary>
    /// Only assigns Instance. Commands, lists, the binding context and the open/close handlers are
    /// set up by the entity constructor alone.
    /// </summary>
    public SelviMexPostingOptionPopup()
    {
        InitializeComponent();
        Instance = this;

    }
    /// <summary>
    /// Set to 0 by SelectStartDateTime and to 1 by SelectEndDateTime. ApplyDateTimeSetup reads it
    /// to decide which active date receives CurrentDate.
    /// </summary>
    int currentdatetimeeditmode;

    /// <summary>
    /// InitPage runs before the Opened handler is attached, so the commands and binding context
    /// exist before Popup_Opened reads _entity.
    /// </summary>
    public SelviMexPostingOptionPopup(ObroLixItemDataEntity entity)
    {
        InitializeComponent();
        _entity = entity;
        InitPage();
        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }
    public ICommand NavigateCommand { get; set; }
    public ICommand MDXContentItemCommand { get; set; }


    /// <summary>
    /// Builds both commands and the two option lists, selects the first mode, binds the popup to
    /// itself and registers for messages under the class name.
    /// </summary>
    private void InitPage()
    {
        // The parameter string selects the action. The trace after the switch runs for every
        // parameter, including ones that match no case.
        this.NavigateCommand = new Command<string>(
                async (param) =>
            {


                switch (param)
                {
                    // Opens the shared picker on the start date, with the current moment as the
                    // lower bound raised through CurrentMinDate.
                    case "SelectStartDateTime":


                        dateTimePicker.IsVisible = true;
                        this.CurrentMinDate = DateTime.Now;
                        this.CurrentDate = ActiveStartDate;
                        this.currentdatetimeeditmode = 0;
                        OnPropertyChanged("CurrentMinDate");
                        OnPropertyChanged("CurrentDate");

                        break;

                    // Pulls the end date up to the start before showing it. With the start as the
                    // lower bound, the picker opens on a value that is not earlier than its
                    // minimum.
                    case "SelectEndDateTime":


                        dateTimePicker.IsVisible = true;
                        if (ActiveEndDate < ActiveStartDate)
                        {
                            ActiveEndDate = ActiveStartDate;
                        }
                        this.CurrentMinDate = ActiveStartDate;
                        this.CurrentDate = ActiveEndDate;
                        this.currentdatetimeeditmode = 1;

                        OnPropertyChanged("CurrentMinDate");
                        OnPropertyChanged("CurrentDate");
                        break;

                    case "ExitDateTimeSetup":

                        dateTimePicker.IsVisible = false;

                        break;
                    // Commits the picker value. The range checks that follow keep ActiveEndDate at
                    // or after ActiveStartDate, whichever side was edited.
                    case "ApplyDateTimeSetup":

                        Trace.WriteLine($"ActiveStartDate = {this.CurrentDate.Value.ToLongDateString()} {this.CurrentDate.Value.ToLongTimeString()}");

                        // Mode 0 writes the start and mode 1 writes the end. Any other value
                        // leaves both dates unchanged, but the texts below are still rebuilt.
                        switch (currentdatetimeeditmode)
                        {
                            case 0:

                                ActiveStartDate = CurrentDate;

                                // Moving the start past the end drags the end along with it. For
                                // example, a start at 10:00 tomorrow and an end at 09:00 today
                                // make the end 10:00 tomorrow as well.
                                if (ActiveEndDate < ActiveStartDate)
                                {
                                    ActiveEndDate = ActiveStartDate;
                                }
                                OnPropertyChanged("ActiveStartDate");



                                break;
                            case 1:
                                ActiveEndDate = CurrentDate;
                                if (ActiveEndDate < ActiveStartDate)
                                {
                                    ActiveEndDate = ActiveStartDate;
                                }
                                OnPropertyChanged("ActiveEndDate");

                                break;

                        }

                        // Both texts are rebuilt after either edit, because a start edit can also
                        // shift the end.
                        this.ActiveStartDateText = $"{this.ActiveStartDate.Value.ToLongDateString()} {this.ActiveStartDate.Value.ToLongTimeString()}";
                        this.ActiveEndDateText = $"{this.ActiveEndDate.Value.ToLongDateString()} {this.ActiveEndDate.Value.ToLongTimeString()}";

                        OnPropertyChanged("ActiveStartDateText");
                        OnPropertyChanged("ActiveEndDateText");

                        dateTimePicker.IsVisible = false;

                        break;

                    // Nothing is saved and the popup stays open when no entity was given.
                    case "Apply":
                        if (_entity == null)
                        {
                            break;
                        }

                        // Local picker times are converted to UTC before being stored. A null date
                        // falls back to the current UTC time.
                        _entity.PostingStartTimeStamp = this.ActiveStartDate == null ? DateTimeOffset.UtcNow : this.ActiveStartDate.Value.ToUniversalTime();
                        _entity.PostingEndTimeStamp = this.ActiveEndDate == null ? DateTimeOffset.UtcNow : this.ActiveEndDate.Value.ToUniversalTime();
                        _entity.PostingMethod = this.SelectedMode.Kind;
                        _entity.LimitedCount = this.LimitedCount;


                        // The active flag maps to one of two status strings, so the entity never
                        // receives any other value from here.
                        if (this.IsPostingActive)
                        {
                            _entity.ActiveStatus = "Active";
                        }
                        else
                        {
                            _entity.ActiveStatus = "Ready";
                        }
                        // The save result becomes the popup result. Each close call gets a token
                        // that cancels after five seconds.
                        if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(_entity))
                        {

                            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                            await this.CloseAsync(true, cts.Token);
                        }
                        else
                        {
                            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                            await this.CloseAsync(false, cts.Token);


                            Trace.WriteLine($"Error saving ObroLixItemDataEntity");
                        }
                        break;

                    // The close is queued on the dispatcher inside a try block, so a failed close
                    // is traced instead of escaping the command.
                    case "ExitPage":

                        this.Dispatcher
                            .Dispatch(async () =>
                            {
                                try
                                {

                                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                                    await this.CloseAsync(false, cts.Token);
                                }
                                catch (Exception ex)
                                {
                                    Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                                }
                            });
                        break;

                    case "GoMenu":


                        break;
                }

                Trace.WriteLine(String.Format("NavigateCommand = {0}", param));
            },
            (arg) =>
            {
                // Every parameter reaches candoable = true, so this command can always execute.
                bool candoable = true;

                switch (arg)
                {
                    case "ExitSelviMex":
                        candoable = true;
                        break;
                }
                return candoable;
            });

        // Handles range chips. Each chip sets the end date relative to the start date and leaves
        // the start as it is.
        this.MDXContentItemCommand = new Command<object>(
                async (param) =>
                {

                    // A parameter of any other type skips the date logic and is only traced.
                    if (param is GenericComboBoxViewModel)
                    {
                        switch ((param as GenericComboBoxViewModel)?.Kind)
                        {
                            case "OneDay":
                                {
                                    // With a null start, the range is counted from the current
                                    // moment instead.
                                    this.ActiveEndDate = (ActiveStartDate == null) ? DateTime.Now.AddDays(1) : ActiveStartDate.Value.AddDays(1);

                                }
                                break;

                            case "Week":
                                {
                                    // "Week" adds six days, not seven.
                                    this.ActiveEndDate = (ActiveStartDate == null) ? DateTime.Now.AddDays(6) : ActiveStartDate.Value.AddDays(6);
                                }
                                break;

                            case "1Month":
                                {
                                    // AddMonths keeps the day of the month where it can and clamps
                                    // it otherwise. A start on the 31st plus one month lands on
                                    // the last day of a shorter month.
                                    this.ActiveEndDate = (ActiveStartDate == null) ? DateTime.Now.AddMonths(1) : ActiveStartDate.Value.AddMonths(1);
                                }
                                break;

                            case "6Month":
                                {
                                    this.ActiveEndDate = (ActiveStartDate == null) ? DateTime.Now.AddMonths(6) : ActiveStartDate.Value.AddMonths(6);
                                }
                                break;

                            case "1Year":
                                {
                                    this.ActiveEndDate = (ActiveStartDate == null) ? DateTime.Now.AddYears(1) : ActiveStartDate.Value.AddYears(1);
                                }
                                break;


                        }

                        {
                            // Only the text properties are refreshed here. The new end date
                            // reaches the view through ActiveEndDateText.
                            this.ActiveStartDateText = $"{this.ActiveStartDate.Value.ToLongDateString()} {this.ActiveStartDate.Value.ToLongTimeString()}";
                            this.ActiveEndDateText = $"{this.ActiveEndDate.Value.ToLongDateString()} {this.ActiveEndDate.Value.ToLongTimeString()}";

                        }
                        OnPropertyChanged("ActiveStartDateText");
                        OnPropertyChanged("ActiveEndDateText");

                    }



                    Trace.WriteLine(String.Format("MDXContentItemCommand = {0}", param.GetType()));
                },
            (arg) =>
            {
                // This predicate also returns true for every argument.
                bool candoable = true;

                switch (arg as string)
                {
                    case "VoiceRecoginition":
                        candoable = true;
                        break;
                }
                return candoable;
            });

        // The Kind values here are the strings that SfComboBox_SelectionChanged switches on and
        // that Apply stores as PostingMethod.
        ModeList = new ObservableCollection<GenericComboBoxViewModel>()
        {
            new GenericComboBoxViewModel() { Title = "��� �Խ�", Description = "", Icon= ImageSource.FromFile("tile_96.png"), Kind = "Always"},
            new GenericComboBoxViewModel() { Title = "Ư�� ��¥�� �Խ�", Description = "", Icon= ImageSource.FromFile("subscription_64.png"), Kind = "Timeline"},
            new GenericComboBoxViewModel() { Title = "Ƚ�� ����", Description = "", Icon= ImageSource.FromFile("show_90.png"), Kind = "Limited"},
            new GenericComboBoxViewModel() { Title = "Ư�� ��¥�� Ƚ�� ����", Description = "", Icon= ImageSource.FromFile("show_90.png"), Kind = "TimelineLimited"}
        };


        // The Kind values here match the cases in MDXContentItemCommand. A chip with any other
        // Kind would change no date.
        PostingRnageList = new ObservableCollection<GenericComboBoxViewModel>()
        {
            new GenericComboBoxViewModel() { Title = "�Ϸ�", Kind = "OneDay"},
            new GenericComboBoxViewModel() { Title = "������", Kind = "Week"},
            new GenericComboBoxViewModel() { Title = "1����", Kind = "1Month"},
            new GenericComboBoxViewModel() { Title = "6����", Kind = "6Month"},
            new GenericComboBoxViewModel() { Title = "1��", Kind = "1Year"},


        };

        // The first entry, "Always", becomes the default mode.
        SelectedMode = this.ModeList?.FirstOrDefault();
        this.BindingContext = this;


        // The registration is keyed by the class name, so only messages sent with that token
        // arrive. WeakReferenceMessenger holds the popup weakly.
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, this.GetType().Name,

            (r, m) =>
            {

                // Each handler is marshalled to the main thread before it reads the command.
                // "ExperienceCPR" currently has an empty case.
                Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
                {
                    Trace.WriteLine($"{this.GetType().Name} = {m.Command}");

                    switch (m.Command)
                    {
                        case "ExperienceCPR":


                            break;

                    }


                });
            });

    }


    /// <summary>
    /// The Opened handler is wired only by the entity constructor, which is why it can read
    /// _entity.Contents here.
    /// </summary>
    private void Popup_Opened(object sender, EventArgs e)
    {

        this.Dispatcher
            .Dispatch(async () =>
            {
                // Styled HTML is preferred, and plain text is shown when the HTML is null or
                // empty.
                TextEdit.Text = !string.IsNullOrEmpty(_entity.Contents?.StyledHtmlText) ? _entity.Contents?.StyledHtmlText : _entity.Contents?.PlainText;


                // The delays resume on the UI thread, which the pager's position and fade need.
                await Task.Delay(100);
                this.PagerIndicator.Position = 0;



                await Task.Delay(100);
                await this.PagerIndicator.FadeTo(1.0f).ConfigureAwait(false);
            });
    }

    /// <summary>
    /// Queues an empty action on the main thread and does no other cleanup.
    /// </summary>
    private void Popup_Closed(object? sender, EventArgs e)
    {

        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
        {
        });
    }


    /// <summary>
    /// Reads the bound SelectedMode rather than the event arguments, then sets the two visibility
    /// flags.
    /// </summary>
    void SfComboBox_SelectionChanged(System.Object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
    {

        switch (SelectedMode.Kind)
        {
            case "Always":
                HasTimelineSetting = false;
                HasLimitedOptionSetting = false;

                break;

            case "Timeline":
                HasTimelineSetting = true;
                HasLimitedOptionSetting = false;

                break;
            case "Limited":
                HasTimelineSetting = false;
                HasLimitedOptionSetting = true;
                // Only a count of exactly 0 is raised to 1. Other values pass through unchanged.
                if (this.LimitedCount == 0)
                {
                    this.LimitedCount = 1;
                }
                break;

            case "TimelineLimited":
                HasTimelineSetting = true;
                HasLimitedOptionSetting = true;

                if (this.LimitedCount == 0)
                {
                    this.LimitedCount = 1;
                }
                break;
        }

        // All three notifications are raised for every mode, because the flags and the count are
        // plain auto-properties.
        OnPropertyChanged("HasTimelineSetting");
        OnPropertyChanged("HasLimitedOptionSetting");
        OnPropertyChanged("LimitedCount");

    }
    public bool HasTimelineSetting { get; set; }
    public bool HasLimitedOptionSetting { get; set; }
    public ObservableCollection<GenericComboBoxViewModel> PostingRnageList { get; set; }
    public ObservableCollection<GenericComboBoxViewModel> ModeList { get; set; }
    GenericComboBoxViewModel _selectedMode;
    /// <summary>
    /// Unlike the other properties, this one raises its own change notification, so the combo box
    /// binding sees the default that InitPage sets.
    /// </summary>
    public GenericComboBoxViewModel SelectedMode
    {
        get
        {
            return _selectedMode;
        }
        set
        {
            _selectedMode = value;

            OnPropertyChanged("SelectedMode");
        }
    }

    /// <summary>
    /// Only traces the title when the sender is a GenericComboBoxViewModel. Range chips change
    /// dates through MDXContentItemCommand instead.
    /// </summary>
    void dateRangeChipGroup_ChipClicked(System.Object sender, System.EventArgs e)
    {
        var text = sender as GenericComboBoxViewModel;
        if (text != null)
        {
            Trace.WriteLine(text.Title ?? "");
        }
    }
}
