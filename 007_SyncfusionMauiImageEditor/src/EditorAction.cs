namespace Syncfusion.Maui.ImageEditor
{
    using System.Collections.Generic;

    /// <summary>
    /// Class for image navigator item.
    /// </summary>
    internal sealed partial class EditorAction
    {
        /// <summary>
        /// Backing field for RotationY, which has only a setter, so a value assigned there is held
        /// only here. It starts at 0, so an action whose Y rotation is never set keeps 0.
        /// </summary>
        private double imaginaryRatioY = 0;

        /// <summary>
        /// To handle the rotation currently.
        /// </summary>
        internal double Rotation { get; set; }

        /// <summary>
        /// To handle the x point rotation.
        /// </summary>
        internal double RotationX { get; set; }

        /// <summary>
        /// To handle the y point rotation.
        /// </summary>
        internal double RotationY { set => this.imaginaryRatioY = value; }

        /// <summary>
        /// To hold the action of the current editing.
        /// </summary>
        internal ToolbarAction? Action { get; set; }

        /// <summary>
        /// Hold the annotation that was added or removed in the current state.
        /// </summary>
        internal AnnotationCache? AnnotationCache { get; set; }

        /// <summary>
        /// Hold the collection of annotations that were added or removed in the past one action.
        /// </summary>
        internal List<AnnotationCache>? Annotations { get; set; }
    }
}
