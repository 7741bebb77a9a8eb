/*
 * Handles the commands of a popup that edits an entity's posting schedule, mode, limited count and
 * active status, then saves it. LoadPostingOptions copies the entity's values into the popup's
 * properties, and OnNavigate and OnMDXContentItemSelected change them as the user picks dates or
 * preset durations. The "Apply" branch of OnNavigate writes the values back and closes the popup
 * with true when the save succeeds. Start and end dates are held as local times, shown through
 * long-format text properties, and converted to UTC only when written back. The field
 * currentdatetimeeditmode records which date the picker is editing, from the command that opens
 * the picker to the command that applies its value.
 */
namespace RensaTix.Views.SelviMex;

using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Converters;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;

public partial class SelviMexPostingOptionPopup : Popup<bool>
{
    /// <summary>
    /// Lists three fixed posting modes, each identified by its Kind string, and starts with one of
    /// them selected.
    /// </summary>
    public class StoryModeViewModel : ObservableObject
    {
        public ObservableCollection<GenericComboBoxViewModel> ModeList { get; set; }

        private GenericComboBoxViewModel _selectedMode;
        public GenericComboBoxViewModel SelectedMode
        {
            get => _selectedMode;
            // Raises the change notification on every assignment, including when the same item is
            // assigned again.
            set
            {
                _selectedMode = value;
                OnPropertyChanged(nameof(SelectedMode));
            }
        }

        public StoryModeViewModel()
        {
            ModeList = [
                new GenericComboBoxViewModel
                {
                    Title = "스토리",
                    Description = "장문형태의 스토리",
                    Icon = ImageSource.FromFile("story_50.png"),
                    Kind = "Story"
                },
                new GenericComboBoxViewModel
                {
                    Title = "타임라인",
                    Description = "시간 순으로 타임라인 스토리",
                    Icon = ImageSource.FromFile("timeline_64.png"),
                    Kind = "TimeLine"
                },
                new GenericComboBoxViewModel
                {
                    Title = "Short 스토리",
                    Description = "Short-form 형태의 타임라인 스토리",
                    Icon = ImageSource.FromFile("timeline_64.png"),
                    Kind = "ShortStory"
                }];
            // The list is never empty here, so this always selects the "Story" entry.
            SelectedMode = ModeList.FirstOrDefault();
        }
    }

