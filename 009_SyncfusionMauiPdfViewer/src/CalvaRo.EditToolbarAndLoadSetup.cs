using System.ComponentModel;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.SignaturePad;
using MauiColors = Microsoft.Maui.Graphics.Colors;
using Microsoft.Maui.Platform;

#if IOS || MACCATALYST
using UIKit;
#endif
#if ANDROID
using Android.Graphics;
using Activity = Android.App.Activity;
using Insets = AndroidX.Core.Graphics.Insets;
using WindowInsetsCompat = AndroidX.Core.View.WindowInsetsCompat;
#else
using SColor = System.Drawing.Color;
#endif

namespace Syncfusion.Maui.PdfViewer
{    
    /// <summary>
    /// CalvaRo is a control to view, annotate and automate workflows from your PDF documents integrating into your existing .NET MAUI app. It is designed with support to display PDF files that can be loaded from file systems, streams and  Internet.
    /// </summary>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        internal void DisableAnnotationsEditToolbarDesktop()
        {
            if (SelectedAnnotation is InkAnnotation)
            {
                if (this.InkSecondaryAnnotationToolbarViewDesktop != null && this.InkSecondaryAnnotationToolbarViewDesktop.Items !=null)
                {
                    for (int i = 0; i < this.InkSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.InkSecondaryAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if(SelectedAnnotation is FreeTextAnnotation)
            {
                if (this.FreeTextSecondaryAnnotationToolbarViewDesktop != null && this.FreeTextSecondaryAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.FreeTextSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.FreeTextSecondaryAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if(SelectedAnnotation is CircleAnnotation)
            {
                if (this.CircleSecondaryAnnotationToolbarViewDesktop != null && this.CircleSecondaryAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.CircleSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.CircleSecondaryAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if (SelectedAnnotation is SquareAnnotation)
            {
                if (this.RectangleSecondaryAnnotationToolbarViewDesktop != null && this.RectangleSecondaryAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.RectangleSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.RectangleSecondaryAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if (SelectedAnnotation is LineAnnotation)
            {
                if (this.LineSecondaryAnnotationToolbarViewDesktop != null && this.LineSecondaryAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.LineSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.LineSecondaryAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
                if (this.ArrowSecondaryAnnotationToolbarViewDesktop != null && this.ArrowSecondaryAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.ArrowSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.ArrowSecondaryAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if (SelectedAnnotation is PolygonAnnotation)
            {
                if (this.PolygonSecondaryAnnotationToolbarViewDesktop != null && this.PolygonSecondaryAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.PolygonSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.PolygonSecondaryAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if(SelectedAnnotation is StickyNoteAnnotation)
            {
                if (this.StickyNoteSecondaryAnnotationToolbarViewDesktop != null && this.StickyNoteSecondaryAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.StickyNoteSecondaryAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.StickyNoteSecondaryAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if(SelectedAnnotation is StampAnnotation)
            {
                if (this.StampAnnotationToolbarViewDesktop != null && this.StampAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.StampAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.StampAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if (SelectedAnnotation is HighlightAnnotation)
            {
                if (this.HighlightAnnotationToolbarViewDesktop != null && this.HighlightAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.HighlightAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.HighlightAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if (SelectedAnnotation is UnderlineAnnotation)
            {
                if (this.UnderlineAnnotationToolbarViewDesktop != null && this.UnderlineAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.UnderlineAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.UnderlineAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if (SelectedAnnotation is StrikeOutAnnotation)
            {
                if (this.StrikeOutAnnotationToolbarViewDesktop != null && this.StrikeOutAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.StrikeOutAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.StrikeOutAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            else if (SelectedAnnotation is SquigglyAnnotation)
            {
                if (this.SquigglyAnnotationToolbarViewDesktop != null && this.SquigglyAnnotationToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.SquigglyAnnotationToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.SquigglyAnnotationToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
            }
            if (SelectedAnnotation is InkAnnotation inkAnnotation && inkAnnotation.IsSignature ||
                SelectedAnnotation is StampAnnotation stampAnnotation && stampAnnotation.IsSignature)
            {
                if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.Items != null)
                {
                    for (int i = 0; i < this.AnnotationsToolbarViewDesktop.Items.Count; i++)
                    {
                        var items = this.AnnotationsToolbarViewDesktop.Items[i];
                        if (items != null && items.View != null)
                        {
                            items.View.IsEnabled = false;
                        }
                    }
                }
                if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.SignatureButton != null && this.AnnotationsToolbarViewDesktop.SignatureButton.IsEnabled)
                {
                    this.AnnotationsToolbarViewDesktop.SignatureButton.Background = new SolidColorBrush(DesktopToolbarIconIsPressedColor);
                    var colorPickerView = this.AnnotationsToolbarViewDesktop.ScrollableToolbar?.Items?
                    .OfType<SfToolbarItem>()
                    .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View;
                    if (colorPickerView  != null)
                    {
                        colorPickerView.IsVisible = true;
                        colorPickerView.IsEnabled = false;
                    }
                    if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.DeleteButton != null)
                    {
                        this.AnnotationsToolbarViewDesktop.DeleteButton.IsVisible = true;
                        this.AnnotationsToolbarViewDesktop.DeleteButton.IsEnabled= false;
                    }
                }
            }
        }

        /// <summary>
        /// Handle the Pan mode change request event and enable Pan mode wherever necessary.
        /// </summary>
        private void AnnotationsLoader_PanModeChangeRequested(object? sender, PanModeChangeRequestedEventArgs e)
        {
            if ((ScrollView != null))
            {
                if (e.EnablePan)
                {
                    ExecutePanChnageRequest(e);
                }
                else
                {
                    // Need to enable pan mode regardless of the annotation selection state.
                    ExecutePanChnageRequest(e);
                }
            }
            if (m_textInfoManager != null)
            {
                m_textInfoManager.EnableTextSelection = e.EnablePan;
            }
        }

        private void CheckReadyToLoad(string? password = null)
        {
            if (password == null)
            {
                ClosePasswordDialog();
            }
            if (m_isDocumentLoaded)
            {
                Unload();
            }
            CheckViewportManagerReady();
            CheckDocumentManagerReady();
            CheckAnnotationsLoaderReady();
            CheckRedactionManagerReady();
            if (m_textInfoManager == null)
            {
                m_textInfoManager = new TextInfoManager();
                m_textInfoManager.AssignDocumentManager(m_documentManager);
                m_textInfoManager.Settings = this.TextSelectionSettings;
                //To enable or disable text selection support with default value as true.
                m_textInfoManager.EnableTextSelection = EnableTextSelection;
                m_textInfoManager.SelectionChanged += OnSelectionChanged;
                m_textInfoManager.TextMarkupRequested += OnTextMarkupRequested;
                m_textInfoManager.SelectionChanged += OnTextSelectionRedactRequested;
            }
            if (m_documentManager != null)
            {
                m_documentManager.annotationsLoader = annotationsLoader;
                // During handler transition the element was assigned to the Content property before its attached to the visual tree, so performance intensive task async load no need coating in dispatcher and assigned to the Content property after its attached to the visual tree.
                _ = DispatcherUtils.Dispatch(this, CheckViewsAreReady);
                if (m_density != null)
                {
                    m_documentManager.PageSizeMultiplier = m_density.Value;
                    m_documentManager.DeviceDensity = m_density.Value;
                }
                m_documentManager.CancellationTokenSource = m_cancellationTokenSource;
            }
        }

        private void ExecutePanChnageRequest(PanModeChangeRequestedEventArgs e)
        {
            if (e.PointerType != Core.Internals.PointerDeviceType.Finger)
            {
                if (PageLayoutMode == PageLayoutMode.Continuous && ScrollView?.m_panZoomListener != null)
                {
                    ScrollView.m_panZoomListener.PanMode = e.EnablePan ? Syncfusion.Maui.Core.Internals.PanMode.EventPan : Syncfusion.Maui.Core.Internals.PanMode.None;
                }
                else
                {
                    DisableOrEnableSinglePagePanMode(e.EnablePan);
                }
            }
            else
            {
                DisableOrEnableScrollOrientation(e.EnablePan);
            }
        }

        private void OnTextMarkupRequested(object? sender, TextMarkupRequestedEventArgs e)
        {
            if (e.TextMarkupAnnotationType == CalvaRoResources.GetLocalizedString("Highlight"))
            {
                AddTextMarkupAnnotation(TextMarkupAnnotationType.Highlight);
            }
            else if (e.TextMarkupAnnotationType == CalvaRoResources.GetLocalizedString("Underline"))
            {
                AddTextMarkupAnnotation(TextMarkupAnnotationType.Underline);
            }
            else if (e.TextMarkupAnnotationType == CalvaRoResources.GetLocalizedString("Strikeout"))
            {
                AddTextMarkupAnnotation(TextMarkupAnnotationType.StrikeOut);
            }
            else if (e.TextMarkupAnnotationType == CalvaRoResources.GetLocalizedString("Squiggly"))
            {
                AddTextMarkupAnnotation(TextMarkupAnnotationType.Squiggly);
            }
        }

        private void OnTextSelectionRedactRequested(object? sender, EventArgs e)
        {
            if (this.m_textInfoManager == null || this.RedactionManager == null)
            {
                return;
            }
            if (this.RedactionManager.RedactionMode != RedactionMode.None && this.m_textInfoManager != null && this.m_textInfoManager.SelectionBounds.Count > 0)
            {
                var redactionBounds = this.m_textInfoManager.SelectionBounds.ToList();
                if (redactionBounds.Count > 0)
                {
                    RedactionMark redactionMark = new RedactionMark(redactionBounds, this.m_textInfoManager.CurrentSelectionPageNumber);
                    this.DocumentView?.RemoveTextSelection();
                    this.SinglePageViewContainer?.RemoveTextSelection();
                    AddRedactionMark(redactionMark);
                }
            }
        }

        private void AddTextMarkupAnnotation(TextMarkupAnnotationType textMarkupAnnotationType)
        {
            if (m_textInfoManager == null)
            {
                return;
            }

            switch (textMarkupAnnotationType)
            {
                case TextMarkupAnnotationType.Highlight:
                    AddTextMarkupAnnotation(m_textInfoManager.SelectedTextLineBoundsInPixels,
                                            m_textInfoManager.GetBoundingBox(), m_textInfoManager.CurrentSelectionPageNumber, textMarkupAnnotationType,
                                            this.AnnotationSettings.Highlight.Color,
                                            this.AnnotationSettings.Highlight.Opacity);
                    break;
                case TextMarkupAnnotationType.Underline:
                    AddTextMarkupAnnotation(m_textInfoManager.SelectedTextLineBoundsInPixels,
                                            m_textInfoManager.GetBoundingBox(), m_textInfoManager.CurrentSelectionPageNumber, textMarkupAnnotationType,
                                            this.AnnotationSettings.Underline.Color,
                                            this.AnnotationSettings.Underline.Opacity);
                    break;
                case TextMarkupAnnotationType.Squiggly:
                    AddTextMarkupAnnotation(m_textInfoManager.SelectedTextLineBoundsInPixels,
                                            m_textInfoManager.GetBoundingBox(), m_textInfoManager.CurrentSelectionPageNumber, textMarkupAnnotationType,
                                            this.AnnotationSettings.Squiggly.Color,
                                            this.AnnotationSettings.Squiggly.Opacity);
                    break;
                case TextMarkupAnnotationType.StrikeOut:
                    AddTextMarkupAnnotation(m_textInfoManager.SelectedTextLineBoundsInPixels,
                                            m_textInfoManager.GetBoundingBox(), m_textInfoManager.CurrentSelectionPageNumber, textMarkupAnnotationType,
                                            this.AnnotationSettings.StrikeOut.Color,
                                            this.AnnotationSettings.StrikeOut.Opacity);
                    break;
            }
        }

        private void CheckViewsAreReady()
        {
            this.ScrollView?.Activate();
            if (this.ScrollView != null)
            {
                this.ScrollView.ZoomEnded += OnZoomEnded;
            }
            CloseDialog(messageDialog);
            CheckDocumentViewIsReady();
        }

        private void OnZoomEnded(object? sender, ZoomEventArgs e)
        {
            UpdateExtentDimensions();
            this.annotationsLoader?.RefreshAnnotations();
        }

        private void CheckDocumentViewIsReady()
        {
            if (DocumentView == null)
            {
                DocumentView = new PdfDocumentView();
                if (ScrollView != null)
                {
                    ScrollView.Content = DocumentView;
                }
                DocumentView.SizeChanged += OnDocumentViewSizeChanged;
                DocumentView.AssignViewportManager(m_viewportManager);
                DocumentView.AssignDocumentManager(m_documentManager);
                DocumentView.AssignRedactionManager(this.RedactionManager);
                DocumentView?.AssignAnnotationsLoader(annotationsLoader);
                DocumentView?.AssignTextInfoManager(m_textInfoManager);
            }
        }

        private void OnDocumentViewSizeChanged(object? sender, EventArgs e)
        {
            if (!m_isDocumentLoaded)
            {
                return;
            }
            if (ZoomMode == ZoomMode.Default)
            {
                return;
            }
            if (IsZoomModeChanging)
            {
                return;
            }
            AdjustZoomForZoomMode(ZoomMode);
        }

        private void CheckSignatureViewOverlayReady()
        {
            if (signatureViewOverlay == null)
            {
                signatureViewOverlay = new SignatureViewOverlay(ShowToolbars);
                signatureViewOverlay.CloseRequested += SignatureViewOverlay_CloseRequested;
                signatureViewOverlay.SignatureCreated += SignatureViewOverlay_SignatureCreated;
                signatureViewOverlay.IntegratedSignatureViewAppearning += SignatureViewOverlay_SignatureDialogModalViewAppearning;
            }
        }

        private void ExecutePreloadRequests()
        {
            if (m_zoomToRequest != null)
            {
                this.ZoomTo((double)m_zoomToRequest);
                m_zoomToRequest = null;
            }
            if (m_goToPageRequest != null)
            {
                GoToPage((int)m_goToPageRequest);
            }
            else if (m_scrollToRequest != null)
            {
                ScrollToOffset(m_scrollToRequest.Value.X, m_scrollToRequest.Value.Y);
            }
        }

        private void BackupLoadInputs(object documentSource, string? password = null, FlattenOptions? flattenOptions = FlattenOptions.None, CancellationTokenSource? cancellationTokenSource = null, bool isAsynchronousLoadRequest = false)
        {
            this.DocumentSource = documentSource;
            m_password = password;
            this.flattenOptions = flattenOptions;
            m_cancellationTokenSource = cancellationTokenSource;
            m_isAsynchronousLoadRequest = isAsynchronousLoadRequest;
        }

        private void BackupAnnotation(Annotation annotation)
        {
            this.BackupAnnotations.Add(annotation);
        }

        private void ClearBackupLoadInputs()
        {
            m_password = null;
            m_cancellationTokenSource = null;
            m_isAsynchronousLoadRequest = false;
        }

        // Another version of LoadDocumentSource (CalvaRo.AsyncHelpers.cs), written for members this part does not have (validation
        // events and counter, signature mode, form-field colour backups, a document manager Load with out-parameters);
        // the callers load through LoadDocumentSource.
        // private async void LoadDocument(object documentSource, string? password = null, FlattenOptions? flattenOptions = FlattenOptions.None)
        // {
        //     if (IsInSignatureMode)
        //         ExportSignature();
        //     ClearExistingFormFieldsBackUp();
        //     messageDialog.IsOpen = false;
        //     if (IsAsynchronousLoadRequest != true)
        //     {
        //         BackupLoadInputs(documentSource, password, flattenOptions);
        //         CheckReadyToLoad(password);
        //         this.flattenOptions = flattenOptions;
        //     }
        //     if (m_validateCounter == 0)
        //     {
        //         ValidationStarted?.Invoke(this, new ValidationStartedEventArgs(documentSource));
        //     }
        //     SinglePageScrollView? currentView = null;
        //     if (this.previousDocumentSource != null && this.previousDocumentSource != documentSource)
        //     {
        //         this.ResetUIChanges();
        //     }
        //     if (PageLayoutMode == PageLayoutMode.Continuous)
        //     {
        //         if (ScrollView != null)
        //             ScrollView.GestureEnabled = true;
        //     }
        //     else
        //     {
        //         currentView = GetCurrentSinglePageView(m_documentManager.CurrentPageNumber);
        //         if (currentView != null)
        //             currentView.GestureEnabled = true;
        //     }
        //     bool validFileExtension = false;
        //     string? fileName = null;
        //     bool IncorrectPassword = false;
        //     // The color was in populated in form designer , due to which color was not properly restored because of memory management. For that we have backup the color for all the fileds and restored it when the document was loaded
        //     // Maintain backup the color of all form fields and also maintain the font size for signature fields that attached with manual signature and stamp annotation with font size
        //     BackUpColorInformation();
        //     switch (documentSource)
        //     {
        //         case Uri:
        //             validFileExtension = m_documentManager.Load(((Uri)documentSource).AbsoluteUri, out IncorrectPassword, m_cancellationTokenSource, password, flattenOptions);
        //             break;
        //         case FileResult:
        //             validFileExtension = m_documentManager.Load(((FileResult)documentSource).FullPath, out IncorrectPassword, m_cancellationTokenSource, password, flattenOptions);
        //             if (validFileExtension)
        //                 ValidationEnded?.Invoke(this, new ValidationEndedEventArgs(documentSource));
        //             m_validateCounter = 0;
        //             break;
        //         case string:
        //             fileName = documentSource is FileResult file ? file.FileName : Path.GetFileName(documentSource as string);
        //             validFileExtension = m_documentManager.Load(documentSource as string, out IncorrectPassword, m_cancellationTokenSource, password, flattenOptions);
        //             if (validFileExtension)
        //                 ValidationEnded?.Invoke(this, new ValidationEndedEventArgs(documentSource));
        //             m_validateCounter = 0;
        //             break;
        //         case Stream:
        //             fileName = GetStreamFileName(documentSource as Stream);
        //             validFileExtension = m_documentManager.Load(documentSource as Stream, out IncorrectPassword, m_cancellationTokenSource, password, flattenOptions);
        //             break;
        //     }
        //
        //     if (validFileExtension)
        //     {
        //         currentView?.InvalidateGestureState();
        //         this.UnSubScribeScroViewMethods();
        //         this.ShowToolbar(isLoaded: false);
        //         if (this.CanTextSelect && fileName != null && Path.GetFileNameWithoutExtension(fileName) != string.Empty)
        //         {
        //             CrossPlatformUtils.LogEvent("Text Search");
        //             CrossPlatformUtils.LogEvent("Text Search.Smart Text Highlights");
        //         }
        //         if (fileName != null && Path.GetFileNameWithoutExtension(fileName) != string.Empty)
        //         {
        //             CrossPlatformUtils.LogEvent("Text Redaction");
        //         }
        //     }
        //     else if (IncorrectPassword == true)
        //     {
        //         ShowPassWordDialog();
        //         if (string.IsNullOrEmpty(password))
        //         {
        //             isWrongPassword = false;
        //         }
        //         else
        //         {
        //             isWrongPassword = true;
        //         }
        //         return;
        //     }
        //     else
        //     {
        //         if (messageDialog != null)
        //         {
        //             ShowDialog(messageDialog);
        //             messageDialog.SfDialogView.AllowedOrientation = DialogOrientation.Both;
        //             messageDialog.Title = CalvaRoResources.GetLocalizedString("Information");
        //             messageDialog.Message = CalvaRoResources.GetLocalizedString("FileCorrupted");
        //             messageDialog.PositiveButtonText = CalvaRoResources.GetLocalizedString("Ok");
        //             messageDialog.NegativeButtonText = CalvaRoResources.GetLocalizedString("Cancel");
        //             messageDialog.IsNeutral = true;
        //         }
        //         pageNumberEntry?.ShowDoneOnKeyboard();
        //         ValidationEnded?.Invoke(this, new ValidationEndedEventArgs(null));
        //         m_validateCounter = 0;
        //     }
        //     if (m_textInfoManager != null)
        //     {
        //         m_textInfoManager.ClearSelectionInfo();
        //     }
        //     if (m_textSearchManager != null)
        //     {
        //         m_textSearchManager.ClearSearchInfo();
        //     }
        //     if (m_viewportManager is { IsIOS: true } && this.PageLayoutMode == PageLayoutMode.Continuous)
        //     {
        //         this.CancelInertiaAfterOrientationChange();
        //     }
        //     if (validFileExtension && (PageLayoutMode != PageLayoutMode.Continuous || ScrollView != null))
        //     {
        //         this.annotationsLoader?.RefreshAnnotations();
        //         if (this.PageLayoutMode == PageLayoutMode.Continuous)
        //         {
        //             this.DocumentView?.UpdateLayout();
        //         }
        //
        //         this.SinglePageViewContainer?.UpdateLayout();
        //         this.SubScribeScroViewMethods();
        //         await Load(documentSource);
        //         UpdateExtentIfIncorrectOnLoad();
        //         //Reset the flag after load extent.
        //         IsBackButtonClicked = false;
        //     }
        // }

        private void OnAnnotationsLoadingCompleted(object? sender, EventArgs e)
        {
            InvokeAnnotationsLoadedEvent();
        }

        /// <summary>
        ///  To raise the annotations load event from the CalvaRo.
        /// </summary>
        private void InvokeAnnotationsLoadedEvent()
        {
            _ = DispatcherUtils.Dispatch(this, () =>
            {
                if (this.Annotations.Count > 0)
                {
                    AnnotationsLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        private void ZoomTo(double zoom)
        {
            var zoomFactor = zoom;
            if (m_isDocumentLoaded)
            {
                if (PageLayoutMode == PageLayoutMode.Continuous)
                {
                    ScrollView?.ZoomTo(zoomFactor, new Microsoft.Maui.Graphics.Point(ScrollView.ScrollX, ScrollView.ScrollY));
                }
                else
                {
                    if (SinglePageViewContainer != null)
                    {
                        var singlePageView = GetCurrentSinglePageView(this.PageNumber);
                        if (singlePageView != null)
                        {
                            if (singlePageView.ZoomFactor != zoomFactor || ZoomMode != ZoomMode.Default)
                            {
                                _ = DispatcherUtils.Dispatch(this, () =>
                                {
                                    singlePageView.ZoomTo(zoomFactor, new Microsoft.Maui.Graphics.Point(singlePageView.ScrollX, singlePageView.ScrollY));
                                });
                            }
                        }
                    }
                }
            }
            else
            {
                m_zoomToRequest = zoomFactor;
            }
        }

        private void OnPdfViewerPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FlowDirection")
            {
                if (ScrollView != null)
                {
                    ScrollView.FlowDirection = this.FlowDirection;
                }

                if (this.OutlineView != null)
                {
                    this.OutlineView.FlowDirection = this.FlowDirection;
                }
                if (this.RedactionPageDialog != null)
                {
                    this.RedactionPageDialog.FlowDirection = this.FlowDirection;
                    this.RedactionPageDialog.UpdateFlowDirection(this.FlowDirection);
                }
                if (this.RedactionDialog != null)
                {
                  this.RedactionDialog.FlowDirection = this.FlowDirection;
                  this.RedactionDialog.UpdateFlowDirection(this.FlowDirection);
                }
                if (CustomStampViewDialogMobile != null && CustomStampViewDialogMobile.backButton != null)
                {
                    CustomStampViewDialogMobile.backButton.Rotation = this.FlowDirection == FlowDirection.RightToLeft ? 180 : 0;
                }
                if (ShapeAnnotationsToolbarViewMobile != null && ShapeAnnotationsToolbarViewMobile.OverlayToolbar != null && ShapeAnnotationsToolbarViewMobile.OverlayToolbar.BackIcon != null)
                {
                    ShapeAnnotationsToolbarViewMobile.OverlayToolbar.BackIcon.Rotation = this.FlowDirection == FlowDirection.RightToLeft ? 180 : 0;
                }
                if (TextMarkupToolbarViewMobile != null && TextMarkupToolbarViewMobile.OverlayToolbar != null && TextMarkupToolbarViewMobile.OverlayToolbar.BackIcon != null)
                {
                    TextMarkupToolbarViewMobile.OverlayToolbar.BackIcon.Rotation = this.FlowDirection == FlowDirection.RightToLeft ? 180 : 0;
                }
                this.FreeTextEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.InkEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.EraserEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.LineEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.ArrowEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.RectangleEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.CircleEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.PolygonEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.PolylineEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.HighlightEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.StrikeOutEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.UnderlineEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.SquigglyEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.StickyNoteEditToolbarViewMobile?.UpdateToolbarBackIcon();
                this.StampEditToolbarViewMobile?.UpdateToolbarBackIcon();
            }
            if(e.PropertyName == "AnnotationMode" && this.AnnotationMode != AnnotationMode.None)
            {
                ResetRedactionManager();
                if(this.RedactionMode == RedactionMode.None)
                {
                    // Reset UI for desktop mode
                    if (this.RedactionToolbarViewDesktop?.AreaMarkButton != null)
                    {
                        this.RedactionToolbarViewDesktop.AreaMarkButton.Background = MauiColors.Transparent;
                    }
                    if (this.RedactionToolbarViewDesktop?.TextMarkButton != null)
                    {
                        this.RedactionToolbarViewDesktop.TextMarkButton.Background = MauiColors.Transparent;
                    }
                }
            }
        }

        protected sealed override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (this.SinglePageViewContainer != null)
            {
                this.SinglePageViewContainer.PdfViewerSizeAllocated(width, height);
            }
            var devicedisplayinfo = DeviceDisplay.Current.MainDisplayInfo;
            var currentDeviceOrientation = devicedisplayinfo.Orientation;
            if (this.previousDeviceOrientation != currentDeviceOrientation)
            {
                if(this.DocumentView!=null)
                this.DocumentView.RerenderRequiredOnOrientaitonChange = true;
            }
            this.previousDeviceOrientation = currentDeviceOrientation;
        }
        #region Public Methods
        /// <summary>
        ///  Initiate text searching.
        /// </summary>
        /// <param name="text">String to be searched.</param>
        /// <param name="searchOption">TextSearchOptions used to ignore/match case</param>
        /// <param name="cancellationTokenSource">CancellationTokenSource to cancel the operation.</param>
        /// <returns>Returns the TextSearchResult</returns>
        public async Task<TextSearchResult?> SearchTextAsync(string? text, TextSearchOptions searchOption = TextSearchOptions.None, CancellationTokenSource? cancellationTokenSource = null)
        {
            //To clear any earlier text selection
            this.m_textInfoManager?.ClearSelectionInfo();
            this.DocumentView?.RemoveTextSelection();
            TextSearchResult? results = null;
            if (m_isDocumentLoaded)
            {
                await Task.Run(() =>
                {
                    // The search runs on the manager it starts with: an unload while it runs drops the viewer's.
                    var textSearchManager = m_textSearchManager;
                    if (textSearchManager == null)
                    {
                        m_textSearchManager = textSearchManager = new TextSearchManager();
                        textSearchManager.SearchProgress += OnSearchProgress;
                        textSearchManager.AssignDocumentManager(m_documentManager);
                        if (PageLayoutMode == PageLayoutMode.Continuous)
                        {
                            DocumentView?.AssignTextSearchManager(textSearchManager);
                        }
                        else
                        {
                            this.SinglePageViewContainer?.AssignTextSearchManager(textSearchManager);
                        }
                    }
                    textSearchManager.Settings = this.TextSearchSettings;
                    if (m_viewportManager is { StartingPageNumber: > 0 })
                    {
                        textSearchManager.StartingPageIndex = m_viewportManager.StartingPageNumber - 1;
                    }
                    cancellationTokenSource ??= new CancellationTokenSource();
                    textSearchManager.SearchText(text, cancellationTokenSource, searchOption);
                    results = m_textSearchManager?.SearchResults as TextSearchResult;
                });
                return results;
            }
            return results;
        }

        /// <summary>
        /// To raise search progress event with search progress data.
        /// </summary>
        private void OnSearchProgress(object? sender, TextSearchProgressEventArgs e)
        {
            if (PageLayoutMode == PageLayoutMode.Continuous)
            {
                DocumentView?.OnSearchProgress(e);
            }
            else
            {
                this.SinglePageViewContainer?.OnSearchProgress(e);
            }

            TextSearchProgress?.Invoke(this, e);
        }
        #endregion
    }
}
