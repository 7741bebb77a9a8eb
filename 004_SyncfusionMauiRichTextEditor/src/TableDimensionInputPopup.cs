using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics.Platform;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Core;
using Microsoft.Maui;
#if MAUI_ON_MACOS
using Microsoft.Maui.Graphics;
#else
using Syncfusion.Maui.Graphics;
#endif

namespace Syncfusion.Maui.RichTextEditor
{
    internal class TableDimensionInputPopup : SfPopup, IThemeElement
    {
        private SfTextInputLayout? rowEntry;
        private SfTextInputLayout? colEntry;
        internal static readonly BindableProperty GlassBackgroundProperty =
           BindableProperty.Create(nameof(GlassBackground), typeof(Color), typeof(TableDimensionSelectionPopup), Colors.Transparent, BindingMode.TwoWay);
        internal new Color GlassBackground
        {
            get { return (Color)GetValue(GlassBackgroundProperty); }
            set { SetValue(GlassBackgroundProperty, value); }
        }
        private WeakReference<SfRichTextEditor>? _editorRef;
        internal event EventHandler<TableSelectionEventArgs>? TableSelected;
        #region Constructor
        internal TableDimensionInputPopup(WeakReference<SfRichTextEditor> editorRef)
        {
            ThemeElement.InitializeThemeResources(this, "SfRichTextEditorTheme");
            this.SetDynamicResource(GlassBackgroundProperty, $"{StaticResourceKey.SfRichTextEditorGlassBackground}");
            _editorRef = editorRef;

            ConfigurePopupProperties();
            CreateTemplate();
        }

        private void ConfigurePopupProperties()
        {
            this.HeaderTitle = SfRichTextEditorResources.GetLocalizedString("InsertTable");
            this.ShowHeader = true;
            this.PopupStyle = new PopupStyle();
            this.ShowOverlayAlways = false;
            this.WidthRequest = 360 ;
            this.HeightRequest = 328 ;
            this.ShowFooter = true;
            this.AppearanceMode = PopupButtonAppearanceMode.TwoButton;
            this.DeclineButtonText = SfRichTextEditorResources.GetLocalizedString("Cancel");
            this.AcceptButtonText = SfRichTextEditorResources.GetLocalizedString("Insert");
                this.PopupStyle.HasShadow = true;
            this.ShowCloseButton = true;
            if (_editorRef != null && _editorRef.TryGetTarget(out var editor) && editor.ToolbarSettings != null)
            {
                this.SetBinding(SfPopup.EnableLiquidGlassEffectProperty, new Binding(nameof(SfRichTextEditor.EnableLiquidGlassEffect), source: editor));
                this.PopupStyle.CloseButtonIconStroke = editor.ToolbarSettings.CloseIconColor;
            }
            if (!EnableLiquidGlassEffect)
            {
                this.PopupStyle.CornerRadius = 0 ;
            }
        }
        #endregion
        #region Template
        private void CreateTemplate()
        {
            var layout = new StackLayout()
            {
                Margin = new Thickness { Left = 20, Top = 10, Right = 20, Bottom = 0 },
                Spacing = 10 ,
            };

            colEntry = this.CreateNumericEntry(SfRichTextEditorResources.GetLocalizedString("NumberOfColumns"));
            rowEntry = this.CreateNumericEntry(SfRichTextEditorResources.GetLocalizedString("NumberOfRows"));

            if (EnableLiquidGlassEffect)
            {
                var columnGlassEffectView = EnableGlassEffect(colEntry);
                var rowGlassEffectView = EnableGlassEffect(rowEntry);
                layout.Add(columnGlassEffectView);
                layout.Add(rowGlassEffectView);
            }
            else
            {
                layout.Add(colEntry);
                layout.Add(rowEntry);
            }
            this.AcceptCommand = new Command(CreateTable);
            this.ContentTemplate = new DataTemplate(() => layout);
        }
        /// <summary>
        /// Wraps the given input layout in a glass effect view.
        /// </summary>
        private SfGlassEffectView EnableGlassEffect(SfTextInputLayout content)
        {
            var effectView = new SfGlassEffectView
            {
                EffectType = LiquidGlassEffectType.Regular,
                BackgroundColor = GlassBackground,
                Content = content
            };
            return effectView;
        }
        private SfTextInputLayout CreateNumericEntry(string hint)
        {
            var entry = new SfNumericEntry
            {
                Value = 1,
                Background = Colors.Transparent,
                MaximumNumberDecimalDigits = 0,
                Minimum = 1,
                ShowClearButton = false,
                AllowNull = false,
                UpDownPlacementMode = NumericEntryUpDownPlacementMode.Inline,
            };

            // Set IsLiquidGlassEffectEnabled
            if (_editorRef != null && _editorRef.TryGetTarget(out var editor))
            {
                entry.IsLiquidGlassEffectEnabled = editor.EnableLiquidGlassEffect;
            }

            var inputLayout = new SfTextInputLayout
            {
                Content = entry,
                ContainerType = ContainerType.None,
                Margin = new Thickness { Left = 6, Top = 0, Right = 6, Bottom = 0 },
                InputViewPadding = new Thickness { Top = 16, Left = -1, Right = 6, Bottom = 10 },
                Hint = hint,
                IsHintAlwaysFloated = true,
                ReserveSpaceForAssistiveLabels = false,
            };

            var hintLabelStyle = new LabelStyle()
            {
                FontSize = 18,
            };
            if (_editorRef != null && _editorRef.TryGetTarget(out var editor1) && editor1.ToolbarSettings != null)
            {
                hintLabelStyle.SetBinding(LabelStyle.TextColorProperty, new Microsoft.Maui.Controls.Binding(nameof(RichTextEditorToolbarSettings.TextColor), source: editor1.ToolbarSettings));
            }
            inputLayout.HintLabelStyle = hintLabelStyle;
            return inputLayout;
        }
        #endregion
        #region Helper methods
        private void CreateTable()
        {
            if (rowEntry == null || string.IsNullOrEmpty(rowEntry.Text)|| colEntry == null || string.IsNullOrEmpty(colEntry.Text))
                return;
            if (int.TryParse(rowEntry.Text.ToString(), out var rows) &&
                int.TryParse(colEntry.Text.ToString(), out var columns))
            {
                this.IsOpen = false;
                TableSelected?.Invoke(this, new TableSelectionEventArgs(rows, columns));
                
                // Reset the entries to their default value
                if (rowEntry?.Content is SfNumericEntry numericRow)
                {
                    numericRow.Value = 1;
                }
                if (colEntry?.Content is SfNumericEntry numericCol)
                {
                    numericCol.Value = 1;
                }
            }
        }
        #endregion

        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
    }
}
