/*
 * Edits one text block's content and formatting. LoadAsync copies a DataItem's "Block.*"
 * properties into the fields and into the bold, italic, underline, alignment and color controls.
 * SaveAsync later reads those controls back through the IsBold, IsItalic, HasUnderline, TextColor
 * and CurrentTextAlignment getters and writes the properties out. Meanwhile, the toggle and
 * color-picker handlers keep the TextBlock* properties current and raise property-changed so bound
 * views update. Neither constructor sets the controls, so LoadAsync must run before they show
 * stored data.
 */
using RensaTix.Models;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.Messaging;
using FFImageLoading.Maui;
using DravaRen;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Plugin.Maui.Audio;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Inputs;
using System.Diagnostics;
using System.Windows.Input;

namespace RensaTix.Views.SelviMexEditor;

public partial class SELVIMEXTextBlockItemEditor : ContentView, IDisposable
{
    /// <summary>
    /// Set only by LoadAsync and exposed through CurrentData; SaveAsync writes to whatever item it
    /// is passed instead.
    /// </summary>
    DravaRen.Data.DataItem? _data = null;
    /// <summary>
    /// Cached style flags; the matching getters overwrite them from the checkboxes on every read,
    /// so the controls hold the real state.
    /// </summary>
    bool _isbold = false;
    bool _isItalic = false;
    bool _hasUnderline = false;
    /// <summary>
    /// Last alignment computed; CurrentTextAlignment returns it unchanged when no alignment control
    /// is checked.
    /// </summary>
    TextAlignment _textAlign = TextAlignment.Start;
    Color _textcolor = Colors.Black;
    public Color BackgroundColor { get; set; } = Colors.Black;
    public String Text { get; set; }

    public int FontSize { get; set; } = 14;

    /// <summary>
    /// Built with the parameterless constructor, so Instance is created once on first access and
    /// runs InitPage; Lazy's default mode makes that first creation thread-safe.
    /// </summary>
    private static readonly Lazy<SELVIMEXTextBlockItemEditor> instanceHolder = new Lazy<SELVIMEXTextBlockItemEditor>(() => new SELVIMEXTextBlockItemEditor());

    public static SELVIMEXTextBlockItemEditor Instance => instanceHolder.Value;

    public string _currentTextBorderDecoratorKindString { get; set; } = "None";
    public double _currentTextBlockBorderThickness { get; set; } = 4;
    public string _currentTextFontSizeString { get; set; } = "medium";

    public Color TextBlockTextBackgroundColor { get; set; } = Colors.Transparent;
    public Color TextBlockBorderColor { get; set; } = Colors.Black;
    public Thickness TextBlockPadding { get; set; } = new Thickness(4, 4, 4, 4);

    public double TextBlockFontSize { get; set; } = 12;
    public Color TextBlockTextColor { get; set; } = Colors.Black;
    public Thickness TextBlockBorderThickness { get; set; } = new Thickness(0, 0, 0, 0);
    public Thickness TextBlockOuterBorderThickness { get; set; } = new Thickness(0, 0, 0, 0);
    public string TextBlockAlign { get; set; } = "Left";

    /// <summary>
    /// Builds the view without InitPage, so NavigateCommand stays unset, no messenger handler is
    /// registered, and the binding context is set on Content rather than on the view itself.
    /// </summary>
    public SELVIMEXTextBlockItemEditor(DravaRen.Data.DataItem data)
    {
        InitializeComponent();
        this.Content.BindingContext = this;
    }


