using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using System;
using System.Linq;
using System.Threading;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the ButtonField of the PDF document.
    /// </summary>
    public sealed class ButtonFormField : FormField
    {
        #region Fields

        /// <summary>
        /// Stores the font of the button text
        /// </summary>
        readonly float fontSize;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets the text which is being holded by the button field.
        /// </summary>
        internal string Text { get; }

        /// <summary>
        /// Gets the destination.
        /// </summary>
        internal PdfDestination Destination { get; }

        /// <summary>
        /// Gets the back brush.
        /// </summary>
        internal PdfBrush BackBrush { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonFormField"/> class.
        /// </summary>
        /// <param name="fieldItem">The field item.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        /// <param name="token">The token.</param>
        internal ButtonFormField(PdfLoadedButtonField fieldItem, int pageIndex, double scaleFactor, CancellationToken token) : base(fieldItem, pageIndex, scaleFactor)
        {
            // Font size is scaled by the page scale factor, e.g. a 12 pt font at factor 1.5
            // becomes 18.
            Text = fieldItem.Text;
            BackBrush = fieldItem.BackBrush;
            this.fontSize = (float)(fieldItem.Font.Size * scaleFactor);

            // A field counts as hidden if either the PDF visibility flag says Hidden or the
            // Visible flag is false.
            bool hidden = fieldItem.Visibility == PdfFormFieldVisibility.Hidden || !fieldItem.Visible;
            SetHidden(hidden);

            // With no child items the field itself is the single widget; otherwise each item gets
            // its own widget on its own page.
            if (fieldItem.Items.Count == 0)
            {
                var scaledBounds = new Microsoft.Maui.Graphics.RectF(fieldItem.Bounds.X, fieldItem.Bounds.Y, fieldItem.Bounds.Width, fieldItem.Bounds.Height);

                // Bounds are mapped into the rotated page's coordinates so the widget lines up
                // with a rotated page.
                scaledBounds = (Microsoft.Maui.Graphics.RectF)ConversionUtil.AdjustForRotation(fieldItem.Page.Size.Width, fieldItem.Page.Size.Height, fieldItem.Page.Rotation, scaledBounds);

                var widget = new Widget(this, scaledBounds, pageIndex);
                // Only solid brushes carry one color; other brush kinds leave the widget
                // background unset.
                if (fieldItem.BackBrush is PdfSolidBrush backBrush)
                {
                    // Get the back color of the form field.
                    widget.SetBackgroundColor(new Microsoft.Maui.Graphics.Color((float)(backBrush.Color.R / 255.0), (float)(backBrush.Color.G / 255.0), (float)(backBrush.Color.B / 255.0), (float)(backBrush.Color.A / 255.0)));
                }

                widget.SetBorderColor(new Microsoft.Maui.Graphics.Color(fieldItem.BorderColor.R, fieldItem.BorderColor.G, fieldItem.BorderColor.B, fieldItem.BorderColor.A));
                widget.SetForegroundColor(new Microsoft.Maui.Graphics.Color(fieldItem.ForeColor.R, fieldItem.ForeColor.G, fieldItem.ForeColor.B, fieldItem.ForeColor.A));
                // Get the border width of the form field.
                widget.SetBorderWidth(fieldItem.BorderWidth);
                Widgets.Add(widget);
            }
            else
            {
                // Cancellation stops adding widgets but keeps those already built, so the field
                // may have fewer widgets than items.
                foreach (PdfLoadedButtonItem buttonItem in fieldItem.Items)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    // Button item bounds
                    var scaledBounds = new Microsoft.Maui.Graphics.RectF(buttonItem.Bounds.X, buttonItem.Bounds.Y, buttonItem.Bounds.Width, buttonItem.Bounds.Height);
                    scaledBounds = (Microsoft.Maui.Graphics.RectF)ConversionUtil.AdjustForRotation(buttonItem.Page.Size.Width, buttonItem.Page.Size.Height, buttonItem.Page.Rotation, scaledBounds);
                    // Each item uses its own page index, so one button field can place widgets on
                    // several pages.
                    var widget = new Widget(this, scaledBounds, buttonItem.PageIndex);
                    if (fieldItem.BackBrush is PdfSolidBrush backBrush)
                    {
                        // Get the back color of the buttonitem
                        widget.SetBackgroundColor(new Microsoft.Maui.Graphics.Color((float)(backBrush.Color.R / 255.0), (float)(backBrush.Color.G / 255.0), (float)(backBrush.Color.B / 255.0), (float)(backBrush.Color.A / 255.0)));
                    }
                    // Get the border color of the buttonitem
                    widget.SetBorderColor(new Microsoft.Maui.Graphics.Color(fieldItem.BorderColor.R, fieldItem.BorderColor.G, fieldItem.BorderColor.B, fieldItem.BorderColor.A));
                    widget.SetForegroundColor(new Microsoft.Maui.Graphics.Color(fieldItem.ForeColor.R, fieldItem.ForeColor.G, fieldItem.ForeColor.B, fieldItem.ForeColor.A));
                    // Get the border with of the buttonitem
                    widget.SetBorderWidth(buttonItem.BorderWidth);
                    Widgets.Add(widget);
                }
            }
            // Mouse-up takes priority over mouse-down; only a go-to action yields a destination,
            // any other action leaves it null.
            if (fieldItem.MouseUp != null || fieldItem.MouseDown != null)
            {
                // Get the action from the mouse up action, or else from the mouse down action.
                var action = fieldItem.MouseUp != null ? fieldItem.MouseUp : fieldItem.MouseDown;
                if (action != null && action is PdfGoToAction gotoAction)
                {
                    Destination = gotoAction.Destination;
                }
            }
        }

        #endregion

        #region Internal Methods
        /// <inheritdoc/>
        internal override sealed void Save()
        {
            // Base state is written first, then button-specific properties override on the loaded
            // field.
            base.Save();
            if (LoadedField is PdfLoadedButtonField buttonField)
            {
                // Button field, Visible property

                buttonField.Visibility = IsHidden ? PdfFormFieldVisibility.Hidden : PdfFormFieldVisibility.Visible;

                // Every widget writes to the same field-level properties, so the last widget's
                // values are what get saved.
                foreach (var widget in Widgets)
                {
                    // Button field, Border Width property

                    buttonField.BorderWidth = widget.BorderWidth;

                    // Button field, background color property
                    if (widget.BackgroundColor.Alpha != 0)
                    {
                        // Alpha is not written; the saved brush is always opaque.
                        buttonField.BackBrush = new PdfSolidBrush(new PdfColor(widget.BackgroundColor.Red, widget.BackgroundColor.Green, widget.BackgroundColor.Blue));
                    }

                    // Button field, border color property
                    if (widget.BorderColor != null && widget.BorderColor.Alpha > 0 && widget.BorderWidth > 0)
                    {
                        // Border color is saved only when it is visible, meaning alpha above zero
                        // and a positive width.
                        buttonField.BorderColor = new PdfColor(widget.BorderColor.Red, widget.BorderColor.Green, widget.BorderColor.Blue);
                    }

                    // Button field,foreground color property
                    if (widget.ForegroundColor != null)
                    {
                        buttonField.ForeColor = new PdfColor(widget.ForegroundColor.Red, widget.ForegroundColor.Green, widget.ForegroundColor.Blue);
                    }
                }
            }
        }
        #endregion
    }


}
