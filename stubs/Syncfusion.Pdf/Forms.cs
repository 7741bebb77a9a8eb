// Stand-in for the vendor's loaded form fields, read from the document's AcroForm with PdfPig.
using Syncfusion.Drawing;
using Color = Syncfusion.Drawing.Color;
using PointF = Syncfusion.Drawing.PointF;
using SizeF = Syncfusion.Drawing.SizeF;
using RectangleF = Syncfusion.Drawing.RectangleF;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Primitives;

namespace Syncfusion.Pdf.Parsing
{
    public partial class PdfLoadedForm
    {
        public PdfLoadedFormFieldCollection Fields { get; } = new();
        public bool ReadOnly { get; set; }
        public bool Flatten { get; set; }
    }

    public partial class PdfLoadedFormFieldCollection : List<PdfLoadedField>
    {
    }

    /// <summary>What a field and each of its widgets share: where it is and how it looks.</summary>
    public abstract partial class PdfLoadedStyledItem
    {
        public RectangleF Bounds { get; set; }
        public PdfPageBase Page { get; internal set; }
        public int PageIndex { get; internal set; }
        public PdfColor BackColor { get; set; }
        public PdfColor ForeColor { get; set; }
        public PdfColor BorderColor { get; set; }
        public float BorderWidth { get; set; } = 1;
        public PdfBrush BackBrush { get => BackColor.IsEmpty ? null : new PdfSolidBrush(BackColor); set => BackColor = (value as PdfSolidBrush)?.Color ?? default; }
        public PdfFont Font { get; set; } = new PdfStandardFont(PdfFontFamily.Helvetica, 12);
        public PdfFormFieldVisibility Visibility { get; set; }
        public bool Visible => Visibility == PdfFormFieldVisibility.Visible || Visibility == PdfFormFieldVisibility.VisibleNotPrintable;
    }

    public abstract partial class PdfLoadedField : PdfLoadedStyledItem
    {
        public string Name { get; internal set; } = string.Empty;
        public bool ReadOnly { get; set; }
        public bool Required { get; set; }
        public PdfDictionary Dictionary { get; } = new PdfDictionary();
        private readonly Dictionary<string, string> values = new();
        public string GetValue(string key) => values.TryGetValue(key, out var v) ? v : null;
        public void SetValue(string key, string value) { values[key] = value; }
        internal int ObjectNumber { get; set; }
    }

    public abstract partial class PdfLoadedFieldItem : PdfLoadedStyledItem
    {
    }

    public partial class PdfLoadedFieldItemCollection<T> : List<T> where T : PdfLoadedFieldItem
    {
    }

    public partial class PdfLoadedTexBoxItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedCheckBoxItem : PdfLoadedFieldItem
    {
        public bool Checked { get; set; }
        public string ExportValue { get; set; } = "Yes";
    }
    public partial class PdfLoadedRadioButtonItem : PdfLoadedFieldItem
    {
        public bool Selected { get; set; }
        public string Value { get; set; } = string.Empty;
    }
    public partial class PdfLoadedComboBoxItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedListBoxItem : PdfLoadedListFieldItem { }
    public partial class PdfLoadedButtonItem : PdfLoadedFieldItem { }
    public partial class PdfLoadedSignatureItem : PdfLoadedFieldItem { }

    /// <summary>One option of a choice field.</summary>
    public partial class PdfLoadedListFieldItem : PdfLoadedFieldItem
    {
        internal PdfLoadedListFieldItem() : this(string.Empty, string.Empty) { }
        internal PdfLoadedListFieldItem(string text, string value) { Text = text; Value = value; }
        public string Text { get; }
        public string Value { get; }
    }

    public partial class PdfLoadedListItemCollection : List<PdfLoadedListFieldItem>
    {
    }

    public partial class PdfLoadedTextBoxField : PdfLoadedField
    {
        public string Text { get; set; } = string.Empty;
        public string DefaultValue { get; set; } = string.Empty;
        public int MaxLength { get; set; }
        public bool Multiline { get; set; }
        public bool Password { get; set; }
        public bool Scrollable { get; set; } = true;
        public PdfTextAlignment TextAlignment { get; set; }
        public PdfLoadedFieldItemCollection<PdfLoadedTexBoxItem> Items { get; } = new();
        internal bool TextChanged { get; set; }
    }

    public partial class PdfLoadedCheckBoxField : PdfLoadedField
    {
        public bool Checked { get; set; }
        public PdfCheckBoxStyle Style { get; set; }
        public PdfLoadedFieldItemCollection<PdfLoadedCheckBoxItem> Items { get; } = new();
    }

    public partial class PdfLoadedRadioButtonListField : PdfLoadedField
    {
        public int SelectedIndex { get; set; } = -1;
        /// <summary>
        /// Read-only in this stub, whereas Syncfusion's SelectedValue can also be set to select the
        /// item that has that value.
        /// </summary>
        public string SelectedValue => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex].Value : null;
        public PdfLoadedFieldItemCollection<PdfLoadedRadioButtonItem> Items { get; } = new();
    }

    public abstract partial class PdfLoadedChoiceField : PdfLoadedField
    {
        public PdfLoadedListItemCollection Values { get; } = new();
        internal List<int> SelectedIndices { get; } = new();
        public PdfLoadedListItemCollection SelectedItem
        {
            get
            {
                var items = new PdfLoadedListItemCollection();
                foreach (int i in SelectedIndices) if (i >= 0 && i < Values.Count) items.Add(Values[i]);
                return items;
            }
        }
    }

    public partial class PdfLoadedComboBoxField : PdfLoadedChoiceField
    {
        public int SelectedIndex { get => SelectedIndices.Count > 0 ? SelectedIndices[0] : -1; set { SelectedIndices.Clear(); if (value >= 0) SelectedIndices.Add(value); } }
        private string selectedValue;
        public string SelectedValue
        {
            get => SelectedIndex >= 0 && SelectedIndex < Values.Count ? Values[SelectedIndex].Value : selectedValue;
            set { selectedValue = value; SelectedIndex = Values.FindIndex(v => v.Value == value || v.Text == value); }
        }
        public bool Editable { get; set; }
        public PdfLoadedFieldItemCollection<PdfLoadedComboBoxItem> Items { get; } = new();
    }

    public partial class PdfLoadedListBoxField : PdfLoadedChoiceField
    {
        public int[] SelectedIndex { get => SelectedIndices.ToArray(); set { SelectedIndices.Clear(); SelectedIndices.AddRange(value ?? Array.Empty<int>()); } }
        public string[] SelectedValue
        {
            get => SelectedIndices.Where(i => i >= 0 && i < Values.Count).Select(i => Values[i].Value).ToArray();
            set { SelectedIndices.Clear(); foreach (var s in value ?? Array.Empty<string>()) { int i = Values.FindIndex(v => v.Value == s || v.Text == s); if (i >= 0) SelectedIndices.Add(i); } }
        }
        public bool MultiSelect { get; set; }
        public PdfLoadedFieldItemCollection<PdfLoadedListBoxItem> Items { get; } = new();
    }

    public partial class PdfLoadedButtonField : PdfLoadedField
    {
        public string Text { get; set; } = string.Empty;
        public PdfAction MouseDown { get; set; }
        public PdfAction MouseUp { get; set; }
        public PdfLoadedFieldItemCollection<PdfLoadedButtonItem> Items { get; } = new();
    }

    public partial class PdfLoadedSignatureField : PdfLoadedField
    {
        public bool IsSigned { get; internal set; }
        public PdfLoadedFieldItemCollection<PdfLoadedSignatureItem> Items { get; } = new();
    }
}
