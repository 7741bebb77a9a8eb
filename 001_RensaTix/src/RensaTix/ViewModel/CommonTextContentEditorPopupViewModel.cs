/*
 * Backs a popup that edits a title and a description as bindable text, with flags that can hide
 * either editor and hint texts that default to fixed placeholder strings. Its only working action
 * is NavigateCommand, which turns the strings "ExitPage" and "Save" into ViewActionMessage sends
 * on the weak-reference messenger and leaves the view to react to them.
 */
using System.Windows.Input;
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;

using DravaRen;

using RensaTix.Models;
using RensaTix.Helpers;


namespace RensaTix.ViewModel;

public partial class CommonTextContentEditorPopupViewModel : ObservableObject
{
    [ObservableProperty] string _popupHeaderText = string.Empty;
    [ObservableProperty] string _popupDescriptionText = string.Empty;
    [ObservableProperty] string _locale = string.Empty;

    [ObservableProperty] string _titleText = string.Empty;
    [ObservableProperty] string _titleHitText = "제목";
    [ObservableProperty] string _descriptionText = string.Empty;
    [ObservableProperty] string _descriptionHitText = "설명";

    [ObservableProperty] bool _hasTitleEditor = true;
    [ObservableProperty] bool _hasDescriptionEditor = true;

    public CommonTextContentEditorPopupViewModel()
    {
        InitPage();
    }


    #region [ === Page Navigation === ]
    /// <summary>
    /// Assigned in InitPage, which the constructor calls, so it is non-null once construction
    /// finishes.
    /// </summary>
    public ICommand NavigateCommand { get; set; }
    public ICommand ContentItemCommand { get; set; }

    void InitPage()
    {
        NavigateCommand = new Microsoft.Maui.Controls.Command< string >(
            async ( string param ) =>
            {
                // A null parameter fails the type test, and any other string matches no case, so
                // neither sends a message, but both still reach the trace line below.
                if ( param is string ) switch ( param as string ) {
                    case "ExitPage" :

                        // The token is the string form of this instance's hash code, so only a
                        // receiver registered with that same token gets the message.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage( new CommandParamData { CommandParam = "ExitPage" } ), this.GetHashCode().ToString());
                        break;
                    case "Save" :

                        WeakReferenceMessenger.Default.Send(new ViewActionMessage( new CommandParamData { CommandParam = "Save" } ), this.GetHashCode().ToString());
                        break;
                    default :
                        break;
                }

                Trace.WriteLine(string.Format("NavigateCommand = {0}", param));
            },
            ( string arg ) => {
                // The can-execute check always returns true, so the command is never disabled.
                bool ret = true;

                return ret;
            });

        ContentItemCommand = new Microsoft.Maui.Controls.Command< object >(
            async ( object param ) =>
            {
            },
            ( object arg ) => {
                return true;
            });
    }
    #endregion [ === Page Navigation === ]
}
