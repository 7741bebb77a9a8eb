/*
 * Keeps the ink color of a signature field's ink-annotation signature matched to the widget's
 * ForegroundColor whenever that property changes; other signature types are left alone.
 */
using Microsoft.Maui.Controls;
using System.ComponentModel;
using Syncfusion.Maui.Graphics.Internal;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class SignatureWidgetView : FormWidgetView
    {
        internal SignatureWidgetView(Widget widget) : base(widget)
        {
            widget.PropertyChanged += Widget_PropertyChanged;
        }

        private void Widget_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ForegroundColor")
            {
                if (this.Widget.Field is SignatureFormField signatureField)
                {
                    if (signatureField.Signature != null)
                    {
                        if (signatureField.Signature is InkAnnotation inkAnnotation)
                        {
                            inkAnnotation.Color = this.Widget.ForegroundColor;
                        }
                    }
                }
            }
        }
    }
}
