/*
 * View model for a marker management page that keeps the one ObroLixDataEntity passed to its
 * constructor. NavigateCommand maps string parameters to actions. "Save" and "ExitPage" are
 * forwarded to the view through WeakReferenceMessenger, using this instance's hash code as the
 * token, so only a recipient registered with that same token receives them.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;
using RensaTix.Helpers;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Plugin.Maui.Audio;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
namespace RensaTix.ViewModel;

public partial class ObroLixMarkerManagerViewModel : ObservableObject
{
    #region Paran Properties
    /// <summary>
    /// Set once in the constructor and exposed read-only through CurrentObroLixDataEntity.
    /// </summary>
    readonly ObroLixDataEntity _entity;
    public ObroLixDataEntity CurrentObroLixDataEntity => _entity;
    #endregion

    [ObservableProperty]
    private bool _isBusy;

    [ObservableProperty]
    private bool _canAddFollower;

    [ObservableProperty]
    private string _titleText;

    public ObroLixMarkerManagerViewModel(ObroLixDataEntity entity)
    {
        _entity = entity;

        // NavigateCommand is created here, so it stays null until the constructor reaches this
        // call.
        InitPage();
    }

    #region Systenm level Func & Event
    public ICommand NavigateCommand { get; set; }
    /// <summary>
    /// Builds NavigateCommand from an execute handler and a can-execute handler, each switching on
    /// the string parameter bound in the view.
    /// </summary>
    void InitPage()
    {
        NavigateCommand = new Command<string>(
                   async (string param) =>
                   {
                       switch (param)
                       {
                           case "Opened":
                               MainThread.BeginInvokeOnMainThread(async () =>
                               {
                                   this.IsBusy = true;
                                   this.IsBusy = false;
                               });
                               break;
                           case "Save":
                               {
                                   // The token must match the one the page registered with, or the
                                   // message is never delivered.
                                   WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                               }
                               break;
                           case "ExitPage":
                               WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                               break;
                       }
                       // Every parameter is traced, including ones that match no case.
                       System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
                   },
                   (string arg) =>
                   {
                       // The command is enabled for every argument, because no case changes the
                       // result.
                       bool result = true;
                       switch (arg)
                       {
                           case "ExitSelviMex":
                               break;
                       }
                       return result;
                   });
    }
    #endregion
}
