// Stand-in for the vendor's PDF documents and pages: PdfLoadedDocument reads a file with PdfPig (pages,
// text, annotations, form fields, bookmarks) and saves it back as an incremental update; PdfDocument builds
// a new file with PdfPig's document builder.
using Syncfusion.Drawing;
using Color = Syncfusion.Drawing.Color;
using PointF = Syncfusion.Drawing.PointF;
using SizeF = Syncfusion.Drawing.SizeF;
using RectangleF = Syncfusion.Drawing.RectangleF;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using PigLib = UglyToad.PdfPig;

namespace Syncfusion.Pdf
{
    public abstract partial class PdfPageBase
    {
        public abstract SizeF Size { get; }
        public virtual PdfPageRotateAngle Rotation { get; set; }
        public abstract PdfAnnotationCollection Annotations { get; }
        public abstract PdfGraphics Graphics { get; }
    }

    public partial class PdfPage : PdfPageBase
    {
        internal PdfPage(SizeF size) { size1 = size; annotations = new PdfAnnotationCollection(this); graphics = new PdfGraphics { ClientSize = size }; }
        private readonly SizeF size1;
        private readonly PdfAnnotationCollection annotations;
        private readonly PdfGraphics graphics;
        public override SizeF Size => size1;
        public override PdfAnnotationCollection Annotations => annotations;
        public override PdfGraphics Graphics => graphics;
    }

    public partial class PdfMargins
    {
        public float Left { get; set; } = 40;
        public float Top { get; set; } = 40;
        public float Right { get; set; } = 40;
        public float Bottom { get; set; } = 40;
        public float All { set { Left = Top = Right = Bottom = value; } }
    }

    public partial class PdfPageSettings
    {
        public SizeF Size { get; set; } = new SizeF(595, 842);
        public PdfMargins Margins { get; set; } = new PdfMargins();
    }

    public partial class PdfPageCollection : IEnumerable<PdfPage>
    {
        internal PdfPageCollection(PdfDocument document) { this.document = document; }
        private readonly PdfDocument document;
        internal List<PdfPage> Items { get; } = new();
        public int Count => Items.Count;
        public PdfPage this[int index] => Items[index];
        public PdfPage Add()
        {
            var s = document.PageSettings;
            var page = new PdfPage(s.Size);
            Items.Add(page);
            return page;
        }
        public IEnumerator<PdfPage> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A new PDF document: pages drawn through their graphics, written by PdfWriter.</summary>
    public partial class PdfDocument : IDisposable
    {
        public PdfDocument() { Pages = new PdfPageCollection(this); }
        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();
        public PdfPageCollection Pages { get; }

        /// <summary>The claim address the vendor's library shows for unlicensed output; kept as given.</summary>
        internal string ClaimUrl { get; private set; }
        public void SetLicenseStateAndClaimURL(string claimUrl) { ClaimUrl = claimUrl; }

        public void Save(Stream stream)
        {
            var bytes = PdfWriter.BuildNew(this);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Close and Dispose have empty bodies in this stub, while Syncfusion's release the
        /// document's resources.
        /// </summary>
        public void Close(bool completely = false) { }
        public void Dispose() { }
    }
}

namespace Syncfusion.Pdf
{
    /// <summary>A page of a loaded document; its annotations are read on first use.</summary>
    public partial class PdfLoadedPage : PdfPageBase
    {
        internal PdfLoadedPage(PdfLoadedDocument document, int index)
        {
            Document = document;
            Index = index;
            var page = document.Pig.GetPage(index + 1);
            PigPage = page;
            size1 = new SizeF((float)page.Width, (float)page.Height);
            MediaLeft = (float)page.MediaBox.Bounds.Left;
            MediaBottom = (float)page.MediaBox.Bounds.Bottom;
            rotation = (PdfPageRotateAngle)((page.Rotation.Value / 90) % 4);
        }

        internal PdfLoadedDocument Document { get; }
        internal int Index { get; }
        internal PigLib.Content.Page PigPage { get; }
        internal float MediaLeft { get; }
        internal float MediaBottom { get; }
        internal bool RotationChanged { get; private set; }
        private readonly SizeF size1;
        private PdfPageRotateAngle rotation;
        private PdfAnnotationCollection annotations;
        private PdfGraphics graphics;

