/*
 * Shows a web page inside a popup that returns true when the user selects and false when the user
 * exits. Navigation events on the web view show and hide the activity indicator. The URL and title
 * are applied once the popup loads.
 */
using System;
using System.Threading;
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;

namespace RensaTix.Views.Common;

public partial class WebContentPopup : Popup<bool>
{
	/// <summary>
	/// This constructor skips InitPage, so NavigateCommand stays null and BindingContext is not set
	/// to the popup.
	/// </summary>
	public WebContentPopup()
	{
		InitializeComponent();
	}

	public WebContentPopup(string title, string url)
    {
        InitializeComponent();
        InitPage();

        WebContent.Navigating += (s, e) =>
        {
            // Dispatching keeps the indicator updates on the UI thread, whichever thread raises
            // the event.
            Dispatcher.Dispatch(() =>
            {
                activityIndicator.IsVisible = true;
                activityIndicator.IsRunning = true;
            });
        };

        WebContent.Navigated += (s, e) =>
        {
            Dispatcher.Dispatch(() =>
            {
                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;
            });
        };

        this.Loaded += (s, e) =>
        {
            WebContent.Source = url;

            TitleText = title;
            // TitleText raises no change notification itself, so bindings only refresh through
            // this call.
            OnPropertyChanged(nameof(TitleText));
        };
	}

	public String TitleText { get; set; }

    private void InitPage()
    {
        NavigateCommand = new Command<string>(async (param) =>
        {
            switch (param)
            {
                case "Select":
                    // Handle select action here.
                    try
                    {
                        // A failed or timed-out close lands in the empty catch, and the command
                        // simply ends.
                        using var timeoutToken = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(true, timeoutToken.Token);
                    }
                    catch (Exception) { }
                    break;
                case "ExitPage":
                    // Handle back action here.
                    try
                    {
                        using var timeoutToken = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        await CloseAsync(false, timeoutToken.Token);
                    }
                    catch (Exception) { }
                    break;
            }
        }, (arg) =>
        {
            // The command is always executable, so bound controls are never disabled by it.
            return true;
        });

        // Binding to itself lets the markup reach TitleText and NavigateCommand.
        BindingContext = this;
    }

    public ICommand NavigateCommand { get; set; }
}
