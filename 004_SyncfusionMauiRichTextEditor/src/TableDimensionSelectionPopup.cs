using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics.Platform;
using System.Linq;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Core;
using Microsoft.Maui;
#if MAUI_ON_MACOS
using Microsoft.Maui.Graphics;
#else
using Syncfusion.Maui.Graphics;
#endif

namespace Syncfusion.Maui.RichTextEditor
{
    internal class TableDimensionSelectionPopup : SfPopup
    {
        private TableSelectionGrid? tableGrid;
        private Label? dimensionLabel;
        private const int MaxRows = 3;
        private const int MaxColumns = 10;
        private readonly List<TableSelectionCell> cells = new List<TableSelectionCell>();
        private int selectedRows = 1;
        private int selectedColumns = 1;
        private TableDimensionInputPopup? _tableDimensionInputPopup;
        private WeakReference<SfRichTextEditor>? _editorRef;
        internal event EventHandler<TableSelectionEventArgs>? TableSelected;
        #region Constructor
        internal TableDimensionSelectionPopup(WeakReference<SfRichTextEditor> editorRef)
        {
            _editorRef = editorRef;
            ConfigurePopupProperties();
            CreateTemplate();
        }

        private void ConfigurePopupProperties()
        {
            this.WidthRequest = 210 ;
            this.HeightRequest = 188 ;
            this.AutoSizeMode = PopupAutoSizeMode.Measure;
            this.ShowHeader = false;
            this.ShowFooter = false;
            this.ShowOverlayAlways = false;
            this.PopupStyle = new PopupStyle { HasShadow = true };
            if (_editorRef != null && _editorRef.TryGetTarget(out var editor))
            {
                this.SetBinding(SfPopup.EnableLiquidGlassEffectProperty, new Binding(nameof(SfRichTextEditor.EnableLiquidGlassEffect), source: editor));
            }
            if (!EnableLiquidGlassEffect)
            {
                this.PopupStyle.CornerRadius = 4 ;
            }
        }
        #endregion
        #region Template
        private void CreateTemplate()
        {
            var content = new StackLayout
            {
                Spacing = 14 ,
                Margin = new Thickness { Left = 2, Right = 2, Top = 2, Bottom = 2 },
            };

            // Dimension indicator (e.g., "2 × 3").
            dimensionLabel = new LabelAdv
            {
                Text = $"1 × 1 {SfRichTextEditorResources.GetLocalizedString("TableDimensions")}",
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness() { Top = 14,Left = 0, Right = 0, Bottom = 0 }
            };
            content.Add(dimensionLabel);

            // Create table selection grid.
            tableGrid = new TableSelectionGrid()
            {
                HorizontalOptions = LayoutOptions.Center
            };

            for (int i = 0; i < MaxRows; i++)
            {
                tableGrid.RowDefinitions.Add(new RowDefinition() { Height = 18 });
            }

            for (int i = 0; i < MaxColumns; i++)
            {
                tableGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 18 });
            }

            for (int row = 0; row < MaxRows; row++)
            {
                for (int col = 0; col < MaxColumns; col++)
                {
                    var cell = new TableSelectionCell
                    {
                        WidthRequest = 16 ,
                        HeightRequest = 16 ,
                        Margin = new Thickness() { Left = 0, Right = 0, Top = 0, Bottom = 0 },
                        IsHighlighted = false
                    };
                    if (_editorRef != null && _editorRef.TryGetTarget(out var editor))
                    {
                        // Bind highlight colors.
                        cell.SetBinding(TableSelectionCell.HighlightedCellColorProperty, new Binding(nameof(SfRichTextEditor.TableCellSelectionColor), source: editor));
                        cell.SetBinding(TableSelectionCell.NormalCellColorProperty, new Binding(nameof(SfRichTextEditor.TableCellColor), source: editor));
                    }
                    // Set binding context with row and column indices.
                    cell.BindingContext = new Tuple<int, int>(row + 1, col + 1);

                    // Add tap gesture.
                    var tapGesture = new TapGestureRecognizer();
                    tapGesture.Tapped -= CellSelection_Tapped;
                    tapGesture.Tapped += CellSelection_Tapped;
                    cell.GestureRecognizers.Add(tapGesture);

                    Grid.SetRow(cell, row);
                    Grid.SetColumn(cell, col);
                    tableGrid.Add(cell);
                    cells.Add(cell);
                }
            }
            TableSelectionCell? firstCell = cells.FirstOrDefault(c => Grid.GetRow(c) == 0 && Grid.GetColumn(c) == 0);
            if (firstCell != null)
            {
                firstCell.IsHighlighted = true;
            }
            tableGrid.SetCells(cells);
            tableGrid.SetDimensionLabel(dimensionLabel);
            content.Children.Add(tableGrid);

