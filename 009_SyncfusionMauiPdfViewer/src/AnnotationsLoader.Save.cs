using System.IO;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed partial class AnnotationsLoader
    {
        #region Saving

        /// <summary>
        /// Writes the annotations into the loaded document and saves it to the stream: removed ones
        /// are taken off their pages, edited ones are updated in place and new ones are added.
        /// </summary>
        internal void Save(Stream stream)
        {
            PdfLoadedDocument? document = m_documentManager?.LoadedDocument;
            if (document == null)
            {
                return;
            }

            lock (m_annotationsLock)
            {
                foreach (PdfAnnotation removed in m_removedAnnotations)
                {
                    removed.Page?.Annotations.Remove(removed);
                }

                m_removedAnnotations.Clear();
                foreach (Annotation annotation in Annotations)
                {
                    if (annotation.PageNumber < 1 || annotation.PageNumber > document.PageCount)
                    {
                        continue;
                    }

                    var page = (Syncfusion.Pdf.PdfLoadedPage)document.Pages[annotation.PageNumber - 1];
                    m_loadedAnnotations.TryGetValue(annotation, out PdfAnnotation? existing);
                    PdfAnnotation? saved = annotation.SaveToPage(page, existing, Settings);
                    if (saved != null)
                    {
                        m_loadedAnnotations[annotation] = saved;
                    }
                }
            }

            document.Save(stream);
        }

        #endregion
    }
}
