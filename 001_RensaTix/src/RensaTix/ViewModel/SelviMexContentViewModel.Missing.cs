using RensaTix.Views.SelviMex;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// State of the story page's view model that its pieces use and none of them declares.
    /// </summary>
    public partial class SelviMexContentViewModel
    {
        /// <summary>The book text last handed to the editor ("EditBook"), null before the first.</summary>
        TextFileTransfer? _textFileTransfer;

        /// <summary>The Guid of the timeline block to show after the book is rebuilt (none: null).</summary>
        string? _chapterguidTimeLinePos;

        /// <summary>
        /// Selects the block with the Guid on the page and scrolls it to the centre; no Guid or a
        /// block not on the page leaves the page as it is.
        /// </summary>
        async Task EnterCurrentMDXTimeLinePos(string? guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            var found = SelviMexContentItems.FirstOrDefault(item => item.Guid == guid);
            if (found != null)
            {
                await SelectSelviMexItem(found);
                _collectionView?.ScrollTo(found, position: ScrollToPosition.Center, animate: true);
            }
        }
    }
}
