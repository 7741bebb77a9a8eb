namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Members of the viewer that its other pieces name but none declares: the open dialogs, the focused sticky note,
    /// the annotation backup and the desktop toolbar layout.
    /// </summary>
    public partial class CalvaRo
    {
        /// <summary>
        /// Annotations kept aside while the document is reloaded.
        /// </summary>
        private readonly List<Annotation> backupAnnotations = new List<Annotation>();

        /// <summary>
        /// The sticky note whose dialog has the focus.
        /// </summary>
        internal StickyNoteAnnotation? FocusedStickyNote
        {
            get => this.focusedStickyNote;
            set => this.focusedStickyNote = value;
        }

        /// <summary>
        /// The dialog shown over the pages, if any.
        /// </summary>
        internal DialogBase? DialogBase => this.ScrollViewGridDesktop?.Children.OfType<DialogBase>().LastOrDefault();

        internal MessageDialog? MessageDialog => this.messageDialog;

        /// <summary>
        /// An account dialog shown over the pages; the viewer opens none itself, so an app that shows one sets it.
        /// </summary>
        internal DialogBase? AccountDialog { get; set; }

        internal ComboBoxFormFieldListDialog? ComboboxWidget => this.comboBoxFormFieldListDialog;

        internal ListBoxFormFieldListDialog? ListBoxWidget => this.listBoxFormFieldListDialog;

        /// <summary>
        /// Shows or hides the toolbars.
        /// </summary>
        internal bool IsToolbarVisible
        {
            get => this.ShowToolbars;
            set => this.ShowToolbars = value;
        }

        /// <summary>
        /// Builds the desktop top toolbar on the viewer's dispatcher (its views join the viewer's grid).
        /// </summary>
        private void InitializeToolbarLayoutView()
        {
            if (this.Dispatcher != null)
            {
                this.Dispatcher.Dispatch(this.InitializeTopToolbarViewDesktop);
            }
            else
            {
                this.InitializeTopToolbarViewDesktop();
            }
        }
    }
}
