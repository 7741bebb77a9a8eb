/*
 * Code-behind that hands page events to a RensaTixRobotManagerViewModel found as the
 * BindingContext. It forwards navigation query values, calls the view model's PeriodicProcess from
 * a one-second UI-thread timer, briefly raises a shimmer flag when the page appears, and reacts to
 * login messages on the "GlobalMessage" channel by loading and refreshing data, then broadcasting
 * follow-up commands. Each view model call is skipped when BindingContext is not that type.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MetadataExtractor.Formats.Exif.Makernotes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Diagnostics;

namespace RensaTix;



public partial class RensaTixRobotManager : ContentPage, IQueryAttributable
{
    private ShellShareData _shellsharedata;
    private IDispatcherTimer? sysTimerElpased = null;

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            // Query parameters are lost if BindingContext is not yet a
            // RensaTixRobotManagerViewModel. Exceptions are only traced.
            RensaTixRobotManagerViewModel viewmodel = BindingContext as RensaTixRobotManagerViewModel;
            if (viewmodel != null)
            {
                viewmodel.ApplyQueryAttributes(query);
            }
        }
        catch (Exception e)
        {
            Trace.WriteLine($"{nameof(RensaTixRobotManager)} ApplyQueryAttributes Exception = {e.Message}");
        }
    }
    public RensaTixRobotManager()
    {
        InitializeComponent();
        //Register GlobalMessage
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", OnGlobalMessageAction);

        // The timer starts in the constructor and again on Loaded, and stops on Unloaded, so
        // PeriodicProcess runs once a second on the UI thread while the page is loaded.
        sysTimerElpased = Dispatcher.CreateTimer();
        sysTimerElpased.Interval = TimeSpan.FromSeconds(1);
        sysTimerElpased.IsRepeating = true;
        sysTimerElpased.Tick += SysTimerElpased_Tick;
        sysTimerElpased.Start();
        Loaded += (s, e) =>
        {
            sysTimerElpased?.Start();
            Dispatcher.Dispatch(async () =>
            {
            });
        };
        Unloaded += (s, e) =>
        {
            sysTimerElpased?.Stop();
        };
        Appearing += (s, e) =>
        {
            RensaTixRobotManagerViewModel? viewmodel = BindingContext as RensaTixRobotManagerViewModel;
            if (viewmodel != null)
            {
                Dispatcher.Dispatch(async () =>
                {
                    // The check keeps a shimmer that is already running from being restarted.
                    // Otherwise the flag is set for about 100 ms and then cleared, so bound
                    // shimmer UI shows briefly on each appearance.
                    if (viewmodel.IsMainViewSimmerActive == false)
                    {
                        viewmodel.IsMainViewSimmerActive = true;
                        await Task.Delay(100);
                        viewmodel.IsMainViewSimmerActive = false;
                    }
                });
            }
        };
    }
    private void SysTimerElpased_Tick(object? sender, EventArgs e)
    {
        RensaTixRobotManagerViewModel? viewmodel = BindingContext as RensaTixRobotManagerViewModel;
        if (viewmodel != null)
        {
            viewmodel.PeriodicProcess();
        }
    }

    private async void OnGlobalMessageAction(Object recipient, MessageData m)
    {
        // The handler body runs on the main thread because the view model work it starts feeds
        // bound UI.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            Trace.WriteLine($"{this.GetType().Name} = {m.Command}");
            switch (m.Command)
            {
                // Both login commands take the same path, and any other command is ignored.
                case "LoginComplete":
                case "SilentLoginComplete":
                    await Task.Delay(100);                    
                    // BindingContext is read after the delay, so the view model in place at that
                    // moment is the one used.
                    RensaTixRobotManagerViewModel? viemodel = BindingContext as RensaTixRobotManagerViewModel;
                    if (viemodel != null)
                    {                       
                        // These steps run in order: config is loaded before Update and
                        // PreLoadingData. The two broadcasts go out only after preloading
                        // completes, so their receivers run after this data is in place. Chatting
                        // items are loaded last.
                        await viemodel.LoadMyRensaTixConfig();
                        await viemodel.Update();
                        await viemodel.PreLoadingData();
                        WeakReferenceMessenger.Default.Send<MessageData, string>(new MessageData() { Command = "LoadChattingManager" }, "GlobalMessage");
                        WeakReferenceMessenger.Default.Send<MessageData, string>(new MessageData() { Command = "InitPlatform" }, "GlobalMessage");
                        viemodel.LoadChattingItems();
                    }
                    break;
            }


        });
    }
}
