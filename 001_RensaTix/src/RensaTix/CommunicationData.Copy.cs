namespace RensaTix
{
    public partial class CommandParamData
    {
        /// <summary>The object the command was given on (the story page's item row).</summary>
        public object? CopyParam { get; set; }
    }
}
