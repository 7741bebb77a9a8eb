/*
 * Builds the item views for five data templates in code, in place of the views the dictionary's
 * markup would create. The constructor loads the markup first, then finds each template by key and
 * sets its CreateContent to a lambda that passes one of the static factory methods to CreateView,
 * which wraps it in a VirtualView. Each factory creates a cell, binds the cell's bindable
 * properties to members of ObroLixViewModel, and fills one of the cell's slot views (MediaView,
 * TitleView, ThirdLineMainView or SecondLineMainView) with a Grid whose children bind by
 * property-name strings. The factories keep no fields or shared state, so each call returns a new,
 * independent cell.
 */
using RensaTix.Models;
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.Localization;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixResourceDictionary : ResourceDictionary
{
	/// <summary>
	/// Changes the view-building step of templates declared in markup, without redefining the
	/// templates themselves, so any list that already refers to these keys picks up the code-built
	/// cells.
	/// </summary>
	public ObroLixResourceDictionary()
	{
		// Must run before the lookups below: the keyed templates only exist in the dictionary once
		// the markup is loaded. The MAUI ResourceDictionary indexer throws KeyNotFoundException
		// for an absent key, so each key used below must be declared in the markup.
		InitializeComponent();

        // The type pattern skips a key whose entry exists but is not a DataTemplate; it does not
        // guard against a missing key, which the indexer already rejects.
        if (this["ObroLixCell"] is DataTemplate dataTemplate)
        {
            // The lambda is stored, not run here. Each time the template's content is requested,
            // it calls CreateView again, so every realized item gets its own cell instance built
            // by CreateObroLixCell.
            dataTemplate.CreateContent = () => CreateView(CreateObroLixCell);
        }

        // The same pattern for the list-row template; its factory builds the compact row with a
        // fixed-size thumbnail.
        if (this["ObroLixListCell"] is DataTemplate ListdataTemplate)
        {
            ListdataTemplate.CreateContent = () => CreateView(CreateObroLixListCell);
        }

        // The same pattern for the small template that shows owner, owner kind and date.
        if (this["ObroLixTinyCell"] is DataTemplate TinydataTemplate)
        {
            TinydataTemplate.CreateContent = () => CreateView(CreateObroLixTinyCell);
        }

        // The same pattern for the template that shows title, description, cover image and three
        // icon labels.
        if (this["ObroLixFuncCell"] is DataTemplate funcDataTemplate)
        {
            funcDataTemplate.CreateContent = () => CreateView(CreateObroLixFuncCell);
        }

        // The story template gets a factory too, though its factory sets no slot view of its own.
        if (this["ObroLixStoryCell"] is DataTemplate storyDataTemplate)
        {
            storyDataTemplate.CreateContent = () => CreateView(CreateObroLixStoryCell);
        }

    }

    /// <summary>
    /// Builds the card layout: fixed width, then a three-row MediaView with the image in row 0, the
    /// badge in row 1 and the name in row 2. Both row-1 children share the row, so the badge label
    /// sits on top of the bordered effects view.
    /// </summary>
    private static ObroLixCell CreateObroLixCell()
    {
        // WidthRequest comes from GlobalSetting.ObjetMaxWidth, so every card in a list gets the
        // same requested width.
        ObroLixCell cell = new ObroLixCell
        {
            WidthRequest = GlobalSetting.ObjetMaxWidth,
        };
        // All bindings are compiled, typed lambdas over ObroLixViewModel. The item bound to the
        // card must be that type or these paths do not resolve. OneWay means the card never writes
        // back to the item.
        cell.SetBinding(ObroLixCell.LoadedCommandProperty, static (ObroLixViewModel item) => item.LoadedCommand, mode: BindingMode.OneWay);
        // The card gets the cover image as a property; the image child in MediaView binds
        // separately by the path "ObjetCustomImage".
        cell.SetBinding(ObroLixCell.CoverImageProperty, static (ObroLixViewModel item) => item.CoverImage, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixCell.CommandProperty, static (ObroLixViewModel item) => item.Command, mode: BindingMode.OneWay);
        // The menu parameter is handed to the card as is; in the list row the same member also
        // decides whether the menu icon shows.
        cell.SetBinding(ObroLixCell.ObroLixCodeMneuCommandParamProperty, static (ObroLixViewModel item) => item.ObroLixCodeMneuCommandParam, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixCell.ObroLixClassCodeProperty, static (ObroLixViewModel item) => item.ObroLixClassCode, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixCell.ObroLixCodeProperty, static (ObroLixViewModel item) => item.ObroLixCode, mode: BindingMode.OneWay);
        // Selection state flows only from the item into the card. The MediaView grid also binds
        // its background through Graphic.BindingContextIsSelectedColorProperty.
        cell.SetBinding(ObroLixCell.IsSelectedProperty, static (ObroLixViewModel item) => item.IsSelected, mode: BindingMode.OneWay);

        // View spécifique BindingContext

        cell.MediaView = new Grid
        {
            RowSpacing = 12,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            },
            Children =
            {
                new Image()
                    .WithWidthRequest(80)
                    .WithHeightRequest(80)
                    .Top()
                    .CenterHorizontal()
                    .WithAspect(Aspect.AspectFit)
                    .WithRow(0)
                    .WithContextualBackgroundColor(Colors.DarkCyan)
                    .WithExpandedClipWithRow(0, 80)
                    .Assign(out Image obroLixImage)
                    .WithSource(ObjetExtension.GetObroLixImage())
                    .WithIsVisible()
                    .BindSourceAs("ObjetCustomImage")
                    .WithIsVisible()
                    .Grid(),

                new SfEffectsView()
                    .WithRow(1)
                    .CenterVertical()
                    .WithContent(
                        new Border()
                        {
                            Stroke = Colors.Black,
                            StrokeThickness = 1
                        }
                    )
                    .Assign(out var badgeBorder),
                new Label()
                    .WithRow(1)
                    .WithFontSize(10)
                    .CenterVertical()
                    .CenterHorizontal()
                    .WithPadding(5)
                    .WithFontFamily(FontExtension.IconFontFamily)
                    .AsBlack()
                    .WithTextType(Syncfusion.Maui.Toolkit.TextElement.TextType.Icon)
                    .WithText("")
                    .Paragon("Label_Badge", false)
                    .BindIsVisibleAs("ObroLixBadgeIcon", expression: item => ((string)item) != "")
                    .WithContent("ObroLixBadgeIcon")
                    .BindTextAs(isConvertToEncoding: true)
                    .Assign(out Label obroLixBadgeIcon),

                new Label()
                    .WithRow(2)
                    .Center()
                    .WithNoMargin()
                    .WithFontSize(13)
                    .WithMinimumHeightRequest(60)
                    .WithLineBreakMode(LineBreakMode.WordWrap)
                    .Assign(out Label obroLixName)
                    .WithTab()
                    .WithContent("ObjetName")
                    .BindTextTo("ObjetNameText")
                    .Paragon("Label_ObjetName", false)
                    .WithIsVisible()
                    .Grid()
            }
        }
        .BindBackgroundColor(Graphic.BindingContextIsSelectedColorProperty)
        ;

        // The card is returned with its bindings but no BindingContext; the collection sets the
        // context when it assigns an item to the realized view.
        return cell;
    }

    /// <summary>
    /// Builds the list row: a fixed 60 by 60 MediaView holding a 50 by 50 image, plus a TitleView
    /// with the name, the badge and the menu icon in three columns.
    /// </summary>
    private static ObroLixListCell CreateObroLixListCell()
    {
        // The empty initializer sets no properties; layout comes from the slot views assigned
        // below.
        ObroLixListCell cell = new ObroLixListCell
        {
        };
        // Tap and long press both bind to item.Command; only the parameter differs, CommandParam
        // for a tap and LongPressCommandParam for a long press, so one command receives both
        // gestures.
        cell.SetBinding(ObroLixListCell.CommandProperty, static (ObroLixViewModel item) => item.Command, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixListCell.CommandParamProperty, static (ObroLixViewModel item) => item.CommandParam, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixListCell.LongPressCommandProperty, static (ObroLixViewModel item) => item.Command, mode: BindingMode.OneWay);
        // If the item leaves LongPressCommandParam null, the long press still reaches the same
        // command, with a null parameter.
        cell.SetBinding(ObroLixListCell.LongPressCommandParamProperty, static (ObroLixViewModel item) => item.LongPressCommandParam, mode: BindingMode.OneWay);
        // The name is bound twice: here as a cell property, and again on the title label through
        // the path "ObjetNameText".
        cell.SetBinding(ObroLixListCell.ObjetNameTextProperty, static (ObroLixViewModel item) => item.ObjetNameText, mode: BindingMode.OneWay);

        // View spécifique BindingContext

        cell.MediaView = new Grid
        {
            WidthRequest = 60,
            HeightRequest = 60,
            MaximumHeightRequest = 60,
            BackgroundColor = Colors.DarkCyan,
            Children =
            {
                new Image()
                    .WithWidthRequest(50)
                    .WithHeightRequest(50)
                    .CenterHorizontal()
                    .WithAspect(Aspect.AspectFit)
                    .Top()
                    .WithRow(0)
                    .WithExpandedClipWithRow(0, 50)
                    .WithSource(ObjetExtension.GetObroLixImage())
                    .WithIsVisible()
                    .BindSourceAs("ObjetCustomImage")
                    .WithIsVisible()
                    .WithContextualBackgroundColor(Colors.DarkCyan)
            }
        };

        // The star column lets the name take the remaining width and wrap. The badge and the menu
        // icon keep their natural width on the right. The menu icon and its frame are hidden
        // whenever ObroLixCodeMneuCommandParam is null, so items without a menu show no empty
        // slot.
        cell.TitleView = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            },

            Children =
            {
                new Label()
                    .Center()
                    .WithNoMargin()
                    .WithFontSize(12)
                    .WithMaximumHeightRequest(30)
                    .WithLineBreakMode(LineBreakMode.WordWrap)
                    .WithColumn(0)
                    .Assign(out Label obroLixName)
                    .WithTab()
                    .WithContent("ObjetName")
                    .BindTextTo("ObjetNameText")
                    .Paragon("Label_ObjetName", false),

                new SfEffectsView()
                    .Top()
                    .WithRow(0)
                    .WithColumn(1)
                    .WithMargin(12, 3, 8, 0)
                    .Assign(out SfEffectsView ObroLixBadgeIconBorder)
                    .WithContent(
                        new Border()
                        {
                            Padding = new Thickness(3),
                            Content = new Label()
                                .WithFontSize(11)
                                .WithFontFamily(FontExtension.IconFontFamily)
                                .WithTextType(Syncfusion.Maui.Toolkit.TextElement.TextType.Icon)
                                .WithText("")
                                .Paragon("Label_Badge", false)
                                .BindIsVisibleAs("ObroLixBadgeIcon", expression: item => ((string)item) != "")
                                .WithContent("ObroLixBadgeIcon")
                                .BindTextAs(isConvertToEncoding: true)
                                .Assign(out Label obroLixBadgeIcon),
                        }
                    )
                    .WithIsVisible(),

                new SfEffectsView()
                    .Top()
                    .WithRow(0)
                    .WithColumn(2)
                    .WithMargin(0, 3, 8, 0)
                    .WithNoBorder()
                    .Assign(out SfEffectsView ObroLixCodeMneuBorder)
                    .WithContent(
                        new Border()
                        {
                            Padding = new Thickness(3),
                            WidthRequest = 45,
                            Content = new Label()
                                .WithFontSize(11)
                                .WithFontFamily(FontExtension.IconFontFamily)
                                .WithTextType(Syncfusion.Maui.Toolkit.TextElement.TextType.Icon)
                                .WithText("")
                                .Paragon("Label_Badge", false)
                                .BindIsVisibleAs("ObroLixCodeMneuCommandParam", expression: item => ((CommandParamData)item) != null)
                                .WithContent("ObroLixCodeMneuCommandParam")
                                .BindTextAs(isConvertToEncoding: true)
                                .Assign(out Label ObroLixCodeMneuIcon),
                        }
                    )
                    .BindIsVisibleAs("ObroLixCodeMneuCommandParam", expression: item => ((CommandParamData)item) != null)
            }
        };

        // Only MediaView and TitleView are filled here; any other slot of ObroLixListCell keeps
        // whatever the cell sets itself.
        return cell;
    }

    /// <summary>
    /// Builds the small cell: padding of 3 on all sides, and a third line with the owner-kind icon
    /// on the left, the owner name taking the star column, and the date aligned to the end on the
    /// right.
    /// </summary>
    private static ObroLixTinyCell CreateObroLixTinyCell()
    {
        // The outer padding keeps the three-column grid 3 units inside the cell on every side.
        ObroLixTinyCell cell = new ObroLixTinyCell
        {
            Padding = new Thickness(3),
        };
        // The date is bound to the cell and also shown by the right-hand label through the path
        // "Date"; both read the same item member.
        cell.SetBinding(ObroLixTinyCell.DateProperty, static (ObroLixViewModel item) => item.Date, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixTinyCell.ObjetOwnerTImageProperty, static (ObroLixViewModel item) => item.ObjetOwnerTImage, mode: BindingMode.OneWay);
        // The owner name label binds the same "ObjetOwner" path, so the cell property and the
        // visible text stay in step.
        cell.SetBinding(ObroLixTinyCell.ObjetOwnerProperty, static (ObroLixViewModel item) => item.ObjetOwner, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixTinyCell.ObjetOwnerKindProperty, static (ObroLixViewModel item) => item.ObjetOwnerKind, mode: BindingMode.OneWay);
        // Besides being given to the cell, Command controls the owner-kind icon: that label binds
        // its visibility to "Command" and shows only when the item's command is not null.
        cell.SetBinding(ObroLixTinyCell.CommandProperty, static (ObroLixViewModel item) => item.Command, mode: BindingMode.OneWay);

        // View spécifique BindingContext

        cell.ThirdLineMainView = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },

            Children =
            {
                new SfEffectsView()
                    .Top()
                    .WithPadding(3, 0, 3, 0)
                    .WithColumn(0)
                    .Assign(out SfEffectsView ObroLixBadgeIconBorder)
                    .WithContent(
                        new Label()
                            .WithFontSize(10)
                            .WithFontFamily(FontExtension.IconFontFamily)
                            .WithTextType(Syncfusion.Maui.Toolkit.TextElement.TextType.Icon)
                            .WithText("")
                            .Paragon("Label_OwnerKind", false)
                            .BindIsVisibleAs("Command", expression: item => item != null)
                            .WithContent("ObjetOwnerKind")
                            .BindTextAs(isConvertToEncoding: true)
                            .Assign(out Label obroLixBadgeIcon),
                        SfEffectsView.TouchDownEffectProperty, new TouchEffect
                        {
                            Color = Colors.Black.WithAlpha(alpha: 0.15f)
                        }
                    )
                    .WithIsVisible(),

                new Label()
                    .WithFontSize(12)
                    .Center()
                    .WithColumn(1)
                    .WithLineBreakMode(LineBreakMode.WordWrap)
                    .WithContent("ObjetOwner")
                    .BindTextTo("ObjetOwner")
                    .Paragon("Label_ObjetOwner", false),

                new Label()
                    .WithFontSize(10)
                    .Top()
                    .End()
                    .WithRow(0)
                    .WithColumn(2)
                    .WithContent("Date")
                    .BindTextTo("Date")
                    .Paragon("Label_Date", false)
            }
        };

        // The cell is returned with only ThirdLineMainView filled among the slots in this method.
        return cell;
    }


    /// <summary>
    /// Builds the function cell: eight bindings for title, description, cover, story-chat flag,
    /// access text and three icons, then a second-line grid with three small labels in auto, star
    /// and auto columns.
    /// </summary>
    private static ObroLixFuncCell CreateObroLixFuncCell()
    {
        // No properties are set at construction; all content comes from the bindings and
        // SecondLineMainView.
        ObroLixFuncCell cell = new ObroLixFuncCell
        {
        };
        cell.SetBinding(ObroLixFuncCell.TitleTextProperty, static (ObroLixViewModel item) => item.TitleText, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixFuncCell.DescriptionTextProperty, static (ObroLixViewModel item) => item.DescriptionText, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixFuncCell.CoverImageProperty, static (ObroLixViewModel item) => item.CoverImage, mode: BindingMode.OneWay);
        // IsActiveStoryChat is only passed to the cell; nothing in the grid below reads it.
        cell.SetBinding(ObroLixFuncCell.IsActiveStoryChatProperty, static (ObroLixViewModel item) => item.IsActiveStoryChat, mode: BindingMode.OneWay);
        // AccessControlText also drives the column-0 label, which is hidden when the string equals
        // "".
        cell.SetBinding(ObroLixFuncCell.AccessControlTextProperty, static (ObroLixViewModel item) => item.AccessControlText, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixFuncCell.IconFuncGroupProperty, static (ObroLixViewModel item) => item.IconFuncGroup, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixFuncCell.IconFuncGeoGeoProperty, static (ObroLixViewModel item) => item.IconFuncGeoGeo, mode: BindingMode.OneWay);
        // IconFuncKind, IconFuncGroup and IconFuncGeoGeo are given to the cell; the grid shows
        // only IconFuncKind and IconFuncGroup, each hidden when equal to "".
        cell.SetBinding(ObroLixFuncCell.IconFuncKindProperty, static (ObroLixViewModel item) => item.IconFuncKind, mode: BindingMode.OneWay);

        // View spécifique BindingContext

        cell.SecondLineMainView = new Grid
        {
            Padding = new Thickness(6, 0, 6, 3),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },

            Children =
            {
                new Label()
                    .WithFontSize(10)
                    .BindIsVisibleAs("AccessControlText", expression: item => ((string)item) != "")
                    .BindTextAs()
                    .WithColumn(0)
                    .Paragon("Label_AccessControl", false),

                new Label()
                    .WithFontSize(10)
                    .WithColumn(1)
                    .Center()
                    .BindIsVisibleAs("IconFuncKind", expression: item => ((string)item) != "")
                    .BindTextAs(isConvertToEncoding: true)
                    .WithColumn(1)
                    .Paragon("Label_FuncKind", false),

                new Label()
                    .WithFontSize(10)
                    .WithColumn(2)
                    .End()
                    .BindIsVisibleAs("IconFuncGroup", expression: item => ((string)item) != "")
                    .BindTextAs(isConvertToEncoding: true)
                    .WithColumn(2)
                    .Paragon("Label_FuncGroup", false)
            }
        };

        // SecondLineMainView is the only slot filled; the title, description and cover are left to
        // the cell's own layout through its bound properties.
        return cell;
    }


    /// <summary>
    /// Builds the story cell with only three bindings and no slot view; everything it shows comes
    /// from ObroLixStoryCell's own layout.
    /// </summary>
    private static ObroLixStoryCell CreateObroLixStoryCell()
    {
        // Like the function cell, it is created with no initial properties.
        ObroLixStoryCell cell = new ObroLixStoryCell
        {
        };
        // Title and description use the same view-model members as the function cell, so one item
        // type can feed both templates.
        cell.SetBinding(ObroLixStoryCell.TitleTextProperty, static (ObroLixViewModel item) => item.TitleText, mode: BindingMode.OneWay);
        cell.SetBinding(ObroLixStoryCell.DescriptionTextProperty, static (ObroLixViewModel item) => item.DescriptionText, mode: BindingMode.OneWay);
        // Only IconFuncGroup of the icon members is bound here; the kind and location icons are
        // not given to this cell.
        cell.SetBinding(ObroLixStoryCell.IconFuncGroupProperty, static (ObroLixViewModel item) => item.IconFuncGroup, mode: BindingMode.OneWay);

        // View spécifique BindingContext

        return cell;
    }


    /// <summary>
    /// Takes a factory, not a built view, and gives it to VirtualView, so when the view is built is
    /// decided by VirtualView. Every constructor lambda above goes through this method; being
    /// public and static, other code can wrap its own factories the same way.
    /// </summary>
    public static View CreateView(Func<View> createView)
    { 
        // A new VirtualView is created on each call, so each template realization gets its own
        // wrapper around the factory.
        return new VirtualView(createView);
    }

}
