namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A sheet that rises from the bottom of the viewer: a drag handle and a title on top, the content below.
    /// Dragging the handle changes how far the sheet is open (a ratio of the viewer's height); a drag that
    /// ends below the threshold closes it.
    /// </summary>
    internal partial class SwipeUpView : ContentView
    {
        private readonly Label topLabel;

        private readonly Grid sheet;

        private View? dragView;

        private double swipeThresholdRatio = 0.5;

        internal SwipeUpView()
        {
            this.topLabel = new Label { FontSize = 16, Margin = new Thickness(16, 8), FontAutoScalingEnabled = false };
            this.sheet = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
            };
            this.DragView = new BoxView { HeightRequest = 4, WidthRequest = 32, CornerRadius = 2, Color = Colors.Gray, Margin = new Thickness(0, 12, 0, 0), HorizontalOptions = LayoutOptions.Center };
            Grid.SetRow(this.topLabel, 1);
            this.sheet.Children.Add(this.topLabel);
            base.Content = this.sheet;
        }

        /// <summary>
        /// Raised when a drag on the handle changes how far the sheet is open.
        /// </summary>
        internal event EventHandler<double>? SwipeThresholdRatioChanged;

        internal string? TopLabelText
        {
            get => this.topLabel.Text;
            set => this.topLabel.Text = value;
        }

        /// <summary>
        /// The handle the sheet is dragged by.
        /// </summary>
        internal View? DragView
        {
            get => this.dragView;
            set
            {
                if (this.dragView != null)
                {
                    this.dragView.GestureRecognizers.Clear();
                    this.sheet.Children.Remove(this.dragView);
                }

                this.dragView = value;
                if (this.dragView != null)
                {
                    var pan = new PanGestureRecognizer();
                    pan.PanUpdated += this.OnDragViewPanUpdated;
                    this.dragView.GestureRecognizers.Add(pan);
                    Grid.SetRow(this.dragView, 0);
                    this.sheet.Children.Add(this.dragView);
                }
            }
        }

        /// <summary>
        /// The body of the sheet, below the handle and the title.
        /// </summary>
        internal View? SheetContent
        {
            get => this.sheet.Children.OfType<View>().FirstOrDefault(v => Grid.GetRow(v) == 2);
            set
            {
                var old = this.SheetContent;
                if (old != null)
                {
                    this.sheet.Children.Remove(old);
                }

                if (value != null)
                {
                    Grid.SetRow(value, 2);
                    this.sheet.Children.Add(value);
                }
            }
        }

        private void OnDragViewPanUpdated(object? sender, PanUpdatedEventArgs e)
        {
            double height = this.Height > 0 ? this.Height : 1;
            if (e.StatusType == GestureStatus.Running)
            {
                this.sheet.TranslationY = Math.Max(0, e.TotalY);
                this.swipeThresholdRatio = Math.Clamp(1 - (this.sheet.TranslationY / height), 0, 1);
                this.SwipeThresholdRatioChanged?.Invoke(this, this.swipeThresholdRatio);
            }
            else if (e.StatusType == GestureStatus.Completed || e.StatusType == GestureStatus.Canceled)
            {
                this.sheet.TranslationY = 0;
                if (this.swipeThresholdRatio < 0.5)
                {
                    this.IsVisible = false;
                }

                this.swipeThresholdRatio = 1;
            }
        }
    }

    /// <summary>
    /// Layout of the custom stamp sheet on phones: the text entry for the stamp above its colour choices.
    /// </summary>
    internal sealed class CustomStampDialogLayout : Grid
    {
        internal CustomStampDialogLayout()
        {
            this.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto));
            this.RowSpacing = 16;
        }
    }
}
