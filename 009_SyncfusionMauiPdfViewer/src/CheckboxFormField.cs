/*
 * Wraps a loaded PDF check box field for the viewer. The constructor reads the checked state,
 * style and visibility, then builds one CheckBoxWidget per field item, or a single widget when the
 * field has no items, with bounds adjusted for page rotation and colors copied from the field.
 * When item export values differ, the field is mutually exclusive and tracks its one checked
 * widget through CheckedIndex; otherwise IsChecked holds the state. Reset, UpdateImportedValue and
 * Save move state between this object and the loaded field, picking per-item or field-level
 * Checked by IsMutuallyExclusive.
 */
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
    /// Represents the CheckBox of the PDF document.
    /// </summary>
    public sealed class CheckboxFormField : FormField
    {
        #region Fields

        /// <summary>
        /// Stores the boolean to indicate whether the CheckBox is checked.
        /// </summary>
        private bool isChecked;
        /// <summary>
        /// Index into Widgets of the checked widget in mutually exclusive mode; -1 means no widget
        /// is checked.
        /// </summary>
        private int checkedIndex;


        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets the CheckBoxFormField style.
        /// </summary>
         internal CheckBoxStyle Style { get; set; }

        /// <summary>
        /// Gets a value indicating whether the items of the field have different export values.
        /// </summary>
        internal bool IsMutuallyExclusive { get; }
        /// <summary>
        /// The setter does nothing when the value is unchanged or the field is ReadOnly. Otherwise
        /// it sets IsChecked, then marks only the widget at the new index as checked. Example:
        /// value 2 with three widgets leaves widgets 0 and 1 unchecked, checks widget 2 and sets
        /// IsChecked to true.
        /// </summary>
        internal int CheckedIndex
        {
            get
            {
                return checkedIndex;
            }
            set
            {
                if (checkedIndex != value && !ReadOnly)
                {
                    int oldValue = checkedIndex;
                    checkedIndex = value;
                    // Assigning IsChecked raises its own change notification, so it fires before
                    // the CheckedIndex notification below.
                    IsChecked = checkedIndex == -1 ? false : true;
                    for (var j = 0; j < Widgets.Count; j++)
                    {
                        if (Widgets[j] is CheckBoxWidget widget)
                        {
                            widget.IsChecked = j == checkedIndex ? true : false;
                        }
                    }

                    OnPropertyChanged(nameof(CheckedIndex), oldValue, checkedIndex);
                }
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether the check box form field is checked.
        /// </summary>
       public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // ReadOnly blocks changes from code as well as from the user, and an equal value
                // raises no notification.
                if (isChecked != value && !ReadOnly)
                {
                    bool oldValue = isChecked;
                    isChecked = value;
                    OnPropertyChanged(nameof(IsChecked), oldValue, isChecked);
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckboxFormField"/> class.
        /// </summary>
        /// <param name="fieldItem">The form field item.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        /// <param name="token">The token.</param>
        internal CheckboxFormField(PdfLoadedCheckBoxField fieldItem, int pageIndex, double scaleFactor, CancellationToken token) : base(fieldItem, pageIndex, scaleFactor)
        {
            // Must be -1 before the items are read, because the CheckedIndex assignment near the
            // end compares against it; a checked widget at index 0 differs from -1, so the setter
            // runs.
            checkedIndex = -1;
            // Writing the field directly raises no change notification during construction.
            isChecked = fieldItem.Checked;
            Style = (CheckBoxStyle)fieldItem.Style;
            bool hidden = fieldItem.Visibility == PdfFormFieldVisibility.Hidden || !fieldItem.Visible;
            SetHidden(hidden);

            // A field without items gets one widget that uses the field's own bounds and the
            // pageIndex argument.
            if (fieldItem.Items.Count == 0)
            {
                var scaledBounds = new Microsoft.Maui.Graphics.RectF(fieldItem.Bounds.X, fieldItem.Bounds.Y, fieldItem.Bounds.Width, fieldItem.Bounds.Height);

                // Bounds are converted using the page size and rotation, so the widget lines up on
                // rotated pages.
                scaledBounds = (Microsoft.Maui.Graphics.RectF)ConversionUtil.AdjustForRotation(fieldItem.Page.Size.Width, fieldItem.Page.Size.Height, fieldItem.Page.Rotation, scaledBounds);

                var widget = new CheckBoxWidget(this, scaledBounds, pageIndex);
                // Get the back color of the field
                widget.SetBackgroundColor(new Microsoft.Maui.Graphics.Color(fieldItem.BackColor.R,
                    fieldItem.BackColor.G, fieldItem.BackColor.B, fieldItem.BackColor.A));
                widget.SetBorderColor(new Microsoft.Maui.Graphics.Color(fieldItem.BorderColor.R, fieldItem.BorderColor.G, fieldItem.BorderColor.B, fieldItem.BorderColor.A));
                widget.SetForegroundColor(new Microsoft.Maui.Graphics.Color(fieldItem.ForeColor.R, fieldItem.ForeColor.G, fieldItem.ForeColor.B, fieldItem.ForeColor.A));
                widget.SetBorderWidth(fieldItem.BorderWidth);
                widget.IsChecked = fieldItem.Checked;
                // Add widget to collection
                Widgets.Add(widget);
            }
            else
            {
                // The first item's export value is the reference; if every item shares it,
                // IsMutuallyExclusive stays false.
                var firstExportValue = fieldItem.Items[0].ExportValue;
                foreach (PdfLoadedCheckBoxItem checkItem in fieldItem.Items)
                {
                    if (token.IsCancellationRequested)
                    {
                        // Cancelling returns at once, leaving Widgets partly filled and skipping
                        // the checked-index setup below.
                        return;
                    }
                    // Checkbox item bounds
                    var scaledBounds = new Microsoft.Maui.Graphics.RectF(checkItem.Bounds.X, checkItem.Bounds.Y, checkItem.Bounds.Width, checkItem.Bounds.Height);
                    scaledBounds = (Microsoft.Maui.Graphics.RectF)ConversionUtil.AdjustForRotation(checkItem.Page.Size.Width, checkItem.Page.Size.Height, checkItem.Page.Rotation, scaledBounds);
                    // Each widget takes the item's own PageIndex rather than the pageIndex
                    // argument.
                    var widget = new CheckBoxWidget(this, scaledBounds, checkItem.PageIndex);
                    // Get the back color of the checkbox item
                    widget.IsChecked = checkItem.Checked;
                    widget.SetBackgroundColor(new Microsoft.Maui.Graphics.Color(fieldItem.BackColor.R,
                        fieldItem.BackColor.G, fieldItem.BackColor.B, fieldItem.BackColor.A));
                    widget.SetBorderColor(new Microsoft.Maui.Graphics.Color(fieldItem.BorderColor.R, fieldItem.BorderColor.G, fieldItem.BorderColor.B, fieldItem.BorderColor.A));
                    widget.SetForegroundColor(new Microsoft.Maui.Graphics.Color(fieldItem.ForeColor.R, fieldItem.ForeColor.G, fieldItem.ForeColor.B, fieldItem.ForeColor.A));
                    widget.SetBorderWidth(checkItem.BorderWidth);
                    // Add widget to collection
                    Widgets.Add(widget);
                    // String comparison by value. Example: export values "A", "A", "B" set the
                    // flag at the third item.
                    if (checkItem.ExportValue != firstExportValue)
                    {
                        IsMutuallyExclusive = true;
                    }
                }
                if (IsMutuallyExclusive)
                {
                    // Only the first checked widget counts; if none is checked, CheckedIndex stays
                    // -1.
                    var checkedWidget = Widgets.Where(x => x is CheckBoxWidget checkBoxWidget && checkBoxWidget.IsChecked).FirstOrDefault();
                    if (checkedWidget is CheckBoxWidget)
                    {
                        // Goes through the setter, so the widgets are synced and notifications are
                        // raised.
                        CheckedIndex = Widgets.IndexOf(checkedWidget);
                    }
                }
            }
        }
        #endregion

        #region Internal Methods

        /// <inheritdoc/>
        internal override sealed void Reset()
        {
            // Clears the state through the property setters, so a ReadOnly field keeps its values.
            base.Reset();
            IsChecked = false;
            if (IsMutuallyExclusive)
            {
                // Setting -1 also unchecks every widget through the CheckedIndex setter.
                CheckedIndex = -1;
            }
        }
        /// <inheritdoc/>
        internal override sealed void UpdateImportedValue()
        {
            base.UpdateImportedValue();
            if (LoadedField is PdfLoadedCheckBoxField checkBoxField)
            {
                if (IsMutuallyExclusive)
                {
                    // Takes the first checked item; if no item is checked, CheckedIndex is left
                    // unchanged. Item indexes match widget indexes because the constructor adds
                    // widgets in item order.
                    for (int i = 0; i < checkBoxField.Items.Count; i++)
                    {
                        if (checkBoxField.Items[i].Checked)
                        {
                            CheckedIndex = i;
                            break;
                        }
                    }
                }
                else
                {
                    IsChecked = checkBoxField.Checked;
                }
            }
        }

        /// <inheritdoc/>
        internal override sealed void Save()
        {
            base.Save();
            if (LoadedField is PdfLoadedCheckBoxField loadedField)
            {
                if (IsMutuallyExclusive)
                {
                    for (int i = 0; i < loadedField.Items.Count; i++)
                    {
                        // Only the item at CheckedIndex is marked checked; -1 unchecks every item.
                        loadedField.Items[i].Checked = i == CheckedIndex;
                    }
                }
                else
                {
                    loadedField.Checked = IsChecked;
                }

                // Visibility is written from IsHidden, not from the loaded field's original value.
                loadedField.Visibility = IsHidden ? PdfFormFieldVisibility.Hidden : PdfFormFieldVisibility.Visible;

                // Each pass overwrites the same field-level properties, so the last widget wins.
                // Example: border widths 1 then 2 save as 2.
                foreach (var widget in Widgets)
                {
                    loadedField.BorderWidth = widget.BorderWidth;

                    // CheckBox field, background color property
                    if (widget.BackgroundColor.Alpha != 0)
                    {
                        // Skipped when the background is fully transparent, so the existing
                        // BackColor is kept; only red, green and blue are passed.
                        loadedField.BackColor = new PdfColor(widget.BackgroundColor.Red,
                            widget.BackgroundColor.Green, widget.BackgroundColor.Blue);
                    }

                    // CheckBox field, foreground color property
                    if (widget.ForegroundColor != null)
                    {
                        loadedField.ForeColor = new PdfColor(widget.ForegroundColor.Red,
                            widget.ForegroundColor.Green, widget.ForegroundColor.Blue);
                    }

                    // CheckBox field, border color property
                    if (widget.BorderColor != null && widget.BorderColor.Alpha > 0 && widget.BorderWidth > 0)
                    {
                        // Written only for a visible color with a positive border width.
                        loadedField.BorderColor = new PdfColor(widget.BorderColor.Red,
                            widget.BorderColor.Green, widget.BorderColor.Blue);
                    }
                }
            }
        }

       
        #endregion
    }
}
