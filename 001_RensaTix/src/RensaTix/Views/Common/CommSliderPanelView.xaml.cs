/*
 * Gives a SelviMexContentViewItemViewModel binding context a reference to this view's social feed
 * collection view.
 */
using RensaTix.Views.SelviMex;

namespace RensaTix.Views.Common;

public partial class CommSliderPanelView : ContentView
{

	public CommSliderPanelView()
	{
		InitializeComponent();

        this.Loaded += (_, _) =>
        {
            if (this.BindingContext is SelviMexContentViewItemViewModel vm)
            {
                vm.CurrentFeedItemCarouselView = this.collectionViewSocialFeed;
            }
        };
        // Also assigns on context changes, so a view model set after loading gets the control too.
        this.BindingContextChanged += (_, _) =>
        {
            if (this.BindingContext is SelviMexContentViewItemViewModel vm)
            {
                vm.CurrentFeedItemCarouselView = this.collectionViewSocialFeed;
            }
        };
    }
}
