/*
 * Builds, in code, the card views behind the dictionary's item templates. Each loader derives from
 * TemplateLoader, which resolves resource keys through its parent dictionaries and root. The cover
 * loaders call CreateCoverCard with a width and an orientation, and the indexing loader hands off
 * to the dictionary. The card binds to item properties by name, so a card fills in only when the
 * item exposes CoverImage, TitleText, AbstractText, TimeStamp, Command, CommandParam and
 * LongPressCommandParam.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;

namespace RensaTix.Views;

public partial class SelviMexDictionary : ResourceDictionary
{
    /// <summary>
    /// What InitializeComponent hands every item-template loader: the dictionary's name scopes, the
    /// parents a StaticResource lookup walks, and the dictionary itself.
    /// </summary>
    private abstract class TemplateLoader
    {
        internal NameScope _scope0, _scope1, _scope2, _scope3, _scope4, _scope5, _scope6, _scope7, _scope8, _scope9, _scope10, _scope11, _scope12, _scope13, _scope14, _scope15, _scope16, _scope17, _scope18, _scope19, _scope20, _scope21, _scope22, _scope23, _scope24, _scope25, _scope26, _scope27, _scope28, _scope29, _scope30, _scope31, _scope32, _scope33, _scope34, _scope35, _scope36, _scope37, _scope38, _scope39, _scope40, _scope41, _scope42, _scope43, _scope44, _scope45, _scope46, _scope47, _scope48, _scope49, _scope50, _scope51, _scope52, _scope53, _scope54, _scope55, _scope56, _scope57, _scope58, _scope59, _scope60, _scope61, _scope62, _scope63, _scope64, _scope65, _scope66, _scope67, _scope68, _scope69, _scope70, _scope71, _scope72, _scope73, _scope74, _scope75, _scope76, _scope77, _scope78, _scope79, _scope80, _scope81, _scope82, _scope83, _scope84, _scope85, _scope86, _scope87, _scope88, _scope89, _scope90, _scope91, _scope92, _scope93, _scope94, _scope95, _scope96, _scope97, _scope98, _scope99, _scope100, _scope101, _scope102, _scope103, _scope104, _scope105, _scope106, _scope107, _scope108, _scope109, _scope110, _scope111, _scope112, _scope113, _scope114, _scope115, _scope116, _scope117, _scope118, _scope119, _scope120, _scope121, _scope122, _scope123, _scope124, _scope125, _scope126, _scope127, _scope128, _scope129, _scope130, _scope131, _scope132, _scope133, _scope134, _scope135, _scope136, _scope137, _scope138;
        internal object[] parentValues;
        internal object root;

        /// <summary>
        /// Searches the parent dictionaries in array order, then the root, then the application
        /// resources, and returns the first match. A key held by both a parent and the app
        /// resources yields the parent's value. It returns null when no source has the key or no
        /// application exists.
        /// </summary>
        internal object FindResource(string key)
        {
            // A null parentValues counts as empty, so the search goes straight to the root.
            foreach (var parent in parentValues ?? [])
                if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                    return value;
            if (root is ResourceDictionary rootDictionary && rootDictionary.TryGetValue(key, out var rootValue))
                return rootValue;
            return Application.Current?.Resources.TryGetValue(key, out var appValue) == true ? appValue : null;
        }
    }

    private sealed partial class BookCoverTemplate : TemplateLoader { }
    private sealed partial class HorModeCoverTemplate : TemplateLoader { }
    private sealed partial class ComboBoxItemTemplate : TemplateLoader { }

    /// <summary>ObroLixCoverTemplate: an objet's cover card.</summary>
    private sealed partial class ObjetCoverTemplate : TemplateLoader
    {
        /// <summary>
        /// Takes the same arguments as the posting card: a fixed width of 200 with the image above
        /// the text.
        /// </summary>
        internal object LoadDataTemplate() => CreateCoverCard(this, 200, false);
    }

    /// <summary>PostingObroLixCoverTemplate: a posting's cover card.</summary>
    private sealed partial class PostingCoverTemplate : TemplateLoader
    {
        internal object LoadDataTemplate() => CreateCoverCard(this, 200, false);
    }

    /// <summary>SelviMexCoverHorizontialTemplate: a story's cover card laid out in a row.</summary>
    private sealed partial class HorizontalCoverTemplate : TemplateLoader
    {
        /// <summary>
        /// A width of -1 fails the width &gt; 0 test, so no WidthRequest is set and the card takes
        /// whatever width its layout gives it.
        /// </summary>
        internal object LoadDataTemplate() => CreateCoverCard(this, -1, true);
    }

    /// <summary>ObroLixIndexingTemplate: the indexing card the dictionary builds.</summary>
    private sealed partial class IndexingItemTemplate : TemplateLoader
    {
        /// <summary>
        /// Requires root to be a SelviMexDictionary; any other root makes this cast throw
        /// InvalidCastException.
        /// </summary>
        internal object LoadDataTemplate() => ((SelviMexDictionary)root).CreateObjetIndexingItem();
    }

    /// <summary>
    /// A cover card (image, title, abstract, time) with the item's Command on tap (CommandParam) and
    /// long press (LongPressCommandParam); in a row when horizontal, else image above text.
    /// </summary>
    static View CreateCoverCard(TemplateLoader loader, double width, bool horizontal)
    {
        var containerGrid = new Grid { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
        if (width > 0)
            containerGrid.WidthRequest = width;
        // Each card gets a fresh name scope, so the name containerGrid is registered once per
        // card.
        var nameScope = new NameScope();
        NameScope.SetNameScope(containerGrid, nameScope);
        ((INameScope)nameScope).RegisterName("containerGrid", containerGrid);

        var touchBehavior = new TouchBehavior();
        // Behaviors don't take their element's BindingContext on their own, so it is bound to the
        // grid's, and the bindings below then resolve against the item.
        touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
        touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("Command"));
        touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding("CommandParam"));
        // Tap and long press run the same Command and differ only in parameter: CommandParam on a
        // tap, LongPressCommandParam on a hold.
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding("Command"));
        touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding("LongPressCommandParam"));
        // A press must last 1000 ms to count as a long press, and while pressed the card scales to
        // 98 percent.
        touchBehavior.SetValue(TouchBehavior.LongPressDurationProperty, 1000);
        touchBehavior.SetValue(TouchBehavior.PressedScaleProperty, 0.98);
        containerGrid.Behaviors.Add(touchBehavior);

        var cardShape = new RoundRectangle();
        // Applies only when the resource is a boxed double; an integer value or a missing key
        // leaves the RoundRectangle's default radius.
        if (loader.FindResource("SelviMexCornerRadius") is double cornerRadius)
            cardShape.CornerRadius = new CornerRadius(cornerRadius);
        var cardBorder = new Border { BackgroundColor = Colors.White, StrokeThickness = 0, StrokeShape = cardShape };

        // Horizontal gives a 96-wide image column beside a star text column, 8 apart; vertical
        // gives a 140-high image row above an auto-sized text row.
        var cardGrid = horizontal
            ? new Grid { ColumnDefinitions = { new ColumnDefinition(new GridLength(96)), new ColumnDefinition(GridLength.Star) }, ColumnSpacing = 8 }
            : new Grid { RowDefinitions = { new RowDefinition(new GridLength(140)), new RowDefinition(GridLength.Auto) } };

        var coverImage = new Image { Aspect = Aspect.AspectFill };
        coverImage.SetBinding(Image.SourceProperty, new Binding("CoverImage"));
        // Added with no row or column set, so the image sits in cell 0 of either layout.
        cardGrid.Children.Add(coverImage);

        var textStack = new VerticalStackLayout { Padding = new Thickness(4), Spacing = 2 };
        textStack.Children.Add(CreateLabel(loader, "SelviMexCollectionTitle", "TitleText"));
        textStack.Children.Add(CreateLabel(loader, "SelviMexCollectionAbstract", "AbstractText"));
        textStack.Children.Add(CreateLabel(loader, "SelviMexDate", "TimeStamp"));
        if (horizontal)
            Grid.SetColumn(textStack, 1);
        else
            Grid.SetRow(textStack, 1);
        cardGrid.Children.Add(textStack);

        cardBorder.Content = cardGrid;
        containerGrid.Children.Add(cardBorder);
        return containerGrid;
    }

    /// <summary>
    /// Builds a label bound to path that truncates at the tail. styleKey is applied only if it
    /// resolves to a Style; otherwise the label keeps default styling.
    /// </summary>
    static Label CreateLabel(TemplateLoader loader, string styleKey, string path)
    {
        var label = new Label { LineBreakMode = LineBreakMode.TailTruncation };
        if (loader.FindResource(styleKey) is Style style)
            label.Style = style;
        label.SetBinding(Label.TextProperty, new Binding(path));
        return label;
    }
}
