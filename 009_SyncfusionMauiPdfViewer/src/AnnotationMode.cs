using System;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Enum AnnotationMode.
    /// Defines the value of the AnnotationMode.
    /// </summary>
    public enum AnnotationMode
    {
        /// <summary>
        /// Represents no annotation mode is defined.
        /// </summary>
        None,

        /// <summary>
        /// Represents context-click action for square annotation.
        /// </summary>
        Square,

        /// <summary>
        /// Represents context-click action for circle annotation.
        /// </summary>
        Circle,

        /// <summary>
        /// Represents context-click action for line annotation.
        /// </summary>
        Line,

        /// <summary>
        /// Represents context-click action for Arrow line annotation.
        /// </summary>
        Arrow,

        /// <summary>
        /// Represents context-click action for ink annotation.
        /// </summary>
        Ink,

        /// <summary>
        /// Represents context-click action for erasing the ink annotation.
        /// </summary>
        InkEraser,

        /// <summary>
        /// Represents context-click action for highlighting text.
        /// </summary>
        Highlight,

        /// <summary>
        /// Represents context-click action for underlining text.
        /// </summary>
        Underline,

        /// <summary>
        /// Represents context-click action for striking through text.
        /// </summary>
        StrikeOut,

        /// <summary>
        /// Represents context-click action for squiggly underlining text.
        /// </summary>
        Squiggly,

        /// <summary>
        /// Represents context-click action for polyline annotation.
        /// </summary>
        Polyline,

        /// <summary>
        /// Represents context-click action for polygon annotation.
        /// </summary>
        Polygon,

        /// <summary>
        /// Represents context-click action for FreeText annotation.
        /// </summary>
        FreeText,

        /// <summary>
        /// Represents context-click action for signature annotation.
        /// </summary>
        Signature,

        /// <summary>
        /// Represents context-click action for sticky note annotation.
        /// </summary>
        StickyNote,

        /// <summary>
        /// Represents context-click action for stamp annotation.
        /// </summary>
        Stamp,
    }
}
