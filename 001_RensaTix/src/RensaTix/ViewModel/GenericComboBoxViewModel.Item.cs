namespace RensaTix.ViewModel
{
    /// <summary>
    /// A combo box entry made from a stored row: its text, row and object codes, the row itself,
    /// and whether it is shown and picked.
    /// </summary>
    public partial class GenericComboBoxViewModel
    {
        public string? Value { get; set; }
        public bool Display { get; set; }
        public bool Selected { get; set; }
        public string? ObroLixCode { get; set; }
        public string? RowKey { get; set; }
        public object? Data { get; set; }
    }
}
