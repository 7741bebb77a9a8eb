/*
 * Connects the loaded document to the page views. LoadFormFields reads the form into FormFields
 * and FormWidgets and relays the fields' and widgets' change events. The Render methods then copy
 * each page's widgets, annotations and links onto its page view. Removals are tracked so undo can
 * restore an annotation's document source, and the comments panel's per-page dictionary is kept in
 * step as annotations come and go. The shared collections are read and written under
 * m_annotationsLock, the page views' taps and edits come back out as loader events, and Unload
 * detaches the handlers LoadFormFields attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The loader's side facing the page views: form fields and their widgets, placing annotations, form widgets and
    /// links on the page views, the comments panel's list, and passing the page views' taps and edits on as events.
    /// </summary>
    internal sealed partial class AnnotationsLoader
    {
        /// <summary>
        /// The document annotation of each viewer annotation that was removed, so undoing the removal restores it.
        /// </summary>
        private readonly Dictionary<Annotation, PdfAnnotation> m_removedSources = new Dictionary<Annotation, PdfAnnotation>();

        /// <summary>
        /// Set when the pointer enters a sticky note so the exit event can name the note it left;
        /// null otherwise.
        /// </summary>
        private StickyNoteAnnotation? m_pointerOverStickyNote;

        #region Properties

        /// <summary>
        /// The document's form fields.
        /// </summary>
        internal ObservableCollection<FormField> FormFields { get; } = new ObservableCollection<FormField>();

        /// <summary>
        /// The widgets of all form fields; a page view shows those on its page.
        /// </summary>
        internal ObservableCollection<Widget> FormWidgets { get; } = new ObservableCollection<Widget>();

        /// <summary>
        /// The comments panel, once the viewer has made it.
        /// </summary>
        internal CommentsPanel? CommentsPanel { get; private set; }

        /// <summary>
        /// The viewer's list of annotations kept aside while the document is reloaded.
        /// </summary>
        internal List<Annotation>? BackupAnnotation { get; set; }

        #endregion

        #region Form fields

        /// <summary>
        /// Reads the document's form into viewer form fields, each with its widgets.
        /// </summary>
        internal void LoadFormFields(PdfLoadedDocument document, double pageSizeMultiplier, CancellationToken token)
        {
            // Fields are collected into a local list first, and the shared collections change only
            // at the end under the lock, so readers never see a half-read form.
            var fields = new List<FormField>();
            foreach (PdfLoadedField field in document.Form.Fields)
            {
                if (token.IsCancellationRequested)
                {
                    // Cancelling returns before the lock is taken, so FormFields and FormWidgets
                    // keep what they held before this call.
                    return;
                }

                // Field kinds not matched here become null and are skipped. Each field gets its
                // zero-based PageIndex, which RenderFormFields later matches against the page
                // view's one-based number minus one.
                FormField? formField = field switch
                {
                    PdfLoadedTextBoxField text => new TextFormField(text, text.PageIndex, pageSizeMultiplier, token),
                    PdfLoadedCheckBoxField check => new CheckboxFormField(check, check.PageIndex, pageSizeMultiplier, token),
                    PdfLoadedComboBoxField combo => new ComboBoxFormField(combo, combo.PageIndex, pageSizeMultiplier, token),
                    PdfLoadedListBoxField list => new ListBoxFormField(list, list.PageIndex, pageSizeMultiplier, token),
                    PdfLoadedRadioButtonListField radio => new RadioButtonFormField(radio, radio.PageIndex, pageSizeMultiplier, token),
                    PdfLoadedButtonField button => new ButtonFormField(button, button.PageIndex, pageSizeMultiplier, token),
                    PdfLoadedSignatureField signature => new SignatureFormField(signature, signature.PageIndex, pageSizeMultiplier, token),
                    _ => null,
                };
                if (formField != null)
                {
                    fields.Add(formField);
                }
            }

            lock (m_annotationsLock)
            {
                // Clearing first makes a second load replace the earlier form instead of adding to
                // it.
                FormFields.Clear();
                FormWidgets.Clear();
                foreach (FormField formField in fields)
                {
                    // These subscriptions are what the relay methods below forward; Unload removes
                    // them.
                    formField.PropertyChanged += OnFormFieldPropertyChanged;
                    formField.FormFieldFocusChanged += OnFormFieldFocusChanged;
                    FormFields.Add(formField);
                    // Widgets go into one flat list across all pages, which RenderFormFields
                    // filters by page.
                    foreach (Widget widget in formField.Widgets)
                    {
                        widget.PropertyChanged += OnFormWidgetPropertyChanged;
                        FormWidgets.Add(widget);
                    }
                }
            }
        }

        internal void SetAllowEditFormFields(bool allowEdit)
        {
            AllowEditFormFields = allowEdit;
        }

        /// <summary>
        /// The sender is passed through unchanged, so listeners get the field itself rather than
        /// the loader.
        /// </summary>
        private void OnFormFieldPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            FormFieldPropertyChanged?.Invoke(sender, e);
        }

        private void OnFormWidgetPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            FormWidgetPropertyChanged?.Invoke(sender, e);
        }

        private void OnFormFieldFocusChanged(object? sender, FormFieldFocusChangedEvenArgs e)
        {
            FormFieldFocusChanged?.Invoke(sender, e);
        }

        #endregion

        #region Page views

        /// <summary>
        /// Puts the widgets of the page's form fields on the page view.
        /// </summary>
        internal void RenderFormFields(PdfPageView pageView)
        {
            List<Widget> widgets;
            lock (m_annotationsLock)
            {
                // The matching widgets are copied under the lock and added to the page view
                // outside it, so page view work does not hold the lock. Widgets use zero-based
                // indexes: page view 3 takes widgets with PageIndex 2.
                widgets = FormWidgets.Where(widget => widget.PageIndex == pageView.PageNumber - 1).ToList();
            }

            foreach (Widget widget in widgets)
            {
                pageView.AddOrQueueFormWidget(widget);
            }
        }

        /// <summary>
        /// Puts the page's annotations on the page view.
        /// </summary>
        internal void RenderAnnotations(PdfPageView pageView)
        {
            // Runs before Annotations is read, so the page view is filled only after the document
            // manager's annotation loading step.
            m_documentManager?.WaitForAnnotationLoading();
            List<Annotation> annotations;
            lock (m_annotationsLock)
            {
                // Annotations, unlike widgets, carry one-based page numbers and are compared
                // directly.
                annotations = Annotations.Where(annotation => annotation.PageNumber == pageView.PageNumber).ToList();
            }

            foreach (Annotation annotation in annotations)
            {
                pageView.AddOrQueueAnnotation(annotation);
            }
        }

        /// <summary>
        /// Puts a tappable link view over each web or document link of the page.
        /// </summary>
        internal void RenderLinkAnnotations(PdfPageView pageView)
        {
            PdfLoadedDocument? document = m_documentManager?.LoadedDocument;
            int pageIndex = pageView.PageNumber - 1;
            // Returns with nothing added when there is no document or the page is out of range;
            // for example, PageNumber 0 gives index -1.
            if (document == null || pageIndex < 0 || pageIndex >= document.PageCount)
            {
                return;
            }

            // The non-null document above came from m_documentManager, so it is non-null here too.
            // The multiplier turns page units into view units.
            double multiplier = m_documentManager!.PageSizeMultiplier;
            foreach (PdfAnnotation annotation in document.Pages[pageIndex].Annotations)
            {
                LinkView? link = null;
                // A link view is made only when its kind of navigation is enabled. A document link
                // with no destination, and any other annotation kind, adds nothing.
                if (annotation is PdfLoadedUriAnnotation uri && EnableHyperlinkNavigation)
                {
                    link = new LinkView { Uri = uri.Uri };
                }
                else if (annotation is PdfLoadedDocumentLinkAnnotation goTo && goTo.Destination != null && EnableDocumentLinkNavigation)
                {
                    link = new LinkView
                    {
                        DestinationPageNumber = goTo.Destination.PageIndex + 1,
                        Destination = new Point(goTo.Destination.Location.X, goTo.Destination.Location.Y),
                    };
                }

                if (link != null)
                {
                    var bounds = annotation.Bounds;
                    link.PageNumber = pageView.PageNumber;
                    // The unscaled rectangle is kept in page units, and only the layout bounds are
                    // scaled. With bounds (100, 200, 50, 10) and a multiplier of 1.5, the link is
                    // placed at (150, 300, 75, 15).
                    link.UnscaledBounds = new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    Microsoft.Maui.Controls.AbsoluteLayout.SetLayoutBounds(link, new Rect(bounds.X * multiplier, bounds.Y * multiplier, bounds.Width * multiplier, bounds.Height * multiplier));
                    pageView.Children.Add(link);
                }
            }
        }

        /// <summary>
        /// Marks every annotation's view for rebuilding, so page views made after a layout change draw them afresh.
        /// </summary>
        internal void RefreshAnnotations()
        {
            lock (m_annotationsLock)
            {
                foreach (Annotation annotation in Annotations)
                {
                    annotation.SetMarkAnnotationViewDirty(true);
                }
            }
        }

        #endregion

        #region Removed annotations and the comments panel

        /// <summary>
        /// Keeps the document annotation of a removed viewer annotation, so saving takes it off its page; when the
        /// annotation comes back (undo), the document annotation is kept again.
        /// </summary>
        internal void UpdateRemovedAnnotationCollection(Annotation annotation, bool isRemoved)
        {
            lock (m_annotationsLock)
            {
                if (isRemoved)
                {
                    // Only annotations read from the document have a source in
                    // m_loadedAnnotations, so removing one created in the viewer records nothing.
                    // The source goes into m_removedAnnotations and is also remembered against the
                    // viewer annotation for a later undo.
                    if (m_loadedAnnotations.Remove(annotation, out PdfAnnotation? source))
                    {
                        m_removedSources[annotation] = source;
                        m_removedAnnotations.Add(source);
                    }
                }
                else if (m_removedSources.Remove(annotation, out PdfAnnotation? source))
                {
                    // Undo moves the source out of the removed list and back into the loaded map.
                    // An annotation that was never recorded as removed changes nothing.
                    m_removedAnnotations.Remove(source);
                    m_loadedAnnotations[annotation] = source;
                }
            }
        }

        internal void SetCommentPanel(CommentsPanel commentsPanel)
        {
            CommentsPanel = commentsPanel;
        }

        /// <summary>
        /// Adds the annotation to (or takes it from) its page's list in the comments panel's annotations.
        /// </summary>
        internal void UpdateCommentsPanelAnnotationsCollection(Annotation annotation, bool isAdded)
        {
            lock (m_annotationsLock)
            {
                if (isAdded)
                {
                    // A page's list is created the first time an annotation on that page is added.
                    if (!CommentsPanelAnnotations.TryGetValue(annotation.PageNumber, out List<Annotation>? list))
                    {
                        list = new List<Annotation>();
                        CommentsPanelAnnotations[annotation.PageNumber] = list;
                    }

                    // Adding the same annotation twice still lists it once.
                    if (!list.Contains(annotation))
                    {
                        list.Add(annotation);
                    }
                }
                else if (CommentsPanelAnnotations.TryGetValue(annotation.PageNumber, out List<Annotation>? list))
                {
                    list.Remove(annotation);
                    // A page whose list becomes empty is dropped, so the dictionary holds no empty
                    // page groups.
                    if (list.Count == 0)
                    {
                        CommentsPanelAnnotations.Remove(annotation.PageNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the comments panel's annotations, page by page, from the document's annotations.
        /// </summary>
        internal Task<SortedDictionary<int, List<Annotation>>> GetCommentsPanelAnnotationsAsync()
        {
            m_documentManager?.WaitForAnnotationLoading();
            lock (m_annotationsLock)
            {
                // The dictionary is rebuilt from Annotations, which discards any earlier
                // incremental updates.
                CommentsPanelAnnotations.Clear();
                foreach (Annotation annotation in Annotations)
                {
                    if (!CommentsPanelAnnotations.TryGetValue(annotation.PageNumber, out List<Annotation>? list))
                    {
                        list = new List<Annotation>();
                        CommentsPanelAnnotations[annotation.PageNumber] = list;
                    }

                    list.Add(annotation);
                }

                // The task is already complete, and its result is the shared
                // CommentsPanelAnnotations itself, not a copy, so later calls to
                // UpdateCommentsPanelAnnotationsCollection change what the caller holds.
                return Task.FromResult(CommentsPanelAnnotations);
            }
        }

        #endregion

        #region Page view events

        internal void OnAnnotationAdded(Annotation annotation)
        {
            // The annotation is recorded in the loader's list before AnnotationAdded is raised.
            AddToAnnotationsList(annotation);
            AnnotationAdded?.Invoke(this, new AnnotationEventArgs(annotation));
        }

        internal void OnAnnotationSelected(AnnotationEventArgs e)
        {
            // A sticky note raises StickyNoteSelected first and then the general
            // AnnotationSelected, so both sets of listeners hear of it.
            if (e.Annotation is StickyNoteAnnotation)
            {
                StickyNoteSelected?.Invoke(this, e);
            }

            AnnotationSelected?.Invoke(this, e);
        }

        internal void OnAnnotationDeselected(AnnotationEventArgs e)
        {
            AnnotationDeselected?.Invoke(this, e);
        }

        internal void OnPageTapped(PdfPageView pageView)
        {
            // The comparison uses the previous value before it is overwritten.
            // PreviouslyTappedPageNumber starts at 0 and pages are numbered from 1, so the first
            // tap never counts as the same page.
            TappedOnSamePage = PreviouslyTappedPageNumber == pageView.PageNumber;
            PreviouslyTappedPageNumber = pageView.PageNumber;
            // The page view is the sender here, as it is for TextFormFieldTapped.
            PageTapped?.Invoke(pageView, EventArgs.Empty);
        }

        internal void OnAnnotationContainerTapped()
        {
            AnnotationContainerTapped?.Invoke(this, EventArgs.Empty);
        }

        internal void OnFreeTextEditorClosed()
        {
            FreeTextEditorClosed?.Invoke(this, EventArgs.Empty);
        }

        internal void OnTextFormFieldTapped(PdfPageView pageView, TapEventArgs e)
        {
            TextFormFieldTapped?.Invoke(pageView, e);
        }

        internal void OnFormFieldTapped(Widget widget)
        {
            FormFieldTapped?.Invoke(this, new FormFieldEventArgs(widget));
        }

        internal void OnInkErased(Syncfusion.Maui.Core.Annotations.InkErasedEventArgs e)
        {
            InkErased?.Invoke(this, e);
        }

        internal void OnLinkTapped(LinkView linkView)
        {
            LinkTapped?.Invoke(this, new LinkTappedEventArgs(linkView));
        }

        internal void OnStickyNoteDoubleTapped(StickyNoteAnnotation stickyNote)
        {
            StickyNoteDoubleTapped?.Invoke(this, new AnnotationEventArgs(stickyNote));
        }

        internal void OnStickyNotePointerEntered(StickyNoteAnnotation stickyNote)
        {
            m_pointerOverStickyNote = stickyNote;
            StickyNotePointerEntered?.Invoke(this, new AnnotationEventArgs(stickyNote));
        }

        internal void OnStickyNotePointerExited()
        {
            // The args carry the note remembered on entry, which is null if no enter was seen. The
            // field is cleared afterwards.
            StickyNotePointerExited?.Invoke(this, new AnnotationEventArgs(m_pointerOverStickyNote));
            m_pointerOverStickyNote = null;
        }

        /// <summary>
        /// Makes the signature chosen in the signature dialog into an annotation at the tapped place (page units) and
        /// hands it to the viewer to add.
        /// </summary>
        internal void OnTapToAddSignature(int pageNumber, Syncfusion.Drawing.PointF position, double zoomFactor)
        {
            Annotation? signature = null;
            switch (SignatureHelper.CurrentSignatureItem)
            {
                case TypeSignatureItem typed:
                    // A typed signature becomes a stamp placed at the tapped point, with its text,
                    // font and color.
                    signature = new StampAnnotation(pageNumber, new Point(position.X, position.Y), typed.Text, typed.FontFamily, typed.TextColor);
                    break;
                // Each stroke in Points is a flat list of alternating x and y values, so even
                // indexes are x and odd indexes are y. A signature with no strokes falls through
                // and adds nothing.
                case InkSignatureItem ink when ink.Points.Count > 0:
                    var points = ink.Points.SelectMany(stroke => stroke).ToList();
                    // The smallest x and y across all strokes form the ink's top-left corner.
                    // DefaultIfEmpty(0) keeps Min from throwing when every stroke is empty.
                    float minX = points.Where((_, i) => i % 2 == 0).DefaultIfEmpty(0).Min();
                    float minY = points.Where((_, i) => i % 2 == 1).DefaultIfEmpty(0).Min();
                    // Every point is shifted so that the top-left corner lands on the tapped
                    // position. With points (10,20) and (30,25) and a position of (100,200), minX
                    // is 10 and minY is 20, so the points become (100,200) and (120,205).
                    var moved = ink.Points.Select(stroke => stroke.Select((v, i) => i % 2 == 0 ? v - minX + position.X : v - minY + position.Y).ToList()).ToList();
                    // The ink keeps the dialog's color, its thickness is cast to float as the
                    // border width, and it is flagged as a signature.
                    var inkSignature = new InkAnnotation(moved, pageNumber) { IsSignature = true, Color = ink.Color, BorderWidth = (float)ink.Thickness };
                    signature = inkSignature;
                    break;
            }

            // With no current signature item, or an unmatched kind, no event is raised.
            if (signature != null)
            {
                PageTappedToAddSignature?.Invoke(this, new AnnotationEventArgs(signature));
            }
        }

        #endregion

        #region Unloading

        /// <summary>
        /// Forgets everything read from the document that was closed.
        /// </summary>
        internal void Unload()
        {
            lock (m_annotationsLock)
            {
                // Handlers are detached before the collections are cleared; once cleared, these
                // fields and widgets could no longer be found to unsubscribe.
                foreach (FormField formField in FormFields)
                {
                    formField.PropertyChanged -= OnFormFieldPropertyChanged;
                    formField.FormFieldFocusChanged -= OnFormFieldFocusChanged;
                }

                foreach (Widget widget in FormWidgets)
                {
                    widget.PropertyChanged -= OnFormWidgetPropertyChanged;
                }

                // Besides the document data, this clears pending inks, user bookmarks and the
                // hovered note. CommentsPanel and BackupAnnotation are left as they are.
                FormFields.Clear();
                FormWidgets.Clear();
                Annotations.Clear();
                CommentsPanelAnnotations.Clear();
                m_loadedAnnotations.Clear();
                m_removedAnnotations.Clear();
                m_removedSources.Clear();
                UnconfirmedInks.Clear();
                CustomBookmarks.Clear();
                m_pointerOverStickyNote = null;
            }
        }

        #endregion
    }
}
