/*
 * Gives the page a parameterless constructor that builds its XAML-defined content and does nothing
 * else.
 */
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Syncfusion.Maui.Toolkit.BottomSheet; // BottomSheet
using RensaTix.Controls; // AllTrueMultiConverter 등
using RensaTix.ViewModel; // ViewModel
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Data;
using Syncfusion.Maui.ListView;

namespace RensaTix.Views.Common;

public partial class WebViewViewerManager : ContentPage, IQueryAttributable
{
    #region 속성들
    #endregion

    #region 초기화들
    public WebViewViewerManager()
    {
        // InitializeComponent loads the page's XAML and creates its named elements, so any code
        // that touches those elements must run after this call.
        InitializeComponent();
    }
    #endregion

    #region ViewModel 에서 사용하는 
    #endregion

    #region command action / func
    #endregion
    #region event function
    #endregion

    #region private function
    #endregion

}
