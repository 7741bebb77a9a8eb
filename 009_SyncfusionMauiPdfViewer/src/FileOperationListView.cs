using System;
using Syncfusion.Maui.Core;
#if ANDROID
using Syncfusion.Maui.PdfViewer.Platform;
#endif
#if IOS || MACCATALYST
using Syncfusion.Maui.PdfViewer.Platform;
#endif
using Syncfusion.Maui.Toolbar;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Platform;
using Font = Microsoft.Maui.Font;
using FontWeight = Microsoft.Maui.FontWeight;
using Color = Microsoft.Maui.Graphics.Color;
using System.Drawing;
using Syncfusion.Compression;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the file operation list view.
    /// </summary>
    internal sealed class FileOperationListView : ContentView
    {
        private Border? border;
        private HorizontalStackLayout? openLayout;
        private HorizontalStackLayout? saveLayout;
        private HorizontalStackLayout? printLayout;
        private Grid? grid;

        /// <summary>
        /// An event raised when [item tapped].
        /// </summary>
        public event EventHandler<ItemTappedEventArgs>? ItemTapped;

        private CalvaRo? pdfViewer;

        private static readonly BindableProperty FileOperationListViewBackgroundColorProperty =
            BindableProperty.Create("FileOperationListViewBackgroundColor", typeof(Color), typeof(ViewModeOptions),
                Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        private static readonly BindableProperty FileOperationListViewTextColorProperty =
            BindableProperty.Create("FileOperationListViewTextColor", typeof(Color), typeof(ViewModeOptions),
                Color.FromArgb("#49454F"), BindingMode.OneWay);
    }
}
