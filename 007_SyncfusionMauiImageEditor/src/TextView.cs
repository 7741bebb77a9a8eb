/*
 * Shows a text annotation that is drawn on the canvas while idle and replaced by a hidden Editor
 * child while it is being edited. Editing starts on a double tap or through EnableEditing when the
 * settings allow it. It ends when the editor loses focus or editing is turned off. EndTextEditing
 * then takes the typed text, pushes the previous state as a change action and resizes the box. The
 * box is held as two relative points, recomputed from an estimated text size and the layer size
 * whenever the text or the settings change.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// A text annotation. The text is drawn in its box; while it is edited, <see cref="Content"/>
    /// (a text editor) is shown over the box instead.
    /// </summary>
    internal sealed class TextView : AnnotationViewBase
    {
        /// <summary>
        /// The committed text; the editor's Text becomes this value only through EndTextEditing.
        /// </summary>
        private string text;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextView"/> class.
        /// </summary>
        internal TextView(AnnotationsLayout owner, IImageEditor imageEditor, IToolbarActions toolbarActions, string text, ImageEditorTextSettings settings, IEnumerable<Point> points, object? annotationId = null)
            : base(owner, imageEditor, toolbarActions, settings, annotationId)
        {
            // Null text becomes empty, so measuring and comparing never see null.
            this.text = text ?? string.Empty;
            this.Points = points.ToList();
            // The editor starts hidden, and its visibility is the editing flag that OnDraw,
            // EnableEditing and EndTextEditing check.
            this.Content = new Editor { Text = this.text, IsVisible = false, AutoSize = EditorAutoSizeOption.TextChanges, BackgroundColor = Colors.Transparent };
            // Losing focus commits the text, so tapping elsewhere ends editing.
            this.Content.Unfocused += (s, e) => this.EndTextEditing();
            this.Children.Add(this.Content);
        }

        public override AnnotationShape AnnotationShape => AnnotationShape.Rectangle;

        internal override ToolbarAction ToolbarAction => ToolbarAction.Text;

        /// <summary>
        /// Gets the editor the text is typed in.
        /// </summary>
        internal Editor Content { get; }

        /// <summary>
        /// Gets the text shown.
        /// </summary>
        internal string Text => this.text;

        private ImageEditorTextSettings TextSettings => (ImageEditorTextSettings)this.Settings;

        /// <summary>
        /// Gets the size the text takes in the given font size: about 0.6 of the size per
        /// character and 1.2 per line, plus a margin.
        /// </summary>
        internal static Size MeasureText(string text, double fontSize)
        {
            // Empty text is measured as one space, so the box keeps a one-line size. Example:
            // "Hi\nthere" at size 20 gives 5*20*0.6+10 = 70 wide and 2*20*1.2+10 = 58 high.
            var lines = (string.IsNullOrEmpty(text) ? " " : text).Split('\n');
            return new Size((lines.Max(l => l.Length) * fontSize * 0.6) + 10, (lines.Length * fontSize * 1.2) + 10);
        }

        public override void OnDoubleTap()
        {
            // Double taps are ignored on text that is not editable.
            if (this.TextSettings.IsEditable)
            {
                this.EnableEditing(true, true);
            }
        }

        public override void EnableEditing(bool isDragEnabled, bool isEditing, bool isSingleEditTextMode = false, bool isUpdatePath = false)
        {
            // The base state is set first, and the editor is then shown or hidden to match it.
            base.EnableEditing(isDragEnabled, isEditing, isSingleEditTextMode, isUpdatePath);
            if (isEditing && this.TextSettings.IsEditable)
            {
                // The editor is reloaded from the committed text, so leftover typing from an
                // earlier session is dropped.
                this.Content.Text = this.text;
                this.Content.IsVisible = true;
                this.Content.Focus();
            }
            else if (this.Content.IsVisible)
            {
                // Turning editing off while the editor is shown commits the text, just as losing
                // focus does.
                this.EndTextEditing();
            }
        }

        public override AnnotationCache GetAnnotationDetails()
        {
            var cache = base.GetAnnotationDetails();
            cache.Text = this.text;
            cache.TextScale = 1;
            return cache;
        }

        public override bool ResetEdit(AnnotationCache cache)
        {
            // A cache without text keeps the current text. The editor is synced so that the next
            // edit starts from the restored text.
            this.text = cache.Text ?? this.text;
            this.Content.Text = this.text;
            return base.ResetEdit(cache);
        }

        protected override ImageEditorAnnotationSettings CloneSettings()
        {
            return ImageHelper.CloneTextSettings(this.TextSettings);
        }

        protected override void OnSettingsChanged()
        {
            // Changing the font size or style resizes the box to the text.
            this.FitBoxToText();
        }

        /// <summary>
        /// The editor is laid over the annotation's own box rather than the given bounds, so typing
        /// happens where the text is drawn.
        /// </summary>
        protected override Size ArrangeContent(Rect bounds)
        {
            ((Microsoft.Maui.IView)this.Content).Arrange(this.Bounds);
            return bounds.Size;
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            var settings = this.TextSettings;
            var bounds = this.Bounds;
            canvas.SaveState();
            var background = ImageHelper.BrushToColorConverter(settings.Background);
            // A transparent background is skipped; any other background is filled using the
            // annotation's opacity.
            if (background != Colors.Transparent)
            {
                canvas.FillColor = ImageHelper.GetColorWithAlpha(background, settings.Opacity);
                canvas.FillRectangle(bounds);
            }

            // While editing, the editor already shows the text, so drawing it here too would show
            // it twice.
            if (!this.Content.IsVisible)
            {
                var style = settings.TextStyle;
                canvas.FontColor = ImageHelper.GetColorWithAlpha(style.TextColor ?? Colors.Black, settings.Opacity);
                canvas.FontSize = (float)ImageHelper.GetTextFontSize(style.FontSize, false);
                // Bold and italic are read from separate flags, so Bold|Italic sets both the
                // weight and the style.
                canvas.Font = new Microsoft.Maui.Graphics.Font(style.FontFamily, (style.FontAttributes & FontAttributes.Bold) != 0 ? FontWeights.Bold : FontWeights.Normal, (style.FontAttributes & FontAttributes.Italic) != 0 ? FontStyleType.Italic : FontStyleType.Normal);
                // Start and any other value map to left alignment.
                var alignment = settings.TextAlignment == TextAlignment.Center ? HorizontalAlignment.Center : settings.TextAlignment == TextAlignment.End ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                // The 5-unit inset on each side matches the 10 that MeasureText adds to each
                // dimension.
                canvas.DrawString(this.text, (float)bounds.X + 5, (float)bounds.Y + 5, (float)bounds.Width - 10, (float)bounds.Height - 10, alignment, VerticalAlignment.Top);
            }

            canvas.RestoreState();
            this.DrawSelection(canvas);
        }

        /// <summary>
        /// Takes the typed text and leaves editing; a changed text can be undone.
        /// </summary>
        private void EndTextEditing()
        {
            // Stops a second call, such as EnableEditing followed by Unfocused, from committing
            // twice.
            if (!this.Content.IsVisible)
            {
                return;
            }

            this.Content.IsVisible = false;
            string newText = this.Content.Text ?? string.Empty;
            if (newText != this.text)
            {
                // The details are captured before the text changes, so the pushed action holds the
                // old text.
                this.PushChangeAction(this.GetAnnotationDetails());
                this.text = newText;
                this.FitBoxToText();
            }

            // Redraws even when the text is unchanged, because the drawn text has to reappear once
            // the editor is hidden.
            this.InvalidateDrawable();
        }

        /// <summary>
        /// Sizes the box to the text, keeping its top left corner.
        /// </summary>
        private void FitBoxToText()
        {
            var layer = this.LayerSize;
            // Without a laid-out layer or any points the relative size cannot be computed, so the
            // box is left as it is.
            if (layer.Width <= 0 || layer.Height <= 0 || this.Points.Count == 0)
            {
                return;
            }

            // The measured size is divided by the layer size to get relative units. Example: a 70
            // by 58 text on a 700 by 580 layer, with its top left at (0.1, 0.2), gives a second
            // point at (0.2, 0.3).
            var size = MeasureText(this.text, ImageHelper.GetTextFontSize(this.TextSettings.TextStyle.FontSize, false));
            // The top left is the minimum over all points, so it is right whatever order the
            // points are in.
            var topLeft = new Point(this.Points.Min(p => p.X), this.Points.Min(p => p.Y));
            // The box is replaced by exactly two points, and any other points are dropped.
            this.Points = new List<Point> { topLeft, new Point(topLeft.X + (size.Width / layer.Width), topLeft.Y + (size.Height / layer.Height)) };
        }
    }
}
