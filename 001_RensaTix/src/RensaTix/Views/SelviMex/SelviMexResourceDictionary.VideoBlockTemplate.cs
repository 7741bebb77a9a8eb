/*
 * Builds, in code, the view for one video item: a rounded Border around a three-row grid holding a
 * top band, a body with a video player above caption and abstract text, and a bottom band.
 * LoadDataTemplate creates all elements up front, registers two names on the border's NameScope,
 * sets properties and bindings, then assembles children from the inside out and returns the
 * border. Fixed values come from GetResource, which tries root before the application's resources
 * and throws when neither has the key. Behaviors and child views bind their BindingContext to
 * containerGrid's, so they follow whichever item the grid is bound to.
 */
using System.Collections.Generic;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
        private sealed partial class VideoBlockTemplate
        {
            /// <summary>
            /// Each call builds a fresh tree, so no element is shared between items; the Border is
            /// returned typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var border = new Border();
                var cornerShape = new RoundRectangle();
                var containerGrid = new Grid();
                var loadedBehavior = new EventToCommandBehavior();
                var bindingContextChangedBehavior = new EventToCommandBehavior();
                var touchBehavior = new TouchBehavior();
                var topBandView = new SelviMexTopBandView();
                var bodyGrid = new Grid();
                var mediaGrid = new Grid();
                var videoGrid = new Grid();
                var videoPlayer = new ShotVideoPlayer();
                var descriptionGrid = new Grid();
                var captionLabel = new Label();
                var abstractLabel = new Label();
                var bottomBandView = new SelviMexBottomBandView();

                // Create NameScope for x:Name registration
                var nameScope = new NameScope();
                // The NameScope sits on the returned root, so the two registered names resolve
                // only within this instance; a StyleId is filled in only when none is set yet, so
                // an existing one is kept.
                NameScope.SetNameScope(border, nameScope);
                ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
                if (containerGrid.StyleId == null)
                    containerGrid.StyleId = "containerGrid";
                ((INameScope)nameScope).RegisterName("videoPlayer", videoPlayer);
                if (videoPlayer.StyleId == null)
                    videoPlayer.StyleId = "videoPlayer";

                // Border
                border.SetBinding(View.MarginProperty, new Binding("CurrentBookItemMargin", BindingMode.OneTime));
                // The cast throws if the resource is not a Thickness, and GetResource throws if
                // the key is absent, so a missing or mistyped resource fails when the template is
                // built.
                border.SetValue(Border.PaddingProperty, (Thickness)GetResource("BasePading"));
                // White is used in the light theme and Black in the dark theme.
                border.SetAppTheme(VisualElement.BackgroundColorProperty, GetResource("White"), GetResource("Black"));
                border.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                // Left in the default mode, so the stroke follows later changes to SelectedColor,
                // unlike the one-time margin binding above.
                border.SetBinding(Border.StrokeProperty, new Binding("SelectedColor"));
                border.SetBinding(Border.StrokeThicknessProperty, new Binding("CurrentBookItemStrokeThickness"));
                border.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                cornerShape.SetValue(RoundRectangle.CornerRadiusProperty, (CornerRadius)GetResource("SelviMexCornerRadius"));
                border.SetValue(Border.StrokeShapeProperty, cornerShape);

                // containerGrid
                containerGrid.SetValue(View.MarginProperty, (Thickness)GetResource("BookItemMargin"));
                containerGrid.SetValue(Layout.PaddingProperty, (Thickness)GetResource("BasePading"));
                // Rows are Auto for the top band, Star for the body and Auto for the bottom band;
                // the top band sets no row and so lands in row 0.
                containerGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)));
                containerGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                containerGrid.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);

                // Behaviors are not part of the visual tree and do not pick up the grid's context
                // on their own, so each one binds its BindingContext to containerGrid's
                // explicitly.
                loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                // OneTime reads the command when the context is applied and does not track later
                // changes to the property.
                loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand", BindingMode.OneTime));
                loadedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Loaded");
                containerGrid.Behaviors.Add(loadedBehavior);

                bindingContextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                bindingContextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
                bindingContextChangedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "BindingContextChanged");
                containerGrid.Behaviors.Add(bindingContextChangedBehavior);

                touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("MDXContentParam", BindingMode.OneTime));
                // A duration of 0 together with pressed opacity and scale of 1 means a press shows
                // no visual change.
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 0);
                touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("MDXItemCommand", BindingMode.OneTime));
                touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressedMenuCommandParamData", BindingMode.OneTime));
                // A press counts as a long press after 1000 ms.
                touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
                touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 1d);
                touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 1d);
                // Children keep their own input handling, so the video player still receives
                // touches inside the touch area.
                touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
                containerGrid.Behaviors.Add(touchBehavior);

                // Top band
                topBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Children.Add(topBandView);

                // Body
                bodyGrid.SetValue(Grid.RowProperty, 1);
                bodyGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                bodyGrid.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                mediaGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                // The video row takes the remaining height (Star) and the description row only
                // what it needs (Auto).
                mediaGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)));
                mediaGrid.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                videoGrid.SetValue(Grid.RowProperty, 0);

                // videoPlayer
                videoPlayer.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                // Size requests follow SocialViewHeight and SocialViewWidth from the item,
                // updating if those values change.
                videoPlayer.SetBinding(VisualElement.HeightRequestProperty, new Binding("SocialViewHeight"));
                videoPlayer.SetBinding(VisualElement.WidthRequestProperty, new Binding("SocialViewWidth"));
                videoPlayer.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                // TwoWay lets the item start or stop playback through IsVideoPlay and lets the
                // player write its own playing state back.
                videoPlayer.SetBinding(ShotVideoPlayer.IsPlayProperty, new Binding("IsVideoPlay", BindingMode.TwoWay));
                videoPlayer.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                videoGrid.Children.Add(videoPlayer);
                mediaGrid.Children.Add(videoGrid);

                // Description
                descriptionGrid.SetValue(Grid.RowProperty, 1);
                descriptionGrid.SetValue(Layout.PaddingProperty, (Thickness)GetResource("SelviMexCaptionPadding"));
                descriptionGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                descriptionGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto)));
                descriptionGrid.SetValue(Grid.RowSpacingProperty, 8d);
                descriptionGrid.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                // The whole description block hides when HasDescriptionSection is false; each
                // label also hides itself when its text is null or empty.
                descriptionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasDescriptionSection"));

                captionLabel.SetValue(Grid.RowProperty, 0);
                captionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CaptionText", converter: (IValueConverter)GetResource("IsNotNullOrEmptyConverter")));
                // With two lines at most, longer text is cut at the end of the second line.
                captionLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                captionLabel.SetValue(Label.MaxLinesProperty, 2);
                captionLabel.SetValue(VisualElement.StyleProperty, GetResource("SelviMexVideoCaption"));
                captionLabel.SetBinding(Label.TextProperty, new Binding("CaptionText"));
                captionLabel.SetAppTheme(Label.TextColorProperty, GetResource("Black"), GetResource("Black"));
                descriptionGrid.Children.Add(captionLabel);

                abstractLabel.SetValue(Grid.RowProperty, 1);
                abstractLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("AbstractText", converter: (IValueConverter)GetResource("IsNotNullOrEmptyConverter")));
                abstractLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                abstractLabel.SetValue(Label.MaxLinesProperty, 2);
                abstractLabel.SetValue(VisualElement.StyleProperty, GetResource("SelviMexVideoAbstract"));
                abstractLabel.SetBinding(Label.TextProperty, new Binding("AbstractText"));
                abstractLabel.SetAppTheme(Label.TextColorProperty, GetResource("Black"), GetResource("Black"));
                descriptionGrid.Children.Add(abstractLabel);

                // Assembly runs inside out: description into mediaGrid, mediaGrid into bodyGrid,
                // bodyGrid into row 1 of containerGrid.
                mediaGrid.Children.Add(descriptionGrid);
                bodyGrid.Children.Add(mediaGrid);
                containerGrid.Children.Add(bodyGrid);

                // Bottom band
                bottomBandView.SetValue(Grid.RowProperty, 2);
                // Row 2 is the last Auto row, so the bottom band sits under the body.
                bottomBandView.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
                containerGrid.Children.Add(bottomBandView);

                // The grid becomes the border's content; the border, carrying the NameScope, is
                // the root handed back to the caller.
                border.SetValue(Border.ContentProperty, containerGrid);
                return border;
            }

            private object GetResource(string key)
            {
                // root is searched first, so a key defined there shadows the same key in the
                // application's resources.
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                    return value;
                // When no Application is running, only root is consulted.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // A key found in neither place throws, with the key in the message.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
