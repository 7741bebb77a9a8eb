/*
 * Hosts the content page for a view model and passes its back-button presses, navigation query,
 * scroll events and list size on to that view model. On Loaded the page registers for
 * ViewActionMessage on a token made from the binding context's hash code, and on Unloaded it drops
 * that registration. The Find action clears two cache entries and moves to the management page.
 * The binding context must be set before Loaded fires.
 */
using System.Diagnostics;

using RensaTix.Models;
using RensaTix.Services;
using RensaTix.ViewModel;

using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Maui.Layouts;

using Syncfusion.Maui.Buttons;


namespace RensaTix.Views.SelviMex;

public partial class SelviMexContentManager : ContentPage, IQueryAttributable
{
	/// <summary>
	/// Returns true whether or not a view model is bound; the view model decides what the press
	/// does.
	/// </summary>
	public bool BackButtonPressed()
	{
		if (BindingContext is SelviMexContentViewModel viewModel)
		{
			viewModel.BackButtonPressed();
		}
		return true;
	}

	/// <summary>
	/// This method in this page is called before OnAppearing() when transitioning to the page.
	/// </summary>
	/// <param name="query"></param>
	public void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		// Errors from the view model are traced and swallowed, so a bad query cannot stop the page
		// from showing.
		try
		{
			if (BindingContext is SelviMexContentViewModel viewModel)
			{
				viewModel.ApplyQueryAttributes(query);
			}
		}
		catch (Exception ex)
		{
			Trace.WriteLine($"RensaTixMainPage ApplyQueryAttributes Exception = {ex.Message}");
		}
	}
	/// <summary>
	/// タスク完了通知用TaskCompletionSource
	/// </summary>
	private readonly TaskCompletionSource<bool> _resultTcs =
		new TaskCompletionSource<bool>(
			TaskCreationOptions.RunContinuationsAsynchronously);
	/// <summary>
	/// 処理完了を外部から待機できるTask
	/// </summary>
	public Task<bool> ResultTask => _resultTcs.Task;

	/// <summary>
	/// Sets no BindingContext, so one must be assigned before Loaded, which builds the messenger
	/// token from it.
	/// </summary>
	public SelviMexContentManager()
	{
		// Create、Loadedの実行順序は.Netと逆でUIの場合はCreateが後のためコンストラクタでバインドすることはできない
		try
		{
			InitializeComponent();
		}
		catch (Exception e)
		{
			Helpers.LogHelper.CreateLogWithException("Error", this.GetType().Name ?? "", e);
		}
		// チャット画面初期化
		Loaded += _Loaded;
		Unloaded += _Unloaded;
	}

	public SelviMexContentManager(SelviMexContentViewModel viewmodel)
	{
		// Create、Loadedの実行順序は.Netと逆でUIの場合はCreateが後のためコンストラクタでバインドすることはできない
		try
		{
			InitializeComponent();
			// If InitializeComponent throws, this assignment is skipped and the error is only
			// logged.
			BindingContext = viewmodel;
		}
		catch (Exception e)
		{
			Helpers.LogHelper.CreateLogWithException("Error", this.GetType().Name ?? "", e);
		}

		// チャット画面初期化
		Loaded += _Loaded;
		Unloaded += _Unloaded;
		// A ToC entry is taken as it is selected (TocSelectionChanged); the selection is let go, so the same entry can be tapped again.
		tocTreeView.SelectionChanged += (s, e) => tocTreeView.SelectedItem = null;
	}

	private void _Unloaded(object? sender, EventArgs e)
	{
		// Uses the same hash-code token as the registration, so only this page's channel is
		// removed.
		WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "");
	}
	private void _Loaded(object? sender, EventArgs e)
	{
		// Loaded can fire more than once, and the messenger throws if the same recipient registers
		// twice on one token, so any earlier registration is removed first.
		WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "");
		// A binding context with hash code 12345 gives token "12345", so the page hears only
		// messages its own view model sends on that token.
		WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", (recipient, message) =>
		{
			OnViewAction(recipient, message);
		});

		// The size is read in a queued callback rather than at once, after this handler returns.
		Dispatcher.Dispatch(async () =>
		{
		    if (BindingContext is SelviMexContentViewModel vm)
		    {
		        vm.CollectionViewWidth = collectionView.Width;
		        vm.CollectionViewHeight = collectionView.Height;
		    }
		});
				
	}

	private async void OnViewAction(object recipient, ViewActionMessage message)
	{
		switch (message.Action)
		{
			case ViewAction.Back:
				if (message.Parameter is bool result)
				{
				}
			    break;
			case ViewAction.Completed:
				if (message.Parameter is bool result2)
				{
				}
				break;
			case ViewAction.Find:
				// The loading view starts before the cache entries are cleared and navigation
				// begins.
				await LoadingModel.IsStartModel();
				SimpleCacheService.Cache_Clean("SelviMexVC_SelviMexEditVC");
				SimpleCacheService.Cache_Clean("GPT_VC_File");
				bool showfind = false;
				if (message.Parameter is bool result4)
				{
					showfind = result4;
				}
				// The leading "//" makes this an absolute Shell route, which replaces the current
				// navigation stack.
				string query = "//SelviMexManagementTabbedPage";
				await Shell.Current.GoToAsync(query);
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// collectionView Scrolled
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void collectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
	{
		if (BindingContext is SelviMexContentViewModel viewmodel)
		{
			// Queued on the dispatcher so the view model handles the scroll on the UI thread.
			Dispatcher.Dispatch(() =>
			{
				viewmodel.ScrolledEvent(e, true);
			});
		}
	}
	private void collectionView_SizeChanged(object sender, EventArgs e)
	{
		if (BindingContext is SelviMexContentViewModel viewmodel)
		{
		}
	}
}
