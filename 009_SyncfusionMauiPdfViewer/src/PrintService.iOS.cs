#if IOS || MACCATALYST
using Foundation;
using UIKit;
#endif

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class PrintService
    {
        internal void Print(Stream documentStream, IElementHandler handler, int numberOfCopies, PrintQuality printQuality, Action<PrintStatus> onPrintTaskCompleted)
        {
            // Any exception while preparing or presenting the dialog is reported as Cancelled
            // instead of being thrown.
            try
            {
                PrintDocument(documentStream, onPrintTaskCompleted);
            }
            catch
            {
                onPrintTaskCompleted?.Invoke(PrintStatus.Cancelled);
            }
        }

        internal void PrintDocument(Stream inputStream, Action<PrintStatus> onPrintTaskCompleted)
        {
#if IOS || MACCATALYST
            // The shared controller and print info are reused, so each call overwrites the
            // settings from the previous print.
            var printController = UIPrintInteractionController.SharedPrintController;
            var printInfo = UIPrintInfo.PrintInfo;
            printInfo.OutputType = UIPrintInfoOutputType.General;
            printInfo.JobName = "document";
            var data = NSData.FromStream(inputStream);
            if (data != null)
            {
                printController.PrintingItem = data;
            }
            printController.PrintInfo = printInfo;
            if (printController != null)
            {
                printController.Present(true, (handler, completed, err) =>
                {
                    // The stream is disposed when the dialog closes, whatever the outcome. A false
                    // completed value, from a cancel or an error, reports Cancelled.
                    inputStream.Dispose();
                    if (completed)
                    {
                        onPrintTaskCompleted?.Invoke(PrintStatus.Success);
                    }
                    else
                    {
                        onPrintTaskCompleted?.Invoke(PrintStatus.Cancelled);
                    }
                });
            }
#else
            // No print dialog without the platform: the job ends as not printed.
            inputStream.Dispose();
            onPrintTaskCompleted?.Invoke(PrintStatus.Cancelled);
#endif
        }
    }
}
