using RensaTix.Models;
using RensaTix.Services;
using DravaRen.Controls;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Touch handler shared by every message bubble in the dictionary; it acts only when the
    /// bubble's binding context is an PELTAVIATalkViewItemViewModel, otherwise the touch is ignored.
    /// </summary>
    void OnFrameTouched(object sender, TouchActionEventArgs e)
    {
        var frameData = ((BindableObject)sender).BindingContext as PELTAVIATalkViewItemViewModel;
        if (frameData != null)
        {
            switch (e.Type)
            {
                case TouchActionType.Entered:
                    break;
                case TouchActionType.Pressed:
                    // Pressed moves 5 from the bottom margin to the top, shifting the bubble down
                    // while keeping its total height; Released swaps it back.
                    frameData.CurrentMargin = new Thickness(15, 10, 15, 5);
                    break;
                case TouchActionType.Moved:
                    break;
                case TouchActionType.Released:
                case TouchActionType.Cancelled:
                case TouchActionType.Exited:
                    frameData.CurrentMargin = new Thickness(15, 5, 15, 10);
                    break;
            }
        }
    }
}
