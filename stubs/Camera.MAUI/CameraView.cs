// Stand-in for the Camera.MAUI package (a camera: plain stand-in; this machine has no camera, so Cameras stays empty and starting answers AccessError).
using ZXing;

namespace Camera.MAUI
{
    public enum CameraResult
    {
        Success,
        AccessDenied,
        NoCameraSelected,
        AccessError,
        NotInitiated,
        NoVideoFormatsAvailable,
        ResolutionNotAvailable,
        NoMicrophoneSelected
    }

    public enum CameraPosition
    {
        Back,
        Front,
        Unknow
    }

    public partial class CameraInfo
    {
        public string Name { get; set; }
        public string DeviceId { get; set; }
        public CameraPosition Position { get; set; }
    }

    public partial class CameraView : View
    {
        public static readonly BindableProperty CameraProperty = BindableProperty.Create(nameof(Camera), typeof(CameraInfo), typeof(CameraView));

        public CameraView()
        {
            Loaded += (_, _) => CamerasLoaded?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler CamerasLoaded;

        public event Camera.MAUI.ZXingHelper.BarcodeResultHandler BarcodeDetected;

        public CameraInfo Camera { get => (CameraInfo)GetValue(CameraProperty); set => SetValue(CameraProperty, value); }
        public List<CameraInfo> Cameras { get; } = new();
        public Camera.MAUI.ZXingHelper.BarcodeDecodeOptions BarCodeOptions { get; set; } = new();
        public int BarCodeDetectionFrameRate { get; set; } = 10;
        public int BarCodeDetectionMaxThreads { get; set; }
        public bool ControlBarcodeResultDuplicate { get; set; }
        public bool BarCodeDetectionEnabled { get; set; }

        /// <summary>
        /// Nothing is opened: NoCameraSelected comes back without a selected camera and AccessError
        /// with one. The real view starts the chosen device and, with detection on, raises
        /// BarcodeDetected from its frames.
        /// </summary>
        public Task<CameraResult> StartCameraAsync()
            => Task.FromResult(Camera is null ? CameraResult.NoCameraSelected : CameraResult.AccessError);

        public Task<CameraResult> StopCameraAsync() => Task.FromResult(CameraResult.Success);
    }
}

namespace Camera.MAUI.ZXingHelper
{
    public delegate void BarcodeResultHandler(object sender, BarcodeEventArgs args);

    public partial class BarcodeEventArgs : EventArgs
    {
        public Result[] Result { get; init; } = Array.Empty<Result>();
    }

    public partial class BarcodeDecodeOptions
    {
        public bool AutoRotate { get; set; }
        public IList<BarcodeFormat> PossibleFormats { get; } = new List<BarcodeFormat>();
        public bool ReadMultipleCodes { get; set; }
        public bool TryHarder { get; set; }
        public bool TryInverted { get; set; }
    }
}
