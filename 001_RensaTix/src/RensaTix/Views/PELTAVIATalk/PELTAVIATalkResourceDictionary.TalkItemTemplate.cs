/*
 * Builds, in code, the visual tree for one talk item and returns its root grid, with
 * data-dependent properties set as binding paths that resolve against whatever object becomes the
 * item's BindingContext. LoadDataTemplate lays out three columns: an Auto left column (avatar,
 * share button, unread count, timestamp), a star-sized message column (peer header and a media
 * bubble with a progress overlay), and an Auto right column that mirrors the left.
 * CreateShareButton builds the share button for both side columns, which differ only in the
 * property that controls visibility. The resource lookups here go through Resource, which checks
 * root first and then the application's resources, and throws when neither has the key, so a
 * missing key fails while the tree is being built. Each behavior takes its BindingContext from
 * containerGrid, so its commands resolve against the same item as the visual bindings.
 */
using System.Collections.Generic;

using CommunityToolkit.Maui.Behaviors;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

using Syncfusion.Maui.ProgressBar;


namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Builds the view of a single talk item: side columns with avatar, share buttons,
    /// unread count and timestamp, and a message bubble with media preview and transfer progress.
    /// </summary>
    private sealed partial class TalkItemTemplate
    {
        /// <summary>
        /// Creates a new, independent tree on each call, wiring only bindings and behaviors; no
        /// item data is read here, so the result stays empty until a BindingContext reaches it.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var outerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                MaximumHeightRequest = 800
            };
            // A fresh scope per call keeps the two names registered below ("containerGrid" and
            // "uploadProg") from clashing between items, since one scope cannot hold the same name
            // twice; they can be looked up with FindByName from the returned grid.
            var nameScope = new NameScope();
            NameScope.SetNameScope(outerGrid, nameScope);

            // The resource is cast to double, so "RensaTixItemMaxiWidth" must be stored as a
            // double. A different numeric type, such as an int, throws InvalidCastException.
            var containerGrid = new Grid
            {
                StyleId = "containerGrid",
                MaximumWidthRequest = (double)Resource("RensaTixItemMaxiWidth"),
                Padding = new Thickness(4),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
                VerticalOptions = LayoutOptions.Fill
            };
            ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
            // Margin and horizontal placement come from the item; HorMode is also bound on
            // messageGrid, so one property moves both the whole row and the message column.
            containerGrid.SetBinding(View.MarginProperty, new Binding("CurrentMargin"));
            containerGrid.SetBinding(View.HorizontalOptionsProperty, new Binding("HorMode"));

            // Raises the item's LoadedCommand when containerGrid fires its Loaded event.
            var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
            // The behavior's BindingContext is bound to containerGrid's, so "LoadedCommand"
            // resolves on the item rather than on the behavior.
            loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
            containerGrid.Behaviors.Add(loadedBehavior);

            // Left column
            var leftSideGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto))
            };
            // The whole left column, including its share button and unread count, is hidden unless
            // LeftSideViewEnable is true; row visibility below only applies within a visible
            // column.
            leftSideGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("LeftSideViewEnable"));

            // The 32x32 AspectFill image is cropped to fill its square, and the enclosing border's
            // 12-unit corner radius rounds it.
            var avatarImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 32,
                IsOpaque = true
            };
            avatarImage.SetBinding(Image.SourceProperty, new Binding("UserTImage"));

            var avatarBorder = new Border
            {
                Padding = new Thickness(0),
                BackgroundColor = Colors.WhiteSmoke,
                HorizontalOptions = LayoutOptions.Center,
                Stroke = Brush.LightGray,
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                Content = avatarImage
            };
            // The avatar shows only for peer messages; for the user's own messages row 0 of the
            // left column is empty.
            avatarBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPeer"));
            leftSideGrid.Add(avatarBorder);

            // Row 1 is the column's star row, so the share button takes the space left over after
            // the avatar, unread label and timestamp.
            var leftShareButton = CreateShareButton(containerGrid, "HasLeftShareButton");
            Grid.SetRow(leftShareButton, 1);
            leftSideGrid.Add(leftShareButton);

            var leftUnreadLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 16),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Colors.Orange,
                VerticalOptions = LayoutOptions.End
            };
            // Both side columns bind the same UnreadUserCount; which one appears depends only on
            // LeftSideViewEnable and RightSideViewEnable.
            leftUnreadLabel.SetBinding(Label.TextProperty, new Binding("UnreadUserCount"));
            Grid.SetRow(leftUnreadLabel, 2);
            leftSideGrid.Add(leftUnreadLabel);

            var leftTimestampLabel = new Label { Style = (Style)Resource("ChatTimestampLabel") };
            // Visibility is IsPeer passed through the InvertedBoolConverter resource, while the
            // right timestamp binds IsPeer directly; with a negating converter each item shows its
            // timestamp on one side only.
            leftTimestampLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPeer", converter: (IValueConverter)Resource("InvertedBoolConverter")));
            leftTimestampLabel.SetBinding(Label.TextProperty, new Binding("TimeStamp"));
            Grid.SetRow(leftTimestampLabel, 3);
            leftSideGrid.Add(leftTimestampLabel);

            // No column is set, so the left column sits in column 0, the first Auto column.
            containerGrid.Add(leftSideGrid);

            // Message column
            var messageGrid = new Grid
            {
                Margin = new Thickness(4, 0, 4, 0),
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto))
            };
            messageGrid.SetBinding(View.HorizontalOptionsProperty, new Binding("HorMode"));
            // Column 1 is the star column, so the message takes whatever width the two Auto side
            // columns leave within the maximum width.
            Grid.SetColumn(messageGrid, 1);

            var peerHeader = new VerticalStackLayout();
            peerHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPeer"));

            var userNameLabel = new Label { Style = (Style)Resource("ChatUserNameLabel") };
            userNameLabel.SetBinding(Label.TextProperty, new Binding("UserName"));
            peerHeader.Add(userNameLabel);

            var objetCodeLabel = new Label { Style = (Style)Resource("ChatObjetCodeLabel") };
            // The code label is hidden through the IsNotNullOrEmptyConverter resource, and its
            // text is formatted by the obrolixcodevalueconverter resource; both read the same
            // ObroLixCode value.
            objetCodeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObroLixCode", converter: (IValueConverter)Resource("IsNotNullOrEmptyConverter")));
            objetCodeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixCode", converter: (IValueConverter)Resource("obrolixcodevalueconverter")));
            peerHeader.Add(objetCodeLabel);

            messageGrid.Add(peerHeader);

            var bubbleGrid = new Grid();
            Grid.SetRow(bubbleGrid, 1);

            // A long press fires after 1000 ms; with DefaultAnimationDuration at 0 the bubble
            // shows no timed press animation.
            var bubbleTouchBehavior = new TouchBehavior
            {
                LongPressDuration = 1000,
                DefaultAnimationDuration = 0
            };
            bubbleTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            // A tap and a long press call the same ChatItemCommand and are told apart only by
            // their parameters, MenuCommandParamData versus LongPressMenuCommandParamData.
            bubbleTouchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("ChatItemCommand"));
            bubbleTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MenuCommandParamData"));
            bubbleTouchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("ChatItemCommand"));
            bubbleTouchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressMenuCommandParamData"));
            bubbleGrid.Behaviors.Add(bubbleTouchBehavior);

            var bubbleBorder = new Border
            {
                Stroke = Brush.LightGray,
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
            };
            bubbleBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TalkBackgroundColor"));
            // The bubble's own alignment follows PeerMode inside a message column that is itself
            // placed by HorMode.
            bubbleBorder.SetBinding(View.HorizontalOptionsProperty, new Binding("PeerMode"));

            // The black background fills the space that the AspectFit preview leaves when its
            // shape differs from the bubble.
            var mediaGrid = new Grid
            {
                Padding = new Thickness(0),
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            var previewGrid = new Grid
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            // At 0.75 opacity over the black mediaGrid, the 200-unit-high preview is darkened
            // beneath the white play icon and file size text.
            var previewImage = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 200,
                HorizontalOptions = LayoutOptions.Fill,
                Opacity = 0.75,
                VerticalOptions = LayoutOptions.Fill,
                IsOpaque = true
            };
            previewImage.SetBinding(Image.SourceProperty, new Binding("CurrentImageSource"));
            previewGrid.Add(previewImage);

            var playGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto))
            };
            // The play icon and file size are shown when the InvertedBoolConverter result of
            // IsProgressVisible is true, while progressOverlay binds IsProgressVisible directly,
            // so during a transfer the overlay replaces the play marker.
            playGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProgressVisible", converter: (IValueConverter)Resource("InvertedBoolConverter")));

            var playImage = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 48,
                HorizontalOptions = LayoutOptions.Fill,
                Source = ImageSource.FromFile("play_w_64.png"),
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 48
            };
            playGrid.Add(playImage);

            var fileSizeLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Colors.White
            };
            fileSizeLabel.SetBinding(Label.TextProperty, new Binding("FileSize"));
            Grid.SetRow(fileSizeLabel, 1);
            playGrid.Add(fileSizeLabel);

            previewGrid.Add(playGrid);
            mediaGrid.Add(previewGrid);

            // Added to mediaGrid after previewGrid and in the same cell, so it is drawn on top of
            // the preview.
            var progressOverlay = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            progressOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProgressVisible"));

            // A 40% black shade dims the preview behind the progress ring and text.
            var progressShade = new Border
            {
                BackgroundColor = Colors.Black,
                Opacity = 0.4,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(16) }
            };
            progressOverlay.Add(progressShade);

            var progressGrid = new Grid
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto)),
                VerticalOptions = LayoutOptions.Center
            };

            // With AnimationDuration at 0, the 64x64 ring moves straight to each new Progress
            // value instead of animating toward it.
            var uploadProgress = new SfCircularProgressBar
            {
                StyleId = "uploadProg",
                AnimationDuration = 0,
                BackgroundColor = Colors.Transparent,
                HeightRequest = 64,
                ProgressFill = Brush.Orange,
                ProgressThickness = 6,
                TrackThickness = 6,
                WidthRequest = 64
            };
            ((INameScope)nameScope).RegisterName("uploadProg", uploadProgress);
            // When IsTransferModeIndeterminate is true, the ring shows indeterminate activity in
            // place of the bound Progress value.
            uploadProgress.SetBinding(ProgressBarBase.IsIndeterminateProperty, new Binding("IsTransferModeIndeterminate"));
            uploadProgress.SetBinding(ProgressBarBase.ProgressProperty, new Binding("Progress"));
            progressGrid.Add(uploadProgress);

            var progressLabel = new Label
            {
                Margin = new Thickness(0, 8, 0, 0),
                FontSize = 10,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Colors.White
            };
            progressLabel.SetBinding(Label.TextProperty, new Binding("ProgressText"));
            Grid.SetRow(progressLabel, 1);
            progressGrid.Add(progressLabel);

            progressOverlay.Add(progressGrid);
            mediaGrid.Add(progressOverlay);

            bubbleBorder.Content = mediaGrid;
            bubbleGrid.Add(bubbleBorder);
            messageGrid.Add(bubbleGrid);
            containerGrid.Add(messageGrid);

            // Right column
            var rightSideGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto))
            };
            // Mirrors the left column's visibility rule with RightSideViewEnable, in the last Auto
            // column.
            rightSideGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("RightSideViewEnable"));
            Grid.SetColumn(rightSideGrid, 2);

            // No row is set, so the right share button sits in row 0, this column's star row; the
            // right column has no avatar row.
            var rightShareButton = CreateShareButton(containerGrid, "HasRightShareButton");
            rightSideGrid.Add(rightShareButton);

            var rightUnreadLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 16),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Colors.Orange,
                VerticalOptions = LayoutOptions.End
            };
            rightUnreadLabel.SetBinding(Label.TextProperty, new Binding("UnreadUserCount"));
            Grid.SetRow(rightUnreadLabel, 1);
            rightSideGrid.Add(rightUnreadLabel);

            var rightTimestampLabel = new Label { Style = (Style)Resource("ChatTimestampLabel") };
            // Shown only for peer items, the opposite case of the left timestamp.
            rightTimestampLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPeer"));
            rightTimestampLabel.SetBinding(Label.TextProperty, new Binding("TimeStamp"));
            Grid.SetRow(rightTimestampLabel, 2);
            rightSideGrid.Add(rightTimestampLabel);

            containerGrid.Add(rightSideGrid);

            outerGrid.Add(containerGrid);
            // Returned as object; the outer grid carries the name scope and the 800-unit height
            // cap around containerGrid.
            return outerGrid;
        }

        /// <summary>
        /// Builds a round share button whose visibility follows visibilityPath; containerGrid is
        /// passed so the button's touch behavior can take that grid's BindingContext.
        /// </summary>
        private Border CreateShareButton(Grid containerGrid, string visibilityPath)
        {
            // The same RensaTixInMenuIconSize resource sets both dimensions, so the icon is
            // square; like the other numeric resources, it is unboxed as double.
            var icon = new Image
            {
                HeightRequest = (double)Resource("RensaTixInMenuIconSize"),
                WidthRequest = (double)Resource("RensaTixInMenuIconSize")
            };
            icon.SetBinding(Image.SourceProperty, new Binding("RensaTixInMenuIcon"));

            // A corner radius of 32 on a 32x32 border rounds it into a circle around the icon.
            var border = new Border
            {
                Opacity = (double)Resource("RensaTixInMenuOpacity"),
                WidthRequest = 32,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Center,
                Stroke = Brush.LightGray,
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
                Content = icon
            };
            // The background resource is passed on without a cast, so unlike the double resources
            // this line raises no InvalidCastException over the resource's type.
            border.SetValue(VisualElement.BackgroundProperty, Resource("RensaTixInMenuBackgroundColor"));
            border.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));

            // While pressed, the button shrinks to half size at 0.9 opacity, with no timed
            // animation.
            var touchBehavior = new TouchBehavior
            {
                DefaultAnimationDuration = 0,
                PressedOpacity = 0.9,
                PressedScale = 0.5
            };
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
            // Shares ChatItemCommand with the bubble's tap and long press; only
            // ShareCommandParamData tells a share press apart.
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("ChatItemCommand"));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("ShareCommandParamData"));
            border.Behaviors.Add(touchBehavior);

            return border;
        }

        /// <summary>
        /// Looks up a static resource by key: root's dictionary first, so a key there overrides an
        /// application-level one, then Application.Current.Resources; if root is not a
        /// ResourceDictionary or no application exists, that step is skipped.
        /// </summary>
        private object Resource(string key)
        {
            if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Reached when no source holds the key, so one missing key aborts the whole tree
            // build.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
