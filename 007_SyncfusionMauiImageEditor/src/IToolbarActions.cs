namespace Syncfusion.Maui.ImageEditor
{
    #region using

    using System.IO;
    using System.Threading.Tasks;

    #endregion

    /// <summary>
    /// Defines the methods to be implemented by the toolbar actions class.
    /// </summary>
    internal interface IToolbarActions
    {
        #region Properties

        /// <summary>
        /// Gets the value indicating whether there are unsaved annotations to be drawn in the editor.
        /// </summary>
        internal bool HasUnsavedDrawnAnnotations { get; set; }

        /// <summary>
        /// Gets the value indicating whether there are unsaved edited annotations to be drawn in the editor.
        /// </summary>
        internal bool HasUnsavedEdits { get; set; }

        /// <summary>
        /// Gets the image file type of current source image.
        /// </summary>
        ImageFileType ImageFileType { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Performs save operation on the image based on the provided parameters.
        /// </summary>
        /// <param name="fileType">The file type to save the image.</param>
        /// <param name="name">The file name to save the image.</param>
        /// <param name="path">The file path to save the image.</param>
        /// <param name="imageSize">The image size to be saved.</param>
        Task Save(ImageFileType? fileType = null, string name = default, string path = default, Microsoft.Maui.Graphics.Size? imageSize = null);

        /// <summary>
        /// Method to flip the image.
        /// </summary>
        /// <param name="flipDirection">The flip direcion of the image.</param>
        void FlipImage(ImageFlipDirection? flipDirection = null);

        /// <summary>
        /// Method to update the actions once undo is performed in editor.
        /// </summary>
        void Undo();

        /// <summary>
        /// Method to update the actions once redo is performed in editor.
        /// </summary>
        void Redo();

        /// <summary>
        /// Performs the rotate operation on the image.
        /// </summary>
        void RotateImage();

        /// <summary>
        /// Method to reset the editor.
        /// </summary>
        /// <param name="isEditorReset">Indicates whether the editor is reset.</param>
        void Reset(bool isEditorReset = false);

        /// <summary>
        /// Method to perform the crop action.
        /// </summary>
        /// <param name="cropType">The crop type of the intended crop operation.</param>
        /// <param name="cropRatio">The crop ratio if the crop type is Ratio.</param>
        /// <param name="cropPosition">The crop position if the crop operation has to be done programmatically.</param>
        /// <param name="isApplied">Indicates whether the crop operation is applied.</param>
        void Crop(ImageCropType? cropType = null, Microsoft.Maui.Graphics.Rect? cropRatio = null, Microsoft.Maui.Graphics.Point? cropPosition = null, bool isApplied = false);

        /// <summary>
        /// Save the current edits and exit from editing mode.
        /// </summary>
        void SaveEdit();

        /// <summary>
        /// Method to cancel the current edit cancel and exit from editing mode.
        /// </summary>
        void CancelEdit();

        /// <summary>
        /// Adds the shape to the editor.
        /// </summary>
        /// <param name="annotationShape">The annotation shape to be added.</param>
        /// <param name="settings">The annotation view settings.</param>
        void AddShape(AnnotationShape annotationShape, ImageEditorShapeSettings settings = null);

        /// <summary>
        /// Adds the custom view to the editor.
        /// </summary>
        /// <param name="customView">The custom view to be added.</param>
        /// <param name="annotationViewSettings">The annotation view settings.</param>
        void AddCustomView(Microsoft.Maui.Controls.View customView, ImageEditorAnnotationSettings annotationViewSettings = null);

        /// <summary>
        /// Method zoom to a specified level.
        /// </summary>
        /// <param name="zoomLevel">The zoom level to set.</param>
        void ZoomTo(double zoomLevel);

        /// <summary>
        /// Method to update z index for selected annotation.
        /// </summary>
        /// <param name="isBackward">Indicates the z-index is updated in backward direction.</param>
        /// <param name="isToExtremeLimit">Indicates whether the selected Z-Index should be updated to extreme. Indicates the top and back index of a stack in Z-direction.</param>
        void UpdateZIndex(bool isBackward, bool isToExtremeLimit);

        /// <summary>
        /// Method to enable or disable the zoom.
        /// </summary>
        /// <param name="allowZoom">Indicates whether zoom is enabled or not.</param>
        void EnableOrDisableZoom(bool allowZoom);

        /// <summary>
        /// Method to set maximum zoom level.
        /// </summary>
        /// <param name="maximumZoomLevel">The maximum zoom level.</param>
        void SetMaximumZoomLevel(double maximumZoomLevel);

        /// <summary>
        /// Method to get current zoom level.
        /// </summary>
        double GetCurrentZoomLevel();

        /// <summary>
        /// Method to add a text to the current image.
        /// </summary>
        /// <param name="text">The text to be added to the image.</param>
        /// <param name="textSettings">The text settings.</param>
        void AddText(string text, ImageEditorTextSettings textSettings);

        /// <summary>
        /// Method to apply the image effects.
        /// </summary>
        /// <param name="imageEffect">The image effect.</param>
        /// <param name="intensity">The image effect intensity value.</param>
        void ApplyEffect(ImageEffect imageEffect, double? intensity);

        /// <summary>
        /// Method to push the action to undo stack.
        /// </summary>
        /// <param name="editorAction">The editor action.</param>
        /// <param name="addAnnotation">Indicates addition of annotation.</param>
        void PushUndoStack(EditorAction editorAction, bool addAnnotation = false);

        /// <summary>
        /// Method to delete the selected annotation.
        /// </summary>
        void DeleteAnnotaion();

        /// <summary>
        /// Method to clear annotations in editor.
        /// </summary>
        void ClearAnnotations();

        /// <summary>
        /// Method to perform image size change in editor.
        /// </summary>
        void UpdateImageSizeChange();

        /// <summary>
        /// Method to get original image size.
        /// </summary>
        /// <returns>The original image size.</returns>
        Microsoft.Maui.Graphics.Size GetOriginalImageSize();

        /// <summary>
        /// Method to get rendered image size.
        /// </summary>
        /// <returns>The image rendered size.</returns>
        Microsoft.Maui.Graphics.Size GetImageRenderedSize();

        /// <summary>
        /// Method to get current image stream.
        /// </summary>
        /// <returns>Returns current image stream.</returns>
        Task<System.IO.Stream> GetImageStream();

        /// <summary>
        /// Method to clear the annotation selection in editor.
        /// </summary>
        void ClearSelection();

        /// <summary>
        /// Method to update the selected annotation shape to editor.
        /// </summary>
        /// <param name="selectedAnnotation">The annotation view to be updated.</param>
        /// <param name="settings">The annotation shape settings.</param>
        void UpdateShapeSettings(IAnnotationView selectedAnnotation, ImageEditorAnnotationSettings settings);

        /// <summary>
        /// Starts the effect controls.
        /// </summary>
        void StartEffect();

        /// <summary>
        /// return the current editor undo button status
        /// </summary>
        bool GetUndoStackStatus();

        /// <summary>
        /// display the save pop up
        /// </summary>
        void ShowSavePopup();

        /// <summary>
        /// invoke the sav epicker opening event
        /// </summary>
        void ShowImagePicker();

        /// <summary>
        /// update the editor layout
        /// </summary>
        void InvalidateImageLayout();

        /// <summary>
        /// Serializes the annotations to the given stream.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> to which the serialized data is copied.</param>
        void Serialize(Stream stream);

        /// <summary>
        /// DeSerializes the annotations from the stream.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> from which the data is to be deserialized.</param>
        void Deserialize(Stream stream);

        /// <summary>
        /// Selects the annotation based on the provided annotation ID.
        /// </summary>
        /// <param name="annotationId">the annotation ID.</param>
        void SelectAnnotation(object annotationId);
        #endregion
    }
}
