/*
 * Pairs a smart-scheduler flag with three calls that add the AI assist view layout or act on its
 * SfButton.
 */
using Syncfusion.Maui.Buttons;

namespace Syncfusion.Maui.Scheduler
{
    internal interface IAiAssistViewLayout
    {
        public bool IsSmartScheduler { get; }

        public void AddAIAssistViewLayout();

        public void GetAIAssistViewButton(SfButton aiButton);

        public void TriggerClickedEvent(SfButton aiButton);
    }
}
