namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Specifies the enumeration for the toolbar actions.
    /// </summary>
    internal enum ToolbarAction
    {
        /// <summary>
        /// Specifies the flip action.
        /// </summary>
        Flip,

        /// <summary>
        /// Specifies the rotate action. 
        /// </summary>
        Rotate,

        /// <summary>
        /// Specifies the shape action.
        /// </summary>
        Shape,

        /// <summary>
        /// Specifies the effect action.
        /// </summary>
        Effect,

        /// <summary>
        /// Specifies the crop action.
        /// </summary>
        Crop,

        /// <summary>
        /// Specifies the text action.
        /// </summary>
        Text,

        /// <summary>
        /// Specifies the custom view action.
        /// </summary>
        CustomView,

        /// <summary>
        /// Specifies the serialize action.
        /// </summary>
        Serialize,
    }
}
