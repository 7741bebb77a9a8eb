/*
 * Provides a view model for an address search page: a string-keyed command either runs an address
 * lookup that refills an observable list of address rows, or sends "Save" and "ExitPage" requests
 * to the view through the messenger. Search results come from AddressToolkit and are copied into
 * AddressItemViewModel rows. IsBusy is true only while a search runs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    public partial class AddressItemViewModel : ObservableObject
    {
        /// <summary>
        /// The generated Address, ZipCode and IsSelected properties raise change notifications, so
        /// a bound list row updates when they change.
        /// </summary>
        [ObservableProperty] string _address;
        [ObservableProperty] string _zipCode;
        [ObservableProperty] bool _isSelected;
        public AddressItemViewModel()
        {

        }
    }

    public partial class AddressSelectorViewModel : ObservableObject
    {
        [ObservableProperty]
        bool _isBusy;

        [ObservableProperty]
        string _searchText = string.Empty;

        public AddressSelectorViewModel()
        {
            // InitPage only builds the command delegates, so calling it before AddressItems is
            // assigned works: the search delegate reads AddressItems only when the command runs.
            InitPage();
            AddressItems = new ObservableCollection<AddressItemViewModel>();
        }

        public ObservableCollection<AddressItemViewModel> AddressItems { get; set; }
        public ICommand NavigateCommand { get; set; }
        public ICommand MoreCommand { get; set; }
        void InitPage()
        {
            // The parameter picks the action. "Opened" only writes a trace line, and
            // "OnAppearing", "Closed", "OnADisapearing", "GoMenu" and any unlisted value do
            // nothing.
            NavigateCommand = new Command<string>(async param =>
            {
                Trace.WriteLine($"NavigateCommand = {param}");

                switch (param)
                {
                    case "Opened":
                        Trace.WriteLine($"ImageCollectionEditManagerViewModel Opened Load Data");
                        break;
                    case "OnAppearing":
                        break;
                    case "Closed":
                        break;
                    case "OnADisapearing":
                        break;
                    case "GoMenu":
                        break;
                    case "DoSearch":
                        {
                            // IsBusy is reset in the finally block, whether or not the search
                            // succeeds.
                            IsBusy = true;
                            try
                            {
                            // If this await throws, Clear is never reached, so the previous
                            // results stay visible and the catch block only logs the error.
                            List<AddressItem>  ret = await AddressToolkit.GetAddressSearchResearch(SearchText);
                            AddressItems.Clear();
                            foreach (AddressItem p in ret)
                            {
                                Trace.WriteLine($"Address Item = {p.Address} {p.ZipCode}");
                                // Each new row gets only Address and ZipCode, so IsSelected starts
                                // false.
                                AddressItems.Add(new()
                                {
                                    Address = p.Address,
                                    ZipCode = p.ZipCode,
                                });
                            }
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine($"Address search failed = {ex}");
                            }
                            finally
                            {
                                IsBusy = false;
                            }
                        }
                        break;
                    case "Save":
                        // The token is this instance's hash code as a string, so a receiver must
                        // register with that same token string to get the message.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), this.GetHashCode().ToString());
                        break;
                    case "ExitPage":
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                        break;
                }

            }, (arg) =>
            {
                // The can-execute delegate always returns true, so the command is never disabled.
                bool ret = true;

                return ret;
            });
        }
        public AddressItemViewModel SelectedAddressItemViewModel { get; set; }
    }
}
