/*
 * Routes keyboard input to viewer actions. The manager registers itself as a keyboard listener on
 * the viewer it is given. Each key down first passes to every list box form field, and then a few
 * keys, mostly with the command key held, map to navigation, zoom, copy, undo and redo, while
 * Escape and Delete act without a modifier. Key up is only forwarded to the list box form fields.
 */
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Handles the keyboard gesture on the pdfviewer.
    /// </summary>
    internal sealed class KeyboardGestureManager : Syncfusion.Maui.Core.Internals.IKeyboardListener
    {
        #region Private field

        /// <summary>
        /// Viewer whose actions the keys drive and whose form fields receive forwarded events; it
        /// is set once in the constructor.
        /// </summary>
        private CalvaRo? m_pdfViewer;

        #endregion

        #region Constructor

        internal KeyboardGestureManager(CalvaRo? pdfViewer)
        {
            m_pdfViewer = pdfViewer;
            // Registering is what makes the viewer call OnKeyDown and OnKeyUp on this manager.
            m_pdfViewer.AddKeyboardListener(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to handle the key down events.
        /// </summary>
        /// <param name="e">The KeyEventArgs instance containing the event data.</param>
        public void OnKeyDown(Syncfusion.Maui.Core.Internals.KeyEventArgs e)
        {
            if (m_pdfViewer == null)
            {
                return;
            }
            // List boxes see every key down, including keys the switch below also handles, before
            // any viewer action runs.
            CheckEditableListBoxReceivesKeyEvent(true, e);
            switch (e.Key)
            {
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Up:
                    if (e.IsCommandKeyPressed)
                    {
                        m_pdfViewer.GoToFirstPage();
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Down:
                    if (e.IsCommandKeyPressed)
                    {
                        m_pdfViewer.GoToLastPage();
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Plus:
                    if (e.IsCommandKeyPressed)
                    {
                        // Each press raises the zoom by a quarter, so 1.0 becomes 1.25; the Minus
                        // case lowers it by the same step.
                        m_pdfViewer.ZoomFactor += 0.25;
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Minus:
                    if (e.IsCommandKeyPressed)
                    {
                        m_pdfViewer.ZoomFactor -= 0.25;
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Left:
                    if (e.IsCommandKeyPressed)
                    {
                        m_pdfViewer.GoToPreviousPage();
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Right:
                    if (e.IsCommandKeyPressed)
                    {
                        m_pdfViewer.GoToNextPage();
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.C:
                    if (e.IsCommandKeyPressed)
                    {
                        m_pdfViewer.CopySelectedText();
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Z:
                    if (e.IsCommandKeyPressed)
                    {
                        m_pdfViewer.Undo();
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Y:
                    if (e.IsCommandKeyPressed)
                    {
                        m_pdfViewer.Redo();
                    }
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Escape:
                    // Escape needs no modifier. It closes the rename entry, dialogs and overlay
                    // toolbar, drops form field focus, leaves annotation mode and clears both the
                    // annotation and the redaction selection.
                    m_pdfViewer.CloseRenameEntry();
                    m_pdfViewer.CloseAllDialogs();
                    m_pdfViewer.CloseOverlayToolbar(false);
                    m_pdfViewer.UnfocusFormFields();
                    m_pdfViewer.AnnotationMode = AnnotationMode.None;
                    m_pdfViewer.DeselectAnnotation(m_pdfViewer.SelectedAnnotation);
                    m_pdfViewer.DeselectRedactionMark(m_pdfViewer.SelectedRedactionMark);
                    break;
                case Syncfusion.Maui.Core.Internals.KeyboardKey.Delete:
                    // When an annotation and a redaction mark are both selected, one Delete
                    // removes both of them.
                    if (m_pdfViewer.SelectedAnnotation != null)
                    {
                        m_pdfViewer.RemoveAnnotation(m_pdfViewer.SelectedAnnotation);
                    }
                    if (m_pdfViewer.SelectedRedactionMark != null)
                    {
                        m_pdfViewer.RemoveRedactionMark(m_pdfViewer.SelectedRedactionMark);
                    }
                    break;
            }
        }
        /// <summary>
        /// The flag picks the direction: true forwards the event to OnKeyDown of each list box form
        /// field and false to OnKeyUp, while other field types are skipped.
        /// </summary>
        private void CheckEditableListBoxReceivesKeyEvent(bool value, Syncfusion.Maui.Core.Internals.KeyEventArgs e)
        {
            foreach (var field in m_pdfViewer.FormFields.Where(field => field is ListBoxFormField))
            {
                var listBoxField = field as ListBoxFormField;
                if (listBoxField != null)
                {
                    if (value)
                    {
                        listBoxField.OnKeyDown(e);
                    }
                    else
                    {
                        listBoxField.OnKeyUp(e);
                    }
                }
            }
        }
        /// <summary>
        /// Method to handle the key up events.
        /// </summary>
        /// <param name="e">The KeyEventArgs instance containing the event data.</param>
        public void OnKeyUp(Syncfusion.Maui.Core.Internals.KeyEventArgs e)
        {
            // Key up has no shortcuts of its own, so only list box form fields receive it.
            CheckEditableListBoxReceivesKeyEvent(false, e);
        }

        #endregion
    }
}
