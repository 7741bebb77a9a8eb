/*
 * Builds, in code, the element tree for one card of a data template and returns its root grid. The
 * card has a header with user picture, name, time stamp and menu button, a cover image with an
 * optional code strip and mode badge, and a footer with title, abstract and three counters; a
 * selection overlay sits on top. LoadDataTemplate creates each element, binds it to properties of
 * the item's binding context and assembles the tree bottom-up. Resource keys go through
 * FindResource, which searches parentValues, then root, then the application resources, and throws
 * if no source has the key. Named elements are registered in a NameScope attached to the root
 * grid.
 */
using System.Collections.Generic;
using RensaTix.Controls;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views {
	public partial class SelviMexDictionary : ResourceDictionary {
		private sealed partial class HorModeCoverTemplate {
			internal object LoadDataTemplate() {
				// One color shared by the time stamp, abstract and all three counter labels, so
				// changing it here recolors all of them together.
				var secondaryTextColor = new Color(0.14901961f, 0.19607843f, 0.21960784f, 1f);

				// Only the width is fixed at 190; the height comes from the content stacked
				// inside.
				var containerGrid = new Grid {
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					WidthRequest = 190
				};
				// A fresh NameScope is made on each call and attached to this call's root, so the
				// names registered below are scoped to one card and several cards built from the
				// template can reuse the same names.
				var nameScope = new NameScope();
				NameScope.SetNameScope(containerGrid, nameScope);
				((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
				// StyleId is filled with the registered name only when nothing has set it yet.
				if (containerGrid.StyleId == null)
					containerGrid.StyleId = "containerGrid";

				var cardContainer = new Grid();

				// When cardContainer raises Loaded, this behavior runs the LoadedCommand of the
				// item.
				var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
				// The behavior's BindingContext is bound to the root grid's BindingContext so its
				// Command binding below resolves against the same item as the rest of the card.
				loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "LoadedCommand");
				cardContainer.Behaviors.Add(loadedBehavior);

				// On press the card fades to 0.9 opacity and shrinks to 0.98 scale over 250 ms;
				// holding for 1000 ms counts as a long press.
				var cardTouchBehavior = new TouchBehavior {
					DefaultAnimationDuration = 250,
					DefaultAnimationEasing = Easing.CubicInOut,
					LongPressDuration = 1000,
					PressedOpacity = 0.9,
					PressedScale = 0.98,
					ShouldMakeChildrenInputTransparent = false
				};
				// Same context binding as the Loaded behavior, needed for the command bindings
				// that follow.
				cardTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				cardTouchBehavior.SetBinding(TouchBehavior.CommandProperty, "Command");
				cardTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, "CommandParam");
				// Long press runs the same Command as a tap; only the parameter differs
				// (LongPressCommandParam instead of CommandParam), so the command receives that
				// parameter to tell the two gestures apart.
				cardTouchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, "Command");
				cardTouchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, "LongPressCommandParam");
				cardContainer.Behaviors.Add(cardTouchBehavior);

				// StrokeThickness 0 means the DarkGray stroke is not drawn. The corner radius
				// resource is unboxed as double, so the resource must hold a double or the cast
				// throws.
				var card = new Border {
					BackgroundColor = Colors.White,
					HorizontalOptions = LayoutOptions.Fill,
					Stroke = Brush.DarkGray,
					StrokeThickness = 0,
					VerticalOptions = LayoutOptions.Start,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius((double)FindResource("SelviMexCornerRadius")) }
				};

				// Rows: header sized to content, cover taking the remaining height, footer sized
				// to content.
				var cardGrid = new Grid {
					RowDefinitions = {
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Star),
						new RowDefinition(GridLength.Auto)
					},
					RowSpacing = 0
				};

				// Header: author picture, name, time stamp and menu button
				var headerGrid = new Grid {
					ColumnDefinitions = {
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto)
					}
				};

				var userGrid = new Grid {
					Margin = new Thickness(4, 8, 4, 0),
					ColumnDefinitions = {
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Star)
					},
					ColumnSpacing = 4
				};
				// Column 0 is Star, so the user block takes all width the menu button leaves.
				Grid.SetColumn(userGrid, 0);

				var userImage = new Image {
					Aspect = Aspect.AspectFill,
					BackgroundColor = Colors.White,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					IsOpaque = true
				};
				userImage.SetBinding(Image.SourceProperty, "UserTImage");

				// A 32x32 border with corner radius 32 clips the picture to a circle.
				// InputTransparent lets touches on the picture reach the card's touch behavior.
				var userImageBorder = new Border {
					HeightRequest = 32,
					HorizontalOptions = LayoutOptions.Fill,
					InputTransparent = true,
					Stroke = Brush.Black,
					StrokeThickness = 2,
					VerticalOptions = LayoutOptions.Fill,
					WidthRequest = 32,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(32) },
					Content = userImage
				};
				userGrid.Children.Add(userImageBorder);

				var userTextGrid = new Grid {
					RowDefinitions = {
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto)
					},
					RowSpacing = 1,
					VerticalOptions = LayoutOptions.Center
				};
				// Column 1 is Star, so name and time stamp get the width left after the 32-pixel
				// picture and 4 of spacing.
				Grid.SetColumn(userTextGrid, 1);

				var userLabel = new Label {
					FontSize = 14,
					HorizontalOptions = LayoutOptions.Fill,
					TextColor = Colors.Black,
					VerticalOptions = LayoutOptions.Center
				};
				userLabel.SetBinding(Label.TextProperty, "User");
				userTextGrid.Children.Add(userLabel);

				var timeStampLabel = new Label {
					FontSize = 9,
					HorizontalOptions = LayoutOptions.Fill,
					TextColor = secondaryTextColor,
					VerticalOptions = LayoutOptions.Center
				};
				// Row 1 puts the time stamp under the name, 1 unit apart per RowSpacing.
				Grid.SetRow(timeStampLabel, 1);
				timeStampLabel.SetBinding(Label.TextProperty, "TimeStamp");
				userTextGrid.Children.Add(timeStampLabel);

				userGrid.Children.Add(userTextGrid);
				headerGrid.Children.Add(userGrid);

				var menuBorder = new Border {
					Margin = new Thickness(8),
					BackgroundColor = Colors.White,
					HorizontalOptions = LayoutOptions.Fill,
					StrokeThickness = 0,
					VerticalOptions = LayoutOptions.Fill,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
				};
				Grid.SetColumn(menuBorder, 1);
				// The menu button shows only when the IsObjectNotNullOrEmptyConverter resource
				// turns the bound MenuCommand into true.
				menuBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("MenuCommand", converter: (IValueConverter)FindResource("IsObjectNotNullOrEmptyConverter")));

				// A separate touch behavior for the menu with a stronger fade (0.4 opacity) and no
				// long press settings.
				var menuTouchBehavior = new TouchBehavior {
					DefaultAnimationDuration = 250,
					DefaultAnimationEasing = Easing.CubicInOut,
					PressedOpacity = 0.4,
					PressedScale = 0.98,
					ShouldMakeChildrenInputTransparent = false
				};
				// Bound to the root's BindingContext like the card behaviors, so MenuCommand and
				// its parameter come from the item.
				menuTouchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				menuTouchBehavior.SetBinding(TouchBehavior.CommandProperty, "MenuCommand");
				menuTouchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, "MoreMneuCommandParam");
				menuBorder.Behaviors.Add(menuTouchBehavior);

				// The 22x22 icon plus 8 of image margin and 8 of border margin makes the menu
				// button about 54 units wide.
				menuBorder.Content = new Image {
					Margin = new Thickness(8),
					Aspect = Aspect.AspectFit,
					HeightRequest = 22,
					HorizontalOptions = LayoutOptions.End,
					Source = ImageSource.FromFile("more_24.png"),
					VerticalOptions = LayoutOptions.Start,
					WidthRequest = 22,
					IsOpaque = true
				};
				headerGrid.Children.Add(menuBorder);
				cardGrid.Children.Add(headerGrid);

				// Cover with object code and book mode badge
				var coverRowGrid = new Grid();
				Grid.SetRow(coverRowGrid, 1);

				// Stroke color is set from literal RGBA components; corner radius 12 is fixed here
				// rather than taken from the SelviMexCornerRadius resource.
				var coverBorder = new Border {
					Margin = new Thickness(0),
					BackgroundColor = Colors.White,
					HorizontalOptions = LayoutOptions.Fill,
					Stroke = new SolidColorBrush(new Color(0.6901961f, 0.74509805f, 0.77254903f, 1f)),
					StrokeThickness = 1,
					VerticalOptions = LayoutOptions.Fill,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
				};
				var aspectRatioBehavior = new AspectRatioBehavior();
				// RatioProperty is given the double 1 through SetValue on the AspectRatioBehavior
				// attached to the cover border.
				aspectRatioBehavior.SetValue(AspectRatioBehavior.RatioProperty, 1d);
				coverBorder.Behaviors.Add(aspectRatioBehavior);

				var coverGrid = new Grid();

				var coverImageControl = new Image {
					Margin = new Thickness(0),
					Aspect = Aspect.AspectFill,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					IsOpaque = true
				};
				((INameScope)nameScope).RegisterName("coverImageControl", coverImageControl);
				// Same StyleId rule as for containerGrid.
				if (coverImageControl.StyleId == null)
					coverImageControl.StyleId = "coverImageControl";
				coverImageControl.SetBinding(Image.SourceProperty, "CoverImage");
				coverGrid.Children.Add(coverImageControl);

				// This strip sits at the bottom of the cover (VerticalOptions End), drawn over the
				// image. It is hidden when ObroLixCode is null or empty.
				var obrolixcode = new Grid {
					Margin = new Thickness(0),
					ColumnDefinitions = {
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Star)
					},
					ColumnSpacing = 4,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End
				};
				((INameScope)nameScope).RegisterName("obrolixcode", obrolixcode);
				if (obrolixcode.StyleId == null)
					obrolixcode.StyleId = "obrolixcode";
				// Uses IsNotNullOrEmptyConverter, a different resource key from the one used for
				// the menu button.
				obrolixcode.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObroLixCode", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));

				var classCodeLabel = new Label {
					Margin = new Thickness(4, 8, 4, 8),
					FontAttributes = FontAttributes.Bold,
					FontFamily = "digital7",
					FontSize = 16,
					HorizontalOptions = LayoutOptions.Center,
					TextColor = Colors.White,
					VerticalOptions = LayoutOptions.Center
				};
				classCodeLabel.SetBinding(Label.TextProperty, "ObroLixClassCode");

				// Hidden with no binding, so column 0, being Auto, takes no width and the black
				// code bar fills the strip.
				var classCodeBorder = new Border {
					BackgroundColor = Colors.Black,
					IsVisible = false,
					Stroke = Brush.WhiteSmoke,
					StrokeThickness = 1,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) },
					Content = classCodeLabel
				};
				obrolixcode.Children.Add(classCodeBorder);

				// Zero stroke and zero radius give a plain black bar in column 1.
				var codeBorder = new Border {
					BackgroundColor = Colors.Black,
					Stroke = Brush.WhiteSmoke,
					StrokeThickness = 0,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) }
				};
				Grid.SetColumn(codeBorder, 1);

				// Centered in the bar: the 22x22 icon in the Auto column, then the code text 8
				// units to its right.
				var codeGrid = new Grid {
					Margin = new Thickness(18, 4, 18, 4),
					ColumnDefinitions = {
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Star)
					},
					ColumnSpacing = 8,
					HorizontalOptions = LayoutOptions.Center
				};
				codeGrid.Children.Add(new Image {
					HeightRequest = 22,
					Source = ImageSource.FromFile("numbers_c_96.png"),
					WidthRequest = 22
				});

				var codeLabel = new Label {
					FontAttributes = FontAttributes.Bold,
					FontFamily = "digital7",
					FontSize = 20,
					HorizontalOptions = LayoutOptions.Start,
					TextColor = Colors.White,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(codeLabel, 1);
				// The code text goes through the obrolixcodevalueconverter resource instead of
				// being shown raw.
				codeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixCode", converter: (IValueConverter)FindResource("obrolixcodevalueconverter")));
				codeGrid.Children.Add(codeLabel);

				codeBorder.Content = codeGrid;
				obrolixcode.Children.Add(codeBorder);
				coverGrid.Children.Add(obrolixcode);
				coverBorder.Content = coverGrid;
				// The code strip is inside coverBorder, so its corner radius of 12 applies to the
				// strip too.
				coverRowGrid.Children.Add(coverBorder);

				// Added to coverRowGrid after coverBorder, so the badge is drawn over the cover at
				// its top-left corner, 10 units in.
				var bookModeBorder = new Border {
					Margin = new Thickness(10),
					BackgroundColor = Colors.Red,
					HorizontalOptions = LayoutOptions.Start,
					Stroke = Brush.Red,
					StrokeThickness = 1,
					VerticalOptions = LayoutOptions.Start,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) }
				};
				// The badge shows only when BookMode passes IsNotNullOrEmptyConverter; its text is
				// the same BookMode value.
				bookModeBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("BookMode", converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter")));

				var bookModeLabel = new Label {
					Margin = new Thickness(8, 2, 8, 2),
					FontAttributes = FontAttributes.Bold,
					FontSize = 12,
					TextColor = Colors.White
				};
				bookModeLabel.SetBinding(Label.TextProperty, "BookMode");
				bookModeBorder.Content = bookModeLabel;
				coverRowGrid.Children.Add(bookModeBorder);
				cardGrid.Children.Add(coverRowGrid);

				// Title, abstract and counters
				var footerGrid = new Grid { VerticalOptions = LayoutOptions.Fill };
				Grid.SetRow(footerGrid, 2);

				// The text area is fixed at 80 high. Rows Auto, Auto and Star make the counters
				// row take whatever title and abstract leave, and its End alignment pins it to the
				// bottom.
				var textGrid = new Grid {
					Margin = new Thickness(12, 2, 12, 8),
					HeightRequest = 80,
					RowSpacing = 1
				};
				textGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
				textGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
				textGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

				// Titles longer than two lines are cut with a trailing ellipsis; the abstract
				// below follows the same rule.
				var titleLabel = new Label {
					FontAttributes = FontAttributes.Bold,
					FontSize = 12,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Start,
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 2,
					TextColor = Colors.Black,
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetRow(titleLabel, 0);
				titleLabel.SetBinding(Label.TextProperty, "TitleText");
				textGrid.Children.Add(titleLabel);

				var abstractLabel = new Label {
					FontSize = 11,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Start,
					LineBreakMode = LineBreakMode.TailTruncation,
					MaxLines = 2,
					TextColor = secondaryTextColor,
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetRow(abstractLabel, 1);
				abstractLabel.SetBinding(Label.TextProperty, "AbstractText");
				textGrid.Children.Add(abstractLabel);

				// Views and likes split the width left after the story kind column equally; the
				// story kind is sized to its text and sits at the right.
				var statsGrid = new Grid {
					ColumnDefinitions = {
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Star),
						new ColumnDefinition(GridLength.Auto)
					},
					VerticalOptions = LayoutOptions.End
				};
				Grid.SetRow(statsGrid, 2);

				var viewGrid = new Grid {
					ColumnDefinitions = {
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Auto)
					},
					ColumnSpacing = 4
				};
				// Only a width of 16 is requested for each counter icon.
				viewGrid.Children.Add(new Image {
					Source = ImageSource.FromFile("show_90.png"),
					WidthRequest = 16
				});
				var viewCountLabel = new Label {
					FontSize = 12,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Start,
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = secondaryTextColor,
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetColumn(viewCountLabel, 1);
				viewCountLabel.SetBinding(Label.TextProperty, "ViewCount");
				viewGrid.Children.Add(viewCountLabel);
				statsGrid.Children.Add(viewGrid);

				var likeGrid = new Grid {
					ColumnDefinitions = {
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Auto)
					},
					ColumnSpacing = 4
				};
				Grid.SetColumn(likeGrid, 1);
				// Column 0 of likeGrid by default; likeGrid itself sits in column 1 of statsGrid.
				likeGrid.Children.Add(new Image {
					Source = ImageSource.FromFile("love_r_50.png"),
					WidthRequest = 16
				});
				var likeCountLabel = new Label {
					FontSize = 12,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Start,
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = secondaryTextColor,
					VerticalOptions = LayoutOptions.Start
				};
				Grid.SetColumn(likeCountLabel, 1);
				likeCountLabel.SetBinding(Label.TextProperty, "LikeCount");
				likeGrid.Children.Add(likeCountLabel);
				statsGrid.Children.Add(likeGrid);

				var storyKindGrid = new Grid {
					ColumnDefinitions = {
						new ColumnDefinition(GridLength.Auto),
						new ColumnDefinition(GridLength.Auto)
					},
					ColumnSpacing = 4
				};
				Grid.SetColumn(storyKindGrid, 2);
				storyKindGrid.Children.Add(new Image {
					Source = ImageSource.FromFile("book_3d_67.png"),
					WidthRequest = 16
				});
				// Smaller and bold compared with the other counters, vertically centered rather
				// than top-aligned.
				var storyKindLabel = new Label {
					FontAttributes = FontAttributes.Bold,
					FontSize = 10,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Start,
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = secondaryTextColor,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(storyKindLabel, 1);
				storyKindLabel.SetBinding(Label.TextProperty, "StoryKindText");
				storyKindGrid.Children.Add(storyKindLabel);
				statsGrid.Children.Add(storyKindGrid);

				textGrid.Children.Add(statsGrid);
				footerGrid.Children.Add(textGrid);
				cardGrid.Children.Add(footerGrid);

				// Assembly runs from the inside out: the card grid goes into the card, the card
				// into cardContainer (which holds both behaviors), and that into the root.
				card.Content = cardGrid;
				cardContainer.Children.Add(card);
				containerGrid.Children.Add(cardContainer);

				// Selection highlight
				var selectionBorder = new Border {
					HorizontalOptions = LayoutOptions.Fill,
					InputTransparent = true,
					StrokeThickness = 4,
					VerticalOptions = LayoutOptions.Fill,
					StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
				};
				// The selection frame's color comes from SelectedColor on the item.
				selectionBorder.SetBinding(Border.StrokeProperty, "SelectedColor");

				var selectionOverlay = new Grid {
					BackgroundColor = Colors.Black,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};
				// A black fill whose opacity comes from SelectionOpacity, darkening the card by
				// that amount.
				selectionOverlay.SetBinding(VisualElement.OpacityProperty, "SelectionOpacity");

				var selectionGrid = new Grid();
				selectionGrid.Children.Add(selectionOverlay);
				selectionBorder.Content = selectionGrid;
				// Added after cardContainer in the same root cell, so the frame and overlay are
				// drawn on top of the card. The border is InputTransparent so touches still reach
				// the card behaviors.
				containerGrid.Children.Add(selectionBorder);

				// Returned as object; the caller gets the root grid with the name scope attached.
				return containerGrid;
			}

			/// <summary>
			/// Looks up a key and returns the first value found. The search covers each parent in
			/// parentValues, then root, then Application.Current.Resources.
			/// </summary>
			private object FindResource(string key) {
				// For each parent, a ResourceDictionary is searched directly and a VisualElement
				// through its Resources; a parent that is neither is skipped.
				foreach (var parent in parentValues) {
					if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
						return value;
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out value))
						return value;
				}
				if (root is ResourceDictionary rootDictionary && rootDictionary.TryGetValue(key, out var rootValue))
					return rootValue;
				// Application.Current is checked for null before its resources are read.
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
					return appValue;
				// A missing key stops LoadDataTemplate part way through building, since every
				// FindResource call there is made while the tree is being built.
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
