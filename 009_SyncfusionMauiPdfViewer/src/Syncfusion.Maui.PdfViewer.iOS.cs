namespace Syncfusion.Maui.PdfViewer {
    /// <summary>
    /// Single-line editor for a text form field; only a widget whose Field is a TextFormField gets
    /// configured, any other widget leaves the entry with default settings.
    /// </summary>
    internal sealed class UISingleLineTextInputView : Microsoft.Maui.Controls.Entry {
        /// <summary>
        /// Gets or sets the text form field.
        /// </summary>
        private TextFormField textField;
        /// <summary>
        /// Initializes a new instance of the <see cref="UISingleLineTextInputView"/> class.
        /// </summary>
        /// <param name="widget">The form field widget.</param>
        internal UISingleLineTextInputView(Widget widget)
        {
            TextFormField textField = widget.Field as TextFormField;

            if (textField != null)
            {
                this.textField = textField;
                // The widget is kept as binding context so bindings on this entry resolve against
                // it rather than the field.
                BindingContext = widget;
                TextColor = widget.ForegroundColor;
                // Keeps the text color in sync when the widget's foreground color changes later;
                // this handler is detached in Dispose.
                widget.PropertyChanged += this.FormItem_PropertyChanged;
                HorizontalTextAlignment = TextBoxWidgetView.GetTextAlignment(textField.TextAlignment);
                IsPassword = textField.IsPassword;
                Text = textField.Text;

                // A MaxLength of zero or less means no limit, so the entry keeps its own default.
                if (textField.MaxLength > 0)
                {
                    MaxLength = textField.MaxLength;
                }

                Margin = 0;
                // Font size is scaled by the page size multiplier so the typed text matches the
                // size drawn on the page.
                FontSize = textField.FontSize * textField.PageSizeMultiplier;
                IsSpellCheckEnabled = false;
                IsTextPredictionEnabled = false;
                TextChanged += this.UISingleLineTextInputView_TextChanged;
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center;
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the FormItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void FormItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ForegroundColor")
            {
                Widget formItem = sender as Widget;

                if (formItem != null)
                {
                    this.TextColor = formItem.ForegroundColor;
                }
            }
        }

        /// <summary>
        /// Dispose the entry and its properties.
        /// </summary>
        internal void Dispose()
        {
            TextChanged -= this.UISingleLineTextInputView_TextChanged;
            if (BindingContext is Widget widget)
            {
                widget.PropertyChanged -= this.FormItem_PropertyChanged;
            }

            this.textField = null;
        }

        /// <summary>
        /// Handles the TextChanged event of the UISingleLineTextInputView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Microsoft.Maui.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void UISingleLineTextInputView_TextChanged(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
        {
            if (this.textField != null)
            {
                // Edits go to IntermediateText, not Text, so the field value is only set once the
                // edit is committed elsewhere.
                this.textField.IntermediateText = e.NewTextValue;
            }
        }
    }
}
