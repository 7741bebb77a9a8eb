using RensaTix.Helpers;
using RensaTix.ViewModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics.Platform;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Views.Common;

public partial class ObroLixPostingManager : ContentPage
{
    /// <summary>
    /// GPS 데이터를 JavaScript Click 이벤트로 전달하기 위한 클래스
    /// 시나리오 : 디바이스에서 GPS 데이터를 가져와 디바이스에서 MPA BROWSER로 전달 (동기화)
    /// </summary>
    public class GPSDataParma
    {
        /// <summary>
        /// 중앙위치 위도
        /// </summary>
        public double ccenterlat { get; set; }
        /// <summary>
        /// 중앙위치 경도
        /// </summary>
        public double ccenterlng { get; set; }
        /// <summary>
        /// 위치 정보
        /// </summary>
        public List<GPSData> locations { get; set; }
    }

    /// <summary>
    /// 브라우저로부터 수신된 내부 파라메터 데이터 처리 클래스
    /// </summary>
    public class BrowserParamData
    {
        /// <summary>
        /// 명령
        /// </summary>
        public string? Command { get; set; }
        /// <summary>
        /// 데이터
        /// </summary>
        public string? Data { get; set; }
    }
}
