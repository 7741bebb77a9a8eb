using Syncfusion.Maui.Core;
using Syncfusion.Maui.Popup;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Shared steps of the toolbar: item views, selection, tooltips and the return from an overlay
    /// toolbar.
    /// </summary>
    internal static class ToolbarHelper
    {
        /// <summary>
        /// The view the toolbar shows for an item, or null before the item has one.
        /// </summary>
        internal static View? GetView(SfToolbarItem item)
        {
            return item.DefaultView;
        }

        internal static LayoutOptions GetLayoutOptions(ToolbarItemAlignment alignment)
        {
            return alignment switch
            {
                ToolbarItemAlignment.Start => LayoutOptions.Start,
                ToolbarItemAlignment.End => LayoutOptions.End,
                _ => LayoutOptions.Center,
            };
        }

        /// <summary>
        /// The flow direction the element ends up with after its parents are taken into account.
        /// </summary>
        internal static FlowDirection GetEffectiveFlowDirection(VisualElement element)
        {
            for (Element? current = element; current is not null; current = current.Parent)
            {
                if (current is VisualElement visual && visual.FlowDirection != FlowDirection.MatchParent)
                {
                    return visual.FlowDirection;
                }
            }

            return FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Creates the view of a template with the given binding context.
        /// </summary>
        internal static View CreateTemplateView(DataTemplate template, object? bindingContext)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(bindingContext, null);
            }

            var content = template.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View ?? new ContentView();
            view.BindingContext = bindingContext;
            return view;
        }

        /// <summary>
        /// The tooltip side from the tooltip settings; Auto puts it below a horizontal toolbar and
        /// to the right of a vertical one.
        /// </summary>
        internal static TooltipPosition GetTooltipPosition(IToolbarView toolbar)
        {
            return toolbar.ToolTipSettings.ToolTipPosition switch
            {
                ToolbarRelativePosition.Top => TooltipPosition.Top,
                ToolbarRelativePosition.Bottom => TooltipPosition.Bottom,
                ToolbarRelativePosition.Left => TooltipPosition.Left,
                ToolbarRelativePosition.Right => TooltipPosition.Right,
                _ => toolbar.Orientation == ToolbarOrientation.Horizontal ? TooltipPosition.Bottom : TooltipPosition.Right,
            };
        }

        internal static Label InitializeToolTipView(Label? tooltipView, IToolbarView toolbar)
        {
            tooltipView ??= new Label();
            tooltipView.HorizontalTextAlignment = TextAlignment.Center;
            tooltipView.VerticalTextAlignment = TextAlignment.Center;
            tooltipView.LineBreakMode = LineBreakMode.NoWrap;
            tooltipView.Padding = new Thickness(8, 4);
            return tooltipView;
        }

        internal static SfTooltip InitializeTooltip(SfTooltip tooltip, Label tooltipView, IToolbarView toolbar)
        {
            tooltip.Content = tooltipView;
            tooltip.Position = GetTooltipPosition(toolbar);
            return tooltip;
        }

        internal static SfPopup InitializePopup(SfPopup popup, SfTooltip tooltip, IToolbarView toolbar)
        {
            popup.ShowHeader = false;
            popup.ShowFooter = false;
            popup.ShowOverlayAlways = false;
            popup.AutoSizeMode = PopupAutoSizeMode.Both;
            popup.ContentTemplate = new DataTemplate(() => tooltip);
            return popup;
        }

        /// <summary>
        /// Shows the tooltip text next to the view, on the side the tooltip asks for. An empty text
        /// hides the tooltip instead. The offset moves the tooltip along the toolbar.
        /// </summary>
        internal static void ShowTooltip(string text, SfTooltip tooltip, SfPopup popup, View view, IToolbarView toolbar, bool isCustomViewEnabled, double offset)
        {
            if (string.IsNullOrEmpty(text))
            {
                tooltip.Hide(false);
                popup.IsOpen = false;
                return;
            }

            var position = tooltip.Position switch
            {
                TooltipPosition.Top => PopupRelativePosition.AlignTop,
                TooltipPosition.Left => PopupRelativePosition.AlignToLeftOf,
                TooltipPosition.Right => PopupRelativePosition.AlignToRightOf,
                _ => PopupRelativePosition.AlignBottom,
            };

            var horizontal = toolbar.Orientation == ToolbarOrientation.Horizontal;
            popup.ShowRelativeToView(view, position, horizontal ? offset : 0, horizontal ? 0 : offset);
            tooltip.Show(view.Bounds);
        }

        /// <summary>
        /// Hides the overlay toolbar and shows the main toolbar items again.
        /// </summary>
        internal static void ReturnMainToolbarVisibility(IToolbarView toolbar)
        {
            var mainToolbar = toolbar as SfToolbar ?? (toolbar as Element)?.Parent as SfToolbar;
            mainToolbar?.HideOverlayToolbarView();
        }

        /// <summary>
        /// Selects a tapped item. In single mode the item goes through SelectedItem, whose change
        /// moves the highlight from the previous item and raises SelectionChanged; in multiple
        /// mode the item is added to or taken out of SelectedItems. Items that open an overlay
        /// toolbar are not selected.
        /// </summary>
        internal static void UpdateItemSelection(SfToolbarItem? item, SfToolbarItem? previousItem, IToolbarView toolbar)
        {
            if (item is null || item.OverlayToolbar is not null || !item.IsEnabled)
            {
                return;
            }

            if (toolbar.SelectionMode == ToolbarSelectionMode.Multiple)
            {
                var selectedItems = toolbar.SelectedItems;
                if (selectedItems is null)
                {
                    return;
                }

                if (selectedItems.Contains(item))
                {
                    selectedItems.Remove(item);
                }
                else
                {
                    selectedItems.Add(item);
                }

                return;
            }

            if (toolbar.SelectedItem != item)
            {
                // The SelectedItem change calls back here with the item in place.
                toolbar.SelectedItem = item;
                return;
            }

            if (previousItem is not null && previousItem != item)
            {
                (previousItem.DefaultView as DefaultToolbarItemView)?.ClearSelection();
            }

            (item.DefaultView as DefaultToolbarItemView)?.UpdateSelection();
            if (!toolbar.SelectedToolbarItem.Contains(item))
            {
                var oldItems = toolbar.SelectedToolbarItem.ToList();
                toolbar.SelectedToolbarItem.Clear();
                toolbar.SelectedToolbarItem.Add(item);
                toolbar.InvokeSelectionChangedEvent(toolbar.SelectedToolbarItem.ToList(), oldItems);
            }
        }

        /// <summary>
        /// Selects the tapped item against the item tapped before it, then records it as that
        /// item for the next tap.
        /// </summary>
        internal static void UpdateToolbarSelection(IToolbarView toolbar, SfToolbarItem item)
        {
            var previousItem = toolbar.GetPreviousSelectedItem();
            UpdateItemSelection(item, previousItem, toolbar);
            toolbar.UpdatePreviousSelectedItem(item);
        }
    }
}
