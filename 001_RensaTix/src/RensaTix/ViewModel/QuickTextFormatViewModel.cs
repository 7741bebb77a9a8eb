/*
 * Holds text formatting settings for binding. The ObservableProperty attributes generate public
 * properties (TextAlignment, FontAttributes, TextColor, FontFamily, FontSize) that raise change
 * notifications, starting as black text with an empty font family at size 14.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Runtime.CompilerServices;

namespace RensaTix.ViewModel {
    public partial class QuickTextFormatViewModel : ObservableObject {
        [ObservableProperty]
        private TextAlignment _textAlignment;

        [ObservableProperty]
        private Microsoft.Maui.Controls.FontAttributes _fontAttributes;

        [ObservableProperty]
        private Microsoft.Maui.Graphics.Color  _textColor = Colors.Black;

        [ObservableProperty]
        private string _fontFamily = string.Empty;

        [ObservableProperty]
        private int _fontSize = 14;

    }
}
