/*
 * Shows the two drag handles at the ends of a text selection. Each handle is a rounded drop shape
 * built from path data and filled with the selection highlight color made opaque.
 * SetRotateAndScale must run before SetSelectionEndPosition, because it records the page rotation
 * and zoom that placing the handles reads. SetSelectionEndPosition places the handles at the first
 * and last selection rectangles. IsPathSelected then hit-tests a point against those placed
 * bounds, and AssignTextInfoManager supplies the color source. Reset returns the rotation, zoom
 * and bounds to an unrotated, unzoomed start.
 */
using Path = Microsoft.Maui.Controls.Shapes.Path;
namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class SelectionEndHelper
    {
        #region Fields

        private double zoomFactor;

        private Path selectedEnd;

        private TextInfoManager textInfoManager;

        internal Path StartSelectionBubble;

        internal Path EndSelectionBubble;

        /// <summary>
        /// Layout boxes of the handles, in the same coordinates as the rectangles passed to
        /// SetSelectionEndPosition. Both are Rect.Zero until a selection is placed.
        /// </summary>
        internal Rect StartSelectionEndBounds = Rect.Zero;

        internal Rect EndSelectionEndBounds = Rect.Zero;

        #endregion

        #region Constructor

        internal SelectionEndHelper()
        {
            // The start shape has its square corner at the top right and the end shape at the top
            // left. Each is placed so that this corner sits on a selection point.
            StartSelectionBubble = GetPath("M16 0H8C3.58172 0 0 3.58172 0 8C0 12.4183 3.58172 16 8 16C12.4183 16 16 12.4183 16 8V0Z");
            EndSelectionBubble = GetPath("M0 0H8C12.4183 0 16 3.58172 16 8C16 12.4183 12.4183 16 8 16C3.58172 16 0 12.4183 0 8V0Z");
            // Input-transparent so touches reach the view beneath. Hit-testing on the handles is
            // done by IsPathSelected instead.
            StartSelectionBubble.InputTransparent = true;
            EndSelectionBubble.InputTransparent = true;
        }

        #endregion

        #region Properties     

        /// <summary>
        /// Side length of each handle's layout box. It is also the amount the start handle is
        /// shifted left of its point.
        /// </summary>
        internal double PathSize { get; } = 17;

        internal double Rotation { get; private set; } = 0;

        internal bool IsSelectionBubblesAdded { get; set; } = false;

        internal Path SelectedEnd { set => selectedEnd = value; }
        

        #endregion

        #region Methods  

        internal void AssignTextInfoManager(TextInfoManager textInfoManager)
        {
            this.textInfoManager = textInfoManager;
        }

        private Path GetPath(string path)
        {
            Path outPath = new Path();
            object pathGeometry = new Microsoft.Maui.Controls.Shapes.PathGeometryConverter().ConvertFromString(path);
            outPath.Data = pathGeometry as Microsoft.Maui.Controls.Shapes.Geometry;
            return outPath;
        }

        internal void SetRotateAndScale(Pdf.PdfPageRotateAngle rotationAngle, double zoomFactor)
        {
            double rotation = ConversionUtil.ConvertPdfRotateAngleToDouble(rotationAngle);
            this.Rotation = rotation;
            this.zoomFactor = zoomFactor;
            StartSelectionBubble.Rotation = rotation;
            // Scaling by the inverse zoom keeps a handle's on-screen size fixed: at zoom 2 the
            // scale is 0.5.
            StartSelectionBubble.Scale = 1 / this.zoomFactor;
            // Without a TextInfoManager or its settings, this expression gives null rather than a
            // color.
            StartSelectionBubble.Fill = textInfoManager?.Settings?.HighlightColor.WithAlpha(255);
            EndSelectionBubble.Rotation = rotation;
            EndSelectionBubble.Scale = 1 / this.zoomFactor;
            EndSelectionBubble.Fill = textInfoManager?.Settings?.HighlightColor.WithAlpha(255);
            // The anchors put each pivot on the square corner, top right for the start handle and
            // top left for the end one, so rotating and scaling keep that corner on the selection
            // point.
            StartSelectionBubble.AnchorX = 1;
            StartSelectionBubble.AnchorY = 0;
            EndSelectionBubble.AnchorX = EndSelectionBubble.AnchorY = 0;
        }

        internal void SetSelectionEndPosition(List<Rect> list)
        {
            // The list must not be empty. With one rectangle, both handles are taken from it.
            StartSelectionEndBounds = GetRotation(list[0], false);
            EndSelectionEndBounds = GetRotation(list[list.Count - 1], true);
            // Example at rotation 0 with first and last rectangle (10,20,50,12): the start point
            // is (10,32), so the start box becomes (-7,32,17,17) with its right edge on the point.
            // The end box is (60,32,17,17).
            StartSelectionEndBounds = new Rect(StartSelectionEndBounds.X - PathSize, StartSelectionEndBounds.Y, PathSize, PathSize);
            EndSelectionEndBounds = new Rect(EndSelectionEndBounds.X, EndSelectionEndBounds.Y, PathSize, PathSize);
            AbsoluteLayout.SetLayoutBounds(StartSelectionBubble, StartSelectionEndBounds);
            AbsoluteLayout.SetLayoutBounds(EndSelectionBubble, EndSelectionEndBounds);
            ViewUtils.PreserveQualityOnZoom(StartSelectionBubble, zoomFactor);
            ViewUtils.PreserveQualityOnZoom(EndSelectionBubble, zoomFactor);
        }

        /// <summary>
        /// Picks the corner of a selection rectangle where a handle attaches for the current page
        /// rotation. Any rotation other than 90, 180 or 270 uses the bottom corners. The caller
        /// uses only X and Y of the result.
        /// </summary>
        private Rect GetRotation(Rect bounds, bool isEnd)
        {
            Rect rect = Rect.Zero;
            if (Rotation == 90)
            {
                if (isEnd)
                {
                    rect.X = bounds.X;
                    rect.Y = bounds.Y + bounds.Height;
                }
                else
                {
                    rect.X = bounds.X;
                    rect.Y = bounds.Y;
                }
            }
            else if (Rotation == 180)
            {
                if (isEnd)
                {
                    rect.X = bounds.X;
                    rect.Y = bounds.Y;
                }
                else
                {
                    rect.X = bounds.X + bounds.Width;
                    rect.Y = bounds.Y;
                }
            }
            else if (Rotation == 270)
            {
                if (isEnd)
                {
                    rect.X = bounds.X + bounds.Width;
                    rect.Y = bounds.Y;
                }
                else
                {
                    rect.X = bounds.X + bounds.Width;
                    rect.Y = bounds.Y + bounds.Height;
                }
            }
            else
            {
                if (isEnd)
                {
                    rect.X = bounds.Right;
                    rect.Y = bounds.Bottom;
                }
                else
                {
                    rect.X = bounds.Left;
                    rect.Y = bounds.Bottom;
                }
            }
            rect = new Rect(rect.X, rect.Y, PathSize, PathSize);
            return rect;
        }

        /// <summary>
        /// Tests the point against the handle's drawn area, grown by 5 units on every side. With
        /// bounds (60,32,17,17) at rotation 0, X from 55 to 82 and Y from 27 to 54 count as a hit.
        /// </summary>
        internal bool IsPathSelected(Point position, bool isEnd)
        {
            Rect bounds = GetCurrentPathBounds(isEnd ? this.EndSelectionEndBounds : this.StartSelectionEndBounds, isEnd);
            return position.X >= bounds.X - 5 && position.X <= bounds.X + bounds.Width + 5
                && position.Y >= bounds.Y - 5 && position.Y <= bounds.Y + bounds.Height + 5;
        }

        /// <summary>
        /// Rotation turns a handle about its anchor without changing its layout box. So for 90, 180
        /// and 270 the box is shifted by its width or height to where the shape is actually drawn,
        /// and at rotation 0 it is returned unchanged.
        /// </summary>
        private Rect GetCurrentPathBounds(Rect bounds, bool isEnd)
        {
            if (Rotation == 90)
            {
                if (isEnd)
                {
                    bounds.X -= bounds.Height;
                }
                else
                {
                    bounds.Y -= bounds.Width;
                }
            }
            else if (Rotation == 180)
            {
                if (isEnd)
                {
                    bounds.X -= bounds.Width;
                    bounds.Y -= bounds.Height;
                }
                else
                {
                    bounds.X += bounds.Width;
                    bounds.Y -= bounds.Height;
                }
            }
            else if (Rotation == 270)
            {
                if (isEnd)
                {
                    bounds.Y -= bounds.Width;
                }
                else
                {
                    bounds.X += bounds.Height;
                }
            }
            return bounds;
        }

        /// <summary>
        /// Leaves the handle shapes, their placed layout and IsSelectionBubblesAdded untouched.
        /// </summary>
        internal void Reset()
        {
            StartSelectionEndBounds = Rect.Zero;
            EndSelectionEndBounds = Rect.Zero;
            Rotation = 0;
            zoomFactor = 1;
            SelectedEnd = null;
        }

        #endregion
    }
}
