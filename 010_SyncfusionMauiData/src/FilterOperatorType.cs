namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// Defines the Operator types on runtime filtering.
    /// </summary>
    public enum FilterOperatorType
    {
        /// <summary>
        /// Checks whether the key equals with the value.
        /// </summary>
		Equals,

        /// <summary>
        /// Checks whether the key starts with the value.
        /// </summary>
        StartsWith,

        /// <summary>
        /// Checks whether the key contains with the value.
        /// </summary>
        Contains
    }
}
