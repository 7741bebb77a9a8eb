namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the results obatined on a search operation.
    /// </summary>
    public sealed class TextSearchResult
    {
        #region Fields

        /// <summary>
        /// Navigation and clearing are handed on to this manager so its page and item position
        /// moves in step with the public match index.
        /// </summary>
        private TextSearchManager m_textSearchManager;

        #endregion

        #region Constructor

        internal TextSearchResult(TextSearchManager textSearchManager)
        {
            m_textSearchManager = textSearchManager;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the total count of the matches found.
        /// </summary>
        public int TotalMatchesCount { get; internal set; } = 0;

        /// <summary>
        /// Gets the index of the current match found.
        /// </summary>
        public int CurrentMatchIndex { get; internal set; } = -1;


        /// <summary>
        /// Gets the current instance parsed page index.
        /// </summary>
        internal int CurrentParsedPageIndex = -1;

        #endregion

        #region Public methods

        /// <summary>
        /// Moves to the next search result.
        /// </summary>
        public void GoToNextMatch()
        {
            // The manager moves first. It does nothing when there are fewer than two matches, but
            // the index here still wraps: with one match it stays 0.
            m_textSearchManager.GoToNextMatch();
            // Wraps to the first match after the last one. With 5 matches, index 4 becomes 0.
            if (CurrentMatchIndex < TotalMatchesCount - 1)
            {
                CurrentMatchIndex++;
            }
            else
            {
                CurrentMatchIndex = TotalMatchesCount > 0 ? 0 : -1;
            }
        }

        /// <summary>
        /// Moves to the previous search result.
        /// </summary>
        public void GoToPreviousMatch()
        {
            m_textSearchManager.GoToPreviousMatch();
            if (CurrentMatchIndex > 0)
            {
                CurrentMatchIndex--;
            }
            else
            {
                // With 5 matches, index 0 wraps to 4. With no matches this gives -1, the same as
                // the cleared state.
                CurrentMatchIndex = TotalMatchesCount - 1;
            }
        }

        /// <summary>
        /// Removes the search highlight.
        /// </summary>
        public void Clear()
        {
            // Goes back to the values set at construction, so navigating afterwards starts from an
            // empty result.
            TotalMatchesCount = 0;
            CurrentMatchIndex = -1;
            CurrentParsedPageIndex = -1;
            // The manager also drops this result object, so later searches create a new one.
            m_textSearchManager.Clear();
        }

        #endregion
    }
}
