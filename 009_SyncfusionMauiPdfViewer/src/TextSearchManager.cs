/*
 * Searches a loaded PDF for text page by page and stores each page's match rectangles, converted
 * to client page coordinates, under that page's index. A search runs from StartingPageIndex to the
 * last page and then wraps from page 0 up to the start page. It raises SearchStarted at the first
 * match found and SearchProgress after every page; SearchEnded is raised when the results are
 * cleared. GoToNextMatch and GoToPreviousMatch move a page-and-item cursor through the stored
 * matches, wrapping around the document and skipping pages without matches. A lock lets only one
 * search run at a time, and a new search or Clear cancels the running one through its token
 * source.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Pdf.Parsing;
using TextSearchOption = Syncfusion.Pdf.Parsing.TextSearchOptions;
using RectangleF = Syncfusion.Drawing.RectangleF;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class TextSearchManager
    {
        #region Fields

        private PdfDocumentManager m_documentManager;

        /// <summary>
        /// Keyed by page index. A page with matches maps to its rectangles, a searched page without
        /// matches maps to null, and a page not yet searched has no entry. Navigation skips both of
        /// the last two kinds.
        /// </summary>
        private Dictionary<int, List<Rect>> m_matchCollection = new Dictionary<int, List<Rect>>();

        /// <summary>
        /// The caller's token source for the search in progress. It is null between searches, so
        /// Clear then only resets state.
        /// </summary>
        private CancellationTokenSource m_cancellationTokenSource;

        private readonly Lock m_searchLock = new Lock();

        /// <summary>
        /// One instance per result set, so TotalPagesSearched keeps counting across both passes of
        /// a search.
        /// </summary>
        private TextSearchProgressEventArgs m_searchProgressEventArgs;

        #endregion        

        #region Properties

        internal int StartingPageIndex { get; set; } = 0;

        internal Dictionary<int, List<Rect>> MatchCollection => m_matchCollection;

        /// <summary>
        /// Page and item index of the current match; both are -1 until a match is found.
        /// </summary>
        internal int CurrentInstancePageIndex { get; private set; } = -1;

        internal int CurrentInstanceItemIndex { get; private set; } = -1;

        /// <summary>
        /// The position held before the last move, saved by each navigation call.
        /// </summary>
        internal int PreviousInstanceItemIndex { get; private set; } = -1;

        internal int PreviousInstancePageIndex { get; private set; } = -1;

        internal TextSearchResult SearchResults { get; private set; }

        internal TextSearchSettings Settings { get; set; }

        /// <summary>
        /// Set when a search starts. It is cleared once every page has an entry, or when the search
        /// is cancelled or cleared.
        /// </summary>
        internal bool IsSearchProgressing = false;

        #endregion

        #region Initialization     

        internal TextSearchManager()
        {

        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when document search is started.
        /// </summary>
        internal event EventHandler<EventArgs> SearchStarted;

        /// <summary>
        /// Occurs when current match is changed.
        /// </summary>
        internal event EventHandler<EventArgs> CurrentMatchChanged;

        /// <summary>
        /// Occurs when document search is progessing.
        /// </summary>
        internal event EventHandler<TextSearchProgressEventArgs> SearchProgress;

        /// <summary>
        /// Occurs when document search is completed.
        /// </summary>
        internal event EventHandler<EventArgs> SearchEnded;

        #endregion

        #region Internal methods

        /// <summary>
        /// Requires more than one match. Take five pages, with two matches on page 1 and one on
        /// page 3. From page 1 item 1, page 2 is skipped and the cursor lands on page 3 item 0.
        /// From there, page 4 and then page 0 are skipped after wrapping, and the cursor lands on
        /// page 1 item 0.
        /// </summary>
        internal void GoToNextMatch()
        {
            if (SearchResults != null && SearchResults.TotalMatchesCount > 1)
            {
                UpdatePreviousData();
                var itemCount = m_matchCollection[CurrentInstancePageIndex];
                if (itemCount != null && CurrentInstanceItemIndex == (itemCount.Count - 1))
                {
                    // Moving past the last match on a page goes to the next page that has matches
                    // and wraps to page 0. Pages not yet searched have no entry and are skipped.
                    CurrentInstancePageIndex = (CurrentInstancePageIndex < m_documentManager.PageCount - 1) ? CurrentInstancePageIndex + 1 : 0;
                    // Ends at the latest back on the page just left, which holds matches.
                    while (!m_matchCollection.ContainsKey(CurrentInstancePageIndex) || m_matchCollection[CurrentInstancePageIndex] == null)
                    {
                        if (CurrentInstancePageIndex >= m_documentManager.PageCount - 1)
                        {
                            CurrentInstancePageIndex = 0;
                        }
                        else
                        {
                            CurrentInstancePageIndex++;
                        }
                    }
                    // Set to -1 so the shared increment below lands on item 0.
                    CurrentInstanceItemIndex = -1;
                }
                CurrentInstanceItemIndex++;
                CurrentMatchChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Mirror of GoToNextMatch. From item 0 it moves to the nearest earlier page with matches,
        /// wrapping from page 0 to the last page, and selects that page's last item. With the pages
        /// above, from page 3 item 0 the cursor goes to page 1 item 1.
        /// </summary>
        internal void GoToPreviousMatch()
        {
            if (SearchResults != null && SearchResults.TotalMatchesCount > 1)
            {
                UpdatePreviousData();
                if (CurrentInstanceItemIndex == 0)
                {
                    CurrentInstancePageIndex = (CurrentInstancePageIndex > 0) ? CurrentInstancePageIndex - 1 : m_documentManager.PageCount - 1;
                    while (!m_matchCollection.ContainsKey(CurrentInstancePageIndex) || m_matchCollection[CurrentInstancePageIndex] == null)
                    {
                        if (CurrentInstancePageIndex == 0)
                        {
                            CurrentInstancePageIndex = m_documentManager.PageCount - 1;
                        }
                        else
                        {
                            CurrentInstancePageIndex--;
                        }
                    }
                    var items = m_matchCollection[CurrentInstancePageIndex];
                    if (items != null)
                    {
                        // Set to the count so that the decrement below selects the last item.
                        CurrentInstanceItemIndex = m_matchCollection[CurrentInstancePageIndex].Count;
                    }
                }
                CurrentInstanceItemIndex--;
                CurrentMatchChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void AssignDocumentManager(PdfDocumentManager documentManager)
        {
            m_documentManager = documentManager;
        }

        /// <summary>
        /// Cancels any running search, waits for it to end and clears the last result before
        /// starting. The caller's token source is used to cancel this search.
        /// </summary>
        internal void SearchText(string key, CancellationTokenSource cancellationTokenSource, TextSearchOption searchOption = TextSearchOption.None)
        {
            // Cancelling before taking the lock makes a running search stop at its next page check
            // and release the lock. This call therefore does not wait for a whole document.
            m_cancellationTokenSource?.Cancel();
            // Searches run one at a time, so the token source and the match collection are only
            // ever the running search's.
            using var searchScope = m_searchLock.EnterScope();

            // Clearing the results calls back into Clear, which resets the indices and the match
            // collection and raises SearchEnded. Each search thus starts from an empty state.
            SearchResults?.Clear();

            // With no document manager or an empty key, the state stays as just cleared and
            // nothing is searched.
            if (m_documentManager == null || string.IsNullOrEmpty(key))
            {
                return;
            }

            PdfLoadedDocument loadedDocument = m_documentManager.LoadedDocument;

            if (loadedDocument != null)
            {
                m_cancellationTokenSource = cancellationTokenSource;
                IsSearchProgressing = true;
                // The first pass covers the start page to the end. The second, run only when not
                // cancelled, wraps from page 0 to just before the start. With 10 pages and a start
                // of 7, pages 7 to 9 are searched, then 0 to 6.
                UpdateSearchInfo(key, searchOption, loadedDocument, StartingPageIndex, loadedDocument.PageCount - 1);
                if (StartingPageIndex != 0 && !m_cancellationTokenSource.IsCancellationRequested)
                {
                    UpdateSearchInfo(key, searchOption, loadedDocument, 0, StartingPageIndex - 1);
                }
                // Dropped after both passes, so a later Clear does not cancel the source of a
                // caller whose search has finished.
                m_cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Cancels any running search, empties the matches and indices, drops the results and
        /// notifies listeners through SearchEnded.
        /// </summary>
        internal void Clear()
        {
            m_cancellationTokenSource?.Cancel();
 
            Reset();
            SearchEnded?.Invoke(this, EventArgs.Empty); 
        }

        #endregion   

        #region Private methods

        private void UpdatePreviousData()
        {
            PreviousInstanceItemIndex = CurrentInstanceItemIndex;
            PreviousInstancePageIndex = CurrentInstancePageIndex;
        }
        
        /// <summary>
        /// Searches pages start to end inclusive. If cancellation is seen before or after a page's
        /// FindText, it empties the match collection and stops. After each page it updates the
        /// shared results and raises SearchProgress.
        /// </summary>
        private void UpdateSearchInfo(string key, TextSearchOption searchOption, PdfLoadedDocument loadedDocument, int start, int end)
        {
            for (int i = start; i <= end; ++i)
            {
                if (m_cancellationTokenSource != null && m_cancellationTokenSource.IsCancellationRequested)
                {
                    ClearMatchCollection();
                    return;
                }

                List<RectangleF> bounds;
                loadedDocument.FindText(key, i, searchOption, out bounds);

                var matchBounds = GetMatchBounds(bounds, i);
                lock (m_matchCollection)
                {
                    // Dictionary Add throws for an existing key, so a page can be added only once
                    // per result set. Reset clears the dictionary between searches.
                    MatchCollection.Add(i, matchBounds);
                }

                bounds?.Clear();

                if (m_cancellationTokenSource != null && m_cancellationTokenSource.IsCancellationRequested)
                {
                    ClearMatchCollection();
                    return;
                }

                // Read once: a document unloaded meanwhile resets SearchResults on another thread.
                var results = SearchResults;
                if (results == null)
                {
                    // The result object is created on the first searched page, whether or not that
                    // page has matches, and the progress arguments wrap it.
                    SearchResults = results = new TextSearchResult(this);
                    m_searchProgressEventArgs = new TextSearchProgressEventArgs(results);
                }

                // Read once too: the unload's Reset sets the progress arguments to null.
                var progressArgs = m_searchProgressEventArgs;
                if (progressArgs != null)
                {
                    progressArgs.TotalPagesSearched++;                    
                }

                results.CurrentParsedPageIndex = i;

                if (matchBounds != null)
                {
                    if (matchBounds.Count > 0)
                    {
                        results.TotalMatchesCount += matchBounds.Count;
                        // Only the first match found sets the cursor and raises SearchStarted.
                        // With a start page of 7, that is the first match at or after page 7 if
                        // one exists.
                        if (CurrentInstanceItemIndex == -1)
                        {
                            results.CurrentMatchIndex = 0;
                            CurrentInstanceItemIndex = 0;
                            CurrentInstancePageIndex = i;
                            SearchStarted?.Invoke(this, EventArgs.Empty);
                        }
                    }
                }

                // Every page has an entry only after both passes finish, so this marks the search
                // as complete.
                if (m_documentManager != null && MatchCollection.Count == m_documentManager.PageCount)
                {
                    IsSearchProgressing = false;
                }

                // A document unloaded meanwhile has reset the search (its arguments are gone).
                if (m_searchProgressEventArgs is { } progress)
                {
                    SearchProgress?.Invoke(this, progress);
                }
            }
        }

        /// <summary>
        /// Returns null when the page has no matches, which is how such pages are stored. Otherwise
        /// each PDF page rectangle is converted to client page coordinates for that page.
        /// </summary>
        private List<Rect> GetMatchBounds(List<RectangleF> bounds, int pageIndex)
        {
            if (bounds == null || bounds.Count == 0)
            {
                return null;
            }

            List<Rect> matchBounds = new List<Rect>();
            for (int i = 0; i < bounds.Count; i++)
            {
                var bound = bounds[i];
                if (m_documentManager != null)
                {
                    var convertedBound = m_documentManager.ConvertPdfPageRectToClientPageRect(bound, pageIndex);
                    matchBounds.Add(convertedBound);
                }
            }
            return matchBounds;
        }

        /// <summary>
        /// Empties each page's list before clearing the dictionary. It holds the same lock the
        /// search takes when adding entries.
        /// </summary>
        private void ClearMatchCollection()
        {
            lock (m_matchCollection)
            {
                foreach (KeyValuePair<int, List<Rect>> item in m_matchCollection)
                {
                    item.Value?.Clear();
                }

                MatchCollection?.Clear();
            }

            IsSearchProgressing = false;
        }

        /// <summary>
        /// Returns the manager to its pre-search state: no matches, the cursor at -1, and no
        /// results or progress arguments.
        /// </summary>
        private void Reset()
        {
            ClearMatchCollection();
            CurrentInstanceItemIndex = -1;
            CurrentInstancePageIndex = -1;
            CurrentInstanceItemIndex = -1;
            PreviousInstanceItemIndex = -1;
            PreviousInstancePageIndex = -1;
            SearchResults = null;
            m_searchProgressEventArgs = null;
        }

        #endregion
    }
}
