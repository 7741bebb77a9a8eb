namespace RensaTix.ViewModel
{
    /// <summary>
    /// A command's parameter carrying the object the user picked.
    /// </summary>
    public class ObroLixSelectedCommandParamData
    {
        public object? ObjetData { get; set; }
    }
}
