/*
 * Builds, in code, the visual tree for one list card and returns its outer grid. An outer grid
 * wraps a rounded, bordered card. The card's grid puts an icon in its first column and a content
 * stack in its second. The content stack has three rows: a header with the registration date and
 * the name, a badge row, and an italic comment. The badge row shows the class code, the code
 * passed through a converter, and the ID, whose badge is hidden through a second converter. Both
 * converters are found by key, first in root and then in the application resources.
 */
#pragma warning disable XFOBS0001
using System.Collections.Generic;
using RensaTix.ViewModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary
{
	private sealed partial class IndexingItemTemplate
	{
		/// <summary>
		/// Builds one list card per item; every binding is compiled against
		/// ObroLixIndexingViewModel, so the item bound as BindingContext must be of that type
		/// for the texts to resolve.
		/// </summary>
		internal object LoadDataTemplate()
		{
			// Lookup runs from the local dictionary to the application dictionary. A key found in
			// neither throws KeyNotFoundException, so loading the template fails instead of
			// leaving a binding with no converter.
			object FindResource(string key)
			{
				if (root is ResourceDictionary resources && resources.TryGetValue(key, out var local))
				{
					return local;
				}
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var shared))
				{
					return shared;
				}
				throw new KeyNotFoundException(key);
			}

			// The icon has no column set, so it lands in column 0 of cardGrid. That column is
			// Auto-sized, so it takes 32 plus 8 on each side, making it 48 wide.
			var icon = new Image
			{
				Margin = new Thickness(8d),
				Aspect = Aspect.AspectFill,
				HeightRequest = 32d,
				HorizontalOptions = LayoutOptions.Fill,
				Source = ImageSource.FromFile("numbers_ir_60.png"),
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = 32d,
				IsOpaque = true
			};

			var regDateLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 12d,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.CharacterWrap,
				MaxLines = 1,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Center
			};
			// Inside headerGrid the date takes row 0 and the name takes row 1. headerGrid itself
			// has no row set, so it fills row 0 of detailsGrid.
			Grid.SetRow(regDateLabel, 0);
			// The static lambda makes a compiled, typed binding. It yields text only when the
			// BindingContext is an ObroLixIndexingViewModel.
			regDateLabel.SetBinding(Label.TextProperty, static (ObroLixIndexingViewModel model) => model.RegDate);

			var nameLabel = new Label
			{
				FontSize = 16d,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.CharacterWrap,
				MaxLines = 1,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetRow(nameLabel, 1);
			nameLabel.SetBinding(Label.TextProperty, static (ObroLixIndexingViewModel model) => model.ObroLixName);

			var headerGrid = new Grid
			{
				ColumnSpacing = 8d,
				RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
				Children = { regDateLabel, nameLabel }
			};

			// The class code badge has no column set, so it sits in column 0 of badgeGrid. That
			// column is fixed at 32 wide, so longer text is squeezed into that width.
			var classCodeLabel = new Label
			{
				Margin = new Thickness(4d, 8d, 4d, 8d),
				FontAttributes = FontAttributes.Bold,
				FontFamily = "digital7",
				FontSize = 16d,
				HorizontalOptions = LayoutOptions.Center,
				TextColor = Colors.White,
				VerticalOptions = LayoutOptions.Center
			};
			classCodeLabel.SetBinding(Label.TextProperty, static (ObroLixIndexingViewModel model) => model.ObroLixClassCode);

			var classCodeBorder = new Border
			{
				BackgroundColor = Colors.Black,
				Stroke = Brush.WhiteSmoke,
				StrokeThickness = 1d,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) },
				Content = classCodeLabel
			};

			var codeLabel = new Label
			{
				Margin = new Thickness(8d, 4d, 8d, 4d),
				FontAttributes = FontAttributes.Bold,
				FontFamily = "digital7",
				FontSize = 18d,
				HorizontalOptions = LayoutOptions.Center,
				TextColor = Colors.White,
				VerticalOptions = LayoutOptions.Center
			};
			// The cast throws InvalidCastException if the resource under this key is not an
			// IValueConverter.
			var codeConverter = (IValueConverter)FindResource("obrolixcodevalueconverter");
			codeLabel.SetBinding(Label.TextProperty, static (ObroLixIndexingViewModel model) => model.ObroLixCode, converter: codeConverter);

			var codeBorder = new Border
			{
				BackgroundColor = Colors.Black,
				Stroke = Brush.WhiteSmoke,
				StrokeThickness = 1d,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) },
				Content = codeLabel
			};
			// Column 1 of badgeGrid is Auto, so this badge grows with the converted code text.
			Grid.SetColumn(codeBorder, 1);

			var idLabel = new Label
			{
				Margin = new Thickness(8d, 4d, 8d, 4d),
				FontAttributes = FontAttributes.Bold,
				FontSize = 16d,
				HorizontalOptions = LayoutOptions.Center,
				TextColor = Colors.White,
				VerticalOptions = LayoutOptions.Center
			};
			idLabel.SetBinding(Label.TextProperty, static (ObroLixIndexingViewModel model) => model.ObroLixID);

			var idBorder = new Border
			{
				BackgroundColor = Colors.DarkBlue,
				Stroke = Brush.WhiteSmoke,
				StrokeThickness = 1d,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) },
				Content = idLabel
			};
			Grid.SetColumn(idBorder, 2);
			// IsVisible is bound to the same ID property as idLabel's text. The badge therefore
			// shows or hides from whatever this converter returns for the ID.
			var visibilityConverter = (IValueConverter)FindResource("IsNotNullOrEmptyConverter");
			idBorder.SetBinding(VisualElement.IsVisibleProperty, static (ObroLixIndexingViewModel model) => model.ObroLixID, converter: visibilityConverter);

			var badgeGrid = new Grid
			{
				Margin = new Thickness(0d),
				ColumnDefinitions = { new ColumnDefinition(new GridLength(32d)), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto) },
				ColumnSpacing = 4d,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.End,
				Children = { classCodeBorder, codeBorder, idBorder }
			};
			// The badge row goes in row 1 of detailsGrid, under headerGrid and above the comment
			// row.
			Grid.SetRow(badgeGrid, 1);

			var commentLabel = new Label
			{
				FontAttributes = FontAttributes.Italic,
				FontSize = 12d,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.CharacterWrap,
				MaxLines = 1,
				TextColor = Colors.Black,
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetRow(commentLabel, 0);
			commentLabel.SetBinding(Label.TextProperty, static (ObroLixIndexingViewModel model) => model.Comment);

			// The comment label fills only the Auto column 0. The Star column 1 stays empty and
			// takes the leftover width.
			var commentGrid = new Grid
			{
				ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
				Children = { commentLabel }
			};
			Grid.SetRow(commentGrid, 2);

			var detailsGrid = new Grid
			{
				Margin = new Thickness(8d, 12d, 8d, 12d),
				RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
				RowSpacing = 1d,
				Children = { headerGrid, badgeGrid, commentGrid }
			};

			// Both children share one cell, and later children draw on top. The plain white grid
			// therefore sits behind detailsGrid as its background.
			var contentGrid = new Grid
			{
				VerticalOptions = LayoutOptions.Fill,
				Children = { new Grid { BackgroundColor = Colors.White }, detailsGrid }
			};
			// contentGrid goes in the Star column of cardGrid, so it takes all width left after
			// the icon column.
			Grid.SetColumn(contentGrid, 1);

			var cardGrid = new Grid
			{
				ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
				Children = { icon, contentGrid }
			};

			var card = new Border
			{
				BackgroundColor = Colors.White,
				HorizontalOptions = LayoutOptions.Fill,
				Stroke = Brush.DarkGray,
				StrokeThickness = 1d,
				VerticalOptions = LayoutOptions.Fill,
				StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4d) },
				Content = cardGrid
			};

			var containerGrid = new Grid
			{
				Margin = new Thickness(2d),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Children = { card }
			};

			// Each card gets its own NameScope. Many items built from this template can then each
			// register "containerGrid" without clashing.
			var nameScope = new NameScope();
			NameScope.SetNameScope(containerGrid, nameScope);
			((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
			// A StyleId that is already set is kept. Only a null one takes the registered name.
			if (containerGrid.StyleId == null)
			{
				containerGrid.StyleId = "containerGrid";
			}

			return containerGrid;
		}
	}
}
