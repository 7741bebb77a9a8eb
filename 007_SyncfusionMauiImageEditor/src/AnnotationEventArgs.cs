namespace Syncfusion.Maui.ImageEditor
{
    using System;

    /// <summary>
    /// Represents the event arguments that occur after an annotation is selected.
    /// </summary>
    public sealed class AnnotationSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the settings of the selected annotation.
        /// </summary>
        public ImageEditorAnnotationSettings? AnnotationSettings { get; set; }
    }

    /// <summary>
    /// Represents the event arguments that occur after an annotation is unselected.
    /// </summary>
    public sealed class AnnotationUnselectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the settings of the unselected annotation.
        /// </summary>
        public ImageEditorAnnotationSettings? AnnotationSettings { get; set; }
    }
}
