// Stand-in for the vendor's PDF parsing: reads annotations, form fields and bookmarks of a loaded document
// from PdfPig's object model and tokens.
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using UglyToad.PdfPig.AcroForms.Fields;
using UglyToad.PdfPig.Tokens;
using Color = Syncfusion.Drawing.Color;
using PointF = Syncfusion.Drawing.PointF;
using RectangleF = Syncfusion.Drawing.RectangleF;

namespace Syncfusion.Pdf
{
    internal static class Tokens
    {
        internal static IToken Resolve(PdfLoadedDocument doc, IToken token)
        {
            int guard = 0;
            while (token is IndirectReferenceToken r && guard++ < 16)
            {
                token = doc.Pig.Structure.GetObject(r.Data)?.Data;
            }
            return token;
        }

        internal static T Get<T>(PdfLoadedDocument doc, DictionaryToken dict, string key) where T : class, IToken
        {
            if (dict != null && dict.Data.TryGetValue(key, out var t))
            {
                return Resolve(doc, t) as T;
            }
            return null;
        }

        internal static string Text(PdfLoadedDocument doc, DictionaryToken dict, string key)
        {
            var t = Get<IToken>(doc, dict, key);
            return t switch { StringToken s => s.Data, HexToken h => h.Data, NameToken n => n.Data, _ => null };
        }

        internal static double? Number(PdfLoadedDocument doc, DictionaryToken dict, string key)
            => Get<NumericToken>(doc, dict, key)?.Double;

        internal static double[] Numbers(PdfLoadedDocument doc, DictionaryToken dict, string key)
        {
            var a = Get<ArrayToken>(doc, dict, key);
            return a == null ? null : a.Data.Select(x => Resolve(doc, x) is NumericToken n ? n.Double : 0).ToArray();
        }

        internal static PdfColor? Colour(PdfLoadedDocument doc, DictionaryToken dict, string key)
        {
            var c = Numbers(doc, dict, key);
            if (c == null || c.Length == 0) return null;
            if (c.Length == 1) return new PdfColor((float)c[0], (float)c[0], (float)c[0]);
            if (c.Length == 4)
            {
                double k = c[3];
                // Four components are read as CMYK and turned into RGB with the plain (1 - c)(1 -
                // k) formula, with no colour profile applied.
                return new PdfColor((float)((1 - c[0]) * (1 - k)), (float)((1 - c[1]) * (1 - k)), (float)((1 - c[2]) * (1 - k)));
            }
            return new PdfColor((float)c[0], (float)c[1], (float)c[2]);
        }

        /// <summary>Reads a PDF date (D:YYYYMMDDHHmmSS...).</summary>
        internal static DateTime? Date(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            if (s.StartsWith("D:")) s = s.Substring(2);
            // Only the leading run of digits is read, so a time-zone suffix that a PDF date may
            // carry (Z, or an offset such as +HH'mm') is dropped and the time is taken as written.
            // Missing fields are padded with zeros, and a month or day of 0 is raised to 1. For
            // example, a four-digit year alone gives the first of January of that year at
            // midnight.
            string digits = new string(s.TakeWhile(char.IsDigit).ToArray());
            if (digits.Length < 4) return null;
            digits = digits.PadRight(14, '0');
            int Part(int at, int len, int min) => Math.Max(min, int.Parse(digits.Substring(at, len)));
            try { return new DateTime(Part(0, 4, 1), Part(4, 2, 1), Part(6, 2, 1), Part(8, 2, 0), Part(10, 2, 0), Part(12, 2, 0)); }
            catch (ArgumentOutOfRangeException) { return null; }
        }
    }

