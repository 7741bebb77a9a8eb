using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.PdfViewer.Internal;
using Syncfusion.Maui.SignaturePad;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Buttons;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Annotations;
using Syncfusion.Pdf.Interactive;
using Syncfusion.PdfToImageConverter;
using Syncfusion.Maui.PdfViewer;
#if IOS || MACCATALYST
using UIKit;
#endif
#if __ANDROID__
using Android.Views;
using static Microsoft.Maui.Platform.MauiWindowInsetListener;
using Microsoft.Maui.Platform;
#endif

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a Syncfusion MAUI PdfViewer with user viewing and annotation capabilities, such as freehand drawing and shapes.
    /// </summary>
    public sealed partial class CalvaRo
    {
        /// <summary>
        /// Gets or sets the redaction manager instance for the PdfViewer.
        /// </summary>
        internal RedactionManager? RedactionManager { get; set; }

        /// <summary>
        /// Gets a read-only collection of all redaction marks in the PdfViewer control.
        /// </summary>
        public ReadOnlyObservableCollection<RedactionMark> RedactionMarks
        {
            get
            {
                CheckRedactionManagerReady();
                if (this.RedactionManager != null)
                {
                    return new ReadOnlyObservableCollection<RedactionMark>(this.RedactionManager.RedactionMarks);
                }

                return new ReadOnlyObservableCollection<RedactionMark>(new ObservableCollection<RedactionMark>());
            }
        }

        /// <summary>
        /// Gets the currently selected redaction mark.
        /// </summary>
        public RedactionMark? SelectedRedactionMark { get; internal set; }

        /// <summary>
        /// Gets the redaction settings for the PdfViewer.
        /// </summary>
        public RedactionSettings RedactionSettings
        {
            get
            {
                CheckRedactionManagerReady();
                if (this.RedactionManager != null)
                {
                    return this.RedactionManager.RedactionSettings;
                }

                return new RedactionSettings();
            }
        }

        /// <summary>
        /// Gets or sets the current redaction mode of the PdfViewer.
        /// </summary>
        public RedactionMode RedactionMode
        {
            get { return (RedactionMode)GetValue(RedactionModeProperty); }
            set { SetValue(RedactionModeProperty, value); }
        }

        /// <summary>
        /// Sets how many pages are pre-rendered around the current view in continuous mode.
        /// </summary>
        public int OverscanCount
        {
            get { return (int)GetValue(OverscanCountProperty); }
            set { SetValue(OverscanCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the page layout mode used to display PDF documents in the PdfViewer.
        /// </summary>
        public PageLayoutMode PageLayoutMode
        {
            get { return (PageLayoutMode)GetValue(PageLayoutModeProperty); }
            set { SetValue(PageLayoutModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the zoom behavior mode used when changing pages in the PdfViewer.
        /// </summary>
        public ZoomMode ZoomMode
        {
            get { return (ZoomMode)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the annotation mode.
        /// </summary>
        public AnnotationMode AnnotationMode
        {
            get { return (AnnotationMode)GetValue(AnnotationModeProperty); }
            set { SetValue(AnnotationModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the document source for the PdfViewer.
        /// </summary>
        public object? DocumentSource
        {
            get { return GetValue(DocumentSourceProperty); }
            set { SetValue(DocumentSourceProperty, value); }
        }

        /// <summary>
        /// Gets the asynchronous command used to load the specified PDF document.
        /// </summary>
        public ICommand? LoadDocumentCommand { get; private set; }

        /// <summary>
        /// Gets a read-only collection of all annotations in the PdfViewer control.
        /// </summary>
        public ReadOnlyObservableCollection<Annotation> Annotations
        {
            get
            {
                CheckAnnotationsLoaderReady();
                m_documentManager?.WaitForAnnotationLoading();
                m_documentManager?.CancelAnnotationsLoadingTask(false);
                if (this.annotationsLoader != null && this.annotationsLoader.Annotations != null)
                {
                    return new ReadOnlyObservableCollection<Annotation>(annotationsLoader.Annotations);
                }

                return new ReadOnlyObservableCollection<Annotation>(new ObservableCollection<Annotation>());
            }
        }

        /// <summary>
        /// Gets a read-only collection of all form fields in the PdfViewer control.
        /// </summary>
        public ReadOnlyObservableCollection<FormField> FormFields
        {
            get
            {
                CheckAnnotationsLoaderReady();
                m_documentManager?.WaitForFormFieldLoading();
                if (this.annotationsLoader != null && this.annotationsLoader.FormFields != null)
                {
                    return new ReadOnlyObservableCollection<FormField>(annotationsLoader.FormFields);
                }

                return new ReadOnlyObservableCollection<FormField>(new ObservableCollection<FormField>());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the toolbars are visible.
        /// </summary>
        public bool ShowToolbars
        {
            get { return (bool)GetValue(ShowToolbarsProperty); }
            set { SetValue(ShowToolbarsProperty, value); }
        }

        /// <summary>
        /// Gets the collection of bookmarks present in the PDF document.
        /// </summary>
        public ObservableCollection<Bookmark> CustomBookmarks
        {
            get
            {
                if (this.annotationsLoader != null && this.annotationsLoader.CustomBookmarks != null)
                {
                    return this.annotationsLoader.CustomBookmarks;
                }
                else
                {
                    return new ObservableCollection<Bookmark>();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the outline view is visible.
        /// </summary>
        public bool IsOutlineViewVisible
        {
            get => (bool)GetValue(IsOutlineViewVisibleProperty);
            set { if (m_isDocumentLoaded) { SetValue(IsOutlineViewVisibleProperty, value); } }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to show or hide the comments panel.
        /// </summary>
        public bool IsCommentsPanelVisible
        {
            get => (bool)GetValue(IsCommentsPanelVisibleProperty);
            set { if (m_isDocumentLoaded) { SetValue(IsCommentsPanelVisibleProperty, value); } }
        }

        /// <summary>
        /// Gets total pages present in the loaded file of PdfViewer Control.
        /// </summary>
        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            private set { SetValue(PageCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current page number of the PdfViewer.
        /// </summary>
        public int PageNumber
        {
            get { return (int)GetValue(PageNumberProperty); }
            internal set
            {
                SetValue(PageNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the zoom factor of the PdfViewer.
        /// </summary>
        public double ZoomFactor
        {
            get { return (double)GetValue(ZoomFactorProperty); }
            set { SetValue(ZoomFactorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Minimum value of Zoom factor of the PdfViewer.
        /// </summary>
        public double MinZoomFactor
        {
            get { return (double)GetValue(MinZoomFactorProperty); }
            set { SetValue(MinZoomFactorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the maximum specifies the maximum value of Zoom factor of the PdfViewer.
        /// </summary>
        public double MaxZoomFactor
        {
            get { return (double)GetValue(MaxZoomFactorProperty); }
            set { SetValue(MaxZoomFactorProperty, value); }
        }

        /// <summary>
        /// Gets the vertical scrolling offset of the PdfViewer.
        /// </summary>
        public double? VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            private set { SetValue(VerticalOffsetProperty, value); }
        }

        /// <summary>
        /// Gets the horizontal scrolling offset of the PdfViewer.
        /// </summary>
        public double? HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            private set { SetValue(HorizontalOffsetProperty, value); }
        }

        /// <summary>
        /// Gets the bounds of the client area of the PdfViewer control.
        /// </summary>
        public Rect ClientRectangle
        {
            get
            {
                //The ViewportHeight will be 0d for the first time load so based on the ViewportHeight we can identity scroll view instialize so we returnted the width and height
                if (this.ScrollView != null && this.ScrollView.ViewportHeight != 0d)
                {
                    return new Rect(0, 0, this.ScrollView.ViewportWidth, this.ScrollView.ViewportHeight);
                }
                else if (this.ScrollView != null && this.ScrollView.ViewportHeight == 0d)
                {
                    return new Rect(0, 0, this.ScrollView.ViewportWidth, this.ScrollView.Height);
                }
                return Rect.Zero;
            }
        }

        /// <summary>
        /// Gets the width of the scrollable view of the PdfViewer.
        /// </summary>
        public double ExtentWidth
        {
            get { return Math.Floor((double)GetValue(ExtentWidthProperty)); }
            private set
            {
                SetValue(ExtentWidthProperty, value);
                OnPropertyChanged(nameof(ExtentWidth));
            }
        }

        /// <summary>
        /// Gets the height of the scrollable view of the PdfViewer.
        /// </summary>
        public double ExtentHeight
        {
            get { return Math.Floor((double)GetValue(ExtentHeightProperty)); }
            private set
            {
                SetValue(ExtentHeightProperty, value);
                OnPropertyChanged(nameof(ExtentHeight));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scroll head view is visible in the PdfViewer.
        /// </summary>
        public bool ShowScrollHead
        {
            get { return (bool)GetValue(ShowScrollHeadProperty); }
            set { SetValue(ShowScrollHeadProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the current text search settings of the PdfViewer.
        /// </summary>
        public TextSearchSettings TextSearchSettings
        {
            get { return (TextSearchSettings)GetValue(TextSearchSettingsProperty); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to document link or not in the PdfViewer.
        /// </summary>
        public bool EnableDocumentLinkNavigation
        {
            get { return (bool)GetValue(EnableDocumentLinkNavigationProperty); }
            set { SetValue(EnableDocumentLinkNavigationProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to hyperlink is navigable or not in the PdfViewer.
        /// </summary>
        public bool EnableHyperlinkNavigation
        {
            get { return (bool)GetValue(EnableHyperlinkNavigationProperty); }
            set { SetValue(EnableHyperlinkNavigationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text selection settings to enable or disable single and multi text selection in PdfViewer.
        /// </summary>
        public TextSelectionSettings TextSelectionSettings
        {
            get { return (TextSelectionSettings)GetValue(TextSelectionSettingsProperty); }
            set { SetValue(TextSelectionSettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable text selection in PdfViewer.
        /// </summary>
        public bool EnableTextSelection
        {
            get { return (bool)GetValue(EnableTextSelectionProperty); }
            set { SetValue(EnableTextSelectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the double-tap zoom is enabled.
        /// </summary>
        public bool AllowDoubleTapZoom
        {
            get { return (bool)GetValue(AllowDoubleTapZoomProperty); }
            set { SetValue(AllowDoubleTapZoomProperty, value); }
        }

        /// <summary>
        /// Gets the asynchronous command used to navigate to the specified page of the PDF document.
        /// </summary>
        public ICommand? GoToPageCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to navigate to the previous page of the PDF document.
        /// </summary>
        public ICommand? GoToPreviousPageCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to navigate to the next page of the PDF document.
        /// </summary>
        public ICommand? GoToNextPageCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to navigate to the first page of the PDF document.
        /// </summary>
        public ICommand? GoToFirstPageCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to navigate to the last page of the PDF document.
        /// </summary>
        public ICommand? GoToLastPageCommand { get; private set; }

        /// <summary>
        /// Gets or sets the print settings of the PDF document.
        /// </summary>
        public PrintSettings PrintSettings
        {
            get
            {
                return (PrintSettings)GetValue(PrintSettingsProperty);
            }
            set
            {
                SetValue(PrintSettingsProperty, value);
            }
        }

        /// <summary>
        /// Gets the asynchronous command used to print the loaded PDF document.
        /// </summary>
        public ICommand? PrintDocumentCommand { get; private set; }

        /// <summary>
        /// Gets a read-only collection of bookmarks in the PDF document.
        /// </summary>
        public IReadOnlyList<OutlineElement>? DocumentOutline
        {
            get
            {
                if (m_documentManager != null && m_documentManager.LoadedDocument != null)
                {
                    // Populate the document outline if it is not populated or if the collection is empty
                    if (documentOutline == null || documentOutline.Count == 0)
                    {
                        PopulateDocumentOutline(m_documentManager.LoadedDocument.Bookmarks);
                    }
                }

                return documentOutline == null ? new List<OutlineElement>() : documentOutline;
            }
        }

        /// <summary>
        /// Gets or sets whether the zoom factor should persist on page change.
        /// </summary>
        public bool PersistZoomOnPageChange
        {
            get { return (bool)GetValue(PersistZoomOnPageChangeProperty); }
            set { SetValue(PersistZoomOnPageChangeProperty, value); }
        }

        /// <summary>
        /// Gets the asynchronous command used to scroll to specific offset of PdfViewer.
        /// </summary>
        public ICommand? ScrollToOffsetCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to capture the changes done in annotations.
        /// </summary>
        public ICommand? SaveDocumentCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to undo the last operation done in the annotation.
        /// </summary>
        public ICommand? UndoCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to re-do the previous undo operation performed in the annotation.
        /// </summary>
        public ICommand? RedoCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to clear all annotations.
        /// </summary>
        public ICommand? RemoveAllAnnotationsCommand { get; private set; }

        /// <summary>
        /// Gets the asynchronous command used to search the keyword.
        /// </summary>
        public ICommand? SearchTextCommand { get; private set; }

        private Point LastTouchPoint { get; set; } = new(0, 0);

        /// <summary>
        /// Gets or sets a value indicating whether form fields can be edited in the PDF viewer for supported field types, including text fields (single-line and multi-line), checkboxes, radio buttons, dropdowns and date fields.
        /// </summary>
        public bool AllowEditFormFields
        {
            get { return (bool)GetValue(AllowEditFormFieldsProperty); }
            set { SetValue(AllowEditFormFieldsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the PdfViewer should adopt the iOS 26 Liquid Glass UI effect.
        /// </summary>
        public bool EnableLiquidGlassEffect
        {
            get { return (bool)GetValue(EnableLiquidGlassEffectProperty); }
            set { SetValue(EnableLiquidGlassEffectProperty, value); }
        }
        #region Internal Properties
        internal List<Annotation> BackupAnnotations
        {
            get
            {
                return this.backupAnnotations;
            }
        }

        internal Color ToolbarBorderColor
        {
            get => (Color)GetValue(ToolbarBorderColorProperty);
        }

        internal Color ControlBackgroundColor
        {
            get => (Color)GetValue(ControlBackgroundColorProperty);
        }

        internal Color ToolbarDesktopBackgroundColor
        {
            get => (Color)GetValue(ToolbarDesktopBackgroundColorProperty);
        }
        internal Color ToolbarDesktopTextColor
        {
            get => (Color)GetValue(ToolbarDesktopTextColorProperty);
        }
        internal Color PrimaryToolbarViewDesktopEntryViewBackgroundColor
        {
            get => (Color)GetValue(PrimaryToolbarViewDesktopEntryViewBackgroundColorProperty);
        }
        internal Color PrimaryToolbarViewDesktopEntryViewTextColor
        {
            get => (Color)GetValue(PrimaryToolbarViewDesktopEntryViewTextColorProperty);
        }
        internal Color PrimaryToolbarViewDesktopEntryViewFocusedColor
        {
            get => (Color)GetValue(PrimaryToolbarViewDesktopEntryViewFocusedColorProperty);
        }
        internal Color PrimaryToolbarViewDesktopSeparatorColor
        {
            get => (Color)GetValue(PrimaryToolbarViewDesktopSeparatorColorProperty);
        }
        internal Color StampContextMenuSeparatorColor
        {
            get => (Color)GetValue(StampContextMenuSeparatorColorProperty);
        }

        internal Color DesktopToolbarStrokeSliderActiveFillColor
        {
            get => (Color)GetValue(DesktopToolbarStrokeSliderActiveFillColorProperty);
        }

        internal Color DesktopToolbarStrokeSliderInActiveFillColor
        {
            get => (Color)GetValue(DesktopToolbarStrokeSliderInActiveFillColorProperty);
        }
        internal Color DesktopToolbarStrokeSliderThumbStyleColor
        {
            get => (Color)GetValue(DesktopToolbarStrokeSliderThumbStyleColorProperty);
        }

        internal Color DesktopToolbarStrokeSliderThumbOverlayStyleColor
        {
            get => (Color)GetValue(DesktopToolbarStrokeSliderThumbOverlayStyleColorProperty);
        }
        internal Color DesktopToolbarIconIsPressedColor
        {
            get => (Color)GetValue(DesktopToolbarIconIsPressedColorProperty);
        }
        internal Color DesktopToolbarIconIsHoveredColor
        {
            get => (Color)GetValue(DesktopToolbarIconIsHoveredColorProperty);
        }

        internal Color StampContextMenuBackgroundColor
        {
            get => (Color)GetValue(StampContextMenuBackgroundColorProperty);
        }
        internal Color StampContextMenuIsPressedColor
        {
            get => (Color)GetValue(StampContextMenuIsPressedColorProperty);
        }
        internal Color StampContextMenuIsHoveredColor
        {
            get => (Color)GetValue(StampContextMenuIsHoveredColorProperty);
        }

        internal Color PageSizeListViewBackgroundColor
        {
            get => (Color)GetValue(PageSizeListViewBackgroundColorProperty);
        }
        internal Color PageSizeListViewTextColor
        {
            get => (Color)GetValue(PageSizeListViewTextColorProperty);
        }
        internal Color PageSizeListViewHoverColor
        {
            get => (Color)GetValue(PageSizeListViewHoverColorProperty);
        }
        internal Color PageSizeListViewPressedColor
        {
            get => (Color)GetValue(PageSizeListViewPressedColorProperty);
        }

        internal Color StickyNoteIconListViewBackgroundColor
        {
            get => (Color)GetValue(StickyNoteIconListViewBackgroundColorProperty);
        }
        internal Color StickyNoteIconListViewTextColor
        {
            get => (Color)GetValue(StickyNoteIconListViewTextColorProperty);
        }

        internal Color StickyNoteIconListViewHoverColor
        {
            get => (Color)GetValue(StickyNoteIconListViewHoverColorProperty);
        }

        internal Color StickyNoteIconListViewPressedColor
        {
            get => (Color)GetValue(StickyNoteIconListViewPressedColorProperty);
        }

        internal Color ViewModeOptionBackgroundColor
        {
            get => (Color)GetValue(ViewModeOptionBackgroundColorProperty);
        }

        internal Color ViewModeOptionTextColor
        {
            get => (Color)GetValue(ViewModeOptionTextColorProperty);
        }

        internal Color ViewModeOptionHoverColor
        {
            get => (Color)GetValue(ViewModeOptionHoverColorProperty);
        }

        internal Color ViewModeOptionPressedColor
        {
            get => (Color)GetValue(ViewModeOptionPressedColorProperty);
        }

        internal Color TextMarkupAnnotationListViewBackgroundColor
        {
            get => (Color)GetValue(TextMarkupAnnotationListViewBackgroundColorProperty);
        }
        internal Color TextMarkupAnnotationListViewTextColor
        {
            get => (Color)GetValue(TextMarkupAnnotationListViewTextColorProperty);
        }

        internal Color TextMarkupAnnotationListViewHoverColor
        {
            get => (Color)GetValue(TextMarkupAnnotationListViewHoverColorProperty);
        }

        internal Color TextMarkupAnnotationListViewPressedColor
        {
            get => (Color)GetValue(TextMarkupAnnotationListViewPressedColorProperty);
        }

        internal Color ShapeAnnotationListViewBackgroundColor
        {
            get => (Color)GetValue(ShapeAnnotationListViewBackgroundColorProperty);
        }
        internal Color ShapeAnnotationListViewTextColor
        {
            get => (Color)GetValue(ShapeAnnotationListViewTextColorProperty);
        }

        internal Color ShapeAnnotationListViewHoverColor
        {
            get => (Color)GetValue(ShapeAnnotationListViewHoverColorProperty);
        }

        internal Color ShapeAnnotationListViewPressedColor
        {
            get => (Color)GetValue(ShapeAnnotationListViewPressedColorProperty);
        }
        internal Color ToastBackgroundColor
        {
            get => (Color)GetValue(ToastBackgroundColorProperty);
        }

        internal Color ToastTextColor
        {
            get => (Color)GetValue(ToastTextColorProperty);
        }
        internal Color TooltipBackground
        {
            get => (Color)GetValue(TooltipBackgroundProperty);
        }
        internal Color TooltipTextColor
        {
            get => (Color)GetValue(TooltipTextColorProperty);
        }
        internal double TooltipTextSize
        {
            get { return (double)GetValue(TooltipTextSizeProperty); }
        }
        #endregion
        #region Events

        /// <summary>
        /// Event raised when the document is unloaded.
        /// </summary>
        public event EventHandler<EventArgs>? DocumentUnloaded;

        /// <summary>
        /// Event raised when the annotation is selected.
        /// </summary>
        public event EventHandler<AnnotationEventArgs>? AnnotationSelected;

        /// <summary>
        /// Event raised when the annotation is deselected.
        /// </summary>
        public event EventHandler<AnnotationEventArgs>? AnnotationDeselected;

        /// <summary>
        /// Event raised when the annotation is edited.
        /// </summary>
        public event EventHandler<AnnotationEventArgs>? AnnotationEdited;

        /// <summary>
        /// Event raised when the annotation is added.
        /// </summary>
        public event EventHandler<AnnotationEventArgs>? AnnotationAdded;

        /// <summary>
        /// Event raised when the annotation is removed.
        /// </summary>
        public event EventHandler<AnnotationEventArgs>? AnnotationRemoved;

        /// <summary>
        /// Event raised when the document is Loaded.
        /// </summary>
        public event EventHandler<EventArgs>? DocumentLoaded;

        /// <summary>
        /// Event raised when the document load is failed.
        /// </summary>
        public event EventHandler<DocumentLoadFailedEventArgs>? DocumentLoadFailed;

        /// <summary>
        /// Event raised when the password protected document is opened.
        /// </summary>
        public event EventHandler<PasswordRequestedEventArgs>? PasswordRequested;

        /// <summary>
        /// Event raised when the hyperlink is clicked in the document.
        /// </summary>
        public event EventHandler<HyperlinkClickedEventArgs>? HyperlinkClicked;

        /// <summary>
        /// Event raised when the current search page changed.
        /// </summary>
        public event EventHandler<TextSearchProgressEventArgs>? TextSearchProgress;

        /// <summary>
        /// Event raised when the text selection is changed.
        /// </summary>
        public event EventHandler<TextSelectionChangedEventArgs>? TextSelectionChanged;

        /// <summary>
        /// Event raised when tapped in a view.
        /// </summary>
        public event EventHandler<GestureEventArgs>? Tapped;

        /// <summary>
        /// An event that is raised when any form field values are changed.
        /// </summary>
        public event EventHandler<FormFieldValueChangedEventArgs>? FormFieldValueChanged;

        /// <summary>
        /// An event that is raised when the focus of the form field is changed.
        /// </summary>
        public event EventHandler<FormFieldFocusChangedEvenArgs>? FormFieldFocusChanged;

        /// <summary>
        /// An event that is raised when a signature is created.
        /// </summary>
        public event EventHandler<SignatureCreatedEventArgs>? SignatureCreated;

        /// <summary>
        /// An event that is raised when the free text modal view is appearing.
        /// </summary>
        public event EventHandler<AnnotationModalViewAppearingEventArgs>? FreeTextModalViewAppearing;

        /// <summary>
        /// An event that is raised when the free text modal view is disappearing.
        /// </summary>
        public event EventHandler<EventArgs>? FreeTextModalViewDisappearing;

        /// <summary>
        /// An event that is raised when the sticky note modal view is appearing.
        /// </summary>
        public event EventHandler<AnnotationModalViewAppearingEventArgs>? StickyNoteModalViewAppearing;

        /// <summary>
        /// An event that is raised when the sticky note modal view is disappearing.
        /// </summary>
        public event EventHandler<EventArgs>? StickyNoteModalViewDisappearing;

        /// <summary>
        /// An event that is raised when the custom stamp modal view is appearing.
        /// </summary>
        public event EventHandler<AnnotationModalViewAppearingEventArgs>? CustomStampModalViewAppearing;

        /// <summary>
        /// An event that is raised when the custom stamp modal view is disappearing.
        /// </summary>
        public event EventHandler<EventArgs>? CustomStampModalViewDisappearing;

        /// <summary>
        /// An event that is raised when the signature modal view is appearing.
        /// </summary>
        public event EventHandler<FormFieldModalViewAppearingEventArgs>? SignatureModalViewAppearing;

        /// <summary>
        /// An event that is raised when the signature modal view is disappearing.
        /// </summary>
        public event EventHandler<EventArgs>? SignatureModalViewDisappearing;

        /// <summary>
        /// An event that is raised when the annotations load process is completed.
        /// </summary>
        public event EventHandler<EventArgs>? AnnotationsLoaded;

        /// <summary>
        /// Event raised when the document is printed.
        /// </summary>
        public event EventHandler<PrintDocumentCompletedEventArgs>? PrintDocumentCompleted;
        #endregion

        #region Methods

        private static object? CoerceMinZoom(BindableObject bindable, object value)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                value = pdfViewer.ScrollView?.GetCoercedMinZoom(value);
            }

            return value;
        }

        private static object? CoerceZoom(BindableObject bindable, object value)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                value = pdfViewer.ScrollView?.GetCoercedZoom(value);
            }

            return value;
        }

        private static object? CoerceMaxZoom(BindableObject bindable, object value)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                value = pdfViewer.ScrollView?.GetCoercedMaxZoom(value);
            }

            return value;
        }

        private static void OnOverscanCountChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue != newValue)
            {
                CalvaRo pdfViewer = (bindable as CalvaRo)!;
                if (pdfViewer != null && pdfViewer.PageLayoutMode == PageLayoutMode.Continuous)
                {
                    if (pdfViewer.DocumentView != null && pdfViewer.m_viewportManager != null)
                    {
                        if (pdfViewer.m_documentManager != null && pdfViewer.m_documentManager.PdfPageCacheManager == null)
                        {
                            pdfViewer.m_documentManager.InitializePdfPageCacheManager();
                        }

                        pdfViewer.DocumentView.OverscanCount = (int)newValue;
                        pdfViewer.m_viewportManager.InvokePagesRequest();
                    }
                    else
                    {
                        pdfViewer.m_overscanCountRequest = (int)newValue;
                    }
                }
            }
        }

        private static void OnMinZoomChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                // To avoid coercion value error, the new min zoom factor is set to all single page scroll views when the scroll view is null.
                if (pdfViewer.ScrollView != null)
                {
                    pdfViewer.ScrollView.MinZoomFactor = (double)newValue;
                }
                else if (pdfViewer.SinglePageViewContainer != null)
                {
                    for (int i = 0; i < pdfViewer.SinglePageViewContainer.Pages.Length; i++)
                    {
                        SinglePageScrollView? page = pdfViewer.SinglePageViewContainer.Pages[i];
                        if (page != null)
                        {
                            page.MinZoomFactor = (double)newValue;
                        }
                    }
                }
            }
        }

        private static void OnIsOutlineViewVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer && newValue is bool isVisible)
            {
                if (isVisible)
                    pdfViewer.ShowOutlineView();
                else
                    pdfViewer.OutlineView?.Close();
            }
        }

        internal void OpenRedactionToolbar()
        {
            if (this.RedactionToolbarViewDesktop != null && this.RedactionToolbarViewDesktop.ScrollableToolbar != null && !this.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible && SecondaryToolbarGridViewDesktop != null)
            {
                SecondaryToolbarGridViewDesktop.IsVisible = true;
                this.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = true;
#if IOS || ANDROID || MACCATALYST || WINDOWS
                if (this.ToolbarGridView?.RowDefinitions[1] != null && this.ToolbarGridView.RowDefinitions[1].Height.Value == 0)
                {
                    this.ToolbarGridView.RowDefinitions[1].Height = new GridLength(56);
                }
#endif
            }
        }

        private static void OnIsCommentsPanelVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer && newValue is bool isVisible)
            {
                pdfViewer.SetCommentsPanelVisibility(isVisible);
            }
        }

        private static void ShowToolbarsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer && newValue is bool shouldShowToolbar)
            {
                if (shouldShowToolbar)
                {
                    pdfViewer.ShowToolbar();
                }
                else
                {
                    pdfViewer.HideToolbar();
                }

                var isSignatureFieldPresent = (pdfViewer.signatureViewOverlay?.BindingContext as SignatureViewModel);
                if(isSignatureFieldPresent != null)
                {
                    isSignatureFieldPresent.ShowSaveSignature = shouldShowToolbar;
                }
            }
        }

        private static void OnMaxZoomChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is CalvaRo pdfViewer)
            {
                // To avoid coercion value error, the new max zoom factor is set to all single page scroll views when the scroll view is null.
                if (pdfViewer.ScrollView != null)
                {
                    pdfViewer.ScrollView.MaxZoomFactor = (double)newValue;
                }
                else if (pdfViewer.SinglePageViewContainer != null)
                {
                    for (int i = 0; i < pdfViewer.SinglePageViewContainer.Pages.Length; i++)
                    {
                        SinglePageScrollView? page = pdfViewer.SinglePageViewContainer.Pages[i];
                        if (page != null)
                        {
                            page.MaxZoomFactor = (double)newValue;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Event handler for managing changes in ink settings.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">The event arguments.</param>
        private void InkSettings_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (this.AnnotationMode == AnnotationMode.Ink)
            {
                if(e.PropertyName == nameof(InkAnnotationSettings.IsStylusModeWithStylusTouch) || e.PropertyName == nameof(InkAnnotationSettings.TouchScreenInputMode))
                {
                    var allowZoom = !this.AnnotationSettings.Ink.IsStylusModeWithStylusTouch && this.AnnotationSettings.Ink.TouchScreenInputMode != TouchScreenInputMode.Stylus;
                    if (PageLayoutMode == PageLayoutMode.Single)
                    {
                        if (this.SinglePageViewContainer?.Pages != null)
                        {
                            foreach (var singlePage in this.SinglePageViewContainer.Pages)
                            {
                                if (singlePage != null)
                                {
                                    singlePage.AllowZoom = allowZoom;
                                }
                            }
                        }
                    }
                    else
                    {
                        if(this.ScrollView != null)
                        {
                            this.ScrollView.AllowZoom = allowZoom;
                        }
                    }
                    Focus();
                }
                else if (annotationsLoader != null && annotationsLoader.UnconfirmedInks != null)
                {
                    foreach (InkAnnotation ink in annotationsLoader.UnconfirmedInks)
                    {
                        if (e.PropertyName == nameof(InkAnnotationSettings.Color))
                        {
                            ink.Color = AnnotationSettings.Ink.Color;
                        }
                        else if (e.PropertyName == nameof(InkAnnotationSettings.BorderWidth))
                        {
                            ink.BorderWidth = AnnotationSettings.Ink.BorderWidth;
                        }
                        else if (e.PropertyName == nameof(InkAnnotationSettings.Opacity))
                        {
                            ink.Opacity = AnnotationSettings.Ink.Opacity;
                        }
                    }
                }
            }
        }
    }
}
