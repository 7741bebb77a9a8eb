/*
 * Defines a content view whose entire surface is a set of bindable properties describing one talk
 * item: its texts, image, peer flag, colors, margins, layout options and commands. Each property
 * is a static BindableProperty field paired with a CLR wrapper that only calls GetValue or
 * SetValue. No property registers a change callback, validator or coercion, so setting a value
 * runs no logic in this class and only notifies bindings. The constructor is empty, so an instance
 * starts with the registered defaults.
 */
namespace RensaTix.Views.PELTAVIATalk;

public class PELTAVIATalkItemContentView : ContentView
{
    /// <summary>
    /// Registering with nameof(TimeStamp) keeps the bindable name identical to the wrapper, which
    /// XAML and binding lookups rely on; every field below follows this pattern, with the default
    /// value as the last argument.
    /// </summary>
    public static readonly BindableProperty TimeStampProperty = BindableProperty.Create(
        nameof(TimeStamp), typeof(string), typeof(PELTAVIATalkItemContentView), string.Empty);

    public string TimeStamp
    {
        get { return (string)GetValue(TimeStampProperty); }
        set { SetValue(TimeStampProperty, value); }
    }

    /// <summary>
    /// The count is typed as a string rather than a number, so a source bound here must supply
    /// text, and the default empty string stands for "nothing to show" rather than zero.
    /// </summary>
    public static readonly BindableProperty UnreadUserCountProperty = BindableProperty.Create(
        nameof(UnreadUserCount), typeof(string), typeof(PELTAVIATalkItemContentView), string.Empty);

    public string UnreadUserCount
    {
        get { return (string)GetValue(UnreadUserCountProperty); }
        set { SetValue(UnreadUserCountProperty, value); }
    }

    /// <summary>
    /// The default is null, so until a source is set there is no image.
    /// </summary>
    public static readonly BindableProperty UserTImageProperty = BindableProperty.Create(
        nameof(UserTImage), typeof(ImageSource), typeof(PELTAVIATalkItemContentView), null);

    public ImageSource UserTImage
    {
        get { return (ImageSource)GetValue(UserTImageProperty); }
        set { SetValue(UserTImageProperty, value); }
    }

    public static readonly BindableProperty UserNameProperty = BindableProperty.Create(
        nameof(UserName), typeof(string), typeof(PELTAVIATalkItemContentView), string.Empty);

    public string UserName
    {
        get { return (string)GetValue(UserNameProperty); }
        set { SetValue(UserNameProperty, value); }
    }

    /// <summary>
    /// The default new CornerRadius(0) gives all four corners a radius of 0.
    /// </summary>
    public static readonly BindableProperty CurrentCornerRadiusProperty = BindableProperty.Create(
        nameof(CurrentCornerRadius), typeof(CornerRadius), typeof(PELTAVIATalkItemContentView), new CornerRadius(0));

    public CornerRadius CurrentCornerRadius
    {
        get { return (CornerRadius)GetValue(CurrentCornerRadiusProperty); }
        set { SetValue(CurrentCornerRadiusProperty, value); }
    }

    /// <summary>
    /// This flag and the right-side flag below both default to false and are stored independently,
    /// so nothing here stops both from being true at once.
    /// </summary>
    public static readonly BindableProperty LeftSideViewEnableProperty = BindableProperty.Create(
        nameof(LeftSideViewEnable), typeof(bool), typeof(PELTAVIATalkItemContentView), false);

    public bool LeftSideViewEnable
    {
        get { return (bool)GetValue(LeftSideViewEnableProperty); }
        set { SetValue(LeftSideViewEnableProperty, value); }
    }

    public static readonly BindableProperty RightSideViewEnableProperty = BindableProperty.Create(
        nameof(RightSideViewEnable), typeof(bool), typeof(PELTAVIATalkItemContentView), false);

    public bool RightSideViewEnable
    {
        get { return (bool)GetValue(RightSideViewEnableProperty); }
        set { SetValue(RightSideViewEnableProperty, value); }
    }

    /// <summary>
    /// The default false means an item counts as not from a peer until a source sets this.
    /// </summary>
    public static readonly BindableProperty IsPeerProperty = BindableProperty.Create(
        nameof(IsPeer), typeof(bool), typeof(PELTAVIATalkItemContentView), false);

