/*
 * Code-behind for a page that shows short media content through a view model it creates with
 * itself as owner. Shell navigation passes a NavigationEventArgs to ApplyQueryAttributes. That
 * method sets the view model's operation mode, content Guid and selected index, and runs Init when
 * content is to be viewed. When the page disappears, it forwards OnDisappearing to the view model.
 */
using System.ComponentModel;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Layouts;

using System.Text.Json;
using Newtonsoft.Json.Linq;
using StorageService;
using Microsoft.Maui.Controls.Shapes;
using static System.String;
using static Microsoft.Maui.Controls.LayoutOptions;
using static Microsoft.Maui.Controls.StackOrientation;

using Microsoft.Maui;
using System;
using SkiaSharp;

using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;

using Grial.Models;
using Azure;
using Grial.Models.Questions;
using Grial.Models.Events;


namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexShortMediaContentManager : ContentPage, IQueryAttributable
{
    SelviMexShortMediaContentManagerViewModel viewModel;
    // constructor

    public SelviMexShortMediaContentManager()
    {
        // The view model is created before InitializeComponent, so it is already set when the XAML
        // elements are built.
        viewModel = new(this);
        InitializeComponent();


        carouselView.Scrolled += OnCarouselViewScrolled;
    }

    private void OnCarouselViewScrolled(object? sender, ItemsViewScrolledEventArgs e)
    {

    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        viewModel.OnDisappearing();
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey(NavigationParameters.EventArgs))
        {
            NavigationEventArgs arg = (NavigationEventArgs)query[NavigationParameters.EventArgs];

            NavigationData nvData = arg.NavigationData;

            // A new-content request takes its Guid from CustomData rather than arg.Guid and
            // returns without calling Init.
            if (nvData.Sender == "NewTextMediaContentStandalone")
            {
                viewModel.Operation = "New";
                viewModel.QBContentGuid = nvData.CustomData;
                return;
            }

            viewModel.Operation = "View";

            if (nvData.Sender == nameof(SelviMexShortMediaContentCollectionViewModel))
            {
                // This branch resets the index to 0 before Init runs, while the other branch
                // resets it only after Init, so there Init still sees the earlier index.
                viewModel.SelectedContentIndex = 0;

                viewModel.QBContentGuid = arg.Guid;
                viewModel.Init();
            }
            else
            {
                viewModel.QBContentGuid = arg.Guid;
                viewModel.Init();

                viewModel.SelectedContentIndex = 0;
            }
        }
    }

    private void OnElementPropertyChanged(object sender,
            PropertyChangedEventArgs e)
    {
        // When the renderer changes, the web view is removed from newLayout.
        if (e.PropertyName == "Renderer")
            newLayout.Children.Remove(webView);
    }

    private void setupViewForFolder()
    {
    }

    private void OnDeleteToolbarIconClicked(object sender, EventArgs e)
    {
    }
    private void refreshFreeDriveAvailableSpace()
    {
    }

    ViewActionMessage msg;

    private async void newMethod()
    {
        Page wnd = (Page)Window.Page;
        // The window's own page is pushed as a modal and then popped without animation.
        await Shell.Current.CurrentPage.Navigation.PushModalAsync(wnd);
        await Shell.Current.CurrentPage.Navigation.PopModalAsync(false);
    }

    public void PrepareMediaElement()
    {
    }
}
