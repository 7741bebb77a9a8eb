/*
 * Holds the bindable state of one content item and fills it from a DataItem's string properties
 * for text, HTML, PDF, header, map and end-of-book blocks. Each loader switches on Locale:
 * "default" reads the base keys, the listed culture codes read the same keys with the code
 * appended, and any other value matches no case, so the switch sets nothing. Styling goes through
 * the SetTextBlock* helpers, shared fields through LoadCommonData, and the cover image, where
 * there is one, is awaited last. The toolkit's [ObservableProperty] turns each underscored field
 * into a public property that raises PropertyChanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Diagnostics;
using CommunityToolkit.Maui.Media;

using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core.Primitives;
using Plugin.Maui.Audio;
using RensaTix.Models;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.Controls.Shapes;
using System.Globalization;
using System.Net.NetworkInformation;
using Azure.Messaging.WebPubSub;
using Newtonsoft.Json;
using Azure;
using System.Text.RegularExpressions;
using DravaRen;
using DravaRen.Data;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexContentViewItemViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// The toolkit names the generated property after the field as written, so this one is
    /// ContentApectRatio, and bindings must use that spelling.
    /// </summary>
    [ObservableProperty]
    private double  _contentApectRatio = 1.25;


    /// <summary>
    /// Sizes start at double.NaN, and every comparison with NaN is false, so code that reads these
    /// values must test double.IsNaN instead of comparing with a number.
    /// </summary>
    [ObservableProperty]
    private double _collectionViewHeight = double.NaN;

    [ObservableProperty]
    private double _collectionViewWidth = double.NaN;

    [ObservableProperty]
    private double _viewHeight = double.NaN;

    [ObservableProperty]
    private double _viewWidth = double.NaN;

    [ObservableProperty]
    private double _itemViewHeight = double.NaN;

    [ObservableProperty]
    private double _itemViewWidth = double.NaN;

    [ObservableProperty]
    private double _height = double.NaN;

    [ObservableProperty]
    private double _width = double.NaN;

    [ObservableProperty]
    private double _socialViewHeight = double.NaN;

    [ObservableProperty]
    private double _socialViewWidth = double.NaN;

    [ObservableProperty]
    private double _videoViewHeight = double.NaN;

    [ObservableProperty]
    private string _videoSource = "default";

    [ObservableProperty]
    private string _previewModeMessage = string.Empty;

    [ObservableProperty]
    private string _message = string.Empty;

    [ObservableProperty]
    private string _selviMexMoreInfo = string.Empty;

    [ObservableProperty]
    private string _selviMexStoryKind = string.Empty;

    [ObservableProperty]
    private string _authMode = string.Empty;

    [ObservableProperty]
    private string _authModeIcon = string.Empty;

    [ObservableProperty]
    private string _reviewContent = string.Empty;


    /// <summary>
    /// A plain auto-property raises no change notification, so a binding will not see a new value
    /// assigned after the view has read it.
    /// </summary>
    public string UserGuid { get; set; } = string.Empty;

    [ObservableProperty]
    private string _labelText = "Text here";

    [ObservableProperty]
    private double _lineWidth = 1;

    [ObservableProperty]
    private Color _lineColor = Colors.LightGray;

    [ObservableProperty]
    private Color _textColor = Colors.Black;

    [ObservableProperty]
    private int _decoLineWidth = 1;

    [ObservableProperty]
    private int _textFontSize = 12;

    [ObservableProperty]
    private Aspect _coverImageAspect = Aspect.AspectFill;

    /// <summary>
    /// The field is public, but the toolkit still generates an AspectMode property, and only
    /// setting that property notifies bindings.
    /// </summary>
    [ObservableProperty]
    public Aspect _aspectMode = Aspect.AspectFill;

    [ObservableProperty]
    private double _imageViewHeight = double.NaN;

    /// <summary>
    /// Each instance starts with its own empty row and column collections, so grid definitions are
    /// never shared between items.
    /// </summary>
    [ObservableProperty]
    private RowDefinitionCollection _imageRowDefinitions = new RowDefinitionCollection();

    [ObservableProperty]
    private ColumnDefinitionCollection _imageColumnDefinitions = new ColumnDefinitionCollection();

    /// <summary>
    /// The generated property is named URL, because the toolkit capitalises the first letter after
    /// the underscore.
    /// </summary>
    [ObservableProperty]
    private string _uRL = string.Empty;


    [ObservableProperty]
    private string _text = string.Empty;

    /// <summary>
    /// Starts true, and the loaders below only ever set it to false when their text is null or
    /// empty, so an instance that is loaded again keeps false.
    /// </summary>
    [ObservableProperty]
    private bool _hasText = true;

    [ObservableProperty]
    private string _htmlText = string.Empty;

    /// <summary>
    /// HTML blocks in the default locale replace this 100 with Block.Text.Format.ContentHeight when
    /// that key has a value.
    /// </summary>
    [ObservableProperty]
    private double _contentHeight = 100;

    [ObservableProperty]
    private Color _textBlockTextBackgroundColor = Colors.Transparent;

    [ObservableProperty]
    private Color _textBlockBorderColor = Colors.Black;

    /// <summary>
    /// Four units on every side, the same value the loaders use when Block.Format.Padding is
    /// missing.
    /// </summary>
    [ObservableProperty]
    private Thickness _textBlockPadding = new Thickness(4, 4, 4, 4);

    [ObservableProperty]
    private double _textBlockFontSize = 14;

    [ObservableProperty]
    private Color _textBlockTextColor = Colors.Black;

    //Fort ImageList
    public bool HasDetailViewMenu { get; set; } = true;
    [ObservableProperty]
    private string _imageListItemIndicatorText = string.Empty;


    /// <summary>
    /// Starts as an empty collection, so a binding sees an empty list, not null, until the
    /// collection is replaced.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<PELTAVIASocialFeedDataItemViewModel> _peltaViaSocialFeedDataItemList = new ObservableCollection<PELTAVIASocialFeedDataItemViewModel>();

    /// <summary>
    /// -1 lies below every valid zero-based index, so it reads as no item seen yet.
    /// </summary>
    private int _lastVisibleIndex = -1;

    //For Chapter    
    [ObservableProperty]
    private string _chapterIndexText = string.Empty;

    //For Feed
    [ObservableProperty]
    private bool _hasFeedItemMedia = true;

    [ObservableProperty]
    private string _feedItemIndicatorText = string.Empty;

    //for time stamp
    [ObservableProperty]
    private string _dateText = string.Empty;

    [ObservableProperty]
    private string _yearText = string.Empty;

    [ObservableProperty]
    private string _dayOfWeekText = string.Empty;

    [ObservableProperty]
    private string _timeText = string.Empty;

    /// <summary>
    /// These three are plain auto-properties, so assigning them after binding does not refresh the
    /// view.
    /// </summary>
    public Thickness CurrentBookItemMargin { get; set; } = new Thickness(0);
    public Color SelectedColor { get; set; } = Colors.White;
    public Color MainContainerBKColor { get; set; } = Colors.White;

    [ObservableProperty]
    private string _titleText = string.Empty;

    [ObservableProperty]
    private string _abstractText = string.Empty;

    [ObservableProperty]
    private string _captionText = string.Empty;

    [ObservableProperty]
    private string _captionInfo = string.Empty;

    [ObservableProperty]
    private bool _hasCaptionText = true;

    [ObservableProperty]
    private bool _hasAbstractText = true;

    [ObservableProperty]
    private string _createDate = string.Empty;

    [ObservableProperty]
    private string _updateDate = string.Empty;

    /// <summary>
    /// Like HasDetailViewMenu, this flag raises no change notification.
    /// </summary>
    public bool HasAuthorInfo { get; set; } = true;

    [ObservableProperty]
    private string _obroLixClassCode = string.Empty;


    [ObservableProperty]
    private string _obroLixCode = string.Empty;

    [ObservableProperty]
    private string _collabUserInfo = string.Empty;

    /// <summary>
    /// Starts as an all-zero date-and-time text until a loader assigns a real stamp.
    /// </summary>
    [ObservableProperty]
    private string _timeStamp = "0000-00-00 00:00:00";

    /// <summary>
    /// These private fields carry no [ObservableProperty] attribute, so the toolkit generates no
    /// property for them.
    /// </summary>
    private string _interestUsers = string.Empty;
    private string _option = string.Empty;

    private Color _interestButtonTextColor = Colors.Black;
    private string _commentCount = string.Empty;
    private string _interestUsersCount = string.Empty;
    private string _shareCount = string.Empty;

    /// <summary>
    /// Fills the text or HTML state for the current Locale, applies block styling for plain text,
    /// then calls LoadCommonData and builds the timeline menu parameter. Plain text and HTML are
    /// told apart by Block.Text.Format.TextKind.
    /// </summary>
    private async Task LoadTextData(DravaRen.Data.DataItem data, string editingmode, string blobcontainer, string option)
    {

        var blockKind = data.Properties.Get("Block.BlockKind") as string;
        var coverImage = data.Properties.Get("Block.CoverImage") as string;
        var padding = data.Properties.Get("Block.Format.Padding") as string;

        //Style
        var boarderDecoKind = data.Properties.Get("Block.Text.Format.DecoratorKind") as string;
        var boarderDecoWidth = data.Properties.Get("Block.Text.Format.DecoratorWidth") as string;
        var boarderDecoColor = data.Properties.Get("Block.Text.Format.DecoratorColor") as string;


        var color = data.Properties.Get("Block.Text.Format.Color") as string;
        var weight = data.Properties.Get("Block.Text.Format.Weight") as string;
        var styleKind = data.Properties.Get("Block.Text.Format.Style") as string;
        var decoration = data.Properties.Get("Block.Text.Format.Decoration") as string;
        var size = data.Properties.Get("Block.Text.Format.Size") as string;
        var align = data.Properties.Get("Block.Text.Format.Align") as string;
        // The colour helpers receive this value together with the text colour, read from the key
        // exactly as spelled here.
        var backgroundColor = data.Properties.Get("Block.Text.Format.BlackgroundColor") as string;

        var text = data.Properties.Get("Block.Text") as string;
        // Writes the whole block text to the trace output on each load.
        Trace.WriteLine($"text={text}");


        // Locale decides the key set. "default" reads Block.Text, and a code such as "fr-FR" reads
        // Block.Text.fr-FR. An unlisted locale sets no text at all, yet LoadCommonData below still
        // runs.
        switch (Locale)
        {
            case "default":
                // Only the exact, case-sensitive value "Html" selects HTML. A missing key gives
                // null, which counts as plain text.
                var textKind = data.Properties.Get("Block.Text.Format.TextKind") as string;
                if (textKind != "Html")
                {
                    this.Text = text;
                    // Only this default plain-text branch and the default branch of
                    // LoadHeaderTextData rebuild the formatted string. The per-locale branches set
                    // Text alone.
                    RebuildFormattedString(text);
                    if(string.IsNullOrEmpty(text))
                    {
                        this.HasText = false;
                    }

                    CurrentTextType = TextType.Text;

                    try
                    {
                        // Padding is parsed first inside the try, so a value double.Parse rejects
                        // throws before align, border, font size, style and colour are applied,
                        // and all of those keep their previous values. The decimal separator it
                        // accepts is the invariant one.
                        TextBlockPadding = new Thickness(padding != null? double.Parse(padding, CultureInfo.InvariantCulture) : 4);

                        //Align
                        SetTextBlockAlign(align);


                        //BoaderDeco
                        SetTextBoarderDecoKind(boarderDecoKind, boarderDecoWidth, boarderDecoColor);

                        //For Font size   
                        SetTextBlockFontSize(size);
                        //For Font style
                        SetTextBlockStyle(weight, styleKind, decoration);
                        //For Text Color
                        SetTextBlockColor(color, backgroundColor);

                    }
                    catch (Exception ex)
                    {
                        // The exception is only logged, so loading goes on to LoadCommonData with
                        // whatever styling was applied before the failure.
                        Trace.WriteLine($"TextBlockMDXViewItem = {ex.Message}. {ex.StackTrace} {ex.InnerException?.StackTrace}");
                    }

                }
                else
                {
                    this.HtmlText = text;
                    if (string.IsNullOrEmpty(text))
                    {
                        this.HasText = false;
                    }

                    CurrentTextType = TextType.Html;

                    // An empty or missing height leaves the switch early and keeps the previous
                    // ContentHeight. A value double.Parse rejects is not caught, so it throws out
                    // of LoadTextData before LoadCommonData runs.
                    var contentHeight = data.Properties.Get("Block.Text.Format.ContentHeight") as string;
                    if (string.IsNullOrEmpty(contentHeight)) break;
                    this.ContentHeight = double.Parse(contentHeight, CultureInfo.InvariantCulture);
                }



                break;
            case "ja-JP":
            case "zh-CN":
            case "zh-TW":
            case "th-TH":
            case "vi-VN":
            case "in-ID":
            case "it-IT":
            case "fr-FR":
            case "es-ES":
            case "ru-RU":
            case "de-DE":
            case "en-US":
                //Text
                var textKind2 = data.Properties.Get("Block.Text.Format.TextKind") as string;
                if (textKind2 != "Html")
                {
                    // The per-locale text replaces the Block.Text value read above. With Locale
                    // "ja-JP", for example, the key is Block.Text.ja-JP.
                    text = data.Properties.Get($"Block.Text.{Locale}") as string;
                    var abstractText = data.Properties.Get($"Abstract.Text.{Locale}") as string;

                    this.Text = text;
                    if (string.IsNullOrEmpty(text))
                    {
                        this.HasText = false;
                    }
                    CurrentTextType = TextType.Text;

                    try
                    {
                        // This is the same ordering as the default branch: a padding value that
                        // fails to parse skips all later style setters.
                        TextBlockPadding = new Thickness(padding != null ? double.Parse(padding, CultureInfo.InvariantCulture) : 4);

                        //Align
                        SetTextBlockAlign(align);


                        //BoaderDeco
                        SetTextBoarderDecoKind(boarderDecoKind, boarderDecoWidth, boarderDecoColor);

                        //For Font size   
                        SetTextBlockFontSize(size);
                        //For Font style
                        SetTextBlockStyle(weight, styleKind, decoration);
                        //For Text Color
                        SetTextBlockColor(color, backgroundColor);

                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine($"TextBlockMDXViewItem = {ex.Message}. {ex.StackTrace} {ex.InnerException?.StackTrace}");
                    }
                }
                else
                {
                    // The HTML branch for a specific locale reads no ContentHeight, so the height
                    // stays as it was.
                    text = data.Properties.Get($"Block.Text.{Locale}") as string;
                    var abstractText = data.Properties.Get($"Abstract.Text.{Locale}") as string;

                    this.HtmlText = text;
                    if (string.IsNullOrEmpty(text))
                    {
                        this.HasText = false;
                    }
                    CurrentTextType = TextType.Html;
                }

                break;
        }


        // Runs after the locale switch, whichever branch was taken, unless the HTML height parse
        // above threw.
        LoadCommonData(data, editingmode, blobcontainer, option);

        // The parameter is built after LoadCommonData, so it carries the Guid this instance holds
        // once that call returns.
        TimeLineMenuCommandParamData = new CommandParamData()
        {
            Guid = this.Guid,
            CommandParam = "TimeLineMenu"
        };


    }

    public static string DecodeUnicodeEscapeByCustom(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        return Regex.Replace(input, @"\\u([0-9A-Fa-f]{4})", match =>
        {
            // The pattern allows only four hex digits, so the parsed value fits in a char. A
            // character outside the basic plane needs two escapes, and each one is decoded
            // separately.
            return ((char)int.Parse(match.Groups[1].Value,
                NumberStyles.HexNumber)).ToString();
        });
    }

    /// <summary>
    /// Loads caption and abstract for the current Locale, stores the blob container, runs
    /// LoadCommonData and then awaits the cover image. Nothing here catches exceptions, so a
    /// failure reaches the caller.
    /// </summary>
    private async Task LoadPDFFileData(DravaRen.Data.DataItem data, string editingmode, string blobcontainer, string option)
    {

        var blockKind = data.Properties.Get("Block.BlockKind") as string;
        var coverImage = data.Properties.Get("Block.CoverImage") as string;
        var text = data.Properties.Get("Block.Text") as string;
        switch (Locale)
        {
            case "default":

                var captionText = data.Properties.Get("Block.CaptionText") as string;
                var abstractText = data.Properties.Get("Abstract.Text") as string;

                this.CaptionText = captionText;
                if(string.IsNullOrEmpty(captionText))
                {
                    this.HasCaptionText = false;
                }
                this.AbstractText = abstractText;
                if(string.IsNullOrEmpty(abstractText))
                {
                    this.HasAbstractText = false;
                }

                break;
            case "ja-JP":
            case "zh-CN":
            case "zh-TW":
            case "th-TH":
            case "vi-VN":
            case "in-ID":
            case "it-IT":
            case "fr-FR":
            case "es-ES":
            case "ru-RU":
            case "de-DE":
            case "en-US":

                var captionText2 = data.Properties.Get($"Block.CaptionText.{Locale}") as string;
                var abstractText2 = data.Properties.Get($"Abstract.Text.{Locale}") as string;

                this.CaptionText = captionText2;
                if (string.IsNullOrEmpty(captionText2))
                {
                    this.HasCaptionText = false;
                }
                this.AbstractText = abstractText2;
                if (string.IsNullOrEmpty(abstractText2))
                {
                    this.HasAbstractText = false;
                }

                break;
        }

        // Blobcontainer is assigned before the common data and the cover image load, and the cover
        // image load below reads it back.
        this.Blobcontainer = blobcontainer;
        LoadCommonData(data, editingmode, blobcontainer, option);

        // Blocks whose cover image is null or empty skip the image load entirely.
        if (!string.IsNullOrEmpty(coverImage))
        {
            await LoadCoverImageAsyncData(coverImage, this.Blobcontainer);
        }
    }

    /// <summary>
    /// Header blocks are styled in two passes. First the SetTextBlock* helpers apply the
    /// Block.Text.Format.* values, then the DataItemHelper values read after the switch set
    /// TextColor, TextFontSize, FontAttributes, TextDecorations and TextAlignment.
    /// </summary>
    private async Task LoadHeaderTextData(DravaRen.Data.DataItem data, string editingmode, string blobcontainer, string option)
    {

        var padding = data.Properties.Get("Block.Format.Padding") as string;

        //Style
        var boarderDecoKind = data.Properties.Get("Block.Text.Format.DecoratorKind") as string;
        var boarderDecoWidth = data.Properties.Get("Block.Text.Format.DecoratorWidth") as string;
        var boarderDecoColor = data.Properties.Get("Block.Text.Format.DecoratorColor") as string;


        var color = data.Properties.Get("Block.Text.Format.Color") as string;
        var weight = data.Properties.Get("Block.Text.Format.Weight") as string;
        var styleKind = data.Properties.Get("Block.Text.Format.Style") as string;
        var decoration = data.Properties.Get("Block.Text.Format.Decoration") as string;
        var size = data.Properties.Get("Block.Text.Format.Size") as string;
        var align = data.Properties.Get("Block.Text.Format.Align") as string;
        var backgroundColor = data.Properties.Get("Block.Text.Format.BlackgroundColor") as string;

        var blockKind = data.Properties.Get("Block.BlockKind") as string;
        var coverImage = data.Properties.Get("Block.CoverImage") as string;
        var capImage = data.Properties.Get("Block.CaptionText") as string;

        // The text and abstract follow the same locale rules as the other loaders. An unlisted
        // Locale skips the switch, but the font pass after it still runs.
        switch (Locale)
        {
            case "default":

                var text = data.Properties.Get("Block.Text") as string;
                var abstractText = data.Properties.Get("Abstract.Text") as string;

                this.Text = text;
                RebuildFormattedString(text);
                if (string.IsNullOrEmpty(text))
                {
                    this.HasText = false;
                }
                this.AbstractText = abstractText;
                if (string.IsNullOrEmpty(abstractText))
                {
                    this.HasAbstractText = false;
                }
                try
                {
                    // A padding value double.Parse rejects jumps to the catch, skipping align,
                    // border, size, style and colour for this pass.
                    TextBlockPadding = new Thickness(padding != null? double.Parse(padding, CultureInfo.InvariantCulture) : 4);

                    //Align
                    SetTextBlockAlign(align);


                    //BoaderDeco
                    SetTextBoarderDecoKind(boarderDecoKind, boarderDecoWidth, boarderDecoColor);

                    //For Font size   
                    SetTextBlockFontSize(size);
                    //For Font style
                    SetTextBlockStyle(weight, styleKind, decoration);
                    //For Text Color
                    SetTextBlockColor(color, backgroundColor);

                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"TextBlockMDXViewItem = {ex.Message}. {ex.StackTrace} {ex.InnerException?.StackTrace}");
                }

                break;
            case "ja-JP":
            case "zh-CN":
            case "zh-TW":
            case "th-TH":
            case "vi-VN":
            case "in-ID":
            case "it-IT":
            case "fr-FR":
            case "es-ES":
            case "ru-RU":
            case "de-DE":
            case "en-US":

                var text2 = data.Properties.Get($"Block.Text.{Locale}") as string;
                var abstractText2 = data.Properties.Get($"Abstract.Text.{Locale}") as string;

                this.Text = text2;
                if (string.IsNullOrEmpty(text2))
                {
                    this.HasText = false;
                }
                this.AbstractText = abstractText2;
                if (string.IsNullOrEmpty(abstractText2))
                {
                    this.HasAbstractText = false;
                }
                try
                {
                    TextBlockPadding = new Thickness(padding != null? double.Parse(padding, CultureInfo.InvariantCulture) : 4);

                    //Align
                    SetTextBlockAlign(align);


                    //BoaderDeco
                    SetTextBoarderDecoKind(boarderDecoKind, boarderDecoWidth, boarderDecoColor);

                    //For Font size   
                    SetTextBlockFontSize(size);
                    //For Font style
                    SetTextBlockStyle(weight, styleKind, decoration);
                    //For Text Color
                    SetTextBlockColor(color, backgroundColor);

                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"TextBlockMDXViewItem = {ex.Message}. {ex.StackTrace} {ex.InnerException?.StackTrace}");
                }

                break;
        }


        //Fort font
        Color textColor = DataItemHelper.GetColor(data, "Block.Text.Format.TextColor");
        // The font pass runs outside any try, so an exception from these helpers leaves the
        // method.
        int Size = DataItemHelper.GetInt(data, "Block.Text.Format.FontSize", 12);
        var Weight = DataItemHelper.GetString(data, "Block.Text.Format.FontAttributes");
        var Decoration = DataItemHelper.GetString(data, "Block.Text.Format.Decoration");
        var textAlignment = DataItemHelper.GetString(data, "Block.Text.Format.TextAlignment");


        TextColor = textColor;
        TextFontSize = Size;
        // Only one attribute is chosen. "Bold" gives Bold, "Italic" gives Italic, and any other
        // value, null included, gives None.
        FontAttributes = Weight == "Bold" ? FontAttributes.Bold : Weight == "Italic" ? FontAttributes.Italic : FontAttributes.None;
        TextDecorations = Decoration == "Underline" ? TextDecorations.Underline : TextDecorations.None;
        // Values outside the four cases, including null, leave TextAlignment as it was.
        switch (textAlignment)
        {
            case "Center":
                this.TextAlignment = TextAlignment.Center;
                break;
            case "Start":
                this.TextAlignment = TextAlignment.Start;
                break;
            case "Justify":
                this.TextAlignment = TextAlignment.Justify;
                break;
            case "End":
                this.TextAlignment = TextAlignment.End;
                break;
        }

    }

    /// <summary>
    /// Reads the map address, caption, abstract and cover image. The whole body sits in one try, so
    /// a failure at any step, including the awaited cover image load, is logged and the caller
    /// carries on.
    /// </summary>
    private async Task LoadMapContainerData(DravaRen.Data.DataItem data, string editingmode, string blobcontainer, string option)
    {

        try
        {
            var blockKind = data.Properties.Get("Block.BlockKind") as string;
            var coverImage = data.Properties.Get("Block.CoverImage") as string;
            var text = data.Properties.Get("Block.Text") as string;
            this.Blobcontainer = blobcontainer;
            var mapGPSX = data.Properties.Get("Block.MapGPSX") as string;
            var mapGPSY = data.Properties.Get("Block.MapGPSY") as string;
            var address = data.Properties.Get("Block.MapAddress") as string;
            // A missing address becomes an empty string, so the bound text is never null.
            this.SelviMexMoreInfo = address ?? "";

            // Steps that follow a failing one are skipped. For example, an exception in
            // LoadCommonData means the cover image is never requested.
            switch (Locale)
            {
                case "default":
                    var captionText = data.Properties.Get("Block.CaptionText") as string;
                    var abstractText = data.Properties.Get("Abstract.Text") as string;
                    this.CaptionText = captionText;
                    if (string.IsNullOrEmpty(captionText))
                    {
                        this.HasCaptionText = false;
                    }
                    this.AbstractText = abstractText;
                    if (string.IsNullOrEmpty(abstractText))
                    {
                        this.HasAbstractText = false;
                    }
                    break;
                case "ja-JP":
                case "zh-CN":
                case "zh-TW":
                case "th-TH":
                case "vi-VN":
                case "in-ID":
                case "it-IT":
                case "fr-FR":
                case "es-ES":
                case "ru-RU":
                case "de-DE":
                case "en-US":
                    var captionText2 = data.Properties.Get($"Block.CaptionText.{Locale}") as string;
                    var abstractText2 = data.Properties.Get($"Abstract.Text.{Locale}") as string;
                    this.CaptionText = captionText2;
                    if (string.IsNullOrEmpty(captionText2))
                    {
                        this.HasCaptionText = false;
                    }
                    this.AbstractText = abstractText2;
                    if (string.IsNullOrEmpty(abstractText2))
                    {
                        this.HasAbstractText = false;
                    }

                    break;
            }

            // Blobcontainer was set near the top of the try, before LoadCommonData and the cover
            // image load read it.
            LoadCommonData(data, editingmode, blobcontainer, option);


            if (!string.IsNullOrEmpty(coverImage))
            {
                await LoadCoverImageAsyncData(coverImage, blobcontainer);
            }
        }
        catch (Exception ex)
        {
            // Catching here keeps one broken map block from stopping the caller.
            Trace.WriteLine($"LoadMapContainerData = {ex.Message}. {ex.StackTrace} {ex.InnerException?.StackTrace}");
        }
    }

    /// <summary>
    /// The generated command parameter names a fixed target, "EndOfDoc", with the "GoToTop" action,
    /// not this item's Guid.
    /// </summary>
    public CommandParamData EnfOfDocCommandParamData { get; set; }
    private async Task LoadEndofBookData(DravaRen.Data.DataItem data, string editingmode, string blobcontainer, string option)
    {
        EnfOfDocCommandParamData = new CommandParamData()
        {
            Guid = "EndOfDoc",
            CommandParam = "GoToTop"
        };

        // Text falls back to InnerDocument.Text only when Title.Text is null or empty.
        var title = data.Properties.Get("Title.Text") as string;
        var inner = data.Properties.Get("InnerDocument.Text") as string;
        this.Text = string.IsNullOrEmpty(title)? inner : title;

        // count is static, so resetting it here sets it to zero for every instance of this view
        // model.
        SelviMexContentViewItemViewModel.count =0;
    }

    /// <summary>
    /// The toolkit generates an UnloadedCommand property from this method.
    /// </summary>
    [RelayCommand]
    private async Task Unloaded()
    {
    }

    /// <summary>
    /// _isLoaded is cleared before Loaded is awaited, so Loaded runs again with the flag reset. The
    /// task completes when Loaded completes.
    /// </summary>
    public async Task LoadDataAsync()
    {
        _isLoaded = false;           // 明示的に未実行へリセット
        await Loaded();              // もう一度 Loaded 相当の処理を走らせる
    }
}
