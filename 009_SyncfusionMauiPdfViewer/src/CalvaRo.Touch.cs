/*
 * Drives the ink eraser of the PDF viewer from pointer input. ITouchListener.OnTouch keeps a
 * square eraser indicator centred under the pointer. On press it stores a snapshot of each ink
 * annotation on the touched page in BackUpAnnotations, then erases points from non-signature ink
 * there, and keeps erasing on each move while pressed. M_panZoomListener_OnTouch, on release in
 * InkEraser mode, pairs the page's ink annotations with those snapshots. It removes annotations
 * left with no points, raises AnnotationEdited for other changed ones, registers one
 * InkErasedCommand with the change tracker and clears the snapshots. The two handlers share
 * eraserPressed, BackUpAnnotations and LastTouchPoint, so a press is expected to come before its
 * release.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.PdfViewer.Internal;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Themes;
using System.Runtime.CompilerServices;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The PDF Viewer is a viewer that allows users to view and interact with PDF documents in .NET MAUI applications. CalvaRo is advantageous in reading a PDF document with search, zoom, undo redo, and navigation functionalities.
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// <pdfViewer:CalvaRo x:Name="pdfViewer">
    /// </pdfViewer:CalvaRo> 
    /// ]]>
    /// </example>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        /// <summary>
        /// Handles raw pointer events for the eraser. The first switch deals with non-pen input in
        /// stylus-only mode, and the second does the erasing for all other input.
        /// </summary>
        void ITouchListener.OnTouch(Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {
            // Cleared for non-pen input in stylus-only mode, which stops the second switch from
            // erasing while still letting the indicator follow the pointer.
            bool enableLongPressTouch = true;
            Microsoft.Maui.Graphics.Point toolbarClientPoint = Microsoft.Maui.Graphics.Point.Zero;
            if (ToolbarGridView != null)
            {
            
                // Moves the touch point below the first two toolbar rows, giving the point used
                // for hit-testing and for placing the indicator; for example, a touch at Y 200
                // with rows of 56 and 44 gives Y 100.
                toolbarClientPoint = new Microsoft.Maui.Graphics.Point(e.TouchPoint.X, (e.TouchPoint.Y) - ToolbarGridView.RowDefinitions[0].Height.Value- ToolbarGridView.RowDefinitions[1].Height.Value);
            }
            // In stylus-only mode, finger or mouse input only moves the indicator and ends any
            // press, so it never removes ink.
            if (this.AnnotationSettings.Ink.TouchScreenInputMode == TouchScreenInputMode.Stylus && e.PointerDeviceType != PointerDeviceType.Pen)
            {
                enableLongPressTouch = false;
                switch (e.Action)
                {
                    case PointerActions.Moved:
                        if(this.eraserPointer != null)
                        {
                            // Hides the indicator while the point lies within a quarter of its own
                            // height of the content top, or above it; with a height of 20 it is
                            // hidden when Y is below 5.
                            if (toolbarClientPoint.Y < eraserPointer.Bounds.Height / 4)
                            {
                                this.eraserPointer.IsVisible = false;
                            }
                            else
                            {
                                this.eraserPointer.IsVisible = true;
                            }

                            // Centres a square whose side is the eraser thickness on the point; a
                            // thickness of 20 at (100, 100) gives bounds (90, 90, 20, 20).
                            AbsoluteLayout.SetLayoutBounds(this.eraserPointer, new RectF(
                                    (float)(toolbarClientPoint.X - this.AnnotationSettings.InkEraser.Thickness / 2),
                                    (float)(toolbarClientPoint.Y - this.AnnotationSettings.InkEraser.Thickness / 2),
                                    this.AnnotationSettings.InkEraser.Thickness,
                                    this.AnnotationSettings.InkEraser.Thickness));

                            // A non-pen move ends any pen press, so later pen moves do not erase
                            // until a new press sets the flag again.
                            eraserPressed = false;
                        }
                        break;
                    case PointerActions.Released:
                        eraserPressed = false;
                        break;
                }
            }
            // The erasing path, taken for pen input, or for any input when stylus-only mode is
            // off.
            if (this.eraserPointer != null && enableLongPressTouch)
            {
                switch (e.Action)
                {
                    case PointerActions.Pressed:
                        // Lets the following Moved events erase; it is cleared on release or by
                        // non-pen input in stylus-only mode.
                        eraserPressed = true;
                        if (this.eraserPointer != null)
                        {
                            if (this.ScrollView != null)
                            {
                                // Stays set for the whole press; M_panZoomListener_OnTouch sets it
                                // back to false on release.
                                this.ScrollView.IsScrolling = true;
                            }

                            if (m_viewportManager != null)
                            {
                                int pageNumber = ConversionUtil.GetPageNumberFromClientPoint(toolbarClientPoint, m_viewportManager, PageLayoutMode);

                                // Snapshots are taken in the order of the Annotations filter, and
                                // the release handler pairs them with annotations by index using
                                // the same filter. It compares PointsCollection with !=, which for
                                // lists is a reference comparison.
                                foreach (var annotation in Annotations.Where(x => x is InkAnnotation && x!.PageNumber == pageNumber).ToList())
                                {
                                    InkAnnotation backUpInkAnnotation = new InkAnnotation((annotation as InkAnnotation)!.PointsCollection, pageNumber);
                                    this.BackUpAnnotations!.Add(backUpInkAnnotation);
                                }

                                // Stays at Zero if any view or manager is missing, so erasing then
                                // tests against the page origin.
                                PointF pagePoint = PointF.Zero;
                                if (ScrollView != null && DocumentView != null && m_viewportManager != null && m_documentManager != null)
                                {
                                    pagePoint = ConversionUtil.ConvertClientPointToPagePoint(toolbarClientPoint, pageNumber, ScrollView.ContentSize, DocumentView.Height, m_viewportManager, m_documentManager.PageSizeMultiplier, PageLayoutMode);
                                }
                                // In single-page mode the point is converted against the current
                                // page's own scroll view and content height, using PageNumber
                                // rather than the page found from the client point.
                                if (this.PageLayoutMode == PageLayoutMode.Single)
                                {
                                    var singlePageScrollView = GetCurrentSinglePageView(PageNumber);
                                    if (singlePageScrollView != null && singlePageScrollView.Content != null && m_viewportManager != null && m_documentManager != null)
                                    {
                                        pagePoint = ConversionUtil.ConvertClientPointToPagePoint(toolbarClientPoint, PageNumber, singlePageScrollView.ContentSize, singlePageScrollView.Content.Height, m_viewportManager, m_documentManager.PageSizeMultiplier, PageLayoutMode);
                                    }
                                }
                                var annotations = Annotations.Where(x => x is InkAnnotation && x!.PageNumber == pageNumber).ToList();

                                if (annotations.Count > 0)
                                {

                                    foreach (var annotation in annotations)
                                    {
                                        // Signature ink is never erased.
                                        if (annotation is InkAnnotation inkAnnotation && !inkAnnotation.IsSignature)
                                        {
                                            // Continuous layout erases through DocumentView, and
                                            // every other mode goes through
                                            // SinglePageViewContainer.
                                            if (this.PageLayoutMode == PageLayoutMode.Continuous)
                                            {
                                                DocumentView?.EraseInkPoints(annotation, pagePoint, eraserPointer.Thickness);
                                            }
                                            else
                                            {
                                                SinglePageViewContainer?.EraseInkPoints(annotation, pagePoint, eraserPointer.Thickness);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        break;

                    case PointerActions.Moved:
                        {
                            // Same show or hide rule and centring as the stylus-only branch, so
                            // the indicator tracks every move even when nothing is pressed.
                            if (toolbarClientPoint.Y < eraserPointer.Bounds.Height / 4)
                            {
                                this.eraserPointer.IsVisible = false;
                            }
                            else
                            {
                                this.eraserPointer.IsVisible = true;
                            }
                            AbsoluteLayout.SetLayoutBounds(this.eraserPointer, new RectF(
                                (float)(toolbarClientPoint.X - this.AnnotationSettings.InkEraser.Thickness / 2),
                                (float)(toolbarClientPoint.Y - this.AnnotationSettings.InkEraser.Thickness / 2),
                                this.AnnotationSettings.InkEraser.Thickness,
                                this.AnnotationSettings.InkEraser.Thickness));
                            
                            // Erasing happens only between a press and its release, and only when
                            // all views and managers exist.
                            if (eraserPressed && DocumentView != null && this.ScrollView != null && m_viewportManager != null && m_documentManager != null)
                            {
                                int pageNumber = ConversionUtil.GetPageNumberFromClientPoint(toolbarClientPoint, m_viewportManager, PageLayoutMode);
                                // First converts against the whole document view, which suits
                                // continuous layout.
                                PointF pagePoint = ConversionUtil.ConvertClientPointToPagePoint(toolbarClientPoint, pageNumber, this.ScrollView.ContentSize, DocumentView.Height, m_viewportManager, m_documentManager.PageSizeMultiplier, PageLayoutMode);
                                
                                if (this.PageLayoutMode == PageLayoutMode.Single)
                                {
                                    // Single-page mode always erases on the page being shown,
                                    // whatever page the client point maps to.
                                    pageNumber = PageNumber;
                                    var singlePageScrollView = GetCurrentSinglePageView(PageNumber);
                                    if (singlePageScrollView != null && singlePageScrollView.Content != null && m_viewportManager != null)
                                    {
                                        pagePoint = ConversionUtil.ConvertClientPointToPagePoint(toolbarClientPoint, pageNumber, singlePageScrollView.ContentSize, singlePageScrollView.Content.Height, m_viewportManager, m_documentManager.PageSizeMultiplier, PageLayoutMode);
                                    }
                                }
                                var annotations = Annotations.Where(x => x is InkAnnotation && x!.PageNumber == pageNumber).ToList();

                                if (annotations.Count > 0)
                                {
                                    foreach (var annotation in annotations)
                                    {
                                        if (annotation is InkAnnotation inkAnnotation && !inkAnnotation.IsSignature)
                                        {
                                            if (this.PageLayoutMode == PageLayoutMode.Continuous)
                                            {
                                                DocumentView?.EraseInkPoints(annotation, pagePoint, eraserPointer.Thickness);
                                            }
                                            else
                                            {
                                                SinglePageViewContainer?.EraseInkPoints(annotation, pagePoint, eraserPointer.Thickness);
                                            }

                                            // Recorded only when a non-signature ink annotation
                                            // was tried. The release handler uses it to decide
                                            // which page to check when no snapshot was taken.
                                            LastTouchPoint = toolbarClientPoint;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case PointerActions.Released:
                        eraserPressed = false;
                        break;
                }
            }
        }
        /// <summary>
        /// Ends an erase stroke. It works out which ink annotations changed since the press,
        /// updates or removes them, and records one undoable change.
        /// </summary>
        private void M_panZoomListener_OnTouch(object? sender, Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {
            bool enableLongPressTouch = true;

            // Non-pen input in stylus-only mode ends any press and skips the release work, so
            // snapshots from the press stay in place until a pen release clears them.
            if (this.AnnotationSettings.Ink.TouchScreenInputMode == TouchScreenInputMode.Stylus && e.PointerDeviceType != PointerDeviceType.Pen)
            {
                enableLongPressTouch = false;
                eraserPressed = false;
            }

            // Only runs in ink eraser mode, and only acts on Released when m_viewportManager
            // exists.
            if (this.AnnotationMode == AnnotationMode.InkEraser && enableLongPressTouch)
            {
                if (e.Action == PointerActions.Released && m_viewportManager != null)
                {
                    eraserPressed = false;
                    if (this.ScrollView != null)
                    {
                        this.ScrollView.IsScrolling = false;
                    }

                    // The page comes from the snapshots taken on press, or from the last point where
                    // erasing was attempted when there are none, not from the release point.
                    int pageNumber = BackUpAnnotations != null && BackUpAnnotations.Count > 0 ? BackUpAnnotations[0].PageNumber : ConversionUtil.GetPageNumberFromClientPoint(LastTouchPoint, m_viewportManager, PageLayoutMode);

                    // Uses the same filter and order as the press snapshot, so index i of this
                    // list matches index i of BackUpAnnotations.
                    var annotations = Annotations.Where(x => x is InkAnnotation && x!.PageNumber == pageNumber).ToList();
                    // Counts every annotation, changed or not, so pairs stay aligned; if there are
                    // 3 annotations but only 2 snapshots, the third is not checked.
                    int i = 0;
                    List<InkAnnotation> erasedAnnotations = new List<InkAnnotation>();
                    List<List<List<float>>>? backUpPoints = new List<List<List<float>>>();
                    List<List<List<float>>>? erasedPoints = new List<List<List<float>>>();
                    foreach (InkAnnotation annotation in annotations)
                    {
                        // An annotation counts as erased when its PointsCollection is no longer
                        // the same reference as in its snapshot; with no snapshots nothing counts.
                        if (BackUpAnnotations != null && BackUpAnnotations.Count > 0 && i < BackUpAnnotations.Count && annotation.PointsCollection != BackUpAnnotations[i].PointsCollection)
                        {
                            erasedAnnotations.Add(annotation);
                            // Points before and after erasing are kept in matching order with
                            // erasedAnnotations, giving the command what it needs to restore
                            // either state.
                            backUpPoints.Add(BackUpAnnotations[i].PointsCollection);
                            erasedPoints.Add(annotation.PointsCollection);
                            // An annotation erased down to zero points is removed; a partly erased
                            // one is kept and reported through AnnotationEdited.
                            if (annotation.PointsCollection.Count == 0)
                            {
                                RemoveErasedInkAnnotation(annotation);
                            }
                            else
                            {
                                AnnotationEventArgs annotationEventArgs = new AnnotationEventArgs(annotation);
                                this.AnnotationEdited?.Invoke(this, annotationEventArgs);
                            }
                        }
                        i++;
                    }

                    // All annotations changed in one stroke go into a single command, so one undo
                    // covers the whole stroke.
                    if (erasedAnnotations.Count > 0)
                    {
                        // Called before registering, because changeTracker is used through a
                        // null-conditional call.
                        CheckChangeTrackerReady();
                        InkErasedCommand erasedCommand = new InkErasedCommand(erasedAnnotations, backUpPoints, erasedPoints, AddEraseredInkAnnotion, RemoveErasedInkAnnotation);
                        changeTracker?.RegisterChange(erasedCommand);
                    }
                    // Cleared whether or not anything was erased, so the next press starts with
                    // fresh snapshots.
                    this.BackUpAnnotations?.Clear();
                }
            }
        }
    }
}
