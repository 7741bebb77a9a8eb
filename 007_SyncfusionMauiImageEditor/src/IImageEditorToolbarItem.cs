namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Interface for the toolbar item.
    /// </summary>    
    public interface IImageEditorToolbarItem
    {
        /// <summary>
        /// Gets a bool value indicating whether the toolbar item is visible.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Gets a bool value indicating whether the toolbar item is enabled.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Gets the name of the toolbar item for toolbar customization.
        /// </summary>
        string Name { get; }
    }
}
