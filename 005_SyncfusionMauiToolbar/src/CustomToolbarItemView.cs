/*
 * Hosts a toolbar item's custom view and turns an Enter key press into the same tap-and-select
 * sequence the toolbar uses, reporting it through the owning toolbar view. Dispose detaches
 * keyboard input and platform handlers and clears the item's View.
 */
namespace Syncfusion.Maui.Toolbar
{
    using Microsoft.Maui.Controls;
    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Core.Internals;

    internal sealed class CustomToolbarItemView : SfContentView, IKeyboardListener
    {
        private SfToolbarItem? toolbarItem;
        private IToolbarView? toolbar;

        internal CustomToolbarItemView(SfToolbarItem item, IToolbarView p_Toolbar)
        {
            this.toolbar = p_Toolbar;
            this.toolbarItem = item;
            // The enabled state is copied once here; later changes on the item are not mirrored by
            // this code.
            this.IsEnabled = item.IsEnabled;
            if (this.toolbarItem.View != null)
            {
                this.Content = this.toolbarItem.View;
            }

            this.DrawingOrder = DrawingOrder.AboveNativeView;

            // Registering itself lets this view receive key events; Dispose removes the same
            // listener.
            this.AddKeyboardListener(this);
        }

        void IKeyboardListener.OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == KeyboardKey.Enter)
            {
                this.OnEnterKeyClicked();
            }
        }

        void IKeyboardListener.OnKeyUp(KeyEventArgs e)
        {
        }

        internal void Dispose()
        {
            this.RemoveKeyboardListener(this);
            if (this.toolbar is not null)
            {
                this.toolbar = null;
            }

            if (this.Content is not null && this.Content.Handler is not null &&
                this.Content.Handler.PlatformView is not null)
            {
                this.Content.Handler.DisconnectHandler();
            }

            if (this.toolbarItem is not null && this.toolbarItem.View is not null)
            {
                if (this.toolbarItem.View.Handler is not null && this.toolbarItem.View.Handler.PlatformView is not null)
                {
                    this.toolbarItem.View.Handler.DisconnectHandler();
                }

                // Clearing the item's View means the item no longer carries this content after
                // disposal.
                this.toolbarItem.View = null;
            }
        }

        private void OnEnterKeyClicked()
        {
            if (this.toolbarItem is not null && this.toolbar is not null)
            {
                // The previous selection must be read before UpdatePreviousSelectedItem overwrites
                // it below, so the tapped event and the selection update both see the item that
                // was selected before this press.
                var previousToolbarItem = this.toolbar.GetPreviousSelectedItem();
                this.toolbar.InvokeTappedEvent(this.toolbarItem, previousToolbarItem);
                ToolbarHelper.UpdateItemSelection(this.toolbarItem, previousToolbarItem, this.toolbar);
                this.toolbar.UpdatePreviousSelectedItem(this.toolbarItem);
                // The overlay toolbar is only shown after selection has been updated and recorded.
                if (this.toolbarItem.OverlayToolbar != null)
                {
                    this.toolbarItem.OverlayToolbar.IsVisible = true;
                }
            }
        }
    }
}
