/*
 * Builds in code the card that a resource dictionary supplies for one indexing item, as a nested
 * tree of grids, borders, an icon image and labels. The labels bind by property name (RegDate,
 * ObroLixName, ObroLixClassCode, ObroLixCode, ObroLixID, Comment) and give no source, so they
 * resolve against whatever BindingContext reaches the returned grid. Two converters are fetched by
 * key through FindResource while the tree is built. Each call creates a new tree, with its own
 * name scope.
 */
using RensaTix.ViewModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

#pragma warning disable CS8669

namespace RensaTix.Views;

public partial class SelviMexDictionary : ResourceDictionary
{
	// Card shown for each ObroLixIndexingViewModel item.
	private View CreateObjetIndexingItem()
	{
		// Outermost element and the value returned; its 2-unit margin spaces neighbouring cards
		// apart.
		var containerGrid = new Grid
		{
			Margin = new Thickness(2),
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		// A scope per card lets the name "containerGrid" be looked up inside this card without
		// clashing with the same name in other cards.
		var nameScope = new NameScope();
		NameScope.SetNameScope(containerGrid, nameScope);
		((INameScope)nameScope).RegisterName("containerGrid", containerGrid);
		// StyleId is filled in only when nothing has set it yet, so an earlier value is kept.
		if (containerGrid.StyleId == null)
			containerGrid.StyleId = "containerGrid";

		var cardBorder = new Border
		{
			BackgroundColor = Colors.White,
			HorizontalOptions = LayoutOptions.Fill,
			Stroke = Brush.DarkGray,
			StrokeThickness = 1,
			VerticalOptions = LayoutOptions.Fill,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
		};

		// Column 0 sizes to the icon and column 1 takes all remaining width for the text.
		var cardGrid = new Grid
		{
			ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star))
		};

		// The icon is fixed at 32 by 32 plus an 8-unit margin, so column 0 is 48 wide; Start keeps
		// it at the top when the text rows make the card taller.
		var icon = new Image
		{
			Margin = new Thickness(8),
			Aspect = Aspect.AspectFill,
			HeightRequest = 32,
			HorizontalOptions = LayoutOptions.Fill,
			Source = ImageSource.FromFile("numbers_ir_60.png"),
			VerticalOptions = LayoutOptions.Start,
			WidthRequest = 32,
			IsOpaque = true
		};
		// With no column set, the icon sits in column 0.
		cardGrid.Children.Add(icon);

		var contentHost = new Grid
		{
			VerticalOptions = LayoutOptions.Fill
		};
		Grid.SetColumn(contentHost, 1);
		// This white grid is added before contentGrid, which is added to the same cell later, so
		// it is drawn behind the text as a backdrop.
		contentHost.Children.Add(new Grid { BackgroundColor = Colors.White });

