/*
 * Hosts an image editor as one shared page that callers set up through SetParam before showing it
 * modally. On the first appearance after each SetParam call, the page loads the given file into
 * the editor and treats it as the current image. Picking a new file through the command copies it
 * into an app-data Temp folder and makes that copy current. The string-parameter NavigateCommand,
 * bound through the page's own binding context, sends toolbar actions to the editor or to modal
 * navigation. Saving goes through the editor's saving and saved events, which name the output
 * after the current image and then close the page.
 */
using System;
using System.IO;
using Path = System.IO.Path;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.Accessibility;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.LifecycleEvents;


using System.Diagnostics;
using System.Windows.Input;

using Syncfusion.Maui.ImageEditor;


namespace RensaTix.Views.Common {

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageEditorPage : ContentPage
	{
		

        private string _title;
		private string _guid;
        private string _command;
        private string _msg;
        private Size targetsize;
        private string _filename;
        /// <summary>
        /// Path of the image currently shown; it is set from the passed file, a picked copy or the
        /// editor's saved output, and it is used to name saved files.
        /// </summary>
        private string _savedImageFile;
        /// <summary>
        /// False until OnAppearing has handled the file for the current SetParam call, so later
        /// appearances don't load it again.
        /// </summary>
        private bool _loadImage;

		/// <summary>
		/// Lazy creation builds the page once, on first access to Instance, so every caller shares
		/// the same fields and must call SetParam again for each use.
		/// </summary>
		private static readonly Lazy<ImageEditorPage> instanceHolder = new Lazy<ImageEditorPage>(() => { return new ImageEditorPage();});
		public static ImageEditorPage Instance => instanceHolder.Value;

        /// <summary>
        /// Stores settings for the next appearance and clears _loadImage so that OnAppearing loads
        /// the new file; the size is only stored.
        /// </summary>
        public void SetParam(string filename, string command, string guid=null, string msg ="Apply", string title=null, Size size = default, bool isopenfile =true) {
            
            targetsize = size;
            _msg = msg;
            _filename = filename;
            _command = command;
            _guid = guid;
            _title = title;
            
            _loadImage = false;
        }

        public ImageEditorPage()
        {
            InitializeComponent();

            // Command<string> derives from Command, which is why the casts elsewhere can call
            // ChangeCanExecute to query the second lambda again.
            NavigateCommand = new Command<string>(async (string param) =>
            {
                switch (param)
                {
                    case "Complete":
                        // Dispatched so the command body returns at once; the page closes after a
                        // 10 ms delay.
                        Dispatcher.Dispatch(async () =>
                        {
                            await Task.Delay(10);
                            Trace.WriteLine($"{_filename} {_savedImageFile}");
                            await Navigation.PopModalAsync();
                        });
                        
                        break;
                    case "Save":

						// Save raises the editor's ImageSaving and ImageSaved events, whose
						// handlers below choose the file name and close the page.
						editor.Save();
						break;
                    case "ExitPage":
                        await Navigation.PopModalAsync();
                        break;

                    case "InitImage":
                        editor.Reset();
                        break;
                    case "Redo":
                        editor.Redo();
                        break;
                    case "Undo":
                        editor.Undo();
                        break;
                    case "Rotate":
                        editor.Rotate();
                        break;
                    case "ImageSelect":
                        Dispatcher.Dispatch(async () =>
                        {
                            var fileResult = await FilePicker.PickAsync(PickOptions.Images);

                            if (fileResult != null && File.Exists(fileResult.FullPath))
                            {
                                this.busyindicator.IsRunning = true;
                                Trace.WriteLine($"_msg =" + fileResult.FullPath);

                                // Copies into ApplicationData/Temp under the picked file's name
                                // and overwrites any earlier copy, e.g. picking photo.jpg twice
                                // leaves one Temp/photo.jpg.
                                string destinationfile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Temp", Path.GetFileName(fileResult.FullPath));
                                if (!Directory.Exists(Path.GetDirectoryName(destinationfile)))
                                {
									Directory.CreateDirectory(Path.GetDirectoryName(destinationfile));
                                }
                                File.Copy(fileResult.FullPath, destinationfile, true);
                                _savedImageFile = destinationfile;
                                this.editor.Source = ImageSource.FromFile(_savedImageFile);
                                (NavigateCommand as Command).ChangeCanExecute();

                                this.busyindicator.IsRunning = false;
                            }
                        });
                        break;
					case "ImageSelectCompleted":
						Trace.WriteLine($"_msg =" + _msg + $" SavedImageFile = " + _savedImageFile);
							break;
                }
				Trace.WriteLine($"NavigateCommand = {param}");
			},
			(arg) =>
			{
				// Any parameter not listed, such as Undo or Rotate, stays enabled; only
				// ImageSelectCompleted is disabled, and only while no image path is known.
				bool _isvalid = true;
				switch (arg)
				{
					case "Save":
						_isvalid = true;
						break;
					case "ExitPage":
						_isvalid = true;
						break;
					case "ImageSelectCompleted":
						if (string.IsNullOrEmpty(_savedImageFile)) { _isvalid = false; break; }
						_isvalid = true;
						break;
					case "ImageSelect":
						_isvalid = true;
						break;
				}
				return _isvalid;
			});

            

            // Binding to the page itself lets the XAML reach NavigateCommand.
            BindingContext = this;
		}

		private void ToolbarSettings_ToolbarItemSelected(object sender, ToolbarItemSelectedEventArgs e)
		{
			(NavigateCommand as Command).ChangeCanExecute();
		}

		public ICommand NavigateCommand
		{
			get;
			set;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			Dispatcher.Dispatch(async () =>
			{
                // Hides the editor's own Save, Reset, Undo and Redo toolbar items on every
                // appearance, before the load guard is checked.
                editor.SetToolbarItemVisibility("Save,Reset,Undo,Redo", false);
                // Runs once per SetParam, because _loadImage is set at the end even when the file
                // is missing, so a missing file is not tried again on later appearances.
                if (!_loadImage)
				{
					await Task.Delay(300);
					if (!string.IsNullOrEmpty(_title)) this.Title = _title;
                    this.OnPropertyChanged("Title");

					if (!string.IsNullOrEmpty(_filename) && File.Exists(_filename))
					{
						_savedImageFile = _filename;

						this.editor.Source = ImageSource.FromFile(_savedImageFile);

						(NavigateCommand as Command).ChangeCanExecute();
                     
                        GC.Collect();

						Trace.WriteLine($"Loading ImageFile = {_savedImageFile}");

					}
					_loadImage = true;

				}
                
            });
		}

		/// <summary>
		/// Keeps the previous path when the reported location doesn't exist, then always closes the
		/// page after 10 ms, whether or not the save produced a file.
		/// </summary>
		private void editor_ImageSaved(object sender, ImageSavedEventArgs args)
		{
			if (File.Exists(args.Location)) 
			{
                _savedImageFile = args.Location;
			}
			Trace.WriteLine($"editor_ImageSaved SavedImageFile = " + _savedImageFile + ", " + args.Location);

			base.Dispatcher.Dispatch(async () =>
			{
				await Task.Delay(10);
				await Navigation.PopModalAsync();
            });
        }

        private async void editor_ImageSaving(object sender, ImageSavingEventArgs args)
		{
            // The name is the current image's full path without its extension, e.g.
            // /data/Temp/photo.jpg gives /data/Temp/photo.
            args.FileName = Path.Combine(Path.GetDirectoryName(_savedImageFile), Path.GetFileNameWithoutExtension(_savedImageFile));

			// Only on iOS is the encoded stream also copied out through LoadPhotoAsync, with the
			// current path switched to that copy once the copy finishes.
			if (Device.RuntimePlatform == Device.Android)
			{
				
			}
			else if (Device.RuntimePlatform == Device.iOS)
			{
                
                _savedImageFile = await LoadPhotoAsync(_savedImageFile, args.ImageStream);
			}

            Trace.WriteLine($"args.FileName = {args.FileName}");
			

         }

        private async Task<string> LoadPhotoAsync(string filename, Stream stream)
        {
            string newFile = Path.Combine(FileSystem.CacheDirectory, filename);
            // File.Create truncates an existing file, so no old tail remains after writing fewer
            // bytes.
            using (var newStream = File.Create(newFile))
            {
                // Rewinds the source so the whole image is copied even if the stream was already
                // read.
                stream.Position = 0;
                await stream.CopyToAsync(newStream);
                await newStream.FlushAsync();
            }

            return newFile;
        }

		/// <summary>
		/// Reads from the stream's current position to its end into a new array; the input stream
		/// is left open.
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

}
