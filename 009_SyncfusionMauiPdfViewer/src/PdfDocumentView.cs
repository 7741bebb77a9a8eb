/*
 * Hosts one page view per PDF page in an absolute layout and decides which pages exist as views,
 * which get content and which overlays they show. Viewport events drive page creation and removal.
 * With OverscanCount 1, the visible pages plus one neighbour on each side are created and later
 * rendered in place. Any other OverscanCount selects a buffered mode: it warms a page cache, keeps
 * an active index range and attaches cached content through a throttled UI-thread queue. The page
 * lists hold zero-based indexes, while each view's PageNumber is one-based; work touching Children
 * is posted through DispatcherUtils.Dispatch, and ChildRemoved keeps the lists in step with
 * removed views.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core;
using Syncfusion.Pdf.Parsing;
using Microsoft.Maui;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Children are PdfPageView instances positioned by LayoutView. The Assign methods must run
    /// before pages are requested, because AddChild does nothing until both the viewport and
    /// document managers are set.
    /// </summary>
    internal sealed class PdfDocumentView : SfView
    {
        #region Fields
        ViewportManager? m_viewportManager;
        PdfDocumentManager? m_documentManager;
        RedactionManager? m_redactionManager;
        AnnotationsLoader? annotationsLoader;
        TextInfoManager? _textInfoManager;
        /// <summary>
        /// Zero-based indexes of pages requested as views, in request order. GetChildIndex uses a
        /// page's position here as its position in Children, and ChildRemoved drops an index once
        /// its view is removed. Created lazily by RequestPage, so readers check for null.
        /// </summary>
        List<int> m_blankPageViewIndexes = null!;
        /// <summary>
        /// Zero-based indexes of pages whose rendering or cache attach has been started. RenderPage
        /// and AttachPump skip pages already listed unless RerenderRequiredOnOrientaitonChange is
        /// set. Created lazily, so readers check for null.
        /// </summary>
        List<int> m_renderedPages = null!;
        TextSearchManager? m_textSearchManager;
        SelectionEndHelper? _selectionEndHelper;
        TextSelectionChangedEventArgs? _selectionChangedEventArgs;
        PdfPageCacheManager? m_pageCacheManager;
        /// <summary>
        /// Visible page indexes from the last buffered-mode request, replaced by OnPagesRequested
        /// and again by BufferRender_PruneCollectionsOutside.
        /// </summary>
        List<int> m_currentVisiblePages = new List<int>();
        /// <summary>
        /// With 1, the requested pages are the visible ones plus one neighbour on each side, and
        /// they are rendered on PageContentsRequested. Any other value selects the buffered cache
        /// path, which pads the visible pages by OverscanCount pages on each side.
        /// </summary>
        internal int OverscanCount { get; set; } = 1;
        /// <summary>
        /// Inclusive active page range for buffered mode. Starting at 0 and -1 makes the range
        /// empty, so OnPageCached and AttachPump ignore every page until
        /// BufferRender_UpdateFromViewport first sets it.
        /// </summary>
        int _activeMinIndex = 0;
        int _activeMaxIndex = -1;
        /// <summary>
        /// Page indexes waiting to have cached content attached. The queue is concurrent because
        /// OnPageCached may enqueue from a thread other than the UI thread, while AttachPump
        /// dequeues on it.
        /// </summary>
        readonly ConcurrentQueue<int> _pendingAttach = new ConcurrentQueue<int>();
        /// <summary>
        /// 1 while an AttachPump run is posted and not yet finished, 0 otherwise. It changes only
        /// through Interlocked.Exchange, so at most one pump is posted at a time.
        /// </summary>
        int _attachPosted = 0;
        /// <summary>
        /// When true, pages already in m_renderedPages are rendered again by RenderPage and
        /// AttachPump, and RenderPage skips rebuilding form fields and annotations.
        /// RenderPagesContent sets it back to false after queuing its pages.
        /// </summary>
        internal bool RerenderRequiredOnOrientaitonChange { get; set; }
        /// <summary>
        /// Passed to every PdfPageView.ShowContextMenu call made from this view.
        /// </summary>
        internal bool isLiquidGlassEnabled = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentView" /> class.
        /// </summary>
        internal PdfDocumentView()
        {
            // Centred in its parent. Its own size comes from SizeTo, which Unload uses to collapse
            // it to 0 by 0.
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            // Keeps the page-index lists in step with Children whichever path removes a page view.
            this.ChildRemoved += PdfDocumentView_ChildRemoved;
        }
        #endregion

        #region Methods
        #region Internal Methods

        /// <summary>
        /// Unsubscribing before subscribing keeps a single OnPageCached handler even when the same
        /// manager is assigned again. Existing page views receive the manager too, so views created
        /// before this call and those created later by AddChild share it.
        /// </summary>
        internal void AssignPdfPageCacheManager(PdfPageCacheManager e)
        {
            m_pageCacheManager = e;
            if(m_pageCacheManager != null )
            {
                m_pageCacheManager.PageCached-= OnPageCached;
                m_pageCacheManager.PageCached += OnPageCached;
            }
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] != null)
                {
                    var child = this.Children[i] as PdfPageView;
                    child?.AssignPdfPageCacheManager(m_pageCacheManager);
                }
            }
        }

        /// <summary>
        /// Each call adds the selection handlers again. UnwireSelectionAndTextSearchEvents removes
        /// them and WireSelectionEvents restores them. The manager is also handed to every view
        /// created later by AddChild.
        /// </summary>
        internal void AssignTextInfoManager(TextInfoManager e)
        {
            _textInfoManager = e;
            if (_textInfoManager != null)
            {
                _textInfoManager.SelectionClearRequested += OnSelectionClearRequested;
                _textInfoManager.WordSelected += OnWordSelected;
            }
        }

        /// <summary>
        /// SearchStarted later subscribes OnCurrentMatchChanged for the duration of a search, and
        /// SearchEnded removes that subscription.
        /// </summary>
        internal void AssignTextSearchManager(TextSearchManager e)
        {
            m_textSearchManager = e;
            if (m_textSearchManager != null)
            {
                m_textSearchManager.SearchStarted += OnSearchStarted;
                m_textSearchManager.SearchEnded += OnSearchEnded;
            }
        }

        internal void AssignDocumentManager(PdfDocumentManager e)
        {
            m_documentManager = e;
        }

        /// <summary>
        /// Page views learn of redaction mode changes through OnRedactionModeChanged, which
        /// forwards the change to each child.
        /// </summary>
        internal void AssignRedactionManager(RedactionManager e)
        {
            m_redactionManager = e;
            if (m_redactionManager != null)
            {
                m_redactionManager.RedactionModeChanged += OnRedactionModeChanged;
            }
        }

        /// <summary>
        /// AssignDocumentManager must run first. Without a document manager the loader is neither
        /// stored here nor handed to the document manager, and new form widgets are not routed to
        /// pages.
        /// </summary>
        internal void AssignAnnotationsLoader(AnnotationsLoader e)
        {
            if (e != null && m_documentManager != null)
            {
                m_documentManager.annotationsLoader = e;
                annotationsLoader = e;
                if (annotationsLoader.FormWidgets != null)
                {
                    annotationsLoader.FormWidgets.CollectionChanged += FormWidgets_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Only additions are routed: each new widget goes to the view of its page, looked up by
        /// its zero-based PageIndex. A widget whose page has no view is only left in the loader's
        /// collection. Removals go through RemoveFormWidget instead.
        /// </summary>
        private void FormWidgets_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    var widget = newItem as Widget;
                    int pageIndex = (int)widget!.PageIndex;

                    var container = GetPage(pageIndex);
                    container?.AddOrQueueFormWidget(widget);
                }
            }
        }

        internal void AssignViewportManager(ViewportManager e)
        {
            m_viewportManager = e;
            if (m_viewportManager != null)
            {
                // Viewport events drive the page lifecycle. PagesRequested decides which views
                // exist, and PageContentsRequested renders them in the default mode. The remaining
                // events update visible regions, zoom state and selection overlays.
                m_viewportManager.PagesRequested += OnPagesRequested;
                m_viewportManager.PageContentsRequested += OnPageContentsRequested;
                m_viewportManager.ViewportChanged += OnViewportChanged;
                m_viewportManager.ZoomStarted += OnZoomStarted;
                m_viewportManager.ZoomEnded += OnZoomEnded;
                m_viewportManager.ScrollChanged += OnScrollChanged;
            }
        }

        /// <summary>
        /// Refreshes each rendered page through RefreshContent's lookup. Pages that were only
        /// requested and never rendered are left alone.
        /// </summary>
        internal void RefreshPages()
        {
            if (m_renderedPages == null)
            {
                return;
            }

            for (int i = 0; i < m_renderedPages.Count; i++)
            {
                RefreshContent(m_renderedPages[i]);
            }

        }
        /// <summary>
        /// Redraws every rendered page after redactions are applied. Each view's content is
        /// refreshed with IsRenderingRequiredAfterApplyingRedaction raised only around that call,
        /// then its text, links and annotation overlays are rebuilt from the loader.
        /// </summary>
        internal void ReloadPages()
        {
            if (m_renderedPages == null)
            {
                return;
            }
            for (int i = 0; i < m_renderedPages.Count; i++)
            {
                var index = GetChildIndex(m_renderedPages[i]);
                if (index != -1)
                {
                    if (this.Children[index] is PdfPageView pdfPageView)
                    {
                        pdfPageView.IsRenderingRequiredAfterApplyingRedaction = true;
                        pdfPageView.RefreshContent();
                        pdfPageView.IsRenderingRequiredAfterApplyingRedaction = false;
                        pdfPageView.ReloadText(pdfPageView.PageNumber);
                        pdfPageView.RefreshLinkViews();
                        // Clearing first lets RenderAnnotations rebuild the page's overlays
                        // instead of adding to the ones drawn before the reload.
                        pdfPageView.ClearAnnotationContainer();
                        annotationsLoader?.RenderAnnotations(pdfPageView);
                    }
                }
            }
        }

        /// <summary>
        /// Resets this view for a new or closed document. Bookkeeping is cleared at once and
        /// pending cache attaches are dropped, so AttachPump finds nothing to do; the children
        /// themselves are removed on the UI thread.
        /// </summary>
        internal void Unload()
        {
            m_blankPageViewIndexes?.Clear();
            m_renderedPages?.Clear();
            SizeTo(0, 0);
            m_currentVisiblePages.Clear();
            while (_pendingAttach.TryDequeue(out _)) { }
            m_currentVisiblePages.Clear();
            // UnloadChildren touches Children, so it is posted to the UI thread. By then the lists
            // are already empty, and ChildRemoved finds nothing more to drop.
            DispatcherUtils.Dispatch(this, () => { UnloadChildren(); });
        }

        /// <summary>
        /// Sets only the requested size; the parent layout decides the final size.
        /// </summary>
        internal void SizeTo(double width, double height)
        {
            WidthRequest = width;
            HeightRequest = height;
        }

        /// <summary>
        /// Clears the context menu and selection rectangles on every page view, not only on the
        /// selection page. Selection handles and the text manager's state are left as they are.
        /// </summary>
        internal void RemoveTextSelection()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is PdfPageView childView)
                {
                    childView.ClearContextMenu();
                    childView.ClearSelectionRectangles();
                }

            }
        }

        /// <summary>
        /// MatchCollection is keyed by zero-based page index, hence PageNumber - 1. Nothing is
        /// drawn when there is no search manager, no entry for the page or no settings. All matches
        /// on the page are drawn in the other-match colour, and EmphasizeCurrentInstance recolours
        /// the current one afterwards.
        /// </summary>
        private void HighlightMatches(PdfPageView view)
        {
            List<Rect>? pageMatches;
            if (m_textSearchManager != null && m_textSearchManager.MatchCollection.TryGetValue(view.PageNumber - 1, out pageMatches))
            {
                if (pageMatches != null)
                {
                    var settings = m_textSearchManager.Settings;
                    if (settings != null)
                    {
                        // Under the search's lock: a document replaced meanwhile (its unload) empties this list on another thread.
                        lock (m_textSearchManager.MatchCollection)
                        {
                            view.AddSearchHighlights(pageMatches, settings.OtherMatchesHighlightColor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the text manager's selected line bounds on the given view. Selection handles are
        /// added only for bubble-based selections, once OnWordSelected has created the helper. The
        /// context menu appears only when the last stored selection change was not handled, a
        /// redaction manager exists and the redaction mode is None.
        /// </summary>
        internal void HighlightSelectedText(PdfPageView view)
        {
            if (_textInfoManager != null)
            {
                List<Rect> textBounds = _textInfoManager.SelectedTextLineBoundsInPixels;
                view?.AddSelectionHighlights(textBounds);
                if (_textInfoManager.IsSelectionBubbleBased && _selectionEndHelper != null)
                {
                    view?.AddSelectionEnds(_selectionEndHelper);
                }

                if (_selectionChangedEventArgs != null && !_selectionChangedEventArgs.Handled && m_redactionManager != null && m_redactionManager.RedactionMode == RedactionMode.None)
                {
                    view?.ShowContextMenu(isLiquidGlassEnabled);
                }

            }
        }

        /// <summary>
        /// A word selection switches to bubble-based selection. The shared SelectionEndHelper is
        /// created once and bound to the assigned text manager, and its handles are added to the
        /// selection page's view. The mode flag is set only when that view exists; later zoom and
        /// content-render paths read it to restore the handles.
        /// </summary>
        private void OnWordSelected(object? sender, EventArgs e)
        {
            if (sender is not TextInfoManager textInfoManager)
            {
                return;
            }

            if (_selectionEndHelper == null)
            {
                _selectionEndHelper = new SelectionEndHelper();
                if (_textInfoManager != null)
                {
                    _selectionEndHelper.AssignTextInfoManager(_textInfoManager);
                }
            }

            // CurrentSelectionPageNumber is one-based, while GetPage takes a zero-based index.
            PdfPageView? view = GetPage(textInfoManager.CurrentSelectionPageNumber - 1);
            if (view != null)
            {
                view?.AddSelectionEnds(_selectionEndHelper);
                textInfoManager.IsSelectionBubbleBased = true;
            }

        }

        /// <summary>
        /// Forwards the flow direction to the text manager, if one is assigned; nothing is stored
        /// here.
        /// </summary>
        internal void SetFlowDirection(FlowDirection flow)
        {
            _textInfoManager?.UpdateDirection(flow);
        }

        /// <summary>
        /// Stores the event so HighlightSelectedText, OnZoomEnded and OnScrollChanged can later
        /// check whether the selection change was handled. The menu is shown now only when the
        /// selection page has a view, the event is not handled, both managers exist and the
        /// redaction mode is None.
        /// </summary>
        internal void ShowContextMenu(TextSelectionChangedEventArgs e)
        {
            _selectionChangedEventArgs = e;

            if (_textInfoManager == null)
            {
                return;
            }

            var view = GetPage(_textInfoManager.CurrentSelectionPageNumber - 1);
            if (view != null && !e.Handled && m_documentManager != null && m_redactionManager != null && m_redactionManager.RedactionMode == RedactionMode.None)
            {
                view?.ShowContextMenu(isLiquidGlassEnabled);
            }
        }

        /// <summary>
        /// Copying is delegated to the view of the current selection page; with no such view
        /// nothing is copied.
        /// </summary>
        internal void CopySelectedText()
        {
            if (_textInfoManager == null)
            {
                return;
            }

            PdfPageView? view = GetPage(_textInfoManager.CurrentSelectionPageNumber - 1);
            if (view != null)
            {
                view.CopySelectedText();
            }
        }

        /// <summary>
        /// Undoes a selection on its page view, including the handles. Bubble mode is left only
        /// when that view exists.
        /// </summary>
        private void OnSelectionClearRequested(object? sender, EventArgs e)
        {
            if (sender is not TextInfoManager textInfoManager)
            {
                return;
            }

            PdfPageView? view = GetPage(textInfoManager.CurrentSelectionPageNumber - 1);
            if (view != null)
            {
                view.ClearSelectionRectangles();
                view.ClearContextMenu();
                view.RemoveSelectionEnds();
                textInfoManager.IsSelectionBubbleBased = false;
            }
        }

        /// <summary>
        /// Takes a zero-based page index and returns the child whose one-based PageNumber is index
        /// + 1, or null when the page has no view. For example, index 0 finds the view with
        /// PageNumber 1. The lookup scans Children linearly and does not depend on the order of
        /// m_blankPageViewIndexes.
        /// </summary>
        private PdfPageView? GetPage(int index)
        {
            var pageNo = index + 1;
            foreach (var child in Children)
            {
                if (child is PdfPageView view)
                {
                    if (view.PageNumber == pageNo)
                    {
                        return view;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Scrolls to the current search match on the given zero-based page when that match is not
        /// already in view. CurrentInstanceItemIndex picks the match within the page's list.
        /// Nothing happens when the page has no match list.
        /// </summary>
        private void ShowCurrentInstance(int pageIndex, DisplayPosition displayPosition)
        {
            if (m_textSearchManager == null || m_textSearchManager.MatchCollection == null)
            {
                return;
            }

            Rect bounds;
            // Read under the collection's lock, as a search cleared on another thread empties its lists.
            lock (m_textSearchManager.MatchCollection)
            {
                if (!m_textSearchManager.MatchCollection.TryGetValue(pageIndex, out var matchList) || matchList == null)
                {
                    return;
                }

                bounds = matchList[m_textSearchManager.CurrentInstanceItemIndex];
            }

            // Comparing with false means a null viewport manager, which yields null here, also
            // skips the scroll.
            if (m_viewportManager?.IsRectInsideViewport(bounds, pageIndex) == false)
            {
                m_viewportManager?.GoToPageAndBounds(pageIndex, bounds, displayPosition);
            }
        }

        /// <summary>
        /// Recolours the current match only on the view of CurrentInstancePageIndex; for any other
        /// page the call does nothing.
        /// </summary>
        private void EmphasizeCurrentInstance(PdfPageView view)
        {
            if (m_textSearchManager == null || m_textSearchManager.Settings == null)
            {
                return;
            }

            if (m_textSearchManager.CurrentInstancePageIndex == view.PageNumber - 1)
            {
                view.ChangeMatchColor(m_textSearchManager.CurrentInstanceItemIndex, m_textSearchManager.Settings.CurrentMatchHighlightColor);
            }
        }

        /// <summary>
        /// Counterpart of EmphasizeCurrentInstance: the previous match goes back to the other-match
        /// colour when it lies on this view's page.
        /// </summary>
        private void DeEmphasizePreviousInstance(PdfPageView view)
        {
            if (m_textSearchManager == null || m_textSearchManager.Settings == null)
            {
                return;
            }

            if (m_textSearchManager.PreviousInstancePageIndex == view.PageNumber - 1)
            {
                view.ChangeMatchColor(m_textSearchManager.PreviousInstanceItemIndex, m_textSearchManager.Settings.OtherMatchesHighlightColor);
            }
        }

        /// <summary>
        /// Maps a zero-based page index to a position in Children by its position in
        /// m_blankPageViewIndexes. It returns -1 when the page was not requested or the list is
        /// null. The mapping relies on Children holding the page views in the same order as that
        /// list; callers cast the found child with as or is before use.
        /// </summary>
        private int GetChildIndex(int index)
        {
            return m_blankPageViewIndexes?.IndexOf(index) ?? -1;
        }

        /// <summary>
        /// Refreshes one page only if it has been rendered and is still in the requested list.
        /// </summary>
        private void RefreshContent(int index)
        {
            if (m_renderedPages == null)
            {
                return;
            }
            if (m_renderedPages.Contains(index))
            {
                var rendredIndex = GetChildIndex(index);
                if (rendredIndex != -1)
                {
                    var page = this.Children[rendredIndex] as PdfPageView;
                    page?.RefreshContent();
                }
            }
        }
        /// <summary>
        /// Removes the selection and search handlers. WireSelectionEvents restores only the
        /// selection ones; CurrentMatchChanged is subscribed again by the next SearchStarted or by
        /// InvokeMatchingTextChanged.
        /// </summary>
        internal void UnwireSelectionAndTextSearchEvents()
        {
            if (_textInfoManager != null)
            {
                _textInfoManager.SelectionClearRequested -= OnSelectionClearRequested;
                _textInfoManager.WordSelected -= OnWordSelected;
            }

            if (m_textSearchManager != null)
            {
                m_textSearchManager.SearchStarted -= OnSearchStarted;
                m_textSearchManager.SearchEnded -= OnSearchEnded;
                m_textSearchManager.CurrentMatchChanged -= OnCurrentMatchChanged;
            }
        }
        internal void WireSelectionEvents()
        {
            if (_textInfoManager != null)
            {
                _textInfoManager.SelectionClearRequested += OnSelectionClearRequested;
                _textInfoManager.WordSelected += OnWordSelected;
            }
        }

        /// <summary>
        /// Renders each listed page in the default mode, then clears the orientation re-render flag
        /// so that later requests skip pages already rendered.
        /// </summary>
        private void RenderPagesContent(List<int> indexes)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                RenderPage(indexes[i]);
            }
            RerenderRequiredOnOrientaitonChange = false;
        }

        /// <summary>
        /// Passes the change to the annotation's page view. When the page has no view, the
        /// annotation is reset through SetMarkAnnotationViewDirty(false) instead.
        /// </summary>
        internal void UpdateAnnotationView(Annotation annotationBase, string action)
        {
            if (annotationBase != null)
            {
                PdfPageView? container = GetPage(annotationBase.PageNumber - 1);
                if (container != null)
                {
                    container.UpdateAnnotationView(annotationBase, action);
                }
                else
                {
                    annotationBase.SetMarkAnnotationViewDirty(false);
                }
            }
        }

        /// <summary>
        /// Renders one zero-based page in the default mode. The index is recorded as rendered
        /// before the UI-thread work runs, so a second call for the same page returns early unless
        /// RerenderRequiredOnOrientaitonChange is set. The view is found through GetChildIndex when
        /// the dispatched work runs, and is skipped if it is absent by then.
        /// </summary>
        private void RenderPage(int pageIndex)
        {
            if (m_renderedPages == null)
            {
                m_renderedPages = new List<int>();
            }
            else if (m_renderedPages.Contains(pageIndex) && !RerenderRequiredOnOrientaitonChange)
            {
                return;
            }
            if (!m_renderedPages.Contains(pageIndex))
            {
                m_renderedPages?.Add(pageIndex);
            }
            DispatcherUtils.Dispatch(this, () =>
            {
                var childIndex = GetChildIndex(pageIndex);
                if (childIndex != -1 && Children.Count > childIndex)
                {
                    PdfPageView? pageView = Children[childIndex] as PdfPageView;
                    if (pageView != null)
                    {
                        // Removing before adding keeps a single ContentRendered handler per view;
                        // OnContentRendered also unsubscribes itself after the first render.
                        pageView.ContentRendered -= OnContentRendered;
                        pageView.ContentRendered += OnContentRendered;
                        pageView?.RenderContent();
                        // On an orientation re-render the overlays are not rebuilt. Form fields
                        // are rendered only when the loader has any.
                        if (!RerenderRequiredOnOrientaitonChange && annotationsLoader != null && pageView != null)
                        {
                            ObservableCollection<FormField>? formFields = annotationsLoader.FormFields;
                            if (formFields != null && formFields.Any())
                            {
                                annotationsLoader.RenderFormFields(pageView);
                            }
                            annotationsLoader.RenderAnnotations(pageView);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A mark is ignored when one with the same page and bounds, or the same instance, is
        /// already listed. Otherwise it is added to the manager's list and to its page's view on
        /// the UI thread. Nothing happens without a redaction manager or its mark list.
        /// </summary>
        internal void AddRedactionMark(RedactionMark redaction)
        {
            RedactionMark rmark = redaction;
            if (m_redactionManager != null && m_redactionManager.RedactionMarks != null)
            {
                foreach(RedactionMark r in m_redactionManager.RedactionMarks)
                {
                    if ((r.PageNumber == rmark.PageNumber && r.Bounds == rmark.Bounds))
                    {
                        return;
                    }
                    else if (r == rmark)
                    {
                        return;
                    }
                }

                DispatcherUtils.Dispatch(this, () =>
                {
                    m_redactionManager.RedactionMarks.Add(rmark);
                    var pageView = GetPage(rmark.PageNumber - 1);
                    if (pageView != null)
                    {
                        pageView?.AddRedactionMark(rmark);
                    }
                });
            }
        }

        /// <summary>
        /// Removes the mark from the manager's list and from its page view, if the page has one.
        /// Unlike AddRedactionMark, this runs on the caller's thread.
        /// </summary>
        internal void RemoveRedactionMark(RedactionMark r)
        {
            if (r != null)
            {
                m_redactionManager?.RedactionMarks.Remove(r);
                var view = GetPage(r.PageNumber - 1);
                if (view != null)
                {
                    view.RemoveRedactionMark(r);
                }
            }
        }

        /// <summary>
        /// A widget's PageIndex is zero-based, so it goes to GetPage unchanged. The widget is also
        /// taken out of the loader's collection, a change that FormWidgets_CollectionChanged
        /// ignores because it handles only additions.
        /// </summary>
        internal void RemoveFormWidget(Widget formWidget)
        {
            if (formWidget != null)
            {
                var view = GetPage((int)formWidget.PageIndex);
                view?.RemoveFormWidget(formWidget);
                annotationsLoader?.FormWidgets?.Remove(formWidget);
            }
        }

        /// <summary>
        /// Applies the form-field edit setting only to page views that exist now.
        /// </summary>
        internal void SetAllowEditFormFields(bool val)
        {
            foreach (var child in Children)
            {
                if (child is PdfPageView view)
                {
                    view.SetAllowEditFormFields(val);
                }
            }
        }

        /// <summary>
        /// With no view for the mark's page, the redaction manager raises the deselection event
        /// directly, so listeners are still notified. Otherwise the view does the deselection.
        /// </summary>
        internal void DeselectRedactionMark(RedactionMark? current)
        {
            if (current != null)
            {
                PdfPageView? view = GetPage(current.PageNumber - 1);
                if (view == null)
                {
                    m_redactionManager?.OnRedactionMarkDeselected(new RedactionEventArgs(current));
                }
                else
                {
                    view?.DeselectRedactionMark(current);
                }
            }
        }

        /// <summary>
        /// An annotation with ZOrder -1 is placed above the others on its page: for existing
        /// ZOrders 0 and 2 it gets 3, and on a page with none it gets 0. The ZOrder is computed on
        /// the caller's thread before the annotation joins the list. The UI thread then applies any
        /// author set in the settings and adds it to the loader's lists, the comments panel and its
        /// page view.
        /// </summary>
        internal void AddAnnotation(Annotation annotation)
        {
            if (annotationsLoader != null && annotationsLoader.Annotations != null)
            {
                var annotations = annotationsLoader.Annotations.Where(x => x.PageNumber == annotation.PageNumber);
                if (annotation.ZOrder == -1)
                {
                    annotation.ZOrder = annotations.Count() > 0 ? annotations.Max(x => x.ZOrder) + 1 : 0;
                }

                DispatcherUtils.Dispatch(this, () =>
                {
                    if (annotationsLoader?.Settings != null && !string.IsNullOrEmpty(annotationsLoader.Settings.Author))
                    {
                        annotation.Author = annotationsLoader.Settings.Author;
                    }
                    annotationsLoader?.Annotations?.Add(annotation);
                    annotationsLoader?.AddToAnnotationsList(annotation);
                    annotationsLoader?.UpdateCommentsPanelAnnotationsCollection(annotation, true);
                    annotationsLoader?.CommentsPanel?.InsertAnnotation(annotation);
                    // A page without a view is skipped here; the annotation is still in the
                    // loader's lists.
                    GetPage(annotation.PageNumber - 1)?.AddOrQueueAnnotation(annotation);
                    annotationsLoader?.UpdateRemovedAnnotationCollection(annotation, false);
                });
            }
        }

        /// <summary>
        /// Gives each rendered page's view its text manager on the UI thread. With OverscanCount
        /// above 1, only pages present in the viewport manager's current viewport info are handled,
        /// and none when that info is empty. Otherwise the stored index is reduced by one before
        /// GetPage.
        /// </summary>
        internal void SetTextInfoManager()
        {
            if (m_renderedPages != null)
            {
                foreach (int page in m_renderedPages)
                {
                    int renderPage = page;
                    if (OverscanCount > 1)
                    {
                        if (m_viewportManager == null || m_viewportManager.CurrentViewportInfo == null || m_viewportManager.CurrentViewportInfo.Count == 0)
                            continue;

                        if (!m_viewportManager.CurrentViewportInfo.ContainsKey(renderPage))
                            continue;
                    }
                    else
                    {
                        renderPage = page - 1;
                    }
                    DispatcherUtils.Dispatch(this, () =>
                    {
                        var view = GetPage(renderPage);
                        if (view != null)
                        {
                            view.SetTextInfoManager();
                        }
                    });
                }
            }
        }

        internal void CloseComboBoxListView()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                if (this.Children[i] is PdfPageView childView)
                {
                    childView.CloseAllComboBoxListView();
                }
            }
        }

        internal void UnfocusFormFields()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                if (this.Children[i] is PdfPageView childView)
                {
                    childView.UnfocusFormFields();
                }
            }
        }

        /// <summary>
        /// The annotation's one-based PageNumber selects the page view; nothing is erased when the
        /// page has no view.
        /// </summary>
        internal void EraseInkPoints(Annotation baseAnnotation, PointF point, float eraserThickness)
        {
            var pageView = GetPage(baseAnnotation.PageNumber - 1);
            pageView?.EraseInkPoints(baseAnnotation, point, eraserThickness);
        }

        /// <summary>
        /// The argument is treated as a one-based page number, since one is subtracted before
        /// GetPage.
        /// </summary>
        internal void InkEraserThicknessChanged(int pageIndex)
        {
            var pageView = GetPage(pageIndex - 1);
            pageView?.UpdateInkEraserThickness();
        }

        /// <summary>
        /// Mirrors AddAnnotation, but runs on the caller's thread. The annotation leaves the
        /// loader's lists, the comments panel and its page view, and is then recorded in the
        /// removed-annotation collection.
        /// </summary>
        internal void RemoveAnnotation(Annotation baseAnnotation)
        {
            if (baseAnnotation != null)
            {
                annotationsLoader?.Annotations?.Remove(baseAnnotation);
                annotationsLoader?.RemoveFromAnnotationsList(baseAnnotation);
                annotationsLoader?.UpdateCommentsPanelAnnotationsCollection(baseAnnotation, false);
                annotationsLoader?.CommentsPanel?.RemoveAnnotation(baseAnnotation);
                GetPage(baseAnnotation.PageNumber - 1)?.RemoveAnnotation(baseAnnotation);
                annotationsLoader?.UpdateRemovedAnnotationCollection(baseAnnotation, true);
            }
        }

        /// <summary>
        /// IsSelected is set before either path, so the flag is on even when only the event is
        /// raised.
        /// </summary>
        internal void SelectAnnotation(Annotation annotation)
        {
            annotation.IsSelected = true;
            PdfPageView? view = GetPage(annotation.PageNumber - 1);
            if (view == null)
            {
                // With no view for the page, the selection event is raised directly, as the deselection's is.
                annotationsLoader?.OnAnnotationSelected(new AnnotationEventArgs(annotation));
            }
            else
            {
                view.SelectAnnotation(annotation);
            }
        }

        /// <summary>
        /// A null argument is ignored. Otherwise the flag is cleared, and either the page view
        /// deselects the annotation or the loader raises the deselected event itself.
        /// </summary>
        internal void DeselectAnnotation(Annotation? annotation)
        {
            if (annotation != null)
            {
                annotation.IsSelected = false;
                PdfPageView? view = GetPage(annotation.PageNumber - 1);
                if (view == null)
                {
                    annotationsLoader?.OnAnnotationDeselected(new AnnotationEventArgs(annotation));
                }
                else
                {
                    view?.DeselectAnnotation(annotation);
                }
            }
        }
        /// <summary>
        /// Requests each page, then clears the caller's list, which in OnPagesRequested is the
        /// output of CompareLists.
        /// </summary>
        private void RequestPages(List<int> indexes)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                var pageIndex = indexes[i];
                RequestPage(pageIndex);
            }
            indexes.Clear();
        }

        /// <summary>
        /// The index is recorded before the view exists, so repeated requests for a page, even
        /// before the dispatched AddChild runs, create at most one placeholder. AddChild also
        /// checks Children for the page number.
        /// </summary>
        private void RequestPage(int pageIndex)
        {
            if (m_blankPageViewIndexes == null)
            {
                m_blankPageViewIndexes = new List<int>();
            }
            if (m_blankPageViewIndexes.Contains(pageIndex))
            {
                return;
            }

            m_blankPageViewIndexes?.Add(pageIndex);
            DispatcherUtils.Dispatch(this, () =>
            {
                AddChild(pageIndex);
            });
        }

        /// <summary>
        /// Runs on the UI thread and builds the page view. The page is shown busy and takes its
        /// rotation from the loaded PDF page. It receives every manager assigned here before being
        /// laid out at its bounds and added.
        /// </summary>
        private void AddChild(int pageIndex)
        {
            if (m_viewportManager == null || m_documentManager == null)
            {
                return;
            }
            var rects = m_viewportManager.PagesBoundsInfo;
            var document = m_documentManager.LoadedDocument;
            if (rects == null || document == null)
            {
                // Asked for before a load has set the page bounds and the document, the page is taken
                // off the requested ones, so that the load's end asks for it again.
                m_blankPageViewIndexes?.Remove(pageIndex);
                return;
            }

            int count = document.Pages.Count;
            int rectCount = rects.Count;
            // Out-of-range requests, such as index 10 in a 10-page document, are ignored. The
            // bounds list must cover the page as well.
            if (pageIndex < 0 || pageIndex >= count || pageIndex >= rectCount)
            {
                return;
            }

            // A page that already has a view is not added twice.
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is PdfPageView existingView && existingView.PageNumber == (pageIndex + 1))
                {
                    return;
                }
            }
            var bounds = rects[pageIndex];
            var view = new PdfPageView { PageNumber = pageIndex + 1 };
            view.StartShowBusy();
            var page = document.Pages[pageIndex];
            view.PdfPageRotateAngle = page.Rotation;
            view.AssignViewportManager(m_viewportManager);
            view.AssignDocumentManager(m_documentManager);
            view.AssignTextInfoManager(_textInfoManager);
            view.AssignAnnotationsLoader(annotationsLoader);
            if (m_redactionManager != null)
            {
                view.AssignRedactionManager(m_redactionManager);
            }
            view.AssignPdfPageCacheManager(m_pageCacheManager);
            LayoutView(view, bounds);
            Children.Add(view);
        }

        /// <summary>
        /// With only X proportional, X 0.5 centres the view horizontally, while Y, width and height
        /// stay absolute from the page bounds. bounds is a struct copy, so the caller's rectangle
        /// is unchanged.
        /// </summary>
        private void LayoutView(View view, Rect bounds)
        {
            AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.XProportional);
            bounds.X = .5;
            AbsoluteLayout.SetLayoutBounds(view, bounds);
        }

        /// <summary>
        /// Walks Children from the end so that removals do not shift the positions still to be
        /// visited. Each removed view has its text extraction cancelled, is unloaded and has its
        /// handler detached, and ChildRemoved fires for each removal.
        /// </summary>
        private void UnloadChildren()
        {
            for (int i = Children.Count - 1; i >= 0; i--)
            {
                if (Children[i] is PdfPageView view)
                {
                    Children.Remove(view);
                    if (_textInfoManager != null)
                    {
                        _textInfoManager.CancelExtractTextProcess(view.PageNumber);
                    }
                    view.Unload();
                    view.Handler = null;
                }
            }
        }

        /// <summary>
        /// Removes each page, then clears the caller's list.
        /// </summary>
        private void RemovePages(List<int> indexes)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                var pageIndex = indexes[i];
                RemovePage(pageIndex);
            }

            indexes.Clear();
        }

        /// <summary>
        /// Removes the view of one zero-based page on the UI thread, cancelling its text extraction
        /// and unloading it. The index then leaves the page lists through ChildRemoved. When the
        /// page has no view, nothing changes.
        /// </summary>
        private void RemovePage(int pageIndex)
        {
            DispatcherUtils.Dispatch(this, () =>
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    PdfPageView? removedalreadyRenderedView = Children[i] as PdfPageView;
                    if (removedalreadyRenderedView != null)
                    {
                        if (removedalreadyRenderedView.PageNumber == pageIndex + 1)
                        {
                            this.Children.Remove(removedalreadyRenderedView);
                            _textInfoManager?.CancelExtractTextProcess(removedalreadyRenderedView.PageNumber);
                            removedalreadyRenderedView.UnloadForCurrentPage();
                            break;
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Posts AttachPump unless one is already posted. Exchange returns the previous flag, so
        /// only the caller that changes it from 0 to 1 dispatches.
        /// </summary>
        void PostAttachPump()
        {
            if (Interlocked.Exchange(ref _attachPosted, 1) == 1) return;

            DispatcherUtils.Dispatch(this, AttachPump);
        }

        /// <summary>
        /// Runs on the UI thread and attaches cached content for at most two queued pages per run,
        /// keeping each dispatch short; skipped indexes do not count toward the two. For each page
        /// it ensures a placeholder request, records the page as rendered, attaches cached content
        /// at the current zoom (1 when none is known) and renders form fields and annotations.
        /// </summary>
        void AttachPump()
        {
            if (m_pageCacheManager == null || m_viewportManager == null) { return; }
            int processed = 0;
            while (processed < 2 && _pendingAttach.TryDequeue(out int idx))
            {
                // still in active range?
                if (idx < _activeMinIndex || idx > _activeMaxIndex) continue;

                if (m_blankPageViewIndexes != null && !m_blankPageViewIndexes.Contains(idx))
                    RequestPage(idx);

                // Pages already attached are dropped from the queue unless an orientation
                // re-render is pending.
                if (m_renderedPages == null) m_renderedPages = new List<int>();
                else if (m_renderedPages.Contains(idx) && !this.RerenderRequiredOnOrientaitonChange) continue;
                if (!m_renderedPages.Contains(idx))
                    m_renderedPages.Add(idx);

                var view = GetPage(idx);
                if (view != null)
                {
                    view.ContentRendered -= OnContentRendered;
                    view.ContentRendered += OnContentRendered;
                    view.TryAttachCachedContent(m_pageCacheManager, this.m_viewportManager?.ZoomFactor ?? 1.0d);
                }

                if (annotationsLoader != null && view != null)
                {
                    ObservableCollection<FormField>? formFields = annotationsLoader.FormFields;
                    if (formFields != null && formFields.Any())
                    {
                        annotationsLoader.RenderFormFields(view);
                    }
                    annotationsLoader.RenderAnnotations(view);
                }

                processed++;
            }

            // reset only after the batch; then reschedule if leftover work exists
            Interlocked.Exchange(ref _attachPosted, 0);
            // Resetting before the check lets PostAttachPump post the next batch. With five queued
            // pages and no skips, this gives runs of two, two and one.
            if (!_pendingAttach.IsEmpty) PostAttachPump();
        }
        /// <summary>
        /// Sets the buffered-mode active range from a sorted visible list, then prunes everything
        /// outside it. With visible pages 4 to 6, OverscanCount 2 and 8 pages, the range is 2 to 7;
        /// the upper end is capped at the last page and the lower at 0. A null or empty list, or no
        /// viewport manager, leaves the range unchanged.
        /// </summary>
        internal void BufferRender_UpdateFromViewport(IReadOnlyList<int> currentVisible)
        {
            if (currentVisible == null || currentVisible.Count == 0 || m_viewportManager == null)
                return;

            int vFirst = currentVisible[0];
            int vLast = currentVisible[^1];
            int pad = Math.Max(0, this.OverscanCount);

            int minIndex = pad > 0 ? Math.Max(0, vFirst - pad) : vFirst;
            int maxIndex = pad > 0 ? Math.Min((int)m_viewportManager.PageCount - 1, vLast + pad) : vLast;

            _activeMinIndex = minIndex;
            _activeMaxIndex = maxIndex;
            BufferRender_PruneCollectionsOutside(minIndex, maxIndex, currentVisible);
        }

        /// <summary>
        /// Records the visible pages, then removes every requested placeholder and every page view
        /// whose index lies outside the inclusive range. Removal goes through RemovePage, so the
        /// lists themselves change only when ChildRemoved fires.
        /// </summary>
        void BufferRender_PruneCollectionsOutside(int minIndex, int maxIndex, IReadOnlyList<int>? currentVisible)
        {
            m_currentVisiblePages = new List<int>(currentVisible!);
            // Blank placeholders
            if (m_blankPageViewIndexes != null && m_blankPageViewIndexes.Count > 0)
            {
                var stale = new List<int>();
                foreach (var idx in m_blankPageViewIndexes)
                    if (idx < minIndex || idx > maxIndex) stale.Add(idx);
                if (stale.Count > 0) RemovePages(stale);
            }

            // Attached views
            var viewsToRemove = new List<int>();
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is PdfPageView v)
                {
                    int idx = v.PageNumber - 1;
                    if (idx < minIndex || idx > maxIndex) viewsToRemove.Add(idx);
                }
            }
            foreach (var idx in viewsToRemove) RemovePage(idx);
        }
        /// <summary>
        /// Queues every requested page for another cache attach. The repeated PostAttachPump calls
        /// still leave at most one pump posted, since only the first changes the flag.
        /// </summary>
        internal void OnPageLayoutModeChanged()
        {
            if (m_blankPageViewIndexes != null && (m_blankPageViewIndexes.Count > 0))
            {
                for (int i = 0; i < m_blankPageViewIndexes.Count; i++)
                {
                    _pendingAttach.Enqueue(m_blankPageViewIndexes[i]);
                    PostAttachPump();
                }
            }
        }

        /// <summary>
        /// Forwards the mode change to every page view, passing the sender on.
        /// </summary>
        private void OnRedactionModeChanged(object? sender, EventArgs e)
        {
            if (this.Children.Count > 0)
            {
                foreach (var child in this.Children)
                {
                    if (child != null)
                    {
                        var pageView = child as PdfPageView;
                        pageView?.OnRedactionModeChanged(sender);
                    }
                }
            }
        }

        /// <summary>
        /// Raised by the cache manager, possibly from another thread. Ignores pages outside the
        /// active range, makes sure a placeholder exists on the UI thread, where ChildRemoved also
        /// changes the page lists, and hands the attach to the pump.
        /// </summary>
        private void OnPageCached(object? sender, int pageIndex)
        {
            if (pageIndex < _activeMinIndex || pageIndex > _activeMaxIndex)
                return;

            DispatcherUtils.Dispatch(this, () =>
            {
                if (m_blankPageViewIndexes != null && !m_blankPageViewIndexes.Contains(pageIndex))
                    RequestPage(pageIndex);
            });

            // Enqueued on the raising thread. AttachPump also requests the placeholder if it is
            // still absent when the pump runs.
            _pendingAttach.Enqueue(pageIndex);
            PostAttachPump();
        }

        /// <summary>
        /// Runs for every removal path, including UnloadChildren, RemovePage and Dispose. It drops
        /// the page's zero-based index from all three lists, so a later request for the page
        /// creates a new view.
        /// </summary>
        private void PdfDocumentView_ChildRemoved(object? sender, ElementEventArgs e)
        {
            var view = e.Element as PdfPageView;
            if (view != null)
            {
                var currentPageIndex = view.PageNumber - 1;
                m_renderedPages?.RemoveAll(x => x == currentPageIndex);
                m_blankPageViewIndexes?.RemoveAll(x => x == currentPageIndex);
                m_currentVisiblePages.RemoveAll(x => x == currentPageIndex);
            }
        }

        /// <summary>
        /// Handles a single render: the handler removes itself, and RenderPage or AttachPump
        /// subscribes it again before the next render. On the UI thread it restores search
        /// highlights, with the current match emphasised, and restores the text selection when the
        /// selection is on this page.
        /// </summary>
        private void OnContentRendered(object? sender, EventArgs e)
        {
            DispatcherUtils.Dispatch(this, () =>
            {
                var view = sender as PdfPageView;
                if (view != null)
                {
                    view.ContentRendered -= OnContentRendered;
                    if (m_textSearchManager != null && m_textSearchManager.MatchCollection.Count > 0)
                    {
                        HighlightMatches(view);
                        EmphasizeCurrentInstance(view);
                    }
                    // CurrentSelectionPageNumber and PageNumber are both one-based, so they
                    // compare directly.
                    if (_textInfoManager != null && _textInfoManager.CurrentSelectionPageNumber == view.PageNumber)
                    {
                        HighlightSelectedText(view);
                    }
                }
            });
        }

        /// <summary>
        /// Draws highlights for the page the search has just parsed, but only on a rendered view
        /// whose content is already drawn. Other pages get their highlights from OnContentRendered
        /// after rendering. The page index is read on the calling thread, before dispatching.
        /// </summary>
        internal void OnSearchProgress(TextSearchProgressEventArgs e)
        {
            var textSearchManager = m_textSearchManager;
            if (textSearchManager != null)
            {
                var searchResults = textSearchManager.SearchResults;
                if (searchResults == null || searchResults.TotalMatchesCount == 0)
                {
                    return;
                }
                int pageIndex = searchResults.CurrentParsedPageIndex;
                DispatcherUtils.Dispatch(this, () =>
                {
                    // A document unloaded meanwhile has emptied MatchCollection.
                    if (m_renderedPages != null && m_renderedPages.Contains(pageIndex) && textSearchManager.MatchCollection.TryGetValue(pageIndex, out var matches) && matches != null)
                    {
                        // pageIndex is zero-based, matching GetPage.
                        PdfPageView? view = GetPage(pageIndex);
                        if (view != null && view.IsContentRendered)
                        {
                            HighlightMatches(view);
                            EmphasizeCurrentInstance(view);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Ends search mode for the loader, clears search rectangles on rendered pages on the UI
        /// thread and stops following match changes.
        /// </summary>
        private void OnSearchEnded(object? sender, EventArgs e)
        {
            if (annotationsLoader != null)
            {
                annotationsLoader.IsSearchStarted = false;
            }
            if (sender is TextSearchManager manager)
            {
                if (m_renderedPages != null && m_renderedPages.Count > 0)
                {
                    DispatcherUtils.Dispatch(this, ClearSearchRectanglesOnRenderedPages);
                }
                manager.CurrentMatchChanged -= OnCurrentMatchChanged;
            }
        }

        /// <summary>
        /// Subscribes OnCurrentMatchChanged for the search. It then brings the current match into
        /// view with DisplayPosition.Start when the match lies outside the viewport.
        /// </summary>
        private void OnSearchStarted(object? sender, EventArgs e)
        {
            if (annotationsLoader != null)
            {
                annotationsLoader.IsSearchStarted = true;
            }
            if (sender is TextSearchManager manager)
            {
                manager.CurrentMatchChanged += OnCurrentMatchChanged;
                var currentPageInstance = manager.CurrentInstancePageIndex;
                ShowCurrentInstance(currentPageInstance, DisplayPosition.Start);
            }
        }

        /// <summary>
        /// Subscribes OnCurrentMatchChanged without waiting for SearchStarted.
        /// </summary>
        internal void InvokeMatchingTextChanged()
        {
            if (m_textSearchManager != null)
            {
                m_textSearchManager.CurrentMatchChanged += OnCurrentMatchChanged;
            }
        }

        /// <summary>
        /// Scrolls to the new current match, using Auto placement while the search is still running
        /// and Center once it has finished. It then recolours the current and previous matches on
        /// their page views. Page indexes here are zero-based and go straight to GetPage.
        /// </summary>
        private void OnCurrentMatchChanged(object? sender, EventArgs e)
        {
            if (sender is TextSearchManager manager)
            {
                var currentPageInstance = manager.CurrentInstancePageIndex;
                if (manager.IsSearchProgressing)
                {
                    ShowCurrentInstance(currentPageInstance, DisplayPosition.Auto);
                }
                else
                {
                    ShowCurrentInstance(currentPageInstance, DisplayPosition.Center);
                }

                PdfPageView? view = GetPage(currentPageInstance);
                if (view != null)
                {
                    EmphasizeCurrentInstance(view);
                }

                PdfPageView? prevView = GetPage(manager.PreviousInstancePageIndex);
                if (prevView != null)
                {
                    DeEmphasizePreviousInstance(prevView);
                }
            }
        }

        /// <summary>
        /// Asks each rendered page view that reports IsViewportRenderingRequired to render its
        /// visible region.
        /// </summary>
        private void OnViewportChanged(object? sender, EventArgs e)
        {
            if (m_renderedPages == null)
            {
                return;
            }

            for (int i = 0; i < m_renderedPages.Count; i++)
            {
                var childIndex = GetChildIndex(m_renderedPages[i]);
                if (childIndex != -1 && Children.Count > childIndex)
                {
                    PdfPageView? pageView = Children[childIndex] as PdfPageView;
                    if (pageView != null && pageView.IsViewportRenderingRequired)
                    {
                        pageView?.RenderViewportRegion();
                    }
                }
            }
        }

        private void OnPagesRequested(object? sender, PagesChangedEventArgs e)
        {
            // This method handles the logic to create/remove the placeholders, create and remove the accual pages 
            if (e == null)
            {
                return;
            }

            if (e.CurrentPages != null && e.CurrentPages.Count > 0)
            {
                // Default mode. For example, visible pages 5, 3 and 4 in a 10-page document sort
                // to 3, 4, 5 and gain neighbours 2 and 6. Page 0 gets no lower neighbour, and the
                // last page gets no upper one.
                if (OverscanCount == 1)
                {
                    List<int> currentPageNumber = new List<int>(e.CurrentPages);
                    currentPageNumber.Sort();
                    if (currentPageNumber.Count > 0 && currentPageNumber[0] > 0)
                    {
                        currentPageNumber.Insert(0, currentPageNumber[0] - 1);
                    }
                    if (m_viewportManager != null && currentPageNumber.Count > 0 && currentPageNumber[currentPageNumber.Count - 1] < m_viewportManager.PageCount - 1)
                    {
                        currentPageNumber.Add(currentPageNumber[currentPageNumber.Count - 1] + 1);
                    }
                    List<int>? toBeRequested = null;
                    List<int>? toBeRemoved = null;
                    // The requested list is compared through a copy, so the removals and requests
                    // below do not change the list being compared. Pages dropped from the window
                    // are removed and new ones requested; their content is rendered later by
                    // OnPageContentsRequested.
                    CollectionUtils.CompareLists(m_blankPageViewIndexes != null ? new List<int>(m_blankPageViewIndexes) : new List<int>(), currentPageNumber, out toBeRequested, out toBeRemoved);
                    if (toBeRemoved != null && toBeRemoved.Count > 0)
                    {
                        RemovePages(toBeRemoved);
                    }
                    if (toBeRequested != null && toBeRequested.Count > 0)
                    {
                        RequestPages(toBeRequested);
                    }
                }
                else
                {
                    // Buffered mode adds up to OverscanCount pages before the first visible page
                    // and after the last. For example, visible pages 4 to 6 with OverscanCount 2
                    // in an 8-page document add 3 and 2 before and 7 after, since 8 is past the
                    // last index.
                    List<int> currentPageNumber = new List<int>(e.CurrentPages).OrderBy(x => x).ToList() ?? new List<int>();

                    int firstPage = currentPageNumber.FirstOrDefault();
                    int lastPage = currentPageNumber.LastOrDefault();

                    List<int> predictedPages = new List<int>();
                    for (int i = 1; i <= OverscanCount; i++)
                    {
                        if (firstPage - i >= 0)
                            predictedPages.Add(firstPage - i);
                    }
                    for (int i = 1; i <= OverscanCount; i++)
                    {
                        if (m_viewportManager != null && lastPage + i < m_viewportManager.PageCount)
                            predictedPages.Add(lastPage + i);
                    }

                    List<int> allPagesToRequest = new List<int>();
                    allPagesToRequest.AddRange(currentPageNumber);
                    allPagesToRequest.AddRange(predictedPages);

                    List<int>? toBeRequested = null;
                    List<int>? toBeRemoved = null;
                    CollectionUtils.CompareLists(m_blankPageViewIndexes, allPagesToRequest, out toBeRequested, out toBeRemoved);

                    if (toBeRemoved != null && toBeRemoved.Count > 0)
                    {
                        RemovePages(toBeRemoved);
                    }

                    if (toBeRequested != null && toBeRequested.Count > 0)
                    {
                        RequestPages(toBeRequested);
                    }
                    // The sorted visible list becomes the current one;
                    // BufferRender_PruneCollectionsOutside replaces it again below with a copy.
                    this.m_currentVisiblePages = currentPageNumber;

                    // Warm cache pages with prediction (visible + overscan range)
                    if (m_pageCacheManager != null && m_viewportManager != null && m_viewportManager.PagesBoundsInfo != null)
                    {
                        // For a positive OverscanCount, the warm range equals the active range set
                        // below: 2 to 7 in the example above. The cache zoom is at least 1, so
                        // zoomed-out views are cached at full scale.
                        int warmMin = Math.Max(0, firstPage - OverscanCount);
                        int warmMax = Math.Min((int)m_viewportManager.PageCount - 1, lastPage + OverscanCount);
                        double cacheZoom = Math.Max(1.0d, m_viewportManager.ZoomFactor);
                        
                        // Use deferred warm-up to batch operations
                        m_pageCacheManager.ScheduleWarmupDeferred(currentPageNumber, warmMin, warmMax, p => m_viewportManager.PagesBoundsInfo[p].Size, cacheZoom, 2, viewportIndex => m_viewportManager?.IsViewportRenderingRequired(viewportIndex) ?? false, m_viewportManager.ScrollVelocityPixelsPerMs, 2.0);

                        // Asks the cache to trim pages outside the warm range, so that it follows
                        // the viewport.
                        m_pageCacheManager.TrimOutsideRange(warmMin, warmMax);
                    }

                    BufferRender_UpdateFromViewport(currentPageNumber);
                }
            }
            // Marked handled whenever the event is non-null, even when there were no current
            // pages.
            e.Handled = true;
        }

        private void OnPageContentsRequested(object? sender, EventArgs e)
        {
            // This method handles the logic to render the pages if already defined and auto rendering is true
            if (OverscanCount == 1 && m_blankPageViewIndexes != null && m_blankPageViewIndexes.Count > 0)
            {
                this.RenderPagesContent(m_blankPageViewIndexes);
            }
            // Buffered mode renders through the cache instead, so here it only assigns text
            // managers to rendered pages in the viewport.
            if (OverscanCount != 1)
            {
                SetTextInfoManager();
            }
        }

        /// <summary>
        /// CurrentPageNumber is one-based. The current page's view is flagged as zooming and loses
        /// its selection handles and context menu, which OnZoomEnded restores.
        /// </summary>
        private void OnZoomStarted(object? sender, EventArgs e)
        {
            if (m_viewportManager == null)
            {
                return;
            }
            var childIndex = GetChildIndex(this.m_viewportManager.CurrentPageNumber - 1);
            if (childIndex != -1 && Children.Count > childIndex)
            {
                PdfPageView? pageView = Children[childIndex] as PdfPageView;
                if (pageView != null)
                {
                    pageView.IsZoomStarted = true;
                    pageView.RemoveSelectionEnds();
                    pageView.ClearContextMenu();
                }
            }
        }

        /// <summary>
        /// When the current page has a view, its zoom flag is cleared first, so the early returns
        /// below only skip restoring the selection. Handles come back only for a bubble-based
        /// selection, and the menu only when lines are selected and the redaction mode is None.
        /// Both require the selection to be on the current page.
        /// </summary>
        private void OnZoomEnded(object? sender, EventArgs e)
        {
            PdfPageView? pageView = null;
            if (m_viewportManager != null)
            {
                var childIndex = GetChildIndex(this.m_viewportManager.CurrentPageNumber - 1);
                if (childIndex != -1 && Children.Count > childIndex)
                {
                    PdfPageView? currentPage = Children[childIndex] as PdfPageView;
                    if (currentPage != null)
                    {
                        if (currentPage != null)
                        {
                            pageView = currentPage;
                            currentPage.IsZoomStarted = false;
                        }
                    }
                }
            }
            if (_selectionChangedEventArgs != null && _selectionChangedEventArgs.Handled)
            {
                return;
            }

            if (m_viewportManager == null)
            {
                return;
            }

            if (_textInfoManager != null)
            {
                if (_selectionEndHelper != null && _textInfoManager.IsSelectionBubbleBased)
                {
                    if (_textInfoManager.CurrentSelectionPageNumber == pageView?.PageNumber)
                    {
                        pageView?.AddSelectionEnds(_selectionEndHelper);
                    }
                }
                if (_textInfoManager.CurrentSelectionPageNumber == pageView?.PageNumber && _textInfoManager.SelectedTextLineBoundsInPixels.Count > 0 && m_redactionManager != null && m_redactionManager.RedactionMode == RedactionMode.None)
                {
                    pageView?.ShowContextMenu(isLiquidGlassEnabled);
                }
            }
        }

        /// <summary>
        /// Repositions the context menu of a selection on the current page during scrolling by
        /// clearing and showing it again. Nothing is done when the last selection change was
        /// handled, when there is no text manager or when the current page has no selection
        /// rectangles. The menu is shown again only in redaction mode None with a document manager.
        /// </summary>
        private void OnScrollChanged(object? sender, EventArgs e)
        {
            if (_selectionChangedEventArgs != null && _selectionChangedEventArgs.Handled)
            {
                return;
            }
            if (m_viewportManager == null || _textInfoManager == null)
            {
                return;
            }
            var childIndex = GetChildIndex(this.m_viewportManager.CurrentPageNumber - 1);
            if (childIndex != -1 && Children.Count > childIndex)
            {
                PdfPageView? pageView = Children[childIndex] as PdfPageView;
                if (pageView != null)
                {
                    if (_textInfoManager.CurrentSelectionPageNumber != pageView.PageNumber)
                    {
                        return;
                    }
                    if ((pageView?.m_selectionRectangles?.Count ?? 0) <= 0 || (pageView == null || (pageView.m_selectionRectangles?.Count ?? 0) <= 0))
                    {
                        return;
                    }

                    pageView?.ClearContextMenu();
                    if (m_documentManager != null && m_redactionManager != null && m_redactionManager.RedactionMode == RedactionMode.None)
                    {
                        pageView?.ShowContextMenu(isLiquidGlassEnabled);
                    }
                }
            }
        }

        /// <summary>
        /// Tears down every page view from the end of Children, unloading and disposing each. It
        /// then detaches from the redaction mode and page-cache events and drops the manager
        /// references held here.
        /// </summary>
        internal void Dispose()
        {
            for (int i = Children.Count - 1; i >= 0; i--)
            {
                if (Children[i] is PdfPageView view)
                {
                    this.Children.Remove(view);
                    view.Unload();
                    view.Dispose();
                }
            }
            if (m_redactionManager != null)
            {
                m_redactionManager.RedactionModeChanged -= OnRedactionModeChanged;
                m_redactionManager = null;
            }
            if (m_pageCacheManager != null)
            {
                m_pageCacheManager.PageCached -= OnPageCached;
                m_pageCacheManager = null;
            }
            if (_textInfoManager != null)
            {
                _textInfoManager = null;
            }
            if (_selectionChangedEventArgs != null)
            {
                _selectionChangedEventArgs = null;
            }
            if (annotationsLoader != null)
            {
                annotationsLoader = null;
            }
            if (m_viewportManager != null)
            {
                m_viewportManager = null;
            }
            if (m_documentManager != null)
            {
                m_documentManager = null;
            }
        }

        #region Temp Codes
        /// <summary>
        /// Looks up views with the zero-based indexes from m_renderedPages; OnSearchEnded posts
        /// this only when that list holds pages. Each found view loses its search rectangles and
        /// has its text manager set again.
        /// </summary>
        private void ClearSearchRectanglesOnRenderedPages()
        {
            for (int i = 0; i < m_renderedPages.Count; i++)
            {
                PdfPageView? view = GetPage(m_renderedPages[i]);
                view?.ClearSearchRectangles();
                if (view == null)
                {
                    continue;
                }
                view.SetTextInfoManager();
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
