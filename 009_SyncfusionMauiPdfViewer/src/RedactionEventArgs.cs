/*
 * Carries a single redaction mark to handlers of the redaction add, remove, select, deselect and
 * drawing-completed events.
 */
namespace Syncfusion.Maui.PdfViewer
{
    #region Event Args

    internal sealed class RedactionEventArgs : EventArgs
    {
        internal RedactionEventArgs(RedactionMark redactionMark)
        {
            this.RedactionMark = redactionMark;
        }

        internal RedactionMark RedactionMark
        {
            get; private set;
        }
    }

    #endregion
}
