/*
 * Shows one message item's HTML content in a web view page. The item comes either from the
 * constructor or from a Shell navigation query entry "CurrentShellShareData" whose Kind is
 * "OpenPELTAVIAMessage". Either way, the same steps run: copy the title, store the item, build an
 * HtmlWebViewSource from its content and raise change notifications. The shared _IsLoaded flag
 * lets only the first of the two paths, query or "OnAppearing", fill the page. NavigateCommand
 * also handles "ExitPage" by going back one level.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel
{
    public partial class PELTAVIAMessageViewerViewModel : ObservableObject
    {
        /// <summary>
        /// Holds the share data from the navigation query; it is read again only inside the
        /// main-thread callback.
        /// </summary>
        ShellShareData? _shellsharedata = null;
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            try
            {
                if ((query != null))
                {
                    if (query.ContainsKey("CurrentShellShareData"))
                    {
                        // The as-cast gives null when the entry is not a ShellShareData.
                        _shellsharedata = query["CurrentShellShareData"] as ShellShareData;
                        System.Diagnostics.Trace.WriteLine($"CurrentShellShareData {GetType().Name} = {_shellsharedata.Guid} {_shellsharedata.Kind} {_shellsharedata.Param} {_shellsharedata.Data}");
                        // Filling the page is queued to the main thread because it sets bound
                        // properties, so this method returns before the page is filled.
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            if (_shellsharedata != null)
                            {
                                if (_shellsharedata?.Kind == "OpenPELTAVIAMessage")
                                {
                                    _viewmodel = _shellsharedata?.Data as PELTAVIAMessageItemViewModel;
                                    if (_viewmodel != null)
                                    {
                                        // This flag is shared with the "OnAppearing" branch, so
                                        // whichever path runs first fills the page and later calls
                                        // change nothing.
                                        if (!_IsLoaded)
                                        {
                                            _IsLoaded = true;

                                            TitleText = _viewmodel.TitleText;
                                            CurrentPELTAVIAMessageItemViewModel = _viewmodel;
                                            LoadHtml(_viewmodel.ContentText);
                                            // TitleText and CurrentPELTAVIAMessageItemViewModel
                                            // are plain auto-properties, so the bindings only see
                                            // their new values through these explicit
                                            // notifications.
                                            OnPropertyChanged(nameof(CurrentPELTAVIAMessageItemViewModel));
                                            OnPropertyChanged(nameof(TitleText));
                                        }
                                    }
                                }
                            }
                        });

                    }
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + ex.Message);
            }
        }
        PELTAVIAMessageItemViewModel? _viewmodel = null;
        bool _IsLoaded = false;
        public PELTAVIAMessageViewerViewModel()
        {
            InitPage();
        }
        /// <summary>
        /// With the item given here, the "OnAppearing" command is what later shows it, unless a
        /// navigation query fills the page first.
        /// </summary>
        public PELTAVIAMessageViewerViewModel(PELTAVIAMessageItemViewModel viewmodel)
        {
            _viewmodel = viewmodel;
            InitPage();
        }
        public Command LoadItemsCommand { get; set; }
        /// <summary>
        /// Both constructors call this, so every instance has its commands set before binding.
        /// </summary>
        private async void InitPage()
        {
            LoadItemsCommand = new Command(async () =>
            {
            });

            NavigateCommand = new Command<string>(
            execute: async (string param) =>
            {
                try
                {
                    switch (param)
                    {
                        case "OnAppearing":
                            if (!_IsLoaded)
                            {
                                _IsLoaded = true;

                                // If no item was supplied, the title becomes null, the HTML source
                                // gets null content and _IsLoaded is still set, so a later query
                                // no longer fills the page.
                                TitleText = _viewmodel?.TitleText;
                                CurrentPELTAVIAMessageItemViewModel = _viewmodel;
                                LoadHtml(_viewmodel?.ContentText);
                                OnPropertyChanged(nameof(CurrentPELTAVIAMessageItemViewModel));
                                OnPropertyChanged(nameof(TitleText));

                            }
                            break;
                        case "ExitPage":
                            // ".." pops the current page off the Shell navigation stack.
                            await Shell.Current.GoToAsync("..");
                            break;
                    }
                    System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
                    return;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Exception = " + ex.Message);
                }

                return;
            },
            canExecute: (string? arg) =>
            {
                bool blValue = true;
                return blValue;
            });

            // Only logs the Guid and CommandParam of a CommandParamData argument, and any other
            // argument is ignored.
            MyObjetCommand = new Command<object>(
            execute: async (object param) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (param is CommandParamData)
                    {
                        CommandParamData? paramdata = param as CommandParamData;
                        System.Diagnostics.Trace.WriteLine("data =" + paramdata.Guid + " CommandParam = " + paramdata.CommandParam);
                    }
                });
            },
            canExecute: (arg) =>
            {
                return true;
            });
        }

        /// <summary>
        /// The toolkit generates this property's body with change notification, unlike the plain
        /// properties below.
        /// </summary>
        [ObservableProperty]
        public partial Microsoft.Maui.Controls.HtmlWebViewSource Source { get; set; }

        public string TitleText { get; set; }
        public string DescriptionText { get; set; }

        public ICommand NavigateCommand { get; set; }
        public ICommand MyObjetCommand { get; set; }
        public PELTAVIAMessageItemViewModel CurrentPELTAVIAMessageItemViewModel { get; set; } = null;

        /// <summary>
        /// A new source object is assigned on each call rather than the old one being changed, so
        /// the property setter raises a change for the web view to reload.
        /// </summary>
        public void LoadHtml(string html, string baseUrl = null)
        {
            Source = new HtmlWebViewSource
            {
                Html = html,
                BaseUrl = baseUrl
            };
        }
    }
}
