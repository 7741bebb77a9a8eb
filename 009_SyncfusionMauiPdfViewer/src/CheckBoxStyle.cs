namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the  <see cref="Syncfusion.Maui.PdfViewer.CalvaRo"/> checkbox style for the form field.
    /// </summary>
    internal enum CheckBoxStyle
    {
        /// <summary>
        /// Specifies the checkbox style as check cross box.
        /// </summary>
        Check,

        /// <summary>
        /// Specifies the checkbox style as circle.
        /// </summary>
        Circle,

        /// <summary>
        /// Specifies the checkbox style as cross.
        /// </summary>
        Cross,

        /// <summary>
        /// Specifies the checkbox style as diamond.
        /// </summary>
        Diamond,

        /// <summary>
        /// Specifies the checkbox style as square.
        /// </summary>
        Square,

        /// <summary>
        /// Specifies the checkbox style as star.
        /// </summary>
        Star
    }
}
