using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
#if ANDROID
using Syncfusion.Maui.PdfViewer.Platform;
#endif
#if IOS || MACCATALYST
using Syncfusion.Maui.PdfViewer.Platform;
#endif
using Syncfusion.Maui.Toolbar;
using Color = Microsoft.Maui.Graphics.Color;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class FontFamilyListView : Toolbar
    {
        private CalvaRo pdfViewer;

        private View? iconView;
        private ToolbarItem? pdfViewerToolbarItem;

        internal event EventHandler<string>? FontFamilySelected;

        internal string? SelectedFontFamily { get; set; } = "Helvetica";

        public FontFamilyListView(CalvaRo e)
        {
            pdfViewer = e;
            this.Name = "FontFamilyDropDown";
            this.Items = new ToolbarItemCollection(this);
            ScrollableToolbar = new SfToolbar();
            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.Orientation = ToolbarOrientation.Vertical;
            }

            var pageSizes = new Dictionary<string, string>
            {
                { "FontFamilyHelvetica", "Helvetica" },
                { "FontFamilyCourier", "Courier" },
                { "FontFamilyTimes New Roman", "Times New Roman" },
                { "FontFamilySymbol", "Symbol" }
            };
            this.SelectedFontFamily = "Helvetica";
            this.AddItems(pageSizes);

            if (ScrollableToolbar != null)
            {
                ScrollableToolbar.AutomationId = this.Name;
                ScrollableToolbar.Background = pdfViewer.PageSizeListViewBackgroundColor;
                ScrollableToolbar.Tapped += new EventHandler<ToolbarTappedEventArgs>(Toolbar_Tapped);
                ScrollableToolbar.ItemTouchInteraction += new EventHandler<ToolbarItemTouchInteractionEventArgs>(OnItemTouch);
            }

            this.UpdateSelectedItem();
        }

        internal void UpdateSelectedItem()
        {
            if (this.pdfViewer == null || ScrollableToolbar?.Items == null)
            {
                return;
            }

            string? selectedFont = this.SelectedFontFamily ?? "Helvetica";
            var validItems = ScrollableToolbar.Items.OfType<SfToolbarItem>();
            foreach (SfToolbarItem item in validItems)
            {
                if (item.View != null)
                {
                    bool isSelected = item.Name.Replace("FontFamily", "") == selectedFont;
                    if (isSelected)
                    {
                        iconView = item.View;
                    }
                    if (this.pdfViewer.EnableLiquidGlassEffect)
                    {
                        if (isSelected)
                        {
                            ApplySelectionColor(item.View);
                        }
                        else
                        {
                            ApplyUnselectionStyle(item.View);
                        }
                    }
                    else
                    {
                        item.View.Background = isSelected ? pdfViewer.PageSizeListViewPressedColor : Colors.Transparent;
                    }
                }
            }
        }

        private void ApplySelectionColor(View view)
        {
            if (this.pdfViewer?.EnableLiquidGlassEffect == true)
            {
                SetIconTextColor(view, LiquidGlassConstants.DropDownSelectionTextColor);
            }
            else
            {
                view.Background = pdfViewer?.PageSizeListViewPressedColor;
            }
        }

        private void ApplyUnselectionStyle(View view)
        {
            if (pdfViewer != null && pdfViewer.StickyNoteIconListViewTextColor != null)
            {
                SetIconTextColor(view, pdfViewer.StickyNoteIconListViewTextColor);
            }
            view.Background = Colors.Transparent;
        }

        private void SetIconTextColor(View view, Color color)
        {
            // Try to handle Border-wrapped views
            if (view is Border border)
            {
                if (border.Content is Label labelInBorder)
                {
                    labelInBorder.TextColor = color;
                    return;
                }
            }
            // Try to handle direct ToolbarButtonIcon
            if (view is ToolbarButtonIcon toolbarIcon)
            {
                if (toolbarIcon.IconLabel != null)
                {
                    toolbarIcon.IconLabel.TextColor = color;
                }
                if (toolbarIcon.IconNameLabel != null)
                {
                    toolbarIcon.IconNameLabel.TextColor = color;
                }
            }
        }

