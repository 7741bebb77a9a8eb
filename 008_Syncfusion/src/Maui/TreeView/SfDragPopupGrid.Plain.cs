namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Popup grid shown while items are dragged (plain MAUI form of SfDragPopupGrid.cs, which reads
    /// the OS version through UIKit): its background follows the theme and it casts a shadow.
    /// </summary>
    internal sealed class SfDragPopupGrid : Grid
    {
        internal static readonly BindableProperty DragViewBackgroundProperty =
            BindableProperty.Create(nameof(DragViewBackground), typeof(Brush), typeof(SfDragPopupGrid), new SolidColorBrush(Color.FromArgb("#F3EDF7")), propertyChanged: OnDragViewBackgroundChanged);

        internal SfDragPopupGrid(SfTreeView owner)
        {
            this.Style = new Style(typeof(SfDragPopupGrid));
            this.SetDynamicResource(DragViewBackgroundProperty, nameof(SfTreeViewThemeResource.SfTreeViewNormalDragViewBackground));
            this.Background = DragViewBackground;
            this.VerticalOptions = LayoutOptions.End;
            this.HorizontalOptions = LayoutOptions.Start;
            this.IsClippedToBounds = true;
            this.Padding = new Thickness(16, 12);
            this.Shadow = new Shadow
            {
                Brush = new SolidColorBrush(Color.FromRgba(0, 0, 0, 0.3)),
                Offset = new Point(1.0, 1.0),
                Radius = 6,
            };
        }

        internal Brush DragViewBackground
        {
            get { return (Brush)GetValue(DragViewBackgroundProperty); }
        }

        private static void OnDragViewBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SfDragPopupGrid dragPopup)
                dragPopup.Background = dragPopup.DragViewBackground;
        }
    }
}
