/*
 * Code-behind for a .NET MAUI page whose CollectionView, collectionMainView, reports its size and
 * scrolling to an ObroLixSocialFeedManagerViewModel found through BindingContext. The view's width
 * and height are copied to the view model when the page loads and again whenever the view is
 * resized. Scroll events are passed on through the dispatcher, and any exception is logged rather
 * than rethrown. If BindingContext is not that view model, every handler does nothing.
 */
using RensaTix.Helpers;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core.Extensions;
using System;

namespace RensaTix
{
    public partial class ObroLixSocialFeedManager : ContentPage
    {

        public ObroLixSocialFeedManager()
        {
            InitializeComponent();

            // Size is first captured on Loaded; if layout has not run yet, Width and Height can
            // still read -1, and the SizeChanged handler later overwrites them.
            this.Loaded += ObroLixSocialFeedManager_Loaded;
        }

        private void ObroLixSocialFeedManager_Loaded(object? sender, EventArgs e)
        {
            if (BindingContext is ObroLixSocialFeedManagerViewModel viewmodel)
            {
                viewmodel.CollectionViewWidth = collectionMainView.Width;
                viewmodel.CollectionViewHeight = collectionMainView.Height;
            }
        }

        private void collectionMainView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (BindingContext is ObroLixSocialFeedManagerViewModel viewmodel)
            {
                // The scroll args are captured and handled in a queued callback on the dispatcher,
                // not inside the event itself.
                Dispatcher.Dispatch(() =>
                {
                    try
                    {
                        viewmodel.ScrolledEvent(e);
                    }
                    catch (Exception exception)
                    {
                        // Exceptions from the view model are logged with the page's full type name
                        // and this handler's name, so they never escape the dispatched callback.
                        LogHelper.CreateLogWithException(this.GetType().FullName, nameof(collectionMainView_Scrolled), exception);
                    }
                });
            }
        }

        private void collectionMainView_SizeChanged(object sender, EventArgs e)
        {
            if (BindingContext is ObroLixSocialFeedManagerViewModel viewmodel)
            {
                ///  We needed this to bind the CollectionView properties because there were some issues with binding  
                ///  in IOS 26
                viewmodel.CollectionViewWidth = collectionMainView.Width;
                viewmodel.CollectionViewHeight = collectionMainView.Height;
            }
        }
    }
}
