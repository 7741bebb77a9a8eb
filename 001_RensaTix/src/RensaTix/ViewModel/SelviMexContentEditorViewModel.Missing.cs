namespace RensaTix.ViewModel
{
    /// <summary>
    /// Members of the story editor's view model that its pieces use and none of them declares.
    /// </summary>
    public partial class SelviMexContentEditorViewModel
    {
        CancellationTokenSource _source;

        /// <summary>Stops a running upload and lets the open PDF stream go.</summary>
        public void Dispose()
        {
            _source?.Cancel();
            _source?.Dispose();
            _source = null;
        }
    }
}
