/*
 * Hosts the editable input for a PDF text field inside a borderless SfTextInputLayout. The input
 * is created once, on the first size allocation: a TextInputView for multi-line fields or a
 * UISingleLineTextInputView otherwise. After that, field changes to Text, ReadOnly and IsHidden
 * are dispatched into the input. The input is read-only whenever the field is read-only or
 * UpdateInteractionEnabled has turned editing off. Typed text is written back to the field only
 * when the input loses focus, and focus changes are reported to the field. Dispose unhooks the
 * handlers and removes the hosted input.
 */
using System;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics.Platform;
using Graphics = Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics;
using Syncfusion.Pdf.Graphics;
using Microsoft.Maui.Hosting;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internal;
using Size = Microsoft.Maui.Graphics.Size;
using Syncfusion.Maui.Core.Internals;
using Font = Microsoft.Maui.Font;

namespace Syncfusion.Maui.PdfViewer
{
        /// <summary>
        /// TextBoxWidgetView class.
        /// </summary>
        internal sealed class TextBoxWidgetView : FormWidgetView
        {
                /// <summary>
                /// Instance of the input view to show text input and text area widget like text field.
                /// </summary>
                private Microsoft.Maui.Controls.InputView? textInputView;

                /// <summary>
                /// Instance of TextInputLayout that hosts the text input view.
                /// </summary>
                private SfTextInputLayout? layout;

                /// <summary>
                /// Flag to indicate if tap forwarder is wired.
                /// </summary>
                private bool tapForwarderWired;

                /// <summary>
                /// Flag to maintain state of text input whether is allowed to edit or not.
                /// </summary>
                private bool allowEdit = true;

                /// <summary>
                /// Initializes a new instance of the <see cref="TextBoxWidgetView"/> class.
                /// </summary>
                /// <param name="widget">Text widget instance that holds the text field.</param>
                internal TextBoxWidgetView(Widget widget) : base(widget)
                {
                        this.Widget.PropertyChanged += this.Widget_PropertyChanged;
                }

                /// <summary>
                /// Handles when widget property changed.
                /// </summary>
                private void Widget_PropertyChanged(object? sender, PropertyChangedEventArgs e)
                {
                        // Runs for any widget property and copies the widget background onto the
                        // view.
                        this.BackgroundColor = this.Widget.BackgroundColor;
                }

                /// <summary>
                /// Called when the layout is invalidated. Used to remeasure and reposition control children.
                /// </summary>
                protected override void OnSizeAllocated(double width, double height)
                {
                        base.OnSizeAllocated(width, height);
                        // Padding equals the scaled border width, for example 2 × 1.5 = 3, so the
                        // input sits inside the drawn border.
                        this.Padding = (float)(Widget.BorderWidth * Widget.Field.PageSizeMultiplier);
                        // The input is created only once; later size allocations only update the
                        // padding.
                        if (this.textInputView == null)
                                this.Initialize();
                }

                /// <summary>
                /// Called when the form field property changed.
                /// </summary>
                internal override void OnFieldPropertyChanged(string value)
                {
                        base.OnFieldPropertyChanged(value);
                        // Changes that arrive before the input exists are dropped; Initialize
                        // reads the current read-only state when it creates the input.
                        if (this.textInputView != null)
                        {
                                var widget = this.Widget;
                                if (widget.Field is TextFormField textField)
                                {
                                        if (value == "Text")
                                                this.Dispatch(() =>
                                                {
                                                        this.textInputView.Text = textField.Text;
                                                });
                                        else if (value == "ReadOnly")
                                                this.Dispatch(() =>
                                                {
                                                        // Keeps allowEdit in force, so a field that becomes
                                                        // editable stays read-only while interaction is
                                                        // disabled.
                                                        this.textInputView.IsReadOnly = textField.ReadOnly || !this.allowEdit;
                                                });
                                        else if (value == "IsHidden")
                                                this.Dispatch(() =>
                                                {
                                                        // Hiding affects only the input control, not the
                                                        // whole widget view.
                                                        this.textInputView.IsVisible = !textField.IsHidden;
                                                });
                                }
                        }
                }

