/*
 * Writes the viewer's annotations and form field values back into the loaded PDF, and moves
 * annotations and field values in and out as FDF, XFDF, JSON or XML. Saving takes the document
 * manager's document lock and then the annotation lock, saves the form fields, drops removed
 * annotations and writes each annotation onto its page. It remembers the PDF annotation each one
 * produced, so the next save passes that object back as the existing one. Annotation export turns
 * each supported annotation into a flat record of string entries that every format writes; import
 * parses a format back into the same records and rebuilds annotations from them. Form data follows
 * the same path with name and value pairs, sharing the FDF reader, the FDF writer and the XML name
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed partial class AnnotationsLoader
    {
        #region Saving

        /// <summary>
        /// Writes the annotations into the loaded document and saves it to the stream: removed ones
        /// are taken off their pages, edited ones are updated in place and new ones are added.
        /// </summary>
        internal void Save(Stream stream)
        {
            // Without a document manager nothing is written and the stream is left untouched.
            if (m_documentManager != null)
            {
                // The document's own annotations are read first: reading them replaces the list.
                m_documentManager.WaitForAnnotationLoading();
                // The document lock is the outer lock and the annotation lock is taken inside it,
                // so the whole save, including the final document.Save, runs under the document
                // lock.
                lock (m_documentManager.DocumentLock)
                {
                    Save(stream, m_documentManager.LoadedDocument);
                }
            }
        }

        private void Save(Stream stream, PdfLoadedDocument? document)
        {
            // A null document returns before anything is written, so the caller's stream stays
            // empty.
            if (document == null)
            {
                return;
            }

            lock (m_annotationsLock)
            {
                // Form fields are saved before any annotation is touched.
                foreach (FormField formField in FormFields)
                {
                    formField.Save();
                }

                foreach (PdfAnnotation removed in m_removedAnnotations)
                {
                    // The null-conditional skips a removed annotation that has no page instead of
                    // throwing.
                    removed.Page?.Annotations.Remove(removed);
                }

                // Clearing the list means a second save does not try to remove the same
                // annotations again.
                m_removedAnnotations.Clear();
                foreach (Annotation annotation in Annotations)
                {
                    // Page numbers are 1-based; with PageCount 3, an annotation on page 0 or page
                    // 4 is skipped without error and is not written.
                    if (annotation.PageNumber < 1 || annotation.PageNumber > document.PageCount)
                    {
                        continue;
                    }

                    // The 1-based page number becomes the 0-based index into Pages, so page 1
                    // reads Pages[0].
                    var page = (Syncfusion.Pdf.PdfLoadedPage)document.Pages[annotation.PageNumber - 1];
                    // existing stays null for an annotation that has not been written to the
                    // document before.
                    m_loadedAnnotations.TryGetValue(annotation, out PdfAnnotation? existing);
                    PdfAnnotation? saved = annotation.SaveToPage(page, existing, Settings);
                    if (saved != null)
                    {
                        // Storing the result means the next save passes it back as existing; a
                        // null result leaves any earlier mapping as it was.
                        m_loadedAnnotations[annotation] = saved;
                    }
                }
            }

            // The document is written after the annotation lock is released but still inside the
            // caller's document lock.
            document.Save(stream);
        }

        /// <summary>
        /// Saves like <see cref="Save(Stream)"/>, unless the token was cancelled first.
        /// </summary>
        internal void Save(Stream stream, CancellationToken cancellationToken)
        {
            // Cancellation is checked once, before saving starts; a save that has started runs to
            // the end.
            cancellationToken.ThrowIfCancellationRequested();
            Save(stream);
        }

        /// <summary>
        /// Writes the document as shown, annotations and form values included, for the printer.
        /// </summary>
        internal void SaveDocumentForPrinting(Stream stream)
        {
            Save(stream);
            // Rewinding lets the printer read the saved document from its start; the stream must
            // support seeking.
            stream.Position = 0;
        }

        /// <summary>
        /// Custom bookmarks belong to the document they were added to; a newly loaded document starts without any.
        /// </summary>
        internal void GetLoadedCustomBookmarks()
        {
            CustomBookmarks.Clear();
        }

        #endregion

        #region Annotation data

        /// <summary>
        /// Writes the annotations (all, or the given ones) as FDF, XFDF or JSON: kind, page, bounds and points in page units
        /// from the page's top-left corner, colours, opacity, author and text.
        /// </summary>
        internal void ExportAnnotations(Stream stream, AnnotationDataFormat dataFormat, CancellationToken cancellationToken, List<Annotation>? annotations = null)
        {
            List<Annotation> list;
            lock (m_annotationsLock)
            {
                // The list is copied under the lock, even when the caller passes one, so later
                // changes to the annotations do not disturb the loop.
                list = (annotations ?? Annotations.ToList()).ToList();
            }

            var records = new List<Dictionary<string, string>>();
            foreach (Annotation annotation in list)
            {
                // Cancellation is checked before each annotation; when it throws, nothing has been
                // written to the stream yet.
                cancellationToken.ThrowIfCancellationRequested();
                // Kinds ToRecord does not handle, custom stamps among them, give null and are left
                // out without error.
                Dictionary<string, string>? record = ToRecord(annotation);
                if (record != null)
                {
                    records.Add(record);
                }
            }

            // A format not listed here writes nothing to the stream.
            switch (dataFormat)
            {
                case AnnotationDataFormat.XFdf:
                    // Each record becomes an element named by its type with the other entries as
                    // attributes, e.g. a square becomes a square element with page, rect and color
                    // attributes inside xfdf/annots.
                    var root = new XElement("xfdf", new XElement("annots", records.Select(r => new XElement(r["type"], r.Where(p => p.Key != "type").Select(p => new XAttribute(p.Key, p.Value))))));
                    new XDocument(root).Save(stream);
                    break;
                case AnnotationDataFormat.Json:
                    // The JSON is one object whose "annotations" array holds an object per record,
                    // every value a string.
                    JsonSerializer.Serialize(stream, new Dictionary<string, object> { ["annotations"] = records });
                    break;
                case AnnotationDataFormat.Fdf:
                    // The records become the dictionaries of the /Annots array in the FDF.
                    WriteFdf(stream, "Annots", records);
                    break;
            }
        }

        /// <summary>
        /// Reads annotations written by <see cref="ExportAnnotations"/> back into viewer annotations.
        /// </summary>
        internal List<Annotation> ImportAndGetAnnotations(Stream stream, AnnotationDataFormat dataFormat, CancellationToken cancellationToken)
        {
            var records = new List<Dictionary<string, string>>();
            switch (dataFormat)
            {
                case AnnotationDataFormat.XFdf:
                    XDocument xml = XDocument.Load(stream);
                    // A document without an annots element gives no records rather than an error.
                    foreach (XElement element in xml.Root?.Element("annots")?.Elements() ?? Enumerable.Empty<XElement>())
                    {
                        var record = element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
                        // The element name sets the type, replacing any attribute that was also
                        // named type.
                        record["type"] = element.Name.LocalName;
                        records.Add(record);
                    }
                    break;
                case AnnotationDataFormat.Json:
                    using (JsonDocument json = JsonDocument.Parse(stream))
                    {
                        if (json.RootElement.TryGetProperty("annotations", out JsonElement items))
                        {
                            foreach (JsonElement item in items.EnumerateArray())
                            {
                                // GetString throws for numbers, booleans and other non-string
                                // values, so every value must be a JSON string, as the export
                                // writes them.
                                records.Add(item.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString() ?? string.Empty));
                            }
                        }
                    }
                    break;
                case AnnotationDataFormat.Fdf:
                    records = ReadFdf(stream);
                    break;
            }

            var result = new List<Annotation>();
            foreach (var record in records)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Records with no type, no rect of exactly four numbers, or an unknown type give
                // null and are skipped.
                Annotation? annotation = FromRecord(record);
                if (annotation != null)
                {
                    result.Add(annotation);
                    // The imported annotations are not added to the loader's list here; these
                    // handlers forward their changes to the loader's events once the caller adds
                    // them.
                    annotation.PropertyChanging += (sender, e) => AnnotationPropertyChanging?.Invoke(sender, e);
                    annotation.PropertyChanged += (sender, e) => AnnotationPropertyChanged?.Invoke(sender, e);
                }
            }

            return result;
        }

        /// <summary>
        /// Invariant culture keeps the dot separator, and "0.###" keeps at most three decimals and
        /// drops trailing zeros: 12.34567 gives "12.346" and 5.0 gives "5".
        /// </summary>
        private static string Number(double value) => value.ToString("0.###", CultureInfo.InvariantCulture);

        private static string Numbers(IEnumerable<float> values) => string.Join(",", values.Select(v => Number(v)));

        /// <summary>
        /// Null or empty text gives an empty array; an entry that is not a number makes float.Parse
        /// throw.
        /// </summary>
        private static float[] ParseNumbers(string? text) =>
            string.IsNullOrEmpty(text) ? Array.Empty<float>() : text.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();

        private static List<PointF> ToPointList(float[] values)
        {
            var points = new List<PointF>();
            // Values are read in x, y pairs, so an odd trailing value is dropped: [1, 2, 3, 4, 5]
            // gives (1, 2) and (3, 4).
            for (int i = 0; i + 1 < values.Length; i += 2)
            {
                points.Add(new PointF(values[i], values[i + 1]));
            }

            return points;
        }

        private static Dictionary<string, string>? ToRecord(Annotation annotation)
        {
            // The switch takes the first matching arm, and a custom stamp falls through to null,
            // so it is not exported.
            string? type = annotation switch
            {
                SquareAnnotation => "square",
                CircleAnnotation => "circle",
                LineAnnotation => "line",
                InkAnnotation => "ink",
                PolygonAnnotation => "polygon",
                PolylineAnnotation => "polyline",
                HighlightAnnotation => "highlight",
                UnderlineAnnotation => "underline",
                StrikeOutAnnotation => "strikeout",
                SquigglyAnnotation => "squiggly",
                FreeTextAnnotation => "freetext",
                StickyNoteAnnotation => "text",
                StampAnnotation { IsCustomStamp: false } => "stamp",
                _ => null,
            };
            if (type == null)
            {
                return null;
            }

            RectF box = annotation.BoundingBox;
            var record = new Dictionary<string, string>
            {
                ["type"] = type,
                ["page"] = (annotation.PageNumber - 1).ToString(CultureInfo.InvariantCulture),
                ["rect"] = Numbers(new[] { box.X, box.Y, box.Width, box.Height }),
                ["color"] = annotation.Color.ToArgbHex(),
                ["opacity"] = Number(annotation.Opacity),
                ["title"] = annotation.Author ?? string.Empty,
                ["contents"] = annotation.Text ?? string.Empty,
                ["name"] = annotation.Name ?? string.Empty,
            };
            // interior-color is written only when a fill is set, so import sets a fill only when
            // one was exported.
            if (annotation.FillColor != null)
            {
                record["interior-color"] = annotation.FillColor.ToArgbHex();
            }

            switch (annotation)
            {
                // A line without points gets no points entry; importing it then passes an empty
                // array to the constructor.
                case LineAnnotation line when line.Points != null:
                    record["points"] = Numbers(line.Points);
                    record["ending"] = line.LineEndingStyle.ToString();
                    break;
                case InkAnnotation ink:
                    // Strokes are separated by ";" and the numbers within a stroke by ",", e.g.
                    // "1,2,3,4;5,6" for two strokes.
                    record["inklist"] = string.Join(";", ink.PointsCollection.Select(stroke => Numbers(stroke)));
                    record["width"] = Number(ink.BorderWidth);
                    break;
                case PolygonAnnotation polygon:
                    // Vertices are flattened to x,y,x,y so ToPointList can pair them again on
                    // import.
                    record["vertices"] = Numbers(polygon.Points.SelectMany(p => new[] { p.X, p.Y }));
                    break;
                case PolylineAnnotation polyline:
                    record["vertices"] = Numbers(polyline.Points.SelectMany(p => new[] { p.X, p.Y }));
                    break;
                case StickyNoteAnnotation note:
                    record["icon"] = note.Icon.ToString();
                    break;
                case StampAnnotation stamp:
                    record["icon"] = stamp.StampType.ToString();
                    break;
                case FreeTextAnnotation freeText:
                    record["contents"] = freeText.Text ?? string.Empty;
                    record["width"] = Number(freeText.BorderWidth);
                    record["fontsize"] = Number(freeText.FontSize);
                    // Only the border colour is written with its alpha; the other colours use the
                    // overload without it.
                    record["border-color"] = freeText.BorderColor.ToArgbHex(true);
                    break;
            }

            if (annotation is ShapeAnnotation shape)
            {
                // Set after the switch, this width is the one kept for any shape annotation.
                record["width"] = Number(shape.BorderWidth);
            }

            return record;
        }

        private static Annotation? FromRecord(Dictionary<string, string> record)
        {
            record.TryGetValue("rect", out string? rectText);
            float[] r = ParseNumbers(rectText);
            // A missing rect parses to an empty array, so both a missing rect and a missing type
            // reject the record.
            if (r.Length != 4 || !record.TryGetValue("type", out string? type))
            {
                return null;
            }

            // A missing page defaults to "0", which means page 1; a page that is not a number
            // throws.
            int pageNumber = int.Parse(record.GetValueOrDefault("page", "0"), CultureInfo.InvariantCulture) + 1;
            var bounds = new RectF(r[0], r[1], r[2], r[3]);
            string contents = record.GetValueOrDefault("contents", string.Empty);
            // An icon or ending that fails to parse falls back to the enum default, except a stamp
            // kind, which falls back to Draft; each markup kind gets one rectangle covering its
            // whole bounds.
            Annotation? annotation = type switch
            {
                "square" => new SquareAnnotation(bounds, pageNumber),
                "circle" => new CircleAnnotation(bounds, pageNumber),
                "line" => new LineAnnotation(ParseNumbers(record.GetValueOrDefault("points")), pageNumber, bounds, Enum.TryParse(record.GetValueOrDefault("ending"), out LineEndingStyle ending) ? ending : default),
                "ink" => new InkAnnotation(record.GetValueOrDefault("inklist", string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries).Select(stroke => ParseNumbers(stroke).ToList()).ToList(), pageNumber),
                "polygon" => new PolygonAnnotation(ToPointList(ParseNumbers(record.GetValueOrDefault("vertices"))), pageNumber, 1),
                "polyline" => new PolylineAnnotation(ToPointList(ParseNumbers(record.GetValueOrDefault("vertices"))), pageNumber, 1),
                "highlight" => new HighlightAnnotation(pageNumber, new List<RectF> { bounds }, bounds),
                "underline" => new UnderlineAnnotation(pageNumber, new List<RectF> { bounds }, bounds),
                "strikeout" => new StrikeOutAnnotation(pageNumber, new List<RectF> { bounds }, bounds),
                "squiggly" => new SquigglyAnnotation(pageNumber, new List<RectF> { bounds }, bounds),
                "freetext" => new FreeTextAnnotation(contents, pageNumber, bounds),
                "text" => new StickyNoteAnnotation(Enum.TryParse(record.GetValueOrDefault("icon"), out StickyNoteIcon icon) ? icon : default, contents, pageNumber, new Point(r[0], r[1])),
                "stamp" => new StampAnnotation(Enum.TryParse(record.GetValueOrDefault("icon"), out StampType stampType) ? stampType : StampType.Draft, pageNumber, new PointF(r[0], r[1])),
                _ => null,
            };
            if (annotation == null)
            {
                return null;
            }

            // For a stamp the rect's width and height matter as well as its position.
            if (annotation is StampAnnotation)
            {
                // A stamp is made at its kind's size; it takes back the size it was exported with.
                annotation.SetBounds(bounds);
            }

            // Colours that are missing keep the colour the constructor gave.
            if (record.TryGetValue("color", out string? color))
            {
                annotation.SetColor(Color.FromArgb(color));
            }

            if (record.TryGetValue("interior-color", out string? fill))
            {
                annotation.SetFillColor(Color.FromArgb(fill));
            }

            if (record.TryGetValue("opacity", out string? opacity))
            {
                annotation.SetOpacity(float.Parse(opacity, CultureInfo.InvariantCulture));
            }

            if (record.TryGetValue("width", out string? width))
            {
                float borderWidth = float.Parse(width, CultureInfo.InvariantCulture);
                // InkAnnotation is matched before ShapeAnnotation, so an ink annotation's width
                // never reaches the shape arm.
                switch (annotation)
                {
                    case InkAnnotation ink:
                        ink.BorderWidth = borderWidth;
                        break;
                    case ShapeAnnotation shape:
                        shape.BorderWidth = borderWidth;
                        break;
                    case FreeTextAnnotation freeText:
                        freeText.SetBorderThickness(borderWidth);
                        break;
                }
            }

            if (annotation is FreeTextAnnotation text)
            {
                // A missing fontsize gives a text size of 0.
                text.SetTextSize(float.Parse(record.GetValueOrDefault("fontsize", "0"), CultureInfo.InvariantCulture));
                text.SetBorderColor(Color.FromArgb(record.GetValueOrDefault("border-color", "#00000000")));
            }

            // Free text and sticky notes already took the contents through their constructors;
            // every other kind gets it here.
            if (annotation is not FreeTextAnnotation and not StickyNoteAnnotation)
            {
                annotation.SetPdfText(contents);
            }

            // Author becomes null when the record has no title.
            annotation.Author = record.GetValueOrDefault("title");
            annotation.SetName(record.GetValueOrDefault("name", string.Empty));
            return annotation;
        }

        #endregion

        #region Form data

        /// <summary>
        /// The value a form field shows, as the export formats write it.
        /// </summary>
        private static string GetFieldValue(FormField formField) => formField switch
        {
            TextFormField text => text.Text ?? string.Empty,
            CheckboxFormField check => check.IsChecked ? "On" : "Off",
            ComboBoxFormField combo => combo.SelectedItem ?? string.Empty,
            ListBoxFormField list => string.Join(",", list.SelectedItems ?? new System.Collections.ObjectModel.ObservableCollection<string>()),
            RadioButtonFormField radio => radio.SelectedItem ?? string.Empty,
            _ => string.Empty,
        };

        /// <summary>
        /// Returns false for a combo box or radio button whose items lack the value and for any
        /// other field kind; ImportFormData treats false like a name that matched no field.
        /// </summary>
        private static bool SetFieldValue(FormField formField, string value)
        {
            switch (formField)
            {
                case TextFormField text:
                    text.Text = value;
                    return true;
                case CheckboxFormField check:
                    // Only "On", "Yes" and "true" check the box; any other value, the empty string
                    // included, clears it.
                    check.IsChecked = value == "On" || value == "Yes" || value == "true";
                    return true;
                case ComboBoxFormField combo when combo.Items.Contains(value):
                    combo.SelectedItem = value;
                    return true;
                case ListBoxFormField list:
                    // Entries not among the list's items are dropped and true is still returned,
                    // even when none match.
                    list.SelectedItems = new System.Collections.ObjectModel.ObservableCollection<string>(value.Split(',', StringSplitOptions.RemoveEmptyEntries).Where(list.Items.Contains));
                    return true;
                case RadioButtonFormField radio when radio.Items.Contains(value):
                    radio.SelectedItem = value;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes each form field's name and value as FDF, XFDF, JSON or XML.
        /// </summary>
        internal void ExportFormData(Stream stream, DataFormat dataFormat, CancellationToken cancellationToken)
        {
            List<KeyValuePair<string, string>> values;
            lock (m_annotationsLock)
            {
                // Button and signature fields are left out, and the pairs are copied under the
                // lock before any writing.
                values = FormFields.Where(f => f is not ButtonFormField and not SignatureFormField).Select(f => new KeyValuePair<string, string>(f.Name, GetFieldValue(f))).ToList();
            }

            // Cancellation is checked once, after the fields are read and before anything is
            // written.
            cancellationToken.ThrowIfCancellationRequested();
            switch (dataFormat)
            {
                case DataFormat.Fdf:
                    // Each field becomes an FDF dictionary with /T holding the name and /V the
                    // value.
                    WriteFdf(stream, "Fields", values.Select(p => new Dictionary<string, string> { ["T"] = p.Key, ["V"] = p.Value }));
                    break;
                case DataFormat.XFdf:
                    new XDocument(new XElement("xfdf", new XElement("fields", values.Select(p => new XElement("field", new XAttribute("name", p.Key), new XElement("value", p.Value)))))).Save(stream);
                    break;
                case DataFormat.Json:
                    // ToDictionary throws ArgumentException when two fields share a name.
                    JsonSerializer.Serialize(stream, values.ToDictionary(p => p.Key, p => p.Value));
                    break;
                case DataFormat.Xml:
                    // Names become element names through XmlConvert; import matches either the raw
                    // name or the converted one.
                    new XDocument(new XElement("Fields", values.Select(p => new XElement(XmlConvert(p.Key), p.Value)))).Save(stream);
                    break;
            }
        }

        /// <summary>
        /// Reads field values written by <see cref="ExportFormData"/> and sets them on the fields of the same name.
        /// Without continueImportOnError, a value naming no field stops the import with an error.
        /// </summary>
        internal void ImportFormData(Stream stream, DataFormat dataFormat, bool continueImportOnError, CancellationToken cancellationToken)
        {
            var values = new List<KeyValuePair<string, string>>();
            switch (dataFormat)
            {
                case DataFormat.Fdf:
                    // FDF dictionaries without a /T entry are ignored, and a missing /V gives an
                    // empty value.
                    values.AddRange(ReadFdf(stream).Where(d => d.ContainsKey("T")).Select(d => new KeyValuePair<string, string>(d["T"], d.GetValueOrDefault("V", string.Empty))));
                    break;
                case DataFormat.XFdf:
                    values.AddRange(XDocument.Load(stream).Descendants("field").Select(f => new KeyValuePair<string, string>((string?)f.Attribute("name") ?? string.Empty, (string?)f.Element("value") ?? string.Empty)));
                    break;
                case DataFormat.Json:
                    using (JsonDocument json = JsonDocument.Parse(stream))
                    {
                        // The JSON root must be an object, and each value must be a string or
                        // GetString throws.
                        values.AddRange(json.RootElement.EnumerateObject().Select(p => new KeyValuePair<string, string>(p.Name, p.Value.GetString() ?? string.Empty)));
                    }
                    break;
                case DataFormat.Xml:
                    values.AddRange(XDocument.Load(stream).Root?.Elements().Select(e => new KeyValuePair<string, string>(e.Name.LocalName, e.Value)) ?? Enumerable.Empty<KeyValuePair<string, string>>());
                    break;
            }

            foreach (var pair in values)
            {
                cancellationToken.ThrowIfCancellationRequested();
                FormField? formField;
                lock (m_annotationsLock)
                {
                    // The first field whose name, or its XML form, equals the key wins when two
                    // fields convert to the same name.
                    formField = FormFields.FirstOrDefault(f => f.Name == pair.Key || XmlConvert(f.Name) == pair.Key);
                }

                // With continueImportOnError an unmatched value is skipped; without it the import
                // throws, but values set before that point stay set.
                if ((formField == null || !SetFieldValue(formField, pair.Value)) && !continueImportOnError)
                {
                    throw new InvalidDataException("The form data does not match the document's form fields: " + pair.Key);
                }
            }
        }

        /// <summary>
        /// Matches one string entry: k is the key after the slash and v the text inside the
        /// parentheses, with backslash escapes kept, e.g. "/T (a\)b)" gives k "T" and v "a\)b".
        /// </summary>
        private const string FdfString = @"/(?<k>[^\s/()<>\[\]]+)\s*\((?<v>(?:\\.|[^\\)])*)\)";

        /// <summary>
        /// Writes an FDF file whose /FDF dictionary holds the named array (form /Fields, /Annots) of dictionaries,
        /// each entry a string.
        /// </summary>
        private static void WriteFdf(Stream stream, string arrayName, IEnumerable<Dictionary<string, string>> items)
        {
            var fdf = new StringBuilder("%FDF-1.2\n1 0 obj\n<< /FDF << /").Append(arrayName).Append(" [");
            foreach (var item in items)
            {
                fdf.Append("<<");
                foreach (var pair in item)
                {
                    // Keys are written as given; only values are escaped.
                    fdf.Append(" /").Append(pair.Key).Append(" (").Append(EscapeFdf(pair.Value)).Append(')');
                }

                fdf.Append(" >>");
            }

            fdf.Append("] >> >>\nendobj\ntrailer\n<< /Root 1 0 R >>\n%%EOF\n");
            // Latin-1 writes each character as one byte; EscapeFdf has already turned text above
            // 255 into byte-sized characters.
            byte[] bytes = Encoding.Latin1.GetBytes(fdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads the dictionaries of string entries an FDF file written by <see cref="WriteFdf"/> holds.
        /// </summary>
        private static List<Dictionary<string, string>> ReadFdf(Stream stream)
        {
            string text = new StreamReader(stream, Encoding.Latin1).ReadToEnd();
            // Only dictionaries made entirely of string entries match: the outer "<< /FDF <<"
            // fails because /FDF is followed by "<<" rather than "(", and the trailer's "<< /Root
            // 1 0 R >>" fails too, leaving one dictionary per item; a repeated key in an item
            // makes ToDictionary throw.
            return Regex.Matches(text, @"<<((?:\s*" + FdfString + @")+)\s*>>")
                .Select(m => Regex.Matches(m.Groups[1].Value, FdfString).ToDictionary(p => p.Groups["k"].Value, p => UnescapeFdf(p.Groups["v"].Value)))
                .ToList();
        }

        // Text beyond Latin-1 is written as PDF holds it: UTF-16BE after its byte-order mark.
        private static string EscapeFdf(string value) => (value.Any(c => c > 255) ? Encoding.Latin1.GetString([0xFE, 0xFF, .. Encoding.BigEndianUnicode.GetBytes(value)]) : value)
            .Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");

        private static string UnescapeFdf(string value)
        {
            // Dropping each backslash keeps the character after it, so "\(" becomes "(" and "\\"
            // becomes "\".
            value = Regex.Replace(value, @"\\(.)", "$1");
            // After the two byte-order-mark characters the rest is decoded as UTF-16BE, reversing
            // EscapeFdf.
            return value.StartsWith("\u00FE\u00FF") ? Encoding.BigEndianUnicode.GetString(Encoding.Latin1.GetBytes(value[2..])) : value;
        }

        /// <summary>
        /// A field name as an XML element name: characters an element name cannot hold become underscores.
        /// </summary>
        private static string XmlConvert(string name)
        {
            // The first character must be a letter or underscore; digits, "-" and "." are allowed
            // only after it, so "1st name" becomes "_st_name".
            var chars = name.Select((c, i) => char.IsLetter(c) || c == '_' || (i > 0 && (char.IsDigit(c) || c == '-' || c == '.')) ? c : '_').ToArray();
            // An empty name becomes "_" so the element still has a name.
            return chars.Length == 0 ? "_" : new string(chars);
        }

        #endregion
    }
}
