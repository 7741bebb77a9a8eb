/*
 * Wraps a loaded PDF list box field as a viewer form field holding the option texts and an
 * observable collection of selected texts. A selection change is reported in one of two ways: the
 * SelectedItems setter reports a replaced collection, and the private change handler reports edits
 * to the current collection. Both pass oldSelectedItems as the old value. UpdateImportedValue and
 * Reset replace the whole collection. Save lets the base class store its part, then writes the
 * selection, visibility and widget appearance back to the loaded field. Key presses reach
 * subscribers through OnKeyDown and OnKeyUp.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Maui.PdfViewer
{
	/// <summary>
	/// A list box field to display form info list.
	/// </summary>
	public sealed class ListBoxFormField : FormField
	{
		/// <summary>
		/// A collection, which represents the list of items present in the drop down.
		/// </summary>
		public List<string> Items { get; }

		private ObservableCollection<string>? selectedItems;
		/// <summary>
		/// Snapshot passed as the old value in PropertyChanged. The setter fills it from the
		/// outgoing collection, and the change handler refreshes it after each edit it reports.
		/// </summary>
		private ObservableCollection<string>? oldSelectedItems;

		/// <summary>
		/// Gets a collection of the selected items from the drop down.
		/// </summary>
		public ObservableCollection<string>? SelectedItems
		{
			get
			{
				return selectedItems;
			}
			set
			{
				// Compares references, so a new collection with equal contents still raises the
				// event. Read-only fields ignore assignment.
				if (selectedItems != value && !ReadOnly)
				{
					oldSelectedItems = new ObservableCollection<string>(selectedItems!);
					if (selectedItems is not null)
						selectedItems.CollectionChanged -= SelectedItems_CollectionChanged;
					selectedItems = value;
					// The previous collection is unsubscribed, so editing it no longer raises
					// notifications.
					selectedItems!.CollectionChanged += SelectedItems_CollectionChanged;
					OnPropertyChanged(nameof(SelectedItems), oldSelectedItems, selectedItems);
				}
			}
		}

		internal bool IsMultiSelect { get; set; }

		internal bool IsInEditMode { get; set; }

		#region Internal Events

		internal event EventHandler<KeyEventArgs>? KeyDown;

		internal event EventHandler<KeyEventArgs>? KeyUp;

		#endregion

		#region Constructor

		internal ListBoxFormField(PdfLoadedListBoxField field, int pageNumber, double pageSizeMultiplier, CancellationToken token) : base(field, pageNumber, pageSizeMultiplier)
		{
			Items = new List<string>();
			selectedItems = new ObservableCollection<string>();
			oldSelectedItems = new ObservableCollection<string>();

			// Subscribed before the loaded selection is added below, so for a writable field those
			// additions run the handler and leave oldSelectedItems matching the loaded selection.
			SelectedItems.CollectionChanged += SelectedItems_CollectionChanged;

			// Set before the widget loop, so the hidden state survives a cancelled load, unlike
			// Items and the selection.
			SetHidden(field.Visibility == PdfFormFieldVisibility.Hidden || !field.Visible);

			// Same widget layout as the combo box field. With no items there is one widget from
			// the field's bounds on the pageNumber argument as passed; otherwise there is one
			// widget per item on its PageIndex.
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
				foreach (PdfLoadedListFieldItem item in field.Items)
				{
					// Cancellation returns before IsMultiSelect, Items and the selection are
					// loaded.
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

			IsMultiSelect = field.MultiSelect;

			for (int i = 0; i < field.Values.Count; i++)
				Items.Add(field.Values[i].Text);

			if (field.SelectedItem.Count > 0)
			{
				// Adds one text for each entry of SelectedIndex, read from SelectedItem at the
				// same position.
				for (int i = 0; i < field.SelectedIndex.Length; i++)
					selectedItems!.Add(field.SelectedItem[i].Text);
			}
		}

		#endregion

		#region Methods

		private void SelectedItems_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (!ReadOnly)
			{
				// Raises the event with the snapshot as the old value and the live collection as
				// the new value. It then refreshes the snapshot, so the next edit reports this
				// state as old. On a read-only field the edit still lands in the collection but is
				// not reported.
				if (e.OldItems is not null || e.NewItems is not null)
				{
					OnPropertyChanged(nameof(SelectedItems), oldSelectedItems, SelectedItems);
					oldSelectedItems = new ObservableCollection<string>(SelectedItems!);
				}
			}
		}

		internal override void UpdateImportedValue()
		{
			base.UpdateImportedValue();

			if (LoadedField is PdfLoadedListBoxField field && field.SelectedItem.Count > 0)
			{
				var selected = new ObservableCollection<string>();

				for (int i = 0; i < field.SelectedIndex.Length; i++)
					selected.Add(field.SelectedItem[i].Text);

				// Assigning a fresh collection raises one SelectedItems event through the setter
				// instead of one per added item. Read-only fields skip it.
				SelectedItems = selected;
			}
		}

		internal override void Reset()
		{
			base.Reset();
			var items = new ObservableCollection<string>();
			// Reset selects only the first item, even in multi-select mode, and selects nothing
			// if there are no items.
			if (Items.Count > 0)
				items.Add(Items[0]);
			// A new collection is always assigned, so a writable field raises one change even when
			// the selection already matched.
			SelectedItems = items;
		}

		internal override void Save()
		{
			base.Save();

			if (LoadedField is PdfLoadedListBoxField field)
			{
				// An empty selection leaves the value stored in the field unchanged.
				if (SelectedItems!.Count > 0)
					field.SelectedValue = SelectedItems.ToArray();

				field.Visibility = IsHidden ? PdfFormFieldVisibility.Hidden : PdfFormFieldVisibility.Visible;

				// Each widget overwrites the field-wide values, so the last widget's border width
				// and colours are kept, without alpha. Transparent backgrounds, and borders that
				// are transparent or zero-width, are not written.
				foreach(Widget widget in Widgets)
				{
					field.BorderWidth = widget.BorderWidth;

					if (widget.BackgroundColor.Alpha != 0)
						field.BackColor = new PdfColor(widget.BackgroundColor.Red, widget.BackgroundColor.Green, widget.BackgroundColor.Blue);

					field.ForeColor = new PdfColor(widget.ForegroundColor.Red, widget.ForegroundColor.Green, widget.ForegroundColor.Blue);
					
					if (widget.BorderColor is not null && widget.BorderColor.Alpha > 0 && widget.BorderWidth > 0)
						field.BorderColor = new PdfColor(widget.BorderColor.Red, widget.BorderColor.Green, widget.BorderColor.Blue);
				}
			}
		}

		/// <summary>
		/// Forwards the key event to KeyDown subscribers, with this field as the sender.
		/// </summary>
		internal void OnKeyDown(KeyEventArgs e)
		{
			KeyDown?.Invoke(this, e);
		}

		/// <summary>
		/// Forwards the key event to KeyUp subscribers in the same way.
		/// </summary>
		internal void OnKeyUp(KeyEventArgs e)
		{
			KeyUp?.Invoke(this, e);
		}

		#endregion
	}
}
