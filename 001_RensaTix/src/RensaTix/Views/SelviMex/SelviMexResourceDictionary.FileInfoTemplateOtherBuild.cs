/*
 * Builds a data template that shows a file entry as a vertical stack of its icon, then its name,
 * then its size, each bound to the app's FileInfo model.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using System.IO;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Syncfusion.Maui.Buttons;
using RensaTix.Models;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Expander;
using static RensaTix.Resources.Converters.Converters;
using Syncfusion.Maui.DataSource.Extensions;
using RensaTix.Services;
using FFImageLoading;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Dispatching;
using FileInfo = RensaTix.Models.FileInfo;


namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    private static DataTemplate CreateFileInfoTemplate()
    {
        // The factory runs for each generated item, so every item gets its own grid and controls.
        return new DataTemplate(() =>
        {
            // There are three auto-height rows, one per control, and each row is as tall as its
            // content.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var fileIcon = new Image();
            // The static lambda is a typed binding, so the item's BindingContext is expected to be
            // a FileInfo.
            fileIcon.SetBinding(Image.SourceProperty, static (FileInfo file) => file.FileIcon);
            // Add takes the column and then the row, so the icon sits in column 0, row 0, and the
            // labels fill rows 1 and 2.
            grid.Add(fileIcon, 0, 0);

            var fileName = new Label();
            fileName.SetBinding(Label.TextProperty, static (FileInfo file) => file.FileName);
            grid.Add(fileName, 0, 1);

            var fileSize = new Label();
            fileSize.SetBinding(Label.TextProperty, static (FileInfo file) => file.FileSize);
            grid.Add(fileSize, 0, 2);

            return grid;
        });
    }
}
