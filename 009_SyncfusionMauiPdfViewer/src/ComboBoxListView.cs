using System.ComponentModel;

using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the class used to display dropdown items in a combo box.
    /// </summary>
    internal sealed class ComboBoxListView : SfView
    {
        /// <summary>
        /// Represents the stack layout.
        /// </summary>
        private VerticalStackLayout? stackLayout;

        /// <summary>
        /// Represents the scroll view.
        /// </summary>
        private ScrollView? scrollView;

        /// <summary>
        /// Represents the border in the ComboBox list view.
        /// </summary>
        private Border? listBorder;

        /// <summary>
        /// Represents the combo box form field.
        /// </summary>
        private ComboBoxFormField? comboBoxField;

        /// <summary>
        /// Represents the combo box widget view.
        /// </summary>
        private ComboBoxWidgetView comboBoxWidgetView;

        /// <summary>
        /// Represents a value indicating whether the is in edit mode.
        /// </summary>
        private bool isInEditMode;

        /// <summary>
        /// Represents the each item height in the ComboBox ListView.
        /// </summary>
        internal const int ItemHeight = 25;

        /// <summary>
        /// Gets or sets a value indicating whether the ComboBox item is in edit mode.
        /// </summary>
        internal bool IsInEditMode
        {
            get
            {
                return this.isInEditMode;
            }

            set
            {
                if (this.isInEditMode != value)
                {
                    this.isInEditMode = value;
                    if (this.listBorder != null)
                    {
                        // The list border is created in Initialize, so edit mode set before sizing
                        // changes only the flag.
                        this.listBorder.IsVisible = this.isInEditMode;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxListView"/> class.
        /// </summary>
        /// <param name="comboBoxWidgetView">The Combo box widget view.</param>
        internal ComboBoxListView(ComboBoxWidgetView comboBoxWidgetView)
        {
            this.comboBoxWidgetView = comboBoxWidgetView;
            if (comboBoxWidgetView.Widget.Field is ComboBoxFormField comboBoxFormField)
            {
                comboBoxWidgetView.PropertyChanged += this.ComboBoxItemView_PropertyChanged;
                this.comboBoxField = comboBoxFormField;
            }
        }

        /// <summary>
        /// Called when the size is allocated.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        protected sealed override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Each size allocation rebuilds the list and replaces the previous border child.
            if (this.listBorder != null)
            {
                this.Children.Remove(this.listBorder);
            }

            this.Initialize();
        }

        /// <summary>
        /// Method to initialize the ComboBox item view.
        /// </summary>
        private void Initialize()
        {
            // The list view ignores input itself; taps reach it through OnTap with coordinates
            // from the caller.
            this.InputTransparent = true;
            this.stackLayout = new VerticalStackLayout();
            if (this.comboBoxField != null)
            {
                for (var i = 0; i < this.comboBoxField.Items.Count(); i++)
                {
                    var grid = new Grid();
                    // Rows take the width allocated at this point and do not follow later resizes
                    // until the next rebuild.
                    grid.WidthRequest = this.Width;
                    var label = new Label();

                    label.LineBreakMode = LineBreakMode.TailTruncation;

                    var text = this.comboBoxField.Items[i];
                    label.Text = text;
                    label.Padding = new Thickness(5, 0, 5, 0);
                    label.FontSize = AnnotationConstants.DefaultFormFieldFontSize;
                    label.TextColor = Colors.Black;
                    label.HeightRequest = ItemHeight;
                    label.VerticalTextAlignment = TextAlignment.Center;
                    grid.Children.Add(label);
                    this.stackLayout.Add(grid);
                }

                this.scrollView = new ScrollView
                {
                    BackgroundColor = Color.FromArgb(FormConstants.DefaultDropDownBound),
                    Content = this.stackLayout
                };

                this.listBorder = new Border
                {
                    VerticalOptions = LayoutOptions.End,
                    StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    StrokeThickness = 0,
                    Shadow = new Shadow
                    {
                        Offset = new Point(1, 3),
                        Radius = 5f,
                        Opacity = 0.3f
                    },
                    Content = this.scrollView
                };

                // Height is 25 per item, capped at the maximum, e.g. 3 items give 75; an empty
                // list gives 0.
                float height = this.comboBoxField.Items.Count() * ItemHeight;
                if (height > FormConstants.MaxComboBoxListViewHeight)
                {
                    height = FormConstants.MaxComboBoxListViewHeight;
                }

                this.listBorder.HeightRequest = height;
                // The list is shown only while in edit mode.
                this.listBorder.IsVisible = this.isInEditMode;
                this.Children.Add(this.listBorder);
            }

            this.HighlightSelectedItem();
        }

        /// <summary>
        /// To perform tap action
        /// </summary>
        /// <param name="point">tap point</param>
        internal void OnTap(Point point)
        {
            if (this.IsInEditMode && this.scrollView != null)
            {
                // The row is found from the tap position plus the scroll offset, e.g. Y 60 with
                // ScrollY 40 gives row 4.
                var index = (int)Math.Truncate((double)((point.Y + this.scrollView.ScrollY) / ItemHeight));

                if (this.comboBoxField != null && index < this.comboBoxField.Items.Count())
                {
                    // A tap below the last row selects nothing.
                    this.comboBoxField.SelectedItem = this.comboBoxField.Items[index];
                }

                // Leaving edit mode on the widget view raises its IsInEditMode change, which
                // toggles this list back.
                this.comboBoxWidgetView.IsInEditMode = false;
            }
        }

        /// <summary>
        /// Method to invoke on ComboBox widget property changes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing property change event data.</param>
        internal void ComboBoxItemView_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ComboBoxWidgetView.IsInEditMode))
            {
                // This toggles rather than copying the widget view's value, so the two stay in
                // step only if every change passes through here.
                this.IsInEditMode = !this.IsInEditMode;
            }
            else if (e.PropertyName == nameof(ComboBoxWidgetView.LabelText) && this.comboBoxField != null)
            {
                this.HighlightSelectedItem();
            }
        }

        /// <summary>
        /// Highlight the selected ComboBox item
        /// </summary>
        internal void HighlightSelectedItem()
        {
            if (this.stackLayout != null && this.comboBoxField != null)
            {
                foreach (Grid d in this.stackLayout.Children)
                {
                    if (d.Children[0] is Label listLabel)
                    {
                        // Matching is by exact ordinal text, so duplicate item texts are all
                        // highlighted.
                        if (listLabel.Text.Equals(this.comboBoxField.SelectedItem, StringComparison.Ordinal))
                        {
                            d.BackgroundColor = Color.FromArgb("#261C1B1E");
                        }
                        else
                        {
                            d.BackgroundColor = Colors.Transparent;
                        }
                    }
                }
            }
        }
    }
}
