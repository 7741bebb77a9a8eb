/*
 * Reacts to changes on the viewer's bindable properties and to events from its scroll view,
 * viewport manager, document manager, annotations loader and password dialog, and passes each
 * change on to the parts that depend on it. Static handlers cast the bindable to CalvaRo and
 * forward the new value to instance members, for example zoom, layout mode, form-field editing and
 * link navigation flags. Page number and page count flow from the managers into bindable
 * properties on the UI thread, and the desktop toolbar's previous and next buttons are enabled or
 * disabled from those values. The load success and load failure paths reset password state,
 * zoom-mode sizing and scroll position in a fixed order. Further helpers create, hide or restyle
 * the palettes, dropdowns, dialogs and toolbars.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        #region Property changed handlers

        /// <summary>
        /// Besides forwarding the new mode, this closes the overlay toolbar and the sticky note
        /// dialog, so neither stays open for an annotation mode that is no longer active.
        /// </summary>
        private static void OnAnnotationModeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                pdfViewer.OnAnnotationModeChanged((AnnotationMode)newValue);
                pdfViewer.CloseOverlayToolbar(false);
                pdfViewer.CloseDialog(pdfViewer.StickyNoteDialog, false);
            }
        }

        /// <summary>
        /// Forwards the new redaction mode to the instance method of the same name; bindables of
        /// any other type are ignored.
        /// </summary>
        private static void OnRedactionModeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                pdfViewer.OnRedactionModeChanged((RedactionMode)newValue);
            }
        }

        /// <summary>
        /// Turning persistence on forces ZoomMode back to Default. Turning it off, or receiving a
        /// value that is not a bool, changes nothing.
        /// </summary>
        private static void OnPersistZoomOnPageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                if (newValue is bool persistZoom && persistZoom)
                {
                    pdfViewer.ZoomMode = ZoomMode.Default;
                }
            }
        }

        /// <summary>
        /// Pushes the form-field editing flag to each place that hosts form fields: the annotations
        /// loader, the continuous document view and every page view in the single page container.
        /// Null parts are skipped, so the flag reaches only the parts that already exist.
        /// </summary>
        private static void OnAllowEditFormFieldsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer && newValue is bool allowEdit)
            {
                pdfViewer.annotationsLoader?.SetAllowEditFormFields(allowEdit);
                pdfViewer.DocumentView?.SetAllowEditFormFields(allowEdit);
                if (pdfViewer.SinglePageViewContainer != null)
                {
                    // Pages may hold null slots. Only entries whose content is a PdfPageView are
                    // updated.
                    for (int index = 0; index < pdfViewer.SinglePageViewContainer.Pages.Length; index++)
                    {
                        SinglePageScrollView page = pdfViewer.SinglePageViewContainer.Pages[index];
                        if (page != null && page.Content is PdfPageView pageView)
                        {
                            pageView.SetAllowEditFormFields(allowEdit);
                        }
                    }
                }

                // Turning editing off also closes any form field dialog that is already open;
                // turning it on opens nothing.
                if (!allowEdit)
                {
                    pdfViewer.CloseOpenFormFieldDialogs();
                }
            }
        }

        /// <summary>
        /// A non-null source is loaded only once the control has loaded. Before that it waits in
        /// DocumentSource, and OnScrollViewLoaded loads it. Setting the source to null unloads the
        /// current document.
        /// </summary>
        private static void OnDocumentSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                if (newValue != null)
                {
                    if (pdfViewer.m_isControlLoaded)
                    {
                        // The load is marked as asynchronous before it starts, and it reuses the
                        // stored password and flatten options.
                        pdfViewer.m_isAsynchronousLoadRequest = true;
                        pdfViewer.LoadDocumentSource(newValue, pdfViewer.m_password, pdfViewer.flattenOptions);
                    }
                }
                else
                {
                    pdfViewer.Unload();
                }
            }
        }

        private static void OnShowScrollHeadPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// The value is copied only when the annotations loader already exists; if the loader is
        /// null, this change is not applied here.
        /// </summary>
        private static void OnEnableDocumentLinkAnnotationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer && pdfViewer.annotationsLoader != null)
            {
                pdfViewer.annotationsLoader.EnableDocumentLinkNavigation = (bool)newValue;
            }
        }

        private static void OnEnableHyperlinkNavigationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer && pdfViewer.annotationsLoader != null)
            {
                // Follows the same rule as document link navigation: the flag reaches only an
                // existing loader.
                pdfViewer.annotationsLoader.EnableHyperlinkNavigation = (bool)newValue;
            }
        }

        /// <summary>
        /// Updates the text selection flag on the text info manager, then SetTextInfoManager
        /// applies it. Nothing happens while the manager is null.
        /// </summary>
        private static void OnEnableTextSelectionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer && pdfViewer.m_textInfoManager != null)
            {
                pdfViewer.m_textInfoManager.EnableTextSelection = (bool)newValue;
                pdfViewer.SetTextInfoManager();
            }
        }

        /// <summary>
        /// Applies double-tap zoom to the continuous scroll view's pan-zoom listener. It also
        /// applies it to the single page views when their container has pages. When that container
        /// is not ready, the value is stored in m_allowDoubleTapZoomRequest instead.
        /// </summary>
        private static void OnAllowDoubleTapZoomChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer && newValue is bool allowDoubleTapZoom)
            {
                if (pdfViewer.ScrollView != null && pdfViewer.ScrollView.m_panZoomListener != null)
                {
                    pdfViewer.ScrollView.m_panZoomListener.AllowDoubleTapZoom = allowDoubleTapZoom;
                }

                if (pdfViewer.SinglePageViewContainer != null && pdfViewer.SinglePageViewContainer.Pages != null)
                {
                    pdfViewer.SetSinglePageDoubleTapZoom(allowDoubleTapZoom);
                    // Returning here skips storing the request, because the single page views have
                    // already received the value.
                    return;
                }

                pdfViewer.m_allowDoubleTapZoomRequest = allowDoubleTapZoom;
            }
        }

        private static void OnPageNumberChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue != newValue)
            {
                if (bindable is CalvaRo pdfViewer)
                {
                    // The desktop toolbar's page entry is refreshed on every page change, in
                    // either layout.
                    if (pdfViewer.TopToolbarDesktop != null)
                    {
                        pdfViewer.TopToolbarDesktop.UpdatePageEntry();
                    }

                    // In single page layout each page keeps its own zoom. The current factor is
                    // re-applied to the newly shown page when a fit mode is active (fitted to that
                    // page first) or persistence is on.
                    if (pdfViewer.SinglePageViewContainer != null && pdfViewer.PageLayoutMode == PageLayoutMode.Single)
                    {
                        if (pdfViewer.ZoomMode != ZoomMode.Default || pdfViewer.PersistZoomOnPageChange)
                        {
                            // The order matters: ZoomTo reads ZoomFactor after the fit has had the
                            // chance to change it for the newly shown page.
                            pdfViewer.AdjustZoomForZoomMode(pdfViewer.ZoomMode);
                            pdfViewer.ZoomTo(pdfViewer.ZoomFactor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ZoomTo is called only when the view showing the zoom does not already hold the new
        /// value. This stops a loop: a zoom made by the scroll view sets ZoomFactor in
        /// OnScrollViewPropertyChanged and arrives here with a matching value, so it is not applied
        /// again. Afterwards the shared annotation zoom, the annotations, the sticky note position,
        /// ZoomMode and the mobile zoom view are updated.
        /// </summary>
        private static void OnZoomChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                double zoomFactor = (double)newValue;
                if (pdfViewer.PageLayoutMode == PageLayoutMode.Continuous)
                {
                    if (pdfViewer.ScrollView != null)
                    {
                        if (pdfViewer.ScrollView.ZoomFactor != zoomFactor)
                        {
                            pdfViewer.ZoomTo(zoomFactor);
                        }
                    }
                    else
                    {
                        // With no scroll view yet there is nothing to compare against, so the zoom
                        // is applied directly.
                        pdfViewer.ZoomTo(zoomFactor);
                    }
                }
                else if (pdfViewer.SinglePageViewContainer != null)
                {
                    // In single layout the comparison uses the current page's view, because each
                    // page keeps its own zoom. When that page view is null, ZoomTo is skipped.
                    SinglePageScrollView currentPage = pdfViewer.GetCurrentSinglePageView(pdfViewer.PageNumber);
                    if (currentPage != null && currentPage.ZoomFactor != zoomFactor)
                    {
                        pdfViewer.ZoomTo(zoomFactor);
                    }
                }
                else
                {
                    pdfViewer.ZoomTo(zoomFactor);
                }

                // AnnotationConstants.ZoomFactor is set through the type rather than this
                // instance, so the value is shared by every viewer instance.
                AnnotationConstants.ZoomFactor = zoomFactor;
                pdfViewer.annotationsLoader?.RefreshAnnotations();
                pdfViewer.PositionStickyNoteOnZoom();

                // Any zoom change outside a zoom-mode change, single page setup or new document
                // load drops the fit mode. Example: setting ZoomFactor to 1.5 directly while a fit
                // mode is active sets ZoomMode back to Default.
                if (!pdfViewer.IsZoomModeChanging && !pdfViewer.IsSinglePageScrollViewInitializing && !pdfViewer.m_newDocumentLoad)
                {
                    pdfViewer.ZoomMode = ZoomMode.Default;
                }

                // The mobile zoom view is shown when ZoomMode is Default and the zoom view itself
                // is visible, and hidden when any other mode is active. Both checks run after the
                // reset above, so they see its new ZoomMode.
                if (pdfViewer.TopToolbarMobile != null)
                {
                    if (pdfViewer.TopToolbarMobile.ZoomView?.View != null && pdfViewer.TopToolbarMobile.ZoomView.IsVisible && pdfViewer.ZoomMode == ZoomMode.Default)
                    {
                        pdfViewer.TopToolbarMobile.ZoomView.View.IsVisible = true;
                    }
                }

                if (pdfViewer.TopToolbarMobile != null)
                {
                    if (pdfViewer.TopToolbarMobile.ZoomView?.View != null && pdfViewer.ZoomMode != ZoomMode.Default)
                    {
                        pdfViewer.TopToolbarMobile.ZoomView.View.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// A viewport height change, once a document is loaded, refreshes the viewport manager's
        /// scroll data and re-runs zoom-mode sizing for the new height. A zoom change copies the
        /// scroll view's zoom into ZoomFactor, which then reaches OnZoomChanged. Every property
        /// change then refreshes the desktop previous and next buttons.
        /// </summary>
        private void OnScrollViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ViewportHeight":
                    // Height changes that arrive before the document has loaded are ignored;
                    // OnDocumentLoaded runs the zoom-mode sizing itself.
                    if (!m_isDocumentLoaded)
                    {
                        return;
                    }

                    if (ScrollView != null)
                    {
                        // The viewport manager receives the new height before zoom-mode sizing
                        // runs on the next step.
                        m_viewportManager?.UpdateScrollData(ScrollView.ScrollX, ScrollView.ScrollY, ScrollView.ViewportWidth, ScrollView.ViewportHeight, false, false);
                    }

                    AdjustZoomForZoomMode(this.ZoomMode);
                    break;
                case "ZoomFactor":
                    if (ScrollView != null)
                    {
                        ZoomFactor = ScrollView.ZoomFactor;
                    }

                    break;
            }

            // These checks run on every scroll view property change, not only the two cases above.
            // On page 1, previous is disabled and next is enabled if there are more pages; on the
            // last page it is the reverse; with a single page both are disabled. Example:
            // PageCount 1 with PageNumber 1 meets all three conditions, and every queued update
            // leaves both buttons disabled.
            if (TopToolbarDesktop != null && TopToolbarDesktop.PreviousPage != null && PageNumber == 1)
            {
                // The button states are set inside DispatcherUtils.Dispatch, the same call the
                // document handler below uses to reach the UI thread.
                DispatcherUtils.Dispatch(this, () =>
                {
                    TopToolbarDesktop.PreviousPage.IsEnabled = false;
                    if (TopToolbarDesktop.NextPage != null && PageCount > 1)
                    {
                        TopToolbarDesktop.NextPage.IsEnabled = true;
                    }
                });
            }

            if (TopToolbarDesktop != null && TopToolbarDesktop.NextPage != null && PageNumber == PageCount)
            {
                DispatcherUtils.Dispatch(this, () =>
                {
                    TopToolbarDesktop.NextPage.IsEnabled = false;
                    if (TopToolbarDesktop.PreviousPage != null && PageCount > 1)
                    {
                        TopToolbarDesktop.PreviousPage.IsEnabled = true;
                    }
                });
            }

            if (TopToolbarDesktop != null && TopToolbarDesktop.PreviousPage != null && TopToolbarDesktop.NextPage != null && PageCount == 1)
            {
                DispatcherUtils.Dispatch(this, () =>
                {
                    TopToolbarDesktop.PreviousPage.IsEnabled = false;
                    TopToolbarDesktop.NextPage.IsEnabled = false;
                });
            }
        }

        /// <summary>
        /// Keeps PageNumber in step with the viewport manager's current page, then updates the
        /// outline view, the page command availability and the desktop navigation buttons.
        /// </summary>
        private void OnViewportPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPageNumber")
            {
                // Also raised off the UI thread (a load unloading the last document, a search, the scroll
                // view's data timer): the page number and the views are then set on the UI thread.
                if (Dispatcher.IsDispatchRequired)
                {
                    // The handler queues itself again on the dispatcher with the same arguments
                    // and returns, so the remaining code runs only on the UI thread.
                    Dispatcher.Dispatch(() => OnViewportPropertyChanged(sender, e));
                    return;
                }

                if (m_viewportManager != null)
                {
                    PageNumber = m_viewportManager.CurrentPageNumber;
                }

                // Uses PageNumber after the viewport manager's value has been copied into it
                // above.
                this.OutlineView?.UpdateOutlineViewPageNumber(PageNumber);
                RefreshPageCommandCanExecutes();
                // Only the first matching branch runs: first page, last page, or a page in
                // between. Example: with PageCount 5, PageNumber 3 reaches the third branch and
                // enables both buttons, while PageNumber 5 disables next and enables previous.
                if (TopToolbarDesktop != null && TopToolbarDesktop.PreviousPage != null && TopToolbarDesktop.NextPage != null)
                {
                    if (PageNumber == 1)
                    {
                        DispatcherUtils.Dispatch(this, () =>
                        {
                            TopToolbarDesktop.PreviousPage.IsEnabled = false;
                            if (TopToolbarDesktop.NextPage != null && PageCount > 1)
                            {
                                TopToolbarDesktop.NextPage.IsEnabled = true;
                            }
                        });
                        return;
                    }

                    if (PageNumber == PageCount)
                    {
                        DispatcherUtils.Dispatch(this, () =>
                        {
                            TopToolbarDesktop.NextPage.IsEnabled = false;
                            if (TopToolbarDesktop.PreviousPage != null && PageCount > 1)
                            {
                                TopToolbarDesktop.PreviousPage.IsEnabled = true;
                            }
                        });
                        return;
                    }

                    if (PageNumber > 1 && PageNumber < PageCount)
                    {
                        DispatcherUtils.Dispatch(this, () =>
                        {
                            TopToolbarDesktop.PreviousPage.IsEnabled = true;
                            TopToolbarDesktop.NextPage.IsEnabled = true;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// PageCount is read before dispatching, so the value set is the one present when the event
        /// fired. PageSizeMultiplier is copied to both the viewport manager and the annotation
        /// settings, so the two hold the same value.
        /// </summary>
        private void OnDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PageCount")
            {
                if (m_documentManager != null)
                {
                    // Also raised on the load's thread: the page count is set on the UI thread.
                    int pageCount = m_documentManager.PageCount;
                    DispatcherUtils.Dispatch(this, () => PageCount = pageCount);
                }
            }
            else if (e.PropertyName == "PageSizeMultiplier" && m_documentManager != null && m_viewportManager != null)
            {
                m_viewportManager.PageSizeMultiplier = m_documentManager.PageSizeMultiplier;
                this.AnnotationSettings.PageSizeMultiplier = m_documentManager.PageSizeMultiplier;
            }
        }

        private static void OnPageLayoutModeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                // Forwards the new layout mode to the instance method of the same name.
                pdfViewer.OnPageLayoutModeChanged((PageLayoutMode)newValue);
            }
        }

        private static void OnZoomModeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                // Forwards the new zoom mode to the instance method of the same name.
                pdfViewer.OnZoomModeChanged((ZoomMode)newValue);
            }
        }

        #endregion

        #region Annotation and link handlers

        /// <summary>
        /// A button field with a destination scrolls to that page index and point. A signature
        /// field without a signature receives focus and opens the signature dialog. Both checks are
        /// made for each tap.
        /// </summary>
        private void AnnotationsLoader_FormFieldTapped(object sender, FormFieldEventArgs e)
        {
            // A null loader does not block the tap; only a loader that reports editing as off
            // does.
            if (annotationsLoader != null && !annotationsLoader.AllowEditFormFields)
            {
                return;
            }

            if (e.FormField is ButtonFormField buttonField && buttonField.Destination != null)
            {
                int pageIndex = buttonField.Destination.PageIndex;
                PointF location = new PointF(buttonField.Destination.Location.X, buttonField.Destination.Location.Y);
                ScrollToLocation(pageIndex, location);
            }

            if (e.FormField is SignatureFormField signatureField && signatureField.Signature == null)
            {
                signatureField.OnFocusChanged(true);
                ShowSignatureDialog(signatureField);
            }
        }

        /// <summary>
        /// Taps are ignored while the sticky note dialog is attached to a parent. A link with an
        /// empty URI is treated as an internal destination. A link with a URI raises
        /// HyperlinkClicked, and the built-in dialog is shown unless a handler marks the event
        /// handled.
        /// </summary>
        private async void AnnotationsLoader_LinkTapped(object sender, LinkTappedEventArgs e)
        {
            bool isStickyNoteDialogOpen = this.StickyNoteDialog != null && this.StickyNoteDialog.Parent != null;
            if (e.LinkView != null && !isStickyNoteDialogOpen)
            {
                LinkView linkView = e.LinkView;
                // An internal link is followed only when document link navigation is enabled. With
                // it disabled, the branch below does not match either, because it needs a
                // non-empty URI, so the tap does nothing.
                if (string.IsNullOrEmpty(linkView.Uri) && EnableDocumentLinkNavigation)
                {
                    if (linkView.Destination.HasValue && m_documentManager != null && m_documentManager.PagesBoundsInfo != null)
                    {
                        // The link is tinted, stays tinted for at least 50 ms, and the tint is
                        // cleared after navigating.
                        linkView.BackgroundColor = Color.FromArgb("#D0BCFF");
                        await Task.Delay(50);
                        // Worked example: ZoomFactor 2 and PageSizeMultiplier 0.5 give a scale of
                        // 1. A destination of (100, 200) on a page whose bounds start at left 0
                        // and top 1000 then becomes a scroll offset of (100, 2200). Page bounds
                        // are multiplied by ZoomFactor alone, while destination points are
                        // multiplied by zoom times multiplier.
                        double scale = ZoomFactor * m_documentManager.PageSizeMultiplier;
                        Rect pageBounds = Rect.Zero;
                        // DestinationPageNumber is one-based while the keys are zero-based. A
                        // missing key leaves the bounds at zero, which measures the destination
                        // from the document's top-left.
                        if (m_documentManager.PagesBoundsInfo.ContainsKey(linkView.DestinationPageNumber - 1))
                        {
                            pageBounds = m_documentManager.PagesBoundsInfo[linkView.DestinationPageNumber - 1];
                        }

                        double pageTop = pageBounds.Top * ZoomFactor;
                        double pageLeft = pageBounds.Left * ZoomFactor;
                        double destinationX = linkView.Destination.Value.X * scale;
                        double destinationY = linkView.Destination.Value.Y * scale;
                        // Negative destination coordinates are clamped to zero, so the offset
                        // never falls before the page's left or top edge.
                        destinationX = destinationX < 0d ? 0d : destinationX;
                        destinationY = destinationY < 0d ? 0d : destinationY;
                        if (this.PageLayoutMode == PageLayoutMode.Continuous)
                        {
                            ScrollToOffset(destinationX + pageLeft, destinationY + pageTop);
                        }
                        else if (this.SinglePageViewContainer != null)
                        {
                            // In single layout only the page changes; the destination point inside
                            // that page is not used.
                            GoToPage(linkView.DestinationPageNumber);
                        }

                        linkView.BackgroundColor = Colors.Transparent;
                    }
                }
                else if (EnableHyperlinkNavigation && !string.IsNullOrEmpty(linkView.Uri) && CanInvokeHyperlinkClickedEvent())
                {
                    // Hyperlinks are handled only when navigation is enabled and
                    // CanInvokeHyperlinkClickedEvent allows it. The built-in dialog shows args.Uri
                    // rather than linkView.Uri.
                    HyperlinkClickedEventArgs args = new HyperlinkClickedEventArgs(linkView.Uri);
                    HyperlinkClicked?.Invoke(this, args);
                    if (!args.Handled)
                    {
                        ShowHyperlinkDialog(CalvaRoResources.GetLocalizedString("OpenWebPage"), args.Uri);
                    }
                }
            }
        }

        #endregion

        #region Loading

        /// <summary>
        /// The handler unsubscribes itself at the end, so it runs for the first Loaded event of the
        /// scroll view. Marking the control as loaded lets later DocumentSource changes load at
        /// once, and any source set earlier is loaded here.
        /// </summary>
        private void OnScrollViewLoaded(object sender, EventArgs e)
        {
            DispatcherUtils.Dispatch(this, () =>
            {
                // The density is read inside a dispatched action, while the rest of the method
                // continues without waiting for it.
                m_density = DeviceDisplay.MainDisplayInfo.Density;
            });
            m_isControlLoaded = true;
            if (DocumentSource != null)
            {
                // Uses the stored password and flatten options, just as OnDocumentSourceChanged
                // does.
                LoadDocumentSource(DocumentSource, m_password, flattenOptions);
            }

            if (ScrollView != null)
            {
                ScrollView.Loaded -= OnScrollViewLoaded;
            }
        }

        #endregion

        #region Liquid glass effect

        /// <summary>
        /// Applies the flag to the dialogs, dropdowns, toolbars and palettes that already exist.
        /// The Create helpers below pass EnableLiquidGlassEffect to the views they make. The cast
        /// to bool runs before the type check.
        /// </summary>
        private static void OnIsLiquidGlassEffectEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            bool isEnabled = (bool)newValue;
            if (bindable is CalvaRo pdfViewer)
            {
                pdfViewer.SetLiquidGlassEffectForDialogs(isEnabled);
                pdfViewer.SetLiquidGlassEffectForDropDown(isEnabled);
                pdfViewer.SetLiquidGlassEffectForToolbar(isEnabled);
                pdfViewer.SetLiquidGlassEffectForColorPalette(isEnabled);
            }
        }

        /// <summary>
        /// Each toolbar is optional, and null ones are skipped.
        /// </summary>
        private void SetLiquidGlassEffectForToolbar(bool isEnabled)
        {
            TopToolbarDesktop?.SetLiquidGlassEffect(isEnabled);
            this.AnnotationsToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            ShapeAnnotationsToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.FreeTextSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.InkSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.EraserSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.LineSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.ArrowSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.RectangleSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.CircleSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.PolygonSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.PolylineSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.HighlightAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.StrikeOutAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.UnderlineAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.SquigglyAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.StickyNoteSecondaryAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.StampAnnotationToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            TextMarkupToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
            this.RedactionToolbarViewDesktop?.SetLiquidGlassEffect(isEnabled);
        }

        /// <summary>
        /// Palettes that have not been created yet are skipped.
        /// </summary>
        private void SetLiquidGlassEffectForColorPalette(bool isEnabled)
        {
            this.ColorPalette?.SetLiquidGlassEffect(isEnabled);
            this.StrokeAndFillColorPalette?.SetLiquidGlassEffect(isEnabled);
            this.FreeTextColorPalette?.SetLiquidGlassEffect(isEnabled);
            this.ThicknessPalette?.SetLiquidGlassEffect(isEnabled);
            this.OpacityPalette?.SetLiquidGlassEffect(isEnabled);
        }

        private void SetLiquidGlassEffectForDropDown(bool isEnabled)
        {
            ViewModeOptionsLayout?.SetLiquidGlassEffect(isEnabled);
            PageSizeListViewLayout?.SetLiquidGlassEffect(isEnabled);
            StampMoreOptionLayoutViewDesktop?.SetLiquidGlassEffect(isEnabled);
            FontSizeListViewLayout?.SetLiquidGlassEffect(isEnabled);
            TextMarkupListViewLayout?.SetLiquidGlassEffect(isEnabled);
            ShapeAnnotationListViewLayout?.SetLiquidGlassEffect(isEnabled);
            StickyNoteIconListViewLayout?.SetLiquidGlassEffect(isEnabled);
            StandardStampListView?.SetLiquidGlassEffect(isEnabled);
            this.CustomStampListView?.SetLiquidGlassEffect(isEnabled);
        }

        /// <summary>
        /// RedactionPageDialog is set through ApplyLiquidGlassEffect, while every other dialog uses
        /// SetLiquidGlassEffect.
        /// </summary>
        private void SetLiquidGlassEffectForDialogs(bool isEnabled)
        {
            this.SearchDialog?.SetLiquidGlassEffect(isEnabled);
            passwordDialog?.SetLiquidGlassEffect(isEnabled);
            this.OutlineView?.SetLiquidGlassEffect(isEnabled);
            signatureViewOverlay?.SetLiquidGlassEffect(isEnabled);
            CustomStampViewDialog?.SetLiquidGlassEffect(isEnabled);
            StampViewDialogMobile?.SetLiquidGlassEffect(isEnabled);
            messageDialog?.SetLiquidGlassEffect(isEnabled);
            hyperlinkDialog?.SetLiquidGlassEffect(isEnabled);
            this.RedactionDialog?.SetLiquidGlassEffect(isEnabled);
            this.RedactionPageDialog?.ApplyLiquidGlassEffect(isEnabled);
        }

        #endregion

        #region Document events

        /// <summary>
        /// When zoom changing completes, the continuous document view refreshes its pages.
        /// </summary>
        private void OnZoomChangingCompleted(object sender, EventArgs e)
        {
            DocumentView?.RefreshPages();
        }

        /// <summary>
        /// Unloading and hiding the busy indicator come first. A wrong password while the password
        /// dialog is open keeps the dialog and the pending request so the user can try again.
        /// Otherwise the pending request and the backup inputs are cleared; a cancellation is
        /// reported through NotifyDocumentLoadingFailed, and any other failure goes to
        /// InvokeDocumentLoadFailed.
        /// </summary>
        private void OnDocumentLoadingFailed(object sender, DocumentLoadFailedEventArgs e)
        {
            Unload();
            LoadingIndicator?.CanShowBusy(false);
            // The wrong-password case is recognised by exact message text, so any change to that
            // message where it is raised stops this retry path.
            if (e != null && e.Message == "Can't open an encrypted document. The password is invalid." && passwordDialog != null && passwordDialog.IsOpen)
            {
                passwordDialog.NotifyInvalidPassword();
                return;
            }

            UnloadPasswordEventArgs();
            ClearBackupLoadInputs();
            if (e != null && e.Message == "Document loading has been cancelled")
            {
                NotifyDocumentLoadingFailed(null, e.Message);
                return;
            }

            InvokeDocumentLoadFailed(e);
        }

        /// <summary>
        /// On the UI thread, resets the password dialog and then closes it.
        /// </summary>
        private void OnPasswordVerified(object sender, EventArgs e)
        {
            DispatcherUtils.Dispatch(this, () =>
            {
                passwordDialog?.Reset();
                ClosePasswordDialog();
            });
        }

        /// <summary>
        /// Closing the password dialog counts as cancelling the load, and it uses the same message
        /// that OnDocumentLoadingFailed checks for.
        /// </summary>
        private void PasswordDialog_CloseRequested(object sender, EventArgs e)
        {
            ClosePasswordDialog();
            NotifyDocumentLoadingFailed(null, "Document loading has been cancelled");
        }

        /// <summary>
        /// Retries loading the document that asked for a password, using the password typed into
        /// the dialog. Nothing happens when no request is pending or the dialog is null.
        /// </summary>
        private void PasswordDialog_OnSubmitted(object sender, EventArgs e)
        {
            if (m_passwordRequestedEventArgs != null && passwordDialog != null)
            {
                LoadDocumentSource(m_passwordRequestedEventArgs.DocumentSource, passwordDialog.Password, flattenOptions);
            }
        }

        /// <summary>
        /// Finishes a load in this order: clear the password request, enable the desktop icons and
        /// hide undo and redo, set up the page layout, run zoom-mode sizing, place the document,
        /// and hide the busy indicator. It then raises DocumentLoaded, or unloads and reports a
        /// cancellation if the load's token was cancelled in the meantime.
        /// </summary>
        internal void OnDocumentLoaded(DocumentLoadedEventArgs e)
        {
            UnloadPasswordEventArgs();
            if (TopToolbarDesktop != null)
            {
                TopToolbarDesktop.EnablePrimaryToolbarIcons();
            }

            if (TopToolbarDesktop?.UndoView?.View != null)
            {
                TopToolbarDesktop.UndoView.View.IsVisible = false;
            }

            if (TopToolbarDesktop?.RedoView?.View != null)
            {
                TopToolbarDesktop.RedoView.View.IsVisible = false;
            }

            if (m_viewportManager != null && ScrollView != null)
            {
                if (this.PageLayoutMode == PageLayoutMode.Single)
                {
                    // A pending request for single layout switches the view mode now and resets
                    // the request to Continuous, so the switch is made only once. Otherwise the
                    // existing single page container is initialised at the viewport manager's
                    // current page.
                    if (m_pageLayoutModeRequest == PageLayoutMode.Single)
                    {
                        SwitchToSinglePageViewMode();
                        m_pageLayoutModeRequest = PageLayoutMode.Continuous;
                    }
                    else
                    {
                        this.SinglePageViewContainer?.Intialize(m_viewportManager.CurrentPageNumber, false);
                    }
                }

                // Zoom-mode sizing runs once the page layout for the new document is in place, and
                // before the document is put at the top-left, so the fit's zoom (about the scroll
                // view's offset) does not scroll it back to where the last document was. It fits the
                // page the document opens at: the scroll view, at the last document's offsets until
                // then, may have reported them against the new page bounds (its data timer), a later page.
                if (!m_goToPageRequest.HasValue && !m_scrollToRequest.HasValue)
                    m_viewportManager.UpdateScrollData(0d, 0d, ScrollView.ViewportWidth, ScrollView.ViewportHeight, false, false);
                AdjustZoomForZoomMode(this.ZoomMode);

                // A fresh document starts at the top-left, the scroll view too, unless a GoToPage or
                // ScrollTo request is pending. Pending requests are consumed here so they apply only once.
                if (!m_goToPageRequest.HasValue && !m_scrollToRequest.HasValue)
                {
                    m_viewportManager.UpdateScrollData(0d, 0d, ScrollView.ViewportWidth, ScrollView.ViewportHeight, false, false);
                    ScrollView.ScrollToWithoutEvent(0d, 0d);
                }
                else
                {
                    m_goToPageRequest = null;
                    m_scrollToRequest = null;
                }
            }

            LoadingIndicator?.CanShowBusy(false);
            // A null token source means there was nothing that could cancel the load, so the load
            // counts as complete.
            if (m_cancellationTokenSource == null || !m_cancellationTokenSource.IsCancellationRequested)
            {
                DocumentLoaded?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // A load cancelled after it finished is undone and reported as cancelled, and
                // DocumentLoaded is not raised.
                Unload();
                NotifyDocumentLoadingFailed(null, "Document loading has been cancelled");
            }
        }

        #endregion

        #region Toolbar helpers

        /// <summary>
        /// After a modification, enables undo and disables redo on the mobile and desktop toolbars.
        /// Visibility is only ever turned on, and only for items that the named toolbar in Toolbars
        /// marks visible, so a hidden ToolbarItem stays hidden. Nothing happens when no
        /// modification has been made.
        /// </summary>
        private void UpdateUndoRedoButtons()
        {
            if (modificationMade)
            {
                if (TopToolbarMobile?.UndoView?.View != null)
                {
                    if (TopToolbarMobile?.RedoView?.View != null && TopToolbarMobile.Name != null)
                    {
                        DispatcherUtils.Dispatch(this, () =>
                        {
                            // The item is looked up inside the dispatched action, so it reflects
                            // the toolbar items as they are when the action runs.
                            ToolbarItem undoItem = Toolbars.GetByName(TopToolbarMobile.Name)?.Items?.GetByName("Undo");
                            if (undoItem != null)
                            {
                                if (undoItem.IsVisible)
                                {
                                    TopToolbarMobile.UndoView.View.IsVisible = true;
                                }

                                TopToolbarMobile.UndoView.View.IsEnabled = true;
                            }

                            ToolbarItem redoItem = Toolbars.GetByName(TopToolbarMobile.Name)?.Items?.GetByName("Redo");
                            if (redoItem != null)
                            {
                                if (redoItem.IsVisible)
                                {
                                    TopToolbarMobile.RedoView.View.IsVisible = true;
                                }

                                TopToolbarMobile.RedoView.View.IsEnabled = false;
                            }
                        });
                    }
                }

                if (TopToolbarDesktop?.UndoView?.View != null)
                {
                    if (TopToolbarDesktop.RedoView?.View != null && TopToolbarDesktop.Name != null)
                    {
                        DispatcherUtils.Dispatch(this, () =>
                        {
                            // The desktop lookup follows the mobile one: undo is enabled, redo is
                            // disabled, and visibility follows the item.
                            ToolbarItem undoItem = Toolbars.GetByName(TopToolbarDesktop.Name)?.Items?.GetByName("Undo");
                            if (undoItem != null)
                            {
                                if (undoItem.IsVisible)
                                {
                                    TopToolbarDesktop.UndoView.View.IsVisible = true;
                                }

                                TopToolbarDesktop.UndoView.View.IsEnabled = true;
                            }

                            ToolbarItem redoItem = Toolbars.GetByName(TopToolbarDesktop.Name)?.Items?.GetByName("Redo");
                            if (redoItem != null)
                            {
                                if (redoItem.IsVisible)
                                {
                                    TopToolbarDesktop.RedoView.View.IsVisible = true;
                                }

                                TopToolbarDesktop.RedoView.View.IsEnabled = false;
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The close helpers only set IsVisible to false; the view stays created and attached, and
        /// a null view is skipped.
        /// </summary>
        internal void CloseViewModeListViewDesktop()
        {
            if (ViewModeOptionsLayout != null)
            {
                ViewModeOptionsLayout.IsVisible = false;
            }
        }

        internal void ClosePageSizeToolbarView()
        {
            if (PageSizeListViewLayout != null)
            {
                PageSizeListViewLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// The palette is created, given the current liquid glass flag, added to Children and then
        /// hidden, so it exists in the tree before it is first shown.
        /// </summary>
        internal void CreateColorPalette()
        {
            this.ColorPalette = new ColorPalette(this);
            this.ColorPalette.SetLiquidGlassEffect(EnableLiquidGlassEffect);
            this.Children.Add(this.ColorPalette);
            this.ColorPalette.IsVisible = false;
        }

        internal void CloseFontSizeListView()
        {
            if (FontSizeListViewLayout != null)
            {
                FontSizeListViewLayout.IsVisible = false;
            }
        }

        internal void CreateOpacityPalette()
        {
            this.OpacityPalette = new OpacityPalette(this);
            this.OpacityPalette.SetLiquidGlassEffect(EnableLiquidGlassEffect);
            this.Children.Add(this.OpacityPalette);
            this.OpacityPalette.IsVisible = false;
        }

        internal void CreateFreeTextColorPalette()
        {
            this.FreeTextColorPalette = new FreeTextColorPalette(this);
            this.FreeTextColorPalette.SetLiquidGlassEffect(EnableLiquidGlassEffect);
            this.Children.Add(this.FreeTextColorPalette);
            this.FreeTextColorPalette.IsVisible = false;
        }

        internal void CreateThicknessPalette()
        {
            this.ThicknessPalette = new ThicknessPalette(this);
            this.ThicknessPalette.SetLiquidGlassEffect(EnableLiquidGlassEffect);
            this.Children.Add(this.ThicknessPalette);
            this.ThicknessPalette.IsVisible = false;
        }

        /// <summary>
        /// Unlike the palette helpers, the stamp dialog is created only while CustomStampViewDialog
        /// is null, subscribes CreateStampForDesktop to CustomStampCreated, and is not added to
        /// Children here.
        /// </summary>
        internal void CreateCustomStampDialog()
        {
            if (CustomStampViewDialog == null)
            {
                CustomStampViewDialog = new CustomStampDialog(this);
                CustomStampViewDialog.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                CustomStampViewDialog.CustomStampCreated += CreateStampForDesktop;
            }
        }

        internal void CloseStickyNoteIconsListViewDesktop()
        {
            if (StickyNoteIconListViewLayout != null)
            {
                StickyNoteIconListViewLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Hides the palette without removing it, so the same instance can be shown again.
        /// </summary>
        internal void CloseColorPalette()
        {
            if (this.ColorPalette != null)
            {
                this.ColorPalette.IsVisible = false;
            }
        }

        internal void ClosePageSizeDrowdown()
        {
            if (PageSizeListViewLayout != null)
            {
                PageSizeListViewLayout.IsVisible = false;
            }
        }

        internal void CloseOpacityPalette()
        {
            if (this.OpacityPalette != null)
            {
                this.OpacityPalette.IsVisible = false;
            }
        }

        internal void CloseFreeTextColorPalette()
        {
            if (this.FreeTextColorPalette != null)
            {
                this.FreeTextColorPalette.IsVisible = false;
            }
        }

        #endregion
    }
}