    /// <summary>
    /// Dispatches on a command string; every command, including an unrecognised one, is logged once
    /// the switch ends.
    /// </summary>
    private async void OnNavigate(string param)
    {
        switch (param)
        {
            // The picker's minimum is the moment it opens, so a start earlier than now cannot be
            // picked; mode 0 makes the apply step write the start date.
            case "SelectStartDateTime":
                dateTimePicker.IsVisible = true;
                CurrentMinDate = DateTime.Now;
                CurrentDate = ActiveStartDate;
                currentdatetimeeditmode = 0;
                OnPropertyChanged(nameof(CurrentMinDate));
                OnPropertyChanged(nameof(CurrentDate));

                break;

            case "SelectEndDateTime":
                dateTimePicker.IsVisible = true;
                // Pulls the end up to the start before the picker opens, so the initial value is
                // not below the picker's minimum. For example, a start of 10:00 and an end of 9:00
                // on the same day make the end 10:00.
                if (ActiveEndDate.HasValue && ActiveStartDate.HasValue && ActiveEndDate.Value < ActiveStartDate.Value)
                {
                    ActiveEndDate = ActiveStartDate;
                }
                CurrentMinDate = ActiveStartDate;
                CurrentDate = ActiveEndDate;
                currentdatetimeeditmode = 1;
                OnPropertyChanged(nameof(CurrentMinDate));
                OnPropertyChanged(nameof(CurrentDate));

                break;

            case "ExitDateTimeSetup":
                dateTimePicker.IsVisible = false;
                break;
            case "ApplyDateTimeSetup":
                // Reads CurrentDate as non-null, so the picker must hold a value before it is
                // applied.
                Trace.WriteLine($"ActiveStartDate = {CurrentDate!.Value.ToLongDateString()} {CurrentDate!.Value.ToLongTimeString()}");
                // The mode set when the picker opened picks which date receives the value; any
                // other mode writes neither date, but the text is still rebuilt below.
                switch (currentdatetimeeditmode)
                {
                    case 0:
                        ActiveStartDate = CurrentDate;
                        // Moving the start past the end drags the end along with it, which keeps
                        // the end at or after the start.
                        if (ActiveEndDate.HasValue && ActiveStartDate.HasValue && ActiveEndDate.Value < ActiveStartDate.Value)
                        {
                            ActiveEndDate = ActiveStartDate;
                        }
                        OnPropertyChanged(nameof(ActiveStartDate));
                        break;
                    case 1:
                        ActiveEndDate = CurrentDate;
                        if (ActiveEndDate.HasValue && ActiveStartDate.HasValue && ActiveEndDate.Value < ActiveStartDate.Value)
                        {
                            ActiveEndDate = ActiveStartDate;
                        }
                        OnPropertyChanged(nameof(ActiveEndDate));
                        break;
                }
                // Both dates must have values here or the forced reads throw.
                ActiveStartDateText = $"{ActiveStartDate!.Value.ToLongDateString()} {ActiveStartDate!.Value.ToLongTimeString()}";
                ActiveEndDateText = $"{ActiveEndDate!.Value.ToLongDateString()} {ActiveEndDate!.Value.ToLongTimeString()}";
                OnPropertyChanged(nameof(ActiveStartDateText));
                OnPropertyChanged(nameof(ActiveEndDateText));

                dateTimePicker.IsVisible = false;
                break;
            // Does nothing without an entity; a missing start or end date is stored as the current
            // UTC time.
            case "Apply":
                if (_entity == null)
                    break;

                _entity.PostingStartTimeStamp = ActiveStartDate?.ToUniversalTime() ?? DateTimeOffset.UtcNow;
                _entity.PostingEndTimeStamp = ActiveEndDate?.ToUniversalTime() ?? DateTimeOffset.UtcNow;
                // Throws if SelectedMode is null.
                _entity.PostingMethod = SelectedMode.Kind;
                _entity.LimitedCount = LimitedCount;
                // Maps the toggle onto the same two status strings that LoadPostingOptions reads
                // back.
                if (IsPostingActive)
                    _entity.ActiveStatus = "Active";
                else
                    _entity.ActiveStatus = "Ready";

                // The popup closes with true only when the save reports success; each close gets
                // its own five-second cancellation token.
                if (await ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(_entity))
                {
                    CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                else
                {
                    CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                    System.Diagnostics.Trace.WriteLine("Error saving ObroLixItemDataEntity");
                }
                break;

            case "ExitPage":                
                // Closes through the Dispatcher, and a failure to close is logged rather than
                // thrown.
                Dispatcher.Dispatch(async () =>
                {
                    try
                    {
                        CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(false, cts.Token);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                    }
                    return;
                });
                break;

            // Has no action of its own; only the trace after the switch runs.
            case "GoMenu":
                break;

        }
        Trace.WriteLine($"NavigateCommand = {param}");
    }

    /// <summary>
    /// Sets the end date from a preset duration, counted from the start date or from now when there
    /// is no start. For example, "Week" adds six days, so a start at 9:00 on a Monday gives an end
    /// at 9:00 on the following Sunday.
    /// </summary>
    private async void OnMDXContentItemSelected(object param)
    {
        if (param is RensaTix.ViewModel.GenericComboBoxViewModel)
        {
            switch ((param as RensaTix.ViewModel.GenericComboBoxViewModel)?.Kind)
            {
                case "OneDay":
                    ActiveEndDate = ActiveStartDate?.AddDays(1) ?? DateTime.Now.AddDays(1);
                    break;
                case "Week":
                    ActiveEndDate = ActiveStartDate?.AddDays(6) ?? DateTime.Now.AddDays(6);
                    break;
                case "1Month":
                    ActiveEndDate = ActiveStartDate?.AddMonths(1) ?? DateTime.Now.AddMonths(1);
                    break;
                case "6Month":
                    ActiveEndDate = ActiveStartDate?.AddMonths(6) ?? DateTime.Now.AddMonths(6);
                    break;
                case "1Year":
                    ActiveEndDate = ActiveStartDate?.AddYears(1) ?? DateTime.Now.AddYears(1);
                    break;
            }
            // An unrecognised Kind leaves the end date unchanged, yet both texts are rebuilt, and
            // both dates must have values.
            ActiveStartDateText = $"{ActiveStartDate!.Value.ToLongDateString()} {ActiveStartDate!.Value.ToLongTimeString()}";
            ActiveEndDateText = $"{ActiveEndDate!.Value.ToLongDateString()} {ActiveEndDate!.Value.ToLongTimeString()}";
            OnPropertyChanged(nameof(ActiveStartDateText));
            OnPropertyChanged(nameof(ActiveEndDateText));
        }
        Trace.WriteLine($"MDXContentItemCommand = {param.GetType()}");
    }

    private void OnMessageReceived(object r, MessageData m)
    {
        // Moves handling onto the main thread; the one listed command currently has no action, and
        // every command is only logged.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            Trace.WriteLine($"{this.GetType().Name} = {m.Command}");
            switch (m.Command)
            {
                case "ExperienceCPR":
                    break;
            }
        });
    }

    /// <summary>
    /// Fills the popup's properties from _entity and does nothing when it is null; any exception is
    /// logged and the remaining properties keep their earlier values.
    /// </summary>
    private async void LoadPostingOptions()
    {
        try
        {
            if (_entity != null)
            {
                // Falls back to the first entry when the stored mode matches no entry.
                SelectedMode = ModeList.FirstOrDefault(x => x.Kind == _entity.PostingMethod) ?? ModeList.FirstOrDefault();
                // DateTime on the stored offset has Unspecified kind, which ToLocalTime treats as
                // UTC, matching the UTC values that Apply writes; a missing timestamp becomes the
                // current local time.
                ActiveStartDate = _entity.PostingStartTimeStamp?.DateTime.ToLocalTime() ?? DateTime.Now;
                ActiveEndDate = _entity.PostingEndTimeStamp?.DateTime.ToLocalTime() ?? DateTime.Now;
                Trace.WriteLine($"ActiveStartDate = {_entity.PostingStartTimeStamp.HasValue} {_entity.PostingEndTimeStamp.HasValue}");
                ActiveStartDateText = $"{ActiveStartDate!.Value.ToLongDateString()} {ActiveStartDate!.Value.ToLongTimeString()}";
                ActiveEndDateText = $"{ActiveEndDate!.Value.ToLongDateString()} {ActiveEndDate!.Value.ToLongTimeString()}";
                LimitedCount = _entity.LimitedCount;
                // A status other than "Active" or "Ready" leaves IsPostingActive at its current
                // value.
                switch (_entity.ActiveStatus)
                {
                    case "Active":
                        IsPostingActive = true;
                        break;
                    case "Ready":
                        IsPostingActive = false;
                        break;
                }
                OnPropertyChanged(nameof(IsPostingActive));
                OnPropertyChanged(nameof(LimitedCount));
                OnPropertyChanged(nameof(ActiveStartDateText));
                OnPropertyChanged(nameof(ActiveEndDateText));
                OnPropertyChanged(nameof(SelectedMode));
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
        }
    }
}
