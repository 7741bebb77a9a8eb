using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.WindowsSpecific;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Helpers;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Core.Platform;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.PdfViewer.Helpers;
using Syncfusion.Maui.PdfViewer.Resx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
#if ANDROID
using Microsoft.Maui.Platform;
#endif

using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.SignaturePad;


namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a pdfviewer control, which is used to view and edit PDF documents in your .NET MAUI app.
    /// </summary>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        #region Private Methods

        /// <summary>
        /// Adds annotation to the PDF.
        /// </summary>
        /// <param name="bounds">Specifies the bounds.</param>
        /// <param name="rect">Specifies the bounding rectangle of the annotation.</param>
        /// <param name="position">Specifies the page number.</param>
        /// <param name="type">Specifies the text markup annotation type.</param>
        /// <param name="color">Specifies the color.</param>
        /// <param name="opacity">Specifies the opacity.</param>
        private void AddTextMarkupAnnotation(List<Microsoft.Maui.Graphics.Rect> bounds, Microsoft.Maui.Graphics.Rect rect, int position, TextMarkupAnnotationType type,
            Color color, float opacity)
        {
            double pageSizeMultiplier = m_documentManager != null ? m_documentManager.PageSizeMultiplier : AnnotationConstants.PageSizeMultiplier;
            var annotationBounds = new Microsoft.Maui.Graphics.RectF((float)(rect.X / pageSizeMultiplier), (float)(rect.Y / pageSizeMultiplier), (float)(rect.Width / pageSizeMultiplier), (float)(rect.Height / pageSizeMultiplier));
            if (m_documentManager != null && m_documentManager.LoadedDocument != null)
            {
                var page = m_documentManager.LoadedDocument.Pages[position - 1];
                List<Microsoft.Maui.Graphics.RectF> quadPoints = new List<Microsoft.Maui.Graphics.RectF>();
                for (int i = 0; i < bounds.Count; i++)
                {
                    Microsoft.Maui.Graphics.RectF bound = new Microsoft.Maui.Graphics.RectF((float)(bounds[i].X / pageSizeMultiplier), (float)(bounds[i].Y / pageSizeMultiplier), (float)(bounds[i].Width / pageSizeMultiplier), (float)(bounds[i].Height / pageSizeMultiplier));
                    quadPoints.Add(bound);
                }
                Annotation? leadShapeAnnotation = null;
                if (type == TextMarkupAnnotationType.Highlight)
                {
                    leadShapeAnnotation = new HighlightAnnotation(position, quadPoints, annotationBounds) { Rotation = page.Rotation };
                }
                else if (type == TextMarkupAnnotationType.Underline)
                {
                    leadShapeAnnotation = new UnderlineAnnotation(position, quadPoints, annotationBounds) { Rotation = page.Rotation };
                }
                else if (type == TextMarkupAnnotationType.Squiggly)
                {
                    leadShapeAnnotation = new SquigglyAnnotation(position, quadPoints, annotationBounds) { Rotation = page.Rotation };
                }
                else if (type == TextMarkupAnnotationType.StrikeOut)
                {
                    leadShapeAnnotation = new StrikeOutAnnotation(position, quadPoints, annotationBounds) { Rotation = page.Rotation };
                }

                if (leadShapeAnnotation != null)
                {
                    leadShapeAnnotation.SetColor(color);
                    leadShapeAnnotation.SetOpacity(opacity);
                    AddAnnotation(leadShapeAnnotation);
                }
            }
        }

        /// <summary>
        /// Adds the <see cref="Annotation"/> to the PDF.
        /// </summary>
        /// <param name="annotation"> Specifies the <see cref="Annotation"/> .</param>
        public void AddAnnotation(Annotation annotation)
        {
            if (annotation == null)
            {
                return;
            }
            SetDefaultProperties(annotation);
            if (changeTracker == null || !changeTracker.UndoRedoOperationInProgress)
            {
                annotation.PropertyChanged += OnAnnotationPropertyChanged;
                annotation.PropertyChanging += OnAnnotationPropertyChanging;
            }
            AddAnnotationWithoutNotification(annotation);
            OnAnnotationAdded(annotation);
            if (annotation is StickyNoteAnnotation stickyNote && stickyNote.IsNewlyAdded)
            {
                focusedStickyNote?.Unfocus();
                stickyNote.Focus();
                if (string.IsNullOrEmpty(stickyNote.Text))
                {
                    ShowStickyNoteDialog(stickyNote, false, false);
                    focusedStickyNote = stickyNote;
                }

                stickyNote.IsNewlyAdded = false;
            }

            modificationMade = true;
            UpdateUndoRedoButtons();
        }


        /// <summary>
        /// applies the document level bookmark.
        /// </summary>
        /// <param name="pageNumber">The target page number.</param>
        /// <param name="name">The name of the bookmark.</param>
        public void Bookmark(int pageNumber, string name)
        {
            annotationsLoader?.CustomBookmarks?.Add(new Bookmark(name, pageNumber));
        }

        private void AddEraseredInkAnnotion(Annotation annotation)
        {
            if (annotation == null)
            {
                return;
            }
            SetDefaultProperties(annotation);
            annotation.PropertyChanged += OnAnnotationPropertyChanged;
            annotation.PropertyChanging += OnAnnotationPropertyChanging;
            AddAnnotationWithoutNotification(annotation);
            this.AnnotationAdded?.Invoke(this, new AnnotationEventArgs(annotation));
        }
        private void SetRedactionMarkDefaultProperties(RedactionMark redaction)
        {
            if (redaction.FillColor == Colors.Transparent)
            {
                redaction.FillColor = RedactionSettings.FillColor;
            }
            if (redaction.FontColor == Colors.Transparent)
            {
                redaction.FontColor = RedactionSettings.FontColor;
            }
            if (redaction.MarkerBorderColor == Colors.Transparent)
            {
                redaction.MarkerBorderColor = RedactionSettings.MarkerBorderColor;
            }
            if (redaction.MarkerFillColor == Colors.Transparent)
            {
                redaction.MarkerFillColor = RedactionSettings.MarkerFillColor;
            }
            if (redaction.FontSize == -1)
            {
                redaction.FontSize = RedactionSettings.FontSize;
            }
            if (redaction.MarkerOpacity == -1)
            {
                redaction.MarkerOpacity = RedactionSettings.MarkerOpacity;
            }
            if (string.IsNullOrEmpty(redaction.FontFamily))
            {
                redaction.FontFamily = RedactionSettings.FontFamily;
            }
            if (string.IsNullOrEmpty(redaction.OverlayText))
            {
                redaction.OverlayText = RedactionSettings.OverlayText;
            }
            if (!redaction.IsRepeat && RedactionSettings.IsRepeat)
            {
                redaction.IsRepeat = RedactionSettings.IsRepeat;
            }
        }

        private void SetDefaultProperties(Annotation annotation)
        {
            if (annotation is SquareAnnotation squareAnnotation)
            {
                if (squareAnnotation.Opacity == -1)
                {
                    squareAnnotation.SetOpacity(AnnotationSettings.Square.Opacity);
                }
                if (squareAnnotation.BorderWidth == -1)
                {
                    squareAnnotation.SetThickness(AnnotationSettings.Square.BorderWidth);
                }
                if (squareAnnotation.Color == Colors.Transparent)
                {
                    squareAnnotation.SetColor(AnnotationSettings.Square.Color);
                }
                if (squareAnnotation.FillColor == Colors.Transparent)
                {
                    squareAnnotation.SetFillColor(AnnotationSettings.Square.FillColor);
                }
            }
            else if (annotation is CircleAnnotation circleAnnotation)
            {
                if (circleAnnotation.Opacity == -1)
                {
                    circleAnnotation.SetOpacity(AnnotationSettings.Circle.Opacity);
                }
                if (circleAnnotation.BorderWidth == -1)
                {
                    circleAnnotation.SetThickness(AnnotationSettings.Circle.BorderWidth);
                }
                if (circleAnnotation.Color == Colors.Transparent)
                {
                    circleAnnotation.SetColor(AnnotationSettings.Circle.Color);
                }
                if (circleAnnotation.FillColor == Colors.Transparent)
                {
                    circleAnnotation.SetFillColor(AnnotationSettings.Circle.FillColor);
                }
            }
            else if (annotation is LineAnnotation lineAnnotation)
            {
                if (lineAnnotation.Opacity == -1)
                {
                    lineAnnotation.SetOpacity(AnnotationSettings.Line.Opacity);
                }
                if (lineAnnotation.BorderWidth == -1)
                {
                    lineAnnotation.SetThickness(AnnotationSettings.Line.BorderWidth);
                }
                if (lineAnnotation.Color == Colors.Transparent)
                {
                    lineAnnotation.SetColor(AnnotationSettings.Line.Color);
                }
            }
            else if (annotation is InkAnnotation inkAnnotation)
            {
                if (inkAnnotation.Opacity == -1)
                {
                    inkAnnotation.SetOpacity(AnnotationSettings.Ink.Opacity);
                }
                if (inkAnnotation.BorderWidth == -1)
                {
                    inkAnnotation.SetThickness(AnnotationSettings.Ink.BorderWidth);
                }
                if (inkAnnotation.Color == Colors.Transparent)
                {
                    inkAnnotation.SetColor(AnnotationSettings.Ink.Color);
                }
            }
            else if (annotation is PolylineAnnotation polylineAnnotation)
            {
                if (polylineAnnotation.Opacity == -1)
                {
                    polylineAnnotation.SetOpacity(AnnotationSettings.Polyline.Opacity);
                }
                if (polylineAnnotation.BorderWidth == -1)
                {
                    polylineAnnotation.SetThickness(AnnotationSettings.Polyline.BorderWidth);
                }
                if (polylineAnnotation.Color == Colors.Transparent)
                {
                    polylineAnnotation.SetColor(AnnotationSettings.Polyline.Color);
                }
            }
            else if (annotation is PolygonAnnotation polygonAnnotation)
            {
                if (polygonAnnotation.Opacity == -1)
                {
                    polygonAnnotation.SetOpacity(AnnotationSettings.Polygon.Opacity);
                }
                if (polygonAnnotation.BorderWidth == -1)
                {
                    polygonAnnotation.SetThickness(AnnotationSettings.Polygon.BorderWidth);
                }
                if (polygonAnnotation.Color == Colors.Transparent)
                {
                    polygonAnnotation.SetColor(AnnotationSettings.Polygon.Color);
                }
                if (polygonAnnotation.FillColor == Colors.Transparent)
                {
                    polygonAnnotation.SetFillColor(AnnotationSettings.Polygon.FillColor);
                }
            }
            else if (annotation is StampAnnotation stampAnnotation)
            {
                if (stampAnnotation.Opacity == -1)
                {
                    stampAnnotation.SetOpacity(AnnotationSettings.Stamp.Opacity);
                }
            }
            else if (annotation is HighlightAnnotation highlightAnnotation)
            {
                if (highlightAnnotation.Opacity == -1)
                {
                    highlightAnnotation.SetOpacity(AnnotationSettings.Highlight.Opacity);
                }
                if (highlightAnnotation.Color == Colors.Transparent)
                {
                    highlightAnnotation.SetColor(AnnotationSettings.Highlight.Color);
                }
            }
            else if (annotation is UnderlineAnnotation underlineAnnotation)
            {
                if (underlineAnnotation.Opacity == -1)
                {
                    underlineAnnotation.SetOpacity(AnnotationSettings.Underline.Opacity);
                }
                if (underlineAnnotation.Color == Colors.Transparent)
                {
                    underlineAnnotation.SetColor(AnnotationSettings.Underline.Color);
                }
            }
            else if (annotation is SquigglyAnnotation squigglyAnnotation)
            {
                if (squigglyAnnotation.Opacity == -1)
                {
                    squigglyAnnotation.SetOpacity(AnnotationSettings.Squiggly.Opacity);
                }
                if (squigglyAnnotation.Color == Colors.Transparent)
                {
                    squigglyAnnotation.SetColor(AnnotationSettings.Squiggly.Color);
                }
            }
            else if (annotation is StrikeOutAnnotation strikeOutAnnotation)
            {
                if (strikeOutAnnotation.Opacity == -1)
                {
                    strikeOutAnnotation.SetOpacity(AnnotationSettings.StrikeOut.Opacity);
                }
                if (strikeOutAnnotation.Color == Colors.Transparent)
                {
                    strikeOutAnnotation.SetColor(AnnotationSettings.StrikeOut.Color);
                }
            }
            else if (annotation is StickyNoteAnnotation stickyNoteAnnotation)
            {
                if (stickyNoteAnnotation.Opacity == -1)
                {
                    stickyNoteAnnotation.SetOpacity(AnnotationSettings.StickyNote.Opacity);
                }
                if (stickyNoteAnnotation.Color == Colors.Transparent)
                {
                    stickyNoteAnnotation.SetColor(AnnotationSettings.StickyNote.Color);
                }
                if (stickyNoteAnnotation.DateTime == string.Empty)
                {
                    var culture = System.Globalization.CultureInfo.CurrentCulture;
                    var fullShortPattern = culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern;
                    stickyNoteAnnotation.DateTime = System.DateTime.Now.ToString(fullShortPattern, culture);
                }
            }
            else if (annotation is FreeTextAnnotation freetextAnnotation)
            {
                if (freetextAnnotation.Opacity == -1)
                {
                    freetextAnnotation.SetOpacity(AnnotationSettings.FreeText.Opacity);
                }
                if (freetextAnnotation.Color == Colors.Transparent)
                {
                    freetextAnnotation.Color = AnnotationSettings.FreeText.Color;
                }
                if (freetextAnnotation.FontSize == 0)
                {
                    freetextAnnotation.FontSize = AnnotationSettings.FreeText.FontSize;
                }
                if (freetextAnnotation.FillColor == Colors.Transparent)
                {
                    freetextAnnotation.SetFillColor(AnnotationSettings.FreeText.FillColor);
                }
                if (freetextAnnotation.BorderColor == Colors.Transparent)
                {
                    freetextAnnotation.BorderColor = AnnotationSettings.FreeText.BorderColor;
                }
                if (freetextAnnotation.BorderWidth == -1)
                {
                    freetextAnnotation.BorderWidth = AnnotationSettings.FreeText.BorderWidth;
                }
            }
        }

        /// <summary>
        /// Removes the <see cref="Annotation"/> from the PDF.
        /// </summary>
        /// <param name="annotation"> Specifies the <see langword="Annotation"/> </param>
        public void RemoveAnnotation(Annotation annotation)
        {
            if (annotation != null && AnnotationSettings.CanEdit(annotation))
            {
                RemoveAnnotationWithoutNotification(annotation);
                OnAnnotationRemoved(annotation);
                if (RemoveAllAnnotationsCommand is Command command)
                {
                    command.ChangeCanExecute();
                }
            }
        }

        private void RemoveErasedInkAnnotation(Annotation annotation)
        {
            RemoveAnnotationWithoutNotification(annotation);
            this.AnnotationRemoved?.Invoke(this, new AnnotationEventArgs(annotation));
        }

        private void RemoveAnnotationWithoutNotification(Annotation annotation)
        {
            if (annotation.IsSelected)
            {
                DeselectAnnotation(annotation);
            }
            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                this.DocumentView?.RemoveAnnotation(annotation);
            }
            else
            {
                this.SinglePageViewContainer?.RemoveAnnotation(annotation);
            }
        }

        private void RemoveFormWidgetWithoutNotification(Widget formWidget)
        {
            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                this.DocumentView?.RemoveFormWidget(formWidget);
            }
            else
            {
                this.SinglePageViewContainer?.RemoveFormWidget(formWidget);
            }
        }

        private void AddAnnotationWithoutNotification(Annotation annotation)
        {
            if (this.DocumentView == null)
            {
                this.BackupAnnotation(annotation);
            }
            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                this.DocumentView?.AddAnnotation(annotation);
            }
            else
            {
                this.SinglePageViewContainer?.AddAnnotation(annotation);
            }
        }

        /// <summary>
        /// Removes all the <see cref="Annotation"/>s from the PDF.
        /// </summary>
        public void RemoveAllAnnotations()
        {
            if (!this.AnnotationSettings.IsLocked)
            {
                var annotations = this.Annotations.Where(annot => this.AnnotationSettings.CanEdit(annot)).ToList();
                if (annotations.Count > 0)
                {
                    foreach (var annotation in annotations)
                    {
                        this.RemoveAnnotationWithoutNotification(annotation);
                        this.AnnotationRemoved?.Invoke(this, new AnnotationEventArgs(annotation));
                    }
                    CheckChangeTrackerReady();
                    var change = new AnnotationAddRemoveCommand(annotations, AddAnnotations, RemoveAnnotations);
                    changeTracker?.RegisterChange(change);
                }
            }
        }

        private void AddAnnotations(List<Annotation> annotations)
        {
            foreach (var annotation in annotations)
            {
                this.AddAnnotationWithoutNotification(annotation);
            }
            CheckChangeTrackerReady();
            var change = new AnnotationAddRemoveCommand(annotations, RemoveAnnotations, AddAnnotations);
            changeTracker?.RegisterChange(change);
            modificationMade = true;
            UpdateUndoRedoButtons();
        }

        private void RemoveAnnotations(List<Annotation> annotations)
        {
            if (!this.AnnotationSettings.IsLocked)
            {
                foreach (var annotation in annotations)
                {
                    this.RemoveAnnotation(annotation);
                }
                CheckChangeTrackerReady();
                var change = new AnnotationAddRemoveCommand(annotations, AddAnnotations, RemoveAnnotations);
                changeTracker?.RegisterChange(change);
            }
        }

        public void RemoveAllRedactionMarks()
        {
            var redactionMarks = new List<RedactionMark>(this.RedactionMarks);
            if (redactionMarks.Count > 0)
            {
                foreach (var redactionMark in redactionMarks)
                {
                    this.RemoveRedactionWithoutNotification(redactionMark);
                }
                CheckChangeTrackerReady();
                var change = new RedactionAddRemoveCommand(redactionMarks, AddRedactionMarks, RemoveRedactionMarks);
                changeTracker?.RegisterChange(change);
            }
        }

        private void AddRedactionMarks(List<RedactionMark> redactionMarks)
        {
            foreach (var redactionMark in redactionMarks)
            {
                this.AddRedactionWithoutNotification(redactionMark);
            }
            CheckChangeTrackerReady();
            var change = new RedactionAddRemoveCommand(redactionMarks, RemoveRedactionMarks, AddRedactionMarks);
            changeTracker?.RegisterChange(change);
            modificationMade = true;
            UpdateUndoRedoButtons();
        }

        private void RemoveRedactionMarks(List<RedactionMark> redactionMarks)
        {
            foreach (var redactionMark in redactionMarks)
            {
                this.RemoveRedactionWithoutNotification(redactionMark);       
            }
            CheckChangeTrackerReady();
            var change = new RedactionAddRemoveCommand(redactionMarks, AddRedactionMarks, RemoveRedactionMarks);
            changeTracker?.RegisterChange(change);
            modificationMade = true;
            UpdateUndoRedoButtons();
        }
        #endregion

        #region Internal Methods

        internal Annotation? SelectedAnnotation { get; private set; }

        /// <summary>
        /// Selects the annotation at the specified location.
        /// </summary>
        /// <param name="annotation">Specifies the annotation to select.</param>
        public void SelectAnnotation(Annotation annotation)
        {
            if (annotation != this.SelectedAnnotation)
            {
                if (this.SelectedAnnotation != null)
                {
                    this.DeselectAnnotation(this.SelectedAnnotation);
                }
                GoToPage(annotation.PageNumber);
                var pageTop = annotation.BoundingBox.Y * (m_documentManager != null ? m_documentManager.PageSizeMultiplier : AnnotationConstants.PageSizeMultiplier) - AnnotationConstants.SelectionBorderMargin;
                if (HorizontalOffset != null && VerticalOffset != null)
                    ScrollToOffset((double)HorizontalOffset, (double)VerticalOffset + pageTop);
                if (this.PageLayoutMode == PageLayoutMode.Continuous)
                {
                    this.DocumentView?.SelectAnnotation(annotation);
                }
                else
                {
                    this.SinglePageViewContainer?.SelectAnnotation(annotation);
                }
                this.SelectedAnnotation = annotation;
            }
        }

        /// <summary>
        /// Open or Close annotation edit toolbar based on annotation type
        /// </summary>
        /// <param name="selectedAnnotation">Selected annotation</param>
        /// <param name="isSelected">Indicates whether the annotation is selected or deselected</param>
        internal void OpenOrCloseAnnotationEditToolbar(Annotation? selectedAnnotation, bool isSelected)
        {
            if (selectedAnnotation is SquareAnnotation)
                RenderToolbarView(this.RectangleSecondaryAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is CircleAnnotation)
                RenderToolbarView(this.CircleSecondaryAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is LineAnnotation lineAnnotation)
            {
                if (lineAnnotation.LineEndingStyle == LineEndingStyle.None)
                    RenderToolbarView(this.LineSecondaryAnnotationToolbarViewDesktop, isSelected);
                else if (lineAnnotation.LineEndingStyle == LineEndingStyle.Open)
                    RenderToolbarView(this.ArrowSecondaryAnnotationToolbarViewDesktop, isSelected);
            }
            else if (selectedAnnotation is PolygonAnnotation)
                RenderToolbarView(this.PolygonSecondaryAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is PolylineAnnotation)
                RenderToolbarView(this.PolylineSecondaryAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is FreeTextAnnotation)
            {
                RenderToolbarView(this.FreeTextSecondaryAnnotationToolbarViewDesktop, isSelected);
                this.FreeTextSecondaryAnnotationToolbarViewDesktop?.ClearButtonHighlights();
            }
            else if (selectedAnnotation is InkAnnotation inkAnnotation && !inkAnnotation.IsSignature)
                RenderToolbarView(this.InkSecondaryAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is HighlightAnnotation)
                RenderToolbarView(this.HighlightAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is UnderlineAnnotation)
                RenderToolbarView(this.UnderlineAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is StrikeOutAnnotation)
                RenderToolbarView(this.StrikeOutAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is SquigglyAnnotation)
                RenderToolbarView(this.SquigglyAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation is StickyNoteAnnotation)
            {
                RenderToolbarView(this.StickyNoteSecondaryAnnotationToolbarViewDesktop, isSelected);
                this.StickyNoteSecondaryAnnotationToolbarViewDesktop?.ClearButtonHighlights();
            }
            else if (selectedAnnotation is StampAnnotation stampAnnotation && !stampAnnotation.IsSignature)
                RenderToolbarView(this.StampAnnotationToolbarViewDesktop, isSelected);
            else if (selectedAnnotation == null && previousToolbar != null)
            {
                if (this.AnnotationMode == AnnotationMode.None || this.AnnotationMode == AnnotationMode.Signature)
                {
                    if (this.IsCommentsPanelVisible == false)
                    {
                        previousToolbar.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Deselects the annotation.
        /// </summary>
        /// <param name="annotation">Annotation to be deselected.</param>
        public void DeselectAnnotation(Annotation annotation)
        {
            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                this.DocumentView?.DeselectAnnotation(annotation);
            }
            else
            {
                this.SinglePageViewContainer?.DeselectAnnotation(annotation);
            }
            this.CommentsPanel?.DeselectAnnotation(annotation);
            OpenOrCloseAnnotationEditToolbar(annotation, false);
            if (annotation == this.SelectedAnnotation)
            {
                this.SelectedAnnotation = null;
            }

        }
        private void OnSelectionChanged(object? sender, EventArgs e)
        {
            if (m_textInfoManager == null)
            {
                return;
            }

            var textSearchToolbar = SearchToolbarViewMobile;
            if (textSearchToolbar != null)
            {
                textSearchToolbar.HideSearchToolbar();
            }

            if (sender is TextInfoManager m_TextInfoManager)
            {
                TextSelectionChangedEventArgs args = new TextSelectionChangedEventArgs(m_TextInfoManager.SelectedText.ToString(), m_TextInfoManager.CurrentSelectionPageNumber);
                if (TextSelectionChanged != null)
                {
                    var selectedTextLineBound = m_TextInfoManager.SelectedTextLineBoundsInPixels;
                    if (selectedTextLineBound != null && selectedTextLineBound.Count > 0 && m_documentManager != null)
                    {
                        for (int i = 0; i < selectedTextLineBound.Count; i++)
                        {
                            Syncfusion.Drawing.RectangleF factoredRect = m_documentManager.GetFactoredRectangle(new Syncfusion.Drawing.RectangleF((float)selectedTextLineBound[i].X, (float)selectedTextLineBound[i].Y, (float)selectedTextLineBound[i].Width, (float)selectedTextLineBound[i].Height), (float)(1 / m_documentManager.PageSizeMultiplier));
                            args.SelectedTextLineBounds.Add(factoredRect);
                        }
                    }
                    TextSelectionChanged?.Invoke(this, args);
                }

                if (this.AnnotationMode == AnnotationMode.Highlight)
                {
                    AddTextMarkupAnnotation(TextMarkupAnnotationType.Highlight);
                    args.Handled = true;
                }
                else if (this.AnnotationMode == AnnotationMode.Underline)
                {
                    AddTextMarkupAnnotation(TextMarkupAnnotationType.Underline);
                    args.Handled = true;
                }
                else if (this.AnnotationMode == AnnotationMode.StrikeOut)
                {
                    AddTextMarkupAnnotation(TextMarkupAnnotationType.StrikeOut);
                    args.Handled = true;
                }
                else if (this.AnnotationMode == AnnotationMode.Squiggly)
                {
                    AddTextMarkupAnnotation(TextMarkupAnnotationType.Squiggly);
                    args.Handled = true;
                }
                if (this.PageLayoutMode.Equals(PageLayoutMode.Continuous))
                {
                    this.DocumentView?.SetFlowDirection(this.FlowDirection);
                    if (this.RedactionManager != null && this.RedactionManager.RedactionMode == RedactionMode.None)
                    {
                        // Set liquid glass to be enabled or not in DocumentView children and SinglePageContainerView children.
                        if (this.DocumentView != null && EnableLiquidGlassEffect)
                        {
                            this.DocumentView.IsLiquidGlassEffectEnabled = EnableLiquidGlassEffect;
                        }
                        this.DocumentView?.ShowContextMenu(args);
                    }
                }
                else
                {
                    this.SinglePageViewContainer?.SetFlowDirection(this.FlowDirection);
                    if (this.RedactionManager != null && this.RedactionManager.RedactionMode == RedactionMode.None)
                    {                   
                        // Set liquid glass to be enabled or not in DocumentView children and SinglePageContainerView children.
                        if (this.SinglePageViewContainer != null && EnableLiquidGlassEffect)
                        {
                            this.SinglePageViewContainer.isLiquidGlassEnabled = EnableLiquidGlassEffect;
                        }
                        this.SinglePageViewContainer?.ShowContextMenu(args);
                    }
                }
            }
        }
    
        #region Navigation

        public void GoToFirstPage()
        {
            int pageLeft = this.PageNumber;
            GoToPage(1);
            if (this.PageLayoutMode == PageLayoutMode.Single && this.SinglePageViewContainer != null && !this.PersistZoomOnPageChange && pageLeft != this.PageNumber)
            {
                this.SinglePageViewContainer.ResetZoomState(pageLeft);
            }
        }

        public void GoToLastPage()
        {
            int pageLeft = this.PageNumber;
            GoToPage(this.PageCount);
            if (this.PageLayoutMode == PageLayoutMode.Single && this.SinglePageViewContainer != null && !this.PersistZoomOnPageChange && pageLeft != this.PageNumber)
            {
                this.SinglePageViewContainer.ResetZoomState(pageLeft);
            }
        }

        public void GoToPreviousPage()
        {
            preserveZoom = ZoomFactor;
            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                GoToPage(this.PageNumber - 1);
            }
            else if (this.PageLayoutMode == PageLayoutMode.Single)
            {
                int pageArrivedAt = this.PageNumber - 1;
            GoToPreviousPageInSinglePageViewMode();

                DispatcherUtils.Dispatch(this, () =>
                {
                    var scrollView = GetCurrentSinglePageView(pageArrivedAt);

                    if (ZoomMode == ZoomMode.Default)
                        scrollView?.ZoomTo(preserveZoom, new Microsoft.Maui.Graphics.Point());

                });
            }
        }

        public void GoToNextPage()
        {
            preserveZoom = ZoomFactor;

            if (this.PageLayoutMode == PageLayoutMode.Continuous)
            {
                GoToPage(this.PageNumber + 1);
            }
            else if (this.PageLayoutMode == PageLayoutMode.Single)
            {
                int pageArrivedAt = this.PageNumber + 1;
                GoToNextPageInSinglePageViewMode();

                DispatcherUtils.Dispatch(this, () =>
                {
                    var scrollView = GetCurrentSinglePageView(pageArrivedAt);

                    if (ZoomMode == ZoomMode.Default)
                        scrollView?.ZoomTo(preserveZoom, new Microsoft.Maui.Graphics.Point());
                });
            }
        }

        private async void GoToNextPageInSinglePageViewMode()
        {
            if (this.SinglePageViewContainer != null)
            {
                await this.SinglePageViewContainer.GoToNextPage((float)this.SinglePageViewContainer.TranslationX);
            }
        }  

        private async void GoToPreviousPageInSinglePageViewMode()
        {
            if(this.SinglePageViewContainer!=null)
            {
                await this.SinglePageViewContainer.GoToPreviousPage((float)this.SinglePageViewContainer.TranslationX);
            }
        }

        public void GoToBookmark(Bookmark customBookmark)
        {
            GoToPage(customBookmark.PageNumber);
        }
        /// <summary>
        /// Prints the PDF Document.
        /// </summary>
        public void PrintDocument()
        {
            var stream = new MemoryStream();
            annotationsLoader?.SaveDocumentForPrinting(stream);
            if (stream.Length == 0)
            {
                stream.Dispose();
                return;
            }

            printService ??= new PrintService();

            SetPrintButtonEnabled(false);
            printService.Print(stream, this.Window.Handler!, this.PageCount, this.PrintSettings.PrintQuality, OnPrintCompleted);
        }

        /// <summary>
        /// Enables or disables the print button.
        /// </summary>
        /// <param name="isEnabled">True to enable the print button; false to disable it.</param>
        private void SetPrintButtonEnabled(bool isEnabled)
        {
            this.TopToolbarDesktop?.EnableOrDisablePrintButton(isEnabled);

            if (MoreOptionToolbarViewMobile is MoreOptionToolbarView mobileToolbar)
            {
                mobileToolbar.EnableOrDisablePrintButton(isEnabled);
            }
        }
        #endregion
        #endregion
    }
}
