namespace Syncfusion.Maui.ImageEditor
{
    #region Internal Enums

    /// <summary>
    /// Specifies the actions applied to the annotation cache process.
    /// </summary>
    internal enum AnnotationCacheAction
    {
        /// <summary>
        /// Specifies the add action.
        /// </summary>
        Add,

        /// <summary>
        /// Specifies the remove action.
        /// </summary>
        Remove,

        /// <summary>
        /// Specifies the property change action.
        /// </summary>
        PropertyChange
    }

    #endregion

}
