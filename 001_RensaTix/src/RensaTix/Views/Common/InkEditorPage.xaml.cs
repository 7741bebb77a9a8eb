/*
 * A modal page that wraps an image editor and hands the edited image's path back to whoever opened
 * it. A caller sets values with SetParam on the shared Instance, shows the page, and awaits
 * ResultTask. On first appearance the page loads the given file into the editor. NavigateCommand
 * can also copy a picked image into local app data. When the editor saves, editor_ImageSaving
 * picks the target name and editor_ImageSaved completes ResultTask and closes the page.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RensaTix.Views.Common;

public partial class InkEditorPage : ContentPage
{
    private string _title;
    private string _guid;
    private string _command;
    private string _msg;
    private Size targetsize;
    private string _filename;
    /// <summary>
    /// Path of the image now in the editor. It is null until a file is loaded, picked or saved, it
    /// decides whether ImageSelectCompleted can run, and it is returned as Data.
    /// </summary>
    private string _savedImageFile = null;
    /// <summary>
    /// Lets OnAppearing load the file once; both SetParam overloads clear it so the next appearance
    /// loads again.
    /// </summary>
    private bool _loadImage = false;

    /// <summary>
    /// Completed by Complete, ExitPage or editor_ImageSaved. Since it uses TrySetResult on one
    /// source per page, whichever runs first sets the result and later calls change nothing.
    /// </summary>
    public Task<CommonReturnResult> ResultTask => _resultTcs.Task;

    /// <summary>
    /// Built on first access and then shared by every caller, so its fields and ResultTask carry
    /// over between uses.
    /// </summary>
    public static InkEditorPage Instance => instanceHolder.Value;

    public void SetParam(string filename, string command, string guid = null, string msg = "Apply", string title = null,
        Size size = default(Size), bool isopenfile = true)
    {
        this.targetsize = size;
        this._msg = msg;
        this._filename = filename;
        this._command = command;
        this._guid = guid;
        this._title = title;
        this._loadImage = false;
    }
    /// <summary>
    /// Unlike the first overload, this one leaves _command and _guid as they were.
    /// </summary>
    public void SetParam(Size size = default(Size), string msg = "Apply", string filename = null, string title = null,
                        bool isopenfile = true)
    {
        this.targetsize = size;
        this._msg = msg;
        this._filename = filename;
        this._title = title;
        this._loadImage = false;
    }

    /// <summary>
    /// Continuations of awaiting callers are queued instead of running inside TrySetResult, so the
    /// page's own code runs on to PopModalAsync first.
    /// </summary>
    private readonly TaskCompletionSource<CommonReturnResult> _resultTcs =
        new(TaskCreationOptions.RunContinuationsAsynchronously);

    private static readonly Lazy<InkEditorPage> instanceHolder =
        new(() => new InkEditorPage());

    public InkEditorPage()
	{
		InitializeComponent();

        NavigateCommand = new Command<string>(async (param) =>
        {
            // param값에 따라 실행.
            switch (param)
            {
                // Data may be null here if no image was ever loaded, picked or saved.
                case "Complete":
                    var result = new CommonReturnResult
                    {
                        Status = "OK",
                        Command = "SaveComplete",
                        Data = _savedImageFile
                    };
                    _resultTcs.TrySetResult(result);
                    await Navigation.PopModalAsync();
                    break;

                case "ExitPage":
                    // Leaving completes ResultTask without data, so a caller awaiting it resumes.
                    _resultTcs.TrySetResult(new CommonReturnResult
                    {
                        Status = "Cancel",
                        Command = param
                    });
                    await Navigation.PopModalAsync();
                    break;

                case "ImageSelect":
                    // The picker and the UI updates run through the page's dispatcher; the switch
                    // returns before the pick finishes.
                    Dispatcher.Dispatch(async () =>
                    {
                        var file = await FilePicker.PickAsync(PickOptions.Images);
                        if (file == null)
                            return;

                        if (File.Exists(file.FullPath))
                        {
                            busyindicator.IsRunning = true;
                            Trace.WriteLine($"_msg =" + file.FullPath);
                            // Copies to LocalApplicationData/Temp under the original name, so
                            // picking photo.jpg gives .../Temp/photo.jpg, and overwrite true lets
                            // a later pick with the same name replace it.
                            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp",
                                Path.GetFileName(file.FullPath));
                            if (!Directory.Exists(Path.GetDirectoryName(folderPath))){
                                Directory.CreateDirectory(Path.GetDirectoryName(folderPath));
                            }
                            File.Copy(file.FullPath, folderPath, true);
                            Trace.WriteLine($"Completer _msg =" + file.FullPath);
                            _savedImageFile = folderPath;
                            // The editor shows the copy, so later saves are named after the copy
                            // and not the picked original.
                            editor.Source = ImageSource.FromFile(_savedImageFile);
                            ((Command)NavigateCommand).ChangeCanExecute();
                            GC.Collect();
                            busyindicator.IsRunning = false;
                        }
                    });
                    break;

                case "ImageSelectCompleted":
                    Trace.WriteLine($"_msg =" + _msg + " SavedImageFile = " + _savedImageFile);
                    break;

                // Reset, Erase and Write do nothing here beyond the trace after the switch.
                case "Reset":
                    break;

                case "Erase":
                    break;

                case "Write":
                    break;
            }
            Trace.WriteLine($"NavigateCommand = {param}");
        }, (arg) =>
        {
            // Every argument is enabled except ImageSelectCompleted while no file is loaded.
            switch (arg)
            {
                case "Save":
                    return true;

                case "ExitPage":
                    return true;

                case "ImageSelectCompleted":
                    if (string.IsNullOrEmpty(_savedImageFile))
                        return false;
                    return (true);

                case "ImageSelect":
                    return true;
            }

            return true;
        });

        // Binding to the page itself lets the XAML reach NavigateCommand and Title.
        BindingContext = this;
	}

    private void ToolbarSettings_ToolbarItemSelected(object sender, Syncfusion.Maui.ImageEditor.ToolbarItemSelectedEventArgs e)
    {
        ((Command)this.NavigateCommand).ChangeCanExecute();
    }

    public ICommand NavigateCommand { get; set; }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        Dispatcher.Dispatch(async () =>
        {
            if (!_loadImage)
            {
                await Task.Delay(300);
                if (!String.IsNullOrEmpty(_title))
                    Title = _title;
                OnPropertyChanged("Title");
                // If the file is missing or no name was given, the editor stays empty and
                // _savedImageFile keeps its old value.
                if (!String.IsNullOrEmpty(_filename) && File.Exists(_filename))
                {
                    _savedImageFile = _filename;
                    editor.Source = ImageSource.FromFile(_savedImageFile);
                    ((Command)this.NavigateCommand).ChangeCanExecute();
                    GC.Collect();

                    Trace.WriteLine($"Loading ImageFile = {_savedImageFile}");
                }
                // Set even when nothing was loaded, so later appearances skip this block until
                // SetParam is called again.
                _loadImage = true;
            }
        });
    }

    private void editor_ImageSaved(object sender, Syncfusion.Maui.ImageEditor.ImageSavedEventArgs args)
    {
        // If the reported location does not exist, the earlier path is kept and returned.
        if(File.Exists(args.Location))
            _savedImageFile = args.Location;

        Trace.WriteLine($"editor_ImageSaved SavedImageFile = " + _savedImageFile + ", " + args.Location);

        this.Dispatcher.Dispatch( async () =>
        {
            // 이벤트가 동시에 발생하는 것을 방지 하기 위하여. 
            await Task.Delay(10);
            var result = new CommonReturnResult
            {
                Status = "OK",
                Command = "SaveComplete",
                Data = _savedImageFile
            };
            _resultTcs.TrySetResult(result);
            await Navigation.PopModalAsync();

        });
    }

    /// <summary>
    /// FileName is assigned before any await, so the editor sees it while the event is still being
    /// raised. An async void handler gives control back at the first await, so the iOS copy
    /// finishes later.
    /// </summary>
    private async void editor_ImageSaving(object sender, Syncfusion.Maui.ImageEditor.ImageSavingEventArgs args)
    {
        if (string.IsNullOrEmpty(_savedImageFile))
        {
            // 본래 파일명이 없는 경우에는 Cache 폴더에 ink.png로 저장 한다
            args.FileName = Path.Combine(FileSystem.CacheDirectory, $"ink");
            if (Device.RuntimePlatform == Device.iOS)
            {
                _savedImageFile = await LoadPhotoAsync("ink.png", args.ImageStream);
            }
        }
        else
        {
            // File 명이 있는 경우에는 해당 파일 명으로 저장 한다. 
            args.FileName = Path.Combine(Path.GetDirectoryName(_savedImageFile),
                                    Path.GetFileNameWithoutExtension(_savedImageFile));
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Path.Combine returns its second argument when that argument is rooted, so this
                // writes straight to the full path in _savedImageFile and not into the cache
                // folder.
                _savedImageFile = await LoadPhotoAsync($"{_savedImageFile}", args.ImageStream);
            }
        }
        Trace.WriteLine($"args.FileName = {args.FileName}");
    }

    /// <summary>
    /// Rewinds the stream to position 0, so it must be seekable. It then creates or overwrites the
    /// file in the cache directory and returns that file's full path.
    /// </summary>
    async Task<string> LoadPhotoAsync(string filename, Stream stream)
    {
        // save the file into local storage
        string newFile = Path.Combine(FileSystem.CacheDirectory, filename);
        using (var newStream = File.Create(newFile))
        {
            stream.Position = 0;
            await stream.CopyToAsync(newStream);
            await newStream.FlushAsync();
        }
        return newFile;
    }

    /// <summary>
    /// Copies from the stream's current position to its end, so a stream already read to the end
    /// gives an empty array.
    /// </summary>
    public static byte[] ConvertStreamtoByte(Stream input)
    {
        using (var ms = new MemoryStream())
        {
            input.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
