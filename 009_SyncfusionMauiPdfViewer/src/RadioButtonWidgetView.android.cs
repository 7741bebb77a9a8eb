/*
 * Draws a PDF radio button as a circle and adds an inner dot when the widget's Value equals its
 * field's SelectedItem. A tap sets that SelectedItem, and any field property change redraws
 * through the dispatcher, so the dot follows the field's current selection.
 */
using System;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Graphics.Internal;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using static Microsoft.Maui.Controls.Element;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class RadioButtonWidgetView : FormWidgetView
    {
        internal RadioButtonWidgetView(RadioButtonWidget widget) : base (widget)
        {
            // The view's own background stays transparent, so only the drawn circle shows over the
            // page.
            this.BackgroundColor = Colors.Transparent;
        }

        internal void Dispose()
        {
            this.Children.Clear();
            Clear();
            base.Dispose();
        }

        /// <summary>
        /// Draw Radio button widget.
        /// </summary>
        protected override void OnDraw(ICanvas canvas, RectF bounds)
        {
            base.OnDraw(canvas, bounds);
            // Required fields get a red outline instead of the widget's border color.
            canvas.StrokeColor = Widget.Field.IsRequired ? Colors.Red : Widget.BorderColor;

            // Read-only buttons keep the widget background. Editable ones switch to the default
            // form background when IsBackColorWhiteOrTransparent returns true.
            if (Widget.Field.ReadOnly)
                canvas.FillColor = Widget.BackgroundColor;
            else
                canvas.FillColor = this.IsBackColorWhiteOrTransparent() ? FormConstants.DefaultBackgroundColor : Widget.BackgroundColor;

            float thickness = (float)(Widget.BorderWidth * Widget.Field.PageSizeMultiplier);
            canvas.StrokeSize = thickness;
            // The circle is centered and sized by the shorter side. Its radius (size − stroke) / 2
            // keeps the stroke inside the bounds; for example, 20×30 bounds with stroke 2 give
            // radius 9.
            var center = new PointF((float)Bounds.Width / 2, (float)Bounds.Height / 2);
            var height = Math.Min(Bounds.Width, Bounds.Height);
            canvas.FillCircle(center, (float)(height - thickness) / 2);
      canvas.DrawCircle(center, (float)(height - thickness) / 2);
            if (this.Widget is RadioButtonWidget radioButtonWidget)
            {
                if (radioButtonWidget.Field is RadioButtonFormField radioButtonField)
                {
                    if (radioButtonWidget.Value == radioButtonField.SelectedItem)
                    {
                        canvas.FillColor = Widget.ForegroundColor;
                        // The dot's radius is a fifth of the shorter side; for example, 20 gives
                        // 4.
                        canvas.FillCircle(center, (float)height / 5);
                    }
                }
            }
        }

        /// <summary>
        /// Handles when corresponding field property changed.
        /// </summary>
        internal override void OnFieldPropertyChanged(string value)
        {
            base.OnFieldPropertyChanged(value);
            this.Dispatch(() =>
            {
                this.InvalidateDrawable();
            });
        }

        /// <summary>
        /// Handler tap event on the radio button.
        /// </summary>
        internal override void OnTap(Point point)
        {
            base.OnTap(point);
            if (Widget is RadioButtonWidget radioButtonWidget)
            {
                if (radioButtonWidget.Field is RadioButtonFormField radioButtonField)
                    radioButtonField.SelectedItem = radioButtonWidget.Value;
            }
        }
    }
}
