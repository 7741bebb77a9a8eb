using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.PdfViewer.Internal;
using Syncfusion.Maui.Themes;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;


namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The PDF Viewer control provides an integrated experience to view and use PDF documents.
    /// </summary>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        /// <summary>
        /// The view state is updated on the main thread, so the print button is enabled again
        /// before the completion event is raised.
        /// </summary>
        void OnPrintCompleted(PrintStatus status)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                SetPrintButtonEnabled(true);
                PrintDocumentCompleted?.Invoke(this, new PrintDocumentCompletedEventArgs(status));
            });
        }

        #region Saving Document Methods

        /// <summary>
        /// Save the PDF document synchronously with both form fields and annotations.
        /// </summary>
        /// <param name="outputStream">PDF document stream</param>
        public void SaveDocument(Stream outputStream)
        {
            annotationsLoader?.Save(outputStream, default(CancellationToken));
        }

        /// <summary>
        /// Save the PDF document asynchronously with both form fields and annotations.
        /// </summary>
        /// <param name="outputStream">PDF document stream</param>
        /// <param name="cancellationToken">Token to cancel the long-running operation.</param>
        public async Task SaveDocumentAsync(Stream outputStream, CancellationToken cancellationToken = default)
        {
            await Task.Run(() =>
            {
                annotationsLoader?.Save(outputStream, cancellationToken);

            });
        }
        #endregion

        #region Import and Export Methods

        /// <summary>
        /// Import the annotations to pdf document asynchronously from the specified file stream with options of file format XFDF or FDF.
        /// </summary>
        /// <param name="annotationDataStream">Stream of the annotation file to be imported.</param>
        /// <param name="annotationDataFormat">Format of the input data source.</param>
        /// <param name="cancellationToken">Token to cancel the long-running operation.</param>
        public async Task ImportAnnotationsAsync(Stream annotationDataStream, AnnotationDataFormat annotationDataFormat, CancellationToken cancellationToken = default)
        {
            await Task.Run(() => 
            {
                var annotationList = annotationsLoader?.ImportAndGetAnnotations(annotationDataStream, annotationDataFormat, cancellationToken);
                // A cancelled import skips adding the annotations, but the loaded event below is
                // still raised.
                if (annotationList != null && annotationList.Any() && !cancellationToken.IsCancellationRequested)
                {
                    AddAnnotations(annotationList);
                }
                this.InvokeAnnotationsLoadedEvent();
            });

        }

        /// <summary>
        /// Export the annotations as xfdf synchronously to the specified file stream.
        /// </summary>
        /// <param name="stream">Stream of the export file to write export data.</param>
        /// <param name="dataFormat">Format of the export data.</param>
        /// <param name="annotations">List of annotations to be exported.</param>
        public void ExportAnnotations(Stream stream, AnnotationDataFormat dataFormat, List<Annotation> annotations = null)
        {
            annotationsLoader?.ExportAnnotations(stream, dataFormat, CancellationToken.None, annotations: annotations);
        }

        /// <summary>
        /// Export the annotations  asynchronously to the specified file stream.
        /// </summary>
        /// <param name="stream">Stream of the export file to write export data.</param>
        /// <param name="dataFormat"> Format of the export data.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <param name="annotations">List of annotations to be exported.</param>
        public async Task ExportAnnotationsAsync(Stream stream, AnnotationDataFormat dataFormat, List<Annotation> annotations = null, CancellationToken cancellationToken = default)
        {
            await Task.Run(() =>
            {
                annotationsLoader?.ExportAnnotations(stream, dataFormat, cancellationToken, annotations: annotations);
            });
        }

        /// <summary>
        /// Export the form fields as fdf or xfdf or json synchronously to the specified file stream.
        /// </summary>
        /// <param name="stream">The stream to input the fdf document.</param>
        /// <param name="dataFormat">Format of the exported data.</param>
        public void ExportFormData(Stream stream, DataFormat dataFormat)
        {
            annotationsLoader?.ExportFormData(stream, dataFormat, CancellationToken.None);
        }

        /// <summary>
        /// Export the form fields as fdf or xfdf or json asynchronously to the specified file stream.
        /// </summary>
        /// <param name="stream">The stream to input the fdf or xfdf or json document.</param>
        /// <param name="dataFormat">Format of the exported data.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        public async Task ExportFormDataAsync(Stream stream, DataFormat dataFormat, CancellationToken cancellationToken = default)
        {
            await Task.Run(() =>
            {
                annotationsLoader?.ExportFormData(stream, dataFormat, cancellationToken);
            });
        }

        /// <summary>
        /// Import the annotations to pdf document synchronously from the specified file stream with options of file format XFDF or FDF.
        /// </summary>
        /// <param name="stream">The stream of the file from which the annotations are to be imported.</param>
        /// <param name="annotationDataFormat">Format of the input data source.</param>
        public void ImportAnnotations(Stream stream, AnnotationDataFormat annotationDataFormat)
        {
            var annotationList = annotationsLoader?.ImportAndGetAnnotations(stream, annotationDataFormat, CancellationToken.None);
            if (annotationList != null && annotationList.Any())
            {
                AddAnnotations(annotationList);
            }
            this.InvokeAnnotationsLoadedEvent();
        }

        /// <summary>
        /// Import the form field values to pdf document synchronously from the specified file stream with options of file format FDF, XFDF format or JSON  format.
        /// </summary>
        /// <param name="stream">Stream of the file from which the FDF;XFDF;JSON data are to be Imported</param>
        /// <param name="dataFormat">Format of the input data source. FDF or JSON or XFDF</param>
        /// <param name="continueImportOnError">Indicates whether to continue Import the value if the specified field name in MMM is not present on the target document form.</param>
        public void ImportFormData(Stream stream, DataFormat dataFormat, bool continueImportOnError = false)
        {
            ImportFormData(stream, dataFormat, continueImportOnError, CancellationToken.None);
        }

        void ImportFormData(Stream stream, DataFormat dataFormat, bool continueImportOnError, CancellationToken cancellationToken)
        {
            // With no form fields present, nothing is imported or registered in the change
            // tracker.
            if (FormFields != null && FormFields.Any())
            {

                // Old values are captured for every field before the import runs, because the
                // import overwrites them in place and they could not be recovered afterwards.
                var formFieldChangeRecords = new List<FormFieldChangeRecord>();
                foreach (var formField in FormFields)
                {
                    object? oldValue = GetFormFieldValue(formField);
                    // Restricted adding imported signature form record to change tracker
                    if (formField is not SignatureFormField)
                    {
                        FormFieldChangeRecord cR = new FormFieldChangeRecord(formField)
                        {
                            OldValue = oldValue
                        };
                        formFieldChangeRecords.Add(cR);
                    }
                }

                if (annotationsLoader != null)
                {
                    // The change handler is detached for the duration of the import, so the
                    // per-field updates it makes are not recorded one by one. The whole import is
                    // instead registered below as a single undoable command. The handler is
                    // attached again once the import call ends, also when it throws.
                    annotationsLoader.FormFieldPropertyChanged -= AnnotationsLoader_FormFieldPropertyChanged;
                    try
                    {
                        annotationsLoader.ImportFormData(stream, dataFormat, continueImportOnError, cancellationToken);
                    }
                    finally
                    {
                        annotationsLoader.FormFieldPropertyChanged += AnnotationsLoader_FormFieldPropertyChanged;
                    }
                }

                // New values are read only after the import, so each record pairs the value before
                // the import with the value after it. Fields the import did not touch get equal
                // old and new values.
                foreach (var record in formFieldChangeRecords)
                {
                    record.NewValue = GetFormFieldValue(record.FormField);
                }

                CheckChangeTrackerReady();
                // All records go into one command, so a single undo restores every field changed
                // by this import at once.
                FormFieldEditCommand editCommand = new FormFieldEditCommand(formFieldChangeRecords);
                changeTracker?.RegisterChange(editCommand);
            }
        }

        /// <summary>
        /// Import the form field values to pdf document asynchronously from the specified file stream with options of file format FDF,XFDF format or JSON format.
        /// </summary>
        /// <param name="stream">Stream of the file from which the FDF;XFDF data are to be Imported</param>
        /// <param name="dataFormat">Format of the input data source. FDF or XFDF or JSON</param>
        /// <param name="continueImportOnError">Indicates whether to continue Import the value if the specified field name in MMM is not present on the target document form.</param>
        /// <param name="cancellationToken">Token to cancel the long-running operation.</param>
        public async Task ImportFormDataAsync(Stream stream, DataFormat dataFormat, bool continueImportOnError = false, CancellationToken cancellationToken = default)
        {
            await Task.Run(() =>
            {
                ImportFormData(stream, dataFormat, continueImportOnError, cancellationToken);
            });
        }
        #endregion

        #region Load and Unload Document Asynchronously

        /// <summary>
        /// Unload the PDF document from Viewer asynchronously.
        /// </summary>
        public async Task UnloadDocumentAsync()
        {
            await Task.Run(() =>
            {
                // The unload work is dispatched back to the UI thread, because it touches views.
                // The Task.Run only makes the call awaitable.
                DispatcherUtils.Dispatch(this, () =>
                { Unload(); });
            });
        }

        /// <summary>
        /// Load the pdf document asynchronously.
        /// </summary>
        /// <param name="documentStream">Stream of pdf document to be loaded</param>
        /// <param name="password">Password of pdf document to be loaded</param>
        /// <param name="flattenOptions">Used to flatten the annotations and form fields in the PDF.</param>
        /// <param name="cancellationTokenSource">>Cancellation token source for cancelling the long-running loading operation.</param>
        public async Task LoadDocumentAsync(Stream documentStream, string? password = null, FlattenOptions? flattenOptions = FlattenOptions.None, CancellationTokenSource? cancellationTokenSource = null)
        {
            // The flag is set before the loaded check, so it also covers inputs that are backed up
            // while the control is not yet loaded.
            m_newDocumentLoad = true;
            if (m_isControlLoaded)
            {
                CancelCurrentProgress();
                // This loop spins on the calling thread until the document manager reports that no
                // load is in progress. That way the new load never overlaps the one that was just
                // cancelled.
                while (m_documentManager != null && m_documentManager.IsLoadingInProgress) { }
                // CancelCurrentProgress leaves the field null, so a source is always assigned
                // here: either the caller's or a new one.
                m_cancellationTokenSource = cancellationTokenSource != null ? cancellationTokenSource : new CancellationTokenSource();
                await Task.Run(() =>
                {
                    LoadDocument(documentStream, password, flattenOptions);
                });
            }
            else
                BackupLoadInputs(documentStream, password, flattenOptions, cancellationTokenSource, true);
        }

        /// <summary>
		/// Load the pdf document synchronously.
		/// </summary>
        /// <param name="documentStream">Stream of pdf document to be loaded</param>
        /// <param name="password">Password of the pdf document to be loaded</param>
        /// <param name="flattenOptions">Used to flatten the annotations and form fields in the PDF.</param>
        public void LoadDocument(Stream documentStream, string? password = null, FlattenOptions? flattenOptions = FlattenOptions.None)
        {
            m_newDocumentLoad = true;
            LoadingIndicator?.CanShowBusy(true);
            // A null stream does nothing apart from setting the flag and showing the busy
            // indicator.
            if (documentStream != null)
            {
                if (m_isControlLoaded)
                {
                    CheckReadyToLoad(password);
                    m_documentManager?.LoadNewDocument(documentStream, password, flattenOptions);
                }
                else
                    BackupLoadInputs(documentStream, password, flattenOptions, null, false);
            }
        }

        /// <summary>
		/// Loads the pdf document as byte array asynchronously.
		/// </summary>
		/// <param name="documentBytes">Pdf document byte array</param>
		/// <param name="password">Password of the pdf document to be loaded</param>
        /// <param name="flattenOptions">Used to flatten the annotations and form fields in the PDF.</param>
		/// <param name="cancellationTokenSource">Cancellation token source for cancelling the long-running loading operation.</param>
        public async Task LoadDocumentAsync(byte[] documentBytes, string? password = null, FlattenOptions? flattenOptions = FlattenOptions.None, CancellationTokenSource? cancellationTokenSource = null)
        {
            m_newDocumentLoad = true;
            if (m_isControlLoaded)
            {
                CancelCurrentProgress();
                while (m_documentManager != null && m_documentManager.IsLoadingInProgress) { }
                m_cancellationTokenSource = cancellationTokenSource != null ? cancellationTokenSource : new CancellationTokenSource();
                await Task.Run(() =>
                {
                    LoadDocument(documentBytes, password, flattenOptions);
                });
            }
            else
                BackupLoadInputs(documentBytes, password, flattenOptions, cancellationTokenSource, true);
        }

        /// <summary>
        /// Loads the pdf document from the input byte array synchronously.
        /// </summary>
        /// <param name="documentBytes">Pdf document byte array</param>
        /// <param name="password">Password of the pdf document to be loaded</param>
        /// <param name="flattenOptions">Used to flatten the annotations and form fields in the PDF.</param>
        public void LoadDocument(byte[] documentBytes, string? password = null, FlattenOptions? flattenOptions = FlattenOptions.None)
        {
            m_newDocumentLoad = true;
            LoadingIndicator?.CanShowBusy(true);
            if (m_isControlLoaded)
            {
                CheckReadyToLoad(password);
                m_documentManager?.LoadNewDocument(documentBytes, password, flattenOptions);
            }
            else
                BackupLoadInputs(documentBytes, password, flattenOptions, null, false);
        }
        #endregion

        #region Edit Boundary Clear
        /// <summary>
        /// Clears the form data or the form data in a certain page of the PDF document.
        /// </summary>
        /// <param name="pageNumber">The Page Number in the PDF document where the Form fields are to be cleared.</param>
        public void ClearFormData(int pageNumber = 0)
        {
            if (FormFields != null && FormFields.Any())
            {
                var formFieldChangeRecords = new List<FormFieldChangeRecord>();
                List<FormField> formFields = FormFields.ToList<FormField>();
                // A page number of zero, a negative one, or one above PageCount does not filter,
                // so every form field in the document is reset.
                if (pageNumber > 0 && pageNumber <= this.PageCount)
                    formFields = formFields.Where(x => x.PageNumber == pageNumber).ToList();
                foreach (var formField in formFields)
                {
                    object? oldValue = GetFormFieldValue(formField);
                    // The value is read before and after Reset, so the undo record holds the exact
                    // transition, even for fields whose reset value is not empty.
                    formField.Reset();
                    object? newValue = GetFormFieldValue(formField);
                    // Restricted adding imported signature form record to change tracker
                    if (formField is not SignatureFormField)
                    {
                        FormFieldChangeRecord cR = new(formField, oldValue, newValue);
                        formFieldChangeRecords.Add(cR);
                    }
                }
                // Even when the filtered list is empty, an empty command is still registered.
                CheckChangeTrackerReady();
                FormFieldEditCommand editCommand = new(formFieldChangeRecords);
                changeTracker?.RegisterChange(editCommand);
            }
        }

        /// <summary>
        /// Return the form fields values.
        /// </summary>
        private object? GetFormFieldValue(FormField formField)
        {
            switch(formField)
            {
                case TextFormField textFormField:
                    return textFormField.Text;
                case CheckboxFormField checkBoxFormField:
                    return checkBoxFormField.IsChecked;
                case RadioButtonFormField radioButtonFormField:
                    return radioButtonFormField.SelectedItem;
                case ComboBoxFormField comboBoxFormField:
                    return comboBoxFormField.SelectedItem;
                case ListBoxFormField listBoxFormField:
                    // The selected items are copied into a new collection, so a stored old value
                    // keeps its contents when the field's live selection later changes.
                    return new ObservableCollection<string>(listBoxFormField.SelectedItems);
                default:
                   // Field types not listed here record null for both old and new values.
                   return null;
            }
        }

        #endregion

        #region Navigate to the specified offset and page
        /// <summary>
        /// Scrolls the PDF document to the specified offset.
        /// </summary>
        /// <param name="horizontalOffset">The horizontal offset value which the Pdf has to be scrolled. </param>
        /// <param name="verticalOffset">The vertical offset value which the Pdf has to be scrolled.</param>
        public void ScrollToOffset(double horizontalOffset, double verticalOffset)
        {
            if (m_isDocumentLoaded)
            {
                if (this.PageLayoutMode == PageLayoutMode.Continuous)
                {
                    this.ScrollView?.ScrollToAsync(horizontalOffset, verticalOffset, false);
                }
                else
                {
                    var page = this.GetCurrentSinglePageView(this.PageNumber);
                    page?.ScrollByAsync(horizontalOffset, verticalOffset, false);
                }
            }
            else
            {
                // Before a document is loaded, the offset is only stored as a pending request.
                m_scrollToRequest = new Point(horizontalOffset, verticalOffset);
            }
        }
        /// <summary>
        /// Navigates the PDF document to the specified page number.
        /// </summary>
        /// <param name="pageNumber">Number of the page to where the PDF has to be navigated.</param>
        public void GoToPage(int pageNumber)
        {
            // The flag is true except while a deferred zoom from an earlier call is still pending.
            // Capturing the zoom at that point would store a value that zoom is about to replace.
            if (isDispatcherCompletedInGotoPage)
            {
                //Assigning preserve zoom value when Goto page performed after
                // Zoom mode performed for the SinglePage view layout
                this.preserveZoom = this.ZoomFactor;
            }
            if (this.pageNavigationErrorMessage != null)
            {
                this.CloseDialog(this.pageNavigationErrorMessage);
                this.pageNavigationErrorMessage = null;
            }

            if (this.m_isDocumentLoaded)
            {
                if ((this.PageLayoutMode == PageLayoutMode.Continuous))
                {
                    // Page numbers are one-based for callers and zero-based for the viewport
                    // manager. For example, page 3 becomes index 2.
                    this.m_viewportManager?.GoToPage(pageNumber - 1);
                }
                else
                {
                    // In single-page layout, a page number outside 1 to PageCount is ignored.
                    if (pageNumber > 0 && pageNumber <= this.PageCount)
                    {
                        if (this.SinglePageViewContainer != null)
                        {
                            this.SinglePageViewContainer.IsMovedByScrollHead = false;
                            this.SinglePageViewContainer.Intialize(pageNumber, false);
                            this.AdjustZoomForZoomMode(this.ZoomMode);

                            //Zoomed about the page's top left when PersistZoom false, so the slot stays where the page starts
                            if (!this.PersistZoomOnPageChange)
                            {
                                var pageView = GetCurrentSinglePageView(pageNumber);
                                pageView?.ZoomTo(this.ZoomFactor, new Point());
                            }
                            else
                            {
                                //Zoomed about the page's top left when PersistZoom true too; the slots Intialize zoomed about their old
                                //scroll points are put back to their top left, so none reports an old page's offsets
                                this.SinglePageViewContainer.ResetScrollData();
                                this.isDispatcherCompletedInGotoPage = false;
                                // The zoom is deferred to the dispatcher, so it applies to the
                                // page view that Intialize has just set up. The flag stays false
                                // until that runs.
                                this.Dispatcher.Dispatch(() =>
                                {
                                    var pageView = GetCurrentSinglePageView(pageNumber);
                                    pageView?.ZoomTo(this.preserveZoom, new Point());
                                    this.isDispatcherCompletedInGotoPage = true;
                                });
                            }
                        }

                        this.m_viewportManager?.GoToPage(pageNumber - 1);
                    }
                }
            }
            else
            {
                // Before a document is loaded, the page number is only stored as a pending
                // request.
                this.m_goToPageRequest = pageNumber;
            }
        }

        /// <summary>
        /// Go to the specified outline element in the control.
        /// </summary>
        public void GoToOutlineElement(OutlineElement outlineElement)
        {
            if (outlineElement != null)
            {
                int pIndex = outlineElement.PageIndex;
                PointF destination = new PointF(outlineElement.Destination.X, outlineElement.Destination.Y);
                this.ScrollToLocation(pIndex, destination);
            }
        }

        /// <summary>
        /// PagesBoundsInfo is indexed by the zero-based page index, so pIndex has to be within the
        /// document's page range.
        /// </summary>
        internal void ScrollToLocation(int pIndex, PointF destination)
        {
            if (m_documentManager != null && m_documentManager.PagesBoundsInfo != null)
            {
                int pageIndex = pIndex;
                // The page's top-left corner is scaled by the zoom to give its offset in the
                // continuous layout.
                var stickyNoteYPosition = m_documentManager.PagesBoundsInfo[pageIndex].Top * ZoomFactor;
                var stickyNoteXPosition = m_documentManager.PagesBoundsInfo[pageIndex].Left * ZoomFactor;
                // Destination coordinates are scaled first by the page size multiplier and then by
                // the zoom. For example, with destination (20, 40), multiplier 1.5, zoom 2 and
                // page bounds Left 10 and Top 800, the continuous offset is (20*1.5*2 + 10*2,
                // 40*1.5*2 + 800*2) = (80, 1720).
                var destinationXPoint = destination.X * m_documentManager.PageSizeMultiplier * ZoomFactor;
                var destinationYPoint = destination.Y * m_documentManager.PageSizeMultiplier * ZoomFactor;
                if (this.PageLayoutMode == PageLayoutMode.Continuous)
                {
                    ScrollToOffset(destinationXPoint + stickyNoteXPosition, destinationYPoint + stickyNoteYPosition);
                }
                else
                {
                    // In single-page layout, the page is shown first and the offset is applied
                    // within that page only, so no page bounds are added.
                    this.GoToPage(pIndex + 1);
                    this.ScrollToOffset(destinationXPoint, destinationYPoint);
                }
            }
        }

        #endregion

        #region Toolbar Visibility

        void HideToolbar()
        {
            // The mobile layout uses grid rows 0 and 2 for the top and bottom toolbars. Setting
            // their heights to 0 collapses the space as well as hiding the views.
            if (this.ToolbarGridView?.RowDefinitions != null && this.BottomToolbarGridViewMobile != null && this.TopToolbarGridViewMobile != null)
            {
                this.ToolbarGridView.RowDefinitions[0].Height = new GridLength(0);
                this.ToolbarGridView.RowDefinitions[2].Height = new GridLength(0);
                this.BottomToolbarGridViewMobile.IsVisible = false;
                this.TopToolbarGridViewMobile.IsVisible = false;
                if(this.ColorToolbarViewMobile?.FixedToolbarView != null)
                {
                    this.ColorToolbarViewMobile.FixedToolbarView.IsVisible = false;
                    this.ColorToolbarViewMobile.IsStrokeColorToolbarVisible = false;
                    this.ColorToolbarViewMobile.IsFillColorToolbarVisible = false;
                }
                if (this.SliderToolbarViewMobile?.FixedToolbarView != null)
                {
                    this.SliderToolbarViewMobile.FixedToolbarView.IsVisible = false;
                    this.SliderToolbarViewMobile.IsThicknessToolbarVisible = false;
                    this.SliderToolbarViewMobile.IsFillOpacityToolbarVisible = false;
                }
                if (this.StickyNoteIconsViewMobile !=null && this.StickyNoteIconsViewMobile.ScrollableToolbar != null)
                {
                    this.StickyNoteIconsViewMobile.ScrollableToolbar.IsVisible = false;
                }
                if (this.RedactionIconsViewMobile != null && this.RedactionIconsViewMobile.ScrollableToolbar != null)
                {
                    this.RedactionIconsViewMobile.ScrollableToolbar.IsVisible = false;
                }
                if(this.MoreOptionToolbarLayoutViewMobile != null)
                {
                    this.MoreOptionToolbarLayoutViewMobile.IsVisible=false;
                }

                if(this.PageSettingsLayoutViewMobile != null)
                {
                    this.PageSettingsLayoutViewMobile.IsVisible=false;
                }

                if(this.ZoomModeViewMobile != null)
                {
                    this.ZoomModeViewMobile.IsVisible=false;
                }
                if (this.MatchCaseToolbarLayoutMobile != null)
                {
                    this.MatchCaseToolbarLayoutMobile.IsVisible = false;
                }
                if (this.ScrollableIndicatorEnd != null && this.ScrollableIndicatorStart != null)
                {
                    this.ScrollableIndicatorEnd.IsVisible = false;
                    this.ScrollableIndicatorStart.IsVisible = false;
                }
                if (this.StampViewDialogMobile != null)
                {
                    if (this.StampViewDialogMobile.IsVisible)
                    {
                        this.StampViewDialogMobile.IsVisible = false;
                    }
                }
                // Hiding the mobile toolbars also closes the signature dialog, so it does not stay
                // open without its toolbar.
                this.CloseSignatureDialog();
                if (ShapeAnnotationsToolbarViewMobile != null && ShapeAnnotationsToolbarViewMobile.ScrollableIndicatorEnd != null && ShapeAnnotationsToolbarViewMobile.ScrollableIndicatorStart != null)
                {
                    ShapeAnnotationsToolbarViewMobile.ScrollableIndicatorEnd.IsVisible = false;
                    ShapeAnnotationsToolbarViewMobile.ScrollableIndicatorStart.IsVisible = false;
                }
            }

            // The desktop layout uses rows 0 and 1 for the primary and secondary toolbars.
            if (this.ToolbarGridView?.RowDefinitions != null && this.PrimaryToolbarGridViewDesktop != null && this.SecondaryToolbarGridViewDesktop != null)
            {
                this.ToolbarGridView.RowDefinitions[0].Height = new GridLength(0);
                this.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                this.PrimaryToolbarGridViewDesktop.IsVisible = false;
                this.SecondaryToolbarGridViewDesktop.IsVisible = false;
                if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                {
                    this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                }
                if (this.RedactionToolbarViewDesktop != null && this.RedactionToolbarViewDesktop.ScrollableToolbar != null)
                {
                    this.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                }
                this.CloseOverlayToolbar();
                // Signature mode is switched off, since its toolbar is no longer reachable once
                // the toolbars are hidden.
                if (AnnotationMode == AnnotationMode.Signature)
                {
                    AnnotationMode = AnnotationMode.None;
                }
            }

            // This branch covers a desktop layout that has a primary toolbar but no secondary
            // toolbar.
            if (this.ToolbarGridView?.RowDefinitions != null && this.PrimaryToolbarGridViewDesktop != null && this.SecondaryToolbarGridViewDesktop == null)
            {
                this.ToolbarGridView.RowDefinitions[0].Height = new GridLength(0);
                this.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                this.PrimaryToolbarGridViewDesktop.IsVisible = false;
            }
        }

        void ShowToolbar()
        {
            if (this.ToolbarGridView?.RowDefinitions != null && this.BottomToolbarGridViewMobile != null && this.TopToolbarGridViewMobile != null)
            {
                // A mobile row is restored only when its toolbar is currently visible, so a
                // toolbar hidden elsewhere stays collapsed. Mobile rows are 64 high.
                if(this.TopToolbarMobile != null && this.TopToolbarMobile.IsVisible)
                {
                    this.ToolbarGridView.RowDefinitions[0].Height = new GridLength(64);
                    this.TopToolbarGridViewMobile.IsVisible = true;
                }

                if (this.BottomToolbarViewMobile != null && this.BottomToolbarViewMobile.IsVisible)
                {
                    this.ToolbarGridView.RowDefinitions[2].Height = new GridLength(64);
                    this.BottomToolbarGridViewMobile.IsVisible = true;
                }
            }

            if (this.ToolbarGridView?.RowDefinitions != null && this.PrimaryToolbarGridViewDesktop != null && this.SecondaryToolbarGridViewDesktop != null)
            {
                // Desktop shows only the primary toolbar at height 56, and the secondary row stays
                // collapsed at 0.
                this.ToolbarGridView.RowDefinitions[0].Height = new GridLength(56);
                this.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                this.PrimaryToolbarGridViewDesktop.IsVisible = true;
            }

            if (this.ToolbarGridView?.RowDefinitions != null && this.PrimaryToolbarGridViewDesktop != null && this.SecondaryToolbarGridViewDesktop == null)
            {
                this.ToolbarGridView.RowDefinitions[0].Height = new GridLength(56);
                this.ToolbarGridView.RowDefinitions[1].Height = new GridLength(0);
                this.PrimaryToolbarGridViewDesktop.IsVisible = true;
            }
        }
        #endregion

        #region Comments and Outline

        void ShowOutlineView()
        {
            // Dialogs and the comments panel are closed first, so they do not overlap the outline
            // view.
            this.CloseAllDialogs();
            this.CloseCommentsPanel();

            // The outline view is created only once per document. Later calls reuse it when it has
            // been detached from the grid.
            if (this.OutlineView == null && m_isDocumentLoaded && m_documentManager != null && m_documentManager.LoadedDocument != null)
            {
                this.OutlineView = new OutlineView(this);
                if (this.EnableLiquidGlassEffect)
                {
                    this.OutlineView.SetLiquidGlassEffect(this.EnableLiquidGlassEffect);
                }

                if (annotationsLoader != null && annotationsLoader.CustomBookmarks != null)
                {
                    this.OutlineView.AssignCustomBookmarkCollection(annotationsLoader.CustomBookmarks);
                }

                this.OutlineView.UpdateOutlineViewPageNumber(this.PageNumber);
                if (this.FlowDirection == FlowDirection.RightToLeft)
                {
                    this.OutlineView.FlowDirection = FlowDirection.RightToLeft;
                }
                // Document bookmarks are populated before custom ones.
                this.OutlineView.PopulateInitialBookmarks(m_documentManager.LoadedDocument.Bookmarks);
                this.OutlineView.PopulateCustomBookmarks();
                this.OutlineView.OutlineListViewItemTapped += OutlineView_OutlineListViewItemTapped;
                this.OutlineView.CustomBookmarkItemTapped += OutlineView_CustomBookmarkItemTapped;
                this.OutlineView.AddCustomBookmarkPressed += OutlineView_AddCustomBookmarkPressed;

                // The view is added through the dispatcher, so the grid is changed on the UI
                // thread.
                DispatcherUtils.Dispatch(this, () =>
                {
                    this.ScrollViewGridDesktop?.Add(this.OutlineView);
                });
            }
            else if (this.OutlineView != null && this.OutlineView.Parent == null && m_isDocumentLoaded)
            {
                // A reused outline view starts with no selected item.
                this.OutlineView.ClearSelection();

                DispatcherUtils.Dispatch(this, () =>
                {
                    this.ScrollViewGridDesktop?.Add(this.OutlineView);
                });
            }
            if (this.DocumentView != null)
            {
                // The document view is removed from the accessibility tree while the outline is
                // shown.
                AutomationProperties.SetIsInAccessibleTree(this.DocumentView, false);
            }
        }

        // Another version of SetCommentsPanelVisibility (CalvaRo.AsyncHelpers.cs), which shows and hides the comments panel; written for
        // a CommentsPanelView this part does not have. IsCommentsPanelVisible goes through SetCommentsPanelVisibility.
        // async void ShowHideCommentsPanel(bool isVisible)
        // {
        //     // The panel is built only once, and only after a document is loaded.
        //     if (this.CommentsPanel == null && m_isDocumentLoaded)
        //     {
        //         // The annotations are fetched only when the list is empty, and the fetch runs off
        //         // the UI thread.
        //         if (annotationsLoader != null && annotationsLoader.CommentsPanelAnnotations != null && !annotationsLoader.CommentsPanelAnnotations.Any())
        //         {
        //             _ = await Task.Run(() => annotationsLoader.GetCommentsPanelAnnotationsAsync());
        //         }
        //
        //         if (annotationsLoader != null && annotationsLoader.CommentsPanelAnnotations != null && annotationsLoader.CommentsPanelAnnotations.Any())
        //         {
        //             this.CommentsPanel = new CommentsPanelView(this);
        //             if (EnableLiquidGlassEffect)
        //             {
        //                 this.CommentsPanel.SetLiquidGlassEffect(EnableLiquidGlassEffect);
        //             }
        //             this.CommentsPanel.ShowCommentsPanel(isVisible);
        //         }
        //         else
        //         {
        //             // When there are no annotations, no panel is created and the toolbar is shown
        //             // instead.
        //             this.IsToolbarVisible = true;
        //         }
        //     }
        // }

        void OutlineView_OutlineListViewItemTapped(object? sender, EventArgs e)
        {
            if (sender != null && m_documentManager != null && m_documentManager.PagesBoundsInfo != null)
            {
                // The sender is expected to be a BookmarkPaneBindingContext. Any other type throws
                // here.
                var item = (BookmarkPaneBindingContext)sender;
                int pIndex = item.PageIndex;
                PointF destination = new PointF(item.Destination.X, item.Destination.Y);
                this.ScrollToLocation(pIndex, destination);
            }
        }

        void OutlineView_AddCustomBookmarkPressed(object? sender, EventArgs e)
        {
            if (sender != null)
            {
                // The title uses the one-based current page number, for example "Page 5".
                var bookmarkTitle = $"Page " + (PageNumber);
                this.annotationsLoader?.CustomBookmarks?.Add(new Bookmark(bookmarkTitle, PageNumber));
            }
        }

        void OutlineView_CustomBookmarkItemTapped(object? sender, EventArgs e)
        {
            if (sender != null)
            {
                var item = sender as CustomBookmarkBindingContext;
                if (item != null && item.Bookmark != null)
                    this.GoToBookmark(item.Bookmark);
            }
        }
        #endregion

        #region Copy Text

        internal void CopySelectedText()
        {
            this.DocumentView?.CopySelectedText();
        }
        #endregion

        #region  Helpers

        bool CanInvokeHyperlinkClickedEvent()
        {
            if (this.PageLayoutMode == PageLayoutMode.Continuous && this.DocumentView != null)
            {
                // In continuous layout, only the page view showing the current page number is
                // checked.
                return this.DocumentView.Children.OfType<PdfPageView>().Any(pageView => pageView.PageNumber == this.PageNumber && pageView.CanInvokeHyperlinkEvent());
            }
            else if (this.SinglePageViewContainer != null)
            {
                var pageView = GetCurrentSinglePageView(PageNumber)?.Content as PdfPageView;
                if (pageView != null)
                    return pageView.CanInvokeHyperlinkEvent();
            }
            return false;
        }

        void CancelCurrentProgress()
        {
            // The source is cancelled and then dropped, so the next load creates or receives a new
            // one.
            if (m_cancellationTokenSource != null)
            {
                m_cancellationTokenSource?.Cancel();
                m_cancellationTokenSource = null;
            }
        }

        internal void UnloadViews()
        {
            this.ScrollView?.Unload();
            // The extent dimensions are updated after the scroll view is unloaded, so they reflect
            // the emptied content.
            this.UpdateExtentDimensions();
            this.DocumentView?.Unload();
            this.SinglePageViewContainer?.Unload();
            this.CloseDialog(this.messageDialog);
            this.CloseDialog(this.hyperlinkDialog);
            this.CloseDialog(this.comboBoxFormFieldListDialog);
            this.CloseDialog(this.listBoxFormFieldListDialog);
            this.CloseDialog(this.freeTextDialog);
            // The sticky note dialog is closed with false, unlike the other dialogs.
            this.CloseDialog(this.StickyNoteDialog, false);
            UnloadOutlineView();
            UnloadCommentPanelView();
        }

        void CloseComboBoxListView()
        {
            this.DocumentView?.CloseComboBoxListView();
        }

        internal void CloseAllDialogs()
        {
            this.CloseDialog(this.passwordDialog);
            this.CloseDialog(this.messageDialog);
            this.CloseDialog(this.hyperlinkDialog);
            this.CloseDialog(this.StickyNoteDialog, false);
            this.CloseDialog(this.comboBoxFormFieldListDialog);
            this.CloseDialog(this.listBoxFormFieldListDialog);
            this.CloseSignatureDialog();

        }

        internal void CloseRenameEntry()
        {
            if (this.OutlineView != null)
            {
                this.OutlineView.CloseRenameEntry();
            }
        }
        internal void CloseOverlayToolbar(bool isCloseSearch = false)
        {
            this.HideTextMarkupAnnotationDialog();
            this.HideShapeAnnotationDialog();
            this.CloseColorPalette();
            this.CloseOpacityPalette();
            this.CloseFreeTextColorPalette();
            this.CloseThicknessPalette();
            this.CloseStrokeAndFillColorPalette();
            this.CloseSearchDialog(isCloseSearch);
            this.ClosePageSizeDrowdown();
            this.CloseStampDialogs();
            this.CloseStickyNoteIconsListViewDesktop();
            this.CloseViewModeListViewDesktop();
            this.ClosePageSizeToolbarView();
            this.CloseFontSizeListView();
        }
        internal void UnfocusFormFields()
        {
            this.CloseComboBoxListView();
            this.DocumentView?.UnfocusFormFields();
            this.SinglePageViewContainer?.UnfocusFormFields();
        }

        void UnloadOutlineView()
        {
            this.documentOutline?.Clear();
            if (this.OutlineView != null)
            {
                this.OutlineView.Unload();
            }
        }

        void UnloadCommentPanelView()
        {
            this.annotationsLoader?.CommentsPanelAnnotations?.Clear();
            if (this.CommentsPanel != null)
            {
                this.CommentsPanel.Unload();
            }
            // The panel is set to null, so the next show rebuilds it from freshly fetched
            // annotations. The outline view, by contrast, is kept and reused.
            this.CommentsPanel = null;
        }

        /// <summary>
        /// Unload the PDF document from the Viewer.
        /// </summary>
        public void UnloadDocument()
        {
            this.Unload();
            this.LoadingIndicator?.CanShowBusy(false);
            DispatcherUtils.Dispatch(this, () =>
            {
                // The password dialog reset is dispatched to the UI thread after the document is
                // unloaded.
                this.passwordDialog?.Reset();
            });
        }

        internal void ResetState()
        {
            this.CloseComboBoxListView();
            // Clearing the undo and redo stacks stops changes from the previous document from
            // being replayed on another one.
            this.changeTracker?.ClearStacks();
            this.SelectedAnnotation = null;
            // A load unloads the last document on its own thread; the mode is set on the UI thread.
            DispatcherUtils.Dispatch(this, () => this.AnnotationMode = AnnotationMode.None);
        }

        #endregion
    }
}
