/*
 * Shows active entries from the global parameters as a list of chat items, and opens the chosen
 * one in the collection tab. The constructor builds both commands, makes the popup its own binding
 * source and, on Loaded, fills the list through the dispatcher. Each item's view model holds the
 * select command, so tapping an item sends its Guid back here. Exit closes the popup with false,
 * and a selection closes it with true.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using RensaTix.ViewModel;
using Microsoft.Maui.Controls;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Views.Common;

public partial class ObroLixChatManager : Popup<bool>
{
	public ObservableCollection<ObroLixChatViewModel> ObroLixChatItems { get; set; }

	public ICommand NavigateCommand { get; set; }

	public ICommand AXObjetChatItemCommand { get; set; }

	public ObroLixChatManager()
	{
		InitializeComponent();

		NavigateCommand = new Command<string>(
			async (string param) =>
			{
				// Only "Exit" closes the popup, waiting at most five seconds. Any other parameter
				// is only traced, and the can-execute delegate returns true for every argument.
				if (param == "Exit")
				{
					CancellationTokenSource cancellationTokenSource = new(TimeSpan.FromSeconds(5));
					await CloseAsync(false, cancellationTokenSource.Token);
				}

				System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
			},
			(string arg) =>
			{
				bool result = true;

				if (arg == "Exit")
					result = true;

				return result;
			}
		);

		AXObjetChatItemCommand = new Command<CommandParamData>(
					async (CommandParamData param) =>
					{
						if (param?.CommandParam == "Select")
						{
							// Items are matched by Guid. If Guids repeat, FirstOrDefault takes the
							// first match, and if nothing matches, nothing happens.
							var selectedItems = from x in ObroLixChatItems where (x.Guid == param?.Guid) select x;
							var selectedItem = selectedItems.FirstOrDefault();

							if (selectedItem != null)
							{
								CancellationTokenSource cancellationTokenSource = new(TimeSpan.FromSeconds(5));
								// The popup is closed first, so navigation starts only after it
								// has been dismissed.
								await CloseAsync(true, cancellationTokenSource.Token);


								ShellShareData shareData = new ShellShareData()
								{
									Guid = selectedItem.Entity.RowKey,
									Kind = "ObroLix",
									Data = selectedItem.Entity,
								};
								// The target page reads the entity under the key
								// "CurrentShellShareData", with its RowKey as the Guid.
								ShellNavigationQueryParameters navigationParameters = new ShellNavigationQueryParameters
								{
									{ "CurrentShellShareData", shareData },
								};

								await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, navigationParameters);
							}
						}

						System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
					},
					(CommandParamData arg) =>
					{
						bool result = true;

						if (arg?.CommandParam == "Select")
							result = true;

						return result;
					}
				);
		ObroLixChatItems = new ObservableCollection<ObroLixChatViewModel>();

		// The popup is its own binding source; the exit button's TouchBehavior binds through
		// obrolixchatModeGrid to reach NavigateCommand.
		this.BindingContext = this;

		this.Loaded += (sender, e) =>
		{
			this.Dispatcher.Dispatch(() =>
			{
				try
				{
					// Clearing first means each load rebuilds the list instead of adding to it.
					ObroLixChatItems.Clear();
					var peltaviaResourceViews = GlobalParameters.Instance.GetActiveObroLixManagerViewlList();

					foreach (var item in peltaviaResourceViews)
					{
						// Entries with a null value or no entity are skipped.
						var entity = item.Value?.GetObroLixDataEntity();
						if (entity != null)
						{
							var vm = new ObroLixChatViewModel(entity, true) { Guid = entity.RowKey, Command = AXObjetChatItemCommand, TitleText = entity.Title, DescriptionText = entity.Description  };
							// The registration time is shown as a local calendar date in long
							// format.
							vm.Date = entity.RegitserationTimeStamp.ToLocalTime().Date.ToLongDateString();
							vm.ObroLixCode = entity.ObroLixCode;
							vm.ObroLixClassCode = entity.ObroLixClassCode;
							vm.Entity = entity;

							ObroLixChatItems.Add(vm);
						}
					}
				}
				catch (Exception)
				{
				}
			});
		};
	}

}
