using System;
using System.Globalization;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A note shown as an icon on the page; its text opens in the sticky note dialog.
    /// </summary>
    public sealed class StickyNoteAnnotation : Annotation
    {
        /// <summary>
        /// The size of the icon on the page, in page units.
        /// </summary>
        internal static readonly Size DefaultSize = new Size(30, 30);

        private StickyNoteIcon icon;

        /// <summary>
        /// Initializes a new sticky note whose icon's top-left corner is at the position.
        /// </summary>
        public StickyNoteAnnotation(StickyNoteIcon icon, string text, int pageNumber, Point position)
        {
            this.icon = icon;
            PageNumber = pageNumber;
            SetPdfText(text);
            SetBounds(new RectF((float)position.X, (float)position.Y, (float)DefaultSize.Width, (float)DefaultSize.Height));
            DateTime = System.DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture);
        }

        internal event EventHandler? Focused;

        internal event EventHandler? Unfocused;

        /// <summary>
        /// Gets or sets the icon shown for the note.
        /// </summary>
        public StickyNoteIcon Icon
        {
            get => icon;
            set
            {
                if (icon != value && !OnPropertyChanging(nameof(Icon)))
                {
                    var oldValue = icon;
                    icon = value;
                    OnPropertyChanged(nameof(Icon), oldValue, icon);
                }
            }
        }

        /// <summary>
        /// False until the note added by a tap has been placed.
        /// </summary>
        internal bool IsConfirmed { get; set; } = true;

        /// <summary>
        /// True for a note added in this session whose dialog has not been closed yet.
        /// </summary>
        internal bool IsNewlyAdded { get; set; }

        /// <summary>
        /// The note's bounds at the default icon size, keeping its position.
        /// </summary>
        internal RectF GetDefualtStickyNoteSize()
        {
            return new RectF(BoundingBox.X, BoundingBox.Y, (float)DefaultSize.Width, (float)DefaultSize.Height);
        }

        /// <summary>
        /// The note's bounds on the page, in page units.
        /// </summary>
        internal RectF Bounds
        {
            get => BoundingBox;
            set => BoundingBox = value;
        }

        /// <summary>
        /// The top-left corner of the note's icon; moving it keeps the icon's size.
        /// </summary>
        internal Point Position
        {
            get => new Point(BoundingBox.X, BoundingBox.Y);
            set
            {
                var oldValue = Position;
                if (oldValue != value && !OnPropertyChanging(nameof(Position)))
                {
                    SetBounds(new RectF((float)value.X, (float)value.Y, BoundingBox.Width, BoundingBox.Height));
                    OnPropertyChanged(nameof(Position), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Offset of the icon path inside the note's view, so the icon stays centred.
        /// </summary>
        internal Point PathMargin { get; set; }

        /// <summary>
        /// The viewport the note is shown in; its zoom keeps the icon at screen size.
        /// </summary>
        internal ViewportManager? ViewportManager { get; private set; }

        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            ViewportManager = viewportManager;
        }

        /// <summary>
        /// Sets the note's text as submitted in the sticky note dialog.
        /// </summary>
        internal void SetText(string? text)
        {
            Text = text ?? string.Empty;
        }

        internal void Focus()
        {
            Focused?.Invoke(this, EventArgs.Empty);
        }

        internal void Unfocus()
        {
            Unfocused?.Invoke(this, EventArgs.Empty);
        }
    }
}
