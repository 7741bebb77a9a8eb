/*
 * A modal page loads an image file into a Syncfusion image editor and reports through ResultTask
 * whether the user left by saving. NavigateCommand drives it. "SaveImage" with edits asks the
 * editor to save into the cache directory. The editor's ImageSaving and ImageSaved events then
 * rename that output, point FilePath at it, complete ResultTask with true and close the page.
 * _isSaving is shared between the save path and the back path, so a pending save is not overridden
 * by a false result.
 */
using System;
using Microsoft.Maui.Controls;
using Syncfusion.Licensing;
using Microsoft.Maui.Graphics.Text;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Views.Common;

namespace RensaTix.Views.Common;

public partial class ImageEditPage : ContentPage
{
    public string _titltext;
    public string _abstracttext;
    private string _imagefile;
    private bool _IsLoaded;
    private bool _isSaving;

    /// <summary>
    /// Callers await this after pushing the page. Every completion uses TrySetResult, so only the
    /// first of true or false sticks.
    /// </summary>
    public Task<bool> ResultTask => _resultTcs.Task;
    public bool HasTitleAndAbstractInput { get; set; }
    public bool IsImageEdited => imageEditor.IsImageEdited;
    public string TitleText { get => _titltext; set { _titltext = value; OnPropertyChanged(); } }
    public string AbstractText { get => _abstracttext; set { _abstracttext = value; OnPropertyChanged(); } }    
    
    /// <summary>
    /// RunContinuationsAsynchronously stops an awaiting caller from running inline inside
    /// TrySetResult, ahead of the PopModalAsync that follows it.
    /// </summary>
    private readonly TaskCompletionSource<bool> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public ImageEditPage(string imagefile, bool hasinputmode = false)
    {
        InitializeComponent();

        HasTitleAndAbstractInput = hasinputmode;

        _imagefile = imagefile;

        InitPage();

        // Hiding the editor's own Save and Browse buttons means a save can only start from
        // "SaveImage", which sets _isSaving and picks the format.
        imageEditor.SetToolbarItemVisibility("Save", false);
        imageEditor.SetToolbarItemVisibility("Browse", false);

        this.Loaded += ImageEditPage_Loaded;
        this.Unloaded += ImageEditPage_Unloaded;
        this.imageEditor.ImageSaved += ImageEditor_ImageSaved;
        this.imageEditor.ImageSaving += ImageEditor_ImageSaving;
    }

    private void ImageEditor_ImageSaving(object? sender, Syncfusion.Maui.ImageEditor.ImageSavingEventArgs e)
    {
        // The name passed to Save is replaced by an upper-case GUID, so the edited copy gets a new
        // name in the cache folder rather than the source's base name.
        e.FileName = Guid.NewGuid().ToString().ToUpper();

        System.Diagnostics.Trace.WriteLine($"FileName = {e.FileName}, {e.FilePath}, {e.ImageStream?.Length} ");
    }

