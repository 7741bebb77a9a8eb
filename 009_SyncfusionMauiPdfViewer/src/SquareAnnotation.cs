using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    public sealed class SquareAnnotation : ShapeAnnotation
    {
        #region Constructor

        /// <summary>
        ///  Initializes a new instance of the <see cref="SquareAnnotation"/> class.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="pageIndex">The page number.</param>
        public SquareAnnotation(RectF bounds, int pageIndex)
        {
            // The bounds are taken as given; they are not padded by the border width.
            this.SetBounds(bounds);
            this.PageNumber = pageIndex;
        }

        /// <summary>
        /// Create the object as the given values.
        /// </summary>
        /// <param name="bounds"> Stroke bounds value of the square.</param>
        internal SquareAnnotation(RectF bounds)
            : base()
        {
            this.SetBounds(bounds);
        }

        #endregion

        #region Internal Property

        /// <summary>
        /// A square's border style does not change its bounds; only the polygon adds cloudy
        /// padding.
        /// </summary>
        private BorderStyle borderStyle;

        internal void SetBorderStyleWithoutNotification(BorderStyle borderStyle)
        {
            this.borderStyle = borderStyle;
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Gets the style used to paint the border of a square annotation.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
        }

        #endregion
    }
}
