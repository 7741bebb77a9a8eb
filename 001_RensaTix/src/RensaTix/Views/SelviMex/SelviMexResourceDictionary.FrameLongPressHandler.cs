/*
 * Responds to a completed long press by showing a Shell action sheet offering one
 * copy-to-clipboard choice.
 */
namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    async void Frame_LongPressed(object? sender, CommunityToolkit.Maui.Core.LongPressCompletedEventArgs? e)
    {
        await Shell.Current.DisplayActionSheet("Option", "", null, "Copy to clipboard");
    }
}