                /// <summary>
                /// Remove Focused state from textbox widgets. 
                /// </summary>
                internal void RemoveFocus()
                {
                        // Does nothing until Initialize has created the input.
                        this.textInputView?.Unfocus();
                }

                /// <summary>
                ///  Update the interaction enabled state
                /// </summary>
                /// <param name="value">Flag to update interaction value.</param>
                internal void UpdateInteractionEnabled(bool value)
                {
                        // allowEdit is always stored so later read-only changes respect it; once
                        // the input exists it is also updated directly.
                        this.allowEdit = value;
                        if (this.textInputView != null)
                        {
                                var widget = this.Widget;
                                if (widget.Field is TextFormField textField)
                                {
                                        this.Dispatch(() =>
                                        {
                                                // Uses the passed value, which matches the allowEdit
                                                // just stored, together with the field's own
                                                // ReadOnly.
                                                this.textInputView.IsReadOnly = textField.ReadOnly || !value;
                                        });
                                        return;
                                }
                        }
                }

                /// <summary>
                /// Initialize textbox widget.
                /// </summary>
                private void Initialize()
                {
                        // Only text form fields get an input; for any other field nothing is
                        // created and no layout is added.
                        if (this.Widget.Field is TextFormField textField)
                        {
                                if (textField.IsMultiLine)
                                {
                                        this.textInputView = new TextInputView(this.Widget);
                                }
                                else
                                {
                                        this.textInputView = new UISingleLineTextInputView(Widget);
                                }
                        }
                        if (this.textInputView != null)
                        {
                                // Initial read-only state follows the same rule as the later
                                // updates: field read-only or editing disabled.
                                this.textInputView.IsReadOnly = this.Widget.Field.ReadOnly || !this.allowEdit;
                                // Unfocused commits the text to the field and Focused reports
                                // focus; Dispose removes these handlers.
                                this.textInputView.Unfocused += this.TextInputView_Unfocused;
                                this.textInputView.Focused += this.TextInputView_Focused;
                                this.textInputView.SizeChanged += this.TextInputView_SizeChanged;
                                // A minimum of 1 lets the input shrink to very small widget
                                // heights; its height starts at the view's current height.
                                this.textInputView.MinimumHeightRequest = 1.0;
                                this.textInputView.HeightRequest = this.Height;
                                // No strokes, no space for assistive labels, and a transparent
                                // filled container, so only the text shows inside the widget's own
                                // border. The −4 top padding moves the input up.
                                this.layout = new Syncfusion.Maui.Core.SfTextInputLayout()
                                {
                                        ReserveSpaceForAssistiveLabels = false,
                                        OutlineCornerRadius = 0,
                                        ContainerType = Syncfusion.Maui.Core.ContainerType.Filled,
                                        ContainerBackground = new Microsoft.Maui.Controls.SolidColorBrush(Microsoft.Maui.Graphics.Colors.Transparent),
                                        InputViewPadding = new Microsoft.Maui.Thickness(2, 0, 2, 0),
                                        Padding = new(0, -4, 0, 0),
                                        FocusedStrokeThickness = 0,
                                        UnfocusedStrokeThickness = 0,
                                        Content = this.textInputView
                                };
                                this.Children.Add(this.layout);
                        }
                }

        /// <summary>
        /// Handles text input view size changed.
        /// </summary>
        /// <param name="sender">Instance of EventArgs.</param>
        /// <param name="e">Instance of EventArgs.</param>
        private void TextInputView_SizeChanged(object? sender, EventArgs e)
        {
                // Forces the height back to the view's height whenever it drifts; a negative
                // HeightRequest is left alone.
                if (this.textInputView != null && this.textInputView.HeightRequest >= 0 && this.textInputView.HeightRequest != this.Height)
                        this.textInputView.HeightRequest = this.Height;
                if (this.textInputView != null && this.textInputView.Parent is SfTextInputLayout layout && this.textInputView.WidthRequest >= 0)
                {
                        // Compares widths as whole numbers: the requested width plus horizontal
                        // margins against the layout's width. Sub-unit differences are ignored;
                        // for example, 99.6 and 99.2 both truncate to 99, so nothing changes.
                        if ((int)(this.textInputView.WidthRequest + this.textInputView.Margin.Left + this.textInputView.Margin.Right) != (int)layout.Bounds.Width)
                                this.textInputView.WidthRequest = this.Width;
                }
        }

