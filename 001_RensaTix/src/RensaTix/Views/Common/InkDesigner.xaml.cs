/*
 * A modal drawing page that reports its outcome through ResultTask. The "Save" navigation renders
 * the drawing view to a PNG in the app cache and completes the task with OK and the file path.
 * "GoBackward" and "ExitPage" complete it with a Cancel status and the command name. In each case
 * the page pops itself after the result is set, and callers await ResultTask. The page is its own
 * binding context, so the XAML binds to its commands and DrawLines.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RensaTix.Views.Common;

public partial class InkDesigner : ContentPage
{
    /// <summary>
    /// RunContinuationsAsynchronously keeps the awaiting caller's code from running synchronously
    /// inside TrySetResult, before the command goes on to PopModalAsync.
    /// </summary>
    private readonly TaskCompletionSource<CommonReturnResult> _resultTcs =
       new(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task<CommonReturnResult> ResultTask => _resultTcs.Task;

    public ICommand OnDrawingLineCompletedEvent { get; set; }
    public ICommand DrawingLineCompletedCommand { get; set; }
    public ICommand NavigateCommand { get; set; }

    public InkDesigner()
	{
		InitializeComponent();

        InitPage();
    }

    void InitPage()
    {
        OnDrawingLineCompletedEvent = new Command<object>(async param =>
        {
        },
        arg =>
        {
            return true;
        });

        DrawingLineCompletedCommand = new Command<IDrawingLine>(async param =>
        {

        },
        arg =>
        {
            return true;
        });

        NavigateCommand = new Command<string>(
        async param =>
        {
            switch (param)
            {
                case "Save":
                    {
                        // 취소토큰(5초 제한) 만들기
                        using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));

                        // Renders at the view's current width and height, and the token bounds how
                        // long that may take.
                        using var imageStream = await drawingView.GetImageStream(drawingView.Width, drawingView.Height, cancellationTokenSource.Token);

                        // A new GUID per save gives each image its own file, so earlier saves are
                        // not overwritten.
                        var path = Path.Combine(
                            FileSystem.CacheDirectory,
                                    $"temp_{Guid.NewGuid()}.png");

                        using (var fs = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            // Rewinds so the copy starts from the first byte, whatever position
                            // the returned stream was left at.
                            imageStream.Position = 0;

                            await imageStream.CopyToAsync(fs);

                            await fs.FlushAsync();
                        }

                        var result = new CommonReturnResult
                        {
                            Status = "OK",
                            Command = "SaveComplete",
                            Kind = "Image",
                            Data = path
                        };

                        // TrySetResult lets only the first completion count, so a later Save or
                        // exit tap does not throw. The path is set before popping, so the caller
                        // receives it as the page closes.
                        _resultTcs.TrySetResult(result);
                        await Navigation.PopModalAsync();

                        break;
                    }

                // These cases complete ResultTask without data and close the page.
                case "GoBackward":
                case "ExitPage":
                    {
                        _resultTcs.TrySetResult(new CommonReturnResult
                        {
                            Status = "Cancel",
                            Command = param
                        });
                        await Navigation.PopModalAsync();

                        break;
                    }
            }

            // Runs for every parameter, including ones that match no case and do nothing else.
            Trace.WriteLine($"NavigateCommand = {param}");
        },
        arg =>
        {
            // Every argument, matched or not, enables the command.
            switch (arg)
            {
                case "DoSearch":
                    {
                        return true;
                    }

                default:
                    {
                        return true;
                    }
            }
        });

        // Created before the page becomes its own binding context, so bindings see a collection
        // instead of null.
        DrawLines = new();

        this.BindingContext = this;
    }

    public ObservableCollection<IDrawingLine> DrawLines { get; set; }
}
