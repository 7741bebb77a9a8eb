using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Popup;
using System;
#if MAUI_ON_MACOS
using Microsoft.Maui.Graphics;
#else
using Syncfusion.Maui.Graphics;
#endif
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics.Platform;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Inputs;
using Microsoft.Maui;
using System.Reflection.Metadata.Ecma335;


namespace Syncfusion.Maui.RichTextEditor
{
    internal class TableContextSubmenu : SfPopup
    {
        private WeakReference<TableOperationsContextMenu>? _contextMenuRef;

        internal WeakReference<SfRichTextEditor>? _editorRef;

        private bool _IsRowMenu;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableContextSubmenu"/> class.
        /// </summary>
        /// <param name="_tableContext">The table context menu.</param>
        /// <param name="_isRow">Indicates whether the menu is for row operations.</param>
        internal TableContextSubmenu(TableOperationsContextMenu _tableContext, bool _isRow = false)
        {
            _contextMenuRef = _tableContext != null ? new WeakReference<TableOperationsContextMenu>(_tableContext) : null;
            _editorRef = _tableContext?._editorRef;
            _IsRowMenu = _isRow;
            ConfigurePopupProperties();
            CreateTemplate();
        }

        private void CreateTemplate()
        {
            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness { Top = 8, Bottom = 8 },
            };

            if (_IsRowMenu)
            {
                var insertAbove = CreateSubmenuItem("\uE7C2", SfRichTextEditorResources.GetLocalizedString("InsertRowAbove"), "InsertRowAbove");
                var insertBelow = CreateSubmenuItem("\uE7C3", SfRichTextEditorResources.GetLocalizedString("InsertRowBelow"), "InsertRowBelow");
                var deleteRow = CreateSubmenuItem("\uE7BE", SfRichTextEditorResources.GetLocalizedString("DeleteRow"), "DeleteRow");
                content.Children.Add(insertAbove);
                content.Children.Add(insertBelow);
                content.Children.Add(deleteRow);
            }
            else
            {
                var insertLeft = CreateSubmenuItem("\uE7C0", SfRichTextEditorResources.GetLocalizedString("InsertColumnLeft"), "InsertColumnLeft");
                var insertRight = CreateSubmenuItem("\uE7C1", SfRichTextEditorResources.GetLocalizedString("InsertColumnRight"), "InsertColumnRight");
                var deleteColumn = CreateSubmenuItem("\uE7BF", SfRichTextEditorResources.GetLocalizedString("DeleteColumn"), "DeleteColumn");
                content.Children.Add(insertLeft);
                content.Children.Add(insertRight);
                content.Children.Add(deleteColumn);
            }
            this.ContentTemplate = new DataTemplate(() => content);
        }

        private void ConfigurePopupProperties()
        {
            this.HeightRequest = 136;
            this.AutoSizeMode = PopupAutoSizeMode.Height;
            this.ShowHeader = false;
            this.ShowFooter = false;
            this.ShowCloseButton = false;
            this.PopupStyle = new PopupStyle { HasShadow = true };
            this.ShowOverlayAlways = false;

            if (_editorRef != null && _editorRef.TryGetTarget(out var editor))
            {
                this.PopupStyle.SetBinding(PopupStyle.PopupBackgroundProperty, new Binding(nameof(RichTextEditorToolbarSettings.BackgroundColor), source: editor.ToolbarSettings));
                this.SetBinding(SfPopup.EnableLiquidGlassEffectProperty, new Binding(nameof(SfRichTextEditor.EnableLiquidGlassEffect), source: editor));
            }

            if (!EnableLiquidGlassEffect)
            {
                this.PopupStyle.CornerRadius = 4;
            }
        }

        private TouchManager CreateSubmenuItem(string icon, string text, string name)
        {
            var innerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Padding = new Thickness { Left = 20, Top = 2, Right = 20, Bottom = 8 },
                Children =
                {
                    new LabelAdv
                    {
                        Text = icon,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontFamily = "MauiMaterialAssets",
                        HorizontalOptions = LayoutOptions.Center,
                        FontSize = 18
                    }
                }
            };

            var label = innerLayout.Children[0] as LabelAdv;
            Label? textLabel = null;

            if (!string.IsNullOrEmpty(text))
            {
                textLabel = new LabelAdv
                {
                    Text = text,
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness { Top = 8 }
                };
                label!.Padding = new Thickness { Top = 8 };
                innerLayout.Children.Add(textLabel);
            }
            else
            {
                innerLayout.WidthRequest = 40;
                innerLayout.HorizontalOptions = LayoutOptions.Start;
                innerLayout.Padding = new Thickness { Left = 20, Right = 20 };
            }

            if (_editorRef != null && _editorRef.TryGetTarget(out var editor))
            {
                label!.SetBinding(Label.TextColorProperty, new Binding(nameof(RichTextEditorToolbarSettings.TextColor), source: editor.ToolbarSettings));
                if (!string.IsNullOrEmpty(text) && textLabel != null)
                    textLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(RichTextEditorToolbarSettings.TextColor), source: editor.ToolbarSettings));
            }

            var item = new TouchManager
            {
                Name = name,
                HeightRequest = 40,
                Children = { innerLayout }
            };
            item.Clicked -= HandleContextSubmenuItemClicked;
            item.Clicked += HandleContextSubmenuItemClicked;

            return item;
        }

        private void HandleContextSubmenuItemClicked(object? sender, EventArgs e)
        {
            if (sender is TouchManager touchManager && _contextMenuRef != null && _contextMenuRef.TryGetTarget(out var contextMenu))
            {
                switch (touchManager.Name)
                {
                    case "BackButton":
                        contextMenu.BackButtonPressed();
                        break;
                    case "InsertRowBelow":
                        contextMenu.InsertRowBelowClicked();
                        break;
                    case "InsertRowAbove":
                        contextMenu.InsertRowAboveClicked();
                        break;
                    case "DeleteRow":
                        contextMenu.DeleteRowClicked();
                        break;
                    case "InsertColumnLeft":
                        contextMenu.InsertColumnLeftClicked();
                        break;
                    case "InsertColumnRight":
                        contextMenu.InsertColumnRightClicked();
                        break;
                    case "DeleteColumn":
                        contextMenu.DeleteColumnClicked();
                        break;
                }
            }
        }
    }
}
