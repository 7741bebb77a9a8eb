/*
 * Builds one row of the list of items that did not fit. The row holds an optional glyph label and
 * a text label, styled from the item and coloured with DisabledTextColor when the item is
 * disabled. The view is its own tap listener. A tap first closes the more-items list through the
 * toolbar's layout, then hands the item to OnItemTapped. Dispose unhooks the listener and drops
 * both references, after which taps do nothing.
 */
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// A row of the more-items list: the icon and text (or name) of an item that did not fit in
    /// the toolbar. A tap on the row taps the item and closes the list.
    /// </summary>
    internal sealed class MoreItemView : SfContentView, ITapGestureListener
    {
        private SfToolbarItem? toolbarItem;
        private IToolbarView? toolbar;

        internal MoreItemView(SfToolbarItem item, IToolbarView toolbar)
        {
            this.toolbarItem = item;
            this.toolbar = toolbar;
            this.IsEnabled = item.IsEnabled;
            this.MinimumHeightRequest = 40;
            var row = new HorizontalStackLayout { Spacing = 8, Padding = new Thickness(12, 8) };
            // Only FontImageSource icons are shown; any other icon type leaves the row with text
            // alone.
            if (item.Icon is FontImageSource icon)
            {
                // An enabled item uses its IconColor when set, else the glyph's own color; a
                // disabled one uses DisabledTextColor.
                row.Add(new Label
                {
                    Text = icon.Glyph,
                    FontFamily = icon.FontFamily,
                    FontSize = item.IconSize,
                    TextColor = item.IsEnabled ? item.IconColor ?? icon.Color : item.DisabledTextColor,
                    VerticalTextAlignment = TextAlignment.Center,
                });
            }

            // A null or empty Text falls back to the item's Name, so a text-less item is still
            // labelled.
            row.Add(new Label
            {
                Text = string.IsNullOrEmpty(item.Text) ? item.Name : item.Text,
                FontSize = item.TextStyle.FontSize,
                FontFamily = item.TextStyle.FontFamily,
                FontAttributes = item.TextStyle.FontAttributes,
                TextColor = item.IsEnabled ? item.TextStyle.TextColor : item.DisabledTextColor,
                VerticalTextAlignment = TextAlignment.Center,
            });
            this.Content = row;
            this.AddGestureListener(this);
        }

        void ITapGestureListener.OnTap(TapEventArgs e)
        {
            // Dispose clears both references and ToolbarLayout may not exist yet, so in either
            // case the tap is ignored.
            if (this.toolbarItem is null || this.toolbar?.ToolbarLayout is null)
            {
                return;
            }

            this.toolbar.ToolbarLayout.CloseMoreItems();
            this.toolbar.ToolbarLayout.OnItemTapped(this.toolbarItem);
        }

        internal void Dispose()
        {
            this.RemoveGestureListener(this);
            this.toolbarItem = null;
            this.toolbar = null;
        }
    }
}
