using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Handlers;
using System.Collections.Generic;
#if __ANDROID__ || __IOS__ || __MACCATALYST__
using Microsoft.Maui.Platform;
#endif
using Syncfusion.Maui.Core;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;
using Syncfusion.Maui.SignaturePad;
#if __IOS__
using UIKit;
#endif
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
#if __MACCATALYST__
using UIKit;
#endif
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class CustomStampDialog : SemiTransparentBackgroundView, IThemeElement
    {
        #region Fields
        CalvaRo? pdfViewer;

        Ellipse? selectedColorButtonHighlight;

        Ellipse? preButton;

        string name;

        Style? buttonIconStyle;

        CustomBorder? border;

        Grid? grid;

        Grid? createStampGrid;

        Label? createStampLabel;

        MaterialIconButton? closeButton;

        Border? stackLayoutBorder;

        StackLayout? stackLayout;

        Border? labelBorder;

        Label? label;

        SfTextInputLayout? inputLayout;

        CustomizedEntry? customEntry;

        Grid? stampColorGrid;

        HorizontalStackLayout? createButtonGrid;

        MaterialTextButton? createButton;

        MaterialIconButton? cancelButton;
        #endregion
        #region Events

        internal event EventHandler<CustomStampEventArgs>? CustomStampCreated;
        #endregion

        #region Properties

        internal bool IsAddedInView { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomStampDialog"/> class.
        /// </summary>
        /// <param name="e">The <see cref="CalvaRo"/> instance.</param>
        internal CustomStampDialog(CalvaRo e)
        {
            name = "CustomStampDialog";
            ApplyDynamicStyles();
            pdfViewer = e;
            InitializeComponent();
            Content = border;
            PropertyChanged += StampDialogPropertyChanged;
        }
        #endregion

        #region Methods

        internal void InitializeComponent()
        {
            buttonIconStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent },
                    new Setter { Property = VisualElement.OpacityProperty, Value = 0.6 },
                    new Setter { Property = Button.PaddingProperty, Value = new Microsoft.Maui.Thickness(4) },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0 },
                },
                Triggers  =
                {
                    new Trigger(typeof(Button))
                    {
                        Property = Button.IsPressedProperty,
                        Value = true,
                        Setters =
                        {
                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb("#14000000") },
                        },
                    }
                }
            };

            border = new CustomBorder()
            {
                Stroke = Color.FromArgb("#33000000"),
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle() { CornerRadius = 20 },
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 462,
                WidthRequest = 376,
            };
            border.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;

            grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            createStampGrid = new Grid { Margin = new Microsoft.Maui.Thickness(20, 20, 20, 15) };
            createStampGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            createStampGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            createStampLabel = new Label() { Text = CalvaRoResources.GetLocalizedString("CreateStamps"), HeightRequest = 32, FontAutoScalingEnabled = false, HorizontalOptions = LayoutOptions.Start, FontSize = 24, WidthRequest = 294, LineBreakMode = LineBreakMode.TailTruncation };
            closeButton = new MaterialIconButton()
            {
                Text = "\uE70B",
                FontAutoScalingEnabled = false,
                FontFamily = "MauiMaterialAssets",
                Padding = new Microsoft.Maui.Thickness(4),
                Style = buttonIconStyle,
                HorizontalOptions = LayoutOptions.End,
            };

            string automationIdCloseButton = CreateAutomationId("CloseButtonIcon");
            closeButton.AutomationId = automationIdCloseButton;
            closeButton.Clicked += OnCloseClicked;

            Grid.SetColumn(createStampLabel, 0);
            Grid.SetColumn(closeButton, 1);

            createStampGrid.Children.Add(createStampLabel);
            createStampGrid.Children.Add(closeButton);

            stackLayoutBorder = new Border()
            {
                WidthRequest = 328,
                HeightRequest = 134,
                Stroke = CustomStampStackLayoutBorderColor,
                StrokeShape = new RoundRectangle() { CornerRadius = 8 },
                StrokeThickness = 1,
            };

            stackLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            labelBorder = new Border()
            {
                Stroke = Color.FromArgb("#A007A3"),
                BackgroundColor = Color.FromArgb("#FADFFB"),
                HeightRequest = 50,
                WidthRequest = 80,
                StrokeShape = new RoundRectangle() { CornerRadius = 4 },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                StrokeThickness = 1
            };

            label = new Label()
            {
                Text = "Error",
                CharacterSpacing = 0.1,
                FontSize = 28,
                FontAutoScalingEnabled = false,
                TextColor = Color.FromArgb("#A007A3"),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
            };
            labelBorder.Content = label;
            stackLayout.Children.Add(labelBorder);
            stackLayoutBorder.Content = stackLayout;

            // Custom SfTextInputLayout for entry view
            inputLayout = new SfTextInputLayout()
            {
                ContainerBackground = Colors.Transparent,
                Margin = new Microsoft.Maui.Thickness(0, 16, 0, 0),
                HeightRequest = 40,
                WidthRequest = 328,
                ShowHint = false,
                InputViewPadding = new Thickness(0, 0, 0, 0),
                ReserveSpaceForAssistiveLabels = false,
            };
            VisualStateGroup firstVisualGroup = new VisualStateGroup()
            {
                Name = "CommonStates",
                States =
                {
                    new VisualState
                    {
                        Name = "Normal",
                        Setters = { new Setter { Property = Border.StrokeProperty, Value = CustomStampInputLayoutBorderNormalStateColor } }
                    },
                    new VisualState
                    {
                        Name = "Focused",
                        Setters = { new Setter { Property = Border.StrokeProperty, Value = CustomStampInputLayoutBorderFocusedStateColor } }
                    },
                }
            };

            VisualStateManager.SetVisualStateGroups(inputLayout, new VisualStateGroupList()
            {
                firstVisualGroup
            });

            customEntry = new CustomizedEntry()
            {
                Background = Colors.Transparent,
                TextColor = CustomStampDialogTextColor,
                Placeholder = CalvaRoResources.GetLocalizedString("Enter"),
                FontAutoScalingEnabled = false,
                VerticalTextAlignment = TextAlignment.Center,
                ClearButtonVisibility = ClearButtonVisibility.Never,
                MaxLength = 24,
            };

            string automationId = CreateAutomationId("Entry");
            customEntry.AutomationId = automationId;
            customEntry.TextChanged += OnEntryTextChanged;
            customEntry.Focused += CustomEntry_Focused;
            inputLayout.Content = customEntry;

            stampColorGrid = new Grid() { Margin = new Microsoft.Maui.Thickness(16, 12, 15, 0) };
            for (int i = 0; i < 2; i++)
            {
                stampColorGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            for (int i = 0; i < 7; i++)
            {
                stampColorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            //To render color button in colors grid
            int rowIndex = 0, colIndex = 0;
            string[] colorCodes = new string[] { "#C10000", "#089405", "#A29C06", "#A007A3", "#07549A", "#2E01B0", "#986504", "#15686A", "#3D3D3D", "#6C0B6E", "#800404", "#546B08", "#613E09", "#33076C" };
            foreach (string colorCode in colorCodes)
            {
                Ellipse shape = new Ellipse
                {
                    Fill = Color.FromArgb(colorCode),
                    Margin = new Microsoft.Maui.Thickness(4),
                    HeightRequest = 40,
                    WidthRequest = 40,
                };

                string colorAutomationId = CreateAutomationId("Color" + colorCode);
                shape.AutomationId = colorAutomationId;

                var gestureRecognizer = new TapGestureRecognizer();
                shape.GestureRecognizers.Add(gestureRecognizer);
                gestureRecognizer.Tapped += ColorHighlightButton_Clicked;

                Grid.SetRow(shape, rowIndex);
                Grid.SetColumn(shape, colIndex);
                stampColorGrid.Children.Add(shape);
                //Update column index
                colIndex++;
                //Update row and column index if current column gets fill
                if (colIndex == 7)
                {
                    colIndex = 0;
                    rowIndex++;
                }
            }

            createButtonGrid = new HorizontalStackLayout { Margin = new Microsoft.Maui.Thickness(24, 20, 24, 0), HorizontalOptions = LayoutOptions.End, Spacing = 16 };
            createButton = new MaterialTextButton()
            {
                Text = CalvaRoResources.GetLocalizedString("Apply"),
                FontAutoScalingEnabled = false,
                Opacity = 4,
                Style = buttonIconStyle,
                IsEnabled = true,
                LineBreakMode=LineBreakMode.TailTruncation,
            };

            string automationIdButton = CreateAutomationId("ApplyButton");
            createButton.AutomationId = automationIdButton;
            createButton.Clicked += OnApplyClicked;

            createButtonGrid.Children.Add(createButton);

            grid.Add(createStampGrid, 0, 0);
            grid.Add(stackLayoutBorder, 0, 1);
            grid.Add(inputLayout, 0, 2);
            grid.Add(stampColorGrid, 0, 3);
            grid.Add(createButtonGrid, 0, 4);

            ApplyDialogStyle();
            border.Content = grid;
        }

        #region Private Methods

        internal void ApplyDialogStyle()
        {
            if(border != null)
            {
                border.BackgroundColor = CustomStampDialogBackgroundColor;
                border.StrokeShape = new RoundRectangle() { CornerRadius = 20 };
            }
            if(grid != null)
            {
                grid.BackgroundColor = CustomStampDialogBackgroundColor;
            }
            if(createStampGrid != null)
            {
                createStampGrid.BackgroundColor = CustomStampDialogCreateStampGridBackgroundColor;
            }
            if(createStampLabel != null)
            {
                createStampLabel.TextColor = CustomStampDialogCreateStampLabelTextColor;
            }
            if(createButton != null)
            {
                createButton.TextColor = CustomStampApplyButtonTextColor;
                createButton.NormalTextColor= CustomStampApplyButtonTextColor;
                createButton.NormalBackgroundColor= CustomStampDialogApplyButtonNormalBackgroundColor;
                createButton.NormalBorderColor = CustomStampDialogApplyButtonNormalBorderColor;
                createButton.HoverBackgroundColor = CustomStampDialogApplyButtonHoverBackgroundColor;
                createButton.HoverBorderColor = CustomStampDialogApplyButtonHoverBorderColor;
                createButton.HoverTextColor = CustomStampDialogApplyButtonHoverTextColor;
                createButton.PressedTextColor = CustomStampDialogApplyButtonPressedTextColor;
                createButton.PressedBackgroundColor = CustomStampDialogApplyButtonPressedBackgroundColor;
                createButton.PressedBorderColor = CustomStampDialogApplyButtonPressedBorderColor;
                createButton.DisabledBackgroundColor = CustomStampDialogApplyButtonDisabledBackgroundColor;
                createButton.DisabledBorderColor = CustomStampDialogApplyButtonDisabledBorderColor;
                createButton.DisabledTextColor = CustomStampDialogApplyButtonDisabledTextColor;
                createButton.NormalFontSize = 14;
                createButton.HorizontalOptions = LayoutOptions.End;
                createButton.VerticalOptions = LayoutOptions.End;
                createButton.CornerRadius = 20;
                createButton.WidthRequest = 84;
                createButton.IsEnableRippleEffect = false;

            }
            if (closeButton != null)
            {
                closeButton.NormalTextColor = CustomStampDialogCloseButtonTextColor;
                closeButton.NormalBackgroundColor = CustomStampDialogCloseButtonNormalBackgroundColor;
                closeButton.NormalBorderColor = CustomStampDialogCloseButtonNormalBorderColor;
                closeButton.HoverTextColor = CustomStampDialogCloseButtonHoverTextColor;
                closeButton.HoverBackgroundColor = CustomStampDialogCloseButtonHoverBackgroundColor;
                closeButton.HoverBorderColor= CustomStampDialogCloseButtonHoverBorderColor;
                closeButton.PressedBackgroundColor = CustomStampDialogCloseButtonPressedBackgroundColor;
                closeButton.PressedBorderColor = CustomStampDialogCloseButtonPressedBorderColor;
                closeButton.PressedTextColor = CustomStampDialogCloseButtonPressedTextColor;
                closeButton.DisabledBackgroundColor = CustomStampDialogCloseButtonDisabledBackgroundColor;
                closeButton.DisabledTextColor= CustomStampDialogCloseButtonDisabledTextColor;
                closeButton.DisabledBorderColor= CustomStampDialogCloseButtonDisabledBorderColor;
                closeButton.NormalFontSize = 24;
                closeButton.IsVisible = true;
            }

            if (cancelButton != null)
            {
                cancelButton.IsVisible = false;
            }

            if(customEntry != null)
            {
                customEntry.PlaceholderColor = CustomStampDialogPlaceholderColor;
            }

            if(createButtonGrid != null)
            {
                createButtonGrid.HorizontalOptions = LayoutOptions.End;
            }
        }

        internal void ApplyLiquidGlassStyle()
        {
            if (border != null)
            {
                border.BackgroundColor = Colors.Transparent;
                border.StrokeShape = new RoundRectangle() { CornerRadius = 34 };
            }
            if (grid != null)
            {
                grid.BackgroundColor = Colors.Transparent;
            }
            if (createStampGrid != null)
            {
                createStampGrid.BackgroundColor = Colors.Transparent;
            }
            if (createStampLabel != null)
            {
                createStampLabel.TextColor = CustomStampDialogCreateStampLabelTextColor;
            }
            if (createButton != null)
            {
                createButton.TextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                createButton.NormalTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                createButton.HoverTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                createButton.PressedTextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                createButton.NormalBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                createButton.NormalBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                createButton.HoverBackgroundColor = LiquidGlassConstants.PrimaryButtonHoverColor;
                createButton.HoverBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                createButton.PressedBackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                createButton.PressedBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                createButton.DisabledBackgroundColor = LiquidGlassConstants.SecondaryFlatButtonBackgroundColor;
                createButton.DisabledBorderColor = LiquidGlassConstants.ButtonStrokeColor;
                createButton.DisabledTextColor = LiquidGlassConstants.SecondaryFlatButtonTextColor;
                createButton.HorizontalOptions = LayoutOptions.End;
                createButton.VerticalOptions = LayoutOptions.End;
                createButton.WidthRequest = 156;
                createButton.NormalFontSize = LiquidGlassConstants.ButtonFontSize;
                createButton.HeightRequest = 40;
                createButton.IsEnableRippleEffect = true;
                createButton.ButtonRippleBackground = LiquidGlassConstants.PrimaryButtonPressedColor;
            }
            if (closeButton != null)
            {
                closeButton.IsVisible = false;
            }

            AddCancelButton();

            if (createButtonGrid != null)
            {
                if (!createButtonGrid.Children.Contains(cancelButton))
                {
                    createButtonGrid.Children.Insert(0, cancelButton);
                }
                createButtonGrid.HorizontalOptions = LayoutOptions.Center;
            }

            if (cancelButton != null)
            {
                cancelButton.IsVisible = true;
            }
        }

        private void AddCancelButton()
        {
            if (cancelButton == null)
            {
                cancelButton = new MaterialIconButton()
                {
                    Text = CalvaRoResources.GetLocalizedString("Cancel"),
                    FontAutoScalingEnabled = false,
                    FontFamily = "MauiMaterialAssets",
                    NormalFontSize = 16,
                    Opacity = 4,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End,
                    CornerRadius = 20,
                    WidthRequest = 156,
                    HeightRequest = 40,
                    IsEnabled = true,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor,
                    HoverTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor,
                    PressedTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor,
                    NormalTextColor = LiquidGlassConstants.PrimaryFlatButtonTextColor,
                    NormalBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor,
                    BackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor,
                    HoverBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonHoverColor,
                    PressedBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor,
                    DisabledBackgroundColor = LiquidGlassConstants.PrimaryFlatButtonBackgroundColor,
                    IsEnableRippleEffect = true,
                    ButtonRippleBackground = LiquidGlassConstants.PrimaryFlatButtonPressedColor
                };
                cancelButton.Clicked += OnCloseClicked;
            }
        }

        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                ApplyLiquidGlassStyle();
            }
            else
            {
                ApplyDialogStyle();
            }
        }

        internal void SetLiquidGlassEffect(bool e)
        {
            if (border != null)
            {
                border.IsLiquidGlassEffectEnabled = e;
            }
        }

        private async void StampDialogPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible" || e.PropertyName == "Parent")
            {
                if (IsVisible)
                {
                    await Task.Delay(250);
                    customEntry?.Focus();
                }
                else if (e.PropertyName == "IsVisible" && !IsVisible)
                {
                    InitializeDialog();
                }
            }
        }

        internal void InitializeDialog()
        {
            // Remove the selected highlight button for color
            stampColorGrid?.Children.Remove(selectedColorButtonHighlight);
            // Reset label and text
            if (labelBorder != null && label != null && customEntry != null)
            {
                label.Text = "Error";
                label.FontSize = 28;
                label.FontAutoScalingEnabled = false;
                label.HorizontalTextAlignment = TextAlignment.Center;
                label.HorizontalOptions = LayoutOptions.Fill;
                label.VerticalOptions = LayoutOptions.Fill;
                label.VerticalTextAlignment = TextAlignment.Center;
                label.FontAttributes = FontAttributes.Bold;
                label.TextColor = Color.FromArgb("#A007A3");
                label.CharacterSpacing = 0.1;

                labelBorder.Stroke = Color.FromArgb("#A007A3");
                labelBorder.BackgroundColor = Color.FromArgb("#FADFFB");
                labelBorder.WidthRequest = 80;
                labelBorder.HeightRequest = 50;
                labelBorder.StrokeShape = new RoundRectangle() { CornerRadius = 4 };
                labelBorder.HorizontalOptions = LayoutOptions.Fill;
                labelBorder.VerticalOptions = LayoutOptions.Fill;
                labelBorder.StrokeThickness = 1;

                customEntry.Text = string.Empty;
            }

            if (preButton != null)
            {
                this.preButton.HeightRequest = 40;
                this.preButton.WidthRequest = 40;
            }
        }

        private string CreateAutomationId(string name)
        {
            return (this.name + name).Replace(" ", "");
        }

        private void CustomEntry_Focused(object? sender, FocusEventArgs e)
        {
            if (e.IsFocused)
            {
                ShowKeyboard();
            }
            else
            {
                HideKeyboard();
            }
        }

        public void ShowKeyboard()
        {
        }

        public void HideKeyboard()
        {
        }

        private void OnEntryTextChanged(object? sender, TextChangedEventArgs e)
        {
            if (label!= null && labelBorder != null && stackLayout != null)
            {
                if (string.IsNullOrWhiteSpace(e?.NewTextValue))
                {
                    label.Text = "Error";
                }
                else
                {
                    label.Text = e.NewTextValue;
                }

                var width = MeasureTextWidth(label.Text, label.FontSize) + 30;

                labelBorder.WidthRequest = width;
                stackLayout.WidthRequest = width;
            }
        }

        private double MeasureTextWidth(string text, double fontSize)
        {
            if (label != null)
            {
                label.Text = text;
                label.FontSize = fontSize;
                return label.Measure(double.PositiveInfinity, double.PositiveInfinity).Width;
            }
            else
            {
                return 0;
            }
        }

        private void OnCloseClicked(object? sender, EventArgs e)
        {
            pdfViewer!.AnnotationMode = AnnotationMode.None;
            customEntry?.Unfocus();
            pdfViewer?.OnCustomStampModalViewDisappearing(EventArgs.Empty);
            IsVisible = false;
        }

        private void OnApplyClicked(object? sender, EventArgs e)
        {
            customEntry?.Unfocus();
            CustomStampEventArgs args = new CustomStampEventArgs(labelBorder, label);
            CustomStampCreated?.Invoke(this, args);
        }

        private void ColorHighlightButton_Clicked(object? sender, EventArgs e)
        {
            if (preButton != null)
            {
                this.preButton.HeightRequest = 40;
                this.preButton.WidthRequest = 40;
            }

            preButton = sender as Ellipse;

            if (selectedColorButtonHighlight == null)
            {
                selectedColorButtonHighlight = new Ellipse();
                selectedColorButtonHighlight.WidthRequest = 40;
                selectedColorButtonHighlight.HeightRequest = 40;
                selectedColorButtonHighlight.VerticalOptions = LayoutOptions.Center;
                selectedColorButtonHighlight.HorizontalOptions = LayoutOptions.Center;
                selectedColorButtonHighlight.Stroke = CustomStampSelectedColorButtonHighlightColor;
                selectedColorButtonHighlight.StrokeThickness = 2;
            }

            var ColorHighlightButton = sender as Ellipse;
            if (ColorHighlightButton != null && labelBorder != null && label != null)
            {
                ColorHighlightButton.HeightRequest = 32;
                ColorHighlightButton.WidthRequest = 32;
                ColorHighlightButton.HorizontalOptions = LayoutOptions.Center;
                ColorHighlightButton.VerticalOptions = LayoutOptions.Center;

                int column = Grid.GetColumn(ColorHighlightButton);
                int row = Grid.GetRow(ColorHighlightButton);
                Grid.SetColumn(selectedColorButtonHighlight, column);
                Grid.SetRow(selectedColorButtonHighlight, row);

                labelBorder.Stroke = ColorHighlightButton.Fill;

                var fillColor = (ColorHighlightButton?.Fill as SolidColorBrush)?.Color;
                if (fillColor != null)
                {
                    labelBorder.BackgroundColor = GetLightenColor(fillColor, 0.85f);
                    label.TextColor = fillColor;
                }
            }

            // Add the selected color highlight button
            if (selectedColorButtonHighlight.Parent == null && stampColorGrid != null)
            {
                stampColorGrid.Children.Add(selectedColorButtonHighlight);
            }
        }

        internal Color GetLightenColor(Color color, float lightness)
        {
            float colorRed = (float)color.Red;
            float colorGreen = (float)color.Green;
            float colorBlue = (float)color.Blue;

            if (lightness < -1.0f)
            {
                lightness = -1.0f;
            }
            else if (lightness > 1.0f)
            {
                lightness = 1.0f;
            }

            if (lightness < 0)
            {
                lightness = 1 + lightness;
                colorRed = colorRed * lightness;
                colorGreen = colorGreen * lightness;
                colorBlue = colorBlue * lightness;
            }
            else
            {
                colorRed = ((1 - colorRed) * lightness) + colorRed;
                colorGreen = ((1 - colorGreen) * lightness) + colorGreen;
                colorBlue = ((1 - colorBlue) * lightness) + colorBlue;
            }

            return Color.FromRgba(
                (float)colorRed,
                (float)colorGreen,
                (float)colorBlue,
                (float)color.Alpha);
        }

        #endregion
        #endregion

        #region Custom Dialog Color Properties

        internal Color CustomStampDialogBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#EEE8F4"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCreateStampGridBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogCreateStampGridBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCreateStampGridBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCreateStampGridBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#EEE8F4"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogTextColor
        {
            get => (Color)GetValue(CustomStampDialogTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#49454F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogPlaceholderColor
        {
            get => (Color)GetValue(CustomStampDialogPlaceholderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogPlaceholderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogPlaceholderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#49454F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampStackLayoutBorderColor
        {
            get => (Color)GetValue(CustomStampStackLayoutBorderColorProperty);
        }

        static readonly BindableProperty CustomStampStackLayoutBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampStackLayoutBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#CAC4D0"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCreateStampLabelTextColor
        {
            get => (Color)GetValue(CustomStampDialogCreateStampLabelTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCreateStampLabelTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCreateStampLabelTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#1C1B1F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonTextColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#49454F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampApplyButtonTextColor
        {
            get => (Color)GetValue(CustomStampApplyButtonTextColorProperty);
        }

        static readonly BindableProperty CustomStampApplyButtonTextColorProperty =
        BindableProperty.Create("CustomStampDialogApplyButtonTextColor", typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#6750A4"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampSelectedColorButtonHighlightColor
        {
            get => (Color)GetValue(CustomStampSelectedColorButtonHighlightColorProperty);
        }

        static readonly BindableProperty CustomStampSelectedColorButtonHighlightColorProperty =
        BindableProperty.Create(nameof(CustomStampSelectedColorButtonHighlightColor), typeof(Color), typeof(CustomStampDialog), Colors.Black, defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampInputLayoutBorderNormalStateColor
        {
            get => (Color)GetValue(CustomStampInputLayoutBorderNormalStateColorProperty);
        }

        static readonly BindableProperty CustomStampInputLayoutBorderNormalStateColorProperty =
        BindableProperty.Create(nameof(CustomStampInputLayoutBorderNormalStateColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#79747E"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampInputLayoutBorderFocusedStateColor
        {
            get => (Color)GetValue(CustomStampInputLayoutBorderFocusedStateColorProperty);
        }

        static readonly BindableProperty CustomStampInputLayoutBorderFocusedStateColorProperty =
        BindableProperty.Create(nameof(CustomStampInputLayoutBorderFocusedStateColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#6750A4"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonNormalBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonNormalBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonNormalBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonNormalBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#00000000"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonNormalBorderColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonNormalBorderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonNormalBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonNormalBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#00000000"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonHoverBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonHoverBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonHoverBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonHoverBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#1449454F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonHoverTextColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonHoverTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonHoverTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonHoverTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#6750A4"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonHoverBorderColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonHoverBorderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonHoverBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonHoverBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#1449454F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonPressedBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonPressedBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonPressedBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonPressedBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#261C1B1E"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonPressedTextColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonPressedTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonPressedTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonPressedTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#6750A4"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonPressedBorderColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonPressedBorderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonPressedBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonPressedBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#001C1B1E"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonDisabledBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonDisabledBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonDisabledBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonDisabledBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#00000000"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonDisabledTextColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonDisabledTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonDisabledTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonDisabledTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#611C1B1F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogApplyButtonDisabledBorderColor
        {
            get => (Color)GetValue(CustomStampDialogApplyButtonDisabledBorderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogApplyButtonDisabledBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogApplyButtonDisabledBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#00000000"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonNormalBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonNormalBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonNormalBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonNormalBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#00000000"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonNormalBorderColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonNormalBorderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonNormalBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonNormalBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#00000000"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonHoverBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonHoverBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonHoverBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonHoverBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#1449454F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonHoverTextColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonHoverTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonHoverTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonHoverTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#1C1B1F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonHoverBorderColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonHoverBorderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonHoverBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonHoverBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#1449454F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonPressedBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonPressedBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonPressedBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonPressedBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#261C1B1E"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonPressedTextColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonPressedTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonPressedTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonPressedTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#49454F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonPressedBorderColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonPressedBorderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonPressedBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonPressedBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#001C1B1E"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonDisabledBackgroundColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonDisabledBackgroundColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonDisabledBackgroundColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonDisabledBackgroundColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#00000000"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonDisabledTextColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonDisabledTextColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonDisabledTextColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonDisabledTextColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#611C1B1F"), defaultBindingMode: BindingMode.OneWay);

        internal Color CustomStampDialogCloseButtonDisabledBorderColor
        {
            get => (Color)GetValue(CustomStampDialogCloseButtonDisabledBorderColorProperty);
        }

        static readonly BindableProperty CustomStampDialogCloseButtonDisabledBorderColorProperty =
        BindableProperty.Create(nameof(CustomStampDialogCloseButtonDisabledBorderColor), typeof(Color), typeof(CustomStampDialog), Color.FromArgb("#00000000"), defaultBindingMode: BindingMode.OneWay);

        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <inheritdoc/>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            SetDynamicResource(CustomStampDialogBackgroundColorProperty, "CalvaRoCustomStampDialogBackgroundColor");
            SetDynamicResource(CustomStampDialogCreateStampGridBackgroundColorProperty, "CalvaRoCustomStampDialogBackgroundColor");
            SetDynamicResource(CustomStampDialogTextColorProperty, "CalvaRoCustomStampDialogTextColor");
            SetDynamicResource(CustomStampApplyButtonTextColorProperty, "CalvaRoCustomStampDialogApplyButtonTextColor");
            SetDynamicResource(CustomStampDialogCreateStampLabelTextColorProperty, "CalvaRoCustomStampDialogCreateStampLabelTextColor");
            SetDynamicResource(CustomStampDialogCloseButtonTextColorProperty, "CalvaRoCustomStampDialogCloseButtonTextColor");
            SetDynamicResource(CustomStampStackLayoutBorderColorProperty, "CalvaRoCustomStampStackLayoutBorderColor");
            SetDynamicResource(CustomStampSelectedColorButtonHighlightColorProperty, "CalvaRoCustomStampSelectedColorButtonHighlightColor");
            SetDynamicResource(CustomStampInputLayoutBorderNormalStateColorProperty, "CalvaRoCustomStampInputLayoutBorderNormalStateColor");
            SetDynamicResource(CustomStampInputLayoutBorderFocusedStateColorProperty, "CalvaRoCustomStampInputLayoutBorderFocusedStateColor");
            SetDynamicResource(CustomStampDialogPlaceholderColorProperty, "CalvaRoCustomStampDialogPlaceholderColor");
            SetDynamicResource(CustomStampDialogApplyButtonNormalBackgroundColorProperty, "CalvaRoCustomStampDialogApplyButtonNormalBackgroundColor");
            SetDynamicResource(CustomStampDialogApplyButtonNormalBorderColorProperty, "CalvaRoCustomStampDialogApplyButtonNormalBorderColor");
            SetDynamicResource(CustomStampDialogApplyButtonHoverBackgroundColorProperty, "CalvaRoCustomStampDialogApplyButtonHoverBackgroundColor");
            SetDynamicResource(CustomStampDialogApplyButtonHoverTextColorProperty, "CalvaRoCustomStampDialogApplyButtonHoverTextColor");
            SetDynamicResource(CustomStampDialogApplyButtonHoverBorderColorProperty, "CalvaRoCustomStampDialogApplyButtonHoverBorderColor");
            SetDynamicResource(CustomStampDialogApplyButtonPressedBackgroundColorProperty, "CalvaRoCustomStampDialogApplyButtonPressedBackgroundColor");
            SetDynamicResource(CustomStampDialogApplyButtonPressedTextColorProperty, "CalvaRoCustomStampDialogApplyButtonPressedTextColor");
            SetDynamicResource(CustomStampDialogApplyButtonPressedBorderColorProperty, "CalvaRoCustomStampDialogApplyButtonPressedBorderColor");
            SetDynamicResource(CustomStampDialogApplyButtonDisabledBackgroundColorProperty, "CalvaRoCustomStampDialogApplyButtonDisabledBackgroundColor");
            SetDynamicResource(CustomStampDialogApplyButtonDisabledTextColorProperty, "CalvaRoCustomStampDialogApplyButtonDisabledTextColor");
            SetDynamicResource(CustomStampDialogApplyButtonDisabledBorderColorProperty, "CalvaRoCustomStampDialogApplyButtonDisabledBorderColor");
            SetDynamicResource(CustomStampDialogCloseButtonNormalBackgroundColorProperty, "CalvaRoCustomStampDialogCloseButtonNormalBackgroundColor");
            SetDynamicResource(CustomStampDialogCloseButtonNormalBorderColorProperty, "CalvaRoCustomStampDialogCloseButtonNormalBorderColor");
            SetDynamicResource(CustomStampDialogCloseButtonHoverBackgroundColorProperty, "CalvaRoCustomStampDialogCloseButtonHoverBackgroundColor");
            SetDynamicResource(CustomStampDialogCloseButtonHoverTextColorProperty, "CalvaRoCustomStampDialogCloseButtonHoverTextColor");
            SetDynamicResource(CustomStampDialogCloseButtonHoverBorderColorProperty, "CalvaRoCustomStampDialogCloseButtonHoverBorderColor");
            SetDynamicResource(CustomStampDialogCloseButtonPressedBackgroundColorProperty, "CalvaRoCustomStampDialogCloseButtonPressedBackgroundColor");
            SetDynamicResource(CustomStampDialogCloseButtonPressedTextColorProperty, "CalvaRoCustomStampDialogCloseButtonPressedTextColor");
            SetDynamicResource(CustomStampDialogCloseButtonPressedBorderColorProperty, "CalvaRoCustomStampDialogCloseButtonPressedBorderColor");
            SetDynamicResource(CustomStampDialogCloseButtonDisabledBackgroundColorProperty, "CalvaRoCustomStampDialogCloseButtonDisabledBackgroundColor");
            SetDynamicResource(CustomStampDialogCloseButtonDisabledTextColorProperty, "CalvaRoCustomStampDialogCloseButtonDisabledTextColor");
            SetDynamicResource(CustomStampDialogCloseButtonDisabledBorderColorProperty, "CalvaRoCustomStampDialogCloseButtonDisabledBorderColor");
        }

        /// <inheritdoc/>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
        #endregion
    }
}
