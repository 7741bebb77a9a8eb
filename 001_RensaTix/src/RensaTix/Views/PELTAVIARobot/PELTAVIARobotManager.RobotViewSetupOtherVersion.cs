/*
 * Sets up the robot view by creating its commands, filling a view model from _entity and binding
 * the page to itself. Because the cover image is awaited first, setting the binding context and
 * registering the messenger both wait for that load. Incoming messages either replace the user
 * list or store the standard input of the focused user.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Plugin.Maui.Audio;
using VelleRio.CloudService.Azure.CloudServices;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DravaRen.Helpers;

namespace RensaTix.Views.PELTAVIARobot;

public partial class PELTAVIARobotManager
{
	private async void InitializeRobotView()
	{
		LoadItemsCommand = new Command(ExecuteLoadItemsCommand);

		// canExecute returns true for every argument, so navigation is never disabled.
		NavigateCommand = new Command<string>(
			execute: (string arg) =>
			{

				Navigate(arg);
			},
			canExecute: (string arg) =>
			{
				bool retVal = true;

				switch (arg)
				{
					case "Save":

						break;
					case "Edit":

						break;
					case "Remove":

						break;
				}
				return retVal;
			});


		MyObjetCommand = new Command<object>(
		execute: (object arg) =>
		{

			// The argument must be an ObroLixViewModel; any other type makes the cast throw.
			CurrentObroLixViewModel = (ObroLixViewModel)arg;
			Navigate("ResizeHandle");
		},
		canExecute: (object arg) =>
		{

			return true;
		});

		ObroLixViewModel obj = new ObroLixViewModel();
		obj.Guid = _entity.RowKey;
		obj.Command = NavigateCommand;
		// With no cover image name, the bundled file is used and storage is not queried.
		obj.CoverImage = !string.IsNullOrEmpty(_entity.CoverImage)
			? await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, _entity.CoverImage)
			: ImageSource.FromFile("mc_128.png");

		obj.TitleText = _entity.Title;
		obj.DescriptionText = _entity.Description;
		obj.Date = _entity.RegitserationTimeStamp.ToLocalTime().Date.ToLongDateString();
		obj.ObroLixCode = _entity.ObroLixCode;
		obj.ObroLixClassCode = _entity.ObroLixClassCode;
		obj.ObjetKindName = PELTAVIACulture.GetResourceByKey("ObjetKindNameRobot");
		CurrentObroLixViewModel = obj;

		ObroLixUserList = new ObservableCollection<ObroLixUserViewModel>();
		BindingContext = this;

		// Only messages sent with this instance's hash-code token reach the handler, and user
		// lists are taken only when addressed to this control.
		WeakReferenceMessenger.Default.Register<MessageData, string>(this, GetHashCode().ToString(), (r, m) =>
		{
			if (m.Key == PELTAVIAUserList && m.Owner == ControlInstanceName)
			{
				var rows = m.Data as ObservableCollection<ObroLixUserViewModel>;

				ObroLixUserList = rows;
			}
			else if (m.Key == AXINFUCLoseSelectedObroLixName)
			{
				// The first focused user wins; if none has focus, _standardInput keeps its
				// previous value.
				foreach (var item in ObroLixUserList)
					if (item.StandardInputFocus == true)
					{
						_standardInput = item.UserStandardInput;
						break;
					}
			}
		});

		((Command)NavigateCommand).ChangeCanExecute();
	}
}
