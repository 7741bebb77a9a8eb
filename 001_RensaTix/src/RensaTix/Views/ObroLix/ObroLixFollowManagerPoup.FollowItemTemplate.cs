/*
 * Builds, in code, the visual tree for one row of the popup's follow list. Each row is a
 * touch-animated card with a cover image on the left and title, description, date, owner and
 * access badges on the right, plus a check badge overlaid in the top-right corner while the row is
 * selected. Every binding is typed against ObroLixViewModel, so the row's BindingContext must be
 * that type for any value to appear. The touch behavior sits on an inner grid and the check badge
 * is a sibling drawn above it, so only the card animates when pressed.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixFollowManagerPoup : CommunityToolkit.Maui.Views.Popup<bool>
{
	private sealed partial class FollowItemTemplate
	{
		/// <summary>
		/// Each call creates a fresh, independent tree with its own name scope, so no control or
		/// registered name is shared between rows.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var containerGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
			};
			// A per-row NameScope lets every instance register the same names without colliding
			// with other rows.
			var nameScope = new NameScope();
			NameScope.SetNameScope(containerGrid, nameScope);
			((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
			// The grid was just created, so its StyleId is still unset and the null-coalescing
			// assignment always applies.
			containerGrid.StyleId ??= "containerGrid";

			// A press animates over 250 ms to 98% scale and 90% opacity, and a long press fires
			// after 1000 ms held; children stay hit-testable.
			var touchBehavior = new TouchBehavior
			{
				DefaultAnimationDuration = 250,
				DefaultAnimationEasing = Easing.CubicInOut,
				LongPressDuration = 1000,
				PressedOpacity = 0.9,
				PressedScale = 0.98,
				ShouldMakeChildrenInputTransparent = false,
			};
			// Behaviors do not inherit the BindingContext of the element they are attached to.
			// This binding copies it from the root grid so that the typed bindings below resolve
			// against the row's ObroLixViewModel.
			touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
			touchBehavior.SetBinding(TouchBehavior.CommandProperty, static (ObroLixViewModel item) => item.Command);
			touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, static (ObroLixViewModel item) => item.CommandParam);
			// Tap and long press invoke the same Command and differ only in their parameter, so
			// the command has to tell the two gestures apart from CommandParam versus
			// LongPressCommandParam.
			touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, static (ObroLixViewModel item) => item.Command);
			touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, static (ObroLixViewModel item) => item.LongPressCommandParam);

			var touchGrid = new Grid();
			// The behavior is attached to this inner grid rather than the root, so the press
			// animation scales the card but not the selection badge added to the root later.
			touchGrid.Behaviors.Add(touchBehavior);

			// StrokeThickness 0 means the dark gray stroke is not drawn, and the 2-unit margin
			// leaves a gap between neighbouring cards.
			var itemBorder = new Border
			{
				BackgroundColor = Colors.White,
				HorizontalOptions = LayoutOptions.Fill,
				Stroke = Brush.DarkGray,
				StrokeThickness = 0,
				VerticalOptions = LayoutOptions.Fill,
				Margin = new Thickness(2),
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) },
			};

			// An Auto column for the cover and a Star column that gives all remaining width to the
			// text and badges.
			var itemContainerGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)),
				RowSpacing = 0,
			};

			// With the fixed 120×120 request plus a 4-unit margin on each side, the Auto cover
			// column resolves to 128 units wide.
			var coverWrapperBorder = new Border
			{
				Margin = new Thickness(4),
				BackgroundColor = Colors.White,
				HorizontalOptions = LayoutOptions.Fill,
				Stroke = new SolidColorBrush(Color.FromArgb("#B0BEC5")),
				StrokeThickness = 1,
				VerticalOptions = LayoutOptions.Fill,
				HeightRequest = 120,
				WidthRequest = 120,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
			};

			// AspectFill crops the cover to fill the square frame instead of letterboxing it.
			var coverImageControl = new Image
			{
				Margin = new Thickness(0),
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
			};
			((INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
			coverImageControl.StyleId ??= "coverImageControl";
			coverImageControl.SetBinding(Image.SourceProperty, static (ObroLixViewModel item) => item.CoverImage);
			coverWrapperBorder.Content = coverImageControl;
			itemContainerGrid.Children.Add(coverWrapperBorder);

			// The Star row takes whatever height the text needs, and the Auto row keeps the badge
			// strip pinned to the bottom of the card.
			var rightContainerGrid = new Grid
			{
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)),
				Margin = new Thickness(4),
			};
			Grid.SetColumn(rightContainerGrid, 1);

			var textContentGrid = new Grid
			{
				Margin = new Thickness(12, 2, 12, 8),
				RowSpacing = 8,
				RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto)),
			};

			// Although it is added first, the date is placed in row 2, so it shows under the title
			// (row 0) and description (row 1); the on-screen order follows the row numbers, not
			// the order in Children.
			var dateTextLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 11,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				TextColor = Color.FromArgb("#263238"),
				VerticalOptions = LayoutOptions.Start,
				FontFamily = "PretendardLight",
			};
			Grid.SetRow(dateTextLabel, 2);
			dateTextLabel.SetBinding(Label.TextProperty, static (ObroLixViewModel item) => item.Date);
			textContentGrid.Children.Add(dateTextLabel);

			// Each text label is limited to one line with tail truncation, so long values end in
			// an ellipsis instead of growing the row.
			var objetTitleLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 14,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Start,
			};
			Grid.SetRow(objetTitleLabel, 0);
			objetTitleLabel.SetBinding(Label.TextProperty, static (ObroLixViewModel item) => item.TitleText);
			textContentGrid.Children.Add(objetTitleLabel);

			var objetDescriptionLabel = new Label
			{
				FontSize = 12,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1,
				TextColor = Color.FromArgb("#263238"),
				VerticalOptions = LayoutOptions.Start,
				FontFamily = "PretendardLight",
			};
			Grid.SetRow(objetDescriptionLabel, 1);
			objetDescriptionLabel.SetBinding(Label.TextProperty, static (ObroLixViewModel item) => item.DescriptionText);
			textContentGrid.Children.Add(objetDescriptionLabel);
			rightContainerGrid.Children.Add(textContentGrid);

			// The Star column soaks up the free width, which pushes the access badge in column 2
			// to the right end while the owner badge stays at the left in column 0.
			var bottomInfoGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto)),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Margin = new Thickness(4),
			};
			Grid.SetRow(bottomInfoGrid, 1);

			// No column is set, so this owner pill lands in column 0 of the badge strip.
			var ownerWrapperBorder = new Border
			{
				BackgroundColor = Colors.White,
				HorizontalOptions = LayoutOptions.Fill,
				Stroke = Brush.LightGray,
				StrokeThickness = 1,
				VerticalOptions = LayoutOptions.Fill,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(28) },
			};

			var ownerContainerGrid = new Grid
			{
				Margin = new Thickness(0, 0, 8, 0),
				ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto)),
			};

			// The 22×22 owner picture sits centred inside a rounded black outline.
			var ownerImageBorder = new Border
			{
				BackgroundColor = Colors.White,
				HorizontalOptions = LayoutOptions.Center,
				Stroke = Brush.Black,
				StrokeThickness = 1,
				VerticalOptions = LayoutOptions.Center,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
			};

			var ownerImage = new Image
			{
				Aspect = Aspect.AspectFill,
				HeightRequest = 22,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				WidthRequest = 22,
			};
			ownerImage.SetBinding(Image.SourceProperty, static (ObroLixViewModel item) => item.ObjetOwnerTImage);
			ownerImageBorder.Content = ownerImage;
			ownerContainerGrid.Children.Add(ownerImageBorder);

			// Placed in column 1, beside the owner picture, with its text supplied through a
			// single bold span.
			var ownerLabel = new Label
			{
				Margin = new Thickness(8, 0, 8, 0),
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.CharacterWrap,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};
			Grid.SetColumn(ownerLabel, 1);
			var ownerTextSpan = new Span
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 12,
				TextColor = Colors.Black,
			};
			// The span's text is bound to ObjetOwner, so the label shows nothing until the row's
			// view model is set.
			ownerTextSpan.SetBinding(Span.TextProperty, static (ObroLixViewModel item) => item.ObjetOwner);
			var ownerFormattedString = new FormattedString();
			ownerFormattedString.Spans.Add(ownerTextSpan);
			ownerLabel.FormattedText = ownerFormattedString;
			ownerContainerGrid.Children.Add(ownerLabel);
			ownerWrapperBorder.Content = ownerContainerGrid;
			bottomInfoGrid.Children.Add(ownerWrapperBorder);

			// A fixed height of 28 and a 14-unit right margin keep the access badge compact and
			// away from the card's right edge.
			var accessControlWrapperBorder = new Border
			{
				Margin = new Thickness(0, 0, 14, 0),
				BackgroundColor = Colors.White,
				HeightRequest = 28,
				HorizontalOptions = LayoutOptions.Start,
				Stroke = Brush.LightGray,
				StrokeThickness = 1,
				VerticalOptions = LayoutOptions.Center,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
			};
			Grid.SetColumn(accessControlWrapperBorder, 2);

			var accessControlLabel = new Label
			{
				Margin = new Thickness(18, 2, 18, 2),
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.CharacterWrap,
				VerticalOptions = LayoutOptions.Center,
			};
			var accessControlTextSpan = new Span
			{
				FontAttributes = FontAttributes.None,
				FontSize = 11,
				TextColor = Colors.Black,
			};
			// As with the owner pill, the text comes from one span bound to AccessControlText.
			accessControlTextSpan.SetBinding(Span.TextProperty, static (ObroLixViewModel item) => item.AccessControlText);
			var accessControlFormattedString = new FormattedString();
			accessControlFormattedString.Spans.Add(accessControlTextSpan);
			accessControlLabel.FormattedText = accessControlFormattedString;
			accessControlWrapperBorder.Content = accessControlLabel;
			bottomInfoGrid.Children.Add(accessControlWrapperBorder);

			rightContainerGrid.Children.Add(bottomInfoGrid);
			itemContainerGrid.Children.Add(rightContainerGrid);
			itemBorder.Content = itemContainerGrid;
			touchGrid.Children.Add(itemBorder);
			containerGrid.Children.Add(touchGrid);

			// The badge is added to the root after the touch grid and shares its single cell, so
			// it draws on top; End/Start alignment with a 12-unit margin places it in the
			// top-right corner. InputTransparent lets taps on it fall through to the card.
			var isSelectedIndicator = new Border
			{
				HorizontalOptions = LayoutOptions.End,
				InputTransparent = true,
				Background = Brush.Black,
				Stroke = Brush.Black,
				StrokeThickness = 0,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = 24,
				HeightRequest = 24,
				Margin = new Thickness(12),
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
			};
			// Visibility follows IsSelected, so the badge shows only while that value is true.
			isSelectedIndicator.SetBinding(VisualElement.IsVisibleProperty, static (ObroLixViewModel item) => item.IsSelected);

			// The check icon is a fixed file image rather than a bound one; its 4-unit margin
			// leaves a 16×16 icon inside the 24×24 circle.
			var isSelectedIndicatorImage = new Image
			{
				Source = ImageSource.FromFile("check_cw_100.png"),
				Margin = new Thickness(4),
			};
			var isSelectedIndicatorGrid = new Grid();
			isSelectedIndicatorGrid.Children.Add(isSelectedIndicatorImage);
			isSelectedIndicator.Content = isSelectedIndicatorGrid;
			containerGrid.Children.Add(isSelectedIndicator);

			// The root grid is returned as the row's content, with its name scope attached.
			return containerGrid;
		}
	}
}
