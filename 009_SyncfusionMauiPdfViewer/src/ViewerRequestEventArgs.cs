namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Asks the viewer to turn panning on or off, for example while an annotation is dragged with a mouse or stylus.
    /// </summary>
    internal sealed class PanModeChangeRequestedEventArgs : EventArgs
    {
        internal PanModeChangeRequestedEventArgs(bool enablePan, Syncfusion.Maui.Core.Internals.PointerDeviceType pointerType)
        {
            this.EnablePan = enablePan;
            this.PointerType = pointerType;
        }

        internal bool EnablePan { get; }

        internal Syncfusion.Maui.Core.Internals.PointerDeviceType PointerType { get; }
    }

    /// <summary>
    /// Asks the viewer to mark the selected text; the type is the localized menu text (Highlight, Underline, Strikeout, Squiggly).
    /// </summary>
    internal sealed class TextMarkupRequestedEventArgs : EventArgs
    {
        internal TextMarkupRequestedEventArgs(string textMarkupAnnotationType)
        {
            this.TextMarkupAnnotationType = textMarkupAnnotationType;
        }

        internal string TextMarkupAnnotationType { get; }
    }

    /// <summary>
    /// Reports a signature made in the signature dialog, and whether the viewer should tell the user to tap where it goes.
    /// </summary>
    internal sealed class SignatureCreationCompletedEventArgs : EventArgs
    {
        internal SignatureCreationCompletedEventArgs(object signature, bool canShowToast)
        {
            this.Signature = signature;
            this.CanShowToast = canShowToast;
        }

        internal object Signature { get; }

        internal bool CanShowToast { get; }
    }

    /// <summary>
    /// Reports the end of an ink session: the inks still wet, and the page whose inks stay wet (-1 for none).
    /// </summary>
    internal sealed class InkSessionEndedEventArgs : EventArgs
    {
        internal InkSessionEndedEventArgs(List<InkAnnotation> unconfirmedInks, int pageNumberToSkip)
        {
            this.UnconfirmedInks = unconfirmedInks;
            this.PageNumberToSkip = pageNumberToSkip;
        }

        internal List<InkAnnotation> UnconfirmedInks { get; }

        internal int PageNumberToSkip { get; }
    }
}
