/*
 * A MAUI page that passes back-button presses and Shell query parameters to its
 * ObroLixManagerViewPanelViewModel, and closes itself as a modal when a "Save" or "ExitPage"
 * message arrives. While loaded, it listens on WeakReferenceMessenger under a string token made
 * from the binding context's hash code. Size-change handlers write measured layout sizes back into
 * the view model.
 */
using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.ObroLix;


public partial class ObroLixManagerPage : ContentPage, IQueryAttributable
{
    ShellShareData _shellsharedata;

    /// <summary>
    /// Returns true whether or not the binding context is the expected view model, so the press
    /// always counts as handled.
    /// </summary>
    public bool BackButtonPressed()
    {
        if ((BindingContext is ObroLixManagerViewPanelViewModel aximviewmodel))
        {
            aximviewmodel.BackButtonPressed();
            return true;
        }
        return true;
    }

     public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Exceptions from the view model are only traced, not rethrown, so a bad query does not
        // escape navigation.
        try
        {
            if ((BindingContext is ObroLixManagerViewPanelViewModel aximviewmodel))
            {
                aximviewmodel.ApplyQueryAttributes(query);

            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + ex.Message);
        }
    }


    public ObroLixManagerPage()
    {
        InitializeComponent();

        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }

    /// <summary>
    /// Sets BindingContext before Loaded can fire, because the messenger token in _Loaded is built
    /// from it.
    /// </summary>
    public ObroLixManagerPage(ObroLixManagerViewPanelViewModel viewmodel) 
    {
        InitializeComponent();

        BindingContext = viewmodel;

        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }



    private void _Unloaded(object sender, EventArgs e)
    {
        // Builds the same hash-code token as _Loaded, so the registration made there is the one
        // removed.
        WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "");
    }

    private void _Loaded(object sender, EventArgs e)
    {
        // Unregisters first because WeakReferenceMessenger throws if the same recipient, message
        // type and token are registered twice, which can happen if Loaded fires again.
        WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "");

        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (BindingContext.GetHashCode().ToString() ?? ""), OnViewAction);

        if (BindingContext is PELTAVIASocialBookManagerViewModel)
        {
            Dispatcher.Dispatch(() =>
            {
            });
        }
    }



    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Both commands pop the modal, and a failed pop is ignored. Any other value does nothing.
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
            case "ExitPage":
                try
                {
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
            default:
                break;
        }
    }

    private void objetContentContainer_SizeChanged(object sender, EventArgs e)
    {
        if (BindingContext is ObroLixManagerViewPanelViewModel aximanagerviewmodel)
        {
            // Set only while the value is still zero. For example, a story container 1000 high and
            // a content container 200 high give (1000 - 200) * 0.45 = 360.
            if (aximanagerviewmodel.ContainerExpandedHeight == 0)
            {
                aximanagerviewmodel.ContainerExpandedHeight = (selvimexStoryContainer.Height - objetContentContainer.Height) * 0.45;
            }
        }
    }

    private void obroLixCollectionView_SizeChanged(object sender, EventArgs e)
    {
        if (BindingContext is ObroLixManagerViewPanelViewModel aximanagerviewmodel)
        {
            // Copies the story container's width, not the collection view's own width.
            aximanagerviewmodel.CollectionViewWidth = selvimexStoryContainer.Width;
        }
    }
}
