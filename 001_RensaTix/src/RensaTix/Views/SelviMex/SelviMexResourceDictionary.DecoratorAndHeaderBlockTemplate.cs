/*
 * Builds in code the visual tree for one list item: a themed rounded Border whose margin, stroke
 * colour and stroke thickness come from the item's view model, wrapping a grid that shows a square
 * bullet beside the item's text, plus a preview band. LoadDataTemplate creates the elements, binds
 * them by view-model property name, and attaches behaviors that forward Loaded,
 * BindingContextChanged, tap and long-press to view-model commands. Fixed values such as paddings,
 * corner radius, colours and a converter come from FindResource, which throws when a key is
 * missing, so every key used must exist in the root dictionary or the application resources.
 */
using System.Collections.Generic;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
#nullable disable
namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
  private sealed partial class DecoratorAndHeaderBlockTemplate
  {
    internal object LoadDataTemplate()
    {
      Border border = new Border
      {
        Padding = (Thickness)FindResource("BasePading"),
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        StrokeShape = new RoundRectangle
        {
          CornerRadius = (CornerRadius)FindResource("SelviMexCornerRadius")
        }
      };
      // The name scope is attached to the Border, the template root, so the "containerGrid" name
      // registered below can be looked up by name from within this tree.
      INameScope nameScope = new NameScope();
      NameScope.SetNameScope(border, nameScope);
      border.SetBinding(View.MarginProperty, new Binding(nameof(SelviMexContentViewItemViewModel.CurrentBookItemMargin)));
      // White background in the light theme and black in the dark theme; the labels below use the
      // opposite pair so the text contrasts with it.
      border.SetAppTheme(VisualElement.BackgroundColorProperty, FindResource("White"), FindResource("Black"));
      border.SetBinding(Border.StrokeProperty, new Binding(nameof(SelviMexContentViewItemViewModel.SelectedColor)));
      border.SetBinding(Border.StrokeThicknessProperty, new Binding(nameof(SelviMexContentViewItemViewModel.CurrentBookItemStrokeThickness)));

      Grid containerGrid = new Grid
      {
        StyleId = "containerGrid",
        Margin = (Thickness)FindResource("BookItemMargin"),
        Padding = (Thickness)FindResource("BasePading"),
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Start
      };
      nameScope.RegisterName("containerGrid", containerGrid);

      EventToCommandBehavior loadedBehavior = new EventToCommandBehavior
      {
        EventName = "Loaded"
      };
      // The grid's binding context is bound into each behavior explicitly, so the command bindings
      // that follow resolve against the item's view model.
      loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
      loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(SelviMexContentViewItemViewModel.LoadedCommand)));
      containerGrid.Behaviors.Add(loadedBehavior);

      EventToCommandBehavior bindingContextChangedBehavior = new EventToCommandBehavior
      {
        EventName = "BindingContextChanged"
      };
      bindingContextChangedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
      // OneTime means changes to this command property on the view model are not tracked after the
      // binding is applied.
      bindingContextChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContextChangedCommand", BindingMode.OneTime));
      containerGrid.Behaviors.Add(bindingContextChangedBehavior);

      // A zero animation duration with opacity and scale of 1.0 gives no visual press feedback. A
      // long press fires after 1000 ms, and child elements still receive input.
      TouchBehavior touchBehavior = new TouchBehavior
      {
        DefaultAnimationDuration = 0,
        DefaultAnimationEasing = Easing.CubicInOut,
        LongPressDuration = 1000,
        PressedOpacity = 1.0,
        PressedScale = 1.0,
        ShouldMakeChildrenInputTransparent = false
      };
      touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
      touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(nameof(SelviMexContentViewItemViewModel.MDXItemCommand)));
      touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(nameof(SelviMexContentViewItemViewModel.MDXContentParam)));
      // Tap and long-press both invoke MDXItemCommand; only the parameter differs, MDXContentParam
      // for a tap and LongPressedMenuCommandParamData for a long press.
      touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding(nameof(SelviMexContentViewItemViewModel.MDXItemCommand)));
      touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding(nameof(SelviMexContentViewItemViewModel.LongPressedMenuCommandParamData)));
      containerGrid.Behaviors.Add(touchBehavior);

      Grid contentGrid = new Grid
      {
        Padding = new Thickness(12.0, 4.0, 12.0, 6.0),
        HorizontalOptions = LayoutOptions.Fill
      };
      // The inverted converter hides the bullet and text while IsPreviewMode is true and shows
      // them when it is false.
      contentGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(SelviMexContentViewItemViewModel.IsPreviewMode), converter: (IValueConverter)FindResource("InvertedBoolConverter")));

      // The Auto column sizes to the bullet and the Star column takes the remaining width for the
      // text, with 12 units between them.
      Grid columnsGrid = new Grid
      {
        ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)),
        HorizontalOptions = LayoutOptions.Fill,
        ColumnSpacing = 12.0
      };

      Label bulletLabel = new Label
      {
        HorizontalOptions = LayoutOptions.Fill,
        LineBreakMode = LineBreakMode.CharacterWrap,
        Text = "◼",
        VerticalOptions = LayoutOptions.Center
      };
      // The bullet shares the text's font size and decorations, so it scales with the text.
      bulletLabel.SetBinding(Label.FontSizeProperty, new Binding(nameof(SelviMexContentViewItemViewModel.TextFontSize)));
      bulletLabel.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding(nameof(SelviMexContentViewItemViewModel.TextAlignment)));
      bulletLabel.SetAppTheme(Label.TextColorProperty, FindResource("Black"), FindResource("White"));
      bulletLabel.SetBinding(Label.TextDecorationsProperty, new Binding(nameof(SelviMexContentViewItemViewModel.TextDecorations)));

      Grid bulletGrid = new Grid();
      bulletGrid.Children.Add(bulletLabel);
      columnsGrid.Children.Add(bulletGrid);

      Grid textGrid = new Grid
      {
        HorizontalOptions = LayoutOptions.Fill
      };
      // Column 1 is the Star column; the bullet grid stays in the default column 0.
      Grid.SetColumn(textGrid, 1);
      textGrid.SetBinding(Layout.PaddingProperty, new Binding(nameof(SelviMexContentViewItemViewModel.TextBlockPadding)));

      Label textLabel = new Label
      {
        HorizontalOptions = LayoutOptions.Fill,
        LineBreakMode = LineBreakMode.CharacterWrap
      };
      textLabel.SetBinding(Label.FontAttributesProperty, new Binding(nameof(SelviMexContentViewItemViewModel.FontAttributes)));
      textLabel.SetBinding(Label.FontSizeProperty, new Binding(nameof(SelviMexContentViewItemViewModel.TextFontSize)));
      textLabel.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding(nameof(SelviMexContentViewItemViewModel.TextAlignment)));
      textLabel.SetBinding(Label.TextProperty, new Binding(nameof(SelviMexContentViewItemViewModel.Text)));
      textLabel.SetAppTheme(Label.TextColorProperty, FindResource("Black"), FindResource("White"));
      textLabel.SetBinding(Label.TextDecorationsProperty, new Binding(nameof(SelviMexContentViewItemViewModel.TextDecorations)));

      textGrid.Children.Add(textLabel);
      columnsGrid.Children.Add(textGrid);
      contentGrid.Children.Add(columnsGrid);
      containerGrid.Children.Add(contentGrid);

      // The preview band gets no row or column, so it occupies the same cell as contentGrid inside
      // containerGrid.
      SelviMexPreviewBandView previewBandView = new SelviMexPreviewBandView();
      // Its context comes from containerGrid, so it sees the same item view model as the rest of
      // the template.
      previewBandView.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(BindableObject.BindingContext), source: containerGrid));
      containerGrid.Children.Add(previewBandView);

      border.Content = containerGrid;
      return border;
    }

    /// <summary>
    /// Looks the key up in `root` first when that is a ResourceDictionary, then in the application
    /// resources. If neither holds it, a KeyNotFoundException is thrown, so a missing key fails
    /// when the template is loaded. Callers cast the result, so a value of the wrong type fails at
    /// the cast.
    /// </summary>
    private object FindResource(string key)
    {
      if (root is ResourceDictionary rootResources && rootResources.TryGetValue(key, out object rootValue))
        return rootValue;
      if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
        return appValue;
      throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
  }
}
