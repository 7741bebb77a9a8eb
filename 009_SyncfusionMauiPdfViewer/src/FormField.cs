using System.ComponentModel;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Pdf.Graphics;
using Rect = Microsoft.Maui.Graphics.Rect;
using System.Collections.Generic;

namespace Syncfusion.Maui.PdfViewer
{
	/// <summary>
	/// A base class for form fields present in the PDF document.
	/// </summary>
	public class FormField : INotifyPropertyChanged
	{
		/// <summary>
		/// Stored and read back under the "CustomData" key of the field's document dictionary.
		/// </summary>
		private string? customData;

		/// <summary>
		/// Gets or sets the custom data of the form field.
		/// </summary>
		public string? CustomData
		{
			get
			{
				return customData;
			}
			set
			{
				// Changes raise no PropertyChanged notification.
				if (customData != value)
					customData = value;
			}
		}

		/// <summary>
		/// Gets the name of the form field via <see cref="PdfViewer.FormField.Name"/> property.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the page number of the form field via <see cref="PdfViewer.FormField.PageNumber"/> property.
		/// </summary>
		public int PageNumber { get; }

		private bool readOnly;

		/// <summary>
		/// Gets a value indicating whether the form field is read-only via <see cref="PdfViewer.FormField.ReadOnly"/> property.
		/// </summary>
		public bool ReadOnly
		{
			// Read-only is fixed when the field is loaded; there is no public setter.
			get
			{
				return readOnly;
			}
		}

		private bool hidden;

		/// <summary>
		/// Gets or sets a value indicating whether the form field is hidden via <see cref="PdfViewer.FormField.IsHidden"/> property.
		/// </summary>
		public bool IsHidden
		{
			get
			{
				return hidden;
			}
			set
			{
				if (hidden != value)
				{
					bool oldValue = hidden;
					hidden = value;
					OnPropertyChanged(nameof(IsHidden), oldValue, hidden);
				}
			}
		}

		private bool flattenOnSave;

		/// <summary>
		/// Gets a value indicating whether the flatten on save is enabled via <see cref="PdfViewer.FormField.FlattenOnSave"/> property.
		/// </summary>
		public bool FlattenOnSave
		{
			get
			{
				return flattenOnSave;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the form field is required via <see cref="PdfViewer.FormField.IsRequired"/> property.
		/// </summary>
		internal bool IsRequired { get; set; } = false;

		/// <summary>
		/// A collection, which represents the form widgets present in the PDF document.
		/// </summary>
		public List<Widget> Widgets { get; }

		/// <summary>
		/// Set by the constructor; UpdateImportedValue and Save dereference it without a null
		/// check.
		/// </summary>
		internal PdfLoadedField? LoadedField { get; set; }

		internal double PageSizeMultiplier { get; set; } = 1;

		public event PropertyChangedEventHandler? PropertyChanged;

		#region Internal Events

		internal event EventHandler<FormFieldFocusChangedEvenArgs>? FormFieldFocusChanged;

		#endregion

		internal FormField(PdfLoadedField field, int pageNumber, double pageSizeMultiplier)
		{
			Name = field.Name;
			// The document's page index is zero-based, while PageNumber is one-based: index 0
			// becomes page 1.
			PageNumber = pageNumber + 1;
			IsRequired = field.Required;
			readOnly = field.ReadOnly;
			LoadedField = field;
			Widgets = new List<Widget>();
			PageSizeMultiplier = pageSizeMultiplier;
		}

		/// <summary>
		/// The base has no value to clear; subclasses restore their default selection.
		/// </summary>
		internal virtual void Reset()
		{

		}

		internal virtual void UpdateImportedValue()
		{
			// CustomData is overwritten only when the key exists, so a missing key keeps the
			// current value.
			if (LoadedField!.Dictionary.ContainsKey("CustomData"))
				CustomData = LoadedField.GetValue("CustomData");
		}

		/// <summary>
		/// Changes the hidden state without raising a notification, for use while loading.
		/// </summary>
		internal void SetHidden(bool value)
		{
			hidden = value;
		}

		internal virtual void Save()
		{
			// Writes back the read-only state and custom data; subclasses call this before saving
			// their own values.
			LoadedField!.ReadOnly = ReadOnly;
			LoadedField.SetValue("CustomData", CustomData);
		}

		/// <summary>
		/// Arguments are FormFieldPropertyChangedEventArgs, so handlers can read the old and new
		/// values.
		/// </summary>
		internal void OnPropertyChanged(string property_name, object? oldValue = null, object? newValue = null)
		{
			var propertyChangedEventArgs = new FormFieldPropertyChangedEventArgs(property_name, oldValue, newValue);
			PropertyChanged?.Invoke(this, propertyChangedEventArgs);
		}

		internal void OnFocusChanged(bool focus)
		{
			FormFieldFocusChanged?.Invoke(this, new FormFieldFocusChangedEvenArgs(this, focus));
		}
	}
}