        /// <summary>The page size as shown (width and height swap on a quarter turn), like the viewer expects.</summary>
        public override SizeF Size => size1;
        public override PdfPageRotateAngle Rotation { get => rotation; set { rotation = value; RotationChanged = true; } }
        public override PdfAnnotationCollection Annotations { get { lock (Document.Gate) return annotations ??= AnnotationReader.Read(this); } }
        internal bool AnnotationsRead => annotations != null;
        public override PdfGraphics Graphics => graphics ??= new PdfGraphics { ClientSize = Size };
        internal bool HasDrawing => graphics != null && graphics.Commands.Count > 0;

        /// <summary>Areas (points from the top-left corner) whose text redaction took out of the page.</summary>
        internal List<RectangleF> RedactedAreas { get; } = new();

        /// <summary>Converts a PDF rectangle (bottom-left origin) to page points from the top-left corner.</summary>
        internal RectangleF FromPdf(PigLib.Core.PdfRectangle r)
        {
            return new RectangleF((float)(r.Left - MediaLeft), (float)(PigPage.MediaBox.Bounds.Top - r.Top), (float)r.Width, (float)r.Height);
        }

        /// <summary>Converts page points from the top-left corner to a PDF rectangle (left, bottom, right, top).</summary>
        internal double[] ToPdf(RectangleF r)
        {
            double top = PigPage.MediaBox.Bounds.Top;
            return new double[] { r.X + MediaLeft, top - r.Bottom, r.Right + MediaLeft, top - r.Y };
        }
    }

