#nullable disable
  
namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using Microsoft.Maui;    
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Shapes;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Graphics.Platform;  
    using Syncfusion.Maui.Buttons;
    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Core.Annotations;
    using Syncfusion.Maui.Core.Internals;
    using Syncfusion.Maui.Sliders;
    using Syncfusion.Maui.Toolbar;
    using Syncfusion.Maui.Themes;
    #if __ANDROID__ || __IOS__ || __MACCATALYST__
    using Syncfusion.Maui.PdfToImageConverter;
    using Syncfusion.Maui.SignaturePad;
    #endif
    using Syncfusion.Pdf;
    using Syncfusion.Pdf.Annotations;
    using Syncfusion.Pdf.Graphics;
    using Syncfusion.Pdf.Interactive;
    using Syncfusion.Pdf.Parsing;
    using Syncfusion.Pdf.Security;
    using PdfLoadedDocument = Syncfusion.Pdf.Parsing.PdfLoadedDocument;
    using Pen = Syncfusion.Maui.Core.Pen;
    using BaseOrientation = Syncfusion.Maui.Core.BaseOrientation;
    using RectangleSelectionView = Syncfusion.Maui.Core.Annotations.RectangleSelectionView;
    using PdfDocument = Syncfusion.Pdf.PdfDocument;
    using PdfPageRotateAngle = Syncfusion.Pdf.PdfPageRotateAngle;
    using PdfBrush = Syncfusion.Pdf.Graphics.PdfBrush;
    using PdfColor = Syncfusion.Pdf.Graphics.PdfColor;
    using PdfFont = Syncfusion.Pdf.Graphics.PdfFont;
    
    public sealed partial class CalvaRo : SfView, ITouchListener
    { 
        private void UnLoadAndReloadScrollView()
        {
            DocumentView?.Unload();
           
            var documentSize = new Size();
            if (m_documentManager != null)
            {
                documentSize = m_documentManager.GetDocumentSize();
            }
            
            DispatcherUtils.Dispatch(this, () =>
            {
                DocumentView?.SizeTo(documentSize.Width, documentSize.Height);
                ScrollView?.UpdateContentSize(documentSize.Width, documentSize.Height);
                UpdateExtentDimensions();
            });
        }

        /// <summary>
        /// To render the current page
        /// </summary>
        private void RenderCurrentPage()
        {
            if (m_viewportManager != null) {
                if (this.PageNumber == 0) {
                    GoToPage(this.PageNumber + 1);
                }
                else {
                    this.GoToPage(this.PageNumber);
                }
                if (ScrollView != null)
                {
                    ScrollView.ScrollChanged += ScrollView.OnScrollChanged;
                }
            }
        }

        /// <summary>
        /// This method is used to preserve searced text in continous mode on rectangle layout change
        /// </summary>
        private void PreserveSearchedTextInContinousLayout()
        {
            if (m_textSearchManager != null)
            {
                DocumentView?.AssignTextSearchManager(m_textSearchManager);

                if (m_textSearchManager.SearchResults != null)
                {
                    DocumentView?.InvokeMatchingTextChanged();
                    for (int i = 0; i < DocumentView?.Children.Count; i++)
                    {
                        if (DocumentView.Children[i] is PdfPageView child)
                        {
                            child.InvokeContentRendered();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To trigger events
        /// </summary>
        private void TriggerEvents()
        {
            if (SinglePageViewContainer != null)
            {
                for (int i = 0; i < this.SinglePageViewContainer.Pages.Length; i++)
                {
                    var scrollView = this.SinglePageViewContainer.Pages[i];
                    if (scrollView != null && scrollView.PresentedContent != null)
                    {
                        scrollView.PresentedContent.Tapped += OnScrollViewTapped;
                    }
                }
            }
        }

        private void SwitchToSinglePageViewMode()
        {
            if (OverscanCount > 1)
            {
                m_documentManager?.PdfPageCacheManager?.CancelQueueProcess();
            }
            
            if (m_isControlLoaded && ScrollView != null && DocumentView != null && SinglePageViewContainer == null)
            {
                m_textInfoManager?.ClearSelectionInfo();
                DocumentView.RemoveTextSelection();
                AddSinglePageViewContainer();
                TriggerEvents();
                InitiateSinglePage();
                RequestPagesAndRenderContent();
                if (m_viewportManager != null)
                {
                    m_viewportManager.UpdateZoomData(1);
                }
            }
            else if (SinglePageViewContainer != null && m_viewportManager != null)
            {
                m_viewportManager.IsSinglePageView = true;
                AddSinglePageViewContainer();
                RequestPagesAndRenderContent();
                m_viewportManager.UpdateZoomData(1);
            }
            else
            {
                this.m_pageLayoutModeRequest = PageLayoutMode.Single;
            }
            
            DocumentView?.UnwireSelectionAndTextSearchEvents();
            SinglePageViewContainer?.WireSelectionEvents();
            PreserveSearchedTextInSinglePageLayout();
        }

        private void RequestPagesAndRenderContent()
        {
            if (m_viewportManager != null)
            {
                if (ScrollView != null)
                {
                    m_viewportManager.UpdateScrollData(0, 0, ScrollView.ViewportWidth, ScrollView.ViewportHeight, false, false);
                }
                else
                {
                    m_viewportManager.SetScrollDataForSinglePageView(0, 0);
                }
                SinglePageViewContainer?.Intialize(m_viewportManager.CurrentPageNumber, false);
            }
        }

        /// <summary>
        /// This method is used to preserve searched text in single page layout.
        /// </summary>
        private void PreserveSearchedTextInSinglePageLayout()
        {
            if (m_textSearchManager != null)
            {
                SinglePageViewContainer?.AssignTextSearchManager(m_textSearchManager);

                if (m_textSearchManager.SearchResults != null)
                {
                    SinglePageViewContainer?.InvokeMatchingTextChanged();
                    for (int i = 0; i < SinglePageViewContainer?.Pages.Length; i++)
                    {
                        SinglePageScrollView scrollView = SinglePageViewContainer.Pages[i];
                        PdfPageView child = scrollView?.Content as PdfPageView;
                        child?.InvokeContentRendered();
                    }
                }
            }
        }

        private void AddSinglePageViewContainer()
        {
            if (ScrollView != null)
            {
                ScrollView.ScrollChanged -= ScrollView.OnScrollChanged;
                ScrollViewGridDesktop?.Children?.Remove(ScrollView);
                if (SinglePageViewContainer == null)
                {
                    SinglePageViewContainer = new SinglePageViewContainer(ScrollView.Width, ScrollView.Height, MinZoomFactor, MaxZoomFactor, this);
                    ScrollViewGridDesktop?.Children?.Add(SinglePageViewContainer);
                }
                else
                {
                    ScrollViewGridDesktop?.Children?.Add(SinglePageViewContainer);
                }
                WirePanZoomListernerOnTouch();

                ApplyDoubleTapZoomToSinglePages();
            }
        }

        private void ApplyDoubleTapZoomToSinglePages()
        {
            if (m_allowDoubleTapZoomRequest != null)
            {
                if (SinglePageViewContainer?.Pages != null)
                {
                    for (int i = 0; i < this.SinglePageViewContainer.Pages.Length; i++)
                    {
                        var scrollView = this.SinglePageViewContainer.Pages[i];
                        if (scrollView != null && scrollView.m_panZoomListener != null)
                        {
                            scrollView.m_panZoomListener.AllowDoubleTapZoom = m_allowDoubleTapZoomRequest.Value;
                        }
                    }
                    m_allowDoubleTapZoomRequest = null;
                }
            }
        }

        private void WirePanZoomListernerOnTouch()
        {
            if (SinglePageViewContainer != null)
            {
                foreach (SinglePageScrollView singlePageView in this.SinglePageViewContainer.Pages)
                {
                    if (singlePageView.m_panZoomListener != null)
                    {
                        singlePageView.m_panZoomListener.OnTouch += M_panZoomListener_OnTouch;
                    }
                }
            }
        }

        private void InitiateSinglePage()
        {
            if (SinglePageViewContainer != null && DocumentView != null)
            {
                this.SinglePageViewContainer.AssignViewportManager(m_viewportManager);
                this.SinglePageViewContainer.AssignDocumentManager(m_documentManager);
                this.SinglePageViewContainer.AssignRedactionManager(this.RedactionManager);
                this.SinglePageViewContainer?.AssignTextInfoManager(m_textInfoManager);
                this.SinglePageViewContainer?.Activate();
            }
        }
        
        private void MessageDialog_CloseRequested(object sender, EventArgs e)
        {
            CloseDialog(messageDialog);
        }

        private void PageNavigationErrorMessageDialog_CloseRequested(object sender, EventArgs e)
        {
            CloseDialog(pageNavigationErrorMessage);
        }

        /// <summary>
        /// Creates the scroll view to interact with the PDF document within the PdfViewer control.
        /// </summary>
        /// <returns>A new SfInteractiveScrollViewExt instance configured for touch-based scrolling and zooming.</returns>
        private SfInteractiveScrollViewExt CreateScrollView()
        {
            SfInteractiveScrollViewExt scrollView = new SfInteractiveScrollViewExt
            {
                MinZoomFactor = MinZoomFactor,
                MaxZoomFactor = MaxZoomFactor
            };
            var verticalOffsetBinding = BindingHelper.CreateBinding<SfInteractiveScrollViewExt, double>(
              "ScrollY",
              (view) => view.ScrollY,
              null,
              BindingMode.Default,
              null,
              null,
              scrollView
              );
            SetBinding(VerticalOffsetProperty, verticalOffsetBinding);

            var horizontalOffsetBinding = BindingHelper.CreateBinding<SfInteractiveScrollViewExt, double>(
                "ScrollX",
                (view) => view.ScrollX,
                null,
                BindingMode.Default,
                null,
                null,
                scrollView
                );
            SetBinding(HorizontalOffsetProperty, horizontalOffsetBinding);
            var backgroundColorBinding = BindingHelper.CreateBinding<CalvaRo, Color>(
                "BackgroundColor",
                (viewer) => viewer.BackgroundColor,
                null,
                BindingMode.Default,
                null,
                null,
                this
                );
            scrollView.SetBinding(Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, backgroundColorBinding);
            // Set the layout parameters for the scroll view.
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rect(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            return scrollView;
        }

        /// <summary>
        /// OnAnnotationModeChanged event
        /// </summary>
        /// <param name="annotationMode">AnnotationMode</param>
        internal void OnAnnotationModeChanged(AnnotationMode annotationMode)
        {
            CloseOverlayToolbar(false);

            if (annotationMode == AnnotationMode.None)
            {
                if (SecondaryToolbarGridViewDesktop != null && AnnotationsToolbarViewDesktop != null && AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                {
                    SecondaryToolbarGridViewDesktop.IsVisible = true;
                    AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                }
                if (CustomStampListView != null)
                {
                    CustomStampListView.CustomStamp = false;
                }
                CloseOverlayToolbar(false);
                if (AnnotationsToolbarViewDesktop != null && AnnotationsToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < AnnotationsToolbarViewDesktop.Items.Count; i++)
                    {
                        ToolbarItem item = AnnotationsToolbarViewDesktop.Items[i];
                        if (item != null && item.View != null)
                        {
                            item.View.Background = Colors.Transparent;
                        }
                    }
                }
            }
            if (annotationMode == AnnotationMode.Square)
            {
                RenderToolbarView(RectangleSecondaryAnnotationToolbarViewDesktop, true);
                if (RectangleSecondaryAnnotationToolbarViewDesktop != null && RectangleSecondaryAnnotationToolbarViewDesktop.RectangleButton != null && RectangleSecondaryAnnotationToolbarViewDesktop.RectangleButton.IsEnabled)
                {
                    RectangleSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    RectangleSecondaryAnnotationToolbarViewDesktop.RectangleButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Circle)
            {
                RenderToolbarView(CircleSecondaryAnnotationToolbarViewDesktop, true);
                if (CircleSecondaryAnnotationToolbarViewDesktop != null && CircleSecondaryAnnotationToolbarViewDesktop.CircleButton != null && CircleSecondaryAnnotationToolbarViewDesktop.CircleButton.IsEnabled)
                {
                    CircleSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    CircleSecondaryAnnotationToolbarViewDesktop.CircleButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Line)
            {
                RenderToolbarView(LineSecondaryAnnotationToolbarViewDesktop, true);
                if (LineSecondaryAnnotationToolbarViewDesktop != null && LineSecondaryAnnotationToolbarViewDesktop.LineButton != null && LineSecondaryAnnotationToolbarViewDesktop.LineButton.IsEnabled)
                {
                    LineSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    LineSecondaryAnnotationToolbarViewDesktop.LineButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Arrow)
            {
                RenderToolbarView(ArrowSecondaryAnnotationToolbarViewDesktop, true);
                if (ArrowSecondaryAnnotationToolbarViewDesktop != null && ArrowSecondaryAnnotationToolbarViewDesktop.ArrowButton != null && ArrowSecondaryAnnotationToolbarViewDesktop.ArrowButton.IsEnabled)
                {
                    ArrowSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    ArrowSecondaryAnnotationToolbarViewDesktop.ArrowButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Ink)
            {
                RenderToolbarView(InkSecondaryAnnotationToolbarViewDesktop, true);
                if (InkSecondaryAnnotationToolbarViewDesktop != null && InkSecondaryAnnotationToolbarViewDesktop.InkButton != null && InkSecondaryAnnotationToolbarViewDesktop.InkButton.IsEnabled)
                {
                    InkSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    InkSecondaryAnnotationToolbarViewDesktop.InkButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.InkEraser)
            {
                RenderToolbarView(EraserSecondaryAnnotationToolbarViewDesktop, true);
                if (EraserSecondaryAnnotationToolbarViewDesktop != null && EraserSecondaryAnnotationToolbarViewDesktop.EraserButton != null && EraserSecondaryAnnotationToolbarViewDesktop.EraserButton.IsEnabled)
                {
                    EraserSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    EraserSecondaryAnnotationToolbarViewDesktop.EraserButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Highlight)
            {
                RenderToolbarView(HighlightAnnotationToolbarViewDesktop, true);
                if (HighlightAnnotationToolbarViewDesktop != null && HighlightAnnotationToolbarViewDesktop.HighlightButton != null && HighlightAnnotationToolbarViewDesktop.HighlightButton.IsEnabled)
                {
                    HighlightAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    HighlightAnnotationToolbarViewDesktop.HighlightButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Underline)
            {
                RenderToolbarView(UnderlineAnnotationToolbarViewDesktop, true);
                if (UnderlineAnnotationToolbarViewDesktop != null && UnderlineAnnotationToolbarViewDesktop.UnderlineButton != null && UnderlineAnnotationToolbarViewDesktop.UnderlineButton.IsEnabled)
                {
                    UnderlineAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    UnderlineAnnotationToolbarViewDesktop.UnderlineButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.StrikeOut)
            {
                RenderToolbarView(StrikeOutAnnotationToolbarViewDesktop, true);
                if (StrikeOutAnnotationToolbarViewDesktop != null && StrikeOutAnnotationToolbarViewDesktop.StrikeoutButton != null && StrikeOutAnnotationToolbarViewDesktop.StrikeoutButton.IsEnabled)
                {
                    StrikeOutAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    StrikeOutAnnotationToolbarViewDesktop.StrikeoutButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Squiggly)
            {
                RenderToolbarView(SquigglyAnnotationToolbarViewDesktop, true);
                if (SquigglyAnnotationToolbarViewDesktop != null && SquigglyAnnotationToolbarViewDesktop.SquigglyButton != null && SquigglyAnnotationToolbarViewDesktop.SquigglyButton.IsEnabled)
                {
                    SquigglyAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    SquigglyAnnotationToolbarViewDesktop.SquigglyButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Polyline)
            {
                RenderToolbarView(PolylineSecondaryAnnotationToolbarViewDesktop, true);
                if (PolylineSecondaryAnnotationToolbarViewDesktop != null && PolylineSecondaryAnnotationToolbarViewDesktop.PolylineButton != null && PolylineSecondaryAnnotationToolbarViewDesktop.PolylineButton.IsEnabled)
                {
                    PolylineSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    PolylineSecondaryAnnotationToolbarViewDesktop.PolylineButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Polygon)
            {
                RenderToolbarView(PolygonSecondaryAnnotationToolbarViewDesktop, true);
                if (PolygonSecondaryAnnotationToolbarViewDesktop != null && PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton != null && PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton.IsEnabled && PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton != null && AnnotationSettings.Polygon.BorderStyle == BorderStyle.Solid)
                {
                    PolygonSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton.IsVisible = true;
                    PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton.IsVisible = false;
                    PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton.Background = DesktopToolbarIconIsPressedColor;
                }
                if (PolygonSecondaryAnnotationToolbarViewDesktop != null && PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton != null && PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton.IsEnabled && PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton != null && AnnotationSettings.Polygon.BorderStyle == BorderStyle.Cloudy)
                {
                    PolygonSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton.IsVisible = true;
                    PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton.IsVisible = false;
                    PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.FreeText)
            {
                RenderToolbarView(FreeTextSecondaryAnnotationToolbarViewDesktop, true);
                if (FreeTextSecondaryAnnotationToolbarViewDesktop != null && FreeTextSecondaryAnnotationToolbarViewDesktop.FreeTextButton != null && FreeTextSecondaryAnnotationToolbarViewDesktop.FreeTextButton.IsEnabled)
                {
                    FreeTextSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    FreeTextSecondaryAnnotationToolbarViewDesktop.FreeTextButton.Background = DesktopToolbarIconIsPressedColor;
                }
                ShowToast(CalvaRoResources.GetLocalizedString("AddFreeTextToastMessage"), LayoutOptions.Center);
            }
            if (annotationMode == AnnotationMode.StickyNote)
            {
                RenderToolbarView(StickyNoteSecondaryAnnotationToolbarViewDesktop, true);
                if (StickyNoteSecondaryAnnotationToolbarViewDesktop != null && StickyNoteSecondaryAnnotationToolbarViewDesktop.StickyNoteButton != null && StickyNoteSecondaryAnnotationToolbarViewDesktop.StickyNoteButton.IsEnabled)
                {
                    StickyNoteSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    StickyNoteSecondaryAnnotationToolbarViewDesktop.StickyNoteButton.Background = DesktopToolbarIconIsPressedColor;
                }
            }
            if (annotationMode == AnnotationMode.Stamp)
            {
                if (StampAnnotationToolbarViewDesktop == null)
                {
                    StampAnnotationToolbarViewDesktop = new StampAnnotationToolbarViewDesktop(this);
                    Toolbars?.Add(StampAnnotationToolbarViewDesktop);
                }
            }
            if (annotationMode == AnnotationMode.Signature && ShowToolbars)
            {
                if (SecondaryToolbarGridViewDesktop != null)
                {
                    SecondaryToolbarGridViewDesktop.IsVisible = true;
                }
                if (AnnotationsToolbarViewDesktop != null && AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                {
                    AnnotationsToolbarViewDesktop.IsVisible = true;
                    AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                }
                if (ToolbarGridView != null && ToolbarGridView.RowDefinitions[1] != null)
                {
                    if (ToolbarGridView.RowDefinitions[1].Height.Value == 0)
                    {
                        ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                    }
                }
            }
            if (annotationMode == AnnotationMode.Signature)
            {
                if (AnnotationsToolbarViewDesktop != null && AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                {
                    AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
                }
                if (AnnotationsToolbarViewDesktop != null && AnnotationsToolbarViewDesktop.SignatureButton != null && AnnotationsToolbarViewDesktop.SignatureButton.IsEnabled)
                {                    
                    AnnotationsToolbarViewDesktop.SignatureButton.Background = DesktopToolbarIconIsPressedColor;
                }

                // Show the signature dialog for handling
                ShowSignatureDialog(null);
            }
            else
            {
                CloseSignatureDialog();
                if (annotationMode != AnnotationMode.None)
                {
                    SignatureHelper.CurrentSignatureItem = null;
                }
            }
            
            if (this.StickyNoteDialog != null && this.StickyNoteDialog.IsOpen)
            {
                CloseDialog(StickyNoteDialog, false);
            }
            CloseComboBoxListView();
            UnfocusFormFields();
            if (annotationMode == AnnotationMode.InkEraser)
            {
                eraserPressed = false;
                eraserPointer = new InkEraserView(AnnotationSettings.InkEraser.Thickness);
                eraserPointer.InputTransparent = true;
                eraserPointer.IsVisible = false;
                ScrollViewGridDesktop?.Add(eraserPointer);
                this.EnableTextSelection = false;
                DisableOrEnableSinglePagePanMode(false);
            }
            else if (annotationMode != AnnotationMode.InkEraser)
            {
                if (this.annotationsLoader?.AnnotationMode == AnnotationMode.InkEraser)
                {
                    if (eraserPointer != null)
                    {
                        ScrollViewGridDesktop?.Remove(eraserPointer);
                    }
                    eraserPointer = null;
                    EnableTextSelection = true;
                    DisableOrEnableSinglePagePanMode(true);
                }
            }
            DeselectAnnotation(SelectedAnnotation);
            if (this.annotationsLoader != null)
            {
                DispatcherUtils.Dispatch(this, () => {
                    this.annotationsLoader.AnnotationMode = annotationMode;
                    if (this.annotationsLoader.AnnotationMode != AnnotationMode.None && !this.annotationsLoader.IsTextMarkupAnnotationMode && this.annotationsLoader.AnnotationMode != AnnotationMode.InkEraser && this.annotationsLoader.AnnotationMode != AnnotationMode.FreeText && !this.annotationsLoader.IsInkModeWithStylus && this.annotationsLoader.AnnotationMode != AnnotationMode.Stamp && this.annotationsLoader.AnnotationMode != AnnotationMode.StickyNote)
                    {
                        RestrictOrAllowZoom(false);
                    }
                    else
                    {
                        RestrictOrAllowZoom(true);
                        if (this.AnnotationSettings.Ink.IsStylusModeWithStylusTouch)
                        {
                            this.AnnotationSettings.Ink.IsStylusModeWithStylusTouch = false;
                        }
                    }
                });
            }
        }
        
        /// <summary>
        /// OnRedactionModeChanged event
        /// </summary>
        /// <param name="redactionMode">RedactionMode</param>
        internal void OnRedactionModeChanged(RedactionMode redactionMode)
        {
            CheckRedactionManagerReady();
            if (this.RedactionManager != null)
            {
                this.RedactionManager.RedactionMode = redactionMode;
            }
        }
    }
}
