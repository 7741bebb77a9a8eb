/*
 * Builds a card-style popup for viewing and editing one sticky note annotation. The card has a
 * header with the author, the date and Edit, Save and Close icons, and below it a scrollable
 * editor that grows with its text. SetAnnotationAndStickyText binds the dialog to an annotation:
 * it copies text, date and author, tints the card from the annotation color, and subscribes to the
 * annotation's PropertyChanged. Typed text flows from the editor's TextChanged into
 * m_stickyNoteText; Save writes that buffer back with SetText and raises StickNoteTextSubmitted.
 * Close drops the subscription, clears the editor and raises CloseRequested.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using System.ComponentModel;
using Microsoft.Maui;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Content is a rounded, shadowed Border around the Dialog grid. Row 0 of that grid is the
    /// 56-unit header and row 1 is the scrollable editor. The header's two columns (164 + 90) add
    /// up to the 254-unit width given to the text box, so header and body line up.
    /// </summary>
    internal sealed class StickyNoteDialog : ContentView
    {
        /// <summary>
        /// The instance made by this initializer is replaced in CreateStickyNoteBox during
        /// construction. Only the replacement gets the TextChanged handler and sits in the visual
        /// tree, so read this property rather than holding an earlier value of it.
        /// </summary>
        internal CustomizedEditor StickyNoteEditor { get; set; } = new CustomizedEditor();

        /// <summary>
        /// Copy of the value last passed to NormalBackgroundColor; the visible tint is what that
        /// setter writes to Dialog.
        /// </summary>
        private Color m_normalBackgroundColor = Color.FromArgb("#FEFFCC");

        /// <summary>
        /// Annotation whose PropertyChanged this dialog is subscribed to.
        /// SetAnnotationAndStickyText and OnClose use it to remove the handler, so at most one
        /// annotation feeds changes into the dialog at a time.
        /// </summary>
        private StickyNoteAnnotation? _currentSticky;
        /// <summary>
        /// Target of SetText on save and of the CanEdit checks in ExecuteEditLabel. It is set
        /// together with _currentSticky, but being internal it can also be assigned from outside
        /// without any subscription.
        /// </summary>
        internal StickyNoteAnnotation? StickyAnnotation;

        /// <summary>
        /// Prefix for every AutomationId made by CreateAutomationId. The constructor assigns it
        /// before CreateDialog, because the header icons ask for their IDs while they are being
        /// built.
        /// </summary>
        private string name;
        private ScrollView StickyNoteBoxScrollView;
        /// <summary>
        /// Used by the outer Border's RoundRectangle, giving all four corners a radius of 8.
        /// </summary>
        private CornerRadius cornerRadius = new CornerRadius(8);
        private SfTextInputLayout? StickyNoteBox;
        /// <summary>
        /// Has only a setter below; SetAnnotationAndStickyText stores the lightened annotation
        /// color here through SetValue.
        /// </summary>
        private static readonly BindableProperty DialogAnnotationTextEditTopPanelBackgroundColorProperty =
            BindableProperty.Create("DialogTopPanelBackgroundColor", typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#FEFFCC"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color DialogAnnotationTextEditTopPanelBackgroundColor
        {
            set
            {
                SetValue(DialogAnnotationTextEditTopPanelBackgroundColorProperty, value);
            }
        }
        private static readonly BindableProperty DialogAnnotationTextEditBackgroundColorProperty =
            BindableProperty.Create(nameof(DialogAnnotationTextEditBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#FEFFCC"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color DialogAnnotationTextEditBackgroundColor
        {
            set
            {
                SetValue(DialogAnnotationTextEditBackgroundColorProperty, value);
            }
        }
        /// <summary>
        /// Read by the author label, the date label and the editor while the constructor builds
        /// them, so they get the default #000000. Later changes to this value are not copied to
        /// those controls.
        /// </summary>
        private static readonly BindableProperty DialogAnnotationTextEditTextColorProperty =
            BindableProperty.Create(nameof(DialogAnnotationTextEditTextColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#000000"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color DialogAnnotationTextEditTextColor
        {
            get { return (Color)GetValue(DialogAnnotationTextEditTextColorProperty); }
        }
        private static readonly BindableProperty DialogAnnotationTextEditPlaceHolderColorProperty =
            BindableProperty.Create("DialogAnnotationTextEditPlaceHolderColor", typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#49454F"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);


        /// <summary>
        /// Header labels for the author (bold, size 14) and the date (size 12). Both are created in
        /// CreateHeaderForMac during construction; the StickNote* setters still null-check them
        /// before writing.
        /// </summary>
        internal Label AuthorNameLabel { get; set; }
        internal Label DateAndTimeLabel { get; set; }
        /// <summary>
        /// This and the Close and Edit button properties that follow are read once in
        /// CreateHeaderForMac. Their values are copied into each MaterialLabel's normal, hover and
        /// pressed slots, so changing a value afterwards does not restyle the icons.
        /// </summary>
        private static readonly BindableProperty SaveButtonTextColorProperty =
            BindableProperty.Create(nameof(SaveButtonTextColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#000000"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonTextColor
        {
            get { return (Color)GetValue(SaveButtonTextColorProperty); }
        }
        private static readonly BindableProperty SaveButtonHoverTextColorProperty =
            BindableProperty.Create(nameof(SaveButtonHoverTextColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgb(103, 80, 164), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonHoverTextColor
        {
            get { return (Color)GetValue(SaveButtonHoverTextColorProperty); }
        }
        private static readonly BindableProperty SaveButtonPressedTextColorProperty =
            BindableProperty.Create(nameof(SaveButtonPressedTextColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgb(103, 80, 164), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonPressedTextColor
        {
            get { return (Color)GetValue(SaveButtonPressedTextColorProperty); }
        }
        private static readonly BindableProperty SaveButtonDisabledTextColorProperty =
            BindableProperty.Create("SaveButtonDisabledTextColor", typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgb(103, 80, 164), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty SaveButtonBorderColorProperty =
            BindableProperty.Create(nameof(SaveButtonBorderColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonBorderColor
        {
            get { return (Color)GetValue(SaveButtonBorderColorProperty); }
        }
        private static readonly BindableProperty SaveButtonHoverBorderColorProperty =
            BindableProperty.Create("SaveButtonHoverBorder", typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonHoverBorderColor
        {
            get { return (Color)GetValue(SaveButtonHoverBorderColorProperty); }
        }
        private static readonly BindableProperty SaveButtonPressedBorderColorProperty =
            BindableProperty.Create(nameof(SaveButtonPressedBorderColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonPressedBorderColor
        {
            get { return (Color)GetValue(SaveButtonPressedBorderColorProperty); }
        }
        private static readonly BindableProperty SaveButtonDisabledBorderColorProperty =
            BindableProperty.Create("SaveButtonDisabledBorderColor", typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty SaveButtonBorderThicknessProperty =
            BindableProperty.Create("SaveButtonBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty SaveButtonHoverBorderThicknessProperty =
            BindableProperty.Create("SaveButtonHoverBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty SaveButtonPressedBorderThicknessProperty =
            BindableProperty.Create("SaveButtonPressedBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty SaveButtonDisabledBorderThicknessProperty =
            BindableProperty.Create("SaveButtonDisabledBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty SaveButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(SaveButtonBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonBackgroundColor
        {
            get { return (Color)GetValue(SaveButtonBackgroundColorProperty); }
        }
        /// <summary>
        /// Hover and pressed backgrounds use the icon's RGB (73, 69, 79) with a small alpha out of
        /// 255 (20 for hover, 31 for pressed), so pressing shades the icon slightly more than
        /// hovering.
        /// </summary>
        private static readonly BindableProperty SaveButtonHoverBackgroundColorProperty =
            BindableProperty.Create(nameof(SaveButtonHoverBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgba(73, 69, 79, 20), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonHoverBackgroundColor
        {
            get { return (Color)GetValue(SaveButtonHoverBackgroundColorProperty); }
        }
        private static readonly BindableProperty SaveButtonPressedBackgroundColorProperty =
            BindableProperty.Create(nameof(SaveButtonPressedBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgba(73, 69, 79, 31), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color SaveButtonPressedBackgroundColor
        {
            get { return (Color)GetValue(SaveButtonPressedBackgroundColorProperty); }
        }
        private static readonly BindableProperty SaveButtonDisabledBackgroundColorProperty =
            BindableProperty.Create("SaveButtonDisabledBackgroundColor", typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Default 18, copied into each icon's NormalFontSize when the header is built.
        /// </summary>
        private static readonly BindableProperty SaveButtonFontSizeProperty =
            BindableProperty.Create(nameof(SaveButtonFontSize), typeof(double), typeof(StickyNoteDialog), defaultValue: (double)18, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal double SaveButtonFontSize
        {
            get { return (double)GetValue(SaveButtonFontSizeProperty); }
        }
        private static readonly BindableProperty SaveButtonCornerRadiusProperty =
           BindableProperty.Create("SaveButtonCornerRadius", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)20, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty CloseButtonIconBorderColorProperty =
            BindableProperty.Create(nameof(CloseButtonIconBorderColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonIconBorderColor
        {
            get { return (Color)GetValue(CloseButtonIconBorderColorProperty); }
        }
        private static readonly BindableProperty CloseButtonHoverIconBorderColorProperty =
            BindableProperty.Create("CloseButtonHoverIconBorder", typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonHoverIconBorderColor
        {
            get { return (Color)GetValue(CloseButtonHoverIconBorderColorProperty); }
        }
        private static readonly BindableProperty CloseButtonPressedIconBorderColorProperty =
            BindableProperty.Create(nameof(CloseButtonPressedIconBorderColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonPressedIconBorderColor
        {
            get { return (Color)GetValue(CloseButtonPressedIconBorderColorProperty); }
        }
        private static readonly BindableProperty CloseButtonIconBorderThicknessProperty =
            BindableProperty.Create("CloseButtonIconBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty CloseButtonHoverIconBorderThicknessProperty =
            BindableProperty.Create("CloseButtonHoverIconBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty CloseButtonPressedIconBorderThicknessProperty =
            BindableProperty.Create("CloseButtonPressedIconBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty CloseButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonBackgroundColor
        {
            get { return (Color)GetValue(CloseButtonBackgroundColorProperty); }
        }
        private static readonly BindableProperty CloseButtonHoverBackgroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonHoverBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgba(73, 69, 79, 20), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonHoverBackgroundColor
        {
            get { return (Color)GetValue(CloseButtonHoverBackgroundColorProperty); }
        }
        private static readonly BindableProperty CloseButtonPressedBackgroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonPressedBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgba(73, 69, 79, 31), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonPressedBackgroundColor
        {
            get { return (Color)GetValue(CloseButtonPressedBackgroundColorProperty); }
        }
        private static readonly BindableProperty CloseButtonFontSizeProperty =
            BindableProperty.Create(nameof(CloseButtonFontSize), typeof(double), typeof(StickyNoteDialog), defaultValue: (double)18, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal double CloseButtonFontSize
        {
            get { return (double)GetValue(CloseButtonFontSizeProperty); }
        }
        private static readonly BindableProperty CloseButtonIconForegroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonIconForegroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#49454F"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonIconForegroundColor
        {
            get { return (Color)GetValue(CloseButtonIconForegroundColorProperty); }
        }
        private static readonly BindableProperty CloseButtonHoverIconForegroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonHoverIconForegroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#49454F"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonHoverIconForegroundColor
        {
            get { return (Color)GetValue(CloseButtonHoverIconForegroundColorProperty); }
        }
        private static readonly BindableProperty CloseButtonPressedIconForegroundColorProperty =
            BindableProperty.Create(nameof(CloseButtonPressedIconForegroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#49454F"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color CloseButtonPressedIconForegroundColor
        {
            get { return (Color)GetValue(CloseButtonPressedIconForegroundColorProperty); }
        }
        private static readonly BindableProperty EditButtonIconBorderColorProperty =
            BindableProperty.Create(nameof(EditButtonIconBorderColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonIconBorderColor
        {
            get { return (Color)GetValue(EditButtonIconBorderColorProperty); }
        }
        private static readonly BindableProperty EditButtonHoverIconBorderColorProperty =
            BindableProperty.Create("EditButtonHoverIconBorder", typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonHoverIconBorderColor
        {
            get { return (Color)GetValue(EditButtonHoverIconBorderColorProperty); }
        }
        private static readonly BindableProperty EditButtonPressedIconBorderColorProperty =
            BindableProperty.Create(nameof(EditButtonPressedIconBorderColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonPressedIconBorderColor
        {
            get { return (Color)GetValue(EditButtonPressedIconBorderColorProperty); }
        }
        private static readonly BindableProperty EditButtonIconBorderThicknessProperty =
            BindableProperty.Create("EditButtonIconBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty EditButtonHoverIconBorderThicknessProperty =
            BindableProperty.Create("EditButtonHoverIconBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty EditButtonPressedIconBorderThicknessProperty =
            BindableProperty.Create("EditButtonPressedIconBorderThickness", typeof(double), typeof(StickyNoteDialog), defaultValue: (double)0, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        private static readonly BindableProperty EditButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(EditButtonBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Colors.Transparent, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonBackgroundColor
        {
            get { return (Color)GetValue(EditButtonBackgroundColorProperty); }
        }
        private static readonly BindableProperty EditButtonHoverBackgroundColorProperty =
            BindableProperty.Create(nameof(EditButtonHoverBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgba(73, 69, 79, 20), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonHoverBackgroundColor
        {
            get { return (Color)GetValue(EditButtonHoverBackgroundColorProperty); }
        }
        private static readonly BindableProperty EditButtonPressedBackgroundColorProperty =
            BindableProperty.Create(nameof(EditButtonPressedBackgroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromRgba(73, 69, 79, 31), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonPressedBackgroundColor
        {
            get { return (Color)GetValue(EditButtonPressedBackgroundColorProperty); }
        }
        private static readonly BindableProperty EditButtonFontSizeProperty =
            BindableProperty.Create(nameof(EditButtonFontSize), typeof(double), typeof(StickyNoteDialog), defaultValue: (double)18, defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal double EditButtonFontSize
        {
            get { return (double)GetValue(EditButtonFontSizeProperty); }
        }
        private static readonly BindableProperty EditButtonIconForegroundColorProperty =
            BindableProperty.Create(nameof(EditButtonIconForegroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#49454F"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonIconForegroundColor
        {
            get { return (Color)GetValue(EditButtonIconForegroundColorProperty); }
        }
        private static readonly BindableProperty EditButtonHoverIconForegroundColorProperty =
            BindableProperty.Create(nameof(EditButtonHoverIconForegroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#49454F"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonHoverIconForegroundColor
        {
            get { return (Color)GetValue(EditButtonHoverIconForegroundColorProperty); }
        }
        private static readonly BindableProperty EditButtonPressedIconForegroundColorProperty =
            BindableProperty.Create(nameof(EditButtonPressedIconForegroundColor), typeof(Color), typeof(StickyNoteDialog), defaultValue: Color.FromArgb("#49454F"), defaultValueCreator: null, defaultBindingMode: BindingMode.OneWay);
        internal Color EditButtonPressedIconForegroundColor
        {
            get { return (Color)GetValue(EditButtonPressedIconForegroundColorProperty); }
        }
        /// <summary>
        /// Internal and assigned from outside. Each editor text change calls ChangeCanExecute on
        /// it, so controls bound to the command re-query CanExecute. The Save icon does not go
        /// through this command; it calls ExecuteOkCommand directly.
        /// </summary>
        internal Command? OKCommand;
        /// <summary>
        /// Root grid of the card: row 0 is the header and row 1 is the body. Its BackgroundColor is
        /// the fill set through NormalBackgroundColor.
        /// </summary>
        private Grid Dialog;
        internal MaterialLabel CloseLabel { get; set; }
        internal MaterialLabel SaveLabel { get; set; }
        internal MaterialLabel EditLabel { get; set; }

        /// <summary>
        /// Supplies CanEdit for ExecuteEditLabel; the constructor sets it last.
        /// </summary>
        private AnnotationSettings? _annotationSettings;
        /// <summary>
        /// Lightened annotation color last applied by SetAnnotationAndStickyText.
        /// </summary>
        private Color annotationColor;

        /// <summary>
        /// The dialog counts as open exactly while it has a parent. Gaining a parent also triggers
        /// the delayed focus in OnParentChanged.
        /// </summary>
        internal bool IsOpen
        {
            get => Parent != null;
        }

        /// <summary>
        /// Raised by OnClose after the annotation handler is removed and the editor is cleared, so
        /// a listener already sees an empty editor.
        /// </summary>
        internal event EventHandler<EventArgs>? CloseRequested;
        /// <summary>
        /// Raised by ExecuteOkCommand right after SetText was called on StickyAnnotation. It is
        /// raised even when no annotation is bound.
        /// </summary>
        internal event EventHandler<EventArgs>? StickNoteTextSubmitted;

        /// <summary>
        /// Text that Save writes to the annotation. It is updated by the StickNoteText setter, by
        /// every editor TextChanged and by Text changes reported by the bound annotation, so it
        /// tracks the editor content.
        /// </summary>
        private string m_stickyNoteText = "";

        /// <summary>
        /// Write-only. When the value differs from the editor's text, assigning it raises the
        /// editor's TextChanged. That handler copies the same value back into m_stickyNoteText and
        /// refreshes OKCommand.
        /// </summary>
        internal string StickNoteText
        {
            set
            {
                m_stickyNoteText = value;
                if (StickyNoteEditor != null)
                {
                    StickyNoteEditor.Text = value;
                }
            }
        }

        private string stickNoteDateTime = "";

        /// <summary>
        /// Write-only; the string is shown as given, with no formatting, in the header's second
        /// row.
        /// </summary>
        internal string StickNoteDateTime
        {
            set
            {
                this.stickNoteDateTime = value;
                if (DateAndTimeLabel != null)
                {
                    DateAndTimeLabel.Text = value;
                }
            }
        }

        private string stickNoteAuthorName = "";

        /// <summary>
        /// Write-only. SetAnnotationAndStickyText skips it for a null or empty Author, so the label
        /// then keeps whatever name it showed before.
        /// </summary>
        internal string StickNoteAuthorName
        {
            set
            {
                this.stickNoteAuthorName = value;
                if (AuthorNameLabel != null)
                {
                    AuthorNameLabel.Text = value;
                }
            }
        }

        /// <summary>
        /// Tints the Dialog grid behind the header and body. The outer Border's own background is
        /// transparent, so this is the fill that shows through.
        /// </summary>
        internal Color NormalBackgroundColor
        {
            set
            {
                m_normalBackgroundColor = value;
                if (Dialog != null)
                {
                    Dialog.BackgroundColor = value;
                }
            }
        }

        /// <summary>
        /// Build order matters here. CreateDialog first adds row 0 (56 high) with the header. The
        /// constructor then adds the Auto column and the Star row, wraps the grid in the Border,
        /// and only afterwards puts the body into row 1. The settings object is stored last; it is
        /// first needed when Edit is tapped.
        /// </summary>
        internal StickyNoteDialog(AnnotationSettings e)
        {
            name = nameof(StickyNoteDialog);
            CreateDialog();
            Dialog?.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
            // Rows are indexed in insertion order, so this Star row is row 1 only because
            // CreateDialog already added the 56-unit row 0.
            Dialog?.AddRowDefinition(new RowDefinition { Height = GridLength.Star });
            // Transparent stroke and background with a 0.3-opacity shadow of radius 6 and no
            // offset. Only the shadow and the rounded outline of the grid show.
            Border DialogBorder = new Border
            {
                Stroke = Colors.Transparent,
                StrokeThickness = 1,
                BackgroundColor = Colors.Transparent,
                StrokeShape = new RoundRectangle { CornerRadius = cornerRadius },
                Shadow = new Shadow { Offset = new Point(0, 0), Opacity = 0.3f, Radius = 6f },
                Content = Dialog
            };
            Content = DialogBorder;
            ScrollView box = CreateStickyNoteBox();
            // AddBody places the scroll view in row 1, below the header.
            AddBody(box);
            _annotationSettings = e;
        }

        /// <summary>
        /// Swaps whatever sits in row 1 for the new element; a null element or a missing Dialog
        /// leaves the grid untouched. On the first call from the constructor only the header, in
        /// row 0, exists, so the removal finds nothing.
        /// </summary>
        private void AddBody(View? element)
        {
            if (element != null && Dialog != null)
            {
                RemoveChildAtRow(1);
                Grid.SetRow(element, 1);
                Dialog.Children.Add(element);
            }
        }

        /// <summary>
        /// Creates the centered Dialog grid and fills row 0 with the header. CreateHeaderForMac
        /// runs here, so every label and icon field is set once this returns.
        /// </summary>
        private void CreateDialog()
        {
            Dialog = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            Dialog?.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(56) });
            Grid header = CreateHeaderForMac();
            Grid.SetRow(header, 0);
            Dialog?.Children.Add(header);
        }

        /// <summary>
        /// Two 28-unit rows give the header its 56-unit height, matching row 0 of Dialog: the
        /// author goes on top and the date below, both in the 164-wide left column. Close, Save and
        /// Edit all span both rows of the 90-wide right column. Close aligns to the end with an
        /// 8-unit right margin. Save and Edit both align to the start, so they share one spot;
        /// ExecuteEditLabel shows Save and hides Edit.
        /// </summary>
        internal Grid CreateHeaderForMac()
        {
            Grid headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 164 });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 90 });
            headerGrid.RowDefinitions.Add(new RowDefinition() { Height = 28 });
            headerGrid.RowDefinitions.Add(new RowDefinition() { Height = 28 });
            headerGrid.HeightRequest = 56;

            AuthorNameLabel = new Label();
            AuthorNameLabel.FontFamily = "MauiMaterialAssets";
            AuthorNameLabel.FontAttributes = FontAttributes.Bold;
            AuthorNameLabel.FontSize = 14;
            AuthorNameLabel.Margin = new Microsoft.Maui.Thickness(16, 8, 0, 0);
            AuthorNameLabel.VerticalOptions = LayoutOptions.Start;
            AuthorNameLabel.HorizontalOptions = LayoutOptions.Start;
            // The color comes from the bindable property's current value, which at construction
            // time is its default.
            AuthorNameLabel.TextColor = DialogAnnotationTextEditTextColor;
            headerGrid.Children.Add(AuthorNameLabel);

            DateAndTimeLabel = new Label
            {
                Margin = new Microsoft.Maui.Thickness(16, 0, 0, 8),
                FontSize = 12,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = DialogAnnotationTextEditTextColor,
            };
            headerGrid.Children.Add(DateAndTimeLabel);

            Grid.SetRow(AuthorNameLabel, 0);
            Grid.SetRow(DateAndTimeLabel, 1);
            Grid.SetColumn(AuthorNameLabel, 0);
            Grid.SetColumn(DateAndTimeLabel, 0);

            // The block below replaces the NormalTextColor that CreateCloseLabel set with
            // CloseButtonIconForegroundColor. Both default to the same color, since (73, 69, 79)
            // is #49454F. Each icon gets normal, hover and pressed values for background, border
            // and text, plus a normal font size.
            CloseLabel = CreateCloseLabel();
            CloseLabel.VerticalOptions = LayoutOptions.Center;
            if (CloseLabel != null)
            {
                CloseLabel.NormalBackgroundColor = CloseButtonBackgroundColor;
                CloseLabel.HoverBackgroundColor = CloseButtonHoverBackgroundColor;
                CloseLabel.PressedBackgroundColor = CloseButtonPressedBackgroundColor;
                CloseLabel.NormalBorderColor = CloseButtonIconBorderColor;
                CloseLabel.HoverBorderColor = CloseButtonHoverIconBorderColor;
                CloseLabel.PressedBorderColor = CloseButtonPressedIconBorderColor;
                CloseLabel.NormalTextColor = CloseButtonIconForegroundColor;
                CloseLabel.HoverTextColor = CloseButtonHoverIconForegroundColor;
                CloseLabel.PressedTextColor = CloseButtonPressedIconForegroundColor;
                CloseLabel.NormalFontSize = CloseButtonFontSize;
            }

            SaveLabel = CreateSaveLabel();
            if (SaveLabel != null)
            {
                SaveLabel.NormalBackgroundColor = SaveButtonBackgroundColor;
                SaveLabel.HoverBackgroundColor = SaveButtonHoverBackgroundColor;
                SaveLabel.PressedBackgroundColor = SaveButtonPressedBackgroundColor;
                SaveLabel.NormalBorderColor = SaveButtonBorderColor;
                SaveLabel.HoverBorderColor = SaveButtonHoverBorderColor;
                SaveLabel.PressedBorderColor = SaveButtonPressedBorderColor;
                SaveLabel.NormalTextColor = SaveButtonTextColor;
                SaveLabel.HoverTextColor = SaveButtonHoverTextColor;
                SaveLabel.PressedTextColor = SaveButtonPressedTextColor;
                SaveLabel.NormalFontSize = SaveButtonFontSize;
            }
            // Keeps the Close icon 8 units in from the right edge of the header.
            CloseLabel.Margin = new Microsoft.Maui.Thickness(0, 0, 8, 0);

            EditLabel = CreateEditLabel();

            EditLabel.HorizontalOptions = LayoutOptions.Start;
            EditLabel.VerticalOptions = LayoutOptions.Center;
            if (EditLabel != null)
            {
                EditLabel.NormalBackgroundColor = EditButtonBackgroundColor;
                EditLabel.HoverBackgroundColor = EditButtonHoverBackgroundColor;
                EditLabel.PressedBackgroundColor = EditButtonPressedBackgroundColor;
                EditLabel.NormalBorderColor = EditButtonIconBorderColor;
                EditLabel.HoverBorderColor = EditButtonHoverIconBorderColor;
                EditLabel.PressedBorderColor = EditButtonPressedIconBorderColor;
                EditLabel.NormalTextColor = EditButtonIconForegroundColor;
                EditLabel.HoverTextColor = EditButtonHoverIconForegroundColor;
                EditLabel.PressedTextColor = EditButtonPressedIconForegroundColor;
                EditLabel.NormalFontSize = EditButtonFontSize;
            }

            SaveLabel.HorizontalOptions = LayoutOptions.Start;
            SaveLabel.VerticalOptions = LayoutOptions.Center;

            Grid.SetColumn(CloseLabel, 1);
            Grid.SetColumn(SaveLabel, 1);
            Grid.SetColumn(EditLabel, 1);
            Grid.SetRowSpan(CloseLabel, 2);
            Grid.SetRowSpan(SaveLabel, 2);
            Grid.SetRowSpan(EditLabel, 2);

            // One-unit divider in #CAC4D0, pinned to the bottom of both header rows and spanning
            // both columns, separating the header from the body.
            BoxView boxView = new BoxView();
            boxView.HeightRequest = 1;
            boxView.Background = Color.FromArgb("#CAC4D0");
            boxView.VerticalOptions = LayoutOptions.End;
            Grid.SetColumnSpan(boxView, 2);
            Grid.SetRowSpan(boxView, 2);
            headerGrid.Children.Add(boxView);
            // Children are added after the divider in the order Edit, Save, Close. Where Save and
            // Edit overlap, Save is drawn on top.
            headerGrid.Children.Add(EditLabel);
            headerGrid.Children.Add(SaveLabel);
            headerGrid.Children.Add(CloseLabel);
            return headerGrid;
        }

        /// <summary>
        /// Builds the 40x40 close icon from a glyph in the MauiMaterialAssets icon font and wires
        /// its tap to CloseLabel_Tapped. It assigns CloseLabel itself, so the field is already set
        /// before the caller stores the return value.
        /// </summary>
        private MaterialLabel CreateCloseLabel()
        {
            CloseLabel = new MaterialLabel();
            CloseLabel.CustomLabel.Text = "\xe70b";
            CloseLabel.NormalTextColor = Color.FromRgb(73, 69, 79);
            CloseLabel.CustomLabel.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            CloseLabel.CustomLabel.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            CloseLabel.CustomLabel.FontSize = 20;
            CloseLabel.CustomLabel.HeightRequest = 40;
            CloseLabel.CustomLabel.WidthRequest = 40;
            CloseLabel.HorizontalOptions = LayoutOptions.End;
            CloseLabel.CustomLabel.FontFamily = "MauiMaterialAssets";
            CloseLabel.CustomLabel.TextColor = Color.FromArgb("#49454F");
            CloseLabel.Clicked.Tapped += CloseLabel_Tapped;
            // With name "StickyNoteDialog" this yields "StickyNoteDialogCloseButtonIcon".
            CloseLabel.AutomationId = CreateAutomationId("CloseButtonIcon");
            CloseLabel.SetAccessibility("Close", "", SemanticHeadingLevel.None);
            return CloseLabel;
        }

        /// <summary>
        /// Marks the icon pressed and calls ResetStyleOnDisappearing on it. It then runs OnClose,
        /// which drops the annotation subscription, clears the editor and raises CloseRequested.
        /// </summary>
        private void CloseLabel_Tapped(object sender, TappedEventArgs e)
        {
            if (CloseLabel != null)
            {
                CloseLabel.IsPressed = true;
                CloseLabel.ResetStyleOnDisappearing();
                OnClose();
            }
        }

        /// <summary>
        /// Builds the 40x40 save icon with the same glyph setup and zero padding, and wires its tap
        /// to SaveLabel_Tapped.
        /// </summary>
        private MaterialLabel CreateSaveLabel()
        {
            SaveLabel = new MaterialLabel();
            SaveLabel.CustomLabel.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            SaveLabel.CustomLabel.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            SaveLabel.CustomLabel.FontFamily = "MauiMaterialAssets";
            SaveLabel.CustomLabel.Padding = (Microsoft.Maui.Thickness)0;
            SaveLabel.CustomLabel.HeightRequest = 40;
            SaveLabel.CustomLabel.WidthRequest = 40;
            SaveLabel.CustomLabel.Text = "\xe70c";
            SaveLabel.CustomLabel.FontSize = 20;
            SaveLabel.CustomLabel.TextColor = Color.FromRgba(0, 0, 0, 1);
            SaveLabel.Clicked.Tapped += SaveLabel_Tapped;
            SaveLabel.AutomationId = CreateAutomationId("SaveButton");
            return SaveLabel;
        }

        /// <summary>
        /// Saving goes straight to ExecuteOkCommand rather than through OKCommand, so the command's
        /// CanExecute does not gate it. The only guard is that the editor exists and its Text is
        /// not null. An empty string passes, so an empty note is saved as empty text.
        /// </summary>
        private void SaveLabel_Tapped(object sender, TappedEventArgs e)
        {
            if (SaveLabel != null)
            {
                SaveLabel.IsPressed = true;
                if (StickyNoteEditor != null && StickyNoteEditor.Text != null)
                {
                    ExecuteOkCommand();
                }
            }
        }

        /// <summary>
        /// Builds the 40x40 edit icon with the same glyph setup and wires its tap to
        /// EditLabel_Tapped.
        /// </summary>
        private MaterialLabel CreateEditLabel()
        {
            EditLabel = new MaterialLabel();
            EditLabel.CustomLabel.FontFamily = "MauiMaterialAssets";
            EditLabel.CustomLabel.Padding = (Microsoft.Maui.Thickness)0;
            EditLabel.CustomLabel.HeightRequest = 40;
            EditLabel.CustomLabel.WidthRequest = 40;
            EditLabel.CustomLabel.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            EditLabel.CustomLabel.HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            EditLabel.CustomLabel.Text = "\xe710";
            EditLabel.CustomLabel.FontSize = 20;
            EditLabel.CustomLabel.TextColor = Color.FromRgba(0, 0, 0, 1);
            EditLabel.Clicked.Tapped += EditLabel_Tapped;

            EditLabel.CustomLabel.SetAccessibility("Edit", "", SemanticHeadingLevel.None);
            EditLabel.AutomationId = CreateAutomationId("EditButton");
            return EditLabel;
        }

        /// <summary>
        /// Uses the same guard as Save: only a missing editor or a null Text blocks the switch to
        /// edit mode.
        /// </summary>
        private void EditLabel_Tapped(object sender, TappedEventArgs e)
        {
            if (EditLabel != null)
            {
                EditLabel.IsPressed = true;
                if (StickyNoteEditor != null && StickyNoteEditor.Text != null)
                {
                    ExecuteEditLabel();
                }
            }
        }

        /// <summary>
        /// This is async void because it overrides a void method yet needs to await. When the
        /// dialog gains a parent, it waits 250 ms and then focuses the text input layout. Losing a
        /// parent does nothing here; cleanup happens in OnClose.
        /// </summary>
        protected override async void OnParentChanged()
        {
            base.OnParentChanged();
            if (Parent != null)
            {
                await Task.Delay(250);
                StickyNoteBox?.Focus();
            }
        }

        /// <summary>
        /// The editor grows with its text (AutoSize TextChanges), while the ScrollView around it is
        /// fixed at 122 high, so longer notes scroll inside the card instead of enlarging it. The
        /// SfTextInputLayout has no container, hint or stroke, and its -12 top padding shifts the
        /// editor up. Its 254 width matches the header's two columns.
        /// </summary>
        private ScrollView CreateStickyNoteBox()
        {
            StickyNoteEditor = new CustomizedEditor();
            StickyNoteEditor.VerticalTextAlignment = Microsoft.Maui.TextAlignment.Start;
            StickyNoteEditor.TextColor = DialogAnnotationTextEditTextColor;
            StickyNoteEditor.FontAutoScalingEnabled = false;
            StickyNoteEditor.IsTextPredictionEnabled = false;
            StickyNoteEditor.AutoSize = EditorAutoSizeOption.TextChanges;
            // The handler is attached to this instance, the one placed in the layout.
            StickyNoteEditor.TextChanged += StickyNoteEditor_TextChanged;
            StickyNoteEditor.AutomationId = CreateAutomationId("Editor");
            StickyNoteBox = new SfTextInputLayout
            {
                Padding = new Thickness(8, -12, 8, 0),
                ContainerType = ContainerType.None,
                Stroke = Colors.Transparent,
                ShowHint = false,
                Content = StickyNoteEditor,
                ContainerBackground = Colors.Transparent
            };
            StickyNoteBox.FocusedStrokeThickness = 0;
            StickyNoteBox.UnfocusedStrokeThickness = 0;
            StickyNoteEditor.FontSize = 16;
            StickyNoteBox.WidthRequest = 254;
            StickyNoteBoxScrollView = new ScrollView();
            StickyNoteBoxScrollView.HeightRequest = 122;
            StickyNoteEditor.VerticalOptions = LayoutOptions.Start;
            StickyNoteBoxScrollView.Content = StickyNoteBox;
            return StickyNoteBoxScrollView;
        }

        /// <summary>
        /// Spaces are removed from the suffix before the prefix is added. For example, "Close
        /// Button" would become "StickyNoteDialogCloseButton".
        /// </summary>
        private string CreateAutomationId(string automationId)
        {
            return (name + automationId.Replace(" ", ""));
        }

        /// <summary>
        /// Keeps m_stickyNoteText in step with every change, including programmatic ones from
        /// StickNoteText, Reset and the annotation's Text change. It also lets OKCommand
        /// re-evaluate.
        /// </summary>
        private void StickyNoteEditor_TextChanged(object? sender, TextChangedEventArgs e)
        {
            m_stickyNoteText = e.NewTextValue;
            OKCommand?.ChangeCanExecute();
        }

        /// <summary>
        /// Writes the buffered text, not the editor's Text directly, to the annotation. With no
        /// annotation bound, SetText is skipped but StickNoteTextSubmitted is still raised.
        /// </summary>
        private void ExecuteOkCommand()
        {
            StickyAnnotation?.SetText(m_stickyNoteText);
            StickNoteTextSubmitted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// If the settings allow editing the bound annotation, Save is shown, Edit is hidden and
        /// the editor becomes writable. If CanEdit is false, both icons stay as they are and the
        /// editor becomes read-only. With no annotation bound, the icons are untouched and the
        /// editor is left enabled and writable. It relies on the constructor's settings whenever an
        /// annotation is bound.
        /// </summary>
        private void ExecuteEditLabel()
        {
            if (SaveLabel != null && StickyAnnotation != null && _annotationSettings.CanEdit(StickyAnnotation))
            {
                SaveLabel.IsVisible = true;
            }
            if (EditLabel != null && StickyAnnotation != null && _annotationSettings.CanEdit(StickyAnnotation))
            {
                EditLabel.IsVisible = false;
            }
            if (StickyNoteEditor != null)
            {
                StickyNoteEditor.IsEnabled = true;
                // Focus is requested before IsReadOnly is decided, so a read-only note still
                // receives focus.
                StickyNoteEditor.Focus();
                if (StickyAnnotation != null && !_annotationSettings.CanEdit(StickyAnnotation))
                {
                    StickyNoteEditor.IsReadOnly = true;
                }
                else
                {
                    StickyNoteEditor.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// When the editor held text, clearing it raises TextChanged, which also empties
        /// m_stickyNoteText. The bound annotation itself is not changed.
        /// </summary>
        internal void Reset()
        {
            if (StickyNoteEditor != null)
            {
                StickyNoteEditor.Text = "";
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription to the new annotation, removing the old handler
        /// first, so passing the same annotation twice still leaves one subscription. It then
        /// copies text, date and author into the dialog. The annotation color, lightened 85% toward
        /// white, is used for the card fill and both text-edit colors. The argument must not be
        /// null; it is dereferenced straight away.
        /// </summary>
        internal void SetAnnotationAndStickyText(StickyNoteAnnotation stickyAnnotation)
        {
            if (_currentSticky != null)
                _currentSticky.PropertyChanged -= StickyAnnotation_PropertyChanged;

            _currentSticky = stickyAnnotation;
            _currentSticky.PropertyChanged += StickyAnnotation_PropertyChanged;

            StickyAnnotation = stickyAnnotation;
            StickNoteText = stickyAnnotation.Text;
            StickNoteDateTime = stickyAnnotation.DateTime;
            if (!string.IsNullOrEmpty(stickyAnnotation.Author))
            {
                StickNoteAuthorName = stickyAnnotation.Author;
            }
            // For pure red (1, 0, 0) this gives (1, 0.85, 0.85), because each channel moves 85% of
            // its distance to 1.
            annotationColor = GetLightenColor(stickyAnnotation.Color, 0.85f);
            NormalBackgroundColor = annotationColor;
            DialogAnnotationTextEditTopPanelBackgroundColor = GetLightenColor(stickyAnnotation.Color, 0.85f);
            DialogAnnotationTextEditBackgroundColor = GetLightenColor(stickyAnnotation.Color, 0.85f);
        }

        /// <summary>
        /// UI updates are queued with Dispatcher.Dispatch, so they run on the dispatcher's thread
        /// whichever thread raised the event. Text and IsLocked are read before dispatching, so
        /// each queued action uses the value current when the event fired.
        /// </summary>
        private void StickyAnnotation_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is StickyNoteAnnotation stickyAnnotation)
            {
                if (e.PropertyName == "Text")
                {
                    // A null Text is shown as an empty string.
                    string newText = stickyAnnotation.Text ?? string.Empty;

                    Dispatcher.Dispatch(() =>
                    {
                        m_stickyNoteText = newText;
                        // When the new Text already equals the editor's, the editor is left alone,
                        // so no extra TextChanged is raised.
                        if (StickyNoteEditor != null && StickyNoteEditor.Text != newText)
                        {
                            StickyNoteEditor.Text = newText;
                        }
                    });
                }
                // A locked annotation disables the Edit icon; the Save icon and the editor's state
                // are not changed here.
                if (e.PropertyName == "IsLocked" && EditLabel != null)
                {
                    bool isLocked = stickyAnnotation.IsLocked;
                    Dispatcher.Dispatch(() => EditLabel.IsEnabled = !isLocked);
                }
            }
        }

        /// <summary>
        /// amount is clamped to [-1, 1]. Positive values blend each RGB channel toward 1 by that
        /// fraction, c + (1 - c) * amount. Negative values darken by scaling each channel by 1 +
        /// amount. Alpha is kept. For example, 0.2 with 0.85 gives 0.2 + 0.8 * 0.85 = 0.88, and 0.8
        /// with -0.25 gives 0.8 * 0.75 = 0.6. An amount of 0 returns the color unchanged, 1 gives
        /// white and -1 gives black.
        /// </summary>
        internal Color GetLightenColor(Color color, float amount)
        {
            float r = (float)color.Red;
            float g = (float)color.Green;
            float b = (float)color.Blue;
            if (amount < -1)
            {
                amount = -1;
            }
            else if (amount > 1)
            {
                amount = 1;
            }
            if (amount < 0)
            {
                amount = 1 + amount;
                r *= amount;
                g *= amount;
                b *= amount;
            }
            else
            {
                r = (1 - r) * amount + r;
                g = (1 - g) * amount + g;
                b = (1 - b) * amount + b;
            }

            // Channels start in 0–1 and amount is clamped, so both branches keep the results in
            // the 0–1 range that the float overload of FromRgba takes.
            return Color.FromRgba(r, g, b, color.Alpha);
        }
        /// <summary>
        /// Removes only the first child whose Grid row equals row; children with no row set count
        /// as row 0. The break ends the loop as soon as the collection has changed.
        /// </summary>
        private void RemoveChildAtRow(int row)
        {
            if (Dialog != null)
            {
                foreach (View child in Dialog.Children)
                {
                    if (Grid.GetRow(child) == row)
                    {
                        Dialog.Remove(child);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The order is to unsubscribe first, so annotation changes raised after closing no longer
        /// reach the editor, then clear the editor, then notify listeners. _currentSticky keeps its
        /// reference, so the next SetAnnotationAndStickyText removes the handler again before
        /// adding its own.
        /// </summary>
        private void OnClose()
        {
            if (_currentSticky != null)
                _currentSticky.PropertyChanged -= StickyAnnotation_PropertyChanged;

            Reset();
            CloseRequested?.Invoke(this, EventArgs.Empty);

        }
    }
}
