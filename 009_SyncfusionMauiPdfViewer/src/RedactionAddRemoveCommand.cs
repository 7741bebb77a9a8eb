/*
 * Wraps a change to redaction marks as an undoable command. It holds either one mark or a list of
 * marks, each with its own pair of undo and redo callbacks, depending on which constructor was
 * used. Undo and Redo do no work themselves; they hand the stored mark or list back to the
 * matching callback.
 */
using System;
using System.Collections.Generic;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class RedactionAddRemoveCommand : IChangeCommand
    {
        /// <summary>
        /// Set only by the single-mark constructor; when it is non-null, it takes precedence over
        /// the list in both Undo and Redo.
        /// </summary>
        private RedactionMark? redactionMark;
        private List<RedactionMark>? redactionMarks;
        private Action<RedactionMark>? redactionUndoCallBack;
        private Action<RedactionMark>? redactionRedoCallBack;
        private Action<List<RedactionMark>>? redactionListUndoCallBack;
        private Action<List<RedactionMark>>? redactionListRedoCallBack;

        internal RedactionAddRemoveCommand(
            RedactionMark? redactionMark,
            Action<RedactionMark?> undoCallBack,
            Action<RedactionMark?> redoCallBack)
        {
            this.redactionMark = redactionMark;
            this.redactionUndoCallBack = undoCallBack;
            this.redactionRedoCallBack = redoCallBack;
        }

        internal RedactionAddRemoveCommand(
            List<RedactionMark>? redactionMarks,
            Action<List<RedactionMark>?>? undoCallBack,
            Action<List<RedactionMark>?>? redoCallBack)
        {
            this.redactionMarks = redactionMarks;
            this.redactionListUndoCallBack = undoCallBack;
            this.redactionListRedoCallBack = redoCallBack;
        }

        public void Undo()
        {
            // A missing callback makes the call do nothing, and with neither a mark nor a list
            // stored, Undo is also a no-op.
            if (redactionMark != null)
            {
                redactionUndoCallBack?.Invoke(redactionMark!);
            }
            else if (redactionMarks != null)
            {
                redactionListUndoCallBack?.Invoke(redactionMarks!);
            }
        }

        public void Redo()
        {
            if (redactionMark != null)
            {
                redactionRedoCallBack?.Invoke(redactionMark!);
            }
            else if (redactionMarks != null)
            {
                redactionListRedoCallBack?.Invoke(redactionMarks!);
            }
        }
    }
}
