#region using

using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;

#endregion

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// An internal interface that defines the methods for toolbar layout actions.
    /// </summary>
    internal interface IToolbarLayoutActions
    {
        /// <summary>
        /// Enables/Disables the reset option.
        /// </summary>
        /// <param name="isEnabled">Indicates whether the reset option is enabled.</param>
        void EnableReset(bool isEnabled);

        /// <summary>
        /// Enables/Disables the undo/redo options.
        /// </summary>
        /// <param name="isEnabled">Indicates whether the undo/redo option has to be enabled.</param>
        /// <param name="viewType">The view that has to toggle the state.</param>
        void EnableUndoRedo(bool isEnabled, string viewType);

        /// <summary>
        /// Method to reset the editor state.
        /// </summary>
        void Reset();

        /// <summary>
        /// Method to perform save edit actions.
        /// </summary>
        /// <param name="action">The <see cref="ToolbarAction"/> or the editor.</param>
        void SaveEditActions(ToolbarAction? action);

        /// <summary>
        /// Method to perform cancel edit actions.
        /// </summary>
        /// <param name="action">The <see cref="ToolbarAction"/> or the editor.</param>
        void CancelEditActions(ToolbarAction? action);

        /// <summary>
        /// Method to get the toolbar size.
        /// </summary>
        /// <returns>The toolbar size.</returns>
        double GetToolbarSize();

        /// <summary>
        /// Method to update selected shape based on toolitem selected.
        /// </summary>
        /// <param name="selectedAnnotation">The selected annotation view.</param>
        /// <param name="settings">The <see cref="ImageEditorAnnotationSettings"/> after selection change.</param>
        void UpdateSelectedAnnotation(IAnnotationView selectedAnnotation, ImageEditorAnnotationSettings settings);

        /// <summary>
        /// Method to add dependent interfaces for call back.
        /// </summary>
        /// <param name="toolbarActions">The <see cref="IToolbarActions"/> for toolbar actions.</param>
        /// <param name="headerToolbarActions">The <see cref="IHeaderToolbarActions"/> for the properties in editor header.</param>
        void SetDependentInterfaces(IToolbarActions toolbarActions, IHeaderToolbarActions headerToolbarActions);

        /// <summary>
        /// Method to get current image editor toolbar
        /// </summary>
        /// <returns>The iamge editor toolbar which need to update the settings</returns>
        ImageEditorToolbar GetImageEditorToolbar();

        /// <summary>
        /// Method to check whether the specified toolbar item is available in image editor toolbar item list or not.
        /// </summary>
        /// <param name="toolbarItem"> The tool bar item.</param>
        /// <returns> The return value of the method that states whether the specified toolbar item is available or not.</returns>
        bool ContainsToolbarItem(string toolbarItem);

        /// <summary>
        /// Method to enable disable the zoom options.
        /// </summary>
        void EnableDisableHeaderZoomIcons();

        /// <summary>
        /// Method to update the keyboard focus
        /// </summary>
        void SetKeyboardFocus(bool value);

        /// <summary>
        /// Method to handle enter key press.
        /// </summary>
        /// <returns>Returns whether the enter action is applied.</returns>
        bool HandleEnter();

        /// <summary>
        /// Method to reset focus
        /// </summary>
        void ResetFocus();

        /// <summary>
        /// Method to Set Keyboard selected Item
        /// </summary>
        /// <returns>Represents the currently selected item in the toolbar.</returns>
        bool SetKeyboardSelectedItem(bool isForward);

        /// <summary>
        /// Updates the toolbar settings
        /// </summary>
        /// <param name="name">The toolbarItem name</param>
        void UpdateToolbarSettingsChange(string name = null);
    }
}
