#region Namespaces

#if UWP
using Syncfusion.Maui.PdfViewer.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Windows.Foundation;
using Color = Windows.UI.Color;
using SystemSelector = Microsoft.UI.Xaml.Controls.Primitives.Selector;
using Windows.UI;
using Syncfusion.PdfViewer.Windows;
using Syncfusion.Drawing;
using Microsoft.Graphics.Canvas.Brushes;
using Microsoft.Graphics.Canvas.UI.Xaml;
using Microsoft.Graphics.Canvas;
using CanvasRectangle = Windows.Foundation.Rect;
#elif MAUI
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Maui.PdfViewer.Internal;
using Microsoft.Maui;
using Syncfusion.Maui.Core.Annotations;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Drawing;
using SizeF = Syncfusion.Drawing.SizeF;
#elif NETSTANDARD
using SystemSelector = System.Windows.Controls.Primitives.Selector;
using System.Diagnostics.CodeAnalysis;
using Color = System.Windows.Media.Color;
using Colors = Syncfusion.Maui.PdfViewer.Internal.MauiColors;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
#endif

#if UWP
namespace Syncfusion.PdfViewer.Windows
#else
namespace Syncfusion.Maui.PdfViewer
#endif
{
    #region Namespaces
    #if !NETSTANDARD
    using Microsoft.Maui.Graphics;
    #endif

    #endregion

    internal sealed class RedactionMarkView : InteractiveGraphicsView
    {
        #region Fields
        private RedactionMark? m_redactionMark;
        private AnnotationSettings? m_annotationSettings;
        private ViewportManager? viewportManager;
        private Syncfusion.Drawing.SizeF fontSize;
        private List<Rect> placedPageBounds = new List<Rect>();
        #endregion

        #region Internal Properties
        internal List<Rect> ChildPlacedPageBounds { get { return placedPageBounds; } }
        internal bool IsMouseHover { get; set; }
        internal RedactionMark? RedactionMark
        {
            get
            {
                return m_redactionMark;
            }
        }

        private bool IsTextRedaction
        {
            get
            {
                return m_redactionMark!.TextBoundsCollection != null && m_redactionMark.TextBoundsCollection.Count > 0;
            }
        }
        #endregion

        #region Public Properties

        internal sealed override float StrokeThickness
        {
            get { return m_redactionMark!.StrokeThickness * (float)AnnotationConstants.PageSizeMultiplier; }
        }
        internal sealed override float OriginalScale
        {
            get
            {
                return (float)(viewportManager != null ? viewportManager.ZoomFactor : AnnotationConstants.ZoomFactor);
            }
        }

        internal sealed override Color SelectorColor
        {
            get
            {
                if (m_annotationSettings != null)
                {
                    return m_annotationSettings.Selector.Color;
                }
                return Colors.Transparent;
            }
        }

        internal sealed override int OriginalZIndex
        {
            get
            {
                return RedactionMark.ZOrder;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor to initialize RedactionMarkView.
        /// </summary>
        /// <param name="redactionMark">RedactionMark object, which used to get redaction marking corresponding annotation value.</param>
        /// <param name="settings">Used to get the view preference value.</param>
        internal RedactionMarkView(RedactionMark redactionMark, AnnotationSettings settings)
            : base(redactionMark.StrokeThickness, 1f, redactionMark.MarkerBorderColor, redactionMark.MarkerFillColor)
        {
            this.m_redactionMark = redactionMark;
            this.m_redactionMark.PropertyChanged += OnRedactionMarkPropertyChanged;
            this.m_annotationSettings = settings;
            var font = new Syncfusion.Pdf.Graphics.PdfStandardFont(m_redactionMark.PdfFontFamily, (float)m_redactionMark.FontSize);
            fontSize = font.MeasureString(m_redactionMark.OverlayText);
            AnchorX = 0;
            AnchorY = 0;
        }
        #endregion

        #region Event Handling
        private void OnRedactionMarkPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MarkerFillColor" || e.PropertyName == "MarkerBorderColor" || e.PropertyName == "FillColor" ||
                e.PropertyName == "MarkerOpacity" || e.PropertyName == "IsRepeat" || e.PropertyName == "FontColor")
            {
                InvalidateDrawable();
            }
            if (e.PropertyName == "OverlayText" || e.PropertyName == "IsOverlay" || e.PropertyName == "FontSize" || e.PropertyName == "FontFamily")
            {
                var font = new Syncfusion.Pdf.Graphics.PdfStandardFont(m_redactionMark.PdfFontFamily, (float)m_redactionMark.FontSize);
                fontSize = font.MeasureString(m_redactionMark.OverlayText);
                InvalidateDrawable();
            }
        }
        #endregion
        #region Overriden methods
        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            base.OnDraw(canvas, dirtyRect);
            ChildPlacedPageBounds.Clear();
            var scale = OriginalScale >= 1 ? OriginalScale : 1f;
            var canvasX = AnnotationConstants.SelectionBorderMargin * scale;
            var canvasY = AnnotationConstants.SelectionBorderMargin * scale;
            var canvasWidth = (float)(Bounds.Width - (2 * canvasX));
            var canvasHeight = (float)(Bounds.Height - (2 * canvasY));
            RectF boundsCrop = new RectF(
                canvasX,
                canvasY,
                canvasWidth,
                canvasHeight);

            if (IsTextRedaction)
            {
                DrawTextRedaction(canvas, m_redactionMark!);
            }
            else
            {
                ChildPlacedPageBounds.Add(boundsCrop);
                canvasX += StrokeThickness / 2 * scale;
                canvasY += StrokeThickness / 2 * scale;
                canvasWidth = (float)(Bounds.Width - (2 * canvasX));
                canvasHeight = (float)(Bounds.Height - (2 * canvasY));
                if (IsMouseHover)
                {
                    canvas.Alpha = 1f;
                    canvas.FillColor = m_redactionMark!.FillColor;
                    canvas.FillRectangle(boundsCrop);
                    if (m_redactionMark.IsOverlay && !string.IsNullOrEmpty(m_redactionMark.OverlayText))
                    {
                        var fontSize = (float)(m_redactionMark.FontSize * AnnotationConstants.PageSizeMultiplier * scale);
                        canvas.FontSize = fontSize;
                        canvas.FontColor = m_redactionMark.FontColor;
                        if (m_redactionMark.IsRepeat)
                        {
                            DrawRepeatedOverlayText(canvas, boundsCrop, fontSize);
                        }
                        else
                        {
                            canvas.SaveState();
                            canvas.Font = new Microsoft.Maui.Graphics.Font(m_redactionMark.FontFamily);
                            canvas.ClipRectangle(boundsCrop);
                            var measuredHeight = canvasHeight;
                            measuredHeight += fontSize; // an extra line height for drawing this single line text state is enough to prevent from text cliping at the bottom side of the overlay text
                            canvas.DrawString(m_redactionMark.OverlayText,
                                canvasX,
                                canvasY,
                                canvasWidth,
                                measuredHeight,
                                HorizontalAlignment.Left,
                                VerticalAlignment.Top);
                            canvas.RestoreState();
                        }
                    }
                }
                else
                {
                    canvas.StrokeSize = StrokeThickness * scale;
                    canvas.StrokeColor = m_redactionMark.MarkerBorderColor;
                    canvas.DrawRectangle(canvasX, canvasY, canvasWidth, canvasHeight);

                    var delta = StrokeThickness / 2;
                    if (OriginalScale >= 1f)
                        delta *= OriginalScale;

                    var interiorX = canvasX + delta;
                    var interiorY = canvasY + delta;
                    var interiorWidth = canvasWidth - (2 * delta);
                    var interiorHeight = canvasHeight - (2 * delta);
                    canvas.Alpha = m_redactionMark.MarkerOpacity;
                    canvas.FillColor = m_redactionMark.MarkerFillColor;
                    canvas.FillRectangle((float)interiorX, (float)interiorY, (float)(interiorWidth), (float)(interiorHeight));
                }
            }
            if (IsSelected)
                DrawSelectionBorder(canvas);
        }
        #endregion
        #region Methods
        internal void DrawTextRedaction(ICanvas canvas, RedactionMark redactMark)
        {
            var adding = AnnotationConstants.SelectionBorderMargin;
            var scale = OriginalScale >= 1 ? OriginalScale : 1f;
            var delta = Math.Abs(-adding + StrokeThickness / 2);
            var rect = redactMark.Bounds;
            var mainBounds = new Rect(
                (rect.X * AnnotationConstants.PageSizeMultiplier - delta) * scale,
                (rect.Y * AnnotationConstants.PageSizeMultiplier - delta) * scale,
                (rect.Width * AnnotationConstants.PageSizeMultiplier + (2 * delta)) * scale,
                (rect.Height * AnnotationConstants.PageSizeMultiplier + (2 * delta)) * scale);
            var textBounds = redactMark.TextBoundsCollection;
            for (var i = 0; i < textBounds.Count; i++)
            {
                RectF bounds = textBounds[i];
                bounds = new Rect(
                    bounds.X * AnnotationConstants.PageSizeMultiplier * scale,
                    bounds.Y * AnnotationConstants.PageSizeMultiplier * scale,
                    bounds.Width * AnnotationConstants.PageSizeMultiplier * scale,
                    bounds.Height * AnnotationConstants.PageSizeMultiplier * scale);
                RectF bounds1 = GetTransformedBounds(bounds, mainBounds);
                ChildPlacedPageBounds.Add(bounds1);
                if (IsMouseHover)
                {
                    canvas.Alpha = 1f;
                    canvas.FillColor = m_redactionMark!.FillColor;
                    canvas.FillRectangle(bounds1);
                    if (m_redactionMark!.IsOverlay && !string.IsNullOrEmpty(m_redactionMark.OverlayText))
                    {
                        var fontSize = (float)(m_redactionMark.FontSize * AnnotationConstants.PageSizeMultiplier * scale);
                        canvas.FontSize = fontSize;
                        canvas.FontColor = m_redactionMark.FontColor;
                        if (m_redactionMark.IsRepeat)
                        {
                            DrawRepeatedOverlayText(canvas, bounds1, fontSize);
                        }
                        else
                        {
                            canvas.SaveState();
                            canvas.ClipRectangle(bounds1);
                            float measuredHeight = bounds1.Height;
                            measuredHeight += fontSize;  // an extra line height for drawing this single line text state is enough to prevent from text cliping at the bottom side of the overlay text
                            canvas.Font = new Microsoft.Maui.Graphics.Font(m_redactionMark.FontFamily);
                            canvas.DrawString(m_redactionMark.OverlayText,
                                bounds1.X,
                                bounds1.Y,
                                bounds1.Width,
                                measuredHeight,
                                HorizontalAlignment.Left,
                                VerticalAlignment.Top);
                            canvas.RestoreState();
                        }
                    }
                }
                else
                {
                    canvas.Alpha = 1f;
                    canvas.StrokeSize = StrokeThickness * scale;
                    canvas.StrokeColor = m_redactionMark.MarkerBorderColor;
                    canvas.DrawRectangle(bounds1);
                    //Draw half width of stroke Size over border and remaining width drawn over the control.
                    var delta1 = StrokeThickness / 2;
                    if (OriginalScale >= 1)
                        delta1 *= OriginalScale;

                    var interiorX = (float)(bounds1.X + delta1);
                    var interiorY = (float)(bounds1.Y + delta1);
                    var interiorWidth = (float)(bounds1.Width - (2 * delta1));
                    var interiorHeight = (float)(bounds1.Height - (2 * delta1));
                    canvas.Alpha = m_redactionMark.MarkerOpacity;
                    canvas.FillColor = m_redactionMark.MarkerFillColor;
                    canvas.FillRectangle(interiorX, interiorY, interiorWidth, interiorHeight);
                }
            }
        }

        protected sealed override void DrawSelectionBorder(ICanvas canvas)
        {
            float viewportZoom = 1;
            canvas.Alpha = 1f;
            canvas.StrokeColor = SelectorColor;
            var thickness = AnnotationConstants.SelectionBorderThickness / viewportZoom;
            if (OriginalScale >= 1)
            {
                canvas.StrokeSize = (float)(thickness) * OriginalScale;
            }
            else
            {
                canvas.StrokeSize = (float)(thickness);
            }
            var margin = AnnotationConstants.SelectionBorderMargin;
            float x, y;
            if (OriginalScale >= 1)
            {
                x = (margin - thickness) * OriginalScale;
                y = (margin - thickness) * OriginalScale;
            }
            else
            {
                x = (float)(margin - thickness);
                y = (float)(margin - thickness);
            }

            var width = (float)(Width - (2 * x));
            var height = (float)(Height - (2 * y));

            var selectionBorder = new RectF(x, y, (float)width, (float)height);
            canvas.StrokeDashPattern = new float[] { 2, 2 };
            canvas.DrawRectangle(selectionBorder.X, selectionBorder.Y, selectionBorder.Width, selectionBorder.Height);
            canvas.StrokeDashPattern = null;
        }
        #endregion
        private void DrawRepeatedOverlayText(ICanvas canvas, Rect boundsCrop, float fontSize)
        {
            if (string.IsNullOrEmpty(m_redactionMark.OverlayText))
            {
                return;
            }

            double scale = viewportManager?.ZoomFactor > 1 ? viewportManager.ZoomFactor : 1;
            canvas.SaveState();
            canvas.Font = new Microsoft.Maui.Graphics.Font(m_redactionMark.FontFamily);
            canvas.ClipRectangle(boundsCrop);
            string text = m_redactionMark.OverlayText;
            Size size = new Size(this.fontSize.Width * AnnotationConstants.PageSizeMultiplier * scale, this.fontSize.Height * AnnotationConstants.PageSizeMultiplier * scale);
            float textW = (float)size.Width;
            float textH = (float)size.Height;
            float gapX = 6f;
            double startX = boundsCrop.X;
            double startY = boundsCrop.Y;
            double limitX = startX + boundsCrop.Width;
            double limitY = startY + boundsCrop.Height;
            boundsCrop.Height += fontSize; // an extra line height for drawing this single line text state is enough to prevent from text cliping at the bottom side of the overlay text
            for (float y = (float)startY; y < limitY; y += textH)
            {
                for (float x = (float)startX; x < limitX; x += (textW + gapX * (float)scale))
                {
                    canvas.DrawString(text, x, y, (float)boundsCrop.Width, (float)boundsCrop.Height, HorizontalAlignment.Left, VerticalAlignment.Top);
                }
            }
            canvas.RestoreState();
        }

        private Rect GetTransformedBounds(Rect inputBound, Rect referenceBound)
        {
            return new Rect(inputBound.X - referenceBound.X, inputBound.Y - referenceBound.Y, inputBound.Width, inputBound.Height);
        }

        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            this.viewportManager = viewportManager;
        }
    }
    #endregion
}
