/*
 * Gives list popups one shared flow. NavigateCommand loads the list on "Opened" through the
 * subclass's LoadHistory and forwards "Save" and "ExitPage" to the popup. ItemCommand marks one
 * card as selected and, for a "Select" tap, also sends "Save". Messages go over
 * WeakReferenceMessenger with this instance's hash code as the token, so the popup must register
 * with that same token to receive them.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// What the reading popups (objets, books) share: "Opened" loads the list, a tapped card becomes the
    /// selected one, and "Select" (or the popup's "Save"/"ExitPage") is sent to the popup, which closes.
    /// </summary>
    public abstract class HistoryManagerViewModel<TItem> : ObservableObject where TItem : ObroLixCoverViewModel
    {
        protected ObservableCollection<TItem> Items { get; } = new();

        protected TItem Current { get; private set; }

        public ICommand NavigateCommand { get; }

        public ICommand ItemCommand { get; }

        protected HistoryManagerViewModel()
        {
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Opened":
                        await LoadHistory();
                        break;
                    case "Save":
                    case "ExitPage":
                        SendViewAction(param);
                        break;
                }
            });
            ItemCommand = new Command<CommandParamData>((param) =>
            {
                // The card is found by Guid. A Guid that matches no card leaves both the selection
                // and Current as they were.
                var selected = Items.FirstOrDefault(item => item.Guid == param?.Guid);
                if (selected == null)
                    return;
                // Only one card ends up selected, because every other card is cleared. A tap on
                // another card therefore moves the selection.
                foreach (var item in Items)
                    item.IsSelected = item == selected;
                Current = selected;
                // Only a "Select" tap closes the popup at once. Any other CommandParam only
                // changes the selection and Current.
                if (param.CommandParam == "Select")
                    SendViewAction("Save");
            });
        }

        void SendViewAction(string action)
        {
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = action }), this.GetHashCode().ToString());
        }

        /// <summary>Fills Items anew.</summary>
        protected abstract Task LoadHistory();
    }
}
