using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Class of button item view to represent a form field item based view.
    /// </summary>
    internal sealed class ButtonItemView : FormWidgetView
    {
        public ButtonItemView(Widget widget) : base(widget)
        {
            this.BindingContext = this.Widget;

            // The background is bound two ways, so setting the view's BackgroundColor also writes
            // back to Widget.BackgroundColor and notifies other views.
            this.SetBinding(VisualElement.BackgroundColorProperty, BindingHelper.CreateBinding<Widget, Color>(nameof(Widget.BackgroundColor), widget => widget.BackgroundColor, (widget, value) => widget.BackgroundColor = value, source: this.Widget));

            // Only a ButtonFormField gets a caption; any other field leaves the view with no
            // children.
            if (this.Widget.Field is ButtonFormField buttonField)
            {
                var label = new Label
                {
                    Text = buttonField.Text,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<Widget, Color>(nameof(Widget.ForegroundColor), widget => widget.ForegroundColor, source: this.Widget));

                this.Children.Add(label);
            }
        }

        /// <summary>
        /// Method to dispose the button item view
        /// </summary>
        internal new void Dispose()
        {
            this.Children.Clear();
            this.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Occurs when the app is allocated a new size.
        /// </summary>
        /// <param name="width">The new width.</param>
        /// <param name="height">The new height.</param>
        protected sealed override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Only the first child is sized, and only when it is the caption Label added in the
            // constructor.
            if (this.Children != null && this.Children.Count > 0 && this.Children[0] is Label label)
            {
                // Caption text is half the allocated height, e.g. a 40-unit button gets a 20-unit
                // font.
                label.FontSize = height * 0.5;
            }
        }
    }
}
