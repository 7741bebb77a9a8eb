// Stand-in for the vendor's PDF saving: a loaded document is saved as an incremental update (changed pages,
// their annotations and changed form fields appended after the original bytes), written afresh once redacted
// (no earlier revision keeps the text taken out); a new document is built with PdfPig's PdfDocumentBuilder.
using System.Globalization;
using System.Text;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Tokens;
using UglyToad.PdfPig.Writer;
using Color = Syncfusion.Drawing.Color;
using PointF = Syncfusion.Drawing.PointF;
using RectangleF = Syncfusion.Drawing.RectangleF;

namespace Syncfusion.Pdf
{
    internal static class PdfWriter
    {
        private static string N(double v) => Math.Round(v, 3).ToString("0.###", CultureInfo.InvariantCulture);

        private static string Str(string s)
        {
            // Text beyond ASCII as PDF holds it: UTF-16BE with its byte-order mark, in hex.
            if (s != null && s.Any(c => c > 126)) return "<FEFF" + Convert.ToHexString(Encoding.BigEndianUnicode.GetBytes(s)) + ">";
            var sb = new StringBuilder("(");
            foreach (char c in s ?? string.Empty)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else sb.Append(c);
            }
            return sb.Append(')').ToString();
        }

        private static string Date(DateTime d) => "D:" + d.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);

        private static string Rgb(PdfColor c) => "[" + N(c.R / 255.0) + " " + N(c.G / 255.0) + " " + N(c.B / 255.0) + "]";

        private sealed class Update
        {
            internal readonly MemoryStream Body = new();
            internal readonly SortedDictionary<long, (long offset, int gen)> Offsets = new();
            internal long Base;
            internal int NextNumber;

            internal void Write(long number, int gen, string body) => Write(number, gen, Encoding.Latin1.GetBytes(body));

            internal void Write(long number, int gen, byte[] body)
            {
                Offsets[number] = (Base + Body.Length, gen);
                var head = Encoding.ASCII.GetBytes($"{number} {gen} obj\n");
                Body.Write(head);
                Body.Write(body);
                Body.Write(Encoding.ASCII.GetBytes("\nendobj\n"));
            }
        }

        internal static byte[] SaveIncremental(PdfLoadedDocument doc)
        {
            var original = doc.Bytes;
            var trailer = doc.Pig.Structure.Trailer;
            // New objects take numbers after the file's and after those an earlier save of this document handed out.
            var update = new Update { Base = original.Length + 1, NextNumber = (int)Math.Max(Math.Max(trailer.Size, MaxObjectNumber(doc) + 1), doc.NextObjectNumber) };

            foreach (var page in doc.Pages.Loaded)
            {
                if (!page.AnnotationsRead && !page.RotationChanged) continue;
                WritePage(doc, page, update);
            }

            if (doc.FormRead) WriteFields(doc, update);
            doc.NextObjectNumber = update.NextNumber;

            if (update.Offsets.Count == 0)
            {
                return (byte[])original.Clone();
            }

            var output = new MemoryStream();
            output.Write(original);
            output.WriteByte((byte)'\n');
            var entries = new StringBuilder(" /Root ").Append(trailer.Root.ObjectNumber).Append(' ').Append(trailer.Root.Generation).Append(" R")
              .Append(" /Prev ").Append(LastXref(doc));
            if (trailer.Info is IndirectReferenceToken info) entries.Append(" /Info ").Append(info.Data.ObjectNumber).Append(' ').Append(info.Data.Generation).Append(" R");
            var bytes = Finish(output, update, entries.ToString());
            return doc.Pages.Loaded.Any(page => page.RedactedAreas.Count > 0) ? Rewrite(bytes, doc.Password) : bytes;
        }

        /// <summary>
        /// The file written afresh, as a redaction leaves it: only the objects its root and info reach, each as it
        /// last stands, so neither an earlier revision nor the page content the redaction replaced stays in it.
        /// </summary>
        private static byte[] Rewrite(byte[] file, string password)
        {
            using var pig = UglyToad.PdfPig.PdfDocument.Open(file, new UglyToad.PdfPig.ParsingOptions { UseLenientParsing = true, SkipMissingFonts = true, Password = password });
            var output = new MemoryStream();
            output.Write("%PDF-1.7\n"u8);
            var update = new Update { Base = output.Length };
            update.Offsets[0] = (0, 65535);
            void Walk(IToken token)
            {
                switch (token)
                {
                    case IndirectReferenceToken r when !update.Offsets.ContainsKey(r.Data.ObjectNumber) && pig.Structure.GetObject(r.Data)?.Data is IToken data:
                        using (var ms = new MemoryStream()) { TokenWriter.Instance.WriteToken(data, ms); update.Write(r.Data.ObjectNumber, r.Data.Generation, ms.ToArray()); }
                        Walk(data);
                        break;
                    case ArrayToken a: foreach (var t in a.Data) Walk(t); break;
                    case DictionaryToken d: foreach (var t in d.Data.Values) Walk(t); break;
                    case StreamToken s: Walk(s.StreamDictionary); break;
                }
            }
            var trailer = pig.Structure.Trailer;
            var entries = " /Root " + trailer.Root.ObjectNumber + " " + trailer.Root.Generation + " R";
            Walk(new IndirectReferenceToken(trailer.Root));
            if (trailer.Info is IndirectReferenceToken info) { Walk(info); entries += " /Info " + info.Data.ObjectNumber + " " + info.Data.Generation + " R"; }
            update.NextNumber = (int)update.Offsets.Keys.Max() + 1;
            return Finish(output, update, entries);
        }

        /// <summary>Writes the update's objects after the output's bytes, their cross-reference section and a trailer with the entries.</summary>
        private static byte[] Finish(MemoryStream output, Update update, string entries)
        {
            update.Body.Position = 0;
            update.Body.CopyTo(output);
            long xref = output.Length;
            var sb = new StringBuilder("xref\n");
            var numbers = update.Offsets.Keys.ToList();
            for (int i = 0; i < numbers.Count;)
            {
                int j = i;
                while (j + 1 < numbers.Count && numbers[j + 1] == numbers[j] + 1) j++;
                sb.Append(numbers[i]).Append(' ').Append(j - i + 1).Append('\n');
                for (int k = i; k <= j; k++)
                {
                    var (offset, gen) = update.Offsets[numbers[k]];
                    sb.Append(offset.ToString("D10")).Append(' ').Append(gen.ToString("D5")).Append(gen == 65535 ? " f\r\n" : " n\r\n");
                }
                i = j + 1;
            }
            sb.Append("trailer\n<< /Size ").Append(update.NextNumber).Append(entries).Append(" >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            output.Write(Encoding.ASCII.GetBytes(sb.ToString()));
            return output.ToArray();
        }

        /// <summary>Where the file's last cross-reference section starts (its last startxref): an update follows on from it.</summary>
        private static long LastXref(PdfLoadedDocument doc)
        {
            int at = doc.Bytes.AsSpan().LastIndexOf("startxref"u8);
            if (at < 0) return doc.Pig.Structure.XrefOffset;
            var rest = Encoding.ASCII.GetString(doc.Bytes, at + 9, Math.Min(40, doc.Bytes.Length - at - 9));
            return long.Parse(rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)[0], CultureInfo.InvariantCulture);
        }

        private static long MaxObjectNumber(PdfLoadedDocument doc)
        {
            long max = 0;
            foreach (var r in doc.Pig.Structure.CrossReferenceTable.ObjectOffsets.Keys) max = Math.Max(max, r.ObjectNumber);
            return max;
        }

        internal static IndirectReference PageReference(PdfLoadedDocument doc, int index)
        {
            var catalog = doc.Pig.Structure.Catalog.CatalogDictionary;
            var pagesRef = catalog.Data["Pages"] as IndirectReferenceToken;
            int counter = 0;
            IndirectReference? found = null;
            void Walk(IndirectReference r)
            {
                if (found != null) return;
                if (doc.Pig.Structure.GetObject(r)?.Data is not DictionaryToken node) return;
                if (node.Data.TryGetValue("Kids", out var kidsToken) && Tokens.Resolve(doc, kidsToken) is ArrayToken kids)
                {
                    foreach (var kid in kids.Data.OfType<IndirectReferenceToken>()) Walk(kid.Data);
                }
                else
                {
                    if (counter == index) found = r;
                    counter++;
                }
            }
            Walk(pagesRef.Data);
            return found ?? throw new PdfException("Page " + (index + 1) + " was not found in the page tree.");
        }

        private static void WritePage(PdfLoadedDocument doc, PdfLoadedPage page, Update update)
        {
            var pageRef = PageReference(doc, page.Index);
            var refs = new List<IToken>();
            var flattened = new StringBuilder();
            foreach (var annotation in page.Annotations)
            {
                if (annotation.Flatten && annotation is not PdfLoadedAnnotation { Original: not null } || annotation.Flatten && IsModelled(annotation))
                {
                    flattened.Append(Draw(page, annotation));
                    continue;
                }
                if (annotation.GetType() == typeof(PdfLoadedAnnotation))
                {
                    refs.Add(new IndirectReferenceToken(new IndirectReference(annotation.ObjectNumber, annotation.Generation)));
                    continue;
                }
                long number = annotation.ObjectNumber > 0 ? annotation.ObjectNumber : update.NextNumber++;
                annotation.ObjectNumber = (int)number;
                var reference = new IndirectReference(number, annotation.Generation);
                update.Write(number, annotation.Generation, AnnotationDictionary(page, pageRef, annotation, null));
                refs.Add(new IndirectReferenceToken(reference));
                foreach (var comment in annotation.Comments)
                {
                    long cn = comment.ObjectNumber > 0 ? comment.ObjectNumber : update.NextNumber++;
                    comment.ObjectNumber = (int)cn;
                    comment.Bounds = comment.Bounds.IsEmpty ? annotation.Bounds : comment.Bounds;
                    update.Write(cn, 0, AnnotationDictionary(page, pageRef, comment, reference));
                    refs.Add(new IndirectReferenceToken(new IndirectReference(cn, 0)));
                }
            }

            var entries = new Dictionary<NameToken, IToken>();
            foreach (var kv in page.PigPage.Dictionary.Data)
            {
                if (kv.Key == "Annots" || kv.Key == "Rotate") continue;
                entries[NameToken.Create(kv.Key)] = kv.Value;
            }
            entries[NameToken.Create("Annots")] = new ArrayToken(refs);
            entries[NameToken.Create("Rotate")] = new NumericToken((int)page.Rotation * 90);
            var contents = new List<IToken>();
            if (page.RedactedAreas.Count > 0)
            {
                // The page's own content gives way to the same content without the redacted text.
                contents.Add(WriteStream(update, TextRedactor.Content(page)));
            }
            else if (page.PigPage.Dictionary.Data.TryGetValue("Contents", out var existing))
            {
                if (existing is ArrayToken arr) contents.AddRange(arr.Data); else contents.Add(existing);
            }
            if (flattened.Length > 0)
            {
                contents.Add(WriteStream(update, Encoding.Latin1.GetBytes("q\n" + flattened + "Q\n")));
            }
            if (flattened.Length > 0 || page.RedactedAreas.Count > 0)
            {
                entries[NameToken.Create("Contents")] = new ArrayToken(contents);
            }
            using var ms = new MemoryStream();
            TokenWriter.Instance.WriteToken(new DictionaryToken(entries), ms);
            update.Write(pageRef.ObjectNumber, pageRef.Generation, ms.ToArray());
        }

        /// <summary>Writes a content stream as a new object of the update and returns its reference.</summary>
        private static IndirectReferenceToken WriteStream(Update update, byte[] content)
        {
            long number = update.NextNumber++;
            var head = Encoding.ASCII.GetBytes($"<< /Length {content.Length} >>\nstream\n");
            update.Write(number, 0, head.Concat(content).Concat(Encoding.ASCII.GetBytes("\nendstream")).ToArray());
            return new IndirectReferenceToken(new IndirectReference(number, 0));
        }

        private static bool IsModelled(PdfAnnotation a) => a.GetType() != typeof(PdfLoadedAnnotation);

        private static string Points(PdfLoadedPage page, IEnumerable<int> pts) => "[" + string.Join(" ", pts.Select(p => p.ToString(CultureInfo.InvariantCulture))) + "]";

        private static string AnnotationDictionary(PdfLoadedPage page, IndirectReference pageRef, PdfAnnotation a, IndirectReference? inReplyTo)
        {
            var r = page.ToPdf(a.Bounds);
            var sb = new StringBuilder("<< /Type /Annot /Subtype /").Append(a.SubType);
            sb.Append(" /Rect [").Append(N(r[0])).Append(' ').Append(N(r[1])).Append(' ').Append(N(r[2])).Append(' ').Append(N(r[3])).Append(']');
            sb.Append(" /P ").Append(pageRef.ObjectNumber).Append(' ').Append(pageRef.Generation).Append(" R");
            if (!string.IsNullOrEmpty(a.Text)) sb.Append(" /Contents ").Append(Str(a.Text));
            if (!string.IsNullOrEmpty(a.Author)) sb.Append(" /T ").Append(Str(a.Author));
            if (!string.IsNullOrEmpty(a.Subject)) sb.Append(" /Subj ").Append(Str(a.Subject));
            if (!string.IsNullOrEmpty(a.Name)) sb.Append(" /NM ").Append(Str(a.Name));
            sb.Append(" /M ").Append(Str(Date(a.ModifiedDate)));
            sb.Append(" /F ").Append((int)a.AnnotationFlags);
            if (!a.Color.IsEmpty && a.Color.A > 0) sb.Append(" /C ").Append(Rgb(a.Color));
            if (!a.InnerColor.IsEmpty && a.InnerColor.A > 0) sb.Append(" /IC ").Append(Rgb(a.InnerColor));
            if (a.Opacity < 1f) sb.Append(" /CA ").Append(N(a.Opacity));
            sb.Append(" /BS << /W ").Append(N(a is PdfLineAnnotation line ? line.LineBorder.BorderWidth : a.Border.Width)).Append(" >>");
            if (a.BorderEffect.Style == 1) sb.Append(" /BE << /S /C /I ").Append(N(a.BorderEffect.Intensity)).Append(" >>");
            if (a.Rotate != PdfAnnotationRotateAngle.RotateAngle0) sb.Append(" /Rotate ").Append((int)a.Rotate * 90);
            if (inReplyTo is IndirectReference irt) sb.Append(" /IRT ").Append(irt.ObjectNumber).Append(' ').Append(irt.Generation).Append(" R");
            switch (a)
            {
                case PdfLineAnnotation l:
                    sb.Append(" /L ").Append(Points(page, l.LinePoints)).Append(" /LE [/").Append(l.BeginLineStyle).Append(" /").Append(l.EndLineStyle).Append(']');
                    break;
                case PdfLoadedLineAnnotation ll:
                    sb.Append(" /L ").Append(Points(page, ll.LinePoints)).Append(" /LE [/").Append(ll.BeginLineStyle).Append(" /").Append(ll.EndLineStyle).Append(']');
                    break;
                case PdfPolygonAnnotation pg: sb.Append(" /Vertices ").Append(Points(page, pg.PolygonPoints)); break;
                case PdfLoadedPolygonAnnotation lpg: sb.Append(" /Vertices ").Append(Points(page, lpg.PolygonPoints)); break;
                case PdfPolyLineAnnotation pl: sb.Append(" /Vertices ").Append(Points(page, pl.PolylinePoints)); break;
                case PdfLoadedPolyLineAnnotation lpl: sb.Append(" /Vertices ").Append(Points(page, lpl.PolylinePoints)); break;
                case PdfInkAnnotation ink: sb.Append(" /InkList ").Append(Ink(ink.InkPointsCollection)); break;
                case PdfLoadedInkAnnotation lin: sb.Append(" /InkList ").Append(Ink(lin.InkPointsCollection)); break;
                case PdfRubberStampAnnotation st: sb.Append(" /Name /").Append(st.Icon); break;
                case PdfLoadedRubberStampAnnotation lst: sb.Append(" /Name /").Append(lst.Icon); break;
                case PdfTextMarkupAnnotation tm: sb.Append(" /QuadPoints ").Append(Quads(page, tm.BoundsCollection.Count > 0 ? tm.BoundsCollection : new List<RectangleF> { tm.Bounds })); break;
                case PdfLoadedTextMarkupAnnotation ltm: sb.Append(" /QuadPoints ").Append(Quads(page, ltm.BoundsCollection.Count > 0 ? ltm.BoundsCollection : new List<RectangleF> { ltm.Bounds })); break;
                case PdfPopupAnnotation p: sb.Append(" /Name /").Append(p.Icon); break;
                case PdfLoadedPopupAnnotation lp: sb.Append(" /Name /").Append(lp.Icon); break;
                case PdfFreeTextAnnotation ft: sb.Append(" /DA ").Append(TextAppearance(ft.Font, ft.TextMarkupColor, ft.BorderColor)); break;
                case PdfLoadedFreeTextAnnotation lft: sb.Append(" /DA ").Append(TextAppearance(lft.Font, lft.TextMarkupColor, lft.BorderColor)); break;
            }
            foreach (var kv in a.CustomValues) sb.Append(" /").Append(kv.Key).Append(' ').Append(Str(kv.Value));
            foreach (var kv in a.Dictionary.Items)
            {
                sb.Append(" /").Append(kv.Key).Append(' ').Append(kv.Value switch
                {
                    bool b => b ? "true" : "false",
                    float f => N(f),
                    Primitives.PdfName n => "/" + n.Value,
                    _ => Str(kv.Value?.ToString()),
                });
            }
            return sb.Append(" >>").ToString();
        }

        /// <summary>A free text's default appearance: its font size, its text colour and, when it has one, its border colour.</summary>
        private static string TextAppearance(PdfFont font, PdfColor text, PdfColor border) =>
            Str("/Helv " + N(font?.Size ?? 10) + " Tf " + N(text.R / 255.0) + " " + N(text.G / 255.0) + " " + N(text.B / 255.0) + " rg"
                + (border.IsEmpty || border.A == 0 ? "" : " " + N(border.R / 255.0) + " " + N(border.G / 255.0) + " " + N(border.B / 255.0) + " RG"));

        private static string Ink(List<List<float>> strokes) => "[" + string.Join(" ", strokes.Select(s => "[" + string.Join(" ", s.Select(v => N(v))) + "]")) + "]";

        private static string Quads(PdfLoadedPage page, List<RectangleF> rects)
        {
            var sb = new StringBuilder("[");
            foreach (var rect in rects)
            {
                var r = page.ToPdf(rect);
                sb.Append(N(r[0])).Append(' ').Append(N(r[3])).Append(' ').Append(N(r[2])).Append(' ').Append(N(r[3])).Append(' ')
                  .Append(N(r[0])).Append(' ').Append(N(r[1])).Append(' ').Append(N(r[2])).Append(' ').Append(N(r[1])).Append(' ');
            }
            return sb.Append(']').ToString();
        }

        /// <summary>Page content operators that draw an annotation into the page (flattening).</summary>
        private static string Draw(PdfLoadedPage page, PdfAnnotation a)
        {
            var sb = new StringBuilder();
            var c = a.Color.IsEmpty ? new PdfColor((byte)0, (byte)0, (byte)0) : a.Color;
            sb.Append(N(c.R / 255.0)).Append(' ').Append(N(c.G / 255.0)).Append(' ').Append(N(c.B / 255.0)).Append(" RG ");
            sb.Append(N(c.R / 255.0)).Append(' ').Append(N(c.G / 255.0)).Append(' ').Append(N(c.B / 255.0)).Append(" rg ");
            sb.Append(N(Math.Max(a.Border.Width, 0.5f))).Append(" w\n");
            var r = page.ToPdf(a.Bounds);
            void Path(IReadOnlyList<int> pts, bool close)
            {
                for (int i = 0; i + 1 < pts.Count; i += 2) sb.Append(pts[i]).Append(' ').Append(pts[i + 1]).Append(i == 0 ? " m " : " l ");
                sb.Append(close ? "s\n" : "S\n");
            }
            switch (a)
            {
                case PdfLineAnnotation l: Path(l.LinePoints, false); break;
                case PdfLoadedLineAnnotation ll: Path(ll.LinePoints, false); break;
                case PdfPolygonAnnotation pg: Path(pg.PolygonPoints, true); break;
                case PdfLoadedPolygonAnnotation lpg: Path(lpg.PolygonPoints, true); break;
                case PdfPolyLineAnnotation pl: Path(pl.PolylinePoints, false); break;
                case PdfLoadedPolyLineAnnotation lpl: Path(lpl.PolylinePoints, false); break;
                case PdfInkAnnotation or PdfLoadedInkAnnotation:
                    var strokes = a is PdfInkAnnotation i1 ? i1.InkPointsCollection : ((PdfLoadedInkAnnotation)a).InkPointsCollection;
                    foreach (var s in strokes)
                    {
                        for (int i = 0; i + 1 < s.Count; i += 2) sb.Append(N(s[i])).Append(' ').Append(N(s[i + 1])).Append(i == 0 ? " m " : " l ");
                        sb.Append("S\n");
                    }
                    break;
                case PdfTextMarkupAnnotation or PdfLoadedTextMarkupAnnotation:
                    var rects = a is PdfTextMarkupAnnotation t1 ? t1.BoundsCollection : ((PdfLoadedTextMarkupAnnotation)a).BoundsCollection;
                    foreach (var rect in rects.Count > 0 ? rects : new List<RectangleF> { a.Bounds })
                    {
                        var q = page.ToPdf(rect);
                        sb.Append(N(q[0])).Append(' ').Append(N(q[1])).Append(' ').Append(N(q[2] - q[0])).Append(' ').Append(N(q[3] - q[1])).Append(" re S\n");
                    }
                    break;
                default:
                    bool fill = !a.InnerColor.IsEmpty && a.InnerColor.A > 0;
                    if (fill) sb.Append(N(a.InnerColor.R / 255.0)).Append(' ').Append(N(a.InnerColor.G / 255.0)).Append(' ').Append(N(a.InnerColor.B / 255.0)).Append(" rg ");
                    sb.Append(N(r[0])).Append(' ').Append(N(r[1])).Append(' ').Append(N(r[2] - r[0])).Append(' ').Append(N(r[3] - r[1])).Append(fill ? " re B\n" : " re S\n");
                    break;
            }
            return sb.ToString();
        }

        private static void WriteFields(PdfLoadedDocument doc, Update update)
        {
            foreach (var field in doc.Form.Fields)
            {
                if (!doc.FieldDictionaries.TryGetValue(field, out var source)) continue;
                string value = FieldValue(field);
                // FieldValue gives null for radio button lists and for check boxes with more than
                // one widget, so those fields keep their stored value on save, unlike Syncfusion,
                // which saves their changed state too.
                if (value == null || source.value == value) continue;
                var entries = new StringBuilder("<<");
                using (var ms = new MemoryStream())
                {
                    // Every entry except /V (and /AS for a check box) is copied unchanged from the
                    // dictionary that was read, so a changed ReadOnly, Required or style setting
                    // is not written, unlike Syncfusion, which updates the field's flags on save.
                    foreach (var kv in source.dict.Data)
                    {
                        if (kv.Key == "V" || (kv.Key == "AS" && field is PdfLoadedCheckBoxField)) continue;
                        ms.SetLength(0);
                        TokenWriter.Instance.WriteToken(kv.Value, ms);
                        entries.Append(" /").Append(kv.Key).Append(' ').Append(Encoding.Latin1.GetString(ms.ToArray()));
                    }
                }
                entries.Append(" /V ").Append(value);
                if (field is PdfLoadedCheckBoxField) entries.Append(" /AS ").Append(value);
                entries.Append(" >>");
                update.Write(source.reference.ObjectNumber, source.reference.Generation, entries.ToString());
            }
        }

        /// <summary>A field's value as written in its /V entry, or null for kinds whose value is not written.</summary>
        internal static string FieldValue(PdfLoadedField field) => field switch
        {
            PdfLoadedTextBoxField t => Str(t.Text),
            PdfLoadedComboBoxField c => c.SelectedValue == null ? null : Str(c.SelectedValue),
            PdfLoadedListBoxField l => "[" + string.Join(" ", l.SelectedValue.Select(Str)) + "]",
            PdfLoadedCheckBoxField cb when cb.Items.Count == 1 => cb.Checked ? "/" + cb.Items[0].ExportValue : "/Off",
            _ => null,
        };

        /// <summary>Builds a new document: every page with what was drawn on its graphics.</summary>
        internal static byte[] BuildNew(PdfDocument document)
        {
            using var builder = new PdfDocumentBuilder();
            var fonts = new Dictionary<UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font, PdfDocumentBuilder.AddedFont>();
            foreach (var page in document.Pages)
            {
                var pb = builder.AddPage(page.Size.Width, page.Size.Height);
                Replay(builder, pb, fonts, page.Graphics.Commands, 0, 0, page.Size.Height);
            }
            return builder.Build();
        }

        private static void Replay(PdfDocumentBuilder builder, PdfPageBuilder pb, Dictionary<UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font, PdfDocumentBuilder.AddedFont> fonts,
            List<PdfDrawCommand> commands, float dx, float dy, float pageHeight)
        {
            foreach (var command in commands)
            {
                switch (command)
                {
                    case DrawStringCommand s:
                        if (!fonts.TryGetValue(s.Font.Standard14, out var font)) fonts[s.Font.Standard14] = font = builder.AddStandard14Font(s.Font.Standard14);
                        pb.SetTextAndFillColor(s.Color.R, s.Color.G, s.Color.B);
                        // Only the layout rectangle's top-left corner is used here, with the
                        // baseline one font size below it, so the text is never wrapped, clipped
                        // or aligned within the rectangle as Syncfusion's DrawString does.
                        double y = pageHeight - (s.Layout.Y + dy) - s.Font.Size;
                        pb.AddText(s.Text ?? string.Empty, s.Font.Size, new PdfPoint(s.Layout.X + dx, y), font);
                        pb.ResetColor();
                        break;
                    case DrawRectangleCommand r:
                        var origin = new PdfPoint(r.Bounds.X + dx, pageHeight - (r.Bounds.Bottom + dy));
                        if (r.Fill is PdfColor fill) { pb.SetTextAndFillColor(fill.R, fill.G, fill.B); pb.DrawRectangle(origin, r.Bounds.Width, r.Bounds.Height, 0, true); }
                        if (r.Stroke is PdfColor stroke) { pb.SetStrokeColor(stroke.R, stroke.G, stroke.B); pb.DrawRectangle(origin, r.Bounds.Width, r.Bounds.Height, r.Width, false); }
                        pb.ResetColor();
                        break;
                    case DrawImageCommand i:
                        var place = new PdfRectangle(i.Bounds.X + dx, pageHeight - (i.Bounds.Bottom + dy), i.Bounds.Right + dx, pageHeight - (i.Bounds.Y + dy));
                        if (i.Image.IsJpeg) pb.AddJpeg(i.Image.Data, place); else pb.AddPng(i.Image.Data, place);
                        break;
                    case DrawTemplateCommand t:
                        Replay(builder, pb, fonts, t.Template.Graphics.Commands, dx + t.Location.X, dy + t.Location.Y, pageHeight);
                        break;
                }
            }
        }
    }
}
