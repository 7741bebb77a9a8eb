/*
 * Builds every chat resource in code: label styles, converters, colours and sizes, the send
 * button, input and editor styles, and one data template per kind of talk item, joined in a
 * selector under "talkitemDataTemplateSelector". Each DataTemplate wraps a loader that runs again
 * for every item it shows, and most loaders put their content into CreateTalkBubble, so all
 * message kinds share one frame and differ only inside it. Those loaders read the styles,
 * converter and maximum width from this dictionary by key when an item is built. Label colours are
 * different: they are resolved through FindResource once, when InitializeComponent creates the
 * label styles.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using DravaRen.Helpers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Xaml.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;

namespace RensaTix.Views.PELTAVIATalk
{
    public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
    {
    	/// <summary>
    	/// Label styles resolve colour keys at creation, so those keys must already exist here or
    	/// in application resources.
    	/// </summary>
    	private void InitializeComponent()
    	{
    		this.Add("ChatTimestampLabel", this.CreateChatLabelStyle(10d, "Gray900", "White"));
    		this.Add("ChatUserNameLabel", this.CreateChatLabelStyle(14d, "Black", "White"));
    		this.Add("ChatObjetCodeLabel", this.CreateChatLabelStyle(12d, "Black", "White"));

    		this.Add("InvertedBoolConverter", new InvertedBoolConverter());
    		this.Add("IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
    		this.Add("IsObjectNotNullOrEmptyConverter", new IsNotNullConverter());
    		this.Add("obrolixcodevalueconverter", new ReadableObroLixCodeValueConverter());

    		this.Add("RensaTixBackgroundColor", Color.FromRgb(0xE3, 0xF2, 0xFD));
    		this.Add("RensaTixMenuBackgroundColor", Color.FromRgb(0xEC, 0xEF, 0xF1));
    		this.Add("RensaTixMenuItemBackgroundColor", Colors.White);
    		this.Add("RensaTixMenuItemHeaderTextColor", Colors.Black);
    		this.Add("RensaTixMenuItemDescriptionTextColor", Colors.DarkGray);
    		this.Add("RensaTixInputSectionBackgroundColor", Colors.White);
    		this.Add("RensaTixSendBackgroundColor", Color.FromRgb(0x4D, 0x65, 0xF9));
    		this.Add("RensaTixInMenuBackgroundColor", Colors.White);
    		this.Add("RensaTixInMenuOpacity", 1d);
    		this.Add("RensaTixInMenuIconSize", 16d);
    		this.Add("RensaTixItemMaxiWidth", 800d);
    		this.Add("RensaTixItemMaxiHeight", 800d);
    		this.Add("ChatInputPadding", new Microsoft.Maui.Thickness(24d, 0d, 24d, 0d));

    		var sendMenuButtonStyle = new Style(typeof(SfButton));
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundProperty, Value = Brush.White });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = ButtonBase.ImageAlignmentProperty, Value = Syncfusion.Maui.Core.Alignment.Top });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = ButtonBase.FontSizeProperty, Value = 11d });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = Colors.Black });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = SfButton.StrokeThicknessProperty, Value = 0d });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = SfButton.CornerRadiusProperty, Value = new Microsoft.Maui.CornerRadius(4d) });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = ButtonBase.StrokeProperty, Value = Brush.Transparent });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = ButtonBase.ImageSizeProperty, Value = 22d });
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = ButtonBase.VerticalTextAlignmentProperty, Value = Microsoft.Maui.TextAlignment.Start });
    		var buttonNormalState = new VisualState { Name = "Normal" };
    		buttonNormalState.Setters.Add(new Setter { Property = SfButton.BackgroundProperty, Value = Brush.White });
    		var buttonDisabledState = new VisualState { Name = "Disabled" };
    		buttonDisabledState.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 });
    		var buttonCommonStates = new VisualStateGroup { Name = "CommonStates" };
    		buttonCommonStates.States.Add(buttonNormalState);
    		buttonCommonStates.States.Add(buttonDisabledState);
    		var buttonStateGroups = new VisualStateGroupList();
    		buttonStateGroups.Add(buttonCommonStates);
    		sendMenuButtonStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = buttonStateGroups });
    		this.Add("RensaTixSendMenuButton", sendMenuButtonStyle);

    		var inputLayoutStyle = new Style(typeof(SfTextInputLayout));
    		inputLayoutStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundProperty, Value = Brush.Transparent });
    		inputLayoutStyle.Setters.Add(new Setter { Property = SfTextInputLayout.OutlineCornerRadiusProperty, Value = 12d });
    		inputLayoutStyle.Setters.Add(new Setter { Property = SfTextInputLayout.InputViewPaddingProperty, Value = new Microsoft.Maui.Thickness(16d, 8d, 16d, 4d) });
    		this.Add("RensaTixInputLayout", inputLayoutStyle);

    		var editorStyle = new Style(typeof(Editor));
    		editorStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
    		editorStyle.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = Colors.Black });
    		editorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
    		editorStyle.Setters.Add(new Setter { Property = Editor.FontFamilyProperty, Value = "OpenSansRegular" });
    		editorStyle.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = 16d });
    		editorStyle.Setters.Add(new Setter { Property = Editor.PlaceholderColorProperty, Value = Colors.LightGray });
    		var editorNormalState = new VisualState { Name = "Normal" };
    		var editorDisabledState = new VisualState { Name = "Disabled" };
    		editorDisabledState.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = Colors.Gray });
    		var editorCommonStates = new VisualStateGroup { Name = "CommonStates" };
    		editorCommonStates.States.Add(editorNormalState);
    		editorCommonStates.States.Add(editorDisabledState);
    		var editorStateGroups = new VisualStateGroupList();
    		editorStateGroups.Add(editorCommonStates);
    		editorStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = editorStateGroups });
    		this.Add("RensaTixEditor", editorStyle);

    		var timeStampTemplate = new DataTemplate(this.LoadTimeStampTemplate);
    		this.Add("timeStampTemplate", timeStampTemplate);
    		var genericTextTemplate = new DataTemplate(this.LoadGenericTextTemplate);
    		this.Add("genericTextTemplate", genericTextTemplate);
    		var obroLixDataTemplate = new DataTemplate(this.LoadObroLixDataTemplate);
    		this.Add("obroLixDataTemplate", obroLixDataTemplate);
    		var imagesDataTemplate = new DataTemplate(this.LoadImagesDataTemplate);
    		this.Add("imagesDataTemplate", imagesDataTemplate);
    		var filesDataTemplate = new DataTemplate(this.LoadFilesDataTemplate);
    		this.Add("filessDataTemplate", filesDataTemplate);
    		var urlDataTemplate = new DataTemplate(this.LoadUrlDataTemplate);
    		this.Add("urlDataTemplate", urlDataTemplate);
    		var videoDataTemplate = new DataTemplate(this.LoadVideoDataTemplate);
    		this.Add("videoDataTemplate", videoDataTemplate);
    		var mapDataTemplate = new DataTemplate(this.LoadMapDataTemplate);
    		this.Add("mapDataTemplate", mapDataTemplate);
    		var audioDataTemplate = new DataTemplate(this.LoadAudioDataTemplate);
    		this.Add("audioDataTemplate", audioDataTemplate);
    		var messageDataTemplate = new DataTemplate(this.LoadMessageDataTemplate);
    		this.Add("messageDataTemplate", messageDataTemplate);

    		var talkItemTemplateSelector = new PELTAVIATalkDataItemDataTemplateSelector
    		{
    			ObroLixTalkItem = obroLixDataTemplate,
    			AudioDataTalkItem = audioDataTemplate,
    			EventDataTalkItem = genericTextTemplate,
    			FileDataTalkItem = filesDataTemplate,
    			GenericTextTalkItem = genericTextTemplate,
    			ImageDataTalkItem = imagesDataTemplate,
    			ImageListDataTalkItem = imagesDataTemplate,
    			MapDataTalkItem = mapDataTemplate,
    			MessageDataTalkItem = messageDataTemplate,
    			TimestampTalkItem = timeStampTemplate,
    			URLDataTalkItem = urlDataTemplate,
    			VideoDataTalkItem = videoDataTemplate
    		};
    		this.Add("talkitemDataTemplateSelector", talkItemTemplateSelector);
    	}

    	/// <summary>
    	/// Date line between the days of a talk.
    	/// </summary>
    	private object LoadTimeStampTemplate() => new TimeStampTemplate().LoadDataTemplate();

    	/// <summary>
    	/// Generic text and plain messages build the same bubble around the message label; the
    	/// selector also gives event items this generic template.
    	/// </summary>
    	private object LoadGenericTextTemplate() => this.CreateTalkBubble(this.CreateMessageLabel());

    	private object LoadMessageDataTemplate() => this.CreateTalkBubble(this.CreateMessageLabel());

    	/// <summary>
    	/// An objet shared into the talk: its readable code above the message.
    	/// </summary>
    	private object LoadObroLixDataTemplate()
    	{
    		// The style and converter are read from this dictionary by key each time an item is
    		// built, and the indexer throws if either key is absent.
    		var codeLabel = new Label { Style = (Style)this["ChatObjetCodeLabel"] };
    		codeLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.ObroLixCode), converter: (IValueConverter)this["obrolixcodevalueconverter"]));
    		var stack = new VerticalStackLayout { Spacing = 4d };
    		stack.Add(codeLabel);
    		stack.Add(this.CreateMessageLabel());
    		return this.CreateTalkBubble(stack);
    	}

    	/// <summary>
    	/// Images of the message; the item loads the first downloaded one into CurrentImageSource.
    	/// </summary>
    	private object LoadImagesDataTemplate()
    	{
    		// The fixed 200 by 200 size with AspectFill crops every picture to a square;
    		// image-list items use this template too, so they also show the single
    		// CurrentImageSource.
    		var image = new Image
    		{
    			Aspect = Aspect.AspectFill,
    			HeightRequest = 200d,
    			WidthRequest = 200d,
    			IsOpaque = true
    		};
    		// Binding paths come from nameof, so renaming a view model property keeps them
    		// matched.
    		image.SetBinding(Image.SourceProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.CurrentImageSource)));
    		return this.CreateTalkBubble(image);
    	}

    	/// <summary>
    	/// A file: its name, and the message text under it.
    	/// </summary>
    	private object LoadFilesDataTemplate() => this.CreateTalkBubble(this.CreateIconRow("file_48.png", nameof(PELTAVIATalkViewItemViewModel.FileName), nameof(PELTAVIATalkViewItemViewModel.ChatMessageText)));

    	/// <summary>
    	/// The title line uses middle truncation and the URL under it tail truncation, so a long
    	/// link still fits on one line.
    	/// </summary>
    	private object LoadUrlDataTemplate() => this.CreateTalkBubble(this.CreateIconRow("link_w_64.png", nameof(PELTAVIATalkViewItemViewModel.UrlTitle), nameof(PELTAVIATalkViewItemViewModel.Url)));

    	/// <summary>
    	/// Video: the media card with its preview, play mark and transfer progress.
    	/// </summary>
    	private object LoadVideoDataTemplate() => new TalkItemTemplate { root = this }.LoadDataTemplate();

    	/// <summary>
    	/// A place: its map image, then title and address.
    	/// </summary>
    	private object LoadMapDataTemplate()
    	{
    		// A 240 by 160 frame, cropped by AspectFill, sits above the icon row.
    		var mapImage = new Image
    		{
    			Aspect = Aspect.AspectFill,
    			HeightRequest = 160d,
    			WidthRequest = 240d,
    			IsOpaque = true
    		};
    		mapImage.SetBinding(Image.SourceProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.CurrentImageSource)));
    		var stack = new VerticalStackLayout { Spacing = 4d };
    		stack.Add(mapImage);
    		stack.Add(this.CreateIconRow("map_w_64.png", nameof(PELTAVIATalkViewItemViewModel.MapTitle), nameof(PELTAVIATalkViewItemViewModel.MapAddress)));
    		return this.CreateTalkBubble(stack);
    	}

    	/// <summary>
    	/// A null subtitle path makes CreateIconRow add only the title line, so an audio item shows
    	/// the play icon and its message text alone.
    	/// </summary>
    	private object LoadAudioDataTemplate() => this.CreateTalkBubble(this.CreateIconRow("play_w_64.png", nameof(PELTAVIATalkViewItemViewModel.ChatMessageText), null));

    	/// <summary>
    	/// The message text; its size follows the "FontSize" entry the dictionary renews when the
    	/// creative mode changes.
    	/// </summary>
    	private Label CreateMessageLabel()
    	{
    		// The local size of 14 is set before the dynamic resource is attached.
    		var label = new Label
    		{
    			FontSize = 14d,
    			LineBreakMode = LineBreakMode.WordWrap,
    			TextColor = Colors.Black
    		};
    		// The key is the property name from nameof, the same key the static-change handler
    		// removes and adds again, so the label follows each renewed entry.
    		label.SetDynamicResource(Label.FontSizeProperty, nameof(PELTAVIATalkViewItemViewModel.FontSize));
    		label.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.ChatMessageText)));
    		return label;
    	}

    	/// <summary>
    	/// An icon beside a title line and, when a second path is given, a smaller line under it.
    	/// </summary>
    	private Grid CreateIconRow(string icon, string titlePath, string subTitlePath)
    	{
    		// Column 0 is Auto and sized by the 32-unit icon; column 1 is Star and takes the
    		// remaining width for the text.
    		var grid = new Grid { ColumnSpacing = 8d };
    		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
    		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
    		// No column is set on the icon, so it stays in column 0.
    		grid.Add(new Image
    		{
    			Aspect = Aspect.AspectFit,
    			HeightRequest = 32d,
    			WidthRequest = 32d,
    			Source = ImageSource.FromFile(icon),
    			VerticalOptions = LayoutOptions.Center
    		});
    		var textStack = new VerticalStackLayout { VerticalOptions = LayoutOptions.Center };
    		var titleLabel = new Label
    		{
    			FontSize = 14d,
    			FontAttributes = FontAttributes.Bold,
    			LineBreakMode = LineBreakMode.MiddleTruncation,
    			TextColor = Colors.Black
    		};
    		titleLabel.SetBinding(Label.TextProperty, new Binding(titlePath));
    		textStack.Add(titleLabel);
    		// Only a non-null path adds the smaller line, so callers opt out of it with null.
    		if (subTitlePath != null)
    		{
    			var subTitleLabel = new Label
    			{
    				FontSize = 12d,
    				LineBreakMode = LineBreakMode.TailTruncation,
    				TextColor = Colors.DarkGray
    			};
    			subTitleLabel.SetBinding(Label.TextProperty, new Binding(subTitlePath));
    			textStack.Add(subTitleLabel);
    		}
    		// The text stack is moved to column 1 before it is added, beside the icon.
    		Grid.SetColumn(textStack, 1);
    		grid.Add(textStack);
    		return grid;
    	}

    	/// <summary>
    	/// The bubble every message shares: the sender's picture and name for a peer's message, the
    	/// content on the item's colour, the time under it. A tap and a long press both send
    	/// ChatItemCommand, with the item's menu or long-press parameter.
    	/// </summary>
    	private object CreateTalkBubble(View content)
    	{
    		// The outer grid spans the whole row, and the inner grid is capped at the
    		// "RensaTixItemMaxiWidth" entry and placed by HorMode, so a bubble sits at one side of
    		// a full-width row.
    		var rootGrid = new Grid { HorizontalOptions = LayoutOptions.Fill };
    		var containerGrid = new Grid
    		{
    			Padding = new Microsoft.Maui.Thickness(4d),
    			ColumnSpacing = 6d,
    			MaximumWidthRequest = (double)this["RensaTixItemMaxiWidth"],
    			VerticalOptions = LayoutOptions.Fill
    		};
    		containerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
    		containerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
    		containerGrid.SetBinding(View.MarginProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.CurrentMargin)));
    		containerGrid.SetBinding(View.HorizontalOptionsProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.HorMode)));
    		// MakeVisible hides the whole item, picture, name, bubble and time together.
    		containerGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.MakeVisible)));

    		var loadedBehavior = new EventToCommandBehavior { EventName = "Loaded" };
    		// Behaviors do not take the binding context of the element they are attached to, so it
    		// is bound to the inner grid's context here; without this the command bindings would
    		// not resolve.
    		loadedBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
    		loadedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.LoadedCommand)));
    		containerGrid.Behaviors.Add(loadedBehavior);

    		var avatarImage = new Image
    		{
    			Aspect = Aspect.AspectFill,
    			HeightRequest = 32d,
    			WidthRequest = 32d,
    			VerticalOptions = LayoutOptions.Start
    		};
    		avatarImage.SetBinding(Image.SourceProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.UserTImage)));
    		// The picture and name are shown only for a peer's message, so the user's own messages
    		// carry neither.
    		avatarImage.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.IsPeer)));
    		containerGrid.Add(avatarImage);

    		var messageStack = new VerticalStackLayout { Spacing = 2d };
    		// The stack and the time label bind HorMode as well, so their contents line up on the
    		// same side as the bubble.
    		messageStack.SetBinding(View.HorizontalOptionsProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.HorMode)));
    		Grid.SetColumn(messageStack, 1);

    		var userNameLabel = new Label { Style = (Style)this["ChatUserNameLabel"] };
    		userNameLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.UserName)));
    		userNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.IsPeer)));
    		messageStack.Add(userNameLabel);

    		var bubbleBorder = new Border
    		{
    			Padding = new Microsoft.Maui.Thickness(12d, 8d),
    			StrokeThickness = 0d,
    			StrokeShape = new RoundRectangle { CornerRadius = new Microsoft.Maui.CornerRadius(12d) },
    			Content = content
    		};
    		bubbleBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.TalkBackgroundColor)));
    		// A tap sends ChatItemCommand with MenuCommandParamData; a press held for 1000 ms
    		// sends the same command with LongPressMenuCommandParamData, so the parameter alone
    		// tells the two gestures apart.
    		var touchBehavior = new TouchBehavior { LongPressDuration = 1000 };
    		// As with the Loaded behavior, the context is taken from the inner grid so the
    		// bindings reach the item.
    		touchBehavior.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: containerGrid));
    		touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.ChatItemCommand)));
    		touchBehavior.SetBinding(TouchBehavior.CommandParameterProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.MenuCommandParamData)));
    		touchBehavior.SetBinding(TouchBehavior.LongPressCommandProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.ChatItemCommand)));
    		touchBehavior.SetBinding(TouchBehavior.LongPressCommandParameterProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.LongPressMenuCommandParamData)));
    		bubbleBorder.Behaviors.Add(touchBehavior);
    		messageStack.Add(bubbleBorder);

    		var timeLabel = new Label { Style = (Style)this["ChatTimestampLabel"] };
    		timeLabel.SetBinding(Label.TextProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.EventTimeStamp)));
    		timeLabel.SetBinding(View.HorizontalOptionsProperty, new Binding(nameof(PELTAVIATalkViewItemViewModel.HorMode)));
    		messageStack.Add(timeLabel);

    		containerGrid.Add(messageStack);
    		rootGrid.Add(containerGrid);
    		return rootGrid;
    	}

    	/// <summary>
    	/// The media card's loader takes its resources from the dictionary that builds it.
    	/// </summary>
    	private sealed partial class TalkItemTemplate
    	{
    		/// <summary>
    		/// LoadVideoDataTemplate sets this field in the object initializer, before
    		/// LoadDataTemplate runs.
    		/// </summary>
    		internal object root;
    	}

    	/// <summary>
    	/// The three chat label styles differ only in size and colour keys; the font family and
    	/// plain attributes are the same for all.
    	/// </summary>
    	private Style CreateChatLabelStyle(double fontSize, string lightColorKey, string darkColorKey)
    	{
    		var style = new Style(typeof(Label));
    		style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
    		// The text colour is added as a theme setter, so it switches between the light and
    		// dark colour as the app theme changes.
    		style.Setters.Add(this.CreateThemeSetter(Label.TextColorProperty, lightColorKey, darkColorKey));
    		style.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.None });
    		style.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "PretendardLight" });
    		return style;
    	}

    	/// <summary>
    	/// Builds a setter whose value follows the light or dark app theme, resolving both colour
    	/// keys once when the style is created.
    	/// </summary>
    	private Setter CreateThemeSetter(BindableProperty property, string lightKey, string darkKey)
    	{
    		var setter = new Setter { Property = property };
    		var themeBinding = new AppThemeBindingExtension
    		{
    			Light = this.FindResource(lightKey),
    			Dark = this.FindResource(darkKey)
    		};
    		// The service provider is built by hand because the markup extension runs outside a
    		// XAML parse.
    		var serviceProvider = new XamlServiceProvider();
    		// AppThemeBinding needs a value target to provide its binding, so the setter's Value
    		// property is supplied as that target.
    		serviceProvider.Add(typeof(IProvideValueTarget), new ValueTargetProvider(setter, typeof(Setter).GetProperty(nameof(Setter.Value))));
    		// ProvideValue returns a binding that becomes the setter's value, so the style holds a
    		// binding rather than a fixed colour.
    		setter.Value = ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(serviceProvider);
    		return setter;
    	}

    	/// <summary>
    	/// Looks in this dictionary first, then in the application's resources; returns null when
    	/// neither has the key, so a missing colour leaves that theme branch empty.
    	/// </summary>
    	private object FindResource(string key)
    	{
    		// A key in this dictionary wins over one with the same name in the application
    		// resources.
    		if (this.TryGetValue(key, out var value))
    			return value;
    		// Checking Application.Current first makes the lookup return null instead of throwing
    		// when no application exists yet.
    		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
    			return value;
    		return null;
    	}
    }
}
