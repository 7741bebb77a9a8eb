/*
 * Shows a single tooltip popup for whichever toolbar item is currently pointed at, restyling it
 * from the toolbar's tooltip settings each time a different item is shown. It remembers the last
 * item, so repeated calls for the same item do nothing, and a null item hides everything and
 * resets that memory. DisposeTooltip tears down the popup, tooltip and label, after which
 * UpdatePopup has no effect because its null checks fail.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.Toolbar
{
    internal sealed class ToolbarTooltip
    {
        private SfToolbarItem? previousToolbarItem;
        private IToolbarView? toolbar;
        private Label? tooltipView;
        private SfPopup? popup;
        private SfTooltip? tooltip;

        internal ToolbarTooltip(IToolbarView p_Toolbar)
        {
            this.toolbar = p_Toolbar;
            // The label, tooltip and popup are built in this order because each helper call takes
            // the previously built object as input.
            this.tooltipView = ToolbarHelper.InitializeToolTipView(this.tooltipView, toolbar);
            this.tooltip = new SfTooltip();
            this.tooltip = ToolbarHelper.InitializeTooltip(this.tooltip, tooltipView, toolbar);
            this.popup = new SfPopup();
            this.popup = ToolbarHelper.InitializePopup(this.popup, this.tooltip, this.toolbar);
        }

        internal void UpdatePopup(SfToolbarItem? item, bool isCustomViewEnabled = false, double offset = 0)
        {
            // Resetting previousToolbarItem lets the same item show its tooltip again after the
            // pointer leaves and returns.
            if (item == null && this.tooltip != null && this.popup != null)
            {
                this.tooltip.Hide(false);
                this.popup.IsOpen = false;
                this.previousToolbarItem = null;
                return;
            }

            if (item != null && item != this.previousToolbarItem)
            {
                // Items with neither a default nor a custom view are skipped without being
                // remembered.
                if (item.DefaultView != null || item.View != null)
                {
                    if (this.popup != null)
                    {
                        // The item is remembered before the view lookup, so if no view is found it
                        // still counts as shown and a repeat call for it is ignored.
                        this.previousToolbarItem = item;
                        if (ToolbarHelper.GetView(item) is { } view && this.tooltipView != null && this.tooltip != null && this.toolbar != null)
                        {
                            this.tooltip.Position = ToolbarHelper.GetTooltipPosition(toolbar);
                            this.tooltip.Background = this.toolbar.ToolTipSettings.Background;
                            this.tooltipView.TextColor = this.toolbar.ToolTipSettings.TextStyle.TextColor;
                            this.tooltipView.FontSize = this.toolbar.ToolTipSettings.TextStyle.FontSize;
                            this.tooltipView.FontFamily = this.toolbar.ToolTipSettings.TextStyle.FontFamily;
                            this.tooltipView.FontAttributes = this.toolbar.ToolTipSettings.TextStyle.FontAttributes;
                            this.tooltipView.FontAutoScalingEnabled = this.toolbar.ToolTipSettings.TextStyle.FontAutoScalingEnabled;
                            // A null or empty ToolTipText falls back to the item's Text.
                            var text = string.IsNullOrEmpty(item.ToolTipText) ? item.Text : item.ToolTipText;
                            this.tooltipView.Text = text;
                            // An item with its own View is always shown as a custom view, whatever
                            // the caller passed.
                            if (!isCustomViewEnabled && item.View != null)
                            {
                                isCustomViewEnabled = true;
                            }
                            ToolbarHelper.ShowTooltip(text, this.tooltip, this.popup, view, this.toolbar, isCustomViewEnabled, offset);
                        }
                    }
                }
            }
        }

        internal void DisposeTooltip()
        {
            if (this.popup is not null)
            {
                this.popup.IsOpen = false;
                // The content template is swapped for one that produces no content, so the popup
                // no longer builds the tooltip content.
                this.popup.ContentTemplate = new DataTemplate(() => null);
                this.popup = null;
            }

            if (this.tooltip is not null)
            {
                this.tooltip.Hide(false);
                this.tooltip = null;
            }

            if (this.tooltipView is not null)
            {
                this.tooltipView.Handler?.DisconnectHandler();
                this.tooltipView = null;
            }

            if (this.previousToolbarItem is not null)
            {
                this.previousToolbarItem = null;
            }

            if (this.toolbar is not null)
            {
                this.toolbar = null;
            }
        }
    }
}
