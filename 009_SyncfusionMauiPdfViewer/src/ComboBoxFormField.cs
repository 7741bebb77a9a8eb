/*
 * Wraps a loaded PDF combo box field as a viewer form field that holds the option texts and one
 * selected text. The constructor builds widgets, copies the option texts into Items and takes the
 * first selection from the loaded field. UpdateImportedValue and Reset then change the selection
 * through the SelectedItem setter, so read-only fields ignore them and other changes raise
 * PropertyChanged. Save lets the base class store read-only state and custom data, then writes the
 * selection, visibility and widget appearance back to the loaded field.
 */
using System.Collections.Generic;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Maui.PdfViewer
{
	/// <summary>
	/// A click box field to display form drop-down.
	/// </summary>
	public sealed class ComboBoxFormField : FormField
	{
		/// <summary>
		/// A collection, which represents the list of items present in the drop down.
		/// </summary>
		public List<string> Items { get; }

		/// <summary>
		/// Starts as an empty string, so a field with no matching selection reports empty text
		/// rather than null.
		/// </summary>
		private string selectedItem = string.Empty;

		/// <summary>
		/// Gets or sets the field current selected item.
		/// </summary>
		public string SelectedItem
		{
			get
			{
				return selectedItem;
			}
			set
			{
				// Equal values and read-only fields leave the selection unchanged and raise no
				// event.
				if (selectedItem != value && !ReadOnly)
				{
					string oldSelectedValue = selectedItem;
					selectedItem = value;
					OnPropertyChanged(nameof(SelectedItem), oldSelectedValue, selectedItem);
				}
			}
		}

		#region Constructor

		internal ComboBoxFormField(PdfLoadedComboBoxField field, int pageNumber, double pageSizeMultiplier, CancellationToken token) : base(field, pageNumber, pageSizeMultiplier)
		{
			Items = new List<string>();

			// A field without items gets one widget from its own bounds, placed on the pageNumber
			// argument as passed, not on PageNumber, which is one higher. Otherwise each item gets
			// a widget on its own PageIndex, with the item's border width but the field's colours.
			if (field.Items.Count == 0)
			{
				var rect = new RectF(field.Bounds.X, field.Bounds.Y, field.Bounds.Width, field.Bounds.Height);
				//Convert to view coordinates.
				rect = ConversionUtil.AdjustForRotation(field.Page.Size.Width, field.Page.Size.Height, field.Page.Rotation, rect);
				var widget = new Widget(this, rect, pageNumber);
				widget.SetBackgroundColor(new Microsoft.Maui.Graphics.Color(field.BackColor.R, field.BackColor.G, field.BackColor.B, field.BackColor.A));
				widget.SetBorderColor(new Microsoft.Maui.Graphics.Color(field.BorderColor.R, field.BorderColor.G, field.BorderColor.B, field.BorderColor.A));
				widget.SetForegroundColor(new Microsoft.Maui.Graphics.Color(field.ForeColor.R, field.ForeColor.G, field.ForeColor.B, field.ForeColor.A));
				widget.SetBorderWidth(field.BorderWidth);
				Widgets.Add(widget);
			}
			else
			{
				foreach (PdfLoadedComboBoxItem item in field.Items)
				{
					// Cancellation returns at once, leaving Items empty, the hidden flag unset and
					// no selection.
					if (token.IsCancellationRequested)
						return;

					var rect = new RectF(item.Bounds.X, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
					//Convert to view coordinates.
					rect = ConversionUtil.AdjustForRotation(item.Page.Size.Width, item.Page.Size.Height, item.Page.Rotation, rect);
					var widget = new Widget(this, rect, item.PageIndex);
					widget.SetBackgroundColor(new Microsoft.Maui.Graphics.Color(field.BackColor.R, field.BackColor.G, field.BackColor.B, field.BackColor.A));
					widget.SetBorderColor(new Microsoft.Maui.Graphics.Color(field.BorderColor.R, field.BorderColor.G, field.BorderColor.B, field.BorderColor.A));
					widget.SetForegroundColor(new Microsoft.Maui.Graphics.Color(field.ForeColor.R, field.ForeColor.G, field.ForeColor.B, field.ForeColor.A));
					widget.SetBorderWidth(item.BorderWidth);
					Widgets.Add(widget);
				}
			}

			SetHidden(field.Visibility == PdfFormFieldVisibility.Hidden || !field.Visible);

			for (int i = 0; i < field.Values.Count; i++)
				Items.Add(field.Values[i].Text);

			// A non-negative SelectedIndex wins: for example, Values "A","B" with index 1 gives
			// "B". Otherwise SelectedValue is used only if it is one of the Items, and if not the
			// selection stays empty. The backing field is written directly, so no event is raised
			// and ReadOnly is not checked.
			if (field.SelectedIndex >= 0)
				selectedItem = field.Values[field.SelectedIndex].Text;
			else if (Items.Contains(field.SelectedValue))
				selectedItem = field.SelectedValue;
		}

		#endregion

		#region Methods

		internal override void UpdateImportedValue()
		{
			base.UpdateImportedValue();

			if (LoadedField is PdfLoadedComboBoxField field && field.SelectedIndex >= 0)
				SelectedItem = field.Values[field.SelectedIndex].Text;
		}

		internal override void Reset()
		{
			base.Reset();
			// Reset selects the first item; a field with no items keeps its value.
			if (Items.Count > 0)
				SelectedItem = Items[0];
		}

		internal override void Save()
		{
			base.Save();

			if (LoadedField is PdfLoadedComboBoxField field)
			{
				// An empty selection leaves the value stored in the field untouched.
				if (!string.IsNullOrEmpty(SelectedItem))
					field.SelectedValue = SelectedItem;

				field.Visibility = IsHidden ? PdfFormFieldVisibility.Hidden : PdfFormFieldVisibility.Visible;

				// The field has one set of appearance values, so each widget overwrites the
				// previous one's and the last widget's values are kept. Colours are stored from
				// red, green and blue only.
				foreach(Widget widget in Widgets)
				{
					field.BorderWidth = widget.BorderWidth;

					// A fully transparent background leaves the stored colour unchanged.
					if (widget.BackgroundColor.Alpha != 0)
						field.BackColor = new PdfColor(widget.BackgroundColor.Red, widget.BackgroundColor.Green, widget.BackgroundColor.Blue);

					field.ForeColor = new PdfColor(widget.ForegroundColor.Red, widget.ForegroundColor.Green, widget.ForegroundColor.Blue);

					if (widget.BorderColor is not null && widget.BorderColor.Alpha > 0 && widget.BorderWidth > 0)
						field.BorderColor = new PdfColor(widget.BorderColor.Red, widget.BorderColor.Green, widget.BorderColor.Blue);
				}
			}
		}

		#endregion
	}
}
