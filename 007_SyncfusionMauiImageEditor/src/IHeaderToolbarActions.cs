namespace Syncfusion.Maui.ImageEditor
{
    #region using

    #endregion

    /// <summary>
    /// Defines the methods to be implemented by the header toolbar actions class.
    /// </summary>
    internal interface IHeaderToolbarActions
    {
        /// <summary>
        /// Shows/Hides the tick view in the editor header view.
        /// </summary>
        /// <param name="isVisible">Indicates whether the tick view is visible.</param>
        void ShowTickView(bool isVisible);

        /// <summary>
        /// Enables/Disables the reset view is editor header.
        /// </summary>
        /// <param name="isEnabled">Indicates whether the reset view is enabled.</param>
        void EnableReset(bool isEnabled);

        /// <summary>
        /// Enables/Disables the undo/redo views in editor header.
        /// </summary>
        /// <param name="isEnabled">Indicates whether the undo/redo view has to be enabled.</param>
        /// <param name="viewType">The view that has to toggle the state.</param>
        void EnableUndoRedo(bool isEnabled, string viewType);

        /// <summary>
        /// Method to enable and disable the zoom icons.
        /// </summary>
        void EnableDisableZoomIcons();
    }
}
