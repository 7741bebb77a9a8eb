using RensaTix.ViewModel;

namespace RensaTix;

public partial class RensaTixObjetMainPage
{
    /// <summary>
    /// The vertical offset of the list item at index: the rendered heights of the bubbles above
    /// it added up (bubbles not rendered yet count 0).
    /// </summary>
    double CalculateScrollOffsetForIndex(int index)
    {
        double offset = 0;
        if (BindingContext is RensaTixChatViewModel viewModel)
        {
            for (int i = 0; i < index && i < viewModel.TalkDataItemViewList.Count; i++)
            {
                offset += viewModel.TalkDataItemViewList[i].RenderSize.Height;
            }
        }
        return offset;
    }
}