            // Add horizontal divider.
            var horizontalDivider = new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness { Left = 14, Right = 14 },
            };
            content.Children.Add(horizontalDivider);

            // Create "Insert Table" button.
            var insertIcon = CreateLabel(text: "\uE7AF", fontSize: 18, fontfamily: "MauiMaterialAssets");
            var insertText = CreateLabel(text: SfRichTextEditorResources.GetLocalizedString("InsertTable"), fontSize: 14);
            if (_editorRef != null && _editorRef.TryGetTarget(out var editor1) && editor1.ToolbarSettings != null)
            {
                dimensionLabel.SetDynamicResource(Label.TextColorProperty, $"{StaticResourceKey.SfRichTextToolbarTableContextTextColor}");
                horizontalDivider.SetBinding(BoxView.ColorProperty, new Binding(nameof(RichTextEditorToolbarSettings.SeparatorColor), source: editor1.ToolbarSettings));
                insertIcon.SetDynamicResource(Label.TextColorProperty, $"{StaticResourceKey.SfRichTextToolbarTableContextIconColor}");
                insertText.SetDynamicResource(Label.TextColorProperty, $"{StaticResourceKey.SfRichTextToolbarTableContextTextColor}");
            }
            insertText.Margin = new Thickness { Top = 12, Right = 0, Bottom = 12, Left = 0 };

            var innerLayout = new HorizontalStackLayout
            {
                Children = { insertIcon, insertText },
                Spacing = 10,
                HorizontalOptions = LayoutOptions.Center
            };

            var button = new TouchManager
            {
                Children = { innerLayout },
                Margin = new Thickness { Left = 14, Right = 14 },
            };

            button.Clicked -= ShowManualDimensionInput;
            button.Clicked += ShowManualDimensionInput;
            content.Children.Add(button);

            this.ContentTemplate = new DataTemplate(() => content);
        }
        #endregion
        #region Helper methods
        private Label CreateLabel(string text, double fontSize, string? fontfamily = null)
        {
            var label = new LabelAdv
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = text,
                FontSize = fontSize,
                Background = Colors.Transparent
            };

            label.SetDynamicResource(Label.TextColorProperty, $"{StaticResourceKey.SfRichTextToolbarTableCellHighlightColor}");

            if (!String.IsNullOrEmpty(fontfamily))
            {
                label.FontFamily = fontfamily;
            }

            return label;
        }
        private void CellSelection_Tapped(object? sender, TappedEventArgs e)
        {
            if (sender is TableSelectionCell cell)
            {
                var dimensions = cell.BindingContext as Tuple<int, int>;
                if (dimensions != null)
                {
                    selectedRows = dimensions.Item1;
                    selectedColumns = dimensions.Item2;

                    // Close popup and raise event.
                    this.IsOpen = false;
                    TableSelected?.Invoke(this, new TableSelectionEventArgs(selectedRows,selectedColumns));
                    if (tableGrid != null)
                    {
                        tableGrid.ClearAllHighlights();
                    }
                }
            }
        }
        private void ShowManualDimensionInput(object? sender, EventArgs e)
        {
            if (_tableDimensionInputPopup == null)
            {
                _tableDimensionInputPopup = new TableDimensionInputPopup(_editorRef);
                _tableDimensionInputPopup.TableSelected -= TableDimensionInputPopup_TableSelected;
                _tableDimensionInputPopup.TableSelected += TableDimensionInputPopup_TableSelected;
            }
            this.IsOpen = false;
            _tableDimensionInputPopup.IsOpen = true;
        }
        private void TableDimensionInputPopup_TableSelected(object? sender, TableSelectionEventArgs e)
        {
            TableSelected?.Invoke(sender, e);
        }
        #endregion
    }
}
