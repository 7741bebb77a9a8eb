namespace DravaRen.Constants
{
    /// <summary>
    /// The kind of party named in a chat event's "ToObjetKind" / "FromObjetKind" (sent as the member name).
    /// </summary>
    public enum CommObjectType
    {
        CObjet,
        RensaTix,
    }
}