    public SELVIMEXTextBlockItemEditor()
    {
        InitializeComponent();
        InitPage();
    }
    private void InitPage()
    {
        // Execute only traces the parameter, and the can-execute delegate returns true for every
        // argument.
        NavigateCommand = new Command<string>(
            async (param) =>
            {

                switch (param)
                {
                    case ("GoBackward"):
                        break;
                    case ("GoMenu"):
                        break;
                }
                Trace.WriteLine($"NavigateCommand = {param}");
            },
            (arg) =>
            {
                bool retVal = true;
                switch (arg)
                {
                    case ("RemoveImage"):
                        break;
                    case ("EditImage"):
                        break;
                }

                return retVal;
            });
        // The view is its own binding context, so XAML bindings resolve against the properties
        // declared here.
        this.BindingContext = this;

        // The token is this instance's hash code as a string, so only messages sent with that
        // exact token reach this view.
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, this.GetHashCode().ToString(), (r, m) =>
        {
            // Handling is marshalled to the UI thread before the command's can-execute state is
            // re-queried.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                Trace.WriteLine($"{this.GetType().Name} = {m.Command}");
                switch (m.Command)
                {
                    case ("SaveImage"):
                        break;
                }
                (NavigateCommand as Command).ChangeCanExecute();
            });
        });
        (NavigateCommand as Command).ChangeCanExecute();


    }
    /// <summary>
    /// Null until LoadAsync has run.
    /// </summary>
    public DravaRen.Data.DataItem CurrentData => _data;

    /// <summary>
    /// Every value comes from the controls through the getters rather than from the cached fields,
    /// so the saved state matches what the user sees; the method always returns true.
    /// </summary>
    public async Task<bool> SaveAsync(DataItem data)
    {
        data.Properties.Set<string>("Block.Text", Text);
        // ToArgbHex(false) leaves out alpha, e.g. opaque red becomes "#FF0000", which LoadAsync
        // parses back with Color.FromArgb.
        data.Properties.Set<string>("Block.Text.Format.Color", this.TextColor.ToArgbHex(false));
        data.Properties.Set<string>("Block.Text.Format.Size", FontSize.ToString());
        // CurrentTextAlignment reports Justify as Start, so the justify button is checked here.
        switch (CurrentTextAlignment)
        {
            case TextAlignment.Start:
                data.Properties.Set<string>("Block.Text.Format.Align", justifyAlign.IsChecked == true ? "Justify" : "Left");
                break;
            case TextAlignment.Center:
                data.Properties.Set<string>("Block.Text.Format.Align", "Center");
                break;
            case TextAlignment.End:
                data.Properties.Set<string>("Block.Text.Format.Align", "Right");
                break;
        }
        // Off states remove the key instead of storing a value; LoadAsync treats a missing key, or
        // anything but the exact word, as off.
        if (IsBold)
            data.Properties.Set<string>("Block.Text.Format.Weight", "Bold");
        else
            data.Properties.Remove("Block.Text.Format.Weight");
        if (IsItalic)
            data.Properties.Set<string>("Block.Text.Format.Style", "Italic");
        else
            data.Properties.Remove("Block.Text.Format.Style");
        if (HasUnderline)
            data.Properties.Set<string>("Block.Text.Format.Decoration", "Underline");
        else
            data.Properties.Remove("Block.Text.Format.Decoration");
        data.Properties.Set<string>("Block.Text.Format.Size", FontSize.ToString());
        // The "Document.Preview" key is dropped on every save.
        data.Properties.Remove("Document.Preview");
        return true;
    }
    /// <summary>
    /// Pushes each stored format into both its backing field and its control, so later getter
    /// reads, which go to the controls, agree with the data.
    /// </summary>
    public async Task LoadAsync(DravaRen.Data.DataItem data)
    {
        _data = data;
        var captiontext = data.Properties.Get("Block.CaptionText") as string;
        var strvalue1 = data.Properties.Get("Block.Text") as string;
        var strvalue2 = data.Properties.Get("Abstract.Text") as string;
        this.Text = _data.GetDataItemStringValue("Block.Text");
        string textcolor = _data.Properties.Get("Block.Text.Format.Color") as string;
        this.TextColor = _data.GetDataItemColorValue("Block.Text.Format.Color", Colors.Black);
        // This chained assignment replaces the value set just above: a missing or empty color
        // string gives black, otherwise the hex is parsed, e.g. "#0000FF" gives blue, and the
        // result goes to both TextColor and the picker.
        colorpickerTextColor.SelectedColor = TextColor = string.IsNullOrEmpty(textcolor) ? Colors.Black : Color.FromArgb(textcolor);
        var backgroundcolor = _data.Properties.Get("Block.Text.Format.BlackgroundColor") as string;
        this.BackgroundColor = _data.GetDataItemColorValue("Block.Text.Format.BlackgroundColor", Colors.Transparent);
        colorpickerBackgroundColor.SelectedColor = BackgroundColor;
        // 14 is passed as the fallback size, matching the property's initial value.
        this.FontSize = _data.GetDataItemIntValue("Block.Text.Format.Size", 14);
        var textblockalign = _data.GetDataItemStringValue("Block.Text.Format.Align");

        // Only the four known align strings check a control; any other value leaves the alignment
        // controls as they were.
        SetTextBlockAlign(textblockalign);
        string style = _data.GetDataItemStringValue("Block.Text.Format.Style");
        // Exact, case-sensitive match, so "italic" loads as not italic; the same holds for "Bold"
        // and "Underline" below.
        if (style == "Italic")
        {
            this.italicTextStyle.IsChecked = true;
            _isItalic = true;

        }
        else
        {
            this.italicTextStyle.IsChecked = false;
            _isItalic = false;
        }
        string weight = _data.GetDataItemStringValue("Block.Text.Format.Weight");
        if (weight == "Bold")
        {
            this.boldTextStyle.IsChecked = true;
            _isbold = true;
        }
        else
        {
            this.boldTextStyle.IsChecked = false;
            _isbold = false;
        }
        var decoration = _data.GetDataItemStringValue("Block.Text.Format.Decoration");
        if (decoration == "Underline")
        {
            this.underLineTextStyle.IsChecked = true;
            _hasUnderline = true;
        }
        else
        {
            this.underLineTextStyle.IsChecked = false;
            _hasUnderline = false;
        }

        // Text is a plain auto-property that raises nothing, so bindings to it are refreshed by
        // hand once loading is done.
        OnPropertyChanged("Text");
    }
    public String TextBlockText { get; set; }
    public FontAttributes TextBlockFontAttributes { get; set; }
    public TextDecorations TextBlockDecorations { get; set; }
    public TextAlignment TextBlockAlignment { get; set; }

    public double TextBlockOuterBorderWidth { get; set; }
    public double TextBlockBorderWidth { get; set; }

    /// <summary>
    /// The getter copies the picker's color into _textcolor and returns it, so a value set here
    /// lasts only until the next read.
    /// </summary>
    public Color TextColor
    {
        get
        {
            _textcolor = colorpickerTextColor.SelectedColor;
            return _textcolor;
        }
        set { _textcolor = value; }
    }
    /// <summary>
    /// A null IsChecked counts as false; the setter changes only the cache, which the next read
    /// replaces.
    /// </summary>
    public bool IsBold
    {
        get
        {
            if (boldTextStyle.IsChecked == true)
            {
                _isbold = true;
            }
            else
            {
                _isbold = false;
            }
            return _isbold;
        }
        set { _isbold = value; }
    }
    public bool IsItalic
    {
        get
        {
            if (italicTextStyle.IsChecked == true)
            {
                _isItalic = true;
            }
            else
            {
                _isItalic = false;
            }
            return _isItalic;

        }
        set { _isItalic = value; }
    }
    public bool HasUnderline
    {
        get
        {
            if (underLineTextStyle.IsChecked == true)
            {
                _hasUnderline = true;
            }
            else
            {
                _hasUnderline = false;

            }
            return _hasUnderline;

        }
        set { _hasUnderline = value; }
    }
    /// <summary>
    /// Checks run in order and each checked control overwrites the result, so the last checked one
    /// wins. Justify maps to Start, and with none checked the previous _textAlign is returned, e.g.
    /// Start on a new instance.
    /// </summary>
    public TextAlignment CurrentTextAlignment
    {
        get
        {
            if (leftAlign.IsChecked == true)
            {
                _textAlign = TextAlignment.Start;
            }
            if (centerAlign.IsChecked == true)
            {
                _textAlign = TextAlignment.Center;
            }
            if (rightAlign.IsChecked == true)
            {
                _textAlign = TextAlignment.End;
            }
            if (justifyAlign.IsChecked == true)
            {
                _textAlign = TextAlignment.Start;
            }
            return _textAlign;
        }
        set
        {
            _textAlign = value;
        }
    }
    public ICommand NavigateCommand { get; set; }

    /// <summary>
    /// Sets both the alignment value and its control; Justify shares Start with Left, so only the
    /// checked control keeps them apart.
    /// </summary>
    private void SetTextBlockAlign(string align)
    {
        switch (align)
        {
            case ("Left"):
                TextBlockAlignment = TextAlignment.Start;
                leftAlign.IsChecked = true;
                break;
            case ("Center"):
                TextBlockAlignment = TextAlignment.Center;
                centerAlign.IsChecked = true;
                break;
            case ("Right"):
                TextBlockAlignment = TextAlignment.End;
                rightAlign.IsChecked = true;
                break;
            case ("Justify"):
                TextBlockAlignment = TextAlignment.Start;
                justifyAlign.IsChecked = true;
                break;
        }
    }

    /// <summary>
    /// Rebuilds the flags from scratch: bold sets Bold or None, then italic is OR-ed in, and OR-ing
    /// None changes nothing. E.g. "Bold", "Italic", "" gives Bold|Italic with no underline and
    /// checks only the first two toggles.
    /// </summary>
    private void SetTextBlockStyle(string textbold, string textitalic, string textunderline)
    {
        if (textbold == "Bold")
        {
            TextBlockFontAttributes = FontAttributes.Bold;
            boldTextStyle.IsChecked = true;
        }
        else
        {
            TextBlockFontAttributes = FontAttributes.None;
            boldTextStyle.IsChecked = false;
        }
        if (textitalic == "Italic")
        {
            TextBlockFontAttributes |= FontAttributes.Italic;
            italicTextStyle.IsChecked = true;
        }
        else
        {
            TextBlockFontAttributes |= FontAttributes.None;
            italicTextStyle.IsChecked = false;
        }
        if (textunderline == "Underline")
        {
            TextBlockDecorations = TextDecorations.Underline;
            underLineTextStyle.IsChecked = true;
        }
        else
        {
            TextBlockDecorations = TextDecorations.None;
            underLineTextStyle.IsChecked = false;
        }
    }

    private void boarderMarginControl_ValueChanged(object sender, NumericEntryValueChangedEventArgs e)
    {

    }

    private void boarderThicknessControl_ValueChanged(object sender, Syncfusion.Maui.Inputs.ValueChangedEventArgs e)
    {

    }



    public void Dispose()
    {
        GC.Collect();
    }

    /// <summary>
    /// The new bold state comes from the event args and italic from its checkbox, and the two are
    /// combined into one flag set; a null IsChecked counts as unchecked. E.g. italic checked and
    /// bold turning off gives Italic alone.
    /// </summary>
    private void boldTextStyle_StateChanged(object sender, StateChangedEventArgs e)
    {
        if (italicTextStyle.IsChecked == true)
        {
            if (e.IsChecked.HasValue && e.IsChecked.Value == true)
            {
                TextBlockFontAttributes = FontAttributes.Italic | FontAttributes.Bold;
            }
            else
            {
                TextBlockFontAttributes = FontAttributes.Italic;
            }
        }
        else
        {
            if (e.IsChecked.HasValue && e.IsChecked.Value == true)
            {
                TextBlockFontAttributes = FontAttributes.Bold;
            }
            else
            {
                TextBlockFontAttributes = FontAttributes.None;
            }
        }
        OnPropertyChanged("TextBlockFontAttributes");

    }

    /// <summary>
    /// Mirror of the bold handler: italic comes from the event args and bold from its checkbox,
    /// e.g. bold checked and italic turning on gives Italic|Bold.
    /// </summary>
    private void italicTextStyle_StateChanged(object sender, StateChangedEventArgs e)
    {
        if (boldTextStyle.IsChecked == true)
        {
            if (e.IsChecked.HasValue && e.IsChecked.Value == true)
            {
                TextBlockFontAttributes = FontAttributes.Italic | FontAttributes.Bold;
            }
            else
            {
                TextBlockFontAttributes = FontAttributes.Bold;
            }
        }
        else
        {
            if (e.IsChecked.HasValue && e.IsChecked.Value == true)
            {
                TextBlockFontAttributes = FontAttributes.Italic;
            }
            else
            {
                TextBlockFontAttributes = FontAttributes.None;
            }
        }
        OnPropertyChanged("TextBlockFontAttributes");
    }

    /// <summary>
    /// Underline is independent of the font flags, so only TextBlockDecorations changes and its
    /// binding is notified.
    /// </summary>
    private void underLineTextStyle_StateChanged(object sender, StateChangedEventArgs e)
    {
        if (e.IsChecked.HasValue && e.IsChecked.Value == true)
        {
            TextBlockDecorations = TextDecorations.Underline;
        }
        else
        {
            TextBlockDecorations = TextDecorations.None;
        }
        OnPropertyChanged("TextBlockDecorations");
    }

    /// <summary>
    /// Only the control becoming checked acts and unchecking is ignored, so the last one checked
    /// sets both the align string and the alignment.
    /// </summary>
    private void leftAlign_StateChanged(object sender, StateChangedEventArgs e)
    {
        if (e.IsChecked.HasValue && e.IsChecked.Value == true)
        {
            TextBlockAlign = "Left";
            TextBlockAlignment = TextAlignment.Start;
            OnPropertyChanged("TextBlockAlignment");
        }
    }

    private void centerAlign_StateChanged(object sender, StateChangedEventArgs e)
    {
        if (e.IsChecked.HasValue && e.IsChecked.Value == true)
        {
            TextBlockAlign = "Center";
            TextBlockAlignment = TextAlignment.Center;
            OnPropertyChanged("TextBlockAlignment");
        }
    }

    private void rightAlign_StateChanged(object sender, StateChangedEventArgs e)
    {
        if (e.IsChecked.HasValue && e.IsChecked.Value == true)
        {
            TextBlockAlign = "Right";
            TextBlockAlignment = TextAlignment.End;
            OnPropertyChanged("TextBlockAlignment");
        }

    }

    /// <summary>
    /// Justify stores its own align string but uses Start for display, as SetTextBlockAlign does.
    /// </summary>
    private void justifyAlign_StateChanged(object sender, StateChangedEventArgs e)
    {
        if (e.IsChecked.HasValue && e.IsChecked.Value == true)
        {
            TextBlockAlign = "Justify";
            TextBlockAlignment = TextAlignment.Start;
            OnPropertyChanged("TextBlockAlignment");
        }
    }

    /// <summary>
    /// Each picker handler copies its color into the matching TextBlock* property and notifies by
    /// hand, since those properties raise nothing themselves.
    /// </summary>
    private void colorpickerTextColor_OnColorChanaged(object sender, EventArgs e)
    {
        TextBlockTextColor = colorpickerTextColor.SelectedColor;
        OnPropertyChanged("TextBlockTextColor");
    }

    private void colorpickerBorderColor_OnColorChanaged(object sender, EventArgs e)
    {
        TextBlockBorderColor = colorpickerBorderColor.SelectedColor;
        OnPropertyChanged("TextBlockBorderColor");
    }

    private void colorpickerBackgroundColor_OnColorChanaged(object sender, EventArgs e)
    {
        TextBlockTextBackgroundColor = colorpickerBackgroundColor.SelectedColor;
        OnPropertyChanged("TextBlockTextBackgroundColor");
    }
}
