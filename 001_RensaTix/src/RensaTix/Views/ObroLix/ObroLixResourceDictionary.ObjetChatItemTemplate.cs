/*
 * Builds, in code, the visual tree of one chat card for a list item template and returns its outer
 * grid. Every displayed value is bound to a property named from ObroLixChatViewModel through the
 * inherited binding context. LoadDataTemplate lays out a rounded card with two columns. On the
 * left are a cover picture and an optional community badge. On the right are a header with the
 * object code and a more-menu button, three text rows, and a footer with the owner and three
 * icons. Two behaviors on the outer grid forward its Loaded event and taps to view-model commands,
 * CreateIcon makes the footer icons, and FindStaticResource resolves converters by key.
 */
using System.Collections.Generic;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using RensaTix.ViewModel;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary : ResourceDictionary
{
    private sealed partial class ObjetChatItemTemplate
    {
        /// <summary>
        /// Builds a new tree on every call, so each item gets its own controls and behaviors. Every
        /// binding without an explicit source resolves against the outer grid's BindingContext, so
        /// the bound names only take effect when that context carries these ObroLixChatViewModel
        /// properties.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var containerGrid = new Grid
            {
                StyleId = "containerGrid",
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            var loadedBehavior = new EventToCommandBehavior
            {
                EventName = "Loaded"
            };
            // Behaviors don't inherit the BindingContext of the element they are attached to, so
            // this line binds it to the grid's own context. Without it, the command binding on the
            // next line would have nothing to resolve against, and Loaded would fire no command.
            loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
            loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(ObroLixChatViewModel.LoadedCommand)));
            containerGrid.Behaviors.Add(loadedBehavior);

            // Pressing scales the card to 98% over 250 ms with a cubic ease, while PressedOpacity
            // 1.0 leaves opacity unchanged. ShouldMakeChildrenInputTransparent false keeps
            // children such as the more-menu button tappable instead of letting the card take
            // their touches.
            var touchBehavior = new TouchBehavior
            {
                DefaultAnimationDuration = 250,
                DefaultAnimationEasing = Easing.CubicInOut,
                LongPressDuration = 1000,
                PressedOpacity = 1.0,
                PressedScale = 0.98,
                ShouldMakeChildrenInputTransparent = false
            };
            // Same context binding as for the Loaded behavior; a tap on the card then runs Command
            // with CommandParam as its parameter.
            touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(nameof(ObroLixChatViewModel.Command)));
            touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(nameof(ObroLixChatViewModel.CommandParam)));
            containerGrid.Behaviors.Add(touchBehavior);

            // StrokeThickness 0 means the DarkGray stroke draws nothing, so the card outline comes
            // only from the 6-unit rounded shape around the white inner grid.
            var cardBorder = new Border
            {
                Margin = new Thickness(1),
                Padding = new Thickness(0),
                BackgroundColor = Colors.WhiteSmoke,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = Brush.DarkGray,
                StrokeThickness = 0.0,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(6) }
            };

            // Column 0 sizes to the picture, roughly 128 wide (120 plus a 4-unit margin on each
            // side), and column 1 takes all remaining width for the details.
            var cardGrid = new Grid
            {
                BackgroundColor = Colors.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            // Left column: cover picture and community badge
            var pictureGrid = new Grid
            {
                Margin = new Thickness(4),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // pictureGrid has no row or column definitions, so the cover and the community badge
            // share its single cell; the badge, aligned Start on both axes, overlays the cover's
            // top-left corner.
            Grid.SetColumn(pictureGrid, 0);

            var coverBorder = new Border
            {
                BackgroundColor = Colors.WhiteSmoke,
                HeightRequest = 120.0,
                HorizontalOptions = LayoutOptions.Fill,
                Stroke = Brush.LightGray,
                StrokeThickness = 2.0,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 120.0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
            };
            Grid.SetRow(coverBorder, 0);

            // AspectFill crops the picture to cover the whole 120 by 120 frame rather than leaving
            // empty bands.
            var coverImageControl = new Image
            {
                StyleId = "coverImageControl",
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsOpaque = true
            };
            coverImageControl.SetBinding(Image.SourceProperty, new Binding(nameof(ObroLixChatViewModel.CoverImage)));
            coverBorder.Content = coverImageControl;
            pictureGrid.Children.Add(coverBorder);

            var communityBorder = new Border
            {
                Margin = new Thickness(4),
                Padding = new Thickness(2),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.Start,
                Stroke = Brush.Black,
                StrokeThickness = 1.0,
                VerticalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };
            // Visibility comes from IconFuncHasCommunity passed through the converter found by
            // key, and the same property feeds the badge image below, so the frame and its picture
            // follow one value. If the key can't be found, FindStaticResource throws here and the
            // whole item fails to build.
            communityBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ObroLixChatViewModel.IconFuncHasCommunity), converter: (IValueConverter)FindStaticResource("IsObjectNotNullOrEmptyConverter")));

            var communityImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 32.0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 32.0
            };
            communityImage.SetBinding(Image.SourceProperty, new Binding(nameof(ObroLixChatViewModel.IconFuncHasCommunity)));
            communityBorder.Content = communityImage;
            pictureGrid.Children.Add(communityBorder);
            cardGrid.Children.Add(pictureGrid);

            // Right column: code, texts and owner line
            var detailsGrid = new Grid
            {
                Margin = new Thickness(6),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(),
                    new RowDefinition(GridLength.Auto)
                }
            };
            // The parameterless RowDefinition has a star height, so the text block gets whatever
            // space is left between the auto-sized header in row 0 and the footer in row 2.
            Grid.SetColumn(detailsGrid, 1);

            // headerGrid stays in detailsGrid's row 0 by default. The code pill sits in the star
            // column and the more-menu button in the auto column, which keeps the button at the
            // right edge.
            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };

            // A corner radius of 32 on a short border rounds the black background into a pill, and
            // HorizontalOptions Start keeps the pill only as wide as the codes inside it.
            var codeBorder = new Border
            {
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Start,
                Stroke = Brush.DarkGray,
                StrokeThickness = 0.0,
                VerticalOptions = LayoutOptions.Fill,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };

            var codeOuterGrid = new Grid
            {
                Padding = new Thickness(4, 0, 4, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                VerticalOptions = LayoutOptions.Center
            };

            // Two auto columns place the class code and the object code side by side with 4 units
            // between them.
            var obrolixcode = new Grid
            {
                StyleId = "obrolixcode",
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 4.0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            // Built hidden. Its label below is still bound to ObroLixClassCode, but nothing in
            // this method makes the border visible, so as built only the object code shows.
            var classCodeBorder = new Border
            {
                BackgroundColor = Colors.Transparent,
                IsVisible = false,
                Stroke = Brush.Transparent,
                StrokeThickness = 1.0,
                WidthRequest = 24.0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
            };

            var classCodeLabel = new Label
            {
                Margin = new Thickness(4, 8, 4, 8),
                FontAttributes = FontAttributes.Bold,
                FontFamily = "digital7",
                FontSize = 12.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            classCodeLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixChatViewModel.ObroLixClassCode)));
            classCodeBorder.Content = classCodeLabel;
            obrolixcode.Children.Add(classCodeBorder);

            var objetCodeBorder = new Border
            {
                BackgroundColor = Colors.Transparent,
                Stroke = Brush.Transparent,
                StrokeThickness = 1.0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
            };
            // Column 1 of obrolixcode, to the right of the class code slot.
            Grid.SetColumn(objetCodeBorder, 1);

            var objetCodeLabel = new Label
            {
                Margin = new Thickness(8, 4, 8, 4),
                FontAttributes = FontAttributes.Bold,
                FontFamily = "digital7",
                FontSize = 16.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Colors.White,
                VerticalOptions = LayoutOptions.Center
            };
            // The raw code passes through the converter before display, so the label text can
            // differ from ObroLixCode.
            objetCodeLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixChatViewModel.ObroLixCode), converter: (IValueConverter)FindStaticResource("obrolixcodevalueconverter")));
            objetCodeBorder.Content = objetCodeLabel;
            obrolixcode.Children.Add(objetCodeBorder);

            codeOuterGrid.Children.Add(obrolixcode);
            codeBorder.Content = codeOuterGrid;
            headerGrid.Children.Add(codeBorder);

            // The transparent background leaves only the 24-unit icon and its ripple visible, and
            // StrokeThickness 0 hides the LightGray stroke.
            var moreMenuButton = new SfButton
            {
                Margin = new Thickness(2, 2, 8, 2),
                Background = Brush.Transparent,
                BackgroundColor = Colors.Transparent,
                CornerRadius = new CornerRadius(20),
                EnableRippleEffect = true,
                HeightRequest = 24.0,
                HorizontalOptions = LayoutOptions.Center,
                ImageSize = 24.0,
                ImageSource = ImageSource.FromFile("more_24.png"),
                ShowIcon = true,
                Stroke = Brush.LightGray,
                StrokeThickness = 0.0,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24.0
            };
            Grid.SetColumn(moreMenuButton, 1);
            // Binds the same Command as the card's touch behavior but passes MoreMneuCommandParam,
            // so a tap on the button and a tap on the card differ only in the parameter the
            // command receives.
            moreMenuButton.SetBinding(SfButton.CommandProperty, new Binding(nameof(ObroLixChatViewModel.Command)));
            moreMenuButton.SetBinding(SfButton.CommandParameterProperty, new Binding(nameof(ObroLixChatViewModel.MoreMneuCommandParam)));
            // The button shows only when MoreMneuCommandParam passes the converter, tying its
            // visibility to the value it would send.
            moreMenuButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ObroLixChatViewModel.MoreMneuCommandParam), converter: (IValueConverter)FindStaticResource("IsObjectNotNullOrEmptyConverter")));
            headerGrid.Children.Add(moreMenuButton);
            detailsGrid.Children.Add(headerGrid);

            // Nothing is placed in the second auto column, so it collapses and the star column
            // gives textGrid the full width.
            var textOuterGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            Grid.SetRow(textOuterGrid, 1);

            // Rows are filled out of insertion order: the title goes in row 0, the date in row 1
            // and the description in row 2, each set explicitly below.
            var textGrid = new Grid
            {
                Margin = new Thickness(4),
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                RowSpacing = 2.0
            };
            Grid.SetRow(textGrid, 0);

            var titleSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14.0,
                TextColor = Colors.Black
            };
            titleSpan.SetBinding(Span.TextProperty, new Binding(nameof(ObroLixChatViewModel.TitleText)));
            // One line with tail truncation, so a long title ends in an ellipsis instead of making
            // the card taller.
            var titleLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FormattedText = new FormattedString { Spans = { titleSpan } }
            };
            textGrid.Children.Add(titleLabel);

            var descriptionSpan = new Span
            {
                FontSize = 11.0,
                TextColor = Colors.Black
            };
            descriptionSpan.SetBinding(Span.TextProperty, new Binding(nameof(ObroLixChatViewModel.DescriptionText)));
            // Same single-line truncation as the title, at a smaller size.
            var descriptionLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FormattedText = new FormattedString { Spans = { descriptionSpan } }
            };
            Grid.SetRow(descriptionLabel, 2);
            textGrid.Children.Add(descriptionLabel);

            var dateGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            Grid.SetRow(dateGrid, 1);

            var dateSpan = new Span
            {
                FontAttributes = FontAttributes.Italic,
                FontSize = 9.0,
                TextColor = new Color(0.21568628f, 0.2784314f, 0.30980393f, 1f)
            };
            dateSpan.SetBinding(Span.TextProperty, new Binding(nameof(ObroLixChatViewModel.Date)));
            // Unlike the title and description, the date has no MaxLines and wraps by character. A
            // long date string can therefore take several lines and make its auto-height row
            // taller.
            var dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                FormattedText = new FormattedString { Spans = { dateSpan } }
            };
            dateGrid.Children.Add(dateLabel);
            textGrid.Children.Add(dateGrid);
            textOuterGrid.Children.Add(textGrid);
            detailsGrid.Children.Add(textOuterGrid);

            // The owner block goes in column 0, and the empty star column 1 absorbs the leftover
            // width. The three icons fill auto columns 2 to 4, so they sit at the right edge with
            // 8 units between columns.
            var footerGrid = new Grid
            {
                Margin = new Thickness(4),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 8.0
            };
            Grid.SetRow(footerGrid, 2);

            // No column is set on ownerGrid, so it lands in footer column 0, with the avatar in
            // its auto column and the texts in its star column.
            var ownerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                ColumnSpacing = 8.0
            };

            // Round frame with 2-unit padding around the 24-unit avatar, built the same way as the
            // community badge frame.
            var ownerImageBorder = new Border
            {
                Margin = new Thickness(0),
                Padding = new Thickness(2),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.End,
                Stroke = Brush.Black,
                StrokeThickness = 1.0,
                VerticalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) }
            };

            var ownerImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 24.0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 24.0
            };
            ownerImage.SetBinding(Image.SourceProperty, new Binding(nameof(ObroLixChatViewModel.ObjetOwnerTImage)));
            ownerImageBorder.Content = ownerImage;
            ownerGrid.Children.Add(ownerImageBorder);

            var ownerTextGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };
            // Owner name in row 0 and owner kind beneath it in row 1, in smaller text.
            Grid.SetColumn(ownerTextGrid, 1);

            var ownerLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12.0,
                TextColor = Colors.Black
            };
            ownerLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixChatViewModel.ObjetOwner)));
            ownerTextGrid.Children.Add(ownerLabel);

            var ownerKindLabel = new Label
            {
                FontSize = 9.0,
                TextColor = Colors.Black
            };
            Grid.SetRow(ownerKindLabel, 1);
            ownerKindLabel.SetBinding(Label.TextProperty, new Binding(nameof(ObroLixChatViewModel.ObjetOwnerKind)));
            ownerTextGrid.Children.Add(ownerKindLabel);

            ownerGrid.Children.Add(ownerTextGrid);
            footerGrid.Children.Add(ownerGrid);

            // The column numbers passed here have to match footerGrid's auto columns 2 to 4;
            // column 1 is the spacer, and the owner block holds column 0.
            footerGrid.Children.Add(CreateIcon(2, nameof(ObroLixChatViewModel.IconFuncGroup)));
            footerGrid.Children.Add(CreateIcon(3, nameof(ObroLixChatViewModel.IconFuncGeoGeo)));
            footerGrid.Children.Add(CreateIcon(4, nameof(ObroLixChatViewModel.IconFuncKind)));

            detailsGrid.Children.Add(footerGrid);
            cardGrid.Children.Add(detailsGrid);
            cardBorder.Content = cardGrid;
            // The outer grid has zero padding, so the card's 1-unit margin alone sets the gap
            // between neighboring items.
            containerGrid.Children.Add(cardBorder);

            return containerGrid;
        }

        /// <summary>
        /// Static because it uses no instance state. It returns a 24 by 24 image placed in the
        /// given column, whose source binds to the property named by path against the inherited
        /// BindingContext. The caller still has to add the image to a grid.
        /// </summary>
        private static Image CreateIcon(int column, string path)
        {
            var icon = new Image
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 24.0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 24.0
            };
            Grid.SetColumn(icon, column);
            icon.SetBinding(Image.SourceProperty, new Binding(path));
            return icon;
        }

        /// <summary>
        /// Looks the key up first in root and then in Application.Current.Resources. If neither
        /// holds it, this throws KeyNotFoundException, which ends LoadDataTemplate for that item.
        /// The value is read once per call, so replacing a dictionary entry later doesn't reach
        /// controls that are already built.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (root.TryGetValue(key, out var value))
            {
                return value;
            }
            // The null check lets the lookup run when there is no current Application; in that
            // case only root is searched before the exception.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
