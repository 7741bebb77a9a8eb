/*
 * Builds the visual tree for one book divider item in code: a rounded border around a grid that
 * holds a horizontal line, a centred label and a second line. Layout values come from named
 * resources, and most visual values bind by property path to the item's inherited BindingContext.
 * Behaviors on the inner grid turn its Loaded and BindingContextChanged events into view-model
 * commands, and turn taps and long presses into a command call. FindResource resolves each key
 * from root first, then from the application's resources.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	private sealed partial class BookDividerItemTemplate
	{
		internal object LoadDataTemplate()
		{
			// All elements are created first, configured next and nested innermost-first at the
			// end, so each one exists before any code refers to it.
			var border = new Border();
			var containerGrid = new Grid();
			var containerGrid4 = new VerticalStackLayout();
			var grid4 = new Grid();
			var grid3 = new Grid();
			var boxView4 = new BoxView();
			var label4 = new Label();
			var boxView2 = new BoxView();

			// Attaching a name scope to the border lets "containerGrid" be found by name inside
			// each template instance, and StyleId takes the same name only if it is still unset.
			var nameScope = new NameScope();
			NameScope.SetNameScope(border, nameScope);
			((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
			if (containerGrid.StyleId == null)
			{
				containerGrid.StyleId = "containerGrid";
			}

			border.SetBinding(View.MarginProperty, nameof(SelviMexContentViewItemViewModel.CurrentBookItemMargin));
			border.Padding = (Thickness)FindResource("BasePading");
			// Uses the White resource in the light theme and the Black resource in the dark theme.
			border.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("White"), (Color)FindResource("Black"));
			border.HorizontalOptions = LayoutOptions.Fill;
			border.SetBinding(Border.StrokeProperty, nameof(SelviMexContentViewItemViewModel.SelectedColor));
			border.SetBinding(Border.StrokeThicknessProperty, nameof(SelviMexContentViewItemViewModel.CurrentBookItemStrokeThickness));
			border.VerticalOptions = LayoutOptions.Fill;
			border.StrokeShape = new RoundRectangle
			{
				CornerRadius = (CornerRadius)FindResource("SelviMexCornerRadius")
			};

			containerGrid.Margin = (Thickness)FindResource("BookItemMargin");
			containerGrid.Padding = (Thickness)FindResource("BasePading");
			containerGrid.HorizontalOptions = LayoutOptions.Fill;
			containerGrid.VerticalOptions = LayoutOptions.Start;

			var eventToCommandBehavior1 = new EventToCommandBehavior();
			// Behaviors do not inherit a BindingContext from the element they are attached to, so
			// each one binds it to containerGrid's context explicitly; otherwise its command paths
			// would have nothing to resolve against.
			eventToCommandBehavior1.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
			eventToCommandBehavior1.SetBinding(EventToCommandBehavior.CommandProperty, nameof(SelviMexContentViewItemViewModel.LoadedCommand));
			eventToCommandBehavior1.EventName = "Loaded";
			containerGrid.Behaviors.Add(eventToCommandBehavior1);

			var eventToCommandBehavior2 = new EventToCommandBehavior();
			eventToCommandBehavior2.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
			// OneTime reads the command once when the binding applies, so later changes to that
			// property are not picked up.
			eventToCommandBehavior2.SetBinding(EventToCommandBehavior.CommandProperty, "BindingContextChangedCommand", BindingMode.OneTime);
			eventToCommandBehavior2.EventName = "BindingContextChanged";
			containerGrid.Behaviors.Add(eventToCommandBehavior2);

			var touchBehavior1 = new TouchBehavior();
			touchBehavior1.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
			// Tap and long press call the same command and are told apart only by the parameter:
			// MDXContentParam for a tap, LongPressedMenuCommandParamData for a long press.
			touchBehavior1.SetBinding(TouchBehavior.CommandProperty, nameof(SelviMexContentViewItemViewModel.MDXItemCommand));
			touchBehavior1.SetBinding(TouchBehavior.CommandParameterProperty, nameof(SelviMexContentViewItemViewModel.MDXContentParam));
			// Zero duration plus opacity and scale of 1.0 means a press shows no visual feedback.
			touchBehavior1.DefaultAnimationDuration = 0;
			touchBehavior1.DefaultAnimationEasing = Easing.CubicInOut;
			touchBehavior1.SetBinding(TouchBehavior.LongPressCommandProperty, nameof(SelviMexContentViewItemViewModel.MDXItemCommand));
			touchBehavior1.SetBinding(TouchBehavior.LongPressCommandParameterProperty, nameof(SelviMexContentViewItemViewModel.LongPressedMenuCommandParamData));
			// A long press needs the finger held for 1000 ms, which is one second.
			touchBehavior1.LongPressDuration = 1000;
			touchBehavior1.PressedOpacity = 1.0;
			touchBehavior1.PressedScale = 1.0;
			// False leaves the grid's children able to receive input themselves.
			touchBehavior1.ShouldMakeChildrenInputTransparent = false;
			containerGrid.Behaviors.Add(touchBehavior1);

			containerGrid4.HorizontalOptions = LayoutOptions.Fill;
			containerGrid4.VerticalOptions = LayoutOptions.Center;

			grid4.Padding = new Thickness(6, 8, 6, 8);
			grid4.HorizontalOptions = LayoutOptions.Fill;
			grid4.VerticalOptions = LayoutOptions.Center;

			// Star, Auto, Star: the label column takes its measured width and the two lines share
			// the rest equally, so with 300 units of width and a 100-unit label each line gets
			// 100.
			grid3.ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star));

			// The line's thickness is its HeightRequest, bound to LineWidth, and it is centred
			// vertically against the label.
			boxView4.SetBinding(VisualElement.BackgroundColorProperty, nameof(SelviMexContentViewItemViewModel.LineColor));
			boxView4.SetBinding(VisualElement.HeightRequestProperty, nameof(SelviMexContentViewItemViewModel.LineWidth));
			boxView4.HorizontalOptions = LayoutOptions.Fill;
			boxView4.VerticalOptions = LayoutOptions.Center;
			grid3.Children.Add(boxView4);

			Grid.SetColumn(label4, 1);
			label4.HorizontalOptions = LayoutOptions.Start;
			label4.VerticalOptions = LayoutOptions.Center;
			label4.SetBinding(Label.TextProperty, nameof(SelviMexContentViewItemViewModel.LabelText));
			// 12 units of padding on each side keep a gap between the text and the lines.
			label4.Padding = new Thickness(12, 0, 12, 0);
			label4.SetBinding(Label.FontAttributesProperty, nameof(SelviMexContentViewItemViewModel.FontAttributes));
			label4.SetBinding(Label.TextDecorationsProperty, nameof(SelviMexContentViewItemViewModel.TextDecorations));
			label4.FontAutoScalingEnabled = true;
			label4.SetBinding(Label.FontSizeProperty, nameof(SelviMexContentViewItemViewModel.TextFontSize));
			label4.SetBinding(Label.HorizontalTextAlignmentProperty, nameof(SelviMexContentViewItemViewModel.TextAlignment));
			label4.SetBinding(Label.TextColorProperty, nameof(SelviMexContentViewItemViewModel.TextColor));
			// Visibility is derived from LabelText through the IsNotNullOrEmptyConverter resource.
			label4.SetBinding(VisualElement.IsVisibleProperty, nameof(SelviMexContentViewItemViewModel.LabelText),
				converter: (IValueConverter)FindResource("IsNotNullOrEmptyConverter"));
			grid3.Children.Add(label4);

			Grid.SetColumn(boxView2, 2);
			boxView2.SetBinding(VisualElement.BackgroundColorProperty, nameof(SelviMexContentViewItemViewModel.LineColor));
			boxView2.SetBinding(VisualElement.HeightRequestProperty, nameof(SelviMexContentViewItemViewModel.LineWidth));
			boxView2.HorizontalOptions = LayoutOptions.Fill;
			boxView2.VerticalOptions = LayoutOptions.Center;
			grid3.Children.Add(boxView2);

			grid4.Children.Add(grid3);
			containerGrid4.Children.Add(grid4);
			containerGrid.Children.Add(containerGrid4);
			border.Content = containerGrid;
			// The border is the root that the template hands back.
			return border;
		}

		/// <summary>
		/// A key that matches in root wins over an application-level key with the same name. A key
		/// found in neither place yields null, so the value-type casts at the call sites need every
		/// key to resolve.
		/// </summary>
		private object FindResource(string key)
		{
			if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
			{
				return value;
			}
			// Checking Application.Current first avoids dereferencing a missing application
			// instance.
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}
	}
}