    private async void ImageEditor_ImageSaved(object? sender, Syncfusion.Maui.ImageEditor.ImageSavedEventArgs e)
    {
        System.Diagnostics.Trace.WriteLine("Location = " + e.Location);

        // From here on FilePath returns the saved copy's location instead of the source file.
        _imagefile = e.Location;

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await Task.Delay(500);

            // ResultTask completes before the pop, so a caller resuming on it can already read the
            // new FilePath.
            _resultTcs.TrySetResult(true);

            await this.Navigation.PopModalAsync();
        });

    }

    public string FilePath => _imagefile;

    private void ImageEditPage_Unloaded(object? sender, EventArgs e)
    {
    }

    private void ImageEditPage_Loaded(object? sender, EventArgs e)
    {
    }

    public event EventHandler<ContentUpdateEventArgs> Updated;

    public System.Windows.Input.ICommand NavigateCommand { get; set; }
    public System.Windows.Input.ICommand MDXContentItemCommand { get; set; }

    void InitPage()
    {
        NavigateCommand = new Command<string>(async (param) =>
        {
            switch (param)
            {
                case "GoBackward":
                    {
                        // Going back completes ResultTask with false, so a caller awaiting it
                        // resumes when this page is closed. A save already under way completes
                        // it with true when it ends, so its edit is not lost.
                        if (!_isSaving)
                            _resultTcs.TrySetResult(false);

                        await Navigation.PopModalAsync();
                        break;
                    }
                case "SaveImage":
                    {
                        if (imageEditor.IsImageEdited)
                        {
                            try
                            {
                                _isSaving = true;
                                // The format follows the source extension, ignoring case, so
                                // "photo.JPG" saves as Jpeg. Any other extension, or none, saves
                                // nothing. It clears _isSaving and leaves the page open with
                                // ResultTask still pending.
                                switch (Path.GetExtension(_imagefile).ToLower())
                                {
                                    case ".png":
                                        // Only the folder and base name are given here; the final
                                        // file name comes from ImageSaving.
                                        imageEditor.Save(Syncfusion.Maui.ImageEditor.ImageFileType.Png, FileSystem.CacheDirectory, Path.GetFileNameWithoutExtension(_imagefile));
                                        break;
                                    case ".jpeg":
                                    case ".jpg":
                                        imageEditor.Save(Syncfusion.Maui.ImageEditor.ImageFileType.Jpeg, FileSystem.CacheDirectory, Path.GetFileNameWithoutExtension(_imagefile));
                                        break;
                                    case ".bmp":
                                        imageEditor.Save(Syncfusion.Maui.ImageEditor.ImageFileType.Bmp, FileSystem.CacheDirectory, Path.GetFileNameWithoutExtension(_imagefile));
                                        break;
                                    default:
                                        _isSaving = false;
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Clearing the flag after a failed save lets GoBackward complete
                                // ResultTask with false.
                                _isSaving = false;
                                System.Diagnostics.Trace.WriteLine($"ImageEditor Save Exception = {this.GetType().Name}= {ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                            }
                        }
                        else
                        {
                            // With nothing edited, saving counts as success and FilePath stays the
                            // original file.
                            _resultTcs.TrySetResult(true);

                            await Navigation.PopModalAsync();
                        }

                        break;
                    }
                case "AddImage":
                    {
                        break;
                    }
                case "RemoveImage":
                    {
                        break;
                    }
                case "EditImage":
                    {
                        break;
                    }
            }

            System.Diagnostics.Trace.WriteLine(String.Format("NavigateCommand = {0}", param));
        },
        (arg) =>
        {
            // This and the other canExecute below return true, so both commands are always
            // enabled.
            bool _candelete = true;

            return _candelete;
        });

        MDXContentItemCommand = new Command<object>(async (param) =>
        {
            System.Diagnostics.Trace.WriteLine(String.Format("MDXContentItemCommand = {0}", param.GetType()));
        },
        (arg) =>
        {
            bool _candelete = true;

            return _candelete;
        });

        // The page is its own binding context, so its XAML binds directly to these commands and to
        // TitleText and AbstractText.
        this.BindingContext = this;

        // Messages sent with the class name as token reach this handler, which only traces the
        // message's Command on the main thread.
        WeakReferenceMessenger.Default.Register<MessageData, String>(this, this.GetType().Name, (r, m) =>
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                System.Diagnostics.Trace.WriteLine(this.GetType().Name + " = " + m.Command);
            });
        });

        (NavigateCommand as Command<string>)?.ChangeCanExecute();

    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();


        // _IsLoaded limits loading to the first appearance, so later OnAppearing calls do not set
        // Source again.
        this.Dispatcher.Dispatch(async () =>
        {
            if (!_IsLoaded)
            {
                _IsLoaded = true;

                // A null, empty or missing path leaves the editor without a source, and the page
                // still opens.
                if (!String.IsNullOrEmpty(_imagefile) && File.Exists(_imagefile))
                {
                    this.imageEditor.Source = ImageSource.FromFile(_imagefile);
                    System.Diagnostics.Trace.WriteLine("ImageEditPage Load Image = " + _imagefile);
                }
            }
        });

    }
}
