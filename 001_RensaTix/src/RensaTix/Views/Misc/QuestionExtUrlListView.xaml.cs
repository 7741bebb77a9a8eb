#if ANDROID
#define MOBILE
#endif
#if IOS
#define MOBILE
#endif
#if MACCATALYST
#define DESKTOP
#endif

using RensaTix;
using RensaTix.ViewModel;
using Syncfusion.Maui.ListView;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
using System.Drawing;


using System.Collections.ObjectModel;
using System.Web;

using Syncfusion.Maui.PullToRefresh;
using Syncfusion.Maui.ListView;

using RensaTix.Views.Misc;

using Syncfusion.Maui.Popup;

using Syncfusion.Maui.Toolkit.PullToRefresh;
using CommunityToolkit.Maui.Storage;
#if MOBILE
using Microsoft.Maui.Devices.Sensors;

#endif

using CommunityToolkit.Mvvm.Input;
using Syncfusion.Maui.Core;
using RensaTix.Views.Misc;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Toolkit.TextInputLayout;
using Syncfusion.Maui.Inputs;
using FFImageLoading.Maui;
using Syncfusion.Maui.TabView;
using System.Net.Mail;
using System.Windows;
using Syncfusion.Maui.ProgressBar;
using RensaTix.Services;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
using DravaRen.Helpers;
using MetadataExtractor.Formats.FileSystem;
using Grid = Microsoft.Maui.Controls.Grid;
using Point = Microsoft.Maui.Graphics.Point;

namespace RensaTix.Views.Misc;

public partial class QuestionExtUrlListView : ContentView
{

    public static ObservableCollection<ExtUrlInfoSource> listItemSource = new ObservableCollection<ExtUrlInfoSource>();
    
    public QuestionExtUrlListView()
	{
		InitializeComponent();

        this.BindingContext = this;


    }

    public void resetItemsSource()
    {
        list.ItemsSource = listItemSource;
    }


}
