namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines the settings for the annotations.
    /// </summary>
    public sealed class AnnotationSettings : BaseAnnotationSettings
    {
        #region Properties

        /// <summary>
        /// Gets or sets the default author attached to new annotations created in the PDF viewer.
        /// </summary>
        public string? Author { get; set; }
        /// <summary>
        /// Gets an instance of <see cref="ShapeAnnotationSettings"/> to set the settings of square annotations.
        /// </summary>
        public ShapeAnnotationSettings Square { get; } = new ShapeAnnotationSettings();

        /// <summary>
        /// Gets an instance of <see cref="ShapeAnnotationSettings"/> to set the settings of circle annotations.
        /// </summary>
        public ShapeAnnotationSettings Circle { get; } = new ShapeAnnotationSettings();

        /// <summary>
        /// Gets an instance of <see cref="ShapeAnnotationSettings"/> to set the settings of line annotations.
        /// </summary>
        public ShapeAnnotationSettings Line { get; } = new ShapeAnnotationSettings();

        /// <summary>
        /// Gets an instance of <see cref="ShapeAnnotationSettings"/> to set the settings of arrow annotations.
        /// </summary>
        public ShapeAnnotationSettings Arrow { get; } = new ShapeAnnotationSettings();

        /// <summary>
        /// Gets an instance of <see cref="ShapeAnnotationSettings"/> to set the settings of polyline annotations.
        /// </summary>
        public ShapeAnnotationSettings Polyline { get; } = new ShapeAnnotationSettings();

        /// <summary>
        /// Gets an instance of <see cref="ShapeAnnotationSettings"/> to set the settings of polygon annotations.
        /// </summary>
        public ShapeAnnotationSettings Polygon { get; } = new ShapeAnnotationSettings();

        /// <summary>
        /// Gets an instance of <see cref="InkAnnotationSettings"/> to set the settings of ink annotations.
        /// </summary>
        public InkAnnotationSettings Ink { get; } = new InkAnnotationSettings();

        /// <summary>
        /// Gets an instance of <see cref="StampAnnotationSettings"/> to set the settings of stamp annotations.
        /// </summary>
        public StampAnnotationSettings Stamp { get; } = new StampAnnotationSettings();

        /// <summary>
        /// Gets an instance of <see cref="TextMarkupAnnotationSettings"/> to set the settings of highlight annotations.
        /// </summary>
        public TextMarkupAnnotationSettings Highlight { get; } = new TextMarkupAnnotationSettings() { Color = Color.FromArgb("#FFF3F500") };

        /// <summary>
        /// Gets an instance of <see cref="TextMarkupAnnotationSettings"/> to set the settings of strike-out annotations.
        /// </summary>
        public TextMarkupAnnotationSettings StrikeOut { get; } = new TextMarkupAnnotationSettings() { Color = Colors.Red };

        /// <summary>
        /// Gets an instance of <see cref="TextMarkupAnnotationSettings"/> to set the settings of underline annotations.
        /// </summary>
        public TextMarkupAnnotationSettings Underline { get; } = new TextMarkupAnnotationSettings() { Color = Colors.Red };

        /// <summary>
        /// Gets an instance of <see cref="TextMarkupAnnotationSettings"/> to set the settings of squiggly annotations.
        /// </summary>
        public TextMarkupAnnotationSettings Squiggly { get; } = new TextMarkupAnnotationSettings() { Color = Colors.Green };

        /// <summary>
        /// Gets an instance of <see cref="StickyNoteAnnotationSettings"/> to set the settings of sticky note annotations.
        /// </summary>
        public StickyNoteAnnotationSettings StickyNote { get; } = new StickyNoteAnnotationSettings() { Color = Colors.Yellow };

        /// <summary>
        /// Gets an instance of <see cref="InkEraserSettings"/> to set the settings of ink eraser.
        /// </summary>
        public InkEraserSettings InkEraser { get; } = new InkEraserSettings() { Thickness = 40 };

        /// <summary>
        /// Gets an instance of <see cref="FreeTextAnnotationSettings"/> to set the settings of free text annotations.
        /// </summary>
        public FreeTextAnnotationSettings FreeText { get; } = new FreeTextAnnotationSettings();
        /// <summary>
        /// Gets an instance of <see cref="AnnotationSelectorSettings"/> to set the settings of selector.
        /// </summary>
        public AnnotationSelectorSettings Selector { get; } = new AnnotationSelectorSettings();
        #endregion

        #region Internal Methods

        /// <summary>
        /// To check the annotation can be editable or not
        /// </summary>
        /// <param name="annotation"></param>
        /// <returns></returns>
        internal bool CanEdit(Annotation? annotation)
        {
            // An annotation is editable only when none of three locks is set: IsLocked on these
            // settings, the lock in the matching per-type settings, and the annotation's own
            // IsLocked.
            bool isLocked = false;
            // Each is-check also matches subclasses, so the first matching branch decides the
            // per-type lock.
            if (annotation is SquareAnnotation)
            {
                isLocked = this.Square.IsLocked;
            }
            else if (annotation is CircleAnnotation)
            {
                isLocked = this.Circle.IsLocked;
            }
            else if (annotation is LineAnnotation lineAnnotation)
            {
                // Lines and arrows share LineAnnotation, and the ending style chooses the
                // settings. Any other ending style gets no per-type lock.
                if (lineAnnotation.LineEndingStyle == LineEndingStyle.None)
                { 
                    isLocked = this.Line.IsLocked;
                }
                else if (lineAnnotation.LineEndingStyle == LineEndingStyle.Open) 
                {
                    isLocked = this.Arrow.IsLocked;
                }
            }
            else if (annotation is InkAnnotation)
            {
                isLocked = this.Ink.IsLocked;
            }
            else if (annotation is StampAnnotation)
            {
                isLocked = this.Stamp.IsLocked;
            }
            else if (annotation is HighlightAnnotation)
            {
                isLocked = this.Highlight.IsLocked;
            }
            else if (annotation is StrikeOutAnnotation)
            {
                isLocked = this.StrikeOut.IsLocked;
            }
            else if (annotation is UnderlineAnnotation)
            {
                isLocked = this.Underline.IsLocked;
            }
            else if (annotation is SquigglyAnnotation)
            {
                isLocked = this.Squiggly.IsLocked;
            }
            else if (annotation is StickyNoteAnnotation)
            {
                isLocked = this.StickyNote.IsLocked;
            }
            else if (annotation is FreeTextAnnotation)
            {
                isLocked = this.FreeText.IsLocked;
            }
            // An annotation of a type not listed above contributes no per-type lock.
            bool isAnnotaionLocked = false;
            // For a null annotation only the global lock decides. For example, null with IsLocked
            // false returns true.
            if (annotation != null)
            {
                isAnnotaionLocked = annotation.IsLocked;
            }
            // Example: global lock false, type lock false and annotation locked gives false.
            var result = !(this.IsLocked || isLocked || isAnnotaionLocked);

            return result;
        }
        #endregion
    }
}