		// Three auto rows hold, in order, the header (row 0 by default), the code badges (row 1)
		// and the comment (row 2).
		var contentGrid = new Grid
		{
			Margin = new Thickness(8, 12, 8, 12),
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)),
			RowSpacing = 1
		};

		// Header: registration date and name
		var headerGrid = new Grid
		{
			ColumnSpacing = 8,
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto))
		};

		var regDateLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			FontSize = 12,
			HorizontalOptions = LayoutOptions.Start,
			HorizontalTextAlignment = TextAlignment.Start,
			LineBreakMode = LineBreakMode.CharacterWrap,
			MaxLines = 1,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Center
		};
		// The date takes row 0 of the header, above the name in row 1; each label is cut to one
		// line.
		Grid.SetRow(regDateLabel, 0);
		regDateLabel.SetBinding(Label.TextProperty, new Binding("RegDate"));
		headerGrid.Children.Add(regDateLabel);

		var nameLabel = new Label
		{
			FontSize = 16,
			HorizontalOptions = LayoutOptions.Start,
			HorizontalTextAlignment = TextAlignment.Start,
			LineBreakMode = LineBreakMode.CharacterWrap,
			MaxLines = 1,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Start
		};
		Grid.SetRow(nameLabel, 1);
		nameLabel.SetBinding(Label.TextProperty, new Binding("ObroLixName"));
		headerGrid.Children.Add(nameLabel);

		contentGrid.Children.Add(headerGrid);

		// Codes: class code, object code and identifier badge
		var codesGrid = new Grid
		{
			Margin = new Thickness(0),
			ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(new GridLength(32)),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto)),
			ColumnSpacing = 4,
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.End
		};
		// Places the badges in the middle row of contentGrid.
		Grid.SetRow(codesGrid, 1);

		// With no column set, the class-code badge sits in column 0, which is fixed at 32 units
		// wide.
		var classCodeBorder = new Border
		{
			BackgroundColor = Colors.Black,
			Stroke = Brush.WhiteSmoke,
			StrokeThickness = 1,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
		};
		var classCodeLabel = new Label
		{
			Margin = new Thickness(4, 8, 4, 8),
			FontAttributes = FontAttributes.Bold,
			FontFamily = "digital7",
			FontSize = 16,
			HorizontalOptions = LayoutOptions.Center,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center
		};
		classCodeLabel.SetBinding(Label.TextProperty, new Binding("ObroLixClassCode"));
		classCodeBorder.Content = classCodeLabel;
		codesGrid.Children.Add(classCodeBorder);

		var codeBorder = new Border
		{
			BackgroundColor = Colors.Black,
			Stroke = Brush.WhiteSmoke,
			StrokeThickness = 1,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
		};
		Grid.SetColumn(codeBorder, 1);
		var codeLabel = new Label
		{
			Margin = new Thickness(8, 4, 8, 4),
			FontAttributes = FontAttributes.Bold,
			FontFamily = "digital7",
			FontSize = 18,
			HorizontalOptions = LayoutOptions.Center,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center
		};
		// The object code is shown through the converter under "obrolixcodevalueconverter". If
		// that key is found in neither dictionary, the label shows the unconverted value.
		codeLabel.SetBinding(Label.TextProperty,
			new Binding("ObroLixCode", converter: (IValueConverter?)FindResource("obrolixcodevalueconverter")));
		codeBorder.Content = codeLabel;
		codesGrid.Children.Add(codeBorder);

		var idBorder = new Border
		{
			BackgroundColor = Colors.DarkBlue,
			Stroke = Brush.WhiteSmoke,
			StrokeThickness = 1,
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(4) }
		};
		// Third column, after the class code and object code badges.
		Grid.SetColumn(idBorder, 2);
		// The identifier badge is hidden unless ObroLixID is non-empty. Visibility is bound on
		// the border, not the label, so the blue box and its spacing column collapse together.
		idBorder.SetBinding(VisualElement.IsVisibleProperty,
			new Binding("ObroLixID", converter: (IValueConverter?)FindResource("IsNotNullOrEmptyConverter")));
		var idLabel = new Label
		{
			Margin = new Thickness(8, 4, 8, 4),
			FontAttributes = FontAttributes.Bold,
			FontSize = 16,
			HorizontalOptions = LayoutOptions.Center,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center
		};
		idLabel.SetBinding(Label.TextProperty, new Binding("ObroLixID"));
		idBorder.Content = idLabel;
		codesGrid.Children.Add(idBorder);

		contentGrid.Children.Add(codesGrid);

		// Footer: comment
		var commentGrid = new Grid
		{
			ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star))
		};
		// Bottom row of contentGrid, below the badges.
		Grid.SetRow(commentGrid, 2);

		var commentLabel = new Label
		{
			FontAttributes = FontAttributes.Italic,
			FontSize = 12,
			HorizontalOptions = LayoutOptions.Start,
			HorizontalTextAlignment = TextAlignment.Start,
			LineBreakMode = LineBreakMode.CharacterWrap,
			MaxLines = 1,
			TextColor = Colors.Black,
			VerticalOptions = LayoutOptions.Start
		};
		Grid.SetRow(commentLabel, 0);
		commentLabel.SetBinding(Label.TextProperty, new Binding("Comment"));
		commentGrid.Children.Add(commentLabel);

		contentGrid.Children.Add(commentGrid);

		// The tree is assembled from the inside out: text grid into its host, host into the card
		// grid, card grid into the border, border into the returned grid.
		contentHost.Children.Add(contentGrid);
		cardGrid.Children.Add(contentHost);
		cardBorder.Content = cardGrid;
		containerGrid.Children.Add(cardBorder);

		return containerGrid;
	}

	/// <summary>
	/// Looks the key up in this dictionary first, so an entry here takes precedence over one with
	/// the same key in the application resources. It returns null when neither has the key or when
	/// there is no current application. The callers cast the result to IValueConverter, so a
	/// resource found under one of their keys that is not a converter makes that cast throw.
	/// </summary>
	private object? FindResource(string key)
	{
		if (TryGetValue(key, out var value))
			return value;
		// Comparing with true turns the null from a missing Application.Current into a miss rather
		// than an error.
		if (Application.Current?.Resources.TryGetValue(key, out value) == true)
			return value;
		return null;
	}
}
