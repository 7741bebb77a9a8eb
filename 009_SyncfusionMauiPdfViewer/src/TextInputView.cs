using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internal;
using Microsoft.Maui.Handlers;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Editor-based text box for multi-line fields; it also applies password entry and insets on
    /// the platform view.
    /// </summary>
    internal sealed class TextInputView : Microsoft.Maui.Controls.Editor
    {
        /// <summary>
        /// Widget that hold the text field information.
        /// </summary>
        Widget textFieldWidget;

        /// <summary>
        /// Indicates the text field instance of the widget.
        /// </summary>
        TextFormField textField;

        /// <summary>
        /// Displays text input view.
        /// </summary>
        /// <param name="widget">Widget containing text field information.</param>
        internal TextInputView(Widget widget)
        {
            if (widget.Field is TextFormField textField)
            {
                this.textField = textField;
                this.BindingContext = widget;
                this.SetBinding(TextColorProperty, BindingHelper.CreateBinding("ForegroundColor", (Widget widget) => widget.ForegroundColor));
                this.HorizontalTextAlignment = TextBoxWidgetView.GetTextAlignment(textField.TextAlignment);
                this.textFieldWidget = widget;
                // The font is scaled with the page so the text stays in proportion to the zoomed
                // widget.
                this.FontSize = textField.FontSize * this.textFieldWidget.Field.PageSizeMultiplier;
                this.TextChanged += this.TextInputView_TextChanged;
                // Zero or less means no limit, so the Editor's default MaxLength is kept.
                if (textField.MaxLength > 0)
                    this.MaxLength = textField.MaxLength;
                this.Margin = 0;
                this.IsSpellCheckEnabled = false;
                this.IsTextPredictionEnabled = false;
                this.VerticalTextAlignment = textField.IsMultiLine ? TextAlignment.Start : TextAlignment.Center;
            }
        }

        private void TextInputView_TextChanged(object? sender, TextChangedEventArgs e)
        {
            if (this.textField != null)
                this.textField.IntermediateText = e.NewTextValue;
        }

        /// <inheritdoc/>
        protected override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
            if (this.Handler != null)
            {
                // The platform settings below apply only when the handler is an EditorHandler, not
                // an EntryHandler.
#if IOS || MACCATALYST
                if (!(this.Handler is EntryHandler))
                {
                        if (this.Handler is EditorHandler editorHandler && this.textField != null)
                        {
                                editorHandler.PlatformView.SecureTextEntry = this.textField.IsPassword;
                                if (this.textField.IsMultiLine)
                                {
                                        // Left and right insets of a fifth of the font size, e.g.
                                        // 2 points at a 10-point font.
                                        editorHandler.PlatformView.TextContainerInset = new UIKit.UIEdgeInsets(0, (int)(this.FontSize * 0.2), 0, (int)(this.FontSize * 0.2));
                                }
                        }
                }
#endif
                if (this.textField != null)
                        this.Text = this.textField.Text;
            }
        }

        private void ClearListeners()
        {
        }

        /// <summary>
        /// Dispose the text input view.
        /// </summary>
        internal void Dispose()
        {
            this.textFieldWidget = null;
            this.textField = null;
            this.TextChanged -= this.TextInputView_TextChanged;
            this.ClearListeners();
        }
    }
}
