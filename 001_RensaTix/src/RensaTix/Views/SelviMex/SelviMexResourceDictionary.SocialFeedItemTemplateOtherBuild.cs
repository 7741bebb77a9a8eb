/*
 * Builds, in code, the data template for one social feed entry, with every control bound by
 * property name to an item view model. Values flow from the item into the images and labels,
 * except the media grid, which writes its own laid-out height and width back to the item. Taps and
 * swipes on the media grid and the layout's Loaded event run commands on the item.
 */
using System.Runtime.CompilerServices;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    private static DataTemplate CreateSocialFeedItemTemplate()
    {
        // The factory lambda runs each time the template is realized, so each feed item gets its
        // own new controls, gestures and behavior, and none are shared between items.
        return new DataTemplate(() =>
        {
            var userImage = new Image();
            userImage.SetBinding(Image.SourceProperty, nameof(PELTAVIASocialFeedDataItemViewModel.UserTImage));

            var userNameLabel = new Label();
            userNameLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.UserName));

            var iconImage = new Image();
            iconImage.SetBinding(Image.SourceProperty, nameof(PELTAVIASocialFeedDataItemViewModel.IconImage));

            var kindLabel = new Label();
            kindLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.KindText));

            var coverImage = new Image();
            coverImage.SetBinding(Image.SourceProperty, nameof(PELTAVIASocialFeedDataItemViewModel.Coverimage));

            var mediaView = new Grid { Children = { coverImage } };
            // OneWayToSource reverses the usual direction: the grid's laid-out size is written
            // into the item, not read from it. Before layout MAUI reports -1, so the item may
            // first receive -1 and then the real size.
            mediaView.SetBinding(VisualElement.HeightProperty,
                new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.ActiveViewHeight), BindingMode.OneWayToSource));
            mediaView.SetBinding(VisualElement.WidthProperty,
                new Binding(nameof(PELTAVIASocialFeedDataItemViewModel.ActiveViewWidth), BindingMode.OneWayToSource));

            // Only the media grid carries gestures, so taps on the header, title or date labels do
            // nothing.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(PELTAVIASocialFeedDataItemViewModel.Command));
            // CommandParam is bound separately from Command, so each item supplies the argument
            // its tap command receives.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(PELTAVIASocialFeedDataItemViewModel.CommandParam));
            mediaView.GestureRecognizers.Add(tapGesture);

            // The swipe has no parameter bound, so the swipe command receives no item-specific
            // argument.
            var swipeGesture = new SwipeGestureRecognizer { Direction = SwipeDirection.Left | SwipeDirection.Right };
            swipeGesture.SetBinding(SwipeGestureRecognizer.CommandProperty, nameof(PELTAVIASocialFeedDataItemViewModel.SwipeCommand));
            mediaView.GestureRecognizers.Add(swipeGesture);

            var titleLabel = new Label();
            titleLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.TitleText));

            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.DescriptionText));

            var mediaDateLabel = new Label();
            mediaDateLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.MediaDate));

            var footerDateLabel = new Label();
            footerDateLabel.SetBinding(Label.TextProperty, nameof(PELTAVIASocialFeedDataItemViewModel.MediaDate));

            // Children stack top to bottom in this order: the header row, then the media, title,
            // description and the two date labels.
            var layout = new VerticalStackLayout
            {
                Children =
                {
                    new HorizontalStackLayout { Children = { userImage, userNameLabel, iconImage, kindLabel } },
                    mediaView,
                    titleLabel,
                    descriptionLabel,
                    mediaDateLabel,
                    footerDateLabel
                }
            };

            // The event is named by string, so it must match an event on the layout exactly.
            var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(PELTAVIASocialFeedDataItemViewModel.LoadedCommand));
            layout.Behaviors.Add(loadedBehavior);

            return layout;
        });
    }
}
