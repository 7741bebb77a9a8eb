/*
 * Shows a popup that loads a web page from a given URL under a given title, and returns true or
 * false to the caller depending on the command parameter the view sends. WebView navigation events
 * show and hide a loading indicator. The page source and title are set once the popup has loaded.
 * NavigateCommand closes the popup with the result.
 */
#pragma warning disable MVVMTK0045, CS8795

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;
using System;
using System.Threading;

using Syncfusion.Maui.Buttons;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Platform;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.UserManagement
{
    public partial class ContractAgreementPopup : Popup<bool>
    {
        public string TitleText { get; set; }
        public ContractAgreementPopup(string title, string url)
        {
            InitializeComponent();

            // Indicator changes go through the Dispatcher, so they run on its thread whichever
            // thread raises the navigation event.
            WebContent.Navigating += (s, e) =>
            {
                Dispatcher.Dispatch(() => { activityIndicator.IsVisible = true; activityIndicator.IsRunning = true; });
            };
            WebContent.Navigated += (s, e) =>
            {
                Dispatcher.Dispatch(() => { activityIndicator.IsVisible = false; activityIndicator.IsRunning = false; });
            };

            InitPage();

            // TitleText has no notification of its own, so PropertyChanged is raised by hand here
            // to make bound views pick up the new title.
            this.Loaded += (s, e) =>
            {
                WebContent.Source = url;
                TitleText = title;
                OnPropertyChanged("TitleText");
            };


        }

        void InitPage()
        {
            this.NavigateCommand = new Command<string>(async (param) =>
            {
                // "Select" closes with true and "ExitPage" with false; any other parameter does
                // nothing.
                switch (param)
                {
                    case "Select":
                        try
                        {
                            // Any exception from the close is swallowed, including cancellation
                            // when the five-second token expires.
                            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                            await CloseAsync(true, cts.Token);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    case "ExitPage":
                        try
                        {
                            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                            await CloseAsync(false, cts.Token);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                }
            }, (arg) => true);

            // This runs after NavigateCommand is assigned, because that property raises no change
            // notification and bindings would otherwise read it as null.
            this.BindingContext = this;

        }

        public System.Windows.Input.ICommand NavigateCommand { get; set; }
    }

}
