using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The check box widget view that provides a option with two possible states: on and off.
    /// </summary>
    internal sealed class CheckboxWidgetView : FormWidgetView
    {
        public CheckboxWidgetView(Widget widget) : base(widget)
        {
            this.Widget.PropertyChanged += this.Widget_PropertyChanged;
        }

        void Widget_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Any widget property change resets the background, not only BackgroundColor.
            this.BackgroundColor = this.Widget.BackgroundColor;
        }

        /// <summary>
        /// Method to draw the check box view.
        /// </summary>
        /// <param name="canvas">Represents the canvas that draws the object.</param>
        /// <param name="dirtyRect">Represents the area to be drawn.</param>
        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            base.OnDraw(canvas, dirtyRect);
            var center = new PointF((float)this.Bounds.Width / 2, (float)this.Bounds.Height / 2);

            var widget = this.Widget as CheckBoxWidget;

            if (widget != null)
            {
                var field = widget.Field as CheckboxFormField;

                if (field != null)
                {
                    // A zero border width still draws a 1-unit frame; other widths scale with the
                    // page, e.g. 2 at a multiplier of 1.5 gives 3.
                    float borderThickness = this.Widget.BorderWidth == 0 ? 1.0f : (float)(this.Widget.BorderWidth * this.Widget.Field.PageSizeMultiplier);

                    // With no border width the frame is always black, even for required fields;
                    // otherwise a required field is outlined red over the widget's border colour.
                    canvas.StrokeColor = this.Widget.BorderWidth == 0 ? Colors.Black : this.Widget.Field.IsRequired ? Colors.Red : this.Widget.BorderColor;
                    canvas.StrokeSize = borderThickness;
                    // The half-unit inset with width and height reduced by 1 keeps the frame
                    // inside the view bounds.
                    var x = 0.5f;
                    var y = 0.5f;
                    var width = (float)this.Bounds.Width - 1;
                    var height = (float)this.Bounds.Height - 1;

                    canvas.DrawRectangle(x, y, width, height);
                    var minDimension = Math.Min((double)width, height);

                    var isChecked = field.IsChecked;

                    // In a mutually exclusive group the shared IsChecked is ignored and only the
                    // widget at CheckedIndex is shown checked; -1 falls back to IsChecked.
                    if(field.IsMutuallyExclusive && field.CheckedIndex != -1)
                    {
                        isChecked = this.Widget == field.Widgets[field.CheckedIndex];
                    }

                    if (isChecked)
                    {
                        // Mark stroke is 10% of the smaller side, e.g. 2 units for a 20-unit box.
                        var thickness = (float)(minDimension * 0.1);
                        canvas.StrokeSize = thickness;

                        // A style not listed here draws no mark even when checked.
                        switch (field.Style)
                        {
                            case CheckBoxStyle.Check:
                                this.DrawCheck(canvas, x, y, width, height, this.Widget.ForegroundColor);
                                break;
                            case CheckBoxStyle.Circle:
                                this.DrawCircle(canvas, center, (float)minDimension / 4, this.Widget.ForegroundColor);
                                break;
                            case CheckBoxStyle.Cross:
                                this.DrawCross(canvas, x, y, width, height, thickness, this.Widget.ForegroundColor);
                                break;
                            case CheckBoxStyle.Star:
                                this.DrawStar(canvas, x, y, width, height, this.Widget.ForegroundColor);
                                break;
                            case CheckBoxStyle.Diamond:
                                this.DrawDiamond(canvas, x, y, width, height, this.Widget.ForegroundColor);
                                break;
                            case CheckBoxStyle.Square:
                                this.DrawSquare(canvas, x, y, width, height, this.Widget.ForegroundColor);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draw a circle widget with specified center.
        /// </summary>
        /// <param name="canvas">Represents the canvas that draws the object.</param>
        /// <param name="point">Represents the center point of the circle.</param>
        /// <param name="radius">Represents the radius of the circle.</param>
        /// <param name="color">Represents the fill color of the circle.</param>
        void DrawCircle(ICanvas canvas, PointF point, float radius, Color color)
        {
            canvas.FillColor = color;
            canvas.FillCircle(point, radius);
        }

        /// <summary>
        /// Draw a check mark widget.
        /// </summary>
        /// <param name="canvas">Represents the canvas that draws the object.</param>
        /// <param name="left">Represents the left end of the widget.</param>
        /// <param name="top">Represents the top end of the widget.</param>
        /// <param name="width">Represents the width of the widget.</param>
        /// <param name="height">Represents the height of the widget.</param>
        /// <param name="color">Represents the color of the check mark.</param>
        void DrawCheck(ICanvas canvas, float left, float top, float width, float height, Color color)
        {
            var centerX = left + width / 2;
            var centerY = top + height / 2;
            // Half the smaller side, so the tick spans 65% of the half size on each side of
            // centre.
            var minDimension = Math.Min(width, height) / 2;
            var pointA = new PointF(centerX - (minDimension * 0.65f), centerY + (minDimension * 0.05f));
            var pointB = new PointF(centerX - (minDimension * 0.10f), centerY + (minDimension * 0.55f));
            var pointC = new PointF(centerX + (minDimension * 0.65f), centerY - (minDimension * 0.55f));
            canvas.StrokeColor = color;

            // Create a path
            var path = new PathF();
            path.MoveTo(pointA);
            path.LineTo(pointB);
            path.LineTo(pointC);

            // Draw the path
            canvas.DrawPath(path);
        }

        /// <summary>
        /// Draw a cross mark widget.
        /// </summary>
        /// <param name="canvas">Represents the canvas that draws the object.</param>
        /// <param name="left">Represents the left end of the widget.</param>
        /// <param name="top">Represents the top end of the widget.</param>
        /// <param name="width">Represents the width of the widget.</param>
        /// <param name="height">Represents the height of the widget.</param>
        /// <param name="thickness">Represents the stroke width of the widget.</param>
        /// <param name="color">Represents the stroke color of the widget.</param>
        void DrawCross(ICanvas canvas, float left, float top, float width, float height, float thickness, Color color)
        {
            canvas.StrokeColor = color;
            var centerX = left + width / 2;
            var centerY = top + height / 2;
            // The cross is sized from the height alone, so a box wider than tall gets a cross that
            // fits its height, with a 12% margin top and bottom.
            float crossMargin = height * 0.12f;
            float area = (height - 2 * crossMargin) / 2;
            // Insetting each end by half the stroke keeps the line caps inside the margin.
            float halfThickness = thickness / 2;

            // Draw the diagonal lines
            canvas.DrawLine(centerX - area + halfThickness, centerY - area + halfThickness, centerX + area - halfThickness, centerY + area - halfThickness);
            canvas.DrawLine(centerX - area + halfThickness, centerY + area - halfThickness, centerX + area - halfThickness, centerY - area + halfThickness);
        }

        /// <summary>
        /// Draw a square widget.
        /// </summary>
        /// <param name="canvas">Represents the canvas that draws the object.</param>
        /// <param name="left">Represents the left end of the widget.</param>
        /// <param name="top">Represents the top end of the widget.</param>
        /// <param name="width">Represents the width of the widget.</param>
        /// <param name="height">Represents the height of the widget.</param>
        /// <param name="color">Represents the fill and stroke color of the widget.</param>
        void DrawSquare(ICanvas canvas, float left, float top, float width, float height, Color color)
        {
            canvas.FillColor = color;
            // The square's side is half the smaller box side, e.g. 10 for a 20 by 30 box.
            var squareSide = Math.Min(width, height) / 2;
            var centerX = left + width / 2;
            var centerY = top + height / 2;
            var squareX = centerX - squareSide / 2;
            var squareY = centerY - squareSide / 2;
            canvas.FillRectangle(squareX, squareY, squareSide, squareSide);
            // Stroking after filling adds the current mark thickness around the square, in the
            // stroke colour set before this call.
            canvas.DrawRectangle(squareX, squareY, squareSide, squareSide);
        }

        /// <summary>
        /// Draw a star widget.
        /// </summary>
        /// <param name="canvas">Represents the canvas that draws the object.</param>
        /// <param name="left">Represents the left end of the widget.</param>
        /// <param name="top">Represents the top end of the widget.</param>
        /// <param name="width">Represents the width of the widget.</param>
        /// <param name="height">Represents the height of the widget.</param>
        /// <param name="color">Represents the fill color of the widget.</param>
        void DrawStar(ICanvas canvas, float left, float top, float width, float height, Color color)
        {
            // The star's outer diameter is two thirds of the smaller side; the inner radius is 40%
            // of the outer.
            var starSide = Math.Min(width, height) / 1.5f;
            var points = 5;
            var centerX = left + width / 2;
            var centerY = top + height / 2;
            // Subtracting 90 degrees puts the first outer point straight above the centre, since y
            // grows downward.
            float angleOffset = 90;
            var radius = starSide / 2; // The outer radius of the star
            var innerRadius = radius * 0.4f; // The inner radius of the star
            var path = new PathF(); // Using PathF for precise control over the path outline

            // Ten vertices alternate outer and inner radius every 36 degrees.
            for (int i = 0; i < points * 2; i++)
            {
                // Alternating between outer and inner radii
                float currentRadius = (i % 2 == 0) ? radius : innerRadius;

                // Angle calculation for star points
                float angle = (float)((i * 360.0f / (2 * points) - angleOffset) * (Math.PI / 180));
                float x = centerX + (float)(currentRadius * Math.Cos(angle));
                float y = centerY + (float)(currentRadius * Math.Sin(angle));

                if (i == 0)
                {
                    // Move to the start of the star
                    path.MoveTo(x, y);
                }
                else
                {
                    // Draw lines to connect the star points
                    path.LineTo(x, y);
                }
            }

            path.Close();
            canvas.FillColor = color;
            canvas.FillPath(path);
        }

        /// <summary>
        /// Draw a diamond widget.
        /// </summary>
        /// <param name="canvas">Represents the canvas that draws the object.</param>
        /// <param name="left">Represents the left end of the widget.</param>
        /// <param name="top">Represents the top end of the widget.</param>
        /// <param name="width">Represents the width of the widget.</param>
        /// <param name="height">Represents the height of the widget.</param>
        /// <param name="color">Represents the fill color of the widget.</param>
        void DrawDiamond(ICanvas canvas, float left, float top, float width, float height, Color color)
        {
            var centerX = left + width / 2;
            var centerY = top + height / 2;
            var minDimension = Math.Min(width, height);
            // The diamond is a square turned on edge, two thirds of the smaller side across each
            // diagonal.
            var diamondWidth = minDimension / 1.5f;
            var diamondHeight = minDimension / 1.5f;
            var path = new PathF();
            var halfWidth = diamondWidth / 2;
            var halfHeight = diamondHeight / 2;
            path.MoveTo(centerX, centerY - halfHeight);
            path.LineTo(centerX + halfWidth, centerY);
            path.LineTo(centerX, centerY + halfHeight);
            path.LineTo(centerX - halfWidth, centerY);
            path.Close();
            canvas.FillColor = color;
            canvas.FillPath(path);
        }

        /// <summary>
        /// Method to redraw the field when the property value changed.
        /// </summary>
        /// <param name="propertyName">Represents the name of the property to redraw the check box view</param>
        internal sealed override void OnFieldPropertyChanged(string propertyName)
        {
            base.OnFieldPropertyChanged(propertyName);
            // Both properties are watched because grouped boxes read CheckedIndex while single
            // boxes read IsChecked.
            if (propertyName == nameof(CheckboxFormField.IsChecked) || propertyName == nameof(CheckboxFormField.CheckedIndex))
            {
                // Field changes may arrive off the UI thread, so the redraw is dispatched.
                DispatcherUtils.Dispatch(this, () => this.InvalidateDrawable());
            }
        }


        /// <summary>
        /// Performs necessary actions in response to a tap gesture.
        /// </summary>
        /// <param name="point">The tap point.</param>
        internal sealed override void OnTap(Point point)
        {
            base.OnTap(point);
            var field = this.Widget.Field as CheckboxFormField;
            if (field != null)
            {
                if (field.IsMutuallyExclusive)
                {
                    var index = field.Widgets.IndexOf(this.Widget);

                    // A widget not found in its field's list ignores the tap instead of setting
                    // index -1 as a selection.
                    if(index == -1)
                    {
                        return;
                    }

                    // Tapping the checked widget of a group clears the group to -1; tapping
                    // another moves the check to it.
                    field.CheckedIndex = field.CheckedIndex == index ? -1 : index;
                }
                else
                {
                    field.IsChecked = !field.IsChecked;
                }
            }
        }

        /// <summary>
        /// Method to dispose the check box item view
        /// </summary>
        internal new void Dispose()
        {
            this.Widget.PropertyChanged -= this.Widget_PropertyChanged;
            this.Children.Clear();
            this.Clear();
            base.Dispose();
        }
    }
}
