using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// An internal interface that defines the common properties and methods for 
    /// annotation views to be implemented in each class of annotation.
    /// </summary>    
    internal interface IAnnotationView
    {
        /// <summary>
        /// Gets the annotation shape of the current annotation view.
        /// </summary>
        AnnotationShape AnnotationShape { get; }

        /// <summary>
        /// Gets the annotation Id for the current annotation view.
        /// </summary>
        object AnnotationId { get; }

        /// <summary>
        /// Method for updating the settings change for the annotation view.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="newValue">The new value for the property.</param>
        void UpdateAnnotationSettingsChange(string propertyName, object newValue);

        /// <summary>
        /// Method to raise annotation selected event.
        /// </summary>
        /// <param name="isUserAction">Indicates whether the event is triggered by user.</param>
        void RaiseAnnotationSelectedEvents(bool isUserAction = true);

        /// <summary>
        /// Called when the touch event is triggered.
        /// </summary>
        bool OnTouch(PointerEventArgs e);

        /// <summary>
        /// Called when the double tap event is triggered.
        /// </summary>
        void OnDoubleTap();

        /// <summary>
        /// Check whether the view contains the point.
        /// </summary>
        /// <param name="point">The <see cref="Microsoft.Maui.Graphics.Point"/>.</param>
        bool ContainsTouchPoint(Microsoft.Maui.Graphics.Point point);

        /// <summary>
        /// Method to push annotation for remove undo action.
        /// </summary>
        void PushRemoveUndoAction();

        /// <summary>
        /// Method to transform the annotation.
        /// </summary>
        /// <param name="rotateAngle">Rotate angle value if the editor performs rotate action.</param>
        /// <param name="flipDirection">Flip direction value if the editor performs flip action.</param>
        void TransformView(double rotateAngle = 0, ImageFlipDirection? flipDirection = null);

        /// <summary>
        /// Method wo enable the annotation editing 
        /// </summary>
        /// <param name="isDragEnabled">Indicates whether the drag is enabled for the current annotation view.</param>
        /// <param name="isEditing">Indicates whether the annotation is in editing state.</param>
        /// <param name="isSingleEditTextMode">Indicates whether the annotation text is in single edit text mode.</param>
        /// <param name="isUpdatePath">Indicates whether the annotation view path has been updated.</param>
        void EnableEditing(bool isDragEnabled, bool isEditing, bool isSingleEditTextMode = false, bool isUpdatePath = false);

        /// <summary>
        /// Method to get the current annotation details.
        /// </summary>
        /// <returns>The <see cref="AnnotationCache"/> or null.</returns>
        AnnotationCache GetAnnotationDetails();

        /// <summary>
        /// Method to reset edit for the current annotation.
        /// </summary>       
        /// <param name="cache">The <see cref="AnnotationCache"/> to reset the editing values.</param>
        /// <returns>Returns true if the editing values are reset successfully.</returns>
        bool ResetEdit(AnnotationCache cache);    
    }
}
