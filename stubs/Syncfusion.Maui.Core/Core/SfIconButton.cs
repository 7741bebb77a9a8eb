// Stand-in for the control vendor's icon button (SfIconButton), written from the toolbar's callers in this repo.
namespace Syncfusion.Maui.Core
{
    /// <summary>A button that shows an icon view in its middle.</summary>
    public partial class SfIconButton : SfContentView
    {
        public SfIconButton(View icon, bool isVisible = true, bool isEnabled = true, bool isClickable = true)
        {
            this.Content = icon;
            this.IsVisible = isVisible;
            this.IsEnabled = isEnabled;
            this.InputTransparent = !isClickable;
        }

        /// <summary>Recolours the icon.</summary>
        public void UpdateIconColor(Color color)
        {
            if (this.Content is SfIconView iconView)
            {
                iconView.BorderColor = color;
                iconView.HighlightColor = color;
                iconView.InvalidateDrawable();
            }
            else if (this.Content is Label label)
            {
                label.TextColor = color;
            }
        }
    }
}
