using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Themes;
using static Syncfusion.Maui.RichTextEditor.RichTextEditorToolbar;
using LiquidGlassEffectType = Syncfusion.Maui.Core.LiquidGlassEffectType;
using SelectionChangedEventArgs = Syncfusion.Maui.Inputs.SelectionChangedEventArgs;
#if ANDROID
using Android.Views;
using Syncfusion.Maui.RichTextEditor.Platform;
#endif

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Internal use only
    /// </summary>
    class RichTextEditorToolbar : ContentView, IThemeElement
    {

        #region Variables
        /// <summary>
        /// Stores the corner radius for the primary and hyperlink toolbars.
        /// </summary>
        internal static readonly BindableProperty ToolbarCornerRadiusProperty =
            BindableProperty.Create(nameof(ToolbarCornerRadius), typeof(double), typeof(RichTextEditorToolbar), 0.0, BindingMode.OneWay);

        /// <summary>
        /// Stores the background color for the glass-enabled toolbar and its combo box dropdowns.
        /// </summary>
        internal static readonly BindableProperty GlassBackgroundProperty =
            BindableProperty.Create(nameof(GlassBackground), typeof(Color), typeof(RichTextEditorToolbar), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Stores the selection corner radius for the primary and hyperlink toolbars.
        /// </summary>
        internal static readonly BindableProperty ToolbarSelectionCornerRadiusProperty =
            BindableProperty.Create(nameof(ToolbarSelectionCornerRadius), typeof(double), typeof(RichTextEditorToolbar), 0.0, BindingMode.OneWay);
        private bool _isInitialized = false;

        // Color Values When No Color Selected
        internal Color _selectedTextColor = Colors.Black;
        internal Color _selectedHighlightColor = Colors.White;
        private List<HeadingStyleOption> headingStyleOptions;
        internal SfToolbar _primaryToolbar;
        internal SfToolbar _secondaryHyperlinkToolbar;
        private SfColorPicker _textColorPicker;
        private SfColorPicker _backgroundColorPicker;
        internal SfComboBox _fontFamilyComboBox;
        internal SfComboBox _fontSizeComboBox;
        private SfComboBox _alignmentComboBox;
        private SfComboBox _headingStyleComboBox;
        private SfComboBox _codeBlockComboBox;
        private RichTextEditorManager _manager;
        private SfPopup? _hyperlinkPopup;
        private WeakReference<SfRichTextEditor>? _editorRef;
        internal Microsoft.Maui.Controls.BoxView _textColorBoxView;
        internal Microsoft.Maui.Controls.BoxView _highlightColorBoxView;
        private bool _isUpdatingFontControls = false;
        private bool _isUndoRedoInProgress = false;
        private bool _isUpdatingCodeBlockDropdownUI = false;
        private List<String> commonSizes;
        private List<AlignmentOption> alignmentOptions;
        private List<CodeBlockLanguageOption> codeBlockLanguages;
        private TableDimensionSelectionPopup? _tableDimensionSelectionPopup;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the corner radius of the main toolbar and its nested sub-toolbars.
        /// </summary>
        internal double ToolbarCornerRadius
        {
            get { return (double)GetValue(ToolbarCornerRadiusProperty); }
            set { SetValue(ToolbarCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background color for the glass-enabled toolbar and its combo box dropdowns.
        /// </summary>
        internal Color GlassBackground
        {
            get { return (Color)GetValue(GlassBackgroundProperty); }
            set { SetValue(GlassBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the corner radius of the selection indicator for primary toolbar items.
        /// </summary>
        internal double ToolbarSelectionCornerRadius
        {
            get { return (double)GetValue(ToolbarSelectionCornerRadiusProperty); }
            set { SetValue(ToolbarSelectionCornerRadiusProperty, value); }
        }

        #endregion

        #region Constructor
        internal RichTextEditorToolbar()
        {
            ThemeElement.InitializeThemeResources(this, "SfRichTextEditorTheme");
            this.SetDynamicResource(ToolbarCornerRadiusProperty, "SfRichTextEditorToolbarCornerRadius");
            this.SetDynamicResource(ToolbarSelectionCornerRadiusProperty, "SfRichTextEditorToolbarSelectionCornerRadius");
            this.SetDynamicResource(GlassBackgroundProperty, "SfRichTextEditorGlassBackground");
        }
        #endregion

        #region Private Methods
        private Microsoft.Maui.Controls.DataTemplate ColorPickerView(string icon, bool isTextColorPicker, bool isTextStyling)
        {
            return new Microsoft.Maui.Controls.DataTemplate(() =>
            {
                var mainLayout = new Microsoft.Maui.Controls.Grid
                {
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    WidthRequest = 40,
                    HeightRequest = 27,
                    BackgroundColor = Colors.Transparent,
                    RowSpacing = 3,
                    RowDefinitions =
                     {
                         new Microsoft.Maui.Controls.RowDefinition { Height = 20 },
                         new Microsoft.Maui.Controls.RowDefinition { Height = 4 }
                    },
                };
                // Shared icon label
                var icones = new LabelAdv
                {
                    FontFamily = "MauiMaterialAssets",
                    Text = icon,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    FontSize = isTextStyling ? 15 : 20
                };
                SemanticProperties.SetDescription(icones, isTextStyling
    ? "Text Styling button. Double-tap to explore customization options."
    : isTextColorPicker ? "Text Color Button Double Tap To Apply" : "Highlight Color Button Double Tap To Apply");

                // Check for null before using the reference
                if (_editorRef?.TryGetTarget(out var editor) == true)
                {
                    icones.SetBinding(Label.TextColorProperty,
                        new Binding("TextColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                }
                // Indicator box
                var boxView = new Microsoft.Maui.Controls.BoxView
                {
                    Margin = new Microsoft.Maui.Thickness(0),
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    HeightRequest = 3,
                    WidthRequest = 19
                };
                var rectangle = new Microsoft.Maui.Controls.Border
                {
                    Content = boxView,
                    StrokeThickness = 0.3,
                    Stroke = Colors.Black,
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    HeightRequest = 4,
                    WidthRequest = 20
                };

                if (isTextColorPicker)
                {
                    _textColorBoxView = boxView;
                    _textColorBoxView.Color = _selectedTextColor;
                }
                else
                {
                    _highlightColorBoxView = boxView;
                    _highlightColorBoxView.Color = _selectedHighlightColor;
                }
                // Position in grid
                Microsoft.Maui.Controls.Grid.SetRow(icones, 0);
                Microsoft.Maui.Controls.Grid.SetRow(rectangle, 1);

                // Add children
                mainLayout.Children.Add(icones);
                mainLayout.Children.Add(rectangle);

                return mainLayout;
            });
        }

        private void UpdateLabelText(IEnumerable<Microsoft.Maui.IView> children, bool isRTL)
        {
            foreach (var child in children)
            {
                if (child is Microsoft.Maui.Controls.Label labelView)
                {
                    labelView.ScaleX = isRTL ? -1 : 1;
                }
            }
        }

        private void UpdateItemFlowDirection(Microsoft.Maui.Controls.VisualElement visualElement, bool isRtl)
        {
            visualElement.FlowDirection = isRtl ? Microsoft.Maui.FlowDirection.RightToLeft : Microsoft.Maui.FlowDirection.LeftToRight;
        }
        private void InitializeToolbar()
        {
            _primaryToolbar = new Syncfusion.Maui.Toolbar.SfToolbar
            {
                HeightRequest = 48,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                SelectionMode = ToolbarSelectionMode.Multiple,
                SelectionCornerRadius = ToolbarSelectionCornerRadius,
                CornerRadius = ToolbarCornerRadius
            };
            _primaryToolbar.ItemSpacing = 8;
            this._primaryToolbar.Tapped += OnPrimaryToolbarItemTapped;
            this._primaryToolbar.SelectionChanged += OnPrimaryToolbar_SelectionChanged;

            _secondaryHyperlinkToolbar = new Syncfusion.Maui.Toolbar.SfToolbar
            {
                HeightRequest = 56,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                SelectionCornerRadius = ToolbarSelectionCornerRadius,
                CornerRadius = ToolbarCornerRadius
            };
            _secondaryHyperlinkToolbar.ItemSpacing = 24;
            _secondaryHyperlinkToolbar.Tapped += OnSecondaryToolbarItemTapped;
            _secondaryHyperlinkToolbar.SelectionChanged += OnSecondaryToolbar_SelectionChanged;

            var grd = new Microsoft.Maui.Controls.Grid
            {
                Children = {
                    _primaryToolbar
                }
            };
            Content = grd;

            if (_editorRef != null && _editorRef.TryGetTarget(out var editor))
            {
                BackgroundColor = editor.ToolbarSettings.BackgroundColor;
            }
            SetColorPickerView();
            PopulatePrimaryToolbar();
            PopulateSecondaryToolbar();
            _isInitialized = true;
            if (_editorRef != null && _editorRef.TryGetTarget(out var editorRef))
            {
                editorRef.UpdateToolbarAppearance();
                editorRef.UpdateToolbarAutomationId();
            }
        }

        private void OnSecondaryToolbar_SelectionChanged(object sender, ToolbarSelectionChangedEventArgs e)
        {
            var item = e.NewToolbarItems?.LastOrDefault();
            if (item is not null)
            {
                if (item.DefaultView is DefaultToolbarItemView button)
                {
                    button.IsSelected = false;
                }
            }
        }

        private void OnPrimaryToolbar_SelectionChanged(object sender, ToolbarSelectionChangedEventArgs e)
        {
            var toolbarItemsToDeselect = new HashSet<string>
            {
                "Undo", "Redo", "Image", "ClearFormat", "DecreaseIndent", "IncreaseIndent", "Table", "Hyperlink"
            };

            var item = e.NewToolbarItems?.LastOrDefault();
            if (item != null && toolbarItemsToDeselect.Contains(item.Name))
            {
                if (item is not null)
                {
                    if (item.DefaultView is DefaultToolbarItemView button)
                    {
                        button.IsSelected = false;
                    }
                }
            }
        }


        internal SeparatorToolbarItem GetSeparatorItem()
        {
            var separatorItem = new SeparatorToolbarItem();
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                separatorItem.Stroke = editor.ToolbarSettings.SeparatorColor;
                separatorItem.StrokeThickness = editor.ToolbarSettings.SeparatorThickness;
            }
            return separatorItem;
        }

        private SfGlassEffectView EnableGlassEffect(Microsoft.Maui.Controls.View content)
        {
            SfGlassEffectView glass = new()
            {
                EffectType = LiquidGlassEffectType.Regular,
                BackgroundColor = GlassBackground,
                Content = content
            };
            return glass;
        }

        internal void PopulatePrimaryToolbar()
        {
            if (_primaryToolbar == null)
            {
                return;
            }

            _primaryToolbar.Items.Clear();
            var options = new List<RichTextToolbarOptions>
            {
                RichTextToolbarOptions.Bold,
                RichTextToolbarOptions.Italic,
                RichTextToolbarOptions.Underline,
                RichTextToolbarOptions.FontFamily,
                RichTextToolbarOptions.FontSize,
                RichTextToolbarOptions.BulletList,
                RichTextToolbarOptions.NumberList,
                RichTextToolbarOptions.Alignment,
                RichTextToolbarOptions.ParagraphFormat,
                RichTextToolbarOptions.Hyperlink,
                RichTextToolbarOptions.Image
            };
            foreach (var option in options)
            {
                var toolbarItem = CreateToolbarItem(option);
                if (toolbarItem != null)
                {
                    _primaryToolbar.Items.Add(toolbarItem);

                    // Add separator after specific items
                    if (option == RichTextToolbarOptions.Underline ||
                        option == RichTextToolbarOptions.FontSize ||
                        option == RichTextToolbarOptions.HighlightColor ||
                        option == RichTextToolbarOptions.NumberList ||
                        option == RichTextToolbarOptions.ParagraphFormat)
                    {
                        _primaryToolbar.Items.Add(GetSeparatorItem());
                    }
                }
            }
        }

        private void PopulateSecondaryToolbar()
        {
            // Ensure the secondary toolbar is not null
            if (_secondaryHyperlinkToolbar == null)
            {
                return;
            }
            // Clear existing items before adding new ones
            _secondaryHyperlinkToolbar.Items.Clear();

            var openLink = CreateToggleableToolbarItem("OpenLink", "\uE73C", "Open Link", true);
            openLink.Alignment = ToolbarItemAlignment.Start;
            _secondaryHyperlinkToolbar.Items.Add(openLink);

            var editLink = CreateToggleableToolbarItem("EditLink", "\uE710", "Edit Link", true);
            editLink.Alignment = ToolbarItemAlignment.Start;
            _secondaryHyperlinkToolbar.Items.Add(editLink);

            var removeLink = CreateToggleableToolbarItem("RemoveLink", "\uE7CF", "Remove Link", true);
            removeLink.Alignment = ToolbarItemAlignment.Start;
            _secondaryHyperlinkToolbar.Items.Add(removeLink);
        }

        private async void OnPrimaryToolbarItemTapped(object sender, ToolbarTappedEventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }

            if (e.NewToolbarItem == null || string.IsNullOrEmpty(e.NewToolbarItem.Name))
            {
                return;
            }
            editor.isPerformingToolbarAction = true;
            editor.Focus();

            switch (e.NewToolbarItem.Name)
            {
                case "Undo":
                    SetUndoRedoInProgress(true);
                    editor.Undo();
                    break;
                case "Redo":
                    SetUndoRedoInProgress(true);
                    editor.Redo();
                    break;
                case "Bold":
                    editor.ToggleBold();
                    break;
                case "Italic":
                    editor.ToggleItalic();
                    break;
                case "Underline":
                    editor.ToggleUnderline();
                    break;
                case "Strikethrough":
                    editor.ToggleStrikethrough();
                    break;
                case "Subscript":
                    editor.ToggleSubscript();
                    break;
                case "Superscript":
                    editor.ToggleSuperscript();
                    break;
                case "ClearFormat":
                    editor.ClearFormat();
                    break;
                case "IncreaseIndent":
                    editor.IncreaseIndent();
                    break;
                case "DecreaseIndent":
                    editor.DecreaseIndent();
                    break;
                case "BulletList":
                    await editor.InsertUnorderedListAsync(null);
                    break;
                case "NumberList":
                    await editor.InsertOrderedListAsync(null);
                    break;
                case "Hyperlink":
                    ShowHyperlinkDialog();
                    break;
                case "Image":
                    InsertImage();
                    break;
                case "Table":
                    OpenTableCreationDialog(e.NewToolbarItem);
                    break;
                default:
                    break;
            }
            await RestoreEditorFocusAfterColorSelectionAsync(editor!);
            if (_isUndoRedoInProgress)
            {
                SetUndoRedoInProgress(false);
            }

        }

        private async void OnSecondaryToolbarItemTapped(object sender, ToolbarTappedEventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }
            if (e.NewToolbarItem == null || string.IsNullOrEmpty(e.NewToolbarItem.Name))
            {
                return;
            }
            editor.HideHyperLinkPopUp();
            editor.isPerformingToolbarAction = true;
            switch (e.NewToolbarItem.Name)
            {
                case "OpenLink":
                    await OpenHyperlink(editor);
                    break;
                case "EditLink":
                    ShowHyperlinkDialog();
                    break;
                case "RemoveLink":
                    await RemoveHyperlink(editor);
                    break;
            }
            await RestoreEditorFocusAfterColorSelectionAsync(editor!);
        }
        internal void SetUndoRedoInProgress(bool inProgress)
        {
            _isUndoRedoInProgress = inProgress;
        }

        internal SfToolbarItem CreateToolbarItem(RichTextToolbarOptions option)
        {
            string name = string.Empty;
            string iconGlyph = string.Empty;
            string toolTipText = string.Empty;
            switch (option)
            {
                case RichTextToolbarOptions.Bold:
                    name = "Bold";
                    iconGlyph = "\uE770";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Bold");
                    break;
                case RichTextToolbarOptions.Italic:
                    name = "Italic";
                    iconGlyph = "\uE771";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Italic");
                    break;
                case RichTextToolbarOptions.Underline:
                    name = "Underline";
                    iconGlyph = "\uE762";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Underline");
                    break;
                case RichTextToolbarOptions.Strikethrough:
                    name = "Strikethrough";
                    iconGlyph = "\uE763";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Strikethrough");
                    break;
                case RichTextToolbarOptions.SubScript:
                    name = "Subscript";
                    iconGlyph = "\uE7A8";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Subscript");
                    break;
                case RichTextToolbarOptions.SuperScript:
                    name = "Superscript";
                    iconGlyph = "\uE7A9";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Superscript");
                    break;
                case RichTextToolbarOptions.HighlightColor:
                    return CreateColorPickerToolbarItem(_backgroundColorPicker);
                case RichTextToolbarOptions.TextColor:
                    return CreateColorPickerToolbarItem(_textColorPicker);
                case RichTextToolbarOptions.Undo:
                    name = "Undo";
                    iconGlyph = "\uE744";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Undo");
                    break;
                case RichTextToolbarOptions.Redo:
                    name = "Redo";
                    iconGlyph = "\uE745";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Redo");
                    break;
                case RichTextToolbarOptions.FontFamily:
                    // Handle Font Family separately, as it needs a ComboBox
                    return CreateFontFamilyComboBox();
                case RichTextToolbarOptions.FontSize:
                    // Handle Font Size separately, as it needs a ComboBox
                    return CreateFontSizeComboBox();
                case RichTextToolbarOptions.Alignment:
                    return CreateAlignmentComboBox();
                case RichTextToolbarOptions.IncreaseIndent:
                    name = "IncreaseIndent";
                    iconGlyph = "\uE7AA";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("IncreaseIndent");
                    break;
                case RichTextToolbarOptions.DecreaseIndent:
                    name = "DecreaseIndent";
                    iconGlyph = "\uE7AB";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("DecreaseIndent");
                    break;
                case RichTextToolbarOptions.BulletList:
                    name = "BulletList";
                    iconGlyph = "\uE7AE";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("BulletList");
                    break;
                case RichTextToolbarOptions.NumberList:
                    name = "NumberList";
                    iconGlyph = "\uE7AD";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("NumberedList");
                    break;
                case RichTextToolbarOptions.Hyperlink:
                    name = "Hyperlink";
                    iconGlyph = "\uE78D";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Hyperlink");
                    break;
                case RichTextToolbarOptions.ParagraphFormat:
                    return CreateHeadingStyleComboBox();
                case RichTextToolbarOptions.CodeBlock:
                    return CreateCodeBlockComboBox();
                case RichTextToolbarOptions.Image:
                    name = "Image";
                    iconGlyph = "\uE76C";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Image");
                    break;
                case RichTextToolbarOptions.Table:
                    name = "Table";
                    iconGlyph = "\uE7AF";
                    toolTipText = SfRichTextEditorResources.GetLocalizedString("Table");
                    break;
                default:
                    // Return null for unsupported options
                    return null;
            }

            // For other toolbar items, create a FontImageSource icon
            return CreateToggleableToolbarItem(name, iconGlyph, toolTipText, false);
        }
        internal SfToolbarItem CreateToggleableToolbarItem(string name, string iconGlyph, string toolTipText, bool isSecondaryToolbar = false)
        {
            // Create the FontImageSource for the icon
            var fontImageSource = new Microsoft.Maui.Controls.FontImageSource
            {
                Glyph = iconGlyph,
                FontFamily = "MauiMaterialAssets",
                Size = isSecondaryToolbar ? 24 : 20,
            };
            var toolbarItem = new SfToolbarItem
            {
                Name = name,
                TextPosition = ToolbarItemTextPosition.Bottom,
                Icon = fontImageSource,
            };

            if (!string.IsNullOrEmpty(name))
            {
                SemanticProperties.SetDescription(toolbarItem, name + " Button Double Tap To Activate");
            }

            if (name == "Undo" || name == "Redo")
            {
                SetToolbarItemEnabledState(toolbarItem, false);
            }

            return toolbarItem;
        }

        private SfToolbarItem CreateCodeBlockComboBox()
        {
            _codeBlockComboBox = new SfComboBox
            {
                WidthRequest = 50,
                HeightRequest = 40,
                IsEditable = false,
                IsClearButtonVisible = false,
                MaxDropDownHeight = 200,
                ShowBorder = false,
                IsDropdownIconVisible = false,
                IsScrollBarVisible = false
            };

            var iconButton = new LabelAdv
            {
                Text = "\uE7CD",
                FontFamily = "MauiMaterialAssets",
                WidthRequest = 28,
                HeightRequest = 40,
                FontSize = 18,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start
            };
            var textLabel = new LabelAdv
            {
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                WidthRequest = 20,
                HeightRequest = 40,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Text = "\uE705",
                FontSize = 16
            };

            var iconTapGesture = new TapGestureRecognizer();
            iconTapGesture.Tapped += async (s, e) => await OnCodeBlockIconTapped(iconButton);
            iconButton.GestureRecognizers.Add(iconTapGesture);

            if (_editorRef?.TryGetTarget(out var editor) == true)
            {
                iconButton.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
            }

            var hStackLayout = new HorizontalStackLayout
            {
                Spacing = 0,
                Padding = 0,
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                Children =
                {
                    iconButton,
                    textLabel
                }
            };

            _codeBlockComboBox.ItemTemplate = new Microsoft.Maui.Controls.DataTemplate(() =>
            {
                var label = new Microsoft.Maui.Controls.Label
                {
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                    Padding = new Microsoft.Maui.Thickness(12, 8),
                    LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation,
                    FontSize = 13
                };
                if (_editorRef?.TryGetTarget(out var editor) == true)
                {
                    _codeBlockComboBox.DropDownStroke = (Microsoft.Maui.Controls.Brush)editor.FontStyleBorder;
                    _codeBlockComboBox.SetBinding(SfDropdownEntry.DropDownBackgroundProperty,
                        new Binding("BackgroundColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                    label.SetBinding(Label.TextColorProperty,
                        new Binding("TextColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                }
                label.SetBinding(Label.TextProperty, "DisplayText");
                return label;
            });

            InitializeCodeBlockDropdown();
            _codeBlockComboBox.DropdownOpened += OnDropDownOpened;
            _codeBlockComboBox.DropdownOpening += _codeBlockComboBox_DropdownOpening;
            _codeBlockComboBox.SelectionChanged += OnCodeBlockSelectionChanged;
            _codeBlockComboBox.CustomView = hStackLayout;
            var rectangle = new Microsoft.Maui.Controls.Border
            {
                HeightRequest = 40,
                WidthRequest = 50,
                StrokeThickness = 1,
                StrokeShape = new RoundRectangle { CornerRadius = 5 },
            };

            if (_editorRef?.TryGetTarget(out var editor3) == true)
            {
                rectangle.Stroke = (Microsoft.Maui.Controls.Brush)editor3.FontStyleBorder;
                rectangle.SetBinding(Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty,
                    new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor3.ToolbarSettings));
                _codeBlockComboBox.BindingContext = editor3.ToolbarSettings;
            }
            var touchManager = new TouchManager
            {
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Content = _codeBlockComboBox
            };
            rectangle.Content = touchManager;

            var toolbarItem = new SfToolbarItem
            {
                Name = "CodeBlock"
            };

            if (_codeBlockComboBox.EnableLiquidGlassEffect)
            {
                toolbarItem.View = EnableGlassEffect(touchManager);
            }
            else
            {
                toolbarItem.View = rectangle;
            }
            toolbarItem.View = rectangle;
            return toolbarItem;
        }
        private async System.Threading.Tasks.Task OnCodeBlockIconTapped(LabelAdv iconButton)
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }
            if (await editor.IsInCodeBlockAsync())
            {
                editor.isPerformingToolbarAction = true;
                await editor.RemoveCodeBlockAsync();

                // Update icon color after removing code block
                if (_editorRef?.TryGetTarget(out var editor1) == true && editor1 != null)
                {
                    iconButton.SetBinding(Label.TextColorProperty,
                        new Binding("TextColor",
                            BindingMode.Default,
                            source: editor1.ToolbarSettings));
                }
            }
            else
            {
                editor.isPerformingToolbarAction = true;
                string selectedLanguage = (_codeBlockComboBox?.SelectedItem as CodeBlockLanguageOption)?.Value ?? "plaintext";
                await editor.InsertCodeBlockAsync(selectedLanguage);
            }

            // Hide dropdown if it's open by chance
            if (_codeBlockComboBox != null)
            {
                _codeBlockComboBox.IsDropDownOpen = false;
            }

            Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
            {
                editor.Focus();
                editor.isPerformingToolbarAction = false;
            });
            await System.Threading.Tasks.Task.Delay(50);
            await editor.UpdateToolbarStateAsync();
        }

        internal async System.Threading.Tasks.Task HandlePasteOperationAsync()
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }

            var jsBridge = _manager?.JavaScriptBridge;
            if (jsBridge == null)
            {
                return;
            }

            var currentContent = await jsBridge.ExecuteScriptAsync("document.getElementById('editor').innerHTML") ?? string.Empty;
            var sanitizedContent = RemoveAutoCodeBlockWrapping(currentContent);

            if (!sanitizedContent.Equals(currentContent, StringComparison.Ordinal))
            {
                await jsBridge.ExecuteScriptAsync("document.getElementById('editor').innerHTML = " + System.Text.Json.JsonSerializer.Serialize(sanitizedContent));
            }

            var isInCodeBlock = await jsBridge.ExecuteScriptAsync("window.RichTextEditorFormatting.checkIfInCodeBlock()") ?? "false";
            if (isInCodeBlock.Equals("true", StringComparison.OrdinalIgnoreCase)) HandleCodeBlockStatus(true);
            await jsBridge.ExecuteScriptAsync("notifyContentChanged()");

        }

        private string RemoveAutoCodeBlockWrapping(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }

            return Regex.Replace(
                html,
                "<pre[^>]*class=[\"']auto-generated[\"'][^>]*>(.*?)</pre>",
                match => "<p>" + match.Groups[1].Value + "</p>",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private async void _codeBlockComboBox_DropdownOpening(object sender, CancelEventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null || editor._codeBlockManager == null || _codeBlockComboBox == null)
            {
                return;
            }

            bool isInCodeBlock = await editor.IsInCodeBlockAsync();

            _isUpdatingCodeBlockDropdownUI = true;
            if (isInCodeBlock)
            {
                string? currentLanguage = await editor._codeBlockManager.GetCurrentCodeBlockLanguageAsync();
                if (!string.IsNullOrEmpty(currentLanguage))
                {
                    if (_codeBlockComboBox?.ItemsSource is List<CodeBlockLanguageOption> languages)
                    {
                        var selectedLanguageOption = languages.FirstOrDefault(l => string.Equals(l.Value, currentLanguage, StringComparison.OrdinalIgnoreCase));
                        if (selectedLanguageOption != null)
                        {
                            _codeBlockComboBox.SelectedItem = selectedLanguageOption;
                        }
                    }
                }
            }
            else
            {
                if (_codeBlockComboBox?.ItemsSource is List<CodeBlockLanguageOption> languages)
                {
                    var plainTextOption = languages.FirstOrDefault(l => l.DisplayText.Equals("Plain Text", StringComparison.OrdinalIgnoreCase)) ?? languages.FirstOrDefault();
                    if (plainTextOption != null)
                    {
                        _codeBlockComboBox.SelectedItem = plainTextOption;
                    }
                }
            }
            _isUpdatingCodeBlockDropdownUI = false;
        }

        internal async System.Threading.Tasks.Task SyncCodeBlockLanguageDropdownAsync()
        {
            if (_codeBlockComboBox == null || _editorRef?.TryGetTarget(out var editor) != true || editor?._codeBlockManager == null)
            {
                return;
            }
            if (await editor._codeBlockManager.IsInCodeBlockAsync())
            {
                string? currentLanguage = await editor._codeBlockManager.GetCurrentCodeBlockLanguageAsync();
                if (!string.IsNullOrEmpty(currentLanguage) && _codeBlockComboBox.ItemsSource is List<CodeBlockLanguageOption> languages)
                {
                    var selectedLanguageOption = languages.FirstOrDefault(l => string.Equals(l.Value, currentLanguage, StringComparison.OrdinalIgnoreCase));
                    var currentSelection = _codeBlockComboBox.SelectedItem as CodeBlockLanguageOption;
                    if (currentSelection == null) return;
                    if (selectedLanguageOption != null && _codeBlockComboBox.SelectedItem != selectedLanguageOption)
                    {
                        await editor._codeBlockManager.ChangeCodeBlockLanguageAsync(currentSelection!.Value);
                    }
                }
            }
            else
            {
                if (_codeBlockComboBox.ItemsSource is List<CodeBlockLanguageOption> languages)
                {
                    var plainTextOption = languages.FirstOrDefault(l => l.DisplayText.Equals("Plain Text", StringComparison.OrdinalIgnoreCase));
                    if (plainTextOption != null && _codeBlockComboBox.SelectedItem != plainTextOption)
                    {
                        _codeBlockComboBox.SelectedItem = plainTextOption;
                    }
                }
            }
        }

        private async void OnCodeBlockSelectionChanged(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
        {
            if (_isUpdatingCodeBlockDropdownUI)
            {
                return;
            }

            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null || editor._codeBlockManager == null)
            {
                return;
            }
            var selectedLanguage = _codeBlockComboBox?.SelectedItem as CodeBlockLanguageOption;
            if (selectedLanguage == null)
            {
                return;
            }
            editor.isPerformingToolbarAction = true;
            if (await editor.IsInCodeBlockAsync())
            {
                await editor._codeBlockManager.ChangeCodeBlockLanguageAsync(selectedLanguage.Value);
            }
            else
            {
                await editor.InsertCodeBlockAsync(selectedLanguage.Value);
            }
            editor.Focus();
            await SyncCodeBlockLanguageDropdownAsync();
            await editor.UpdateToolbarStateAsync();
        }

        private SfToolbarItem CreateColorPickerToolbarItem(SfColorPicker colorPicker = null)
        {
            if (colorPicker == null)
            {
                return new SfToolbarItem();
            }
            // Wrap colorPicker in a toolbar item
            var container = new SfToolbarItem()
            {
                View = colorPicker
            };
            return container;
        }

        private SfColorPicker CreateColorPicker(string icon, Color boxColor, bool isTextColorPicker)
        {
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                List<Color> colorPalette = (List<Color>)(isTextColorPicker ? editor.TextColorPalettes : editor.HighlightColorPalettes);
                SfColorPicker colorPicker = new()
                {
                    MinimumWidthRequest = 60,
                    DisplayViewHeight = 40,
                    SelectedColor = Color.FromRgba("#FFFFFF00"),
                    IsColorModeSwitcherVisible = false,
                    IsActionButtonsVisible = false,
                    ShowRecentColors = false,
                    SelectionIndicatorStroke = Colors.WhiteSmoke,
                    ColorMode = ColorPickerMode.Palette,
                    PaletteColors = colorPalette,
                    PaletteCellSize = 28,
                    PaletteColumnCount = 10,
                    PaletteRowCount = 5,
                    DropDownWidth = 20,
                    DisplayViewStrokeThickness = 0,
                    Background = Colors.Transparent,
                    DisplayViewBackground = Colors.Transparent,
                    SelectedColorButtonHovered = editor.ToolbarSettings.SelectionColor,
                    DropDownButtonHovered = editor.ToolbarSettings.SelectionColor,
                    SelectedColorButtonPressed = editor.ToolbarSettings.SelectionColor,
                    DropDownButtonPressed = editor.ToolbarSettings.SelectionColor,
                };
                colorPicker.SetBinding(SfColorPicker.EnableLiquidGlassEffectProperty, new Binding("EnableLiquidGlassEffect", BindingMode.Default, source: editor));

                if (!isTextColorPicker)
                {
                    colorPicker.ShowNoColor = true;
                }

                colorPicker.SelectedColorTemplate = ColorPickerView(icon, isTextColorPicker, false);
                colorPicker.DropDownButtonTemplate = new Microsoft.Maui.Controls.DataTemplate(() =>
                {
                    var camera = new Microsoft.Maui.Controls.Grid
                    {
                        VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                        HeightRequest = 38,
                        WidthRequest = 20,
                        BackgroundColor = Colors.Transparent
                    };
                    var tapSwitch = new LabelAdv
                    {
                        HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        WidthRequest = 20,
                        HeightRequest = 40,
                        FontFamily = "MauiMaterialAssets",
                        HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                        Text = "\uE705",
                        FontSize = 16
                    };
                    // for automation
                    SemanticProperties.SetDescription(tapSwitch, isTextColorPicker ? "Text Color Dropdown Button Double Tap To Open As Popup" : "Highlight Color Dropdown Button Double Tap To Open As Popup");

                    // To check for null using the reference
                    if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
                    {
                        colorPicker.SetBinding(SfColorPicker.SelectedColorButtonPressedProperty,
                            new Binding("SelectionColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                        colorPicker.SetBinding(SfColorPicker.DropDownButtonPressedProperty,
                            new Binding("SelectionColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                        colorPicker.SetBinding(SfColorPicker.SelectedColorButtonHoveredProperty,
                            new Binding("SelectionColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                        colorPicker.SetBinding(SfColorPicker.DropDownButtonHoveredProperty,
                            new Binding("SelectionColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                        colorPicker.SetBinding(SfColorPicker.DisplayViewBackgroundProperty,
                            new Binding("BackgroundColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                        colorPicker.SetBinding(SfColorPicker.PopupBackgroundProperty,
                            new Binding("BackgroundColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                        var _editorId = editor.AutomationId ?? "RichTextEditor";
                        tapSwitch.AutomationId = isTextColorPicker ? _editorId + "_toolbar_TextColor_dropdownbtn" : _editorId + "_toolbar_HighlightColor_dropdownbtn";
                        tapSwitch.SetBinding(Label.TextColorProperty,
                            new Binding("TextColor",
                                BindingMode.Default,
                                source: editor.ToolbarSettings));

                    }
                    camera.Children.Add(tapSwitch);
                    return camera;
                });

                return colorPicker;
            }
            else
            {
                return null;
            }
        }

        internal void UpdateColorPickerPaletteColors(List<Color> colorPalette, bool isTextColorPicker)
        {
            if (_textColorPicker != null && isTextColorPicker)
            {
                _textColorPicker.PaletteColors = colorPalette;
                _textColorPicker.PaletteColumnCount = colorPalette.Count();
            }
            else if (_backgroundColorPicker != null)
            {
                _backgroundColorPicker.PaletteColors = colorPalette;
                _backgroundColorPicker.PaletteColumnCount = colorPalette.Count();
            }
        }

        private void SetColorPickerView()
        {
            _textColorPicker = CreateColorPicker("\uE754", _selectedTextColor, true);
            if (_textColorPicker != null)
            {
                _textColorPicker.ColorChanged += OnTextColorChanged;
                _textColorPicker.ColorSelected += OnTextColorSelected;
            }

            _backgroundColorPicker = CreateColorPicker("\uE73A", _selectedHighlightColor, false);
            if (_backgroundColorPicker != null)
            {
                _backgroundColorPicker.ColorChanged += OnBackgroundColorChanged;
                _backgroundColorPicker.ColorSelected += OnBackgroundColorSelected;
            }
        }

        private async void OnBackgroundColorSelected(object sender, ColorSelectedEventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                editor.isPerformingToolbarAction = true;
                _selectedHighlightColor = e.SelectedColor;
                if (_highlightColorBoxView != null)
                {
                    if (e.SelectedColor == Colors.Transparent)
                    {
                        _highlightColorBoxView.Color = editor.EditorBackgroundColor;
                    }
                    else
                    {
                        _highlightColorBoxView.Color = e.SelectedColor;
                    }
                }
                editor.ApplyHighlightColor(e.SelectedColor);
                await RestoreEditorFocusAfterColorSelectionAsync(editor!);
            }
        }

        private async void OnTextColorSelected(object sender, Syncfusion.Maui.Inputs.ColorSelectedEventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                editor.isPerformingToolbarAction = true;
                _selectedTextColor = e.SelectedColor;
                if (_textColorBoxView != null)
                {
                    _textColorBoxView.Color = e.SelectedColor;
                }
                // Apply Text Color Here
                editor.ApplyTextColor(e.SelectedColor);
                await RestoreEditorFocusAfterColorSelectionAsync(editor!);
            }
        }
        internal void ApplyComboBoxLiquidGlass(bool glassEffectEnabled)
        {
            ApplyLiquidGlass(_fontFamilyComboBox, glassEffectEnabled);
            ApplyLiquidGlass(_fontSizeComboBox, glassEffectEnabled);
            ApplyLiquidGlass(_alignmentComboBox, glassEffectEnabled);
            ApplyLiquidGlass(_headingStyleComboBox, glassEffectEnabled);
        }

        internal static void ApplyLiquidGlass(SfComboBox comboBox, bool enabled)
        {
            if (comboBox is not null)
            {
                comboBox.EnableLiquidGlassEffect = enabled;
            }
        }
        private SfToolbarItem CreateFontFamilyComboBox()
        {
            // Initialize the ComboBox for font family
            _fontFamilyComboBox = new SfComboBox
            {
                WidthRequest = 100,
                HeightRequest = 40,
                IsEditable = false,
                IsClearButtonVisible = false,
                MaxDropDownHeight = 200,
                DisplayMemberPath = "DisplayText",
                TextMemberPath = "DisplayText",
                ShowBorder = false,
                IsDropdownIconVisible = false,
                IsScrollBarVisible = false
            };

            var fontFamilyText = new LabelAdv
            {
                Text = SfRichTextEditorResources.GetLocalizedString("Default"),
                WidthRequest = 72,
                Padding = new Microsoft.Maui.Thickness(5, 0, 0, 0),
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation
            };
            if (_editorRef?.TryGetTarget(out var editor) == true)
            {
                fontFamilyText.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                _fontFamilyComboBox.SetBinding(SfComboBox.EnableLiquidGlassEffectProperty, new Binding("EnableLiquidGlassEffect", BindingMode.Default, source: editor));
            }
            fontFamilyText.SetBinding(Label.TextProperty,
                new Binding("Text",
                    BindingMode.Default,
                    source: _fontFamilyComboBox));

            _fontFamilyComboBox.ItemTemplate = new Microsoft.Maui.Controls.DataTemplate(() =>
            {
                var label = new LabelAdv
                {
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                    Padding = new Microsoft.Maui.Thickness(10, 5),
                    LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation
                };
                if (_editorRef?.TryGetTarget(out var editor) == true)
                {
                    _fontFamilyComboBox.DropDownStroke = (Microsoft.Maui.Controls.Brush)editor.FontStyleBorder;
                    _fontFamilyComboBox.SetBinding(SfDropdownEntry.DropDownBackgroundProperty,
                        new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                    label.SetBinding(Label.TextColorProperty,
                        new Binding("TextColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                }
                label.SetBinding(Label.TextProperty, "DisplayText");
                label.SetBinding(Label.FontFamilyProperty, "DisplayText");
                return label;
            });
            var iconButtons = new LabelAdv
            {
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                WidthRequest = 20,
                HeightRequest = 40,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Text = "\uE705",
                FontSize = 16
            };
            if (_editorRef?.TryGetTarget(out var editor1) == true)
            {
                iconButtons.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor1.ToolbarSettings));
            }
            var customView = new Microsoft.Maui.Controls.HorizontalStackLayout
            {
                Children = { fontFamilyText, iconButtons }
            };

            fontFamilyText.SetBinding(SemanticProperties.DescriptionProperty,
                new Binding("Text",
                            BindingMode.Default,
                            stringFormat: "FontFamily {0} Selected",
                            source: fontFamilyText));
            SemanticProperties.SetDescription(iconButtons, "FontFamily Dropdown Button Double Tap To Open As Popup");

            _fontFamilyComboBox.CustomView = customView;

            InitializeFontFamilyDropdown();
            _fontFamilyComboBox.SelectionChanged += OnFontFamilySelectionChanged;
            var rectangle = new Microsoft.Maui.Controls.Border
            {
                HeightRequest = 40,
                WidthRequest = 100,
                StrokeShape = new RoundRectangle { CornerRadius = 5 }
            };
            if (_editorRef?.TryGetTarget(out var editor2) == true)
            {
                customView.SetBinding(Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty,
                    new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor2.ToolbarSettings));
                rectangle.Stroke = (Microsoft.Maui.Controls.Brush)editor2.FontStyleBorder;
            }
            var touchManager = new TouchManager
            {
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Content = _fontFamilyComboBox
            };
            rectangle.Content = touchManager;
            _fontFamilyComboBox.DropdownOpened += OnDropDownOpened;
            var toolbarItem = new SfToolbarItem
            {
                Name = "FontFamily"
            };
            if (_fontFamilyComboBox.EnableLiquidGlassEffect)
            {
                toolbarItem.View = EnableGlassEffect(touchManager);
            }
            else
            {
                toolbarItem.View = rectangle;
            }


            return toolbarItem;
        }
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                editor.isPerformingToolbarAction = true;
            }
        }

        private SfToolbarItem CreateFontSizeComboBox()
        {
            _fontSizeComboBox = new SfComboBox
            {
                WidthRequest = 80,
                HeightRequest = 40,
                IsEditable = false,
                IsClearButtonVisible = false,
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                MaxDropDownHeight = 200,
                ShowBorder = false,
                IsDropdownButtonVisible = false,
                BackgroundColor = Colors.Transparent,
                IsScrollBarVisible = false
            };

            var fontSizeText = new LabelAdv
            {
                Text = SfRichTextEditorResources.GetLocalizedString("Default"),
                WidthRequest = 52,
                Padding = new Microsoft.Maui.Thickness(5, 0, 0, 0),
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation
            };

            fontSizeText.SetBinding(Label.TextProperty,
                new Binding("Text",
                    BindingMode.Default,
                    source: _fontSizeComboBox));

            var iconButtons = new LabelAdv
            {
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                WidthRequest = 20,
                HeightRequest = 40,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Text = "\uE705",
                FontSize = 16
            };

            var customView = new Microsoft.Maui.Controls.HorizontalStackLayout
            {
                Children = { fontSizeText, iconButtons }
            };

            fontSizeText.SetBinding(SemanticProperties.DescriptionProperty,
                new Binding("Text",
                    BindingMode.Default,
                    stringFormat: "FontSize {0} Selected",
                    source: fontSizeText));
            SemanticProperties.SetDescription(iconButtons, "FontSize Dropdown Button Double Tap To Open As Popup");
            _fontSizeComboBox.CustomView = customView;
            var rectangle = new Microsoft.Maui.Controls.Border
            {
                HeightRequest = 40,
                WidthRequest = 80
            };
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                rectangle.Stroke = (Microsoft.Maui.Controls.Brush)editor.FontStyleBorder;
                _fontSizeComboBox.BindingContext = editor.ToolbarSettings;
                _fontSizeComboBox.SetBinding(SfComboBox.EnableLiquidGlassEffectProperty, new Binding("EnableLiquidGlassEffect", BindingMode.Default, source: editor));
                iconButtons.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                fontSizeText.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                customView.SetBinding(Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty,
                    new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                fontSizeText.SetBinding(Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty,
                    new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                iconButtons.SetBinding(Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty,
                    new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
            }
            _fontSizeComboBox.ItemTemplate = new Microsoft.Maui.Controls.DataTemplate(() =>
            {
                var label = new LabelAdv
                {
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                    Padding = new Microsoft.Maui.Thickness(10, 5),
                    LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation
                };
                if (_editorRef?.TryGetTarget(out var editor) == true)
                {
                    _fontSizeComboBox.DropDownStroke = (Microsoft.Maui.Controls.Brush)editor.FontStyleBorder;
                    _fontSizeComboBox.SetBinding(SfDropdownEntry.DropDownBackgroundProperty,
                        new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                    label.SetBinding(Label.TextColorProperty,
                        new Binding("TextColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                }
                label.SetBinding(Label.TextProperty, ".");
                return label;
            });
            InitializeFontSizeDropdown();
            _fontSizeComboBox.SelectionChanged += OnFontSizeSelectionChanged;
            rectangle.StrokeShape = new RoundRectangle { CornerRadius = 5 };
            var touchManager = new TouchManager
            {
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Content = _fontSizeComboBox
            };
            rectangle.Content = touchManager;
            _fontSizeComboBox.DropdownOpened += OnDropDownOpened;
            var toolbarItem = new SfToolbarItem
            {
                Name = "FontSize"
            };
            if (_fontSizeComboBox.EnableLiquidGlassEffect)
            {
                toolbarItem.View = EnableGlassEffect(touchManager);
            }
            else
            {
                toolbarItem.View = rectangle;
            }
            return toolbarItem;
        }
        private SfToolbarItem CreateAlignmentComboBox()
        {
            _alignmentComboBox = new SfComboBox
            {
                WidthRequest = 50,
                HeightRequest = 40,
                IsEditable = false,
                IsClearButtonVisible = false,
                MaxDropDownHeight = 200,
                DisplayMemberPath = "DisplayName",
                TextMemberPath = "DisplayName",
                ShowBorder = false,
                IsDropdownButtonVisible = false,
                IsScrollBarVisible = false
            };
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                _alignmentComboBox.SetBinding(SfDropdownEntry.TextColorProperty,
                        new Binding("TextColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                _alignmentComboBox.SetBinding(SfDropdownEntry.PlaceholderColorProperty,
                       new Binding("TextColor",
                       BindingMode.Default,
                       source: editor.ToolbarSettings));
                _alignmentComboBox.SetBinding(SfComboBox.EnableLiquidGlassEffectProperty, new Binding("EnableLiquidGlassEffect", BindingMode.Default, source: editor));
            }
            var alignmentIcon = new LabelAdv
            {
                Text = "\uE751",
                FontFamily = "MauiMaterialAssets",
                WidthRequest = 30,
                FontSize = 20,
                Padding = new Microsoft.Maui.Thickness(5, 0, 0, 0),
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation
            };
            if (_editorRef?.TryGetTarget(out var editor1) == true)
            {
                alignmentIcon.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor1.ToolbarSettings));
            }
            alignmentIcon.SetBinding(Label.TextProperty,
                new Binding("Text",
                    BindingMode.Default,
                    source: _alignmentComboBox));
            var iconButtons = new LabelAdv
            {
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                WidthRequest = 20,
                HeightRequest = 40,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Text = "\uE705",
                FontSize = 16
            };
            if (_editorRef?.TryGetTarget(out var editor2) == true)
            {
                iconButtons.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor2.ToolbarSettings));
            }
            var customView = new Microsoft.Maui.Controls.HorizontalStackLayout();
            if (_editorRef?.TryGetTarget(out var editor3) == true)
            {
                customView.SetBinding(
                    Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty,
                    new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor3.ToolbarSettings));
            }

            // Add children
            customView.Children.Add(alignmentIcon);
            customView.Children.Add(iconButtons);


            alignmentIcon.SetBinding(SemanticProperties.DescriptionProperty,
                new Binding("SelectedItem.Value",
                        BindingMode.Default,
                        stringFormat: "Alignment {0} Selected",
                        source: _alignmentComboBox));
            SemanticProperties.SetDescription(iconButtons, "Alignments Dropdown Button Double Tap To Open As Popup");
            _alignmentComboBox.CustomView = customView;
            _alignmentComboBox.ItemTemplate = new Microsoft.Maui.Controls.DataTemplate(() =>
            {
                var horizontalLayout = new Microsoft.Maui.Controls.HorizontalStackLayout();
                var iconLabel = new LabelAdv
                {
                    FontFamily = "MauiMaterialAssets",
                    WidthRequest = 20,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    FontSize = 16
                };
                if (_editorRef?.TryGetTarget(out var editor) == true)
                {
                    _alignmentComboBox.DropDownStroke = (Microsoft.Maui.Controls.Brush)editor.FontStyleBorder;
                    _alignmentComboBox.SetBinding(SfDropdownEntry.DropDownBackgroundProperty,
                        new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                    iconLabel.SetBinding(Label.TextColorProperty,
                        new Binding("TextColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                }
                iconLabel.SetBinding(Label.TextProperty, "DisplayName");
                var textLabel = new LabelAdv
                {
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center
                };
                if (_editorRef?.TryGetTarget(out var editor1) == true)
                {
                    textLabel.SetBinding(Label.TextColorProperty,
                        new Binding("TextColor",
                            BindingMode.Default,
                            source: editor1.ToolbarSettings));
                }
                textLabel.SetBinding(Label.TextProperty, "TextName");
                horizontalLayout.Children.Add(iconLabel);
                horizontalLayout.Children.Add(textLabel);
                horizontalLayout.Padding = new Microsoft.Maui.Thickness(10, 0, 10, 0);
                horizontalLayout.Spacing = 5;
                return horizontalLayout;
            });
            InitializeAlignmentDropdown();
            _alignmentComboBox.SelectionChanged += OnAlignmentSelectionChanged;
            var touchManager = new TouchManager
            {
                HeightRequest = 40,
                WidthRequest = 50,
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Content = _alignmentComboBox
            };
            _alignmentComboBox.DropdownOpened += OnDropDownOpened;
            var toolbarItem = new SfToolbarItem
            {
                Name = "Alignment"
            };
            if (_alignmentComboBox.EnableLiquidGlassEffect)
            {
                toolbarItem.View = EnableGlassEffect(touchManager);
            }
            else
            {
                toolbarItem.View = touchManager;
            }
            return toolbarItem;
        }


        private SfToolbarItem CreateHeadingStyleComboBox()
        {
            _headingStyleComboBox = new SfComboBox
            {
                WidthRequest = 100,
                HeightRequest = 40,
                IsEditable = false,
                IsClearButtonVisible = false,
                MaxDropDownHeight = 200,
                DisplayMemberPath = "DisplayName",
                TextMemberPath = "DisplayName",
                ShowBorder = false,
                IsDropdownButtonVisible = false,
                IsScrollBarVisible = false
            };
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                _headingStyleComboBox.SetBinding(SfDropdownEntry.TextColorProperty,
                 new Binding("TextColor",
                 BindingMode.Default,
                 source: editor.ToolbarSettings));
                _headingStyleComboBox.SetBinding(SfDropdownEntry.PlaceholderColorProperty,
                  new Binding("TextColor",
                  BindingMode.Default,
                  source: editor.ToolbarSettings));
                _headingStyleComboBox.SetBinding(SfComboBox.EnableLiquidGlassEffectProperty, new Binding("EnableLiquidGlassEffect", BindingMode.Default, source: editor));
            }

            var headingStyleText = new LabelAdv
            {
                Text = SfRichTextEditorResources.GetLocalizedString("Paragraph"),
                WidthRequest = 80,
                Padding = new Microsoft.Maui.Thickness(5, 0, 0, 0),
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation
            };
            if (_editorRef?.TryGetTarget(out var editor4) == true)
            {
                headingStyleText.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor4.ToolbarSettings));
            }
            headingStyleText.SetBinding(Label.TextProperty,
            new Binding("Text",
                BindingMode.Default,
                source: _headingStyleComboBox));

            var iconButtons = new LabelAdv
            {
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                WidthRequest = 20,
                HeightRequest = 40,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Text = "\uE705",
                FontSize = 16
            };
            if (_editorRef?.TryGetTarget(out var editor1) == true)
            {
                iconButtons.SetBinding(Label.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor1.ToolbarSettings));
            }
            var customView = new Microsoft.Maui.Controls.HorizontalStackLayout();
            if (_editorRef?.TryGetTarget(out var editor2) == true)
            {
                customView.SetBinding(
                    Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty,
                    new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor2.ToolbarSettings));
            }
            // Add children
            customView.Children.Add(headingStyleText);
            customView.Children.Add(iconButtons);

            headingStyleText.SetBinding(SemanticProperties.DescriptionProperty,
            new Binding("Text",
                        BindingMode.Default,
                        stringFormat: "HeadingStyle {0} Selected",
                        source: headingStyleText));
            SemanticProperties.SetDescription(iconButtons, "HeadingStyle Dropdown Button Double Tap To Open As Popup");
            _headingStyleComboBox.CustomView = customView;
            _headingStyleComboBox.ItemTemplate = new Microsoft.Maui.Controls.DataTemplate(() =>
            {
                var label = new LabelAdv
                {
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                    VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                    HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                    Padding = new Microsoft.Maui.Thickness(10, 5),
                    LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation
                };
                if (_editorRef?.TryGetTarget(out var editor) == true)
                {
                    _headingStyleComboBox.DropDownStroke = (Microsoft.Maui.Controls.Brush)editor.FontStyleBorder;
                    _headingStyleComboBox.SetBinding(SfDropdownEntry.DropDownBackgroundProperty,
                        new Binding("BackgroundColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                    label.SetBinding(Label.TextColorProperty,
                        new Binding("TextColor",
                            BindingMode.Default,
                            source: editor.ToolbarSettings));
                }
                label.SetBinding(Label.TextProperty, "DisplayName");
                return label;
            });
            InitializeHeadingStyleDropdown();
            _headingStyleComboBox.SelectionChanged += OnHeadingStyleSelectionChanged;
            var touchManager = new TouchManager
            {
                HeightRequest = 40,
                WidthRequest = 100,
                HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start,
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center,
                Content = _headingStyleComboBox
            };

            _headingStyleComboBox.DropdownOpened += OnDropDownOpened;
            var toolbarItem = new SfToolbarItem
            {
                Name = "HeadingStyle"
            };
            if (_headingStyleComboBox.EnableLiquidGlassEffect)
            {
                toolbarItem.View = EnableGlassEffect(touchManager);
            }
            else
            {
                toolbarItem.View = touchManager;
            }
            return toolbarItem;
        }


        private void OnFontFamilySelectionChanged(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
        {
            if (_isUpdatingFontControls || _editorRef?.TryGetTarget(out var editor) != true)
            {
                return;
            }
            if (editor == null || e.AddedItems == null) return;
            editor.isPerformingToolbarAction = true;
            var selectedFontStyle = e.AddedItems.FirstOrDefault() as RichTextEditorFontStyle;
            if (selectedFontStyle != null)
            {
                editor.ApplyFontFamily(selectedFontStyle.DisplayText);
                RestoreEditorFocusAfterFontSelectionAsync(editor!);
            }

        }

        private void OnFontSizeSelectionChanged(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
        {
            if (_isUpdatingFontControls || _editorRef?.TryGetTarget(out var editor) != true)
            {
                return;
            }
            if (editor == null || e.AddedItems == null) return;
            editor.isPerformingToolbarAction = true;
            var selectedItem = e.AddedItems.FirstOrDefault();
            double fontSizeValue = selectedItem is double selectedSize ? selectedSize : ParseFontSize(selectedItem as string ?? string.Empty);
            editor.ApplyFontSize(fontSizeValue);
            RestoreEditorFocusAfterFontSelectionAsync(editor!);
        }

        private void OnAlignmentSelectionChanged(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
        {
            if (_isUpdatingFontControls || _editorRef?.TryGetTarget(out var editor) != true)
            {
                return;
            }
            if (editor == null || e.AddedItems == null) return;
            editor.isPerformingToolbarAction = true;
            var selectedAlignment = e.AddedItems.FirstOrDefault() as AlignmentOption;
            if (selectedAlignment != null)
            {
                switch (selectedAlignment.Value.ToLowerInvariant())
                {
                    case "left":
                        editor.AlignLeft();
                        break;
                    case "center":
                        editor.AlignCenter();
                        break;
                    case "right":
                        editor.AlignRight();
                        break;
                    case "justify":
                        editor.AlignJustify();
                        break;
                }
                RestoreEditorFocusAfterFontSelectionAsync(editor);
            }
        }
        private double ParseFontSize(string fontSizeResult)
        {
            if (string.IsNullOrWhiteSpace(fontSizeResult))
            {
                return 14d; // default
            }
            if (double.TryParse(fontSizeResult.Replace(" pt", "").Trim(), out double result))
            {
                return result;
            }
            else
            {
                return 14d; // fallback default
            }
        }

        private void RestoreEditorFocusAfterFontSelectionAsync(SfRichTextEditor editor)
        {
            editor.Focus();
        }

        private async void OnTextColorChanged(object sender, ColorChangedEventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                _selectedTextColor = e.NewColor;
                if (_textColorBoxView != null)
                {
                    _textColorBoxView.Color = e.NewColor;
                }
                // Apply text color here
                editor.ApplyTextColor(e.NewColor);
                await RestoreEditorFocusAfterColorSelectionAsync(editor!);

            }
        }

        private async void OnBackgroundColorChanged(object sender, ColorChangedEventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                _selectedHighlightColor = e.NewColor;
                if (_highlightColorBoxView != null)
                {
                    if (e.NewColor == Colors.Transparent)
                    {
                        _highlightColorBoxView.Color = editor.EditorBackgroundColor;
                        // apply background color here
                        editor.ApplyHighlightColor(editor.EditorBackgroundColor);
                    }
                    else
                    {
                        _highlightColorBoxView.Color = e.NewColor;
                        editor.ApplyHighlightColor(e.NewColor);
                    }
                }

                await RestoreEditorFocusAfterColorSelectionAsync(editor!);
            }

        }

        private void ApplyEffects(SfToolbarItem toolbarItem)
        {
            if (toolbarItem.View is TouchManager touchManager)
            {
                touchManager.ApplyRippleEffects((int)(touchManager.Width / 2), (int)(touchManager.Height / 2));
                if (touchManager.Content is SfComboBox comboBox)
                {
                    comboBox.IsDropDownOpen = !comboBox.IsDropDownOpen;
                }
            }
        }

        private async System.Threading.Tasks.Task OpenHyperlink(SfRichTextEditor editor)
        {
            var hyperlinkInfo = await editor.GetHyperlinkInfoAsync();
            if (hyperlinkInfo != null && !string.IsNullOrEmpty(hyperlinkInfo.Url))
            {
                if (Uri.TryCreate(hyperlinkInfo.Url, UriKind.Absolute, out var uri) &&
                    Uri.UriSchemeFile.Equals(uri.Scheme.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase))
                {
                    // Prevent local files from being opened.
                    return;
                }
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(hyperlinkInfo.Url);
            }
        }

        private async System.Threading.Tasks.Task RemoveHyperlink(SfRichTextEditor editor)
        {
            await editor.RemoveHyperlinkAsync();
        }
        private void SetToolbarItemEnabledState(SfToolbarItem item, bool isEnabled)
        {
            void UpdateToolbarItemState()
            {
                item.IsEnabled = isEnabled;
                if (item.DefaultView is DefaultToolbarItemView defaultView)
                {
                    defaultView.IsEnabled = isEnabled;
                }
            }

            if (Microsoft.Maui.ApplicationModel.MainThread.IsMainThread)
            {
                UpdateToolbarItemState();
            }
            else
            {
                Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(UpdateToolbarItemState);
            }
        }

        private async void InsertImage()
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }

            await editor.InsertImageFromToolbarAsync();
        }

        private async void ShowHyperlinkDialog()
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }
            var selectedText = await editor.GetSelectedText();
            var existingLink = await editor.GetHyperlinkInfoAsync();
            bool isEditing = existingLink != null;
            if (string.IsNullOrEmpty(selectedText) && existingLink != null)
            {
                selectedText = existingLink.Text;
            }
            var dialogContent = CreateHyperlinkDialogContent(existingLink, selectedText);
            _hyperlinkPopup = new SfPopup
            {
                WidthRequest = 300,
                HeightRequest = 260,
                HeaderTitle = isEditing ? SfRichTextEditorResources.GetLocalizedString("EditLink") : SfRichTextEditorResources.GetLocalizedString("InsertLink"),
                ContentTemplate = new Microsoft.Maui.Controls.DataTemplate(() => dialogContent),
                ShowFooter = true,
                AcceptButtonText = isEditing ? SfRichTextEditorResources.GetLocalizedString("Update") : SfRichTextEditorResources.GetLocalizedString("Insert"),
                AppearanceMode = PopupButtonAppearanceMode.TwoButton,
                DeclineButtonText = SfRichTextEditorResources.GetLocalizedString("Cancel"),
                HeaderHeight = 60,
                FooterHeight = 75,
                PopupStyle = new PopupStyle
                {
                    HeaderFontSize = 18,
                    HasShadow = true
                }
            };
            _hyperlinkPopup.SetBinding(SfPopup.EnableLiquidGlassEffectProperty, new Binding("EnableLiquidGlassEffect", BindingMode.Default, source: editor));
            if (!editor.EnableLiquidGlassEffect)
            {
                _hyperlinkPopup.PopupStyle.CornerRadius = 12;
            }
            _hyperlinkPopup.BindingContext = this;

            // Set up button commands
            _hyperlinkPopup.AcceptCommand = new Microsoft.Maui.Controls.Command(() => PopupAccept());
            _hyperlinkPopup.DeclineCommand = new Microsoft.Maui.Controls.Command(() => PopupCancel());

            // Handle popup opened event to set focus
            _hyperlinkPopup.Opened += OnHyperlinkPopupOpened;

            // Show the popup
            _hyperlinkPopup.Show();
        }
        private Microsoft.Maui.Controls.View CreateHyperlinkDialogContent(HyperlinkInfo? existingLink, string selectedText = "")
        {
            var mainLayout = new Microsoft.Maui.Controls.StackLayout
            {
                Spacing = 20,
                Padding = new Microsoft.Maui.Thickness(20, 0, 20, 0),
            };
            // Display Text Input
            var displayTextLayout = new SfTextInputLayout
            {
                ContainerType = ContainerType.Filled,
                InputViewPadding = new Microsoft.Maui.Thickness(-1, 0, -1, 0),
                HeightRequest = 50,
                ReserveSpaceForAssistiveLabels = false
            };
            var displayTextEntry = new Microsoft.Maui.Controls.Entry
            {
                Text = (string.IsNullOrEmpty(selectedText) ? existingLink?.Text ?? string.Empty : selectedText),
            };
            displayTextLayout.Content = displayTextEntry;
            displayTextLayout.Hint = SfRichTextEditorResources.GetLocalizedString("EnterDisplayText");

            // URL Input
            var urlLayout = new SfTextInputLayout
            {
                ContainerType = ContainerType.Filled,
                InputViewPadding = new Microsoft.Maui.Thickness(-1, 0, -1, 0),
                HeightRequest = 50,
                ReserveSpaceForAssistiveLabels = false
            };
            var urlEntry = new Microsoft.Maui.Controls.Entry
            {
                Text = existingLink?.Url ?? string.Empty,
                Keyboard = Microsoft.Maui.Keyboard.Url,
            };
            urlLayout.Content = urlEntry;
            urlLayout.Hint = SfRichTextEditorResources.GetLocalizedString("EnterURL");

            // Check for null and bind color property
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                displayTextEntry.SetBinding(Microsoft.Maui.Controls.Entry.TextColorProperty,
                    new Binding("TextColor",
                        BindingMode.Default,
                        source: editor.ToolbarSettings));
                urlEntry.SetBinding(Microsoft.Maui.Controls.Entry.TextColorProperty,
                   new Binding("TextColor",
                       BindingMode.Default,
                       source: editor.ToolbarSettings));
            }
            // Validation Label
            var validationLabel = new LabelAdv
            {
                TextColor = Colors.Red,
                FontSize = 12,
                IsVisible = false,
                Margin = new Microsoft.Maui.Thickness(0, 5, 0, 0)
            };

            // Add validation on text change
            urlEntry.TextChanged += (s, e) => ValidateHyperlinkInput(urlEntry, displayTextEntry, validationLabel);
            displayTextEntry.TextChanged += (s, e) => ValidateHyperlinkInput(urlEntry, displayTextEntry, validationLabel);

            mainLayout.Children.Add(displayTextLayout);
            mainLayout.Children.Add(urlLayout);
            mainLayout.Children.Add(validationLabel);
            return mainLayout;
        }

        private void ValidateHyperlinkInput(Microsoft.Maui.Controls.Entry urlEntry, Microsoft.Maui.Controls.Entry textEntry, Microsoft.Maui.Controls.Label validationLabel)
        {
            var url = urlEntry.Text?.Trim();
            var text = textEntry.Text?.Trim();

            if (string.IsNullOrEmpty(url) && string.IsNullOrEmpty(text))
            {
                validationLabel.IsVisible = false;
                return;
            }

            if (string.IsNullOrEmpty(text))
            {
                validationLabel.Text = SfRichTextEditorResources.GetLocalizedString("DisplayTextRequired");
                validationLabel.IsVisible = true;
                return;
            }

            if (string.IsNullOrEmpty(url))
            {
                validationLabel.Text = SfRichTextEditorResources.GetLocalizedString("URLRequired");
                validationLabel.IsVisible = true;
                return;
            }

            // Basic URL validation
            if (!HyperlinkManager.ValidateUrl(url))
            {
                validationLabel.Text = SfRichTextEditorResources.GetLocalizedString("ValidURLRequired");
                validationLabel.IsVisible = true;
                return;
            }

            validationLabel.IsVisible = false;
        }

        private void OnHyperlinkPopupOpened(object? sender, EventArgs e)
        {
            if (_hyperlinkPopup?.ContentTemplate?.CreateContent() is Microsoft.Maui.Controls.StackLayout stackLayout)
            {
                var displayTextLayout = stackLayout.Children.OfType<SfTextInputLayout>().FirstOrDefault();
                if (displayTextLayout?.Content is Microsoft.Maui.Controls.Entry displayTextEntry)
                {
                    displayTextEntry.Focus();
                    if (!string.IsNullOrEmpty(displayTextEntry.Text))
                    {
                        displayTextEntry.CursorPosition = displayTextEntry.Text.Length;
                    }
                }
            }
        }

        private void PopupCancel()
        {
            if (_editorRef?.TryGetTarget(out var editor) == true)
            {
                editor?.Focus();
            }
        }

        private async void PopupAccept()
        {
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
            {
                if (_hyperlinkPopup?.ContentTemplate?.CreateContent() is Microsoft.Maui.Controls.StackLayout stackLayout)
                {
                    var displayTextLayout = stackLayout.Children.OfType<SfTextInputLayout>().FirstOrDefault();
                    var urlLayout = stackLayout.Children.OfType<SfTextInputLayout>().LastOrDefault();
                    var displayTextEntry = displayTextLayout?.Content as Microsoft.Maui.Controls.Entry;
                    var urlEntry = urlLayout?.Content as Microsoft.Maui.Controls.Entry;

                    var text = displayTextEntry?.Text;
                    var url = urlEntry?.Text;

                    if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(text) && HyperlinkManager.ValidateUrl(url.Trim()))
                    {
                        var existingLink = await editor.GetHyperlinkInfoAsync();
                        if (existingLink != null)
                        {
                            // Edit the hyperlink
                            await editor.EditHyperlinkAsync(text, url, null, null);
                        }
                        else
                        {
                            // Insert new hyperlink
                            await editor.InsertHyperlinkAsync(url, text, null);
                        }
                        editor.Focus();
                    }
                }
            }
            if (_hyperlinkPopup != null)
            {
                _hyperlinkPopup.Opened -= OnHyperlinkPopupOpened;
                _hyperlinkPopup = null;
            }
        }

        private Microsoft.Maui.Controls.Entry? FindEntryRecursive(Microsoft.Maui.Controls.View view, string styleId)
        {
            if (view is Microsoft.Maui.Controls.Entry entry && entry.StyleId == styleId)
            {
                return entry;
            }

            if (view is Microsoft.Maui.Controls.Layout layout)
            {
                foreach (var child in layout.Children)
                {
                    var found = FindEntryRecursive((Microsoft.Maui.Controls.View)child, styleId);
                    if (found != null)
                        return found;
                }
            }
            else if (view is Microsoft.Maui.Controls.ContentView contentView && contentView.Content != null)
            {
                return FindEntryRecursive(contentView.Content, styleId);
            }
            else if (view is SfTextInputLayout sfTextInputLayout && sfTextInputLayout.Content != null)
            {
                return FindEntryRecursive(sfTextInputLayout.Content, styleId);
            }
            return null;
        }

        internal void OpenTableCreationDialog(SfToolbarItem toolbaritem)
        {
            if (_tableDimensionSelectionPopup == null)
            {
                _tableDimensionSelectionPopup = new TableDimensionSelectionPopup(_editorRef);
                _tableDimensionSelectionPopup.TableSelected -= TableSelectionPopup_TableSelected;
                _tableDimensionSelectionPopup.TableSelected += TableSelectionPopup_TableSelected;
            }

            if (toolbaritem != null && toolbaritem.DefaultView != null)
            {
                var position = PopupRelativePosition.AlignBottom;
                if (_editorRef != null && _editorRef.TryGetTarget(out var editor))
                {
                    position = (editor.ToolbarPosition == RichTextEditorToolbarPosition.Top) ? PopupRelativePosition.AlignBottom : PopupRelativePosition.AlignTop;
                }
                _tableDimensionSelectionPopup.ShowRelativeToView(toolbaritem.DefaultView, position, -80, 0);
            }
        }

        private async void TableSelectionPopup_TableSelected(object? sender, TableSelectionEventArgs e)
        {
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null && editor._tableManager != null)
            {
                await editor._tableManager.InsertTableAsync(e.Rows, e.Columns);
                editor.Focus();
                await editor._tableManager.ExecuteScriptAsync("moveCursorToFirstTableCell();");
            }
        }

        private void Picker_Opened(object sender, EventArgs e)
        {
        }


        internal void UpdateToolBarItemFlowDirection(bool isRtl)
        {
            if (_textColorPicker != null)
            {
                _textColorPicker.FlowDirection = isRtl ? Microsoft.Maui.FlowDirection.RightToLeft : Microsoft.Maui.FlowDirection.LeftToRight;
            }

            if (_backgroundColorPicker != null)
            {
                _backgroundColorPicker.FlowDirection = isRtl ? Microsoft.Maui.FlowDirection.RightToLeft : Microsoft.Maui.FlowDirection.LeftToRight;
            }

            if (_fontFamilyComboBox != null)
            {
                UpdateItemFlowDirection(_fontFamilyComboBox, isRtl);
            }

            if (_fontSizeComboBox != null)
            {
                UpdateItemFlowDirection(_fontSizeComboBox, isRtl);
            }

            if (_alignmentComboBox != null)
            {
                UpdateItemFlowDirection(_alignmentComboBox, isRtl);
            }

            if (_headingStyleComboBox != null)
            {
                UpdateItemFlowDirection(_headingStyleComboBox, isRtl);
            }


            if (_primaryToolbar != null)
            {
                foreach (var toolbarItem in _primaryToolbar.Items)
                {
                    if (toolbarItem is SfToolbarItem item)
                    {
                        if (item.Name == "DecreaseIndent" || item.Name == "IncreaseIndent")
                        {
                            if (item.View is TouchManager touchMgr &&
                                touchMgr.Content is Microsoft.Maui.Controls.Grid grid)
                            {
                                UpdateLabelText(grid.Children, isRtl);
                            }
                        }
                    }
                }
            }
        }

        internal void UpdateReadOnlyState(bool isReadOnly)
        {
            if (!Microsoft.Maui.ApplicationModel.MainThread.IsMainThread)
            {
                Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() => UpdateReadOnlyState(isReadOnly));
                return;
            }
            if (_primaryToolbar == null)
            {
                return;
            }

            _primaryToolbar.IsEnabled = !isReadOnly;

            if (_secondaryHyperlinkToolbar != null)
            {
                _secondaryHyperlinkToolbar.IsEnabled = !isReadOnly;
            }

        }

        internal void BindEnableLiquidGlassEffect(SfRichTextEditor editor)
        {
            Bind(editor, _primaryToolbar);
        }

        private static void Bind(SfRichTextEditor editor, SfToolbar toolbar)
        {
            if (toolbar == null) return;
            toolbar.SetBinding(SfToolbar.EnableLiquidGlassEffectProperty, new Binding("EnableLiquidGlassEffect", BindingMode.Default, source: editor));
        }

        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
        private void InitializeFontFamilyDropdown()
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }
            var fontFamilies = editor.FontFamilies;
            if (_fontFamilyComboBox != null)
            {
                _fontFamilyComboBox.DropdownWidth = 140;
                _fontFamilyComboBox.ItemsSource = fontFamilies;
                _fontFamilyComboBox.SelectedItem = fontFamilies.FirstOrDefault();
            }
        }

        private void InitializeFontSizeDropdown()
        {
            commonSizes = [SfRichTextEditorResources.GetLocalizedString("Default"), "8 pt", "10 pt", "12 pt", "14 pt", "18 pt", "24 pt", "36 pt"];
            if (_fontSizeComboBox != null)
            {
                _fontSizeComboBox.ItemsSource = commonSizes;
                _fontSizeComboBox.DropdownWidth = 80;
                _fontSizeComboBox.SelectedItem = SfRichTextEditorResources.GetLocalizedString("Default");
            }
        }

        internal void InitializeCodeBlockDropdown()
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }
            // Get language list from editor
            var languages = editor.CodeBlockLanguages?.ToList() ?? [];
            codeBlockLanguages = [.. languages.Select(lang => new CodeBlockLanguageOption(lang, lang))];

            if (_codeBlockComboBox != null)
            {
                _codeBlockComboBox.ItemsSource = codeBlockLanguages;
                if (codeBlockLanguages.Count > 0)
                {
                    int maxDropdownWidth = MeasureDropdownWidth(codeBlockLanguages, item => item.DisplayText, hasIcon: false, additionalPadding: 40);
                    _codeBlockComboBox.DropdownWidth = maxDropdownWidth;
                    _codeBlockComboBox.SelectedItem = codeBlockLanguages[0];
                }
            }

        }

        private void InitializeAlignmentDropdown()
        {
            alignmentOptions = new List<AlignmentOption>
            {
                new() { DisplayName = "\uE751", TextName = SfRichTextEditorResources.GetLocalizedString("AlignLeft"), Value = "left" },
                new() { DisplayName = "\uE752", TextName = SfRichTextEditorResources.GetLocalizedString("AlignCenter"), Value = "center" },
                new() { DisplayName = "\uE753", TextName = SfRichTextEditorResources.GetLocalizedString("AlignRight"), Value = "right" },
                new() { DisplayName = "\uE74F", TextName = SfRichTextEditorResources.GetLocalizedString("AlignJustify"), Value = "justify" },
            };
            if (_alignmentComboBox != null)
            {
                _alignmentComboBox.DropdownWidth = 125;
                _alignmentComboBox.ItemsSource = alignmentOptions;
                _alignmentComboBox.SelectedItem = alignmentOptions.FirstOrDefault();
            }
        }

        internal void InitializeHeadingStyleDropdown()
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }
            if (headingStyleOptions == null)
            {
                headingStyleOptions = new List<HeadingStyleOption>
                    {
                        new() { DisplayName = SfRichTextEditorResources.GetLocalizedString("Paragraph"), Value = RichTextEditorParagraphFormat.Paragraph, Level = 0 },
                        new() { DisplayName = SfRichTextEditorResources.GetLocalizedString("Heading1"), Value = RichTextEditorParagraphFormat.Heading1, Level = 1 },
                        new() { DisplayName = SfRichTextEditorResources.GetLocalizedString("Heading2"), Value = RichTextEditorParagraphFormat.Heading2, Level = 2 },
                        new() { DisplayName = SfRichTextEditorResources.GetLocalizedString("Heading3"), Value = RichTextEditorParagraphFormat.Heading3, Level = 3 },
                        new() { DisplayName = SfRichTextEditorResources.GetLocalizedString("Heading4"), Value = RichTextEditorParagraphFormat.Heading4, Level = 4 },
                    };
            }
            // Filter based on what the editor actually supports
            var supportedFormats = editor.ParagraphFormats;
            var formatNames = supportedFormats.Select(f => f.ToString().ToLower()).ToHashSet();
            var availableOptions = headingStyleOptions.Where(option =>
                formatNames.Contains(option.Value.ToString().ToLower())).ToList();
            if (_headingStyleComboBox != null)
            {
                _headingStyleComboBox.DropdownWidth = 100;
                var currentValue = _headingStyleComboBox.SelectedItem;
                _headingStyleComboBox.ItemsSource = availableOptions;
                if (currentValue is HeadingStyleOption headingInfo)
                {
                    // Find matching heading info by value
                    var restoredItem = availableOptions.FirstOrDefault(opt =>
                        opt.Value == headingInfo.Value);
                    _headingStyleComboBox.SelectedItem = restoredItem ?? availableOptions.FirstOrDefault();
                }
                else
                {
                    _headingStyleComboBox.SelectedItem = availableOptions.FirstOrDefault();
                }
            }
        }

        private int MeasureDropdownWidth<T>(IEnumerable<T> items, Func<T, string> textSelector, bool hasIcon = false, int additionalPadding = 0)
        {
            if (items == null || !items.Any())
            {
                return -1;
            }

            int maxWidth = 0;
            foreach (var item in items)
            {
                if (item != null)
                {
                    var text = textSelector(item);
                    if (!string.IsNullOrEmpty(text))
                    {
                        int textWidth = (int)Math.Ceiling(text.Measure(16).Width + (hasIcon ? 20 : 0) + additionalPadding);
                        if (textWidth > maxWidth)
                        {
                            maxWidth = textWidth;
                        }
                    }
                }
            }
            return maxWidth;
        }

        private void OnHeadingStyleSelectionChanged(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
        {
            if (_isUpdatingFontControls || _editorRef?.TryGetTarget(out var editor) != true)
            {
                return;
            }
            if (editor == null || e.AddedItems == null)
            {
                return;
            }
            editor.isPerformingToolbarAction = true;

            var selectedHeading = e.AddedItems.FirstOrDefault() as HeadingStyleOption;
            if (selectedHeading != null)
            {
                editor.ApplyParagraphFormat(selectedHeading.Value);
                RestoreEditorFocusAfterFontSelectionAsync(editor!);
            }
        }

        internal void SetEditor(SfRichTextEditor editor, RichTextEditorManager manager)
        {
            _editorRef = editor == null ? null : new WeakReference<SfRichTextEditor>(editor);
            _manager = manager;
            InitializeToolbar();
            if (editor != null)
            {
                UpdateFontDropdownsWithEditorData(editor);
            }
        }

        private void UpdateFontDropdownsWithEditorData(SfRichTextEditor editor)
        {
            if (_fontFamilyComboBox != null)
            {
                var availableFonts = editor.GetAvailableFonts();
                if (availableFonts.Count > 0)
                {
                    _fontFamilyComboBox.ItemsSource = availableFonts;
                    var editorDefaultFont = availableFonts.FirstOrDefault(f =>
                        f.DisplayText.Equals(editor.DefaultFontFamily, StringComparison.OrdinalIgnoreCase));
                    if (editorDefaultFont != null)
                    {
                        _fontFamilyComboBox.SelectedItem = editorDefaultFont;
                    }
                }
            }
            if (_fontSizeComboBox != null)
            {
                var commonSizes = editor.GetCommonFontSizes();
                if (commonSizes.Count > 0)
                {
                    _fontSizeComboBox.ItemsSource = commonSizes;
                    _fontSizeComboBox.SelectedItem = editor.DefaultFontSize;
                }
            }

            if (_codeBlockComboBox != null)
            {
                // Get language list from editor
                var languages = editor.CodeBlockLanguages?.ToList() ?? [];
                var languageOptions = languages.Select(lang => new CodeBlockLanguageOption(lang, lang)).ToList();
                _codeBlockComboBox.ItemsSource = languageOptions;
                if (languageOptions.Count > 0)
                {
                    _codeBlockComboBox.SelectedItem = languageOptions.FirstOrDefault();
                }
            }

        }
        internal void UpdateToolbarState(RichTextEditorFormatType? formatStatus = null)
        {
            if (!_isInitialized || formatStatus == null)
            {
                return;
            }
            if (_primaryToolbar?.IsVisible == true)
            {
                UpdatePrimaryToolbarState(formatStatus);
            }
        }

        private void UpdatePrimaryToolbarState(RichTextEditorFormatType formatStatus)
        {
            if (_primaryToolbar == null)
            {
                return;
            }

            if (formatStatus.BlockFormatting != null && formatStatus.BlockFormatting.IsCodeBlock)
            {
                HandleCodeBlockStatus(true);
                UpdateCodeBlockButtonState(true);
            }
            else
            {
                UpdateCodeBlockButtonState(false);
                var toolbarItems = _primaryToolbar.Items.OfType<SfToolbarItem>();
                UpdateToolbarState(toolbarItems, formatStatus);
                UpdateFontControls(formatStatus);
                UpdateParagraphControls(formatStatus);
                UpdateHeadingControls(formatStatus.BlockFormatting);
                UpdateListControls(formatStatus.ListFormatting);
            }
        }

        internal void UpdateCodeBlockButtonState(bool isInCodeBlock)
        {
            if (_primaryToolbar?.Items == null) return;
            var codeBlockButton = _primaryToolbar.Items
                .FirstOrDefault(x => x is SfToolbarItem item && item.Name == "CodeBlock") as SfToolbarItem;
            if (codeBlockButton != null)
            {
                SetFormatState(isInCodeBlock, codeBlockButton);
            }
            if (codeBlockButton?.View is Microsoft.Maui.Controls.Border border && border.Content is TouchManager touchManager)
            {
                touchManager.IsSelected = isInCodeBlock;
            }
        }

        private void UpdateToolbarState(IEnumerable<SfToolbarItem> items, RichTextEditorFormatType formatStatus)
        {
            foreach (var item in items)
            {
                if (item.Name == "Bold")
                {
                    SetFormatState(formatStatus.IsBold, item);
                }
                else if (item.Name == "Italic")
                {
                    SetFormatState(formatStatus.IsItalic, item);
                }
                else if (item.Name == "Underline")
                {
                    SetFormatState(formatStatus.IsUnderline, item);
                }
                else if (item.Name == "Strikethrough")
                {
                    SetFormatState(formatStatus.IsStrikethrough, item);
                }
                else if (item.Name == "Superscript")
                {
                    SetFormatState(formatStatus.IsSuperscript, item);
                }
                else if (item.Name == "Subscript")
                {
                    SetFormatState(formatStatus.IsSubscript, item);
                }
            }
        }
        internal void UpdateHistoryState(bool canUndo, bool canRedo)
        {
            if (_primaryToolbar?.Items == null) return;
            var toolbarItems = _primaryToolbar.Items.OfType<SfToolbarItem>();
            foreach (var item in toolbarItems)
            {
                // Use name-based identification since we've stored the action information in the Name property
                switch (item.Name)
                {
                    case "Undo":
                        SetToolbarItemEnabledState(item, canUndo);
                        break;
                    case "Redo":
                        SetToolbarItemEnabledState(item, canRedo);
                        break;
                }
            }
        }
        private void SetFormatState(bool isEnabled, SfToolbarItem item)
        {
            if (item == null)
            {
                return;
            }
            string? oppositeAction = null;
            if (item.DefaultView is DefaultToolbarItemView button)
            {
                button.IsSelected = isEnabled;
            }
            if (isEnabled)
            {
                if (item.Name == "Superscript")
                {
                    oppositeAction = "Subscript";
                }
                else if (item.Name == "Subscript")
                {
                    oppositeAction = "Superscript";
                }

                if (oppositeAction != null && _primaryToolbar != null)
                {
                    foreach (var toolbarItem in _primaryToolbar.Items.OfType<SfToolbarItem>())
                    {
                        if (toolbarItem.Name == oppositeAction)
                        {
                            if (toolbarItem.DefaultView is DefaultToolbarItemView oppositeButton)
                            {
                                oppositeButton.IsSelected = false;
                                break;
                            }
                        }
                    }
                }
            }
        }

        internal void HandleCodeBlockStatus(bool isInCodeBlock)
        {

            if (_primaryToolbar == null || _primaryToolbar.Items == null)
            {
                return;
            }

            string[] disabledDuringCodeBlock = {
                                "Bold", "Italic", "Underline", "Strikethrough", "Subscript",
                                "Superscript", "ClearFormat", "TextColor", "HighlightColor", "FontFamily",
                                "FontSize", "TextAlignment", "ParagraphFormat", "IncreaseIndent", "DecreaseIndent",
                                "BulletList", "NumberList", "Image", "Hyperlink", "Table", "Alignment", "HeadingStyle",
                               };
            foreach (var item in _primaryToolbar.Items)
            {
                if (item is SfToolbarItem toolbarItem && !string.IsNullOrEmpty(toolbarItem.Name))
                {
                    if (toolbarItem.Name == "Undo" || toolbarItem.Name == "Redo")
                    {
                        continue;
                    }
                    bool shouldDisable = isInCodeBlock &&
                                        disabledDuringCodeBlock.Contains(toolbarItem.Name);
                    SetToolbarItemEnabledState(toolbarItem, !shouldDisable);
                }
            }
        }
        private void UpdateColorPickerSelections(RichTextEditorFormatType formatStatus)
        {
            if (_textColorPicker != null && formatStatus.TextColor != null)
            {
                _textColorPicker.SelectedColor = formatStatus.TextColor;
            }
            if (_backgroundColorPicker != null && formatStatus.HighlightedColor != null)
            {
                _backgroundColorPicker.SelectedColor = formatStatus.HighlightedColor;
            }

        }

        private void UpdateFontControls(RichTextEditorFormatType formatStatus)
        {
            _isUpdatingFontControls = true;
            if (!string.IsNullOrEmpty(formatStatus.FontFamily))
            {
                if (_editorRef?.TryGetTarget(out var editor) == true && editor != null)
                {
                    var fontFamilies = editor.FontFamilies;
                    var selectedFont = fontFamilies.FirstOrDefault(f =>
                       f.DisplayText.Equals(formatStatus.FontFamily, StringComparison.OrdinalIgnoreCase));
                    if (selectedFont != null)
                    {
                        if (_fontFamilyComboBox != null)
                        {
                            _fontFamilyComboBox.SelectedItem = selectedFont;
                        }
                    }
                    else
                    {
                        // If no match found, select the first font in the collection
                        if (_fontFamilyComboBox != null)
                        {
                            _fontFamilyComboBox.SelectedItem = fontFamilies.FirstOrDefault();
                        }
                    }
                }
            }

            // Update font size
            if (_fontSizeComboBox != null && !string.IsNullOrEmpty(formatStatus.FontSize))
            {
                _fontSizeComboBox.SelectedItem = formatStatus.FontSize.Replace("px", " pt");
                // Show the converted font size text in the combo box
                _fontSizeComboBox.Text = formatStatus.FontSize.Replace("px", " pt");
            }
            _isUpdatingFontControls = false;
        }
        private void UpdateParagraphControls(RichTextEditorFormatType formatStatus)
        {
            _isUpdatingFontControls = true;
            // Update alignment
            if (_alignmentComboBox != null && formatStatus.ParagraphFormatting != null)
            {
                var alignmentOptions = (_alignmentComboBox.ItemsSource as List<AlignmentOption>);
                if (alignmentOptions != null)
                {
                    var currentAlignment = formatStatus.ParagraphFormatting.Alignment.ToString().ToLowerInvariant();
                    var selectedAlignment = alignmentOptions.FirstOrDefault(a =>
                        a.Value.Equals(currentAlignment, StringComparison.OrdinalIgnoreCase));
                    if (selectedAlignment != null)
                    {
                        _alignmentComboBox.SelectedItem = selectedAlignment;
                    }
                }
            }
            _isUpdatingFontControls = false;
        }

        private void UpdateHeadingControls(BlockFormattingStatus? blockFormatting)
        {
            if (blockFormatting == null) return;
            _isUpdatingFontControls = true;

            // Update heading style using new discriminated structure
            if (_editorRef?.TryGetTarget(out var editor) == true && editor != null && headingStyleOptions != null)
            {

                HeadingStyleOption? selectedHeading = null;
                if (blockFormatting.HasMixedBlocks || blockFormatting.BlockType == "mixed")
                {
                    if (_headingStyleComboBox != null)
                    {
                        _headingStyleComboBox.SelectedItem = null;
                    }
                    _isUpdatingFontControls = false;
                    return;
                }
                if (blockFormatting.HeadingLevel > 0)
                {
                    // Find heading by level
                    selectedHeading = headingStyleOptions.FirstOrDefault(h => h.Level == blockFormatting.HeadingLevel);
                }
                else
                {
                    // Default to paragraph
                    selectedHeading = headingStyleOptions.FirstOrDefault(h => h.Value == RichTextEditorParagraphFormat.Paragraph);
                }
                if (selectedHeading != null && _headingStyleComboBox != null && _headingStyleComboBox.SelectedItem != selectedHeading)
                {
                    _headingStyleComboBox.SelectedItem = selectedHeading;
                }
            }
            _isUpdatingFontControls = false;
        }

        private void UpdateListControls(ListFormattingStatus? listFormatting)
        {
            if (_primaryToolbar == null || listFormatting == null || _primaryToolbar.Items == null)
                return;

            var toolbarItems = _primaryToolbar.Items.OfType<SfToolbarItem>();
            foreach (var item in toolbarItems)
            {
                switch (item.Name)
                {
                    case "BulletList":
                        SetFormatState(listFormatting.IsUnorderedList, item);
                        break;
                    case "NumberList":
                        SetFormatState(listFormatting.IsOrderedList, item);
                        break;
                }
            }
        }

        private async Task RestoreEditorFocusAfterColorSelectionAsync(SfRichTextEditor editor)
        {
            if (editor.isInitialPropertiesApplied)
            {
                if (Microsoft.Maui.ApplicationModel.MainThread.IsMainThread)
                {
                    await RestoreEditorFocusInternalAsync(editor);
                }
                else
                {
                    await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await RestoreEditorFocusInternalAsync(editor);
                    });
                }
            }
        }

        private async Task RestoreEditorFocusInternalAsync(SfRichTextEditor editor)
        {
            await Task.Delay(200);
            editor.Focus();
        }

        internal void UpdateInitialTextColorPickerSelectionColor(Color color)
        {
            // Set Text Color picker Initial Selection Color
            if(_textColorPicker!= null)
            {
                _textColorPicker.SelectedColor = color;
            }
        }

        internal void UpdateInitialHighlightColorPickerSelectionColor(Color color)
        {
            if (_backgroundColorPicker != null)
            {
                _backgroundColorPicker.SelectedColor = color;
            }
        }

        internal void SetToolbarPosition(RichTextEditorToolbarPosition position)
        {
        }

        internal void UpdateFontFamilySource(IList<RichTextEditorFontStyle> fontFamilies)
        {
            if (_fontFamilyComboBox != null)
            {
                _fontFamilyComboBox.ItemsSource = fontFamilies;
                _fontFamilyComboBox.SelectedItem = fontFamilies.FirstOrDefault();
            }
        }
        internal void UpdateCodeBlockLanguageList()
        {
            if ((_editorRef?.TryGetTarget(out var editor) ?? false) && editor != null)
            {
                // Update the code block dropdown with new language list
                InitializeCodeBlockDropdown();
                if (_codeBlockComboBox != null && codeBlockLanguages != null)
                {
                    int newWidth = MeasureDropdownWidth(codeBlockLanguages, item => item.DisplayText, hasIcon: false, additionalPadding: 40);
                    _codeBlockComboBox.DropdownWidth = newWidth;
                }
            }
        }
        internal void SetToolbarComboBoxDropdownWidth()
        {
            if (_editorRef?.TryGetTarget(out var editor) != true || editor == null)
            {
                return;
            }

            if (_fontFamilyComboBox != null)
            {
                int measuredWidth = MeasureDropdownWidth(editor.FontFamilies, font => font.DisplayText, hasIcon: false, additionalPadding: 20);
                _fontFamilyComboBox.DropdownWidth = measuredWidth > 140 ? measuredWidth : 140;
            }

            if (_fontSizeComboBox != null && commonSizes != null)
            {
                int measuredWidth = MeasureDropdownWidth(commonSizes, size => size, hasIcon: false, additionalPadding: 30);
                _fontSizeComboBox.DropdownWidth = measuredWidth > 80 ? measuredWidth : 80;
            }

            if (_alignmentComboBox != null && alignmentOptions != null)
            {
                int measuredWidth = MeasureDropdownWidth(alignmentOptions, option => option.TextName, hasIcon: true, additionalPadding: 20);
                _alignmentComboBox.DropdownWidth = measuredWidth > 125 ? measuredWidth : 125;
            }

            if (_headingStyleComboBox != null && headingStyleOptions != null)
            {
                int measuredWidth = MeasureDropdownWidth(headingStyleOptions, option => option.DisplayName, hasIcon: false, additionalPadding: 20);
                _headingStyleComboBox.DropdownWidth = measuredWidth > 100 ? measuredWidth : 100;
            }
        }

        protected override Microsoft.Maui.Graphics.Size ArrangeOverride(Microsoft.Maui.Graphics.Rect bounds)
        {
            SetToolbarComboBoxDropdownWidth();
            return base.ArrangeOverride(bounds);
        }
        #endregion
    }
}
