/*
 * Builds this resource dictionary in code: the constructor registers label styles, value
 * converters and data templates under string keys for views to look up.
 */
namespace RensaTix.Views.ObroLix;

using CommunityToolkit.Maui.Converters;
using DravaRen.Helpers;

public partial class ObroLixResourceDictionary : ResourceDictionary
{
	public ObroLixResourceDictionary()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Each key must be unique, since adding a key that is already present throws.
	/// </summary>
	private void InitializeComponent()
	{
		Add("SelviMexCornerRadius", 6d);

		Add("SelviMexTitle", CreateLabelStyle(16d, 1.38, Colors.White, FontAttributes.Bold));
		Add("SelviMexCaption", CreateLabelStyle(18d, 1d, Colors.White, FontAttributes.Bold));
		Add("SelviMexCollectionTitle", CreateLabelStyle(24d, 1d, Colors.White, FontAttributes.Bold));
		Add("SelviMexCollectionAbstract", CreateLabelStyle(14d, 1d, Colors.White, FontAttributes.None));
		Add("SelviMexAbstract", CreateLabelStyle(11d, 1.1, Colors.DarkGray, FontAttributes.None));
		Add("SelviMexDate", CreateLabelStyle(11d, 1.1, Colors.DarkGray, FontAttributes.Italic));
		Add("SelviMexAuthor", CreateLabelStyle(12d, 1.1, Colors.White, FontAttributes.None));

		Add("InvertedBoolConverter", new InvertedBoolConverter());
		Add("IsNotNullOrEmptyConverter", new IsStringNotNullOrEmptyConverter());
		Add("IsObjectNotNullOrEmptyConverter", new IsNotNullConverter());
		Add("obrolixcodevalueconverter", new ReadableObroLixCodeValueConverter());

		Add("ObroLixItemViewTemplate", new DataTemplate(LoadItemViewTemplate));
		Add("ObroLixItemViewSelectorTemplate", new DataTemplate(LoadItemViewSelectorTemplate));
		Add("ObroLixPostingViewTemplate", new DataTemplate(LoadPostingViewTemplate));
		Add("ObroLixPostingSearchViewTemplate", new DataTemplate(LoadPostingSearchViewTemplate));
		Add("SelviMexPostingSearchViewTemplate", new DataTemplate(LoadBookPostingSearchViewTemplate));
		Add("ObroLixChatViewTemplate", new DataTemplate(LoadChatViewTemplate));
		Add("SelviMexCoverTemplate", new DataTemplate(LoadBookCoverTemplate));
		Add("ObroLixCoverTemplate", new DataTemplate(LoadCoverTemplate));
		Add("ObroLixIndexingTemplate", new DataTemplate(LoadIndexingTemplate));
		Add("RensaTixObjetFriendTemplate", new DataTemplate(LoadFriendTemplate));
		Add("chattingRoomDataTemplate", new DataTemplate(LoadChattingRoomTemplate));
	}

	/// <summary>
	/// Each call builds a separate Label style with four setters.
	/// </summary>
	private static Style CreateLabelStyle(double fontSize, double lineHeight, Color textColor, FontAttributes fontAttributes)
	{
		var style = new Style(typeof(Label));
		style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
		style.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
		style.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = textColor });
		style.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = fontAttributes });
		return style;
	}
}