    internal static class AnnotationReader
    {
        /// <summary>Reads a page's /Annots; popups written in reply to another annotation become its comments.</summary>
        internal static PdfAnnotationCollection Read(PdfLoadedPage page)
        {
            var doc = page.Document;
            var result = new PdfAnnotationCollection(page);
            var annots = Tokens.Get<ArrayToken>(doc, page.PigPage.Dictionary, "Annots");
            if (annots == null) return result;
            var byNumber = new Dictionary<long, PdfAnnotation>();
            var replies = new List<(PdfAnnotation reply, long parent)>();
            foreach (var item in annots.Data)
            {
                if (Tokens.Resolve(doc, item) is not DictionaryToken dict) continue;
                var annotation = Create(page, dict);
                if (item is IndirectReferenceToken r)
                {
                    annotation.ObjectNumber = (int)r.Data.ObjectNumber;
                    annotation.Generation = r.Data.Generation;
                    byNumber[r.Data.ObjectNumber] = annotation;
                }
                if (dict.Data.TryGetValue("IRT", out var irt) && irt is IndirectReferenceToken parentRef && annotation is PdfLoadedPopupAnnotation)
                {
                    replies.Add((annotation, parentRef.Data.ObjectNumber));
                    continue;
                }
                result.AddLoaded(annotation);
            }
            foreach (var (reply, parent) in replies)
            {
                if (byNumber.TryGetValue(parent, out var owner))
                {
                    // A reply keeps only its bounds, author, text, modified date and object
                    // number; its colour, icon, subject and flags are not carried into the
                    // comment.
                    owner.Comments.Add((PdfPopupAnnotation)(PdfAnnotation)new PdfPopupAnnotation(reply.Bounds) { Author = reply.Author, Text = reply.Text, ModifiedDate = reply.ModifiedDate, ObjectNumber = reply.ObjectNumber });
                }
                else
                {
                    result.AddLoaded(reply);
                }
            }
            return result;
        }

