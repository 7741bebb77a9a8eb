/*
 * Builds in code the visual tree for one time-stamp entry in a chat list: a full-width root grid
 * holding a named container grid whose margin and horizontal alignment bind to the item's view
 * model. Behaviors on the container forward its SizeChanged and Loaded events, taps and long
 * presses to view-model commands. Inside, a black rounded border shows a calendar icon beside the
 * bound time-stamp text. The border's stroke colour follows the app theme, using colours that
 * FindColor looks up in the application resources.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.PELTAVIATalk
{
	public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
	{
		private sealed partial class TimeStampTemplate
		{
			/// <summary>
			/// Each call creates a fresh, unshared tree and returns its root grid; every binding
			/// below resolves against the binding context that the root passes down.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var rootGrid = new Grid
				{
					HorizontalOptions = LayoutOptions.Fill,
				};

				var containerGrid = new Grid();
				// Each item gets its own name scope on the root, so every generated item can
				// register "containerGrid" without the names colliding.
				var scope = new NameScope();
				NameScope.SetNameScope(rootGrid, scope);
				((INameScope)scope).RegisterName("containerGrid", containerGrid);
				// StyleId is only filled in when nothing has set it yet.
				if (containerGrid.StyleId == null)
					containerGrid.StyleId = "containerGrid";

				containerGrid.SetBinding(View.MarginProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.CurrentMargin)));
				containerGrid.Padding = new Thickness(4);
				containerGrid.SetBinding(View.HorizontalOptionsProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.HorMode)));
				containerGrid.VerticalOptions = LayoutOptions.Fill;

				var sizeChangedBehavior = new EventToCommandBehavior
				{
					EventName = "SizeChanged",
				};
				// MAUI behaviors do not inherit the binding context of the element they are
				// attached to, so each behavior binds its own BindingContext to the container's;
				// otherwise the command bindings would have no source.
				sizeChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				// The grid itself is the command parameter, so the size-changed handler can read
				// its measured size.
				sizeChangedBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding(".", source: containerGrid));
				sizeChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.SizeChangedCommand)));
				containerGrid.Behaviors.Add(sizeChangedBehavior);

				var loadedBehavior = new EventToCommandBehavior
				{
					EventName = "Loaded",
				};
				loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.LoadedCommand)));
				containerGrid.Behaviors.Add(loadedBehavior);

				// Long press fires after 1000 ms; tap and long press call the same
				// ChatItemCommand, and only their parameters tell them apart.
				var touchBehavior = new TouchBehavior
				{
					LongPressDuration = 1000,
				};
				touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
				touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.ChatItemCommand)));
				touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.MenuCommandParamData)));
				touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.ChatItemCommand)));
				touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.LongPressMenuCommandParamData)));
				containerGrid.Behaviors.Add(touchBehavior);

				var border = new Border
				{
					BackgroundColor = Colors.Black,
					HorizontalOptions = LayoutOptions.Center,
					StrokeThickness = 1,
					StrokeShape = new RoundRectangle
					{
						CornerRadius = new CornerRadius(20),
					},
				};
				// Light theme uses the "Black" resource and dark theme uses "White"; if a key is
				// missing, FindColor gives null to the brush.
				border.SetAppTheme<Brush>(Border.StrokeProperty,
				                          new SolidColorBrush(FindColor("Black")),
				                          new SolidColorBrush(FindColor("White")));

				var contentGrid = new Grid
				{
					Padding = new Thickness(12, 4, 12, 4),
					HorizontalOptions = LayoutOptions.Center,
				};
				// Two auto-width columns: the icon stays in the default column 0 and the label
				// goes in column 1.
				contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var calendarImage = new Image
				{
					Margin = new Thickness(0),
					Aspect = Aspect.AspectFit,
					HeightRequest = 18d,
					WidthRequest = 18d,
					HorizontalOptions = LayoutOptions.Fill,
					Source = ImageSource.FromFile("calendar_w_64.png"),
					VerticalOptions = LayoutOptions.Fill,
					IsOpaque = true,
				};
				contentGrid.Children.Add(calendarImage);

				// The text stays white in both themes because the border background is always
				// black.
				var timeStampSpan = new Span
				{
					FontSize = 11d,
					TextColor = Colors.White,
				};
				timeStampSpan.SetBinding(Span.TextProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.EventTimeStamp)));

				var formattedText = new FormattedString();
				formattedText.Spans.Add(timeStampSpan);

				var timeStampLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					FormattedText = formattedText,
				};
				Grid.SetColumn(timeStampLabel, 1);
				contentGrid.Children.Add(timeStampLabel);

				border.Content = contentGrid;
				containerGrid.Children.Add(border);
				rootGrid.Children.Add(containerGrid);
				return rootGrid;
			}

			/// <summary>
			/// Returns null when there is no current application, when the key is absent, or when
			/// the stored value is not a Color.
			/// </summary>
			private static Color FindColor(string key)
			{
				if (Application.Current != null
				    && Application.Current.Resources.TryGetValue(key, out var value)
				    && value is Color color)
					return color;
				return null;
			}
		}
	}
}
