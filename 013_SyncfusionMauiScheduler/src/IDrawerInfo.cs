/*
 * Holds one parameterless member that toggles the resource drawer view.
 */
namespace Syncfusion.Maui.Scheduler
{
    internal interface IDrawerInfo
    {
        void ToggleResourceDrawerView();
    }
}