        private static PdfAnnotation Create(PdfLoadedPage page, DictionaryToken dict)
        {
            var doc = page.Document;
            string subtype = Tokens.Text(doc, dict, "Subtype") ?? string.Empty;
            PdfLoadedAnnotation a;
            switch (subtype)
            {
                case "Square": a = new PdfLoadedSquareAnnotation(); break;
                case "Circle": a = new PdfLoadedCircleAnnotation(); break;
                case "Line":
                    var line = new PdfLoadedLineAnnotation();
                    line.LinePoints = (Tokens.Numbers(doc, dict, "L") ?? Array.Empty<double>()).Select(v => (int)Math.Round(v)).ToArray();
                    var le = Tokens.Get<ArrayToken>(doc, dict, "LE");
                    if (le != null && le.Data.Count == 2)
                    {
                        line.BeginLineStyle = LineEnding((le.Data[0] as NameToken)?.Data);
                        line.EndLineStyle = LineEnding((le.Data[1] as NameToken)?.Data);
                    }
                    a = line;
                    break;
                case "Polygon":
                    a = new PdfLoadedPolygonAnnotation { PolygonPoints = (Tokens.Numbers(doc, dict, "Vertices") ?? Array.Empty<double>()).Select(v => (int)Math.Round(v)).ToArray() };
                    break;
                case "PolyLine":
                    a = new PdfLoadedPolyLineAnnotation { PolylinePoints = (Tokens.Numbers(doc, dict, "Vertices") ?? Array.Empty<double>()).Select(v => (int)Math.Round(v)).ToArray() };
                    break;
                case "Ink":
                    var ink = new PdfLoadedInkAnnotation();
                    var list = Tokens.Get<ArrayToken>(doc, dict, "InkList");
                    if (list != null)
                    {
                        foreach (var stroke in list.Data)
                        {
                            if (Tokens.Resolve(doc, stroke) is ArrayToken s)
                            {
                                ink.InkPointsCollection.Add(s.Data.Select(x => Tokens.Resolve(doc, x) is NumericToken n ? (float)n.Double : 0f).ToList());
                            }
                        }
                    }
                    a = ink;
                    break;
                case "Stamp":
                    var stamp = new PdfLoadedRubberStampAnnotation();
                    if (Enum.TryParse(Tokens.Text(doc, dict, "Name"), true, out PdfRubberStampAnnotationIcon icon)) stamp.Icon = icon;
                    a = stamp;
                    break;
                case "Highlight":
                case "Underline":
                case "StrikeOut":
                case "Squiggly":
                    var markup = new PdfLoadedTextMarkupAnnotation(subtype);
                    var quads = Tokens.Numbers(doc, dict, "QuadPoints");
                    if (quads != null)
                    {
                        for (int i = 0; i + 7 < quads.Length; i += 8)
                        {
                            var xs = new[] { quads[i], quads[i + 2], quads[i + 4], quads[i + 6] };
                            var ys = new[] { quads[i + 1], quads[i + 3], quads[i + 5], quads[i + 7] };
                            markup.BoundsCollection.Add(page.FromPdf(new UglyToad.PdfPig.Core.PdfRectangle(xs.Min(), ys.Min(), xs.Max(), ys.Max())));
                        }
                    }
                    a = markup;
                    break;
                case "Text":
                    var note = new PdfLoadedPopupAnnotation();
                    if (Enum.TryParse(Tokens.Text(doc, dict, "Name"), true, out PdfPopupIcon noteIcon)) note.Icon = noteIcon;
                    a = note;
                    break;
                case "FreeText":
                    var free = new PdfLoadedFreeTextAnnotation();
                    string da = Tokens.Text(doc, dict, "DA");
                    if (da != null)
                    {
                        var parts = da.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        int tf = Array.IndexOf(parts, "Tf");
                        // Only the font size in front of Tf is kept. The font name before it is
                        // ignored, so a free-text annotation always gets Helvetica.
                        if (tf > 0 && float.TryParse(parts[tf - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float size))
                        {
                            free.Font = new PdfStandardFont(PdfFontFamily.Helvetica, size);
                        }
                        free.TextMarkupColor = TextColour(parts);
                        if (parts.Contains("RG")) free.BorderColor = TextColour(parts, "RG");
                    }
                    a = free;
                    break;
                case "Link":
                    a = CreateLink(page, dict);
                    break;
                default:
                    // Any other subtype, such as Popup, FileAttachment or Widget, gets no typed
                    // class here: it becomes a generic annotation that holds its dictionary and
                    // the common entries read below.
                    a = new PdfLoadedAnnotation(subtype) { Original = dict };
                    break;
            }

            var rect = Tokens.Numbers(doc, dict, "Rect");
            if (rect != null && rect.Length == 4)
            {
                a.Bounds = page.FromPdf(new UglyToad.PdfPig.Core.PdfRectangle(Math.Min(rect[0], rect[2]), Math.Min(rect[1], rect[3]), Math.Max(rect[0], rect[2]), Math.Max(rect[1], rect[3])));
            }
            a.Text = Tokens.Text(doc, dict, "Contents") ?? string.Empty;
            a.Author = Tokens.Text(doc, dict, "T") ?? string.Empty;
            a.Subject = Tokens.Text(doc, dict, "Subj") ?? string.Empty;
            a.Name = Tokens.Text(doc, dict, "NM") ?? string.Empty;
            a.ModifiedDate = Tokens.Date(Tokens.Text(doc, dict, "M")) ?? DateTime.Now;
            if (Tokens.Colour(doc, dict, "C") is PdfColor c) a.Color = c;
            if (Tokens.Colour(doc, dict, "IC") is PdfColor ic) a.InnerColor = ic;
            a.Opacity = (float)(Tokens.Number(doc, dict, "CA") ?? 1.0);
            a.AnnotationFlags = (PdfAnnotationFlags)(int)(Tokens.Number(doc, dict, "F") ?? 0);
            var bs = Tokens.Get<DictionaryToken>(doc, dict, "BS");
            if (Tokens.Number(doc, bs, "W") is double w)
            {
                a.Border.Width = (float)w;
                a.LineBorder.BorderWidth = (int)Math.Round(w);
            }
            var be = Tokens.Get<DictionaryToken>(doc, dict, "BE");
            if (be != null)
            {
                a.BorderEffect.Style = Tokens.Text(doc, be, "S") == "C" ? PdfBorderEffectStyle.Cloudy : PdfBorderEffectStyle.Solid;
                a.BorderEffect.Intensity = (float)(Tokens.Number(doc, be, "I") ?? 0);
            }
            a.Rotate = (PdfAnnotationRotateAngle)(((int)(Tokens.Number(doc, dict, "Rotate") ?? 0) / 90) % 4);
            a.Original ??= dict;
            return a;
        }

        /// <summary>A web link (URI action) or a link to a place in the document (a destination on a page).</summary>
        private static PdfLoadedAnnotation CreateLink(PdfLoadedPage page, DictionaryToken dict)
        {
            var doc = page.Document;
            var action = Tokens.Get<DictionaryToken>(doc, dict, "A");
            // Other actions, such as Launch, have neither a URI nor a destination array, so they
            // end as a plain Link annotation.
            if (action != null && Tokens.Text(doc, action, "S") == "URI" && Tokens.Text(doc, action, "URI") is string uri)
            {
                return new PdfLoadedUriAnnotation { Uri = uri, Original = dict };
            }

            // Only an explicit destination array whose first entry is a page reference is
            // followed. A named destination, which the PDF standard allows as a name or string in
            // /Dest or /D, is not looked up and also ends as a plain Link annotation.
            var dest = Tokens.Get<ArrayToken>(doc, dict, "Dest") ?? (action != null ? Tokens.Get<ArrayToken>(doc, action, "D") : null);
            if (dest != null && dest.Data.Count > 0 && dest.Data[0] is IndirectReferenceToken pageRef)
            {
                for (int i = 0; i < doc.PageCount; i++)
                {
                    if (PdfWriter.PageReference(doc, i).ObjectNumber != pageRef.Data.ObjectNumber)
                    {
                        continue;
                    }

                    var target = (PdfLoadedPage)doc.Pages[i];
                    double x = dest.Data.Count > 2 && Tokens.Resolve(doc, dest.Data[2]) is NumericToken nx ? nx.Double : target.MediaLeft;
                    double y = dest.Data.Count > 3 && Tokens.Resolve(doc, dest.Data[3]) is NumericToken ny ? ny.Double : target.PigPage.MediaBox.Bounds.Top;
                    var location = new PointF((float)(x - target.MediaLeft), (float)(target.PigPage.MediaBox.Bounds.Top - y));
                    return new PdfLoadedDocumentLinkAnnotation { Destination = new PdfDestination(target, location) { PageIndex = i }, Original = dict };
                }
            }

            return new PdfLoadedAnnotation("Link") { Original = dict };
        }

        /// <summary>The colour a default appearance string (its parts) sets with "r g b" before the given operator: rg, or RG for a border; black without one.</summary>
        internal static PdfColor TextColour(string[] parts, string colourOperator = "rg")
        {
            int rg = Array.IndexOf(parts, colourOperator);
            if (rg >= 3 && float.TryParse(parts[rg - 3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float cr)
                && float.TryParse(parts[rg - 2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float cg)
                && float.TryParse(parts[rg - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float cbl))
            {
                return new PdfColor(cr, cg, cbl);
            }
            return new PdfColor((byte)0, (byte)0, (byte)0);
        }

        internal static PdfLineEndingStyle LineEnding(string name) => name switch
        {
            "Square" => PdfLineEndingStyle.Square,
            "Circle" => PdfLineEndingStyle.Circle,
            "Diamond" => PdfLineEndingStyle.Diamond,
            "OpenArrow" => PdfLineEndingStyle.OpenArrow,
            "ClosedArrow" => PdfLineEndingStyle.ClosedArrow,
            "Butt" => PdfLineEndingStyle.Butt,
            "ROpenArrow" => PdfLineEndingStyle.ROpenArrow,
            "RClosedArrow" => PdfLineEndingStyle.RClosedArrow,
            "Slash" => PdfLineEndingStyle.Slash,
            _ => PdfLineEndingStyle.None,
        };
    }

    internal static class FormReader
    {
        internal static PdfLoadedForm Read(PdfLoadedDocument doc)
        {
            var form = new PdfLoadedForm();
            if (!doc.Pig.TryGetForm(out var acro)) return form;
            var refs = Tokens.Get<ArrayToken>(doc, acro.Dictionary, "Fields");
            for (int i = 0; i < acro.Fields.Count; i++)
            {
                var field = acro.Fields[i];
                int before = form.Fields.Count;
                Add(doc, form, field, null);
                if (form.Fields.Count == before + 1 && refs != null && i < refs.Data.Count && refs.Data[i] is IndirectReferenceToken r)
                {
                    var added = form.Fields[before];
                    doc.FieldDictionaries[added] = (r.Data, field.Dictionary, PdfWriter.FieldValue(added));
                }
            }
            return form;
        }

        private static void Add(PdfLoadedDocument doc, PdfLoadedForm form, AcroFieldBase field, string parentName)
        {
            string name = field.Information?.PartialName ?? string.Empty;
            if (!string.IsNullOrEmpty(parentName)) name = parentName + "." + name;
            PdfLoadedField result;
            switch (field)
            {
                case AcroTextField text:
                    var t = new PdfLoadedTextBoxField { Text = text.Value ?? string.Empty, MaxLength = text.MaxLength ?? 0, Multiline = text.IsMultiline };
                    t.Password = (field.FieldFlags & (1u << 13)) != 0;
                    t.DefaultValue = Tokens.Text(doc, field.Dictionary, "DV") ?? string.Empty;
                    t.TextAlignment = (PdfTextAlignment)(int)(Tokens.Number(doc, field.Dictionary, "Q") ?? 0);
                    AddItem(doc, t, t.Items, field);
                    result = t;
                    break;
                case AcroCheckboxField check:
                    var c = new PdfLoadedCheckBoxField { Checked = check.IsChecked };
                    var ci = AddItem(doc, c, c.Items, field);
                    if (ci != null) { ci.Checked = check.IsChecked; ci.ExportValue = ExportValue(doc, field.Dictionary) ?? "Yes"; }
                    result = c;
                    break;
                case AcroCheckboxesField boxes:
                    var cs = new PdfLoadedCheckBoxField();
                    foreach (var child in boxes.Children.OfType<AcroCheckboxField>())
                    {
                        var item = AddItem(doc, cs, cs.Items, child);
                        if (item != null) { item.Checked = child.IsChecked; item.ExportValue = ExportValue(doc, child.Dictionary) ?? "Yes"; }
                        cs.Checked |= child.IsChecked;
                    }
                    result = cs;
                    break;
                case AcroRadioButtonsField radios:
                    var r = new PdfLoadedRadioButtonListField();
                    foreach (var child in radios.Children.OfType<AcroRadioButtonField>())
                    {
                        var item = AddItem(doc, r, r.Items, child);
                        if (item != null)
                        {
                            item.Selected = child.IsSelected;
                            item.Value = ExportValue(doc, child.Dictionary) ?? child.CurrentValue?.Data ?? string.Empty;
                            if (child.IsSelected) r.SelectedIndex = r.Items.Count - 1;
                        }
                    }
                    result = r;
                    break;
                case AcroComboBoxField combo:
                    var cb = new PdfLoadedComboBoxField();
                    foreach (var o in combo.Options) cb.Values.Add(new PdfLoadedListFieldItem(o.Name, o.HasExportValue ? o.ExportValue : o.Name));
                    foreach (var i in combo.SelectedOptionIndices ?? Array.Empty<int>()) cb.SelectedIndices.Add(i);
                    if (cb.SelectedIndices.Count == 0 && combo.SelectedOptions?.Count > 0) cb.SelectedValue = combo.SelectedOptions[0];
                    AddItem(doc, cb, cb.Items, field);
                    result = cb;
                    break;
                case AcroListBoxField listBox:
                    var lb = new PdfLoadedListBoxField { MultiSelect = listBox.SupportsMultiSelect };
                    foreach (var o in listBox.Options) lb.Values.Add(new PdfLoadedListFieldItem(o.Name, o.HasExportValue ? o.ExportValue : o.Name));
                    foreach (var i in listBox.SelectedOptionIndices ?? Array.Empty<int>()) lb.SelectedIndices.Add(i);
                    if (lb.SelectedIndices.Count == 0 && listBox.SelectedOptions?.Count > 0) lb.SelectedValue = listBox.SelectedOptions.ToArray();
                    AddItem(doc, lb, lb.Items, field);
                    result = lb;
                    break;
                case AcroPushButtonField:
                    var b = new PdfLoadedButtonField();
                    var mk = Tokens.Get<DictionaryToken>(doc, field.Dictionary, "MK");
                    b.Text = Tokens.Text(doc, mk, "CA") ?? string.Empty;
                    AddItem(doc, b, b.Items, field);
                    result = b;
                    break;
                case AcroSignatureField:
                    var s = new PdfLoadedSignatureField { IsSigned = field.Dictionary.Data.ContainsKey("V") };
                    AddItem(doc, s, s.Items, field);
                    result = s;
                    break;
                case AcroNonTerminalField group:
                    foreach (var child in group.Children) Add(doc, form, child, name);
                    return;
                default:
                    return;
            }
            result.Name = name;
            result.ReadOnly = (field.FieldFlags & 1u) != 0;
            result.Required = (field.FieldFlags & 2u) != 0;
            var first = FirstItem(result);
            if (first != null)
            {
                result.Bounds = first.Bounds; result.Page = first.Page; result.PageIndex = first.PageIndex;
                result.BackColor = first.BackColor; result.BorderColor = first.BorderColor; result.ForeColor = first.ForeColor;
                result.BorderWidth = first.BorderWidth; result.Font = first.Font; result.Visibility = first.Visibility;
            }
            form.Fields.Add(result);
        }

        private static PdfLoadedStyledItem FirstItem(PdfLoadedField f) => f switch
        {
            PdfLoadedTextBoxField t => t.Items.FirstOrDefault(),
            PdfLoadedCheckBoxField c => c.Items.FirstOrDefault(),
            PdfLoadedRadioButtonListField r => r.Items.FirstOrDefault(),
            PdfLoadedComboBoxField cb => cb.Items.FirstOrDefault(),
            PdfLoadedListBoxField lb => lb.Items.FirstOrDefault(),
            PdfLoadedButtonField b => b.Items.FirstOrDefault(),
            PdfLoadedSignatureField s => s.Items.FirstOrDefault(),
            _ => null,
        };

        private static string ExportValue(PdfLoadedDocument doc, DictionaryToken dict)
        {
            var ap = Tokens.Get<DictionaryToken>(doc, dict, "AP");
            var n = Tokens.Get<DictionaryToken>(doc, ap, "N");
            return n?.Data.Keys.FirstOrDefault(k => k != "Off");
        }

        private static T AddItem<T>(PdfLoadedDocument doc, PdfLoadedField owner, List<T> items, AcroFieldBase field) where T : PdfLoadedFieldItem, new()
        {
            if (field.Bounds is not UglyToad.PdfPig.Core.PdfRectangle bounds || field.PageNumber is not int pageNumber) return null;
            var page = (PdfLoadedPage)doc.Pages[pageNumber - 1];
            var item = new T { Bounds = page.FromPdf(bounds), Page = page, PageIndex = pageNumber - 1 };
            var dict = field.Dictionary;
            var mk = Tokens.Get<DictionaryToken>(doc, dict, "MK");
            if (Tokens.Colour(doc, mk, "BG") is PdfColor bg) item.BackColor = bg;
            if (Tokens.Colour(doc, mk, "BC") is PdfColor bc) item.BorderColor = bc;
            var bs = Tokens.Get<DictionaryToken>(doc, dict, "BS");
            item.BorderWidth = (float)(Tokens.Number(doc, bs, "W") ?? 1);
            string da = Tokens.Text(doc, dict, "DA") ?? string.Empty;
            var parts = da.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int tf = Array.IndexOf(parts, "Tf");
            // As with free text, the font name is ignored and Helvetica is used at the size given.
            // A size of 0, which the PDF standard uses for auto-sized text, leaves the font unset.
            if (tf > 0 && float.TryParse(parts[tf - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float size) && size > 0)
            {
                item.Font = new PdfStandardFont(PdfFontFamily.Helvetica, size);
            }
            item.ForeColor = AnnotationReader.TextColour(parts);
            // A missing /F counts as 4 (Print) here, although the PDF standard's default is 0, so
            // an item without flags comes out Visible. Of the flag bits, only Hidden (2) and Print
            // (4) are looked at.
            int flags = (int)(Tokens.Number(doc, dict, "F") ?? 4);
            item.Visibility = (flags & 2) != 0 ? PdfFormFieldVisibility.Hidden : (flags & 4) != 0 ? PdfFormFieldVisibility.Visible : PdfFormFieldVisibility.VisibleNotPrintable;
            if (owner.ObjectNumber == 0 && field.Dictionary != null)
            {
                owner.ObjectNumber = -1;
            }
            items.Add(item);
            return item;
        }
    }

    internal static class BookmarkReader
    {
        internal static PdfBookmarkBase Read(PdfLoadedDocument doc)
        {
            var root = new PdfBookmarkBase();
            if (doc.Pig.TryGetBookmarks(out var bookmarks))
            {
                foreach (var node in bookmarks.Roots) root.Items.Add(Convert(doc, node));
            }
            return root;
        }

        private static PdfBookmark Convert(PdfLoadedDocument doc, UglyToad.PdfPig.Outline.BookmarkNode node)
        {
            // Only the title, a page destination and the children are read; an outline entry's
            // colour and style (/C and /F) are not. A bookmark that is not a document bookmark, or
            // whose page is out of range, keeps no Destination.
            var b = new PdfBookmark(node.Title);
            if (node is UglyToad.PdfPig.Outline.DocumentBookmarkNode d && d.PageNumber >= 1 && d.PageNumber <= doc.PageCount)
            {
                var page = (PdfLoadedPage)doc.Pages[d.PageNumber - 1];
                var coords = d.Destination?.Coordinates;
                float x = (float)(coords?.Left ?? 0), top = (float)(coords?.Top ?? page.PigPage.MediaBox.Bounds.Top);
                b.Destination = new PdfDestination(page, new PointF(x - page.MediaLeft, (float)(page.PigPage.MediaBox.Bounds.Top - top))) { PageIndex = d.PageNumber - 1 };
            }
            foreach (var child in node.Children) b.Items.Add(Convert(doc, child));
            return b;
        }
    }
}
