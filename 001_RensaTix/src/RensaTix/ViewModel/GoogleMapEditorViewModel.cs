using RensaTix.Helpers;
using RensaTix.Views.Common;
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;


namespace RensaTix.ViewModel;

/// <summary>
/// 구글맵 편집기 화면을 제어하는 ViewModel입니다.
/// GPS 좌표 목록 + 공간 모드(None/Active/ActiveBound)
/// + 다각형 편집 여부(범위 설정 가능 여부) 를 관리합니다.
/// </summary>
public partial class GoogleMapEditorViewModel : ObservableObject
{
    #region [ ctor & NewProject…]

    /// <summary>
    /// 맵 결과가 준비되면 완료되는 Task.
    /// 호출 측에서 await 해서 최종 GPSDataResult 를 받는다.
    /// </summary>
    public Task<GPSDataResult> ResultTask => _resultTcs.Task;

    /// <summary>
    /// 생성 시 전달된 결과 객체.
    /// </summary>
    public GPSDataResult CurrentGPSDataResult => _gpsdataresult;


    /// <summary>
    /// 단일 좌표 DTO
    /// </summary>
    public class GPSData
    {
        /// <summary>
        /// 위도
        /// </summary>
        public double lat { get; set; }
        /// <summary>
        /// 경도
        /// </summary>
        public double lng { get; set; }
        /// <summary>
        /// 좌표명(선택)
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 고유값 
        /// </summary>
        public string guid { get; set; }
    }

    /// <summary>
    /// Map 뷰와 주고받을 JSON 파라미터 DTO
    /// </summary>
    public class GPSDataParma
    {
        /// <summary>
        /// 지도 초기 중심 위도
        /// </summary>
        public double ccenterlat { get; set; }
        /// <summary>
        /// 지도 초기 중심 경도
        /// </summary>
        public double ccenterlng { get; set; }
        /// <summary>
        /// 좌표 목록
        /// </summary>
        public List<GPSData> locations { get; set; }
    }

    /// <summary>
    /// WebView → C# → WebView 간 Bridge 호출 시 사용하는 명령 구조.
    /// </summary>
    public class BrowserParamData
    {
        public string Command { get; set; }          // 예: "OnAppearing", "SetGPSData"
        public string Data { get; set; }             // Base64 인코딩된 GPS 리스트 또는 데이터
    }



    private GPSDataResult _gpsdataresult;

    /// <summary>
    /// 모드 목록 컬렉션
    /// </summary>
    public ObservableCollection<GenericComboBoxViewModel> ModeList { get; set; }

    /// <summary>
    /// 선택한 모드
    /// </summary>
    [ObservableProperty]
    private GenericComboBoxViewModel _selectedMode;

    /// <summary>
    /// 다각형 점 드래그 허용 여부
    /// </summary>
    [ObservableProperty]
    private bool _isPolygonEditable;

    [ObservableProperty]
    bool _isBusy;

    [ObservableProperty]
    bool _isItemProgEnable;

    [ObservableProperty]
    int _itemProgIndex;

    [ObservableProperty]
    int _itemProgMax;

    [ObservableProperty]
    string _itemProgText = string.Empty;

    [ObservableProperty]
    bool _IsLoaded;

    /// <summary>
    /// RunContinuationsAsynchronously keeps code awaiting ResultTask from running inline inside
    /// whatever call completes the source, so the completer finishes its own steps first.
    /// </summary>
    readonly TaskCompletionSource<GPSDataResult> _resultTcs = new(
      TaskCreationOptions.RunContinuationsAsynchronously);


    [ObservableProperty]
    string _titleText = string.Empty;

    [ObservableProperty]
    string _currentAddress = string.Empty;

    [ObservableProperty]
    bool _IsGPSDataEditable = false;

