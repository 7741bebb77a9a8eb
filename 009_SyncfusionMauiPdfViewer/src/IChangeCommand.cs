/*
 * Contract each recorded change implements so ChangeTracker can reverse and reapply it.
 */
using Microsoft.Maui.Controls;


namespace Syncfusion.Maui.PdfViewer
{
    internal interface IChangeCommand
    {
        void Redo();

        void Undo();
    }
}
