/*
 * Builds the page against the shared reader view model, registers itself with that model, and
 * subscribes to image property changes and text selection changes.
 */
using RensaTix.Controls;
using RensaTix.Utils;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Core;

namespace RensaTix.Views.SelviMex.Viewer;

public partial class ImageViewPage : ContentPage, IDisposable
{
    public ImageViewPage()
    {
        InitializeComponent();
        BindingContext = BaseViewModel.ReaderViewModel;
        // When ReaderViewModel is null, no page is registered and the binding context stays null.
        BaseViewModel.ReaderViewModel?.SetCurrentPage(this);
        this.PageImage.PropertyChanged += PageImageOnPropertyChanged;

        // Any exception from attaching the selection handler is discarded, so construction still
        // completes.
        try
        {
            this.MyPageText.SelectionChanged += MyPageTextOnSelectionChanged;            
        }
        catch (Exception)
        {
            
        }
    }
}
