namespace RensaTix.ViewModel
{
    /// <summary>
    /// A text file handed to another view through the messenger: its file name and its text.
    /// </summary>
    public class TextFileTransfer
    {
        public string FileName { get; set; }
        public string TextStreamData { get; set; }
    }
}
