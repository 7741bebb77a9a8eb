/*
 * A popup class that shows four grid panels (editor, prompt, photo picker, add-on gallery) and
 * turns button taps into commands on a shared social-feed view model. Each action handler puts a
 * ButtonType of 1 or 2 from the button's ClassId and a numeric CommandType into the view model's
 * CommandParam, runs the view model's Command with it, clears CommandType and then closes the
 * popup with CloseView. ViewHeight and ViewWidth are bindable so that layout is redone only while
 * the popup is open. ApplyExifRotation turns a decoded bitmap according to the orientation tag in
 * its file's EXIF data.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Microsoft.Maui.Controls;
using SkiaSharp;
using System.ComponentModel;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : Popup<bool>
{
    public bool EditFlag { get; set; }

    /// <summary>
    /// Taken from the BindingContext after InitializeComponent and used by every handler below.
    /// </summary>
    readonly PELTAVIASocialFeedDataItemViewModel viewModel;
    readonly Microsoft.Maui.Controls.Grid _editor;
    readonly Microsoft.Maui.Controls.Grid _picker;
    readonly Microsoft.Maui.Controls.Grid _prompt;
    readonly Microsoft.Maui.Controls.Grid _gallery;

    static readonly BindableProperty ViewHeightProperty =
        BindableProperty.Create(nameof(ViewHeight), typeof(double),
            typeof(SelviMexObjetSocialContentEditorPopup),
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                // A resize is only done while IsOpen is true, so size bindings that change while
                // the popup is closed do nothing here.
                if (bindable is SelviMexObjetSocialContentEditorPopup popup && popup.IsOpen)
                    popup.SizeChanged(null, EventArgs.Empty);
            });
    public double ViewHeight
    {
        set => SetValue(ViewHeightProperty, value);
        get => (double)GetValue(ViewHeightProperty);
    }

    static readonly BindableProperty ViewWidthProperty =
        BindableProperty.Create(nameof(ViewWidth), typeof(double),
            typeof(SelviMexObjetSocialContentEditorPopup),
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if (bindable is SelviMexObjetSocialContentEditorPopup popup && popup.IsOpen)
                    popup.SizeChanged(null, EventArgs.Empty);
            });
    public double ViewWidth
    {
        set => SetValue(ViewWidthProperty, value);
        get => (double)GetValue(ViewWidthProperty);
    }


    public SelviMexObjetSocialContentEditorPopup()
    {

        InitializeComponent();
        // This cast needs the BindingContext present after InitializeComponent to be this view
        // model type; any other type throws here.
        viewModel = (PELTAVIASocialFeedDataItemViewModel)BindingContext;
        viewModel.PropertyChanged += OnViewModelPropertyChanged;
        // EditFlag is copied into the view model once, at construction; nothing shown here copies
        // later changes across.
        viewModel.EditFlag = EditFlag;
        _editor = this.Editor;
        _prompt = this.PromptView;
        _picker = this.PhotoPickerView;
        _gallery = this.AddonGalleryView;
         // すでに登録済みのハンドラを一旦解除
        viewModel.Command = null;
        viewModel.CommandParam = null;
        viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        // 解除処理
        CleanupView();
    }

    void CloseView()
    {
        // DependencyService.Get returns null when no implementation is registered, which is why
        // the call is guarded.
        var toastService = DependencyService.Get<LocalService.IAXIToastService>();
        if (toastService != null)
        {
            toastService.HideToast();
        }
        
        // Hides every panel and then clears IsOpen, so the next open starts with no panel showing.
        _editor.IsVisible = false;
        _prompt.IsVisible = false;
        _picker.IsVisible = false;
        _gallery.IsVisible = false;
        IsOpen = false;

    }

    //添付データ案内
    void Button_Clicked(System.Object sender, System.EventArgs e)
    {
        PELTAVIADebugLogger.Log("SelviMexObjetSocialContentEditorPopup::Button_Clicked")
        .Info("添付データ案内 button_clicked");
        if (sender is Button button)
        {
            // AddData gives ButtonType 1 and ChangeData gives 2; any other ClassId keeps whatever
            // ButtonType the shared CommandParam already holds.
            if (button.ClassId == "AddData")
            {
                viewModel.CommandParam.ButtonType = 1;

            }
            if (button.ClassId == "ChangeData")
            {
                viewModel.CommandParam.ButtonType = 2;
            }

        }

        // Code 2 goes with this button; the other handlers use 10, 20, 100 and 40 in the same way.
        viewModel.CommandParam.CommandType = 2;
        viewModel.Command?.Execute(viewModel.CommandParam);
        PELTAVIADebugLogger.Log("CardInfo_Clicked")
                .Info("タップ終了");
        // CommandParam is one object shared by all handlers, so CommandType is cleared after
        // Execute and no later reader sees this code left over.
        viewModel.CommandParam.CommandType = null;
        CloseView();


    }

    void Shooting_Clicked(System.Object sender, System.EventArgs e)
    {
        if (sender is Button button)
        {
            if (button.ClassId == "AddData")
            {
                viewModel.CommandParam.ButtonType = 1;

            }
            if (button.ClassId == "ChangeData")
            {
                viewModel.CommandParam.ButtonType = 2;
            }
        }


        // Same sequence as Button_Clicked, with CommandType 10.
        viewModel.CommandParam.CommandType = 10;
        viewModel.Command?.Execute(viewModel.CommandParam);
        viewModel.CommandParam.CommandType = null;
        CloseView();
    }

    void Pic_Clicked(System.Object sender, System.EventArgs e)
    {
        PELTAVIADebugLogger.Log("SelviMexObjetSocialContentEditorPopup::Pic_Clicked")
            .Info("ライブラリ button_clicked");
        if (sender is Button button)
        {
            PELTAVIADebugLogger.Log("SelviMexObjetSocialContentEditorPopup::Pic_Clicked")
                .Info("app data button_clicked");
            if (button.ClassId == "AddData")
            {
                viewModel.CommandParam.ButtonType = 1;
                PELTAVIADebugLogger.Log("SelviMexObjetSocialContentEditorPopup::Pic_Clicked")
                    .Info("add button_clicked");


            }
            if (button.ClassId == "ChangeData")
            {
                viewModel.CommandParam.ButtonType = 2;
                PELTAVIADebugLogger.Log("SelviMexObjetSocialContentEditorPopup::Pic_Clicked")
                    .Info("change button_clicked");
            }
        }


        // Same sequence, with CommandType 20.
        viewModel.CommandParam.CommandType = 20;
        viewModel.Command?.Execute(viewModel.CommandParam);
        PELTAVIADebugLogger.Log("SelviMexObjetSocialContentEditorPopup::Purchase_Clicked_1")
                .Info("ライブラリから End!");
        viewModel.CommandParam.CommandType = null;
        CloseView();
    }

    void Addon_Clicked(System.Object sender, System.EventArgs e)
    {

        if (sender is Button button)
        {
            if (button.ClassId == "AddData")
            {
                viewModel.CommandParam.ButtonType = 1;

            }
            if (button.ClassId == "ChangeData")
            {
                viewModel.CommandParam.ButtonType = 2;
            }
        }


        // Same sequence, with CommandType 100.
        viewModel.CommandParam.CommandType = 100;
        viewModel.Command?.Execute(viewModel.CommandParam);
        viewModel.CommandParam.CommandType = null;
        CloseView();
    }

    async void Cancel_Clicked(System.Object sender, System.EventArgs e)
    {
        PELTAVIADebugLogger.Log("Create_Clicked::").Info();
        if (sender is Button button)
        {
            PELTAVIADebugLogger.Log("SelviMexObjetSocialContentEditorPopup::DataEditor_Clicked_1")
                .Info($"sender classId: {button.ClassId}");
            // For new content the cover, title and description are cleared, and their finished
            // flags are reset as well.
            if (button.ClassId == "AddData")
            {
                viewModel.DescriptionText = null;
                viewModel.Coverimage = null;
                viewModel.TitleText = null;

                viewModel.FinCoverDataFlag = false;
                viewModel.FinTitleTextDataFlag = false;
            }
            if (button.ClassId == "ChangeData")
            {
                // For an edit, each field goes back to the value held in its matching Over
                // property.
                viewModel.DescriptionText = viewModel.DescriptionTextOver;
                viewModel.Coverimage = viewModel.CoverimageOver;
                viewModel.TitleText = viewModel.TitleTextOver;


            }
            // CloseView also runs again below; it only sets visibility and IsOpen to false, so
            // running it twice leaves the same state.
            CloseView();
        }

        // CommandType 40 is still sent when the sender is not a Button; in that case no field is
        // cleared or restored.
        viewModel.CommandParam.CommandType = 40;
        viewModel.Command?.Execute(viewModel.CommandParam);

        CloseView();
        viewModel.CommandParam.CommandType = null;

    }

    SKBitmap ApplyExifRotation(string imagePath, SKBitmap source)
    {
        try
        {
            // EXIFデータを読む
            var directories = ImageMetadataReader.ReadMetadata(imagePath);

            // Only the first IFD0 directory that has an orientation tag is used; the method
            // returns from inside the loop.
            foreach (var directory in directories)
            {
                // TIFF系のExifで向きタグを探す
                if (directory is ExifIfd0Directory exifIfd0Directory && exifIfd0Directory.ContainsTag(ExifDirectoryBase.TagOrientation))
                {
                    int orientation = exifIfd0Directory.GetInt32(ExifDirectoryBase.TagOrientation);

                    // Tags 1, 3, 6 and 8 are handled, so a tag of 6 gives source.Rotate(90). Any
                    // other value, such as a mirrored orientation, returns source itself without a
                    // change.
                    return orientation switch
                    {
                        1 => source, // 回転なし
                        3 => source.Rotate(180), // 180度
                        6 => source.Rotate(90), // 右に90度
                        8 => source.Rotate(270), // 左に90度
                        _ => source, // そのまま
                    };
                }
            }
        }
        catch (Exception ex)
        {
            // An unreadable file or bad metadata is only logged, and the method falls through to
            // return the unrotated source.
            PELTAVIADebugLogger.Log("SelviMexObjetSocialContentEditorPopup::ApplyExifRotation")
                .Info($"EXIF処理失敗: {ex.Message}");
        }

        // Reached when no IFD0 directory has the tag or when reading failed.
        return source;
    }
}
