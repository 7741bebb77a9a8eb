using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The viewer state the loader keeps for its pages (annotation mode, layout, link and form settings, the
    /// shape or ink being drawn), the user's bookmarks, and the events the pages raise through it.
    /// </summary>
    internal sealed partial class AnnotationsLoader : INotifyPropertyChanged
    {
        private AnnotationMode annotationMode = AnnotationMode.None;

        private PageLayoutMode pageLayoutMode = PageLayoutMode.Continuous;

        public event PropertyChangedEventHandler? PropertyChanged;

        internal event EventHandler<PanModeChangeRequestedEventArgs>? PanModeChangeRequested;

        internal event EventHandler<InkSessionEndedEventArgs>? InkSessionEnded;

        internal event EventHandler<AnnotationEventArgs>? AnnotationAdded;

        internal event EventHandler<AnnotationEventArgs>? AnnotationSelected;

        internal event EventHandler<AnnotationEventArgs>? AnnotationDeselected;

        internal event EventHandler<AnnotationPropertyChangingEventArgs>? AnnotationPropertyChanging;

        internal event EventHandler<PropertyChangedEventArgs>? AnnotationPropertyChanged;

        internal event EventHandler<AnnotationEventArgs>? StickyNoteSelected;

        internal event EventHandler<AnnotationEventArgs>? StickyNoteDoubleTapped;

        internal event EventHandler<AnnotationEventArgs>? StickyNotePointerEntered;

        internal event EventHandler<AnnotationEventArgs>? StickyNotePointerExited;

        internal event EventHandler<AnnotationEventArgs>? PageTappedToAddSignature;

        internal event EventHandler? PageTapped;

        internal event EventHandler? AnnotationContainerTapped;

        internal event EventHandler? FreeTextEditorClosed;

        internal event EventHandler<LinkTappedEventArgs>? LinkTapped;

        internal event EventHandler<Syncfusion.Maui.Core.Annotations.InkErasedEventArgs>? InkErased;

        internal event EventHandler<FormFieldEventArgs>? FormFieldTapped;

        internal event EventHandler<TapEventArgs>? TextFormFieldTapped;

        internal event EventHandler<FormFieldFocusChangedEvenArgs>? FormFieldFocusChanged;

        internal event EventHandler<PropertyChangedEventArgs>? FormFieldPropertyChanged;

        internal event EventHandler<PropertyChangedEventArgs>? FormWidgetPropertyChanged;

        /// <summary>
        /// What a touch on a page draws or adds.
        /// </summary>
        internal AnnotationMode AnnotationMode
        {
            get => this.annotationMode;
            set
            {
                if (this.annotationMode != value)
                {
                    this.annotationMode = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.AnnotationMode)));
                }
            }
        }

        /// <summary>
        /// Whether a touch on text marks it (highlight, underline, strike-out or squiggly).
        /// </summary>
        internal bool IsTextMarkupAnnotationMode => this.AnnotationMode == AnnotationMode.Highlight || this.AnnotationMode == AnnotationMode.Underline
            || this.AnnotationMode == AnnotationMode.StrikeOut || this.AnnotationMode == AnnotationMode.Squiggly;

        internal PageLayoutMode PageLayoutMode
        {
            get => this.pageLayoutMode;
            set
            {
                if (this.pageLayoutMode != value)
                {
                    this.pageLayoutMode = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.PageLayoutMode)));
                }
            }
        }

        /// <summary>
        /// Whether a text search is running; pages then leave taps to the search.
        /// </summary>
        internal bool IsSearchStarted { get; set; }

        internal bool EnableHyperlinkNavigation { get; set; } = true;

        internal bool EnableDocumentLinkNavigation { get; set; } = true;

        internal bool AllowEditFormFields { get; set; } = true;

        /// <summary>
        /// Whether ink is drawn only with a stylus, leaving fingers to scroll.
        /// </summary>
        internal bool IsInkModeWithStylus => this.Settings?.Ink?.TouchScreenInputMode == TouchScreenInputMode.Stylus;

        /// <summary>
        /// A polygon or polyline is being drawn point by point; the page of its first point, and whether the
        /// last tap was on that page.
        /// </summary>
        internal bool IsPolylineOrPolygonStarted { get; set; }

        internal int PreviouslyTappedPageNumber { get; set; }

        internal bool TappedOnSamePage { get; set; }

        /// <summary>
        /// Ink drawn in the current ink session, not yet made final.
        /// </summary>
        internal List<InkAnnotation> UnconfirmedInks { get; } = new List<InkAnnotation>();

        /// <summary>
        /// The annotations the comments panel lists, by page number.
        /// </summary>
        internal SortedDictionary<int, List<Annotation>> CommentsPanelAnnotations { get; } = new SortedDictionary<int, List<Annotation>>();

        /// <summary>
        /// Bookmarks the user added to the document.
        /// </summary>
        internal ObservableCollection<Bookmark> CustomBookmarks { get; } = new ObservableCollection<Bookmark>();

        /// <summary>
        /// Asks the viewer to turn panning on or off for the pointer in use.
        /// </summary>
        internal void RequestPanModeChange(bool enablePan, PointerDeviceType pointerType)
        {
            this.PanModeChangeRequested?.Invoke(this, new PanModeChangeRequestedEventArgs(enablePan, pointerType));
        }

        /// <summary>
        /// Ends the ink session: the viewer makes the pending inks final, except those on the given page (-1 for none).
        /// </summary>
        internal void EndInkSession(int pageNumberToSkip = -1)
        {
            if (this.UnconfirmedInks.Count == 0)
            {
                return;
            }

            this.InkSessionEnded?.Invoke(this, new InkSessionEndedEventArgs(new List<InkAnnotation>(this.UnconfirmedInks), pageNumberToSkip));
        }
    }
}
