/*
 * Code-behind for a Shell page that hands its work to an ObroLixMainPageViewModel taken from
 * BindingContext. Query attributes, back presses, chip clicks and collection view resizes are
 * forwarded to it, and are ignored when the binding context is another type. A theme-change
 * handler is attached while the page is shown.
 */
using RensaTix.Services;
using RensaTix.ViewModel;
using Microsoft.Maui.Controls;
using System.Diagnostics;

namespace RensaTix
{
#pragma warning disable CS8618 // Un champ non-nullable doit contenir une valeur non-null lors de la fermeture du constructeur. Envisagez de déclarer le champ comme nullable.
    public partial class ObroLixMainPage : ContentPage, IQueryAttributable
    {
        private ShellShareData _shellsharedata;
        /// <summary>
        /// Shell navigation calls this with the query parameters. Any exception from the view model
        /// is caught and only its message is traced.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            try
            {
                var viewModel = BindingContext as ObroLixMainPageViewModel;
                viewModel?.ApplyQueryAttributes(query);
            }
            catch (Exception e)
            {
                Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + e.Message);
            }
        }
        /// <summary>
        /// Returns true whether or not a view model is bound.
        /// </summary>
        public bool BackButtonPressed()
        {
            if (BindingContext is ObroLixMainPageViewModel viewModel)
            {
                viewModel.BackButtonPressed();
                return true;
            }
            else
                return true;
        }
        public ObroLixMainPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnDisappearing removes this subscription, so repeated appearances do not stack
            // handlers on the application-wide event.
            Application.Current.RequestedThemeChanged += OnRequestedThemeChanged;
        }
        protected override void OnDisappearing()
        {
            Application.Current.RequestedThemeChanged -= OnRequestedThemeChanged;
            base.OnDisappearing();
        }
        private void OnRequestedThemeChanged(object? _sender, AppThemeChangedEventArgs _args)
        {
            var viewModel = BindingContext as ObroLixMainPageViewModel;
            if (viewModel != null)
            {
                var appTheme = Application.Current.RequestedTheme;
            }
        }
        /// <summary>
        /// The clicked chip becomes the sender of a Syncfusion selection-changed argument, with
        /// null as its second value.
        /// </summary>
        private async void KindChip_Clicked(object sender, EventArgs e)
        {
            if (BindingContext is ObroLixMainPageViewModel viewModel)
                await viewModel.ChipSelectionChangedAsync(new Syncfusion.Maui.Core.Chips.SelectionChangedEventArgs(sender, null));
        }
        /// <summary>
        /// Each size change passes the named collection view to the view model, so the view model
        /// gets it after layout.
        /// </summary>
        private void ObroLixCollectionView_SizeChanged(object sender, EventArgs e)
        {
            var viewModel = BindingContext as ObroLixMainPageViewModel;
            if (viewModel != null)
            {
                viewModel.ObjetCollectionView = objectCollectionView;
            }
        }
    }
#pragma warning restore CS8618 // Un champ non-nullable doit contenir une valeur non-null lors de la fermeture du constructeur. Envisagez de déclarer le champ comme nullable.
}
