/*
 * Holds the state of a page that edits the publishing settings of one posting entity: how long it
 * stays up, how many views it allows, where it appears and whether it is active. NavigateCommand
 * takes string keys from the view. "OnAppearing" copies the entity into bindable properties, the
 * date-picker keys edit the start and end of the active range, and the map keys become
 * ViewActionMessage sends on WeakReferenceMessenger. Each send uses this instance's hash code as
 * its token, so only a view registered with that same token receives it. SaveData writes the
 * properties and a GPS point list back into the same entity, may create and upload a map preview,
 * and then stores the entity through ObroLixServiceManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Helpers;
using DravaRen.Data;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Storage;
using RensaTix.Helpers;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core;

namespace RensaTix.ViewModel;

public partial class ObroLixPostingManagerViewModel : ObservableObject
{
    /// <summary>
    /// The entity given to the constructor, or null. "OnAppearing" reads from it and SaveData
    /// changes it in place, so the caller's object carries the edits.
    /// </summary>
    ObroLixPostingDataEntity _entity=null;

    [ObservableProperty]
    bool _isBusy;

    /// <summary>
    /// Tells "ApplyDateTimeSetup" which end of the range the shared picker is editing: 0 means
    /// ActiveStartDate and 1 means ActiveEndDate.
    /// </summary>
    int currentdatetimeeditmode;

    /// <summary>
    /// Returns the same instance held in _entity, so after a successful SaveData it reflects the
    /// saved values.
    /// </summary>
    public ObroLixPostingDataEntity CurrentObroLixPostingDataEntity
    {
        get
        {
            return _entity;
        }
    }


    [ObservableProperty]
    string _titleText=string.Empty;
    [ObservableProperty]
    string _currentAddress=string.Empty;


    [ObservableProperty]
    private bool _isPolygonEditable;

    partial void OnIsPolygonEditableChanged(bool value)
    {
        // Tells the view that polygon editing changed. The view must read IsPolygonEditable
        // itself, because the message carries only the command name.
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "OnIsPolygonEditableChanged" }), this.GetHashCode().ToString());
    }

    [ObservableProperty]
    bool _isDateTimePickerVisible;

    [ObservableProperty]
    bool _hasTimelineSetting;

    [ObservableProperty]
    bool _hasLimitedOptionSetting;


    #region DateTimePicker 관련
    /// <summary>
    /// Both texts start as the construction time in long date plus long time format, so they depend
    /// on the device culture. "OnAppearing" or a range change replaces them.
    /// </summary>
    [ObservableProperty]
    string _activeStartDateText = DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString();

    [ObservableProperty]
    string _activeEndDateText = DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString();
    [ObservableProperty]
    DateTime? _activeStartDate = DateTime.Now;
    [ObservableProperty]
    DateTime? _activeEndDate = DateTime.Now;

    /// <summary>
    /// CurrentDate and CurrentMinDate back the single shared picker. They are loaded from the start
    /// or end date when the picker opens and copied back on apply.
    /// </summary>
    [ObservableProperty]
    DateTime? _currentDate = DateTime.Now;
    [ObservableProperty]
    DateTime? _currentMinDate = DateTime.Now;

    #endregion

    [ObservableProperty]
    GenericComboBoxViewModel _selectedMode;

    [ObservableProperty]
    GenericComboBoxViewModel _selectedGeoMode;
   
    /// <summary>
    /// Defaults to 1. AirPostingServiceSelectionChanged also raises a 0 to 1 for the limited modes.
    /// </summary>
    [ObservableProperty]
    int _limitedCount=1;

    [ObservableProperty]
    bool _isPostingActive = true;

    public ObroLixPostingManagerViewModel(ObroLixPostingDataEntity entity=null)
    {
        _entity = entity;
       
        // The commands and the three option lists are built here, before the view binds. So
        // GeoModeList and ModeList already exist when "OnAppearing" searches them.
        InitPage();
    }

    public ICommand NavigateCommand { get; set; }

    public ICommand MDXContentItemCommand { get; set; }

    /// <summary>
    /// Set from outside this class. "SetGPSData" does nothing while it is null.
    /// </summary>
    public Location LastLocation { get; set; }

    /// <summary>
    /// Initialization
    /// </summary>
    private void InitPage()
    {
        NavigateCommand = new Command<string>(async (param) =>
        {
            if (param == "OnAppearing")
            {
                
                try
                {
                    if (_entity != null)
                    {


                        // A null entity or an unknown status falls through the default label into
                        // "None", which selects the first geo mode.
                        switch(_entity?.GCStatus)
                        {
                            default:
                            case "None":
                                SelectedGeoMode = GeoModeList.FirstOrDefault();
                                break;
                            case "Active":
                                SelectedGeoMode = GeoModeList.Where(x => x.Kind == "Active").FirstOrDefault();
                                break;
                            case "ActiveBound":
                                SelectedGeoMode = GeoModeList.Where(x => x.Kind == "ActiveBound").FirstOrDefault();
                                break;
                        }

                        // If the stored PostingMethod matches no Kind, for example null or an old
                        // value, the mode falls back to the first entry, "Always".
                        SelectedMode = ModeList.FirstOrDefault(x => x.Kind == _entity.PostingMethod);
                        if(SelectedMode==null)
                        {
                            SelectedMode = ModeList.FirstOrDefault();
                        }


                        //Active Range               
                        ActiveStartDate = _entity.PostingStartTimeStamp.HasValue ? _entity.PostingStartTimeStamp.Value.DateTime.ToLocalTime() : DateTime.Now;
                        ActiveEndDate = _entity.PostingEndTimeStamp.HasValue ? _entity.PostingEndTimeStamp.Value.DateTime.ToLocalTime() : DateTime.Now;
                        Trace.WriteLine("ActiveStartDate = " + _entity.PostingStartTimeStamp.HasValue + " " + _entity.PostingEndTimeStamp.HasValue);
                        ActiveStartDateText = ActiveStartDate.Value.ToLongDateString() + " " + ActiveStartDate.Value.ToLongTimeString();
                        ActiveEndDateText = ActiveEndDate.Value.ToLongDateString() + " " + ActiveEndDate.Value.ToLongTimeString();

                        LimitedCount = _entity.LimitedCount;

                        // Any status other than "Active" or "Ready" leaves IsPostingActive at its
                        // last value, which is true on a new instance.
                        switch (_entity.ActiveStatus)
                        {
                            case "Active":
                                IsPostingActive = true;
                                break;
                            case "Ready":
                                IsPostingActive = false;
                                break;
                        }

                        TitleText = _entity?.Title;
                        CurrentAddress = _entity?.Address;

                        
                    }

                    

                    
                }
                catch (Exception)
                {

                }
            }


            if (param == "SelectStartDateTime")
            {

                //DatePicker Setup.

                IsDateTimePickerVisible = true;
                // The start date can't be picked earlier than now, and the picker opens on the
                // current start date.
                CurrentMinDate = DateTime.Now;
                CurrentDate = ActiveStartDate;
                currentdatetimeeditmode = 0;
                OnPropertyChanged("CurrentMinDate");
                OnPropertyChanged("CurrentDate");
                

            }
            if (param == "SelectEndDateTime")
            {

                //DatePicker Setup.

                IsDateTimePickerVisible = true;
                // If the end date is before the start date, it is first raised to the start date.
                // The picker then opens on a valid value, and its minimum is the start date, so
                // the end can't go below it.
                if (ActiveEndDate != null && ActiveStartDate != null &&  ActiveEndDate < ActiveStartDate)
                {
                    ActiveEndDate = ActiveStartDate;
                }
                CurrentMinDate = ActiveStartDate;
                CurrentDate = ActiveEndDate;
                currentdatetimeeditmode = 1;
                OnPropertyChanged("CurrentMinDate");
                OnPropertyChanged("CurrentDate");

            }

            if (param == "ApplyDateTimeSetup")
            {


                Trace.WriteLine("ActiveStartDate = " + CurrentDate.Value.ToLongDateString() + " " + CurrentDate.Value.ToLongTimeString());

                // Copies the picked value into the field being edited, then applies the same rule
                // in both cases: the end is never earlier than the start. For example, if start is
                // 10 May and end is 12 May, picking a start of 15 May also moves the end to 15
                // May.
                switch (currentdatetimeeditmode)
                {
                    case 0:
                        ActiveStartDate = CurrentDate;
                        if (ActiveEndDate != null && ActiveStartDate != null && ActiveEndDate < ActiveStartDate)
                        {
                            ActiveEndDate = ActiveStartDate;
                        }
                        OnPropertyChanged("ActiveStartDate");
                        break;

                    case 1:
                        ActiveEndDate = CurrentDate;
                        if (ActiveEndDate != null && ActiveStartDate != null && ActiveEndDate < ActiveStartDate)
                        {
                            ActiveEndDate = ActiveStartDate;
                        }
                        OnPropertyChanged("ActiveEndDate");
                        break;

                }
                
                // The texts are rebuilt from both dates every time, because applying a new start
                // can also move the end.
                ActiveStartDateText = ActiveStartDate.Value.ToLongDateString() + " " + ActiveStartDate.Value.ToLongTimeString();
                ActiveEndDateText = ActiveEndDate.Value.ToLongDateString() + " " + ActiveEndDate.Value.ToLongTimeString();
                OnPropertyChanged("ActiveStartDateText");
                OnPropertyChanged("ActiveEndDateText");
                IsDateTimePickerVisible = false;

            }
            // Closes the picker without copying CurrentDate back, so the start and end dates stay
            // as they were.
            if (param == "ExitDateTimeSetup")
            {

                IsDateTimePickerVisible = false;

            }

            if (param == "SetCurrentGPSData")
            {
                IsBusy = true;
                
                // ConfigureAwait(true) resumes on the captured context, so the later IsBusy change
                // and the message send run back on the calling context. If no location is
                // returned, nothing is sent and only the busy flag is reset.
                Location locn = await RensaTix.Helpers.LocationService.GetCurrentLocationAsync().ConfigureAwait(true);

                if (locn != null)
                {
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "SetCurrentGPSData" , Data=locn }), this.GetHashCode().ToString());

                }

                IsBusy = false;

            }

            if (param == "SetGPSData")
            {

                if (LastLocation != null)
                {

                    IsBusy = true;

                    var loc = LastLocation;
                    if (loc != null)
                    {

                        List<GPSData> list = new List<GPSData>();

                        // Builds four points from LastLocation at offsets (-50,-50), (50,-50),
                        // (50,50), (-50,50), in that order. Each point shares one offset with the
                        // next, so the list traces a ring around the location, which is then sent
                        // to the view.
                        var p = RensaTix.Helpers.GeoDestination.OffsetByMeters(loc, -50, -50);
                        list.Add(new GPSData { lat = p.Latitude, lng = p.Longitude });
                        p = RensaTix.Helpers.GeoDestination.OffsetByMeters(loc, 50, -50);
                        list.Add(new GPSData { lat = p.Latitude, lng = p.Longitude });
                        p = RensaTix.Helpers.GeoDestination.OffsetByMeters(loc, 50, 50);
                        list.Add(new GPSData { lat = p.Latitude, lng = p.Longitude });
                        p = RensaTix.Helpers.GeoDestination.OffsetByMeters(loc, -50, 50);
                        list.Add(new GPSData { lat = p.Latitude, lng = p.Longitude });

                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "SetGPSData", Data = list }), this.GetHashCode().ToString());

                    }

                    IsBusy = false;

                }
            }
            // The map data is kept on the view side. This key and the next few only ask the view
            // to act, and carry no data.
            if (param == "SaveGPSData")
            {

                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "SaveGPSData" }), this.GetHashCode().ToString());

            }


            if (param == "GoAddressLocation")
            {

                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "GoAddressLocation" }), this.GetHashCode().ToString());

            }

            if (param == "Clear")
            {
                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "Clear" }), this.GetHashCode().ToString());
            }
            if (param == "ExitPage")
            {
                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
            }

            if (param == "SelectionComplete")
            {

                // The key "SelectionComplete" is sent to the view as "Save". The view is expected
                // to call SaveData with its own point list.
                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "Save" }), this.GetHashCode().ToString());

            }


            Trace.WriteLine(string.Format("NavigateCommand = {0}", param));

        }, (arg) =>
        {
            bool isValid = true;


            return isValid;
        });

        MDXContentItemCommand = new Command<object>(async (param) =>
        {
            if (param is GenericComboBoxViewModel)
            {


                // Each preset sets the end date from the start date, or from now if there is no
                // start. The start date itself never changes. "Week" adds 6 days, so a start of 1
                // March 10:00 gives an end of 7 March 10:00. "1Month" uses AddMonths, so 31
                // January becomes the last day of February.
                switch ((param as GenericComboBoxViewModel)?.Kind)
                {
                    case "OneDay":
                        ActiveEndDate = (!ActiveStartDate.HasValue) ? DateTime.Now.AddDays(1) : ActiveStartDate.Value.AddDays(1);
                        break;
                    case "Week":
                        ActiveEndDate = (!ActiveStartDate.HasValue) ? DateTime.Now.AddDays(6) : ActiveStartDate.Value.AddDays(6);
                        break;
                    case "1Month":
                        ActiveEndDate = (!ActiveStartDate.HasValue) ? DateTime.Now.AddMonths(1) : ActiveStartDate.Value.AddMonths(1);
                        break;
                    case "6Month":
                        ActiveEndDate = (!ActiveStartDate.HasValue) ? DateTime.Now.AddMonths(6) : ActiveStartDate.Value.AddMonths(6);
                        break;
                    case "1Year":
                        ActiveEndDate = (!ActiveStartDate.HasValue) ? DateTime.Now.AddYears(1) : ActiveStartDate.Value.AddYears(1);
                        break;
                }

                // This uses ActiveStartDate.Value, so it relies on the start date being set, which
                // the initializer and "OnAppearing" both do.
                ActiveStartDateText = ActiveStartDate.Value.ToLongDateString() + " " + ActiveStartDate.Value.ToLongTimeString();
                ActiveEndDateText = ActiveEndDate.Value.ToLongDateString() + " " + ActiveEndDate.Value.ToLongTimeString();
                OnPropertyChanged("ActiveStartDateText");
                OnPropertyChanged("ActiveEndDateText");

            }

  

            Trace.WriteLine(string.Format("MDXContentItemCommand = {0}", param.GetType()));

        }, (arg) =>
        {
            bool isValid = true;

            return isValid;
        });
        // The three lists are built in the same call that defines the commands. Their Kind strings
        // are the values saved to and read from GCStatus, PostingMethod and the range presets, so
        // they must match the stored values exactly.
        GeoModeList = new ObservableCollection<GenericComboBoxViewModel>();

        //위치 비활성화, 위치 공간 정보에서만 활성, 위치 공간 정보 비활성화

        GeoModeList.Add(new GenericComboBoxViewModel { Title = "없음", Description = "공간 정보 사용하지 않음", Icon = ImageSource.FromFile("story_50.png"), Kind = "None" });
        GeoModeList.Add(new GenericComboBoxViewModel { Title = "위치 사용", Description = "위치 정보에 게시", Icon = ImageSource.FromFile("timeline_64.png"), Kind = "Active" });
        GeoModeList.Add(new GenericComboBoxViewModel { Title = "위치 및 공간범위 사용", Description = "해당 위치의 공간 범위에서만  게시", Icon = ImageSource.FromFile("timeline_64.png"), Kind = "ActiveBound" });
        
        ModeList = new ObservableCollection<GenericComboBoxViewModel>();

        ModeList.Add(new GenericComboBoxViewModel { Title = "계속 게시", Description = "게시물을 계속 게시합니다.", Icon = ImageSource.FromFile("tile_96.png"), Kind = "Always" });
        ModeList.Add(new GenericComboBoxViewModel { Title = "특정 날짜만 게시", Description = "게시물을 특정 날짜에만 게시합니다.", Icon = ImageSource.FromFile("subscription_64.png"), Kind = "Timeline" });
        ModeList.Add(new GenericComboBoxViewModel { Title = "횟수 제한", Description = "게시물을 특정횟수만 게시하고 모두 읽으면 사라집니다.", Icon = ImageSource.FromFile("show_90.png"), Kind = "Limited" });
        ModeList.Add(new GenericComboBoxViewModel { Title = "특정 날짜에 횟수 제한", Description = "특정 날짜에 게시물을 특정횟수만 게시하고 모두 읽으면 사라집니다.", Icon = ImageSource.FromFile("show_90.png"), Kind = "TimelineLimited" });

        // The Kind values here must match the case labels in MDXContentItemCommand. A Kind with no
        // matching label only refreshes the date texts.
        PostingRnageList = new ObservableCollection<GenericComboBoxViewModel>();

        PostingRnageList.Add(new GenericComboBoxViewModel { Title = "하루", Kind = "OneDay"});
        PostingRnageList.Add(new GenericComboBoxViewModel { Title = "일주일", Kind = "Week"});
        PostingRnageList.Add(new GenericComboBoxViewModel { Title = "1개월", Kind = "1Month"});
        PostingRnageList.Add(new GenericComboBoxViewModel { Title = "6개월", Kind = "6Month"});
        PostingRnageList.Add(new GenericComboBoxViewModel { Title = "1년", Kind = "1Year"});


        // Starts on "Always" until "OnAppearing" selects the entity's stored mode.
        SelectedMode = ModeList.FirstOrDefault();

    }


   [RelayCommand]
    private void AirPostingMethodSelectionChanged(Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
    {
        
    }


    /// <summary>
    /// Shows or hides the timeline and view-count sections for the selected posting mode. A null
    /// selection or an unknown Kind hides both. Both limited modes raise a view count of 0 to 1, so
    /// a limited posting always starts with at least one view.
    /// </summary>
    [RelayCommand]
    private void AirPostingServiceSelectionChanged()
    {
       

        switch (SelectedMode?.Kind)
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
                if(LimitedCount==0)
                {
                    LimitedCount = 1;
                }
                break;
            case "TimelineLimited":
                HasTimelineSetting = true;
                HasLimitedOptionSetting = true;
                if (LimitedCount == 0)
                {
                    LimitedCount = 1;
                }
                break;
            default:
                HasTimelineSetting = false;
                HasLimitedOptionSetting = false;
                break;
        }
    }
    public ObservableCollection<GenericComboBoxViewModel> PostingRnageList
    {
        get; 
        set; 
    }
    public ObservableCollection<GenericComboBoxViewModel> ModeList
    {
        get;
        set;
    }
    public ObservableCollection<GenericComboBoxViewModel> GeoModeList
    {
        get;
        set;
    }


    /// <summary>
    /// Returns null for an empty or null list. Otherwise it tries the centroid of the points and
    /// falls back to the centre of their bounding box when the centroid helper returns null.
    /// </summary>
    Location GetGpsCenter(List<GPSData> list)
    {
        if (list == null || list.Count == 0) return null;

        // Location 컬렉션으로 변환
        var locations = list
            .Select(p => new Location(p.lat, p.lng))
            .ToList();

        var centroid = RensaTix.Helpers.LocationService.GetCentroid(locations);

        if (centroid != null)
            return centroid;

        return RensaTix.Helpers.LocationService.GetBoundingCenter(locations);
    }

    /// <summary>
    /// Returns the updated entity only after the table save succeeds. It returns null when the list
    /// is empty, when there is no entity, or when the save fails, and shows an alert or toast in
    /// each case.
    /// </summary>
    public async Task<ObroLixPostingDataEntity> SaveData(List<GPSData> list)
    {
        if (list==null || list.Count == 0)
        {
            await Shell.Current.DisplayAlertAsync("확인해 주세요","아직 설정된 위치 정보가 없습니다.", "확인");
            return null;
        }

        if (_entity!=null)
        {
            //게시물 위치 기준으로 맵 이미지 설정

            bool IsChangeCenter = true;
            // The map preview is rebuilt only when the centre really moves. If the new centre is
            // within 0.000001 degrees of the stored one on both axes (about 0.1 m of latitude),
            // IsChangeCenter becomes false. A centre that was never stored counts as (0, 0).
            var c = GetGpsCenter(list);
            if (c != null)
            {
                double currentLat = _entity.CenterLat.HasValue? _entity.CenterLat.Value : 0;
                double currentLng = _entity.CenterLng.HasValue ? _entity.CenterLng.Value : 0;

                // 거의 같으면(오차 범위) 변경하지 않음
                if (Math.Abs(currentLat - c.Latitude) < 0.000001 &&
                    Math.Abs(currentLng - c.Longitude) < 0.000001)
                {
                    IsChangeCenter = false;
                }

                // The centre is written even when it barely moved, so the stored value always
                // matches the current points.
                _entity.CenterLat = c.Latitude;
                _entity.CenterLng = c.Longitude;
            }

            // Wraps the points in a "GPSData" DataItem with one "Location" child per point, in
            // list order. It is then stored as JSON in GPSBound.
            DataItem item = new DataItem
            {
                Guid = Guid.NewGuid().ToString().ToUpper(),
                Name = "GPSData",
                Properties = new DravaRen.Data.Properties(),
                Items = new List<DataItem>()
            };

            foreach (var p in list)
            {
                DataItem data = new DataItem
                {
                    Guid = Guid.NewGuid().ToString().ToUpper(),
                    Name = "Location",
                    Properties = new DravaRen.Data.Properties(),
                    Items = new List<DataItem>()
                };

                // The invariant culture keeps a '.' decimal separator, so 37.5 is never written as
                // "37,5" on a device with a comma locale.
                data.Properties.Set<string>("Latitude", p.lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                data.Properties.Set<string>("Longitude", p.lng.ToString(System.Globalization.CultureInfo.InvariantCulture));
                item.Items.Add(data);

            }
            _entity.GPSBound = JsonDataController.GetJSONStringFromData(item);
            // The local picker values are stored in UTC, which "OnAppearing" turns back into local
            // time. A missing date becomes the current UTC time.
            _entity.PostingStartTimeStamp = ActiveStartDate.HasValue ? ActiveStartDate.Value.ToUniversalTime() : DateTimeOffset.UtcNow;
            _entity.PostingEndTimeStamp = ActiveEndDate.HasValue ? ActiveEndDate.Value.ToUniversalTime() : DateTimeOffset.UtcNow;
            // SelectedMode and SelectedGeoMode are used without a null check here. Both are given
            // values during initialization and in "OnAppearing".
            _entity.PostingMethod = SelectedMode.Kind;
            _entity.LimitedCount = LimitedCount;

            if (IsPostingActive)
            {
                _entity.ActiveStatus = "Active";
            }
            else
            {
                _entity.ActiveStatus = "Ready";
            }

            _entity.GCStatus = SelectedGeoMode.Kind;
           

            _entity.Title=TitleText;
            _entity.Address = CurrentAddress;

            if (IsChangeCenter)
            {

                // 미리보기 파일 경로(캐시 폴더)
                var mapimagefile = Path.Combine(FileSystem.Current.CacheDirectory, _entity.RowKey + ".png");


                //맵이미지 생성
                var mapok = await RensaTix.Helpers.LocationService.GetMapImage(mapimagefile, _entity.CenterLat.Value, _entity.CenterLng.Value, 14d, "400x400", "red", "ko");
                // CoverImage changes only if creating the map image succeeds. If it fails, the
                // entity keeps its earlier cover image and is still saved.
                if (mapok)
                {
                    IsBusy = true;
                    // The progress callback is empty, so progress is ignored, and there is no
                    // cancellation. IsBusy stays true only while the upload is awaited.
                    await ObroLixServiceManager.Instance.UploadFileToContainerAsync(mapimagefile, _entity.RowKey + ".png", ObroLixServiceManager.ObroLixDataContainer, new Progress<long>(finishedBytes =>
                    {

                    }), null, CancellationToken.None);
                    _entity.CoverImage = _entity.RowKey + ".png";
                    IsBusy = false;
                }
            }

            //데이터 저장
            var ret=await ObroLixServiceManager.Instance.SaveTableDataAsync(_entity);

            if(ret)
            {

                   
                    return _entity;
               
                
            }
            else
            {
                SystemMessageHelper.ToastMessage("저장할수 없습니다.", ToastDuration.Long, 14d);
            }
        }
        else
        {
            await Shell.Current.DisplayAlertAsync("오류", "설정된 GPS 데이터를 읽을수 없습니다.", "확인");
        }

        return null;
    }

}
