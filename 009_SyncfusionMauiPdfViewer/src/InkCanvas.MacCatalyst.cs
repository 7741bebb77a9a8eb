using Syncfusion.Maui.Core.Internals;
#if IOS || MACCATALYST
using UIKit;
#endif
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using System;
using System.Collections.Generic;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.PdfViewer
{
    #region InkCanvasExt
    /// <summary>
    /// Freehand ink surface for one page. It draws strokes at view scale and turns each finished
    /// stroke back into page-size points before building an InkAnnotation.
    /// </summary>
    internal sealed class InkCanvasExt : Syncfusion.Maui.Core.Annotations.InkCanvas
    {
        #region Fields

        private AnnotationSettings? settings;
        /// <summary>
        /// Wet ink that later strokes are added to while AggregateInkStrokes is true. When it is
        /// null, the next stroke starts a new annotation.
        /// </summary>
        private InkAnnotation? unconfirmedInk;

        /// <summary>
        /// Event raised when freehand drawing on the pdfviewer is completed.
        /// </summary>
        internal event EventHandler<AnnotationEventArgs>? AnnotationDrawingCompleted;

        #endregion

        #region Properties

        protected sealed override Color StrokeColor => settings!.Ink.Color;

        /// <summary>
        /// Page-space width times the multiplier. For example, a border width of 2 at multiplier
        /// 1.5 draws 3 units wide.
        /// </summary>
        protected sealed override float StrokeThickness => (settings!.Ink.BorderWidth * (float)settings.PageSizeMultiplier);

        protected sealed override float Opacity => settings!.Ink.Opacity;

        #endregion

        #region Constructor 

        internal InkCanvasExt(AnnotationSettings settings, InkAnnotation? ink)
        {
            this.settings = settings;
            this.unconfirmedInk = ink;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Reset our inkview control.
        /// </summary>
        internal sealed override void Reset()
        {
            // Dropping the wet ink here means the next stroke after a reset begins a new
            // annotation.
            base.Reset();
            ClearUnConfirmedInk();
        }

        /// <summary>
        /// To clear the unconfirmed ink.
        /// </summary>
        internal void ClearUnConfirmedInk()
        {
            unconfirmedInk = null;
        }
		#endregion

		#region Override Methods
#nullable disable

		/// <summary>
		/// Called when the handler changes.
		/// </summary>
		protected sealed override void OnHandlerChanged()
		{
			base.OnHandlerChanged();
#if IOS || MACCATALYST
            
			// Any UIHoverGestureRecognizer already on the native view is disabled, so pointer
			// hover raises no gesture on this canvas.
			if (Handler?.PlatformView is UIView platformView && platformView.GestureRecognizers != null)
			{
				foreach (var gesture in platformView.GestureRecognizers)
				{
					if (gesture is UIHoverGestureRecognizer)
					{
						gesture.Enabled = false;
					}
				}
			}
#endif
		}

        public sealed override void OnTouch(PointerEventArgs e)
        {
            // With no settings, every touch is dropped. In Stylus mode only stylus pointers reach
            // the base handler; other pointers are ignored but still reset
            // IsStylusModeWithStylusTouch to false. In any other mode every pointer passes
            // through.
            if (settings != null)
            {
                if (settings.Ink.TouchScreenInputMode == TouchScreenInputMode.Stylus)
                {
                    if (e.PointerDeviceType == PointerDeviceType.Stylus)
                    {
                        settings.Ink.IsStylusModeWithStylusTouch = true;
                        base.OnTouch(e);
                    }
                    else
                    {
                        settings.Ink.IsStylusModeWithStylusTouch = false;
                    }
                }
                else
                {
                    settings.Ink.IsStylusModeWithStylusTouch = false;
                    base.OnTouch(e);
                }               
            }
        }

        internal sealed override void OnSingleStrokeCompleted(PointerEventArgs e, Core.Annotations.InkDrawableView? drawableView = null)
        {
			//convert points based on the page size multiplier
			var points = new List<float>();
            // Divides each coordinate by the multiplier, so the multiplier must be nonzero. For
            // example, 300 at multiplier 2 becomes 150. A null StrokePoints yields an empty list.
            for (var i = 0; StrokePoints != null && i < StrokePoints.Count; i++)
            {
                points.Add((float)(StrokePoints[i] / settings!.PageSizeMultiplier));
            }

            // Without aggregation, every stroke becomes its own dry annotation and is reported at
            // once.
            if (!settings!.Ink.AggregateInkStrokes)
            {
                //convert single points to lists
                var pointsCollection = new List<List<float>>
                {
                    points
                };

                //create the annotation
                var annotation = new InkAnnotation(
                                        pointsCollection,
                                        (float)(StrokeThickness / settings.PageSizeMultiplier),
                                        InkState.Dry);

                //set additional properties of the annoation based on the UX
                annotation.SetColor(settings.Ink.Color);
                // The constructor width and this thickness both equal BorderWidth, because
                // dividing StrokeThickness by the multiplier undoes the scaling.
                annotation.SetThickness(settings.Ink.BorderWidth);
                annotation.SetOpacity(settings.Ink.Opacity);
                AnnotationDrawingCompleted?.Invoke(this, new AnnotationEventArgs(annotation));
            }
            else if (this.unconfirmedInk == null)
            {
                //convert single points to lists
                var pointsCollection = new List<List<float>>
                {
                    points
                };

                //create the annotation
                unconfirmedInk = new InkAnnotation(
                                        pointsCollection,
                                        (float)(StrokeThickness / settings.PageSizeMultiplier),
                                        InkState.Wet);

                //set additional properties of the annoation based on the UX
                unconfirmedInk.SetColor(settings.Ink.Color);
                unconfirmedInk.SetThickness(settings.Ink.BorderWidth);
                unconfirmedInk.SetOpacity(settings.Ink.Opacity);
                // Only the first stroke of an aggregated run raises AnnotationDrawingCompleted.
                // Later strokes extend this same instance until Reset or ClearUnConfirmedInk
                // clears it.
                AnnotationDrawingCompleted?.Invoke(this, new AnnotationEventArgs(unconfirmedInk));
            }
            else
            {
                //clone the existing collection
                var copy = new List<List<float>>(this.unconfirmedInk.PointsCollection);
                //add the new list
                copy.Add(points);

                //assign the new collection. To avoid adding this point to the existing UPD,
                //we construct a new collection and set it overa. This helps us maintain the ref
                //to the OG collection and raise the update events correctly
                unconfirmedInk.PointsCollection = copy;
            }

            //clean up the canvas
            base.Reset();

            //rerender the canvas with updated annotations
            base.InvalidateDrawable();

            //raise the drag ended event on the canvas 
            base.OnDragEnded(e);
        }
#nullable enable
        #endregion
    }
    #endregion
}
