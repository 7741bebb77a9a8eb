namespace DravaRen.Data
{
    /// <summary>
    /// The "DataKind" of a chat message DataItem (stored as the member name).
    /// </summary>
    public enum DravaRenDataItemDataKindType
    {
        Text,
    }
}
