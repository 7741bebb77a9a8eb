namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Defines the alignment of toolbar items in group.
    /// </summary>
    public enum ToolbarGroupItemAlignment
    {
        /// <summary>
        /// Arranges the toolbar items in start alignment.
        /// </summary>
        Start,
        /// <summary>
        /// Arranges the toolbar items in center alignment.
        /// </summary>
        Center,
        /// <summary>
        /// Arranges the toolbar items in end alignment.
        /// </summary>
        End
    }
    /// <summary>
    /// Defines the orientation of toolbar to be shown.
    /// </summary>
    public enum ToolbarOrientation
    {
        /// <summary>
        /// Renders the toolbar items horizontally.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Renders the toolbar items vertically.
        /// </summary>
        Vertical
    }
    /// <summary>
    /// Defines the position of toolbar to be rendered.
    /// </summary>
    public enum ToolbarPosition
    {
        /// <summary>
        /// Renders the toolbar items In left side of the view.
        /// </summary>
        Start,

        /// <summary>
        /// Renders the toolbar items In right side of the view.
        /// </summary>
        End
    }


}
