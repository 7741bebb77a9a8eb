// Stand-in for the control vendor's image view of the image editor (ImageViewExt): holds the decoded pixels and edits them through SkiaSharp.
using SkiaSharp;

namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>
    /// An image view that keeps the decoded pixels of its source. Rotations and flips are kept as
    /// steps applied to the pixels when the edited image is asked for, so the view shows the source
    /// while its own Rotation, RotationX and RotationY show the turn.
    /// </summary>
    internal partial class ImageViewExt : Image
    {
        readonly List<(bool IsFlip, bool Horizontal, double Angle)> transforms = new();
        SKBitmap bitmap;
        SKBitmap effectBase;
        bool isSettingSource;
        bool isLoadPending;

        /// <summary>Raised when the pixels of a new source are loaded.</summary>
        internal event EventHandler ImageLoaded;

        /// <summary>Size of the loaded pixels, unturned; empty while nothing is loaded.</summary>
        internal Size ImageSize => this.bitmap == null ? Size.Zero : new Size(this.bitmap.Width, this.bitmap.Height);

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName && !this.isSettingSource)
            {
                this.LoadSource();
            }
        }

        void LoadSource()
        {
            this.transforms.Clear();
            this.effectBase = null;
            this.bitmap = this.Source == null ? null : ImageEditorHelper.DecodeImageSource(this.Source);
            this.InvalidateMeasure();
            this.isLoadPending = this.bitmap != null;
            this.RaiseImageLoaded();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            this.RaiseImageLoaded();
        }

        /// <summary>
        /// As on a platform, a source counts as loaded once the view stands in its layout, and the load is told after
        /// the work that set the source is done (posted to the UI thread's loop): raised then, once a source.
        /// </summary>
        async void RaiseImageLoaded()
        {
            if (this.isLoadPending && this.Parent != null)
            {
                this.isLoadPending = false;
                await Task.Yield();
                this.ImageLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fits the image into the constraints, keeping its aspect and never enlarging it.
        /// </summary>
        protected override Size MeasureOverride(double widthConstraint, double heightConstraint)
        {
            if (this.bitmap == null)
            {
                return base.MeasureOverride(widthConstraint, heightConstraint);
            }

            double scale = Math.Min(1, Math.Min(widthConstraint / this.bitmap.Width, heightConstraint / this.bitmap.Height));
            var size = new Size(this.bitmap.Width * scale, this.bitmap.Height * scale);
            return size;
        }

        /// <summary>
        /// The edited image: the pixels with every rotation and flip applied.
        /// </summary>
        internal SKBitmap GetUIImageView()
        {
            var image = this.bitmap;
            foreach (var step in this.transforms)
            {
                image = step.IsFlip ? ImageEditorHelper.FlipImage(image, step.Horizontal) : ImageEditorHelper.RotateImage(image, step.Angle);
            }

            return image == this.bitmap ? image?.Copy() : image;
        }

        /// <summary>
        /// Shows the given edited image; it already holds every earlier rotation and flip.
        /// </summary>
        internal void SetNativeImage(SKBitmap image)
        {
            this.transforms.Clear();
            this.effectBase = null;
            this.bitmap = image?.Copy();
            this.InvalidateMeasure();
        }

        internal Task FlipImage(bool isHorizontal)
        {
            this.transforms.Add((true, isHorizontal, 0));
            return Task.CompletedTask;
        }

        internal Task RotateImage(double angle)
        {
            this.transforms.Add((false, false, angle));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Drops every edit and loads the source again.
        /// </summary>
        internal void ResetImage(bool isReset)
        {
            this.LoadSource();
        }

        internal void StartEffect()
        {
            this.effectBase = this.bitmap;
        }

        /// <summary>
        /// Shows the effect of the given strength on the pixels the effect started from.
        /// </summary>
        internal void ApplyEffect(string effect, double value)
        {
            this.effectBase ??= this.bitmap;
            this.bitmap = ImageEditorHelper.ApplyEffect(this.effectBase, effect, value);
            this.ShowPixels();
        }

        /// <summary>
        /// Ends the effect: kept on save, dropped otherwise. On save the edited image from before
        /// the effect is returned, for undo.
        /// </summary>
        internal SKBitmap EndEffect(bool isSave, string fileType)
        {
            var startImage = this.effectBase;
            this.effectBase = null;
            if (startImage == null)
            {
                return null;
            }

            if (!isSave)
            {
                this.bitmap = startImage;
                this.ShowPixels();
                return null;
            }

            var current = this.bitmap;
            this.bitmap = startImage;
            var before = this.GetUIImageView();
            this.bitmap = current;
            return before;
        }

        /// <summary>
        /// Crops the edited image, with the drawn views of the annotation layout burnt in. The
        /// rectangle is in the coordinates of the image as shown.
        /// </summary>
        internal ImageSource GetCroppedImageSource(View annotationsLayout, Rect rect, string cropType, string fileType)
        {
            var image = this.GetUIImageView();
            if (image == null)
            {
                return null;
            }

            // The view shows its pixels fitted, aspect kept; the edited image (turned, or already turned pixels after an
            // undo) is shown at that scale.
            Size shown = this.Width > 0 && this.Height > 0 ? new Size(this.Width, this.Height) : this.DesiredSize;
            double scale = shown.Width / this.bitmap.Width;
            Size renderSize = new Size(image.Width * scale, image.Height * scale);
            if (annotationsLayout != null)
            {
                image = ImageEditorHelper.GetMergedImage(image, annotationsLayout, fileType);
            }

            var cropped = ImageEditorHelper.GetCroppedImage(rect, renderSize, cropType, image);
            if (cropped == null)
            {
                return null;
            }

            using var stream = ImageEditorHelper.GetUIImageStream(cropped, cropType is "Circle" or "Ellipse" ? "png" : fileType);
            byte[] bytes = ImageEditorHelper.GetImageStreamAsBytes(stream);
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        void ShowPixels()
        {
            using var stream = ImageEditorHelper.GetUIImageStream(this.bitmap, "png");
            byte[] bytes = ImageEditorHelper.GetImageStreamAsBytes(stream);
            this.isSettingSource = true;
            this.Source = bytes == null ? null : ImageSource.FromStream(() => new MemoryStream(bytes));
            this.isSettingSource = false;
        }
    }
}