    public bool IsPeer
    {
        get { return (bool)GetValue(IsPeerProperty); }
        set { SetValue(IsPeerProperty, value); }
    }

    /// <summary>
    /// Colors.Transparent is the default, so an unbound item draws no visible background color.
    /// </summary>
    public static readonly BindableProperty TalkBackgroundColorProperty = BindableProperty.Create(
        nameof(TalkBackgroundColor), typeof(Color), typeof(PELTAVIATalkItemContentView), Colors.Transparent);

    public Color TalkBackgroundColor
    {
        get { return (Color)GetValue(TalkBackgroundColorProperty); }
        set { SetValue(TalkBackgroundColorProperty, value); }
    }

    /// <summary>
    /// Thickness.Zero is the default, giving 0 on all four sides.
    /// </summary>
    public static readonly BindableProperty CurrentMarginProperty = BindableProperty.Create(
        nameof(CurrentMargin), typeof(Thickness), typeof(PELTAVIATalkItemContentView), Thickness.Zero);

    public Thickness CurrentMargin
    {
        get { return (Thickness)GetValue(CurrentMarginProperty); }
        set { SetValue(CurrentMarginProperty, value); }
    }

    /// <summary>
    /// Both command properties are typed as the concrete Command class, so SetValue only accepts
    /// values assignable to Command, not arbitrary ICommand implementations.
    /// </summary>
    public static readonly BindableProperty LoadedCommandProperty = BindableProperty.Create(
        nameof(LoadedCommand), typeof(Command), typeof(PELTAVIATalkItemContentView), null);

    public Command LoadedCommand
    {
        get { return (Command)GetValue(LoadedCommandProperty); }
        set { SetValue(LoadedCommandProperty, value); }
    }

    public static readonly BindableProperty MDXItemCommandProperty = BindableProperty.Create(
        nameof(MDXItemCommand), typeof(Command), typeof(PELTAVIATalkItemContentView), null);

    public Command MDXItemCommand
    {
        get { return (Command)GetValue(MDXItemCommandProperty); }
        set { SetValue(MDXItemCommandProperty, value); }
    }

    /// <summary>
    /// The two parameter-data properties default to null and are stored separately, so the menu
    /// path and the long-press path can carry different data.
    /// </summary>
    public static readonly BindableProperty MenuCommandParamDataProperty = BindableProperty.Create(
        nameof(MenuCommandParamData), typeof(CommandParamData), typeof(PELTAVIATalkItemContentView), null);

    public CommandParamData MenuCommandParamData
    {
        get { return (CommandParamData)GetValue(MenuCommandParamDataProperty); }
        set { SetValue(MenuCommandParamDataProperty, value); }
    }

    public static readonly BindableProperty LongPressMenuCommandParamDataProperty = BindableProperty.Create(
        nameof(LongPressMenuCommandParamData), typeof(CommandParamData), typeof(PELTAVIATalkItemContentView), null);

    public CommandParamData LongPressMenuCommandParamData
    {
        get { return (CommandParamData)GetValue(LongPressMenuCommandParamDataProperty); }
        set { SetValue(LongPressMenuCommandParamDataProperty, value); }
    }

    /// <summary>
    /// This and PeerMode both default to LayoutOptions.Fill; nothing in this class switches between
    /// them based on IsPeer.
    /// </summary>
    public static readonly BindableProperty HorModeProperty = BindableProperty.Create(
        nameof(HorMode), typeof(LayoutOptions), typeof(PELTAVIATalkItemContentView), LayoutOptions.Fill);

    public LayoutOptions HorMode
    {
        get { return (LayoutOptions)GetValue(HorModeProperty); }
        set { SetValue(HorModeProperty, value); }
    }

    public static readonly BindableProperty PeerModeProperty = BindableProperty.Create(
        nameof(PeerMode), typeof(LayoutOptions), typeof(PELTAVIATalkItemContentView), LayoutOptions.Fill);

    public LayoutOptions PeerMode
    {
        get { return (LayoutOptions)GetValue(PeerModeProperty); }
        set { SetValue(PeerModeProperty, value); }
    }

    /// <summary>
    /// Adds no setup, so every property keeps its registered default until it is bound or assigned.
    /// </summary>
    public PELTAVIATalkItemContentView()
    {
    }
}
