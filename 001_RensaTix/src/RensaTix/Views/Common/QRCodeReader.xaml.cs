/*
 * Shows a modal camera page that scans for QR codes and hands the result to whoever awaits
 * ResultTask. The first camera found is started once cameras load, and is restarted on later
 * appearances and stopped when the page unloads. Each decoded code replaces the bound QRCode text.
 * The "Save" command completes the task with the last decoded text, and "ExitPage" completes it
 * with null; both detach camera handlers and the message registration, then pop the modal.
 */
using DravaRen.Helpers;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using Camera.MAUI.ZXingHelper;
using System.Diagnostics;
using CommunityToolkit.Maui.Converters;


namespace RensaTix.Views.Common;

public partial class QRCodeReader : ContentPage
{
  private readonly TaskCompletionSource<string> _resultTcs;

  protected override bool OnBackButtonPressed()
  {
    return false;
  }

  public Task<string> ResultTask => _resultTcs.Task;
  
  private bool playing = false;

  private string qrcode = String.Empty;
  public string QRCode { get => qrcode; set { qrcode = value; OnPropertyChanged(nameof(QRCode)); } }

  public ICommand NavigateCommand { get; set; }

  public QRCodeReader()
  {
    // Continuations run asynchronously, so a caller awaiting ResultTask does not resume inline
    // inside TrySetResult, ahead of the unsubscribe and PopModalAsync steps.
    _resultTcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

    InitializeComponent();

    cameraView.BarcodeDetected += CameraView_BarcodeDetected1;

    // Restricts decoding to QR codes and to one code per frame, so the handler only has to read
    // the first result.
    cameraView.BarCodeOptions = new BarcodeDecodeOptions
    {
      AutoRotate = true,
      PossibleFormats = { ZXing.BarcodeFormat.QR_CODE },
      ReadMultipleCodes = false,
      TryHarder = true,
      TryInverted = true
    };

    cameraView.BarCodeDetectionFrameRate = 15;
    cameraView.BarCodeDetectionMaxThreads = 2;
    cameraView.ControlBarcodeResultDuplicate = true;
    cameraView.BarCodeDetectionEnabled = true;
    Unloaded += QRCodeReader_Unloaded;

    cameraView.CamerasLoaded += CameraView_CamerasLoaded;

    InitPage();
  }

  private void InitPage()
  {
    NavigateCommand = new Command<string>(
    async (param) =>
    {
      switch (param)
      {
        case "Save":

          if (playing)
          {
            cameraView.StopCameraAsync();
            playing = false;
          }
          cameraView.BarcodeDetected -= CameraView_BarcodeDetected1;
          cameraView.CamerasLoaded -= CameraView_CamerasLoaded;

          cameraView.Camera = null;

          if (playing)
          {
            await cameraView.StopCameraAsync();
          }

          cameraView.CamerasLoaded -= CameraView_CamerasLoaded;
          cameraView.BarcodeDetected -= CameraView_BarcodeDetected1;
          WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "GlobalMessage");
          // TrySetResult makes a second completion, such as a repeated command, a no-op instead of
          // an exception; only the first value reaches the awaiting caller.
          _resultTcs.TrySetResult(qrcode);
          await Shell.Current.Navigation.PopModalAsync();
          
          break;

        case "ExitPage":
          if (playing)
          {
            await cameraView.StopCameraAsync();
          }

          cameraView.CamerasLoaded -= CameraView_CamerasLoaded;
          cameraView.BarcodeDetected -= CameraView_BarcodeDetected1;
          WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "GlobalMessage");
          WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "GlobalMessage");
          _resultTcs.TrySetResult(null);
          await Shell.Current.Navigation.PopModalAsync();
          break;

        default:
          break;
      }
      Trace.WriteLine($"NavigateCommand = {param}");
    },
    (arg) =>
    {
      bool result = true;

      return result;
    });

    // Bindings resolve against the page itself, so NavigateCommand and QRCode are the properties
    // the view binds to.
    this.BindingContext = this;

    // Registering the same recipient and token twice throws in this messenger, so any earlier
    // registration is removed first.
    WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "GlobalMessage");
    WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", (r, m) =>
    {
      MainThread.BeginInvokeOnMainThread(() =>
      {
      });
    });
  }

  protected override void OnAppearing()
  {
    base.OnAppearing();
    // Camera is set only after CamerasLoaded picks one, so the first start happens there and this
    // branch covers later appearances.
    if (cameraView.Camera != null)
    {
      //以框架内默认值打开摄像头
      cameraView.StartCameraAsync();
      playing = true;
    }
  }

  void QRCodeReader_Unloaded(object sender, EventArgs e)
  {
    if (playing)
    {
      cameraView.StopCameraAsync();
      playing = false;
    }
  }

  private void CameraView_BarcodeDetected1(object sender, BarcodeEventArgs args)
  {
    Dispatcher.Dispatch(() =>
    {
      // Detection raises events off the UI thread; dispatching keeps the bound property change on
      // it. An empty result list yields null.
      QRCode = args.Result.FirstOrDefault()?.Text;
    });
  }

  private void CameraView_CamerasLoaded(object sender, EventArgs e)
  {
    if (cameraView.Cameras.Count > 0)
    {
      cameraView.Camera = cameraView.Cameras.First();
      MainThread.BeginInvokeOnMainThread(async () =>
      {
        await Task.Delay(100);
        // playing is set only when the start succeeds, so the stop paths skip a camera that never
        // started.
        if (await cameraView.StartCameraAsync() == Camera.MAUI.CameraResult.Success)
        {
          playing = true;
        }
      });
    }
  }

}
