/*
 * Carries the results returned by the PDF library's redaction pass to listeners of the redaction
 * manager's RedactionApplied event.
 */
using System;
using System.Collections.Generic;
using Syncfusion.Pdf.Redaction;

namespace Syncfusion.Maui.PdfViewer
{
    #region ApplyRedactionEventArgs
    internal sealed class RedactionAppliedEventArgs : EventArgs
    {
        private readonly List<PdfRedactionResult>? redactionResults;
        internal RedactionAppliedEventArgs(List<PdfRedactionResult>? results)
        {
            redactionResults = results;
        }
    }
    #endregion
}
