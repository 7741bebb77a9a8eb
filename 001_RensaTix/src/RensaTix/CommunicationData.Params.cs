namespace RensaTix
{
    /// <summary>
    /// A command parameter's object and its position in a list (menus pass the item they were
    /// opened on, chips the object they belong to).
    /// </summary>
    public partial class CommandParamData
    {
        public object? Param { get; set; }
        public object? ParamObject { get; set; }
        public int ParamIndex { get; set; }
    }
}