        /// <summary>
        /// Get text alignment for PDF textfield.
        /// </summary>
        /// <param name="textAlignment">Text alignment of pdf text field.</param>
        /// <returns>Text alignemnt value.</returns>
        internal static Microsoft.Maui.TextAlignment GetTextAlignment(PdfTextAlignment textAlignment)
        {
                // Maps PDF alignment to MAUI alignment; any value other than Left, Right or Center
                // falls back to Start.
                switch (textAlignment)
                {
                        case PdfTextAlignment.Left:
                                return Microsoft.Maui.TextAlignment.Start;

                        case PdfTextAlignment.Right:
                                return Microsoft.Maui.TextAlignment.End;

                        case PdfTextAlignment.Center:
                                return Microsoft.Maui.TextAlignment.Center;
                }
                return Microsoft.Maui.TextAlignment.Start;
        }

        /// <summary>
        /// Handle Text input view got focus.
        /// </summary>
        /// <param name="sender">Sender instance text input view.</param>
        /// <param name="e">Event argument.</param>
        void TextInputView_Focused(object? sender, Microsoft.Maui.Controls.FocusEventArgs e)
        {
                // Tells the field that editing has started.
                this.Widget.Field.OnFocusChanged(true);
        }

        /// <summary>
        /// Handle Text input view lost focus.
        /// </summary>
        /// <param name="sender">Sender instance text input view.</param>
        /// <param name="e">Event argument.</param>
        void TextInputView_Unfocused(object? sender, Microsoft.Maui.Controls.FocusEventArgs e)
        {
                // The field's Text is set from the input only here, on losing focus, before the
                // field is told focus has ended.
                if (this.textInputView != null)
                {
                        if (this.Widget.Field is TextFormField textField)
                                textField.Text = this.textInputView.Text;
                }
                this.Widget.Field.OnFocusChanged(false);
        }

        /// <summary>
        /// Dispose the textbox. 
        /// </summary>
        internal void Dispose()
        {
                if (this.textInputView != null)
                {
                        // Removes the handlers added in Initialize so the disposed input no longer
                        // writes to the field.
                        this.textInputView.Unfocused -= TextInputView_Unfocused;
                        this.textInputView.Focused -= TextInputView_Focused;
                        this.textInputView.SizeChanged -= TextInputView_SizeChanged;
                }
                if (this.Widget != null)
                {
                        this.Widget.PropertyChanged -= Widget_PropertyChanged;
                }
                if (this.layout != null)
                {
                        this.layout = null;
                }
                // The base dispose runs before the children are removed.
                base.Dispose();
                // The first pass removes layouts that host a TextInputView and disposes that
                // input; the second pass below does the same for a UISingleLineTextInputView.
                for (int i = 0; i < this.Children.Count; i++)
                {
                        if (this.Children[i] is SfTextInputLayout inputLayout && inputLayout.Content is TextInputView child)
                        {
                                this.Children.Remove(inputLayout);
                                child.Dispose();
                        }
                }

                for (int i = 0; i < this.Children.Count; i++)
                {
                        if (this.Children[i] is SfTextInputLayout inputLayout && inputLayout.Content is UISingleLineTextInputView child)
                        {
                                this.Children.Remove(inputLayout);
                                child.Dispose();
                        }
                }
                // With the reference cleared, later OnFieldPropertyChanged calls skip their
                // updates. The remaining children are then cleared and the platform handler is
                // disconnected.
                this.textInputView = null;
                this.Children.Clear();
                Clear();
                this.Handler?.DisconnectHandler();
        }
    }
}
