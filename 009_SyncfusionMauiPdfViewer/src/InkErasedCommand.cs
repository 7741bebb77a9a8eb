using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Class to handle erased collection of points inside an Ink annotation.
    /// </summary>
    internal sealed class InkErasedCommand : IChangeCommand
    {
        /// <summary>
        /// The action to invoke immediately after a annotation is removed from the page on undo action,
        /// receiving the restored annotation as its parameter.
        /// </summary>
        private System.Action<Annotation>? annotationUndoCallBack;

        /// <summary>
        /// The action to invoke immediately before a annotation is removed from the page on redo action,
        /// receiving the removed annotation as its parameter.
        /// </summary>
        private System.Action<Annotation>? annotationRedoCallBack;

        /// <summary>
        /// List to hold the ink annotation.
        /// </summary>
        private System.Collections.Generic.List<InkAnnotation>? inkAnnotations;
        
        /// <summary>
        /// List to hold the old values of a point's collection inside Ink annotation.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<float>>> oldValues;

        /// <summary>
        /// List to hold the new values of a point's collection inside Ink annotation.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<float>>> newValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="InkErasedCommand"/> class.
        /// </summary>
        /// <param name="inkAnnotation">Contains the list of ink annotations.</param>
        /// <param name="oldValue">Contains the list where old values will be stored.</param>
        /// <param name="newValue">Contains the list where new values will be stored.</param>
        /// <param name="undoCallBack">undo callback for removed erased annotation</param>
        /// <param name="redoCallBack">redo callback for added erased annotation</param>
        public InkErasedCommand(System.Collections.Generic.List<InkAnnotation> inkAnnotation,
            System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<float>>> oldValue, 
            System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<float>>> newValue,
            System.Action<Annotation>? undoCallBack, 
            System.Action<Annotation>? redoCallBack)
        {
            // The three lists are parallel: index i of oldValues and newValues holds the strokes
            // of inkAnnotations[i], so all three must have the same length and order.
            this.inkAnnotations = inkAnnotation;
            this.oldValues = oldValue;
            this.newValues = newValue;
            this.annotationUndoCallBack = undoCallBack;
            this.annotationRedoCallBack = redoCallBack;
        }
        
        /// <inheritdoc/>
        public void Redo()
        {
            // count walks oldValues and newValues in step with the foreach, so a shorter list
            // throws an out-of-range exception here.
            int count = 0;
            if(this.inkAnnotations != null)
            {
                foreach (InkAnnotation ink in this.inkAnnotations)
                {
                    // Assigns the stored list itself rather than a copy, so later edits to the
                    // points of this ink also change the command's saved state.
                    ink.PointsCollection = this.newValues[count];
                    // An empty new value means the erase removed every stroke, so redo hands the
                    // ink to the callback to remove it from the page.
                    if (this.newValues[count].Count == 0)
                    {
                        annotationRedoCallBack?.Invoke(ink);
                    }
                    count++;
                }
            }
        }
        
        /// <inheritdoc/>
        public void Undo()
        {
            // Undo walks the lists in the same order as Redo; each ink takes back its pre-erase
            // strokes.
            int count = 0;
            if(this.inkAnnotations != null)
            {
                foreach (InkAnnotation ink in this.inkAnnotations)
                {
                    ink.PointsCollection = this.oldValues[count];
                    // An empty new value means the erase removed every stroke, so undo hands the
                    // restored ink to the callback to bring it back on the page.
                    if (this.newValues[count].Count == 0)
                    {
                        // removed annotation added back to the page
                        // so the callback invoked to update annotation to pdfRenderer on undo action
                        annotationUndoCallBack?.Invoke(ink);
                    }
                    count++;
                }
            }
        }
    }
}
