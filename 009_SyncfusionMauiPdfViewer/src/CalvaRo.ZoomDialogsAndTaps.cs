/*
 * Recomputes the zoom when the page layout or zoom mode changes, builds and shows the viewer's
 * dialogs, and turns taps on the page surface into events and new annotations. Each dialog is
 * created the first time it is shown, and its event handlers are attached at that moment. A tap
 * takes one path through OnScrollViewTapped: it closes open dialogs, works out the tap's client
 * and page positions, and raises Tapped. It then adds a free text, sticky note or stamp annotation
 * according to AnnotationMode, closes the stamp menus and toolbars, and finally passes the tap to
 * the tapped page's annotation container. Zoom work is shared by OnPageLayoutModeChanged and
 * OnZoomModeChanged through AdjustZoomForZoomMode, which reads the current page's bounds and the
 * viewport size.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.TabView;
using Syncfusion.Maui.Core;
using System.Windows.Input;
using Syncfusion.Maui.PdfViewer.Internal;
using Syncfusion.Pdf;
using Syncfusion.Maui.Core.Carousel;
using System.Linq;
using System.IO;
using Syncfusion.Maui.Core.Internals;
using System.ComponentModel.DataAnnotations;
using FAnnotation = Syncfusion.Pdf.Interactive.PdfAnnotation;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.SignaturePad;
using Syncfusion.Maui.PdfViewer.TextSearch;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Maui.Themes;
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Displays the PDF document and handles all toolbar actions.
    /// </summary>
    #region CalvaRo

    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        #region Public methods

        /// <summary>
        /// Called when the page layout mode is changed.
        /// </summary>
        /// <param name="pageLayoutMode">The new page layout mode.</param>
        internal void OnPageLayoutModeChanged(PageLayoutMode pageLayoutMode)
        {
            // Captured before the layout switch, because switching views and AdjustZoomForZoomMode
            // can both overwrite ZoomFactor; this value is put back further down when
            // PersistZoomOnPageChange is still set.
            double zoomFactor = ZoomFactor;
            if (pageLayoutMode == PageLayoutMode.Single)
            {
                this.SwitchToSinglePageViewMode();
                SinglePageScrollView? view = this.GetCurrentSinglePageView(PageNumber);
                // When zoom is not persisted, the viewer adopts the zoom the single page view
                // already has. Otherwise the earlier zoom is applied to that view, anchored at its
                // current scroll origin. If the view is null the else branch runs, but the
                // null-conditional call does nothing.
                if (view != null && !PersistZoomOnPageChange)
                {
                    ZoomFactor = view.ZoomFactor;
                }
                else
                {
                    view?.ZoomTo(zoomFactor, new Point(view.ScrollX, view.ScrollY));
                }  
            }

            else if (pageLayoutMode == PageLayoutMode.Continuous)
            {
                this.SwitchToContinousPageViewMode();
            } 
            // Refits the zoom for the new layout. In a fit mode this also clears
            // PersistZoomOnPageChange, so the restore that follows is skipped and the fitted zoom
            // stays.
            AdjustZoomForZoomMode(this.ZoomMode);
            if (PersistZoomOnPageChange)
            {
                ZoomFactor = zoomFactor;
            }
            // Keeps the annotation loader's layout in step with the viewer's layout.
            if (annotationsLoader != null)
            {
                annotationsLoader.PageLayoutMode = pageLayoutMode;
            }
        }

        /// <summary>
        /// Adjust the zoom value for the current zoom mode.
        /// </summary>
        /// <param name="zoomMode">Zoom mode for adjust the zoom value.</param>
        internal void AdjustZoomForZoomMode(ZoomMode zoomMode)
        {
            // Because && binds tighter than ||, this is entered either for a non-default mode in
            // continuous layout once the document view has a measured width, or for any mode in
            // single layout. In Default mode no branch below assigns ZoomFactor.
            if (zoomMode != ZoomMode.Default &&
              (PageLayoutMode == PageLayoutMode.Continuous && DocumentView != null && DocumentView.Width > 0) || PageLayoutMode == PageLayoutMode.Single)
            {
                // Raised for the whole adjustment and lowered after it, so ZoomFactor assignments
                // made here can be told apart from user zooms.
                IsZoomModeChanging = true;
                // The page the viewport manager is at (page 1 while a load has not yet set it): a load's thread comes here before the viewer's page number follows it.
                int pageNumber = Math.Max(1, m_viewportManager?.CurrentPageNumber ?? PageNumber);
                // ratio is the page's width over its height; for example, a 612 x 792 page gives
                // about 0.77. It is compared with the viewport's aspect ratio to decide whether
                // width or height limits the fit.
                var rect = GetCurrentPageBounds(pageNumber);
                var ratio = rect.Width / rect.Height;

                // This reads the ZoomMode property, not the parameter. Any fit mode turns off zoom
                // persistence across page changes.
                if (ZoomMode != ZoomMode.Default)
                    PersistZoomOnPageChange = false;

                if (PageLayoutMode == PageLayoutMode.Continuous)
                {
                    if (ScrollView != null && DocumentView != null)
                    {
                        // documentRatio compares the width of the whole document view with one
                        // page's height. It lets FitToPage fit the full document width when the
                        // pages laid side by side are wide.
                        var documentRatio = DocumentView.Width / rect.Height;
                        var scrollAspectRatio = ScrollView.ViewportWidth / ScrollView.ViewportHeight;

                        if (zoomMode == ZoomMode.FitToPage)
                        {
                            // Example for FitToPage: with an 800 x 600 viewport (aspect 1.33) and
                            // a 612 x 792 page (ratio 0.77), a narrow document fails the first
                            // test and the second. The height then limits the fit, so ZoomFactor =
                            // 600 / 792 ≈ 0.76.
                            if (DocumentView.Width >= rect.Height && documentRatio > scrollAspectRatio)
                            {
                                ZoomFactor = ScrollView.ViewportWidth / DocumentView.Width;
                            }
                            else if (ratio > scrollAspectRatio)
                            {
                                ZoomFactor = ScrollView.ViewportWidth / rect.Width;
                            }
                            else
                            {
                                ZoomFactor = ScrollView.ViewportHeight / rect.Height;
                            }

                            // Only once loaded: before, it would be kept as the caller's go-to and done after the load.
                            if (m_isDocumentLoaded)
                                GoToPage(pageNumber);
                        }
                        else if (zoomMode == ZoomMode.FitToWidth)
                        {
                            // FitToWidth in continuous layout divides by the document view's
                            // width, not one page's width. For example, an 800 wide viewport over
                            // a 1000 wide document gives 0.8.
                            ZoomFactor = ScrollView.ViewportWidth / DocumentView.Width;

                        }
                    }
                }
                else
                {
                    // Single layout fits against the current page's own scroll view and viewport,
                    // not the shared ScrollView.
                    SinglePageScrollView? view = GetCurrentSinglePageView(pageNumber);

                    if (view != null)
                    {
                        var scrollAspectRatio = view.ViewportWidth / view.ViewportHeight;

                        if (zoomMode == ZoomMode.FitToPage)
                        {
                            // Example: a 400 x 800 viewport (aspect 0.5) and a page ratio of 0.77
                            // means the page is relatively wider, so width limits the fit: 400 /
                            // 612 ≈ 0.65.
                            if (ratio > scrollAspectRatio)
                            {
                                ZoomFactor = view.ViewportWidth / rect.Width;
                            }
                            else
                            {

                                ZoomFactor = view.ViewportHeight / rect.Height;
                            }
                        }
                        else if (zoomMode == ZoomMode.FitToWidth)
                        {
                            ZoomFactor = view.ViewportWidth / rect.Width;

                        }
                    }
                }
                // Cleared only on this path; the flag stays false when the outer condition is not
                // met.
                IsZoomModeChanging = false;
            }
        }

        /// <summary>
        /// Called when the zoom mode is changed.
        /// </summary>
        /// <param name="zoomMode">Got the ZoomMode to adjust the zoom.</param>
        internal void OnZoomModeChanged(ZoomMode zoomMode)
        {
            AdjustZoomForZoomMode(zoomMode);
        }

        /// <summary>
        /// Restricts or allows zoom.
        /// </summary>
        /// <param name="allowZoom">A bool value indicating whether to restrict or allow zoom.</param>
        private void RestrictOrAllowZoom(bool allowZoom)
        {
            // Nothing happens while ScrollView is null, even in single layout where the per-page
            // views are the ones changed.
            if (ScrollView != null)
            {
                // Continuous layout has one scroll view to toggle. Single layout holds one scroll
                // view per page, and every one of them must be set.
                if (PageLayoutMode == PageLayoutMode.Continuous)
                {
                    ScrollView.AllowZoom = allowZoom;
                }
                else
                {
                    // The null-conditional length makes the comparison false when there is no
                    // container, so the loop is skipped.
                    for (int i = 0; i < this.SinglePageViewContainer?.Pages.Length; i++)
                    {
                        SinglePageScrollView view = this.SinglePageViewContainer.Pages[i];
                        if (view != null)
                        {
                            view.AllowZoom = allowZoom;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the text info manager of the document view.
        /// </summary>
        internal void SetTextInfoManager()
        {
            if (DocumentView != null)
            {
                DocumentView?.SetTextInfoManager();
            }
        }

        /// <summary>
        /// Re-evaluates CanExecute for the four page navigation commands on the UI dispatcher, so
        /// bound buttons enable or disable after the page or page count changes from any thread.
        /// </summary>
        internal void RefreshPageCommandCanExecutes()
        {
            DispatcherUtils.Dispatch(this, () =>
            {
                RefreshCommand(GoToPreviousPageCommand);
                RefreshCommand(GoToNextPageCommand);
                RefreshCommand(GoToFirstPageCommand);
                RefreshCommand(GoToLastPageCommand);
            });
        }

        private void RefreshCommand(ICommand pageCommand)
        {
            // Only MAUI Command instances expose ChangeCanExecute; any other ICommand is left
            // untouched.
            if (pageCommand is Command command)
            {
                command.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Creates the password dialog, styles it and wires its submit and close events. The
        /// PasswordVerified subscription is made only if a document manager exists when the dialog
        /// is first created.
        /// </summary>
        private void CreatePasswordDialog()
        {
            passwordDialog = new PasswordDialog();
            passwordDialog.PasswordDialogSettings = new PasswordDialogThemeSettings();
            passwordDialog.ApplyStyleForButtons();
            passwordDialog.SetLiquidGlassEffect(EnableLiquidGlassEffect);
            passwordDialog.PasswordSubmitted += PasswordDialog_OnSubmitted;
            passwordDialog.CloseRequested += PasswordDialog_CloseRequested;
            if (m_documentManager != null)
            {
                m_documentManager.PasswordVerified += OnPasswordVerified;
            }
        }

        private void CreateStickyNoteDialog()
        {
            // The dialog is built from the current AnnotationSettings and is reused for every
            // sticky note shown afterwards.
            StickyNoteDialog = new StickyNoteDialog(AnnotationSettings);
            StickyNoteDialog.StickNoteTextSubmitted += StickyNoteDialog_StickNoteTextSubmitted;
            StickyNoteDialog.CloseRequested += StickyNoteDialog_CloseRequested;
        }
        /// <summary>
        /// Runs after the note text is submitted. It clears the editor so the reused dialog starts
        /// empty, closes the dialog, and leaves sticky note mode. Once no annotation mode remains,
        /// it hides the previous toolbar.
        /// </summary>
        private void StickyNoteDialog_StickNoteTextSubmitted(object? sender, EventArgs e)
        {
            // Clear the editor content in the sticky note dialog
            StickyNoteDialog?.Reset();
            CloseDialog(StickyNoteDialog, false);
            if (AnnotationMode == AnnotationMode.StickyNote)
            {
                AnnotationMode = AnnotationMode.None;
            }
            if (previousToolbar != null && AnnotationMode == AnnotationMode.None) 
            {
                previousToolbar.IsVisible = false;
            }
        }

        /// <summary>
        /// Closing without submitting also deselects the selected annotation, unlike the submit
        /// path.
        /// </summary>
        private void StickyNoteDialog_CloseRequested(object? sender, EventArgs e)
        {
            CloseDialog(StickyNoteDialog, false); 
            DeselectAnnotation(SelectedAnnotation);
            if (AnnotationMode == AnnotationMode.StickyNote)
            {
                AnnotationMode = AnnotationMode.None;
            }
        }

        /// <summary>
        /// Unlike the password dialog, the glass effect here is applied only when it is enabled and
        /// is never set to false.
        /// </summary>
        private void CreateHyperlinkDialog()
        {
            hyperlinkDialog = new HyperlinkDialog();
            hyperlinkDialog.HyperlinkSettings = new HyperlinkThemeSettings();
            hyperlinkDialog.ApplyStyleForButtons();
            if (this.EnableLiquidGlassEffect)
            {
                hyperlinkDialog.SetLiquidGlassEffect(this.EnableLiquidGlassEffect);
            }
            hyperlinkDialog.CloseRequested += HyperlinkDialog_CloseRequested;
        }

        private void HyperlinkDialog_CloseRequested(object? sender, EventArgs e)
        {
            CloseDialog(hyperlinkDialog);
        }

        /// <summary>
        /// Shows the Message dialog view.
        /// </summary>
        /// <param name="heading">The heading for the dialog box.</param>
        /// <param name="message">The message for the dialog box.</param>
        private void ShowMessageDialog(string heading, string message)
        {
            // The message dialog is created on first use, then reused with new content each time.
            if (this.messageDialog == null)
            {
                this.CreateMessageDialog();
            }
            messageDialog?.SetContent(heading, message);
            this.ShowDialog(messageDialog!);
        }

        /// <summary>
        /// Follows the same lazy create-then-fill pattern as the message dialog, but keeps a
        /// separate dialog instance for page navigation errors.
        /// </summary>
        internal void ShowPageNagivationErrorDialog(string heading, string message)
        {
            if (this.pageNavigationErrorMessage == null)
            {
                this.CreatePageNavigationErrorDialog();
            }
            pageNavigationErrorMessage?.SetContent(heading, message);
            this.ShowDialog(pageNavigationErrorMessage!);
        }

        private void ShowStickyNoteDialog(Annotation annotation, bool isClicked = false, bool isAccessPermission = false)
        {
            // Only sticky notes open this dialog; any other annotation type is ignored.
            if (annotation is StickyNoteAnnotation stickyNoteAnnotation)
            {
                AnnotationModalViewAppearingEventArgs args = new AnnotationModalViewAppearingEventArgs(stickyNoteAnnotation);
                StickyNoteModalViewAppearing?.Invoke(this, args);
                // A handler of StickyNoteModalViewAppearing can cancel the dialog before it is
                // created or filled.
                if (args.Cancel)
                {
                    return;
                }
                if (StickyNoteDialog == null)
                {
                    CreateStickyNoteDialog();
                }
                StickyNoteDialog?.SetAnnotationAndStickyText(stickyNoteAnnotation);
                // Handle editor and buttons visibility properly for new sticky notes
                if (StickyNoteDialog?.StickyNoteEditor != null && 
                    StickyNoteDialog?.CloseLabel != null && 
                    StickyNoteDialog?.SaveLabel != null && 
                    StickyNoteDialog?.EditLabel != null)
                {
                    // isClicked shows the note view-only: the editor is disabled and the close,
                    // save and edit labels are all hidden.
                    if (isClicked)
                    {
                        StickyNoteDialog.StickyNoteEditor.IsEnabled = false;
                        StickyNoteDialog.CloseLabel.IsVisible = false;
                        StickyNoteDialog.SaveLabel.IsVisible = false;
                        StickyNoteDialog.EditLabel.IsVisible = false;
                    }
                    else
                    {
                        StickyNoteDialog.StickyNoteEditor.IsEnabled = true;
                        StickyNoteDialog.CloseLabel.IsVisible = true;
                        // A newly added note that the settings allow editing opens ready to type,
                        // with Save shown. Any other note opens read-only, with Edit shown.
                        if (AnnotationSettings.CanEdit(annotation)&& stickyNoteAnnotation.IsNewlyAdded)
                        {
                            StickyNoteDialog.StickyNoteEditor.IsReadOnly = false;
                            StickyNoteDialog.StickyNoteEditor.IsEnabled = true;
                            StickyNoteDialog.SaveLabel.IsVisible = true;
                            StickyNoteDialog.EditLabel.IsVisible = false;
                        }
                        else
                        {
                            StickyNoteDialog.SaveLabel.IsVisible = false;
                            StickyNoteDialog.EditLabel.IsVisible = true;
                            StickyNoteDialog.StickyNoteEditor.IsReadOnly = true;
                            StickyNoteDialog.StickyNoteEditor.IsEnabled = false;
                        }
                    }
                    // Checked last so that it overrides either branch above: the editor is
                    // disabled, and Close and Edit are shown.
                    if (isAccessPermission)
                    {
                        StickyNoteDialog.StickyNoteEditor.IsEnabled = false;
                        StickyNoteDialog.CloseLabel.IsVisible = true;
                        StickyNoteDialog.SaveLabel.IsVisible = false;
                        StickyNoteDialog.EditLabel.IsVisible = true;
                    }
                }
                // Update sticky note dialog size and set default position before showing
                UpdateStickyNoteDialogPosition(stickyNoteAnnotation);
                ShowDialog(StickyNoteDialog!);
                // Only the first note shown is remembered, because the field is set only while it
                // is null. PositionStickyNoteOnZoom repositions that note's dialog.
                if (focusedStickyNote == null)
                {
                    focusedStickyNote = stickyNoteAnnotation;
                }
                // Allow dismissing using swipe of Sticky Note dialog.
                DialogBase.IsAnyDialogOpen = false;
            }
        }

        /// <summary>
        /// Called on zoom so the open sticky note dialog follows its annotation's new on-screen
        /// position.
        /// </summary>
        internal void PositionStickyNoteOnZoom()
        {
            if (focusedStickyNote != null)
            {
                UpdateStickyNoteDialogPosition(focusedStickyNote);
            }
        }

        private void UpdateStickyNoteDialogPosition(StickyNoteAnnotation stickyAnnotation)
        {
            // The dialog is anchored to the annotation's bounds in page units.
            Point annotPosition = new Point(stickyAnnotation.Bounds.X, stickyAnnotation.Bounds.Y);
            // In right-to-left flow the x position is mirrored across the current page. The page
            // width from the viewport manager is divided by PageSizeMultiplier to get page units,
            // then x and the note width are subtracted. For example, width 612, x 100 and note
            // width 30 give 482. This path takes Y from Position rather than Bounds.
            if (base.FlowDirection == FlowDirection.RightToLeft && m_viewportManager != null
                && m_viewportManager.PagesBoundsInfo != null
                && m_viewportManager.PagesBoundsInfo.ContainsKey(PageNumber - 1)
                && m_documentManager != null)
            {
                float xPosition = stickyAnnotation.Bounds.X;
                xPosition = (float)(m_viewportManager.PagesBoundsInfo[PageNumber - 1].Width / m_documentManager.PageSizeMultiplier) - xPosition;
                xPosition = xPosition - stickyAnnotation.Bounds.Width;
                annotPosition = new Point(xPosition, stickyAnnotation.Position.Y);
            }
            SfInteractiveScrollViewExt? currentScrollView = null;
            if (ScrollView != null)
            {
                currentScrollView = ScrollView;
            }

            // In single layout the current page's own scroll view replaces the shared ScrollView
            // for the coordinate conversion.
            if (this.PageLayoutMode == PageLayoutMode.Single && this.SinglePageViewContainer != null)
            {
                currentScrollView = GetCurrentSinglePageView(this.PageNumber);
            }
            if (currentScrollView != null && m_documentManager != null && this.DocumentView != null && m_viewportManager != null)
            {
                Point point = (Point)ConversionUtil.ConvertPagePointToClientPoint((PointF)annotPosition, stickyAnnotation.PageNumber, currentScrollView, this.DocumentView.Height, m_viewportManager, m_documentManager.PageSizeMultiplier);
                // The dialog is always laid out at a fixed 254 x 180.
                double sizeX = 254;
                double sizeY = 180;
                var pageSizeMultiplier = m_documentManager.PageSizeMultiplier;
                double adjustedX = stickyAnnotation.Bounds.X * pageSizeMultiplier;
                double adjustedY = stickyAnnotation.Bounds.Y * pageSizeMultiplier;
                double adjustedWidth = stickyAnnotation.Bounds.Width * pageSizeMultiplier;
                double adjustedHeight = stickyAnnotation.Bounds.Height * pageSizeMultiplier;
                var bounds = new Microsoft.Maui.Graphics.Rect(adjustedX, adjustedY, adjustedWidth, adjustedHeight);
                // Scaled bounds grow by ZoomFactor, and half of that growth is added to centre on
                // the zoomed annotation. For example, a 30 wide note at zoom 2 gives (60 − 30) / 2
                // = 15, less half the selection margin.
                double horizontalAdjust = (bounds.Width * ZoomFactor - bounds.Width) / 2 - AnnotationConstants.SelectionBorderMargin / 2;
                double verticalAdjust = (bounds.Height * ZoomFactor - bounds.Height) / 2 + AnnotationConstants.SelectionBorderThickness;
                // The dialog is placed just below the annotation: at its top, plus its height,
                // half the height growth and the selection border thickness.
                var adjustedPoint = new Point(point.X + horizontalAdjust, point.Y + bounds.Height + verticalAdjust);
                AbsoluteLayout.SetLayoutBounds(StickyNoteDialog, new Rect(adjustedPoint, new Size(sizeX, sizeY)));
            }
        }

        /// <summary>
        /// The overlay is added to the visual tree only once, on the first call. The swipe view and
        /// list dialog are then built and the glass effect applied before the list is shown.
        /// </summary>
        internal void ShowSignatureListDialog()
        {
            CheckSignatureViewOverlayReady();
            if (signatureViewOverlay != null)
            {
                if (signatureViewOverlay.Parent == null)
                    Children.Add(signatureViewOverlay);
                //Open signature swipe view when user tries to open the signature dialog with existing signature.
                signatureViewOverlay.CreateSignatureSwipeView();
                signatureViewOverlay.CreateSignatureListDialog();
                signatureViewOverlay.SetLiquidGlassEffect(this.EnableLiquidGlassEffect);
                signatureViewOverlay.ShowSignatureListDialog();
            }
        }

        /// <summary>
        /// Shows the customized signature dialog view.
        /// </summary>
        internal void ShowSignatureDialog(SignatureFormField? signatureFormField = null)
        {
            CheckSignatureViewOverlayReady();
            if (signatureViewOverlay != null)
            {
                // The field is recorded first so that a signature made in the pad is tied to that
                // field; null means no particular field.
                signatureViewOverlay.SetSignatureFieldToSign(signatureFormField);
                // When ShowSignaturePad returns false, the overlay is attached and the viewer
                // stops receiving its own touches. CloseSignatureDialog adds that listener back.
                // When it returns true, only the annotation mode is cleared.
                if (!signatureViewOverlay.ShowSignaturePad())
                {
                    if (signatureViewOverlay.Parent == null)
                        this.Children.Add(signatureViewOverlay);

                    this.RemoveTouchListener(this);
                }
                else
                {
                    this.AnnotationMode = AnnotationMode.None;
                }
            }
        }

        /// <summary>
        /// Raises the viewer's own signature modal appearing event with the overlay's event
        /// arguments.
        /// </summary>
        private void SignatureViewOverlay_SignatureDialogModalViewAppearning(object? sender, FormFieldModalViewAppearingEventArgs e)
        {
            // Fire Signature Modal Appearing Event
            OnSignatureModalViewAppearing(e);
        }

        internal void SetSignatureListDialogMargin(double margin)
        {
            signatureViewOverlay?.SetSignatureListDialogMargin(margin);
        }

        /// <summary>
        /// Re-raises the overlay's signature as the viewer's SignatureCreated. A toast is shown
        /// when the overlay asks for one, with English text when no localized string is found.
        /// </summary>
        private void SignatureViewOverlay_SignatureCreated(object? sender, SignatureCreationCompletedEventArgs e)
        {
            this.SignatureCreated?.Invoke(this, new SignatureCreatedEventArgs(e.Signature));
            if(e.CanShowToast)
                ShowToast(CalvaRoResources.GetLocalizedString("AddSignatureToastMessage") ?? "Tap to add the signature", Microsoft.Maui.Controls.LayoutOptions.Center);
        }

        /// <summary>
        /// Leaves signature mode and raises the disappearing event before hiding, so handlers run
        /// while the overlay is still shown.
        /// </summary>
        private void SignatureViewOverlay_CloseRequested(object? sender, EventArgs e)
        {
            if (this.AnnotationMode == AnnotationMode.Signature)
            {
                this.AnnotationMode = AnnotationMode.None;
            }


            OnSignatureModalViewDisappearing(EventArgs.Empty);
            CloseSignatureDialog();
        }

        /// <summary>
        /// Hides the overlay and adds back the touch listener removed in ShowSignatureDialog, so
        /// page touches reach the viewer again.
        /// </summary>
        internal void CloseSignatureDialog()
        {
            signatureViewOverlay?.Hide();
            this.AddTouchListener(this);
        }

        private void ShowPasswordDialog()
        {
            if (this.passwordDialog == null)
            {
                this.CreatePasswordDialog();
            }
            this.ShowDialog(passwordDialog!);
        }

        private void ShowHyperlinkDialog(string hyperlinkMessage, string hyperlinkUri)
        {
            // The display string wraps the link in a leading newline and a trailing question mark.
            // The Uri property keeps the raw link.
            string uri = "\n" + hyperlinkUri + "?"; 
            if (this.hyperlinkDialog == null)
            {
                this.CreateHyperlinkDialog();
            }
            if (this.hyperlinkDialog != null)
            {
                this.hyperlinkDialog.Uri = hyperlinkUri;
            }
            hyperlinkDialog?.SetContent(hyperlinkMessage, uri);
            ShowDialog(hyperlinkDialog!);
        }

        /// <summary>
        /// Closes the dialog and then releases the password event data.
        /// </summary>
        private void ClosePasswordDialog()
        {
            this.CloseDialog(passwordDialog!);
            UnloadPasswordEventArgs();
        }

        private void AddLoadingIndicator()
        {
            this.LoadingIndicator = new BusyIndicator();
            this.Children.Add(this.LoadingIndicator);
        }

        /// <summary>
        /// Creates the main scroll view and attaches its load, tap, zoom-completion,
        /// property-change and pan/zoom touch handlers. The tap and touch handlers are attached
        /// only if their sources exist at creation.
        /// </summary>
        private void AddScrollView()
        {
            this.ScrollView = CreateScrollView();
            ScrollView.Loaded += OnScrollViewLoaded;
            if (ScrollView.PresentedContent != null)
            {
                ScrollView.PresentedContent.Tapped += OnScrollViewTapped;
            }
            ScrollView.ZoomChangingCompleted += OnZoomChangingCompleted;
            ScrollView.PropertyChanged += OnScrollViewPropertyChanged;
            if (ScrollView.m_panZoomListener != null)
            {
                ScrollView.m_panZoomListener.OnTouch += M_panZoomListener_OnTouch;
            }
            
        }

        // Another version of CreateStampForDesktop (CalvaRo.AsyncHelpers.cs), written for a stamp model this part does not have
        // (CustomStampData, StampTypes, CustomStampUtils); the dialog's CustomStampCreated event is handled there.
        // private async void OnCustomStampCreated(object? sender, CustomStampEventArgs e)
        // {
        //     this.AnnotationMode = AnnotationMode.Stamp;
        //     CustomStampListView.CustomStampData = null;
        //     int index = CustomStampListView.CustomStampItemSource.IndexOf(e.CustomStampData);
        //     if (index == 0)
        //     {
        //         CustomStampListView.CustomStampItemSource.RemoveAt(0);
        //     }
        //     if (index == 1 && CustomStampListView.CustomStampItemSource.FirstOrDefault() == null)
        //     {
        //         CustomStampListView.CustomStampItemSource.RemoveAt(1);
        //     }
        //     int? borderHeight;
        //     int? borderWidth;
        //     if (e.CustomStampData.CustomStampType == StampTypes.CustomStatic)
        //     {
        //         if(e.CustomStampData?.BorderHeight == null || e.CustomStampData?.BorderWidth == null)
        //         {
        //             borderHeight = 60;
        //             borderWidth = 150;
        //             e.CustomStampData!.BorderHeight = borderHeight.Value;
        //             e.CustomStampData!.BorderWidth = borderWidth.Value;
        //         }
        //         else
        //         {
        //             borderHeight = e.CustomStampData?.BorderHeight;
        //             borderWidth = e.CustomStampData?.BorderWidth;
        //         }
        //         CreatedCustomStamp = e.CustomStampData;
        //         Bitmap? image = await CreateCustomImage(e.CustomStampData!.TextToDislay!, e.CustomStampData!.BorderWidth!.Value, e.CustomStampData!.BorderHeight!.Value);
        //#if NET8_0
        //         var jpegStream = new MemoryStream();
        //#else
        //         await using var jpegStream = new MemoryStream();
        //#endif
        //         if(image == null)
        //         {
        //             return;
        //         }
        //         await image!.OutputSeekableStreamAsync(jpegStream);
        //         CreatedCustomStamp!.BorderHeight = 0;
        //         CreatedCustomStamp!.BorderWidth = 0;
        //         CreatedCustomStamp.StampImageStream = jpegStream;
        //     }
        //     else if (e.CustomStampData?.StampImageStream != null)
        //     {
        //         if (e.CustomStampData?.BorderHeight == null || e.CustomStampData?.BorderWidth == null)
        //         {
        //             //Getting the dimensions from the image stream.
        //             Stream? imageStreamForSize = await CustomStampUtils.GetImageFromResource(e.CustomStampData.CustomStampType, e.CustomStampData.StampId);
        //             borderHeight = CustomStampUtils.GetImageHeightFromStream(imageStreamForSize);
        //             borderWidth = CustomStampUtils.GetImageWidthFromStream(imageStreamForSize);
        //             e.CustomStampData!.BorderHeight = borderHeight.Value;
        //             e.CustomStampData!.BorderWidth = borderWidth.Value;
        //         }
        //     }
        // }

        private void OnScrollViewTapped(object? sender, TapEventArgs e)
        {
            // Closes any open comment reply inputs before the tap is handled.
            this.CommentsPanel?.CloseActiveReplyInputs();
            // A tap on the pages is outside the dialog shown over them, and closes it before this
            // tap may open another.
            HandleOverlayViewTapped(sender, this.StickyNoteDialog?.IsOpen == true || this.MessageDialog?.IsOpen == true || this.AccountDialog?.IsOpen == true);
            // The tap point is in scroll view coordinates. Subtracting the scroll offsets gives
            // the Position reported in Tapped.
            PointF point = (PointF)e.TapPoint;
            GestureEventArgs eventArgs = new GestureEventArgs();
            if (this.HorizontalOffset != null && this.VerticalOffset != null)
            {
                double horizontalOffset = this.HorizontalOffset.Value, verticalOffset = this.VerticalOffset.Value;
                Size extend = new Size();
                // Single layout takes its offsets and extent from the current page's scroll view.
                // If that view or its extent is missing, the extent stays zero-sized, so any
                // positive vertical offset is reset to 0.
                if (this.PageLayoutMode == PageLayoutMode.Single)
                {
                    SinglePageScrollView? scrollView = GetCurrentSinglePageView(this.PageNumber);
                    if (scrollView != null && scrollView.ExtentSize.HasValue && scrollView.ViewportManager != null && m_documentManager != null)
                    {
                        extend = scrollView.ExtentSize.Value;
                        horizontalOffset = scrollView.ViewportManager.HorizontalOffset;
                        verticalOffset = scrollView.ViewportManager.VerticalOffset;
                    }
                    if (verticalOffset > extend.Height)
                    {
                        verticalOffset = 0;
                    }
                }
                Point position = new Point(point.X - horizontalOffset, point.Y - verticalOffset);
                eventArgs.Position = position;
            }
            // Returns −1 when the tap misses every page. PagePosition and PageNumber then keep
            // their defaults.
            var pageIndex = GetPageIndexFromScrollPoint((Point)point, out var tappedPoint);
            if (pageIndex != -1 && m_documentManager != null)
            {
                // Converts to page units by dividing by PageSizeMultiplier; for example, a tap at
                // (300, 400) with a multiplier of 1.5 gives (200, 266.67).
                Syncfusion.Drawing.PointF postion = new Syncfusion.Drawing.PointF((float)(tappedPoint.X / m_documentManager.PageSizeMultiplier), (float)(tappedPoint.Y / m_documentManager.PageSizeMultiplier));
                eventArgs.PagePosition = postion;
                eventArgs.PageNumber = pageIndex + 1;
            }
            // Tapped is raised before any annotation is created from this tap.
            this.Tapped?.Invoke(this, eventArgs);
            var pagePositionX = eventArgs.PagePosition.X;
            if (AnnotationMode == AnnotationMode.FreeText)
            {
                // New free text starts as an unconfirmed 100 x 28 box whose top-left is at the
                // tap. If the appearing handler cancels, the annotation is still added but not
                // marked as newly added.
                var annotation = new FreeTextAnnotation("", eventArgs.PageNumber, new RectF(pagePositionX, (float)eventArgs.PagePosition.Y, 100, 28));
                annotation.IsConfirmed = false;
                AnnotationModalViewAppearingEventArgs args = new AnnotationModalViewAppearingEventArgs(annotation);
                FreeTextModalViewAppearing?.Invoke(this, args);
                annotation.IsNewlyAdded = !args.Cancel;
                AddAnnotation(annotation);
            }
            if (AnnotationMode == AnnotationMode.StickyNote)
            {
                // The icon comes from the sticky note settings; a null StickyNote setting throws
                // here. The note is added empty and marked new, so its dialog opens editable.
                var annotation = new StickyNoteAnnotation(this.AnnotationSettings.StickyNote!.Icon, "", eventArgs.PageNumber, new Point(pagePositionX, eventArgs.PagePosition.Y));
                annotation.IsConfirmed = false;
                annotation.IsNewlyAdded = true;
                annotation.Author = this.AnnotationSettings.Author;
                AddAnnotation(annotation);
                // Collapse color and opacity mobile toolbar.
                if(ColorToolbarViewMobile?.FixedToolbarView != null)
                {
                    ColorToolbarViewMobile.FixedToolbarView.IsVisible = false;
                    //Mentioned that, if type the text and click the sticky icon, the annot-slider toolbar items, such as Opacity Arrow and Color toolbar items are expanded. so collapse them.
                    ColorToolbarViewMobile.IsStrokeColorToolbarVisible = false;
                    ColorToolbarViewMobile.IsFillColorToolbarVisible = false;
                }
                if(SliderToolbarViewMobile?.FixedToolbarView != null)
                {
                    SliderToolbarViewMobile.FixedToolbarView.IsVisible = false;
                    SliderToolbarViewMobile.IsThicknessToolbarVisible = false;
                    SliderToolbarViewMobile.IsFillOpacityToolbarVisible = false;
                }
                // Collapse sticky note mobile toolbar.
                if(StickyNoteIconsViewMobile?.ScrollableToolbar != null)
                {
                    StickyNoteIconsViewMobile.ScrollableToolbar.IsVisible = false;
                }
            }
            // If we stamp contents then the below part will perform the action
            if (AnnotationMode == AnnotationMode.Stamp)
            {
                var currentPoint = new PointF(pagePositionX, eventArgs.PagePosition.Y);
                // A standard stamp is used only when a stamp type is chosen and the custom stamp
                // flag is off.
                if (StandardStampListView?.StampType != null && this.CustomStampListView != null && !this.CustomStampListView.CustomStamp)
                {
                    StampAnnotation annotation = new StampAnnotation(this.StandardStampListView.StampType, eventArgs.PageNumber, currentPoint);
                    if (!string.IsNullOrEmpty(this.AnnotationSettings.Author))
                    {
                        annotation.Author = this.AnnotationSettings.Author;
                    }
                    // The stamp is being moved down irrespective of the stamp type.
                    // To rectify this we move the stamp up by half its height.
                    var boundsValue = new RectF(annotation.Bounds.X - annotation.Bounds.Width / 2, annotation.Bounds.Y - annotation.Bounds.Height / 2, annotation.Bounds.Width, annotation.Bounds.Height);
                    annotation.Bounds = boundsValue;
                    this.AddAnnotation(annotation);
                }
                else if (this.CustomStampListView != null)
                {
                    if (this.CustomStampListView.CustomStampData?.StampImageStream != null || CreatedCustomStamp != null)
                    {
                        if (this.CustomStampListView.CustomStamp)
                        {
                            if (this.CustomStampListView.CustomStampData != null)
                            {
                                // Pending stamp data is moved into CreatedCustomStamp and cleared
                                // from the list view, so it is used only once.
                                CreatedCustomStamp = this.CustomStampListView.CustomStampData;
                                this.CustomStampListView.CustomStampData = null;
                            }
                            if (CreatedCustomStamp != null && CreatedCustomStamp.StampImageStream != null && CreatedCustomStamp.BorderHeight != null && CreatedCustomStamp.BorderWidth != null)
                            {
                                // The custom stamp is centred on the tap, with 18 added to its
                                // height. For example, 150 x 60 at (200, 300) gives a rect at
                                // (125, 261) sized 150 x 78.
                                StampAnnotation annotation = new StampAnnotation(CreatedCustomStamp.StampImageStream, eventArgs.PageNumber, new RectF((float)(currentPoint.X - (double)CreatedCustomStamp.BorderWidth / 2), (float)(currentPoint.Y - ((double)CreatedCustomStamp.BorderHeight + 18) / 2), (float)(CreatedCustomStamp.BorderWidth ?? 0), (float)((CreatedCustomStamp.BorderHeight ?? 0) + 18)));
                                AddAnnotation(annotation);
                            }
                            // Both the flag and the stored stamp are cleared whether or not a
                            // stamp was added.
                            this.CustomStampListView.CustomStamp = false;
                            CreatedCustomStamp = null;
                        }
                    }
                }
                // Stamp mode ends after any tap in it, even when no stamp was placed.
                AnnotationMode = AnnotationMode.None;
            }
            // Close the stamp menu options if it is tapped outside stamp annot area
            if(StampMoreOptionLayoutViewDesktop != null && StampMoreOptionLayoutViewDesktop.IsVisible)
            {
                StampMoreOptionLayoutViewDesktop.IsVisible = false;
            }

            if (StandardStampListView != null && StandardStampListView.IsVisible)
            {
                StandardStampListView.IsVisible = false;
            }
            if (this.CustomStampListView != null && this.CustomStampListView.IsVisible)
            {
                this.CustomStampListView.IsVisible = false;
            }
            // Also closes the overlay toolbar.
            CloseOverlayToolbar(false);
            // The tapped page's annotation container takes the tap last, at its point on the page,
            // to select (or deselect) what is there. A page whose drawing has not ended has no
            // container yet; the page view takes the tap as the container hands it one on an empty
            // spot, which clears the selection.
            var tappedPage = this.PageLayoutMode == PageLayoutMode.Single ? GetCurrentSinglePageView(pageIndex + 1)?.Content as PdfPageView : DocumentView?.Children.OfType<PdfPageView>().FirstOrDefault(page => page.PageNumber == pageIndex + 1);
            // The forwarded tap carries the page point, not the screen point, with the original
            // tap count and device type.
            var pageTap = new TapEventArgs(tappedPoint, e.TapCount, e.PointerDeviceType);
            if (tappedPage?.Children.OfType<AnnotationContainerExt>().FirstOrDefault() is AnnotationContainerExt container)
            {
                container.OnTapToSelect(pageTap);
            }
            else if (AnnotationContainerExt.TakesTaps(this.AnnotationMode))
            {
                tappedPage?.OnTapped(pageTap);
            }
        }

        /// <summary>
        /// Searches the single page views for the one showing the given page. It returns null in
        /// continuous layout, or when no view shows that page.
        /// </summary>
        internal SinglePageScrollView? GetCurrentSinglePageView(int pageNumber)
        {
            SinglePageScrollView? currenView = null;
            if (this.PageLayoutMode == PageLayoutMode.Single)
            {
                for (int i = 0; i < this.SinglePageViewContainer?.Pages.Length; i++)
                {
                    SinglePageScrollView? view = this.SinglePageViewContainer?.Pages[i];
                    if (view != null && view.Content is PdfPageView decview && decview.PageNumber == pageNumber)
                    {
                        return view;
                    }
                }
            }
            return currenView;
        } 
        
        #endregion
    }
    #endregion
}
