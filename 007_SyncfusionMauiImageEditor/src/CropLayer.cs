namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using Microsoft.Maui.Graphics;
    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Core.Internals;

    /// <summary>
    /// The layer laid over the image while cropping: it dims the image outside the selection and
    /// lets the user move the selection or drag its corners, keeping the ratio of fixed crop types.
    /// </summary>
    internal sealed class CropLayer : SfView, ITouchListener
    {
        /// <summary>
        /// Touch distance within which a corner handle is taken.
        /// </summary>
        private const double HandleSize = 20;

        /// <summary>
        /// Smallest width or height the selection can be dragged to.
        /// </summary>
        private const double MinimumSize = 20;

        private readonly IImageEditor imageEditorInfo;
        private Rect frame;
        private Rect cropRect;
        private double aspectRatio;
        private int dragCorner = -1;
        private bool isMoving;
        private Point lastPoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="CropLayer"/> class.
        /// </summary>
        /// <param name="imageEditor">The editor.</param>
        /// <param name="cropType">The crop type.</param>
        /// <param name="frame">The bounds of the shown image.</param>
        /// <param name="ratio">The width to height ratio of a Ratio crop.</param>
        /// <param name="customRect">The selection to start with, relative to the image.</param>
        internal CropLayer(IImageEditor imageEditor, ImageCropType cropType, Rect frame, Point? ratio, Rect? customRect)
        {
            this.imageEditorInfo = imageEditor;
            this.CropType = cropType;
            this.frame = frame;
            this.DrawingOrder = DrawingOrder.AboveContent;
            this.aspectRatio = cropType switch
            {
                ImageCropType.Square or ImageCropType.Circle => 1,
                ImageCropType.Original => frame.Height > 0 ? frame.Width / frame.Height : 0,
                ImageCropType.Ratio when ratio.HasValue && ratio.Value.Y > 0 => ratio.Value.X / ratio.Value.Y,
                _ => 0,
            };

            if (customRect.HasValue)
            {
                this.aspectRatio = 0;
                this.cropRect = new Rect(frame.X + customRect.Value.X, frame.Y + customRect.Value.Y, customRect.Value.Width, customRect.Value.Height);
            }
            else
            {
                this.cropRect = this.GetCenteredRect(frame);
            }

            this.AddTouchListener(this);
        }

        /// <summary>
        /// Gets the crop type.
        /// </summary>
        internal ImageCropType CropType { get; }

        /// <summary>
        /// Gets the selected rectangle, in the coordinates the image frame was given in.
        /// </summary>
        internal Rect GetCroprectangle()
        {
            return this.cropRect;
        }

        /// <summary>
        /// Moves the selection along when the shown image gets new bounds.
        /// </summary>
        internal void UpdateSize(Rect newFrame)
        {
            if (this.frame.Width > 0 && this.frame.Height > 0 && newFrame != this.frame)
            {
                double scaleX = newFrame.Width / this.frame.Width;
                double scaleY = newFrame.Height / this.frame.Height;
                this.cropRect = new Rect(
                    newFrame.X + ((this.cropRect.X - this.frame.X) * scaleX),
                    newFrame.Y + ((this.cropRect.Y - this.frame.Y) * scaleY),
                    this.cropRect.Width * scaleX,
                    this.cropRect.Height * scaleY);
            }
            else if (this.frame.Width <= 0 || this.frame.Height <= 0)
            {
                this.cropRect = this.GetCenteredRect(newFrame);
            }

            this.frame = newFrame;
            this.InvalidateDrawable();
        }

        void ITouchListener.OnTouch(Core.Internals.PointerEventArgs e)
        {
            var point = e.TouchPoint;
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    this.dragCorner = this.GetCorner(point);
                    this.isMoving = this.dragCorner < 0 && this.cropRect.Contains(point);
                    this.lastPoint = point;
                    break;
                case PointerActions.Moved:
                    if (this.dragCorner >= 0)
                    {
                        this.ResizeTo(point);
                    }
                    else if (this.isMoving)
                    {
                        double x = Math.Clamp(this.cropRect.X + point.X - this.lastPoint.X, this.frame.X, this.frame.Right - this.cropRect.Width);
                        double y = Math.Clamp(this.cropRect.Y + point.Y - this.lastPoint.Y, this.frame.Y, this.frame.Bottom - this.cropRect.Height);
                        this.cropRect = new Rect(x, y, this.cropRect.Width, this.cropRect.Height);
                    }

                    this.lastPoint = point;
                    this.InvalidateDrawable();
                    break;
                default:
                    this.dragCorner = -1;
                    this.isMoving = false;
                    break;
            }
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.SaveState();
            var overlay = ImageHelper.GetCropOverlayColor().WithAlpha(0.5f);
            canvas.FillColor = overlay;
            var path = new PathF();
            path.AppendRectangle(this.frame);
            if (this.CropType is ImageCropType.Circle or ImageCropType.Ellipse)
            {
                path.AppendEllipse(this.cropRect);
            }
            else
            {
                path.AppendRectangle(this.cropRect);
            }

            canvas.FillPath(path, WindingMode.EvenOdd);
            canvas.StrokeColor = Colors.White;
            canvas.StrokeSize = 1;
            canvas.DrawRectangle(this.cropRect);
            for (int i = 1; i < 3; i++)
            {
                float x = (float)(this.cropRect.X + (this.cropRect.Width * i / 3));
                float y = (float)(this.cropRect.Y + (this.cropRect.Height * i / 3));
                canvas.DrawLine(x, (float)this.cropRect.Top, x, (float)this.cropRect.Bottom);
                canvas.DrawLine((float)this.cropRect.Left, y, (float)this.cropRect.Right, y);
            }

            canvas.FillColor = Colors.White;
            foreach (var corner in this.GetCorners())
            {
                canvas.FillCircle((PointF)corner, 6f);
            }

            canvas.RestoreState();
        }

        /// <summary>
        /// The largest selection of the crop type's ratio, centred in the bounds.
        /// </summary>
        private Rect GetCenteredRect(Rect bounds)
        {
            if (this.aspectRatio <= 0 || bounds.Height <= 0)
            {
                return bounds;
            }

            double width = Math.Min(bounds.Width, bounds.Height * this.aspectRatio);
            double height = width / this.aspectRatio;
            return new Rect(bounds.X + ((bounds.Width - width) / 2), bounds.Y + ((bounds.Height - height) / 2), width, height);
        }

        private Point[] GetCorners()
        {
            return new[]
            {
                new Point(this.cropRect.Left, this.cropRect.Top),
                new Point(this.cropRect.Right, this.cropRect.Top),
                new Point(this.cropRect.Right, this.cropRect.Bottom),
                new Point(this.cropRect.Left, this.cropRect.Bottom),
            };
        }

        private int GetCorner(Point point)
        {
            var corners = this.GetCorners();
            for (int i = 0; i < corners.Length; i++)
            {
                if (corners[i].Distance(point) <= HandleSize)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Drags the held corner to the point; the opposite corner stays, the selection stays in
        /// the frame and keeps its ratio where the crop type has one.
        /// </summary>
        private void ResizeTo(Point point)
        {
            var corners = this.GetCorners();
            var anchor = corners[(this.dragCorner + 2) % 4];
            double x = Math.Clamp(point.X, this.frame.Left, this.frame.Right);
            double y = Math.Clamp(point.Y, this.frame.Top, this.frame.Bottom);
            double width = Math.Max(MinimumSize, Math.Abs(x - anchor.X));
            double height = Math.Max(MinimumSize, Math.Abs(y - anchor.Y));
            if (this.aspectRatio > 0)
            {
                height = width / this.aspectRatio;
                double maxHeight = y < anchor.Y ? anchor.Y - this.frame.Top : this.frame.Bottom - anchor.Y;
                if (height > maxHeight)
                {
                    height = maxHeight;
                    width = height * this.aspectRatio;
                }
            }

            double left = this.dragCorner is 0 or 3 ? anchor.X - width : anchor.X;
            double top = this.dragCorner is 0 or 1 ? anchor.Y - height : anchor.Y;
            this.cropRect = new Rect(left, top, width, height);
        }
    }
}
