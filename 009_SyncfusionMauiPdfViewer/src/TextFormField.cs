/*
 * Models a PDF text box field. The constructor copies the text, default value, font size,
 * alignment and input flags from the loaded field. It builds one widget per item, or one from the
 * field's own bounds when there are no items. Text holds the committed value, while
 * IntermediateText holds the value that Save actually writes back; the Text setter keeps the two
 * in step. UpdateImportedValue and Reset go through the Text setter, so they respect ReadOnly and
 * raise change events. Save writes the text, visibility and styling back to the loaded field.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using System.Threading;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents an interactive text box.
    /// </summary>
    public sealed class TextFormField : FormField
    {
        #region Fields

        string text;
        readonly bool isScrollable;
        /// <summary>
        /// Value restored by Reset; a null or empty default is stored as an empty string.
        /// </summary>
        string defaultValue;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text in the field.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // Read-only fields ignore changes, and setting the current text raises no event.
                if (text != value && !ReadOnly)
                {
                    string oldValue = text;
                    text = value;
                    // Kept equal to text, so Save writes the committed value unless
                    // IntermediateText is changed separately afterwards.
                    IntermediateText = value;
                    OnPropertyChanged("Text", oldValue, text);
                }
            }
        }

        internal PdfTextAlignment TextAlignment { get; }
        internal bool IsMultiLine { get; }
        internal int MaxLength { get; }
        internal bool IsPassword { get; }
        internal float FontSize { get; }

        #endregion

        #region Constructor

        internal TextFormField(PdfLoadedTextBoxField field, int index, double scale, CancellationToken token) : base(field, index, scale)
        {
            TextAlignment = field.TextAlignment;
            // Assigned to the backing fields rather than through Text, so loading raises no change
            // event and is not blocked by ReadOnly.
            text = field.Text;
            IntermediateText = field.Text;
            defaultValue = string.IsNullOrEmpty(field.DefaultValue) ? string.Empty : field.DefaultValue;
            FontSize = field.Font.Size;
            IsMultiLine = field.Multiline;
            IsPassword = field.Password;
            MaxLength = field.MaxLength;
            isScrollable = field.Scrollable;
            bool visible = (field.Visibility == PdfFormFieldVisibility.Hidden || !field.Visible) ? true : false;
            SetHidden(visible);
            // A field without items gets one widget from the field's own bounds, placed on the
            // page given by the index argument.
            if (field.Items.Count == 0)
            {
                RectF bounds = new RectF((float)field.Bounds.X, (float)field.Bounds.Y, (float)field.Bounds.Width, (float)field.Bounds.Height);
                bounds = (RectF)ConversionUtil.AdjustForRotation(field.Page.Size.Width, field.Page.Size.Height, field.Page.Rotation, bounds);
                var widget = new Widget(this, bounds, index);
                widget.SetBorderColor(new Color(field.BorderColor.R, field.BorderColor.G, field.BorderColor.B, field.BorderColor.A));
                widget.SetBorderWidth(field.BorderWidth);
                widget.SetBackgroundColor(new Color(field.BackColor.R, field.BackColor.G, field.BackColor.B, field.BackColor.A));
                widget.SetForegroundColor(new Color(field.ForeColor.R, field.ForeColor.G, field.ForeColor.B, field.ForeColor.A));
                this.Widgets.Add(widget);
            }
            else
            {
                foreach (PdfLoadedTexBoxItem textBoxItem in field.Items)
                {
                    // On cancellation the constructor returns with only the widgets built so far.
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    else
                    {
                        RectF bounds = new RectF((float)textBoxItem.Bounds.X, (float)textBoxItem.Bounds.Y, (float)textBoxItem.Bounds.Width, (float)textBoxItem.Bounds.Height);
                        bounds = (RectF)ConversionUtil.AdjustForRotation(textBoxItem.Page.Size.Width, textBoxItem.Page.Size.Height, textBoxItem.Page.Rotation, bounds);
                        var widget = new Widget(this, bounds, textBoxItem.PageIndex);
                        // All styling comes from the field, so every widget of one text box starts
                        // with the same colours and border width.
                        widget.SetBorderColor(new Color(field.BorderColor.R, field.BorderColor.G, field.BorderColor.B, field.BorderColor.A));
                        widget.SetBorderWidth(field.BorderWidth);
                        widget.SetBackgroundColor(new Color(field.BackColor.R, field.BackColor.G, field.BackColor.B, field.BackColor.A));
                        widget.SetForegroundColor(new Color(field.ForeColor.R, field.ForeColor.G, field.ForeColor.B, field.ForeColor.A));
                        this.Widgets.Add(widget);
                    }
                }
            }
        }
        #endregion

        #region override Methods

        internal override void UpdateImportedValue()
        {
            base.UpdateImportedValue();
            if (LoadedField is PdfLoadedTextBoxField field)
            {
                Text = field.Text;
            }
        }
        internal override void Reset()
        {
            base.Reset();
            // Has no effect on a read-only field, because the setter ignores the assignment.
            Text = defaultValue;
        }
        internal override void Save()
        {
            base.Save();
            if (LoadedField is PdfLoadedTextBoxField field)
            {
                // Writes IntermediateText rather than Text, so an edit held only in
                // IntermediateText is saved too.
                field.Text = IntermediateText;
                field.Visibility = IsHidden ? PdfFormFieldVisibility.Hidden : PdfFormFieldVisibility.Visible;
                // Every widget writes the same field-level properties, so with several widgets the
                // last one's styling is what gets saved.
                foreach (var widget in Widgets)
                {
                    // Apply border properties from the widget to the loaded field item
                    field.BorderWidth = widget.BorderWidth;
                    // Apply background color from the widget to the loaded field item
                    if (widget.BackgroundColor.Alpha != 0)
                    {
                        // Skipped for fully transparent backgrounds, which leaves the field's
                        // existing colour; alpha itself is not written.
                        field.BackColor = new PdfColor(widget.BackgroundColor.Red, widget.BackgroundColor.Green, widget.BackgroundColor.Blue);
                    }
                    field.ForeColor = new PdfColor(widget.ForegroundColor.Red, widget.ForegroundColor.Green, widget.ForegroundColor.Blue);
                    // Border colour is written only when it is visible and the border width is
                    // positive.
                    if (widget.BorderColor != null && widget.BorderColor.Alpha > 0f && widget.BorderWidth > 0f)
                    {
                        field.BorderColor = new PdfColor(widget.BorderColor.Red, widget.BorderColor.Green, widget.BorderColor.Blue);
                    }
                }
            }
        }
        #endregion

        #region Intermediate values

        /// <summary>
        /// Gets or sets the intermediate text of a TextBox.
        /// </summary>
        internal string IntermediateText { get; set; }

        #endregion
    }
}
