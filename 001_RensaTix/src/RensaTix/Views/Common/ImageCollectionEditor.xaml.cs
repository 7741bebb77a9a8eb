/*
 * Scrolls an image collection to an item named in a view-action message, and copies the
 * collection's measured size into its view model. It listens for messages only between Loaded and
 * Unloaded. Messages are keyed by the hash code of the binding context.
 */
using Azure;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Converters;
using RensaTix.ViewModel;
using System.Linq;
using Snackbar = CommunityToolkit.Maui.Alerts.Snackbar;
using CommunityToolkit.Maui.Core.Extensions;
using System.Runtime.InteropServices;

namespace RensaTix.Views.Common;

public partial class ImageCollectionEditor : ContentView
{

    public ImageCollectionEditor()
    {
        InitializeComponent();

        Loaded += ImageCollectionEditor_Loaded;
        Unloaded += ImageCollectionEditor_Unloaded;

    }

    private void ImageCollectionEditor_Unloaded(object sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void ImageCollectionEditor_Loaded(object sender, EventArgs e)
    {
        // Clearing first means a repeated Loaded does not register this view twice for the same
        // token.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // BindingContext must be set before Loaded, because the token is built from its hash code.
        // Only senders using the same view model's hash code reach this view.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, $"{BindingContext.GetHashCode().ToString()}", OnViewAction); ;

    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        var msg = message.Value;
        switch (msg.CommandParam)
        {
            case "ScrollTo":
                {
                    {
                        var vm = BindingContext as ImageCollectionEditingViewModel;
                        if (vm is not null && !string.IsNullOrEmpty(msg.CommandParamOption))
                        {
                            // The item is matched by its Guid string, and when nothing matches,
                            // nothing happens.
                            var item = (vm.ImageItems.FirstOrDefault(x => x.Guid == msg.CommandParamOption));
                            if (item is not null)
                            {
                                // The scroll runs after a yield and a 100 ms delay, not inside the
                                // message dispatch itself.
                                await Task.Yield();
                                await Task.Delay(100);

                                // The scroll is animated only when CommandSubParam is exactly
                                // "Animated".
                                imageCollection.ScrollTo(item, position: ScrollToPosition.MakeVisible, animate: msg.CommandSubParam == "Animated" ? true : false);
                            }
                        }
                    }
                }
                break;
            case "Save":
                {                  
                }
                break;
            case "ExitPage":
                {                    
                }
                break;
        }
    }

    private void imageCollection_SizeChanged(object sender, EventArgs e)
    {
        // The size is read in a queued dispatcher callback, and only when the context is an
        // ImageCollectionEditingViewModel.
        Dispatcher.Dispatch(() =>
        {
            if (BindingContext is ImageCollectionEditingViewModel vm)
            {
                vm.CollectionViewWidth = imageCollection.Width;
                vm.CollectionViewHeight = imageCollection.Height;
            }
        });
    }
}
