namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Defines the interface members of an image editor for internal implementations.
    /// </summary>
    internal interface IImageEditor
    {
        /// <summary>
        /// Gets the source image used for editing in the image editor.
        /// </summary>
        Microsoft.Maui.Controls.ImageSource Source { get; }

        /// <summary>
        /// Gets the settings for the toolbar within the image editor.
        /// </summary>
        ImageEditorToolbarSettings ToolbarSettings { get; }

        /// <summary>
        /// Gets the brush used for the stroke around selected areas of the image editor.
        /// </summary>
        Microsoft.Maui.Controls.Brush SelectionStroke { get; }

        /// <summary>
        /// Gets the background color for the image editor.
        /// </summary>
        Microsoft.Maui.Controls.Brush EditorBackground { get; }

        /// <summary>
        /// Gets a value indicating whether the image editor allows element zooming.
        /// </summary>
        bool AllowZoom { get; }

        /// <summary>
        /// Gets the maximum level of zoom allowed when zooming elements within the image editor.
        /// </summary>
        double MaximumZoomLevel { get; }

        /// <summary>
        /// Gets the current level of zoom applied to elements within the image editor.
        /// </summary>
        double ZoomLevel { get; }

        /// <summary>
        /// Gets a value indicating whether the right-to-left direction is enabled within the image editor.
        /// </summary>
        bool IsRTL { get; }

        /// <summary>
        /// Gets the size of the rendered image within the editor.
        /// </summary>
        Microsoft.Maui.Graphics.Size ImageRenderedSize { get; }

        /// <summary>
        /// Gets the list of custom toolbars associated with the image editor.
        /// </summary>
        System.Collections.Generic.List<ImageEditorToolbar> Toolbars { get; }

        /// <summary>
        /// Gets a value indicating whether the liquid glass effect is enabled for the image editor.
        /// </summary>
        bool EnableLiquidGlassEffect { get; }

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseImageSaving"/> event is triggered.
        /// </summary>
        /// <param name="arg">the <see cref="ImageSavingEventArgs"/> instance containing the event data.</param>
        ImageSavingEventArgs RaiseImageSaving(ImageSavingEventArgs arg);

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseImageSaved"/> event is triggered.
        /// </summary>
        /// <param name="arg">the <see cref="ImageSavedEventArgs"/> instance containing the event data.</param>
        void RaiseImageSaved(ImageSavedEventArgs arg);

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseBeginReset"/> event is triggered.
        /// </summary>
        /// <param name="arg">the <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        System.ComponentModel.CancelEventArgs RaiseBeginReset(System.ComponentModel.CancelEventArgs arg);

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseImageBrowse"/> event is triggered.
        /// </summary>
        /// <param name="arg">the <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        System.ComponentModel.CancelEventArgs RaiseImageBrowse(System.ComponentModel.CancelEventArgs arg);

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseImageLoaded"/> event is triggered.
        /// </summary>
        void RaiseImageLoaded();

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseAnnotationsDeserialized"/> event is triggered.
        /// </summary>
        void RaiseAnnotationsDeserialized();

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseAnnotationSelectedEvent"/> event is triggered.
        /// </summary>
        /// <param name="arg">the <see cref="AnnotationSelectedEventArgs"/> instance containing the event data.</param>
        AnnotationSelectedEventArgs RaiseAnnotationSelectedEvent(AnnotationSelectedEventArgs arg);

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseAnnotationUnselected"/> event is triggered.
        /// </summary>
        /// <param name="arg">the <see cref="AnnotationUnselectedEventArgs"/> instance containing the event data.</param>
        AnnotationUnselectedEventArgs RaiseAnnotationUnselectedEvent(AnnotationUnselectedEventArgs arg);

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseToolbarItemSelectedEvent"/> event is triggered.
        /// </summary>
        /// <param name="arg">the <see cref="ToolbarItemSelectedEventArgs"/> instance containing the event data.</param>
        /// <returns> Returns True if the event needs to be cancelled.</returns>
        bool RaiseToolbarItemSelectedEvent(ToolbarItemSelectedEventArgs arg);

        /// <summary>
        /// Method to show the tooltip.
        /// </summary>
        /// <param name="message">The tooltip content.</param>
        /// <param name="rect">The tooltip target.</param>
        /// <param name="tooltipPosition">Position of the tooltip with respect to the View.</param>
        void ShowTooltip(string message, Microsoft.Maui.Graphics.Rect rect, Syncfusion.Maui.Core.TooltipPosition tooltipPosition);

        /// <summary>
        /// Method to hide the tooltip if it's being displayed.
        /// </summary>
        void HideTooltip();

        /// <summary>
        /// Method to update the layout of the editor.
        /// </summary>
        void InvalidateMeasure();

        /// <summary>
        /// Method to update the source image for the editor.
        /// </summary>
        /// <param name="source">The new image source.</param>
        void UpdateImageSource(Microsoft.Maui.Controls.ImageSource source);

        /// <summary>
        /// Invoked when the <see cref="SfImageEditor.RaiseSavePickerOpening"/> event is triggered.
        /// </summary>
        /// <returns>Returns a value indicating whether the event has been cancelled.</returns>
        bool RaiseSavePickerOpening();

        /// <summary>
        /// Method to update Keyboard Focus
        /// </summary>
        void SetKeyboardFocus(bool value);

        /// <summary>
        /// Method to set focus
        /// </summary>
        /// <returns>Returns a value indicating whether the editor is focused.</returns>
        System.Threading.Tasks.Task<bool> SetFocus();

        /// <summary>
        /// Updates the zoom level.
        /// </summary>
        /// <param name="value">The zoom level value.</param>
        void UpdateZoomLevel(double value);
    }
}
