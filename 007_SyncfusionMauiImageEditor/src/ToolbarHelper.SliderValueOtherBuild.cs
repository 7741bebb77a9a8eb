using System.Linq;
using Syncfusion.Maui.Sliders;

namespace Syncfusion.Maui.ImageEditor
{
    internal static partial class ToolbarHelper
    {
        internal static void SetSliderValue(float value, SfSlider slider)
        {
            var toolbars = SfImageEditor.Instance.Toolbar.Toolbars;

            // Find selected toolbar
            var selectedToolbar = toolbars.ToList().Find(item => item.IsSelected != false);

            if (selectedToolbar == null)
            {
                return;
            }

            if (selectedToolbar.Items == null)
            {
                return;
            }

            if (selectedToolbar.Items.Any(i => (i.View ?? null) is SliderToolBarItem))
            {
                foreach (var i in selectedToolbar.Items)
                {
                    if ((i.View ?? null) is SliderToolBarItem item)
                    {
                        // Windows-only behavior
#if WINDOWS
                        item.UnSelectHandler();
#endif

                        if (item.Slider == slider)
                        {
                            item.UpdateSliderValue(value);
                        }
                    }
                }
            }

            // Windows-only behavior
#if WINDOWS
            if (selectedToolbar.Items.Any(i => (i.View ?? null) is SliderToolBarItem))
            {
                var data = (selectedToolbar.Items.ToList().Find(
                    i => (i.View ?? null) is SliderToolBarItem &&
                         ((i.View ?? null) as SliderToolBarItem).Slider == slider)?.View ?? null) as SliderToolBarItem;

                if (data != null)
                {
                    data.IsSelected = true;
                }
            }
#endif
        }
    }
}
