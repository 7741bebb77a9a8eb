/*
 * An EventArgs type that carries a created custom stamp: the Border that shows it and the Label
 * that holds its text, both supplied at construction.
 */
using System;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class CustomStampEventArgs : EventArgs
    {
        internal Microsoft.Maui.Controls.Border StampView { get; set; }

        internal Microsoft.Maui.Controls.Label CustomStampLabel { get; set; }

        internal CustomStampEventArgs(Microsoft.Maui.Controls.Border e, Microsoft.Maui.Controls.Label i)
        {
            StampView=e;
            CustomStampLabel = i;
        }
    }
}
