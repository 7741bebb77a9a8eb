using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Default values the annotations and their views fall back on when no setting or viewport
    /// supplies one. Sizes are in page units.
    /// </summary>
    internal static class AnnotationConstants
    {
        /// <summary>
        /// The zoom factor last applied to the viewer; views without a viewport manager read it.
        /// </summary>
        internal static double ZoomFactor = 1;

        /// <summary>
        /// Points to view units when no annotation settings carry the device's multiplier.
        /// </summary>
        internal static double PageSizeMultiplier = 1;

        internal const float DefaultStrokeThickness = 1;
        internal const float DefaultOpacity = 1;
        internal static readonly Color DefaultStrokeColor = Colors.Red;
        internal static readonly Color DefaultFillColor = Colors.Transparent;
        internal static readonly Color DefaultSelectorColor = Color.FromArgb("#0078D7");
        internal static readonly Color DefaultLockedSelectorColor = Colors.Gray;
        internal const BorderStyle DefaultBorderStyle = BorderStyle.Solid;

        /// <summary>
        /// Space kept between an annotation and its selection border, and that border's width.
        /// </summary>
        internal const int SelectionBorderMargin = 10;
        internal const float SelectionBorderThickness = 1;

        /// <summary>
        /// Radius of one arc of a cloudy border.
        /// </summary>
        internal const float ArcSizeOfCloud = 5;

        internal static readonly Size DefaultMinimumSize = new Size(10, 10);
        internal static readonly Size DefaultMaximumSize = new Size(double.MaxValue, double.MaxValue);

        internal const double DefaultFormFieldFontSize = 12;
        internal const double SignatureFontSize = 16;
        internal const float MinimumFormFieldWidth = 10;

        // Standard stamp sizes: each stamp's text width at the stamp font, by 30 high.
        internal static readonly Size ApprovedStampSize = new Size(123, 30);
        internal static readonly Size AsIsStampSize = new Size(73, 30);
        internal static readonly Size CompletedStampSize = new Size(136, 30);
        internal static readonly Size CompletedStamSize = CompletedStampSize;
        internal static readonly Size ConfidentialStampSize = new Size(163, 30);
        internal static readonly Size DepartmentalStampSize = new Size(163, 30);
        internal static readonly Size DraftStampSize = new Size(94, 30);
        internal static readonly Size ExpiredStampSize = new Size(116, 30);
        internal static readonly Size FinalStampSize = new Size(84, 30);
        internal static readonly Size ForCommentStampSize = new Size(148, 30);
        internal static readonly Size ForPublicReleaseStampSize = new Size(210, 30);
        internal static readonly Size InformationOnlyStampSize = new Size(196, 30);
        internal static readonly Size NotApprovedStampSize = new Size(158, 30);
        internal static readonly Size NotForPublicReleaseStamSize = new Size(250, 30);
        internal static readonly Size PreliminaryResultsStampSize = new Size(230, 30);
        internal static readonly Size VoidStampSize = new Size(80, 30);
    }
}