#nullable disable
        internal void AddItems(Dictionary<string, string> items)
        {
            foreach (KeyValuePair<string, string> item in items)
            {
                var borderView = new Border()
                {
                    Padding = new Thickness(0),
                    HeightRequest = 40,
                    Stroke = Colors.Transparent,
                };

                var label = new Label()
                {
                    Text = item.Value,
                    FontAutoScalingEnabled = false,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HeightRequest = 40,
                    WidthRequest = 180,
                    FontSize = 16,
                    FontFamily = "MauiMaterialAssets",
                    Margin = new Thickness(15, 0, 0, 0),
                    TextColor = pdfViewer?.PageSizeListViewTextColor ?? Colors.Black
                };
                borderView.Content = label;
                string? itemAutomationId = $"{Name}{item.Key}";
                borderView.AutomationId = itemAutomationId;
                SemanticProperties.SetDescription(borderView, itemAutomationId);

                ScrollableToolbar?.Items?.Add(new SfToolbarItem { View = borderView, Alignment = ToolbarItemAlignment.Start, Name = item.Key });
                this.pdfViewerToolbarItem = new ToolbarItem(borderView, item.Key);

                if (ShouldMarkAsSelected(item.Value))
                {
                    iconView = borderView;
                    borderView.Background = GetPressedColor() ?? Colors.Gray;
                }

                Items?.AddExistingItem(this.pdfViewerToolbarItem);
            }
        }
#nullable restore
        private bool ShouldMarkAsSelected(string value)
        {
            return string.Equals(value, SelectedFontFamily, StringComparison.OrdinalIgnoreCase);
        }

        private void Toolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            if (e?.NewToolbarItem == null || pdfViewer == null)
            {
                return;
            }

            string? selectedText;
            switch (e?.NewToolbarItem?.Name)
            {
                case "FontFamilyHelvetica":
                    selectedText = "Helvetica";
                    break;
                case "FontFamilyCourier":
                    selectedText = "Courier";
                    break;
                case "FontFamilyTimes New Roman":
                    selectedText = "Times New Roman";
                    break;
                case "FontFamilySymbol":
                    selectedText = "Symbol";
                    break;
                default:
                    selectedText = "Helvetica";
                    break;
            }
            this.SelectedFontFamily = selectedText;
            this.FontFamilySelected?.Invoke(this, this.SelectedFontFamily);
        }

        private void OnItemTouch(object? sender, ToolbarItemTouchInteractionEventArgs e)
        {
            if (this.iconView != null && this.iconView.Equals(e?.ToolbarItem?.View) && this.iconView.IsEnabled)
            {
                this.iconView.Background = Color.FromRgba(73, 69, 79, 20);
            }
            else if (this.iconView != null && this.iconView is Border previousBorder)
            {
                previousBorder.Background = Colors.Transparent;
                previousBorder.StrokeShape = new RoundRectangle { CornerRadius = 0 };
            }

            this.iconView = e?.ToolbarItem?.View;

            if (this.iconView != null && e?.PointerActions == ToolbarItemPointerActions.Pressed && this.pdfViewer != null && this.iconView.IsEnabled)
            {
                if (this.iconView is Border borderView)
                {
                    borderView.Background = GetPressedColor();
                    borderView.StrokeShape = GetRoundRectangle();
                }
            }
            else if (this.iconView != null && (e?.PointerActions == ToolbarItemPointerActions.Entered || e?.PointerActions == ToolbarItemPointerActions.Moved) && this.pdfViewer != null && this.iconView.IsEnabled)
            {
                if (this.iconView is Border borderViewEnter)
                {
                    borderViewEnter.Background = GetHoverColor();
                    borderViewEnter.StrokeShape = GetRoundRectangle();
                }
            }
            else if (this.iconView != null && e?.PointerActions == ToolbarItemPointerActions.Exited)
            {
                if (this.iconView is Border borderViewExit)
                {
                    borderViewExit.Background = Colors.Transparent;
                    borderViewExit.StrokeShape = new RoundRectangle { CornerRadius = 0 };
                }
            }
        }
#nullable enable

        private RoundRectangle GetRoundRectangle()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return new RoundRectangle { CornerRadius = 12 };
            }
            return new RoundRectangle { CornerRadius = 0 };
        }

        private Microsoft.Maui.Controls.Brush? GetPressedColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownPressedColor;
            }
            return new SolidColorBrush(pdfViewer?.PageSizeListViewPressedColor);
        }

        private Color GetHoverColor()
        {
            if (pdfViewer != null && pdfViewer.EnableLiquidGlassEffect)
            {
                return LiquidGlassConstants.DropDownHoverColor;
            }
            return pdfViewer?.PageSizeListViewHoverColor ?? Colors.Transparent;
        }

        internal override sealed void ChangeVisibility(bool isVisible)
        {
        }
    }
}
