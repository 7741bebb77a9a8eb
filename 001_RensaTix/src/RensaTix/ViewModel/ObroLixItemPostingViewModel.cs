/*
 * Backs a page that edits how one ObroLix item is posted: its posting mode, its active start and
 * end times, a read-count limit and an active flag. The constructor builds two commands and the
 * option lists, and the view then sends "Opened" through NavigateCommand to copy the entity's
 * values into the bindable properties. Date edits share one picker, and currentdatetimeeditmode
 * remembers between the Select and Apply steps which date is being edited, while range presets
 * compute the end date from the start. "Apply" writes the properties back into the same entity,
 * saves it through the service singleton and, on success, messages the view using this instance's
 * hash code as the token.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LocalizationResourceManager.Maui;
using CommunityToolkit.Maui.Storage;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Newtonsoft.Json.Linq;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using VelleRio.CloudService.Azure;

namespace RensaTix.ViewModel;

public partial class ObroLixItemPostingViewModel : ObservableObject
{
	#region - Public Property Field -	
	/// <summary>
	/// The entity passed in is held by reference, so "Apply" changes the caller's own instance
	/// before saving it, and the caller sees those changes even when the save fails.
	/// </summary>
	ObroLixItemDataEntity _entity;

	public ObroLixItemPostingViewModel( ObroLixItemDataEntity entity)
	{
		_entity = entity;
		// The lists must exist before "Opened" runs, because loading the entity searches ModeList
		// for the stored PostingMethod.
		InitPage();
	}

	public ICommand NavigateCommand { get; set; }
    public ICommand MDXContentItemCommand { get; set; }
	#endregion

	#region - Private Property Field - 
	#endregion
	// ========================================================================================================
	#region - Private Methods -

	void InitPage()
	{
	    // Every branch is picked by the string command parameter the view binds, and the
	    // can-execute delegate always returns true.
	    NavigateCommand = new Command<string>(async (param) =>
	    {
			switch (param)
			{
                case "Opened":
                    {
						try
						{
							if (_entity != null)
							{
								// When PostingMethod matches no Kind in ModeList, FirstOrDefault
								// yields null and SelectedMode becomes null.
								SelectedMode = ModeList.FirstOrDefault(x => x.Kind == _entity.PostingMethod);
								// DateTimeOffset.DateTime has an unspecified kind, and ToLocalTime
								// treats such a value as UTC. This matches the zero-offset values
								// "Apply" stores through ToUniversalTime. A missing timestamp
								// falls back to the current local time.
								ActiveStartDate = _entity.PostingStartTimeStamp == null ? DateTime.Now : _entity.PostingStartTimeStamp.Value.DateTime.ToLocalTime();
								ActiveEndDate = _entity.PostingEndTimeStamp == null ? DateTime.Now : _entity.PostingEndTimeStamp.Value.DateTime.ToLocalTime();
								Trace.WriteLine($"ActiveStartDate = {_entity.PostingStartTimeStamp != null} {_entity.PostingEndTimeStamp != null}");

								this.ActiveStartDateText = ActiveStartDate.Value.ToLongDateString() + " " + ActiveStartDate.Value.ToLongTimeString();
								this.ActiveEndDateText = ActiveEndDate.Value.ToLongDateString() + " " + ActiveEndDate.Value.ToLongTimeString();
								// The switch below handles only the two status strings that
								// "Apply" writes; any other status leaves IsPostingActive at its
								// previous value, which starts as true.
								LimitedCount  = _entity.LimitedCount;
								switch(_entity.ActiveStatus)
								{
									case "Active":
										IsPostingActive = true;
										break;
									case "Ready":
										IsPostingActive = false;
										break;
								}

								// These raise change events explicitly because several of the
								// values above were set through fields or through the entity
								// rather than through the generated setters' normal flow.
								OnPropertyChanged(nameof(IsPostingActive));
								OnPropertyChanged(nameof(LimitedCount));
								OnPropertyChanged(nameof(ActiveStartDateText));
								OnPropertyChanged(nameof(ActiveEndDateText));
								OnPropertyChanged(nameof(SelectedMode));
							}
						}
						catch (Exception ex)
						{
							Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
						}
					}
                    break;
                case "Closed":
                    {

                    }
                    break;
                case "GoMenu":
					{
					}
					break;
				case "SelectStartDateTime":
                    {
                        IsDateTimePickerVisible = true;
                        // The start picker cannot go earlier than the current moment.
                        // currentdatetimeeditmode 0 tells "ApplyDateTimeSetup" to write the picked
                        // value back into ActiveStartDate.
                        this.CurrentMinDate = DateTime.Now;
                        this.CurrentDate = ActiveStartDate;
                        currentdatetimeeditmode = 0;

                        OnPropertyChanged(nameof(CurrentMinDate));
                        OnPropertyChanged(nameof(CurrentDate));

                    }
                    break;
                case "SelectEndDateTime":
                    {
                        IsDateTimePickerVisible = true;
                        // The end is first pulled up to the start, so the picker never opens below
                        // its own minimum. For example, a start at 10:00 and an end at 09:00 open
                        // the picker at 10:00 with a minimum of 10:00.
                        if(ActiveEndDate != null && ActiveStartDate != null && ActiveEndDate < ActiveStartDate)
                        {
                            ActiveEndDate = ActiveStartDate;
                        }
                        this.CurrentMinDate = ActiveStartDate;
                        this.CurrentDate = ActiveEndDate;
                        currentdatetimeeditmode = 1;

                        OnPropertyChanged(nameof(CurrentMinDate));                       
                        OnPropertyChanged(nameof(CurrentDate));
                    }
                    break;
                case "ExitDateTimeSetup":
                    {
                        IsDateTimePickerVisible = false;
                    }
                    break;
                case "ApplyDateTimeSetup":
                    {
                        Trace.WriteLine("ActiveStartDate = " + CurrentDate.Value.ToLongDateString() + " " + CurrentDate.Value.ToLongTimeString());

                        // The picked CurrentDate goes to whichever date the last Select step
                        // chose. After either write, an end earlier than the start is raised to
                        // equal the start, so the end never precedes the start.
                        switch (currentdatetimeeditmode)
                        {
                            case 0:
                                this.ActiveStartDate = CurrentDate;
                                if(ActiveEndDate != null && ActiveStartDate != null && ActiveEndDate < ActiveStartDate)
                                {
                                    ActiveEndDate = ActiveStartDate;
                                }
                                OnPropertyChanged(nameof(ActiveStartDate));
                                break;
                            case 1:
                                this.ActiveEndDate = CurrentDate;
                                if (ActiveEndDate != null && ActiveStartDate != null && ActiveEndDate < ActiveStartDate)
                                {
                                    ActiveEndDate = ActiveStartDate;
                                }
                                OnPropertyChanged(nameof(ActiveEndDate));
                                break;
                        }
                        // Both texts are rebuilt even when only one date changed, because applying
                        // a start date can also move the end date.
                        this.ActiveStartDateText = ActiveStartDate.Value.ToLongDateString() + " " + ActiveStartDate.Value.ToLongTimeString();
                        this.ActiveEndDateText = ActiveEndDate.Value.ToLongDateString() + " " + ActiveEndDate.Value.ToLongTimeString();

                        OnPropertyChanged(nameof(ActiveStartDateText));
                        OnPropertyChanged(nameof(ActiveEndDateText));
                        IsDateTimePickerVisible = false;

                    }
                    break;
                case "Apply":
					{
						if(_entity == null) break;

						// Dates are stored in UTC, and a null date is saved as the current moment.
						_entity.PostingStartTimeStamp = ActiveStartDate == null ? DateTimeOffset.UtcNow : ActiveStartDate.Value.ToUniversalTime();
						_entity.PostingEndTimeStamp = ActiveEndDate == null ? DateTimeOffset.UtcNow : ActiveEndDate.Value.ToUniversalTime();
						// A null SelectedMode, for example after loading an unknown
						// PostingMethod, keeps the stored value.
						_entity.PostingMethod = this.SelectedMode?.Kind ?? _entity.PostingMethod;
						_entity.LimitedCount = LimitedCount;
						// The boolean becomes one of the two status strings that "Opened"
						// recognizes when it reads the entity back.
						if (IsPostingActive)
						{
							_entity.ActiveStatus = "Active";
						}
						else
						{
							_entity.ActiveStatus = "Ready";
						}
						// A failed save breaks out of the case, so the view gets no "Save" message
						// and stays open.
						var results = await ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(_entity);
                        if (results == false)
                        {
                            break;
                        }
                        // The token is this instance's hash code as a string, so only a recipient
                        // registered with that same token receives the message.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString() ?? "");
                    }
                    break;
                case "ExitPage":
                    {
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString() ?? "");
                    }
                    break;
            }

	        Trace.WriteLine($"NavigateCommand = {param}");
	    }, (arg)=>
        {
		    return true;
	    });

        // This command acts only when the parameter is a GenericComboBoxViewModel from
        // PostingRnageList, and its Kind picks how far the end date is moved from the start.
        MDXContentItemCommand = new Command<object>(async (param) =>
        {
            if (param is GenericComboBoxViewModel)
            {
                switch((param as GenericComboBoxViewModel)?.Kind)
                {
					case "OneDay":
						this.ActiveEndDate = ActiveStartDate == null ? DateTime.Now.AddDays(1) : ActiveStartDate.Value.AddDays(1);
						break;
					case "Week":
						// "Week" adds six days rather than seven, so a start on Monday at 09:00
						// gives an end on Sunday at 09:00. A null start measures from the current
						// moment.
						this.ActiveEndDate = ActiveStartDate == null ? DateTime.Now.AddDays(6) : ActiveStartDate.Value.AddDays(6);
						break;
					case "1Month":
						// AddMonths clamps to the last day of the target month, so a start on 31
						// January gives an end on the last day of February.
						this.ActiveEndDate = ActiveStartDate == null ? DateTime.Now.AddMonths(1) : ActiveStartDate.Value.AddMonths(1);
						break;
					case "6Month":
						this.ActiveEndDate = ActiveStartDate == null ? DateTime.Now.AddMonths(6) : ActiveStartDate.Value.AddMonths(6);
						break;
					case "1Year":
						this.ActiveEndDate = ActiveStartDate == null ? DateTime.Now.AddYears(1) : ActiveStartDate.Value.AddYears(1);
						break;
				}

				// A Kind outside the listed cases leaves both dates unchanged, and the texts are
				// still rebuilt from the current values.
				this.ActiveStartDateText = ActiveStartDate.Value.ToLongDateString() + " " + ActiveStartDate.Value.ToLongTimeString();
				this.ActiveEndDateText = ActiveEndDate.Value.ToLongDateString() + " " + ActiveEndDate.Value.ToLongTimeString();

				OnPropertyChanged(nameof(ActiveStartDateText));
				OnPropertyChanged(nameof(ActiveEndDateText));
			}
		
            Trace.WriteLine($"MDXContentItemCommand = {param.GetType()}");
        }, (arg) =>
        {
            return true;
        });

		// These Kinds must match the cases in MDXContentItemCommand, and the Korean titles are
		// only display text.
		ObservableCollection<GenericComboBoxViewModel> _posigRnage = new ObservableCollection<GenericComboBoxViewModel>
		{
			new GenericComboBoxViewModel
			{
				Title = "하루", Kind ="OneDay"
			},
			new GenericComboBoxViewModel
			{
				Title = "일주일", Kind ="Week"
			},
			new GenericComboBoxViewModel
			{
				Title = "1개월", Kind ="1Month"
			},
			new GenericComboBoxViewModel
			{
				Title = "6개월", Kind ="6Month"
			},
			new GenericComboBoxViewModel
			{
				Title = "1년", Kind ="1Year"
			},
		};

		PostingRnageList = _posigRnage;

		// Each Kind here is stored as PostingMethod and must match the cases in
		// ObroLixPostingServiceSelectionChanged.
		ObservableCollection<GenericComboBoxViewModel> _posigMethods = new ObservableCollection<GenericComboBoxViewModel>
		{
			new GenericComboBoxViewModel
			{
				Title = "계속 게시", Description = "게시물을 계속 게시합니다.", Icon = ImageSource.FromFile("tile_96.png"), Kind ="Always"
			},
			new GenericComboBoxViewModel
			{
				Title = "특정 날짜만 게시", Description = "게시물을 특정 날짜에만 게시합니다.", Icon = ImageSource.FromFile("subscription_64.png"), Kind ="Timeline"
			},
			new GenericComboBoxViewModel
			{
				Title = "횟수 제한", Description = "게시물을 특정횟수만 게시하고 모두 읽으면 사라집니다.", Icon = ImageSource.FromFile("show_90.png"), Kind ="Limited"
			},
			new GenericComboBoxViewModel
			{
				Title = "특정 날짜에 횟수 제한", Description = "특정 날짜에 게시물을 특정횟수만 게시하고 모두 읽으면 사라집니다.", Icon = ImageSource.FromFile("show_90.png"), Kind ="TimelineLimited"
			},

		};

		ModeList = _posigMethods;
		// Until "Opened" loads an entity, the page shows the first mode, "Always".
		SelectedMode = ModeList.FirstOrDefault();
	}


	#endregion

	// ========================================================================================================
	#region - ICommand Function -


	[RelayCommand]
	void ObroLixPostingServiceSelectionChanged()
	{		
		// The two flags decide which setting panels the view shows for the chosen mode. The
		// generated ObroLixPostingServiceSelectionChangedCommand runs this method.
		switch(SelectedMode.Kind)
		{
			case "Always":
				{
					HasTimelineSetting = false;
					HasLimitedOptionSetting = false;
				}
				break;
			case "Timeline":
				{
					HasTimelineSetting = true;
					HasLimitedOptionSetting =false;
				}
				break;
			case "Limited":
				{
					HasTimelineSetting = false;
					HasLimitedOptionSetting = true;

					// The limited modes replace a count of zero with one, so these modes never
					// keep a zero limit; any other value is left as it is.
					if(LimitedCount == 0)
					{
						LimitedCount = 1;
					}
				}
				break;
			case "TimelineLimited":
				{
					HasTimelineSetting = true;
                    HasLimitedOptionSetting = true;

                    if (LimitedCount == 0)
                    {
                        LimitedCount = 1;
                    }
                }
				break;
		}
	}

	#endregion

    #region - Public Property Context -

    public ObservableCollection<GenericComboBoxViewModel> PostingRnageList { get; set; }
    public ObservableCollection<GenericComboBoxViewModel> ModeList { get; set; }

	[ObservableProperty]
	bool _isDateTimePickerVisible;

	/// <summary>
	/// Holds 0 while the start date is being picked and 1 while the end date is being picked;
	/// "ApplyDateTimeSetup" reads it to decide which date to write.
	/// </summary>
	int currentdatetimeeditmode;
	[ObservableProperty]
	bool _hasTimelineSetting;

	[ObservableProperty]
	bool _hasLimitedOptionSetting;

	[ObservableProperty]
	GenericComboBoxViewModel _selectedMode;

	[ObservableProperty]
	string _activeStartDateText = DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString();
	
	[ObservableProperty]
	string _activeEndDateText = DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString();

	/// <summary>
	/// These defaults take the clock time when the instance is built, and "Opened" overwrites them
	/// from the entity.
	/// </summary>
	[ObservableProperty]
	DateTime? _activeStartDate = DateTime.Now;
	[ObservableProperty]
	DateTime? _activeEndDate = DateTime.Now;
	[ObservableProperty]
	DateTime? _currentDate = DateTime.Now;
	[ObservableProperty]
	DateTime? _currentMinDate = DateTime.Now;
	/// <summary>
	/// Holds the read limit that "Apply" copies into the entity unchanged, including when the
	/// chosen mode does not use it.
	/// </summary>
	[ObservableProperty]
	int _limitedCount = 1;
	/// <summary>
	/// Starts as true, so a new page saves "Active" unless the user clears it or "Opened" reads
	/// "Ready" from the entity.
	/// </summary>
	[ObservableProperty]
	bool _isPostingActive = true;



	#endregion
	// ========================================================================================================
	#region - Private Classes - 

	public class StoryModeViewModel : ObservableObject
	{
		public ObservableCollection<GenericComboBoxViewModel> ModeList { get; set; }
		GenericComboBoxViewModel _selectedMode;

		/// <summary>
		/// Builds its own fixed list of three story modes and selects the first one, independent of
		/// the posting modes of the outer class.
		/// </summary>
		public StoryModeViewModel()
		{
			ObservableCollection<GenericComboBoxViewModel> _posigMethods = new ObservableCollection<GenericComboBoxViewModel>
			{
				new GenericComboBoxViewModel
				{
					 Title = "스토리", Description ="문서형식의 스토리", Icon = ImageSource.FromFile("story_50.png"), Kind ="Story"
				},
				new GenericComboBoxViewModel
				{
					Title = "타임라인", Description ="일지 형식의 타임라인 스토리", Icon = ImageSource.FromFile("timeline_64.png"), Kind ="TimeLine"
				},
				new GenericComboBoxViewModel
				{
					Title = "Short 스토리", Description ="Short-form 형식의 타임라인 스토리", Icon = ImageSource.FromFile("timeline_64.png"), Kind ="ShortStory"
				},
			};

			ModeList = _posigMethods;
			SelectedMode = ModeList.FirstOrDefault();
		}

		public GenericComboBoxViewModel SelectedMode
		{
			// The setter raises a change event on every assignment, even when the same item is set
			// again.
			get => _selectedMode; set
			{
				_selectedMode = value;
				OnPropertyChanged(nameof(SelectedMode));
			}
		}


		//-------------------------------------------------------------------------------------------------------
	}
	#endregion
}
