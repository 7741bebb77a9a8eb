/*
 * Builds the viewer-side model of a PDF radio button group. The constructor walks the loaded
 * field's items and creates one RadioButtonWidget for each, with bounds adjusted for page rotation
 * and colours taken from the item, and it records each item's value and which item is selected.
 * SelectedItem holds the chosen value as a string. UpdateImportedValue and Reset change it through
 * the property setter, so they obey ReadOnly and raise change notifications. Save writes the
 * selection, visibility and per-widget styling back to the loaded field, and relies on Widgets and
 * field.Items being in the same order.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents an interactive radio button.
    /// </summary>
    public sealed class RadioButtonFormField : FormField
    {
        #region Fields

        /// <summary>
        /// Value of the selected item; it stays empty when no loaded item reports Selected.
        /// </summary>
        private string selectedItem = string.Empty;
        private List<string> items = new List<string>();

        #endregion

        #region Constructor

        internal RadioButtonFormField(PdfLoadedRadioButtonListField field, int index, double scale, CancellationToken token) : base(field, index, scale)
        {
            // True when the field is hidden, either by its visibility flag or by Visible being
            // false; SetHidden receives it as the hidden state.
            bool visible = (field.Visibility == PdfFormFieldVisibility.Hidden || !field.Visible) ? true : false;
            SetHidden(visible);
            for (int i = 0; i < field.Items.Count; i++)
            {
                // On cancellation the constructor returns with only the widgets and items built so
                // far, so Widgets and Items can be shorter than field.Items.
                if (token.IsCancellationRequested)
                {
                    return;
                }
                else
                {
                    PdfLoadedRadioButtonItem radioButtonItem = field.Items[i];
                    RectF bounds = new RectF((float)radioButtonItem.Bounds.X, (float)radioButtonItem.Bounds.Y, (float)radioButtonItem.Bounds.Width, (float)radioButtonItem.Bounds.Height);
                    // Maps the item's rectangle into the rotated page's coordinate space, using
                    // the page size and rotation.
                    bounds = (RectF)ConversionUtil.AdjustForRotation(radioButtonItem.Page.Size.Width, radioButtonItem.Page.Size.Height, radioButtonItem.Page.Rotation, bounds);
                    RadioButtonWidget radioButtonWidget = new RadioButtonWidget(this, radioButtonItem.Value, bounds, radioButtonItem.PageIndex);
                    if (radioButtonItem.BackBrush is PdfSolidBrush)
                    {
                        PdfColor color = (radioButtonItem.BackBrush as PdfSolidBrush).Color;
                        // PdfColor channels are bytes, so each is divided by 255 to give the 0–1
                        // range Color expects; for example R = 204 becomes 0.8.
                        radioButtonWidget.SetBackgroundColor(new Color((float)(color.R / 255.0), (float)(color.G / 255.0), (float)(color.B / 255.0), (float)(color.A / 255.0)));
                    }
                    radioButtonWidget.SetBorderColor(new Color(radioButtonItem.BorderColor.R, radioButtonItem.BorderColor.G, radioButtonItem.BorderColor.B, radioButtonItem.BorderColor.A));
                    radioButtonWidget.SetForegroundColor(new Color(radioButtonItem.ForeColor.R, radioButtonItem.ForeColor.G, radioButtonItem.ForeColor.B, radioButtonItem.ForeColor.A));
                    radioButtonWidget.SetBorderWidth(radioButtonItem.BorderWidth);
                    // Widgets and Items are appended together, so index i in both refers to
                    // field.Items[i]; Save depends on this.
                    Widgets.Add(radioButtonWidget);
                    Items.Add(radioButtonItem.Value);
                    // If more than one item reports Selected, the last one wins.
                    if (radioButtonItem.Selected)
                    {
                        selectedItem = radioButtonItem.Value;
                    }
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of items in the radio button group.
        /// </summary>
        public List<string> Items { get { return items; } }

        /// <summary>
        /// Gets or sets the value of the radio button.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // Any string is accepted, even one not in Items; a read-only field ignores every
                // change, and setting the current value raises no event.
                if (selectedItem != value && !ReadOnly)
                {
                    string oldValue = selectedItem;
                    selectedItem = value;
                    OnPropertyChanged("SelectedItem", oldValue, selectedItem);
                }
            }
        }

        #endregion


        #region override Methods

        internal override void UpdateImportedValue()
        {
            base.UpdateImportedValue();
            // A SelectedIndex of -1 or out of range leaves the current selection as it is.
            if (LoadedField is PdfLoadedRadioButtonListField field && field.SelectedIndex >= 0 && field.SelectedIndex < field.Items.Count)
            {
                SelectedItem = field.Items[field.SelectedIndex].Value;
            }
        }
        internal override void Reset()
        {
            base.Reset();
            // Selects the first item, so the group needs at least one item; on a read-only field
            // the setter leaves the selection unchanged.
            SelectedItem = Items[0];
        }

        internal override void Save()
        {
            base.Save();
            // Nothing is written back, not even visibility or colours, when SelectedItem is not
            // one of Items; with duplicate values IndexOf picks the first match.
            if (LoadedField is PdfLoadedRadioButtonListField field && Items.IndexOf(SelectedItem) >= 0)
            {
                field.SelectedIndex = Items.IndexOf(SelectedItem);
                field.Visibility = IsHidden ? PdfFormFieldVisibility.Hidden : PdfFormFieldVisibility.Visible;
                for (int i = 0; i < Widgets.Count; i++)
                {
                    var widget = Widgets[i];
                    // Apply border properties from the widget to the loaded field item
                    field.Items[i].BorderWidth = widget.BorderWidth;
                    // Border colour is written only when it is visible and the border has width,
                    // so a transparent or zero-width border leaves the item's existing colour.
                    if (widget.BorderColor != null && widget.BorderColor.Alpha > 0f && widget.BorderWidth > 0f)
                    {
                        field.Items[i].BorderColor = new PdfColor(widget.BorderColor.Red, widget.BorderColor.Green, widget.BorderColor.Blue);
                    }
                    // Apply background color from the widget to the loaded field item
                    if (widget.BackgroundColor.Alpha != 0f)
                    {
                        // Only RGB is passed to PdfColor, so alpha is not carried over; a fully
                        // transparent background leaves the item's existing brush.
                        field.Items[i].BackBrush = new PdfSolidBrush(new PdfColor(widget.BackgroundColor.Red, widget.BackgroundColor.Green, widget.BackgroundColor.Blue));
                    }
                    // Apply foreground color from the widget to the loaded field item
                    field.Items[i].ForeColor = new PdfColor(widget.ForegroundColor.Red, widget.ForegroundColor.Green, widget.ForegroundColor.Blue);
                }
            }
        }
        #endregion
    }
}
