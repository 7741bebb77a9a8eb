/*
 * Hands Shell navigation query parameters to its ObroLixManagerViewPanelViewModel and listens for
 * messenger messages while the page is loaded. On load it subscribes to view-action messages keyed
 * by the view model's hash code and to global messages under the "GlobalMessage" token. On unload
 * it drops every subscription. Size-change handlers write container measurements back into the
 * view model for layout.
 */
using System.Collections.Generic;
using System.Diagnostics;


using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Toolkit.BottomSheet;


using RensaTix.Models;
using Newtonsoft.Json;
using RensaTix.ViewModel;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ProgressBar;
using System;







namespace RensaTix.Views.ObroLix;

public partial class ObroLixItemManagerPage : ContentPage ,IQueryAttributable
{

    #region Properties
    ShellShareData _shellsharedata = null;
    #endregion Properties


    #region IQueryAttributable
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            // Parameters are forwarded only when the binding context is this view model type; any
            // exception is traced and not passed on to the caller.
            if (this.BindingContext is ObroLixManagerViewPanelViewModel viewModel)
                viewModel.ApplyQueryAttributes(query);
        }
        catch (Exception ex)
        {
            Trace.WriteLine("ObroLixManagerViewPanelViewModel ApplyQueryAttributes Exception = " + ex.Message);

        }
    }
    #endregion IQueryAttributable

    public ObroLixItemManagerPage(ObroLixManagerViewPanelViewModel viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;

        // Subscribing on Loaded instead of in the constructor ties the registrations to the time
        // the page is on screen, and a page loaded again registers again.
        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }

    private void _Unloaded(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object sender, EventArgs e)
    {
        // Clearing first keeps a repeated Loaded from registering the same message type and token
        // twice, which WeakReferenceMessenger rejects with an exception.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the view model's hash code as a string, so only senders using that same
        // token reach this page.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString(), OnViewAction);
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", OnGlobalMessageAction);
    }


    private async void OnGlobalMessageAction(object recipient, MessageData m)
    {
        // Handling is posted to the main thread because the message may arrive on another thread
        // and the work touches bound view model properties.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            Trace.WriteLine(this.GetType().Name + " = " + m.Command);
            switch (m.Command)
            {

                case "UpdateSoftKeybordEvent":
                    {
                        if (m.Data is Services.KeyboardVisibilityChangedEventArgs evetdata)
                        {
                            MainThread.BeginInvokeOnMainThread(new Action(() =>
                            {
                                // This case only acts when the binding context is a
                                // RensaTixChatViewModel. The constructor sets a different view
                                // model type, so here it returns.
                                if (this.BindingContext is not RensaTixChatViewModel viewModel)
                                    return;

                                if (!evetdata.IsVisible)
                                    viewModel.ChatSendInputModeHeight = 0;

                            }));
                        }
                        break;
                    }


                default:
                    break;
            }
        });
    }


    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        var param = message.Value;
        Trace.WriteLine($"{GetType().Name} - OnViewAction CommandParam={param.CommandParam}, CommandSubParam={param.CommandSubParam}, CommandParamOption={param.CommandParamOption}");

        switch (param.CommandParam)
        {
            case "ExpandAll":


                break;
            case "Save":
                break;

            case "ExitPage":
                break;
            default:
                break;
        }

    }


    private void objetContentContainer_SizeChanged(object sender, EventArgs e)
    {
        if (this.BindingContext is ObroLixManagerViewPanelViewModel viewmodel)
        {
            // The height is set only while it is still zero. For example, a story container of
            // 1000 and a content container of 400 give (1000 - 400) * 0.6 = 360. A result of zero
            // is computed again on the next size change.
            if (viewmodel.ContainerExpandedHeight == 0)
            {
                viewmodel.ContainerExpandedHeight = (selvimexStoryContainer.Height - objetContentContainer.Height) * 0.6;
            }
        }
    }

    private void obroLixCollectionView_SizeChanged(object sender, EventArgs e)
    {
        if (this.BindingContext is ObroLixManagerViewPanelViewModel viewmodel)
        {
            // The width comes from the story container, not from the collection view that raised
            // the event.
            viewmodel.CollectionViewWidth = selvimexStoryContainer.Width;
        }
    }
}
