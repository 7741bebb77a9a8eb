/*
 * Closes a loaded document and resets the viewer, converts points between the client area, the
 * scrolled content and PDF page space, and drives redaction: the properties and page-selection
 * dialogs, adding and removing redaction marks, and applying them. The coordinate methods share
 * one set of inputs: HorizontalOffset and VerticalOffset, ZoomFactor, PageSizeMultiplier and the
 * stored per-page bounds in PagesBoundsInfo. They branch on PageLayoutMode, taking sizes from
 * ScrollView in continuous mode and from the current single-page view otherwise. Marks reach the
 * views through AddRedactionWithoutNotification and RemoveRedactionWithoutNotification, and the
 * public add and remove methods also register a RedactionAddRemoveCommand with the change tracker.
 * Each dialog is built on its first show inside a dimming Grid overlay added to Children, and is
 * afterwards shown and hidden by toggling that overlay's IsVisible.
 */
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.PdfViewer.Helpers;
using Syncfusion.Maui.Themes;
using Syncfusion.PdfToImageConverter;
using Syncfusion.Pdf.Parsing;
using Syncfusion.PdfViewer.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;
using Size = Microsoft.Maui.Graphics.Size;
using Rect = Microsoft.Maui.Graphics.Rect;
using Color = Microsoft.Maui.Graphics.Color;
using Point = Microsoft.Maui.Graphics.Point;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using PdfAnnotation = Syncfusion.Pdf.Interactive.PdfAnnotation;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a control to view or render local or streamed PDF document.
    /// </summary>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        #region Internal Properties

        //To close the document and release the resources related to it.
        internal void Unload()
        {
            ResetState();
            // Changes to bindable properties and view work are queued through
            // DispatcherUtils.Dispatch instead of being made inline, while the plain state fields
            // around them are reset directly on the calling thread.
            DispatcherUtils.Dispatch(this, () => SetValue(IsCommentsPanelVisibleProperty, false));
            // Clearing the loaded flag and allowing double-tap zoom requests again means the next
            // document starts with double-tap zoom enabled.
            m_isDocumentLoaded = false;
            m_allowDoubleTapZoomRequest = true;
            UnloadDocumentResources();
            // The search manager is cleared and then dropped, so any search state from the closed
            // document is released and nothing from it carries over to the next load.
            m_textSearchManager?.Clear();
            m_textSearchManager = null;
            // The search dialog is cleared on the dispatcher like the other UI changes, so its
            // fields no longer show results from the closed document.
            DispatcherUtils.Dispatch(this, () => SearchDialog?.Clear());
            // The focused sticky note belongs to the closed document, so the reference is cleared
            // here.
            focusedStickyNote = null;
            // OverscanCount is forced to 1 while no document is loaded. A different value is kept
            // in m_overscanCountRequest, and pageBufferPerSideModifiedInternal marks that the
            // change was made by this method. Example: OverscanCount 3 leaves
            // m_overscanCountRequest = 3 and OverscanCount = 1, while OverscanCount 1 stores null
            // and the flag stays false.
            if (OverscanCount != 1)
            {
                m_overscanCountRequest = OverscanCount;
                OverscanCount = 1;
                pageBufferPerSideModifiedInternal = true;
            }
            else
            {
                m_overscanCountRequest = null;
                pageBufferPerSideModifiedInternal = false;
            }
            // No signature item from the closed document stays selected.
            SignatureHelper.CurrentSignatureItem = null;
            // Views are unloaded on the dispatcher, and DocumentUnloaded fires only after they are
            // gone. Their zoom back to 1 is not the user's, so it keeps the zoom mode.
            DispatcherUtils.Dispatch(this, () =>
            {
                // The flag is set only around UnloadViews and cleared again before
                // DocumentUnloaded is raised, so handlers of that event see it as false.
                IsZoomModeChanging = true;
                UnloadViews();
                IsZoomModeChanging = false;
                DocumentUnloaded?.Invoke(this, EventArgs.Empty);
            });
            // Disabling the desktop toolbar icons is queued as a separate dispatch after the
            // unload work.
            DispatcherUtils.Dispatch(this, () =>
            {
                TopToolbarDesktop?.DisablePrimaryToolbarIcons();
            });
        }

        #endregion

        #region Public APIs

        /// <summary>
        /// Returns the number of the page which contains the provided client point.
        /// </summary>
        public int GetPageNumberFromClientPoint (Point clientPoint)
        {
            // Returns -1 when either manager, the viewport info or the page bounds are missing. It
            // also returns -1 when the point lies on no tested page, for example in the gap
            // between two pages.
            if (m_viewportManager != null && m_documentManager != null && m_viewportManager.CurrentViewportInfo != null && m_documentManager.PagesBoundsInfo != null)
            {
                double horizontalOffset = 0;
                double verticalOffset = 0;
                if (HorizontalOffset != null)
                {
                    horizontalOffset = HorizontalOffset.Value;
                }
                if (VerticalOffset != null)
                {
                    verticalOffset = VerticalOffset.Value;
                }
                // The client point is moved into scroll-content coordinates by adding the current
                // scroll offsets, and a null offset counts as 0. Example: client (100, 50) with
                // offsets (0, 1200) becomes (100, 1250).
                Point scrollPoint = new(clientPoint.X + horizontalOffset, clientPoint.Y + verticalOffset);
                if (PageLayoutMode == PageLayoutMode.Continuous)
                {
                    // Only pages in the current viewport are tested. The loop starts at
                    // StartingPageNumber, which is 1-based (hence the -1), and covers
                    // CurrentViewportInfo.Count entries.
                    var startIndex = m_viewportManager.StartingPageNumber - 1;
                    for (int i = startIndex; i < startIndex + m_viewportManager.CurrentViewportInfo.Count; i++)
                    {
                        Rect pageBounds = m_documentManager.PagesBoundsInfo[i];
                        // When ScrollView or its content size is missing, no page can match and
                        // the method falls through to -1.
                        Size? size = ScrollView?.ContentSize;
                        if (size != null)
                        {
                            // Stored bounds are unzoomed, so width, height and top are scaled by
                            // ZoomFactor, and each page is centered horizontally in the content
                            // width. Example: content width 1000 and page width 400 at zoom 2 give
                            // width 800 and X = (1000 - 800) / 2 = 100.
                            pageBounds.Width *= ZoomFactor;
                            pageBounds.Height *= ZoomFactor;
                            pageBounds.X = (size.Value.Width - (pageBounds.Width)) / 2;
                            pageBounds.Y *= ZoomFactor;
                            if (pageBounds.Contains(scrollPoint))
                            {
                                // The zero-based index is turned back into a 1-based page number.
                                return i + 1;
                            }
                        }
                    }
                }
                else
                {
                    // In single-page mode only the current page is tested. Its stored top is
                    // replaced by 0, and it is centered both ways in the single-page view's
                    // content size, so a point off that page returns -1.
                    Rect pageBounds = m_documentManager.PagesBoundsInfo[PageNumber - 1];
                    pageBounds.Y = 0;
                    Size? size = GetCurrentSinglePageView(PageNumber)?.ContentSize;
                    if (size != null)
                    {
                        pageBounds.Width *= ZoomFactor;
                        pageBounds.Height *= ZoomFactor;
                        pageBounds.X = (size.Value.Width - (pageBounds.Width)) / 2;
                        pageBounds.Y = (size.Value.Height - (pageBounds.Height)) / 2;
                        if (pageBounds.Contains(scrollPoint))
                            return PageNumber;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Return the corresponding point in the current page for the client point.
        /// </summary>
        /// <param name="clientPoint">clientPoint</param>
        /// <param name="pageNumber">pageNumber</param>
        /// <returns>returns the point</returns>
        public Point ConvertClientPointToPagePoint(Point clientPoint, int pageNumber)
        {
            if (m_documentManager != null && ScrollView != null && DocumentView != null)
            {
                // Page numbers are 1-based. A number of 0 or less, or missing page bounds, gives
                // Point.Zero, as do a missing document manager, ScrollView or DocumentView.
                if (pageNumber <= 0 || m_documentManager.PagesBoundsInfo == null)
                {
                    return Point.Zero;
                }
                double horizontalOffset = 0;
                double verticalOffset = 0;
                if (HorizontalOffset != null)
                {
                    horizontalOffset = HorizontalOffset.Value;
                }
                if (VerticalOffset != null)
                {
                    verticalOffset = VerticalOffset.Value;
                }
                Rect pageBounds = m_documentManager.PagesBoundsInfo[pageNumber - 1];
                // pageTop is the page's top in page units, found by dividing its stored top by
                // PageSizeMultiplier. It is subtracted last, so Y is measured from that page's own
                // top edge rather than from the document's top.
                double pageTop = pageBounds.Top / m_documentManager.PageSizeMultiplier;
                // The horizontal margin centers the zoomed page in the content width. The vertical
                // margin uses the whole zoomed DocumentView height, so it is nonzero only when the
                // zoomed document is shorter than the content area.
                double horizontalMargin = (ScrollView.ContentSize.Width - (pageBounds.Width * ZoomFactor)) / 2;
                double verticalMargin = (ScrollView.ContentSize.Height - (DocumentView.Height * ZoomFactor)) / 2;
                // Each coordinate removes the margin, adds the scroll offset, and then divides by
                // PageSizeMultiplier × ZoomFactor to undo both scalings. Example: client X 300,
                // margin 100, offset 0, multiplier 1 and zoom 2 give (300 - 100 + 0) / 2 = 100.
                double pointX = ((clientPoint.X - horizontalMargin + horizontalOffset) / (m_documentManager.PageSizeMultiplier * ZoomFactor));
                double pointY = ((clientPoint.Y - verticalMargin + verticalOffset) / (m_documentManager.PageSizeMultiplier * ZoomFactor)) - pageTop;
                return new Point(pointX, pointY);
            }
            return Point.Zero;
        }
        /// <summary>
        /// Return the corresponding point in the current client for the point.
        /// </summary>
        /// <param name="pagePoint">pagePoint</param>
        /// <param name="pageNumber">pageNumber</param>
        /// <returns>returns the point</returns>
        public Point ConvertPagePointToClientPoint(Point pagePoint, int pageNumber)
        {
            if (m_documentManager != null && ScrollView != null)
            {
                // An extent size is required. When it is null, or the page number is not positive,
                // or the page bounds are missing, the result is Point.Zero.
                if (ScrollView.ExtentSize != null)
                {
                    if (pageNumber <= 0 || m_documentManager.PagesBoundsInfo == null)
                    {
                        return Point.Zero;
                    }
                    double horizontalOffset = HorizontalOffset != null ? HorizontalOffset.Value : 0;
                    double verticalOffset = VerticalOffset != null ? VerticalOffset.Value : 0;
                    // Bounds, content size, extent size and vertical offset each come from helpers
                    // that switch to the current single-page view in single-page mode, so one
                    // formula serves both layouts.
                    Rect pageBounds = GetCurrentPageBounds(pageNumber);
                    Size contentSize = GetCurrentContentSize();
                    Size extentSize = GetCurrentExtentSize();
                    verticalOffset = GetScrollYforSinglePageView(verticalOffset);
                    // pageTop is the stored top scaled by ZoomFactor. It is 0 in single-page mode
                    // because GetCurrentPageBounds zeroes Y there.
                    double pageTop = pageBounds.Top * ZoomFactor;
                    double horizontalMargin = (contentSize.Width - (pageBounds.Width * ZoomFactor)) / 2;
                    // The vertical margin is half the room left when the extent is shorter than
                    // the content. With equal heights it is 0.
                    double verticalMargin = (contentSize.Height - extentSize.Height) / 2;
                    // X is scaled by PageSizeMultiplier × ZoomFactor, the scroll offset is removed
                    // and the centering margin is added. Example: page X 100, multiplier 1, zoom
                    // 2, offset 50 and margin 100 give 200 - 50 + 100 = 250.
                    double pointX = (pagePoint.X * m_documentManager.PageSizeMultiplier * ZoomFactor) - horizontalOffset + horizontalMargin;
                    double pointY = (pagePoint.Y * m_documentManager.PageSizeMultiplier * ZoomFactor) + pageTop - verticalOffset + verticalMargin;
                    return new Point(pointX, pointY);
                }
            }
            return Point.Zero;
        }
        /// <summary>
        /// Looks up the stored bounds for a 1-based page number, and in single-page mode sets Y to
        /// 0 because only that page is laid out. Page number 0 or missing bounds yield a rect with
        /// width and height -1, which marks that no bounds were found.
        /// </summary>
        private Rect GetCurrentPageBounds(int pageNumber)
        {
            if (m_documentManager != null && m_documentManager.PagesBoundsInfo != null)
            {
                if (pageNumber != 0)
                {
                    Rect pageBounds = m_documentManager.PagesBoundsInfo[pageNumber - 1];
                    if (PageLayoutMode == PageLayoutMode.Single)
                    {
                        pageBounds.Y = 0;
                    }
                    return pageBounds;
                }
            }
            return new Rect(0, 0, -1, -1);
        }

        /// <summary>
        /// Returns ScrollView's content size, or in single-page mode the current single-page view's
        /// content size when that view exists. Without a ScrollView it returns (-1, -1).
        /// </summary>
        private Size GetCurrentContentSize()
        {
            if (ScrollView != null)
            {
                Size contentSize = ScrollView.ContentSize;
                if (PageLayoutMode == PageLayoutMode.Single)
                {
                    var singlePageView = this.GetCurrentSinglePageView(PageNumber);
                    if (singlePageView != null)
                    {
                        var contSize = singlePageView.ContentSize;
                        contentSize = singlePageView.ContentSize;
                    }
                }
                return contentSize;
            }
            return new Size(-1, -1);
        }
        /// <summary>
        /// Makes the same layout switch as GetCurrentContentSize, but for the nullable extent size.
        /// The single-page view's extent replaces ScrollView's only when it has a value, and a
        /// still-null extent, or no ScrollView, gives (-1, -1).
        /// </summary>
        private Size GetCurrentExtentSize()
        {
            Size? extentSize;
            if (ScrollView != null)
            {
                extentSize = ScrollView.ExtentSize;
                if (PageLayoutMode == PageLayoutMode.Single)
                {
                    var singlePageView = GetCurrentSinglePageView(PageNumber);
                    if (singlePageView != null)
                    {
                        if (singlePageView.ExtentSize != null)
                        {
                            extentSize = singlePageView.ExtentSize.Value;
                        }
                    }
                }
                if (extentSize == null)
                {
                    return new Size(-1, -1);
                }
                return extentSize.Value;
            }
            return new Size(-1, -1);
        }

        /// <summary>
        /// In continuous mode the given offset is returned unchanged. In single-page mode it is
        /// replaced by the single-page view's own vertical offset, which becomes 0 if it exceeds
        /// that view's extent height. Example: offset 900 with extent height 800 gives 0.
        /// </summary>
        private double GetScrollYforSinglePageView(double verticalOffset)
        {
            if (PageLayoutMode == PageLayoutMode.Single)
            {
                var singlePageView = this.GetCurrentSinglePageView(PageNumber);
                if (singlePageView?.ViewportManager != null)
                {
                    verticalOffset = singlePageView.ViewportManager.VerticalOffset;
                    if (singlePageView.ExtentSize != null)
                    {
                        var Height = singlePageView.ExtentSize.Value.Height;
                        if (verticalOffset > Height)
                        {
                            verticalOffset = 0;
                        }
                    }
                }
            }
            return verticalOffset;
        }
        /// <summary>
        /// Return the corresponding scroll point for the pdf page point.
        /// </summary>
        /// <param name="pagePoint">point in the pdf page</param>
        /// <param name="pageNumber">page number in which the point is located</param>
        /// <returns>return the desired point</returns>
        public Point ConvertPagePointToScrollPoint(Point pagePoint, int pageNumber)
        {
            // Adds the scroll offsets back onto the client point, giving the point's position in
            // the scrolled content. Page numbers of 0 or less return Point.Zero. Example: client
            // (250, 40) with offsets (50, 1000) gives (300, 1040).
            if (pageNumber > 0)
            {
                double horizontalOffset = 0;
                double verticalOffset = 0;
                if (HorizontalOffset != null)
                {
                    horizontalOffset = HorizontalOffset.Value;
                }
                if (VerticalOffset != null)
                {
                    verticalOffset = VerticalOffset.Value;
                }
                Point clientPoint = ConvertPagePointToClientPoint(pagePoint, pageNumber);
                return new Point(clientPoint.X + horizontalOffset, clientPoint.Y + verticalOffset);
            }
            return Point.Zero;
        }

        #endregion

        #region Redaction Private Methods
        /// <summary>
        /// Nothing happens unless both RedactionManager and the mobile dialog exist. The dialog
        /// values are copied either onto the selected mark, changing only that mark, or, when no
        /// mark is selected, into RedactionSettings, which supplies defaults for marks added later.
        /// </summary>
        private void RedactionDialogMobile_CreateRequested(object? sender, EventArgs e)
        {
            if (RedactionManager != null)
            {
                if (RedactionDialogMobile != null)
                {
                    if (SelectedRedactionMark != null)
                    {
                        SelectedRedactionMark.FillColor = RedactionDialogMobile.SelectedFillColor;
                        SelectedRedactionMark.FontColor = RedactionDialogMobile.SelectedFontColor;
                        SelectedRedactionMark.FontFamily = RedactionDialogMobile.SelectedFontFamily;
                        // The dialog's font size and opacity are converted to float here, because
                        // the mark and settings properties take float values.
                        SelectedRedactionMark.FontSize = (float)RedactionDialogMobile.SelectedFontSize;
                        SelectedRedactionMark.IsOverlay = RedactionDialogMobile.IsUseOverlayChecked;
                        SelectedRedactionMark.OverlayText = RedactionDialogMobile.CustomText;
                        SelectedRedactionMark.IsRepeat = RedactionDialogMobile.IsRepeatChecked;
                        SelectedRedactionMark.MarkerOpacity = (float)RedactionDialogMobile.SelectedOpacity;
                        SelectedRedactionMark.MarkerFillColor = RedactionDialogMobile.SelectedAppearanceFillColor;
                        SelectedRedactionMark.MarkerBorderColor = RedactionDialogMobile.SelectedAppearanceLineColor;
                    }
                    else
                    {
                        RedactionSettings.FillColor = RedactionDialogMobile.SelectedFillColor;
                        RedactionSettings.FontColor = RedactionDialogMobile.SelectedFontColor;
                        RedactionSettings.FontFamily = RedactionDialogMobile.SelectedFontFamily;
                        RedactionSettings.FontSize = (float)RedactionDialogMobile.SelectedFontSize;
                        RedactionSettings.IsOverlay = RedactionDialogMobile.IsUseOverlayChecked;
                        RedactionSettings.OverlayText = RedactionDialogMobile.CustomText;
                        RedactionSettings.IsRepeat = RedactionDialogMobile.IsRepeatChecked;
                        RedactionSettings.MarkerOpacity = (float)RedactionDialogMobile.SelectedOpacity;
                        RedactionSettings.MarkerFillColor = RedactionDialogMobile.SelectedAppearanceFillColor;
                        RedactionSettings.MarkerBorderColor = RedactionDialogMobile.SelectedAppearanceLineColor;
                    }
                }
            }
        }
        /// <summary>
        /// Only hides the mobile dialog's layout. No value chosen in the dialog is applied on this
        /// path.
        /// </summary>
        private void RedactionDialogMobile_CloseRequested(object? sender, EventArgs e)
        {
            if (RedactionDialogMobileLayout != null && RedactionDialogMobileLayout.IsVisible)
            {
                RedactionDialogMobileLayout.IsVisible = false;
            }
        }
        /// <summary>
        /// Allows to show the redaction mark properties.
        /// </summary>
        internal void ShowRedactionDialog()
        {
            // The dialog is created once, and its close and create events are wired only at
            // creation, so repeated calls add no duplicate handlers.
            if (RedactionDialog == null)
            {
                RedactionDialog = new RedactionDialog(this);
                RedactionDialog.CloseRequested += HideRedactionDialog;
                RedactionDialog.CreateRequested += HandleRedactionCreate;
            }
            if (RedactionLayout == null || RedactionOverlay == null)
            {
                // The overlay is sized to the control's current Bounds, dims what is behind it
                // with 20% black, and takes input because InputTransparent is false, so touches do
                // not reach the content below.
                RedactionOverlay = new Grid
                {
                    BackgroundColor = Colors.Black.WithAlpha(0.2f),
                    IsVisible = false,
                    InputTransparent = false,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    ZIndex = 1,
                    WidthRequest = Bounds.Width,
                    HeightRequest = Bounds.Height
                };
                // Tapping the dimmed area only sets the overlay visible again, so the dialog
                // closes through its own close or create events.
                var overlayTapGesture = new TapGestureRecognizer();
                overlayTapGesture.Tapped += (s, e) => { RedactionOverlay.IsVisible = true; };
                RedactionOverlay.GestureRecognizers.Add(overlayTapGesture);
                // The dialog frame has a fixed size of 499 × 560 and is centered in the overlay.
                RedactionLayout = new MoreOptionToolbarLayout
                {
                    BackgroundColor = PageSizeListViewBackgroundColor,
                    WidthRequest = 499,
                    HeightRequest = 560,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The liquid glass effect is applied to both the frame and the dialog only when
                // this block builds them, so it reflects EnableLiquidGlassEffect at that moment.
                if (EnableLiquidGlassEffect)
                {
                    RedactionLayout.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                    RedactionDialog.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                RedactionLayout.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = 28,
                };
                RedactionLayout.Content = RedactionDialog;
                // The overlay joins Children once, inside this build step, and is reused on later
                // calls.
                if (RedactionOverlay != null)
                {
                    RedactionOverlay.Children.Add(RedactionLayout);
                    Children.Add(RedactionOverlay);
                }
            }
            CloseOverlayToolbar(false);
            if (RedactionOverlay != null && RedactionDialog != null)
            {
                // The dialog fields are refreshed from the current settings on every show, before
                // the overlay becomes visible.
                RedactionDialog.SetRedactionSettingsValue();
                RedactionOverlay.IsVisible = true;
            }
        }
        /// <summary>
        /// Resizes the properties overlay to the given size. It does nothing if the dialog has
        /// never been shown.
        /// </summary>
        private void UpdateRedactionOverlay(double width, double height)
        {
            if (RedactionOverlay != null)
            {
                RedactionOverlay.WidthRequest = width;
                RedactionOverlay.HeightRequest = height;
            }
        }
        /// <summary>
        /// Does the same for the page-selection overlay. It also does nothing before that dialog
        /// has been shown once.
        /// </summary>
        private void UpdateRedactionPageDialogOverlay(double width, double height)
        {
            if (RedactionPageDialogOverlay != null)
            {
                RedactionPageDialogOverlay.WidthRequest = width;
                RedactionPageDialogOverlay.HeightRequest = height;
            }
        }

        /// <summary>
        /// This is the desktop counterpart of the mobile create handler. It copies the values onto
        /// the selected mark, or into RedactionSettings when no mark is selected. The dialog is
        /// then hidden in every case, even when the manager or dialog was missing and nothing was
        /// copied.
        /// </summary>
        private void HandleRedactionCreate(object? sender, EventArgs e)
        {
            if (RedactionDialog != null && RedactionManager != null)
            {
                if (SelectedRedactionMark != null)
                {
                    SelectedRedactionMark.FillColor = RedactionDialog.SelectedFillColor;
                    SelectedRedactionMark.FontColor = RedactionDialog.SelectedFontColor;
                    SelectedRedactionMark.FontFamily = RedactionDialog.SelectedFontFamily;
                    SelectedRedactionMark.FontSize = (float)RedactionDialog.SelectedFontSize;
                    SelectedRedactionMark.IsOverlay = RedactionDialog.IsUseOverlayChecked;
                    SelectedRedactionMark.OverlayText = RedactionDialog.CustomText;
                    SelectedRedactionMark.IsRepeat = RedactionDialog.IsRepeatChecked;
                    SelectedRedactionMark.MarkerOpacity = (float)RedactionDialog.SelectedOpacity;
                    SelectedRedactionMark.MarkerFillColor = RedactionDialog.SelectedAppearanceFillColor;
                    SelectedRedactionMark.MarkerBorderColor = RedactionDialog.SelectedAppearanceLineColor;
                }
                else
                {
                    RedactionSettings.FillColor = RedactionDialog.SelectedFillColor;
                    RedactionSettings.FontColor = RedactionDialog.SelectedFontColor;
                    RedactionSettings.FontFamily = RedactionDialog.SelectedFontFamily;
                    RedactionSettings.FontSize = (float)RedactionDialog.SelectedFontSize;
                    RedactionSettings.IsOverlay = RedactionDialog.IsUseOverlayChecked;
                    RedactionSettings.OverlayText = RedactionDialog.CustomText;
                    RedactionSettings.IsRepeat = RedactionDialog.IsRepeatChecked;
                    RedactionSettings.MarkerOpacity = (float)RedactionDialog.SelectedOpacity;
                    RedactionSettings.MarkerFillColor = RedactionDialog.SelectedAppearanceFillColor;
                    RedactionSettings.MarkerBorderColor = RedactionDialog.SelectedAppearanceLineColor;
                }
            }
            HideRedactionDialog(sender, e); 
        }

        /// <summary>
        /// Hides the overlay and returns the desktop Properties button to a transparent background,
        /// clearing its highlighted look.
        /// </summary>
        private void HideRedactionDialog(object? sender, EventArgs e)
        {
            if (RedactionOverlay != null)
            {
                RedactionOverlay.IsVisible = false;
            }
            if (RedactionToolbarViewDesktop != null && RedactionToolbarViewDesktop.PropertiesButton != null)
            {
                RedactionToolbarViewDesktop.PropertiesButton.Background = Colors.Transparent;
            }
        }


        /// <summary>
        /// The page dialog is created once with its liquid glass setting and event handlers. Unlike
        /// the properties dialog, its fields are not refreshed on later shows.
        /// </summary>
        internal void ShowRedactionPageDialog()
        {
            if (RedactionPageDialog == null)
            {
                RedactionPageDialog = new RedactionPageDialog(this);
                RedactionPageDialog.ApplyLiquidGlassEffect(EnableLiquidGlassEffect);
                RedactionPageDialog.CloseRequested += RedactionPageDialog_CloseRequested;
                RedactionPageDialog.SaveRequested += RedactionPageDialog_SaveRequested;
            }
            if (RedactionPageDialogLayout == null || RedactionPageDialogOverlay == null)
            {
                RedactionPageDialogOverlay = new Grid
                {
                    BackgroundColor = Colors.Black.WithAlpha(0.2f),
                    IsVisible = false,
                    InputTransparent = false,
                    ZIndex = 1,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = Bounds.Width,
                    HeightRequest = Bounds.Height
                };
                var overlayTapGesture = new TapGestureRecognizer();
                overlayTapGesture.Tapped += (s, e) => { RedactionPageDialogOverlay.IsVisible = true; };
                RedactionPageDialogOverlay.GestureRecognizers.Add(overlayTapGesture);
                RedactionPageDialogLayout = new MoreOptionToolbarLayout
                {
                    BackgroundColor = PageSizeListViewBackgroundColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    IsVisible = true
                };
                RedactionPageDialogLayout.Content = RedactionPageDialog;
                RedactionPageDialogLayout.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = 28
                };
                // The page dialog frame has a fixed size of 300 × 415 and is centered in its
                // overlay.
                RedactionPageDialogLayout.WidthRequest = 300;
                RedactionPageDialogLayout.HeightRequest = 415;
                if (EnableLiquidGlassEffect)
                {
                   RedactionPageDialogLayout.SetLiquidGlassEffect(EnableLiquidGlassEffect); 
                }
                RedactionPageDialogOverlay.Children.Add(RedactionPageDialogLayout);
                Children.Add(RedactionPageDialogOverlay);
            }
            // The overlay is made visible on every call, including the first.
            RedactionPageDialogOverlay.IsVisible = true;
        }

        /// <summary>
        /// Adds a redaction mark to the PDF viewer with user interaction support.
        /// </summary>
        public void AddRedactionMark(RedactionMark mark)
        {
            // A null mark is ignored, and no undo entry is registered for it.
            if (mark == null)
            {
                return;
            }

            CheckRedactionManagerReady();

            // Set default properties from redaction settings
            SetRedactionMarkDefaultProperties(mark);

            CheckChangeTrackerReady();
            // The command is given RemoveRedactionMark and AddRedactionWithoutNotification, the
            // reverse and the repeat of this add, and RemoveRedactionMark passes the same pair
            // swapped. The change is registered before the mark is added to the view.
            var command = new RedactionAddRemoveCommand(mark, RemoveRedactionMark, AddRedactionWithoutNotification);
            changeTracker?.RegisterChange(command);

            AddRedactionWithoutNotification(mark);
        }
        /// <summary>
        /// Marks go to DocumentView in continuous mode and to SinglePageViewContainer otherwise.
        /// The modification flag, the undo/redo buttons and the redaction toolbar icons are updated
        /// even when that view is null.
        /// </summary>
        private void AddRedactionWithoutNotification(RedactionMark mark)
        {
            if (PageLayoutMode == PageLayoutMode.Continuous)
            {
                DocumentView?.AddRedactionMark(mark);
            }
            else
            {
                SinglePageViewContainer?.AddRedactionMark(mark);
            }
            modificationMade = true;
            UpdateUndoRedoButtons();

            UpdateRedactionToolbarIconsOnAdded();
        }
        /// <summary>
        /// Removes a redaction mark from the PDF viewer.
        /// </summary>
        public void RemoveRedactionMark(RedactionMark mark)
        {
            // Ignores a null mark and, when a manager exists, any mark it does not hold. A second
            // remove of the same mark therefore registers no further undo entry.
            if (mark == null || (this.RedactionManager != null && !this.RedactionManager.RedactionMarks.Contains(mark)))
            {
                return;
            }

            // Unlike adding, the mark is removed first and the change is registered afterwards.
            RemoveRedactionWithoutNotification(mark); 

            CheckChangeTrackerReady();
            var command = new RedactionAddRemoveCommand(mark, AddRedactionWithoutNotification, RemoveRedactionMark);
            changeTracker?.RegisterChange(command);
            modificationMade = true;
            UpdateUndoRedoButtons();
        }

        /// <summary>
        /// Mirrors AddRedactionWithoutNotification but leaves modificationMade and the undo/redo
        /// buttons to the caller.
        /// </summary>
        private void RemoveRedactionWithoutNotification(RedactionMark redactionMark)
        {
            if (PageLayoutMode == PageLayoutMode.Continuous)
            {
                DocumentView?.RemoveRedactionMark(redactionMark);
            }
            else
            {
                SinglePageViewContainer?.RemoveRedactionMark(redactionMark);
            }

            UpdateRedactionToolbarIconsOnRemoved();
        }
        /// <summary>
        /// Allows to add redaction marks for given list of page numbers.
        /// </summary>
        public void AddPageRedactionMarks(List<int> pageNumbers)
        {
            // Page numbers outside 1..PageCount, pages that are not PdfLoadedPage, and pages with
            // zero width or height are skipped without error. A page listed twice gets two marks.
            CheckRedactionManagerReady();
            if (pageNumbers.Count > 0)
            {
                List<RedactionMark>? list = new List<RedactionMark>();
                for (int i = 0; i < pageNumbers.Count; i++)
                {
                    if (pageNumbers[i] > 0 && pageNumbers[i] <= PageCount)
                    {
                        var loadedPage = m_documentManager?.LoadedDocument?.Pages[pageNumbers[i] - 1] as Pdf.PdfLoadedPage;
                        if (loadedPage != null)
                        {
                            if (loadedPage.Size.Width > 0)
                            {
                                if (loadedPage.Size.Height > 0)
                                {
                                    RectF rect;
                                    // Each mark covers the whole page. For a 90° or 270° rotation,
                                    // width and height are swapped so the rectangle matches the
                                    // rotated page. Example: a 612 × 792 page rotated 90° gives a
                                    // 792 × 612 rect.
                                    if (loadedPage.Rotation == Pdf.PdfPageRotateAngle.RotateAngle90 || loadedPage.Rotation == Pdf.PdfPageRotateAngle.RotateAngle270)
                                    {
                                        rect = new RectF(0f, 0f, loadedPage.Size.Height, loadedPage.Size.Width);
                                    }
                                    else
                                    {
                                        rect = new RectF(0f, 0f, loadedPage.Size.Width, loadedPage.Size.Height);
                                    }
                                    RedactionMark? mark = new RedactionMark(rect, pageNumbers[i]);

                                    // Set default properties from redaction settings
                                    SetRedactionMarkDefaultProperties(mark);

                                    list.Add(mark);
                                }
                            }
                        }
                    }
                }
                // All marks are added first and then one command is registered for the whole list,
                // so they are undone and redone together. Nothing is registered when no page
                // qualified.
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        AddRedactionWithoutNotification(item);
                    }
                    CheckChangeTrackerReady();
                    var command = new RedactionAddRemoveCommand(list, RemoveRedactionMarks, AddRedactionMarks);
                    changeTracker?.RegisterChange(command);
                    modificationMade = true;
                    UpdateUndoRedoButtons();
                }
            }
        }

        /// <summary>The reload that follows the last applied redaction (OnRedactionApplied).</summary>
        private Task redactionReloaded = Task.CompletedTask;

        /// <summary>
        /// Allows to redact the redaction marks which are present in the viewer
        /// and removes the annotations within the redacted bounds.
        /// </summary>

        public async Task RedactAsync(CancellationToken cancellationToken = default)
        {
            // The body runs inside Task.Run and returns early when there is no manager or there
            // are no marks. A token that is already cancelled stops the task before it runs, and
            // the await then throws OperationCanceledException.
            await Task.Run(() =>
            {
                if (this.RedactionManager == null || RedactionMarks == null || RedactionMarks.Count == 0)
                {
                    return;
                }
                // Annotation removal inside the redacted bounds is queued to the dispatcher,
                // because it works on the viewer's UI state.
                DispatcherUtils.Dispatch(this, () =>
                {
                    this.RemoveAnnotationsWithinRedactionBounds(cancellationToken);  
                });               
                // The result of ApplyRedactionAsync is not awaited inside this body. RedactAsync
                // completes only once redactionReloaded has finished.
                this.RedactionManager.ApplyRedactionAsync(cancellationToken);

            }, cancellationToken);
            // The redacted document is reloaded on the UI thread; it ends the redaction.
            await this.redactionReloaded;
        }

        /// <summary>
        /// Adds full-page marks for the pages chosen in the dialog, and a null or empty list does
        /// nothing. This handler does not hide the overlay.
        /// </summary>
        private void RedactionPageDialog_SaveRequested(object? sender, EventArgs e)
        {
            if (RedactionPageDialog != null)
            {
                if (RedactionPageDialog.PagesList != null)
                {
                    if (RedactionPageDialog.PagesList.Count > 0)
                    {
                        AddPageRedactionMarks(RedactionPageDialog.PagesList);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the page dialog overlay if it is showing, and returns the desktop Redact Pages
        /// button to a transparent background.
        /// </summary>
        private void RedactionPageDialog_CloseRequested(object? sender, EventArgs e)
        {
            if (RedactionPageDialogOverlay != null && RedactionPageDialogOverlay.IsVisible)
            {
                RedactionPageDialogOverlay.IsVisible = false;
            }
            if (RedactionToolbarViewDesktop != null && RedactionToolbarViewDesktop.RedactPagesButton != null)
            {
                RedactionToolbarViewDesktop.RedactPagesButton.Background = Colors.Transparent;
            }
        }
        #endregion
    }
}