    partial void OnIsGPSDataEditableChanged(bool value)
    {
        // Messages go to the channel keyed by this instance's hash code as a string, so only a
        // view registered with that same token receives them; every Send in this class uses the
        // same key.
        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "OnIsGPSDataEditableChanged" }), this.GetHashCode().ToString());
    }

    /// <summary>
    /// 현재 좌표 목록
    /// </summary>
    List<GPSData> _currentGPSDataList;


    /// <summary>
    /// ctor – 결과 객체를 보관하고 화면을 초기화합니다.
    /// </summary>
    public GoogleMapEditorViewModel(GPSDataResult? gpsdataresult = null)
    {
        // May be null; later reads of it use the null-conditional operator, so the title and
        // address simply become null when no result object was given.
        _gpsdataresult = gpsdataresult;
        InitPage();
    }

    /// <summary>
    /// 좌표 목록 중심을 가져옵니다. (centroid 우선, 실패 시 bounding-box 중앙)
    /// </summary>
    private Location GetGpsCenter(List<GPSData>? list)
    {
        // 빈 리스트 → null 반환
        if (list == null || list.Count == 0)
            return null;

        // Location 리스트 생성
        var locations = list
            .Select(p => new Location(p.lat, p.lng))
            .ToList();


        // 1) centroid
        var center = LocationService.GetCentroid(locations);
        // A null centroid falls through to the bounding-box center, so a non-empty list reaches a
        // second attempt before the method gives up.
        if (center != null)
            return center;

        // 2) fallback: bounding-box center
        return LocationService.GetBoundingCenter(locations);
    }

    /// <summary>
    /// 화면 명령
    /// </summary>
    public ICommand NavigateCommand { get; set; }
    /// <summary>
    /// SetGPSData does nothing while this is null, so it must be set before the area can be drawn.
    /// </summary>
    public Location LastLocation { get; set; }

    /// <summary>
    /// 화면 초기화
    /// </summary>
    void InitPage()
    {
        // 이동 Comman
        NavigateCommand = new Command<string>(
              canExecute: arg => true,
              execute: async (param) =>
              {

                  // Unknown command strings match no case and are silently ignored.
                  switch (param)
                  {
                      case "OnAppearing":
                          TitleText = _gpsdataresult?.TitleText;
                          CurrentAddress = _gpsdataresult?.Address;

                          break;
                      case "SetCurrentGPSData":
                          // IsBusy is cleared only after the await returns normally; if the
                          // location call throws, it stays true.
                          IsBusy = true;
                          var location = await RensaTix.Helpers.LocationService.GetCurrentLocationAsync();
                          // A null location sends nothing, so the view keeps its current position.
                          if (location != null)
                          {
                              WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = param, Data = location }), this.GetHashCode().ToString());
                          }
                          IsBusy = false;
                          break;
                      case "SetGPSData":

                          // Without a last known location no area is built and IsBusy is never
                          // raised.
                          if (LastLocation != null)
                          {
                              IsBusy = true;
                              var c = LastLocation;
                              if (c != null)
                              {
                                  var list = new List<GPSData>();

                                  // The four corners are offset by plus or minus 50 meters from
                                  // the center, giving a square of about 100 by 100 meters. They
                                  // are added in rotation order: (-50,-50), (50,-50), (50,50),
                                  // (-50,50). Keep this order so the polygon edges do not cross.
                                  var pnt = RensaTix.Helpers.GeoDestination.OffsetByMeters(c, -50, -50);
                                  list.Add(new GPSData() { lat = pnt.Latitude, lng = pnt.Longitude });

                                  pnt = RensaTix.Helpers.GeoDestination.OffsetByMeters(c, 50, -50);
                                  list.Add(new GPSData() { lat = pnt.Latitude, lng = pnt.Longitude });

                                  pnt = RensaTix.Helpers.GeoDestination.OffsetByMeters(c, 50, 50);
                                  list.Add(new GPSData() { lat = pnt.Latitude, lng = pnt.Longitude });

                                  pnt = RensaTix.Helpers.GeoDestination.OffsetByMeters(c, -50, 50);
                                  list.Add(new GPSData() { lat = pnt.Latitude, lng = pnt.Longitude });

                                  // 처리
                                  WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = param, Data = list }), this.GetHashCode().ToString());


                              }
                              IsBusy = false;
                          }
                          break;
                      case "SaveGPSData":
                          WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "SaveGPSData" }), this.GetHashCode().ToString());
                          break;
                      case "GoAddressLocation":
                          WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "GoAddressLocation" }), this.GetHashCode().ToString());
                          break;


                      case "Clear":
                          WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Clear" }), this.GetHashCode().ToString());
                          break;
                      case "ExitPage":
                          WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                          break;
                      // The outgoing command is renamed here: SelectionComplete is sent to the
                      // view as "Save", not under its own name.
                      case "SelectionComplete":
                          WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                          break;
                  }

              }
        );

        // 화면 모드
        ObservableCollection<GenericComboBoxViewModel> lists = new ObservableCollection<GenericComboBoxViewModel>();

        // List order matters: the default selection below takes the first entry, so "None" must
        // stay first.
        lists.Add(new GenericComboBoxViewModel
        {
            Title = "없음",
            Description = "공간 정보 사용하지 않음",
            Icon = ImageSource.FromFile("story_50.png"),
            Kind = "None",
        });
        lists.Add(new GenericComboBoxViewModel
        {
            Title = "위치 사용",
            Description = "위치 정보에 게시",
            Icon = ImageSource.FromFile("timeline_64.png"),
            Kind = "Active"
        });
        // Kind strings "None", "Active" and "ActiveBound" identify the modes; the titles are only
        // display text.
        lists.Add(new GenericComboBoxViewModel
        {
            Title = "위치 및 공간범위 사용",
            Description = "해당 위치의 공간 범위에서만  게시",
            Icon = ImageSource.FromFile("timeline_64.png"),
            Kind = "ActiveBound"
        });

        // 리스트
        ModeList = lists;
        // Null only if the list were empty; with three fixed entries this always selects the
        // "None" mode.
        SelectedMode = ModeList.FirstOrDefault(); // 디폴트 - 없음

    }


    #endregion


}
