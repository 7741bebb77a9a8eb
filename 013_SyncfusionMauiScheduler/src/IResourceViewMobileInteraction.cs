/*
 * Two callbacks, one for a navigation header tap and one for a resource selection index change.
 */
namespace Syncfusion.Maui.Scheduler
{
    internal interface IResourceViewMobileInteraction
    {
        void OnNavigationHeaderTappedCallBack();

        void OnResourceSelectionChangedCallBack(int selectedResourceIndex);
    }
}