    public partial class PdfLoadedPageCollection : IEnumerable<PdfPageBase>
    {
        internal PdfLoadedPageCollection(PdfLoadedDocument document) { this.document = document; pages = new PdfLoadedPage[document.Pig.NumberOfPages]; }
        private readonly PdfLoadedDocument document;
        private readonly PdfLoadedPage[] pages;
        public int Count => pages.Length;
        public PdfPageBase this[int index] { get { lock (document.Gate) return pages[index] ??= new PdfLoadedPage(document, index); } }
        internal IEnumerable<PdfLoadedPage> Loaded => pages.Where(p => p != null);
        public IEnumerator<PdfPageBase> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Syncfusion.Pdf.Parsing
{
    /// <summary>An existing PDF file opened for viewing and editing.</summary>
    public partial class PdfLoadedDocument : IDisposable
    {
        public PdfLoadedDocument(Stream file) : this(ReadAll(file), null) { }
        public PdfLoadedDocument(Stream file, string password) : this(ReadAll(file), password) { }
        public PdfLoadedDocument(byte[] file) : this(file, null) { }

        public PdfLoadedDocument(byte[] file, string password)
        {
            Bytes = file ?? throw new ArgumentNullException(nameof(file));
            try
            {
                var options = new PigLib.ParsingOptions { UseLenientParsing = true, SkipMissingFonts = true };
                if (!string.IsNullOrEmpty(password))
                {
                    options.Password = password;
                }
                Pig = PigLib.PdfDocument.Open(file, options);
                _ = Pig.NumberOfPages;
            }
            catch (Exception e) when (e.Message.Contains("password", StringComparison.OrdinalIgnoreCase) || e is PigLib.Exceptions.PdfDocumentEncryptedException)
            {
                throw new PdfInvalidPasswordException(string.IsNullOrEmpty(password)
                    ? "Can't open an encrypted document. The password is required."
                    : "Can't open an encrypted document. The password is invalid.");
            }
            catch (Exception e) when (e is not PdfException)
            {
                // Syncfusion gives this message when a file lacks the %PDF- header. This stub
                // gives it for every PdfPig failure that is not about a password, whatever the
                // cause.
                throw new PdfDocumentException("Could not find valid signature (%PDF-).", e);
            }
            Password = password;
            Pages = new PdfLoadedPageCollection(this);
        }

        private static byte[] ReadAll(Stream s)
        {
            if (s == null) throw new ArgumentNullException(nameof(s));
            if (s.CanSeek) s.Position = 0;
            using var ms = new MemoryStream();
            s.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>The file as it was opened.</summary>
        internal byte[] Bytes { get; }
        internal string Password { get; }
        internal PigLib.PdfDocument Pig { get; }

        /// <summary>Held by each read of Pig: one PdfPig document can't be read from several threads at once.</summary>
        internal object Gate { get; } = new();

        /// <summary>The number after the last object number a save of this document handed out.</summary>
        internal long NextObjectNumber { get; set; }

        public PdfLoadedPageCollection Pages { get; }
        public int PageCount => Pages.Count;
        public bool IsEncrypted => Pig.IsEncrypted;

        private PdfLoadedForm form;
        public PdfLoadedForm Form { get { lock (Gate) return form ??= FormReader.Read(this); } }
        internal bool FormRead => form != null;

        /// <summary>Each field's dictionary as read, with the value it then had, for writing changed values back.</summary>
        internal Dictionary<PdfLoadedField, (UglyToad.PdfPig.Core.IndirectReference reference, UglyToad.PdfPig.Tokens.DictionaryToken dict, string value)> FieldDictionaries { get; } = new();

        private PdfBookmarkBase bookmarks;
        public PdfBookmarkBase Bookmarks { get { lock (Gate) return bookmarks ??= BookmarkReader.Read(this); } }

        /// <summary>
        /// Finds every occurrence of a text on a page. Each match's bounds are in points from the page's
        /// top-left corner; a match that spans several words on one line is one rectangle.
        /// </summary>
        public bool FindText(string text, int index, TextSearchOptions options, out List<RectangleF> matchRect)
        {
            matchRect = new List<RectangleF>();
            if (string.IsNullOrEmpty(text) || index < 0 || index >= PageCount)
            {
                return false;
            }
            var page = (PdfLoadedPage)Pages[index];
            var letters = page.PigPage.Letters.Where(letter => !TextRedactor.IsRedacted(page, letter)).ToList();
            var sb = new System.Text.StringBuilder();
            var owners = new List<int>();
            for (int i = 0; i < letters.Count; i++)
            {
                if (i > 0 && NeedsSpace(letters[i - 1], letters[i]))
                {
                    sb.Append(' ');
                    owners.Add(-1);
                }
                foreach (char c in letters[i].Value)
                {
                    sb.Append(c);
                    owners.Add(i);
                }
            }
            string content = sb.ToString();
            var comparison = options.HasFlag(TextSearchOptions.MatchCase) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int at = 0;
            while ((at = content.IndexOf(text, at, comparison)) >= 0)
            {
                int end = at + text.Length;
                bool whole = !options.HasFlag(TextSearchOptions.WholeWords)
                    || ((at == 0 || !char.IsLetterOrDigit(content[at - 1])) && (end >= content.Length || !char.IsLetterOrDigit(content[end])));
                if (whole)
                {
                    AddMatchBounds(page, letters, owners, at, end, matchRect);
                }
                at = end;
            }
            return matchRect.Count > 0;
        }

        private static bool NeedsSpace(PigLib.Content.Letter a, PigLib.Content.Letter b)
        {
            if (a.Value == " " || b.Value == " ") return false;
            if (Math.Abs(a.StartBaseLine.Y - b.StartBaseLine.Y) > a.PointSize * 0.5) return true;
            double gap = b.StartBaseLine.X - a.EndBaseLine.X;
            return gap > Math.Max(a.PointSize, 1) * 0.2;
        }

        private static void AddMatchBounds(PdfLoadedPage page, List<PigLib.Content.Letter> letters, List<int> owners, int start, int end, List<RectangleF> result)
        {
            double l = double.MaxValue, b = double.MaxValue, r = double.MinValue, t = double.MinValue;
            double line = double.NaN;
            for (int i = start; i < end; i++)
            {
                int o = owners[i];
                if (o < 0) continue;
                var box = letters[o].GlyphRectangle;
                if (!double.IsNaN(line) && Math.Abs(letters[o].StartBaseLine.Y - line) > letters[o].PointSize * 0.5)
                {
                    result.Add(page.FromPdf(new PigLib.Core.PdfRectangle(l, b, r, t)));
                    l = b = double.MaxValue; r = t = double.MinValue;
                }
                line = letters[o].StartBaseLine.Y;
                l = Math.Min(l, box.Left); b = Math.Min(b, box.Bottom); r = Math.Max(r, box.Right); t = Math.Max(t, box.Top);
            }
            if (r > l)
            {
                result.Add(page.FromPdf(new PigLib.Core.PdfRectangle(l, b, r, t)));
            }
        }

        /// <summary>Writes the document with every change made to its pages, annotations and fields.</summary>
        public void Save(Stream stream)
        {
            byte[] bytes;
            lock (Gate) bytes = PdfWriter.SaveIncremental(this);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Close(bool completely = false) { if (completely) Dispose(); }

        public void Dispose() { lock (Gate) Pig?.Dispose(); }
    }
}
