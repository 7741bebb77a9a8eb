/*
 * A MAUI content view whose code-behind accepts either a RensaTixChatViewModel or an
 * ObroLixManagerViewPanelViewModel as its binding context and wires itself to
 * WeakReferenceMessenger while it is on screen. Loaded registers two subscriptions: view actions
 * on a token derived from the binding context's hash code, and global messages on the
 * "GlobalMessage" token. Unloaded removes them. Of the view actions, "ExitPage" is the one that
 * sends a message onward, to the "RensaTixItemCommand" channel. The size-change handlers push
 * layout measurements into an ObroLixManagerViewPanelViewModel so it can size its containers.
 */
using Azure;

using RensaTix.Services;
using RensaTix.ViewModel;

using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;

using MetadataExtractor.Formats.Jpeg;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Converters;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Extensions.Logging;

using Newtonsoft.Json;

using VelleRio;
using VelleRio.CloudService.Azure.TableDataEntity;

using RestSharp;

using SkiaSharp;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.PullToRefresh;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Syncfusion.Maui.Toolkit.EffectsView;
using Syncfusion.Maui.Toolkit.TextInputLayout;

using X.Web.MetaExtractor;

using YoutubeExplode.Playlists;
using YoutubeExplode.Search;
using YoutubeExplode.Videos;


using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.InteropServices.JavaScript;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using static System.Net.WebRequestMethods;

namespace RensaTix.Views.PELTAVIATalk;

public partial class ObroLixManagerViewPanel : ContentView
{
	/// <summary>
	/// Forwards only when the context is a RensaTixChatViewModel; with the other view model the
	/// call does nothing.
	/// </summary>
	public void UpdateVisible()
	{
		if ( BindingContext is RensaTixChatViewModel viewModel)
		{
			viewModel.UpdateVisible();
		}
	}

	/// <summary>
	/// Returns null when the panel was built with ObroLixManagerViewPanelViewModel rather than
	/// RensaTixChatViewModel.
	/// </summary>
	public ObroLixDataEntity? GetObroLixDataEntity()
	{
		if (BindingContext is RensaTixChatViewModel viewModel)
		{
			return viewModel.CurrentObroLixDataEntity;
		}
		return null;
	}

	/// <summary>
	/// Both constructors set BindingContext before Loaded can fire, because the Loaded handler
	/// builds its subscription token from the binding context.
	/// </summary>
	public ObroLixManagerViewPanel(RensaTixChatViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;

		Loaded += ObroLixManagerViewPanel_Loaded;
		Unloaded += ObroLixManagerViewPanel_Unloaded;
	}

	public ObroLixManagerViewPanel(ObroLixManagerViewPanelViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;

		Loaded += ObroLixManagerViewPanel_Loaded;
		Unloaded += ObroLixManagerViewPanel_Unloaded;
	}

	private void ObroLixManagerViewPanel_Unloaded(object sender, EventArgs e)
	{
		// Make sure to unregister all previous subscriptions.
		WeakReferenceMessenger.Default.UnregisterAll(this);
	}

	/// <summary>
	/// Unregistering first keeps a second Loaded event from registering the same recipient and
	/// token again, which WeakReferenceMessenger rejects with an exception.
	/// </summary>
	private void ObroLixManagerViewPanel_Loaded(object sender, EventArgs e)
	{
		// Make sure to unregister all previous subscriptions.
		WeakReferenceMessenger.Default.UnregisterAll(this);

		// Capture the view action event.
		WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);

		// Capture the global message event.
		WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", OnGlobalMessageAction);
	}

	private async void OnGlobalMessageAction(object recipient, MessageData m)
	{
		// The handler's work is marshalled to the UI thread, so it can touch view state whichever
		// thread sent the message.
		MainThread.BeginInvokeOnMainThread(async () =>
		{
			Trace.WriteLine($"{this.GetType().Name} = {m.Command}");

			switch (m.Command)
			{
				case "UpdateSoftKeybordEvent":
					break;
			}
		});
	}

	private async void OnViewAction(object recipient, ViewActionMessage message)
	{
		// The payload's CommandParam picks the action; CommandSubParam and CommandParamOption are
		// only written to the trace.
		CommandParamData _commandParamData = message.Value;
		Trace.WriteLine($"{this.GetType().Name} - OnViewAction CommandParam={_commandParamData.CommandParam}, CommandSubParam={_commandParamData.CommandSubParam}, CommandParamOption={_commandParamData.CommandParamOption}");

		// Call back to the view to run an action.
		switch (_commandParamData.CommandParam)
		{
			case "ExpandAll":
				break;

			case "Save":
				break;

			case "ExitPage":
				// The page showing the panel hides its panel list (RensaTixChatViewModel's "RensaTixItemCommand").
				WeakReferenceMessenger.Default.Send(new MessageData { Command = "ExitPELTAVIAChatPanel" }, "RensaTixItemCommand");
				break;
		}
	}

	private void objetContentContainer_SizeChanged(object sender, EventArgs e)
	{
		ObroLixManagerViewPanelViewModel? _ObroLixManagerViewPanelViewModel = this.BindingContext as ObroLixManagerViewPanelViewModel;
		// The height is computed once, while it is still 0, so later resizes keep the first value.
		// For example, a 1000-unit story container and a 200-unit content container give (1000 -
		// 200) * 0.45 = 360. If the computed result is 0, the next resize tries again.
		if (_ObroLixManagerViewPanelViewModel != null && _ObroLixManagerViewPanelViewModel.ContainerExpandedHeight == 0)
		{
			// 45% of the height.  This is a tweak to see visual more.
			_ObroLixManagerViewPanelViewModel.ContainerExpandedHeight = (selvimexStoryContainer.Height - objetContentContainer.Height) * 0.45;
		}
	}

	/// <summary>
	/// Passes the story container's width, not the collection view's own width, and only when the
	/// view model is ObroLixManagerViewPanelViewModel.
	/// </summary>
	private void obroLixCollectionView_SizeChanged(object sender, EventArgs e)
	{
		ObroLixManagerViewPanelViewModel? _ObroLixManagerViewPanelViewModel = this.BindingContext as ObroLixManagerViewPanelViewModel;
		if (_ObroLixManagerViewPanelViewModel != null)
		{
			_ObroLixManagerViewPanelViewModel.CollectionViewWidth = selvimexStoryContainer.Width;
		}
	}
}
