/*
 * Builds, in code, the visual tree of one search-result card and returns its root grid, which gets
 * its data through BindingContext. LoadDataTemplate wires two behaviors onto the root, then nests
 * a rounded white card split into three rows: a black header with owner avatar, name, date and a
 * "more" button; a cover image with a code badge laid over its bottom edge; and a black footer
 * with title, description, kind, hidden comment marker and distance. Property paths are resolved
 * against each item's view model. Converters and colours are fetched by key through
 * FindStaticResource while the tree is built, so a missing key stops the whole card.
 */
using System.Collections.Generic;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using RensaTix.Controls;
using Syncfusion.Maui.Buttons;
namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary : ResourceDictionary
{
	private sealed partial class PostingSearchCardTemplate
	{
		/// <summary>
		/// Each call creates a new element tree and a new NameScope, so the names registered below
		/// stay unique per card and no control is shared between cards; the returned object is the
		/// root Grid.
		/// </summary>
		internal object LoadDataTemplate()
		{
			Grid containerGrid = new Grid();
			// The NameScope is attached to the root so that the three names registered in this
			// method (containerGrid, coverImageControl, obrolixcode) can be looked up from any
			// element of this card.
			NameScope nameScope = new NameScope();
			NameScope.SetNameScope(containerGrid, nameScope);
			((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
			// StyleId is given the registered name only when nothing has set it yet, so an
			// existing StyleId is never overwritten.
			if (containerGrid.StyleId == null)
				containerGrid.StyleId = "containerGrid";
			containerGrid.Padding = new Thickness(0d);
			containerGrid.HorizontalOptions = LayoutOptions.Fill;
			containerGrid.VerticalOptions = LayoutOptions.Start;

			// Runs the view model's LoadedCommand when the grid raises its Loaded event; the event
			// name is matched as the string "Loaded".
			var loadedBehavior = new EventToCommandBehavior();
			// The behavior's BindingContext is bound to the grid's own BindingContext, because
			// behaviors do not take it on their own; without this the relative "LoadedCommand"
			// path below would have nothing to resolve against.
			loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("LoadedCommand"));
			loadedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Loaded");
			containerGrid.Behaviors.Add(loadedBehavior);

			// Tapping anywhere on the card calls the bound "Command" with "CommandParam", after
			// the same BindingContext forwarding as the Loaded behavior.
			var touchBehavior = new TouchBehavior();
			touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
			touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
			// Press feedback: a 250 ms CubicInOut animation that shrinks the card to 98% while
			// opacity stays at 1, so it scales without fading. No long-press command is bound
			// here, so the 1000 ms long-press duration has no bound command to run.
			touchBehavior.SetValue(TouchBehavior.DefaultAnimationDurationProperty, 250);
			touchBehavior.SetValue(TouchBehavior.DefaultAnimationEasingProperty, Easing.CubicInOut);
			touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
			touchBehavior.SetValue(TouchBehavior.PressedOpacityProperty, 1d);
			touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 0.98);
			// Children keep their own input, which lets the "more" button in the header get its
			// own taps instead of the whole card taking them.
			touchBehavior.SetValue(TouchBehavior.ShouldMakeChildrenInputTransparentProperty, false);
			containerGrid.Behaviors.Add(touchBehavior);

			// The visible card: a 1-unit dark gray outline with 6-unit rounded corners, inset by a
			// 1-unit margin so the stroke is not clipped at the container edge.
			var cardBorder = new Border();
			cardBorder.Margin = new Thickness(1d);
			cardBorder.Padding = new Thickness(0d);
			cardBorder.BackgroundColor = Colors.White;
			cardBorder.HorizontalOptions = LayoutOptions.Fill;
			cardBorder.Stroke = Brush.DarkGray;
			cardBorder.StrokeThickness = 1d;
			cardBorder.VerticalOptions = LayoutOptions.Fill;
			cardBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(6d) };

			var cardGrid = new Grid();
			cardGrid.BackgroundColor = Colors.Transparent;
			cardGrid.HorizontalOptions = LayoutOptions.Fill;
			// Rows are header (Auto), media (Star, takes the remaining height) and footer (Auto,
			// held at 80 units by its HeightRequest).
			cardGrid.RowDefinitions = new RowDefinitionCollection {
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Star },
				new RowDefinition { Height = GridLength.Auto }
			};
			cardGrid.RowSpacing = 0d;
			cardGrid.VerticalOptions = LayoutOptions.Fill;

			var headerGrid = new Grid();
			headerGrid.BackgroundColor = Colors.Black;

			// Star then Auto columns: the owner block takes the free width and the "more" button
			// keeps only its own 24-unit size at the right.
			var publisherGrid = new Grid();
			publisherGrid.Margin = new Thickness(4d, 2d, 4d, 2d);
			publisherGrid.ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Auto }
			};

			var ownerGrid = new Grid();
			ownerGrid.ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = GridLength.Star }
			};
			ownerGrid.ColumnSpacing = 8d;

			// A 28 by 28 white frame whose 32 corner radius is larger than half its side, which
			// rounds the avatar fully; AspectFill on the image crops the picture instead of
			// stretching it.
			var ownerImageBorder = new Border();
			ownerImageBorder.Margin = new Thickness(0d);
			ownerImageBorder.BackgroundColor = Colors.White;
			ownerImageBorder.HeightRequest = 28d;
			ownerImageBorder.HorizontalOptions = LayoutOptions.Center;
			ownerImageBorder.Stroke = Brush.White;
			ownerImageBorder.StrokeThickness = 1d;
			ownerImageBorder.VerticalOptions = LayoutOptions.Center;
			ownerImageBorder.WidthRequest = 28d;
			ownerImageBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) };

			var ownerImage = new Image();
			ownerImage.Aspect = Aspect.AspectFill;
			ownerImage.HorizontalOptions = LayoutOptions.Fill;
			ownerImage.SetBinding(Image.SourceProperty, new Binding("ObjetOwnerTImage"));
			ownerImage.VerticalOptions = LayoutOptions.Fill;
			ownerImageBorder.Content = ownerImage;
			ownerGrid.Children.Add(ownerImageBorder);

			// Owner name over date, two Auto rows in the column next to the avatar; the date is
			// the same "Date" value that the hidden footer label also binds.
			var ownerTextGrid = new Grid();
			Grid.SetColumn(ownerTextGrid, 1);
			ownerTextGrid.RowDefinitions = new RowDefinitionCollection {
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			};

			var ownerLabel = new Label();
			ownerLabel.FontAttributes = FontAttributes.Bold;
			ownerLabel.FontSize = 12d;
			ownerLabel.SetBinding(Label.TextProperty, new Binding("ObjetOwner"));
			ownerLabel.TextColor = Colors.White;
			ownerTextGrid.Children.Add(ownerLabel);

			var dateLabel = new Label();
			Grid.SetRow(dateLabel, 1);
			dateLabel.FontSize = 9d;
			dateLabel.SetBinding(Label.TextProperty, new Binding("Date"));
			dateLabel.TextColor = Colors.White;
			ownerTextGrid.Children.Add(dateLabel);
			ownerGrid.Children.Add(ownerTextGrid);
			publisherGrid.Children.Add(ownerGrid);

			// The "more" button calls the same "Command" as the card tap but passes
			// "MoreMneuCommandParam" instead of "CommandParam", so the command can tell the two
			// taps apart only by the parameter it gets.
			var moreButton = new SfButton();
			Grid.SetColumn(moreButton, 1);
			moreButton.Margin = new Thickness(2d, 2d, 8d, 2d);
			// Both the Syncfusion Background brush and the base BackgroundColor are set to white.
			moreButton.SetValue(SfButton.BackgroundProperty, Brush.White);
			moreButton.BackgroundColor = Colors.White;
			moreButton.SetBinding(Syncfusion.Maui.Core.ButtonBase.CommandProperty, new Binding("Command"));
			moreButton.SetBinding(Syncfusion.Maui.Core.ButtonBase.CommandParameterProperty, new Binding("MoreMneuCommandParam"));
			moreButton.SetValue(SfButton.CornerRadiusProperty, new CornerRadius(20d));
			moreButton.SetValue(Syncfusion.Maui.Core.ButtonBase.EnableRippleEffectProperty, true);
			moreButton.HeightRequest = 24d;
			moreButton.HorizontalOptions = LayoutOptions.Center;
			moreButton.SetValue(Syncfusion.Maui.Core.ButtonBase.ImageSizeProperty, 24d);
			moreButton.SetValue(Syncfusion.Maui.Core.ButtonBase.ImageSourceProperty, ImageSource.FromFile("more_24.png"));
			// Visibility comes from the IsObjectNotNullOrEmptyConverter resource applied to the
			// same value the button passes as parameter; the cast throws if the resource under
			// that key is not an IValueConverter.
			moreButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("MoreMneuCommandParam", converter: (IValueConverter)FindStaticResource("IsObjectNotNullOrEmptyConverter")));
			moreButton.SetValue(Syncfusion.Maui.Core.ButtonBase.ShowIconProperty, true);
			moreButton.SetValue(Syncfusion.Maui.Core.ButtonBase.StrokeProperty, Brush.LightGray);
			// Stroke thickness 0 means the light gray stroke set above is not drawn.
			moreButton.SetValue(SfButton.StrokeThicknessProperty, 0d);
			moreButton.SetValue(SfButton.TextColorProperty, Colors.Black);
			moreButton.VerticalOptions = LayoutOptions.Center;
			moreButton.WidthRequest = 24d;
			publisherGrid.Children.Add(moreButton);
			headerGrid.Children.Add(publisherGrid);
			cardGrid.Children.Add(headerGrid);

			var mediaGrid = new Grid();
			Grid.SetRow(mediaGrid, 1);
			mediaGrid.Margin = new Thickness(0d);
			mediaGrid.HorizontalOptions = LayoutOptions.Fill;
			mediaGrid.VerticalOptions = LayoutOptions.Fill;

			// The cover area hosts an AspectRatioBehavior from the app's own controls with a ratio
			// of 1; the Star row of the card grid gives it the space left by header and footer.
			var coverBorder = new Border();
			Grid.SetRow(coverBorder, 0);
			coverBorder.BackgroundColor = Colors.Transparent;
			coverBorder.HorizontalOptions = LayoutOptions.Fill;
			coverBorder.Stroke = Brush.Black;
			coverBorder.StrokeThickness = 0d;
			coverBorder.VerticalOptions = LayoutOptions.Fill;
			coverBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0d) };
			var aspectRatioBehavior = new AspectRatioBehavior();
			aspectRatioBehavior.SetValue(AspectRatioBehavior.RatioProperty, 1d);
			coverBorder.Behaviors.Add(aspectRatioBehavior);

			// Row 0 has zero height, row 1 takes the rest and row 2 is a fixed 38 units for the
			// code badge.
			var coverGrid = new Grid();
			coverGrid.RowDefinitions = new RowDefinitionCollection {
				new RowDefinition { Height = new GridLength(0d) },
				new RowDefinition { Height = GridLength.Star },
				new RowDefinition { Height = new GridLength(38d) }
			};
			coverGrid.RowSpacing = 0d;

			var coverImage = new Image();
			((INameScope)nameScope).RegisterName("coverImageControl", coverImage);
			if (coverImage.StyleId == null)
				coverImage.StyleId = "coverImageControl";
			// The image starts at row 1 and spans two rows, so it runs under the 38-unit badge
			// row. The badge, added after it, is drawn on top of the image's lower part rather
			// than below it.
			Grid.SetRowSpan(coverImage, 2);
			Grid.SetRow(coverImage, 1);
			coverImage.Aspect = Aspect.AspectFill;
			coverImage.HorizontalOptions = LayoutOptions.Fill;
			coverImage.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
			coverImage.VerticalOptions = LayoutOptions.Fill;
			coverImage.IsOpaque = true;
			coverGrid.Children.Add(coverImage);

			// The badge is centered horizontally, so its width follows its content, and it fills
			// the 38-unit row in height; its colour is the "SecondaryColor" resource.
			var codeBorder = new Border();
			Grid.SetRow(codeBorder, 2);
			codeBorder.Padding = new Thickness(8d, 0d, 8d, 0d);
			codeBorder.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("SecondaryColor"));
			codeBorder.HorizontalOptions = LayoutOptions.Center;
			codeBorder.Stroke = Brush.DarkGray;
			codeBorder.StrokeThickness = 0d;
			codeBorder.VerticalOptions = LayoutOptions.Fill;
			codeBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) };

			// objetCodeGrid sits in the Star column 0 and column 1 stays empty.
			var codeGrid = new Grid();
			codeGrid.Padding = new Thickness(4d, 0d, 4d, 0d);
			codeGrid.ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Auto }
			};
			codeGrid.VerticalOptions = LayoutOptions.Center;

			// Icon in column 0 and code number in column 1, both Auto, 4 units apart; this grid is
			// registered as "obrolixcode" so it can be found by name.
			var objetCodeGrid = new Grid();
			((INameScope)nameScope).RegisterName("obrolixcode", objetCodeGrid);
			if (objetCodeGrid.StyleId == null)
				objetCodeGrid.StyleId = "obrolixcode";
			objetCodeGrid.ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = GridLength.Auto }
			};
			objetCodeGrid.ColumnSpacing = 4d;
			objetCodeGrid.HorizontalOptions = LayoutOptions.Center;
			objetCodeGrid.VerticalOptions = LayoutOptions.Center;

			var codeIcon = new Image();
			codeIcon.HeightRequest = 22d;
			codeIcon.Source = ImageSource.FromFile("numbers_c_96.png");
			codeIcon.WidthRequest = 22d;
			objetCodeGrid.Children.Add(codeIcon);

			// The class-code box has no column set, so it shares column 0 with the icon. Because
			// IsVisible is false it is not laid out and adds nothing to that column's width;
			// showing it would overlap the icon.
			var classCodeBorder = new Border();
			classCodeBorder.BackgroundColor = Colors.Transparent;
			classCodeBorder.IsVisible = false;
			classCodeBorder.Stroke = Brush.Transparent;
			classCodeBorder.StrokeThickness = 1d;
			classCodeBorder.WidthRequest = 24d;
			classCodeBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) };

			var classCodeLabel = new Label();
			classCodeLabel.Margin = new Thickness(4d, 8d, 4d, 8d);
			classCodeLabel.FontAttributes = FontAttributes.Bold;
			classCodeLabel.FontFamily = "digital7";
			classCodeLabel.FontSize = 12d;
			classCodeLabel.HorizontalOptions = LayoutOptions.Center;
			classCodeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixClassCode"));
			classCodeLabel.TextColor = Colors.White;
			classCodeLabel.VerticalOptions = LayoutOptions.Center;
			classCodeBorder.Content = classCodeLabel;
			objetCodeGrid.Children.Add(classCodeBorder);

			// The code number uses the "digital7" font family at size 20, white on the badge
			// colour.
			var codeNumberBorder = new Border();
			Grid.SetColumn(codeNumberBorder, 1);
			codeNumberBorder.BackgroundColor = Colors.Transparent;
			codeNumberBorder.Stroke = Brush.Transparent;
			codeNumberBorder.StrokeThickness = 1d;
			codeNumberBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) };

			var codeLabel = new Label();
			codeLabel.Margin = new Thickness(8d, 4d, 8d, 4d);
			codeLabel.FontAttributes = FontAttributes.Bold;
			codeLabel.FontFamily = "digital7";
			codeLabel.FontSize = 20d;
			codeLabel.HorizontalOptions = LayoutOptions.Center;
			// The code text goes through the "obrolixcodevalueconverter" resource. A missing key
			// throws when the card is built.
			codeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixCode", converter: (IValueConverter)FindStaticResource("obrolixcodevalueconverter")));
			codeLabel.TextColor = Colors.White;
			codeLabel.VerticalOptions = LayoutOptions.Center;
			codeNumberBorder.Content = codeLabel;
			objetCodeGrid.Children.Add(codeNumberBorder);
			codeGrid.Children.Add(objetCodeGrid);
			codeBorder.Content = codeGrid;
			coverGrid.Children.Add(codeBorder);
			coverBorder.Content = coverGrid;
			mediaGrid.Children.Add(coverBorder);
			cardGrid.Children.Add(mediaGrid);

			// The footer is fixed at 80 units. Rows are Auto, a default RowDefinition (Star) and
			// Auto, so the text takes what the info row at the bottom leaves over.
			var footerGrid = new Grid();
			Grid.SetRow(footerGrid, 2);
			footerGrid.Margin = new Thickness(0d);
			footerGrid.HeightRequest = 80d;
			footerGrid.HorizontalOptions = LayoutOptions.Fill;
			footerGrid.VerticalOptions = LayoutOptions.Fill;
			footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			footerGrid.RowDefinitions.Add(new RowDefinition());
			footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// A black grid spanning all three rows paints the footer background behind the text
			// and info rows.
			var footerBackground = new Grid();
			Grid.SetRowSpan(footerBackground, 3);
			footerBackground.BackgroundColor = Colors.Black;
			footerGrid.Children.Add(footerBackground);

			var textGrid = new Grid();
			Grid.SetRow(textGrid, 1);
			textGrid.Margin = new Thickness(8d, 0d, 8d, 0d);
			// Four Auto rows; nothing is placed in row 0, so it takes no height, title and
			// description sit in rows 1 and 2, and the hidden date in row 3.
			textGrid.RowDefinitions = new RowDefinitionCollection {
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			};

			// Title and description are one line each, cut with an ellipsis at the end; the text
			// goes through a single bound Span so it carries the span's font size and colour.
			var titleLabel = new Label();
			Grid.SetRow(titleLabel, 1);
			titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
			titleLabel.MaxLines = 1;
			var titleSpan = new Span();
			titleSpan.FontAttributes = FontAttributes.Bold;
			titleSpan.FontSize = 14d;
			titleSpan.SetBinding(Span.TextProperty, new Binding("TitleText"));
			titleSpan.TextColor = Colors.White;
			var titleText = new FormattedString();
			titleText.Spans.Add(titleSpan);
			titleLabel.FormattedText = titleText;
			textGrid.Children.Add(titleLabel);

			var descriptionLabel = new Label();
			Grid.SetRow(descriptionLabel, 2);
			descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
			descriptionLabel.MaxLines = 1;
			var descriptionSpan = new Span();
			descriptionSpan.FontSize = 11d;
			descriptionSpan.SetBinding(Span.TextProperty, new Binding("DescriptionText"));
			descriptionSpan.TextColor = Colors.White;
			var descriptionText = new FormattedString();
			descriptionText.Spans.Add(descriptionSpan);
			descriptionLabel.FormattedText = descriptionText;
			textGrid.Children.Add(descriptionLabel);

			var postDateGrid = new Grid();
			Grid.SetRow(postDateGrid, 3);
			postDateGrid.ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Auto }
			};
			// The post-date row is hidden, so row 3 of the text grid takes no height.
			postDateGrid.IsVisible = false;

			var postDateLabel = new Label();
			postDateLabel.HorizontalOptions = LayoutOptions.Start;
			postDateLabel.LineBreakMode = LineBreakMode.CharacterWrap;
			var postDateSpan = new Span();
			postDateSpan.FontAttributes = FontAttributes.None;
			postDateSpan.FontSize = 10d;
			postDateSpan.SetBinding(Span.TextProperty, new Binding("Date"));
			postDateSpan.TextColor = Colors.White;
			var postDateText = new FormattedString();
			postDateText.Spans.Add(postDateSpan);
			postDateLabel.FormattedText = postDateText;
			postDateGrid.Children.Add(postDateLabel);
			textGrid.Children.Add(postDateGrid);
			footerGrid.Children.Add(textGrid);

			// Five columns: kind chip (Auto), hidden comment marker (Star), an empty Auto column,
			// distance (Auto) and another empty Auto column. The Star column pushes the distance
			// to the right edge.
			var infoGrid = new Grid();
			Grid.SetRow(infoGrid, 2);
			infoGrid.Margin = new Thickness(4d, 2d, 4d, 4d);
			infoGrid.ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = GridLength.Auto }
			};
			infoGrid.ColumnSpacing = 8d;

			// A white-outlined chip with rounded ends showing the bound kind icon at 18 by 18 and
			// the kind text.
			var kindBorder = new Border();
			kindBorder.Margin = new Thickness(1d);
			kindBorder.Padding = new Thickness(8d, 4d, 8d, 4d);
			kindBorder.BackgroundColor = Colors.Transparent;
			kindBorder.HorizontalOptions = LayoutOptions.Fill;
			kindBorder.Stroke = Brush.White;
			kindBorder.StrokeThickness = 1d;
			kindBorder.VerticalOptions = LayoutOptions.Fill;
			kindBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32d) };

			var kindGrid = new Grid();
			kindGrid.ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = GridLength.Auto }
			};
			kindGrid.ColumnSpacing = 4d;

			var kindIcon = new Image();
			kindIcon.HeightRequest = 18d;
			kindIcon.SetBinding(Image.SourceProperty, new Binding("ObjectKindIcon"));
			kindIcon.WidthRequest = 18d;
			kindGrid.Children.Add(kindIcon);

			var kindLabel = new Label();
			Grid.SetColumn(kindLabel, 1);
			kindLabel.FontAttributes = FontAttributes.Bold;
			kindLabel.FontSize = 12d;
			kindLabel.HorizontalOptions = LayoutOptions.Center;
			kindLabel.SetBinding(Label.TextProperty, new Binding("ObjectKindText"));
			kindLabel.TextColor = Colors.White;
			kindLabel.VerticalOptions = LayoutOptions.Center;
			kindGrid.Children.Add(kindLabel);
			kindBorder.Content = kindGrid;
			infoGrid.Children.Add(kindBorder);

			// The comment marker is hidden; its background is the "IntensiveColor" resource, which
			// is still looked up while the card is built, so that key must exist even though the
			// marker is never shown.
			var commentBorder = new Border();
			Grid.SetColumn(commentBorder, 1);
			commentBorder.Margin = new Thickness(0d);
			commentBorder.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("IntensiveColor"));
			commentBorder.HeightRequest = 24d;
			commentBorder.HorizontalOptions = LayoutOptions.Fill;
			commentBorder.IsVisible = false;
			commentBorder.Stroke = Brush.DarkGray;
			commentBorder.StrokeThickness = 0d;
			commentBorder.VerticalOptions = LayoutOptions.Fill;
			commentBorder.WidthRequest = 24d;
			commentBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) };

			var commentIcon = new Image();
			commentIcon.Aspect = Aspect.AspectFit;
			commentIcon.HeightRequest = 16d;
			commentIcon.HorizontalOptions = LayoutOptions.Center;
			commentIcon.Source = ImageSource.FromFile("comment_w_64.png");
			commentIcon.VerticalOptions = LayoutOptions.Center;
			commentIcon.WidthRequest = 24d;
			commentBorder.Content = commentIcon;
			infoGrid.Children.Add(commentBorder);

			// A fixed map icon next to the bound "Distance" text, placed in column 3.
			var distanceGrid = new Grid();
			Grid.SetColumn(distanceGrid, 3);
			distanceGrid.ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = GridLength.Auto }
			};
			distanceGrid.ColumnSpacing = 4d;

			var distanceIcon = new Image();
			distanceIcon.HeightRequest = 16d;
			distanceIcon.Source = ImageSource.FromFile("map_c_94.png");
			distanceIcon.WidthRequest = 16d;
			distanceGrid.Children.Add(distanceIcon);

			var distanceLabel = new Label();
			Grid.SetColumn(distanceLabel, 1);
			distanceLabel.FontAttributes = FontAttributes.Bold;
			distanceLabel.FontSize = 10d;
			distanceLabel.HorizontalOptions = LayoutOptions.Center;
			distanceLabel.SetBinding(Label.TextProperty, new Binding("Distance"));
			distanceLabel.TextColor = Colors.White;
			distanceLabel.VerticalOptions = LayoutOptions.Center;
			distanceGrid.Children.Add(distanceLabel);
			infoGrid.Children.Add(distanceGrid);
			footerGrid.Children.Add(infoGrid);
			cardGrid.Children.Add(footerGrid);
			cardBorder.Content = cardGrid;
			containerGrid.Children.Add(cardBorder);
			// The root grid is returned typed as object; its BindingContext, inherited by all
			// bindings without an explicit source, is set by whoever uses the returned view.
			return containerGrid;
		}

		/// <summary>
		/// Resolves a resource key while the card is being built: the first match wins, and lookup
		/// order matters when several scopes define the same key.
		/// </summary>
		private object FindStaticResource(string key)
		{
			// Each entry of parentValues is checked in order; an element is searched through its
			// Resources, a dictionary directly, and any other entry is skipped.
			foreach (var parent in parentValues)
			{
				if (parent is VisualElement element && element.Resources.TryGetValue(key, out var elementValue))
					return elementValue;
				if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
					return dictionaryValue;
			}
			// After the parents, root is checked, but only when it is a ResourceDictionary.
			if (root is ResourceDictionary rootDictionary && rootDictionary.TryGetValue(key, out var rootValue))
				return rootValue;
			// Application-level resources are the last place searched, and they are skipped when
			// no Application exists, for example when the card is built with no running app.
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
				return applicationValue;
			// With no match the exception ends LoadDataTemplate, so the card is not created; all
			// four keys used above must be defined in one of these scopes.
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
