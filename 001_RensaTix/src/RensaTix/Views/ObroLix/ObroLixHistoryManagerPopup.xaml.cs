/*
 * Shows a popup that lists canvas history items from a collection the caller passes in. The popup
 * binds to itself, so its markup can show the list, run the caller's restore command on an item,
 * or close through the navigate command. The collection is kept by reference rather than copied.
 */
using RensaTix.Helpers;
using RensaTix.ViewModel;
using System.Collections.ObjectModel;
using RensaTix.Services;
using DravaRen.Helpers;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixHistoryManagerPopup : Popup<bool>
{
    public MessageViewModel MessageViewModel { get; }
    public Command<PELTAVIACanvasObject> RestoreCanvasCommand { get; }
    public Command NavigateCommand { get; }
    public ObservableCollection<PELTAVIACanvasObject> ObroLixHistoryltems { get; }
    public Page CurrentPage { get; set; }

    /// <summary>
    /// Leaves RestoreCanvasCommand null, so a restore binding has no command to run.
    /// </summary>
    public ObroLixHistoryManagerPopup(
        MessageViewModel messageViewModel,
        ObservableCollection<PELTAVIACanvasObject> objCol
    )
    {
        MessageViewModel = messageViewModel;
        ObroLixHistoryltems = objCol;
        InitializeComponent();
        NavigateCommand = new Command<string>(OnNavigate);
        // Set last, so bindings first read the properties after all of them are assigned, since
        // the properties raise no change notices.
        BindingContext = this;
    }

    public ObroLixHistoryManagerPopup(
        MessageViewModel messageViewModel,
        ObservableCollection<PELTAVIACanvasObject> objCol,
        Command<PELTAVIACanvasObject> restoreCanvasCommand
    )
    {
        MessageViewModel = messageViewModel;
        ObroLixHistoryltems = objCol;
        RestoreCanvasCommand = restoreCanvasCommand;

        InitializeComponent();
        NavigateCommand = new Command<string>(OnNavigate);
        BindingContext = this;
    }

    /// <summary>
    /// Only "ExitPage" acts, by closing the popup. Every other target, including an unknown one,
    /// does nothing.
    /// </summary>
    void OnNavigate(string navTarget)
    {
        switch (navTarget)
        {
            case "Opened":
                break;

            case "Closed":
                break;

            case "Select":
                break;

            case "ExitPage":
                CloseAsync();
                break;
        }
    }
}
